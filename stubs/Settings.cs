// Stand-in for the Unity engine: input, prefs, screen, device and application settings, as the
// host sets them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { B, LeftShift, Alpha2 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Reads what the host holds in Engine's buttons, keys, axes and touches.</summary>
	public static class Input {
		public static bool GetButton(string name) { return Engine.buttons.Contains(name); }
		public static bool GetButtonDown(string name) { return Engine.buttons.Contains(name) && !Engine.lastButtons.Contains(name); }
		public static bool GetButtonUp(string name) { return !Engine.buttons.Contains(name) && Engine.lastButtons.Contains(name); }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !Engine.keys.Contains(key) && Engine.lastKeys.Contains(key); }
		/// <summary>
		/// Returns the value as the host set it, with no smoothing, whereas Unity eases
		/// keyboard-driven axes toward their target over several frames.
		/// </summary>
		public static float GetAxis(string name) { return Engine.axes.TryGetValue(name, out float v) ? v : 0; }
		public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }
		public static int touchCount { get { return Engine.touches.Length; } }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}

	public struct Resolution {
		public int width, height;
		public Resolution(int width, int height) { this.width = width; this.height = height; }
	}

	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }
		/// <summary>The modes the display offers; the host may set them.</summary>
		public static Resolution[] resolutions { get; set; }
		public static Resolution currentResolution { get { return new Resolution(width, height); } }
		/// <summary>
		/// fullscreen is ignored and the size changes at once, whereas Unity applies a resolution
		/// change only when the current frame has finished.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
		internal static void Reset() {
			resolutions = new[] { new Resolution(1280, 720), new Resolution(1600, 900), new Resolution(1920, 1080) };
			SetResolution(1920, 1080, true);
		}
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	/// <summary>The device, as the host sets it.</summary>
	public static class SystemInfo {
		public static DeviceType deviceType { get; set; } = DeviceType.Desktop;
		public static int systemMemorySize { get; set; } = 4096;
	}

	public static class QualitySettings {
		static int level = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor {
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class Application {
		/// <summary>Recorded in Engine.quitRequested.</summary>
		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Resources {
		/// <summary>No resources are shipped, so nothing is found.</summary>
		public static Object Load(string path) { return null; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
