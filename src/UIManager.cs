using UnityEngine;

/// <summary>
/// The garage's screen state. Each state below has its own screen object; entering a state shows
/// its screen and hides the others. The options screen, the store and the dialog are not screens
/// here, so those states leave the screens as they are.
/// </summary>
public class UIManager : MonoBehaviour
{
	public static UIManager instance;
	public UIState uiState;
	/// <summary>
	/// Set by the caller before it opens the options screen or the store, not by SetUIState.
	/// </summary>
	public UIState lastState;
	public event UIStateHandler onUIStateChange;

	public GameObject mainMenuScreen;
	public GameObject chapterSelectionScreen;
	public GameObject levelSelectionScreen;
	public GameObject carSelectionScreen;
	public GameObject carCustomizationScreen;
	public GameObject carOrbitScreen;
	public GameObject multiPlayerScreen;
	public GameObject localMultiPlayerScreen;
	public GameObject onlineMultiPlayerScreen;

	public DialogManager dialogManger;
	/// <summary>
	/// The panel script on localMultiPlayerScreen.
	/// </summary>
	public UILocalMultiPlayer localMultiPlayerPanel;

	void Awake ()
	{
		instance = this;
		GlobalManager.instance.SetGameState (EGameState.Garage);
		if (SoundManager.instance && PreferenceManager.isSoundEnabled)
			SoundManager.instance.PlayBGMusic ();
	}

	// Returns null for a state with no screen of its own.
	GameObject GetScreen (UIState state)
	{
		switch (state) {
		case UIState.MainMenu: return mainMenuScreen;
		case UIState.ChapterSelection: return chapterSelectionScreen;
		case UIState.LevelSelection: return levelSelectionScreen;
		case UIState.CarSelection: return carSelectionScreen;
		case UIState.CarCustomization: return carCustomizationScreen;
		case UIState.CarOrbitMode: return carOrbitScreen;
		case UIState.MultiPlayerModeSelection: return multiPlayerScreen;
		case UIState.LocalMultiPlayer: return localMultiPlayerScreen;
		case UIState.OnlineMultiPlayer: return onlineMultiPlayerScreen;
		}
		return null;
	}

	public void SetUIState (UIState state)
	{
		// Set before the screen is shown, so the screen's OnEnable reads the new state.
		uiState = state;
		GameObject screen = GetScreen (state);
		if (screen) {
			for (UIState s = UIState.MainMenu; s <= UIState.DialogScreen; s++) {
				GameObject other = GetScreen (s);
				if (other && other != screen)
					other.SetActive (false);
			}
			screen.SetActive (true);
		}
		if (onUIStateChange != null)
			onUIStateChange ();
	}

	public void LoadChapters ()
	{
		SetUIState (UIState.ChapterSelection);
	}

	public void LoadMultiPlayerPanel ()
	{
		SetUIState (UIState.MultiPlayerModeSelection);
	}

	public void BackToMainMenu ()
	{
		SetUIState (UIState.MainMenu);
	}

	public void BackToChapterSelection ()
	{
		SetUIState (UIState.ChapterSelection);
	}

	public void BackToLevelSelection ()
	{
		SetUIState (UIState.LevelSelection);
	}

	public void BackToCarSelection ()
	{
		SetUIState (UIState.CarSelection);
	}

	public void SelectCar ()
	{
		SetUIState (UIState.CarSelection);
	}

	public void ToggleFreeCam ()
	{
		SetUIState (uiState == UIState.CarOrbitMode ? UIState.CarSelection : UIState.CarOrbitMode);
	}

	/// <summary>
	/// Button target on the chapter screen: the button's name is the chapter number.
	/// </summary>
	public void SelectChapter (GameObject button)
	{
		PreferenceManager.selectedChapter = int.Parse (button.name);
		SetUIState (UIState.LevelSelection);
	}

	/// <summary>
	/// A locked race is not taken.
	/// </summary>
	public void SelectLevel (int level, bool isLocked)
	{
		if (!isLocked)
			PreferenceManager.selectedLevel = level;
	}

	public void LoadSelectedLevel ()
	{
		Application.LoadLevel ("LoadingScene");
	}

	// Button targets on the multiplayer screen. The mode is set first, as the lobby reads it
	// when its screen is enabled.
	public void LoadLocalMultiPlayer ()
	{
		GlobalManager.instance.SetGameMode (EGameMode.LocalMultiPlayer);
		SetUIState (UIState.LocalMultiPlayer);
	}

	public void LoadOnlineMultiPlayer ()
	{
		GlobalManager.instance.SetGameMode (EGameMode.OnlineMultiplayer);
		SetUIState (UIState.OnlineMultiPlayer);
	}

	public void QuitGame ()
	{
		Application.Quit ();
	}

	/// <summary>
	/// The dialog shows over the current screen; uiState stays as it is.
	/// </summary>
	public void ShowDialogPanel ()
	{
		dialogManger.gameObject.SetActive (true);
	}

	public void HideDialogPanel ()
	{
		dialogManger.gameObject.SetActive (false);
	}
}
