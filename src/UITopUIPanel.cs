/*
 * Drives the top menu bar. It shows the player's cash and respect, shows or hides itself as the
 * UIManager state changes, handles the back button, and opens the options and store screens. Any
 * code can call the static UpdateCashLabel or UpdateRespectLabel to raise an event, and every live
 * panel then copies the current values from PreferenceManager into its labels. The panel
 * subscribes to those events in Awake and unsubscribes in OnDestroy. Start then subscribes to the
 * UIManager state-change event, which keeps the panel reacting even while it is inactive. The
 * options and store screens are loaded from Resources and spawned under cam, with their anchors
 * and stretches pointed at cam's Camera.
 */
using UnityEngine;


public class UITopUIPanel : MonoBehaviour {

    /// <summary>
    /// Static events let code without a panel reference refresh the labels on every live panel.
    /// </summary>
    public static event BankBalanceHandler OnBankBalanceUpdate;
    public static event RespectUpdateHandler OnRespectUpdate;

    private UIPanel topUIPanel;

    public GameObject optionsScreen;

    private GameObject storeScreen;
    private GameObject optionsScreeninstAsset;
    private GameObject storeScreeninstAsset;

    public UILabel cash;
    public UILabel respect;

    public GameObject storeButton;

    public GameObject cam;

	// Use this for initialization
	void Start () {
        topUIPanel = gameObject.GetComponent<UIPanel>();
        // This subscription is made in Start because it relies on UIManager.instance, and it is
        // what later reactivates the panel after FadeOutPanel has hidden it.
        UIManager.instance.onUIStateChange += HandleUIState;
        UpdateCash();
        UpdateRespect();
	}

    /// <summary>
    /// When no panel is subscribed, the null check makes this do nothing.
    /// </summary>
    public static void UpdateCashLabel() {
        if (OnBankBalanceUpdate != null)
            OnBankBalanceUpdate();
    }

    public static void UpdateRespectLabel() {
        if (OnRespectUpdate != null)
            OnRespectUpdate();
    }
	
    void Awake() {
        // Subscribing in Awake, before Start fills the labels, means refresh calls reach a panel
        // even while it is inactive.
        OnBankBalanceUpdate += UpdateCash;
        OnRespectUpdate += UpdateRespect;
    }

    void OnDestroy() {
        OnBankBalanceUpdate -= UpdateCash;
        OnRespectUpdate -= UpdateRespect;
    }

    void HandleUIState() {
        // States not listed here, such as OptionsScreen or StoreScreen, leave the panel as it is.
        switch (UIManager.instance.uiState) {
            case UIState.OnlineMultiPlayer:
                // Only this case touches storeButton; the other states leave it as it was.
                storeButton.SetActive(false);
                FadeInPanel();
                break;
            case UIState.LocalMultiPlayer:
                FadeInPanel();
                break;
            case UIState.MultiPlayerModeSelection:
                FadeInPanel();
                break;
            case UIState.CarOrbitMode:
                FadeInPanel();
                break;
            case UIState.CarSelection:
                FadeInPanel();
                break;
            case UIState.CarCustomization:
                FadeInPanel();
                break;
            case UIState.LevelSelection:
                FadeInPanel();
                break;
            case UIState.ChapterSelection:
                FadeInPanel();
                break;
            case UIState.MainMenu:
                FadeOutPanel();
                break;
        }
    }

    public void UIBackButtonPressed() {
        // Each state maps to the screen one step back. CarOrbitMode leaves free camera instead,
        // and MainMenu quits the game.
        switch (UIManager.instance.uiState) {
            case UIState.CarOrbitMode:
                UIManager.instance.ToggleFreeCam();
                break;
            case UIState.OnlineMultiPlayer:
                UIManager.instance.BackToCarSelection();    
                break;
            case UIState.LocalMultiPlayer:
                UIManager.instance.BackToCarSelection();    
                break;
            case UIState.MultiPlayerModeSelection:
                UIManager.instance.BackToMainMenu();
                break;
            case UIState.CarCustomization:
                UIManager.instance.BackToCarSelection();
                // Leaving customization also resets the body part camera view to None.
                BodyPartCameraManager.instance.ChangeCameraView(EBodyPartCam.None);
                break;
            case UIState.CarSelection:
                UIManager.instance.BackToLevelSelection();
                break;
            case UIState.LevelSelection:
                UIManager.instance.BackToChapterSelection();    
                break;
            case UIState.ChapterSelection:
                UIManager.instance.BackToMainMenu();
                break;
            case UIState.MainMenu:
                UIManager.instance.QuitGame();
                break;
            case UIState.DialogScreen:
                UIManager.instance.HideDialogPanel();
                break;
        }
    }

    void FadeInPanel() {
        // Showing and hiding the panel just switches the whole GameObject on or off.
        gameObject.SetActive(true);
    }

    void FadeOutPanel() {
        gameObject.SetActive(false);
    }

    void OpenSettingsPage() {
        // The current state is saved before switching, so the screen that opens can return to it.
        UIManager.instance.lastState = UIManager.instance.uiState;
        UIManager.instance.SetUIState(UIState.OptionsScreen);
        optionsScreen = (GameObject)Resources.Load("UIPrefabs/OptionsScreen");
        // A new copy of the options screen is spawned on each call, unlike the store.
        optionsScreeninstAsset = NGUITools.AddChild(cam, optionsScreen);

        UIAnchor[] anchors = optionsScreeninstAsset.GetComponentsInChildren<UIAnchor>();
        for (int i = 0; i < anchors.Length; i++) {
            anchors[i].uiCamera = cam.GetComponent<Camera>();
            // The anchors are aimed at cam's Camera because the screen is a child of cam, and they
            // lay out once instead of every frame.
            anchors[i].runOnlyOnce = true;
        }

        UIStretch[] stretches = optionsScreeninstAsset.GetComponentsInChildren<UIStretch>();
        for (int i = 0; i < stretches.Length; i++) {
            stretches[i].uiCamera = cam.GetComponent<Camera>();
            stretches[i].runOnlyOnce = true;
        }
    }

    void OpenStore() {
        UIManager.instance.lastState = UIManager.instance.uiState;
        UIManager.instance.SetUIState(UIState.StoreScreen);
        // Only the first call loads and spawns the store; later calls reactivate the kept
        // instance.
        if (storeScreeninstAsset == null) {
            storeScreen = (GameObject)Resources.Load("UIPrefabs/StorePanel");
            storeScreeninstAsset = NGUITools.AddChild(cam, storeScreen);   
      
            UIAnchor[] anchors = storeScreeninstAsset.GetComponentsInChildren<UIAnchor>();
            for (int i = 0; i < anchors.Length; i++) {
                anchors[i].uiCamera = cam.GetComponent<Camera>();
                anchors[i].runOnlyOnce = true;
            }

            UIStretch[] stretches = storeScreeninstAsset.GetComponentsInChildren<UIStretch>();
            for (int i = 0; i < stretches.Length; i++) {
                stretches[i].uiCamera = cam.GetComponent<Camera>();
                stretches[i].runOnlyOnce = true;
            }
        }
        else {
            storeScreeninstAsset.SetActive(true);
        }
    }

    void UpdateCash() {
        // Both labels show the stored value as plain integer text.
        cash.text = PreferenceManager.bankBalance.ToString();
    }

    void UpdateRespect() {
        respect.text = PreferenceManager.respect.ToString();
    }
}
