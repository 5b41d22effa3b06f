// Stand-in for Photon PUN's PhotonView, its base class Photon.MonoBehaviour and the RPC types (not
// Exit Games' code). Every PhotonView here belongs to this process's player, and an RPC reaches no
// other process: the targets that include this player run here.
using System;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView> (); } }
	}
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, AllViaServer }

[AttributeUsage (AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonStream
{
}

public struct PhotonMessageInfo
{
	public PhotonPlayer sender;
}

public class PhotonView : MonoBehaviour
{
	public bool isMine { get { return true; } }

	/// <summary>
	/// Calls the [PunRPC] methods of that name on this object's scripts, active or not: All and AllBuffered at once,
	/// AllViaServer when the server sends it back (a later frame), MasterClient at once when this
	/// player is master, Others not here. Only inside a room.
	/// </summary>
	public void RPC (string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom) {
			Debug.LogWarning ("RPCs can only be sent in rooms: " + methodName);
			return;
		}
		if (target == PhotonTargets.Others || (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient))
			return;
		if (target == PhotonTargets.AllViaServer)
			Host.Post (() => Execute (methodName, parameters));
		else
			Execute (methodName, parameters);
	}

	void Execute (string methodName, object[] parameters)
	{
		if (!this)
			return;
		foreach (MonoBehaviour script in GetComponentsInChildren<MonoBehaviour> (true))
			if (script.gameObject == gameObject && IsRpc (script.GetType (), methodName))
				MessageCall.Call (script, methodName, parameters);
	}

	static bool IsRpc (Type type, string methodName)
	{
		for (; type != null; type = type.BaseType)
			foreach (MethodInfo m in type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName && m.IsDefined (typeof (PunRPC), false))
					return true;
		return false;
	}
}
