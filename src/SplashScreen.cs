/*
 * Shows a looping four-frame loading indicator while the Garage scene loads asynchronously. Awake
 * hides the loader and the status and dialog objects; Start launches the load, which reveals the
 * loader and starts its animation.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {

	public UIRoot uiRoot;
	public GameObject sceneLoader;
	public UISlider downloadProgressSlider;
	public GameObject downloadConfirmationDialog;
	public GameObject downloadFailedDialog;
	public UILabel statusLabel;
	public UILabel downloadStatusLabel;
	private string chapterToLoad;
	public UISprite loader1;
	public UISprite loader2;
	public UISprite loader3;
	public UISprite loader4;
	private AsyncOperation async;

	//Hide loader, status and dialogs on start
	void Awake () {		
		sceneLoader.SetActive(false);
		downloadProgressSlider.gameObject.SetActive(false);
		statusLabel.gameObject.SetActive(false);
		downloadConfirmationDialog.SetActive(false);
		downloadFailedDialog.SetActive(false);
	}

	//Start loading the garage scene
	void Start () {
		StartCoroutine("LoadGarageScene");
	}

	//Coroutine to load garage scene
	public IEnumerator LoadGarageScene()
	{
		// The load begins at once and switches to Garage when it finishes, unloading this scene
		// together with its animation.
		async = Application.LoadLevelAsync("Garage");
		sceneLoader.SetActive(true);
		StartCoroutine("TweenLoader");
		yield return 0;
	}

	//Coroutine to update loader animation
	IEnumerator TweenLoader()
	{
		// Shows one of the four sprites at a time for half a second each, in order 1 to 4, so a
		// cycle takes 2 seconds, then starts a fresh copy of itself to repeat.
		loader1.gameObject.SetActive(true);
		loader2.gameObject.SetActive(false);
		loader3.gameObject.SetActive(false);
		loader4.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		loader2.gameObject.SetActive(true);
		loader1.gameObject.SetActive(false);
		loader3.gameObject.SetActive(false);
		loader4.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		loader3.gameObject.SetActive(true);
		loader1.gameObject.SetActive(false);
		loader2.gameObject.SetActive(false);
		loader4.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		loader4.gameObject.SetActive(true);
		loader1.gameObject.SetActive(false);
		loader2.gameObject.SetActive(false);
		loader3.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine("TweenLoader");
	}
}
