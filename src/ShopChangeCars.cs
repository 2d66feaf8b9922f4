/*
 * Shows one car from cars at presentationPoint and parks the rest at y -1000. Requests arrive as
 * one-shot defines.shopLeft and defines.shopRight flags, which are cleared once read, or as a
 * horizontal swipe of more than 20 pixels. A request sets moveLeft or moveRight, and the swap is
 * applied in the same Update. Each swap updates the static index and defines.currentCarName.
 * defines.shopShowUI is false only between the request and the swap within that frame.
 */
using UnityEngine;

public class ShopChangeCars:MonoBehaviour {
	
	public Transform presentationPoint;
	public static int index;
	public GameObject[] cars;
	private Transform m_transform;
	public static string[] carsName;
	private bool notMoving;
	private bool moveLeft;
	private bool moveRight;
	private float rotationAngle;
	private float rotationTime;
	private int count;
	
	
	void Start() {
		index = 0;
		// When defines.showGetThemAll is set, the shop opens on car index 10 and the flag is
		// consumed.
		if (defines.showGetThemAll) {
			index = 10;
			defines.showGetThemAll = false;
		}
		cars[index].transform.position = presentationPoint.position;
		//divide cars name
		carsName = new string[cars.Length];
		for (int i = 0 ; i < cars.Length; i++) {
			carsName[i] = cars[i].transform.name;
		}
		m_transform = transform;
		rotationTime = 5.0f;
		notMoving = true;
		moveLeft = false;
		moveRight = false;
		rotationAngle = 80.0f;
		defines.currentCarName = cars [index].transform.name;
	}
	
	void Update () {
		if (defines.shopLeft == true) {
			if (index > 0) {
				moveLeft = true;
				notMoving = false;
				count = 0;
				defines.shopShowUI = false;
			}
			defines.shopLeft = false;
		}
		if (defines.shopRight == true) {
			if (index < cars.Length - 1) {
				moveRight = true;
				notMoving = false;
				count = 0;
				defines.shopShowUI = false;
			}
			defines.shopRight = false;
		}
		if (Input.touchCount > 0)
		{
			Touch t = Input.touches [0];
			// Swipes count only while no move is pending, and only if a neighbouring car exists in
			// that direction.
			if (t.phase == TouchPhase.Moved && notMoving == true) {
				if (Mathf.Abs (t.deltaPosition.x) > 20.0f) {
					if (t.deltaPosition.x > 20 && index < cars.Length - 1) {
						moveRight = true;
						notMoving = false;
						count = 0;
						defines.shopShowUI = false;
					}
					if (t.deltaPosition.x < -20 && index > 0) {
						moveLeft = true;
						notMoving = false;
						count = 0;
						defines.shopShowUI = false;
					}
				}
			}
		}
		// The bounds were checked when the flag was set, so index stays within 0..cars.Length-1.
		if (moveLeft == true) {
			cars[index].transform.position = new Vector3(0 , -1000 , 0);
			index--;
			cars[index].transform.position = presentationPoint.position;
			defines.currentCarName = cars [index].transform.name;
			moveLeft = false;
			notMoving = true;
			defines.shopShowUI = true;
		}
		if (moveRight == true) {
			cars[index].transform.position = new Vector3(0 , -1000 , 0);
			index++;
			cars[index].transform.position = presentationPoint.position;
			defines.currentCarName = cars [index].transform.name;
			moveRight = false;
			notMoving = true;
			defines.shopShowUI = true;
		}

	}
}
