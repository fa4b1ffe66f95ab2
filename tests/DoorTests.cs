/*
 * Checks the objects that move when shot or pushed: a door that must not be shot, a door held open
 * by shots, a door moved by a weight in its trigger and locked by a bar, and a saw and an obstacle
 * that patrol between two points. Door builds a tagged object with a door sound and a
 * MovableScript. Level.Build and Play.Quiet supply the player, the camera ray and the score that
 * the shots and checks rely on. Most tests press the iron sights, shoot through Play.Shoot and
 * then count frames with Engine.Run.
 */
using UnityEngine;
using Xunit;

public class DoorTests {
	static MovableScript Door(string name, string tag, Vector3 position) {
		GameObject door = Play.Put(name, position, typeof(AudioSource));
		door.tag = tag;
		door.GetComponent<AudioSource>().clip = Level.Sound("Door", 1);
		return door.AddComponent<MovableScript>();
	}

	[Fact]
	public void J20_ShotButtonOpensTheDontShootDoorAndItsTrapsOnce() {
		Level level = Level.Build();
		level.robot.gameObject.SetActive(false);
		MovableScript door = level.door;
		door.name = "Dont Shoot Door 1";
		// The three trap objects are expected to be inactive after the first frame and active once
		// the door is shot.
		door.Lasers1 = Level.Make("Lasers", null);
		door.TextLaser1 = Level.Make("Laser Text", null);
		door.Turrets1 = Level.Make("Turrets", null);
		Engine.Run(1);
		Assert.False(door.Lasers1.activeSelf);
		level.ironSights.pressed = true;
		Play.Shoot(level, 1);
		Assert.True(door.hit);
		// hit is cleared by hand; if it stays false for 50 frames, the door reacted to one shot
		// only, and that shot cost 10 points.
		door.hit = false;
		Engine.Run(50);
		Assert.False(door.hit);
		Assert.True(door.Lasers1.activeSelf && door.TextLaser1.activeSelf && door.Turrets1.activeSelf);
		Assert.Equal(-10, level.levelManager.Score);
		Assert.True(door.transform.localPosition.y < -0.3f);
	}

	[Fact]
	public void J20_KeepShootDoorStaysOpenUntilASecondAfterTheLastHit() {
		Level level = Play.Quiet();
		level.ironSights.pressed = true;
		MovableScript door = Door("Keep Door", "KeepShootDoorPar", new Vector3(0, 0, 6));
		GameObject target = Level.Make("Target", door.gameObject, typeof(BoxCollider));
		// The collider that takes the shot is this child, tagged KeepShootDoor, on a parent tagged
		// KeepShootDoorPar.
		target.tag = "KeepShootDoor";
		target.transform.localPosition = new Vector3(0, 1.8f, 0);
		Engine.Run(1);
		Play.Shoot(level, 1);
		Assert.True(door.shot);
		Assert.Equal(10, level.levelManager.Score);
		Engine.Run(25);
		Assert.True(door.transform.localPosition.y < -0.2f);
		Assert.True(door.GetComponent<AudioSource>().isPlaying);
		// The second shot restarts the hold: the door still counts as shot 40 frames later and is
		// released by 55.
		Play.Shoot(level, 1);
		Engine.Run(40);
		Assert.True(door.shot);
		Engine.Run(15);
		Assert.False(door.shot);
		Engine.Run(100);
		Assert.True(door.transform.localPosition.y > -0.01f);
	}

	[Fact]
	public void J20_WeightDoorFollowsItsWeightUnlessTheBarIsSet() {
		Level level = Play.Quiet();
		level.ironSights.pressed = true;
		MovableScript door = Door("Weight Door", "WeightDoor", new Vector3(0, 0, 10));
		// The bar reads the same raycast component the shots go through, whose movingBarTrigger
		// flag is set when the bar is shot.
		door.movingBar = level.raycast;
		BoxCollider place = door.gameObject.AddComponent<BoxCollider>();
		place.isTrigger = true;
		place.center = new Vector3(0, 1, 0);
		place.size = new Vector3(2, 2, 2);
		GameObject weight = Play.Put("Weight", new Vector3(0, 1.8f, 5), typeof(BoxCollider), typeof(Rigidbody));
		weight.tag = "WeightDoorTrigger";
		GameObject sign = Play.Put("Lock Sign", new Vector3(3, 0, 3));
		Level.At(sign, 1);
		sign.AddComponent<LockCheck>().movable = level.raycast;
		Engine.Run(1);
		Play.Shoot(level, 1);
		// The shot pushes the weight further along z and leaves no bullet hole on it.
		Assert.True(weight.GetComponent<Rigidbody>().velocity.z > 0);
		Assert.True(weight.transform.position.z > 5);
		Assert.Equal(0, weight.transform.childCount);

		weight.GetComponent<Rigidbody>().velocity = Vector3.zero;
		// The weight now sits inside the door's trigger box, which spans y 0 to 2 and lies within
		// 1 of the door on x and z.
		weight.transform.position = new Vector3(0, 1, 10);
		Engine.Run(30);
		Assert.True(door.touched);
		Assert.True(door.transform.localPosition.y < -0.2f);
		weight.transform.position = new Vector3(0, 1, 3);
		Engine.Run(100);
		Assert.False(door.touched);
		Assert.True(door.transform.localPosition.y > -0.01f);

		GameObject bar = Play.Put("Bar", new Vector3(0, 1.8f, 5), typeof(BoxCollider));
		bar.tag = "MovingBarTrigger";
		Assert.True(sign.transform.GetChild(0).gameObject.activeSelf);
		Play.Shoot(level, 1);
		Assert.True(level.raycast.movingBarTrigger);
		// The shot throws the bar to x -1.41, and on the next frame the lock sign switches from
		// its first child to its second.
		Assert.Equal(-1.41f, bar.transform.position.x, 3);
		Engine.Run(1);
		Assert.True(sign.transform.GetChild(1).gameObject.activeSelf);
		Assert.False(sign.transform.GetChild(0).gameObject.activeSelf);
		// With the bar set, the weight still touches the door, but the door does not move.
		weight.transform.position = new Vector3(0, 1, 10);
		Engine.Run(30);
		Assert.True(door.touched);
		Assert.True(door.transform.localPosition.y > -0.01f);
	}

	[Fact]
	public void J20_SawAndObstacleTurnOnlyAtTheirEndPointsAndKill() {
		Level level = Play.Quiet();
		GameObject saw = Play.Put("Saw", new Vector3(0, 0, 30), typeof(BoxCollider), typeof(GearColliderScript));
		saw.GetComponent<BoxCollider>().isTrigger = true;
		MovingGear gear = saw.AddComponent<MovingGear>();
		gear.firstPoint = Play.Put("Saw Point 1", new Vector3(8, 0, 30), typeof(BoxCollider)).transform;
		gear.finishPoint = Play.Put("Saw Point 2", new Vector3(-8, 0, 30), typeof(BoxCollider)).transform;
		Play.Put("Pillar", new Vector3(4, 0, 30), typeof(BoxCollider));
		GameObject block = Play.Put("Obstacle", new Vector3(0, 0, 40), typeof(BoxCollider));
		block.GetComponent<BoxCollider>().isTrigger = true;
		MovingObstacle obstacle = block.AddComponent<MovingObstacle>();
		obstacle.firstPoint = Play.Put("Block Point 1", new Vector3(6, 0, 40), typeof(BoxCollider)).transform;
		obstacle.finishPoint = Play.Put("Block Point 2", new Vector3(-6, 0, 40), typeof(BoxCollider)).transform;
		// The pillar at x 4 lies on the saw's path; the saw passes it and turns only at its end
		// points.
		Engine.Run(90);
		// Past the pillar without turning, on the way to the first point.
		Assert.InRange(saw.transform.position.x, 4.6f, 7f);
		Assert.InRange(block.transform.position.x, -5f, -4f);
		float sawFarthest = saw.transform.position.x, blockFarthest = block.transform.position.x;
		Engine.Run(100);
		Assert.True(saw.transform.position.x < sawFarthest);
		Assert.True(block.transform.position.x > blockFarthest);

		// Touching the saw drives the player's health to -900 or less, ends the level and shows
		// Failed.
		level.player.transform.position = saw.transform.position;
		Engine.Run(2);
		Assert.True(level.playerController.Health <= -900);
		Assert.True(level.levelManager.finished);
		Assert.Equal("Failed", Level.Text(level.finishScreen, 0));

		level = Play.Quiet();
		block = Play.Put("Obstacle", new Vector3(0, 0, 40), typeof(BoxCollider));
		block.GetComponent<BoxCollider>().isTrigger = true;
		obstacle = block.AddComponent<MovingObstacle>();
		// Both end points are the same object, and touching this obstacle sets health to exactly
		// -900.
		obstacle.firstPoint = obstacle.finishPoint = Play.Put("Block Point", new Vector3(6, 0, 40)).transform;
		level.player.transform.position = new Vector3(0, 0, 40);
		Engine.Run(2);
		Assert.Equal(-900, level.playerController.Health);
	}
}
