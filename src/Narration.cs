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

			StartCoroutine ("AutoType");
			// Resetting the flag makes the rewrite and the coroutine restart run once per mistake
			// instead of every frame.
			firstMistake.hit = false;
		}
		Debug.Log (firstMistake.hit);

	}

}
