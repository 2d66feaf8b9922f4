using UnityEngine;

/// <summary>
/// Keeps this object on the player car's position each frame; its rotation is left as it is.
/// </summary>
public class CubeMapController : MonoBehaviour {

	private Transform Player;
	private Transform m_transform;

	private void Start () {
		m_transform = transform;
		Player = defines.playerCar.transform;
	}

	private void Update () {
		m_transform.position = Player.transform.position;  //makes the cubemap now always move with the player.
	}
}
