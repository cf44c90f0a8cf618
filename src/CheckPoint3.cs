/*
 * Starts a one-time faded switch to scene1 when an object named Collider enters this trigger,
 * first stopping navigation and disabling the user's NavMeshAgent. It finds ChangeScene and
 * NavigationController on the object named GameObject in Start. It re-arms itself on each level
 * load.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class CheckPoint3 : MonoBehaviour {

    #region fields

    Illumination IL;
    NavigationController NC;
    ChangeScene CS;

    /// <summary>
    /// Guards against repeat triggers; it is cleared on the first hit and set again only by reset.
    /// </summary>
    bool enable = true;
    bool moduleFollow;
    public GameObject target;
    public GameObject module;

    Vector3 moduleOriginPosition = new Vector3(279.52f, -65.175f, -52.036f);

    #endregion

    void Start()
    {
        enable = true;
        DG.Tweening.DOTween.Init();
        GameObject GO = GameObject.Find("GameObject");
        CS = (ChangeScene)GO.GetComponent(typeof(ChangeScene));
        IL = (Illumination)GO.GetComponent(typeof(Illumination));
        NC = (NavigationController)GO.GetComponent(typeof(NavigationController));
    }

    void Update()
    {
    }

    void OnLevelWasLoaded(int level)
    {
        reset();
    }

    void OnTriggerEnter(Collider other)
    {

        if(enable && other.gameObject.name.Equals("Collider"))
        {
            enable = false;
            NC.stopNavigation();
            // Once disabled, the agent no longer steers the user while the scene changes.
            NC.user.GetComponent<NavMeshAgent>().enabled = false;

            StartCoroutine(delayChangeScene("scene1", 0f));

        }
    }


    IEnumerator delayChangeScene(string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Tint 1, mask type 0, no extra delay, with fading.
        CS.changeSceneByName(scene, 1, 0, 0f, true);
    }

    public void reset()
    {
        enable = true;
    }
}
