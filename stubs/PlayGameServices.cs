// Stand-in for the Google Play game services sign-in plugin, not the real service: called members
// only. authenticate signs in and answers in the next frame; the leaderboards are printed, not shown.
using System;
using UnityEngine;

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;

	internal static void authenticationSucceeded(string id) => Engine.Later(() => authenticationSucceededEvent?.Invoke(id));
}

public static class PlayGameServices
{
	static bool debugLog, signedIn;

	public static void enableDebugLog(bool shouldEnable) => debugLog = shouldEnable;
	public static bool isSignedIn() => signedIn;

	public static void authenticate()
	{
		signedIn = true;
		if (debugLog)
			Debug.Log("[sign-in] signed in");
		GPGManager.authenticationSucceeded("player");
	}

	public static void showLeaderboards() => Debug.Log("[sign-in] leaderboards shown");
}
