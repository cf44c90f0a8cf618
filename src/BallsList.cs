/*
 * getBalls returns this same list, not a copy, so changes to it show in both places.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallsList : MonoBehaviour {

	public List<GameObject> balls = new List<GameObject>();

	public List<GameObject> getBalls() {
		return balls;
	}
}
