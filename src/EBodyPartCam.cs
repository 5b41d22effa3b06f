/*
 * Enum of body-part camera targets; None is zero and comes before the part entries.
 */
using UnityEngine;

public enum EBodyPartCam
{
	None,
	Rim,
	RoofScoop,
	SideSkirt,
	Spoiler,
	FrontBumper,
	Hood,
	RearBumper
}
