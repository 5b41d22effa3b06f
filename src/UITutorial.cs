/*
 * Runs a swipeable tutorial. Page dots follow the centred page, Escape toggles a skip dialog, and
 * skipping clears the tutorial flag and loads the loading scene.
 */
using UnityEngine;

public class UITutorial : MonoBehaviour {

    public UISprite[] pagination;
    public UICenterOnChild uiCenterOnChild;

    public GameObject skipTutDialog;

    private bool showingSkipTutDialog;

    void Start () {
        // The first dot is filled before any centring, so page one starts marked.
        pagination[0].spriteName = "PageFill";
        uiCenterOnChild.onFinished += UpdatePages;
        HideSkipTutDialog();
	}
	
	public void UpdatePages() {
        // Page objects must be named with their 1-based number; for example, a centred page "3"
        // fills pagination[2].
        string tutCount = uiCenterOnChild.centeredObject.name;
        int i = 0;
        int.TryParse(tutCount, out i);
        for (int p = 0; p < pagination.Length; p++) {
            pagination[p].spriteName = "Page";
        }
        pagination[i - 1].spriteName = "PageFill";
	}

    void Update() {
        if(Input.GetKeyUp(KeyCode.Escape)){
            if(showingSkipTutDialog){
                HideSkipTutDialog();
            }else{
                ShowSkipTutDialog();
            }
        }
    }

    void ShowSkipTutDialog() {
        skipTutDialog.SetActive(true);
        showingSkipTutDialog = true;
    }

    void HideSkipTutDialog() {
        skipTutDialog.SetActive(false);
        showingSkipTutDialog = false;
    }

    void SkipTutorial() {
        PreferenceManager.showTutorial = false;
        // With the story level on, skipping also selects level 0 of chapter 1 in single player
        // before loading.
        if (PreferenceManager.showStoryLevel) {
            PreferenceManager.selectedLevel = 0;
            PreferenceManager.selectedChapter = 1;
            GlobalManager.instance.SetGameMode(EGameMode.SinglePlayer);
        }
        Application.LoadLevel("LoadingScene");
    }
}
