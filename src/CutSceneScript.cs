/*
 * Runs the opening cutscene. A timer drives subtitle lines and the fade of the img overlay, while
 * the Animator's current state picks which lines show and resets the timer at key states. Public
 * flags such as canShoot, headShot, noBlood, nullText, smsAlert and cutSceneClose are read every
 * frame; of these, the code here only clears canShoot. Together they trigger a single shot that
 * sets the bot's Health to -1, extra subtitles, an alert sound, and loading MobileMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CutSceneScript : MonoBehaviour {

    public int currentText {
        get;set;
    }
    public CutSceneBot cutScene;
    private Animator anim;
    public Text subTitle;
    private float timer;
    public Image img;
    private float time;
    public GameObject enemy;
    private bool nextText = true;
    public bool canShoot;
    public ParticleSystem muzzlefire;
    public ParticleSystem bulletTracer;
    public GameObject rayCast;
    public bool headShot;
    public bool noBlood;
    public bool nullText;
    public float cutSceneClose;
    public GameObject mobilePivot;
    public bool smsAlert;
    public GameObject skipButton;

    void Start() {
        Time.timeScale = 1;
       
        
        anim = GetComponent<Animator>();
        timer = 0;
        
    }
    
         /// <summary>
         /// The color is assigned to img before its alpha is changed, so the overlay shows the
         /// alpha computed on the previous frame.
         /// </summary>
         Color opaque = new Color32(100,100,100,255);
    private bool enemyPosReset = true;
    void Update() {
       
        // smsSecondCheck ensures the fifth AudioSource plays only once, however long smsAlert
        // stays true.
        if(smsAlert && smsSecondCheck) {
            GetComponents<AudioSource>()[4].Play();
            smsSecondCheck = false;
        }
       if(cutSceneClose == 1f){
           SceneManager.LoadScene("MobileMessage");
       }
        // shotReady makes the shot happen once; setting Health to -1 lets CutSceneBot stop aiming
        // and schedule its removal.
        if(canShoot && shotReady) {
            muzzlefire.Play();
            bulletTracer.Play();
            rayCast.GetComponents<AudioSource>()[1].Play();
            enemy.GetComponent<CutSceneBot>().Health = -1;
            canShoot = false;
            shotReady = false;
        }
        // Between 1 and 20 seconds, alpha = 1 - time, with time rising a quarter per second. For
        // example, after 4 seconds of fading, alpha reaches 0.
        if(timer > 1 && timer < 20) {
            img.color = opaque;
            opaque.a = 1f - time;
            time += Time.deltaTime / 4;
        } 
        // After 20 seconds the overlay alpha follows cutSceneClose. At exactly 1 the MobileMessage
        // scene loads.
        if(timer > 20) {
             img.color = opaque;
            opaque.a = cutSceneClose;
        }
        // The subtitle is cleared every frame once timer is positive. Each state branch below must
        // therefore rewrite its line every frame to keep it visible.
        if(timer > 0) { 
            subTitle.text = string.Empty;
        }
        timer += Time.deltaTime;

        if (anim.GetCurrentAnimatorStateInfo(0).IsName("CutSceneAnim1")) {
            
            if(timer < 18 && timer > 14) {
                subTitle.text = "You: Where am I?";
            }
            else if(timer > 24 && timer < 28) {
                subTitle.text = "You: What is this place?";
            }
            else if(timer > 28) {
                subTitle.text = string.Empty;
            }
            
        }
        // Idle and Anim2 hold timer at 0 while they are active, so later states time their lines
        // from when these states end.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("CutSceneAnimIdle")) {
            
            subTitle.text = "You: Hey!!!!!  Help........";
            timer = 0;
        }
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("CutSceneAnim2")) {
            cutScene.canSee = true;            
            subTitle.text = "You: What?...... gun?....... ";
            timer = 0;
        }
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("CutSceneAnim3")) {
            if(timer < 3 && timer > 0.4f) {
                subTitle.text = "You: God!!!!!!!!!.. He is shooting at me";
            }
            else if(timer > 6 && timer < 7) {
                subTitle.text = "You: OMG OMG OMG OMG";
            }
            else if(timer > 18) {
                subTitle.text = string.Empty;
            }
            
            // nextText resets the timer only on the first Anim3 frame, so Anim3's subtitle windows
            // count from that moment.
            if (nextText) {
                timer = 0;
                nextText = false;
            }
        }
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("CutSceneAnim4")) {
            
            // enemyPosReset moves the enemy to (13, 0, 24) once, on the first Anim4 frame.
            if(enemyPosReset){
                enemy.transform.position = new Vector3(13,0,24);
                enemyPosReset = false;
            }
            
            if (headShot) {
                
                subTitle.text = "Is he dead?.....";
                
                
            }

           

            if (noBlood) {
             
                subTitle.text = "No blood?.... Bot...";
            }

           // nullText is checked last, so it overrides the headShot and noBlood lines.
           if(nullText){
               subTitle.text = string.Empty;
           }

        }
    }
    private bool shotReady = true;
    private bool smsSecondCheck = true;

    /// <summary>
    /// Skip loads MobileMessage immediately, bypassing the timed sequence.
    /// </summary>
    public void Skip() {
        SceneManager.LoadScene("MobileMessage");
    }
}
