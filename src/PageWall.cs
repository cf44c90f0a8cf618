/*
 * After an optional delay, writes the username from the scene's Search component into a TextMesh,
 * followed by a fixed French caption.
 */
using UnityEngine;
using System.Collections;

public class PageWall : MonoBehaviour {

	public GameObject photoArea;
	public GameObject usernameMesh;

	Search SC;
    
	public void initPhotoArea(float delay = 0) {
		StartCoroutine(setPhotoArea(delay));
	}

    IEnumerator setPhotoArea(float delay = 0) {
    	yield return new WaitForSeconds(delay);
    	usernameMesh.GetComponent<TextMesh>().text = SC.getUsername() + " a partagé une photo.";
    }
    void Start () {
		// SC is set here, so setPhotoArea relies on Start having run before its delay ends.
		SC = (Search) GameObject.Find("SearchObject").GetComponent(typeof(Search));
	}
}
