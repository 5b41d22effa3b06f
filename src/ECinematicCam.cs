/// <summary>
/// Enum of cinematic camera choices; None is zero, so it is the default value.
/// </summary>
public enum ECinematicCam
{
    None = 0,
    GameCamera,
    StartLineCamere,
    FinishLineCamera
}
