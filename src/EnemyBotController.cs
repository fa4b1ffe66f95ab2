/*
 * Each frame an enemy bot feeds health, distance, hit and headshot flags into its Animator. It
 * casts a slightly jittered ray from its first child along its facing to see the player. It shoots
 * only after a cooldown and while the Animator is in the Walk state. When health reaches zero
 * within range, it schedules its own destruction and credits LevelManager once.
 */
using UnityEngine;

public class EnemyBotController : MonoBehaviour {
	private Animator anim;
	private float Distance;
	private GameObject Player;
	private RaycastHit hit;
	private Vector3 frd;
	private bool canShoot;
	public ParticleSystem muzzle;
	public ParticleSystem bulletTracer;
	private float shootTime;
	private bool isWalking;
	private bool destroy;
	private GameObject levelManager;
	public bool Bhit;
	public int HitCount;
	private float initHealth;
	private Vector3 rayStartPos;
	public bool firstHit = true;

	//properties
	public float Health {
		get;
		set;
	}
	public bool headShot {
		get;
		set;
	}
	//------------------------------
	//--Start is called after the Awake()
	void Start () {
		Player = GameObject.FindGameObjectWithTag ("Player");
		levelManager = GameObject.Find ("LevelManager");
		headShot = false;
		destroy = true;
		Health = 100f;
		initHealth = Health;
		isWalking = false;
		anim = this.GetComponent<Animator> ();
		Distance = Vector3.Distance (transform.position, Player.transform.position);
	}
	//Update is called every frame
	void Update () {
		// At 45 per second, the threshold of 6 in CanShoot allows a shot about every 0.13 seconds.
		shootTime += 45f * Time.deltaTime;
		anim.SetFloat ("Health", Health);
		anim.SetFloat ("Distance", Distance);
		anim.SetBool("CanShoot",canShoot);
		anim.SetBool ("HeadShot", headShot);
		anim.SetBool ("Hit", Bhit);
		//--Ray start position
		rayStartPos = transform.GetChild (0).position;
		//--
		if (Bhit) {
			// The Animator has already received true above, so a hit raises Hit for one frame
			// only.
			Bhit = false;
		}
		if (HitCount > 1) {
			// Once HitCount exceeds 1 this stays false, because nothing here sets it back.
			firstHit = false;
		}
		anim.SetBool ("FirstHit", firstHit);
		AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo (0);
		if (stateInfo.IsName ("Walk")) {
			isWalking = true;
		} else {
			isWalking = false;
		}
		frd = transform.TransformDirection (new Vector3(Random.Range(-0.001f,0.001f),Random.Range(-0.001f,0.001f), 1f));
		Distance = Vector3.Distance (transform.position, Player.transform.position);
		if (Distance < 1500) {
			CanShoot ();
			if (Health > 0) {
				transform.LookAt (Player.transform);
			}
			else if (destroy) {
					Destroy (this.gameObject, 10f);
					levelManager.GetComponent<LevelManager> ().Kills++;
					if (headShot) {
						levelManager.GetComponent<LevelManager> ().Score += 150;
					} else {
						levelManager.GetComponent<LevelManager> ().Score += 100;
						levelManager.GetComponent<LevelManager> ().CreateKillCount (2, 100);
					}
					// Clearing destroy keeps later frames from crediting the same kill again.
					destroy = false;
				}
		}

	}
	//--
	//--Raycast that sees if player is in sight
	void CanShoot(){
		// Resetting each call means canShoot is true only on frames the ray reaches the player.
		canShoot = false;
		if (Physics.Raycast (rayStartPos, frd, out hit, 1500)) {
			if (hit.transform.tag == "Player") {
				if (Health > 0f) {
					canShoot = true;
					if (shootTime > 6f && isWalking) {
						this.GetComponent<AudioSource>().Play();
						shootTime = 0f;
						muzzle.Play ();
						bulletTracer.Play ();
						hit.transform.GetComponent<PlayerController> ().Health-=5;
						hit.transform.GetComponent<PlayerController>().shooter = this.gameObject;
					}
				}

			}
		}

	}
	//--
}
