using System.Collections;
using UnityEngine;

public class Narration : MonoBehaviour {

	public MovableScript firstMistake;

	string[] texts = new string[3] { "Liar: Testing string 1 2 3 ", "Liar: Hellooo :) ", "Liar: Welcome to !!!!!!!!!!"};

	// Use this for initialization
	void Start () {
		StartCoroutine ("AutoType");
	}
	
	// Update is called once per frame
	void Update () {

		if (firstMistake.hit) {
			// Clearing nulls every entry, so only the first slot holds text afterwards and the
			// third stays null.
			System.Array.Clear(texts, 0, texts.Length);

			texts[0] = "oh! Nooooo";
			texts[1] = string.Empty;

			// The typing still under way is stopped, so the new line is typed alone.
			StopCoroutine ("AutoType");
			StartCoroutine ("AutoType");
			// MovableScript raises the flag once per mistake; resetting it makes the rewrite and the
			// coroutine restart run once.
			firstMistake.hit = false;
		}
		Debug.Log (firstMistake.hit);

	}

	/// <summary>
	/// Types each line of texts into the Text on this object one character at a time, pausing
	/// between lines and passing over empty or null entries.
	/// </summary>
	IEnumerator AutoType () {
		UnityEngine.UI.Text label = GetComponent<UnityEngine.UI.Text> ();
		foreach (string line in texts) {
			if (string.IsNullOrEmpty (line)) {
				continue;
			}
			label.text = string.Empty;
			foreach (char letter in line) {
				label.text += letter;
				yield return new WaitForSeconds (0.05f);
			}
			yield return new WaitForSeconds (1.5f);
		}
	}

}
