/*
 * Casts a 20-unit ray to one side each frame against layer 8 only and prints the hit distance,
 * while drawing four debug rays.
 */
using UnityEngine;

public class getDistance : MonoBehaviour {
	
	int barrierLayerMask;
	
	Vector3 carPosition;
	
	Vector3 directionLeft;
	Vector3 directionRight;
	Vector3 directionFront;
	
	RaycastHit hit;
	RaycastHit leftHit;
	RaycastHit rightHit;
	
	// Use this for initialization
	void Start () {
		barrierLayerMask = 1 << 8;
		
		// Directions are converted to world space once, so later rotation of the object does not
		// change them.
		directionLeft = transform.TransformDirection(Vector3.right * 20);
		directionRight = -directionLeft;
		directionFront = transform.TransformDirection(Vector3.forward * 20);
	}
	
	void setDirection () {
		
		// Mask 1 << 8 limits hits to layer 8.
		if (Physics.Raycast(transform.position, directionRight, out hit, 20, barrierLayerMask)) {
			print(hit.distance);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		setDirection ();
		
		Debug.DrawRay (transform.position, directionRight, Color.red);
		Debug.DrawRay (transform.position, -directionRight, Color.blue);
		Debug.DrawRay (transform.position, directionFront, Color.green);
		Debug.DrawRay (transform.position, -directionFront, Color.grey);

	}
}
