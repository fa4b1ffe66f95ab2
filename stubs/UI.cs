// Stand-in for the Unity engine: UI, events, scenes and the standard image effects.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction l in listeners.ToArray()) l(); }
	}
	public class UnityEvent<T0> {
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg); }
	}
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public bool IsActive() { return isActiveAndEnabled; }
	}

	public sealed class Image : Graphic {
		public float fillAmount { get; set; } = 1;
	}

	public sealed class Text : Graphic {
		public string text { get; set; } = "";
	}

	public class Selectable : Behaviour {
		public bool interactable { get; set; } = true;
	}

	public sealed class Button : Selectable {
		public UnityEvent onClick { get; } = new UnityEvent();
	}

	/// <summary>onValueChanged fires when the value changes.</summary>
	public sealed class Slider : Selectable {
		float current;
		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
		public float value {
			get { return current; }
			set {
				// Unlike Unity, which clamps a slider's value to its minValue and maxValue range,
				// this stub stores any float as given.
				if (current == value) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public sealed class Toggle : Selectable {
		bool on;
		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();
		public bool isOn {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public sealed class Dropdown : Selectable {
		int current;
		public class OptionData {
			public string text { get; set; }
		}
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();
		public int value {
			get { return current; }
			set {
				// A value outside the options list is kept here, while Unity's Dropdown clamps it
				// to the option indices.
				if (current == value) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData { }
	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}
	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}
	public interface IDragHandler {
		void OnDrag(PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
	}
	public class AsyncOperation { }
	/// <summary>Loading makes the named scene active; its objects are not built.</summary>
	public static class SceneManager {
		static string active = "";
		public static Scene GetActiveScene() { return new Scene { name = active }; }
		/// <summary>
		/// The active scene changes at once here, while Unity finishes a LoadScene call in the next
		/// frame.
		/// </summary>
		public static void LoadScene(string sceneName) { active = sceneName; }
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			active = sceneName;
			return new AsyncOperation();
		}
	}
}

namespace UnityStandardAssets.ImageEffects {
	public class BlurOptimized : MonoBehaviour {
		public int blurIterations = 2;
		public float blurSize = 3;
	}
	public class Antialiasing : MonoBehaviour { }
	public class EdgeDetection : MonoBehaviour { }
	public class ColorCorrectionCurves : MonoBehaviour { }
	public class VignetteAndChromaticAberration : MonoBehaviour {
		public float intensity = 0.036f;
		public float blur;
		public float blurDistance = 2.5f;
	}
}
