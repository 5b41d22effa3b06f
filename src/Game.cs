using UnityEngine;

/// <summary>
/// Build flags only; holds no behaviour that any line calls.
/// </summary>
public class Game
{
	/// <summary>
	/// True for this HD build.
	/// </summary>
	public static bool isHD = true;
	/// <summary>
	/// When true, nitro has no use limit.
	/// </summary>
	public static bool isGod = false;
}
