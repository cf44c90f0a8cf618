/*
 * Plays a brief white flash: flashIt waits 2 seconds, shows mask, ramps the "_TintColor" alpha of
 * its material up and back down, then hides mask.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Flash : MonoBehaviour {
    public GameObject mask;
    private Material material;
    // Use this for initialization
    void Start () {
        DOTween.Init();
        // This is the shared material, so the tint change shows on every renderer that uses it.
        material = mask.GetComponent<MeshRenderer>().sharedMaterial;

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void flashIt()
    {
        StartCoroutine(shot(0.01f, 0.01f, 2f));
    }

    private System.Collections.IEnumerator shot(float interval = 0.1f, float step = 0.1f, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        mask.SetActive(true);

        float value = 0;
        // With step 0.01, the alpha rises in about 10 steps to 0.1 and falls in about 10, each
        // step waiting at least 0.01 s, usually a frame.
        while (value < 0.1f)
        {
            value += step;
            material.SetColor("_TintColor", new Color(1, 1, 1, value));
            yield return new WaitForSeconds(interval);
        }
        while (value >0)
        {
            value -= step;
            material.SetColor("_TintColor", new Color(1, 1, 1, value));
            yield return new WaitForSeconds(interval);
        }

        mask.SetActive(false);
        yield return true;
    }

    
}
