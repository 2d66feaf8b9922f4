// Stand-in for the Unity engine, not the engine itself: immediate-mode GUI calls that record what
// OnGUI drew in the last frame, so that the host can print the screen and place clicks.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle(string name = "") { this.name = name; }
	}

	/// <summary>One thing OnGUI drew: kind, style name or text, texture name, rect on the screen.</summary>
	public record Drawn(string kind, string what, string texture, Rect rect)
	{
		public override string ToString() => $"{kind} {what} {texture} {rect}".Replace("  ", " ");
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		internal static readonly List<Drawn> drawn = new List<Drawn>();
		internal static Vector2? click;
		static Vector2 offset;

		/// <summary>What OnGUI drew in the last frame.</summary>
		public static IReadOnlyList<Drawn> screen => drawn;

		/// <summary>A click that buttons see in the next frame.</summary>
		public static void Click(float x, float y) => click = new Vector2(x, y);

		static Rect Place(string kind, Rect r, string what, Texture texture)
		{
			r = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			drawn.Add(new Drawn(kind, what, texture ? texture.name : "", r));
			return r;
		}

		static string Of(string text, GUIStyle style) => string.IsNullOrEmpty(text) ? style?.name : text;

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect r = Place("Button", position, Of(text, style), style?.normal.background);
			if (click is Vector2 c && r.Contains(c))
			{
				click = null;
				return true;
			}
			return false;
		}

		public static bool Button(Rect position, string text) => Button(position, text, null);
		public static void Label(Rect position, string text, GUIStyle style) => Place("Label", position, Of(text, style), style?.normal.background);
		public static void DrawTexture(Rect position, Texture image) => Place("Texture", position, "", image);

		/// <summary>The window's function draws in window-local coordinates.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Place("Window", clientRect, Of(text, style), style?.normal.background);
			Vector2 was = offset;
			offset = new Vector2(was.x + clientRect.x, was.y + clientRect.y);
			try { func(id); }
			finally { offset = was; }
			return clientRect;
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) => GUI.drawn.Add(new Drawn("Rotate", $"{angle:0}deg", "", new Rect(pivotPoint.x, pivotPoint.y, 0, 0)));
	}
}
