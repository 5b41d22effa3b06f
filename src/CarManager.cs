using UnityEngine;

/// <summary>
/// Holds the colours the AI cars are painted in.
/// </summary>
public class CarManager : MonoBehaviour
{
	public static CarManager instance;
	/// <summary>
	/// Hex strings in RRGGBB order, e.g. "ff9933", set in the inspector.
	/// </summary>
	public string[] colors;

	void Awake ()
	{
		instance = this;
	}
}
