/*
 * Checks short-lived effects: bullet holes left by firing, camera shake from an explosion, fading
 * kill-feed entries, and a spinner and a panel sized to the screen. Each test builds its objects,
 * advances frames with Engine.Run and reads positions, colours, child counts or destroyed objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests {
	[Fact]
	public void J22_BulletHoleIsParentedToWhatItHitAndGoneAfterFiveSeconds() {
		Level level = Level.Build();
		GameObject wall = Level.Make("Wall", null, typeof(BoxCollider));
		wall.transform.position = new Vector3(0, 1.8f, 5);
		// A wall 0.2 deep centred at z 5 has its near face at z 4.9, where the hole is expected.
		wall.GetComponent<BoxCollider>().size = new Vector3(4, 4, 0.2f);
		// Fire1 is held for nine frames and released for one before the test looks for the hole.
		Engine.buttons.Add("Fire1");
		Engine.Run(9);
		Engine.buttons.Clear();
		Engine.Run(1);
		Assert.Equal(1, wall.transform.childCount);
		Transform hole = wall.transform.GetChild(0);
		Assert.NotNull(hole.GetComponent<AutoDestroy>());
		Assert.True(hole.GetChild(0).GetComponent<MeshRenderer>().enabled);
		Assert.False(hole.GetChild(1).gameObject.activeSelf);
		Assert.Equal(4.9f, hole.position.z, 1);
		Engine.Run(260);
		Assert.Equal(0, wall.transform.childCount);
		Assert.True(hole == null);
	}

	[Fact]
	public void J22_ExplosionShakesTheCameraByDistanceEasesBackAndIsGoneAfterFiveSeconds() {
		Level level = Level.Build();
		level.robot.gameObject.SetActive(false);
		GameObject explosion = Engine.Prefab(Level.Make("Explosion", null, typeof(CameraShake), typeof(Destroy)));
		Engine.Run(1);
		GameObject blast = Object.Instantiate(explosion, new Vector3(0, 0, 100), Quaternion.identity);
		Engine.Run(1);
		// At about 100 units the shake reaches at most (500 - 100) * 0.0005 = 0.2.
		Vector3 shaken = level.camera.transform.localPosition;
		// The shake leaves the height at 1.8 and moves the camera only in x and z.
		Assert.Equal(1.8f, shaken.y);
		Assert.InRange(new Vector2(shaken.x, shaken.z).magnitude, 0.0001f, 0.2f);
		Engine.Run(60);
		// Sixty frames are enough for the shake to ease back to within 0.001 of rest.
		Assert.True((level.camera.transform.localPosition - new Vector3(0, 1.8f, 0)).magnitude < 0.001f);
		Engine.Run(200);
		Assert.True(blast == null);
	}

	[Fact]
	public void J22_KillFeedEntryFadesAfterOneSecond() {
		Level level = Level.Build();
		Engine.Run(1);
		level.levelManager.CreateKillCount(2, 100);
		Transform entry = level.killCounter.transform.GetChild(0);
		Engine.Run(45);
		// The entry is fully opaque at frame 45 and has faded to about 0.6 by frame 100, on both
		// its text and its icon image.
		Assert.Equal(1f, entry.GetChild(0).GetChild(0).GetComponent<Text>().color.a);
		Engine.Run(55);
		Assert.Equal(0.6f, entry.GetChild(0).GetChild(0).GetComponent<Text>().color.a, 1);
		Assert.Equal(0.6f, entry.GetChild(1).GetChild(4).GetComponent<Image>().color.a, 1);
	}

	[Fact]
	public void J22_SpinnerTurnsAndRectFillsTheScreen() {
		Engine.Reset();
		GameObject spinner = Level.Make("Spinner", null, typeof(RectTransform), typeof(Autofill));
		Level.At(spinner, 2).AddComponent<Image>();
		GameObject panel = Level.Make("Panel", null, typeof(RectTransform), typeof(AutoHeight));
		Screen.SetResolution(800, 600, true);
		Engine.Run(50);
		// 0.3 of a fill a second, two turns a fill: 216 degrees after one second.
		Assert.Equal(216f, spinner.transform.GetChild(2).eulerAngles.z, 0);
		// The panel's size follows the 800 by 600 resolution set above.
		Assert.Equal(new Vector2(800, 600), panel.GetComponent<RectTransform>().sizeDelta);
	}
}
