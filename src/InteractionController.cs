/*
 * Logs head nods and shakes with their count, as "Yes: n" and "No: n".
 */
using UnityEngine;

public class InteractionController : MonoBehaviour {
        public static InteractionController Instance;

        void Awake()
        {
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void HeadFullNod(int nb)
        {
            Debug.Log("Yes: " + nb);
        }

        public void HeadFullShake(int nb)
        {
            Debug.Log("No: " + nb);
        }
    }
