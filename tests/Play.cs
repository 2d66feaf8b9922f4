/*
 * Test helpers that each test class takes in through using static. Load resets defines, sign-in
 * state, PlayerPrefs, the random seed and the tilt, loads a scene and runs its first frame. Shown,
 * Click, Logged, Count and Named then read the drawn GUI, the log and the scene's objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Runs the scenes as the example builds them, with fresh PlayerPrefs and game state.</summary>
static class Play
{
	/// <summary>
	/// Values of the public fields of defines, read once when the class is first used, so Load can
	/// restore any field an earlier test changed.
	/// </summary>
	static readonly Dictionary<FieldInfo, object> initial = typeof(defines).GetFields().ToDictionary(f => f, f => f.GetValue(null));

	static Play() => Scenes.Register();

	public static void Load(string scene, int seed = 1)
	{
		foreach (var f in initial)
			f.Key.SetValue(null, f.Value);
		// Clears PlayerPrefs' private static signedIn field through reflection, so a sign-in from
		// an earlier test does not carry over.
		typeof(PlayGameServices).GetField("signedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		PlayerPrefs.file = null;
		PlayerPrefs.DeleteAll();
		Random.seed = seed;
		Input.acceleration = new Vector3(0, 0, -1);
		Engine.Load(scene);
		Engine.Frame();
		// The log is cleared after that first frame, so Logged and Count only see what the test's
		// own steps print.
		Engine.log.Clear();
	}

	public static Drawn Shown(string what) => GUI.screen.FirstOrDefault(d => d.what == what || d.texture == what);

	public static void Click(string what)
	{
		// Clicks the rect's centre, for example x 10 and width 100 give 60; if nothing of that
		// name is drawn, Shown gives null and this throws.
		Rect r = Shown(what).rect;
		GUI.Click(r.x + r.width / 2, r.y + r.height / 2);
		Engine.Frame();
	}

	public static bool Logged(string text) => Engine.log.Any(l => l.Contains(text));
	public static int Count(string text) => Engine.log.Count(l => l.Contains(text));
	public static GameObject Named(string name) => Engine.all.First(g => g.name == name);
}
