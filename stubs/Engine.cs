// Stand-in for the Unity engine: the frame loop. Not engine API: the host (example/, tests) builds
// the objects, sets the input and calls Run, as the engine would each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		public const float fixedStep = 0.02f;
		/// <summary>Real seconds a frame lasts.</summary>
		public static float frameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The input held during the next frames, set by the host.</summary>
		public static readonly HashSet<string> buttons = new HashSet<string>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];
		internal static HashSet<string> lastButtons = new HashSet<string>();
		internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();

		public static bool quitRequested;

		/// <summary>Empties the scene, the prefs, the clock, the input and the device settings.</summary>
		public static void Reset() {
			objects.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			touching.Clear();
			buttons.Clear();
			keys.Clear();
			axes.Clear();
			touches = new Touch[0];
			lastButtons.Clear();
			lastKeys.Clear();
			frameTime = 0.02f;
			quitRequested = false;
			PlayerPrefs.DeleteAll();
			Time.Reset();
			Screen.Reset();
			SystemInfo.deviceType = DeviceType.Desktop;
			SystemInfo.systemMemorySize = 4096;
			QualitySettings.SetQualityLevel(2, true);
			AudioListener.pause = false;
			AudioListener.volume = 1;
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			SceneManager.LoadScene("");
			Random.InitState(0);
		}

		/// <summary>Keeps the object out of the scene: its scripts run only in its clones.</summary>
		public static GameObject Prefab(GameObject go) {
			go.prefab = true;
			return go;
		}

		public static void Run(int frames) {
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame() {
			Time.unscaledDeltaTime = frameTime;
			Time.frameDelta = frameTime * Time.timeScale;
			Time.time += Time.frameDelta;
			StartNew();
			while (Time.fixedTime + fixedStep <= Time.time + 1e-5f) {
				Time.fixedTime += fixedStep;
				Time.inFixedStep = true;
				Send("FixedUpdate");
				foreach (Rigidbody body in Active<Rigidbody>()) {
					if (!body.isKinematic) body.transform.position += body.velocity * fixedStep;
				}
				Triggers();
				Time.inFixedStep = false;
			}
			StartNew();
			Send("Update");
			foreach (Animator a in Active<Animator>()) {
				if (a.enabled) Send(a.gameObject, "OnAnimatorIK", 0);
			}
			RunCoroutines();
			foreach (Animation a in Active<Animation>()) a.Advance(Time.deltaTime);
			if (!AudioListener.pause) {
				foreach (AudioSource a in Active<AudioSource>()) a.Advance(Time.unscaledDeltaTime);
			}
			DestroyDue();
			lastButtons = new HashSet<string>(buttons);
			lastKeys = new HashSet<KeyCode>(keys);
		}

		/// <summary>Calls a message, such as OnApplicationPause, on every running script.</summary>
		public static void Broadcast(string message, params object[] args) {
			foreach (GameObject go in Running()) Send(go, message, args);
		}

		static List<GameObject> Running() {
			return objects.Where(g => g.inScene && g.activeInHierarchy).ToList();
		}

		internal static List<T> Active<T>() where T : Component {
			return Running().SelectMany(g => g.GetComponents<T>()).ToList();
		}

		static void StartNew() {
			foreach (MonoBehaviour b in Active<MonoBehaviour>()) {
				if (!b.started && b.enabled && !b.destroyed) {
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void Send(string message) {
			foreach (MonoBehaviour b in Active<MonoBehaviour>()) {
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, message);
			}
		}

		static void Send(GameObject go, string message, params object[] args) {
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
				if (b.enabled && !b.destroyed) Call(b, message, args);
			}
		}

		static void Call(MonoBehaviour b, string name, params object[] args) {
			Type t = b.GetType();
			if (!methods.TryGetValue((t, name), out MethodInfo m)) {
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(t, name)] = m;
			}
			if (m == null) return;
			try {
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static void Triggers() {
			List<Collider> all = Active<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].Overlaps(all[j])) now.Add((all[i], all[j]));
				}
			}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) {
				Send(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
				Send(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
			}
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) {
				if (pair.Item1.gameObject.destroyed || pair.Item2.gameObject.destroyed) continue;
				Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
				Send(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
			}
			touching = now;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string method, IEnumerator routine) {
			var c = new Coroutine { owner = owner, method = method, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			if (!c.routine.MoveNext()) {
				c.done = true;
				return;
			}
			object current = c.routine.Current;
			// Only WaitForSeconds delays the resume here; anything else yielded resumes on the
			// next frame. A nested coroutine is therefore not waited for, and WaitForEndOfFrame
			// resumes a frame late, unlike Unity, which waits for the nested coroutine to finish
			// and resumes WaitForEndOfFrame within the same frame.
			c.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
				if (Time.time + 1e-5f >= c.resumeAt) Step(c);
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		static void DestroyDue() {
			foreach (var pending in pendingDestroys.ToList()) {
				if (pending.Value > Time.time + 1e-5f) continue;
				pendingDestroys.Remove(pending);
				if (pending.Key is GameObject go) {
					go.transform.SetParent(null, false);
					MarkDestroyed(go);
				} else if (pending.Key is Component c) {
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}
	}

	public static class Time {
		internal static float frameDelta;
		internal static bool inFixedStep;
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// fixedDeltaTime here is fixed at 0.02 and has no setter, unlike Unity, where it can be
		/// set.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.fixedStep; } }
		/// <summary>The fixed step inside FixedUpdate, else the frame's scaled time.</summary>
		public static float deltaTime { get { return inFixedStep ? Engine.fixedStep : frameDelta; } }
		internal static void Reset() {
			time = fixedTime = frameDelta = unscaledDeltaTime = 0;
			timeScale = 1;
			inFixedStep = false;
		}
	}
}
