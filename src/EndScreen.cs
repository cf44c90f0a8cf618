using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class EndScreen : MonoBehaviour {
    public GameObject screen1;

	// Use this for initialization
	void Start () {

        StartCoroutine(sequenceScreen());
        

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Shows screen1 one second after Start; screen1 must be assigned, or this throws.
    /// </summary>
    private IEnumerator sequenceScreen()
    {
        yield return new WaitForSeconds(1);
        screen1.SetActive(true);
    }
}
