/*
 * Plays a random body-fall clip when the ragdoll appears and pushes every limb body away in a
 * direction picked from the player car's angle. It then plays a bone-crack clip once the first
 * body drops below a height, and a grunt after that. It publishes its main bone through the shared
 * defines state and destroys itself when that state asks for it.
 */
using UnityEngine;

public class InGameRagdollController : MonoBehaviour
{
	public Rigidbody[] rigidbodys;
	public Transform   mainBoneTransform;
	public AudioSource ragdollSource;
	public AudioClip[] bodyFallClip;
	public AudioClip[] bonesCrackClip;
	public AudioClip[] gruntsClip;
	private bool       playBonesCrack;
	private bool	   playGrunts;

	void Start ()
	{
		playBonesCrack = false;
		playGrunts = false;
		ragdollSource.volume = PlayerPrefs.GetInt ("soundStatus", 1);
		ragdollSource.clip = bodyFallClip [Random.Range (0, bodyFallClip.Length)];
		ragdollSource.Play();
		defines.ragdollTransform = mainBoneTransform;

		// Only the four right angles push the body; any other angle leaves it to fall under
		// gravity alone. At 90 the push is 250 up and 500 along negative Z.
		switch (Player.angleOfCar)
		{
			case 0:
				throwObject (500.0f, 250.0f, 0);
			break;
			case 90:
				throwObject (0, 250.0f, -500);
			break;
			case 180:
				throwObject (-500, 250.0f, 0);
			break;
			case 270:
				throwObject (0, 250.0f, 500);
			break;
		}
	}

	void throwObject (float forceX, float forceY, float forceZ)
	{
		for (int i = 0; i < rigidbodys.Length; i ++)
			rigidbodys[i].AddForce (forceX, forceY, forceZ);
	}

	void Update()
	{
		if(rigidbodys [0].gameObject.transform.position.y < 0.2f && playBonesCrack == false)
		{
			ragdollSource.clip = bonesCrackClip [Random.Range (0, bonesCrackClip.Length)];
			ragdollSource.Play();
			playBonesCrack = true;
		}
		
		// The grunt waits for the crack clip to finish because every clip shares one source.
		if (playBonesCrack && ragdollSource.isPlaying == false && playGrunts == false)
		{
			ragdollSource.clip = gruntsClip [Random.Range (0, gruntsClip.Length)];
			ragdollSource.Play ();
			playGrunts = true;
		}

		if (defines.destroyRagdoll)
		{
			defines.destroyRagdoll = false;
			defines.ragdollTransform = null;
			Destroy (this.gameObject);
		}
	}
}
