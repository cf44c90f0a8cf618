/*
 * Waits delayBeforeLoad seconds, then loads sceneToLoad asynchronously and logs how long the load
 * took in real time.
 */
using UnityEngine;
using System.Collections;

public class StartupSample : MonoBehaviour {

	public float delayBeforeLoad;
	public string sceneToLoad = "";

	// Use this for initialization
	void Start () {
		StartCoroutine(DelayedSceneLoad());
	}
	
	IEnumerator DelayedSceneLoad() {
		// Waits one frame before the delay starts.
		yield return 0;
		yield return new WaitForSeconds(delayBeforeLoad);
		
		Debug.Log ("[LoadLevel] " + sceneToLoad + " Time: " + Time.time);
    
		float startTime = Time.realtimeSinceStartup;
		AsyncOperation async = Application.LoadLevelAsync(sceneToLoad);
    
		yield return async;
		Debug.Log("[SceneLoad] Completed: " + (Time.realtimeSinceStartup - startTime).ToString("F2") + " sec(s)");
	}
}
