/*
 * On non-desktop devices, reapplies the fullscreen resolution saved in PlayerPrefs at start;
 * MenuLoad loads the MainMenu scene and sets the stored CutScene preference to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MobileScript : MonoBehaviour
{
    
    void Start()
    {
        if (SystemInfo.deviceType != DeviceType.Desktop)
        {
            // An unsaved size keeps the current one.
            Screen.SetResolution(PlayerPrefs.GetInt("ScreenWidth", Screen.width), PlayerPrefs.GetInt("ScreenHeight", Screen.height), true);
        }
    }

    public void MenuLoad()
    {
        SceneManager.LoadScene("MainMenu");
        PlayerPrefs.SetInt("CutScene", 1);
    }

}
