/*
 * Shows the tilt-to-steer tutorial and the banner at race start. Awake reads the "tiltTutorial"
 * preference. Update counts separate tilts of the device, and OnGUI draws the hint, a swinging
 * phone image, the "good job" label and the banner. After the "good job" label is first drawn, the
 * preference is saved, so the tutorial does not come back.
 */
using UnityEngine;

public class DrawTutorialScreen : MonoBehaviour
{
	public GUIStyle 			tiltToSteerTheCarStyle;
	public GUIStyle 			swipeToTurnLeftStyle;
	public GUIStyle 			swipeToTurnRightStyle;
	public GUIStyle 			greatJobStyle;
	public GUIStyle 			letsRacenowStyle;
	public Texture2D 			iphoneTex;

	private float 				sizeX;
	private float 				sizeY;
	private float 				angle;
	private float 				sign;
	public float 				rotationSpeed;
	private float 				distance;
	private float 				showLetsRaceTime;
	private float 				goodJobTime;
	private Vector2 			pivotPoint;
	private Vector2 			acceleration;
	private bool 				tiltTutorialComplete;
	private bool 				showLetsRace;
	private bool 				recordAnotherTilt;
	private bool 				showGoodJob;
	private int 				tiltCount;

	void Awake ()
	{
		if (PlayerPrefs.GetInt ("tiltTutorial", 0) == 0)
		{
			defines.showTiltTutorial = true;
		} 
		else 
		{
			defines.showTiltTutorial = false;
		}
	}

	void Start ()
	{
		showGoodJob = false;
		tiltCount = 0;
		recordAnotherTilt = true;
		showLetsRace = false;
		// GUI sizes are scaled from a 1024x768 layout; a 2048x1536 screen gives 2.0 on both axes.
		sizeX = Screen.width / 1024.0f;
		sizeY = Screen.height / 768.0f;
		sign = 1.0f;
		angle = 0.0f;
		tiltTutorialComplete = false;
		pivotPoint = new Vector2(Screen.width / 2 + 150 * sizeX, 95 * sizeY);
	}

	void Update ()
	{
		if (defines.showLetsRace)
		{
			defines.showLetsRace = false;
			showLetsRaceTime = Time.time;
			showLetsRace = true;
			defines.spawnCars = true;
		}
		
		// The banner runs for six seconds: greatJobStyle for the first three, then
		// letsRacenowStyle for the next three.
		if (showLetsRace && Time.time > showLetsRaceTime + 6.0f) 
		{	
			showLetsRace = false;
			defines.spawnCars = true;
		}
		
		if (!defines.showTiltTutorial)
			return;

		// Each tilt beyond 0.2 counts once. Counting is re-armed only after the reading falls back
		// below 0.2, so holding a tilt counts as one.
		if (Mathf.Abs (Input.acceleration.x) > 0.2f && recordAnotherTilt) 
		{
			recordAnotherTilt = false;
			tiltCount ++;
		}

		if (Mathf.Abs (Input.acceleration.x) < 0.2f && recordAnotherTilt == false) 
			recordAnotherTilt = true;

		if (showGoodJob == false) 
		{
			// distance is refreshed in OnGUI, so this check uses the value from the last GUI pass.
			if (distance > 0.2f || tiltCount >= 2) 
			{
				showGoodJob = true;
				goodJobTime = Time.time;
			}
		}

		if (Time.time - goodJobTime > 3.0f && showGoodJob) 
			showGoodJob = false;
	}
	
	void DrawTiltTutorial ()
	{
		GUI.Label (new Rect (Screen.width / 2 - 250 * sizeX, 20.0f * sizeY, 300.0f * sizeX, 100.0f * sizeY), string.Empty, tiltToSteerTheCarStyle);

		// The phone image swings back and forth between -20 and 50 degrees, turning at
		// rotationSpeed degrees per second.
		angle += sign * rotationSpeed * Time.deltaTime;
		if (angle > 50.0f && sign == 1.0f)
			sign = -1.0f;
		if (angle < -20.0f && sign == -1.0f)
			sign = 1.0f;
			
		// Rotates the GUI matrix around pivotPoint, so the texture drawn next appears rotated.
		GUIUtility.RotateAroundPivot(angle, pivotPoint);
		GUI.DrawTexture (new Rect (Screen.width / 2 + 75 * sizeX, 20.0f * sizeY, 150.0f * sizeX, 150.0f * sizeY), iphoneTex);
	}

	void DrawGoodJob ()
	{
		GUI.Label (new Rect (Screen.width / 2 - 125 * sizeX, 40 * sizeY, 250 * sizeX, 75 * sizeY), string.Empty, greatJobStyle);
	}

	void OnGUI ()
	{
		if (defines.takeTheRace || defines.showSelectCheckPoint)
			return;

		if (showLetsRace && showLetsRaceTime + 3.0f > Time.time)
			GUI.Label (new Rect (Screen.width / 2 - 150 * sizeX, 20 * sizeY, 300 * sizeX, 75 * sizeY), string.Empty, greatJobStyle);
		
		if (showLetsRace && showLetsRaceTime + 6.0f > Time.time && showLetsRaceTime + 3.0f < Time.time)
			GUI.Label (new Rect (Screen.width / 2 - 150 * sizeX, 20 * sizeY, 300 * sizeX, 75 * sizeY), string.Empty, letsRacenowStyle);
		
		if (defines.showTiltTutorial == false && defines.showSwipeTutorial == false)
			return;

		// While either tutorial is showing, spawnCars is cleared on every GUI pass.
		if (defines.spawnCars == true)
			defines.spawnCars = false;

		distance = defines.playerDistanceCovered / 1000.0f;

		if (distance < 0.2f && tiltCount < 2)
			DrawTiltTutorial ();

		if (Time.time - goodJobTime < 3.0f && showGoodJob) 
		{
			DrawGoodJob ();

			// Completion is stored only once, on the first frame the "good job" label is drawn.
			if (tiltTutorialComplete == false) 
			{
				tiltTutorialComplete = true;
				PlayerPrefs.SetInt ("tiltTutorial", 1);
				defines.showTiltTutorial = false;
			}
		}
	}
}
