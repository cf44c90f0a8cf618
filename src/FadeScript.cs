/*
 * Counts Delay down each frame, then lowers img's alpha by half a unit per second and stops once
 * alpha is no longer positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScript : MonoBehaviour {
    public Image img;
    public bool bDoIt;
    public float Delay;
    // Use this for initialization
    void Start () {

        bDoIt = true;
    }

    private void OnEnabled()
    {
        
    }

// Update is called once per frame
void Update () {

        if (bDoIt == true)
        {
            Delay -= Time.deltaTime;
            if (Delay <= 0)
            {
                if (img.color.a > 0)
                    img.color = new Color(1, 1, 1, img.color.a - Time.deltaTime / 2);
                else
                    bDoIt = false;
            }
        }
    }
}
