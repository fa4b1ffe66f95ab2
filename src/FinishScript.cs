/*
 * Sets levelManager.finished when a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class FinishScript : MonoBehaviour {
	public LevelManager levelManager;

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Player") {
			levelManager.finished = true;
		}
		
	}
}
