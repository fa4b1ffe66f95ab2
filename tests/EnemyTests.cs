/*
 * Checks the enemies against a player and level from Play.Quiet or Level.Build: flying drones, a
 * walking robot, zombies, two kinds of turret, a muzzle ray and lasers. Helpers such as Drone,
 * Zombie, Turret2 and Laser lay out each enemy's children in the order its script and the tests
 * look them up. NewestKill reads the first kill-feed entry. Each test wakes or hurts an enemy,
 * advances frames with Engine.Run, then reads health, score, kills and kill-feed entries. Most
 * tests also check that a kill is counted once even after further frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests {
	static EnemyAI Drone(Vector3 position) {
		GameObject drone = Play.Put("Drone", position, typeof(BoxCollider), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
		drone.tag = "Enemies";
		// Turned to face -z, towards a player near the origin.
		drone.transform.eulerAngles = new Vector3(0, 180, 0);
		Animation body = Level.Make("Body", drone, typeof(Animation)).GetComponent<Animation>();
		body.AddClip(Level.Clip("Take 001", 1), "Take 001");
		body.AddClip(Level.Clip("back", 1), "back");
		EnemyAI ai = drone.AddComponent<EnemyAI>();
		ai.TurrentMain = Level.Make("Turret", drone);
		ai.DamageSmoke = Level.Make("Smoke", drone, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		ai.DamageSparks = Level.Make("Sparks", drone, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		ai.Explosion = Play.Explosion();
		return ai;
	}

	static string NewestKill(Level level) {
		// Gives the text of the first kill-feed entry, such as +200.
		return Level.Text(level.killCounter.transform.GetChild(0).gameObject, 0, 0);
	}

	[Fact]
	public void J15_DroneWakesWhenHurtDrivesAtThePlayerAndExplodesOnContact() {
		Level level = Play.Quiet();
		level.player.transform.position = new Vector3(0, 0, -10);
		EnemyAI drone = Drone(new Vector3(0, 1.8f, 22));
		// At 22 units away the drone stays still until it is hurt.
		Engine.Run(20);
		Assert.Equal(new Vector3(0, 1.8f, 22), drone.transform.position);
		level.ironSights.pressed = true;
		Play.Shoot(level, 1);
		// Once hurt, the drone starts towards the player at z -10 and covers 1 to 4 units of z in
		// 50 frames.
		Assert.Equal(490f, drone.Health);
		Engine.Run(50);
		Assert.InRange(drone.transform.position.z, 18f, 21f);

		drone.Health = 80;
		Engine.Run(1);
		Assert.True(drone.DamageSmoke.isPlaying && drone.DamageSparks.isPlaying);

		// Four units from the player, the drone blows up within three frames, leaves the player at
		// 50 health and scores 200 with one kill-feed entry.
		drone.transform.position = new Vector3(0, 1.8f, -6);
		Engine.Run(3);
		Assert.True(drone == null);
		Assert.Equal(50, level.playerController.Health);
		Assert.Equal(1, level.levelManager.Kills);
		Assert.Equal(200, level.levelManager.Score);
		Assert.Equal("+200", NewestKill(level));
		Assert.Equal(1, level.killCounter.transform.childCount);
		Assert.NotNull(GameObject.Find("Explosion"));
	}

	[Fact]
	public void J15_DroneNearThePlayerWakesAndFarFromHomeReturns() {
		Level level = Play.Quiet();
		EnemyAI drone = Drone(new Vector3(0, 0, 20));
		Engine.Run(20);
		Assert.True(drone.transform.position.z < 20);
		Assert.True(drone.TurrentMain.activeSelf);
		// The first drone is switched off so that it does not act during the return check.
		drone.gameObject.SetActive(false);

		drone = Drone(new Vector3(40, 0, 40));
		Engine.Run(1);
		drone.transform.position = new Vector3(40, 0, 0);
		Engine.Run(1);
		// Moved 40 units from its home at z 40, the drone heads back at 0.5 a frame. From z 0.5 it
		// reaches z 30, 10 short of home, after 59 more frames and stops there, well inside the 80
		// frames run.
		Assert.Equal(0.5f, drone.transform.position.z, 3);
		Engine.Run(80);
		// The way home ends inside 10 units of it.
		Assert.InRange(drone.transform.position.z, 30f, 30.6f);
		Assert.False(drone.DamageSmoke.isPlaying);
	}

	[Fact]
	public void J16_RobotShootsWhileWalkingAndDiesOnceWithAKill() {
		Level level = Level.Build();
		Engine.Run(15);
		// A shot every 7 frames while walking with the player in sight.
		Assert.Equal(90, level.playerController.Health);
		Assert.Equal(level.robot.gameObject, level.playerController.shooter);
		Assert.True(Vector3.Dot(level.robot.transform.forward, Vector3.forward) < -0.99f);
		// In the Idle state the robot stops shooting, so health stays at 90.
		level.robot.GetComponent<Animator>().Play("Idle");
		Engine.Run(15);
		Assert.Equal(90, level.playerController.Health);

		level.robot.Health = 0;
		Engine.Run(20);
		Assert.Equal(1, level.levelManager.Kills);
		Assert.Equal(100, level.levelManager.Score);
		Assert.Equal(1, level.killCounter.transform.childCount);
		Assert.Equal("+100", NewestKill(level));
		// 500 more frames remove the robot without counting a second kill.
		Engine.Run(500);
		Assert.True(level.robot == null);
		Assert.Equal(1, level.levelManager.Kills);
	}

	[Fact]
	public void J16_HeadShotKillsTheRobotForItsBonus() {
		Level level = Level.Build();
		level.robot.transform.position = new Vector3(0, -0.3f, 10);
		Engine.Run(1);
		level.ironSights.pressed = true;
		Play.Shoot(level, 1);
		Engine.Run(5);
		Assert.Equal(1, level.levelManager.headShots);
		Assert.Equal(1, level.levelManager.Kills);
		// 50 for the head shot and 150 for the kill, with one kill-feed entry.
		Assert.Equal(200, level.levelManager.Score);
		Assert.Equal(1, level.killCounter.transform.childCount);
		// The kill-feed entry shows only the kill's 150, not the head-shot bonus.
		Assert.Equal("+150", NewestKill(level));
	}

	static ZombieController Zombie(Vector3 position) {
		GameObject zombie = Play.Put("Zombie", position, typeof(Animator));
		// The body box spans y 0 to 1.9. The head box at 1.85, half a unit in size, spans 1.6 to
		// 2.1 and sits 0.6 forward. The head is the second child, which the shot test moves.
		GameObject body = Level.Make("Body", zombie, typeof(BoxCollider));
		body.tag = "Zombie";
		body.transform.localPosition = new Vector3(0, 0.95f, 0);
		body.GetComponent<BoxCollider>().size = new Vector3(1, 1.9f, 1);
		GameObject head = Level.Make("Head", zombie, typeof(BoxCollider));
		head.tag = "ZombieHead";
		head.transform.localPosition = new Vector3(0, 1.85f, 0.6f);
		head.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		return zombie.AddComponent<ZombieController>();
	}

	[Fact]
	public void J17_ZombieAttacksWithinThreeUnitsAndDiesOnce() {
		Level level = Play.Quiet();
		ZombieController zombie = Zombie(new Vector3(0, 0.5f, 2.5f));
		Animator anim = zombie.GetComponent<Animator>();
		anim.Play("walk_forward");
		Engine.Run(1);
		// Placed at y 0.5 and 2.5 units from the player, after one frame the zombie stands on y 0
		// facing -z.
		Assert.Equal(0f, zombie.transform.position.y);
		Assert.True(Vector3.Dot(zombie.transform.forward, -Vector3.forward) > 0.99f);
		anim.Play("zombie_attack");
		// An attack takes 50 health between frames 46 and 55. By 100 frames later health has risen
		// above 50, and a second hit follows within 30 more frames.
		Engine.Run(45);
		Assert.Equal(100, level.playerController.Health);
		Engine.Run(10);
		Assert.Equal(50, level.playerController.Health);
		Engine.Run(100);
		Assert.True(level.playerController.Health > 50);
		Engine.Run(30);
		Assert.True(level.playerController.Health < 50);
		// At z -2 the player is 4.5 units away, past the three-unit reach, so health does not drop
		// again.
		level.player.transform.position = new Vector3(0, 0, -2);
		int health = level.playerController.Health;
		Engine.Run(150);
		Assert.True(level.playerController.Health >= health);

		zombie.Health = 0;
		Engine.Run(10);
		Assert.Equal(1, level.levelManager.Kills);
		// 250 frames later the zombie is gone and the kill is still counted once.
		Engine.Run(250);
		Assert.True(zombie == null);
		Assert.Equal(1, level.levelManager.Kills);
	}

	[Fact]
	public void J17_ZombieBodyAndHeadShots() {
		Level level = Play.Quiet();
		level.ironSights.pressed = true;
		ZombieController zombie = Zombie(new Vector3(0, 0, 8));
		// The head is lifted to y 3, out of the shot's line, so the first shot meets the body.
		zombie.transform.GetChild(1).localPosition = new Vector3(0, 3, 0);
		Engine.Run(1);
		Play.Shoot(level, 1);
		// The body takes the gun's 10 damage over 6, rounded up, and leaves no bullet hole.
		Assert.Equal(98, zombie.Health);
		Assert.Equal(10, level.levelManager.Score);
		Assert.Equal(2, zombie.transform.childCount);
		// Put back at head height, the head takes the second shot: 50 more points and a kill.
		zombie.transform.GetChild(1).localPosition = new Vector3(0, 1.8f, 0.6f);
		Play.Shoot(level, 1);
		Engine.Run(1);
		Assert.True(zombie.headShot);
		Assert.Equal(60, level.levelManager.Score);
		Assert.Equal(1, level.levelManager.Kills);
	}

	static TestTurretController Turret2(Vector3 position) {
		GameObject turret = Play.Put("Turret2", position, typeof(BoxCollider), typeof(Animator), typeof(AudioSource), typeof(AudioSource));
		turret.tag = "Turret2";
		var controller = turret.AddComponent<TestTurretController>();
		// The head sits 1 above the base and the barrel end 0.8 in front of the head; the tests
		// read raycast.forward as the aim.
		controller.head = Level.Make("Head", turret);
		controller.head.transform.localPosition = new Vector3(0, 1, 0);
		controller.raycast = Level.Make("Barrel End", controller.head).transform;
		controller.raycast.localPosition = new Vector3(0, 0, 0.8f);
		controller.innerBarrel = Level.Make("Inner Barrel", controller.head);
		controller.muzzle = Level.Make("Muzzle", turret, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Level.Make("Sparks", controller.muzzle.gameObject, typeof(ParticleSystem));
		controller.bulletTrailer = Level.Make("Trailer", turret, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		controller.image = Level.Make("Flash", turret, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		controller.Explosion = Play.Explosion();
		return controller;
	}

	[Fact]
	public void J18_TurretWakesWithin15TracksAndShoots() {
		Level level = Play.Quiet();
		TestTurretController turret = Turret2(new Vector3(3, 0, 16));
		Animator anim = turret.GetComponent<Animator>();
		Engine.Run(5);
		// At (3, 0, 16) the turret is about 16.3 units from the origin, beyond 15, and stays
		// inactive with 40 health. Moved to (3, 0, 12), about 12.4 away, it wakes in one frame.
		Assert.False(anim.GetBool("Active"));
		Assert.Equal(40f, turret.health);
		turret.transform.position = new Vector3(3, 0, 12);
		Engine.Run(1);
		Assert.True(anim.GetBool("Active"));
		anim.Play("TurretRecoil");
		Engine.Run(60);
		Vector3 aim = turret.raycast.forward;
		Assert.True(Vector3.Dot(aim, (level.player.transform.position - turret.head.transform.position).normalized) > 0.99f);
		// 6 a hit, one every 10 fixed steps.
		Assert.InRange(level.playerController.Health, 64, 82);
		Assert.Equal(0, (100 - level.playerController.Health) % 6);
		Assert.Equal(turret.gameObject, level.playerController.shooter);
	}

	[Fact]
	public void J18_TurretsExplodeOnceWithScoreAndKill() {
		Level level = Play.Quiet();
		level.ironSights.pressed = true;
		GameObject mount = Play.Put("Turret", new Vector3(0, 1.8f, 6), typeof(AudioSource), typeof(AudioSource));
		var turret = mount.AddComponent<TurretController>();
		turret.Player = level.player;
		turret.Explosion = Play.Explosion();
		Level.Make("Gun", mount, typeof(BoxCollider)).tag = "Turret";
		TestTurretController turret2 = Turret2(new Vector3(0, 1.5f, 9));
		Engine.Run(1);
		Play.Shoot(level, 1);
		// The nearer mount at z 6 takes the first shot and turns to face -z.
		Assert.Equal(90f, turret.health);
		Assert.True(Vector3.Dot(turret.transform.forward, -Vector3.forward) > 0.95f);
		// Moving the mount aside to x 5 clears the line to the second turret at z 9, which drops
		// from 40 to 30.
		mount.transform.position = new Vector3(5, 1.8f, 6);
		Play.Shoot(level, 1);
		Assert.Equal(30f, turret2.health);
		turret.health = -1;
		turret2.health = -1;
		Engine.Run(5);
		// Both turrets are destroyed, each worth 50, for a score of 100 and one kill-feed entry
		// apiece.
		Assert.True(turret == null && turret2 == null);
		Assert.Equal(2, level.levelManager.Kills);
		Assert.Equal(100, level.levelManager.Score);
		Assert.Equal("+50", NewestKill(level));
		Assert.Equal(2, level.killCounter.transform.childCount);

		var fallen = Play.Put("Fallen", new Vector3(5, 0, 5), typeof(AudioSource), typeof(AudioSource)).AddComponent<TurretController>();
		fallen.Player = level.player;
		Engine.Run(1);
		// Falling to y -3 destroys the turret without adding a kill.
		fallen.transform.position = new Vector3(5, -3, 5);
		Engine.Run(1);
		Assert.True(fallen == null);
		Assert.Equal(2, level.levelManager.Kills);
	}

	[Fact]
	public void J18_MuzzleRayShootsWhatIsNamedPlayer() {
		Level level = Play.Quiet();
		GameObject gun = Play.Put("Muzzle", new Vector3(0, 1, 5), typeof(AudioSource));
		gun.transform.eulerAngles = new Vector3(0, 180, 0);
		var ray = gun.AddComponent<TurretMuzzleRay>();
		ray.AnimController = Level.Make("Recoil", gun);
		ray.AnimController.AddComponent<Animation>().AddClip(Level.Clip("RecoilTurret", 0.2f), "RecoilTurret");
		ray.MuzzleFlash = Level.Make("Flash", gun, typeof(RectTransform), typeof(Image));
		ray.muzzleFire = Level.Make("Fire", gun, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		ray.bulletTrail = Level.Make("Trail", gun, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Engine.Run(7);
		// The ray hits every 7 frames for 6 damage and plays the recoil clip.
		Assert.Equal(94, level.playerController.Health);
		Assert.True(ray.AnimController.GetComponent<Animation>().IsPlaying("RecoilTurret"));
		Engine.Run(7);
		Assert.Equal(88, level.playerController.Health);
		// Once renamed, the player is no longer hit, so the ray picks its target by the name
		// Player.
		level.player.name = "Hero";
		Engine.Run(14);
		Assert.Equal(88, level.playerController.Health);
	}

	static GameObject Laser(Vector3 position) {
		GameObject laser = Play.Put("Laser", position, typeof(BoxCollider), typeof(AudioSource));
		laser.tag = "Laser";
		// The 0.4 box is what the shot hits; the beam child is turned to point along -z at the
		// player.
		laser.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		GameObject beam = Level.Make("Beam", laser, typeof(ParticleSystem));
		beam.transform.eulerAngles = new Vector3(0, 180, 0);
		beam.AddComponent<LaserDraw>();
		return laser;
	}

	[Fact]
	public void J19_LaserBurnsThePlayerUntilShotOff() {
		Level level = Play.Quiet();
		GameObject laser = Laser(new Vector3(0, 1.8f, 6));
		laser.GetComponent<AudioSource>().Play();
		Transform beam = laser.transform.GetChild(0);
		beam.GetComponent<ParticleSystem>().Play();
		Engine.Run(2);
		Assert.Equal(80, level.playerController.Health);
		LineRenderer line = beam.GetComponent<LineRenderer>();
		Assert.Equal(2, line.numPositions);
		Assert.Equal(new Vector3(0, 1.8f, 6), line.GetPosition(0));
		// The beam runs 99 units, from the laser at z 6 to z -93, past the player.
		Assert.Equal(new Vector3(0, 1.8f, -93), line.GetPosition(1));
		Play.Shoot(level, 1);
		int health = level.playerController.Health;
		Engine.Run(10);
		// Once shot, the laser stops its beam, its sound and its damage, and scores 10 with one
		// kill-feed entry.
		Assert.Equal(health, level.playerController.Health);
		Assert.False(beam.GetComponent<ParticleSystem>().isPlaying);
		Assert.False(laser.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(1, level.killCounter.transform.childCount);
		Assert.Equal("+10", NewestKill(level));
		Assert.Equal(10, level.levelManager.Score);
	}

	[Fact]
	public void J19_LasersBobBetween0And3() {
		Engine.Reset();
		GameObject laser = Level.Make("Moving Laser", null, typeof(LaserMoveScript));
		float low = 0, high = 0;
		for (int i = 0; i < 800; i++) {
			Engine.Run(1);
			low = System.Math.Min(low, laser.transform.localPosition.y);
			high = System.Math.Max(high, laser.transform.localPosition.y);
		}
		// Over 800 frames the height rises to 3 and dips just below 0, each within 0.05.
		Assert.InRange(high, 3f, 3.05f);
		Assert.InRange(low, -0.05f, 0f);
		Assert.True(low < 0);
	}
}
