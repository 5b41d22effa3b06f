/*
 * Checks the online mode over Photon, using PhotonNetwork's calls that add remote players and
 * rooms, make the server unreachable or disconnect. Each test builds the UIOnlineMultiPlayer panel
 * under Garage/Online, then waits for the connection, joins or makes a room as GUEST, lets Bob
 * join, starts, and sends his ready RPC. The field lobby is the state the helpers share: OpenLobby
 * sets it, and Rows and the assertions read it. The race's countdown, read through
 * Race_Manager.isCounting, must start only once every player in the room is ready, and this holds
 * again after a restart, a lost connection or a reopened lobby.
 */
using RacingGameKit;
using UnityEngine;
using Xunit;

public class OnlineTests : World
{
	/// <summary>
	/// OpenLobby sets this field, so a lobby that is opened again replaces the panel that later
	/// steps read.
	/// </summary>
	UIOnlineMultiPlayer lobby;

	static GameObject Part(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	void Lobby()
	{
		Garage();
		OpenLobby();
	}

	// The garage's Online screen holds the lobby panel and its parts, as a scene would; then it opens.
	void OpenLobby()
	{
		GameObject online = Scenes.Find("Garage/Online");
		lobby = online.AddComponent<UIOnlineMultiPlayer>();
		lobby.rowPrefab = Part(online, "Row");
		lobby.rowPrefab.AddComponent<UILabel>();
		lobby.playerTable = Part(online, "Table").AddComponent<UITable>();
		lobby.RoomButtons = Part(online, "RoomButtons");
		lobby.PrivateRoomNameLabel = Part(online, "RoomName").AddComponent<UILabel>();
		lobby.RoomNameLabel = Part(online, "Room").AddComponent<UILabel>();
		lobby.StartButton = Part(online, "Start");
		Tap("Garage", "LoadOnlineMultiPlayer");
	}

	static void Lobby(string message) { Tap("Garage/Online", message); }

	static GameObject Dialog { get { return UIManager.instance.dialogManger.gameObject; } }

	static string Header { get { return UIManager.instance.dialogManger.headerLabel.text; } }

	/// <summary>
	/// Lists the table's rows by object name, each followed by a semicolon, so two players read
	/// GUEST;Bob;.
	/// </summary>
	string Rows()
	{
		string rows = "";
		foreach (Transform row in lobby.playerTable.transform)
			rows += row.name + ";";
		return rows;
	}

	// The lobby opens with no room and no Start; connected, a random room is made here.
	void Room()
	{
		Lobby();
		Assert.Equal("CONNECTING TO SERVER", Header);
		Assert.False(lobby.RoomButtons.activeSelf || lobby.StartButton.activeSelf);
		Joined();
	}

	// Once connected, the room buttons show; the room made by Join Random Room shows its name, Start and the list.
	void Joined()
	{
		// In these tests 0.2 s is enough to connect: the connecting dialog closes and the room
		// buttons show.
		Host.Run(0.2f);
		Assert.False(Dialog.activeSelf);
		Assert.True(lobby.RoomButtons.activeSelf);
		Lobby("JoinRandomRoom");
		Host.Step();
		// The random room is named GuestRoom, and its maker sees Start.
		Assert.Equal("GuestRoom", lobby.RoomNameLabel.text);
		Assert.True(lobby.StartButton.activeSelf);
		Assert.Equal("GUEST;", Rows());
	}

	PhotonPlayer OnlineRace()
	{
		Room();
		return BobJoinsAndTheGameStarts();
	}

	// Bob joins the room and the master starts the game.
	PhotonPlayer BobJoinsAndTheGameStarts()
	{
		// Bob's join is seen after 0.2 s of frames, adding his row after GUEST.
		PhotonPlayer bob = PhotonNetwork.RemotePlayerJoins("Bob");
		Host.Run(0.2f);
		Assert.Equal("GUEST;Bob;", Rows());
		Lobby("StartGame");
		// One second gives the race scene time to load.
		Host.Run(1);
		return bob;
	}

	// Bob's "ready" RPC arrives.
	static void Ready(PhotonPlayer bob)
	{
		// The RPC carries Bob's ID and true, and it goes to all players, so this phone, as master,
		// counts him ready.
		Get<PhotonView>("Managers").RPC("NotifyRaceReadyToMaster", PhotonTargets.All, bob.ID, true);
		Host.Run(1);
	}

	static Race_Manager RaceManager { get { return Get<Race_Manager>("Race/_RaceManager"); } }

	[Fact]
	public void Online_lobby_makes_a_room_lists_its_players_loads_the_race_and_starts_it_once_all_are_ready()
	{
		PhotonPlayer bob = OnlineRace();
		Assert.Equal("Race", Application.loadedLevelName);
		// Loading the race closes the room, and the countdown waits until Bob is ready.
		Assert.False(PhotonNetwork.room.open);
		Assert.False(RaceManager.isCounting);
		Ready(bob);
		Assert.True(RaceManager.isCounting);
		Assert.Equal(EInGameState.RaceGoingOn, GameManager.instance.m_eInGameState);
	}

	[Fact]
	public void The_master_sets_every_player_race_ready_only_once_all_in_the_room_are_ready()
	{
		Room();
		PhotonPlayer bob = PhotonNetwork.RemotePlayerJoins("Bob"), cy = PhotonNetwork.RemotePlayerJoins("Cy");
		Host.Run(0.2f);
		PhotonManager manager = PhotonManager.SharedInstance;
		// Three players are in the room, so two ready ones are not enough; the flag turns true
		// only with Cy's.
		manager.SendReadyStatus(PhotonNetwork.player, true);
		manager.SendReadyStatus(bob, true);
		Host.Run(0.1f);
		Assert.False(manager.m_CanStartRace);
		manager.SendReadyStatus(cy, true);
		Host.Run(0.1f);
		Assert.True(manager.m_CanStartRace);
	}

	[Fact]
	public void Start_Race_button_starts_the_race_through_RaceCoordinator()
	{
		OnlineRace();
		// The object is inactive while the coordinator is added and disabled, so it comes up
		// disabled, and the Start Race button must be what enables it.
		GameObject activator = new GameObject("RaceActivator");
		activator.SetActive(false);
		RaceCoordinator coordinator = activator.AddComponent<RaceCoordinator>();
		coordinator.enabled = false;
		activator.SetActive(true);
		GameObject button = new GameObject("StartButton");
		button.AddComponent<PhotonView>();
		button.AddComponent<StartBtn>();

		// The button is clicked by its label. One step hides it, and the countdown starts only on
		// the next step, together with the enabled coordinator.
		GUI.Click("Start Race");
		Host.Step();
		Assert.False(button.activeSelf);
		Assert.False(RaceManager.isCounting);
		Host.Step();
		Assert.True(coordinator.enabled);
		Assert.True(RaceManager.isCounting);
	}

	[Fact]
	public void Connecting_fails_after_10_s_with_a_dialog_whose_OK_goes_back_to_the_main_menu_but_not_once_the_lobby_was_left()
	{
		// With the server unreachable, the connecting dialog still shows at 9.9 s and turns into
		// the failure dialog at 10 s.
		PhotonNetwork.serverReachable = false;
		Lobby();
		Host.Run(9.9f);
		Assert.Equal("CONNECTING TO SERVER", Header);
		Host.Run(0.1f);
		Assert.Equal("FAILED TO CONNECT TO SERVER", Header);
		Assert.True(UIManager.instance.dialogManger.okButton.activeSelf);
		// OK returns to the main menu and clears the game mode.
		Tap("Garage/Dialog(Clone)/OK", "OnClick");
		Assert.False(Dialog.activeSelf);
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);
		Assert.Equal(EGameMode.None, GlobalManager.instance.m_eGameMode);

		// Leaving the lobby before the 10 s cancels the timeout, so 10 s later the header still
		// reads as connecting.
		Tap("Garage", "LoadOnlineMultiPlayer");
		Tap("Garage", "BackToMainMenu");
		Host.Run(10);
		Assert.Equal("CONNECTING TO SERVER", Header);
	}

	[Fact]
	public void Starting_alone_gives_a_dialog_and_loads_nothing()
	{
		Room();
		// Alone in the room, StartGame shows NO OPPONENT, loads nothing and leaves the room open.
		Lobby("StartGame");
		Assert.Equal("NO OPPONENT", Header);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.True(PhotonNetwork.room.open);
		Tap("Garage/Dialog(Clone)/OK", "OnClick");
		Assert.False(Dialog.activeSelf);
	}

	[Fact]
	public void A_named_room_is_joined_when_it_exists_and_made_when_not_and_the_master_leaving_leaves_it()
	{
		// Ann's room Den exists before the lobby opens, so entering Den joins it: Ann lists first
		// and this player, who did not make the room, gets no Start.
		PhotonNetwork.OpenRemoteRoom("Den", "Ann");
		Lobby();
		Host.Run(0.2f);
		lobby.PrivateRoomNameLabel.text = "Den";
		Lobby("EnterPrivateRoom");
		Host.Step();
		Assert.Equal("Den", lobby.RoomNameLabel.text);
		Assert.False(lobby.StartButton.activeSelf);
		Assert.Equal("Ann;GUEST;", Rows());

		// playerList[0] is Ann, the room's master; her leaving takes this player out of the room
		// and clears the name and rows.
		PhotonNetwork.RemotePlayerLeaves(PhotonNetwork.playerList[0]);
		Host.Run(0.2f);
		Assert.False(PhotonNetwork.inRoom);
		Assert.Equal("", lobby.RoomNameLabel.text + Rows());

		// A name with no room behind it creates that room after a creating dialog, and its maker
		// gets Start. The further 10 s must bring no late failure dialog.
		lobby.PrivateRoomNameLabel.text = "Mine";
		Lobby("EnterPrivateRoom");
		Host.Run(0.1f);
		Assert.Equal("CREATING PRIVATE ROOM", Header);
		Host.Step();
		Assert.False(Dialog.activeSelf);
		Assert.Equal("Mine", lobby.RoomNameLabel.text);
		Assert.True(lobby.StartButton.activeSelf);
		Host.Run(10);
		Assert.False(Dialog.activeSelf);
	}

	[Fact]
	public void Pause_resume_and_restart_everywhere_reach_the_HUD_and_the_restarted_race_starts_when_all_are_ready_again()
	{
		PhotonPlayer bob = OnlineRace();
		Ready(bob);
		// Pause and resume are checked on the HUD and the game state right after each call.
		UIGameSceneHUD hud = Get<UIGameSceneHUD>("Race/HUD");
		PhotonManager.SharedInstance.PauseGameEveryWhere();
		Assert.True(hud.pauseScreen.activeSelf);
		Assert.Equal(EInGameState.GamePauseScreen, GameManager.instance.m_eInGameState);
		PhotonManager.SharedInstance.ResumeGameEveryWhere();
		Assert.False(hud.pauseScreen.activeSelf);
		Assert.Equal(EInGameState.RaceGoingOn, GameManager.instance.m_eInGameState);
		// Restart shows the loading screen, and afterwards the countdown waits again for Bob's
		// ready.
		PhotonManager.SharedInstance.RestartGame();
		Assert.True(hud.loadingScreen.activeSelf);
		Host.Run(1);
		Assert.False(RaceManager.isCounting);
		Ready(bob);
		Assert.True(RaceManager.isCounting);
	}

	[Fact]
	public void A_connection_lost_in_the_lobby_goes_back_to_the_main_menu_and_the_lobby_entered_again_starts_a_race()
	{
		Room();
		// A lost connection in the lobby returns to the main menu, so opening the lobby again must
		// repeat the whole path of connecting, joining and starting.
		PhotonNetwork.Disconnect();
		Host.Run(0.1f);
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);

		Tap("Garage", "LoadOnlineMultiPlayer");
		Joined();
		Ready(BobJoinsAndTheGameStarts());
		Assert.True(RaceManager.isCounting);
	}

	[Fact]
	public void Finishing_is_recorded_a_leaver_is_dropped_from_the_race_and_a_lost_connection_goes_to_the_garage_whose_lobby_starts_a_new_race()
	{
		PhotonPlayer bob = OnlineRace();
		Ready(bob);
		PhotonManager manager = PhotonManager.SharedInstance;
		// Racer IDs 1 and 2 are tied to this player and to Bob through PlayerIdDict's string
		// values.
		Racer_Detail me = new Racer_Detail { MultiplayerRacerID = 1 }, other = new Racer_Detail { MultiplayerRacerID = 2 };
		RaceManager.RegisteredRacers.AddRange(new[] { me, other });
		// as the players' network cars register them
		manager.PlayerIdDict[PhotonNetwork.player] = "1";
		manager.PlayerIdDict[bob] = "2";

		// Finishing marks this player's racer, found by ID 1, as finished in 42 s.
		manager.InformRacerFinishedForOthers(42f);
		Assert.True(me.RacerFinished);
		Assert.Equal(42f, me.RacerTotalTime);
		// Bob leaving marks racer 2 destroyed and shows his name in capitals on the HUD status.
		PhotonNetwork.RemotePlayerLeaves(bob);
		Host.Step();
		Assert.True(other.RacerDestroyed);
		Assert.Equal("BOB GOT DISCONNECTED", Get<UILabel>("Race/HUD/Status").text);

		UIGameSceneHUD hud = Get<UIGameSceneHUD>("Race/HUD");
		// Losing focus and then regaining it shows LOST CONNECTION; once that dialog is hidden,
		// regaining focus with no loss before it shows nothing.
		Host.Broadcast("OnApplicationFocus", false);
		Host.Broadcast("OnApplicationFocus", true);
		Assert.Equal("LOST CONNECTION", hud.dialogManager.headerLabel.text);
		hud.HideDialogPanel();
		Host.Broadcast("OnApplicationFocus", true);
		Assert.False(hud.dialogManager.gameObject.activeSelf);

		// A disconnect during the race loads the garage, marks the manager disconnected and
		// disables it.
		PhotonNetwork.Disconnect();
		Host.Step();
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.True(manager.m_DisConnectedFromPhoton);
		Assert.False(manager.enabled);

		// The lobby is then rebuilt on the new garage, and a fresh race must reach the countdown.
		Host.Run(0.1f);
		OpenLobby();
		Joined();
		Ready(BobJoinsAndTheGameStarts());
		Assert.True(RaceManager.isCounting);
	}
}
