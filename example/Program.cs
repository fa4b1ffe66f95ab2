using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays one level on the engine stand-in: the scene "Game1", or the one named by the first
/// argument. Each line of standard input reads "frames: input; input", an input being a button
/// (Fire1), a key (LeftShift, Alpha2) or an axis with its value (Mouse X=0.5); the frames are run
/// with those inputs held, then the level's state is printed.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Level level = Level.Build(args.Length > 0 ? args[0] : "Game1");
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			string[] parts = line.Split(':');
			Engine.buttons.Clear();
			Engine.keys.Clear();
			Engine.axes.Clear();
			foreach (string input in parts.Skip(1).SelectMany(p => p.Split(';')).Select(p => p.Trim()).Where(p => p.Length > 0)) {
				string[] axis = input.Split('=');
				if (axis.Length == 2) Engine.axes[axis[0].Trim()] = float.Parse(axis[1]);
				else if (Enum.TryParse(input, out KeyCode key)) Engine.keys.Add(key);
				else Engine.buttons.Add(input);
			}
			Engine.Run(int.Parse(parts[0]));
			Console.WriteLine(State(level));
		}
	}

	public static string State(Level level) {
		LevelManager lm = level.levelManager;
		Raycast gun = level.raycast;
		string state = "time " + lm.timerText.text + " | score " + lm.Score + " | kills " + lm.Kills + " | shots " + lm.Shots
			+ " | health " + level.playerController.Health + " | weapon " + gun.WeaponNo + " | magazine " + gun.MagzineSize
			+ " | reserve " + gun.Ammo + (lm.pause ? " | paused" : "");
		if (lm.finished) {
			GameObject f = level.finishScreen;
			int stars = new[] { lm.Star1, lm.Star2, lm.Start3 }.Count(s => s.gameObject.activeSelf);
			state += "\n" + Level.Text(f, 0) + ": score " + Level.Text(f, 1, 0) + ", kills " + Level.Text(f, 8, 2, 2) + ", shots " + Level.Text(f, 8, 3, 2)
				+ ", time " + Level.Text(f, 8, 4, 2) + ", stars " + stars + ", SP " + Level.Text(f, 8, 1, 2);
		}
		return state;
	}
}
