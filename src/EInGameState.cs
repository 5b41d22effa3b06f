/// <summary>
/// Enum of in-game states; None is zero, so a default value is None.
/// </summary>
public enum EInGameState
{
    None = 0,
    PrepareRace,
    ActivateRace,
    StartRace,
    StartOnlineMultiplayerRace,
    RaceGoingOn,
    GamePauseScreen,
    OptionsScreen,
    RaceFinish,
    RaceResultScreen
}
