/*
 * Build first empties the engine, then BuildLevel makes a level manager, one canvas and the
 * objects on it. The canvas holds the touch controls, pause menu, finish screen and kill feed.
 * BuildLevel then calls BuildPlayer and places a robot, a door and a finish trigger along the z
 * axis at 10, 20 and 26. Objects reached by child index are laid out with At, which fills any gap
 * in a path with blank children, so these paths must match the ones read elsewhere, such as in
 * Program.State. Components receive the others they need through public fields, often in both
 * directions. Nothing runs yet: Start and Update come only when Engine.Run plays frames, so every
 * field is set before any script reads it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Does the engine's part for one level: builds, in code, the objects and children that the
/// scripts look up, as the scene would hold them. Engine.Run then plays it.
/// </summary>
public class Level {
	/// <summary>
	/// Handles to the built objects and components, kept so a host can drive and read the level;
	/// Program.State reads levelManager, raycast, playerController and finishScreen from here.
	/// </summary>
	public LevelManager levelManager;
	public GameObject player, pauseMenu, finishScreen, killCounter, bulletHole;
	public Movement movement;
	public PlayerController playerController;
	public Raycast raycast;
	public IronSights ironSights;
	public Animation gunAnimation, swapAnimation, bowAnimation;
	public Camera camera;
	public VirtualJoystick leftStick;
	public FreeCameraJoy rightStick;
	public FirePointer fireButton;
	public RunButtonDown runButton;
	public EnemyBotController robot;
	public MovableScript door;

	/// <summary>Empties the engine and builds the level named scene.</summary>
	public static Level Build(string scene = "Game1") {
		// Reset empties the engine's object list, prefs, input and clock, so it has to come before
		// any object is made below or those objects would be cleared with the rest.
		Engine.Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		var level = new Level();
		level.BuildLevel();
		return level;
	}

	/// <summary>The object at an index path below parent, making blank children up to it.</summary>
	public static GameObject At(GameObject parent, params int[] path) {
		Transform t = parent.transform;
		foreach (int i in path) {
			while (t.childCount <= i) {
				// Each blank child gets a RectTransform, and SetParent with false keeps its local
				// position at the parent's origin.
				new GameObject(t.name + "/" + t.childCount, typeof(RectTransform)).transform.SetParent(t, false);
			}
			t = t.GetChild(i);
		}
		return t.gameObject;
	}

	/// <summary>The text of the Text at an index path below root.</summary>
	public static string Text(GameObject root, params int[] path) {
		// At creates any missing step of the path instead of failing, so a wrong path yields a
		// blank object. GetComponent on it then gives null, and reading text from that fails.
		return At(root, path).GetComponent<Text>().text;
	}

	/// <summary>
	/// A null parent leaves the object at the root. Otherwise SetParent with false keeps its local
	/// values rather than its world position.
	/// </summary>
	public static GameObject Make(string name, GameObject parent, params Type[] types) {
		var go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Legacy clips are the kind an Animation component plays. These carry only a name and a
	/// length, unless curves are added later, as the bow clips get.
	/// </summary>
	public static AnimationClip Clip(string name, float length) {
		return new AnimationClip { name = name, legacy = true, length = length };
	}

	public static AudioClip Sound(string name, float seconds) {
		// The clip holds seconds times 44100 samples per channel, in stereo. For example, 150
		// seconds gives 6,615,000 samples and 0.3 seconds gives 13,230.
		return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
	}

	static Animation Animated(GameObject go, params AnimationClip[] clips) {
		var anim = go.AddComponent<Animation>();
		// Each clip is registered under its own name, which is the name that Play and IsPlaying
		// take, as in Movement's "Reload".
		foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
		return anim;
	}

	void BuildLevel() {
		GameObject manager = Make("LevelManager", null, typeof(AudioSource));
		levelManager = manager.AddComponent<LevelManager>();
		// These three clips go to the manager's music list; the manager object's AudioSource is
		// made with it.
		levelManager.musicClip = new[] { Sound("01-Night Run", 150), Sound("02-Steel Rain", 180), Sound("03-Last Door", 120) };
		GameObject canvas = Make("Canvas", null, typeof(RectTransform));

		// Touch controls
		GameObject left = Make("JoyStick", canvas, typeof(RectTransform), typeof(Image));
		// The knob is made before any other child, so it is the stick's first child.
		Make("Knob", left, typeof(RectTransform), typeof(Image));
		left.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
		leftStick = left.AddComponent<VirtualJoystick>();
		GameObject right = Make("JoyStick2", canvas, typeof(RectTransform), typeof(Image));
		Make("Knob", right, typeof(RectTransform), typeof(Image));
		rightStick = right.AddComponent<FreeCameraJoy>();
		GameObject fire = Make("FireButton", canvas, typeof(RectTransform), typeof(Image));
		// The same FirePointer is stored on the right stick and in fireButton. BuildPlayer later
		// hands it to Raycast and points its feedBack back at Raycast.
		fireButton = rightStick.firePointer = fire.AddComponent<FirePointer>();
		GameObject run = Make("RunButton", canvas, typeof(RectTransform), typeof(Image));
		Make("Icon", run, typeof(RectTransform), typeof(Image));
		runButton = run.AddComponent<RunButtonDown>();
		GameObject aim = Make("IronSightButton", canvas, typeof(RectTransform), typeof(Image), typeof(Button));
		// The aim button's listener is added only after BuildPlayer, because ironSights does not
		// exist until then.
		GameObject jump = Make("JumpButton", canvas, typeof(RectTransform), typeof(Image), typeof(Button));
		levelManager.joyStick = left;
		levelManager.joyStick2 = right;
		levelManager.FireButton = fire;
		levelManager.RunButton = run;
		levelManager.IronSightButton = aim;
		levelManager.JumpButton = jump;

		// Pause menu: buttons, objective texts (3 to 5) and the options panel (6)
		pauseMenu = Make("PauseMenu", canvas, typeof(RectTransform));
		// The first call creates pause menu child 0 and its children 0 to 3 in turn. The later
		// call for index 6 also makes 0/4 and 0/5 as blanks with no component.
		At(pauseMenu, 0, 0).AddComponent<Button>().onClick.AddListener(levelManager.Pause);
		At(pauseMenu, 0, 1).AddComponent<Button>().onClick.AddListener(levelManager.Exit);
		At(pauseMenu, 0, 2).AddComponent<Button>().onClick.AddListener(levelManager.NextSong);
		At(pauseMenu, 0, 3).AddComponent<Button>().onClick.AddListener(levelManager.PreviousSong);
		At(pauseMenu, 0, 6).AddComponent<Button>();
		// Asking for index 3 also creates pause menu children 1 and 2 as blanks. Each text sits on
		// the first child of 3, 4 and 5.
		for (int i = 3; i <= 5; i++) At(pauseMenu, i, 0).AddComponent<Text>();
		// Sliders go on the first child of 6/1, 6/2, 6/3, 6/4 and 6/9. The gaps 6/0 and 6/8 are
		// filled with blanks.
		foreach (int i in new[] { 1, 2, 3, 4, 9 }) At(pauseMenu, 6, i, 0).AddComponent<Slider>();
		// Both listeners ignore the value they are sent and only call the manager.
		At(pauseMenu, 6, 5, 0).AddComponent<Toggle>().onValueChanged.AddListener(on => levelManager.AntiAliasingSet());
		At(pauseMenu, 6, 6, 0).AddComponent<Dropdown>().onValueChanged.AddListener(i => levelManager.ResolutionChanged());
		At(pauseMenu, 6, 7, 0).AddComponent<Toggle>();
		levelManager.pauseMenu = pauseMenu;

		// Finish screen: result (0), score (1), stars (2 to 4), details (8), restart (11), next (12)
		finishScreen = Make("FinishScreen", canvas, typeof(RectTransform));
		At(finishScreen, 0).AddComponent<Text>();
		At(finishScreen, 1, 0).AddComponent<Text>();
		// The three star images sit at indices 2 to 4, and Program.State counts the active ones.
		// Indices 5 to 7 and 9 to 10 are left blank by the later calls.
		levelManager.Star1 = At(finishScreen, 2).AddComponent<Image>();
		levelManager.Star2 = At(finishScreen, 3).AddComponent<Image>();
		levelManager.Start3 = At(finishScreen, 4).AddComponent<Image>();
		for (int i = 0; i <= 2; i++) {
			// Three detail rows, 8/0/0 to 8/0/2, each get a text on their first child and an image
			// at 3/0 below them.
			At(finishScreen, 8, 0, i, 0).AddComponent<Text>();
			At(finishScreen, 8, 0, i, 3, 0).AddComponent<Image>();
		}
		// Texts at 8/1/2 to 8/6/2. Program.State reads 8/1/2 as SP, 8/2/2 as kills, 8/3/2 as shots
		// and 8/4/2 as time.
		for (int i = 1; i <= 6; i++) At(finishScreen, 8, i, 2).AddComponent<Text>();
		At(finishScreen, 11).AddComponent<Button>();
		At(finishScreen, 12).AddComponent<Button>();
		levelManager.finishScreen = finishScreen;

		// Kill feed and its entry prefab: "+N" text (0/0) and the icons (1/0 to 1/4)
		killCounter = levelManager.killCounter = Make("KillCounter", canvas, typeof(RectTransform));
		// Marked as a prefab, the entry stays out of the scene: its FadeAway runs only in clones,
		// and the scene never sees the template. Each entry holds a text at 0/0 and five icons at
		// 1/0 to 1/4.
		GameObject entry = Engine.Prefab(Make("KillEntry", null, typeof(RectTransform)));
		At(entry, 0, 0).AddComponent<Text>();
		for (int i = 0; i <= 4; i++) {
			At(entry, 1, i).AddComponent<Image>();
			// All five icons start hidden.
			At(entry, 1, i).SetActive(false);
		}
		entry.AddComponent<FadeAway>();
		levelManager.killCElement = entry;
		levelManager.timerText = Make("Timer", canvas, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		levelManager.songName = Make("SongName", canvas, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		levelManager.seek = Make("Seek", canvas, typeof(RectTransform), typeof(Image)).GetComponent<Image>();

		// BuildPlayer has to come before the next line and before the door setup, which read the
		// ironSights and raycast it assigns.
		BuildPlayer(canvas);
		aim.GetComponent<Button>().onClick.AddListener(ironSights.ButtonPressed);

		// Ahead of the player: a robot, a door with its button, and the finish
		GameObject bot = Make("Robot", null, typeof(BoxCollider), typeof(Animator), typeof(AudioSource));
		bot.tag = "EnemyBot";
		bot.transform.position = new Vector3(0, 0, 10);
		// Turned 180 degrees about y, the robot faces toward lower z, back along the path from the
		// finish.
		bot.transform.eulerAngles = new Vector3(0, 180, 0);
		// With center 0.95 and height 1.9, the body box spans y from 0 to 1.9. The head box,
		// centred at 2.15 with height 0.5, spans 1.9 to 2.4 and sits directly on top of it.
		bot.GetComponent<BoxCollider>().center = new Vector3(0, 0.95f, 0);
		bot.GetComponent<BoxCollider>().size = new Vector3(1, 1.9f, 1);
		bot.GetComponent<Animator>().Play("Walk");
		// The eye sits 1.5 up and 0.6 to the front in the robot's own space, which after the turn
		// is toward lower z.
		Make("Eye", bot).transform.localPosition = new Vector3(0, 1.5f, 0.6f);
		GameObject head = Make("Head", bot, typeof(BoxCollider));
		head.tag = "EnemyBotHead";
		head.transform.localPosition = new Vector3(0, 2.15f, 0);
		head.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.6f);
		robot = bot.AddComponent<EnemyBotController>();
		robot.muzzle = Make("Muzzle", bot, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		robot.bulletTracer = Make("Tracer", bot, typeof(ParticleSystem)).GetComponent<ParticleSystem>();

		GameObject doorObject = Make("Door", null, typeof(BoxCollider), typeof(AudioSource));
		doorObject.transform.position = new Vector3(0, 0, 20);
		// The door box is 4 wide, 2 tall and 0.4 deep, centred at y 1, so it spans y 0 to 2 across
		// the path at z 20.
		doorObject.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		doorObject.GetComponent<BoxCollider>().size = new Vector3(4, 2, 0.4f);
		doorObject.GetComponent<AudioSource>().clip = Sound("Door", 1);
		GameObject button = Make("Button", doorObject, typeof(BoxCollider));
		button.tag = "Button";
		// The button hangs 1.8 up and 0.3 toward lower z from the door, on the side facing the
		// player's approach.
		button.transform.localPosition = new Vector3(0, 1.8f, -0.3f);
		button.GetComponent<BoxCollider>().size = new Vector3(1, 0.5f, 0.2f);
		door = doorObject.AddComponent<MovableScript>();
		door.levelManager = levelManager;
		// The door is handed the player's Raycast, which exists only after BuildPlayer.
		door.movingBar = raycast;

		GameObject finish = Make("Finish", null, typeof(BoxCollider));
		finish.tag = "Finish";
		finish.transform.position = new Vector3(0, 1, 26);
		// The finish box is a trigger 6 wide and 2 tall, spanning y 0 to 2 since its position is
		// at y 1. The engine reports a trigger pair when either collider is a trigger.
		finish.GetComponent<BoxCollider>().isTrigger = true;
		finish.GetComponent<BoxCollider>().size = new Vector3(6, 2, 1);
		finish.AddComponent<FinishScript>().levelManager = levelManager;
	}

	void BuildPlayer(GameObject canvas) {
		player = Make("Player", null, typeof(CharacterController));
		player.tag = "Player";
		var body = player.GetComponent<CharacterController>();
		// Centre 1 with size 2 puts the controller's body between y 0 and 2.
		body.center = new Vector3(0, 1, 0);
		body.size = new Vector3(1, 2, 1);

		// The camera carries the image effect components alongside the Camera and sits 1.8 up, at
		// eye height.
		GameObject cam = Make("Main Camera", player, typeof(Camera), typeof(BlurOptimized), typeof(Antialiasing), typeof(EdgeDetection), typeof(ColorCorrectionCurves), typeof(VignetteAndChromaticAberration));
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 1.8f, 0);
		camera = cam.GetComponent<Camera>();
		Make("Pointer Target", cam);
		GameObject pose = Make("Weapon", cam);
		// The chain is camera, then Weapon, then Raycast, so the Raycast object follows the view.
		// It sits 0.842 ahead of Weapon.
		GameObject ray = Make("Raycast", pose);
		ray.transform.localPosition = new Vector3(0, 0, 0.842f);
		AudioClip shot = Sound("Shot", 0.3f);
		// Thirteen AudioSources on the Raycast object all share one 0.3 second shot clip.
		for (int i = 0; i < 13; i++) ray.AddComponent<AudioSource>().clip = shot;

		// The gun, hidden while aiming, and its animator: recoil clips, then the swap and reload
		// clips on its first child
		GameObject gun = Make("Gun", ray);
		// Movement.Start reads its reload Animation from the first child of
		// raycast.animController, which is this Gun Animator. The Swap object made next must
		// therefore stay its first child.
		GameObject animator = Make("Gun Animator", ray);
		gunAnimation = Animated(animator, Clip("Recoil", 0.2f), Clip("RecoilPistol", 0.2f), Clip("DualPistol1", 0.3f), Clip("DualPistol2", 0.3f), Clip("SniperRecoil", 1.5f));
		swapAnimation = Animated(Make("Swap", animator), Clip("WeaponSwapNew", 1), Clip("Reload", 1.5f));
		GameObject pistol = Make("Pistol", gun);
		GameObject holder = Make("Gun Holder", gun);
		// At(holder, 2) first fills indices 0 and 1 with blanks, so the holder ends up with 11
		// children. Those from 2 to 10 are renamed "Gun 2" to "Gun 10", and each gets children up
		// to index 3.
		for (int i = 2; i <= 10; i++) {
			At(holder, i).name = "Gun " + i;
			At(holder, i, 3);
		}
		GameObject bowString = Make("Bow String", gun);
		AnimationClip draw = Clip("CompoundBowRecoil", 0), loose = Clip("CompoundBowRecoilBack", 0);
		// The empty path puts each curve on the Bow String itself. Draw moves its local z from 0
		// to 0.2 over one second; loose brings it back over half a second.
		draw.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0, 0, 1, 0.2f));
		loose.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0, 0.2f, 0.5f, 0));
		bowAnimation = Animated(bowString, draw, loose);
		GameObject arrow = Make("Arrow", gun, typeof(MeshRenderer));
		arrow.GetComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
		GameObject hand = Make("Hand", gun);
		GameObject trailer = Make("Trailer", gun);

		// HUD
		GameObject crossHair = Make("CrossHair", canvas, typeof(RectTransform));
		GameObject hitMarker = Make("HitMarker", canvas, typeof(RectTransform));
		for (int i = 0; i <= 3; i++) At(hitMarker, i).AddComponent<Image>();
		GameObject rifleImages = Make("RifleImages", canvas, typeof(RectTransform));
		// This single call creates nine blank children, indices 0 to 8.
		At(rifleImages, 8);

		raycast = ray.AddComponent<Raycast>();
		raycast.animController = animator.transform;
		raycast.RecoilAnimController = bowString.transform;
		raycast.Gun1 = pistol;
		raycast.gunHolder = holder;
		// Raycast takes the same arrow object as both arrowRenderer and Arrow.
		raycast.arrowRenderer = raycast.Arrow = arrow;
		raycast.Hand = hand;
		raycast.TrailerParent = trailer;
		raycast.muzzleFlash = Make("MuzzleFlash", gun, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		raycast.bulletTrail = Make("BulletTrail", gun, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		raycast.GunMuzzle1 = Make("GunMuzzle1", gun, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		raycast.GunMuzzle2 = Make("GunMuzzle2", gun, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		raycast.CrossHair = crossHair;
		raycast.hitCHTarget = hitMarker;
		raycast.RifleImagePar = rifleImages;
		raycast.magSizeImg = Make("Reserve", canvas, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		raycast.magSizeImg2 = Make("Magazine", canvas, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		raycast.levelManager = levelManager;
		raycast.fireButton = fireButton;
		// Raycast and the fire button hold each other; the FirePointer can report to Raycast
		// through feedBack.
		fireButton.feedBack = raycast;
		raycast.freeCameraJoy = rightStick;
		raycast.Player = player;
		raycast.cc = body;

		bulletHole = Engine.Prefab(Make("Bullet Hole", null));
		// The bullet hole template's mark renderer starts disabled. Like the kill entry, the
		// template runs its AutoDestroy only in clones.
		Make("Mark", bulletHole, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
		Make("Arrow", bulletHole);
		bulletHole.AddComponent<AutoDestroy>();
		raycast.bulletHole = bulletHole;

		ironSights = ray.AddComponent<IronSights>();
		ironSights.player = pose.transform;
		// IronSights moves the Weapon transform, not the Raycast object it lives on. It uses this
		// offset from Weapon's local position.
		ironSights.transPosition = new Vector3(-0.16f, 0.05f, -0.12f);
		ironSights.crosshair = crossHair;
		ironSights.reloadController = player;
		ironSights.rayCast = ray;
		raycast.ironSight = ironSights;

		movement = player.AddComponent<Movement>();
		// Movement reaches the weapon through this Raycast reference, and Raycast reaches Movement
		// back through Reloading.
		movement.magSize = raycast;
		movement.joyStick = leftStick;
		movement.runButton = runButton;
		movement.ironSights = ironSights;
		raycast.Reloading = movement;
		ironSights.movement = movement;

		playerController = player.AddComponent<PlayerController>();
		playerController.levelManager = levelManager;
		// The manager and the player controller point at each other.
		levelManager.playerController = playerController;
		playerController.HealthHUD = Make("HealthHUD", canvas, typeof(RectTransform), typeof(Image));
		playerController.Pointer = Make("Pointer", canvas, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
		playerController.leftIndicator = Make("LeftIndicator", canvas, typeof(RectTransform));
		playerController.rightIndicator = Make("RightIndicator", canvas, typeof(RectTransform));
	}
}
