using UnityEngine;

/// <summary>
/// Moves the player's CharacterController from the keys or the left stick, runs while the run
/// input is held, turns the view with the mouse on desktop and starts the weapon's reloads.
/// </summary>
public class Movement : MonoBehaviour {
	public static float mouseSensitivity;
	public static float aimingSensitivity;
	public Raycast magSize;
	public VirtualJoystick joyStick;
	public RunButtonDown runButton;
	public IronSights ironSights;
	public int PresentWeapon { get; set; }
	public bool Running { get; set; }
	public bool timeCheck { get; set; }
	public float runTime { get; set; }
	/// <summary>
	/// True while the reload clip plays on the first child of the weapon's animController.
	/// </summary>
	public bool Reloading {
		get { return reloadAnim.IsPlaying ("Reload"); }
	}
	private CharacterController cc;
	private Animation reloadAnim;
	private float walkSpeed = 5f;
	private float runSpeed = 10f;
	private float yaw, pitch;

	void Start () {
		PresentWeapon = PlayerPrefs.GetInt ("PresentWeapon", 2);
		mouseSensitivity = PlayerPrefs.GetFloat ("Sensitivity", 1);
		aimingSensitivity = PlayerPrefs.GetFloat ("AimingSensitivity", 0.5f);
		cc = GetComponent<CharacterController> ();
		reloadAnim = magSize.animController.GetChild (0).GetComponent<Animation> ();
	}

	void Update () {
		Vector3 input;
		bool runInput;
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			input = new Vector3 (Input.GetAxis ("Horizontal"), 0, Input.GetAxis ("Vertical"));
			runInput = Input.GetKey (KeyCode.LeftShift);
			float sensitivity = ironSights.pressed ? aimingSensitivity : mouseSensitivity;
			yaw += Input.GetAxis ("Mouse X") * sensitivity;
			pitch = Mathf.Clamp (pitch - Input.GetAxis ("Mouse Y") * sensitivity, -80, 80);
			Camera.main.transform.localRotation = Quaternion.Euler (pitch, yaw, 0);
		} else {
			input = joyStick.InputDirection;
			runInput = runButton.isRunnning;
			FreeCameraJoy.ironsightsPressed = ironSights.pressed;
		}
		// A shot starts the run timer; running is allowed again once it passes a second.
		if (timeCheck) {
			runTime += Time.deltaTime;
			if (runTime > 1f) {
				timeCheck = false;
			}
		}
		Running = runInput && !timeCheck;
		Vector3 direction = Quaternion.Euler (0, Camera.main.transform.eulerAngles.y, 0) * input;
		cc.Move (direction * (Running ? runSpeed : walkSpeed) * Time.deltaTime);
	}

	public void Reload () {
		reloadAnim.Play ("Reload");
	}
}
