/// <summary>
/// Enum of game modes; None is zero, so a default value is None.
/// </summary>
public enum EGameMode
{
	None = 0,
	SinglePlayer,
	OnlineMultiplayer,
	LocalMultiPlayer
};
