/// <summary>
/// Enum of top-level game states; None is zero, so a default value is None.
/// </summary>
public enum EGameState
{
    None = 0,
    PreGameMenu,
    Garage,
    InGame,
    InStore,
    PostGameMenu
}
