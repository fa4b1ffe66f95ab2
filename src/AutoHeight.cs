/*
 * Every frame, sets this object's RectTransform sizeDelta to the current screen width and height
 * in pixels.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AutoHeight : MonoBehaviour {
    private RectTransform rec;
    void Start() {
        rec = transform.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update() {
        rec.sizeDelta = new Vector2(Screen.width, Screen.height);
    }
}
