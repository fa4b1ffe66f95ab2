/*
 * Attaches to a GameObject but does nothing, since its Start method is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowScript : MonoBehaviour {
	
	void Start () {
		
	}

}
