/*
 * Spawns traffic cars around the player, one each time the distance covered passes 30 units beyond
 * the last spawn. Update picks the placement: selectCarOutInter puts a car on the straight road
 * ahead, and selectCarInInter puts one on the exit road of the intersection at the front of
 * RoadGenerator.usedInters. Both placement methods read the player's heading through correctAngle
 * and handle only headings of 0, 90, 180 or 270. Free cars sit in the static unUsedCarsS list,
 * which Start fills from the prefabs. Spawning a car sets its fields and transform, flags it inUse
 * and removes it from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficCarsController : MonoBehaviour {
	
	public Transform playerTransform;
	
	public GameObject[] trafficCarsPrefabs;
	
	public float trafficRotationDelta;
	public float trafficRotationSpeed;
	
	/// <summary>
	/// Static, so it is shared by every instance and outlives a scene reload; this file only
	/// removes entries from it.
	/// </summary>
	public static List<ScriptTrafficCars> unUsedCarsS = new List<ScriptTrafficCars>();
	
	float playerAngle;
	/// <summary>
	/// Value of defines.playerDistanceCovered at the last spawn; the next spawn needs it exceeded
	/// by tryToAddCar.
	/// </summary>
	float lastDistance;
	float initialSpawnDistance;
	/// <summary>
	/// Ahead-offset for intersection spawns; starts at 100, grows by 30 per such spawn and drops to
	/// 10 on request.
	/// </summary>
	float spawnDistance;
	float tryToAddCar;
	
	/// <summary>
	/// Copies the inspector values into the static defines so code reading defines sees them.
	/// </summary>
	void Awake () {
		defines.trafficRotationDelta = trafficRotationDelta;
		defines.trafficRotationSpeed = trafficRotationSpeed;
	}
	
	// Use this for initialization
	void Start () {	
		
		// defines.playerCar must already be assigned when this Start runs.
		playerTransform = defines.playerCar.transform;
		
		AddCarsToList();
		
		lastDistance = 0;
		
		initialSpawnDistance = 100;
		
		spawnDistance = initialSpawnDistance;
		
		tryToAddCar = 30;
	}
	
	void AddCarsToList () {
		
		// Clearing first stops entries left over from an earlier scene in the static list from
		// being reused.
		if (unUsedCarsS.Count > 0) {
			unUsedCarsS.Clear ();
		}
		
		for (int i = 0; i < trafficCarsPrefabs.Length; i++) {
			
			unUsedCarsS.Add (trafficCarsPrefabs[i].GetComponent<ScriptTrafficCars>());
		}
	}
	
	/// <summary>
	/// Folds an angle into 0..359, e.g. -90 becomes 270 and 450 becomes 90.
	/// </summary>
	int correctAngle (int angle) {
		if (angle < 0) {
			angle += 360;
		}
		if (angle >= 360) {
			angle %= 360;
		}
		return angle;
	}
	
	/// <summary>
	/// Heading 0 counts as approaching along +x, 90 along -z, 180 along -x and 270 along +z; the
	/// player is "before" the intersection while still on the near side of its position on that
	/// axis.
	/// </summary>
	bool isBeforeIntersection () {
		
		if (RoadGenerator.usedInters.Count < 1) {
			return false;
		}
		
		playerAngle = correctAngle(Player.angleOfCar);
		
		// Any heading other than the four cases yields false.
		switch ((int)playerAngle) {
				
			case 0:
				if (playerTransform.position.x < RoadGenerator.usedInters.Peek().m_transform.position.x) {
					return true;
				} else {
					return false;
				}
				
			case 90:
				if (playerTransform.position.z > RoadGenerator.usedInters.Peek().m_transform.position.z) {
					return true;
				} else {
					return false;
				}
				
			case 180:
				if (playerTransform.position.x > RoadGenerator.usedInters.Peek().m_transform.position.x) {
					return true;
				} else {
					return false;
				}
				
			case 270:
				if (playerTransform.position.z < RoadGenerator.usedInters.Peek().m_transform.position.z) {
					return true;
				} else {
					return false;
				}
				
			default: return false;
				
		}
	}
	
	void selectCarOutInter () {
		
		if (unUsedCarsS.Count < 1) {
			return;
		}
		
		// The integer Random.Range excludes its maximum, so lane is 1 to 4, matching the cases in
		// defines.lanePosition.
		int carIndex = Random.Range (0, unUsedCarsS.Count);
		int lane = Random.Range(1, 5);
		float lanePosition = defines.lanePosition(lane);
		Vector3 traffPos = new Vector3();
		
		playerAngle = correctAngle(Player.angleOfCar);
		
		// Places the car initialSpawnDistance ahead on the travel axis and offsets the lane across
		// the road from centerOfRoads; e.g. heading 0, lane 1 gives x = player x + 100, z = center
		// z - 2.45.
		switch ((int)playerAngle) {
			case 0:
				traffPos = new Vector3(playerTransform.position.x + initialSpawnDistance, 0, lanePosition + defines.centerOfRoads.z);
				unUsedCarsS[carIndex].axis = "z";
				break;
				
			case 90:
				
				traffPos = new Vector3(lanePosition + defines.centerOfRoads.x, 0, playerTransform.position.z - initialSpawnDistance);
				unUsedCarsS[carIndex].axis = "x";
				break;
				
			case 180:
				traffPos = new Vector3(playerTransform.position.x - initialSpawnDistance, 0, lanePosition + defines.centerOfRoads.z);
				unUsedCarsS[carIndex].axis = "z";
				break;
				
			case 270:
				traffPos = new Vector3(lanePosition + defines.centerOfRoads.x, 0, playerTransform.position.z + initialSpawnDistance);
				unUsedCarsS[carIndex].axis = "x";
				break;
		}


		// Set up.
		unUsedCarsS[carIndex].canOvertake = true;
		unUsedCarsS[carIndex].startTurning = false;
		unUsedCarsS[carIndex].currentLine = lane;
		unUsedCarsS[carIndex].centerOfTheRoad = defines.centerOfRoads;
		// Stored heading is the player's minus 90, e.g. 0 gives 270, matching the rotation set
		// below.
		unUsedCarsS[carIndex].myAngle = correctAngle((int)(playerAngle - 90));
		
		unUsedCarsS[carIndex].transform.position = traffPos;
		unUsedCarsS[carIndex].transform.rotation = Quaternion.Euler(0, correctAngle(Player.angleOfCar - 90), 0);
		
		unUsedCarsS[carIndex].inUse = true;
		// Taking the car out of the list keeps it from being picked again until it is added back.
		unUsedCarsS.Remove(unUsedCarsS[carIndex]);
		
	}
	
	/// <summary>
	/// Chooses the heading of the road after the turn: left is -90, right is +90; if both exist the
	/// right turn wins because it is applied second, and with neither, playerAngle keeps its
	/// previous value.
	/// </summary>
	void selectCarInInter () {
		if (RoadGenerator.usedInters.Peek().hasLeft) {
			playerAngle = correctAngle(Player.angleOfCar - 90);
		}
		
		if (RoadGenerator.usedInters.Peek().hasRight) {
			playerAngle = correctAngle(Player.angleOfCar + 90);
		}
		
		if (unUsedCarsS.Count < 1) {
			return;
		}
		
		int carIndex = Random.Range (0, unUsedCarsS.Count);
		int lane = Random.Range(1, 5);
		float lanePosition = defines.lanePosition(lane);
		
		Vector3 traffPos = new Vector3();
		
		// Distance is measured from the player along the new heading, with the lane offset taken
		// from the intersection's endPoint instead of the road center.
		switch ((int)playerAngle) {
			case 0:
				traffPos = new Vector3(playerTransform.position.x + spawnDistance, 0, lanePosition + RoadGenerator.usedInters.Peek().endPoint.position.z);
				break;
				
			case 90:
				traffPos = new Vector3(lanePosition + RoadGenerator.usedInters.Peek().endPoint.position.x, 0, playerTransform.position.z - spawnDistance);
				break;
				
			case 180:
				traffPos = new Vector3(playerTransform.position.x - spawnDistance, 0, lanePosition + RoadGenerator.usedInters.Peek().endPoint.position.z);
				break;
				
			case 270:
				traffPos = new Vector3(lanePosition + RoadGenerator.usedInters.Peek().endPoint.position.x, 0, playerTransform.position.z + spawnDistance);
				break;
		}


		// Set up.
		unUsedCarsS[carIndex].canOvertake = false;
		unUsedCarsS[carIndex].startTurning = false;
		unUsedCarsS[carIndex].currentLine = lane;
		unUsedCarsS[carIndex].centerOfTheRoad = RoadGenerator.usedInters.Peek().endPoint.position;
		unUsedCarsS[carIndex].myAngle = correctAngle((int)playerAngle);
		
		unUsedCarsS[carIndex].transform.position = traffPos;
		
		// A left-only exit gets the player's heading minus 180, e.g. heading 90 gives 270;
		// otherwise the car faces the player's heading.
		if (RoadGenerator.usedInters.Peek().hasLeft && !RoadGenerator.usedInters.Peek().hasRight) {
			unUsedCarsS[carIndex].transform.rotation = Quaternion.Euler (0, correctAngle(Player.angleOfCar - 180), 0);
		} else {
			unUsedCarsS[carIndex].transform.rotation = Quaternion.Euler (0, correctAngle(Player.angleOfCar), 0);
		}
		
		unUsedCarsS[carIndex].inUse = true;
		unUsedCarsS.Remove(unUsedCarsS[carIndex]);
		// Each intersection spawn pushes the next one 30 units further out so cars do not stack.
		spawnDistance += 30;
		
	}
	
	void Update () {
		
		if (!defines.spawnCars) {
			return;
		}
		
		if (defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint) {
			return;
		}
		
		// One-shot request: the flag is cleared here after spawnDistance is reset to 10.
		if (defines.changeTrafficSpawnDistance) {
			spawnDistance = 10;
			defines.changeTrafficSpawnDistance = false;
		}
		
		// Inside an intersection cars go on the exit road; outside, they go on the straight road
		// unless the player is within 70 units before the next intersection.
		if (defines.playerIsInIntersection && defines.playerDistanceCovered > lastDistance + tryToAddCar) {
			lastDistance = defines.playerDistanceCovered;
			selectCarInInter ();
		} else {
			if (defines.playerDistanceCovered > lastDistance + tryToAddCar && !isBeforeIntersection()) {
				lastDistance = defines.playerDistanceCovered;
				selectCarOutInter ();
			} else {
				// While that 70-unit zone blocks spawning, lastDistance is not updated, so a spawn
				// fires as soon as the player enters the intersection.
				if (defines.playerDistanceCovered > lastDistance + tryToAddCar && isBeforeIntersection() && Vector3.Distance(playerTransform.position, RoadGenerator.usedInters.Peek().m_transform.position) > 70) {
					lastDistance = defines.playerDistanceCovered;
					selectCarOutInter ();
				}
			}
		}
	}
}
