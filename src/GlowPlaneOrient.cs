/*
 * Each frame turns the object to face the camera, using the main camera if none is assigned, and
 * sets its first child's material color to transparent black.
 */
using UnityEngine;

public class GlowPlaneOrient : MonoBehaviour
{
    public Camera m_Camera;

    private void Start ()
    {
        if (!m_Camera)
        {
            m_Camera = Camera.main;
        }
    }

    private void Update ()
    {
        transform.rotation = Quaternion.LookRotation (
            -m_Camera.transform.forward,
            m_Camera.transform.up);

        float distance =
            (m_Camera.transform.position - transform.position).sqrMagnitude;

        transform.GetChild(0).GetComponent<Renderer>().material.color = new Color(0,0,0,distance*0);
     }
}
