using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Turret that wakes when the player is within 15 units, tracks the player with its head, fires
/// hitscan shots and explodes when health drops below zero.
/// </summary>
public class TestTurretController : MonoBehaviour {
	//--animator component of head of turret
	private Animator anim;
	//--
	public GameObject head;
	private GameObject player;
	public float health;
	private float shootTime;
	private float rateOfFire= 8f;
	//--direction of raycast
	private Vector3 forward;
	//--
	private RaycastHit hit;
	//--start point of raycast
	public Transform raycast;
	//--
	public ParticleSystem bulletTrailer;
	public ParticleSystem muzzle;
	public UnityEngine.UI.Image image;
	public GameObject Explosion;
	private bool canPlay=true;
	private bool awakeSound = true;
	private GameObject levelManager;
	//--turret audio sources
	private AudioSource[] clip;
	//--
	public GameObject innerBarrel;
	private float barrelRotation;
	private float intHealth;

	//--Start is called after the Awake()
	void Start () {
		image.enabled = false;
		// The scene named "Game1" gets a weaker turret and a slower, lower-pitched wake-up.
		if (SceneManager.GetActiveScene ().name == "Game1") {
			health = 40f;
		} else {
			health = 100;
		}
			intHealth = health;

		//--
		clip = transform.GetComponents<AudioSource> ();
		//--
		player = GameObject.FindGameObjectWithTag ("Player");
		anim = this.GetComponent<Animator> ();
		anim.SetBool ("Active", false);
		levelManager = GameObject.Find ("LevelManager");
	}
	//--
	//--Update is called every frame
	void Update () {
		//--Inner turret's tube rotation on y axis
		barrelRotation ++;
		innerBarrel.transform.localEulerAngles = new Vector3 (barrelRotation, 90, 90);
		//--

		//--
		if (SceneManager.GetActiveScene ().name == "Game1") {
			AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName("TurretAwake")) {
				anim.speed = 0.8f;
				clip [1].pitch = 0.45f;
			}
		}
		//--

		//--Give randomrotation 
		var particleMain = muzzle.transform.GetChild(0).GetComponent<ParticleSystem> ().main;
		// Each frame gives the muzzle's child particles a random start rotation from 0 to 179.
		particleMain.startRotation = Random.Range (0, 180);
		//--

		//--Awake the turret if player is in it's range
		if (Vector3.Distance (transform.position, player.transform.position) < 15f) {
			anim.SetBool ("Active", true);
		}
		//--
		//--
		// The head only tracks the player in the recoil and no-shoot states, so it holds still
		// while waking.
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("TurretRecoil") ||(anim.GetCurrentAnimatorStateInfo(0).IsName("NoShoot"))) {//--rotate head towards player while recoiling or not shooting
			//Quaternion to LookRotation which is from head to player
			Quaternion lookRotation = Quaternion.LookRotation (player.transform.position - head.transform.position);
			//--Rotate turret: From current rotation to lookRotation value, 9f is our speed
			head.transform.rotation = Quaternion.Lerp (head.transform.rotation, lookRotation, 9f * Time.deltaTime);
		}
		//--
		//--
		if (anim.GetCurrentAnimatorStateInfo (0).IsName ("TurretAwake")) {
			if (awakeSound) {
				clip [1].Play ();
				awakeSound = false;
			}
			//--Reset health
			if(SceneManager.GetActiveScene ().name != "Game1"){
			health = 100f;
			}
		}
		//--
		//--Explode turret
		if (canPlay) {
			// Strictly below zero; health of exactly 0 leaves the turret alive.
			if (health < 0f) {
				Instantiate (Explosion, transform.position, transform.rotation);
				levelManager.GetComponent<LevelManager> ().Kills++;
				levelManager.GetComponent<LevelManager> ().Score += 50;
				levelManager.GetComponent<LevelManager> ().CreateKillCount (0, 50);

				Destroy (this.gameObject);
				canPlay = true;
			}
		}
		//--
	}
	//--
	//--Fixed update is called constantly with update
	void FixedUpdate () {
		shootTime += 40f * Time.deltaTime;
		forward = raycast.forward;

		//--shoot if player is in the range
		if (Physics.Raycast (raycast.position, forward, out hit, 100f)) {
			// Compares the hit transform itself, so hitting a child collider of the player does
			// not count.
			if (hit.transform == player.transform) {
				if (shootTime >= rateOfFire) {
					hit.transform.GetComponent<PlayerController> ().Health -= 6;
					hit.transform.GetComponent<PlayerController>().shooter = this.gameObject;
					bulletTrailer.Play ();
					clip [0].Play ();
					muzzle.Play ();
					anim.SetBool ("CanShoot", true);
					shootTime = 0f;
				} else {
					image.enabled = false;
					anim.SetBool ("CanShoot", false);
				}
			}
		}
		//--
	}

}
