/*
 * Any collider entering this trigger sets the fade overlay to opaque black and activates it with a
 * 0.5 s delay.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.VR;
using Object = UnityEngine.Object;

public class TriggerEnterCheck : MonoBehaviour {
	public FadeScript fs;

	void OnTriggerEnter(Collider other){
		fs.img.color = new Color(0f, 0f, 0f, 1f);
		fs.Delay = 0.5f;
		fs.bDoIt = true;
		fs.gameObject.SetActive(true);
	}
}
