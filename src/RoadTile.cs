/*
 * Tracks one placed road tile against the player's progress. The tile becomes armed once
 * defines.playerDistanceCovered comes within checkDistance of its recordedDistance. It is released
 * once the gap grows past releaseDistance. On release it unhooks the tiles chained to its
 * endPoint, leaves the placement queue and parks at y = -1000. It goes back to the road pool only
 * if its name matches the current environment. Canal tiles are never pooled, because RoadGenerator
 * uses them directly as transitions.
 */
using UnityEngine;

public class RoadTile : MonoBehaviour {
	
	public Transform endPoint;
	public Transform playerTransform;
	Transform m_transform;
	
	public bool startAdd;
	public bool checkForRelease;
	
	float checkDistance;
	float releaseDistance;
	
	public float recordedDistance;
	
	float result;

	void Start () {
		m_transform = transform;
		checkDistance = defines.roadCheckDistance;
		releaseDistance = defines.roadReleaseDistance;
		playerTransform = defines.playerCar.transform;
	}
	void Reset(){
		
	}
	void Update () {	
		if(startAdd || checkForRelease)
			result = Mathf.Abs(recordedDistance - defines.playerDistanceCovered);
		if(startAdd && result < checkDistance){
			startAdd = false;
			checkForRelease = true;
		}
		if(checkForRelease && (result > releaseDistance )){
			checkForRelease = false;
			// Unparenting the next tile first keeps the rest of the track in place when this tile
			// is moved away.
			endPoint.DetachChildren();
			m_transform.parent = null;
			if(RoadGenerator.objectsInRoad.Contains(gameObject)){
				RoadGenerator.objectsInRoad.Dequeue();
			}
			m_transform.position = new Vector3(0, -1000, 0);
			if(m_transform.name.Contains("Canal")){
				return;
			}
			if(m_transform.name.Contains("Sewer") && defines.currentEnvironment != "sewers"){
				return;
			}
			if(m_transform.name.Contains("City") && defines.currentEnvironment != "city"){
				return;
			}
			RoadGenerator.unUsedRoads.Add(this);
		}
	}
}
