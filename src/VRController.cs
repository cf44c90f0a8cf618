using UnityEngine;

/// <summary>
/// Settings of the headset camera, read through cs once the object has woken.
/// </summary>
public class VRController : MonoBehaviour {

	public static VRController cs;

	public float FOV = 90f;
	public float NCP = 0.5f;
	public float FCP = 35000f;

	void Awake () {
		cs = this;
	}
}
