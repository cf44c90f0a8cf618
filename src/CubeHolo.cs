/*
 * Turns the emission of every direct child's material off and back on. disable records each
 * child's "_EmissionGain" on its first call and then zeroes them all after a delay. enable
 * restores the recorded values by index after its own delay. Children are collected in Start, and
 * an enable before any disable does nothing because no values have been recorded yet.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = System.Random;

public class CubeHolo : MonoBehaviour
{
    private void Start()
    {
        DOTween.Init();

        foreach (Transform child in transform)
        {
            gos.Add(child.gameObject);
        }
    }

    private void Update()
    {
    }

    public void enable(float delay = 0)
    {
        StartCoroutine(delayEnable(delay));
    }

    IEnumerator delayEnable(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Values are restored by list position, so gos and oldEmisions must stay in the same
        // order.
        for (int i = 0; i < oldEmisions.Count; i++)
        {
            gos[i].GetComponent<Renderer>().material.SetFloat("_EmissionGain", oldEmisions[i]);
        }
    }

    public void disable(float delay = 0)
    {
        StartCoroutine(delayDisable(delay));
    }

    IEnumerator delayDisable(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The emissions are kept once, so a second disable does not keep the zeros.
        if (oldEmisions.Count == 0)
        {
            foreach (GameObject go in gos)
            {
                oldEmisions.Add(go.GetComponent<Renderer>().material.GetFloat("_EmissionGain"));
            }
        }
        foreach (GameObject go in gos)
        {
            go.GetComponent<Renderer>().material.SetFloat("_EmissionGain", 0f);
        }
    }
    private List<float> oldEmisions = new List<float>();
    private List<GameObject> gos = new List<GameObject>();
}
