using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home canvas of the Cardboard version: its button starts the experience with the typed name.
/// </summary>
public class HomeScript : MonoBehaviour {

	public Init initObject;
	public InputField nameInput;

	public void startExperience() {
		initObject.InitializeExperience(nameInput.text);
	}
}
