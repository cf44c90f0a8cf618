/*
 * Moves a "user" object along a guided ride across scenes, running timed audio, hologram, light
 * and camera effects around it. Init or Init2 fill the component references first. After that,
 * each scene load maps the scene index to a zone, and zone 0 plays one of three scripted sequences
 * chosen by `step`. Path motion goes through the navMove component and the NavMeshAgent on the
 * user, with agent speed and camera clip planes tweened by DOTween. Update turns the user toward
 * its direction of travel while both isMove and autoRotate are set. Most actions are coroutines
 * that wait a delay, so their effects land after the call returns.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using SWS;

public class NavigationController : MonoBehaviour {
    public GameObject user;
    public GameObject lookCamera;
    public GameObject cam1;
    public GameObject cam2;
    public GameObject door;
    public GameObject clouds;
    public GameObject neonLights;
    private Vector3[] waypoints;
    private PathType pathType;
    /// <summary>
    /// Chooses which zone-0 sequence setLevel plays: 0 is the opening, 1 the alarm ride and 2 the
    /// ending; reset puts it back to 0.
    /// </summary>
    public int step;
    /// <summary>
    /// Gates the auto-rotation in Update; it is normally written through delayIsMove, so it changes
    /// only after the given delay.
    /// </summary>
    private bool isMove;
    private GameObject GO;
    private Illumination IL;
    private Search SC;
    private Hologram HL;
    private CubeHolo CH;
    private ChangeScene CS;
    private Voice voice;
    private Sound sound;
    private PlayerLookingAt PLA;
    private Init init;
    public speedParticles SP;
    /// <summary>
    /// OnLevelWasLoaded calls setLevel only while this is true; Init and Init2 clear it and reset
    /// sets it.
    /// </summary>
    public bool inited;
    /// <summary>
    /// While true, Update calls pauseNavigation on every frame.
    /// </summary>
    public bool stopToMove;
    /// <summary>
    /// Last user position seen by Update; the difference from the current position gives the
    /// direction the user faces.
    /// </summary>
    private Vector3 userOldPosition;
    private bool doOnce;
    public float duration = 100f;
    private PathMode pathMode = PathMode.Full3D;
    private int resolution = 10;
    private bool autoRotate = true;
    /// <summary>
    /// Extra rotation applied after the look rotation in Update; delayRotation tweens it and can
    /// tween it back to zero.
    /// </summary>
    private Vector3 adjustRotation = new Vector3(0, 0, 0);

    private static bool created = false;
	
    public void setInited (bool val) {
        inited = val;
    }
    void Awake() {
        // Keeps this object alive across scene loads, so OnLevelWasLoaded keeps firing and fields
        // such as step carry over to the next scene.
        DontDestroyOnLoad (this);
    }
	/// <summary>
	/// Looks up references on the user, on the scene object named SearchObject and on this object,
	/// then preloads hologram sequences. It leaves inited false, so scene loads are ignored until
	/// setInited(true) or reset runs.
	/// </summary>
	public void Init () {
        inited = false;
        DOTween.Init();
        GO = this.gameObject;
        HL = (Hologram) user.GetComponent(typeof(Hologram));
        SC = (Search) GameObject.Find("SearchObject").GetComponent(typeof(Search));
        CH = (CubeHolo) user.transform.Find("Miscs/ScreenRight").GetComponent(typeof(CubeHolo));
        CS = (ChangeScene) GO.GetComponent (typeof(ChangeScene));
        voice = (Voice) GO.GetComponent(typeof(Voice));
        sound = (Sound) GO.GetComponent(typeof(Sound));
        init = (Init) GO.GetComponent(typeof(Init));
        PLA = (PlayerLookingAt) GO.GetComponent(typeof(PlayerLookingAt));

        string[] sequences = { "shieldSequence", "startSequence", "321Sequence", "tagSequence", "shield2Sequence"};
        HL.preloadSequences(sequences);
	}

    /// <summary>
    /// Sets the user's yaw to 90 and records its position, so the next direction Update measures
    /// starts from this pose.
    /// </summary>
    private void FixRotation() {
    	user.transform.rotation = Quaternion.Euler(0,90,0);
        userOldPosition = user.transform.position;
    }

    /// <summary>
    /// Does the same lookups as Init, also records the user position, then calls setLevel(1). With
    /// 1 - 2 = -1 mapped back to 0, that call enters zone 0 and plays the sequence for the current
    /// step.
    /// </summary>
    public void Init2 () {
        inited = false;
        DOTween.Init();
        GO = this.gameObject;
        HL = (Hologram) user.GetComponent(typeof(Hologram));
        SC = (Search) GameObject.Find("SearchObject").GetComponent(typeof(Search));
        CH = (CubeHolo) user.transform.Find("Miscs/ScreenRight").GetComponent(typeof(CubeHolo));
        CS = (ChangeScene) GO.GetComponent (typeof(ChangeScene));
        voice = (Voice) GO.GetComponent(typeof(Voice));
        sound = (Sound) GO.GetComponent(typeof(Sound));
        init = (Init) GO.GetComponent(typeof(Init));
        PLA = (PlayerLookingAt) GO.GetComponent(typeof(PlayerLookingAt));
        userOldPosition = user.transform.position;

        string[] sequences = { "shieldSequence", "startSequence", "321Sequence", "tagSequence", "shield2Sequence"};
        HL.preloadSequences(sequences);
        // IL is assigned only inside setLevel, so this call also makes the Illumination calls in
        // initializeUser usable.
        setLevel(1);
    }

    /// <summary>
    /// Stops holograms, speed, navigation and the machine lights, returns the user to the start
    /// pose, picks the cameras, sets step to 0 and marks the controller as inited.
    /// </summary>
    public void reset () {
        bool other_cam = false;
        HL.hideHologram(0);
        HL.hideShield();
        setSpeed(0, 0, 0);
        stopNavigation();
        disableMachine(0);
        user.transform.position = new Vector3(-12622.4f, 5666.7f, 425.985f); 
        user.transform.eulerAngles = new Vector3(0,90.229f,0);
        // cams
        if (GameObject.Find("Main Camera Left") != null) {
            cam1 = GameObject.Find("Main Camera Left");
            cam2 = GameObject.Find("Main Camera Right");   
        } else {
            cam1 = cam2 = lookCamera = GameObject.Find("CenterEyeAnchor");  
            other_cam = true;
        }
        cam1.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
        cam2.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;

        step = 0;
        isMove = false;
        autoRotate = false;
        userOldPosition = user.transform.position;
        disableClouds();
        setCameraDistances(0.5f, 400, 0, 0);
        door.SetActive(true);
        inited = true;
        // Only the single-anchor camera setup enters zone 0 at once; with separate eye cameras,
        // zone setup waits for the next scene load.
        if (other_cam) {
            setLevel(1);
        }
    }

	// Use this for initialization
	void Start () {
	}

	void Update () {
        // Scene index 0 skips all per-frame work.
        if (Application.loadedLevel == 0) {
            return;
        }
        // Skipped when the user has not moved, since a zero displacement gives no facing
        // direction. Each frame covers 10% of the gap to the travel direction, so turns are
        // smoothed over several frames.
        if (isMove && autoRotate && userOldPosition != user.transform.position) {
        	user.transform.rotation = Quaternion.Lerp(user.transform.rotation, Quaternion.LookRotation(user.transform.position - userOldPosition) * Quaternion.Euler(adjustRotation), 0.1f);
            userOldPosition = user.transform.position;
        }
        if (stopToMove) {
            pauseNavigation();
        } else {
            NavMeshAgent navagent;
            navagent = (NavMeshAgent) user.GetComponent(typeof(NavMeshAgent));
        }

    }

    /// <summary>
    /// After `delay` seconds, shakes the user's position for `during` seconds at the given
    /// strength, with vibrato 10 and randomness 90. Callers must run it with StartCoroutine.
    /// </summary>
    public IEnumerator shakeUser(float during = 2f, float strength = 1, float delay = 0) {
        yield return new WaitForSeconds(delay);
        user.transform.DOShakePosition(during, strength, 10, 90f, false);
    }

    void OnLevelWasLoaded(int level) {
        if (inited) {
            setLevel(level);
        }
    }

    /// <summary>
    /// Maps a scene index to a zone, ending with doOnce false. Traced: 0 goes to -1 and then 0; 1
    /// and 2 go to -1 and 0, so 0; 3 goes to 1; 4 goes to 2; 5 goes to 3.
    /// </summary>
    void setLevel(int level) {
        if (level - 1 == -1) {
            level--;
            doOnce = true;
        } else {
            level -= 2;
        }
        if (level == -1) {
            level = 0;
            doOnce = false;
        }
        // Lights, pointer and shield are cleared before any zone setup, so each zone starts from a
        // dark, pointer-free state.
        IL = (Illumination) gameObject.GetComponent(typeof(Illumination));
        IL.setIllumination(0, 0, 0, 0, 0);
        PLA.setPointer(false);
        HL.hideShield();
        switch (level) {
            // first zone
            case 0:
                resetDoor();
                setUserRotation(true);
                // cams
                if (GameObject.Find("Main Camera Left") != null) {
                    cam1 = GameObject.Find("Main Camera Left");
                    cam2 = GameObject.Find("Main Camera Right");   
                } else {
                    cam2 = cam1 = lookCamera = GameObject.Find("CenterEyeAnchor");
                }
                // Guards against a scene with neither camera setup, where the lookup returns null.
                if (cam1) {
                    cam1.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
                    cam2.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
                }
                // The opening kills every tween and coroutine, so nothing left from a previous run
                // moves the user. It then finds User again in the new scene and points navMove at
                // path point 0. The NavMeshAgent stays disabled, so the placed position holds
                // until initializeUser enables it.
                if (step == 0) {
                    DOTween.KillAll();
                    StopAllCoroutines();
                    user = GameObject.Find("User");
                    if (GameObject.Find("Main Camera Left") != null) {
                        cam1 = GameObject.Find("Main Camera Left");
                        cam2 = GameObject.Find("Main Camera Right");   
                    } else {
                        cam1 = cam2 = lookCamera = GameObject.Find("CenterEyeAnchor");
                    }
                    setCameraDistances(0.5f, 400, 0, 0);
                    IL.setIllumination(0, 0, 0, 0, 0);
                    HL.displayScreenById(1, 2f);
                    PLA.setPointer(true);
                    sound.playSoundById(0, 1, 0f, true, 1f, -1);
                    GameObject WPM = GameObject.Find("Waypoint Manager");
                    navMove SM = (navMove) user.GetComponent(typeof(navMove));
                    SM.pathContainer = WPM.transform.Find("path").GetComponent<PathManager>();
                    SM.startPoint = 0;
                    user.transform.position = new Vector3(-12622.4f, 5666.7f, 425.985f);
                    user.GetComponent<NavMeshAgent>().enabled = false;
                } else if (step == 1) {
                    voice.playSoundById(18, 2f);
                    voice.playSoundById(19, 12f);
                    StartCoroutine(enableAlarmMode(0.2f, 8, 2f));
                    sound.playSoundById(5, 1, 0f, true, 1f, -1);
                    sound.playSoundById(6, 2, 0f, true, 1f, 0);
                    disableClouds();
                    userIsMove(false, 0);
                    setCameraDistances(0.5f, 35000, 0, 0);
                    GameObject WPM3 = GameObject.Find("Waypoint Manager");
                    user.GetComponent<NavMeshAgent>().enabled = true;
                    navMove SM3 = (navMove) user.GetComponent(typeof(navMove));
                    SM3.pathContainer = WPM3.transform.Find("path").GetComponent<PathManager>();
                    SM3.startPoint = 3;
                    SM3.onStart = true;
                    SM3.moveToPath = false;
                    SM3.StartMove();
                    HL.displayScreenById(0, 0);
                    userIsMove(true, 0);
                } else if (step == 2) {
                    HL.hideHologram(0);
                    voice.playSoundById(33, 5);
                    sound.playSoundById(5, 1, 0f, true, 1f, -1);
                    sound.playSoundById(6, 2, 0f, true, 1f, 0);
                    HL.displayShieldById(4, 5f, false);
                    disableClouds();
                    IL.setIllumination(0, 0, 0, 0, 0);
                    IL.setIllumination(2, 2, 8, 2, 0);
                    IL.setIllumination(1, 1, 3, 4, 2);
                    setCameraDistances(0.5f, 35000, 0, 0);
                    GameObject WPM2 = GameObject.Find("Waypoint Manager");
                    user.GetComponent<NavMeshAgent>().enabled = true;
                    GameObject point6 = WPM2.transform.Find("path").GetChild(6).gameObject;
                    GameObject point7 = WPM2.transform.Find("path").GetChild(7).gameObject;
                    GameObject point8 = WPM2.transform.Find("path").GetChild(8).gameObject;
                    // The pitch is set before the position jump so that the DORotate below eases
                    // it back from 35° to 0.
                    user.transform.eulerAngles = new Vector3(35,90,user.transform.eulerAngles.z);
                    user.transform.position = point6.transform.position;
                    user.transform.DORotate(new Vector3(0,90,user.transform.eulerAngles.z), 5, RotateMode.Fast).SetEase(Ease.InOutCubic);
                    user.transform.DOMove(point7.transform.position, 2, false).SetEase(Ease.InOutCubic).OnComplete(
                        () => {
                            userIsMove(true, 0);
                            setUserRotation(false);
                            HL.displayScreenById(6, 0);
                            CS.fadeInSlowFog(1, 0, 10);
                            setCameraDistances(0.5f, 300, 15f, 0);
                            user.transform.DOMove(point8.transform.position, 14, false).SetEase(Ease.InOutCubic).OnComplete(
                                () => {
                                    voice.playSoundById(34, 2);
                                    HL.displayScreenById(7, 0);
                                    init.restart(5);
                                }
                            );
                            user.transform.DORotate(new Vector3(0,270,0), 5, RotateMode.Fast).SetEase(Ease.InOutCubic).OnComplete(
                                () => {
                                }
                            );
                        }
                    );
                }
                break;
            // Zones 1 and 2 hide the door and clouds, then hand over to the matching Zone
            // component through startLevel.
            case 1:
                door.SetActive(false);
                disableClouds();
                startLevel(1);
                break;
            case 2:
                door.SetActive(false);
                disableClouds();
                startLevel(2);
                break;
            // node
            case 3:
                door.SetActive(false);
                disableClouds();
                break;
        }
    }

    /// <summary>
    /// Restores the door's active state and position, which initializeUser changes by raising it
    /// with DOMoveY.
    /// </summary>
    void resetDoor() {
        door.SetActive(true);
        door.transform.position = new Vector3(-12462.7f, 5659.7f, 427.36f);
    }

    void enableClouds() {
        clouds.SetActive(true);
    }

    void disableClouds() {
        clouds.SetActive(false);
    }

    /// <summary>
    /// Value 0 starts the navigation intro. Values 1 and 2 set a far clip plane and call
    /// initializedWorld on Zone1 or Zone2 on this object. Any other value does nothing.
    /// </summary>
    public void startLevel(int level) {
        switch (level) {
            // movie
            case 0:
                StartCoroutine(delayStartNavigation(0));
                break;
            // cam1
            case 1:
                HL.hideHologram(0);
                setCameraDistances(0.5f, 35000, 0, 0);
                GO.GetComponent<Zone1>().initializedWorld();
                break;
            // cam2
            case 2:
                HL.hideHologram(0);
                setCameraDistances(0.5f, 35000, 0, 0);
                GO.GetComponent<Zone2>().initializedWorld();
                break;
            // node
            default:

                break;
        }
    }

    /// <summary>
    /// Turns particles off for speed ≤ 0 and on otherwise, tweens the agent speed, and sets the
    /// pitch on sound 2. Pitch comes from speed/1000 mapped from [0,1] to [1,1.3]: 300 gives 0.3,
    /// so 1 + 0.3 × 0.3 = 1.09. The range is not clamped, so speeds above 1000 give more than 1.3.
    /// </summary>
    public void setSpeed(float speed, float time, float delay = 0) {
        if (speed <= 0) {
            SP.setParticles(false);
        } else {
            SP.setParticles(true);
        }
        StartCoroutine(delaySetSpeed(speed, time, delay));
        sound.setPitch(2, convertRange(0f, 1f, 1f, 1.3f, speed/1000), 0, 2);
    }

    /// <summary>
    /// The agent is fetched before the wait, but the tween reads its speed only when it starts, so
    /// the tween runs from the speed at that moment to the target over `time` seconds.
    /// </summary>
    IEnumerator delaySetSpeed(float speed, float time, float delay = 0) {
        NavMeshAgent SM;
        SM = (NavMeshAgent) user.GetComponent(typeof(NavMeshAgent));
        yield return new WaitForSeconds(delay);
        DOTween.To(()=> SM.speed, x=> SM.speed = x, speed, time).OnUpdate(
            () => {
                
            }
        );
    }

    /// <summary>
    /// During a speed tween this returns the speed at that moment, not the target.
    /// </summary>
    public float getSpeed() {
        NavMeshAgent SM;
        SM = (NavMeshAgent) user.GetComponent(typeof(NavMeshAgent));
        return SM.speed;
    }

    /// <summary>
    /// The far clip plane is widened before the wait, so distant geometry is visible during the
    /// delay.
    /// </summary>
    public IEnumerator delayStartNavigation(float delay = 0) {
        setCameraDistances(0.5f, 35000, 0, 0);
        yield return new WaitForSeconds(delay);
        startNavigation();
    }
    public void startNavigation() {
        SP.setParticles(true);
        StartCoroutine(initializeUser());
    }
    /// <summary>
    /// Timeline: the user drops to y 5638 over 2 s. Shield, machine, screens, beeps and clouds
    /// follow. After 6 more seconds the agent is enabled, lights set and the door raised over 4 s.
    /// After 2 more seconds, speed 300 and path movement start, with isMove set 2 s later and voice
    /// lines up to 48 s in.
    /// </summary>
    IEnumerator initializeUser() {
        sound.playSoundById(2, 2, 0f, false, 1f, -1);
        user.transform.DOMove(new Vector3(-12622.4f, 5638, 425.985f), 2, false).SetEase(Ease.InOutQuad);
        PLA.setPointer(false);
        HL.displayShieldById(0, 0, true);
        yield return new WaitForSeconds(2);
        voice.playSoundById(3, 3.5f);
        HL.displayShieldById(2, 2, true);
        enableMachine(0);
        HL.displayScreenById(3, 0);
        HL.displayScreenById(0, 2);
        sound.playSoundById(4, 0, 3.5f);
        sound.playSoundById(4, 0, 4.5f);
        sound.playSoundById(4, 0, 5.5f);
        enableClouds();
        yield return new WaitForSeconds(6);
        // The agent is enabled only after the scripted drop has finished.
        user.GetComponent<NavMeshAgent>().enabled = true;
        setCameraDistances(0.5f, 35000, 0, 0);
        // Falls back to CenterEyeAnchor when no look camera was set.
        if (lookCamera == null) {
            lookCamera = GameObject.Find("CenterEyeAnchor");
        }
        IL.setIllumination(2, 2, 2, 1, 2);
        IL.setIllumination(1, 1, 1, 2, 3);
        door.transform.DOMoveY(5883, 4f).SetEase(Ease.InOutQuart);
        sound.playSoundById(3, 0, 1);
        yield return new WaitForSeconds(2);
        navMove SM = (navMove) user.GetComponent(typeof(navMove));
        setSpeed(300, 0, 0);
        SM.StartMove();
        userIsMove(true, 2);
        sound.playSoundById(5, 1, 1f, true, 1f, -1);
        sound.playSoundById(6, 2, 0f, true, 1f, -1);
        voice.playSoundById(4, 0f);
        voice.playSoundById(5, 13f);
        voice.playSoundById(6, 23f);
        voice.playSoundById(7, 34f);
        voice.playSoundById(8, 48f);
    }

    /// <summary>
    /// Ends the path run, whereas pauseNavigation pauses it for a later resume. Both turn off
    /// particles, stop sound 2 and clear isMove.
    /// </summary>
    public void stopNavigation() {
        SP.setParticles(false);
        navMove SM = (navMove) user.GetComponent(typeof(navMove));
        SM.Stop();
        sound.stop(2);
        userIsMove(false, 0);
    }

    public void pauseNavigation() {
        SP.setParticles(false);
        navMove SM = (navMove) user.GetComponent(typeof(navMove));
        SM.Pause(0);
        sound.stop(2);
        userIsMove(false, 0);
    }

    /// <summary>
    /// Resumes the path and sets isMove, but does not turn particles or sound 2 back on.
    /// </summary>
    public void resumeNavigation() {
        navMove SM = (navMove) user.GetComponent(typeof(navMove));
        SM.Resume();
        userIsMove(true, 0);
    }

    /// <summary>
    /// Does nothing unless both camera fields are set.
    /// </summary>
    public void setCameraDistances(float near, float far, float time = 0, float delay = 0) {
        if (cam1 && cam2) {
            StartCoroutine(delaySetCameraDistances(near, far, time, delay));
        }
    }

    IEnumerator delaySetCameraDistances(float near, float far, float time = 0, float delay = 0) {
        yield return new WaitForSeconds(delay);
        // Each tween reads the camera's current value only after the delay, so a time of 0 applies
        // the new value almost at once.
        DOTween.To(x => cam1.GetComponent<Camera>().nearClipPlane = x, cam1.GetComponent<Camera>().nearClipPlane, near, time);
        DOTween.To(x => cam1.GetComponent<Camera>().farClipPlane = x, cam1.GetComponent<Camera>().farClipPlane, far, time);
        DOTween.To(x => cam2.GetComponent<Camera>().nearClipPlane = x, cam2.GetComponent<Camera>().nearClipPlane, near, time);
        DOTween.To(x => cam2.GetComponent<Camera>().farClipPlane = x, cam2.GetComponent<Camera>().farClipPlane, far, time);
    }

    /// <summary>
    /// When calls overlap, the one whose delay ends last decides isMove, regardless of call order.
    /// </summary>
    public void userIsMove(bool IM, float delay = 0) {
        StartCoroutine(delayIsMove(IM, delay));
    }

    IEnumerator delayIsMove(bool IM, float delay) {
        yield return new WaitForSeconds(delay);
        isMove = IM;
    }

    public void setUserRotation(bool autoRotate) {
        this.autoRotate = autoRotate;
    }

    /// <summary>
    /// After `delay`, tweens adjustRotation to rot over `time` seconds. If during &gt; 0, it tweens
    /// it back to zero after a further `during` seconds.
    /// </summary>
    public void userChangeRotation(Vector3 rot, float time, float delay, float during = -1) {
        StartCoroutine(delayRotation(rot, time, delay, during));
    }

    IEnumerator delayRotation(Vector3 rot, float time, float delay, float during) {
        // Auto-rotation and movement are switched on immediately, before the delay, so Update
        // starts steering the user right away.
        autoRotate = true;
        isMove = true;
        Vector3 oldRot = new Vector3(0, 0, 0);
        yield return new WaitForSeconds(delay);
        DOTween.To(()=> adjustRotation, x=> adjustRotation = x, rot, time);
        if (during > 0) {
            yield return new WaitForSeconds(during);
            DOTween.To(()=> adjustRotation, x=> adjustRotation = x, oldRot, time);
        }
    }

    /// <summary>
    /// Linear map with no clamping. For example, (0, 1, 1, 1.3, 0.5) gives scale 0.3 and a result
    /// of 1.15. Equal original bounds divide by zero.
    /// </summary>
    float convertRange( float originalStart, float originalEnd, float newStart, float newEnd, float value)
    {
      float scale = (newEnd - newStart) / (originalEnd - originalStart);
      return (newStart + ((value - originalStart) * scale));
    }

    /// <summary>
    /// The delay applies only to CH; the lights switch on immediately.
    /// </summary>
    public void enableMachine(float delay = 0) {
        CH.enable(delay);
        enableLights();
    }

    public void disableMachine(float delay = 0) {
        CH.disable(delay);
        disableLights();
    }

    void enableLights() {
        // Reading .material gives this renderer its own material instance, so the emission change
        // does not reach other users of the shared material.
        user.transform.Find("Miscs/CircleLight").GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(0.3f, 0.3f, 0.3f, 1));
        user.transform.Find("Miscs/PointLight").GetComponent<Light>().intensity = 3f;
        neonLights.SetActive(true);
    }

    void disableLights() {
        user.transform.Find("Miscs/CircleLight").GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(0f, 0f, 0f, 0));
        user.transform.Find("Miscs/PointLight").GetComponent<Light>().intensity = 0f;
        neonLights.SetActive(false);
    }

    /// <summary>
    /// After `delay`, starts looped sounds 16 and 6, then runs nbOfLoop pulses that tween a value
    /// from 0.3 up to 1 and back, each half taking `speed` seconds. With speed 0.2 and 8 loops, the
    /// loop waits 8 × 0.4 = 3.2 s.
    /// </summary>
    public IEnumerator enableAlarmMode(float speed, int nbOfLoop, float delay = 0) {
        yield return new WaitForSeconds(delay);
        int index = 0;
        sound.playSoundById(16, 3, 0f, true, 1f, 0.05f);
        sound.playSoundById(6, 1, 0f, true, 1f, -1f);
        while (index < nbOfLoop) {
            float val = 0.3f;
            DOTween.To(()=> val, x=> val = x, 1f, speed).OnUpdate(
                () => {
                    
                }
            ).OnComplete(
                () => {
                    DOTween.To(()=> val, x=> val = x, 0.3f, speed).OnUpdate(
                        () => {
                            
                        }
                    );
                }
            );
            index++;
            yield return new WaitForSeconds(speed*2);
        }
        // Runs only after the last pulse's wait, so it ends the looped sound started by the
        // playSoundById(16, 3, …) call above.
        sound.stop(3);
    }

}
