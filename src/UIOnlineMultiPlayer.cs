using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// The online lobby panel: connects through PhotonManager when shown, then offers a random room or
/// a named (private) room and lists the players of the room joined.
/// </summary>
public class UIOnlineMultiPlayer : MonoBehaviour
{
	public static UIOnlineMultiPlayer SharedInstance;

	public GameObject rowPrefab;
	public UITable playerTable;
	// Holds the Join Random Room button and the private room name field with its button.
	public GameObject RoomButtons;
	// The label the private room name field types into.
	public UILabel PrivateRoomNameLabel;
	public UILabel RoomNameLabel;
	public GameObject StartButton;

	List<GameObject> players = new List<GameObject> ();

	void Awake ()
	{
		SharedInstance = this;
	}

	// The room buttons show once the lobby is joined, Start once a room is (JoinedRandomRoom).
	// A lost connection disabled the manager, so it is enabled again first.
	void OnEnable ()
	{
		RoomButtons.SetActive (false);
		StartButton.SetActive (false);
		PhotonManager.SharedInstance.enabled = true;
		PhotonManager.SharedInstance.ConnectToPhoton ();
	}

	public void HandleOnJoinedLobby ()
	{
		UIManager.instance.HideDialogPanel ();
		RoomButtons.SetActive (true);
	}

	// Button target: joins any open room; PhotonManager makes one when there is none.
	void JoinRandomRoom ()
	{
		PhotonManager.SharedInstance.JoinRandomRoom ();
	}

	// Button target: joins the room of the typed name, or makes it when there is none.
	void EnterPrivateRoom ()
	{
		PhotonManager manager = PhotonManager.SharedInstance;
		string roomName = PrivateRoomNameLabel.text;
		if (manager.IsRoomExists (roomName)) {
			manager.JoinTheGivenRoom (roomName);
		} else {
			manager.PrivateRoomName = roomName;
			manager.OnEnteredPrivateRoomName ();
		}
	}

	// Button target, shown to the master client only.
	void StartGame ()
	{
		PhotonManager.SharedInstance.StartGame ();
	}

	public void JoinedRandomRoom ()
	{
		UIManager.instance.HideDialogPanel ();
		RoomButtons.SetActive (false);
		RoomNameLabel.text = PhotonManager.SharedInstance.GetCurrentRoomName ();
		StartButton.SetActive (PhotonManager.SharedInstance.IsMasterClient ());
	}

	// All rows are destroyed and recreated, one per player in the room.
	public void UpdatePlayerList ()
	{
		ClearPlayers ();
		foreach (PhotonPlayer player in PhotonManager.SharedInstance.PlayerList ()) {
			GameObject row = NGUITools.AddChild (playerTable.gameObject, rowPrefab);
			row.name = player.name;
			row.GetComponentInChildren<UILabel> ().text = player.name;
			players.Add (row);
		}
		playerTable.repositionNow = true;
		playerTable.Reposition ();
	}

	// Called by PhotonManager when a player enters or leaves the room.
	public static void PlayerListUpdatedEvent ()
	{
		SharedInstance.UpdatePlayerList ();
	}

	public void OnLeftRoom ()
	{
		ClearPlayers ();
		RoomNameLabel.text = string.Empty;
		StartButton.SetActive (false);
	}

	void ClearPlayers ()
	{
		foreach (GameObject go in players) {
			Destroy (go);
		}
		players.Clear ();
	}

	public static void OnMeDisconnectedFromRoomEvent ()
	{
		UIManager.instance.BackToMainMenu ();
	}

	public void GoToMainMenu ()
	{
		Application.LoadLevel ("Garage");
	}
}
