using UnityEngine;

/// <summary>
/// Data of one race panel, filled in by UILevelSelection; no behaviour.
/// </summary>
public class Level : MonoBehaviour
{
	/// <summary>
	/// The 1-based race number.
	/// </summary>
	public int levelName;
	public bool isLevelLocked;
	public UILabel levelNumber;
	public UILabel respectLabel;
	public UILabel cashLabel;
	public UISprite raceType;
	public UISprite lockIcon;
	/// <summary>
	/// The panel's colour when not selected.
	/// </summary>
	public Color32 normal;
	public bool selectedLevel;
}
