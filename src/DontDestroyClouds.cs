using UnityEngine;
using UnityEngine.UI;

public class DontDestroyClouds : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Applies to the whole root GameObject, so it survives scene loads.
        DontDestroyOnLoad(this);
    }
}
