// Stand-in for Photon PUN's PhotonNetwork and the game server it talks to (not Exit Games' code): a
// plain loopback in this process. The server's answers arrive on a later frame (Host.Post), and each
// callback is sent to every active MonoBehaviour (Host.Broadcast), as PUN does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum ClientState { PeerCreated, ConnectingToMasterserver, JoinedLobby, Joining, Joined, Leaving, Disconnecting }

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby ();
}

public static class PhotonNetwork
{
	static ClientState s_State;
	static Room s_Room;
	// The server's rooms.
	static readonly List<Room> s_Rooms = new List<Room> ();

	public static PhotonPlayer player { get; private set; }
	public static bool automaticallySyncScene, CrcCheckEnabled, autoCleanUpPlayerObjects;
	// stand-in only: false makes the server unreachable (connecting then never succeeds).
	public static bool serverReachable;

	static PhotonNetwork ()
	{
		Clear ();
		Host.resetting += Clear;
	}

	static void Clear ()
	{
		s_State = ClientState.PeerCreated;
		s_Room = null;
		s_Rooms.Clear ();
		player = new PhotonPlayer ("");
		automaticallySyncScene = CrcCheckEnabled = false;
		autoCleanUpPlayerObjects = serverReachable = true;
	}

	public static ClientState connectionStateDetailed { get { return s_State; } }
	public static bool connected { get { return s_State != ClientState.PeerCreated && s_State != ClientState.ConnectingToMasterserver; } }
	public static bool insideLobby { get { return s_State == ClientState.JoinedLobby; } }
	public static bool inRoom { get { return s_State == ClientState.Joined; } }
	public static Room room { get { return s_Room; } }
	public static bool isMasterClient { get { return inRoom && player.isMasterClient; } }
	public static PhotonPlayer[] playerList { get { return s_Room != null ? s_Room.m_Players.ToArray () : new PhotonPlayer[0]; } }
	public static int countOfPlayersOnMaster { get { return insideLobby ? 1 : 0; } }
	public static string playerName { get { return player.name; } set { player.name = value; } }

	/// <summary>Connects to the server and joins the lobby (OnJoinedLobby).</summary>
	public static bool ConnectUsingSettings (string gameVersion)
	{
		s_State = ClientState.ConnectingToMasterserver;
		Host.Post (() => {
			// An unreachable server: the attempt fails and the client can connect again.
			if (!serverReachable) {
				s_State = ClientState.PeerCreated;
				return;
			}
			s_State = ClientState.JoinedLobby;
			Host.Broadcast ("OnJoinedLobby");
		});
		return true;
	}

	public static bool JoinRandomRoom ()
	{
		return Ask (() => {
			Room r = s_Rooms.FirstOrDefault (x => x.m_Visible && x.CanJoin);
			if (r == null)
				Fail ("OnPhotonRandomJoinFailed", 32760, "No match found");
			else
				Enter (r);
		});
	}

	public static bool CreateRoom (string roomName)
	{
		return CreateRoom (roomName, new RoomOptions (), TypedLobby.Default);
	}

	public static bool CreateRoom (string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Ask (() => {
			if (Find (roomName) != null) {
				Fail ("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
				return;
			}
			Room r = new Room (roomName, roomOptions);
			s_Rooms.Add (r);
			Enter (r);
		});
	}

	public static bool JoinRoom (string roomName)
	{
		return Ask (() => {
			Room r = Find (roomName);
			if (r == null || !r.CanJoin)
				Fail ("OnPhotonJoinRoomFailed", r == null ? (short)32758 : (short)32764, "Game does not exist, is closed or full");
			else
				Enter (r);
		});
	}

	/// <summary>OnLeftRoom, then back in the lobby (OnJoinedLobby) a frame later.</summary>
	public static bool LeaveRoom ()
	{
		s_State = ClientState.Leaving;
		Host.Post (() => {
			Drop ();
			s_State = ClientState.ConnectingToMasterserver;
			Host.Broadcast ("OnLeftRoom");
			Host.Post (() => {
				// Not when the client disconnected meanwhile.
				if (s_State != ClientState.ConnectingToMasterserver)
					return;
				s_State = ClientState.JoinedLobby;
				Host.Broadcast ("OnJoinedLobby");
			});
		});
		return true;
	}

	public static void Disconnect ()
	{
		if (s_State == ClientState.PeerCreated)
			return;
		s_State = ClientState.Disconnecting;
		Host.Post (() => {
			Drop ();
			s_State = ClientState.PeerCreated;
			Host.Broadcast ("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>The lobby's list: the visible rooms.</summary>
	public static RoomInfo[] GetRoomList ()
	{
		return s_Rooms.Where (r => r.m_Visible).ToArray<RoomInfo> ();
	}

	public static void LoadLevel (string levelName)
	{
		Application.LoadLevel (levelName);
	}

	// stand-in only: a room that other players made (the first one is its master client); JoinRandomRoom,
	// GetRoomList and JoinRoom find it, and joining makes this player a non-master member.
	public static Room OpenRemoteRoom (string roomName, params string[] playerNames)
	{
		Room r = new Room (roomName, new RoomOptions ());
		foreach (string n in playerNames)
			r.Add (new PhotonPlayer (n));
		s_Rooms.Add (r);
		return r;
	}

	// stand-in only: a remote player joins the current room (OnPhotonPlayerConnected on a later frame).
	public static PhotonPlayer RemotePlayerJoins (string playerName)
	{
		Room r = s_Room;
		PhotonPlayer p = new PhotonPlayer (playerName) { ID = ++r.m_LastId };
		Host.Post (() => {
			r.m_Players.Add (p);
			Host.Broadcast ("OnPhotonPlayerConnected", p);
		});
		return p;
	}

	// stand-in only: a remote player leaves the current room (OnPhotonPlayerDisconnected on a later
	// frame); when it was the master client, the next player becomes master (OnMasterClientSwitched).
	public static void RemotePlayerLeaves (PhotonPlayer remotePlayer)
	{
		Room r = s_Room;
		Host.Post (() => {
			bool wasMaster = r.m_Players.IndexOf (remotePlayer) == 0;
			r.m_Players.Remove (remotePlayer);
			Host.Broadcast ("OnPhotonPlayerDisconnected", remotePlayer);
			if (wasMaster && r.m_Players.Count > 0)
				Host.Broadcast ("OnMasterClientSwitched", r.m_Players [0]);
		});
	}

	// A room operation: sent now, answered by the server on a later frame.
	static bool Ask (System.Action answer)
	{
		s_State = ClientState.Joining;
		Host.Post (answer);
		return true;
	}

	static void Fail (string callback, short code, string message)
	{
		s_State = ClientState.JoinedLobby;
		Host.Broadcast (callback, (object)new object[] { code, message });
	}

	static Room Find (string roomName)
	{
		return s_Rooms.FirstOrDefault (r => r.name == roomName);
	}

	static void Enter (Room r)
	{
		r.Add (player);
		s_Room = r;
		s_State = ClientState.Joined;
		Host.Broadcast ("OnJoinedRoom");
	}

	// Takes this player out of its room; the server closes a room that is left empty.
	static void Drop ()
	{
		if (s_Room == null)
			return;
		s_Room.m_Players.Remove (player);
		if (s_Room.playerCount == 0)
			s_Rooms.Remove (s_Room);
		s_Room = null;
		player.ID = -1;
	}
}
