using UnityEngine;
using UnityEngine.UI;

public class CubeRotation : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Turns 4 degrees per second about each axis, independent of frame rate.
        this.transform.Rotate((Vector3.one*4f)*Time.deltaTime);
	}
}
