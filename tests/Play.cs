using UnityEngine;

/// <summary>Input and lookups the tests share.</summary>
public static class Play {
	/// <summary>Holds the button for a frame and lets it go, so its Up comes in the next frame.</summary>
	public static void Press(string button) {
		Engine.buttons.Add(button);
		Engine.Run(1);
		Engine.buttons.Remove(button);
		Engine.Run(1);
	}

	public static void Hold(string button, int frames) {
		Engine.buttons.Add(button);
		Engine.Run(frames);
		Engine.buttons.Remove(button);
	}

	/// <summary>
	/// Builds the level with the robot and the door left out, calls setup (to set prefs or the
	/// device) and runs the first frame.
	/// </summary>
	public static Level Quiet(string scene = "Game1", System.Action setup = null) {
		Level level = Level.Build(scene);
		level.robot.gameObject.SetActive(false);
		level.door.gameObject.SetActive(false);
		setup?.Invoke();
		Engine.Run(1);
		return level;
	}

	public static Level Quiet(System.Action setup) {
		return Quiet("Game1", setup);
	}

	/// <summary>Holds Fire1 until the level has counted that many more shots.</summary>
	public static void Shoot(Level level, int shots) {
		int target = level.levelManager.Shots + shots;
		Engine.buttons.Add("Fire1");
		for (int i = 0; i < 500 && level.levelManager.Shots < target; i++) Engine.Run(1);
		Engine.buttons.Remove("Fire1");
	}

	public static void Finish(Level level) {
		level.player.transform.position = new Vector3(0, 0, 26);
		Engine.Run(2);
	}

	/// <summary>A blank object, or one with the given components, at a world position.</summary>
	public static GameObject Put(string name, Vector3 position, params System.Type[] types) {
		GameObject go = Level.Make(name, null, types);
		go.transform.position = position;
		return go;
	}

	/// <summary>A prefab like an explosion: it removes itself after 5 s.</summary>
	public static GameObject Explosion() {
		return Engine.Prefab(Level.Make("Explosion", null, typeof(Destroy)));
	}
}
