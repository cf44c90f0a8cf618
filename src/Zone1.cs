/*
 * Builds and runs a scripted scene of search-result pages. initResults makes three hidden page
 * templates. initializedWorld then resets cameras and sounds and moves the user to checkpoint 1,
 * which triggers displayResult. displayResult fills a large grid with copies of the third
 * template, brings in two copies of the first two as selectable pages with eye markers, and drives
 * the user through checkpoints 3 and 4 before switching scenes. While the user travels,
 * lookAtResult swaps the looked-at page into view and highlights the other page once through
 * beaconPage and delayBeaconPage.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;

public class Zone1 : MonoBehaviour {
	/// <summary>
	/// Hidden templates built by initResults; displayResult clones them, so initResults must run
	/// before it.
	/// </summary>
	private GameObject resultObject1,resultObject2,resultObject3;


	public GameObject eye;
	/// <summary>
	/// Only read by randomPosition, where clearing it ends the drift loop after the current return
	/// move.
	/// </summary>
	public bool random=true;

	private NavigationController NC;
	private ChangeScene CS;
	private Hologram HL;
	private Voice voice;
	private Sound sound;
	private PlayerLookingAt PLA;

	public Camera cam1;
	public Camera cam2;
	public GameObject user;
	/// <summary>
	/// Limits beaconPage to one run per initializedWorld call, which resets it.
	/// </summary>
	private bool beaconned = false;

	private bool resultAnimated = true;
	/// <summary>
	/// The three templates in order; loopInstantiateGrid clones index 2, so this list must be
	/// filled before the grid is built.
	/// </summary>
	private List<GameObject> resultObjects = new List<GameObject>();
	/// <summary>
	/// After displayResult, index 0 and 1 are the two selectable pages named "0" and "1".
	/// </summary>
	private List<GameObject> results = new List<GameObject>();
	/// <summary>
	/// Rest positions indexed by page name; an entry is added only when that page's first move
	/// completes, about 2 s after displayResult.
	/// </summary>
	private List<Vector3> oldResultsPosition = new List<Vector3>();

	private GameObject oldLookedResult;
	private Vector3 oldLookedResultPositionResult1;
	private Vector3 oldLookedResultPositionResult2;

	/// <summary>
	/// 0 makes lookAtResult ignore input; 1, set when the user starts moving to checkpoint 3,
	/// enables page selection.
	/// </summary>
	private int resultAnimatedIndex = 0;

	// Use this for initialization
	void Start () {
		// The components are looked up on three objects: this one, the scene object named
		// "GameObject", and the user.
		DOTween.Init ();

		NC = (NavigationController) gameObject.GetComponent (typeof(NavigationController));

		GameObject go = GameObject.Find("GameObject");
		CS = (ChangeScene)go.GetComponent (typeof(ChangeScene));

		HL = (Hologram)user.GetComponent (typeof(Hologram));
		voice = (Voice)go.GetComponent (typeof(Voice));
		sound = (Sound)go.GetComponent (typeof(Sound));
		PLA = (PlayerLookingAt) go.GetComponent (typeof(PlayerLookingAt));

	}

	public void initResults(){

		GameObject searchObject = GameObject.Find("SearchObject");

		// Existing children of SearchObject are destroyed before the three new pages are made.
		foreach (Transform child in searchObject.transform) {
			Destroy(child.gameObject);
		}
		resultObjects.Clear ();
		Search search = (Search)searchObject.GetComponent (typeof(Search));

		// The last three arguments differ for each template; all three use the same userProfil
		// from WebServiceBing.
		resultObject1 = search.transform.GetComponent<GooglePage> ().makePage (search.transform.GetComponent<WebServiceBing> ().userProfil, false,false,1);
		resultObject2 = search.transform.GetComponent<GooglePage> ().makePage (search.transform.GetComponent<WebServiceBing> ().userProfil, true,false,0);
		resultObject3 = search.transform.GetComponent<GooglePage> ().makePage (search.transform.GetComponent<WebServiceBing> ().userProfil, false,true,2);

		resultObject1.SetActive (false);
		resultObject2.SetActive (false);
		resultObject3.SetActive (false);
	}

	void displayResult () {
		HL.hideHologram (5f);
		voice.playSoundById (10,1,false);
		voice.playSoundById (11,6,false);
		sound.playSoundById (8,0,0f,false,1f,-1f);

		GameObject Checkpoints = GameObject.Find("Checkpoints");

		// These Adds come before loopInstantiateGrid because the grid reads resultObjects[2].
		resultObjects.Add (resultObject1);
		resultObjects.Add (resultObject2);
		resultObjects.Add (resultObject3);

		Vector3 origin = user.transform.position-new Vector3(10,2,-200);

		loopInstantiateGrid (0, 0,0,origin-new Vector3(1.5f,0,0));

		resultAnimatedIndex = 0;

		// Clearing drops the grid clones added by loopInstantiateGrid, so index 0 and 1 refer to
		// the pages added below; the grid objects stay in the scene.
		results.Clear ();

		GameObject eye1 = Instantiate(eye, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
		GameObject eye2 = Instantiate(eye, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;

		// From here origin is checkpoint 3 minus (5,5,0); the drop tween at checkpoint 4 also uses
		// this value.
		origin = Checkpoints.transform.GetChild (3).transform.position-new Vector3(5f,5f,0);

		results.Add (Instantiate(resultObject1,origin+new Vector3(0,-100,100), Quaternion.identity) as GameObject);
		results[0].SetActive(true);
		// lookAtResult parses this name with int.Parse to choose the layout and the
		// oldResultsPosition index.
		results[0].name="0";

		// The trigger collider is added only after the 0.2 s delay plus the 1 s scale, so the page
		// has none while it grows.
		results[0].transform.DOScale(5,1).SetDelay (0.2f).SetEase(Ease.InOutCubic).OnComplete(()=>{
			results[0].AddComponent<BoxCollider>();
			results[0].GetComponent<BoxCollider>().isTrigger=true;
		});
		eye1.transform.parent = results [0].transform;
		// Named "eye" just below so setEye and beaconPage can find it with transform.Find.
		eye1.transform.localPosition= new Vector3(5f,5f,-2f);

		eye1.transform.DOScale (0.3f, 0);
		eye1.name = "eye";
		// A 1 s delay and a 1 s move, so the rest position is recorded 2 s in. The entry order in
		// oldResultsPosition must match the page names 0 and 1.
		results[0].transform.DOMove(origin+new Vector3(-85.5f,1,100),1).SetEase(Ease.InOutExpo).SetDelay(1).OnComplete(()=>{
			oldLookedResultPositionResult1 = results[0].transform.position;
			oldResultsPosition.Add(oldLookedResultPositionResult1);
		});

		results.Add (Instantiate(resultObject2,origin+new Vector3(0,-100,100), Quaternion.identity) as GameObject);
		results[1].name="1";
		results[1].SetActive(true);
		results[1].transform.DOScale(5,1).SetDelay (0.2f).SetEase(Ease.InOutCubic).OnComplete(()=>{
			results[1].AddComponent<BoxCollider>();
			results[1].GetComponent<BoxCollider>().isTrigger=true;
		});
		eye2.transform.parent = results [1].transform;
		eye2.transform.localPosition= new Vector3(5f,5f,-2f);

		eye2.transform.DOScale (0.3f, 0);

		eye2.name = "eye";
		results[1].transform.DOMove(origin+new Vector3(43.3f,1,100),1).SetEase(Ease.InOutExpo).SetDelay(1).OnComplete(()=>{
			oldLookedResultPositionResult2 = results[1].transform.position;
			oldResultsPosition.Add(oldLookedResultPositionResult2);
		});

		sound.playSoundById (18,0,5f,true,0.5f,0.02f);
		sound.setPitch (0, 1.2f, 7, 5);
		sound.setVolume (0, 0, 10, 2);
		// Runs without a delay, so OnStart fires almost at once and sets resultAnimatedIndex to 1
		// long before the 20 s move ends.
		user.transform.DOMove (Checkpoints.transform.GetChild (3).transform.position,20).SetEase(Ease.InOutCubic).OnComplete(()=>{
			sound.stop(0);
			voice.playSoundById(14,1,false);
			voice.playSoundById(15,5,false);
			voice.playSoundById(16,15,false);
		}).OnStart(()=>{
			resultAnimatedIndex = 1;
			PLA.setPointer(true);
			voice.playSoundById(12,12,false);
			voice.playSoundById(13,16,false);
		});

		// The 40 s delay is counted from this call, so the user stays at checkpoint 3 for 20 s
		// after the first move ends. The two moves on the same transform never overlap.
		user.transform.DOMove(Checkpoints.transform.GetChild(4).transform.position,5).SetDelay(40f).SetEase(Ease.InOutCubic).OnComplete(()=>{
			NC.step=1;

			sound.playSoundById(10,0,0f,false,1f,-1f);
			CS.changeSceneByName("scene0",1,0,0f,true);
		}).OnStart(()=>{
			HL.hideHologram(0f);
			GameObject door = GameObject.Find("Door");
			door.transform.DOMoveY(60,3f).SetEase(Ease.Linear);
			PLA.setPointer(false);

			// Nested over the same list: with two pages, each one gets two drop tweens, and the
			// first tween to complete destroys every listed page.
			foreach (GameObject result in results) {
				foreach(GameObject r in results)
				{
					r.transform.DOMove(origin+new Vector3(0,-100,0),0.5f).SetEase(Ease.OutBounce).OnComplete(()=> {
						foreach(GameObject re in results)
						{
							Destroy(re);
						}
					});
				}
			}

		});
	}

	/// <summary>
	/// Recurses once per row. posX and posZ step together from 0 to 15 (16 rows), then posY steps
	/// from 0 to 3 (4 layers). That gives 64 rows of 30 clones, 1920 objects in all, at a recursion
	/// depth of 64.
	/// </summary>
	private void  loopInstantiateGrid( int posX, int posY ,int posZ, Vector3 origin)
	{
		int sizeX = 30;
		int sizeY = 3;
		int sizeZ = 15;

		// Shifts the row left by (30-2)*62.5 = 1750 units. With 120-unit spacing, clone i sits at
		// x offset -1750 + 120*i.
		Vector3 originSuite = origin-new Vector3((sizeX-2)*62.5f,5,0);
		for (int i = 0; i < sizeX; i++) {
			GameObject result = Instantiate(resultObjects[2],originSuite+new Vector3(i*120f,posY*120f,50+posZ*120f), Quaternion.identity) as GameObject;
			// These names are not numeric, unlike the pages "0" and "1" that lookAtResult parses.
			result.name = "result"+i;
			result.SetActive (true);
			result.AddComponent<BoxCollider>();
			result.GetComponent<BoxCollider>().isTrigger=true;
			result.transform.DOScale (5, 1).SetDelay (0.2f).SetEase(Ease.InOutCubic);
			results.Add(result);
		}

		if (posX < sizeZ) {
			loopInstantiateGrid (posX + 1, posY,posZ + 1,origin);
		}
		else if (posY < sizeY) {
			loopInstantiateGrid (0, posY + 1,0,origin);
		} else {
			return;
		}
	}

	/// <summary>
	/// Each cycle moves out by a random offset (x and y in 0..1, z in 0..0.5) over 2 s, then back
	/// to the position saved at the call, so repeated cycles do not drift.
	/// </summary>
	private void randomPosition(GameObject obj){
		Vector3 oldPosition = obj.transform.position;
		float duration = 2f;

		float x = UnityEngine.Random.Range(0,1f);
		float y = UnityEngine.Random.Range(0,1f);
		float z = UnityEngine.Random.Range(0,0.5f);
		obj.transform.DOMove (oldPosition+new Vector3(x,y,z),duration).SetEase(Ease.Linear).OnComplete(()=>{
			obj.transform.DOMove (oldPosition,duration).SetEase(Ease.Linear).OnComplete(()=>{
				if(random){
					randomPosition(obj);
				}
			});
		});
	}

	public void initializedWorld() {

		beaconned = false;

		NC.enableMachine (0f);
		sound.playSoundById (10,0,0f,false,1f,-1);
		voice.playSoundById (9,2,false);
		sound.playSoundById (7,1,0f,true,1f,1f);
		sound.playSoundById (6,2,0f,true,0.7f,-1f);

		// With a "Main Camera Left" object, both eye cameras are set up; otherwise the single
		// CenterEyeAnchor camera is used for both.
		if (GameObject.Find ("Main Camera Left")!=null) {
			cam1 = GameObject.Find ("Main Camera Left").GetComponent<Camera> ();
			cam2 = GameObject.Find ("Main Camera Right").GetComponent<Camera> ();
		}  else {
			GameObject CenterEyeAnchor = GameObject.Find("CenterEyeAnchor");
			cam1 = cam2 = CenterEyeAnchor.GetComponent<Camera>();
		}

		cam1.GetComponent<Camera> ().clearFlags = CameraClearFlags.SolidColor;
		cam1.GetComponent<Camera> ().backgroundColor = Color.black;

		cam2.GetComponent<Camera> ().clearFlags = CameraClearFlags.SolidColor;
		cam2.GetComponent<Camera> ().backgroundColor = Color.black;
		GameObject Checkpoints = GameObject.Find("Checkpoints");

		user.transform.position =Checkpoints.transform.GetChild(0).transform.position;
		user.transform.localRotation = Quaternion.Euler (0,0,0);

		HL.displayScreenById (4,2);
		// displayResult starts only when this 6 s move to checkpoint 1 completes.
		user.transform.DOMove (Checkpoints.transform.GetChild(1).transform.position,6f).SetEase(Ease.InOutCubic).OnComplete(()=>{
			displayResult();
		});

	}

	public void lookAtResult(GameObject go) {
		// Looking again at the page already in front does nothing.
		if (resultAnimated && oldLookedResult!=go) {
			switch (resultAnimatedIndex) {
			case 0:
				break;
			case 1:
				GameObject Checkpoints = GameObject.Find("Checkpoints");
				Vector3 pos = new Vector3();
				// Looking at page 0 moves it to checkpoint 3 plus (-31.8,-3,30), after the offset
				// below. Page 1 goes to checkpoint 3 plus (-14.8,-3,30). In each case the eye
				// moves to the other page, which also gets the beacon.
				if (int.Parse(go.name)==0) {
					pos = Checkpoints.transform.GetChild (3).transform.position-new Vector3 (12, 5, 0);
					beaconPage(results[1]);
					setEye(results[0],false);
					setEye(results[1],true);
				} else if (int.Parse(go.name)==1) {
					pos = Checkpoints.transform.GetChild (3).transform.position-new Vector3 (-5, 5, 0);
					beaconPage(results[0]);
					setEye(results[0],true);
					setEye(results[1],false);
				}

				// Sends the previous page back to its recorded rest position; that entry must
				// already exist in oldResultsPosition.
				if(oldLookedResult){
					oldLookedResult.transform.DOMove(oldResultsPosition[int.Parse(oldLookedResult.name)],1f).SetEase(Ease.InOutExpo);
				}

				go.transform.DOMove (pos+new Vector3 (-19.8f, 2, 30), 1).SetEase(Ease.InOutExpo);

				oldLookedResult = go;

				sound.playSoundById(9,3,0,false,1f,1.5f);
				break;
			default:
				break;
			}

		}
	}

	/// <summary>
	/// Showing an eye sets its scale to zero first and then bounces it to 0.3 over 1 s. Hiding it
	/// shrinks the eye to zero over 1 s and then deactivates it.
	/// </summary>
	private void setEye(GameObject page, bool val){
		if (val) {
			page.transform.Find("eye").transform.DOScale (0,0).OnComplete(()=>{
				page.transform.Find("eye").gameObject.SetActive(true);
				page.transform.Find("eye").transform.DOScale (0.3f,1f).SetEase(Ease.OutBounce);
			});
		} else {
			page.transform.Find("eye").transform.DOScale (0,1f).SetEase(Ease.OutBounce).OnComplete(()=>{
				page.transform.Find("eye").gameObject.SetActive(false);
			});
		}

	}

	public void selectPage(int id) {
		// Only index 0 and 1 name selectable pages, because displayResult clears the list before
		// adding them.
		lookAtResult (results [id]);
	}

	private void beaconPage(GameObject page) {
		if (!beaconned) {
			beaconned = true;
			// lookAtResult calls this before setEye shows the same eye. The DOKill therefore runs
			// first, and the eye's 1 s grow to 0.3 is not cancelled.
			StartCoroutine (delayBeaconPage (page));

			page.transform.Find ("eye").transform.DOKill ();
			// After 3 s, eleven 0.5 s steps (5.5 s) pulse the eye between 0.7 and 0.3. The chain
			// ends at 0.3. Its start matches the tint blinking in delayBeaconPage.
			page.transform.Find ("eye").transform.DOScale (0.7f, 0.5f).SetEase (Ease.InOutQuad).SetDelay (3f).OnComplete (() => {
				page.transform.Find ("eye").transform.DOScale (0.3f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
					page.transform.Find ("eye").transform.DOScale (0.7f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
						page.transform.Find ("eye").transform.DOScale (0.3f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
							page.transform.Find ("eye").transform.DOScale (0.7f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
								page.transform.Find ("eye").transform.DOScale (0.7f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
									page.transform.Find ("eye").transform.DOScale (0.3f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
										page.transform.Find ("eye").transform.DOScale (0.7f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
											page.transform.Find ("eye").transform.DOScale (0.3f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
												page.transform.Find ("eye").transform.DOScale (0.7f, 0.5f).SetEase (Ease.InOutQuad).OnComplete (() => {
													page.transform.Find ("eye").transform.DOScale (0.3f, 0.5f).SetEase (Ease.InOutQuad);
												});
											});
										});
									});
								});
							});
						});
					});
				});
			});
		}
	}

	IEnumerator delayBeaconPage(GameObject page){
		// After 3 s, the tint switches between pink and white 14 times, 0.2 s apart. It ends white
		// 2.6 s after the first switch. The page needs a SpriteRenderer.
		yield return new WaitForSeconds (3f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1f, 0.8f, 0.8f, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1f, 0.8f, 0.8f, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1f, 0.8f, 0.8f, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1f, 0.8f, 0.8f, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1f, 0.8f, 0.8f, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1f, 0.8f, 0.8f, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1f, 0.8f, 0.8f, 1);
		}
		yield return new WaitForSeconds (0.2f);
		if (page.transform) {
			page.transform.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		}
	}

	void OnDisable() {
		StopCoroutine ("delayBeaconPage");
	}

}
