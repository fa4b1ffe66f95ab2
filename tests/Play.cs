using UnityEngine;
using UnityEngine.UI;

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

	/// <summary>Builds the level with the robot left out and runs its first frame.</summary>
	public static Level Quiet(string scene = "Game1") {
		Level level = Level.Build(scene);
		level.robot.gameObject.SetActive(false);
		Engine.Run(1);
		return level;
	}

	public static void Finish(Level level) {
		level.player.transform.position = new Vector3(0, 0, 26);
		Engine.Run(2);
	}

	public static string Text(GameObject root, params int[] path) {
		return Level.At(root, path).GetComponent<Text>().text;
	}
}
