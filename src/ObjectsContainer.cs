/*
 * Recycles pooled road objects. Each object is armed once it rises above y -10. When it later
 * drops below y -100 during active play, it is unparented and returned to the coin or road-object
 * list, chosen by its name.
 */
using UnityEngine;

public class ObjectsContainer : MonoBehaviour {

	public bool pos;
	Transform m_transform;

	void Start () {
		Reset();
		m_transform = transform;
	}

	void Reset () {
		pos = false; 
	}

	void Update () {

		if(!pos){  
			if(m_transform.position.y > -10)
				pos  = true;
		}

		// Arming still happens while paused or in menus, but returning to a pool waits for active
		// play.
		if(defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint) return;

		if(pos){  
			if(m_transform.position.y < -100){
				pos = false;
				m_transform.parent = null;
				if( m_transform.name.Contains("Coin")){
					RoadGenerator.unUsedCoins.Add(this);
				} 
				if( m_transform.name.Contains("Objs")) RoadGenerator.unusedRoadObjects.Add(this);
			}
		}
	}
}
