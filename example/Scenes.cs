// The scenes, built in code with only the objects, components and field values that the scripts
// use. Textures, styles and clips are blank placeholders named after their fields.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builders for the three scenes. Engine.Load runs each one while building is set, so Engine.Wake
/// does nothing during it. Awake comes after the builder returns, on root objects that are active
/// and not prefabs, so every field assigned here is already in place.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// A name not registered here makes Engine.Load print its build-settings message and leave
		// the current scene in place.
		Engine.Scene("MainMenu", () => Fill(new GameObject("MainMenu").AddComponent<MainMenu>()));
		Engine.Scene("Shop_Cars", Shop);
		Engine.Scene("Game", Game);
	}

	static readonly Vector3 parked = new Vector3(0, -1000, 0);

	static GameObject Child(string name, Transform parent, Vector3 position = default)
	{
		var g = new GameObject(name);
		// With false, the parent's transform does not alter the local values, and localPosition
		// then puts the child at the given offset, or at the parent's origin by default.
		g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		return g;
	}

	/// <summary>Gives each empty style, texture, clip and audio source field a placeholder named after it.</summary>
	static T Fill<T>(T c) where T : Component
	{
		// typeof(T) is the type argument, so callers must name the concrete component type for its
		// public fields to be scanned.
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			Type t = f.FieldType;
			// Only null fields are filled, so a value set before Fill survives and one set after
			// it wins. Value-type fields are never null and are skipped, and a field of any other
			// type is set to null again, which leaves it as it was. An AudioClip[] field named s
			// gets clips s0 and s1, and an AudioSource field gets a child object of that name
			// carrying a new AudioSource.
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

	/// <summary>
	/// Adds a box collider on a new child. Trigger is the default; only the traffic, police and
	/// barrier boxes pass false to make a solid one.
	/// </summary>
	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, bool trigger = true)
	{
		GameObject g = Child(name, parent, position);
		var b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return g;
	}

	static CRSpline Spline(string name, Transform parent, params Vector3[] points)
	{
		var s = Child(name, parent).AddComponent<CRSpline>();
		s.orderedPoints = Array.ConvertAll(points, p => Child("Point", s.transform, p).transform);
		return s;
	}

	// A quarter circle of radius 8 to the left, between two straights, from the car's place at the
	// InOutBezier trigger, 12 units before the crossing's centre line.
	static readonly Vector3[] turn = { new Vector3(0, 0, 0), new Vector3(0, 0, -4), new Vector3(2.34f, 0, -9.66f), new Vector3(8, 0, -12), new Vector3(16, 0, -12) };

	static GameObject PlayerCar(string name, GameObject explosion, GameObject ragdoll)
	{
		// Fill runs first so that the AudioSource children exist before Engine.Prefab below, which
		// takes out only the children present when it is called.
		var p = Fill(new GameObject(name).AddComponent<Player>());
		Transform car = p.transform;
		var body = p.gameObject.AddComponent<BoxCollider>();
		body.size = new Vector3(4, 1.2f, 1.8f);
		body.isTrigger = true;
		p.fl_wheel = Child("fl_wheel", car, new Vector3(1.3f, 0, -0.8f)).transform;
		p.fr_wheel = Child("fr_wheel", car, new Vector3(1.3f, 0, 0.8f)).transform;
		p.rl_wheel = Child("rl_wheel", car, new Vector3(-1.3f, 0, -0.8f)).transform;
		p.rr_wheel = Child("rr_wheel", car, new Vector3(-1.3f, 0, 0.8f)).transform;
		p.maxSpeed = 30;
		p.acceleration = 10;
		p.cameraHeight = 3;
		p.cameraDistance = 6;
		p.cameraRotationSpeed = 90;
		p.cameraTargetHeightRatio = 0.3f;
		p.cameraHeightDamping = 2;
		p.cameraRotationDamping = 3;
		p.minTiltFactor = 1;
		p.maxTiltFactor = 10;
		p.initialRoatationSpeed = 720;
		p.finalRotationSpeed = 180;
		p.reduceRotationSpeedFactor = 5;
		p.timeToStayActive = 3;
		p.increaseLimit = 1;
		p.decreaseLimit = 2;
		p.increaseFactor = 1;
		p.decreaseFactor = 1;
		p.initialSize = 0.5f;
		p.maxSize = 1.5f;
		p.finalSize = 0.2f;
		p.animationCyclesPerSecond = 2;
		p.tilesX = 4;
		p.tilesY = 4;
		p.initialPosition = new Vector3(0, 0, -5);
		p.explosionPrefab = explosion;
		p.inGameRagdoll = ragdoll;
		p.carTurnController = Child("CarTurnController", car);
		var c = p.carTurnController.AddComponent<Controller>();
		Transform t = c.transform;
		// Each spline is stored both in its Player field and in the controller's list. The good
		// pair follows turn; the crash pair takes the same first two points and then runs straight
		// on to z -16.
		c.allSplines = new[] {
			p.goodTurnSpline = Spline("GoodTurnSpline", t, turn),
			p.goodRotationSpline = Spline("GoodRotationSpline", t, turn),
			p.crashTurnSpline = Spline("CrushTurnSpline", t, turn[0], turn[1], new Vector3(0, 0, -16)),
			p.crashRotationSpline = Spline("CrushRotationSpline", t, turn[0], turn[1], new Vector3(0, 0, -16)) };
		c.maxSpeed = 30;
		c.minSpeed = 10;
		c.accelerationIntoTurn = 5;
		c.accelerationOutofTurn = 10;
		c.crushAcccelerationIntoTurn = 20;
		c.percentOfSpline = 0.5f;
		c.beginCameraRotationAfter = 0.1f;
		c.exitPoint = 0.95f;
		c.acceptTilt = 0.1f;
		c.angleFactor = 30;
		// Worked from turn: 4 units of straight, a quarter arc of radius 8 (2π·8/4 ≈ 12.57) and 8
		// more units of straight make 24.57. The crash splines run straight from z 0 to -16, hence
		// 16. The arc's middle point (2.34, -9.66) is the centre (8, -4) less 8·cos 45° on x and
		// 8·sin 45° on z.
		c.goodTurnLength = 24.6f;
		c.crashTurnLength = 16;
		p.gameObject.AddComponent<getDistance>();
		// Called last, so the wheels, controller, splines and sound children are all marked as
		// prefab. Engine.Wake then skips them, and they leave the live object list.
		Engine.Prefab(p.gameObject);
		return p.gameObject;
	}

	static RoadTile Road(string name)
	{
		var r = new GameObject(name).AddComponent<RoadTile>();
		r.transform.position = parked;
		// The end point lies 100 units on along -z, the same as roadLength in Game.
		r.endPoint = Child("EndPoint", r.transform, new Vector3(0, 0, -100)).transform;
		return r;
	}

	// A T junction 50 units on, turning left (side 1) or right (side -1); the branch starts at
	// endPoint, turned onto the new road.
	static InterTile Inter(string name, int side)
	{
		var i = new GameObject(name).AddComponent<InterTile>();
		Transform t = i.transform;
		t.position = parked;
		i.hasLeft = side > 0;
		i.hasRight = side < 0;
		// For side 1 the end point is at (16, 0, -50), turned -90° about y; for side -1 it is at
		// (-16, 0, -50), turned 90°.
		i.endPoint = Child("EndPoint", t, new Vector3(16 * side, 0, -50)).transform;
		i.endPoint.localEulerAngles = new Vector3(0, -90 * side, 0);
		Vector3 across = new Vector3(6, 2, 1), along = new Vector3(1, 2, 6);
		// These triggers are 6 wide on x and 1 deep on z, met going along -z at -2, -4, -6, -40.5
		// and -47, then GameOver at -55, past the crossing at -50. EndInter and Release use the
		// along size and lie 14 and 19 units to the side.
		Box("BeginInter", t, new Vector3(0, 0, -2), across);
		Box("SlowDown", t, new Vector3(0, 0, -4), across);
		Box("WaitForInput", t, new Vector3(0, 0, -6), across);
		i.inOutBezierCollider = Box("InOutBezier", t, new Vector3(0, 0, -40.5f), across);
		Box("TrafficCarsTurnPoint", t, new Vector3(0, 0, -47), across);
		Box("GameOver", t, new Vector3(0, 0, -55), new Vector3(6, 2, 2));
		Box("EndInter", t, new Vector3(14 * side, 0, -50), along);
		i.releaseCollider = Box("Release", t, new Vector3(19 * side, 0, -50), along);
		return i;
	}

	static ScriptTrafficCars Traffic(string name)
	{
		// A solid box 4 long on z, where the player body is 4 long on x. The flicker points sit at
		// z 1.8, x ±0.8.
		var s = Fill(Box(name, null, parked, new Vector3(1.8f, 1.2f, 4), false).AddComponent<ScriptTrafficCars>());
		s.leftFlicker = Child("leftFlicker", s.transform, new Vector3(-0.8f, 0, 1.8f));
		s.rightFlicker = Child("rightFlicker", s.transform, new Vector3(0.8f, 0, 1.8f));
		return s;
	}

	static void Game()
	{
		// Explosion and ragdoll come first because PlayerCar takes both as its prefabs. Each is
		// made a prefab only after its children are added.
		var explosion = new GameObject("Explosion", typeof(Explosion), typeof(Explosion2));
		Child("ExploLight", explosion.transform).AddComponent<Light>().range = 30;
		Engine.Prefab(explosion);
		var ragdoll = Fill(new GameObject("InGameRagdoll").AddComponent<InGameRagdollController>());
		GameObject driver = Child("Driver", ragdoll.transform);
		var thrower = driver.AddComponent<InGameThrowRagdoll>();
		thrower.xForce = 3;
		thrower.yForce = 4;
		var bone = Child("Bip01", driver.transform).AddComponent<Rigidbody>();
		bone.mass = 20;
		ragdoll.rigidbodys = new[] { bone };
		ragdoll.mainBoneTransform = bone.transform;
		Engine.Prefab(ragdoll.gameObject);

		var road = new GameObject("RoadGenerator").AddComponent<RoadGenerator>();
		road.playerCarsPrefabs = new[] { PlayerCar("Player_Ferrari", explosion, ragdoll.gameObject) };
		road.startPoint = new GameObject("StartPoint");
		// Unlike the player car, the road, intersection, coin-row and object templates are never
		// passed to Engine.Prefab. They stay live, parked or off at x -500, and get Awake with the
		// rest of the scene.
		road.cityRoadPrefabs = new GameObject[8];
		for (int i = 0; i < 8; i++)
			road.cityRoadPrefabs[i] = Road("CityRoad" + (i + 1)).gameObject;
		road.sewersRoadPrefabs = new GameObject[4];
		for (int i = 0; i < 4; i++)
			road.sewersRoadPrefabs[i] = Road("SewerRoad" + (i + 1)).gameObject;
		road.roadToCanal = Road("CityToCanal");
		road.canalToRoad = Road("CanalToCity");
		road.cityInterPrefabs = new[] { Inter("CityInterLeft", 1).gameObject, Inter("CityInterRight", -1).gameObject };
		road.sewersInterPrefabs = new[] { Inter("SewerInterLeft", 1).gameObject, Inter("SewerInterRight", -1).gameObject };
		road.coinsPrefabs = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			road.coinsPrefabs[i] = new GameObject("CoinRow" + (i + 1), typeof(ObjectsContainer));
			road.coinsPrefabs[i].transform.position = parked;
			// Four trigger coins per row, 3 units apart: z -3, -6, -9, -12.
			for (int c = 1; c <= 4; c++)
				Box("coin" + c, road.coinsPrefabs[i].transform, new Vector3(0, 0, -3 * c), Vector3.one).AddComponent<Coin>();
		}
		road.roadObjectsPrefabs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			road.roadObjectsPrefabs[i] = Box("Objs" + (i + 1), null, new Vector3(-500, 0, 10 * i), Vector3.one);
			road.roadObjectsPrefabs[i].AddComponent<ObjectsContainer>();
			road.roadObjectsPrefabs[i].AddComponent<ObjsScript>();
		}
		road.roadLength = 100;
		road.intersectionLength = road.sewersIntersectionLength = 63;
		road.addInterAfter = 150;
		road.addRoadAfter = 50;
		road.roadCheckDistance = road.interCheckDistance = 50;
		road.roadReleaseDistance = road.interReleaseDistance = 150;
		road.ChanceToSpawnCoins = 0.5f;
		road.objsMaxRotationSpeed = 360;
		road.objsMinRotationSpeed = 90;
		road.objsHowFarToMove = 20;
		road.objsRoadSize = 2.5f;

		new GameObject("Camera", typeof(CameraSmoothFollow));
		var traffic = new GameObject("TrafficCarsController").AddComponent<TrafficCarsController>();
		traffic.trafficCarsPrefabs = new[] { "TrafficCar1", "TrafficCar2", "TrafficCar3", "TrafficCar4", "TrafficTruck1" }.Select(n => Traffic(n).gameObject).ToArray();
		// Fill handles no Material, so lightsMaterial is set here. The wheels sit at the car's
		// origin.
		var police = Fill(Box("PoliceCar", null, parked, new Vector3(1.8f, 1.2f, 4), false).AddComponent<PoliceCarScript>());
		police.lightsMaterial = new Material();
		police.fl_wheel = Child("fl_wheel", police.transform).transform;
		police.fr_wheel = Child("fr_wheel", police.transform).transform;
		police.rl_wheel = Child("rl_wheel", police.transform).transform;
		police.rr_wheel = Child("rr_wheel", police.transform).transform;
		police.policeDistance = 12;
		police.stayOnScreenTime = 10;
		police.wheelsRotationSpeed = 10;
		Fill(new GameObject("InGameSound").AddComponent<InGameSoundController>());
		Fill(new GameObject("Tutorial").AddComponent<DrawTutorialScreen>()).rotationSpeed = 40;
		new GameObject("InGameShop", typeof(InGameShop));
		new GameObject("CubeMap", typeof(CubeMapController));
		new GameObject("Boost", typeof(Renderer), typeof(AnimateTexture));
		Box("Barrier", null, new Vector3(0, 0, 8), new Vector3(6, 3, 1), false).layer = 8;
	}
}
