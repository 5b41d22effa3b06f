/*
 * Enum of car parts, grouped by blank lines, with Rim as zero.
 */
using UnityEngine;

public enum ECarParts
{
	Rim = 0,
	RoofScoop,
	SideSkirt,
	Spoiler,
	FrontBumper,
	Hood,
	RearBumper,
	
	VinylFlames,
	VinylTribal,
	VinylStripe,
	VinylUnique,
	VinylHot,

	Suspension,
	Nitro,
	Engine,
	Turbo,
	Tire,

	BodyPaint,
	RimPaint,
	WindowTint,
	NumberPlate,
	VinylPaint,
	AppliedVinylType,
	
	/// <summary>
	/// MAX equals 23, the number of entries before it.
	/// </summary>
	MAX
};
