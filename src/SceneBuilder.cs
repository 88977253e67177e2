/*
 * Keeps an endless strip of LayerObject copies as children. It spawns one when the farthest copy
 * is under 10 units ahead of the camera, spacing copies by Width plus up to MaxGap. It destroys
 * children more than Width+25 behind.
 */
using UnityEngine;

public class SceneBuilder : MonoBehaviour {

	public GameObject LayerObject;
	public float Width;
	public float MaxGap;
	public float Follow;
	float lastX;
	// Use this for initialization
	void Start () {
		lastX=transform.GetChild(0).position.x;
	}
	
	void FixedUpdate () {


		Vector3 pos=Camera.main.transform.position;
		if(lastX-pos.x<10)
		{
			GameObject instanceObj=GameObject.Instantiate(LayerObject);
			instanceObj.transform.SetParent(transform)			;
			lastX+=Width+Random.Range(0f,MaxGap);
			// The offset adds to the prefab's own position plus this layer's position.
			instanceObj.transform.position+=Vector3.right*lastX+transform.position				;
		}
		
		for(int i=0;i<transform.childCount;i++)
		{
			if(transform.GetChild(i).position.x+Width+25<pos.x)
				Destroy(transform.GetChild(i).gameObject)				;
		}

	}

	void Update()
	{
		// Follow is a percentage of the camera's x. For example, 50 makes the layer target half
		// the camera's x, so it scrolls slower.
		Vector3 movePos=Vector3.right*Camera.main.transform.position.x*Follow/100;
		transform.position=Vector3.Lerp(transform.position,movePos,8*Time.deltaTime);
	}
}
