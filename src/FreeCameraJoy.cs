/*
 * Turns the main camera from touch drags on the right half of the screen while the level is not
 * paused. The first touch that begins right of centre is claimed by its fingerId. Each frame, its
 * movement since the last frame is scaled by sensitivity (or by aimingSentive while
 * ironsightsPressed), the static multiplier, a resolution ratio and frame time, then added to the
 * pitch and yaw held in tempDir. The camera is moved halfway toward that rotation each frame. When
 * the claimed finger ends or is cancelled, the next right-side touch can be claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FreeCameraJoy : MonoBehaviour {
    public Vector3 InputDirection { get; set;}
    private Image bgImage;
    private Image joyStickImage;
    public bool ButtonDown { get; set;}
    public bool Button { get;set;}
    public FirePointer firePointer;
    private Touch[] touch;
    private float halfScreenWidth;
    public static float sensitivity;
    private Vector2 checkPos;
    public Vector3 tempDir;
    public static bool ironsightsPressed;
    /// <summary>
    /// Start sets both colours' alpha to 0, so the background and joystick images are invisible.
    /// </summary>
    private Color Transperent = new Color32(255, 255, 255, 1);
    private Color Opaque = new Color32(255, 255, 255, 0);
    private Vector2 initTouch;
    /// <summary>
    /// 100 marks that no finger is currently claimed.
    /// </summary>
    private int presentTouch = 100;
    private bool newTouch = true;
    public int sensitivityMultiplier { get;set;}    
    private int ScreenHeight;
    private LevelManager levelManager;
    public static int sensitivityMultiplierAd = 5;
    public static float aimingSentive;
    public Quaternion targetRotation {get;set;}
    void Start(){
        ironsightsPressed = false;
       levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        // This defaults to the current height when nothing is stored, which makes the resolution
        // ratio 1.
        ScreenHeight = PlayerPrefs.GetInt("ScreenHeight", Screen.height);
        tempDir = Vector3.zero;
        sensitivityMultiplier = 80;
        // Integer division happens before the float conversion. For example, a width of 1081 gives
        // 540.
        halfScreenWidth = Screen.width / 2;
        sensitivity = PlayerPrefs.GetFloat("Sensitivity",1);
        aimingSentive = PlayerPrefs.GetFloat("AimingSensitivity",0.5f);
        Transperent.a = 0;
        Opaque.a = 0;
        bgImage = GetComponent<Image>();
        joyStickImage = transform.GetChild(0).GetComponent<Image>();
        bgImage.color = Transperent;
        joyStickImage.color = Transperent;
        InputDirection = Vector3.zero;
        Button = true;
        ButtonDown = false;
        
    }

  
    void Update(){
        if(!levelManager.pause)
        {
        
        
        if(newTouch){
            touch = Input.touches;
            // The loop is 1-based and reads touch[i-1]. The break keeps only the first right-side
            // touch that began this frame.
            for(int i = 1;i<= Input.touchCount;i++){
                if(touch[i-1].position.x > halfScreenWidth && touch[i-1].phase == TouchPhase.Began){
                    initTouch = touch[i-1].position;
                    presentTouch = touch[i-1].fingerId;
                    newTouch = false;
                    break;
                }
            }
        }else if(!newTouch){
            touch = Input.touches;
            for(int i=1;i<=Input.touchCount;i++){
                if(touch[i-1].fingerId == presentTouch){
                        // Vertical travel changes pitch (x) and horizontal travel changes yaw (y).
                        // For example, a drag 10 px upward gives px = -10, which lowers tempDir.x.
                        int px = (int)(initTouch.y - touch[i-1].position.y);
                        int py = (int)(initTouch.x - touch[i-1].position.x);
                    if(!ironsightsPressed) {    
                        // ScreenHeight/Screen.height is taken as a float: 1 when equal, 2 at the
                        // halved resolution.
                        tempDir.x += px * sensitivity* sensitivityMultiplierAd * ((float)ScreenHeight/Screen.height) * Time.deltaTime;
                        tempDir.y -= py * sensitivity* sensitivityMultiplierAd * ((float)ScreenHeight/Screen.height) * Time.deltaTime;
                    }else {
                        tempDir.x += px * aimingSentive* sensitivityMultiplierAd * ((float)ScreenHeight/Screen.height) * Time.deltaTime;
                        tempDir.y -= py * aimingSentive* sensitivityMultiplierAd * ((float)ScreenHeight/Screen.height) * Time.deltaTime;
                    }
                    // Pitch is clamped to ±80 degrees, while yaw is left unbounded.
                    tempDir.x = Mathf.Clamp(tempDir.x,-80,80);
                        // Moving initTouch to the current position makes the next frame count only
                        // new movement.
                        initTouch = touch[i-1].position;
                    targetRotation = Quaternion.Euler(tempDir);
                    // The fixed 0.5 factor closes half the remaining gap each frame, regardless of
                    // frame time.
                    Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation,targetRotation,0.5f);
                }
                // The release check runs after the rotation for the same touch, so movement on the
                // final frame still applies.
                if(touch[i-1].fingerId == presentTouch) {
                    if(touch[i-1].phase == TouchPhase.Ended || touch[i-1].phase == TouchPhase.Canceled) {
                        presentTouch = 100;
                        newTouch = true;
                        break;
                    }
                }
            }
        }
        }
    }
    
}
