/*
 * Spins the object around its vertical axis at 50 degrees per second, and skips the spin while it
 * is parked below y = -100.
 */
using UnityEngine;

public class RotateCars : MonoBehaviour {

	Transform m_transform;
	float rotationSpeed;
	float rot;
	
	void Start () {
		m_transform = transform;
		rotationSpeed = 50f;
		rot = 0f;
	}
	
	void Update () {
		if(m_transform.position.y < -100){
			return;
		}
		rot += rotationSpeed * Time.deltaTime;
		m_transform.eulerAngles = new Vector3(0, rot, 0);
		if(rot > 360)
			rot %= 360F;
	}
}
