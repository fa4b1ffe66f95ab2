/*
 * Runs the level's manager through a simulated engine. Each test builds a scene with Level.Build
 * or Play.Quiet, writes PlayerPrefs, advances frames with Engine.Run, then reads UI text, prefs
 * and engine globals. Start-up checks write their prefs between Build and the first Engine.Run,
 * and they read that frame's results. Level.At and Level.Text walk child indices of the pause menu
 * and the finish screen, so any change to those hierarchies moves these paths. The tests cover
 * start-up, objectives, music, pause, options, finishing, the kill feed and player health.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class LevelTests {
	[Fact]
	public void J1_StartReadsPrefsAndFillsTheMenus() {
		// Game2 is built so the scene-dependent objective text can be checked along with the prefs
		// read on the first frame.
		Level level = Level.Build("Game2");
		PlayerPrefs.SetInt("Score", 500);
		PlayerPrefs.SetInt("Kills", 4);
		// A stored sensitivity of 1.6 shows on the options slider as 0.8, half the pref, as the
		// slider check further down expects.
		PlayerPrefs.SetFloat("Sensitivity", 1.6f);
		PlayerPrefs.SetFloat("Volume", 0.5f);
		PlayerPrefs.SetInt("Quality", 3);
		PlayerPrefs.SetInt("AntiAliasing", 0);
		PlayerPrefs.SetInt("Cartoon", 0);
		// One frame is enough: every value asserted below comes from that first frame.
		Engine.Run(1);
		LevelManager lm = level.levelManager;
		Assert.Equal(500, lm.Score);
		Assert.Equal(4, lm.Kills);
		// Level.Text follows child indices: pause menu child 3, then its child 0, holds the first
		// objective line.
		Assert.Equal("Perform 6 kills", Level.Text(level.pauseMenu, 3, 0));
		Assert.Equal("Complete test in 2:00 Minutes", Level.Text(level.finishScreen, 8, 0, 2, 0));
		Assert.False(level.pauseMenu.activeSelf);
		Assert.False(level.finishScreen.activeSelf);
		Assert.False(lm.Star1.gameObject.activeSelf);
		Assert.False(Level.At(level.finishScreen, 8, 0, 0, 3, 0).GetComponent<Image>().enabled);
		Assert.False(Level.At(level.pauseMenu, 6).activeSelf);
		// With no PresentResolution pref stored, the list holds these three sizes and selects
		// index 2, the last one.
		Assert.Equal(new[] { "1280x720", "1600x900", "1920x1080" }, lm.resolutionList.options.ConvertAll(o => o.text));
		Assert.Equal(2, lm.resolutionList.value);
		Assert.Equal(0.8f, Level.At(level.pauseMenu, 6, 1, 0).GetComponent<Slider>().value, 3);
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.False(Level.At(level.pauseMenu, 6, 5, 0).GetComponent<Toggle>().isOn);
		// AntiAliasing 0 and Cartoon 0 leave both camera effects off, and the non-handheld device
		// keeps the touch joystick and run button hidden.
		Assert.False(level.camera.GetComponent<Antialiasing>().enabled);
		Assert.False(level.camera.GetComponent<EdgeDetection>().enabled);
		Assert.False(level.levelManager.joyStick.activeSelf);
		Assert.False(level.levelManager.RunButton.activeSelf);
	}

	[Theory]
	[InlineData("Game1", "Perform 3 kills", "Play without getting hit")]
	[InlineData("Game3", "Perform a head shot", "Play without getting health below 60")]
	[InlineData("Bonus", "No objectives found", "No objectives found")]
	public void J1_ObjectivesFollowTheSceneName(string scene, string first, string third) {
		// Each scene name picks its own first and third objectives, and Bonus shows the same
		// fallback text in both slots.
		Level level = Level.Build(scene);
		Engine.Run(1);
		Assert.Equal(first, Level.Text(level.pauseMenu, 3, 0));
		Assert.Equal(third, Level.Text(level.pauseMenu, 5, 0));
		// The finish screen repeats the first objective under child 8, 0, 0, 0.
		Assert.Equal(first, Level.Text(level.finishScreen, 8, 0, 0, 0));
	}

	[Fact]
	public void J1_HandheldShowsTouchControlsAndScalesTheStoredScreenSize() {
		Level level = Level.Build();
		// The device type is set after Build but before the first frame, so start-up takes the
		// handheld branch.
		SystemInfo.deviceType = DeviceType.Handheld;
		PlayerPrefs.SetInt("ScreenWidth", 1080);
		PlayerPrefs.SetInt("ScreenHeight", 2340);
		PlayerPrefs.SetInt("PresentResolution", 2);
		Engine.Run(1);
		// A stored 1080 by 2340 at step 2 gives a quarter size: 1080 / 4 = 270 and 2340 / 4 = 585.
		Assert.Equal(270, Screen.width);
		Assert.Equal(585, Screen.height);
		Assert.True(level.levelManager.joyStick.activeSelf);
		Assert.True(level.levelManager.FireButton.activeSelf);
		// The handheld start leaves the colour-correction effect disabled.
		Assert.False(level.camera.GetComponent<ColorCorrectionCurves>().enabled);

		Dropdown resolution = level.levelManager.resolutionList;
		// Step 1 halves the stored size, 1080 / 2 = 540, and saves the step; step 0 restores the
		// full 2340 height.
		resolution.value = 1;
		Assert.Equal(540, Screen.width);
		Assert.Equal(1, PlayerPrefs.GetInt("PresentResolution"));
		resolution.value = 0;
		Assert.Equal(2340, Screen.height);
	}

	[Fact]
	public void J2_ClockAndMusic() {
		// Play.Quiet leaves out the robot and the door, so no hits or triggers disturb the clock
		// or score.
		Level level = Play.Quiet();
		LevelManager lm = level.levelManager;
		// The Music pref is written after Play.Quiet's first frame. The checks expect a volume of
		// 0.02 about a second later and 0.4 after about a minute.
		PlayerPrefs.SetFloat("Music", 0.04f);
		// At 50 frames to a second, the rate the finish tests' own timings use, 49 more frames
		// bring the clock to about one second.
		Engine.Run(49);
		AudioSource music = lm.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("01-Night Run", music.clip.name);
		Assert.Equal("Night Run", lm.songName.text);
		Assert.Equal(0.02f, music.volume, 3);
		// Just under a second in, the seek bar has filled between 0.6 and 0.7 percent.
		Assert.InRange(lm.seek.fillAmount, 0.006f, 0.007f);
		Engine.Run(3060);
		// 1 + 49 + 3060 = 3110 frames, or 62.2 seconds, shown as minutes and unpadded seconds:
		// 1:2.
		Assert.Equal("1:2", lm.timerText.text);
		Assert.Equal(0.4f, music.volume, 3);

		// Pause menu child 0, 2 is the next-song button: from clip 1 it moves to clip 2 and stores
		// that index as PresentClip.
		Level.At(level.pauseMenu, 0, 2).GetComponent<Button>().onClick.Invoke();
		Engine.Run(1);
		Assert.Equal("Steel Rain", lm.songName.text);
		Assert.Equal(2, PlayerPrefs.GetInt("PresentClip"));
		// Two steps back from clip 2 reach clip 0. Substring(3) drops the number and the dash, so
		// the expected text is Last Door.
		lm.PreviousSong();
		lm.PreviousSong();
		Engine.Run(1);
		Assert.Equal("02-Last Door".Substring(3), lm.songName.text);
		Assert.Equal(0, PlayerPrefs.GetInt("PresentClip"));
		// One step forward from clip 0 returns to Night Run, clip 1.
		lm.NextSong();
		Engine.Run(1);
		Assert.Equal("Night Run", lm.songName.text);
	}

	[Fact]
	public void J3_PauseStopsTimeAndAudioAndResumeUndoesIt() {
		Level level = Level.Build();
		// Handheld is set so the checks can see pausing hide the touch joystick and fire button,
		// and resuming show them again.
		SystemInfo.deviceType = DeviceType.Handheld;
		Engine.Run(1);
		// Play.Press holds Cancel for one frame and releases it the next, so a single press
		// pauses.
		Play.Press("Cancel");
		LevelManager lm = level.levelManager;
		Assert.True(lm.pause);
		Assert.True(level.pauseMenu.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.False(lm.joyStick.activeSelf);
		Assert.False(lm.FireButton.activeSelf);
		string clock = lm.timerText.text;
		int health = level.playerController.Health;
		// With timeScale at 0, a hundred frames change neither the clock text nor the player's
		// health.
		Engine.Run(100);
		Assert.Equal(clock, lm.timerText.text);
		Assert.Equal(health, level.playerController.Health);

		// Pause menu child 0, 0 resumes and undoes each pause effect checked above.
		Level.At(level.pauseMenu, 0, 0).GetComponent<Button>().onClick.Invoke();
		Assert.False(lm.pause);
		Assert.False(level.pauseMenu.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.True(lm.joyStick.activeSelf);

		// OnApplicationPause(true) pauses the level the same way, and pause menu child 0, 1 then
		// asks the engine to quit.
		Engine.Broadcast("OnApplicationPause", true);
		Assert.True(lm.pause);
		Level.At(level.pauseMenu, 0, 1).GetComponent<Button>().onClick.Invoke();
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void J3_NoPauseOnceFinished() {
		Level level = Play.Quiet();
		Play.Finish(level);
		// Once the level is finished, Cancel no longer sets pause or opens the menu.
		Play.Press("Cancel");
		Assert.False(level.levelManager.pause);
		Assert.False(level.pauseMenu.activeSelf);
	}

	[Fact]
	public void J4_OptionsAreSavedAndApplied() {
		Level level = Play.Quiet();
		LevelManager lm = level.levelManager;
		// Pause menu child 0, 6 toggles the options panel, pause menu child 6; the same button at
		// the end of the test hides it again.
		Level.At(level.pauseMenu, 0, 6).GetComponent<Button>().onClick.Invoke();
		Assert.True(Level.At(level.pauseMenu, 6).activeSelf);

		// The sensitivity slider stores and applies twice its value: 0.9 gives 1.8 in the pref and
		// in both static sensitivities.
		Level.At(level.pauseMenu, 6, 1, 0).GetComponent<Slider>().value = 0.9f;
		Assert.Equal(1.8f, PlayerPrefs.GetFloat("Sensitivity"), 3);
		Assert.Equal(1.8f, Movement.mouseSensitivity, 3);
		Assert.Equal(1.8f, FreeCameraJoy.sensitivity, 3);
		// The aiming slider passes its value through unchanged: 0.3 goes to the pref and to both
		// aiming fields.
		Level.At(level.pauseMenu, 6, 9, 0).GetComponent<Slider>().value = 0.3f;
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("AimingSensitivity"));
		Assert.Equal(0.3f, Movement.aimingSensitivity);
		Assert.Equal(0.3f, FreeCameraJoy.aimingSentive);
		Level.At(level.pauseMenu, 6, 3, 0).GetComponent<Slider>().value = 0.1f;
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("Music"));
		// The volume slider works on another scale: 40 divided by 50 gives the stored and applied
		// 0.8.
		Level.At(level.pauseMenu, 6, 4, 0).GetComponent<Slider>().value = 40;
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("Volume"));
		Assert.Equal(0.8f, AudioListener.volume);
		Level.At(level.pauseMenu, 6, 2, 0).GetComponent<Slider>().value = 4;
		Assert.Equal(4, PlayerPrefs.GetInt("Quality"));
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Level.At(level.pauseMenu, 6, 5, 0).GetComponent<Toggle>().isOn = false;
		Assert.Equal(0, PlayerPrefs.GetInt("AntiAliasing"));
		Assert.False(level.camera.GetComponent<Antialiasing>().enabled);
		// Resolution index 0 is the first option, 1280 by 720, and it is applied at once.
		lm.resolutionList.value = 0;
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
		// AutoSprintSet flips the stored flag: from the default off it becomes 1, and the static
		// autoSprint becomes true.
		lm.AutoSprintSet();
		Assert.Equal(1, PlayerPrefs.GetInt("AutoSprint"));
		Assert.True(LevelManager.autoSprint);

		Level.At(level.pauseMenu, 0, 6).GetComponent<Button>().onClick.Invoke();
		Assert.False(Level.At(level.pauseMenu, 6).activeSelf);
	}

	[Fact]
	public void J5_FinishPassesSavesResultsAndUnlocksTheNextLevel() {
		Level level = Play.Quiet();
		LevelManager lm = level.levelManager;
		// Fifty frames plus Finish's two put the finish just after one second.
		Engine.Run(50);
		// Three kills meet Game1's first objective.
		lm.Kills += 3;
		Play.Finish(level);
		Assert.True(lm.finished);
		Assert.Equal(0, Time.timeScale);
		GameObject f = level.finishScreen;
		Assert.True(f.activeSelf);
		// Finish screen child 0 shows the pass or fail result, and child 8 holds the stat rows,
		// each with its value at child 2.
		Assert.Equal("Passed", Level.Text(f, 0));
		// Finished just after one second: a time bonus of 298.
		Assert.Equal(298, lm.Score);
		Assert.Equal("298", Level.Text(f, 1, 0));
		Assert.Equal("3", Level.Text(f, 8, 2, 2));
		Assert.Equal("0", Level.Text(f, 8, 3, 2));
		Assert.Equal("0:1", Level.Text(f, 8, 4, 2));
		Assert.Equal("1", Level.Text(f, 8, 5, 2));
		Assert.Equal("100%", Level.Text(f, 8, 6, 2));
		// Stars for 3 kills and no hit, none for the weapon: SP 2 * 10 + 298 / 2 + 1.
		Assert.True(lm.Star1.gameObject.activeSelf);
		Assert.False(lm.Star2.gameObject.activeSelf);
		Assert.True(lm.Start3.gameObject.activeSelf);
		Assert.Equal("170", Level.Text(f, 8, 1, 2));
		Assert.Equal(298, PlayerPrefs.GetInt("Score"));
		Assert.Equal(2, PlayerPrefs.GetInt("Stars"));
		Assert.Equal(5, PlayerPrefs.GetInt("Level1Stars"));
		// Passing Game1 unlocks level 2, and the score, SP, XP and kills are all written to prefs.
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
		Assert.Equal(170, PlayerPrefs.GetInt("SP"));
		Assert.Equal(298, PlayerPrefs.GetInt("XP"));
		Assert.Equal(3, PlayerPrefs.GetInt("Kills"));

		AudioSource starSound = lm.GetComponents<AudioSource>()[1];
		// Star two was not earned, so StarHitTwo leaves the second AudioSource silent while
		// StarHitOne starts it.
		lm.StarHitTwo();
		Assert.False(starSound.isPlaying);
		lm.StarHitOne();
		Assert.True(starSound.isPlaying);

		// The next button works in two steps. The first press shows the stats panel, child 8, and
		// stays in Game1; the second loads MainMenu and sets timeScale back to 1.
		Button next = Level.At(f, 12).GetComponent<Button>();
		next.onClick.Invoke();
		Assert.True(Level.At(f, 8).activeSelf);
		Assert.Equal("Game1", SceneManager.GetActiveScene().name);
		next.onClick.Invoke();
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void J5_DeathFailsTheLevelAndRestartReloadsIt() {
		Level level = Play.Quiet("Game2");
		// Health 0 fails the level within two frames, and no score or SP is awarded.
		level.playerController.Health = 0;
		Engine.Run(2);
		GameObject f = level.finishScreen;
		Assert.Equal("Failed", Level.Text(f, 0));
		Assert.Equal("0", Level.Text(f, 1, 0));
		Assert.Equal("0", Level.Text(f, 8, 1, 2));
		// A failed run leaves Score and UnlockedLevel unwritten but still stores the shot count.
		Assert.False(PlayerPrefs.HasKey("Score"));
		Assert.False(PlayerPrefs.HasKey("UnlockedLevel"));
		Assert.True(PlayerPrefs.HasKey("Shots"));
		// Loading Game12 first makes the restart visible: finish screen child 11 reloads whatever
		// scene is active and sets timeScale back to 1.
		SceneManager.LoadScene("Game12");
		Level.At(f, 11).GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Game12", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Time.timeScale);
	}

	[Theory]
	[InlineData("Game2", 6, 3, 7)]
	[InlineData("Game2", 5, 1, 4)]
	[InlineData("Game3", 0, 1, 6)]
	public void J5_StarsFollowTheScenesObjectives(string scene, int kills, int weaponLevel, int stars) {
		// The upgrade pref for weapon 2 is set before the first frame. The star pref key uses the
		// scene's number: Game2 with Substring(4) gives 2, so the key is Level2Stars.
		Level level = Play.Quiet(scene, () => PlayerPrefs.SetInt("Weapon2", weaponLevel));
		level.levelManager.Kills += kills;
		// Game3's objective counts head shots, so the kills value is also put in headShots.
		if (scene == "Game3") level.levelManager.headShots = kills;
		Play.Finish(level);
		Assert.Equal(stars, PlayerPrefs.GetInt("Level" + scene.Substring(4) + "Stars"));
	}

	[Fact]
	public void J5_TimeBonusTurnsToAPenaltyAfterFiveMinutesAndLevelsUp() {
		Level level = Play.Quiet();
		level.levelManager.Score = 400;
		// With frameTime 1 each frame is a whole second, so 301 frames run past five minutes, and
		// 400 loses 50 to end at 350.
		Engine.frameTime = 1;
		Engine.Run(301);
		Play.Finish(level);
		Assert.Equal(350, level.levelManager.Score);

		level = Play.Quiet();
		// The same overrun leaves a score of 40 at 40.
		level.levelManager.Score = 40;
		Engine.frameTime = 1;
		Engine.Run(301);
		Play.Finish(level);
		Assert.Equal(40, level.levelManager.Score);

		// 900 XP is stored before the first frame, so the level-up arithmetic starts from it.
		level = Play.Quiet(() => PlayerPrefs.SetInt("XP", 900));
		level.levelManager.Score = 1000;
		Play.Finish(level);
		// 900 + 1299 XP: level 1 costs 500 and level 2 1000, leaving 699.
		Assert.Equal(3, PlayerPrefs.GetInt("PlayerLevel"));
		Assert.Equal(699, PlayerPrefs.GetInt("XP"));
		// PlayerLevelUp holds the two levels gained in this finish.
		Assert.Equal(2, LevelManager.PlayerLevelUp);
	}

	[Fact]
	public void J6_KillFeedShowsNewestFirstAndKeepsSix() {
		Level level = Play.Quiet();
		// Seven entries go in, one frame apart. i % 5 picks the icon and i * 10 the points, so the
		// last entry is icon 2 with +70.
		for (int i = 1; i <= 7; i++) {
			level.levelManager.CreateKillCount(i % 5, i * 10);
			Engine.Run(1);
		}
		Transform feed = level.killCounter.transform;
		// Only six entries stay. The newest is child 0, and the +10 entry has been dropped,
		// leaving +20 as child 5.
		Assert.Equal(6, feed.childCount);
		Assert.Equal("+70", feed.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text);
		// In the newest entry, icon 7 % 5 = 2 is shown and icon 1 is hidden.
		Assert.True(feed.GetChild(0).GetChild(1).GetChild(2).gameObject.activeSelf);
		Assert.False(feed.GetChild(0).GetChild(1).GetChild(1).gameObject.activeSelf);
		Assert.Equal("+20", feed.GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text);
	}

	[Fact]
	public void J7_PlayerHealth() {
		// Quality 3 is set before the first frame, and with it damage turns the blur effect on.
		Level level = Play.Quiet(() => PlayerPrefs.SetInt("Quality", 3));
		PlayerController pc = level.playerController;
		BlurOptimized blur = level.camera.GetComponent<BlurOptimized>();
		Assert.False(blur.enabled);
		GameObject shooter = Level.Make("Shooter", null);
		// A shooter at x 10, level with the player at the origin, puts the damage pointer at 270
		// degrees.
		shooter.transform.position = new Vector3(10, 1.8f, 0);
		pc.shooter = shooter;
		// At health 50 the hit overlay alpha is 0.5, blur turns on and minimumHealth records 50.
		pc.Health = 50;
		Engine.Run(1);
		Assert.Equal(0.5f, pc.HealthHUD.GetComponent<Image>().color.a, 2);
		Assert.True(blur.enabled);
		Assert.Equal(50, level.levelManager.minimumHealth);
		Assert.Equal(270f, pc.Pointer.localEulerAngles.z, 0);
		// Health regenerates: 34 frames add 7 points, and 250 more reach 99 with the blur off,
		// while minimumHealth keeps the low of 50.
		Engine.Run(34);
		Assert.Equal(57, pc.Health);
		Engine.Run(250);
		Assert.Equal(99, pc.Health);
		Assert.False(blur.enabled);
		Assert.Equal(50, level.levelManager.minimumHealth);

		pc.Health = 10;
		Engine.Run(1);
		// Health 10 gives an overlay alpha of 0.8, and health 0 finishes the level.
		Assert.Equal(0.8f, pc.HealthHUD.GetComponent<Image>().color.a, 2);
		pc.Health = 0;
		Engine.Run(1);
		Assert.True(level.levelManager.finished);
	}
}
