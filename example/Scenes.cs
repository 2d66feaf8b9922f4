// The scenes, built in code with only the objects, components and field values that the scripts
// use. Textures, styles and clips are blank placeholders named after their fields.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.Scene("MainMenu", () => Fill(new GameObject("MainMenu").AddComponent<MainMenu>()));
		Engine.Scene("Shop_Cars", Shop);
	}

	static GameObject Child(string name, Transform parent, Vector3 position = default)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		return g;
	}

	/// <summary>Gives each empty style, texture, clip and audio source field a placeholder named after it.</summary>
	static T Fill<T>(T c) where T : Component
	{
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			Type t = f.FieldType;
			if (f.GetValue(c) == null)
				f.SetValue(c, t == typeof(GUIStyle) ? new GUIStyle(f.Name)
					: t == typeof(Texture2D) ? new Texture2D(f.Name)
					: t == typeof(Texture) ? new Texture(f.Name)
					: t == typeof(AudioClip) ? new AudioClip(f.Name)
					: t == typeof(AudioClip[]) ? new[] { new AudioClip(f.Name + "0"), new AudioClip(f.Name + "1") }
					: t == typeof(AudioSource) ? Child(f.Name, c.transform).AddComponent<AudioSource>()
					: null);
		}
		return c;
	}

	static readonly string[] shopCars = { "Player_Ferrari", "Player_Mustang", "Player_Hummer", "Player_Big_Foot", "Player_Bus", "Player_Kamaz", "Player_Tank", "Player_Car8", "Player_Car9", "Player_Car10", "Player_Car11" };

	static void Shop()
	{
		var shop = new GameObject("Shop").AddComponent<ShopChangeCars>();
		shop.presentationPoint = new GameObject("PresentationPoint").transform;
		shop.presentationPoint.position = new Vector3(0, 0, 5);
		shop.cars = Array.ConvertAll(shopCars, n => new GameObject(n, typeof(RotateCars)));
		foreach (GameObject car in shop.cars)
			car.transform.position = new Vector3(0, -1000, 0);
		var select = new GameObject("Camera").AddComponent<SelectWorldScript>();
		select.worlds = new[] { new GameObject("World1"), new GameObject("World2") };
		select.worlds[1].transform.position = new Vector3(0, -1000, 0);
		select.ocluzionPlane = new GameObject("OcluzionPlane", typeof(Renderer));
		select.ocluzionPlane.SetActive(false);
	}
}
