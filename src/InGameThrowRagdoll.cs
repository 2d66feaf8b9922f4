/*
 * Throws the ragdoll when it spawns by giving its "Bip01" bone one impulse. The direction follows
 * Player.angleOfCar, and the start position is given a random z offset.
 */
using UnityEngine;

public class InGameThrowRagdoll : MonoBehaviour
{
	public Rigidbody mainBone;
	public float     xForce, yForce;

	void Start ()
	{
		mainBone = GameObject.Find ("Bip01").GetComponent<Rigidbody>();
		transform.localPosition = new Vector3 (-0.7f, 8.5f, Random.Range (-1.5f, 1.5f));
	
		// Each angle pushes the body along a different axis: 0 to +x, 90 to -z, 180 to -x and 270
		// to +z. Any other value applies no force.
		switch (Player.angleOfCar)
		{
		case 0:
			mainBone.AddForce (new Vector3(xForce, yForce, 0), ForceMode.Impulse);
			break;
		    case 90:
			mainBone.AddForce (new Vector3(0, yForce, -xForce), ForceMode.Impulse);
			break;
		   case 180:
			mainBone.AddForce (new Vector3(-xForce, yForce, 0), ForceMode.Impulse);
			break;
		   case 270:
			mainBone.AddForce (new Vector3(0, yForce, xForce), ForceMode.Impulse);
			break;
		}
	}
}
