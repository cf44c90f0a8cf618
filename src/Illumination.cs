using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Lights of the ride. Light 1 is the first of the list and 0 means every light; colour is an
/// index in the palette.
/// </summary>
public class Illumination : MonoBehaviour {

	public Light[] lights;
	public Color[] colors;

	public void setIllumination(int light, int color, float intensity, float time, float delay = 0) {
		StartCoroutine(delaySetIllumination(light, color, intensity, time, delay));
	}

	IEnumerator delaySetIllumination(int light, int color, float intensity, float time, float delay) {
		yield return new WaitForSeconds(delay);
		for (int i = 0; i < lights.Length; i++) {
			if (light == 0 || light == i + 1) {
				Light target = lights[i];
				target.color = colors[color];
				DOTween.To(() => target.intensity, x => target.intensity = x, intensity, time);
			}
		}
	}
}
