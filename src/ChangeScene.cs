/*
 * Fades a full-screen mask in or out by stepping the alpha of its material over time, and loads
 * scenes behind such a fade. The public fade methods share one coroutine slot, so starting a new
 * fade stops the running one. changeSceneByName fades in, waits, then loads the level, and
 * OnLevelWasLoaded fades back out with the tint and mask type stored before loading. Start must
 * run first, since it fetches both materials.
 */
using UnityEngine;
using System.Collections;

public class ChangeScene : MonoBehaviour
{
    #region fields

    public GameObject mask;
    public GameObject mask2;

    GameObject GO;

    /// <summary>
    /// These are the shared materials of the two masks, so a tint change reaches every renderer
    /// that uses the same material.
    /// </summary>
    Material material;
    Material material2;

    float alpha;
    /// <summary>
    /// Mask selector (0 or 1), kept together with color so the fade-out after a load uses the same
    /// mask.
    /// </summary>
    int type;

    IEnumerator coroutine;
    /// <summary>
    /// True once the current fade has waited out its delay; the public fade methods check it to
    /// decide whether to stop the stored coroutine first.
    /// </summary>
    bool coroutineStarted;

    float duration = 1.0f;
    /// <summary>
    /// Tint brightness from the last scene change, reused for the fade-out after the next level
    /// loads; it starts at 1, which is white.
    /// </summary>
    float color = 1.0f;

    #endregion


    void Start()
    {
        material = mask.GetComponent<MeshRenderer>().sharedMaterial;
        material2 = mask2.GetComponent<MeshRenderer>().sharedMaterial;
        GO = GameObject.Find("GameObject");
        DG.Tweening.DOTween.Init();
    }

    void Update()
    {
    }


    public void fadeInSlow(float c, int t = 0, float delay = 0f)
    {
        
        // If it's already started we don't want to run it again.
        if (coroutineStarted)
        {
            StopCoroutine(coroutine);
        }
        coroutineStarted = false;
        
        // Slow fade-in: alpha rises by 0.0005 per wait of 0.0001 s, about 2000 steps from 0 to 1.
        // A wait shorter than a frame still lasts at least one frame, so the real length depends
        // on frame rate.
        coroutine = fade(0.0f, 1.0f, c, t, 0.0001f, 0.0005f, delay);
        StartCoroutine(coroutine);
    }

    public void fadeInSlowFog(float c, int t = 0, float delay = 0f)
    {
        
        // If it's already started we don't want to run it again.
        if (coroutineStarted)
        {
            StopCoroutine(coroutine);
        }
        coroutineStarted = false;
        
        // Same slow fade-in and step sizes as fadeInSlow.
        coroutine = fade(0.0f, 1.0f, c, t, 0.0001f, 0.0005f, delay);
        StartCoroutine(coroutine);
    }

    public void fadeIn(float c, int t = 0, float delay = 0f)
    {
        // If it's already started we don't want to run it again.
        if (coroutineStarted)
        {
            StopCoroutine(coroutine);
        }
        coroutineStarted = false;
        
        // Alpha rises by 0.01 per step, about 100 steps from 0 to 1.
        coroutine = fade(0.0f, 1.0f, c, t, 0.001f, 0.01f, delay);
        StartCoroutine(coroutine);
    }

    public void fadeOut(float c, int t = 0, float delay = 0f)
    {
        // If it's already started we don't want to run it again.
        if (coroutineStarted)
        {
            StopCoroutine(coroutine);
        }
        coroutineStarted = false;
        
        // Same step sizes as fadeIn, running alpha from 1 down to 0.
        coroutine = fade(1.0f, 0.0f, c, t, 0.001f, 0.01f, delay);
        StartCoroutine(coroutine);
    }


    public void changeSceneByName(string name, float c = 1f, int t = 0, float delay = 0f, bool fade = true)
    {
        // Runs on its own coroutine, outside the shared fade slot, so a later fade call does not
        // cancel the pending load.
        StartCoroutine(changeSceneDelay(name, c, t, delay, fade));
    }

    private IEnumerator changeSceneDelay(string name, float c, int t = 0, float delay = 0f, bool fade = true)
    {
        // Stored in fields so OnLevelWasLoaded can fade out with the same tint and mask.
        color = c;
        type = t;

        if (fade)
        {
            yield return new WaitForSeconds(delay);
            fadeIn(color, type, 0f);
            // fadeIn returns at once, so this one-second wait is what lets the fade progress
            // before the load. With fade false, the level loads immediately and the delay is
            // skipped too.
            yield return new WaitForSeconds(1.0f);
        }

        Application.LoadLevel(name);
    }


    /// <summary>
    /// c sets the RGB of the mask color. t picks mask 0, which tints _TintColor by step, or mask 1,
    /// which tints _Color by a fixed 0.1; any other t only waits and marks the fade started.
    /// </summary>
    private IEnumerator fade(float start, float end, float c, int t = 0, float interval = 0.1f, float step = 0.1f, float delay = 0)
    {

        yield return new WaitForSeconds(delay);

        coroutineStarted = true;

        if (t == 0)
        {
            mask.SetActive(true);
            mask2.SetActive(false);
            float value = start;

            if (start < end)
            {
                // The step is added before it is applied, so the last alpha set can pass end
                // slightly.
                while (value < end)
                {
                    value += step;
                    material.SetColor("_TintColor", new Color(c, c, c, value));
                    yield return new WaitForSeconds(interval);
                }
            }

            else
            {
                while (value > end)
                {
                    value -= step;
                    material.SetColor("_TintColor", new Color(c, c, c, value));
                    yield return new WaitForSeconds(interval);
                }
                // Hidden after fading out, while a fade-in leaves the mask shown and covering the
                // view.
                mask.SetActive(false);
            }
        }

        else if (t == 1)
        {
            mask.SetActive(false);
            mask2.SetActive(true);
            float value = start;

            if (start < end)
            {
                // Loops to the fixed bounds 1 and 0 rather than end; from 0, about 11 steps of 0.1
                // leave alpha just past 1.
                while (value <= 1.0f)
                {
                    value += 0.1f;
                    material2.SetColor("_Color", new Color(c, c, c, value));
                    yield return new WaitForSeconds(interval);
                }
            }

            else
            {
                while (value >= 0f)
                {
                    value -= 0.1f;
                    material2.SetColor("_Color", new Color(c, c, c, value));
                    yield return new WaitForSeconds(interval);
                }
                mask2.SetActive(false);
            }
        }
        yield return true;
    }

    void OnLevelWasLoaded(int level)
    {
        // Reverses the fade-in done before the load, using the color and type saved by
        // changeSceneDelay.
        fadeOut(color, type, 0f);
    }
}
