/*
 * Keeps this object at the player car's position every frame.
 */
using UnityEngine;

public class CubeMapController : MonoBehaviour {

	private Transform playerTransform;
	private Transform m_transform;

	private void Start () {
		// Both transforms are cached once in Start so Update only copies a position.
		m_transform = transform;
		playerTransform = defines.playerCar.transform;
	}

	private void Update () {
		m_transform.position = playerTransform.position;  //makes the cubemap now always move with the player.
	}
}
