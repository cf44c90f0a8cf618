using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using SWS;
using DG.Tweening;

/// <summary>
/// Drives the experience life cycle. Start caches sibling components and loads "scene0". A later
/// scene load runs the setup, either through the Cardboard canvas or through Delayed. While
/// resetEnable is true, a central tap opens a pause alert, and answering "Non" stops everything and
/// restarts.
/// </summary>
public class Init : MonoBehaviour {

    public GameObject FadeCanvas;

    /// <summary>
    /// Filled once in Start. IT and HL are read from NC.user, so NC must already have its user
    /// assigned when Start runs.
    /// </summary>
    ChangeScene CS;
    NavigationController NC;
    Search SC;
    Interface IT;
    Hologram HL;
    Illumination IL;
    /// <summary>
    /// Stops OnLevelWasLoaded from running setup twice; restart and DisableAllForReset clear it so
    /// the next cycle can set up again.
    /// </summary>
    bool inited;
    /// <summary>
    /// Taps open the pause alert only while this is true; reset turns it on, while restart and the
    /// "Non" answer turn it off.
    /// </summary>
    bool resetEnable;
    public bool isCardboard;
    public GameObject CardboardCanvas;
    /// <summary>
    /// Start overwrites this rect. Rect's xMin/xMax setters keep the opposite edge fixed, so the
    /// final assignments leave it spanning .1 to .9 with width and height .8, whatever the screen
    /// size.
    /// </summary>
    Rect bounds = new Rect(new Vector2( .1f, .9f), new Vector2(.1f, .9f));

    int count = 0;
    
	// Use this for initialization
	void Start () {
        // Must run before any tween, since reset later calls DOTween.KillAll.
        DOTween.Init();
        CS = (ChangeScene)gameObject.GetComponent(typeof(ChangeScene));
        IL = (Illumination)gameObject.GetComponent(typeof(Illumination));
        NC = (NavigationController)gameObject.GetComponent(typeof(NavigationController));
        SC = (Search)GameObject.Find("SearchObject").GetComponent(typeof(Search));
        IT = (Interface)NC.user.GetComponent(typeof(Interface));
        HL = (Hologram)NC.user.GetComponent(typeof(Hologram));

        GameObject cardFind = GameObject.Find("Cardboard Canvas");
        // The canvas is optional; when present it receives this component through initObject.
        if (cardFind)
        {
            HomeScript home = cardFind.GetComponent<HomeScript>();
            home.initObject = this;
        }

        CS.changeSceneByName("scene0", 1f);

        bounds.width = Screen.width * .9f;
        bounds.height = Screen.height * .9f;

        bounds.xMin = .1f;
        bounds.xMax = .9f;
        bounds.yMin = .1f;
        bounds.yMax = .9f;
    }

    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled object stops receiving alert
        // answers.
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent += AlertResponse;
    }

    void OnDisable()
    {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= AlertResponse;
    }

    void AlertResponse(string response)
    {
        // Only the negative button reacts; any other answer leaves the experience running.
        if(response == "Non")
        {
            resetEnable = false;
            DisableAllForReset();
        }
    }

    IEnumerator FadeIn()
    {
        // Cardboard hides the fade at once; otherwise it waits first.
        if (!isCardboard) yield return new WaitForSeconds(2.25f);

        FadeCanvas.SetActive(false);
    }

    void DisableAllForReset()
    {
        // Clearing the inited flags first lets the other components see the stop before their
        // coroutines are cut.
        inited = false;
        NC.setInited(false);
        SC.inited = false;
        IT.inited = false;
        AudioSource[] audios = GameObject.FindObjectsOfType<AudioSource>();

        SC.StopAllCoroutines();


        var mysound = GetComponent<Sound>();
        var voice = GetComponent<Voice>();
        var soundRoutines = mysound.routineID;
        foreach (var coroutine in soundRoutines)
        {
            if (coroutine != null)
            {
                mysound.StopCoroutine(coroutine);
                print("AHHSD");
            }
            
        }
        // A fresh list drops the stopped handles so a later stop pass does not revisit them.
        mysound.routineID = new List<Coroutine>();

        soundRoutines = voice.routineID;
        foreach (var coroutine in soundRoutines)
        {
            if (coroutine != null)
            {
                voice.StopCoroutine(coroutine);
                print("AHHSD");
            }
        }
        voice.routineID = new List<Coroutine>();



        navMove navigate = GameObject.Find("User").GetComponent<navMove>();
        if (navigate != null)
        {
            navigate.StopAllCoroutines();
        }
        

        foreach(AudioSource source in audios)
        {
            source.clip = null;
        }

        // This stops this component's own coroutines as well. That is why restart is called
        // afterwards, so its delayRestart starts cleanly.
        MonoBehaviour[] mscripts = this.GetComponents<MonoBehaviour>();

        foreach(MonoBehaviour me in mscripts)
        {
            me.StopAllCoroutines();
        }
        

        mscripts = GameObject.Find("SearchObject").GetComponents<MonoBehaviour>();

        foreach(MonoBehaviour masc in mscripts)
        {
            masc.StopAllCoroutines();
        }

        restart();
    }

    // Update is called once per frame
    void Update () {
        // Only taps strictly inside the middle 80% on both axes count. On a 1000-pixel-wide
        // screen, x must be between 100 and 900.
        if (Input.GetMouseButtonDown(0) && resetEnable)
        {
            if (Input.mousePosition.x > Screen.width * .1f)
            {
                if (Input.mousePosition.x < Screen.width * .9f)
                {
                    if (Input.mousePosition.y > Screen.height * .1f)
                    {
                        if (Input.mousePosition.y < Screen.height * .9f)
                        {
                            Prime31.EtceteraAndroid.showAlert("PAUSE", "Voulez-vous continuer l'expérience?", "Oui", "Non");
                        }
                    }
                }
            }
        }
    }
    
    
    public void restart (float delay = 0)
    {
        Debug.LogError("All over...");
        // Mutes the ambiance immediately, even when the restart itself is delayed.
        GameObject.Find("User/Audio Source - Ambiance").GetComponent<AudioSource>().volume = 0;
        StartCoroutine(delayRestart(delay));
    }

    IEnumerator delayRestart (float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        resetEnable = false;
        inited = false;
        NC.setInited(false);
        SC.inited = false;
        IT.inited = false;
        // Rewinds navigation to its first step before the scene reloads.
        NC.step = 0;
        if (isCardboard)
        {
            
            GvrViewer.Instance.EnableAlignmentMarker = false;
            GvrViewer.Instance.BackButtonMode = GvrViewer.BackButtonModes.Off;
            GvrViewer.Instance.GetComponentInChildren<GvrHead>().trackPosition = false;
            GvrViewer.Instance.GetComponentInChildren<GvrHead>().trackRotation = false;
            GvrViewer.Instance.enabled = false;
        }
        LookInputModule[] objs = GameObject.FindObjectsOfType<LookInputModule>();

        foreach(LookInputModule me in objs)
        {
            // Destroys every object carrying a LookInputModule so the reloaded scene does not hold
            // leftovers.
            Destroy(me.gameObject);
        }

        GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder().SetEventCategory("UI_action").SetEventAction("Experience_ended").SetEventLabel("Experience_VR_Ended"));

        CS.changeSceneByName("scene0", 1f);
    }

    public void setResetEnable(bool val, float delay = 0)
    {
        // Even with zero delay, the flag changes only after the coroutine yields, not during this
        // call.
        StartCoroutine(delayResetEnable(val, delay));
    }

    IEnumerator delayResetEnable (bool val, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        resetEnable = val;
    }

    public void reset (bool loadLevel = true)
    {
        // The false argument kills running tweens without completing them, so they do not jump to
        // their end values.
        DOTween.KillAll(false);
        NC.reset();
        SC.reset();
        HL.hideHologram(0);
        IT.reset();
        // Zeroes the illumination, then re-enables taps once the subsystems are reset.
        IL.setIllumination(0, 0, 0, 0, 0);
        setResetEnable(true);
    }

    void OnLevelWasLoaded (int level)
    {
        // The index is decremented first, so the setup branch runs when the loaded scene index is
        // 2.
        level--;
        if (level == 1 && !inited)
        {
            if (isCardboard)
            {
                // Skips creation when a canvas already exists, avoiding a duplicate HomeScript.
                if (GameObject.Find("Cardboard Canvas") == null)
                {
                    GameObject newCanvas = Instantiate(CardboardCanvas);
                    HomeScript home = newCanvas.GetComponent<HomeScript>();
                    home.initObject = this;
                }
            }
            else
            {
                
                Debug.LogError("Delaying here?...");
                // Invoke finds the method by name, so renaming Delayed breaks this call without a
                // compile error.
                this.Invoke("Delayed", 0.5f);
            }
        }
        
        ++count;
    }

    void Delayed()
    {
        inited = true;
        // Copies the field of view and clip planes from VRController.cs onto the eye camera before
        // the subsystems initialise.
        Camera cam = GameObject.Find("User/OVRCameraRig/TrackingSpace/CenterEyeAnchor").GetComponent<Camera>();
        cam.fieldOfView = VRController.cs.FOV;
        cam.nearClipPlane = VRController.cs.NCP;
        cam.farClipPlane = VRController.cs.FCP;
        NC.Init();
        SC.Init();
        NC.user.GetComponent<Interface>().Init();
        reset(false);
    }

    /// <summary>
    /// This is the path the Cardboard canvas can take. It uses NC.Init2 and passes the name to
    /// SC.Init, and it skips the camera setup that Delayed performs.
    /// </summary>
    public void InitializeExperience(string name = "")
    {
        print("Initializing..");
        inited = true;
        NC.Init2();
        SC.Init(name);
        NC.user.GetComponent<Interface>().Init();
        reset(false);

    }
}
