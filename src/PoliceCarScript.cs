/*
 * Drives a police car that appears behind the player, chases along the road and leaves after a set
 * time. Start raises the shared defines.policeOnScreen flag, and the next unpaused Update reacts
 * to it: it places the car relative to the player's heading, picks a wobble direction and a random
 * siren clip, and starts the timer. While on screen, Update flashes the lights, moves the car at
 * the player's speed, and turns it at turn triggers. LateUpdate then eases the car sideways toward
 * the player's line. To leave, the car is parked at y = -1000 and the shared police flags are
 * cleared.
 */
using UnityEngine;

public class PoliceCarScript : MonoBehaviour {

	public Texture redLight;
	public Texture blueLight;
	public Material lightsMaterial;
	/// <summary>
	/// Frame counter for the light cycle: 0–9 shows blue, 10–19 shows red, then it wraps to 0, so
	/// one full flash takes 20 frames.
	/// </summary>
	int count;
	/// <summary>
	/// Either +1 or -1, chosen on each appearance; it sets the sign of the sine wobble in
	/// LateUpdate.
	/// </summary>
	int sinVal;
	bool redB;
	bool blueB;
	bool onScreen;
	public bool startTurning;
	float startTime;
	public float stayOnScreenTime;
	float wheelSpeed;
	public float wheelsRotationSpeed;
	float speedDelta;
	float movementDelta;
	public float policeDistance;
	public float myAngle;
	public float savedAngle;
	public float speed;
	Transform m_transform;
	public Transform playerTransform;
	public Transform fl_wheel;
	public Transform fr_wheel;
	public Transform rl_wheel;
	public Transform rr_wheel;
	public AudioSource policeSirenSource;
	public AudioClip[] policeSirenClips;

	void Start () {
		m_transform = transform;
		count = 0;
		redB = false;
		blueB = true;
		onScreen = false;
		wheelSpeed = 0.0f;
		startTurning = false;
		lightsMaterial.SetTexture ("_MainTex", blueLight);
		defines.policeOnScreen = true;
		playerTransform = defines.playerCar.transform;
		// The soundStatus preference (default 1) scales the volume, so a stored 0 mutes the siren
		// and 1 gives 0.7.
		policeSirenSource.volume = PlayerPrefs.GetInt("soundStatus", 1) * 0.7F;
		policeSirenSource.loop = true;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.name == "TrafficCarsTurnPoint"){
			startTurning = true;
			if(RoadGenerator.usedInters.Count > 0){
				// Turns by 90 degrees toward the side of the oldest queued intersection. Because
				// myAngle keeps the new value, later turns add up, for example 270 -> 180 -> 90
				// for two left turns.
				if(RoadGenerator.usedInters.Peek().hasLeft)
					savedAngle = myAngle - 90;
				else
					savedAngle = myAngle + 90;
				myAngle = savedAngle;
			}	
		}
	}
	/// <summary>
	/// Places the car policeDistance away from the player along the axis set by Player.angleOfCar,
	/// and on the road centre for the other axis. It faces the car so that the backward Translate
	/// in Update moves it along that same axis. Headings other than 0, 90, 180 and 270 leave the
	/// car where it is.
	/// </summary>
	private void setPosition(){
		startTurning = false;
		switch(Player.angleOfCar){
		case 0:
			m_transform.position = new Vector3(playerTransform.position.x - policeDistance, playerTransform.position.y, defines.centerOfRoads.z);
			m_transform.rotation = Quaternion.Euler(0.0F, 270, 0.0F);
			myAngle = 270;
			break;
		case 90:
			m_transform.position = new Vector3(defines.centerOfRoads.x, playerTransform.position.y, playerTransform.position.z + policeDistance);
			m_transform.rotation = Quaternion.Euler(0.0F, 0, 0.0F);
			myAngle = 0;
			break;
		case 180:
			m_transform.position = new Vector3(playerTransform.position.x + policeDistance, playerTransform.position.y, defines.centerOfRoads.z);
			m_transform.rotation = Quaternion.Euler(0.0F, 90, 0.0F);
			myAngle = 90;
			break;
		case 270:
			m_transform.position = new Vector3(defines.centerOfRoads.x, playerTransform.position.y, playerTransform.position.z - policeDistance);
			m_transform.rotation = Quaternion.Euler(0.0F, 180, 0.0F);
			myAngle = 180;
			break;
		}
	}
	private void spinWheels(){
		// The angle grows by a fixed step each frame, not scaled by deltaTime, so wheel spin speed
		// follows the frame rate. It resets to 0 once it passes 360.
		wheelSpeed += wheelsRotationSpeed;

		fl_wheel.localRotation = Quaternion.Euler(-wheelSpeed,0,0);
		fr_wheel.localRotation = Quaternion.Euler(-wheelSpeed,0,0);
		rl_wheel.localRotation = Quaternion.Euler(-wheelSpeed,0,0);
		rr_wheel.localRotation = Quaternion.Euler(-wheelSpeed,0,0);	
		
		if(wheelSpeed > 360)
			wheelSpeed = 0;
	}
	private void interpolateRotation(float angle){
		// Slerp with a factor of 5*deltaTime covers about 8% of the remaining angle per frame at
		// 60 fps, so the turn eases out instead of snapping.
		m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, angle, 0), 5*Time.deltaTime);
	}
	private void turnController(){
		interpolateRotation(savedAngle);
	}
	void Update () {
		if(defines.gamePause && policeSirenSource.isPlaying)
			policeSirenSource.Stop();
		
		// While the race-start or checkpoint-select screen is up, the start time keeps resetting,
		// so the stay-on-screen timer only counts during play.
		if(defines.takeTheRace || defines.showSelectCheckPoint)
			startTime = Time.time;
		else if(!defines.takeTheRace && !defines.showSelectCheckPoint && !defines.gamePause && !policeSirenSource.isPlaying)
			policeSirenSource.Play();
		
		if(!defines.gamePause){
			if(startTurning)
				turnController();
			// The shared flag acts as a one-shot request: it is cleared here and the car becomes
			// active. The local onScreen flag stops the request from being handled again while the
			// car is already showing.
			if(defines.policeOnScreen && !onScreen){
				defines.policeOnScreen = false;
				defines.policeActive = true;
				onScreen = true;
				setPosition();
				startTime = Time.time;
				if(Random.Range(0,2) == 1)
					sinVal = 1;
				else
					sinVal = -1;
				policeSirenSource.clip = policeSirenClips[Random.Range(0,policeSirenClips.Length)];
				policeSirenSource.Play();
			}				
			// When the save screen opens, the car is sent off the same way as on timeout.
			if(defines.showSaveScreen && onScreen){
				onScreen = false;
				m_transform.position = new Vector3(0, -1000, 0);
				defines.policeActive = false;
				defines.policeOnScreen = false;
				policeSirenSource.Stop();
			}
			if(onScreen){			
				if(count < 10 && blueB == false){
					blueB = true;
					redB = false;
					lightsMaterial.SetTexture ("_MainTex", blueLight);
				}				
				if(count >= 10 && redB == false){
					redB = true;
					blueB = false;
					lightsMaterial.SetTexture("_MainTex", redLight);
				}				
				count++;
				if(count >=20)
					count = 0;
				// The car leaves after stayOnScreenTime seconds of play, counted from the
				// appearance or from the last menu reset of startTime.
				if(Time.time - startTime > stayOnScreenTime && onScreen){
					onScreen = false;
					m_transform.position = new Vector3(0, -1000, 0);
					defines.policeActive = false;
					defines.policeOnScreen = false;
					policeSirenSource.Stop();
				}
				if(!defines.takeTheRace && !defines.showSelectCheckPoint){
					// Moves backward in local space at the player's speed. During a turn it moves
					// 2 units per second slower.
					if(!startTurning)
						speed = Player.speed * Time.deltaTime;
					else
						speed = (Player.speed - 2) * Time.deltaTime;
					m_transform.Translate(0,0,-speed);
				}
				spinWheels();
			}
			else{
				if(policeSirenSource.isPlaying)
					policeSirenSource.Stop();
			}
			if(defines.gameOver && policeSirenSource.isPlaying)
				policeSirenSource.Stop();
			if(defines.gamePause && policeSirenSource.isPlaying)
				policeSirenSource.Stop();
		}
		if(defines.takeTheRace && policeSirenSource.isPlaying)
			policeSirenSource.Stop();
		
		if(defines.showSelectCheckPoint && policeSirenSource.isPlaying)
			policeSirenSource.Stop();
	}
	private void LateUpdate(){
		if(onScreen && !defines.gamePause){
			// A sine offset of at most 0.003 per frame moves the car along its travel axis.
			// Meanwhile the cross-road coordinate is eased toward the player's. Lerp with t =
			// deltaTime closes that gap by the deltaTime fraction each frame, so a 3-unit gap at
			// deltaTime 0.02 shrinks by 0.06.
			speedDelta = Mathf.Sin(Time.time) * 0.003f;
			
			if(Player.angleOfCar == 0 || Player.angleOfCar == 180){
				movementDelta = m_transform.position.z;
				movementDelta = Mathf.Lerp(movementDelta, playerTransform.position.z, Time.deltaTime) - movementDelta;
				m_transform.position += new Vector3(sinVal * speedDelta, 0, movementDelta);
			}
			if(Player.angleOfCar == 90 || Player.angleOfCar == 270){
				movementDelta = m_transform.position.x;
				movementDelta = Mathf.Lerp(movementDelta, playerTransform.position.x, Time.deltaTime) - movementDelta;
				m_transform.position += new Vector3(movementDelta, 0, sinVal * speedDelta);
			}
		}
	}
}
