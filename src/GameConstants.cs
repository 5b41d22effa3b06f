/*
 * Declares shared enums for screen states, inventory panels, option tabs, bundle kinds and
 * projection modes, plus parameterless void delegate types and a serializable store product
 * record.
 */
using UnityEngine;


/// <summary>
/// None is the first member, so an unassigned UIState field defaults to it.
/// </summary>
public enum UIState
{
	None,
	MainMenu,
	ChapterSelection,
	LevelSelection,
	CarSelection,
	CarCustomization,
	CarOrbitMode,
	OptionsScreen,
	StoreScreen,
	MultiPlayerModeSelection,
	LocalMultiPlayer,
	OnlineMultiPlayer,
	DialogScreen
}

/// <summary>
/// Each category is followed by its Sub entry, such as BodyParts then BodyPartsSub.
/// </summary>
public enum InventoryUIState
{
	None,
	BodyParts,
	BodyPartsSub,
	Performance,
	PerformanceSub,
	Visuals,
	VisualsSub,
	BodyColor,
	RimColor,
	VinylColor,
	WindowTint
}

public enum OptionScreenState
{
	Options,
	Controls,
	Settings,
	About
}

public enum HOFBundleType
{
	AssetBundleType_Car,
	AssetBundleType_Chapter
}

/// <summary>
/// Because none is the first member, it is the default value.
/// </summary>
public enum SetProjectionType
{
	none,
	side,
	top,
	spherical
}



/// <summary>
/// Delegate declarations
/// </summary>
public delegate void GameModeChangeHandler();
public delegate void UIStateHandler();
public delegate void GameStateChangeHandler();
public delegate void InGameStateChangeHandler();
public delegate void InGameCameraSwitchHandler();
public delegate void TiltSensitivityHandler();
public delegate void RespectUpdateHandler();

/// <summary>
/// Store obj.
/// </summary>
[System.Serializable]
public struct StoreObject {
	public string productID;
	public string productName;
	public string AppSecret;
}
