/// <summary>
/// Callback type that takes no arguments and returns nothing; handlers get no engine type value.
/// </summary>
public delegate void BaseEngineTypeChangeHandler(); 
