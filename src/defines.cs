/*
 * Holds global game state as public static fields that scripts read and write through the class
 * name, without needing an instance. Flags act as signals between scripts; for example, the
 * traffic spawner reads playerDistanceCovered and playerIsInIntersection, consumes
 * changeTrafficSpawnDistance and stops spawning when spawnCars is false or a pause, race or
 * checkpoint screen is up. Fields without an initializer start at 0, false, null or a zero vector,
 * and being static they keep their values when a scene reloads. lanePosition maps a lane number to
 * a sideways offset from the road center.
 */
using UnityEngine;

public class defines : MonoBehaviour {
	
	public static float roadCheckDistance;
	public static float roadReleaseDistance;
	public static float interCheckDistance;
	public static float interReleaseDistance;
	/// <summary>
	/// Running distance the player has covered; the traffic spawner compares it against its last
	/// spawn distance.
	/// </summary>
	public static float playerDistanceCovered;
	public static float timeToStayActive;
	public static float increaseLimit;
	public static float decreaseLimit;
	public static float increaseFactor;
	public static float decreaseFactor;
	public static float initialSize;
	public static float maxSize;
	public static float finalSize;
	public static float animationCyclesPerSecond;
	public static float cameraAngle;
	public static float objsMaxRotationSpeed;
	public static float objsMinRotationSpeed;
	public static float objsHowFarToMove;
	public static float objsRoadSize;
	public static float trafficRotationDelta;
	public static float trafficRotationSpeed;
	public static float cameraHeight;
	public static float cameraDistance;
	public static float cameraRotationSpeed;
	public static float cameraTargetHeightRatio;
	public static float cameraHeightDamping;
	public static float cameraRotationDamping;
	public static float saveMeStartTime;
	public static float roadLeft;
	public static float roadRight;
	public static float checkPointDistance;
	public static float createCheckPointAtDistance;
	
	public static bool cameraRotation;
	public static bool rotateCameraOnce;
	public static bool mentainRotation;
	public static bool waitForInput;
	public static bool speedUp;
	public static bool releaseLeft;
	public static bool releaseRight;
	public static bool hitBezierLimit;
	public static bool playerFinish;
	public static bool resetTimer;
	/// <summary>
	/// Read by the traffic spawner to choose intersection placement over straight-road placement.
	/// </summary>
	public static bool playerIsInIntersection;
	/// <summary>
	/// Set by other code to ask the traffic spawner to reset its spawn distance; the spawner clears
	/// it.
	/// </summary>
	public static bool changeTrafficSpawnDistance;
	public static bool shopRight;
	public static bool shopLeft;
	public static bool gamePause;
	public static bool buyAllCars;
	public static bool checkBuyAllCars;
	public static bool policeOnScreen;
	public static bool policeActive;
	public static bool takeTheRace;
	public static bool buyCheckPoint;
	public static bool checkBuyCheckPoint;
	public static bool buyNoAds;
	public static bool checkBuyNoAds;
	public static bool showSaveScreen;
	public static bool inIntersection;
	public static bool resumeRace;
	public static bool currentInterLeft;
	public static bool currentInterRight;
	public static bool rotateAroundRagdoll;
	public static bool gameOver = false;
	public static bool playStartVoiceOver;
	public static bool saveMeNoRotation;
	public static bool mutePoliceSource;
	public static bool showSelectCheckPoint;
	public static bool playCarScrapeSound;
	public static bool stopCarScrapeSound;
	public static bool playSlidingSound;
	public static bool playStartSound;
	public static bool playPurchaseSound;
	public static bool playPassCar;
	public static bool buyCoins;
	public static bool playBodyFallClip;
	public static bool playbonesCrackClip;
	public static bool playCarCrashClip;
	public static bool playCarHitTrafficClip;
	public static bool playCoinClip;
	public static bool playGruntClip;
	public static bool playHitObstacleClip;
	public static bool playTireSkidClip;
	public static bool playMenuClickClip;
	public static bool destroyRagdoll;
	public static bool showLetsRace;
	public static bool canStartTheRace;
	public static bool showTiltTutorial;
	public static bool showSwipeTutorial;
	public static bool showGetThemAll;
	public static bool levelDistances;
	public static bool tutorialInters;
	
	public static int coinsColected;
	public static int allCoins;
	public static int tilesX;
	public static int tilesY;
	public static int intersectionAngle;
	public static int adsOrder;
	
	public static Transform playerTransform;
	public static Transform ragdollTransform;
	/// <summary>
	/// Road center used as the base point for lane offsets when placing traffic on straight roads.
	/// </summary>
	public static Vector3 centerOfRoads;
	public static Vector3 respawnPos;
	/// <summary>
	/// The traffic spawner takes its player transform from this object in Start, so it must be set
	/// first.
	/// </summary>
	public static GameObject playerCar;
	
	public static bool go = true;
	public static bool shopShowUI = true;
	/// <summary>
	/// When false, the traffic spawner's Update returns before doing anything.
	/// </summary>
	public static bool spawnCars = true;
	public static string intersectionTurn = string.Empty;
	public static string currentCarName = "Player_Ferrari";
	public static string produsBought = "__";
	public static string selectedCar = "Player_Ferrari";
	public static string currentEnvironment = "city";
	
	/// <summary>
	/// Four lanes sit symmetric about the road center: lanes 1 and 2 on the negative side at 2.45
	/// and 0.85 units, lanes 3 and 4 mirrored on the positive side; any other number returns 0, the
	/// center itself.
	/// </summary>
	public static float lanePosition (int lane) {
		switch (lane) {
			case 1 : 
				return -2.45f;
			
			case 2 :
				return -.85f;
			
			case 3 :
				return .85f;
			
			case 4 :
				return 2.45f;
		}
		
		return 0;
	}
}
