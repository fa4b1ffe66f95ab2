using UnityEngine;

/// <summary>
/// Enemy that stays dormant until the player comes near or damages it, then drives toward the
/// player on a timed cycle, returns home if it strays too far, and explodes on death.
/// </summary>
public class EnemyAI : MonoBehaviour{
	//--Object that represents smoke from fire
	public ParticleSystem DamageSmoke;
	//--

	//--Object that represents sparks from fire
	public ParticleSystem DamageSparks;
	//--

	//--Speed of the enemy
	private float Speed = 3;
	//--

	//--Transform component of player for rotation of the enemy
	private Transform Player;
	//--

	//--True until enemy becomes functional
	private bool dormant = true;
	//--
	private AudioSource[] audios;
	//--Enemy component, that we need to rotate
	public GameObject TurrentMain;
	//--
	//--The variable that represents enemy's rotation on y position
	private float rotation;
	//--

	//--Variable representing enemy's timer
	private float timer;
	//--
	public GameObject Explosion;
	private bool instExplosion;
	private GameObject levelManager;

	//--Properties
	public float Health {
		get;
		set;
	}
	//--
	private float initHealth;
	private Vector3 initPos;//this variable is for the movemet back when player leaves the area

	private bool moveBack;
	//--Start is called after the Awake()
	void Start () {
		instExplosion = true;
		rotation = 0;
		timer = 0;
		TurrentMain.SetActive (false);
		Player = GameObject.FindGameObjectWithTag ("Player").transform;
		Health = 500f;
		initHealth = Health;
		audios = GetComponents<AudioSource> ();
		initPos = this.transform.position;
		this.levelManager = GameObject.Find ("LevelManager");

	}
	//--
	//--Update is called every frame
	void Update () {
		//--In one sequence we change gameObjects's state from active to inactive
		if (timer <= 50f && timer > 1f) {
			rotation += 0.5f;
			TurrentMain.SetActive (true);
		}
		if (timer > 50f) {
			rotation -= 0.5f;
			TurrentMain.SetActive (false);
		}
		if(timer > 100f){
			timer = 0;
		}
		//--

		//--
		if (Health > 0f) {
			// Turns toward the player at a rate of Speed times frame time, smoothing rather than
			// snapping.
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (Player.position - transform.position), Speed * Time.deltaTime);
			//--While enemy stays in init area
			if (Vector3.Distance (initPos, transform.position) < 30f) {
				//--When player comes him in range or player attacks enemy enemy starts moving
				if (Vector3.Distance (Player.position, transform.position) < 30f || Health < initHealth) {
					if (!moveBack) {
						//--Change animation when enemy becomes functional
						if (dormant && timer < 50f) {
							transform.GetChild (0).GetComponent<Animation> () ["Take 001"].wrapMode = WrapMode.Once;
							transform.GetChild (0).GetComponent<Animation> ().Play ("Take 001");
							dormant = false;
							audios [0].Play ();
						}

						// Advances per frame, not per second, so 50 units take 500 frames and the
						// cycle length follows frame rate.
						timer += 0.1f;
						//if enemyhad heading to a target give it a velocity
						if (timer < 50f) {
							transform.position += transform.forward * Speed * Time.deltaTime;
						}


						TurrentMain.transform.localRotation = Quaternion.Euler (TurrentMain.transform.localEulerAngles.x, rotation, TurrentMain.transform.localEulerAngles.z);
						//--In one sequence sirena animation works in another it stops
						if (timer < 50f) {
							transform.GetChild (0).GetComponent<Animation> ().CrossFade ("back");
							if (!audios [1].isPlaying) {
								audios [1].Play ();
								audios [2].pitch = 1.4f;
								audios [2].Play ();
							}

						} else {
							transform.GetChild (0).GetComponent<Animation> ().Stop ();
						}
						//--
					}
				}
			} else {
				// Leaving the 30-unit home radius forces a return; it only ends inside 10 units,
				// giving hysteresis so it does not flicker between states.
				moveBack = true;
			}

			if (Vector3.Distance (initPos, transform.position) < 10f) {
				moveBack = false;
			}
			if (moveBack) {
				// Steps 0.5 units per frame toward home regardless of frame rate.
				transform.position = Vector3.MoveTowards (transform.position, initPos, 0.5f);
				transform.GetChild (0).GetComponent<Animation> () ["Take 001"].wrapMode = WrapMode.Once;
				transform.GetChild (0).GetComponent<Animation> ().Play ("Take 001");

			}

		}
		//--If enemy's health is 0 we destroy this object
		else {
			// The flag keeps the explosion and score credit to one frame even though the destroy
			// call repeats.
			if (instExplosion) {
				Instantiate (Explosion, transform.position, transform.rotation);
				this.levelManager.GetComponent<LevelManager> ().Kills++;
				this.levelManager.GetComponent<LevelManager> ().Score += 200;
				this.levelManager.GetComponent<LevelManager> ().CreateKillCount (1, 200);
				instExplosion = false;
			}
			//--Destroy gameObject
			Destroy (this.gameObject);
			//Hide enemy's GFX
			TurrentMain.SetActive(false);
		}
		//--
		//--When player hit enemy we damage him for a lot
		// Only while the enemy still has health: on the frame it explodes it is still near.
		if (Health > 0f && Vector3.Distance (Player.position, transform.position) < 5f) {
			// Getting within 5 units destroys the enemy and costs the player 50 health.
			Health -= 1000f;
			Player.GetComponent<PlayerController> ().Health-=50;
		}
		//--
		//--Damage visual
		if (Vector3.Distance (Player.position, transform.position) < 30f) {
			// Damage effects play only when the player is within 30 units and health is at or
			// below 80; moving away stops them.
			if (Health <= 80f) {
				DamageSmoke.Play ();
				DamageSparks.Play ();
			}
		} else {
			DamageSmoke.Stop ();
			DamageSparks.Stop ();
		}
		//--
	}
	//--
}
