/*
 * Runs one intersection road tile through its life in the road pool. While `startAdd` or
 * `checkForRelease` is set, `Update` compares the player's covered distance with
 * `recordedDistance`. When the player comes close enough, the tile starts watching for release.
 * When the player has moved far enough past it, the tile returns itself to `RoadGenerator`'s
 * unused list and is parked out of sight. `forceReset` does the same return after a fixed delay,
 * and also clears the shared intersection flags in `defines`.
 */
using UnityEngine;
using System.Collections;

public class InterTile : MonoBehaviour {

	public Transform endPoint;
	public Transform playerTransform;
	public Transform m_transform;
	public GameObject inOutBezierCollider;
	public GameObject releaseCollider;
	public GameObject lane1;
	public GameObject lane2;
	public GameObject lane3;
	public GameObject lane4;
	public bool hasLeft;
	public bool hasRight;
	public bool startAdd;
	bool checkForRelease;
	bool startCorutine;
	public bool doForceRelease;
	public float recordedDistance;
	float releaseDistance;
	float checkDistance;
	float result;

	void Start () {

		// Guards `removeFromView` so that `Update` starts it only once for this tile.
		startCorutine = true;

		m_transform = transform;
		playerTransform = defines.playerTransform;
		checkForRelease = false;

		checkDistance = defines.interCheckDistance;
		releaseDistance = defines.interReleaseDistance;

	}

	/// <summary>
	/// After one second, parks the tile at y -1000, below the playable area, and sets
	/// `levelDistances`.
	/// </summary>
	IEnumerator removeFromView () {

		yield return new WaitForSeconds (1);
		m_transform.position = new Vector3 (0, -1000, 0);
		defines.levelDistances = true;
	}

	IEnumerator forceReset () {

		yield return new WaitForSeconds (3.6f);
		forceRelease ();
	}

	/// <summary>
	/// Both `Dequeue` calls remove the front entry of their queue, not this tile by identity, so
	/// they rely on tiles being released in the order they were queued.
	/// </summary>
	void forceRelease () {

		defines.levelDistances = true;
		startAdd = false;
		checkForRelease = false;
		endPoint.DetachChildren ();
		m_transform.parent = null;		
		RoadGenerator.unUsedInters.Add (this);
		RoadGenerator.objectsInRoad.Dequeue ();
		m_transform.position = new Vector3 (0, -1000, 0);
		if (RoadGenerator.interTracker.hasLeft) {
			defines.releaseLeft = true;
		}
		if (RoadGenerator.interTracker.hasRight) {
			defines.releaseRight = true;
		}
		RoadGenerator.usedInters.Dequeue ();
		defines.inIntersection = false;
		defines.playerIsInIntersection = false;
	}

	void Update () {

		if (doForceRelease) {

			// The request is cleared before the coroutine starts, so one request starts
			// `forceReset` once rather than every frame.
			doForceRelease = false;
			StartCoroutine ("forceReset");
		}

		if (!defines.takeTheRace && !defines.showSelectCheckPoint && startCorutine) {

			startCorutine = false;
			StartCoroutine ("removeFromView");
		}

		if (startAdd || checkForRelease) {
			// This is the absolute gap between player and tile, refreshed only while tracking. For
			// example, with `recordedDistance` 500 and 480 covered, `result` is 20.
			result = Mathf.Abs (recordedDistance - defines.playerDistanceCovered); 
		} 

		// Release happens in two phases: it is armed when the gap falls below `checkDistance`,
		// then fired once the gap grows past `releaseDistance`.
		if (startAdd && result < checkDistance) {

			startAdd = false;
			checkForRelease = true;
		}
		
		if (checkForRelease && result > releaseDistance) {

			checkForRelease = false;
			// Children hanging off `endPoint` are detached before the tile is moved, so they are
			// not dragged to the parking position with it.
			endPoint.DetachChildren ();
			m_transform.parent = null;			
			RoadGenerator.unUsedInters.Add (this);
			RoadGenerator.objectsInRoad.Dequeue ();
			m_transform.position = new Vector3 (0, -1000, 0);
		}
	}

}
