// Stand-in for Photon PUN's rooms and players (not Exit Games' code): the data the loopback server in
// PhotonNetwork.cs keeps.
using System.Collections.Generic;

public class RoomOptions
{
	public bool IsVisible = true;
	public bool IsOpen = true;
	/// <summary>0: no limit.</summary>
	public byte MaxPlayers;
	public bool CleanupCacheOnLeave = true;
}

public class RoomInfo
{
	public string name { get; protected set; }
}

public class Room : RoomInfo
{
	// In joining order: the first one is the master client.
	internal readonly List<PhotonPlayer> m_Players = new List<PhotonPlayer> ();
	internal readonly bool m_Visible;
	internal readonly byte m_MaxPlayers;
	internal int m_LastId;

	internal Room (string roomName, RoomOptions options)
	{
		name = roomName;
		open = options.IsOpen;
		m_Visible = options.IsVisible;
		m_MaxPlayers = options.MaxPlayers;
	}

	public int playerCount { get { return m_Players.Count; } }
	public bool open { get; set; }

	internal bool CanJoin { get { return open && (m_MaxPlayers == 0 || playerCount < m_MaxPlayers); } }

	// Gives the player the room's next actor number.
	internal void Add (PhotonPlayer p)
	{
		p.ID = ++m_LastId;
		m_Players.Add (p);
	}
}

public class PhotonPlayer
{
	public string name;
	/// <summary>The actor number in the current room; -1 outside a room.</summary>
	public int ID { get; internal set; }

	internal PhotonPlayer (string playerName)
	{
		name = playerName;
		ID = -1;
	}

	public bool isMasterClient {
		get {
			Room r = PhotonNetwork.room;
			return r != null && r.m_Players.IndexOf (this) == 0;
		}
	}

	public bool isLocal { get { return this == PhotonNetwork.player; } }
}
