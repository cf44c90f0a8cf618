using UnityEngine;

/// <summary>
/// Gaze: while the pointer is on, the object hit by a ray from the look camera is handed to the
/// zone of the loaded scene, once each time it changes.
/// </summary>
public class PlayerLookingAt : MonoBehaviour {

	public GameObject reticle;
	public GameObject oldLookedResult;
	public float distance = 1000f;

	private bool pointer;

	public void setPointer(bool val) {
		pointer = val;
		reticle.SetActive(val);
	}

	void Update () {
		if (!pointer) {
			return;
		}
		GameObject lookCamera = GetComponent<NavigationController>().lookCamera;
		RaycastHit hit;
		if (lookCamera && Physics.Raycast(lookCamera.transform.position, lookCamera.transform.forward, out hit, distance)) {
			GameObject looked = hit.collider.gameObject;
			if (looked != oldLookedResult) {
				oldLookedResult = looked;
				// scene1 is build index 3, scene2 index 4
				if (Application.loadedLevel == 3) {
					// Zone1 takes only the pages named by their index, not the grid's "result<i>"
					int page;
					if (int.TryParse(looked.name, out page))
						GetComponent<Zone1>().lookAtResult(looked);
				} else if (Application.loadedLevel == 4) {
					GetComponent<Zone2>().lookAtResult(looked);
				}
			}
		}
	}
}
