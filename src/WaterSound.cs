/*
 * Plays this object's AudioSource unless DB reports muted, and spawns a splash on every 2D trigger
 * entry.
 */
using UnityEngine;

public class WaterSound : MonoBehaviour {

	public GameObject WaterSplashEffect;

	AudioSource audio;

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource> ();
	}

	void OnTriggerEnter2D(Collider2D col)
	{

		if (!DB.IsMuted())
			audio.Play ();

		// The splash appears at this object's position, not at the colliding object's.
		Instantiate (WaterSplashEffect).transform.position = this.transform.position;
	}


}
