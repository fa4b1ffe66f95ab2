/*
 * Drives a cut scene frame by frame and checks what its director, its shooting bot, the
 * mobile-message screen and the typed narration show. Build lays out the cut-scene objects and
 * fills the fields player, bot and director. Each test then sets flags or plays animator states,
 * advances with Engine.Run and checks subtitles, fades, sounds, scene names and stored
 * preferences. Every test except the narration one calls Build first. Within a test the Engine.Run
 * counts add up, so each check depends on the runs before it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CutSceneTests {
	GameObject player;
	CutSceneBot bot;
	CutSceneScript director;

	/// <summary>The cut-scene's objects, as its scene holds them.</summary>
	void Build() {
		Engine.Reset();
		// The stub only records this name, so the closing test has a CutScene name to see replaced
		// by MobileMessage.
		SceneManager.LoadScene("CutScene");
		player = Play.Put("Player", Vector3.zero, typeof(BoxCollider));
		player.tag = "Player";
		// A box from y 0 to 2 standing at the origin, the player position the bot's look target is
		// later compared with.
		player.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		GameObject enemy = Play.Put("Bot", new Vector3(0, 0, 10), typeof(Animator), typeof(AudioSource));
		enemy.GetComponent<AudioSource>().clip = Level.Sound("Shot", 1);
		Level.Make("Eye", enemy).transform.localPosition = new Vector3(0, 1.5f, 0.6f);
		bot = enemy.AddComponent<CutSceneBot>();
		bot.Player = player;
		bot.muzzle = Level.Make("Muzzle", enemy, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Level.Make("Sparks", bot.muzzle.gameObject, typeof(ParticleSystem));
		bot.bulletTracer = Level.Make("Tracer", enemy, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		GameObject scene = Play.Put("Director", Vector3.zero, typeof(Animator));
		// Five sources in a fixed order; the closing test takes the one at index 4 as the
		// text-message alert.
		for (int i = 0; i < 5; i++) scene.AddComponent<AudioSource>().clip = Level.Sound("Sound", 1);
		director = scene.AddComponent<CutSceneScript>();
		director.cutScene = bot;
		director.enemy = enemy;
		director.subTitle = Level.Make("Subtitle", null, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		director.img = Level.Make("Fade", null, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		director.muzzlefire = Level.Make("Muzzle Fire", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		director.bulletTracer = Level.Make("Bullet Tracer", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		// Two sources on the gun; the second, at index 1, holds the shot clip whose playing is
		// checked after a shot.
		director.rayCast = Level.Make("Gun", null, typeof(AudioSource), typeof(AudioSource));
		director.rayCast.GetComponents<AudioSource>()[1].clip = Level.Sound("Shot", 1);
	}

	[Fact]
	public void J21_SubtitlesFollowTheStateAndTimeAndTheSceneFades() {
		Build();
		Animator anim = director.GetComponent<Animator>();
		// At the three frames per 0.05 s that the narration test states, 150 frames is 2.5
		// seconds, and by then the fade image is about half transparent.
		anim.Play("CutSceneAnim1");
		Engine.Run(150);
		Assert.Equal(0.5f, director.img.color.a, 1);
		// The runs add up, so the subtitle is checked at frames 750, 1000 and 1250 of the first
		// animator state: a line, then nothing, then the next line.
		Engine.Run(600);
		Assert.Equal("You: Where am I?", director.subTitle.text);
		Engine.Run(250);
		Assert.Equal("", director.subTitle.text);
		Engine.Run(250);
		Assert.Equal("You: What is this place?", director.subTitle.text);
		// Entering each new animator state changes the subtitle within one frame.
		anim.Play("CutSceneAnimIdle");
		Engine.Run(1);
		Assert.Equal("You: Hey!!!!!  Help........", director.subTitle.text);
		anim.Play("CutSceneAnim2");
		Engine.Run(1);
		Assert.True(bot.canSee);
		anim.Play("CutSceneAnim3");
		Engine.Run(10);
		Assert.Equal("", director.subTitle.text);
		Engine.Run(50);
		Assert.Equal("You: God!!!!!!!!!.. He is shooting at me", director.subTitle.text);
		Engine.Run(250);
		Assert.Equal("You: OMG OMG OMG OMG", director.subTitle.text);
		anim.Play("CutSceneAnim4");
		// Each flag set below takes over from the one before while headShot stays true, so noBlood
		// outranks headShot and nullText outranks both.
		director.headShot = true;
		Engine.Run(1);
		Assert.Equal(new Vector3(13, 0, 24), bot.transform.position);
		Assert.Equal("Is he dead?.....", director.subTitle.text);
		director.noBlood = true;
		Engine.Run(1);
		Assert.Equal("No blood?.... Bot...", director.subTitle.text);
		director.nullText = true;
		Engine.Run(1);
		Assert.Equal("", director.subTitle.text);
	}

	[Fact]
	public void J21_OneShotDropsTheBotAndTheSceneCloses() {
		Build();
		Engine.Run(1);
		director.canShoot = true;
		Engine.Run(1);
		Assert.True(director.muzzlefire.isPlaying);
		Assert.True(director.rayCast.GetComponents<AudioSource>()[1].isPlaying);
		Assert.Equal(-1f, bot.Health);
		// With the particles stopped and canShoot set again, they stay stopped, so a second
		// request does not fire again.
		director.muzzlefire.Stop();
		director.canShoot = true;
		Engine.Run(1);
		Assert.False(director.muzzlefire.isPlaying);

		AudioSource sms = director.GetComponents<AudioSource>()[4];
		director.smsAlert = true;
		Engine.Run(1);
		Assert.True(sms.isPlaying);
		// smsAlert stays true, yet the stopped sound does not restart, so the alert plays once.
		sms.Stop();
		Engine.Run(1);
		Assert.False(sms.isPlaying);

		director.cutSceneClose = 1;
		Engine.Run(1);
		Assert.Equal("MobileMessage", SceneManager.GetActiveScene().name);
		// The name is put back so that the check below can pass only if Skip itself loads
		// MobileMessage; no frame runs between them.
		SceneManager.LoadScene("CutScene");
		director.cutSceneClose = 0.5f;
		director.Skip();
		Assert.Equal("MobileMessage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void J21_BotAimsAndFiresOnceItsLookWeightPasses1Point5() {
		Build();
		// The director is switched off so that only the bot's own script moves the bot.
		director.gameObject.SetActive(false);
		bot.GetComponent<Animator>().Play("Walk");
		bot.canSee = true;
		Engine.Run(70);
		Assert.Equal(Vector3.forward, bot.transform.forward);
		Assert.False(bot.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(player.transform.position, bot.GetComponent<Animator>().lookAtPosition);
		Engine.Run(40);
		Assert.True(Vector3.Dot(bot.transform.forward, -Vector3.forward) > 0.99f);
		Assert.True(bot.GetComponent<AudioSource>().isPlaying);
		Assert.True(bot.GetComponent<Animator>().lookAtWeight > 1.5f);
		bot.canSee = false;
		Engine.Run(1);
		Assert.Equal(0f, bot.GetComponent<Animator>().GetFloat("Val"));
	}

	[Fact]
	public void J21_HandheldHalvesTheStoredScreenSizeAndMenuLoadLeavesTheCutScene() {
		Build();
		SystemInfo.deviceType = DeviceType.Handheld;
		PlayerPrefs.SetInt("ScreenWidth", 2340);
		PlayerPrefs.SetInt("ScreenHeight", 1080);
		Engine.Run(1);
		Assert.Equal(1170, Screen.width);
		Assert.Equal(540, Screen.height);
		Assert.Equal(0, PlayerPrefs.GetInt("PresentResolution"));

		Engine.Reset();
		SystemInfo.deviceType = DeviceType.Handheld;
		PlayerPrefs.SetInt("ScreenWidth", 2340);
		PlayerPrefs.SetInt("ScreenHeight", 1080);
		// Without the cut-scene director, MobileScript alone leaves the width at the stored 2340.
		MobileScript mobile = Level.Make("Mobile", null).AddComponent<MobileScript>();
		Engine.Run(1);
		Assert.Equal(2340, Screen.width);
		PlayerPrefs.DeleteAll();
		Level.Make("Mobile", null).AddComponent<MobileScript>();
		Engine.Run(1);
		Assert.Equal(2340, Screen.width);
		// MenuLoad acts at once, with no frame run, loading MainMenu and storing CutScene as 1.
		mobile.MenuLoad();
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(1, PlayerPrefs.GetInt("CutScene"));
	}

	[Fact]
	public void J21_NarrationTypesItsLinesAndOhNoOnceAfterTheFirstMistake() {
		Engine.Reset();
		MovableScript door = Play.Put("Door", Vector3.zero, typeof(AudioSource)).AddComponent<MovableScript>();
		GameObject board = Level.Make("Narration", null, typeof(RectTransform), typeof(Text));
		board.AddComponent<Narration>().firstMistake = door;
		Text text = board.GetComponent<Text>();
		Engine.Run(1);
		Assert.Equal("L", text.text);
		// A letter every 0.05 s (three frames), then a pause of 1.5 s.
		Engine.Run(85);
		Assert.Equal("Liar: Testing string 1 2 3 ", text.text);
		Engine.Run(80);
		// StartsWith takes the expected start first, so this checks that the shown text is a
		// prefix of the second line, one to five letters long.
		Assert.StartsWith(text.text, "Liar: Hellooo :) ");
		Assert.InRange(text.text.Length, 1, 5);

		door.triggered = true;
		int length = 0;
		for (int i = 0; i < 200; i++) {
			Engine.Run(1);
			Assert.StartsWith(text.text, "oh! Nooooo");
			Assert.True(text.text.Length >= length);
			length = text.text.Length;
		}
		Assert.Equal("oh! Nooooo", text.text);
		Assert.False(door.hit);
	}
}
