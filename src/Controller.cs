/*
 * Moves the player car through a turn at an intersection by sampling two splines, and hands
 * control back when the turn ends. When the Player sets setA, the turn and rotation splines are
 * parented to the intersection from RoadGenerator.usedInters.Peek() and oriented for a left or
 * right turn. Each frame a normalized position is advanced by Player.speed over the spline length,
 * the car is placed on splinePosition, and it is yawed toward the tangent of splineRotation. Past
 * exitPoint the splines go back under carTurnController and are disabled, and position returns to
 * -1.
 */
using System;
using UnityEngine;
using System.Linq;

public class Controller : MonoBehaviour
{
	public GameObject car;
	public GameObject parent;
	/// <summary>
	/// A negative position means no turn is running, and Update stops right after the setup checks.
	/// </summary>
	private float position = -1;
	private float rate = 0.01f;
	public Player playerTracker;
	public CRSpline splinePosition;
	public CRSpline splineRotation;
	public CRSpline[] allSplines;
	public float beginCameraRotationAfter;
	public float firstPointPosition;
	public float acceptTilt;
	public float maxSpeed;
	public float minSpeed;
	public float accelerationIntoTurn;
	public float accelerationOutofTurn;
	public float percentOfSpline;
	public float crushAcccelerationIntoTurn;
	private float lastAngle;
	private float aux;
	public float exitPoint;
	private float initCarAngle;
	public float initialRateFactor;
	private float rateFactor;
	public float angleFactor;
	private float deltaTime;
	private float splineLength;
	public float goodTurnLength;
	public float crashTurnLength;
	public float velocity;
	
	void	Start ()
	{
		car = defines.playerCar;
		playerTracker = car.GetComponent<Player>();
		parent = playerTracker.carTurnController;
		lastAngle = 0;
	}
	
	
	void	Update ()
	{
		// While paused, choosing a race or picking a checkpoint, the turn is frozen and speed is
		// left unchanged.
		if (defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint)
			return;
		deltaTime = Time.deltaTime;
		if (defines.waitForInput)
		{
			defines.waitForInput = false;
			for (int i = 0; i < allSplines.Length; i++)
				allSplines[i].enabled = true;
		}
			
		if (playerTracker.setA)
		{
			aux = maxSpeed;
			playerTracker.setA = false;
			position = firstPointPosition;
			initCarAngle = playerTracker.beforeTurnTilt;
			// Both splines follow the intersection's transform, so the samples taken below are in
			// that intersection's frame.
			playerTracker.turnSpline.gameObject.transform.parent = RoadGenerator.usedInters.Peek().gameObject.transform;
			playerTracker.rotationSpline.gameObject.transform.parent = RoadGenerator.usedInters.Peek().gameObject.transform;
			if (RoadGenerator.usedInters.Peek().hasLeft)
			{
				playerTracker.turnSpline.gameObject.transform.localEulerAngles = Vector3.zero;
				playerTracker.rotationSpline.gameObject.transform.localEulerAngles = Vector3.zero;
			}
				
			// This check runs after the hasLeft one, so an intersection with both flags ends up
			// with the 180-degree roll about z.
			if (RoadGenerator.usedInters.Peek().hasRight)
			{
				playerTracker.turnSpline.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
				playerTracker.rotationSpline.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
			}
				
			splinePosition = playerTracker.turnSpline;
			splineRotation = playerTracker.rotationSpline;
			splinePosition.goodSpline = true;
			if (splinePosition.transform.name.Contains("Good"))
			splineLength = goodTurnLength;
			rate = 0.05f;
			// A Crush spline brakes the car for the whole turn because percentOfSpline becomes 1.
			if (splinePosition.transform.name.Contains("Crush"))
			{
				splinePosition.goodSpline = false;
				accelerationIntoTurn = crushAcccelerationIntoTurn;
				percentOfSpline = 1;
				splineLength = crashTurnLength;
			}
			
		}
		if (position > beginCameraRotationAfter && defines.rotateCameraOnce == false)
			defines.rotateCameraOnce = true;
		if (position < 0)
			return;
		
		
		// Before percentOfSpline the car slows by accelerationIntoTurn per second, never below
		// minSpeed; after it, the car speeds up, never above maxSpeed.
		if (position < percentOfSpline)
			Player.speed = Mathf.Max(minSpeed, Player.speed - accelerationIntoTurn * deltaTime);
		else
			Player.speed = Mathf.Min(maxSpeed, Player.speed + accelerationOutofTurn * deltaTime);
		// Distance is converted to a spline fraction: with position 0.5, length 20, speed 10 and
		// dt 0.02, position becomes (10 + 0.2) / 20 = 0.51.
		position = (position * splineLength + Player.speed * deltaTime) / splineLength;
		float dx = splineRotation.InterpCached(position+rate).z - splineRotation.InterpCached(position).z;
		float dy = splineRotation.InterpCached(position+rate).x - splineRotation.InterpCached(position).x;
		// The heading comes from the chord between two samples `rate` apart, measured from +z
		// toward +x, in radians.
		float angle = Mathf.Atan2(dy, dx);
		
		if (position < exitPoint - 0.05f)
			lastAngle = angle * Mathf.Rad2Deg;
		car.transform.position = splinePosition.InterpCached(position);
		if (position > exitPoint - acceptTilt && playerTracker.makeTurn == true)
		{
			playerTracker.makeTurn = false;
		}
		
		// The car is steered only until the acceptTilt window before exit, so the last stretch
		// keeps its current rotation.
		if (position < exitPoint - acceptTilt)
		{
			if (initCarAngle < 0)
			{
				// The entry tilt decays toward zero by angleFactor degrees per second and snaps to
				// 0 within 0.1; for example, -5 with angleFactor 10 and dt 0.02 becomes -4.8.
				initCarAngle += angleFactor * deltaTime;
				if (initCarAngle > -0.1f)
					initCarAngle = 0;
			}
			
			if (initCarAngle > 0)
			{
				initCarAngle -= angleFactor * deltaTime;
				if (initCarAngle < 0.1f)
					initCarAngle = 0;
			}
			// Yaw is -90 plus the remaining tilt plus the spline heading, and the turn rate grows
			// with aux, which is set to maxSpeed at setup.
			car.transform.rotation = Quaternion.Slerp(car.transform.rotation, Quaternion.Euler(0f, -90 + initCarAngle + angle * Mathf.Rad2Deg, 0), 30 * aux * Time.deltaTime);
		}
		// Splines are put back at zero local position and rotation under carTurnController, ready
		// for the next setA.
		if (position > exitPoint)
		{
			defines.speedUp = true;
			defines.playTireSkidClip = true;
			position = -1;
			defines.rotateCameraOnce = false;
			playerTracker.turnSpline.gameObject.transform.parent = parent.transform;
			playerTracker.rotationSpline.gameObject.transform.parent = parent.transform;
		    playerTracker.turnSpline.gameObject.transform.localEulerAngles = Vector3.zero;
			playerTracker.rotationSpline.gameObject.transform.localEulerAngles = Vector3.zero;
			playerTracker.turnSpline.gameObject.transform.localPosition = Vector3.zero;
			playerTracker.rotationSpline.gameObject.transform.localPosition = Vector3.zero;
			playerTracker.noRotation = false;
			for (int i = 0; i < allSplines.Length; i++)
				allSplines[i].enabled = false;
		}
	}
}
