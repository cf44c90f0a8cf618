/*
 * Rotates this object by the gyroscope attitude relative to a reference attitude, which is taken
 * at start and taken again on any touch.
 */
using UnityEngine;
using UnityEngine.VR;

public class GyroTest : MonoBehaviour {
    Quaternion origin = Quaternion.identity;

	void Start()
    {
        Input.gyro.enabled = true;
        origin = Input.gyro.attitude;
    }

    // Update is called once per frame
    void Update()
    {
        // While the reference still equals identity, it is sampled again on every frame.
        if (Input.touchCount > 0 || origin == Quaternion.identity)
        {
            origin = Input.gyro.attitude;
        }

        transform.localRotation = Quaternion.Inverse(origin) * Input.gyro.attitude;
    }
}
