// Stand-in for the phone's Bluetooth radio and its native plugin (a device, not rebuilt): scans for
// peers, connects to one by name, sends and disconnects. It answers as a native plugin does, on a
// later frame, by sending the named callback with one string to the receiver object named in Init.
using System.Collections.Generic;
using UnityEngine;

public static class BluetoothRadio
{
	static string s_Receiver;
	static readonly List<string> s_Peers = new List<string> ();
	static readonly HashSet<string> s_Refusing = new HashSet<string> ();

	/// <summary>Messages sent to the connected peer, oldest first.</summary>
	public static readonly List<string> Sent = new List<string> (); // stand-in only

	/// <summary>The peer on the other end of the link, or null.</summary>
	public static string ConnectedPeer { get; private set; } // stand-in only

	static BluetoothRadio ()
	{
		Host.resetting += Clear;
	}

	static void Clear ()
	{
		s_Receiver = null;
		s_Peers.Clear ();
		s_Refusing.Clear ();
		Sent.Clear ();
		ConnectedPeer = null;
	}

	/// <summary>Names the GameObject that receives the callbacks.</summary>
	public static void Init (string receiver)
	{
		s_Receiver = receiver;
	}

	/// <summary>Answers OnPeersFound with the names in reach joined by commas.</summary>
	public static void Scan ()
	{
		Answer ("OnPeersFound", string.Join (",", s_Peers));
	}

	/// <summary>Answers OnConnectedAsClient when the peer is in reach and accepts, else
	/// OnConnectionFailed; the argument is the peer's name.</summary>
	public static void Connect (string peer)
	{
		if (s_Peers.Contains (peer) && !s_Refusing.Contains (peer)) {
			ConnectedPeer = peer;
			Answer ("OnConnectedAsClient", peer);
		} else {
			Answer ("OnConnectionFailed", peer);
		}
	}

	/// <summary>Sends to the connected peer; without a link the message is lost.</summary>
	public static void Send (string message)
	{
		if (ConnectedPeer != null)
			Sent.Add (message);
	}

	public static void Disconnect ()
	{
		ConnectedPeer = null;
	}

	/// <summary>Puts a peer in reach; accepts says whether it takes our connection.</summary>
	public static void AddPeer (string name, bool accepts = true) // stand-in only
	{
		if (!s_Peers.Contains (name))
			s_Peers.Add (name);
		if (accepts)
			s_Refusing.Remove (name);
		else
			s_Refusing.Add (name);
	}

	/// <summary>A peer connects to us, which makes us the host: answers OnConnectedAsHost.</summary>
	public static void PeerConnects (string name) // stand-in only
	{
		ConnectedPeer = name;
		Answer ("OnConnectedAsHost", name);
	}

	/// <summary>A message arrives from the connected peer: answers OnMessageReceived.</summary>
	public static void Receive (string message) // stand-in only
	{
		if (ConnectedPeer != null)
			Answer ("OnMessageReceived", message);
	}

	// As UnitySendMessage: delivered on the next frame, lost if the receiver is gone.
	static void Answer (string callback, string argument)
	{
		string receiver = s_Receiver;
		Host.Post (() => {
			GameObject target = receiver == null ? null : GameObject.Find (receiver);
			if (target)
				target.SendMessage (callback, argument);
		});
	}
}
