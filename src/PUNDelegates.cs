/*
 * Declares callback delegate types; only RequestCallBackHandler takes an argument, a
 * JSONReaderWriter instance.
 */
using UnityEngine;

public delegate void PUNEventHandler();
public delegate void PeerListHandler();
public delegate void RequestCallBackHandler(JSONReaderWriter instance);
