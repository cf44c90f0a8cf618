/*
 * Runs a timed, scripted scene. initializedWorld resets state, sets up the cameras and places the
 * user at checkpoint 0, then displayResult moves them on and starts animateSequence1. That
 * coroutine reveals balls on a schedule and chains into animateSequence2, which opens walls and
 * posts. From then on, either looking at a result (lookAtResult) or a timeout (postsDelay)
 * advances postSteps through three post stages, each cloning particles and playing voice lines.
 * resultAnimated and resultAnimatedIndex decide how lookAtResult reacts, and animateSequence3
 * lifts the user away and loads scene0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Zone2 : MonoBehaviour {

    GameObject resultObject1;
    GameObject resultObject2;
    GameObject resultObject3;
    NavigationController NC;
    BallRotation BR;
    ChangeScene CS;
    Hologram HL;
    Voice voice;
    Sound sound;
    PlayerLookingAt PLA;
    public bool random = true;
    GameObject GO;
    WebCamPhotoCamera WP;
    Search SC;
    public Camera cam1;
    public Camera cam2;
    GameObject webcam;
    public GameObject user;
    /// <summary>
    /// False while a stopLookAtResult coroutine holds looking locked; lookAtResult does nothing
    /// then.
    /// </summary>
    bool resultAnimated = true;
    /// <summary>
    /// Chooses lookAtResult's mode: 0 highlights the looked-at object, 1 advances the post stages.
    /// Set to 0 by animateSequence1 and to 1 once posts open.
    /// </summary>
    int resultAnimatedIndex = 1;
    GameObject oldLookedResult;
    Vector3 oldLookedResultPosition;
    public Transform BallsObject;
    List<GameObject> results = new List<GameObject>();
    List<GameObject> balls = new List<GameObject>();
    /// <summary>
    /// Post stages already done (0 to 3). Both lookAtResult and the postsDelay timeouts increment
    /// it, and initializedWorld resets it.
    /// </summary>
    int postSteps;
    /// <summary>
    /// Set when the user picks a stage by looking, so that stage's pending postsDelay timeout does
    /// nothing.
    /// </summary>
    bool post1Selected;
    bool post2Selected;
    bool post3Selected;

    /// <summary>
    /// Resolves collaborators from named scene objects; a missing name leaves a null that the
    /// following GetComponent calls dereference.
    /// </summary>
    void Start () {
        DG.Tweening.DOTween.Init();
        NC = (NavigationController)gameObject.GetComponent(typeof(NavigationController));
        SC = (Search)GameObject.Find("SearchObject").GetComponent(typeof(Search));
        GO = GameObject.Find("GameObject");
        voice = (Voice)GO.GetComponent(typeof(Voice));
        sound = (Sound)GO.GetComponent(typeof(Sound));
        CS = (ChangeScene)GO.GetComponent(typeof(ChangeScene));
        HL = (Hologram)user.GetComponent(typeof(Hologram));
        PLA = (PlayerLookingAt)GO.GetComponent(typeof(PlayerLookingAt));
        webcam = SC.webcam;
        postSteps = 0;
        
    }

    void displayResult(){
        GameObject checkpoints = GameObject.Find("Checkpoints");
        voice.playSoundById(20, 2f);
        // The 4 s move to checkpoint 2 runs alongside the ball coroutine started below; the turn
        // and pointer only happen once the user arrives.
        user.transform.DOMove(checkpoints.transform.GetChild(2).transform.position, 4f).SetEase(Ease.InOutCubic).OnComplete(()=> {
            user.transform.DORotate(new Vector3(0, 20f, 0), 1f).SetEase(Ease.InOutExpo);
            PLA.setPointer(true);
        });
        StartCoroutine(animateSequence1());
    }

    /// <summary>
    /// Activates the balls of a fresh BallsObject copy at 2, 6, 10, 14, 18, 21 and 27 s; ball 6
    /// also gets gravity so it drops. It needs at least seven balls. Twelve seconds after ball 6 it
    /// turns the user back, hides the pointer and runs animateSequence2.
    /// </summary>
    IEnumerator animateSequence1() {
        resultAnimatedIndex = 0;
        Transform ballsInstantiated = Instantiate(BallsObject);
        balls = ballsInstantiated.GetComponent<BallsList>().getBalls();

        float delay = 3;
        
        yield return new WaitForSeconds(2);
        balls[0].gameObject.SetActive(true);

        yield return new WaitForSeconds(delay + 1);
        balls[1].gameObject.SetActive(true);

        yield return new WaitForSeconds(delay + 1);
        balls[2].gameObject.SetActive(true);

        yield return new WaitForSeconds(delay + 1);
        balls[3].gameObject.SetActive(true);

        yield return new WaitForSeconds(delay + 1);
        balls[4].gameObject.SetActive(true);

        yield return new WaitForSeconds(delay);
        balls[5].gameObject.SetActive(true);

        yield return new WaitForSeconds(delay * 2);
        sound.playSoundById(13, 0, 0.5f ,false, 0.8f);
        balls[6].SetActive(true);
        balls[6].GetComponent<Rigidbody>().useGravity = true;

        yield return new WaitForSeconds(12);
        user.transform.DORotate(new Vector3(0, 0, 0), 2f).SetEase(Ease.InOutExpo);
        PLA.setPointer(false);

        yield return StartCoroutine(animateSequence2());
    }

    IEnumerator animateSequence2() {
        // posts
        SC.webcam.SetActive(true);
        SC.webcam.GetComponent<WebCamPhotoCamera>().TakePhoto(5);
        GameObject.Find("Walls").GetComponent<PageWall>().initPhotoArea(7f);

        ClonePosts CP = GameObject.Find("ClonePosts").GetComponent<ClonePosts>();
        GameObject checkpoints = GameObject.Find("Checkpoints");
        // The callback fires after the 6 s move to checkpoint 3. It opens the walls, starts the
        // posts, shrinks the page away and switches lookAtResult to post mode.
        user.transform.DOMove(checkpoints.transform.GetChild(3).transform.position, 6f).SetEase(Ease.InOutCubic).OnComplete(()=> {
            // add new results
            openWalls(0.0f);
            voice.playSoundById(23);
            CP.init(4);
            GameObject page = GameObject.Find("Walls/Page");
            page.transform.DOLocalMoveX(20f, 1f).SetDelay(3f).SetEase(Ease.InOutQuart);
            page.transform.DOScale(0.1f, 1f).SetDelay(3f).SetEase(Ease.OutExpo);
            // Starts at 4 s, just as the 3 s-delayed scale to 0.1 finishes, so the page ends fully
            // hidden.
            page.transform.DOScale(0f, 1f).SetDelay(4f).SetEase(Ease.InOutElastic);

            resultAnimatedIndex = 1;
            voice.playSoundById(24, 11);
            // Looking is locked for 14 s after arrival so the voice line can play first.
            StartCoroutine(stopLookAtResult(14, 0)); // lookAt Results
        });

        
        // 20 s after the move starts, roughly 14 s after arrival, the last post flashes and
        // postsDelay(0) arms a 3 s timeout for stage 0.
        yield return new WaitForSeconds(20);
        beaconPost(CP.getLastPost().transform.GetChild(0).gameObject); 
        StartCoroutine(postsDelay(0));
        yield return true;
    }

    /// <summary>
    /// Exit sequence: hides the pointer, adjusts and stops sounds, and freezes user rotation. It
    /// then lifts the user 1000 units over 3 s; only on completion does it set NC.step to 2 and
    /// load scene0.
    /// </summary>
    public IEnumerator animateSequence3() {
        yield return new WaitForSeconds(3);
        PLA.setPointer(false);
        sound.setVolume(4, 0, 1, 3);
        //limpar voice e sound
        sound.stop(2);
        NC.setUserRotation(false);
        user.transform.DOMoveY(1000f, 3).SetEase(Ease.InOutCubic).OnComplete(()=> {
            sound.stop(4);
            NC.step=2;
            sound.playSoundById(10);
            CS.changeSceneByName("scene0");
        });
        yield return true;
    }

    /// <summary>
    /// The sound plays at once; delay postpones only the 3 s drop of the walls to y = -13.
    /// </summary>
    void openWalls(float delay = 0){
        GameObject walls = GameObject.Find("Walls");
        sound.playSoundById(14);
        walls.transform.DOMoveY(-13, 3).SetDelay(delay).SetEase(Ease.InOutExpo);
    }

    /// <summary>
    /// Entry point for a run. Clearing postSteps and the three selected flags lets a replay start
    /// again at stage 0.
    /// </summary>
    public void initializedWorld(){
        postSteps = 0;
        PLA.oldLookedResult = null;
        post1Selected = false;
        post2Selected = false;
        post3Selected = false;
        NC.enableMachine();
        
        sound.playSoundById(10);
        sound.playSoundById(6, 1, 0f, true, 1f, 0f);
        sound.playSoundById(7, 2, 0f, true, 1f ,1.5f);
        HL.hideHologram();

        // A "Main Camera Left" object selects the left/right camera pair; otherwise the eye
        // anchors are used. Either way the cameras clear to solid black, and cam2 is only
        // configured when found.
        if(GameObject.Find ("Main Camera Left") != null){
            cam1 = GameObject.Find("Main Camera Left").GetComponent<Camera>();
            cam2 = GameObject.Find("Main Camera Right").GetComponent<Camera>();
            
        }
        else{
            cam1 = GameObject.Find ("CenterEyeAnchor").GetComponent<Camera>();
            cam2 = GameObject.Find ("RightEyeAnchor").GetComponent<Camera>();
        }
        cam1.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        cam1.GetComponent<Camera>().backgroundColor = Color.black;
        if(cam2){
            cam2.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            cam2.GetComponent<Camera>().backgroundColor = Color.black;  
        }
        GameObject checkpoints = GameObject.Find("Checkpoints");
        user.transform.position = checkpoints.transform.GetChild(0).transform.position;
        user.transform.localRotation = Quaternion.Euler(0, 0, 0);
        displayResult();
    }

    /// <summary>
    /// Called with the object under the user's gaze; it does nothing while resultAnimated is false,
    /// and a repeat of the same object only refreshes oldLookedResult. In mode 0 it dims the
    /// previous object and shrinks its first child, then brightens the new one and grows its child.
    /// In mode 1 each new object is destroyed and runs the stage named by postSteps.
    /// </summary>
    public void lookAtResult(GameObject go) {
        if(resultAnimated){
            if(oldLookedResult != go){
             
            sound.playSoundById(9, 3, 0f, false, 1f, 1f);
            switch (resultAnimatedIndex)
            {
                case 0:

                    if(oldLookedResult){
                        oldLookedResult.transform.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(0.15f, 0.15f, 0.15f, 1));
                        oldLookedResult.transform.GetChild(0).DOScale(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.InExpo);
                    }

                    go.transform.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(0.5f, 0.5f, 0.5f, 1));    
                    go.transform.GetChild(0).DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutExpo);
                    break;
                case 1:
                    StartCoroutine(animateDestroy(go));
                    GameObject clonePosts = GameObject.Find("ClonePosts");
                    ClonePosts CP = clonePosts.GetComponent<ClonePosts>();
                    // Stage 0 locks looking for 5 s and delays both the beacon and stage 1's
                    // timeout by 5 s. Stage 1 therefore times out 8 s later (5 + 3 inside
                    // postsDelay) unless picked first.
                    if(postSteps == 0){
                        post1Selected = true;
                        StartCoroutine(stopLookAtResult(5f, 0)); //post 1 fecha
                        beaconPost(CP.particles[0].transform.GetChild(0).gameObject, 5); //poste que fica a brilhar
                        StartCoroutine(postsDelay(1, 5)); // post 2 a abrir na proxima chamada
                        voice.playSoundById(25);
                        StartCoroutine(CP.cloneParticle(CP.particles[0], go.transform.position, go.transform.position+new Vector3(10f, 5f, 0))); // abrir poste na frente
                        StartCoroutine(CP.cloneParticle(CP.particles[0], go.transform.position, go.transform.position+new Vector3(-10f, 5f, 0))); // abrir poste a esquerda
                    }else if(postSteps == 1){
                        post2Selected = true;
                        StartCoroutine(stopLookAtResult(3f, 0)); // post 2 fecha
                        beaconPost(CP.particles[1].transform.GetChild(0).gameObject, 3); //poste que fica a brilhar
                        StartCoroutine(postsDelay(2, 3)); // post 3 a abrir na proxima chamada
                        voice.playSoundById(26);
                        StartCoroutine(CP.cloneParticle(CP.particles[1], go.transform.position, go.transform.position+new Vector3(10f, 10f, 0)));
                        StartCoroutine(CP.cloneParticle(CP.particles[1], go.transform.position, go.transform.position+new Vector3(-10f, 10f, 0), 1));
                    }else if(postSteps == 2){
                        post3Selected = true;
                        voice.playSoundById(27);
                        voice.playSoundById(28, 5);
                        voice.playSoundById(29, 11);
                        voice.playSoundById(31, 15);
                        voice.playSoundById(32, 19);
                        StartCoroutine(CP.cloneParticle(CP.particles[2], go.transform.position, go.transform.position+new Vector3(10f, 5f, 0), 1));
                        StartCoroutine(CP.cloneParticle(CP.particles[2], go.transform.position, go.transform.position+new Vector3(-10f, 5f, 0), 2));
                    }
                    // Past stage 2, later looks in mode 1 still destroy the object and increment
                    // the counter, with no stage actions.
                    postSteps++;
                    break;
                default:
                    break;
            }

            }
            // Remembered even for repeats, but only while looking is unlocked.
            oldLookedResult = go;
            oldLookedResultPosition = go.transform.position;
        }
        
    }
    /// <summary>
    /// Timeout for stage ps. After delay + 3 s, if the user has not picked that stage, it runs the
    /// same actions lookAtResult would, using the last cloned post instead of a looked-at object.
    /// Stages 0 and 1 arm the next stage's timeout, so an idle user is still walked through all
    /// three. It checks the selected flags, not postSteps.
    /// </summary>
    IEnumerator postsDelay(int ps, float delay = 0){
        yield return new WaitForSeconds(delay);
        yield return new WaitForSeconds(3);
        GameObject clonePosts = GameObject.Find("ClonePosts");
        ClonePosts CP = clonePosts.GetComponent<ClonePosts>();
        GameObject last = CP.getLastPost();
        if(ps == 0 && !post1Selected){
            StartCoroutine(postsDelay(1, 5));
            StartCoroutine(animateDestroy(last));
            StartCoroutine(stopLookAtResult(5f, 0)); // post 1 fecha
            beaconPost(CP.particles[0].transform.GetChild(0).gameObject, 5); //poste que fica a brilhar
            voice.playSoundById(25);
            StartCoroutine(CP.cloneParticle(CP.particles[0], last.transform.position, last.transform.position+new Vector3(10f, 5f, 0))); // abrir poste na frente
            StartCoroutine(CP.cloneParticle(CP.particles[0], last.transform.position, last.transform.position+new Vector3(-10f, 5f, 0))); // abrir poste a esquerda
            postSteps++;
        }else if(ps == 1 && !post2Selected){
            StartCoroutine(postsDelay(2, 3));
            StartCoroutine(animateDestroy(last));
            StartCoroutine(stopLookAtResult(3f, 0)); // post 2 fecha
            beaconPost(CP.particles[1].transform.GetChild(0).gameObject, 3); //poste que fica a brilhar
            voice.playSoundById(26);
            StartCoroutine(CP.cloneParticle(CP.particles[1], last.transform.position, last.transform.position+new Vector3(10f, 10f, 0)));
            StartCoroutine(CP.cloneParticle(CP.particles[1], last.transform.position, last.transform.position+new Vector3(-10f, 10f, 0), 1));
            postSteps++;
        }else if(ps == 2 && !post3Selected){
            StartCoroutine(animateDestroy(last));
            voice.playSoundById(27);
            voice.playSoundById(28, 5);
            voice.playSoundById(29, 11);
            voice.playSoundById(31, 15);
            voice.playSoundById(32, 19);
            StartCoroutine(CP.cloneParticle(CP.particles[2], last.transform.position, last.transform.position+new Vector3(10f, 5f, 0), 1));
            StartCoroutine(CP.cloneParticle(CP.particles[2], last.transform.position, last.transform.position+new Vector3(-10f, 5f, 0), 2));
            postSteps++;
        }    

    }

    /// <summary>
    /// Hides the pointer and blocks lookAtResult for `during` seconds after `delay`, then restores
    /// both. Overlapping calls are independent, so the first to finish re-enables looking.
    /// </summary>
    IEnumerator stopLookAtResult(float during, float delay = 0) {
        yield return new WaitForSeconds(delay);
        resultAnimated = false;
        PLA.setPointer(false);
        yield return new WaitForSeconds(during);
        PLA.setPointer(true);
        resultAnimated = true;
    }  

    /// <summary>
    /// Raises the first child's emission gain and lifts the object 30 units over 0.5 s. It then
    /// counts value down from 0.5 past 0.2 in about 30 waits of at least 0.01 s each before scaling
    /// the object to zero.
    /// </summary>
    IEnumerator animateDestroy(GameObject obj){
        float value = 0.5f;
        obj.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetFloat("_EmissionGain",0.8f);
        obj.transform.DOMoveY(obj.transform.position.y+30, 0.5f).SetEase(Ease.InOutCirc);
        yield return new WaitForSeconds(0.5f);
        while(value > 0.2f){
            value -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
        obj.transform.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InOutExpo);

    }

    /// <summary>
    /// Lets non-coroutine callers schedule a flash after delay seconds.
    /// </summary>
    void beaconPost(GameObject post, float delay = 0){
        StartCoroutine(delayBeaconPost(post, delay));
    }
    /// <summary>
    /// Alternates emission gain 0.8 and 0.54 every 0.2 s, ending at 0.54 after three flashes.
    /// Writing sharedMaterial changes every renderer that uses that material.
    /// </summary>
    IEnumerator delayBeaconPost(GameObject post, float delay = 0){
        yield return new WaitForSeconds(delay);
        post.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_EmissionGain", 0.8f);
        yield return new WaitForSeconds(0.2f);
        post.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_EmissionGain", 0.54f);
        yield return new WaitForSeconds(0.2f);
        post.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_EmissionGain", 0.8f);
        yield return new WaitForSeconds(0.2f);
        post.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_EmissionGain", 0.54f);
        yield return new WaitForSeconds(0.2f);
        post.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_EmissionGain", 0.8f);
        yield return new WaitForSeconds(0.2f);
        post.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_EmissionGain", 0.54f);
    }
}
