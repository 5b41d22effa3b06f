/*
 * Downloads an asset bundle through Unity's cache and shows the download percentage in a GUIText
 * while it runs. It then loads a GameObject named myObject from the bundle, instantiates it and
 * stores a PlayerPrefs key under the URL to record success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleSample : MonoBehaviour
{	
	public GUIText guitext;
	public Object Obj;
	
    WWW www;	
	
	void Start () {
		 // Empties Unity's download cache first, so no copy from an earlier run is reused.
		 Caching.CleanCache();
		 string url = "https://downloads.example/s/sample/Mustang.iphone.unity3d?dl=1&token_hash=TOKEN_HASH_PLACEHOLDER";
		 StartCoroutine(load(url,1));
	}
	
	void Update(){
		if (www == null) return;
		int progress = (int)(www.progress * 100.0f);
		if(progress.ToString() != "100" ){
			guitext.text = progress.ToString()+"%";
		}else{
			guitext.text = string.Empty;
		}
	}
	
	IEnumerator load(string url,int version)
    {      
        while (!Caching.ready)
        {
            yield return null;
        }		
        // Once an earlier run has stored the key, no download starts, www stays null and the
        // coroutine ends at the next check, so the object is not spawned again.
        if (!PlayerPrefs.HasKey (url)) {
			       Debug.Log("Downloading.......");
				www = WWW.LoadFromCacheOrDownload (url, version);
		       yield return www; 	
		}
		if (www == null) yield break;
		Debug.Log (" Loaded ") ;
        if (www.error != null)
        {
            throw new System.Exception("WWW download had an error: " + www.error);
        }
		
        AssetBundle assetBundle = www.assetBundle;		
		AssetBundleRequest request = assetBundle.LoadAssetAsync("myObject",typeof(GameObject));
		yield return request;
		        if(! request.isDone){
		        }
		        else{
		        	GameObject CarObj = request.asset as GameObject;
		        	Instantiate(CarObj);
		        	Debug.Log("................................. CarObj "+CarObj.name);
		            PlayerPrefs.SetString(url,"true");
		            PlayerPrefs.Save();
		        }	
		assetBundle.Unload(false);        
	}	
}
