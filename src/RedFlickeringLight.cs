/*
 * Alternates a material's _Intensity between minValue and maxValue, each held for interval
 * seconds, through a coroutine that starts a fresh copy of itself after every full cycle.
 */
using UnityEngine;
using System.Collections;

public class RedFlickeringLight : MonoBehaviour {
	public Material currentShader;
	public float minValue = 0.5f;
	public float maxValue = 1.5f;
	public float interval = 0.5f;
	
	// Use this for initialization
	void Start () {
		StartCoroutine("FlickerLight");
	}

	IEnumerator FlickerLight()
	{
		// With no material assigned the coroutine ends at once and does not restart.
		if (currentShader) {
			yield return new WaitForSeconds (interval);
			FlickerShaer (currentShader, minValue);
			yield return new WaitForSeconds (interval);
			FlickerShaer (currentShader, maxValue);
			StartCoroutine ("FlickerLight");
		}
	}

	void FlickerShaer(Material shader, float value)
	{
		try{
			shader.SetFloat("_Intensity", value);
		}catch{
		}
		
	}
}
