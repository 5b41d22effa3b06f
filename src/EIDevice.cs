/*
 * Enum of device kinds with NONE listed last, so a default value is IPHONE.
 */
using UnityEngine;

public enum EIDevice
{
	IPHONE,
	IPAD,
	IPADMINI,
	IPODTOUCH,
	NONE
}
