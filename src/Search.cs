/*
 * Collects a search name into a UI InputField from three sources: a physical keyboard, an
 * on-screen letter pad (addLetterToInput) or a VR keyboard (KeyboardInput). Once the name is
 * confirmed, it sends the name to WebServiceBing and starts the intro sequence of voice clips and
 * hologram displays. Init must run before Update, because Update dereferences NC, voice and HL.
 * The started flag allows one confirmation per session. reset clears that flag, and
 * OnLevelWasLoaded calls reset, because DontDestroyOnLoad keeps this component and its state alive
 * across scene loads. The testCase flag is set by the typing coroutines or by the VR enter key,
 * and Update consumes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Search : MonoBehaviour {
  private static bool created = false;
	
	public GameObject KeyboardObject;
	public GameObject input;
	public GameObject webcam;
	public string url = "http://203.0.113.10/vrapp/";

	/// <summary>
	/// Holds the confirmed search name; starts as a fixed placeholder name and is overwritten when
	/// a typed name is confirmed.
	/// </summary>
	private string username = "Clark Kent";
	/// <summary>
	/// Fallback used by searchName and getUsername whenever the name is empty; copied from username
	/// in Awake and in reset.
	/// </summary>
	private string defaultName;

	/// <summary>
	/// Gates the confirm paths in Update and every branch of addLetterToInput; the "Go" token
	/// clears it and reset sets it again.
	/// </summary>
	private bool searchEnable = true;
	private int textureMaxHeight = 1500;
	private int textureMaxWidth = 1024;
	
	public GameObject spriteObject1;
	public GameObject spriteObject2;
	public GameObject spriteObject3;

	public Texture2D defaultTexture1;
	public Texture2D defaultTexture2;
	public Texture2D defaultTexture3;
	
	public GameObject canvasUI;
  
  private NavigationController NC;
	private Voice voice;
	private Sound sound;
	public Init init;
	private PlayerLookingAt PLA;

	public bool inited;
	/// <summary>
	/// Set by any confirm path (and by F4) so a second Return, Valider or testCase cannot start
	/// another search until reset clears it.
	/// </summary>
	private bool started;
	/// <summary>
	/// Request flag that tells Update to confirm whatever is in the field on the next frame.
	/// </summary>
	private bool testCase;

	public GameObject OVRCameraRig;
	
	private Hologram HL;
	private ChangeScene CS;
	private Zone1 z1;
	
	private InputField inputField;
	private bool isCaps;
	
  void Awake() {
      // Captures the default before any confirmation can change username.
      defaultName = username;
      DontDestroyOnLoad(this);
  }
  
  /// <summary>
  /// Unity passes the build index; after subtracting 1 the check fires for index 1, e.g. level 1
  /// becomes 0 and, with NC.step still 0, the persisted state is reset.
  /// </summary>
  private void OnLevelWasLoaded(int level) {
		if(inited){
			level = level - 1;
			if(level == 0 && NC.step == 0){
				reset();
			}
		}
  }

  public string getUrl() {
      return url;
  }

	/// <summary>
	/// Looks up the shared components on the scene object named "GameObject", and Hologram on
	/// NC.user; the keyboard mesh is shown only when not running on Cardboard.
	/// </summary>
	public void Init(){
		GameObject _GameObject = GameObject.Find ("GameObject");
		NC = (NavigationController)_GameObject.GetComponent (typeof(NavigationController));
		HL = (Hologram)NC.user.GetComponent (typeof(Hologram));
		CS = (ChangeScene)_GameObject.GetComponent (typeof(ChangeScene));
		z1 = (Zone1)_GameObject.GetComponent (typeof(Zone1));
		voice = (Voice)_GameObject.GetComponent (typeof(Voice));
		sound = (Sound)_GameObject.GetComponent (typeof(Sound));
		PLA = (PlayerLookingAt)_GameObject.GetComponent (typeof(PlayerLookingAt));
		
		inputField = input.GetComponent<InputField>();
		if(!init.isCardboard){
			KeyboardObject.GetComponent<MeshRenderer>().enabled = true;
		}

	}

	/// <summary>
	/// Same lookups as Init() but leaves the keyboard renderer alone and instead types the given
	/// name into the field automatically.
	/// </summary>
	public void Init(string name){
		GameObject _GameObject = GameObject.Find ("GameObject");
		NC = (NavigationController)_GameObject.GetComponent (typeof(NavigationController));
		HL = (Hologram)NC.user.GetComponent (typeof(Hologram));
		CS = (ChangeScene)_GameObject.GetComponent (typeof(ChangeScene));
		z1 = (Zone1)_GameObject.GetComponent (typeof(Zone1));
		voice = (Voice)_GameObject.GetComponent (typeof(Voice));
		sound = (Sound)_GameObject.GetComponent (typeof(Sound));
		PLA = (PlayerLookingAt)_GameObject.GetComponent (typeof(PlayerLookingAt));
		
		inputField = input.GetComponent<InputField>();
		
		StartCoroutine ("FillSearch",name);
	}
	
	/// <summary>
	/// Waits 3.5 s, appends one character every 0.05 s, waits 0.25 s, then sets testCase so Update
	/// confirms; a 5-letter name finishes after 3.5 + 0.25 + 0.25 = 4.0 s.
	/// </summary>
	IEnumerator FillSearch(string name){
		yield return new WaitForSeconds(3.5f);
		char[] testArray = name.ToCharArray();
		
		for (int i = 0; i < testArray.Length; i++){
			input.GetComponent<InputField>().text += testArray[i];
			yield return new WaitForSeconds(0.05f);
		}
		
		yield return new WaitForSeconds(0.25f);
		testCase = true;
	}
	
	/// <summary>
	/// Types a fixed name with the same timing; KeyboardInput starts this when enter is pressed on
	/// an empty field.
	/// </summary>
	IEnumerator FillSearch2(){
		string[] testArray = {"C","l","a","r","k"," ","K","e","n","t"};
		
		for (int i = 0; i < testArray.Length; i++){
			input.GetComponent<InputField>().text += testArray[i];
			yield return new WaitForSeconds(0.05f);
		}
		
		yield return new WaitForSeconds(0.25f);
		testCase = true;
	}

	

	void Start(){

	}

  public void reset() {
		textureMaxHeight = 1500;
		textureMaxWidth  = 1024;

		searchEnable = true;
    username = "Clark Kent";
		defaultName = username;

    input.transform.GetComponent<InputField>().text = string.Empty;

		inited = true;
		started = false;
  }

	void Update () {
		if(searchEnable && !started){
			// F5 confirms with an empty name, so searchName falls back to defaultName; the shield
			// is shown with false here, unlike the typed-name paths.
			if(Input.GetKeyDown(KeyCode.F5) && !started){
				NC.step = 0;
				started = true;
				searchName (string.Empty);
				voice.playSoundById(1,0.0f);
        voice.playSoundById(2,5.0f);
				HL.displayShieldById(1, 0f, false);
				HL.hideHologram(0f);
        HL.displayScreenById(2, 8f);
			}
			
			
			if(Input.GetKeyDown(KeyCode.Return) && !started){
				// Only an empty field or a single space is rejected; otherwise the field is
				// focused and tinted blue so the user can type.
				if(input.transform.GetComponent<InputField>().text != string.Empty && input.transform.GetComponent<InputField>().text != " "){
					NC.step = 0;
					started = true;
					username = input.transform.GetComponent<InputField>().text;
					searchName (username);
					voice.playSoundById(1,0.0f);
       	 voice.playSoundById(2,5.0f);
					HL.displayShieldById(1, 0f, true);
					HL.hideHologram(0f);
	        HL.displayScreenById(2, 8f);
				} else if(!input.transform.GetComponent<InputField>().isFocused){
					input.transform.GetComponent<InputField>().Select();
					if(input.transform.GetComponent<InputField>().isFocused){
						// The tint is applied only if Select focused the field in this same frame.
						input.transform.GetComponent<Image>().color = new Color(0.25f, 0.6f, 1.0f);
					}
				}
			}
			
			// If the field is empty, testCase stays set and this branch re-runs every frame until
			// text appears; on success it also enables the pointer and hides the VR keyboard.
			if(testCase && !started){
				if(input.transform.GetComponent<InputField>().text != string.Empty && input.transform.GetComponent<InputField>().text != " "){
					NC.step = 0;
					started = true;
					username = input.transform.GetComponent<InputField>().text;
					searchName (username);
					voice.playSoundById(1,0.0f);
					PLA.setPointer(true);
        			voice.playSoundById(2,5.0f);
					HL.displayShieldById(1, 0f, true);
					HL.hideHologram(0f);
	        		HL.displayScreenById(2, 8f);
						KeyboardObject.GetComponent<MeshRenderer>().enabled = false;
					testCase = false;
				} else if(!input.transform.GetComponent<InputField>().isFocused){
					input.transform.GetComponent<InputField>().Select();
					if(input.transform.GetComponent<InputField>().isFocused){
						input.transform.GetComponent<Image>().color = new Color(0.25f, 0.6f, 1.0f);
					}
				}
			}

		}

		// F4 jumps to scene2 regardless of searchEnable and marks the session started so no search
		// can begin afterwards.
		if(Input.GetKeyDown(KeyCode.F4)){
			started = true;
			CS.changeSceneByName("scene2",1.0f, 0, 0.0f);
		}

		if(Input.GetKeyDown(KeyCode.F1)){

		}
		
		
		
		// F8 toggles the webcam: it disables an active camera, or activates it and schedules a
		// photo 2 s later.
		if (Input.GetKeyDown(KeyCode.F8)){
			if(webcam.activeInHierarchy){
				webcam.GetComponent<WebCamPhotoCamera>().disableCamera();
			} else {
				webcam.SetActive(true);
				webcam.GetComponent<WebCamPhotoCamera>().TakePhoto(2f);
			}
		}
	}




	/// <summary>
	/// Letter-pad tokens; any string that is not one of the six command tokens is appended
	/// verbatim, so multi-character keys are allowed.
	/// </summary>
	public void addLetterToInput(string letter){
		if(searchEnable){
			if(letter != "Valider" && letter != "SPACE" && letter != "Supprimer" && letter != "Go" && letter != "page1" && letter != "page2"){
				input.transform.GetComponent<InputField>().text += letter;
			}
			else if (letter == "SPACE"){
				input.transform.GetComponent<InputField>().text += " ";
			}
			else if (letter == "Supprimer") {
				if(input.transform.GetComponent<InputField>().text.Length > 0){
					input.transform.GetComponent<InputField>().text = input.transform.GetComponent<InputField>().text.Substring(0, input.transform.GetComponent<InputField>().text.Length - 1);
				}
			}
			else if (letter == "Go") {
				// "Go" locks all further pad input until reset and starts level 0.
				searchEnable = false;
				HL.hideHologram(0f);
				NC.startLevel(0);
			}
			else if (letter == "page1") {
				z1.selectPage(0);
			}
			else if (letter == "page2") {
				z1.selectPage(1);
			}
			else if ((letter == "Valider") && !started && (input.transform.GetComponent<InputField>().text != string.Empty) && (input.transform.GetComponent<InputField>().text != " ")) {
				NC.step = 0;
				started = true;
				username = input.transform.GetComponent<InputField>().text;
				searchName(username);
				voice.playSoundById(1,0.0f);
       	 voice.playSoundById(2,5.0f);
				HL.displayShieldById(1, 0f, true);
				HL.hideHologram(0f);
        HL.displayScreenById(2, 8f);
			}
		}
	}
	
	
  /// <summary>
  /// An empty name is replaced by defaultName; the request goes to the WebServiceBing component on
  /// this same GameObject.
  /// </summary>
  private void searchName(string name) {
    if (name == string.Empty)
    {
      name = defaultName;
    }
				
    transform.GetComponent<WebServiceBing>().MakeRequest(name);
  }
	
	public string getUsername(){
    string t = username;
    if(t == string.Empty){
      t = defaultName;
    }
		return t;
	}
	
	public void setUsername(string name){
		username = name;
	}


	/// <summary>
	/// VR keyboard handler; shift affects only the next key, e.g. shift then "," appends "!", and
	/// any other shifted key is upper-cased.
	/// </summary>
	public void KeyboardInput(string key){
		if(key == "enter"){
			if(inputField.text == string.Empty){
				StartCoroutine ("FillSearch2");
			} else {
				// A non-empty field is confirmed on the next Update via the testCase path.
				testCase = true;
			}
		}
		else if(key == "shift"){
			isCaps = true;
		}
		else if(key == "space"){
			inputField.text += " ";
		}
		else if(key == "delete"){
			if(inputField.text.Length > 0){
				inputField.text = inputField.text.Remove(inputField.text.Length - 1);
			}
		}
		else if(isCaps){
			if(key == ","){
				inputField.text += "!";
			} else if(key == "."){
				inputField.text += "?";
			} else if(key == ":"){
				inputField.text += "/";
			}
			else {
				inputField.text += key.ToUpper();
			}
			isCaps = false;
		} else {
			inputField.text += key;
		}
		
	}
}
