/*
 * Tests the player's gun and movement in a level built by Play.Quiet or Level.Build. The tests
 * cover walking, running and looking, fire rate and magazine counts, and hits on the robot and the
 * door button. They also cover reloads and swaps, prefs-driven loadouts, the bow's draw, aiming
 * down sights and touch look sensitivity. Results are read from the level's Raycast, Movement and
 * IronSights parts and from LevelManager's shot and score counts, with 50 frames taken as one
 * second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class WeaponTests {
	/// <summary>
	/// Makes a box collider whose name and tag are both the given tag, placed at a world position.
	/// </summary>
	static GameObject Target(string tag, Vector3 position) {
		GameObject target = Level.Make(tag, null, typeof(BoxCollider));
		target.tag = tag;
		target.transform.position = position;
		return target;
	}

	[Fact]
	public void J8_MovementWalksRunsAndLooks() {
		Level level = Play.Quiet(() => PlayerPrefs.SetFloat("Sensitivity", 2));
		CharacterController body = level.player.GetComponent<CharacterController>();
		Engine.axes["Vertical"] = 1;
		Engine.Run(50);
		// Walking at 5 units a second for 50 frames covers 5 units on z.
		Assert.Equal(5f, level.player.transform.position.z, 1);
		Assert.Equal(5f, body.velocity.magnitude, 2);
		// Holding LeftShift doubles the speed to 10.
		Engine.keys.Add(KeyCode.LeftShift);
		Engine.Run(1);
		Assert.True(level.movement.Running);
		Assert.Equal(10f, body.velocity.magnitude, 2);
		// A shot drops the player out of running back to walking speed, and 50 frames later
		// running resumes.
		Play.Shoot(level, 1);
		Engine.Run(1);
		Assert.False(level.movement.Running);
		Assert.Equal(5f, body.velocity.magnitude, 2);
		Engine.Run(50);
		Assert.True(level.movement.Running);
		Engine.axes.Clear();

		// Mouse X of 10 at sensitivity 2 turns 20 degrees. With the sights raised, the same input
		// adds only 5 degrees.
		Engine.axes["Mouse X"] = 10;
		Engine.Run(1);
		Assert.Equal(20f, level.camera.transform.eulerAngles.y, 2);
		level.ironSights.pressed = true;
		Engine.Run(1);
		Assert.Equal(25f, level.camera.transform.eulerAngles.y, 2);

		// Reloading is set at once and clears within 76 frames.
		level.movement.Reload();
		Assert.True(level.movement.Reloading);
		Engine.Run(76);
		Assert.False(level.movement.Reloading);
	}

	[Fact]
	public void J9_FiringAtTheGunsRateCountsDownTheMagazine() {
		Level level = Play.Quiet();
		// A wall ahead at z 5 collects the bullet holes.
		GameObject wall = Target("Untagged", new Vector3(0, 1.8f, 5));
		wall.GetComponent<BoxCollider>().size = new Vector3(4, 4, 0.2f);
		Play.Hold("Fire1", 50);
		// Gun 2 fires every 8 fixed steps: 6 shots in a second.
		Assert.Equal(6, level.levelManager.Shots);
		// Six shots from gun 2's 13-round magazine leave 7. The second magazine image fills to
		// 7/13 while the first stays full.
		Assert.Equal(7, level.raycast.MagzineSize);
		Assert.Equal(7f / 13, level.raycast.magSizeImg2.fillAmount, 3);
		Assert.Equal(1f, level.raycast.magSizeImg.fillAmount);
		Engine.Run(1);
		// One frame later each of the six shots has left a hole as a child of the wall.
		Assert.Equal(6, wall.transform.childCount);
	}

	[Fact]
	public void J9_BodyAndButtonShotsHaveTheirResults() {
		Level level = Level.Build();
		Engine.Run(1);
		// Aiming from the start puts the shot on the robot: one hit takes 10 health and adds 10
		// score. The hole left on the robot has no mesh renderer on its first child.
		level.ironSights.pressed = true;
		Play.Shoot(level, 1);
		Engine.Run(1);
		Assert.Equal(90f, level.robot.Health);
		Assert.Equal(1, level.robot.HitCount);
		Assert.Equal(10, level.levelManager.Score);
		Transform hole = level.robot.transform.GetChild(level.robot.transform.childCount - 1);
		Assert.False(hole.GetChild(0).GetComponent<MeshRenderer>() != null);

		// With the robot hidden, the next shot hits the door's button, which adds another 10 and
		// triggers the door; within a second the door sinks below -0.3.
		level.robot.gameObject.SetActive(false);
		Play.Shoot(level, 1);
		Engine.Run(1);
		Assert.True(level.door.triggered);
		Assert.Equal(20, level.levelManager.Score);
		Engine.Run(50);
		Assert.True(level.door.transform.localPosition.y < -0.3f);
	}

	[Fact]
	public void J10_ReloadRefillsFromTheReserveAndSwapsKeepEachSlotsRounds() {
		Level level = Play.Quiet();
		Raycast gun = level.raycast;
		// Five shots leave 8 of 13.
		Play.Shoot(level, 5);
		Assert.Equal(8, gun.MagzineSize);
		// reloadCalled starts a reload on the next frame, and firing or pressing swap during it
		// changes nothing.
		level.ironSights.reloadCalled = true;
		Engine.Run(1);
		Assert.True(level.movement.Reloading);
		Play.Hold("Fire1", 10);
		Assert.Equal(5, level.levelManager.Shots);
		Play.Press("Swap");
		Assert.False(gun.weaponSwap);
		// After the reload the magazine is full again, and the 5 rounds come out of the 200
		// reserve, leaving 195.
		Engine.Run(70);
		Assert.Equal(13, gun.MagzineSize);
		Assert.Equal(195, gun.Ammo);

		// Swapping to gun 1 shows that slot's own 15 and 100, and two shots leave 13.
		Play.Press("Swap");
		Engine.Run(30);
		Assert.Equal(1, gun.WeaponNo);
		Assert.Equal(15, gun.MagzineSize);
		Assert.Equal(100, gun.Ammo);
		Assert.True(gun.Gun1.activeSelf);
		Play.Shoot(level, 2);
		Assert.Equal(13, gun.MagzineSize);

		// The scroll wheel swaps back to gun 2 with its 13 and 195 kept; the Alpha2 key then
		// switches to weapon 1, still holding 13.
		Engine.axes["Mouse ScrollWheel"] = 1;
		Engine.Run(1);
		Engine.axes.Clear();
		Engine.Run(30);
		Assert.Equal(2, gun.WeaponNo);
		Assert.Equal(13, gun.MagzineSize);
		Assert.Equal(195, gun.Ammo);

		Engine.keys.Add(KeyCode.Alpha2);
		Engine.Run(1);
		Engine.keys.Clear();
		Engine.Run(30);
		Assert.Equal(1, gun.WeaponNo);
		Assert.Equal(13, gun.MagzineSize);
	}

	[Fact]
	public void J10_EmptyMagazineReloadsByItselfFromAShortReserve() {
		Level level = Play.Quiet();
		Raycast gun = level.raycast;
		// A reserve of 5 cannot refill the magazine. Emptying all 13 starts a reload by itself,
		// which moves the last 5 in and leaves the reserve at 0.
		gun.Ammo = 5;
		Play.Shoot(level, 13);
		Engine.Run(1);
		Assert.True(level.movement.Reloading);
		Engine.Run(75);
		Assert.Equal(5, gun.MagzineSize);
		Assert.Equal(0, gun.Ammo);
		// With the reserve empty, firing those 5 leaves the magazine at 0 and starts no reload.
		Play.Shoot(level, 5);
		Engine.Run(5);
		Assert.False(level.movement.Reloading);
		Assert.Equal(0, gun.MagzineSize);
	}

	[Fact]
	public void J11_LoadoutComesFromPrefs() {
		Level level = Level.Build();
		// The prefs are written after Build, and two frames let the loadout apply.
		PlayerPrefs.SetInt("PresentWeapon", 4);
		PlayerPrefs.SetInt("WeaponAttachment", 2);
		PlayerPrefs.SetInt("Suppressor", 1);
		Engine.Run(2);
		Raycast gun = level.raycast;
		// Gun 4 with sight 2 and the suppressor gives upgrade 3, a 600 reserve and a 36-round
		// magazine.
		Assert.Equal(3, gun.WeaponUpgrade);
		Assert.Equal(600, gun.Ammo);
		Assert.Equal(36, gun.MagzineSize);
		Transform holder = gun.gunHolder.transform;
		// The gun holder has three guns; Gun 4, the third, has its first child off and its third
		// and fourth children on.
		Assert.Equal(3, holder.childCount);
		Transform gun4 = holder.GetChild(2);
		Assert.Equal("Gun 4", gun4.name);
		Assert.False(gun4.GetChild(0).gameObject.activeSelf);
		Assert.True(gun4.GetChild(2).gameObject.activeSelf);
		Assert.True(gun4.GetChild(3).gameObject.activeSelf);
		Assert.Equal(1, gun.RifleImagePar.transform.childCount);
		Assert.True(gun.RifleImagePar.transform.GetChild(0).gameObject.activeSelf);
		level.ironSights.pressed = true;
		Play.Shoot(level, 1);
		// Gun 4 at level 3 does 4 * 5 * 3 = 60 damage.
		Assert.Equal(40f, level.robot.Health);
	}

	[Theory]
	[InlineData(3, 1, 24.5f, 400)]
	[InlineData(5, 3, 37.5f, 600)]
	[InlineData(8, 1, 20, 1000)]
	[InlineData(10, 2, 10, 400)]
	public void J11_MagazineAndReserveByGunAndUpgrade(int weapon, int upgrade, float magazine, float reserve) {
		// Magazine and reserve depend on both gun and upgrade level, and the magazine can be
		// fractional. constantMagSize keeps the full magazine value.
		Level level = Play.Quiet(() => {
			PlayerPrefs.SetInt("PresentWeapon", weapon);
			PlayerPrefs.SetInt("Weapon" + weapon, upgrade);
		});
		Assert.Equal(magazine, level.raycast.MagzineSize);
		Assert.Equal(reserve, level.raycast.Ammo);
		Assert.Equal(magazine, level.raycast.constantMagSize);
	}

	[Fact]
	public void J12_BowLoosesOnReleaseOnlyAfterAFullDraw() {
		Level level = Play.Quiet(() => PlayerPrefs.SetInt("PresentWeapon", 6));
		Raycast gun = level.raycast;
		// Releasing after 10 frames is too early: no arrow is fired, and the bow isn't ready.
		Play.Hold("Fire1", 10);
		Engine.Run(1);
		Assert.Equal(0, level.levelManager.Shots);
		Assert.False(gun.bowCanShoot);
		// Forty more frames complete the draw and pull the recoil part to z 0.2.
		Engine.Run(40);
		Assert.True(gun.bowCanShoot);
		Assert.Equal(0.2f, gun.RecoilAnimController.localPosition.z, 3);
		// The early release was passed over; the next release after the full draw looses the arrow.
		Play.Press("Fire1");
		Assert.Equal(1, level.levelManager.Shots);

		level = Play.Quiet(() => PlayerPrefs.SetInt("PresentWeapon", 6));
		// Holding for 45 frames covers the draw, so the release fires the arrow; 30 frames later
		// the bow is done and the recoil part is back near 0.
		Play.Hold("Fire1", 45);
		Engine.Run(1);
		Assert.Equal(1, level.levelManager.Shots);
		Assert.False(level.raycast.bowCanShoot);
		Engine.Run(30);
		Assert.True(level.raycast.bowDoneShoot);
		Assert.InRange(level.raycast.RecoilAnimController.localPosition.z, 0f, 0.01f);
	}

	[Fact]
	public void J12_BowOnTheTouchFireButton() {
		Level level = Play.Quiet(() => {
			PlayerPrefs.SetInt("PresentWeapon", 6);
			SystemInfo.deviceType = DeviceType.Handheld;
		});
		// The touch fire button follows the same rule. After 45 frames held the bow is drawn and
		// ShootDown is already cleared; the pointer up fires one arrow and clears ShootUp.
		level.fireButton.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
		Engine.Run(45);
		Assert.True(level.raycast.bowCanShoot);
		Assert.False(level.fireButton.ShootDown);
		level.fireButton.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
		Engine.Run(1);
		Assert.Equal(1, level.levelManager.Shots);
		Assert.False(level.fireButton.ShootUp);
	}

	[Fact]
	public void J12_SniperRecoilBlocksASwap() {
		Level level = Play.Quiet(() => PlayerPrefs.SetInt("PresentWeapon", 10));
		// Gun 10's recoil after a shot blocks a swap, and after 50 frames the swap goes through.
		Play.Shoot(level, 1);
		Play.Press("Swap");
		Assert.False(level.raycast.weaponSwap);
		Engine.Run(50);
		Play.Press("Swap");
		Assert.True(level.raycast.weaponSwap);
	}

	[Fact]
	public void J13_AimDownSightsTogglesWithFire2() {
		Level level = Play.Quiet(() => PlayerPrefs.SetInt("Quality", 3));
		// Fire2 toggles aiming. After 40 frames the view narrows to about 25 degrees, the gun
		// reaches its aiming position, the crosshair hides and the vignette rises to 0.4.
		Play.Press("Fire2");
		Assert.True(level.ironSights.pressed);
		Engine.Run(40);
		Assert.InRange(level.camera.fieldOfView, 25f, 26f);
		Assert.True((level.ironSights.player.localPosition - level.ironSights.transPosition).magnitude < 0.001f);
		Assert.Equal(new Vector3(0.21f, 0, 0.842f), level.raycast.transform.localPosition);
		Assert.False(level.raycast.CrossHair.activeSelf);
		Assert.Equal(0.4f, level.camera.GetComponent<VignetteAndChromaticAberration>().intensity, 3);

		// A second press returns the view to 35 degrees, shows the crosshair and sets the vignette
		// back to 0.1.
		Play.Press("Fire2");
		Engine.Run(40);
		Assert.False(level.ironSights.pressed);
		Assert.Equal(35f, level.camera.fieldOfView, 0);
		Assert.True(level.raycast.CrossHair.activeSelf);
		Assert.Equal(0.1f, level.camera.GetComponent<VignetteAndChromaticAberration>().intensity, 3);
	}

	[Theory]
	[InlineData(2, 1, 25, 0.049f)]
	[InlineData(3, 2, 15, 0.0415f)]
	[InlineData(10, 1, 5, 0.058f)]
	public void J13_FieldOfViewAndPoseFollowGunAndSight(int weapon, int sight, float fieldOfView, float height) {
		// The gun and sight prefs set the aimed field of view and the gun's aimed height, and 100
		// frames let both settle.
		Level level = Play.Quiet(() => {
			PlayerPrefs.SetInt("PresentWeapon", weapon);
			PlayerPrefs.SetInt("WeaponAttachment", sight);
		});
		level.ironSights.pressed = true;
		Engine.Run(100);
		Assert.Equal(fieldOfView, level.camera.fieldOfView, 2);
		Assert.Equal(height, level.ironSights.player.localPosition.y, 3);
	}

	[Fact]
	public void J13_Guns6And8CannotAimButTheirPistolCan() {
		Level level = Play.Quiet(() => PlayerPrefs.SetInt("PresentWeapon", 8));
		// Gun 8 refuses aiming from both Fire2 and ButtonPressed, and after swapping to the pistol
		// Fire2 aims.
		Play.Press("Fire2");
		Assert.False(level.ironSights.pressed);
		level.ironSights.ButtonPressed();
		Engine.Run(1);
		Assert.False(level.ironSights.pressed);
		Play.Press("Swap");
		Engine.Run(30);
		Play.Press("Fire2");
		Assert.True(level.ironSights.pressed);
	}

	[Fact]
	public void J13_TouchLookSlowsOnTargets() {
		Level level = Level.Build();
		SystemInfo.deviceType = DeviceType.Handheld;
		// Five frames with the robot in view slow the touch look below 60, and five frames without
		// it bring the multiplier to 78 to 80.
		Engine.Run(5);
		int onTarget = level.rightStick.sensitivityMultiplier;
		level.robot.gameObject.SetActive(false);
		Engine.Run(5);
		Assert.True(onTarget < 60);
		Assert.InRange(level.rightStick.sensitivityMultiplier, 78, 80);
	}

	[Fact]
	public void J13_TouchLookTurnsByTheAimingSensitivityWhileAiming() {
		Level level = Play.Quiet(() => SystemInfo.deviceType = DeviceType.Handheld);
		// drag moves finger 1 fifty pixels right and returns how much the yaw changed.
		System.Func<float> drag = () => {
			float before = level.rightStick.tempDir.y;
			Engine.touches = new[] { TouchTests.Finger(1, 1500, 500, TouchPhase.Began) };
			Engine.Run(1);
			Engine.touches = new[] { TouchTests.Finger(1, 1550, 500, TouchPhase.Moved) };
			Engine.Run(1);
			Engine.touches = new[] { TouchTests.Finger(1, 1550, 500, TouchPhase.Ended) };
			Engine.Run(1);
			return level.rightStick.tempDir.y - before;
		};
		// The first click raises the sights and halves the turn to 2.5, and the second lowers them
		// and restores 5.
		level.levelManager.IronSightButton.GetComponent<Button>().onClick.Invoke();
		Engine.Run(1);
		Assert.Equal(2.5f, drag(), 3);
		level.levelManager.IronSightButton.GetComponent<Button>().onClick.Invoke();
		Engine.Run(1);
		Assert.Equal(5f, drag(), 3);
	}
}
