using UnityEngine;

public class TurretController : MonoBehaviour {
	public GameObject Player;
	RaycastHit hit;
	AudioSource[] aud;
	private bool canPlay;
	public GameObject Explosion;
	public LevelManager LevelController;
	private GameObject levelManager;
	private float initHealth;
	//--Health
	public float health {
		get;
		set;
	}
	//--

	//--Start is called after Awake()
	void Start () {
		canPlay = false;
		aud = GetComponents<AudioSource> ();
		health = 100f;
		levelManager = GameObject.Find ("LevelManager");
		initHealth = health;
	}
	//--
	//--Update is called every frame
	void Update () {
		// canPlay is set in the same frame the object is destroyed, so this looping sound depends
		// on that frame ordering.
		if (canPlay) {
			if(!aud [1].isPlaying)
				aud [1].Play ();
		}
		// Turns to face the player only within 400 units.
		if (Vector3.Distance (transform.position, Player.transform.position) < 400f) {
			transform.LookAt (Player.transform);	
		}
		//--Explode turret if health approaches zero
		if (health < 0f) {
			Instantiate (Explosion, transform.position, transform.rotation);
			levelManager.GetComponent<LevelManager> ().Kills++;
			levelManager.GetComponent<LevelManager> ().Score += 50;
			levelManager.GetComponent<LevelManager> ().CreateKillCount (0, 50);
			Destroy (this.gameObject);
			canPlay = true;
		}
		//--
		//--Check if turret fell out of the ground
		if (transform.position.y <= -2) {
			// Falling below y = -2 removes the turret without crediting a kill or score.
			DestroyObject (transform.gameObject);	
		}
		//--
	}
	//--
}
