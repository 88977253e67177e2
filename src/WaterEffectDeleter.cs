/*
 * Destroys its GameObject once its ParticleSystem stops playing.
 */
using UnityEngine;

public class WaterEffectDeleter : MonoBehaviour {

	void FixedUpdate () {
		if(!GetComponent<ParticleSystem>().isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
