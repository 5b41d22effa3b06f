/// <summary>
/// Enum of base engine types; None is zero, so it is the default value.
/// </summary>
public enum ECarBaseEngineType
{
    None = 0,
    UnityCar,
    RGKAICar
}
