using UnityEngine;

public class TurretMuzzleRay : MonoBehaviour {
	public GameObject AnimController;
	//--Vector that points to player
	Vector3 forward;
	//--
	RaycastHit hit;
	public GameObject MuzzleFlash;
	public float shootTime;
	public ParticleSystem muzzleFire;
	public ParticleSystem bulletTrail;
	AudioSource[] AudioFire;
	/// <summary>
	/// Timer grows 40 units per second, so 5 units is one shot about every 0.125 s.
	/// </summary>
	float rateOfFire = 5f;
	//--Start is called after the Awake()
	void Start () {
		AudioFire = GetComponents<AudioSource> ();
		shootTime = 0f;
		// Recoil animation plays at double speed to keep pace with the fire rate.
		AnimController.transform.GetComponent<Animation>()["RecoilTurret"].speed=2f;
		MuzzleFlash.transform.GetComponent<UnityEngine.UI.Image>().enabled = false;
	}


	//--
	//--Fixed update is called constantly with update
	void FixedUpdate () {
		shootTime += 40f * Time.deltaTime;
		forward = transform.forward;
		// The flash stays visible only between a shot and the next physics step.
		MuzzleFlash.transform.GetComponent<UnityEngine.UI.Image> ().enabled = false;
		//--Raycast that hits player
		if (Physics.Raycast (transform.position, forward, out hit, 100f)) {
			// Matches by object name, not tag, so the player object must be named exactly
			// "Player".
			if (hit.transform.name == "Player") {
				if (shootTime >= rateOfFire) {
					AudioFire [0].Play ();
					muzzleFire.Play ();
					bulletTrail.Play ();
					MuzzleFlash.transform.GetComponent<UnityEngine.UI.Image> ().enabled = true;
					hit.transform.GetComponent<PlayerController> ().Health -= 6;
					hit.transform.GetComponent<PlayerController>().shooter = this.gameObject;

					shootTime = 0f;
				}
				// Recoil cross-fades on every step the ray sees the player, whether or not a shot
				// fired.
				AnimController.transform.GetComponent<Animation> ().CrossFade ("RecoilTurret");
			} 
		}
		//--
	}
	//--
}
