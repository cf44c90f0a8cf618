using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = System.Random;

public class CubeHolo : MonoBehaviour
{
    private void Start()
    {
        DOTween.Init();

        // Only direct children are collected; iterating a Transform does not reach grandchildren.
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
    }

    public void disable(float delay = 0)
    {
    }
    private List<float> oldEmisions = new List<float>();
    private List<GameObject> gos = new List<GameObject>();
}
