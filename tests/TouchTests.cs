/*
 * Feeds simulated touches and pointer events into a handheld level. The tests check the left
 * stick, the camera drag on the right, the fire and run buttons, and auto sprint. Finger builds
 * the Touch values placed in Engine.touches, and Handheld sets the device type before the first
 * frame so start-up takes the handheld branch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TouchTests {
	/// <summary>
	/// Internal so WeaponTests can build the same touches; only the id, position and phase are set.
	/// </summary>
	internal static Touch Finger(int id, float x, float y, TouchPhase phase) {
		return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
	}

	static Level Handheld() {
		Level level = Level.Build();
		SystemInfo.deviceType = DeviceType.Handheld;
		Engine.Run(1);
		return level;
	}

	[Fact]
	public void J14_LeftStickMovesThePlayerAndRightDragTurnsTheCamera() {
		Level level = Handheld();
		// Finger 0 begins on the left stick, and finger 1 begins on the right side, which drives
		// the camera.
		Engine.touches = new[] { Finger(0, 200, 200, TouchPhase.Began), Finger(1, 1500, 500, TouchPhase.Began) };
		Engine.Run(1);
		// The stick's knob is held to a third of its 300 wide base, so a far diagonal gives length 1.
		Engine.touches = new[] { Finger(0, 600, 600, TouchPhase.Moved), Finger(1, 1500, 100, TouchPhase.Moved) };
		Engine.Run(1);
		Assert.Equal(1f, level.leftStick.InputDirection.magnitude, 3);
		Assert.True(level.leftStick.InputDirection.x > 0.7f && level.leftStick.InputDirection.z > 0.7f);
		// Finger 1 moved 400 pixels down, giving a pitch of 40.
		Assert.Equal(40f, level.rightStick.tempDir.x, 3);
		// Three more 400-pixel steps would reach 160, but the pitch stops at 80, and ten frames
		// later the camera tilts to about 80 degrees.
		for (int y = -300; y >= -1100; y -= 400) {
			Engine.touches = new[] { Finger(0, 600, 600, TouchPhase.Moved), Finger(1, 1500, y, TouchPhase.Moved) };
			Engine.Run(1);
		}
		Assert.Equal(80f, level.rightStick.tempDir.x);
		Engine.Run(10);
		Assert.InRange(level.camera.transform.eulerAngles.x, 79f, 80.01f);
		Assert.True(level.player.transform.position.magnitude > 0.5f);

		// Ending both touches returns the stick direction to zero and clears its touched flag.
		Engine.touches = new[] { Finger(0, 600, 600, TouchPhase.Ended), Finger(1, 1500, -1100, TouchPhase.Ended) };
		Engine.Run(1);
		Assert.Equal(Vector3.zero, level.leftStick.InputDirection);
		Assert.False(level.leftStick.touched);

		// At the quarter step of a 1170 high screen a drag scales by 1170/292, not by a whole 4.
		level = Play.Quiet(() => {
			SystemInfo.deviceType = DeviceType.Handheld;
			PlayerPrefs.SetInt("ScreenWidth", 2532);
			PlayerPrefs.SetInt("ScreenHeight", 1170);
			PlayerPrefs.SetInt("PresentResolution", 2);
		});
		Engine.touches = new[] { Finger(1, 500, 200, TouchPhase.Began) };
		Engine.Run(1);
		// This drag is 50 pixels, which gives 5 before the screen scaling.
		Engine.touches = new[] { Finger(1, 500, 150, TouchPhase.Moved) };
		Engine.Run(1);
		Assert.Equal(5f * 1170 / 292, level.rightStick.tempDir.x, 3);
	}

	[Fact]
	public void J14_FireButtonFiresAndSprintButtonRuns() {
		Level level = Handheld();
		level.fireButton.OnPointerDown(new PointerEventData());
		Engine.Run(20);
		Assert.True(level.levelManager.Shots > 0);
		level.fireButton.OnPointerUp(new PointerEventData());
		int shots = level.levelManager.Shots;
		Engine.Run(60);
		Assert.Equal(shots, level.levelManager.Shots);

		// The run timer a shot started has passed; the sprint button now runs the stick's walk.
		level.runButton.OnPointerDown(new PointerEventData());
		Engine.touches = new[] { Finger(0, 200, 200, TouchPhase.Began) };
		Engine.Run(1);
		Engine.touches = new[] { Finger(0, 200, 600, TouchPhase.Moved) };
		Engine.Run(2);
		Assert.True(level.movement.Running);
		Assert.True(level.player.GetComponent<CharacterController>().velocity.magnitude > 6);
		level.runButton.OnPointerUp(new PointerEventData());
		Assert.False(level.runButton.isRunnning);
	}

	[Fact]
	public void J14_AutoSprintKeepsTheRunButtonOn() {
		Level level = Handheld();
		// With AutoSprintSet on, a pointer up no longer stops the run button; a second call turns
		// the flag off and the button stops.
		level.levelManager.AutoSprintSet();
		Assert.Equal(1, PlayerPrefs.GetInt("AutoSprint"));
		level.runButton.OnPointerUp(new PointerEventData());
		Engine.Run(1);
		Assert.True(level.runButton.isRunnning);
		level.levelManager.AutoSprintSet();
		Assert.False(level.runButton.isRunnning);
	}
}
