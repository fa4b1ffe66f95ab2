/*
 * Removes its GameObject five seconds after this component starts.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {

	void Start () {
		Destroy(gameObject,5);
	}
}
