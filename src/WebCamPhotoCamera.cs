using System.Collections;
using UnityEngine;

/// <summary>
/// Takes one photo of the visitor with the webcam and shows it on this object's renderer.
/// </summary>
public class WebCamPhotoCamera : MonoBehaviour {

	private WebCamTexture webCamTexture;

	public void TakePhoto(float delay = 0) {
		StartCoroutine(delayTakePhoto(delay));
	}

	IEnumerator delayTakePhoto(float delay) {
		yield return new WaitForSeconds(delay);
		webCamTexture = new WebCamTexture();
		webCamTexture.Play();
		// The camera gives its first frame on the next one.
		yield return null;
		Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);
		photo.SetPixels(webCamTexture.GetPixels());
		photo.Apply();
		GetComponent<Renderer>().material.mainTexture = photo;
		webCamTexture.Stop();
	}

	public void disableCamera() {
		StopAllCoroutines();
		if (webCamTexture != null) {
			webCamTexture.Stop();
		}
		gameObject.SetActive(false);
	}
}
