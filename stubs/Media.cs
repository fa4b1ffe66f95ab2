// Stand-in for the Unity engine: animation, animator, audio, particles and renderers. Nothing is
// drawn or heard; each keeps the state the scripts read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public sealed class AnimationCurve {
		readonly List<KeyValuePair<float, float>> keys = new List<KeyValuePair<float, float>>();
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			var c = new AnimationCurve();
			c.keys.Add(new KeyValuePair<float, float>(timeStart, valueStart));
			c.keys.Add(new KeyValuePair<float, float>(timeEnd, valueEnd));
			return c;
		}
		internal float lastTime { get { return keys.Last().Key; } }
		public float Evaluate(float time) {
			if (time <= keys[0].Key) return keys[0].Value;
			for (int i = 1; i < keys.Count; i++) {
				if (time <= keys[i].Key) {
					var a = keys[i - 1];
					var b = keys[i];
					return a.Value + (b.Value - a.Value) * (time - a.Key) / (b.Key - a.Key);
				}
			}
			return keys.Last().Value;
		}
	}

	public sealed class AnimationClip : Object {
		internal readonly List<Tuple<string, string, AnimationCurve>> curves = new List<Tuple<string, string, AnimationCurve>>();
		public bool legacy { get; set; }
		public float length { get; set; }
		/// <summary>Only "localPosition.x", ".y" and ".z" of a Transform are animated.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			// The type argument is ignored and only the path, property name and curve are kept,
			// whereas Unity uses the type to find the component whose property the curve drives.
			curves.Add(Tuple.Create(relativePath, propertyName, curve));
			length = Math.Max(length, curve.lastTime);
		}
	}

	public sealed class AnimationState {
		internal AnimationClip clip;
		internal bool playing;
		public string name { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>Plays clips by name; a clip runs from 0 and stops after its length.</summary>
	public sealed class Animation : Behaviour, IEnumerable {
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName) {
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = WrapMode.Default });
		}
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return states.Any(s => s.playing); } }
		public bool IsPlaying(string name) { return this[name]?.playing == true; }

		/// <summary>Stops the others; a clip already playing goes on without rewinding.</summary>
		public bool Play(string animation) {
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) {
				if (s != state) Rewind(s);
			}
			if (!state.playing) {
				state.playing = true;
				state.time = 0;
			}
			return true;
		}
		/// <summary>
		/// Switches at once, as Play does, unlike Unity, where CrossFade blends from the current
		/// clip into the new one over a fade length.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { states.ForEach(Rewind); }
		public void Stop(string name) {
			if (this[name] != null) Rewind(this[name]);
		}
		static void Rewind(AnimationState s) {
			s.playing = false;
			s.time = 0;
		}
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		internal override void OnCloned() {
			states = states.Select(s => new AnimationState { clip = s.clip, name = s.name, speed = s.speed, wrapMode = s.wrapMode }).ToList();
		}

		internal void Advance(float deltaTime) {
			foreach (AnimationState s in states.Where(s => s.playing).ToList()) {
				s.time += deltaTime * s.speed;
				Sample(s, Math.Min(s.time, s.length));
				if (s.time >= s.length) {
					if (s.wrapMode == WrapMode.Loop) s.time %= s.length;
					else if (s.wrapMode != WrapMode.ClampForever) Rewind(s);
				}
			}
		}

		void Sample(AnimationState s, float t) {
			foreach (var c in s.clip.curves) {
				Transform target = transform;
				foreach (string part in c.Item1.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
					target = target.children.First(ch => ch.name == part);
				}
				Vector3 p = target.localPosition;
				float v = c.Item3.Evaluate(t);
				if (c.Item2.EndsWith(".x")) p.x = v;
				else if (c.Item2.EndsWith(".y")) p.y = v;
				else p.z = v;
				target.localPosition = p;
			}
		}
	}

	public struct AnimatorStateInfo {
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>
	/// Parameters, speed and look-at values. There is no state machine: the host or a test sets the
	/// current state with Play, as the controller asset would.
	/// </summary>
	public sealed class Animator : Behaviour {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		public float speed { get; set; } = 1;
		public Vector3 lookAtPosition { get; private set; }
		public float lookAtWeight { get; private set; }

		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void Play(string stateName) { state = stateName; }
		/// <summary>
		/// layerIndex is ignored and every layer reports the single state set by Play, whereas
		/// Unity's Animator keeps a separate current state for each layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
		public void SetLookAtPosition(Vector3 position) { lookAtPosition = position; }
		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
		internal override void OnCloned() { parameters = new Dictionary<string, object>(parameters); }
	}

	public sealed class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Plays until its clip's length has passed; without a clip, for the rest of the frame.</summary>
	public sealed class AudioSource : Behaviour {
		float delay = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public float time { get; set; }

		public void Play() {
			isPlaying = true;
			time = 0;
			delay = -1;
		}
		public void PlayDelayed(float delay) {
			Stop();
			this.delay = delay;
		}
		public void Stop() {
			isPlaying = false;
			time = 0;
			delay = -1;
		}
		internal void Advance(float deltaTime) {
			if (delay >= 0) {
				delay -= deltaTime;
				if (delay < 0) Play();
				return;
			}
			if (!isPlaying) return;
			// Time runs at the frame's rate whatever pitch is, unlike Unity, where a higher pitch
			// plays the clip faster and so ends it sooner.
			time += deltaTime;
			if (clip == null || time >= clip.length) Stop();
		}
	}

	public sealed class AudioListener : Behaviour {
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1;
	}

	public sealed class ParticleSystem : Component {
		float size = 1, spin;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public MainModule main { get { return new MainModule { system = this }; } }

		public struct MinMaxCurve {
			public float constant;
			public static implicit operator MinMaxCurve(float value) { return new MinMaxCurve { constant = value }; }
		}
		public struct MainModule {
			internal ParticleSystem system;
			public MinMaxCurve startSize { get { return system.size; } set { system.size = value.constant; } }
			public MinMaxCurve startRotation { get { return system.spin; } set { system.spin = value.constant; } }
		}
	}

	public sealed class Material : Object {
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
		/// <summary>
		/// materials starts empty and has no tie to material, whereas in Unity material is the
		/// first entry of materials.
		/// </summary>
		public Material[] materials { get; set; } = new Material[0];
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class LineRenderer : Renderer {
		Vector3[] points = new Vector3[0];
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public int numPositions {
			get { return points.Length; }
			set { Array.Resize(ref points, value); }
		}
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}
}
