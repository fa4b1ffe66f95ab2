/*
 * Each frame shows child 0 and hides child 1 while movingBarTrigger is false, and swaps them when
 * it is true.
 */
using UnityEngine;

public class LockCheck : MonoBehaviour {
	public Raycast movable;
	// Update is called once per frame
	void Update () {
		if (movable.movingBarTrigger == false) {
			transform.GetChild (0).gameObject.SetActive (true);
			transform.GetChild (1).gameObject.SetActive (false);
		} else {
			transform.GetChild (1).gameObject.SetActive (true);
			transform.GetChild (0).gameObject.SetActive (false);
		}
	}
}
