/*
 * Plays races started from the main menu and checks the track, car, traffic, police, coins and
 * effects through object names, positions, defines and the log. Race resets state through Load,
 * sets both tutorial flags, loads Game and can trim the junction and traffic pools. RunUntil and
 * Drive step frames until a condition holds and fail if it never does; Drive also touches whenever
 * a turn arrow is drawn. Most expectations are frame counts and distances, so they depend on the
 * seed and on the speeds the game uses.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class RaceTests
{
	static Player Car => defines.playerCar.GetComponent<Player>();
	static Vector3 CarAt => defines.playerCar.transform.position;
	static Transform Camera => Named("Camera").transform;
	/// <summary>
	/// True while a turn arrow or a swipe tutorial picture is drawn, which the tests take as the
	/// car being at a junction.
	/// </summary>
	static bool Arrow => GUI.screen.Any(d => d.texture is "left" or "right" or "swipeLeftTutorial" or "swipeRightTutorial");

	/// <summary>
	/// A race from the menu's PlayerPrefs; side 1 or -1 keeps only left or right junctions; with no
	/// traffic, the traffic pool is emptied.
	/// </summary>
	static void Race(bool tutorialsDone = true, int side = 0, bool traffic = false, int seed = 1)
	{
		Load("MainMenu", seed);
		PlayerPrefs.SetInt("swipeTutorial", tutorialsDone ? 1 : 0);
		PlayerPrefs.SetInt("tiltTutorial", tutorialsDone ? 1 : 0);
		Engine.Load("Game");
		if (side != 0)
			RoadGenerator.unUsedInters.RemoveAll(i => i.hasLeft != side > 0);
		Engine.Frame();
		if (!traffic)
			TrafficCarsController.unUsedCarsS.Clear();
	}

	static void RunUntil(Func<bool> done, int frames = 3000)
	{
		// Stops at the first frame where done holds; done is then checked once more, so the test
		// fails if the frames ran out first.
		for (int i = 0; i < frames && !done(); i++)
			Engine.Frame();
		Assert.True(done());
	}

	static void Touch()
	{
		// Sets one touch in the Began phase and runs a frame so the game sees it.
		Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
		Engine.Frame();
	}

	/// <summary>Drives, touching at every junction's arrow, until done.</summary>
	static void Drive(Func<bool> done, int frames = 6000)
	{
		RunUntil(() =>
		{
			// Touching only while an arrow shows takes every junction's turn; without a touch the
			// car crashes, as NoTouchAtAJunctionCrashesIntoTheWall expects.
			if (Arrow)
				Touch();
			return done();
		}, frames);
	}

	[Fact]
	public void TrackIsChainedAheadReleasedBehindAndFurnished()
	{
		Race();
		// Three tiles 100 apart from z 0 with the car at z -5.5; the car then drives towards
		// negative z.
		Assert.Equal(new[] { 0f, -100f, -200f }, RoadGenerator.objectsInRoad.Select(o => o.transform.position.z));
		Assert.Equal(new Vector3(0, 0, -5.5f), CarAt);
		GameObject start = Named("CityRoad8");
		// A released tile is parked at y -1000.
		RunUntil(() => start.transform.position.y == -1000);
		Assert.Contains(start.GetComponent<RoadTile>(), RoadGenerator.unUsedRoads);
		// As the car heads to negative z, no tile stays more than 160 behind it, and at least one
		// lies more than 200 ahead.
		Assert.True(RoadGenerator.objectsInRoad.All(o => o.transform.position.z < CarAt.z + 160));
		Assert.Contains(RoadGenerator.objectsInRoad, o => o.transform.position.z < CarAt.z - 200);
		Assert.Single(RoadGenerator.usedInters);
		Assert.Contains(Engine.all, g => g.name.StartsWith("CoinRow") && g.transform.parent);
		Assert.Contains(Engine.all, g => g.name.StartsWith("Objs") && g.transform.parent);

		// With ChanceToSpawnCoins at 0, every coin row on a tile after 600 frames must be one
		// placed before.
		Named("RoadGenerator").GetComponent<RoadGenerator>().ChanceToSpawnCoins = 0;
		var placed = Engine.all.Where(g => g.name.StartsWith("CoinRow") && g.transform.parent).ToList();
		Engine.Run(600);
		Assert.All(Engine.all.Where(g => g.name.StartsWith("CoinRow") && g.transform.parent), g => Assert.Contains(g, placed));
	}

	[Fact]
	public void TheSettingSwitchesToSewersAndBack()
	{
		Race();
		Drive(() => defines.currentEnvironment == "sewers");
		Assert.True(Named("CityToCanal").transform.parent);
		Assert.All(RoadGenerator.unUsedRoads, r => Assert.StartsWith("Sewer", r.name));
		Drive(() => RoadGenerator.objectsInRoad.Any(o => o.name == "SewerInterLeft" || o.name == "SewerInterRight"));
		Drive(() => defines.currentEnvironment == "city");
		Assert.True(Named("CanalToCity").transform.parent);
	}

	[Fact]
	public void CarDrivesSteersWithinTheRoadAndScrapesTheWall()
	{
		Race();
		float z = CarAt.z;
		Vector3 wheel = Named("fl_wheel").transform.localEulerAngles;
		Engine.Run(120);
		// 120 frames move the car 60 along -z, to one decimal, that is 0.5 a frame.
		Assert.Equal(z - 60, CarAt.z, 1);
		Assert.NotEqual(wheel, Named("fl_wheel").transform.localEulerAngles);
		Assert.True(Vector3.Distance(CarAt, Named("CubeMap").transform.position) <= 0.5f);
		// The cube map stays with the car and the camera sits 3 above and 6 behind it, behind
		// being +z.
		Assert.True(Vector3.Distance(CarAt + new Vector3(0, 3, 6), Camera.position) <= 0.5f);
		Input.acceleration = new Vector3(0.5f, 0, -1);
		Engine.Run(60);
		// A positive acceleration.x steers to negative x; after 60 frames the car is held exactly
		// at -2.75, against the wall.
		Assert.Equal(-2.75f, CarAt.x);
		Assert.True(Logged("carScrapeClip on carScrapeSource"));
		Input.acceleration = new Vector3(-0.5f, 0, -1);
		Engine.Run(120);
		Assert.Equal(2.75f, CarAt.x);
		// Steering the other way to +2.75 takes the car off that wall, and the scrape sound is
		// logged as stopped.
		Assert.True(Logged("carScrapeClip on carScrapeSource stopped"));
	}

	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void TouchAtAJunctionTurnsTheCarAndTheCamera(int side)
	{
		// For side 1 the left arrow shows and the heading goes from 90 to 0; for -1 the right
		// arrow and 180.
		Race(side: side);
		Transform police = Named("PoliceCar").transform;
		// The police car is kept on screen so it can follow the second turn.
		police.GetComponent<PoliceCarScript>().stayOnScreenTime = 1000;
		RunUntil(() => Arrow);
		Assert.NotNull(Shown(side > 0 ? "left" : "right"));
		Touch();
		RunUntil(() => Player.angleOfCar != 90 && !Car.makeTurn);
		Assert.Equal(90 - 90 * side, Player.angleOfCar);
		Assert.True(Logged("tiresSkidClip"));
		RunUntil(() => Player.speed == Car.maxSpeed && !defines.cameraRotation, 600);
		Assert.Equal(180 - 90 * side, Camera.eulerAngles.y, 1);
		Assert.Equal(90 - 90 * side, defines.playerCar.transform.eulerAngles.y, 1);
		float x = CarAt.x;
		Engine.Run(60);
		// After the turn the car moves along x: 60 frames give 30 towards the sign of side, again
		// 0.5 a frame.
		Assert.Equal(x + 30 * side, CarAt.x, 1);
		// The car must stay within 2.75 of the new road's centre, now measured along z.
		Assert.InRange(CarAt.z - Car.centerOfRoadPos.z, -2.75f, 2.75f);

		RunUntil(() => Arrow);
		// Puts the police car 6 behind the car, which moves towards +x for side 1 and -x for -1.
		police.position = CarAt - new Vector3(6 * side, 0, 0);
		Touch();
		RunUntil(() => Player.angleOfCar != 90 - 90 * side && !Car.makeTurn);
		// A second turn the same way adds another 90: -90 for side 1 and 270 for -1.
		Assert.Equal(90 - 180 * side, Player.angleOfCar);
		RunUntil(() => Math.Abs(police.eulerAngles.y - 180) < 1, 600);
		// Every placed coin row must face the same way as the tile it hangs under, turns included.
		Assert.All(Engine.all.Where(g => g.name.StartsWith("CoinRow") && g.transform.parent),
			g => Assert.True(g.transform.TransformDirection(Vector3.forward) == g.transform.parent.TransformDirection(Vector3.forward)));
	}

	[Fact]
	public void NoTouchAtAJunctionCrashesIntoTheWall()
	{
		Race();
		RunUntil(() => Arrow);
		int coins = defines.coinsColected;
		RunUntil(() => Logged("carCrashClip"), 600);
		Assert.Equal(0, Player.speed);
		// The coins gathered before the crash are expected to be saved under coins.
		Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
		GameObject fx = Engine.all.First(g => g.name.StartsWith("FxExplo"));
		// The explosion light's range is read now; 150 frames later it must have dropped by more
		// than 20.
		float range = GameObject.Find(fx.name + "/ExploLight").light.range;
		Engine.Run(150);
		Assert.False(defines.showSaveScreen);
		Assert.True(GameObject.Find(fx.name + "/ExploLight").light.range < range - 20);
		Engine.Run(40);
		// The save screen is expected between 150 and 190 frames after the arrow's crash.
		Assert.True(defines.showSaveScreen);
		Assert.True(Logged("genericEngine on playerEngineSource silenced"));
		Engine.Run(120);
		// The effect object is expected to be destroyed 120 frames later.
		Assert.False(fx);
	}

	[Fact]
	public void CoinsAddTheirValueRiseAndReturnToThePool()
	{
		Race();
		RunUntil(() => defines.coinsColected > 0);
		Assert.True(Logged("coinClip"));
		// At the frame the first coin counts, AllCoins is expected to be one less than
		// coinsColected.
		Assert.Equal(PlayerPrefs.GetInt("AllCoins"), defines.coinsColected - 1);
		Engine.Run(10);
		// A collected coin rises above y 1 within 10 frames, which is how it is found.
		GameObject coin = Engine.all.First(g => g.name.StartsWith("coin") && g.transform.position.y > 1);
		Vector3 local = coin.transform.localPosition;
		Engine.Run(60);
		Assert.Equal(local.z, coin.transform.localPosition.z);
		// It then falls along its local y only, keeping its local z.
		Assert.True(coin.transform.localPosition.y < local.y);
		ObjectsContainer row = coin.transform.parent.GetComponent<ObjectsContainer>();
		Assert.DoesNotContain(row, RoadGenerator.unUsedCoins);
		RunUntil(() => RoadGenerator.unUsedCoins.Contains(row));
		// A coin row back in the pool is detached from its tile.
		Assert.False(row.transform.parent);
	}

	[Fact]
	public void RoadObjectHitFliesOffAlongAnArc()
	{
		Race();
		RunUntil(() => Logged("hitObstacleClip"));
		// The hit object is taken as the Objs object nearest the car when the hit sound is logged.
		GameObject hit = Engine.all.Where(g => g.name.StartsWith("Objs")).OrderBy(g => Vector3.Distance(g.transform.position, CarAt)).First();
		Engine.Run(30);
		Assert.True(hit.transform.position.y > 3);
		Engine.Run(40);
		Vector3 landed = hit.transform.position;
		Engine.Run(10);
		Assert.Equal(landed, hit.transform.position);
		// Over 30 frames it rises above 3, and by 70 it has landed and stays at y 0, to three
		// decimals.
		Assert.Equal(0, landed.y, 3);
	}

	[Fact]
	public void TrafficSpawnsInLanesDrivesSignalsAndGoesBackToThePool()
	{
		Race(traffic: true);
		RunUntil(() => TrafficCarsController.unUsedCarsS.Count < 5);
		ScriptTrafficCars car = Engine.all.Select(g => g.GetComponent<ScriptTrafficCars>()).First(c => c && c.inUse);
		// Traffic lanes lie at ±0.85 and ±2.45, inside the player's ±2.75 limits.
		Assert.Contains(car.transform.position.x, new[] { -2.45f, -0.85f, 0.85f, 2.45f });
		// A car is spawned more than 90 ahead of the player, ahead being -z.
		Assert.True(car.transform.position.z < CarAt.z - 90);
		Assert.True(Logged("on engineSource (loop)"));
		float z = car.transform.position.z;
		RunUntil(() => car.leftFlicker.activeSelf || car.rightFlicker.activeSelf, 600);
		// Its z has fallen, so it drives the same way as the player.
		Assert.True(car.transform.position.z < z);
		RunUntil(() => !car.inUse, 3000);
		Assert.Contains(car, TrafficCarsController.unUsedCarsS);
		Assert.True(Logged("passByClip"));
	}

	[Fact]
	public void TrafficInAJunctionWithBothBranchesDrivesAlongTheRightOne()
	{
		Race(side: -1);
		// Only junctions without a left branch remain (side -1), and each is given one, so the
		// junction reached has both branches.
		RoadGenerator.unUsedInters.ForEach(i => i.hasLeft = true);
		RunUntil(() => defines.playerIsInIntersection);
		// A pooled car is added back; the test expects one to appear on the branch whose centre is
		// the junction's endPoint.
		TrafficCarsController.unUsedCarsS.Add(Named("TrafficCar1").GetComponent<ScriptTrafficCars>());
		Vector3 branch = RoadGenerator.usedInters.Peek().endPoint.position;
		Func<ScriptTrafficCars> car = () => Engine.all.Select(g => g.GetComponent<ScriptTrafficCars>()).FirstOrDefault(c => c && c.inUse && c.centerOfTheRoad == branch);
		RunUntil(() => car(), 200);
		float x = car().transform.position.x;
		Engine.Run(30);
		// Its x falls, so it drives along that branch towards -x.
		Assert.True(car().transform.position.x < x);
	}

	[Fact]
	public void TrafficTurnsAtTheCrossing()
	{
		Race(side: 1);
		RunUntil(() => RoadGenerator.usedInters.Count == 1);
		InterTile inter = RoadGenerator.usedInters.Peek();
		RunUntil(() => Vector3.Distance(CarAt, inter.transform.position) < 40);
		var car = Named("TrafficCar1").GetComponent<ScriptTrafficCars>();
		// Forced into use in lane 2 at x -0.85, 40 before the junction and facing 0, with
		// overtaking off so it keeps its lane.
		car.currentLine = 2;
		car.canOvertake = false;
		car.inUse = true;
		car.transform.position = inter.transform.position + new Vector3(-0.85f, 0, -40);
		car.transform.rotation = Quaternion.identity;
		RunUntil(() => car.startTurning, 200);
		Engine.Run(120);
		// 120 frames after it starts turning it must face 270, to the nearest degree.
		Assert.Equal(270, car.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void TrafficHitSpinsTheCarCallsThePoliceAndASecondThrowsTheDriverOut()
	{
		Race();
		Engine.Run(700);
		// 700 frames pass with policeActive still false, so the police arrive only because of the
		// hit.
		Assert.False(defines.policeActive);
		ScriptTrafficCars traffic = Named("TrafficCar1").GetComponent<ScriptTrafficCars>();
		// Placing the traffic car 3 ahead of the player, ahead being -z, makes the two touch
		// within two frames.
		traffic.transform.position = CarAt + new Vector3(0, 0, -3);
		Engine.Run(2);
		Assert.True(Logged("carHitTrafficClip"));
		Assert.True(defines.policeActive);
		Engine.Run(20);
		Assert.NotEqual(90, defines.playerCar.transform.eulerAngles.y, 0);
		Assert.True(Player.speed < Car.maxSpeed);
		Transform police = Named("PoliceCar").transform;
		// The police car is expected 10 to 14 behind the player.
		Assert.InRange(police.position.z - CarAt.z, 10, 14);
		Assert.True(Logged("on policeSirenSource (loop)"));
		Material lights = police.GetComponent<PoliceCarScript>().lightsMaterial;
		var shown = new System.Collections.Generic.HashSet<string>();
		for (int i = 0; i < 20; i++, Engine.Frame())
			shown.Add(lights.GetTexture("_MainTex").name);
		// Over 20 frames the lights must show both textures and no other; Order sorts the set for
		// the comparison.
		Assert.Equal(new[] { "blueLight", "redLight" }, shown.Order());

		traffic.transform.position = CarAt + new Vector3(0, 0, -3);
		Engine.Run(3);
		// A second hit throws the driver: the police leave the screen and the ragdoll is Bip01.
		Assert.False(defines.policeOnScreen);
		Transform body = Named("Bip01").transform;
		Assert.Equal(body, defines.ragdollTransform);
		Vector3 camera = Camera.position;
		Engine.Run(30);
		Assert.NotEqual(camera, Camera.position);
		Assert.True(Vector3.Distance(Camera.position, body.position) < 10);
		RunUntil(() => defines.showSaveScreen, 300);
		Engine.Frame();
		Assert.True(Logged("bonesCrackClip"));
		// Once the save screen shows, the police car is parked at y -1000.
		Assert.Equal(-1000, police.position.y);
	}

	[Fact]
	public void EngineAndStartVoiceOverPlayAtTheStart()
	{
		Race();
		Assert.True(Named("playerEngineSource").GetComponent<AudioSource>().isPlaying);
		Assert.Equal("genericEngine", Named("playerEngineSource").GetComponent<AudioSource>().clip.name);
		Assert.StartsWith("startVoiceOversClip", Named("voiceOversSource").GetComponent<AudioSource>().clip.name);
		Assert.Equal(1, Named("voiceOversSource").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void TutorialsTiltThenSwipeThenLetsRace()
	{
		Race(tutorialsDone: false);
		Assert.NotNull(Shown("tiltToSteerTheCarStyle"));
		// Tilting right, level and left, five frames each, is expected to finish the tilt
		// tutorial.
		Input.acceleration = new Vector3(0.5f, 0, -1);
		Engine.Run(5);
		Input.acceleration = new Vector3(0, 0, -1);
		Engine.Run(5);
		Input.acceleration = new Vector3(-0.5f, 0, -1);
		Engine.Run(5);
		Assert.NotNull(Shown("greatJobStyle"));
		Assert.Equal(1, PlayerPrefs.GetInt("tiltTutorial"));
		// Traffic stays off until the swipe tutorial is done, then spawnCars turns on.
		Assert.False(defines.spawnCars);
		RunUntil(() => Arrow);
		Assert.NotNull(Shown("swipeLeftTutorial") ?? Shown("swipeRightTutorial"));
		Touch();
		RunUntil(() => Shown("greatJobStyle") != null);
		Assert.Equal(1, PlayerPrefs.GetInt("swipeTutorial"));
		Assert.True(defines.spawnCars);
		RunUntil(() => Shown("letsRacenowStyle") != null, 200);
	}

	[Fact]
	public void BoostEffectPlaysItsSheetGrowsShrinksAndHides()
	{
		Race();
		GameObject boost = Named("Boost");
		Vector2 offset = boost.renderer.material.mainTextureOffset;
		// A scale of 0.25 shows a quarter of the texture's width at a time; the offset moving
		// within 50 frames shows it stepping through the sheet.
		Assert.Equal(0.25f, boost.renderer.material.mainTextureScale.x);
		Engine.Run(50);
		Assert.NotEqual(offset, boost.renderer.material.mainTextureOffset);
		Assert.True(boost.transform.localScale.x > 1.2f);
		Engine.Run(110);
		Assert.True(boost.transform.localScale.x < 1);
		Engine.Run(30);
		Assert.False(boost.activeSelf);
	}

	[Fact]
	public void DistanceToTheBarrierIsPrinted()
	{
		Race();
		// Assert.Contains on a list matches whole entries, so some log line must be exactly 13.
		Assert.Contains("13", Engine.log);
	}
}
