/*
 * Runs the online multiplayer session over Photon: it connects, joins or creates rooms, tracks
 * room members and sends every client into the same chapter and level. Races start through two
 * handshakes: the master gathers ready flags in RaceReadyStatusDict and, once all are set, an RPC
 * makes each client's Update start its local race. Update on the master also counts ready notices
 * in ReadyToRaceOnlineDict and broadcasts the countdown when all arrive or 40 seconds pass. Pause,
 * resume, restart, finish times and disconnects reach every client by RPCs acting on the race
 * manager and HUD.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RacingGameKit;


/// <summary>
/// The RPC methods are invoked through their name strings in photonView.RPC, so renaming one means
/// changing every string that names it.
/// </summary>
public class PhotonManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Read only by CheckForMinPlayers, which sets IsGameStarted once the master's room holds at
	/// least this many players.
	/// </summary>
	public int MinPlayers=1;
	bool IsGameStarted;
    /// <summary>
    /// Room size for rooms created after a failed random join, cast to byte for RoomOptions.
    /// </summary>
    int maxPlayers = 4;
    RaceCoordinator RaceActivator;
    /// <summary>
    /// Kept only on the master: each room member mapped to whether it reported ready, filled on
    /// join and on player connect, with leavers removed.
    /// </summary>
    public Dictionary<PhotonPlayer,bool> RaceReadyStatusDict=new Dictionary<PhotonPlayer, bool>();
	/// <summary>
	/// Maps each player to a racer ID string that is compared with
	/// Racer_Detail.MultiplayerRacerID.ToString() when a player leaves or finishes.
	/// </summary>
	public Dictionary<PhotonPlayer,string> PlayerIdDict=new Dictionary<PhotonPlayer, string>();
	public static PhotonManager SharedInstance=null;
    /// <summary>
    /// Set on join to the room's player count at that moment, so the third to join gets 3; later
    /// leavers do not renumber it.
    /// </summary>
    public static int PlayerId = 0;
	/// <summary>
	/// Chapter counts reported to the master by other clients; cleared in OnEnable.
	/// </summary>
	public static List<int> clientChapters=new List<int>();
	public static int minAvailableChapterAmongAll;
	/// <summary>
	/// Chosen by the master in GetChapterCount and sent in StartGame; the receiver adds one before
	/// storing it.
	/// </summary>
	public static int chapterToLoad;
    /// <summary>
    /// Set at end of frame after SetRaceReadyStatusForAll; Update consumes it once the game state
    /// is InGame.
    /// </summary>
    public bool m_CanStartRace;
	/// <summary>
	/// One-shot request for Update to load LoadingScene asynchronously.
	/// </summary>
	private bool m_CanLoadLevel;
    private int levelToLoad = 1;
    public bool m_DisConnectedFromPhoton;
    public UIGameSceneHUD _UIGameSceneHUD;
	public bool m_HasPlayerPaused=false;
    /// <summary>
    /// True from StartGame until StartOnlineRaceCounting runs; losing focus in this window
    /// disconnects rather than setting a flag.
    /// </summary>
    public static bool isLoadingLevel = false;
    public string PrivateRoomName { get; set; }

    public bool m_onJoinedRoomCalled=false;
    public bool continueSamePhotonRoom=false;
    public bool disconnectAndGoBackToGarage=false;
    private bool disconnectOnApplicationFocusLost=false;
    /// <summary>
    /// Lets Update start the countdown without waiting for every ready notice after the master
    /// changed during a race.
    /// </summary>
    private bool isMasterClientSwitchedInGame=false;

    /// <summary>
    /// A second copy, such as one from reloading the scene that holds it, destroys itself at once
    /// so SharedInstance keeps the first, which persists across scene loads.
    /// </summary>
    private void Awake()
    {
		if(SharedInstance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			SharedInstance=this;
			DontDestroyOnLoad(gameObject);
		}
    }
	
	/// <summary>
	/// Empties the racer map and the ready notices and clears onlineRaceStarted when the object
	/// first starts.
	/// </summary>
	void Start()
	{
		PlayerIdDict.Clear();
        ReadyToRaceOnlineDict.Clear();
        onlineRaceStarted = false;
	}
	
    /// <summary>
    /// In single-player mode the object, this component and its photonView are switched off and
    /// nothing connects. Otherwise a connecting dialog is shown, ConnectUsingSettings runs only
    /// from the fresh PeerCreated state so a repeat call does not reconnect, and a check 10 seconds
    /// later shows the failure dialog if still not connected.
    /// </summary>
    public void ConnectToPhoton()
    {
        if (GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
        {
            Debug.Log("Mode: " + GlobalManager.instance.m_eGameMode);

            gameObject.SetActive(false);
            this.enabled = false;
            photonView.enabled = false;
            return;
        }

        UIManager.instance.ShowDialogPanel();
        DialogManager dialogManger = UIManager.instance.dialogManger;

        dialogManger.HideAllDialogContents();

        dialogManger.headerLabel.text = "CONNECTING TO SERVER";
        dialogManger.loadingLabel.text = "PLEASE WAIT AND THEN JOIN A ROOM";
        dialogManger.loadingLabel.gameObject.SetActive(true);
        dialogManger.loaderSprite.gameObject.SetActive(true);
        dialogManger.headerLabel.gameObject.SetActive(true);

        // Each client loads scenes itself through StartGameEveryWhere rather than following the
        // master's scene.
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.CrcCheckEnabled = true;

        if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
        {
            PhotonNetwork.ConnectUsingSettings("1.0");
        }

        // A name already set on the network client is kept; only an empty one takes the saved
        // preference.
        if (string.IsNullOrEmpty(PhotonNetwork.playerName))
        {
            PhotonNetwork.playerName = PreferenceManager.playerName;
        }

        Invoke("HandleConnectionTimeOut", 10.0f);
    }

    /// <summary>
    /// The failure dialog appears only if the connection is still down and, per
    /// ConnectionTimeOutDialog, the UI is still on the online screen.
    /// </summary>
    private void HandleConnectionTimeOut()
    {
        if (!PhotonNetwork.connected)
        {
            ConnectionTimeOutDialog();
        }
    }

    private void ConnectionTimeOutDialog()
    {
        if (UIManager.instance.uiState == UIState.OnlineMultiPlayer)
        {
            UIManager.instance.ShowDialogPanel();
            DialogManager dialogManger = UIManager.instance.dialogManger;

            dialogManger.HideAllDialogContents();

            dialogManger.headerLabel.text = "FAILED TO CONNECT TO SERVER";
            dialogManger.descriptionLabel.text = "PLEASE TRY AGAIN LATER";
            // The OK button is pointed by name at HideConnectionTimeOutDialog on this object,
            // which resets the game mode and returns to the main menu.
            dialogManger.okbuttonFunction = "HideConnectionTimeOutDialog";
            dialogManger.okButton.gameObject.SetActive(true);
            dialogManger.descriptionLabel.gameObject.SetActive(true);
            dialogManger.headerLabel.gameObject.SetActive(true);
            dialogManger.objectToNotify = this.gameObject;
        }
    }

    private void HideConnectionTimeOutDialog()
    {
        GlobalManager.instance.SetGameMode(EGameMode.None);
        HideDialogPanel();
        UIManager.instance.BackToMainMenu();
    }

    /// <summary>
    /// Resets the chapter tally and starts polling CheckForMinPlayers once a second.
    /// </summary>
    void OnEnable()
    {
        clientChapters.Clear();
        minAvailableChapterAmongAll = 0;
        InvokeRepeating("CheckForMinPlayers", 0.01f, 1);
    }

	
	
	/// <summary>
	/// Defers the lobby UI update by 0.1 s and clears the joined and disconnected flags so a new
	/// session starts from a known state.
	/// </summary>
	void OnJoinedLobby()
    {
		Debug.Log("OnJoinedLobby" + PhotonNetwork.countOfPlayersOnMaster);
        Invoke("InvokeOnJoinedLobby", 0.1f);
        PhotonNetwork.autoCleanUpPlayerObjects = true;
        m_onJoinedRoomCalled = false;
        m_DisConnectedFromPhoton = false;
    }

    void InvokeOnJoinedLobby()
    {
        UIOnlineMultiPlayer.SharedInstance.HandleOnJoinedLobby();
    }

	public bool JoinRandomRoom()
	{
        Debug.Log("Photon>>>>JoinRandomRoom");
		return PhotonNetwork.JoinRandomRoom();
	}
	
	// Called from occoured failure during joining.
	void OnPhotonRandomJoinFailed()
	{
        Debug.Log("OnPhotonRandomJoinFailed");
		// With no listed rooms the name is plain GuestRoom; otherwise a suffix from 0 to 99 is
		// added, e.g. GuestRoom42, to lower the chance of a name clash.
		string roomName = "GuestRoom";
		if (PhotonNetwork.GetRoomList().Length > 0)
		{
			roomName = "GuestRoom"+Random.Range(0,100);
		}
		RoomOptions roomOptions = new RoomOptions();
        roomOptions.IsVisible = true;
        roomOptions.IsOpen = true;
		roomOptions.MaxPlayers = (byte)maxPlayers;
        roomOptions.CleanupCacheOnLeave = true;
		PhotonNetwork.CreateRoom(roomName,roomOptions,TypedLobby.Default);
	}

    void OnPhotonCreateRoomFailed()
    {
        Debug.Log("OnPhotonCreateRoomFailed");
        Invoke("HideDialogPanel", 0.1f);
    }
	
	
    /// <summary>
    /// Records the join, the room name and PlayerId, then refreshes the room UI; on the master the
    /// ready table restarts with only itself, marked not ready.
    /// </summary>
    void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom");
        m_onJoinedRoomCalled = true;
		PlayerId=PhotonNetwork.room.playerCount;
        PrivateRoomName = PhotonNetwork.room.name;
		Debug.Log("PlayerCount : "+PlayerId);
        if (PhotonNetwork.inRoom)
        {
            UIOnlineMultiPlayer.SharedInstance.JoinedRandomRoom();
            UIOnlineMultiPlayer.SharedInstance.UpdatePlayerList();
			if(PhotonNetwork.isMasterClient)
			{
				RaceReadyStatusDict.Clear();
				RaceReadyStatusDict.Add(PhotonNetwork.player,false);
			}
        }
        else
        {
            HideDialogPanel();
        }
    }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        Debug.Log("OnPhotonInstantiate :" + info.sender.name);
    }
	
    //Called when my Peer or Other Peers enter or Leave the room.
	private void updatePeerList()
	{
		UIOnlineMultiPlayer.PlayerListUpdatedEvent();
	}
	
	public void LeaveRoom()
	{
		PhotonNetwork.LeaveRoom();
        m_onJoinedRoomCalled = false;
	}

    public void OnLeftRoom()
    {
        Debug.Log(">>>>>>>>>>>>OnLeftRoom");
        if (UIOnlineMultiPlayer.SharedInstance)
        {
            UIOnlineMultiPlayer.SharedInstance.OnLeftRoom();
        }
    }


    /// <summary>
    /// Room creation runs 0.1 s later; an empty PrivateRoomName makes it do nothing.
    /// </summary>
    public void OnEnteredPrivateRoomName()
    {
        Invoke("InvokeCreatePrivateRoom", 0.1f);
    }

    void InvokeCreatePrivateRoom()
    {
        if (!string.IsNullOrEmpty(PrivateRoomName))
        {
            PhotonNetwork.CreateRoom(PrivateRoomName);
            UIManager.instance.ShowDialogPanel();
            DialogManager dialogManger = UIManager.instance.dialogManger;

            dialogManger.HideAllDialogContents();

            dialogManger.headerLabel.text = "CREATING PRIVATE ROOM";
            dialogManger.loadingLabel.text = "Creating & joining room :" + PrivateRoomName;
            dialogManger.loadingLabel.gameObject.SetActive(true);
            dialogManger.loaderSprite.gameObject.SetActive(true);
            dialogManger.headerLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Waits to the end of the frame before raising the disconnect event for the room UI.
    /// </summary>
    IEnumerator DisconnectedFromPhoton()
    {
        yield return new WaitForEndOfFrame();
        UIOnlineMultiPlayer.OnMeDisconnectedFromRoomEvent();
    }

    /// <summary>
    /// In a race the flags are cleared and the UI returns to the main menu at once; elsewhere the
    /// event fires at end of frame. Either way this component disables itself, so Update stops
    /// running until it is enabled again.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");
        if (GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
            m_DisConnectedFromPhoton = true;
            m_onJoinedRoomCalled = false;
            UIOnlineMultiPlayer.SharedInstance.GoToMainMenu();
        }
        else
        {
            StartCoroutine(DisconnectedFromPhoton());
        }
        this.enabled = false;
    }
	
	//Called when my Peer or Other Peers enter the room your enterd.
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
		// The peer list refreshes only in the garage; the master adds the newcomer to the ready
		// table as not ready.
		if(GlobalManager.instance.m_eGameState==EGameState.Garage)
		{
			Invoke("updatePeerList",0.1f);
		}
		if(PhotonNetwork.isMasterClient)
		{
			RaceReadyStatusDict.Add(newPlayer,false);
		}
	}

    /// <summary>
    /// Outside a race a master change makes this client leave the room; during a race it only sets
    /// the flag that lets Update start the countdown without every ready notice.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer masterClientPlayer)
    {
        if (GlobalManager.instance.m_eGameState != EGameState.InGame)
        {
            LeaveRoom();
        }
        else
        {
            isMasterClientSwitchedInGame = true;
        }
    }
	
	
	//Called when my peer or Others peers leave the room you entered.
	void OnPhotonPlayerDisconnected(PhotonPlayer disconnectedPlayer)
	{
		
		// Leavers are dropped from both ready tables so the all-ready checks compare against the
		// remaining players.
		if(PhotonNetwork.isMasterClient)
		{
			if(RaceReadyStatusDict.ContainsKey(disconnectedPlayer))
			{
				RaceReadyStatusDict.Remove(disconnectedPlayer);
			}
		}

        if (ReadyToRaceOnlineDict.ContainsKey(disconnectedPlayer.ID))
        {
            ReadyToRaceOnlineDict.Remove(disconnectedPlayer.ID);
        }
		
		Debug.Log("OnPhotonPlayerDisconnected :" + disconnectedPlayer.name);
		// In a race the leaver's racer is found by ID string; an unfinished one is marked
		// destroyed, removed from PlayerIdDict and announced, while a finished one keeps its entry
		// and result.
		if (GlobalManager.instance.m_eGameState == EGameState.Garage)
		{
			Invoke("updatePeerList", 0.1f);
		}
		else if(GlobalManager.instance.m_eGameState == EGameState.InGame && PlayerIdDict.ContainsKey(disconnectedPlayer))
        {
			string racerId=PlayerIdDict[disconnectedPlayer];
			if(_UIGameSceneHUD)
			{
				List<Racer_Detail> registeredRacers=_UIGameSceneHUD.raceManager.ListRacers;
				if(registeredRacers!=null)
				{
					for(int i=0;i<registeredRacers.Count;i++)
					{
						if(registeredRacers[i].MultiplayerRacerID.ToString().Equals(racerId))
						{
							if(!registeredRacers[i].RacerFinished)
							{
								registeredRacers[i].RacerDestroyed=true;
								PlayerIdDict.Remove(disconnectedPlayer);
                                ShowOpponentDisconnectedMSG(disconnectedPlayer.name);
							}
							break;
						}
					}
				}
			}
        }
    }
    /// <summary>
    /// Shows the disconnect notice in red for 2 seconds; OnPhotonPlayerDisconnected calls it
    /// directly as well.
    /// </summary>
    [PunRPC]
    void ShowOpponentDisconnectedMSG(string playerName)
    {
        StartCoroutine(GameManager.instance.uiGameSceneHUD.ShowGameStatus(2.0f, playerName.ToUpper() + " GOT DISCONNECTED", Color.red));
    }
	
	/// <summary>
	/// Focus loss while a level loads ends the session: the master sends a buffered RPC so every
	/// client, including later joiners, sets disconnectAndGoBackToGarage, and a non-master
	/// disconnects itself. In a race only a flag is set, and on regaining focus the lost-connection
	/// dialog is shown once.
	/// </summary>
	void OnApplicationFocus(bool focused)
	{
		if(!focused)
		{
			if (GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
			{
                if (isLoadingLevel)
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        photonView.RPC("DisconnectFromPhotonRPC", PhotonTargets.AllBuffered);
                    }
                    else
                    {
                        DisconnectFromPhoton();
                    }
                }
                else if (GlobalManager.instance.m_eGameState == EGameState.InGame)
				{
                    disconnectOnApplicationFocusLost = true;
				}
			}
		}
		else
		{
			if(disconnectOnApplicationFocusLost)
			{
				disconnectOnApplicationFocusLost = false;
				InvokeShowNoOtherPlayersDialog();
			}
		}
	}

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
	
	/// <summary>
	/// Only sets disconnectAndGoBackToGarage; it does not disconnect by itself.
	/// </summary>
	[PunRPC]
	void DisconnectFromPhotonRPC()
	{
        Debug.Log("disconnectAndGoBackToGarage .... is getting set to true");
		disconnectAndGoBackToGarage=true;
	}
	
	
	/// <summary>
	/// Needs at least two players. Only the master picks a level from 1 to 59, since Random.Range's
	/// int upper bound is exclusive, and tells all clients to load chapterToLoad and that level;
	/// every caller then marks loading and closes the room to new joins.
	/// </summary>
	public void StartGame()
    {
		if(PhotonNetwork.room.playerCount>=2)
		{
	        if (photonView != null)
	        {
	            if (PhotonNetwork.isMasterClient)
	            {
	            	levelToLoad = Random.Range(1, 60);
	                photonView.RPC("StartGameEveryWhere",PhotonTargets.All,chapterToLoad,levelToLoad);
	            	Debug.Log("Level To Load : "+levelToLoad);
	            }
	        }
			isLoadingLevel = true;
			PhotonNetwork.room.open=false;
		}
		else
		{
			UIManager uiManager = UIManager.instance;
			DialogManager dialogManger = uiManager.dialogManger;
			
			uiManager.ShowDialogPanel();
			dialogManger.HideAllDialogContents();
			dialogManger.headerLabel.text = "NO OPPONENT";
			dialogManger.descriptionLabel.text = "THERE SHOULD BE MINIMUM OF TWO PLAYERS TO START THE GAME";
			dialogManger.okbuttonFunction = "HideDialogPanel";
			dialogManger.objectToNotify = this.gameObject;
			dialogManger.headerLabel.gameObject.SetActive(true);
			dialogManger.descriptionLabel.gameObject.SetActive(true);
			dialogManger.okButton.gameObject.SetActive(true);
		}
    }
	
	
	void HideDialogPanel()
	{
		UIManager.instance.HideDialogPanel();
	}
	
	public bool IsinRoom()
	{
		return PhotonNetwork.inRoom;
	}
	
	public bool IsinLobby()
	{
		return PhotonNetwork.insideLobby;
	}
	
	/// <summary>
	/// Any exception, such as reading the room while not in one, yields 0.
	/// </summary>
	public int PlayerCount()
	{
		try{
		return PhotonNetwork.room.playerCount;
		}catch{
			return 0;
		}
	}
	
	public string GetCurrentRoomName()
	{
		return PhotonNetwork.room.name;
	}
	
	public PhotonPlayer[] PlayerList()
	{
		return PhotonNetwork.playerList;
	}
	
	public string GetCurrentPlayerName()
	{
		return PhotonNetwork.player.name;
	}
	
	public void DisconnectFromPhoton()
	{
		PhotonNetwork.Disconnect();
	}
	
	public bool IsMasterClient()
	{
		return PhotonNetwork.isMasterClient;
	}
	
	/// <summary>
	/// Searches only the lobby's cached room list with a case-sensitive compare; outside the lobby
	/// the answer is always false.
	/// </summary>
	public bool IsRoomExists(string inRoomName)
	{
		if(PhotonNetwork.insideLobby)
		{
			RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
			
			foreach(RoomInfo roomInfo in roomInfos)
			{
				if(string.Compare(roomInfo.name, inRoomName) == 0)
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}
	
	
    public void JoinTheGivenRoom(string inRoomName)
    {
		PhotonNetwork.JoinRoom(inRoomName);
    }
    /// <summary>
    /// Stores the chapter as chaptertoLoad + 1, e.g. 2 becomes 3, resets the race start handshake
    /// and loads LoadingScene for this client.
    /// </summary>
    [PunRPC]
    public void StartGameEveryWhere(int chaptertoLoad,int levelToLoad)
    {
        Debug.Log("StartGameEveryWhere>>>>:m_onJoinedRoomCalled:"+m_onJoinedRoomCalled);
        PreferenceManager.selectedChapter = chaptertoLoad + 1;
        PreferenceManager.selectedLevel = levelToLoad;
        ResetOnlineRaceStart();
        PhotonNetwork.LoadLevel("LoadingScene");
    }

    /// <summary>
    /// Destroys every object tagged Car, whichever client owns it.
    /// </summary>
    void DestroyAllCarObjects()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Car");
        foreach (GameObject car in objs)
        {
            Destroy(car);
        }
    }
	
    /// <summary>
    /// Only the master broadcasts; a call on any other client does nothing.
    /// </summary>
    public void RestartGame()
    {
		if(PhotonNetwork.isMasterClient)
		{
			photonView.RPC("RPCRestartGame", PhotonTargets.All);
		}
    }
	
	[PunRPC]
	void RPCRestartGame()
	{
        Debug.Log("RPCRestartGame");
        ResetOnlineRaceStart();
        if (_UIGameSceneHUD)
        {
            _UIGameSceneHUD.RestartMyGame();
        }
	}

    // Every player is sent into a race: Update's start logic waits for this race's ready notices.
    void ResetOnlineRaceStart()
    {
        onlineRaceStarted = false;
        raceStartTimer = 0;
        ReadyToRaceOnlineDict.Clear();
    }
	
	/// <summary>
	/// Cars are destroyed now and the scene load happens on the next Update.
	/// </summary>
	public void RestartMyGame()
	{
		DestroyAllCarObjects();
		m_CanLoadLevel = true;
	}

    /// <summary>
    /// Routes the flag to the master only, which updates RaceReadyStatusDict and may broadcast the
    /// start.
    /// </summary>
    public void SendReadyStatus(PhotonPlayer np,bool IsRaceReady)
    {
        Debug.Log("From Others SendReadyStatus : " + np.name + "... Status... :" + IsRaceReady);
        photonView.RPC("UpdateRaceReadyStatusInMasterServer", PhotonTargets.MasterClient, np, IsRaceReady);
    }
	
	/// <summary>
	/// Ignored unless this client is the master; players missing from the table are not added, but
	/// the all-ready check still runs.
	/// </summary>
	[PunRPC]
	public void UpdateRaceReadyStatusInMasterServer(PhotonPlayer np,bool IsRaceReady)
	{
		Debug.Log("In Master SendReadyStatus : " + np.name + "... Status... :" + IsRaceReady);
		if(PhotonNetwork.isMasterClient)
		{
			if(RaceReadyStatusDict.ContainsKey(np))
			{
		  		RaceReadyStatusDict[np]=IsRaceReady;
			}
			CheckIfRaceReady();
		}
	}
	
	void CheckIfRaceReady()
	{
		if(AreAllPlayersReady())
		{
            Debug.Log("MasterClient>>>>>SetRaceReadyStatusForAll");
			photonView.RPC("SetRaceReadyStatusForAll",PhotonTargets.All);
		}
	}
	
	/// <summary>
	/// Needs at least two ready entries and no entry still false: with 3 entries and 2 ready it
	/// returns false, with 2 of 2 it returns true. A table holding one player never passes.
	/// </summary>
	bool AreAllPlayersReady()
	{
		int readyPlayersCount=0;
		foreach(KeyValuePair<PhotonPlayer,bool> kPair in RaceReadyStatusDict)
		{
			if(kPair.Value)
			{
				readyPlayersCount++;
			}
		}
        if (readyPlayersCount >= 2 && readyPlayersCount == RaceReadyStatusDict.Count)
        {
            return true;
        }
		return false;
	}

	/// <summary>
	/// Deferring to the end of the frame means Update sees m_CanStartRace on a later frame, and
	/// acts only once the state is InGame.
	/// </summary>
	IEnumerator StartRace()
	{
		yield return new WaitForEndOfFrame();
        m_CanStartRace = true;
	}
    /// <summary>
    /// Three independent checks: the all-ready handshake starts the local race, a restart request
    /// loads LoadingScene, and on the master the countdown broadcast waits for ready notices.
    /// </summary>
    void Update()
    {
        if (m_CanStartRace && GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
			Debug.Log("Can Start Race in Update of Photon Manager...........");
            InvokeStartRace();
            m_CanStartRace = false;
        }
		if(m_CanLoadLevel)
		{
            Debug.Log("Update>>>>>>>>>>>>>:"+m_CanLoadLevel);
            Application.LoadLevelAsync("LoadingScene");
			m_CanLoadLevel=false;
		}

        // Master only, once per race: onlineRaceStarted blocks repeats until ResetOnlineRaceStart
        // clears it.
        if (GlobalManager.instance.m_eGameState == EGameState.InGame
            && GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer && !onlineRaceStarted && PhotonNetwork.isMasterClient)
        {
			// With two or more players the master waits until every member has sent a ready notice
			// or the master changed mid-race, and otherwise starts anyway after 40 seconds of
			// summed frame time; alone in the room it starts at once.
			if (PhotonNetwork.room.playerCount >= 2)
			{
				raceStartTimer+=Time.deltaTime;
				Debug.Log("Player List Length : " + PhotonNetwork.playerList.Length + "ReadyToRaceOnlineDict.Count : " + ReadyToRaceOnlineDict.Count);
				if (ReadyToRaceOnlineDict.Count == PhotonNetwork.room.playerCount || isMasterClientSwitchedInGame)
				{
					Debug.Log("StartOnlineRaceCounting RCP getting called now....");
					Invoke("CallStartOnlineRaceCounting",0.5f);
					onlineRaceStarted = true;
				}
				else if(raceStartTimer>40)
				{
					Debug.Log("Starting Race ..... Dont give a fuck...!");
					Invoke("CallStartOnlineRaceCounting",0.5f);
					onlineRaceStarted = true;
					raceStartTimer=0;
				}
			}
			else
			{
				Invoke("CallStartOnlineRaceCounting",0.5f);
				if(!onlineRaceStarted)
				{
					onlineRaceStarted = true;
				}
			}
        }
    }
	
	/// <summary>
	/// Its OK button targets DisconnectFromPhoton on this object.
	/// </summary>
	void InvokeShowNoOtherPlayersDialog()
	{
		if(GameManager.instance.uiGameSceneHUD)
		{
			DialogManager dialogManger = GameManager.instance.uiGameSceneHUD.dialogManager;
			GameManager.instance.uiGameSceneHUD.ShowDialogPanel();
			dialogManger.HideAllDialogContents();
            dialogManger.headerLabel.text = "LOST CONNECTION";
            dialogManger.descriptionLabel.text = "CONNECTION GOT LOST WITH THE SERVER \n GO BACK TO LOBBY";
			dialogManger.okbuttonFunction = "DisconnectFromPhoton";
			dialogManger.objectToNotify = this.gameObject;
			dialogManger.headerLabel.gameObject.SetActive(true);
			dialogManger.descriptionLabel.gameObject.SetActive(true);
			dialogManger.okButton.gameObject.SetActive(true);
		}
	}


    public void InvokeErrorInConnectionDialog()
    {
        if (GameManager.instance.uiGameSceneHUD)
        {
            DialogManager dialogManger = GameManager.instance.uiGameSceneHUD.dialogManager;
            GameManager.instance.uiGameSceneHUD.ShowDialogPanel();
            dialogManger.HideAllDialogContents();
            dialogManger.headerLabel.text = "ERROR IN CONNECTION";
            dialogManger.descriptionLabel.text = "ERROR IN CONNECTION \n GO BACK TO LOBBY";
            dialogManger.okbuttonFunction = "DisconnectFromPhoton";
            dialogManger.objectToNotify = this.gameObject;
            dialogManger.headerLabel.gameObject.SetActive(true);
            dialogManger.descriptionLabel.gameObject.SetActive(true);
            dialogManger.okButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sent to all clients, the master included.
    /// </summary>
    void CallStartOnlineRaceCounting()
    {
        photonView.RPC("StartOnlineRaceCounting", PhotonTargets.All);
    }
    /// <summary>
    /// Scratch results shared by StartOnlineRaceCounting and InvokeStartRace; each call overwrites
    /// them.
    /// </summary>
    GameObject[] go;
    GameObject carGO;
    [HideInInspector]
    public bool onlineRaceStarted = false;
    RacingGameKit.Racer_Register racerRegister;
    RacingGameKit.Race_Manager raceManager;
    /// <summary>
    /// Seconds the master has waited for ready notices; reset by ResetOnlineRaceStart and after the
    /// timeout.
    /// </summary>
    float raceStartTimer = 0f;
    /// <summary>
    /// Finds the car whose PhotonView is local, the last one if several match, takes its race
    /// manager from Racer_Register or the _RaceManager object, and if the race has not begun starts
    /// the countdown with the room's player count, clears isLoadingLevel and switches to the online
    /// race state. Without a local car nothing happens.
    /// </summary>
    [PunRPC]
    public void StartOnlineRaceCounting()
    {
		carGO=null;
		
        go = GameObject.FindGameObjectsWithTag("Car");

        foreach (GameObject _car in go)
        {
            if (_car.GetComponent<PhotonView>().isMine)
            {
                carGO = _car;
            }
        }
		
		if(carGO!=null)
		{
	        racerRegister = carGO.GetComponent<RacingGameKit.Racer_Register>();
	        if (racerRegister != null)
	        {
	            raceManager = racerRegister.RaceManager;
	        }
	        else
	        {
	            raceManager = GameObject.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>();
	        }
	        // Setting isCounting here also stops InvokeStartRace from calling StartRace afterward.
	        if (!raceManager.IsRaceStarted)
	        {
	            raceManager.isCounting = true;
	            raceManager.RacePlayers = PlayerCount();
	            if (!raceManager.IsCameraInitialized)
	            {
	                raceManager.IsCameraInitialized = true;
	            }

                isLoadingLevel = false;
                
                GameManager.instance.SetInGameState(EInGameState.StartOnlineMultiplayerRace);

                GameManager.instance.ShowProFlares();

                GameManager.instance.uiGameSceneHUD.ShowGameStatus(false, string.Empty, Color.yellow);
                GameManager.instance.uiGameSceneHUD.UpdateUI();
                
	        }
		}
    }
	
	
    /// <summary>
    /// Broadcasts this client's own ID to every client, so each client's ReadyToRaceOnlineDict
    /// fills, though Update reads it only on the master.
    /// </summary>
    public void CallNotifyRaceReadyToMaster(PhotonPlayer photonPlayer, bool readyToRace)
    {
        photonView.RPC("NotifyRaceReadyToMaster", PhotonTargets.All, PhotonNetwork.player.ID, readyToRace);
    }

    /// <summary>
    /// Keyed by Photon player ID; only the first notice per ID is kept, and later ones with a
    /// different value are ignored.
    /// </summary>
    public Dictionary<int, bool> ReadyToRaceOnlineDict = new Dictionary<int, bool>();
    [PunRPC]
    public void NotifyRaceReadyToMaster(int photonPlayerID, bool readyToRace)
    {
        Debug.Log("Photon Player Name....... ID : " + photonPlayerID);
        if (!ReadyToRaceOnlineDict.ContainsKey(photonPlayerID))
        {
            Debug.Log("Adding .... Photon Player Name....... ID : " + photonPlayerID);
            ReadyToRaceOnlineDict.Add(photonPlayerID, readyToRace);
        }
    }


    /// <summary>
    /// Each client then starts its local race through StartRace and Update.
    /// </summary>
    [PunRPC]
    public void SetRaceReadyStatusForAll()
    {
		Debug.Log("Client: SetRaceReadyStatusForAll");
		StartCoroutine("StartRace");
    }
    /// <summary>
    /// Starts the local race only if the manager is neither counting nor already ready; any
    /// exception, such as a car without a PhotonView, is logged and the race does not start.
    /// </summary>
    void InvokeStartRace()
    {
        Debug.Log("Start Race Invoked.... ");
		carGO=null;
		try{
	        go = GameObject.FindGameObjectsWithTag("Car");
		
		    foreach (GameObject _car in go)
		    {
		        if (_car.GetComponent<PhotonView>().isMine)
		        {
		            carGO = _car;
		        }
		    }
			
			if(carGO!=null)
			{
				Debug.Log("CarGO not Null");
		   		racerRegister = carGO.GetComponent<RacingGameKit.Racer_Register>();
				if (racerRegister != null)
				{
					raceManager = racerRegister.RaceManager;
				}
				else
				{
					raceManager = GameObject.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>();
				}
				if(raceManager && !raceManager.isCounting && !raceManager.IsRaceReady)
				{
		            Debug.Log("Race Manager not Null");
					raceManager.IsRaceReady = true;
					raceManager.IsCameraInitialized = true;
					raceManager.StartRace();
				}
			}
		}
		catch{
			Debug.LogError("IJS ERROR : Could not find Player Car. Use Car Tag for Player Car");
		}
    }
	
	/// <summary>
	/// Sent to all clients, this one included; each pauses through its own HUD if one is assigned.
	/// </summary>
	public void PauseGameEveryWhere()
	{
		photonView.RPC("PauseGame",PhotonTargets.All);
	}

    /// <summary>
    /// Game Will be Paused For All Connected Players
    /// </summary>

    [PunRPC]
    void PauseGame()
    {
        if (_UIGameSceneHUD)
        {
            _UIGameSceneHUD.PauseMyGame();
        }
    }
	
	/// <summary>
	/// Game Will be Resumed For All Connected Players
	/// </summary>
	public void ResumeGameEveryWhere()
	{
		photonView.RPC("ResumeGame",PhotonTargets.All);
	}

    [PunRPC]
    void ResumeGame()
    {
        if (_UIGameSceneHUD)
        {
            _UIGameSceneHUD.ResumeMyGame();
        }
    }

    #region PhotonCodeObject

    void SendChapterToHost()
    {
        if (photonView.isMine)
        {
            photonView.RPC("GetChapterCount", PhotonTargets.MasterClient, PreferenceManager.chapterCount, PhotonNetwork.player);
        }
        
    }

    /// <summary>
    /// On the master, waits until every other player has reported, adds its own count, sorts and
    /// takes the smallest. With counts 3 and 5 plus its own 4 the minimum is 3 and chapterToLoad
    /// becomes 1 or 2; with a minimum of 1 it stays unchanged.
    /// </summary>
    [PunRPC]
    void GetChapterCount(int chapterCount,PhotonPlayer player)
    {
        if (PhotonNetwork.player.isMasterClient)
        {
            clientChapters.Add(chapterCount);
            if (clientChapters.Count == PhotonNetwork.playerList.Length - 1)
            {
                clientChapters.Add(PreferenceManager.chapterCount);
                clientChapters.Sort();
                minAvailableChapterAmongAll = clientChapters[0];
                if (minAvailableChapterAmongAll > 1)
                {
                    chapterToLoad = Random.Range(1, minAvailableChapterAmongAll);
                }
            }
        }
    }

    public void InformRacerFinishedForOthers(float totalRacerTime)
    {
        photonView.RPC("InformRacerFinished", PhotonTargets.All, PhotonNetwork.player, totalRacerTime);
    }
    /// <summary>
    /// Every client marks the matching racer finished with the given time, which also keeps a later
    /// disconnect from marking that racer destroyed.
    /// </summary>
    [PunRPC]
    void InformRacerFinished(PhotonPlayer np, float totalRacerTime)
    {
        Debug.Log("...... Time For " + np.name + " ... is " + totalRacerTime);
        if (GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
            Debug.Log(" InGame State");
            if (PlayerIdDict.ContainsKey(np))
            {
                Debug.Log(" np Present " + np);
                string racerId = PlayerIdDict[np];
                if (_UIGameSceneHUD)
                {
                    Debug.Log(" UI Game Scene HUD there...!!");
                    List<Racer_Detail> registeredRacers = GameObject.Find("_RaceManager").GetComponent<Race_Manager>().RegisteredRacers;
                    if(registeredRacers!=null)
                    {
                        Debug.Log ("Racer register not null");
                        for (int i = 0; i < registeredRacers.Count; i++)
                        {
                            Debug.Log("registeredRacers[i].MultiplayerRacerID .... : " + registeredRacers[i].MultiplayerRacerID + " ... racerID : " + racerId);
                            if (registeredRacers[i].MultiplayerRacerID.ToString().Equals(racerId))
                            {
                                Debug.Log("...After Finished... Time For " + np.name + " ... is " + totalRacerTime);
                                registeredRacers[i].RacerFinished = true;
                                registeredRacers[i].RacerTotalTime = totalRacerTime;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
	
    /// <summary>
    /// Sets IsGameStarted once, when the master is in a room with at least MinPlayers; nothing here
    /// clears it.
    /// </summary>
    void CheckForMinPlayers()
	{
		if(PhotonNetwork.inRoom && !IsGameStarted && PhotonNetwork.player.isMasterClient && PhotonNetwork.room.playerCount>=MinPlayers)
		{
			IsGameStarted=true;
		}
	}
	
}
