/*
 * Only the first instance's object survives scene loads; any later instance destroys its own
 * object on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class DontDestroyUser : MonoBehaviour {

    /// <summary>
    /// Static, so the flag is shared by all instances and stays set.
    /// </summary>
    static bool created = false;
    void Awake ()
    {

        if (!created)
        {
            DontDestroyOnLoad(this);
            created = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
