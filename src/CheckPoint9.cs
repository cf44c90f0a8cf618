/*
 * Runs a one-shot trigger: when an object named "Collider" enters, it speeds up navigation, plays
 * a sound, shows a shield hologram and tilts the user, then stays off until reset runs on the next
 * level load.
 */
using UnityEngine;

public class CheckPoint9 : MonoBehaviour {
	private Illumination IL;
	private NavigationController NC;
	private Hologram HL;
	private Sound sound;

	public GameObject password;

	private bool enable = true;

	// Use this for initialization
	void Start () {
		this.enable = true;
		var gameController = GameObject.Find ("GameObject");
		this.IL = (Illumination) gameController.GetComponent (typeof(Illumination));
		this.NC = (NavigationController) gameController.GetComponent (typeof(NavigationController));
		// This lookup depends on NC, because the Hologram is taken from NC.user.
		this.HL = (Hologram) NC.user.GetComponent (typeof(Hologram));
		this.sound = (Sound)gameController.GetComponent (typeof(Sound));
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnLevelWasLoaded (int level)
	{
		reset ();
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (this.enable == true && other.gameObject.name == "Collider") {
			// Cleared before the effects run, so later overlaps do nothing until reset.
			this.enable = false;
			//--- Fast forward to Hyper Drive
			this.NC.setSpeed (1000, 2, 0);
			
			//--- Short Alert
			this.sound.playSoundById (11, 0, 0.0F, false, 1.0F, 1.0F);
			this.HL.displayShieldById (3, 0.0F, true);
			this.NC.userChangeRotation (new Vector3 (0, 0, 30), 1.0F, 0.0F, 1.0F);
		}
	}

	public void reset ()
	{
		this.enable = true;
	}
}
