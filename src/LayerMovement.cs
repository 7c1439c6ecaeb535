/*
 * Scrolls the object along local x every frame and wraps it back toward StartX once it passes
 * EndX.
 */
using UnityEngine;

public class LayerMovement : MonoBehaviour {

	public float speed;
	public float StartX = 510.0f; 
	public float EndX = -510.0f; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		float curX = transform.localPosition.x + speed * UIPassOthers.SceneMoveSpeed * Time.deltaTime;	
		if (curX < EndX)
		{
			// The overshoot carries over. For example, curX -515 with EndX -510 and StartX 510
			// gives 505.
			float deltaX = EndX - curX;
			curX = StartX - deltaX;	
		}				

		transform.localPosition = new Vector3(curX, transform.localPosition.y, transform.localPosition.z);
	}
}
