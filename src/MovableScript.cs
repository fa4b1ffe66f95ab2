using UnityEngine;

/// <summary>
/// Door and trap controller whose behaviour depends on object name and tag: timed doors stay open
/// while shot, weight doors follow touched, and other triggered doors open once.
/// </summary>
public class MovableScript : MonoBehaviour {
	//--lasers that will be activated with trigger
	public GameObject Lasers1;
	public GameObject TextLaser1;
	//--
	//--Turrets that will be activated with trigger
	public GameObject Turrets1;
	//--
	//--Level manager obect, which holds the player's score
	public LevelManager levelManager;
	//--
	//--We want our objects to return to their initial position
	Vector3 firstposition;
	//--
	//--Audio source for opening doors
	AudioSource doorOpen;
	//--
	private bool scoreIncrement=true;
	private bool hitIncrement=true;
	private bool canAudioPlay;
	//--Properties
	public bool triggered {
		get;
		set;
	}
	public bool hit {
		get;
		set;
	}
	public bool touched {
		get;
		set;
	}
	public bool shot {
		get;
		set;
	}
	public float count {
		get;
		set;
	}
	//--
	//--moving object for door
	public Raycast movingBar;
	//--
	private bool canAudioPlayBack;
	//--Start is called after the Awake()
	void Start () {
		count = 0;
		shot=false;
		touched = false;
		canAudioPlay = true;
		canAudioPlayBack = false;
		doorOpen = GetComponent<AudioSource> ();
		//--
		firstposition = transform.localPosition;
		// This door's lasers, text and turrets start hidden and are switched on only when it is
		// triggered.
		if (gameObject.name == "Dont Shoot Door 1") {
			Lasers1.SetActive (false);
			TextLaser1.SetActive (false);
			Turrets1.SetActive (false);

		}
		triggered = false;
		hit = false;
	}
	//--
	//--Fixed update is called constantly with update
	void FixedUpdate () {
		if (transform.gameObject.tag == "KeepShootDoorPar") {
			if (shot) {
				// count holds an end time; the door stays open until Time.time passes it, so
				// setting count to now plus n keeps it open n seconds.
				if (count > Time.time) {
					transform.localPosition = Vector3.Slerp (transform.localPosition, new Vector3 (transform.localPosition.x, -0.4f, transform.localPosition.z), 0.05f);
					if (!doorOpen.isPlaying && canAudioPlay) {
						doorOpen.Play ();
						// The audio flags alternate so the sound plays once on opening and once on
						// closing, not every step.
						canAudioPlay = false;
						canAudioPlayBack = true;
					}
				} else {
					shot = false;
				}
			} else {
				transform.localPosition = Vector3.Slerp (transform.localPosition, new Vector3 (transform.localPosition.x, firstposition.y, transform.localPosition.z), 0.05f);
				if (!doorOpen.isPlaying && canAudioPlayBack) {
					doorOpen.Play ();
					canAudioPlay = true;
					canAudioPlayBack = false;
				}
			}
		}
		if (triggered) {
			//--Activate obstcales
			if (gameObject.name == "Dont Shoot Door 1") {
				Lasers1.SetActive (true);
				TextLaser1.SetActive (true);
				Turrets1.SetActive (true);

				if (scoreIncrement) {
					// The 20-point penalty is applied only once, on the first triggered step.
					levelManager.Score -= 20;
					scoreIncrement = false;
				}
			} 
			//--
			// Raised on the first triggered step only, so Narration acts once per mistake.
			if (hitIncrement) {
				hit = true;
				hitIncrement = false;
			}
			//--Move door down
			if (transform.gameObject.tag != "WeightDoor" && transform.gameObject.tag != "KeepShootDoor") {
				// Slerp by 5% per physics step eases the door toward y = -0.4 without quite
				// reaching it.
				transform.localPosition = Vector3.Slerp (transform.localPosition, new Vector3 (transform.localPosition.x, -0.4f, transform.localPosition.z), 0.05f);
				if (!doorOpen.isPlaying && canAudioPlay) {
					doorOpen.Play ();
					canAudioPlay = false;
				}
			}
		}
		//--

		//--Weight door 
		if (transform.gameObject.tag == "WeightDoor") {
			if (touched) {
				// A weight door does not move while the bar's trigger is set, holding its current
				// position.
				if (!movingBar.movingBarTrigger) {
					transform.localPosition = Vector3.Slerp (transform.localPosition, new Vector3 (transform.localPosition.x, -0.4f, transform.localPosition.z), 0.05f);
					if (!doorOpen.isPlaying && canAudioPlay) {
						doorOpen.Play ();
						canAudioPlay = false;
						canAudioPlayBack = true;
					}
				}
			} else {
				if (!movingBar.movingBarTrigger) {
					transform.localPosition = Vector3.Slerp (transform.localPosition, new Vector3 (transform.localPosition.x, firstposition.y, transform.localPosition.z), 0.05f);
					if (!doorOpen.isPlaying && canAudioPlayBack) {
						doorOpen.Play ();
						canAudioPlay = true;
						canAudioPlayBack = false;
					}
				}
			}
		}
		//--
	}
	//--
	//--The weight resting in the door's trigger opens a weight door; taking it out closes it
	void OnTriggerEnter (Collider col) {
		if (col.tag == "WeightDoorTrigger") {
			touched = true;
		}
	}
	void OnTriggerExit (Collider col) {
		if (col.tag == "WeightDoorTrigger") {
			touched = false;
		}
	}
	//--
}
