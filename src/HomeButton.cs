/*
 * Holds a HomeCommand value, None unless set.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityEngine.UI;

public enum HomeCommand
{
    None,
    Home
}

public class HomeButton : MonoBehaviour {
	public HomeCommand commandId = HomeCommand.None;
}
