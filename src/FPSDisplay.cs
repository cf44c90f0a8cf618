/*
 * Shows a smoothed frame time and frame rate in the Text of the first child of two assigned
 * objects, toggled with F2. Start swaps each reference for its first child. Update then shows or
 * hides both children to match enable and refreshes the text while it is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    public GameObject textGO1;
    public GameObject textGO2;

    public bool enable = false;
    bool ready;
    // Use this for initialization
    void Start()
    {
        if (textGO1)
        { textGO1 = textGO1.transform.GetChild(0).gameObject; }
        if (textGO2)
        { textGO2 = textGO2.transform.GetChild(0).gameObject; }

        ready = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (ready && textGO1 && textGO2)
        {
            if (enable)
            {
                if (!textGO1.active || !textGO2.active)
                {
                    textGO1.SetActive(true);
                    textGO2.SetActive(true);
                }
                // Moving average that steps 10% toward each new frame time; from 0 with steady
                // 0.016 s frames it reaches about 0.0104 after 10 frames.
                deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
                displayFps();
            }
            else
            {
                if (textGO1.active || textGO2.active)
                {
                    textGO1.SetActive(false);
                    textGO2.SetActive(false);
                }
            }


            // The toggle is only read while both text objects are set.
            if (Input.GetKeyDown("f2"))
            {
                Debug.Log("Debug Mode");
                if (enable)
                {
                    enable = false;
                }
                else
                {
                    enable = true;
                }
            }

        }
    }

    private void displayFps()
    {

        int w = Screen.width, h = Screen.height;

        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        // The "0." format rounds fps to a whole number, so 0.0167 s shows as "16.7 ms (60 fps)".
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        textGO1.GetComponent<Text>().text = text;

        textGO2.GetComponent<Text>().text = text;
    }
}
