/*
 * On start, clears the asset cache and runs a coroutine that fetches a scene bundle, then loads
 * its scene when the download succeeds.
 */
using UnityEngine;
using System.Collections;

public class AbTest : MonoBehaviour {
	WWW www;
	AssetBundle bundle;
	AsyncOperation async;
	// Use this for initialization
	void Start () {	
		Caching.CleanCache();
		StartCoroutine("StartDownload");
	}

	IEnumerator StartDownload() {
		www=WWW.LoadFromCacheOrDownload("http://assets.example/wpassetbundle/Track_1.unity3d",1);
		using (www) {
			Debug.Log("Progress....  : "+ www.progress);		
      		yield return www;
      		if (www.error != null)
      		{
      			Debug.LogError("WWW download had an error: " + www.error);
      			yield break;
      		}

      		// The bundle must be loaded before LoadLevel can find the scene it holds.
      		bundle =www.assetBundle;    
			Application.LoadLevel("Track_1");      		   
   		}
	}
}
