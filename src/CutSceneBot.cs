/*
 * Drives a cutscene enemy through its Animator. Each frame it feeds health, distance to Player,
 * shoot and head-shot flags, and a look weight into animator parameters. Once canSee is set from
 * outside, the weight grows. Above 1.5 the bot raycasts forward with slight random spread, turns
 * toward the player, and in the Walk state plays sound, muzzle and tracer. When Health is zero or
 * below, it schedules its own removal. On non-desktop devices, Start also halves the screen
 * resolution.
 */
using UnityEngine;

public class CutSceneBot : MonoBehaviour {
    public float Health { get; set;}
    public bool headShot { get; set; }
    private Animator anim;
    private float Distance;
    public GameObject Player;
    private RaycastHit hit;
    private Vector3 frd;
    private bool canShoot;
    public ParticleSystem muzzle;
    public ParticleSystem bulletTracer;
    private float shootTime;
    private bool isWalking;
    private bool destroy;
    public bool canSee;
    private float weight;
    private int startResWid;
    private int startResHig;
    void Start() {
        headShot = true;
        destroy = true;
        Health = 100;
        isWalking = false;
        anim = GetComponent<Animator>();
        Distance = Vector3.Distance(transform.position, Player.transform.position);
        // The size seen on first run is stored in PlayerPrefs and reused on later runs. This way
        // halving starts from that stored size instead of whatever Screen reports at the time.
        if (SystemInfo.deviceType != DeviceType.Desktop) {
            if (PlayerPrefs.HasKey("ScreenWidth")) {
                startResWid = PlayerPrefs.GetInt("ScreenWidth");

            } else {
                startResWid = Screen.width;
                PlayerPrefs.SetInt("ScreenWidth", startResWid);
            }
            if (PlayerPrefs.HasKey("ScreenHeight")) {
                startResHig = PlayerPrefs.GetInt("ScreenHeight");

            } else {
                startResHig = Screen.height;
                PlayerPrefs.SetInt("ScreenHeight", startResHig);
            }
            Screen.SetResolution(startResWid / 2, startResHig / 2, true);
            PlayerPrefs.SetInt("PresentResolution", 0);
        }
    }
    void Update() {

        if (!canSee) {
            weight = 0f;
        } else {
            // Lerp(0, 1, dt) equals dt, so weight rises about 1 per second. Aiming and shooting
            // start roughly 1.5 seconds after canSee becomes true, and clearing canSee resets
            // weight to 0 at once.
            weight += Mathf.Lerp(0, 1, Time.deltaTime);
        }

        var particleMain = muzzle.transform.GetChild(0).GetComponent<ParticleSystem>().main;
        particleMain.startRotation = Random.Range(0, 359);
        // shootTime gains 45 per second, so shots need at least 6/45 ≈ 0.13 seconds between them.
        shootTime += 45 * Time.deltaTime;
        anim.SetFloat("Health", Health);
        anim.SetFloat("Distance", Distance);
        anim.SetBool("CanShoot", canShoot);
        anim.SetBool("HeadShot", headShot);
        anim.SetFloat("Val", weight);
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Walk")) {
            isWalking = true;
        } else {
            isWalking = false;
        }
        // frd is the local forward direction with up to ±0.01 random wobble, recomputed every
        // frame before CanShoot uses it.
        frd = transform.TransformDirection(new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 1));
        Distance = Vector3.Distance(transform.position, Player.transform.position);

        if (weight > 1.5f) {
            CanShoot();
            if (Health > 0) {
                Quaternion rt = Quaternion.LookRotation(Player.transform.position - transform.position);
                transform.rotation = Quaternion.Lerp(transform.rotation, rt, 9 * Time.deltaTime);
            } else if (destroy) {
                Destroy(gameObject, 70);
                destroy = false;
            }
        }
    }
    private void OnAnimatorIK() {
        if (canSee && Health > 0) {
            anim.SetLookAtPosition(Player.transform.position);
            anim.SetLookAtWeight(weight);
        }
    }
    private void CanShoot() {
        // The ray starts at the first child's position and reaches 100 units. If it hits nothing,
        // canShoot keeps its previous value.
        if (Physics.Raycast(transform.GetChild(0).position, frd, out hit, 100)) {
            if (hit.transform.tag == "Player") {
                if (Health > 0) {
                    canShoot = true;
                    if (shootTime > 6f && isWalking) {
                        GetComponent<AudioSource>().Play();
                        shootTime = 0;
                        muzzle.Play();
                        bulletTracer.Play();
                    }
                }
            } else
                canShoot = false;
        }
    }
}
