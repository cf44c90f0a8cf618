/*
 * Plays clips on five AudioSources chosen by a type index: 0 effect, 1 ambiance, 2 capsule, 3
 * effect2, 4 effect3. Each play, volume or pitch request runs in a coroutine that first waits its
 * delay. Clips are looked up in sounds by the two-digit number that starts each clip name. Fades
 * and ramps use DOTween tweens on the chosen source. A play kills any tween still running on that
 * source.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

public class Sound : MonoBehaviour {

	private struct DataStruct {
		public int id;
		public int type;
		public float delay;
		public bool loop;
		public float pitch;
		public float volume;
	}

	public AudioSource audioClipEffect;
	public AudioSource audioClipEffect2;
	public AudioSource audioClipEffect3;
	public AudioSource audioClipAmbiance;
	public AudioSource audioClipCapsule;
	/// <summary>
	/// Every entry must be an AudioClip whose name starts with two digits, because
	/// lookingForSoundById casts each entry and parses that prefix.
	/// </summary>
	public UnityEngine.Object[] sounds;

	private NavigationController NC;
	/// <summary>
	/// Multiplies the volume chosen at play time; tweens started by setVolume use their target
	/// value unscaled.
	/// </summary>
	private float globalSoundFactor = 1f;
	
	//CoRoutine
	public System.Collections.Generic.List<UnityEngine.Coroutine> routineID = new System.Collections.Generic.List<UnityEngine.Coroutine>();
	
	// Use this for initialization
	void Start ( ) {
		DOTween.Init();
		NC = (NavigationController)GameObject.Find("GameObject").GetComponent(typeof(NavigationController));
	}

	public void playSoundById(int id, int type = 0, float delay = 0.0f, bool loop = false, float pitch = 1f, float volume = -1f) {
		DataStruct dataClip = new DataStruct();
		dataClip.id = id;
		dataClip.type = type;
		dataClip.delay = delay;
		dataClip.loop = loop;
		dataClip.pitch = pitch;
		dataClip.volume = volume;

		Coroutine _routineID = StartCoroutine(delayPlaySound(id, type, delay, loop, pitch, volume));
		routineID.Add(_routineID);
	}
	
	IEnumerator delayPlaySound(int id, int type, float delay = 0.0f, bool loop = false, float pitch = 1, float volume = -1f){
		var audioClip = new AudioSource();
		switch (type) {
			case 0: audioClip = audioClipEffect; break;
			case 1: audioClip = audioClipAmbiance; break;
			case 2: audioClip = audioClipCapsule; break;
			case 3: audioClip = audioClipEffect2; break;
			case 4: audioClip = audioClipEffect3; break;
		}
		yield return new WaitForSeconds(delay);
		// Killing tweens on this source first keeps an older fade or ramp from overwriting the
		// volume set below.
		audioClip.DOKill();
		audioClip.clip = lookingForSoundById(id);
		audioClip.loop = loop;
		audioClip.pitch = pitch;

		// -1 is the sentinel for "use the per-id factor": id 6 with volume -1 and factor 1 plays
		// at 0.1, while volume 0.8 plays at 0.8.
		if(volume != -1){
			audioClip.volume = volume * globalSoundFactor;
		} else {
			audioClip.volume = getFactorBySound(id) * globalSoundFactor;
		}

		audioClip.Play();
	}
	
	/// <summary>
	/// Scans every entry and keeps the last one whose two-digit prefix equals id, e.g. a clip named
	/// "07..." matches id 7.
	/// </summary>
	AudioClip lookingForSoundById(int id){
		var result = new AudioClip();
		foreach (var o in sounds) {
			var t = (AudioClip) o;
			if (int.Parse (t.name.Substring (0, 2)) == id) {
				result = t;
			}
		}
		return result;
	}
	
	public void stop(int type){
		StartCoroutine (stopDelay(type));
	}
	
	/// <summary>
	/// Fades the source to 0 over 2 s and stops it when the fade ends; a play on the source before
	/// then cancels both. Volume stays 0 until the next play sets it.
	/// </summary>
	IEnumerator stopDelay(int type){
		var audioClip = new AudioSource();
		switch (type) {
			case 0: audioClip = audioClipEffect; break;
			case 1: audioClip = audioClipAmbiance; break;
			case 2: audioClip = audioClipCapsule; break;
			case 3: audioClip = audioClipEffect2; break;
			case 4: audioClip = audioClipEffect3; break;
		}
		
		audioClip.DOFade (0f, 2f).OnComplete (audioClip.Stop);
		yield return new WaitForSeconds (2f);
	}
	
	
	/// <summary>
	/// Tweens the source's volume to value over time seconds after waiting delay seconds.
	/// </summary>
	public void setVolume(int type, float value, float delay = 0, float time = 2f){
		// type : 0 == sound, 1 == ambiance, 2 == capsule
		StartCoroutine(delaySetVolume(type, value, delay, time));
	}
	
	IEnumerator delaySetVolume(int type, float value, float delay = 0, float time = 2f){
		yield return new WaitForSeconds(delay);
		switch (type) {
		case 0:
			DOTween.To(() => audioClipEffect.volume, x => audioClipEffect.volume = x, value, time);
			break;
		case 1:
			DOTween.To(() => audioClipAmbiance.volume, x => audioClipAmbiance.volume = x, value, time);
			break;
		case 2:
			DOTween.To(() => audioClipCapsule.volume, x => audioClipCapsule.volume = x, value, time);
			break;
		case 3:
			DOTween.To(() => audioClipEffect2.volume, x => audioClipEffect2.volume = x, value, time);
			break;
		case 4:
			DOTween.To(() => audioClipEffect3.volume, x => audioClipEffect3.volume = x, value, time);
			break;	
		}
	}
	
	/// <summary>
	/// Same as setVolume but ramps pitch.
	/// </summary>
	public void setPitch(int type, float value, float delay = 0, float time = 2f){
		// type : 0 == sound, 1 == ambiance, 2 == capsule
		StartCoroutine(delaySetPitch(type, value, delay, time));
	}
	
	IEnumerator delaySetPitch(int type, float value, float delay = 0, float time = 2f){
		yield return new WaitForSeconds(delay);
		switch (type) {
		case 0:
			DOTween.To(() => audioClipEffect.pitch, x => audioClipEffect.pitch = x, value, time);
			break;
		case 1:
			DOTween.To(() => audioClipAmbiance.pitch, x => audioClipAmbiance.pitch = x, value, time);
			break;
		case 2:
			DOTween.To(() => audioClipCapsule.pitch, x => audioClipCapsule.pitch = x, value, time);
			break;
		case 3:
			DOTween.To(() => audioClipEffect2.pitch, x => audioClipEffect2.pitch = x, value, time);
			break;
		case 4:
			DOTween.To(() => audioClipEffect3.pitch, x => audioClipEffect3.pitch = x, value, time);
			break;
		}
	}

	/// <summary>
	/// Default per-clip loudness for ids 0–15; any other id gets 1.
	/// </summary>
	private float getFactorBySound(int id){
		float factorResult = 1f;

		switch (id) {
			case 0: factorResult = 0.3f; break;
			case 1: factorResult = 0.5f; break;
			case 2: factorResult = 0.3f; break;
			case 3: factorResult = 0.5f; break;
			case 4: factorResult = 0.5f; break;
			case 5: factorResult = 0.3f; break;
			case 6: factorResult = 0.1f; break;
			case 7: factorResult = 0.3f; break;
			case 8: factorResult = 0.5f; break;
			case 9: factorResult = 2f; break;
			case 10: factorResult = 0.5f; break;
			case 11: factorResult = 0.5f; break;
			case 12: factorResult = 0.3f; break;
			case 13: factorResult = 0.3f; break;
			case 14: factorResult = 0.3f; break;
			case 15: factorResult = 0.5f; break;
		}
		return factorResult;
	}

	/// <summary>
	/// Linear remap, e.g. value 0.5 from 0–1 into 10–30 gives scale 20 and result 10 + 0.5 × 20 =
	/// 20.
	/// </summary>
	private float convertRange(float originalStart, float originalEnd, float newStart, float newEnd, float value){
		//To convert range we need to multiply difference of new range per the entiere diffenrence of the old range. Wow. Bad to read. :/
		//Our range is 0 to 1 -> it's the factor of convertion.
		float scale = (newEnd - newStart) / (originalEnd - originalStart);
		
		//Offset than add to original to give us the final value.
		return newStart + (value - originalStart) * scale;
	}
}
