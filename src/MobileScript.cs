using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MobileScript : MonoBehaviour
{
    
    void Start()
    {
        if (SystemInfo.deviceType != DeviceType.Desktop)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so an unsaved size passes 0 by 0
            // here.
            Screen.SetResolution(PlayerPrefs.GetInt("ScreenWidth"), PlayerPrefs.GetInt("ScreenHeight"), true);
        }
    }

    public void MenuLoad()
    {
        SceneManager.LoadScene("MainMenu");
        // LoadScene takes effect next frame, so this flag is still written before the scene
        // changes.
        PlayerPrefs.SetInt("CutScene", 1);
    }

}
