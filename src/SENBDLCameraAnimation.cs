/*
 * Orbits the camera around the world origin on a random axis picked in Start, with a swelling and
 * shrinking distance, and aims it at the origin every frame.
 */
using UnityEngine;

public class SENBDLCameraAnimation : MonoBehaviour
{
    Vector3 randomRotation;
    Vector3 randomModRotation;

	// Use this for initialization
	void Start ()
	{
        randomRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        randomRotation = Vector3.Normalize(randomRotation);

        randomModRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        randomModRotation = Vector3.Normalize(randomModRotation);
	}

	// Update is called once per frame
	void Update ()
	{
        // Distance runs from 15 to 50 over a 30 s cycle: at t=0 cos is 1, giving 15+35=50. Cubing
        // keeps it near 15 for most of the cycle.
        float range = 15 + Mathf .Pow(Mathf.Cos(Time.time * Mathf.PI / 15) * 0.5f + 0.5f, 3) * 35;
        Vector3 pos = (Quaternion.Euler(randomRotation * Time.time * 25) * Vector3.up) * range;
        transform.position = pos;
        transform.LookAt(Vector3.zero);
	}
}
