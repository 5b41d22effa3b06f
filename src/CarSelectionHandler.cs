/// <summary>
/// Callback type that takes no arguments and returns nothing; handlers receive no car value.
/// </summary>
public delegate void CarSelectionHandler(); 
