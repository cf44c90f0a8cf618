/*
 * This component has no members, so adding it gives an object no behaviour.
 */
using UnityEngine;

public class BallRotation : MonoBehaviour {
}
