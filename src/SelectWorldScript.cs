/*
 * Sways this object's yaw up to 7 degrees each side of 180 while it slides back and forth between
 * z -3 and z -70 at 7 units per second. The Prev and Next buttons fade in an occluding plane whose
 * alpha follows the sine of the time since the click. Near full opacity, at about 1.57 s, the
 * current world is parked at y -1000 and its neighbour is moved to the origin. Once the sine turns
 * negative, after about 3.14 s, the plane is hidden and the flags are cleared.
 */
using UnityEngine;

public class SelectWorldScript:MonoBehaviour {

	public Color planeColor;
	public GameObject[] worlds;
	public GameObject ocluzionPlane;
	private Transform m_transform;
	private float startTime;
	private float sineVal;
	private float speed;
	private float sizeX;
	private float sizeY;
	private float alphaValue;
	private float startOcluzionTime;
	private int sign;
	private int index;
	private bool prev;
	private bool next;
	private bool ocluzion;
	private bool changeWorld;

	void Start() {
		m_transform = transform;
		m_transform.position = new Vector3(0 , 0 , -3);
		m_transform.eulerAngles = new Vector3(0,180,0);
		startTime = Time.time;
		sign = -1;
		speed = 7;
		index = 0;
		// GUI rectangles are laid out for 1024x768 and scaled by these factors to the actual
		// screen.
		sizeX = Screen.width / 1024.0f;
		sizeY = Screen.height / 768.0f;
		prev = false;
		next = false;
		ocluzion = false;
		alphaValue = 1;
		ocluzionPlane.renderer.material.shader = Shader.Find("Transparent/Diffuse");

	}

	void Update() {
		sineVal = Mathf.Sin (Time.time - startTime);
		m_transform.rotation = Quaternion.Euler (0, 180 + sineVal * 7, 0);
		m_transform.position = new Vector3 (0, 1, m_transform.position.z + sign * speed * Time.deltaTime);
		if (m_transform.position.z < -70) {
			sign = 1;
		}
		if (m_transform.position.z > -3) {
			sign = -1;
		}

		if (ocluzion == true) {
			alphaValue = Mathf.Sin(Time.time - startOcluzionTime);
			planeColor = new Color(0.4f, 0.4f, 0.4f, alphaValue);
			ocluzionPlane.renderer.material.color = planeColor;
			// changeWorld makes the swap happen only once per fade, even though alpha stays above
			// 0.99 for several frames.
			if (alphaValue > 0.99f && changeWorld == true) {
				changeWorld = false;
				worlds[index].transform.position = new Vector3 (0 , -1000 , 0);
				if (prev == true) {
					index--;
				}
				if (next == true) {
					index++;
				}
				worlds[index].transform.position = new Vector3 (0 , 0 , 0);
			}
			if (alphaValue < 0) {
				prev = false;
				next = false;
				ocluzion = false;
				ocluzionPlane.SetActive(false);
			}
		}

	}//close Update function

	void OnGUI() {
		if (index > 0) {
			if (GUI.Button (new Rect (10 * sizeX, Screen.height - 110 * sizeY, 100 * sizeX, 50 * sizeY), "Prev")) {
				ocluzion = true;
				prev = true;
				next = false;
				changeWorld = true;
				ocluzionPlane.SetActive(true);
				startOcluzionTime = Time.time;
			}
		}
		if (index < worlds.Length - 1) {
		if (GUI.Button(new Rect(Screen.width - 110*sizeX , Screen.height - 110*sizeY , 100 * sizeX , 50 * sizeY) , "Next")) {
				ocluzion = true;
				next = true;
				prev = false;
				changeWorld = true;
				ocluzionPlane.SetActive(true);
				startOcluzionTime = Time.time;
			}
		}
	}
}
