/*
 * The first instance persists across scene loads; later instances destroy their own object in
 * Awake.
 */
using UnityEngine;

public class DontDestroyPointers : MonoBehaviour {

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
}
