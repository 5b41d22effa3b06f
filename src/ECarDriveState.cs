/// <summary>
/// Enum of drive states with None listed last, so a default value is Throttle, not None.
/// </summary>
public enum ECarDriveState
{
    ECarDriveState_Throttle = 0,
    ECarDriveState_Brake,
    ECarDriveState_HandBrake,
    ECarDriveState_NOS,
    ECarDriveState_Reset,
    ECarDriveState_None
}
