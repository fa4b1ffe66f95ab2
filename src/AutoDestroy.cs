/*
 * Start parents the object under parentObject, schedules its destruction after five seconds, and
 * chooses which of its first two children render from the player's Movement weapon state and
 * renderMesh. Both properties must be set before Start runs.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	public GameObject parentObject {
		get;
		set;
	}
	public bool renderMesh {
		get;
		set;
	}
	GameObject player;
	// Use this for initialization
	void Start () {
		transform.parent = parentObject.transform;
		player = GameObject.FindGameObjectWithTag ("Player");
		Destroy (transform.gameObject, 5f);
		if (player.GetComponent<Movement> ().PresentWeapon == 6) {
			if (player.GetComponent<Movement> ().magSize.WeaponNo != 1) {
				transform.GetChild (1).gameObject.SetActive (true);
				Destroy (transform.GetChild (0).gameObject.GetComponent<Renderer> ());
			} else {
				transform.GetChild(1).gameObject.SetActive(false);
			}
		} else {
			transform.GetChild(1).gameObject.SetActive(false);
		}
			// This check runs last, so a false renderMesh overrides the weapon branch above.
			if (!renderMesh) {
				Destroy (transform.GetChild (0).gameObject.GetComponent< Renderer>());
				transform.GetChild (1).gameObject.SetActive (false);
			} else {
				transform.GetChild (0).gameObject.GetComponent<MeshRenderer> ().enabled = true;
				if (player.GetComponent<Movement> ().PresentWeapon == 6 && player.GetComponent<Movement> ().magSize.WeaponNo != 1) {
					transform.GetChild (1).gameObject.SetActive (true);
				}
			}

	}
}
