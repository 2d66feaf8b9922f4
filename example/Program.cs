// The host's part: registers the scenes, loads the first (or the one named), then reads typed
// commands, one a line, until the input ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
PlayerPrefs.file = "game.prefs";
Engine.Load(args.Length > 0 ? args[0] : "MainMenu");
string line;
bool saveMe = false;
while ((line = Console.ReadLine()) != null)
{
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0)
		continue;
	if (Console.IsInputRedirected)
		Console.WriteLine("> " + line);
	float F(int i) => float.Parse(w[i]);
	switch (w[0])
	{
		case "run":
			Engine.Run(w.Length > 1 ? int.Parse(w[1]) : 1);
			break;
		case "click":
			GUI.Click(F(1), F(2));
			Engine.Frame();
			break;
		case "touch":
			Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
			Engine.Frame();
			break;
		case "swipe":
			Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(F(1), F(2)) } };
			Engine.Frame();
			break;
		case "tilt":
			Input.acceleration = new Vector3(F(1), F(2), F(3));
			break;
		case "screen":
			foreach (Drawn d in GUI.screen)
				Console.WriteLine(d);
			break;
		case "find":
			GameObject g = Engine.all.FirstOrDefault(o => o.name.StartsWith(w[1]));
			Console.WriteLine(g ? $"{g.name} at {g.transform.position} rotation {g.transform.eulerAngles} {(g.activeInHierarchy ? "active" : "inactive")}" : w[1] + " not found");
			break;
		case "prefs":
			foreach (string p in PlayerPrefs.Lines())
				Console.WriteLine(p);
			break;
		case "load":
			Engine.Load(w[1]);
			break;
		case "quit":
			return;
		default:
			Console.WriteLine("commands: run N, click X Y, touch, swipe DX DY, tilt X Y Z, screen, find NAME, prefs, load NAME, quit");
			break;
	}
	// The save-me screen is not among the scripts: the host tells when the race asks for it.
	if (defines.showSaveScreen && !saveMe)
		Console.WriteLine("[save-me screen asked for]");
	saveMe = defines.showSaveScreen;
}
