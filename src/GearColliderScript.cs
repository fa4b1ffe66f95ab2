using UnityEngine;

public class GearColliderScript : MonoBehaviour {
	//--In case if player hits with a saw
	void OnTriggerEnter(Collider col){
		// Touching the saw takes 1000 health, far beyond the 100 the enemies here start with, so
		// it is meant to kill outright.
		if (col.tag == "Player") {
			col.transform.GetComponent<PlayerController>().Health-=1000;
		}
	}
	//--
}
