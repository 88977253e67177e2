using UnityEngine;

public class WaterLevelController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	[Range(0,1)]
	public float WaterLevel = 0.5f;
	public GameObject Water;
	public GameObject Bubbles;

	// Update is called once per frame
	void Update () {
		// Sent every frame, so WaterLevel changes show at once in both shaders.
		Water.GetComponent<SpriteRenderer>().material.SetFloat("_Height",WaterLevel);
		Bubbles.GetComponent<SpriteRenderer>().material.SetFloat("_Height",WaterLevel);
	}
}
