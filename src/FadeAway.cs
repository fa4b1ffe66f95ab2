/*
 * Keeps a Text and a set of Images white for one second, then lowers their alpha by 0.4 per
 * second, reaching zero about 3.5 seconds in.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeAway : MonoBehaviour {
    private Color fadeColor = new Color(1, 1, 1, 1);
    private float waitTime = 1;

    void Update() {
        waitTime -= Time.deltaTime;
        if (waitTime <= 0) {
            fadeColor.a -= 0.4f*Time.deltaTime;
            
        }
        transform.GetChild(0).GetChild(0).GetComponent<Text>().color = fadeColor;
        for(int i = 0; i < transform.GetChild(1).childCount; i++) {
                transform.GetChild(1).GetChild(i).GetComponent<Image>().color = fadeColor;
            }
    }
}
