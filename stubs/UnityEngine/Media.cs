// Stand-in for the Unity engine, not the engine itself: audio that prints what plays, and blank
// placeholders for textures, materials, shaders, lights and renderers.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
	}

	/// <summary>
	/// Playing until the clip's length has passed, unless it loops. Each Play is printed at the end of
	/// the frame, unless the sound was stopped within that frame and so was never heard; so is a stop.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing, muted;
		float level = 1;

		public float volume
		{
			get => level;
			set
			{
				if (isPlaying && value == 0 != (level == 0))
					Engine.Write($"[sound] {clip.name} on {name} {(value == 0 ? "silenced" : "heard again")}");
				level = value;
			}
		}

		public bool mute
		{
			get => muted;
			set
			{
				if (isPlaying && value != muted)
					Engine.Write($"[sound] {clip.name} on {name} {(value ? "muted" : "unmuted")}");
				muted = value;
			}
		}
		float end;

		public bool isPlaying => playing && clip && (loop || Time.time < end);

		public void Play()
		{
			playing = clip;
			end = Time.time + (clip ? clip.length : 0);
			if (!played.Contains(this))
				played.Add(this);
		}

		internal static readonly List<AudioSource> played = new List<AudioSource>();

		internal static void Heard()
		{
			foreach (AudioSource s in played)
				if (s.alive && s.isPlaying)
					Engine.Write($"[sound] {s.clip.name} on {s.name}{(s.mute || s.volume == 0 ? " (silent)" : s.loop ? " (loop)" : "")}");
			played.Clear();
		}

		public void Stop()
		{
			if (isPlaying && !played.Contains(this))
				Engine.Write($"[sound] {clip.name} on {name} stopped");
			playing = false;
		}
	}

	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(string name) : base(name) { }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset;
		public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
		public Texture GetTexture(string propertyName) => textures.GetValueOrDefault(propertyName);
	}

	public class Renderer : Component
	{
		Material own;
		public Material material { get => own ??= new Material { name = name }; set => own = value; }
	}

	public class Light : Behaviour
	{
		public float range = 10;
	}
}
