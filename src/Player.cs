/*
 * Drives a player car along a grid of straight roads. Each frame it moves the car forward along
 * the world axis chosen by angleOfCar and steers it sideways from smoothed device tilt, clamped to
 * a band 2.75 units either side of the road centre. Awake copies inspector tuning into the static
 * defines class and sets up a kinematic rigidbody, Start resets the run state, and Update applies
 * speed ramps, touch input, wheel and body rotation, position and the spin after a traffic hit.
 * OnTriggerEnter reacts to named trigger objects, using RoadGenerator.usedInters as a queue whose
 * front is the intersection being approached. Crashes go through GameOver, and a resumeRace flag
 * in defines restarts movement.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;
public class Player : MonoBehaviour {

	public Texture2D left, right,swipeLeftTutorial,swipeRightTutorial;
	public CRSpline goodTurnSpline, goodRotationSpline,  crashTurnSpline, crashRotationSpline;
	public Transform fl_wheel, fr_wheel, rl_wheel, rr_wheel;
	private Transform m_transform;
	public GameObject carTurnController, inGameRagdoll, explosionPrefab;
	/// <summary>
	/// Heading in degrees. Update, switchAxis and changeAxis only act on multiples of 90 from -270
	/// to 270; any other value makes Update's switch move nothing and switchAxis return 0.
	/// </summary>
	public static int angleOfCar;
	public float maxSpeed, acceleration, cameraHeight, cameraDistance, cameraRotationSpeed, cameraTargetHeightRatio, cameraHeightDamping, cameraRotationDamping;
	/// <summary>
	/// Lateral road bounds. Despite the name, they hold z limits while the car travels along x (see
	/// setMinMaxZ).
	/// </summary>
	public static float speed,minX,maxX;
	private float m_angleFrontwheelLimit,m_angleFrontwheel=0.0f,m_carRotation, m_carOffsetFromSteering = 0.0f, m_angleCarLimit;
	/// <summary>
	/// m_last_z holds the previous lateral coordinate on whichever axis is lateral for the current
	/// heading, and m_dz is its change in the last frame.
	/// </summary>
	private float m_wheelRadius, m_angularVelocity=0f, m_angularVelocityDisplay=0f,m_x=0.0f, m_y=0.0f, m_z=0.0f, m_last_z=0.0f, m_dz=0.0f, auxTime = 0.0f, rotation=0.0f, rotationSpeed=0f, startTime =0f, endTime=0f, startX=0f, endX=0f,deltaPosition=0f, deltaTime=0f, rotationCounter = 0f, timeBeginDecreaseSpeed, timeBeginIncreaseSpeed, centreAcc=0f, deviation = 0f, touchDelta = 0f, sizeX, sizeY;
	public float turnAmplitude, minTiltFactor, maxTiltFactor, auxTiltFactor, beforeTurnTilt, initialRoatationSpeed, finalRotationSpeed, reduceRotationSpeedFactor, timeToStayActive, increaseLimit, decreaseLimit, increaseFactor, decreaseFactor, initialSize, maxSize, finalSize, animationCyclesPerSecond;
	private float time, movingDistance, auxRotationSpeed, cTime = 0f;
	public bool autoCorner;
	private bool rotate = false, CanRotate = false, decreaseSpeed = false, increaseSpeed = false;
	public bool doInterpolation = false, makeTurn = false, noRotation = false, setA = false, exitPoints = false;
	private bool slowDownBeforeTurn = false, waitForInput = false, gameover = false, swipeAction = false, jump = false, noJumps = false, start = false, ok = false;
	public bool inUse = false, makeTheTurn=false;
	private bool playScrapeOnce=false, policeShouldBeActive = false;
	/// <summary>
	/// Ring buffer state for movingAverage: buffer size, next write slot, and how many slots hold
	/// real samples.
	/// </summary>
	private int m_sizeFilter, m_posFilter=0, m_qSamples=0;
	public int indexPoints, indexControl = 0, direction, tilesX, tilesY, randomSeed;
	private int numberOfTurns = 0;
	public int startSign = -1;
	private Vector3[] m_filter;
	private Vector3 m_filterSum=Vector3.zero, current_car_position, movingAverageResult = Vector3.zero;
	public Vector3 centerOfRoadPos;
	public Vector3[] interpolationPoints, controlPoints;
	private Vector3 lastPoint, control;
	public Vector3 initialPosition;
	public Vector3 firstControlStartPos, actualCenterOfRoads;
	private Vector3 startPos, endPos, m_pos;
	private BoxCollider m_collider;
	public string turn;
	public CRSpline turnSpline, rotationSpline;

	void Awake(){
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
		defines.playerIsInIntersection = false;
		defines.cameraHeight = cameraHeight;
		defines.cameraDistance = cameraDistance;
		defines.cameraRotationSpeed = cameraRotationSpeed;
		defines.cameraTargetHeightRatio = cameraTargetHeightRatio;
		defines.cameraHeightDamping = cameraHeightDamping;
		defines.cameraRotationDamping = cameraRotationDamping;
		defines.timeToStayActive = timeToStayActive;
		defines.increaseLimit = increaseLimit;
		defines.decreaseLimit = decreaseLimit;
		defines.increaseFactor = increaseFactor;
		defines.decreaseFactor = decreaseFactor;
		defines.initialSize = initialSize;
		defines.maxSize = maxSize;
		defines.finalSize = finalSize;
		defines.animationCyclesPerSecond = animationCyclesPerSecond;
		defines.tilesX = tilesX;
		defines.tilesY = tilesY;
		defines.intersectionAngle = 0;
		// Coins persist under the "coins" key and are written back in GameOver and ResetAll.
		defines.coinsColected = PlayerPrefs.GetInt("coins",0);
		transform.position = initialPosition;
		transform.eulerAngles = new Vector3(0f,0f,0f);
		m_x = 0f;
		m_y = 0f;
		m_z = 0f;
		m_dz = 0f; 


		m_transform = transform;
		m_x = m_transform.position.x;
		m_y = m_transform.position.y;
		m_z = m_transform.position.z;
		m_last_z = m_z;

		// The road starts centred on 0, so the car may drift 2.75 units to either side.
		minX = -2.75f;
		maxX =  2.75f;

		defines.roadLeft = minX;
		defines.roadRight = maxX;

		m_angleFrontwheelLimit = 80.0f;
		m_angleFrontwheel = 0.0f;
		// 90 matches the angleOfCar value set in Start, and Start applies this yaw to the
		// transform.
		m_carRotation = 90f;

		// Setup the filter
		m_sizeFilter = 15;
		m_filterSum = Vector3.zero;
		m_posFilter = 0;
		m_qSamples = 0;
		ok = false;
		// The car is kinematic with no gravity, so physics never moves it and Update writes the
		// position directly; the rigidbody still lets trigger callbacks fire.
		var rb = (Rigidbody)gameObject.AddComponent (typeof(Rigidbody));
		rb.constraints = RigidbodyConstraints.FreezeRotationX;

		rb.constraints = RigidbodyConstraints.FreezeRotationZ;

		rb.useGravity = false;
		rb.isKinematic = true;
		makeTheTurn = false;
		defines.gameOver = false;
		playScrapeOnce = false;
	}
	// Use this for initialization
	void Start () {
		policeShouldBeActive = false;
		m_transform.rotation = Quaternion.Euler(0.0f, m_carRotation, 0.0f);
		noJumps = false;
		// A run starts at full speed with no ramp.
		speed  = maxSpeed;
		auxRotationSpeed = initialRoatationSpeed;
		defines.playerDistanceCovered = 0f;
		doInterpolation = false;
		makeTurn = false;
		noRotation = false;
		setA = false;
		exitPoints = false;
		indexPoints = 1;
		indexControl = 0;
		angleOfCar =  90;
		turn = "0";
		rotate = false;
		rotationSpeed = 7.5f;
		rotationCounter = 0f;
		decreaseSpeed = false;
		increaseSpeed = false;
		timeBeginDecreaseSpeed = Time.time;
		timeBeginIncreaseSpeed = Time.time;
		movingAverageResult = Vector3.zero;
		slowDownBeforeTurn = false;
		direction = -1;
		touchDelta = 0f;
		// Scale factors against a 1024x768 layout, used by OnGUI to size the arrow textures.
		sizeX = Screen.width/1024f;
		sizeY = Screen.height/768f;
		gameover = false;
		// Setup the filter
		m_sizeFilter = 15;
		m_filterSum = Vector3.zero;
		m_posFilter = 0;
		m_qSamples = 0;
		
		auxTiltFactor = maxTiltFactor;
		waitForInput = false;
		// A stored value of 0 means the swipe tutorial has not been finished, so traffic spawning
		// is turned off; the first Release trigger stores 1.
		if(PlayerPrefs.GetInt("swipeTutorial",0) == 0){
			defines.showSwipeTutorial = true;
			defines.spawnCars = false;
			defines.tutorialInters = true;
		}else{
			defines.showSwipeTutorial = false;
		}
		numberOfTurns = 0;
		defines.playStartVoiceOver = true;
	}
	/// <summary>
	/// Waits 3 seconds after a crash so the explosion plays before the save-me screen, and records
	/// when that screen appeared.
	/// </summary>
	IEnumerator waitToShowSaveme(){
		yield return new WaitForSeconds(3.0f);
		defines.showSaveScreen = true;
		defines.saveMeStartTime = Time.time;
	}
	void OnTriggerEnter(Collider other){

		// While the save screen is up or a ragdoll exists, every trigger is ignored.
		if(defines.showSaveScreen || defines.ragdollTransform ) return;

		if(other.gameObject.name ==  "BeginInter"){
			defines.playerIsInIntersection = true;
		}
		if(other.gameObject.name ==  "EndInter"){
			defines.playerIsInIntersection = false;

		}
		if(other.gameObject.name ==  "GameOver"){
			Instantiate(explosionPrefab,m_transform.position,Quaternion.identity);
			StartCoroutine(waitToShowSaveme());
			defines.playCarCrashClip = true;
			gameover = true;
			waitForInput = false;
			defines.rotateAroundRagdoll = true;
			defines.mentainRotation = false;
			defines.cameraRotation = false;
			GameOver();
		}
		if(other.gameObject.name.Contains("coin")){
			defines.coinsColected++;
		}
		if(other.gameObject.name == "NoJumps"){
			noJumps = true;
		}
		// Release comes after the turn. It dequeues the front intersection so that later Peek
		// calls in WaitForInput, InOutBezier and OnGUI refer to the next one.
		if(other.gameObject.name.Contains("Release")){
			if(RoadGenerator.interTracker.hasLeft) defines.releaseLeft = true;
			if(RoadGenerator.interTracker.hasRight) defines.releaseRight = true;
			if(defines.showSwipeTutorial == true){
				numberOfTurns++;
				// Only the first Release during the tutorial ends it.
				if(numberOfTurns == 1){
					defines.showLetsRace = true;
					defines.showSwipeTutorial = false;
					PlayerPrefs.SetInt("swipeTutorial",1);
				}
			}
			slowDownBeforeTurn = false;
			swipeAction = false;
			other.gameObject.SetActive(false);
			RoadGenerator.usedInters.Dequeue();
			defines.playerIsInIntersection = false;

		}
		if(other.gameObject.name == "SlowDown"){
			slowDownBeforeTurn = true;
		}
		// Respawn is set to the end point of the intersection at the front of the queue.
		if(other.gameObject.name == "WaitForInput"){
			defines.respawnPos = RoadGenerator.usedInters.Peek().endPoint.position;
			
			defines.currentInterLeft = RoadGenerator.usedInters.Peek().hasLeft;
			defines.currentInterRight = RoadGenerator.usedInters.Peek().hasRight;
			touchDelta = 0f;
			waitForInput = true;
			swipeAction = false;
			defines.waitForInput = true;
			defines.changeTrafficSpawnDistance = true;
		}
		// setForTurn zeroes touchDelta, so when makeTheTurn is set the second check is false and
		// the turn is set up once. A touch registered in Update (touchDelta 10) also starts the
		// turn here.
		if(other.gameObject.name.Contains("InOutBezier")){
			noJumps = false;
			if(makeTheTurn){
				setForTurn();
				makeTheTurn = false;
			}
			if(touchDelta != 0f) setForTurn();
			other.gameObject.SetActive(false);
			actualCenterOfRoads = centerOfRoadPos;
			defines.centerOfRoads = RoadGenerator.usedInters.Peek().endPoint.transform.position;
			
		}
		// Traffic hits are ignored while waiting at or turning through an intersection. The first
		// hit only brings police on screen, and a hit while police are active ends the game; both
		// paths start the spin and slowdown.
		if(!waitForInput && !makeTurn && other.transform.name.Contains("Traffic")){

			if(defines.policeActive){
				Instantiate(inGameRagdoll,m_transform.position,Quaternion.identity);
				defines.rotateAroundRagdoll = true;
				defines.mentainRotation = false;
				defines.cameraRotation = false;
				defines.playCarCrashClip = true;
				gameover = true;
				waitForInput = false;
				defines.destroyRagdoll = false;
				GameOver();
			}
			else {
				defines.policeOnScreen = true;
			}
			defines.playCarHitTrafficClip = true;
			rotate = true;
			auxRotationSpeed = initialRoatationSpeed;
			decreaseSpeed = true;
			timeBeginDecreaseSpeed = Time.time;
		}
	}
	IEnumerator resetPoliceLocalVariable(){
		yield return new WaitForSeconds(10.0f);
		policeShouldBeActive = false;
	}
	/// <summary>
	/// Sign that keeps tilt steering in the same screen direction on opposite headings: 1 for 0, 90
	/// and -270, -1 for 180, -180, 270 and -90, and 0 for anything else.
	/// </summary>
	int switchAxis(){
		if(angleOfCar == 0 || angleOfCar == 90 || angleOfCar == -270){
			return 1;
		}
		if (angleOfCar == 180 || angleOfCar == -180 || angleOfCar == 270 || angleOfCar == -90){
			return -1;
		}

		return 0;
	}
	/// <summary>
	/// Running mean of the last 15 samples. Each call adds the new sample to the sum and subtracts
	/// the one it overwrites, so the cost does not depend on the window size. Until the buffer
	/// fills, the sum is divided by the count seen so far: after 3 samples it divides by 3.
	/// </summary>
	private Vector3 movingAverage(Vector3 sample) {
		
		// A count of zero, set by resetMovingAverageVariables, reallocates the buffer so old
		// samples are dropped.
		if (m_qSamples == 0)
			m_filter=new Vector3[m_sizeFilter];
		m_filterSum = m_filterSum + sample - m_filter[m_posFilter];
		m_filter [m_posFilter++] = sample;
		
		if (m_posFilter > m_qSamples)
			m_qSamples = m_posFilter;
		m_posFilter = m_posFilter % m_sizeFilter;

		// During a spin it reports no tilt and drops the tilt factor to its minimum, so the body
		// eases back slowly once the spin ends.
		if(!rotate){
			return switchAxis()*m_filterSum / m_qSamples;
		} else
		{
			auxTiltFactor = minTiltFactor;
			return Vector3.zero;
		}      
	}
	void resetMovingAverageVariables(){
		m_dz = 0;
		m_qSamples = 0;
		m_filterSum = Vector3.zero;
		m_posFilter = 0;
		m_sizeFilter = 15;
	}
	/// <summary>
	/// Used when travelling along x, where z is the lateral axis.
	/// </summary>
	void setMinMaxZ(){
		minX = centerOfRoadPos.z - 2.75f;
		maxX = centerOfRoadPos.z + 2.75f;
		defines.roadLeft = minX;
		defines.roadRight = maxX;
	}
	void setMinMaxX(){
		minX = centerOfRoadPos.x - 2.75f;
		maxX = centerOfRoadPos.x + 2.75f;
		defines.roadLeft = minX;
		defines.roadRight = maxX;
	}
	/// <summary>
	/// Called after a turn. It takes the new heading as the base yaw and re-bases the lateral
	/// bounds on the axis across the road: headings 0 and ±180 travel along x, so the bounds are on
	/// z; ±90 and ±270 travel along z, so the bounds are on x. Resyncing m_last_z keeps the next
	/// m_dz from jumping.
	/// </summary>
	void changeAxis(){
		switch(turn){
			case "left":
				m_carRotation = angleOfCar;
				break;
			case "right":
				m_carRotation = angleOfCar;
				break;
		}
		turn = "0";
		if(angleOfCar >= 360 || angleOfCar <= -360) angleOfCar = 0;

		if(angleOfCar == 0 || angleOfCar == 180 || angleOfCar == -180){
			m_last_z = m_z;
			setMinMaxZ();
		}
		if(angleOfCar == 90 || angleOfCar == -90  || angleOfCar == -270 || angleOfCar == 270){
			m_last_z = m_x;
			setMinMaxX();
		}

	}
	int switchAngle(){
		int newAngle = 0;

		if(angleOfCar < 0){
			newAngle = 360 - angleOfCar;
		}
		newAngle %= 360;
		return newAngle;
	}
	float returnInAngle(float angle){
		float newAngle = 0;
		if(angle <0){
			newAngle = 360 - angle;
		}
		newAngle %= 360;

		return newAngle;
	}
	/// <summary>
	/// Shared by both crash paths. It saves coins, stops the car and clears turn, camera and police
	/// flags.
	/// </summary>
	void GameOver(){
		PlayerPrefs.SetInt("coins",defines.coinsColected);
		defines.releaseLeft = false;
		defines.releaseRight = false;
		defines.mentainRotation = false;
		defines.cameraRotation = false;
		defines.rotateCameraOnce = false;
		speed = 0f;
		doInterpolation = false;
		makeTurn = false;
		swipeAction = false;
		defines.resetTimer= true;
		waitForInput = false;
		defines.policeActive = false;
		defines.policeOnScreen = false;
		makeTurn = false;
	}
	/// <summary>
	/// Maps an angle into 0..360: -450 becomes -90 after the modulo and then 270. An angle of
	/// exactly 360 is returned unchanged.
	/// </summary>
	float returnCorrectAngle(float angle){
		if(Mathf.Abs(angle) > 360f){
			angle %= 360;
		}
		if(angle < 0)
		angle = 360f + angle;

		return angle;
	}
	/// <summary>
	/// Pulls m_x and m_z from the transform so the next write in Update does not snap the car back,
	/// and restarts the tilt filter.
	/// </summary>
	public void setPosition(){
		resetMovingAverageVariables();
		auxTiltFactor = minTiltFactor;
		m_x = transform.position.x;
		m_z = transform.position.z;

	}
	/// <summary>
	/// Starts a turn. makeTurn stops the tilt slerp in Update and makes traffic ignored.
	/// beforeTurnTilt stores the current smoothed tilt as degrees: heading 90 with x = 0.2 gives 6.
	/// </summary>
	void setForTurn(){
		defines.playTireSkidClip = true;
		turnSpline = goodTurnSpline;
		rotationSpline = goodRotationSpline;
		touchDelta = 0f;
		defines.cameraRotation = true;
		defines.cameraAngle = angleOfCar;
		swipeAction = true;
		makeTurn = true;
		setA = true;
		waitForInput = false;
		defines.hitBezierLimit = true;
		beforeTurnTilt = switchAxis()*movingAverageResult.x*30;
	}
	/// <summary>
	/// The position equals a bound exactly only when it was clamped, so the scrape sound starts
	/// once on reaching the edge and stops once on leaving it, latched by playScrapeOnce.
	/// </summary>
	void scrapeSoundController(float pos){
		if(pos == maxX || pos == minX){
			if(!playScrapeOnce){
				defines.playCarScrapeSound = true;
				playScrapeOnce = true;
			}
		}else{
			if(playScrapeOnce){
				playScrapeOnce = false;
				defines.stopCarScrapeSound = true;
			}
				
		}
	}
	void Update () {
		if(defines.saveMeNoRotation){
			rotate = false;
			defines.saveMeNoRotation = false;
		}
		// Resume is handled before the go and pause gates below, so it is taken even on a frame
		// that then returns early.
		if(defines.resumeRace){
			waitForInput = false;
			centerOfRoadPos = defines.centerOfRoads;
			swipeAction = false;
			defines.resumeRace = false;
			defines.speedUp = true;	
			gameover = false;
			noRotation = false;
			m_carRotation = angleOfCar;
			setPosition();
			changeAxis();
		}
		if(!defines.go )return;
		if(defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint)return;
		if(gameover) return;
		if(defines.speedUp){
			// Mathf.Min lands exactly on maxSpeed, which lets the equality check end the ramp.
			// With acceleration 20, a ramp from 0 to 40 takes 2 seconds.
			speed = Mathf.Min(speed + acceleration*Time.deltaTime, maxSpeed);
			if(speed == maxSpeed){
				defines.speedUp =  false;
			}
		}
		// Any touch while waiting at an intersection records a turn request, which the next
		// InOutBezier trigger uses.
		if(waitForInput && !swipeAction && touchDelta == 0f){
			if(Input.touchCount > 0){		
				touchDelta = 10f;
				waitForInput = false;
							
			}
		}
		
		// A vertical swipe of more than 1 pixel in a frame sets jump, and jump being set stops
		// this check from running again.
		if(!waitForInput && !noRotation && !jump && !noJumps && Input.touchCount > 0 ){
			
			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Moved){
				if(Mathf.Abs(touch.deltaPosition.y) > 1f){
					jump = true;
					
					time = Time.time - 0.05f;
				}
			}
		}
		if(turn != "0"){
			changeAxis();
		}
		if(!defines.speedUp){
			if(slowDownBeforeTurn){
				// Moves 20% of the way per frame toward 20 below maxSpeed: with maxSpeed 40, a
				// speed of 40 becomes 36 on the first frame.
				speed = Mathf.Lerp(speed, maxSpeed - 20f, 0.2f);
			}
			if(decreaseSpeed && Time.time < timeBeginDecreaseSpeed + 2.0f){
				speed = Mathf.Lerp(speed, maxSpeed - 20f, 0.2f);
			}
			// After 2 seconds of post-hit slowdown, control passes to the speedUp ramp and the
			// increaseSpeed lerp.
			if(decreaseSpeed && Time.time > timeBeginDecreaseSpeed + 2.0f){
				decreaseSpeed = false;
				increaseSpeed = true;
				timeBeginIncreaseSpeed = Time.time;
				defines.speedUp = true;
			}
			
		}
		// For 2 seconds, speed closes 15% of the remaining gap to maxSpeed each frame.
		if(increaseSpeed && Time.time < timeBeginIncreaseSpeed + 2.0f){
			speed = Mathf.Lerp(speed,maxSpeed , 0.15f);
		}
		if(increaseSpeed && Time.time > timeBeginIncreaseSpeed + 2.0f){
			increaseSpeed = false;
		}
		// Front wheel steer angle is the smoothed tilt x times the 80 degree limit.
		m_angleFrontwheel = movingAverage( Input.acceleration.normalized).x * m_angleFrontwheelLimit;
		
		
		m_angularVelocityDisplay -= 90f; //displayed angularvelocity for wheel model (90 degree offset)
		fl_wheel.localEulerAngles = new Vector3(m_angularVelocityDisplay, 270f + switchAxis()*m_angleFrontwheel, 0.0f);
		fr_wheel.localEulerAngles = new Vector3(m_angularVelocityDisplay, 270f + switchAxis()*m_angleFrontwheel, 0.0f);
		rl_wheel.localEulerAngles = new Vector3(m_angularVelocityDisplay, 270f, 0.0f);
		rr_wheel.localEulerAngles = new Vector3(m_angularVelocityDisplay, 270f , 0.0f);

		movingAverageResult = movingAverage( Input.acceleration.normalized);
		
		
		// Outside spins and turns, the body yaw eases toward the heading plus 50 degrees per unit
		// of tilt. The easing rate grows by 5 per second up to maxTiltFactor.
		if(!rotate && !makeTurn){
			auxTiltFactor = Mathf.Min(maxTiltFactor, auxTiltFactor + 5*Time.deltaTime);
			m_transform.rotation = Quaternion.Slerp(m_transform.rotation,Quaternion.Euler(0.0f, m_carRotation + switchAxis()*movingAverageResult.x*50, 0.0f), auxTiltFactor*Time.deltaTime);
		}
		movingDistance = speed * Time.deltaTime;
		defines.playerDistanceCovered += movingDistance;
		// Each heading advances along one axis and moves the car sideways by tilt x scaled by the
		// speed fraction, clamped to the bounds. For example, at heading 90 and full speed with
		// tilt x = 0.3, m_x drops 0.3 per frame until it reaches minX. At half speed the sideways
		// step is halved.
		if(!noRotation){
			float speedFraction = speed/maxSpeed;
			switch (angleOfCar) {
				case 0:
					m_x = m_x + movingDistance;
					m_z = Mathf.Max(Mathf.Min(maxX, m_z - movingAverageResult.x * speedFraction),minX);
					scrapeSoundController(m_z);
					m_dz = m_last_z - m_z;
					m_last_z = m_z;
					m_transform.position = new Vector3(m_x, m_y, m_z);
					break;
				case 90:
					m_z = m_z - movingDistance;
					m_x = Mathf.Max(Mathf.Min(maxX, m_x - movingAverageResult.x * speedFraction),minX);
					scrapeSoundController(m_x);
					m_dz = m_last_z - m_x;
					m_last_z = m_x;
					m_transform.position = new Vector3(m_x, m_y, m_z);
					break;

				case -270:
					m_z = m_z - movingDistance;
					m_x = Mathf.Max(Mathf.Min(maxX, m_x - movingAverageResult.x * speedFraction),minX);
					scrapeSoundController(m_x);
					m_dz = m_last_z - m_x;
					m_last_z = m_x;
					m_transform.position = new Vector3(m_x, m_y, m_z);
					break;
				case 180:
					m_x = m_x - movingDistance;
					m_z = Mathf.Max(Mathf.Min(maxX, m_z - movingAverageResult.x * speedFraction),minX);
					scrapeSoundController(m_z);
					m_dz = m_last_z - m_z;
					m_last_z = m_z;
					m_transform.position = new Vector3(m_x, m_y, m_z);
					break;
				case -180:
					m_x = m_x - movingDistance;
					m_z = Mathf.Max(Mathf.Min(maxX, m_z - movingAverageResult.x * speedFraction),minX);
					scrapeSoundController(m_z);
					m_dz = m_last_z - m_z;
					m_last_z = m_z;
					m_transform.position = new Vector3(m_x, m_y, m_z);
					break;
				case 270:
					m_z = m_z + movingDistance;
					m_x = Mathf.Max(Mathf.Min(maxX, m_x - movingAverageResult.x * speedFraction),minX);
					scrapeSoundController(m_x);
					m_dz =  m_last_z - m_x;
					m_last_z = m_x;
					m_transform.position = new Vector3(m_x, m_y, m_z);
					break;
					
				case -90:
					m_z = m_z + movingDistance;
					m_x = Mathf.Max(Mathf.Min(maxX, m_x - movingAverageResult.x * speedFraction),minX);
					scrapeSoundController(m_x);
					m_dz =  m_last_z - m_x;
					m_last_z = m_x;
					m_transform.position = new Vector3(m_x, m_y, m_z);
					break;
			}
		}else{
			// While noRotation is set the position is not written; it is only resynced from the
			// transform.
			setPosition();
		}
		
		
		// Spin after a traffic hit. Yaw speed decays by reduceRotationSpeedFactor each frame, but
		// not below finalRotationSpeed. The spin ends after about one full turn, shifted by up to
		// 30 degrees by tilt: 390 degrees at tilt x = 1.
		if(rotate){
			float ang = auxRotationSpeed * Time.deltaTime;
			transform.Rotate(0,ang,0);
			auxRotationSpeed = Mathf.Max(finalRotationSpeed, auxRotationSpeed - reduceRotationSpeedFactor);
			rotationCounter += ang;
			if(rotationCounter >= 360f + Input.acceleration.normalized.x*30) {
				rotate = false;
				rotationCounter = 0f;
			}
		}
	}
	/// <summary>
	/// Clears turn and camera flags, saves coins and puts the car back at initialPosition.
	/// </summary>
	void ResetAll(){
		defines.resetTimer = true;
		swipeAction = false;
		PlayerPrefs.SetInt("coins",defines.coinsColected);
		resetMovingAverageVariables();
		defines.releaseLeft = false;
		defines.releaseRight = false;
		defines.hitBezierLimit = false;
		defines.cameraRotation = false;
		defines.rotateCameraOnce = false;
		defines.mentainRotation = false;
		transform.position =  initialPosition;
	}
	/// <summary>
	/// While waiting at an intersection, draws an arrow for each direction the front intersection
	/// offers, centred at the top of the screen. Before the first turn in the tutorial, the larger
	/// 300x150 swipe images are drawn instead.
	/// </summary>
	void OnGUI(){
		if(waitForInput){
			if(RoadGenerator.usedInters.Peek().hasLeft){
				if(defines.showSwipeTutorial == true && numberOfTurns < 1){
					GUI.DrawTexture(new Rect(Screen.width/2  - 150f * sizeX,10f * sizeY,300f * sizeX, 150f*sizeY) , swipeLeftTutorial);	
				}else{
					GUI.DrawTexture(new Rect(Screen.width/2  - 50f * sizeX,10f * sizeY,100f * sizeX, 100f*sizeY) , left);
				}
			}
			if(RoadGenerator.usedInters.Peek().hasRight){
				if(defines.showSwipeTutorial == true && numberOfTurns < 1){
					GUI.DrawTexture(new Rect(Screen.width/2 - 150f * sizeX,10f * sizeY,300f * sizeX, 150f * sizeY) , swipeRightTutorial);					
				}else{
					GUI.DrawTexture(new Rect(Screen.width/2  - 50f * sizeX,10f * sizeY,100f * sizeX, 100f*sizeY) , right);	
				}
			}
		}
	}
		
}
