/*
 * Makes a cube glow in a light tint of the inverse of the main cube's glow color. The glow pulses
 * at a random speed and phase per instance, and the same color drives both the renderer emission
 * and the attached Light.
 */
using UnityEngine;

public class SENBDLGlowingOrbitingCube : MonoBehaviour
{
    float pulseSpeed;
    float phase;

	Vector3 Vec3(float x)
	{
		return new Vector3(x, x, x);
	}

	// Use this for initialization
	void Start ()
	{
		transform.localScale = Vec3(1.5f);


        pulseSpeed = UnityEngine.Random.Range(4f, 8f);
        phase = UnityEngine.Random.Range(0, Mathf.PI * 2);
	}

	// Update is called once per frame
	void Update ()
	{
        Color col = SENBDLGlobal.mainCube.glowColor;
        col.r = 1 - col.r;
        col.g = 1 - col.g;
        col.b = 1 - col.b;

        col = Color.Lerp(col, Color.white, 0.1f);

        // Brightness factor spans 0.0004 to 1 (0.02..1 squared), so the pulse nearly goes dark but
        // never fully.
        col *= Mathf.Pow(Mathf.Sin(Time.time * pulseSpeed + phase) * 0.49f + 0.51f, 2);

        GetComponent<Renderer>().material.SetColor("_EmissionColor", col);
        GetComponent<Light>().color = col;
	}
}
