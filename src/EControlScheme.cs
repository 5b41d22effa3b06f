/// <summary>
/// Enum of control schemes; None is zero, so a default value is None.
/// </summary>
public enum EControlScheme
{
    None = 0,
    Joystick,
    Tilt,
    Touch
}
