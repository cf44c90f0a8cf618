using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.VR;

public class UILookAtCamera : MonoBehaviour {
	public Camera cam;
	public bool autoRotate;

	// Use this for initialization
	void Start () {
		DOTween.Init ();
		if (autoRotate) {
			transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 180, 0);
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (autoRotate) {
			transform.LookAt(cam.transform.position);
			// rotation.x is a quaternion component, not an angle in degrees.
			adaptRotation(cam.transform.rotation.x);
		}
	}

	private void adaptRotation(float rotX){
		// Maps -0.2..0.2 to 10..30. Example: 0 gives 20, 0.1 gives 25.
		float pos = ConvertRange(-0.2f, 0.2f, 10, 30, rotX);
		// Outside the open range 10..30 the height keeps its last value.
		if(pos < 30 && pos > 10){
			transform.DOLocalMoveY(pos,0f);
		}
	}

	public static float ConvertRange(float originalStart, float originalEnd, float newStart, float newEnd, float value){
		//To convert range we need to multiply difference of new range per the entiere diffenrence of the old range. Wow. Bad to read. :/
		//Our range is 0 to 1 -> it's the factor of convertion.
		float scale = (newEnd - newStart) / (originalEnd - originalStart);
		
		//Offset than add to original to give us the final value.
		return newStart + ((value - originalStart) * scale);
	}
}
