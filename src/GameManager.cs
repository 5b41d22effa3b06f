using UnityEngine;
using RacingGameKit;

/// <summary>
/// The race scene's state. Offline the race starts as soon as the scene starts; online this
/// player tells the master it is ready and PhotonManager starts the race for all.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager instance;

	public EInGameState m_eInGameState;
	public UIGameSceneHUD uiGameSceneHUD;
	public bool isTouchControl;

	/// <summary>
	/// Hidden in the scene; shown when an online race starts.
	/// </summary>
	public GameObject[] proFlares;

	/// <summary>
	/// Raised on the first entry into RaceGoingOn only, not on a resume after a pause.
	/// </summary>
	public event InGameStateChangeHandler eventOnRaceStart;

	private bool m_bIsRaceStarted = false;

	void Awake()
	{
		instance = this;
		GlobalManager.instance.SetGameState(EGameState.InGame);
		if(SoundManager.instance && PreferenceManager.isSoundEnabled)
			SoundManager.instance.PlayBGMusic();
		isTouchControl = PreferenceManager.isTouchControl;
	}

	void Start()
	{
		if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			PhotonManager.SharedInstance.CallNotifyRaceReadyToMaster(PhotonNetwork.player, true);
		}else
		{
			SetInGameState(EInGameState.StartRace);
		}
	}

	/// <summary>
	/// StartRace and StartOnlineMultiplayerRace pass straight on to RaceGoingOn; offline,
	/// StartRace first starts the countdown of the "_RaceManager" object.
	/// </summary>
	public void SetInGameState(EInGameState state)
	{
		m_eInGameState = state;

		switch(state)
		{
		case EInGameState.StartRace:
			GameObject.Find("_RaceManager").GetComponent<Race_Manager>().StartRace();
			SetInGameState(EInGameState.RaceGoingOn);
			break;
		case EInGameState.StartOnlineMultiplayerRace:
			SetInGameState(EInGameState.RaceGoingOn);
			break;
		case EInGameState.RaceGoingOn:
			if(!m_bIsRaceStarted)
			{
				m_bIsRaceStarted = true;
				if(eventOnRaceStart != null)
					eventOnRaceStart();
			}
			break;
		}
	}

	public void ShowProFlares()
	{
		foreach(GameObject flare in proFlares)
		{
			flare.SetActive(true);
		}
	}

	public void DisconnectFromPhotonAndGoBackToGarage()
	{
		if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			PhotonManager.SharedInstance.DisconnectFromPhoton();
		}
		Application.LoadLevel("Garage");
	}
}
