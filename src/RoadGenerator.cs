/*
 * Builds an endless track by chaining pooled road and intersection tiles end to end. Each new tile
 * is parented to the endPoint of the last placed tile, and its local position and rotation are
 * zeroed so it lines up. unUsedRoads and unUsedInters are pools for the current environment.
 * objectsInRoad keeps placed tiles in placement order, and usedInters keeps placed intersections
 * for the turn logic and the police car. lastRecordedDistance adds up tile lengths and is stored
 * on each tile; it is compared with defines.playerDistanceCovered to decide when to spawn more
 * tiles. Once enough distance has passed, a transition tile is queued and the pools are swapped
 * between city and sewers.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGenerator : MonoBehaviour {

	//Prefabs
	public GameObject[] playerCarsPrefabs;
	public GameObject player;
	public GameObject startPoint;
	public GameObject[] cityRoadPrefabs;
	public GameObject[] sewersRoadPrefabs;
	public GameObject[] cityInterPrefabs;
	public GameObject[] sewersInterPrefabs;
	public GameObject[] coinsPrefabs;
	public GameObject[] roadObjectsPrefabs;
	private GameObject HitBezier;

	//Scripts
	public Player playerTracker;
	//Listas
	public static List<RoadTile> cityRoads;
	public static List<RoadTile> sewersRoads;
	
	public static List<RoadTile> unUsedRoads;
	public static List<InterTile> unUsedInters;
	public static List<InterTile> cityInters;
	public static List<InterTile> sewersInters;
	public static List<ObjectsContainer> unUsedCoins = new List<ObjectsContainer>();
	public static List<ObjectsContainer> unusedRoadObjects = new List<ObjectsContainer>();

	/// <summary>
	/// Static queues start out empty only once, so Reset clears them along with the coin and object
	/// pools.
	/// </summary>
	public static Queue<InterTile> usedInters = new Queue<InterTile>();
	public static Queue<GameObject> objectsInRoad = new Queue<GameObject>();

	public float roadLength;
	public float intersectionLength;
	public float sewersIntersectionLength;
	public float addInterAfter;
	public float addRoadAfter;
	public float roadCheckDistance;
	public float roadReleaseDistance;
	public float interCheckDistance;
	public float interReleaseDistance;
	public float lastRoadDistance;
	public float lastInterDistance;
	public float lastRecordedDistance;
	public float ChanceToSpawnCoins;
	public float objsMaxRotationSpeed;
	public float objsMinRotationSpeed;
	public float objsHowFarToMove;
	public float objsRoadSize;
	
	public float changeEnvironmentTime;
	public float howMuchWillLastAnEnvironment;

	public GameObject lastObj;
	public RoadTile lastRoad;
	public RoadTile roadToCanal;
	public RoadTile canalToRoad;
	public RoadTile auxRoad;
	public InterTile lastInter;

	public static InterTile interTracker;

	bool tryToAddInter;
	bool spawnCityToCanal;
	bool spawnCanalToCity;
	int auxRandom;
	int direction;
	int countInters;

	void Awake(){
		changeEnvironmentTime = 0;
		Reset();
	}
	/// <summary>
	/// Runs from Awake, so the player car, the published settings and the filled pools exist before
	/// Start and before any RoadTile reads defines.
	/// </summary>
	void Reset () {
		countInters = 0;
		cityRoads = new List<RoadTile>();
		sewersRoads = new List<RoadTile>();
		unUsedRoads = new List<RoadTile>();
		unUsedInters = new List<InterTile>();
		cityInters = new List<InterTile>();
		sewersInters = new List<InterTile>();
		
		spawnCanalToCity = false;
		spawnCityToCanal = false;
		
		// Each prefab whose name matches defines.selectedCar is instantiated, and the last match
		// becomes the player.
		for(int i = 0; i < playerCarsPrefabs.Length; i++){
			if(playerCarsPrefabs[i].transform.name == defines.selectedCar){
				player = Instantiate(playerCarsPrefabs[i]) as GameObject;
			}
		}
		
		defines.currentEnvironment = "city";
		howMuchWillLastAnEnvironment = Random.Range(1000, 1500);
		defines.playerCar = player;
		playerTracker = player.GetComponent<Player>();
		defines.roadCheckDistance = roadCheckDistance;
		defines.roadReleaseDistance = roadReleaseDistance;
		defines.interCheckDistance = interCheckDistance;
		defines.interReleaseDistance = interReleaseDistance;
		defines.playerTransform = player.transform;
		defines.objsHowFarToMove = objsHowFarToMove;
		defines.objsMaxRotationSpeed = objsMaxRotationSpeed;
		defines.objsMinRotationSpeed = objsMinRotationSpeed;
		defines.objsRoadSize = objsRoadSize;
		defines.centerOfRoads = new Vector3(0,0,0);
		
		lastInterDistance = 0.0F;
		lastRoadDistance = 0.0F;
		direction = -1;
		
		lastRecordedDistance = 0.0F;
		
		if(unUsedRoads.Count > 0)
			unUsedRoads.Clear();
		
		if(unUsedInters.Count > 0)
			unUsedInters.Clear();
		
		if(objectsInRoad.Count > 0)
			objectsInRoad.Clear();
		
		if(usedInters.Count > 0)
			usedInters.Clear();
		
		if(unUsedCoins.Count > 0)
			unUsedCoins.Clear();
		
		if(unusedRoadObjects.Count > 0)
			unusedRoadObjects.Clear();
		
		AddCoinsToList();
		AddRoadObjectsToList();

		for (int i = 0; i < cityRoadPrefabs.Length; i++) {
			cityRoads.Add(cityRoadPrefabs[i].GetComponent<RoadTile>());
		}				
		for (int i = 0; i < sewersRoadPrefabs.Length; i++) {
			sewersRoads.Add(sewersRoadPrefabs[i].GetComponent<RoadTile>());
		}				
		for (int i = 0; i < cityInterPrefabs.Length; i++) {
			cityInters.Add(cityInterPrefabs[i].GetComponent<InterTile>());
		}				
		for (int i = 0; i < sewersInterPrefabs.Length; i++) {
			sewersInters.Add(sewersInterPrefabs[i].GetComponent<InterTile>());
		}
		
		for (int i = 0; i < cityRoads.Count; i++){
			unUsedRoads.Add(cityRoads[i]);
		}
		for (int i = 0; i < cityInters.Count; i++){
			unUsedInters.Add(cityInters[i]);
		}
		tryToAddInter = false;
		// Default tile for AddRoad, replaced on each call unless a transition tile is used.
		auxRoad = unUsedRoads[0];
	}
	private void AddCoinsToList(){
		for(int i = 0; i < coinsPrefabs.Length; i++){
			unUsedCoins.Add(coinsPrefabs[i].GetComponent<ObjectsContainer>());
		}
	}
	private void AddRoadObjectsToList(){
		for(int i = 0; i < roadObjectsPrefabs.Length; i++){
			unusedRoadObjects.Add(roadObjectsPrefabs[i].GetComponent<ObjectsContainer>());
		}
	}	
	void Start () {
		defines.currentEnvironment = "city";
		// The first tile is taken from the pool at fixed index 7 rather than at random, so the
		// city road list needs at least eight entries. It sits at startPoint with recorded
		// distance 0. Two more roads are then chained after it.
		if(!lastRoad){
			auxRandom = 7;
			unUsedRoads[auxRandom].transform.parent = startPoint.transform;
			unUsedRoads[auxRandom].transform.localPosition = Vector3.zero;
			unUsedRoads[auxRandom].startAdd = true;
			unUsedRoads[auxRandom].recordedDistance = 0;
			lastObj = unUsedRoads[auxRandom].gameObject;
			objectsInRoad.Enqueue(lastObj);
			lastRoad = unUsedRoads[auxRandom];
			unUsedRoads.Remove(unUsedRoads[auxRandom]);
		}
		for(int i = 1; i < 3; i++){
			AddRoad();
		}
	}
	private void AddCoinsToRoad(RoadTile road){
		// Coins are skipped with a chance of 1 - ChanceToSpawnCoins.
		if(Random.Range(0f, 1f) < (1 - ChanceToSpawnCoins))//Tem de ficar antes do porque nem sempre vai ter mesmo o mesmo numero de pickups
			return;
		
		// X ranges over -1.5 to 1.5 across the road and Z over -60 to -10 along it, in the road's
		// local space. Parenting the coin to the road makes it move with the tile, and its yaw
		// uses the current intersection angle to match the heading. A placed coin leaves the pool.
		int rand = Random.Range(0, unUsedCoins.Count);
		float coinX = Random.Range(-1.5f,1.5f);
		float coinZ = Random.Range(-10f,-60f);
		
		unUsedCoins[rand].transform.parent = road.gameObject.transform;
		unUsedCoins[rand].transform.rotation = Quaternion.Euler(0, defines.intersectionAngle, 0);
		unUsedCoins[rand].transform.localPosition = new Vector3(coinX, 0.5f, coinZ);
		unUsedCoins.Remove(unUsedCoins[rand]);
	}
	private void AddObjectsToRoad(RoadTile road){
		// Places one random road object with the same spread as coins, at ground height and
		// without the spawn-chance check. Each call runs only while the object pool is non-empty.
		int rand = Random.Range(0, unusedRoadObjects.Count);
		float objectX = Random.Range(-1.5f,1.5f);
		float objectZ = Random.Range(-10f,-60f);
		
		unusedRoadObjects[rand].transform.parent = road.gameObject.transform;
		unusedRoadObjects[rand].transform.rotation = Quaternion.Euler(0, defines.intersectionAngle, 0);
		unusedRoadObjects[rand].transform.localPosition = new Vector3(objectX, 0, objectZ);
		unusedRoadObjects.Remove(unusedRoadObjects[rand]);
	}
	void AddRoad(){
		if(defines.tutorialInters && countInters > 0 && countInters < 1){
			return;
		}
		// A random pooled road is used unless a transition is pending. A transition first switches
		// currentEnvironment, then refills the pools, then rolls a new environment length from
		// 1000 to 1499.
		if(!spawnCanalToCity && !spawnCityToCanal){
			auxRandom = Random.Range(0, unUsedRoads.Count);
			auxRoad = unUsedRoads[auxRandom];
		}
		if(spawnCityToCanal){
			defines.currentEnvironment = "sewers";
			auxRoad = roadToCanal;
			spawnCityToCanal = false;
			changeEnvironment();
			howMuchWillLastAnEnvironment = Random.Range(1000, 1500);
		}		
		if(spawnCanalToCity){
			defines.currentEnvironment = "city";
			auxRoad = canalToRoad;
			spawnCanalToCity = false;
			changeEnvironment();
			howMuchWillLastAnEnvironment = Random.Range(1000, 1500);
		}

		// A name containing "Inter" means the last placed tile was an intersection, so the new
		// road attaches to that intersection's endPoint.
		if(lastObj.transform.name.Contains("Inter"))
			auxRoad.transform.parent = lastInter.endPoint.transform;
		else
			auxRoad.transform.parent = lastRoad.endPoint.transform;
		
		auxRoad.transform.localPosition = Vector3.zero;
		auxRoad.transform.localRotation = Quaternion.identity;
		
		lastRoad = auxRoad;
		lastObj = lastRoad.gameObject;

		if(unUsedCoins.Count > 0){//Possibilidade de spawn de coins na estrada
			AddCoinsToRoad(lastRoad);
		}
		if(unusedRoadObjects.Count > 0){
			AddObjectsToRoad(lastRoad);
		}
		objectsInRoad.Enqueue(lastObj);
		
		// Each road moves the running distance on by roadLength. The tile keeps that total as the
		// player distance at which it counts as reached.
		lastRecordedDistance += roadLength;
		lastRoad.recordedDistance = lastRecordedDistance;
		
		lastRoad.startAdd = true;
		// Transition tiles are not in the pools, so only pooled roads are removed here.
		if(unUsedRoads.Contains(auxRoad)){
			unUsedRoads.Remove(auxRoad);
		}
	}
	
	private void checkIntersectionAngle(){
		// A full turn is added to negative angles, so -90 becomes 270.
		if(defines.intersectionAngle < 0){//Fix bug no angulo de zero a negativo
			defines.intersectionAngle += 360;
		}
		if(defines.intersectionAngle > 360){
			defines.intersectionAngle %= 360;
		}
	}
	
	/// <summary>
	/// Attaches a random pooled intersection to the last tile and queues it in both queues. It then
	/// turns the shared heading by 90 degrees, for example 0 minus 90 for a left turn gives -90,
	/// which is wrapped to 270. A tile with both flags gets a net change of 0 but reports "right".
	/// </summary>
	void AddInter(){
		int turnRandomVariable = -1;
		auxRandom = Random.Range(0, unUsedInters.Count);
		if(lastObj.transform.name.Contains("Inter"))
			unUsedInters[auxRandom].transform.parent = lastInter.endPoint.transform;
		else{
			unUsedInters[auxRandom].transform.parent = lastRoad.endPoint.transform;
		}
		unUsedInters[auxRandom].transform.localRotation = Quaternion.Euler(0, 0, 0);
		unUsedInters[auxRandom].transform.localPosition = new Vector3(0,0,0);
		lastObj = unUsedInters[auxRandom].gameObject;
		
		objectsInRoad.Enqueue(lastObj);
		usedInters.Enqueue(unUsedInters[auxRandom]);
		lastInter = unUsedInters[auxRandom];
		interTracker = lastInter;

		if(lastInter.hasLeft){
			turnRandomVariable = 1;
			defines.intersectionTurn = "left";
			defines.intersectionAngle -= 90;
		}
		if(lastInter.hasRight){
			turnRandomVariable = 2;
			defines.intersectionTurn = "right";
			defines.intersectionAngle += 90;
		}
		
		checkIntersectionAngle();
		
		// Enables the intersection's trigger colliders, which drive the turn and the release.
		lastInter.inOutBezierCollider.SetActive(true);
		lastInter.releaseCollider.SetActive(true);
		
		// Sewer intersections add their own length to the running distance.
		if(unUsedInters[auxRandom].gameObject.name.Contains("Sewer"))
			lastRecordedDistance += sewersIntersectionLength;
		else
			lastRecordedDistance += intersectionLength;
		
		unUsedInters[auxRandom].recordedDistance = lastRecordedDistance;
		unUsedInters[auxRandom].startAdd = true;
		
		unUsedInters.Remove(unUsedInters[auxRandom]);
		
		// The next intersection comes 500 to 999 distance units later. After the first tutorial
		// intersection the tutorial flag is cleared and this random spacing resumes.
		if(!defines.tutorialInters)
			addInterAfter = Random.Range(500, 1000);
		else if(defines.tutorialInters){
			countInters++;
			if(countInters <= 1){
				addInterAfter = 100;
			}
			if(countInters == 1){
				defines.tutorialInters = false;
				addInterAfter = Random.Range(500, 1000);
			}
		}
	}
	/// <summary>
	/// Runs once per defines.hitBezierLimit signal. It reads the oldest queued intersection without
	/// removing it and turns Player.angleOfCar by 90 degrees to match. The player's road centre is
	/// set to that intersection's exit point.
	/// </summary>
	private void setTurnVariables(){
		if(usedInters.Peek().hasLeft){
			playerTracker.turn = "left";
			Player.angleOfCar -= 90;
			playerTracker.direction = 1;
		}
		if(usedInters.Peek().hasRight){
			playerTracker.turn = "right";
			Player.angleOfCar += 90;
			playerTracker.direction = 2;
		}
		playerTracker.centerOfRoadPos = usedInters.Peek().endPoint.transform.position;
		playerTracker.noRotation = true;
	}
	
	/// <summary>
	/// Clears the pools first so that tiles from the old environment are not reused, then refills
	/// them from the master lists. Tiles still placed on the track are not in the pools.
	/// </summary>
	private void changeEnvironment(){
		if(defines.currentEnvironment == "city"){
			unUsedRoads.Clear();
			unUsedInters.Clear();
			for (int i = 0; i < cityRoads.Count; i++){
				unUsedRoads.Add(cityRoads[i]);
			}
			for (int i = 0; i < cityInters.Count; i++){
				unUsedInters.Add(cityInters[i]);
			}
		}
		if(defines.currentEnvironment == "sewers"){
			unUsedRoads.Clear();
			unUsedInters.Clear();
			for (int i = 0; i < sewersRoads.Count; i++){
				unUsedRoads.Add(sewersRoads[i]);
			}
			for (int i = 0; i < sewersInters.Count; i++){
				unUsedInters.Add(sewersInters[i]);
			}
		}
	}
	
	void Update () {
		// On request, the player's distance is set again from the oldest tile's recorded distance,
		// but only when that tile is a road.
		if(defines.levelDistances){
			defines.levelDistances = false;
			GameObject obj = objectsInRoad.Peek();
			if(obj.transform.name.Contains("Road")){
				RoadTile road = obj.GetComponent<RoadTile>();
				defines.playerDistanceCovered = road.recordedDistance;
			}
		}
		
		if(!defines.gamePause && !defines.takeTheRace && !defines.showSelectCheckPoint){
			// A road is added only after the player has covered addRoadAfter since the last one,
			// and only while the newest tile is within 450 units of the oldest. This caps how far
			// the track extends ahead. At least one road always stays in the pool.
			if(objectsInRoad.Count > 1 && (defines.playerDistanceCovered - lastRoadDistance) > addRoadAfter && 
			   Vector3.Distance(lastObj.transform.position, objectsInRoad.Peek().transform.position) < 450){
				lastRoadDistance = defines.playerDistanceCovered;
				if(unUsedRoads.Count > 1)
					AddRoad();
			}
			
			if((defines.playerDistanceCovered - lastInterDistance) > addInterAfter && unUsedInters.Count > 0){
				AddInter();
				lastInterDistance = defines.playerDistanceCovered;
			}
			
			if(defines.hitBezierLimit){
				defines.hitBezierLimit = false;
				setTurnVariables();
			}
			
			// The transition is armed only if the transition tile is parked below y = -10, meaning
			// it is not still on the track. The timer restarts either way, so a blocked switch is
			// tried again after another full period.
			if(defines.playerDistanceCovered - changeEnvironmentTime > howMuchWillLastAnEnvironment){
				changeEnvironmentTime = defines.playerDistanceCovered;
				if(defines.currentEnvironment == "city"){
					if(roadToCanal.transform.position.y < -10){
						spawnCityToCanal = true;
					}
				}
				else if(defines.currentEnvironment == "sewers"){
					if(canalToRoad.transform.position.y < -10){
						spawnCanalToCity = true;
					}
				}
			}
		}//Game Pause
	}//Update	
}
