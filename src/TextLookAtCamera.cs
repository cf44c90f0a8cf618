/*
 * Picks the Cardboard camera if its gaze pointer exists, otherwise the OVR eye camera, and turns
 * this object toward it every frame; the first child is flipped 180° so it reads front-on.
 */
using UnityEngine;

public class TextLookAtCamera : MonoBehaviour {
	private Camera cam;

	// Use this for initialization
	void Start () {
		if(GameObject.Find("User/GoogleCardboardCameraRig/GvrMain/Head/Gaze Pointer")){
			cam = GameObject.Find("User/GoogleCardboardCameraRig/GvrMain/Head/Main Camera").GetComponent<Camera>();
		} else {
			cam = GameObject.Find("User/OVRCameraRig/TrackingSpace/CenterEyeAnchor").GetComponent<Camera>();
		}

		transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 180, 0);
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(cam.transform.position);
	}
}
