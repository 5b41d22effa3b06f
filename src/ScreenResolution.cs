using UnityEngine;

public class ScreenResolution : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		// Integer math: a 1920x1080 screen becomes 1440x810, fullscreen.
		Screen.SetResolution(Screen.width * 75 / 100, Screen.height * 75 / 100, true);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
