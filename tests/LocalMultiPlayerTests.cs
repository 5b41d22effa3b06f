/*
 * Checks the two-phone local mode from the garage lobby through to the race, with BluetoothRadio
 * adding peers, connecting, delivering messages and recording what this phone sends. Lobby wires
 * the UILocalMultiPlayer panel under Garage/Local and opens it. Searched then lists two peers, and
 * HostRace makes this phone the host of race 1 of chapter 1. The peers exchange short messages: S
 * followed by chapter and race starts a race, P pauses, R resumes, O ends the race and the link,
 * and J restarts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LocalMultiPlayerTests : World
{
	/// <summary>
	/// Each part goes under Garage/Local, so the tests can reach it by a path such as
	/// Garage/Local/Wait.
	/// </summary>
	static GameObject Part(string name, params Type[] types)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = Scenes.Find("Garage/Local").transform;
		foreach (Type t in types)
			go.AddComponent(t);
		return go;
	}

	// The garage's local lobby screen with its parts wired as a scene would, opened from the multiplayer screen.
	static UILocalMultiPlayer Lobby()
	{
		Garage();
		UILocalMultiPlayer lobby = Scenes.Find("Garage/Local").AddComponent<UILocalMultiPlayer>();
		lobby.rowPrefab = Part("Row", typeof(UILabel), typeof(UIButtonMessage));
		lobby.StartButton = Part("Start");
		lobby.FindPeersButton = Part("Find");
		lobby.SelectChapterButton = Part("Chapter");
		lobby.SelectChapterLabel = Part("ChapterText", typeof(UILabel));
		lobby.ChapterLabel = Part("ChapterNo");
		lobby.LevelLabel = Part("LevelNo");
		lobby.WaitStatus = Part("Wait");
		lobby.serverList = Part("List", typeof(UITable)).GetComponent<UITable>();
		// The panel is registered on UIManager before the tap that opens the lobby.
		UIManager.instance.localMultiPlayerPanel = lobby;
		Tap("Garage", "LoadLocalMultiPlayer");
		return lobby;
	}

	static Transform Searched(bool bobAccepts)
	{
		UILocalMultiPlayer lobby = Lobby();
		BluetoothRadio.AddPeer("Ann");
		// The flag decides whether Bob accepts a connection, which the refused-connection test
		// turns off.
		BluetoothRadio.AddPeer("Bob", bobAccepts);
		Tap("Garage/Local", "FindPeers");
		// A tenth of a second gives the search time to finish and fill the list.
		Host.Run(0.1f);
		return lobby.serverList.transform;
	}

	// The host's Select Chapter, chapter 1, the race's panel and the race screen's next.
	static void PickRace(int race)
	{
		Tap("Garage/Local", "OnSelectChapter");
		Tap("Garage/Chapters/1", "OnClick");
		// Race numbers start at 1, so race 4 is the Wrap's child at index 3.
		Scenes.Find("Garage/Levels/Panel/Wrap").transform.GetChild(race - 1).gameObject.SendMessage("OnClick");
		Tap("Garage/Levels", "SelectCar");
	}

	// A peer connects to this phone, which starts race 1 of chapter 1 as the host.
	static void HostRace()
	{
		Lobby();
		BluetoothRadio.PeerConnects("Bob");
		Host.Step();
		PickRace(1);
		// One second gives the race scene time to load before the tests act on its HUD.
		Host.Run(1f);
	}

	[Fact]
	public void Search_lists_the_peers_a_tapped_row_connects_to_its_peer_and_the_hosts_start_loads_that_race()
	{
		Transform list = Searched(true);
		// Both peers appear as rows, each named after its peer.
		Assert.Equal(2, list.childCount);
		Assert.Equal("Bob", list.Find("Bob").GetComponent<UILabel>().text);

		// Tapping a row connects to that peer and shows the wait status.
		list.Find("Bob").gameObject.SendMessage("OnClick");
		Host.Run(0.05f);
		Assert.Equal("Bob", BluetoothRadio.ConnectedPeer);
		Assert.True(Scenes.Find("Garage/Local/Wait").activeSelf);

		// The host's start arrives as S2_4, meaning chapter 2 and race 4; both are saved and the
		// loading scene loads.
		BluetoothRadio.Receive("S2_4");
		Host.Step();
		Assert.Equal(2, PreferenceManager.selectedChapter);
		Assert.Equal(4, PreferenceManager.selectedLevel);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
	}

	[Fact]
	public void A_refused_connection_shows_the_failure_dialog_whose_OK_starts_a_new_search()
	{
		// Bob refuses, so the failure dialog shows and the manager stops waiting to connect.
		Searched(false).Find("Bob").gameObject.SendMessage("OnClick");
		Host.Run(0.2f);
		DialogManager dialog = UIManager.instance.dialogManger;
		Assert.Equal("CONNECTION FAILURE", dialog.headerLabel.text);
		Assert.True(dialog.okButton.activeSelf);
		Assert.False(BluetoothManager.Instance.m_WaitingToConnect);

		// OK starts a new search, whose dialog has closed again by the time it is done.
		dialog.okButton.SendMessage("OnClick");
		Host.Run(0.2f);
		Assert.Equal("REFRESHING PEERS", dialog.headerLabel.text);
		Assert.False(dialog.gameObject.activeSelf);
	}

	[Fact]
	public void The_search_dialog_closes_with_the_list_and_the_new_host_picks_chapter_and_race_whose_next_starts_both_phones()
	{
		Searched(true);
		DialogManager dialog = UIManager.instance.dialogManger;
		Assert.Equal("REFRESHING PEERS", dialog.headerLabel.text);
		Assert.False(dialog.gameObject.activeSelf);
		// Once Bob connects here this phone is the host, so only Select Chapter shows.
		BluetoothRadio.PeerConnects("Bob");
		Host.Step();
		UILocalMultiPlayer lobby = UIManager.instance.localMultiPlayerPanel;
		Assert.True(lobby.SelectChapterButton.activeSelf);
		Assert.False(lobby.StartButton.activeSelf || lobby.FindPeersButton.activeSelf);

		PickRace(4);
		// Picking race 4 sends S1_4 to the peer first, and this phone loads the race scene a step
		// later.
		Assert.Equal(new[] { "S1_4" }, BluetoothRadio.Sent);
		Host.Step();
		Assert.Equal("Race", Application.loadedLevelName);
	}

	[Fact]
	public void Pauses_and_resumes_go_both_ways_only_the_pauser_resumes_and_the_peers_stop_ends_the_race_and_link()
	{
		HostRace();
		GameObject pause = Scenes.Find("Race/HUD/Pause");
		// This phone's own pause and resume are sent as P and R; Skip(1) drops the race-start
		// message that was sent first.
		Tap("Race/HUD", "PauseGame");
		Tap("Race/HUD", "ResumeGame");
		Assert.Equal(new[] { "P", "R" }, BluetoothRadio.Sent.Skip(1));
		Assert.False(pause.activeSelf);

		// A pause from the peer shows the pause screen and stops time. This phone's resume is then
		// ignored until the peer's R arrives.
		BluetoothRadio.Receive("P");
		Host.Step();
		Assert.True(pause.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Tap("Race/HUD", "ResumeGame");
		Assert.True(pause.activeSelf);
		BluetoothRadio.Receive("R");
		Host.Step();
		Assert.False(pause.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// O from the peer drops the link, marks it lost and unloads the race scene.
		BluetoothRadio.Receive("O");
		Host.Step();
		Assert.Null(BluetoothRadio.ConnectedPeer);
		Assert.True(BluetoothManager.Instance.m_IsConnectionLost);
		Assert.False(GameObject.Find("Race"));
	}

	[Fact]
	public void The_peers_restart_reloads_the_race_and_its_HUD_and_keeps_the_link()
	{
		HostRace();
		var loads = new List<string>();
		// Scene loads are logged only around the J step, so the log holds just the restart's two
		// loads.
		Action<Scene, LoadSceneMode> log = (s, m) => loads.Add(s.name);
		SceneManager.sceneLoaded += log;
		BluetoothRadio.Receive("J");
		Host.Step();
		SceneManager.sceneLoaded -= log;
		Assert.Equal(new[] { "Race", "GameSceneHUD" }, loads);
		Assert.Equal("Bob", BluetoothRadio.ConnectedPeer);
	}
}
