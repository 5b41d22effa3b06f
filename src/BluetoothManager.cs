using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Local multiplayer over Bluetooth: finds and connects peers, sends race commands to the peer and
/// runs the ones it receives. The radio plugin answers by calling the On... methods by name on this
/// manager's kept object.
/// </summary>
public class BluetoothManager : MonoBehaviour
{
	const string OBJECT_NAME = "BluetoothManager";
	// Seconds between peer scans while refreshing.
	const float SCAN_INTERVAL = 1f;

	static BluetoothManager m_Instance;

	public UILocalMultiPlayer _UILocalMultiPlayer;
	public UIGameSceneHUD _UIGameSceneHUDInstance;
	/// <summary>
	/// Peer names from the last scan, refilled in place; UILocalMultiPlayer.peerList is this list.
	/// </summary>
	public List<string> _peerList = new List<string> ();

	public bool IsConnectionEstablished;
	public bool IsHost;
	/// <summary>
	/// Race data may be sent to the peer; the HUD clears it while paused.
	/// </summary>
	public bool IsRaceStartted;
	/// <summary>
	/// This player paused the race, so only this player may resume it.
	/// </summary>
	public bool HasPlayerPaused;
	public bool m_IsRefreshing;
	public bool m_WaitingToConnect;
	public bool m_IsConnectionLost;

	float m_ScanTimer;

	/// <summary>
	/// Finds the kept manager object, or makes it.
	/// </summary>
	public static BluetoothManager Instance {
		get {
			if (!m_Instance) {
				GameObject go = GameObject.Find (OBJECT_NAME);
				if (!go)
					go = new GameObject (OBJECT_NAME);
				m_Instance = go.GetComponent<BluetoothManager> ();
				if (!m_Instance)
					m_Instance = go.AddComponent<BluetoothManager> ();
			}
			return m_Instance;
		}
	}

	void Awake ()
	{
		m_Instance = this;
		DontDestroyOnLoad (gameObject);
		BluetoothRadio.Init (gameObject.name);
	}

	void Update ()
	{
		// The first scan goes out as soon as refreshing starts.
		if (!m_IsRefreshing) {
			m_ScanTimer = 0;
			return;
		}
		m_ScanTimer -= Time.deltaTime;
		if (m_ScanTimer <= 0) {
			m_ScanTimer = SCAN_INTERVAL;
			BluetoothRadio.Scan ();
		}
	}

	/// <summary>
	/// Called by UILocalMultiPlayer.SelectSever with the tapped row's peer name.
	/// </summary>
	public void ConnectToPeer (string peerName)
	{
		m_WaitingToConnect = true;
		BluetoothRadio.Connect (peerName);
	}

	/// <summary>
	/// Tells the peer the chapter and level ("S" + chapter + "_" + level), then loads the race.
	/// </summary>
	public void StartRace ()
	{
		Send (BluetoothConstants.RESPONSE_TYPE_START_RACE, PreferenceManager.selectedChapter.ToString ()
			+ BluetoothConstants.SEPERATOR_UNDERSCORE + PreferenceManager.selectedLevel);
		UIManager.instance.LoadSelectedLevel ();
	}

	public void PauseRace ()
	{
		Send (BluetoothConstants.RESPONSE_TYPE_PAUSE_RACE);
	}

	public void ResumeRace ()
	{
		HasPlayerPaused = false;
		Send (BluetoothConstants.RESPONSE_TYPE_RESUME_RACE);
	}

	public void RestartRace ()
	{
		Send (BluetoothConstants.RESPONSE_TYPE_RESTART_RACE);
	}

	/// <summary>
	/// Tells the peer the race is over and closes the link.
	/// </summary>
	public void StopRace ()
	{
		Send (BluetoothConstants.RESPONSE_TYPE_STOP_RACE);
		CloseConnection ();
	}

	void Send (char responseType, string data = "")
	{
		BluetoothRadio.Send (responseType + data);
	}

	void CloseConnection ()
	{
		BluetoothRadio.Disconnect ();
		IsConnectionEstablished = false;
		IsHost = false;
		IsRaceStartted = false;
	}

	// Radio callback: peer names joined by commas, empty when none is in reach.
	void OnPeersFound (string peerNames)
	{
		_peerList.Clear ();
		if (peerNames.Length > 0)
			_peerList.AddRange (peerNames.Split (BluetoothConstants.SEPERATOR_COMMA));
		UILocalMultiPlayer.OnPeersFound ();
		_UILocalMultiPlayer.SendMessage ("DismissFindPeersDialog");
	}

	// Radio callback: a peer connected to us, so we host and pick the race: Select Chapter
	// shows, and Start waits until the chapter is picked (UILocalMultiPlayer.OnSelectChapter).
	void OnConnectedAsHost (string peerName)
	{
		IsConnectionEstablished = true;
		IsHost = true;
		m_IsConnectionLost = false;
		_UILocalMultiPlayer.FindPeersButton.SetActive (false);
		_UILocalMultiPlayer.SelectChapterButton.SetActive (true);
	}

	// Radio callback: our connection was accepted; we wait for the host to start.
	void OnConnectedAsClient (string peerName)
	{
		m_WaitingToConnect = false;
		IsConnectionEstablished = true;
		IsHost = false;
		m_IsConnectionLost = false;
		_UILocalMultiPlayer.WaitStatus.SetActive (true);
	}

	// Radio callback: the peer refused or was out of reach.
	void OnConnectionFailed (string peerName)
	{
		_UILocalMultiPlayer.InvokeConnectionFailure ();
	}

	// Radio callback: one message from the peer, its response type first.
	void OnMessageReceived (string message)
	{
		char responseType = message [0];
		if (responseType == BluetoothConstants.RESPONSE_TYPE_START_RACE) {
			string[] race = message.Substring (1).Split (BluetoothConstants.SEPERATOR_UNDERSCORE);
			PreferenceManager.selectedChapter = int.Parse (race [0]);
			PreferenceManager.selectedLevel = int.Parse (race [1]);
			UIManager.instance.LoadSelectedLevel ();
		} else if (responseType == BluetoothConstants.RESPONSE_TYPE_PAUSE_RACE) {
			_UIGameSceneHUDInstance.PauseMyGame ();
		} else if (responseType == BluetoothConstants.RESPONSE_TYPE_RESUME_RACE) {
			_UIGameSceneHUDInstance.ResumeMyGame ();
		} else if (responseType == BluetoothConstants.RESPONSE_TYPE_RESTART_RACE) {
			_UIGameSceneHUDInstance.RestartMyGame ();
		} else if (responseType == BluetoothConstants.RESPONSE_TYPE_STOP_RACE) {
			CloseConnection ();
			m_IsConnectionLost = true;
			_UIGameSceneHUDInstance.QuitMyGame ();
		}
	}
}
