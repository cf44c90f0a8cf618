/*
 * Every new sequence goes through setSequence, which clears any playback, shows the first image
 * and, if asked, steps through the rest. LoadSequencesInQueud loads sequences ahead of time, and
 * they are picked later by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays image sequences from Resources folders frame by frame on this object's renderer.
/// </summary>
public class Playback : MonoBehaviour {

	public float framesPerSecond = 25f;
	public int frames;

	private List<Texture2D[]> queue = new List<Texture2D[]>();
	private Texture2D[] sequence;
	private Coroutine playing;

	public void LoadSequencesInQueud(string folder) {
		queue.Add(Resources.LoadAll<Texture2D>(folder));
	}

	public void LoadSequence(string folder, bool play) {
		setSequence(Resources.LoadAll<Texture2D>(folder), play);
	}

	public void PlaySequenceById(int id) {
		// id counts LoadSequencesInQueud calls from 0; an id past the queue throws.
		setSequence(queue[id], true);
	}

	public void Clear() {
		if (playing != null) {
			StopCoroutine(playing);
		}
		playing = null;
		sequence = null;
		frames = 0;
	}

	void setSequence(Texture2D[] images, bool play) {
		Clear();
		sequence = images;
		frames = images.Length;
		if (frames > 0) {
			GetComponent<Renderer>().material.mainTexture = images[0];
		}
		if (play) {
			playing = StartCoroutine(playSequence());
		}
	}

	IEnumerator playSequence() {
		for (int i = 0; i < sequence.Length; i++) {
			GetComponent<Renderer>().material.mainTexture = sequence[i];
			yield return new WaitForSeconds(1f / framesPerSecond);
		}
		// playing is reset after the last frame so that a later Clear does not stop a finished
		// coroutine.
		playing = null;
	}
}
