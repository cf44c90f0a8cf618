using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the narration clips on one source, beside Sound; a clip is found by the two digits its
/// name starts with.
/// </summary>
public class Voice : MonoBehaviour {

	public AudioSource audioClipVoice;
	public UnityEngine.Object[] sounds;

	//CoRoutine
	public List<Coroutine> routineID = new List<Coroutine>();

	public void playSoundById(int id, float delay = 0f, bool loop = false) {
		Coroutine _routineID = StartCoroutine(delayPlaySound(id, delay, loop));
		routineID.Add(_routineID);
	}

	IEnumerator delayPlaySound(int id, float delay, bool loop) {
		yield return new WaitForSeconds(delay);
		audioClipVoice.clip = lookingForSoundById(id);
		audioClipVoice.loop = loop;
		audioClipVoice.Play();
	}

	AudioClip lookingForSoundById(int id) {
		AudioClip result = null;
		foreach (var o in sounds) {
			var t = (AudioClip) o;
			if (int.Parse (t.name.Substring (0, 2)) == id) {
				result = t;
			}
		}
		return result;
	}
}
