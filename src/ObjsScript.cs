/*
 * When the player's collider enters this object's trigger while the game runs and the car is
 * moving, the object is flung along a random arc and tumbles, then snaps back to its starting
 * pose. Start caches the pose and spin rates, OnTriggerEnter picks the landing point and starts
 * the flight, and Update moves it each frame until one second has passed. Tuning values and game
 * state come from the static fields of defines and Player.
 */
using System;
using UnityEngine;


public class ObjsScript : MonoBehaviour
{
	private float maxRotationSpeed;
	private float minRotationSpeed;
	private float howFarToMove;
	private float roadSize;
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 m_pos;
	private Vector3 initialLocalPosition;
	private float time;
	private float x_rot;
	private float y_rot;
	private float z_rot;
	private float initialHeight;
	private bool animate;
	private Quaternion initialRotation;
	private System.Random random;
	private Transform m_transform;
	private float trajectoryHeight = 5.0f;

	void Start(){
		m_transform = transform;
		initialRotation = m_transform.rotation;
		initialHeight = m_transform.position.y;
		maxRotationSpeed = defines.objsMaxRotationSpeed;
		minRotationSpeed = defines.objsMinRotationSpeed;
		howFarToMove = -defines.objsHowFarToMove;
		roadSize = defines.objsRoadSize;
		animate = false;
		initialLocalPosition = m_transform.localPosition;
		random = new System.Random(UnityEngine.Random.Range(0, int.MaxValue));
		// Each spin rate falls in [min, max), since the remainder of a non-negative Next() by (max
		// - min) is then shifted up by min.
		x_rot = random.Next()%(maxRotationSpeed - minRotationSpeed)+ minRotationSpeed;
		y_rot = random.Next()%(maxRotationSpeed - minRotationSpeed)+ minRotationSpeed;
		z_rot = random.Next()%(maxRotationSpeed - minRotationSpeed)+ minRotationSpeed;
	}

	/// <summary>
	/// The remainder of a non-negative int keeps its sign, so the result lies in [0, |max|); for
	/// example, Next() = 17 with max = 5 gives 2.
	/// </summary>
	float calcSystemRandom (float max) {

		return random.Next()%max;
	
	}

	void OnTriggerEnter(Collider other){
		if(other.name.Contains("Player")){

			if(defines.gameOver || defines.gamePause || Player.speed == 0 ) return;

			defines.playHitObstacleClip = true;
			animate = true;
			startPos = m_transform.position;
			time = Time.time;
			m_pos = m_transform.position;

			// One axis gets a distance along the car's heading and the other a sideways offset in
			// [-roadSize, roadSize); any other angle leaves endPos unchanged.
			switch(Player.angleOfCar){
				case 0 :
				endPos = new Vector3( m_pos.x + calcSystemRandom(howFarToMove) , initialHeight  , m_pos.z + calcSystemRandom(2* roadSize) -roadSize);				
				break;
				case 90:
				endPos = new Vector3( m_pos.x + calcSystemRandom(2* roadSize) - roadSize , initialHeight  , m_pos.z - calcSystemRandom(howFarToMove));   
				break;
				case -270:
				endPos = new Vector3( m_pos.x + calcSystemRandom(2* roadSize) - roadSize , initialHeight  , m_pos.z - calcSystemRandom(howFarToMove));   
				break;
				case 180:
				endPos = new Vector3( m_pos.x - calcSystemRandom(howFarToMove) , initialHeight  , m_pos.z - calcSystemRandom(2* roadSize) + roadSize);   
				break;
				case -180:
				endPos = new Vector3( m_pos.x - calcSystemRandom(howFarToMove) , initialHeight  , m_pos.z - calcSystemRandom(2* roadSize) + roadSize);   
				break;
				case 270:
				endPos = new Vector3( m_pos.x - calcSystemRandom(2* roadSize) + roadSize, initialHeight , m_pos.z+calcSystemRandom(howFarToMove));   
				break;
				case -90:
				endPos = new Vector3( m_pos.x - calcSystemRandom(2* roadSize) + roadSize, initialHeight , m_pos.z+calcSystemRandom(howFarToMove));   
				break;
			}
		} 
	}

	void Update () {

		if(defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint   ) return;

		if( animate){ 
			// t counts seconds since the hit, so the flight lasts one second, and paused time
			// still counts toward it.
			float t = (Time.time - time) * 1f;
			Vector3 h_pos = Vector3.Lerp(startPos, endPos, t);
			// The sine arc is zero at both ends and peaks trajectoryHeight above the straight path
			// at t = 0.5.
			h_pos.y += trajectoryHeight * Mathf.Sin (Mathf.Clamp01 (t) * Mathf.PI);
			m_transform.position = h_pos;

			m_transform.Rotate(x_rot *Time.deltaTime , y_rot *Time.deltaTime, z_rot *Time.deltaTime );

			// Restoring the local pose puts the object back in place for the next hit.
			if( t >= 1){
				animate = false;
				m_transform.localRotation = initialRotation;
				m_transform.localPosition= initialLocalPosition;
			}
		}

	}
}
