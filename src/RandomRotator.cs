using UnityEngine;

public class RandomRotator : MonoBehaviour {
	
	public float speed;
	private Transform myTransform;

	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Rotates only when Game.isHD. Speed is in degrees per second because it is scaled by
		// deltaTime.
		if(Game.isHD)
		{
			if(myTransform)
				myTransform.Rotate(transform.up * speed * Time.deltaTime);
		}
	}
}
