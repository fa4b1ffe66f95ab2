/*
 * Rotates the Image on the third child continuously. fillAmount grows 0.3 per second and maps to
 * fillAmount×720 degrees, then wraps to zero at 1.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

using UnityEngine.EventSystems;

public class Autofill : MonoBehaviour {
     private float fillAmount;
    private Image image;
	// Use this for initialization
	void Start () {
		image = transform.GetChild(2).GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
		fillAmount += 0.3f * Time.deltaTime;
        // At fillAmount 0.5 the angle is 360. One wrap takes about 3.3 seconds and covers two full
        // turns.
        image.transform.rotation = Quaternion.Euler(0, 0, fillAmount*720);
        if(fillAmount >= 1){
            fillAmount = 0;
        }
	}
}
