using UnityEngine;

/// <summary>
/// Zombie that walks at the player, attacks at close range on a timer and credits a kill once when
/// its health runs out.
/// </summary>
public class ZombieController : MonoBehaviour {
	//--Properties
	public int Health {
		get;
		set;
	}
	public int Distance {
		get;
		set;
	}
	public bool headShot {
		get;
		set;
	}
	//--
	private GameObject Player;
	//--reference to a animator component
	private Animator anim;
	//--
	float attackTimer;
	//--
	//--this variable is for bool condition
	bool attack;
	//--
	//--Level manager object which contains score count of the player
	private GameObject levelManager;
	private bool setDeath=true;
	//Start is called after the Awake()
	void Start () {
		levelManager = GameObject.Find ("LevelManager");
		headShot = false;
		//--Health of the zombie
		Health = 100;
		//--
		//--Find the player object
		Player = GameObject.FindGameObjectWithTag ("Player");
		//--
		anim = this.GetComponent<Animator> ();
		//--Set randomize speed of the animation
		anim.speed = Random.Range (0.5f, 1f);
		//--
	}
	//--
	//Update is called every frame
	void Update () {
		//--If zombie is in alive mode lock his y position
		if (Health > 0) {
			// Pins live zombies to ground height; running state then lifts them to 0.01.
			transform.position = new Vector3 (transform.position.x, 0f, transform.position.z);
		}
		//--
		//--If zombie is dead destroy it after some time elapses
		else if (Health <= 0 && setDeath) {
			// setDeath makes the kill count once; the body is removed after 5 s.
			Destroy (this.gameObject, 5f);	
			setDeath = false;
			levelManager.GetComponent<LevelManager> ().Kills++;
		}
		//--
		AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("zombie_run")) {
			transform.position = new Vector3 (transform.position.x, 0.01f, transform.position.z);
		}
		//--Give values to the animation controller
		Distance = (int)Vector3.Distance (transform.position, Player.transform.position);
		anim.SetFloat ("Health", Health);
		anim.SetFloat ("Distance", Distance);
		anim.SetBool ("HeadShot", headShot);
		//--
		//--
		if (Health > 0) {
			//--while alive rotate towards player
			transform.LookAt (Player.transform);
			//--
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("zombie_attack")) {
				anim.speed = 1;
				if (attack) {
					// Entering an attack from walking starts a 1 s wind-up before the first hit.
					attackTimer = 1f;
					attack = false;
				}
				if (attackTimer  <= 0f && Distance < 3) {
					Player.GetComponent<PlayerController>().Health-=50;
					// Later hits come every 2.6 s while the zombie stays in the attack state
					// within 3 units.
					attackTimer = 2.6f;
				}
			}


			if (anim.GetCurrentAnimatorStateInfo(0).IsName("walk_forward")) {
				attack = true;
			}
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("head_shot")) {
				anim.speed = 1.4f;
			}
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("zombie_dying")) {
				anim.speed = 1.4f;
			}
			//------
			attackTimer -= Time.deltaTime;
			//--
		}

	}
	//--
}
