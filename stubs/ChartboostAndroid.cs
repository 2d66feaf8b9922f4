// Stand-in for the Chartboost ads plugin, not the real service: called members only, each printing
// what it would show. No interstitial is cached until cacheInterstitial is called.
using System.Collections.Generic;
using UnityEngine;

public static class ChartboostAndroid
{
	static readonly HashSet<string> cached = new HashSet<string>();

	public static void cacheInterstitial(string location)
	{
		cached.Add(location ?? "");
		Debug.Log("[ads] interstitial cached");
	}

	public static bool hasCachedInterstitial(string location) => cached.Contains(location ?? "");

	public static void showInterstitial(string location)
	{
		cached.Remove(location ?? "");
		Debug.Log("[ads] interstitial shown");
	}

	public static void cacheMoreApps() => Debug.Log("[ads] more apps cached");
	public static void showMoreApps() => Debug.Log("[ads] more apps shown");
}
