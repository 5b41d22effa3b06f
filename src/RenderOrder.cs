using UnityEngine;

public class RenderOrder : MonoBehaviour {
	public Material carBody;
	public Material carShadow;
	public Material road;
	// Use this for initialization
	void Start () {
		// Higher queues draw later: road first, then shadow, then body on top.
		carBody.renderQueue = 3001;
		carShadow.renderQueue = 3000;
		road.renderQueue = 98;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
