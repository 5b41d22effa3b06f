/// <summary>
/// Callback type that takes no arguments and returns nothing; handlers get no camera value.
/// </summary>
public delegate void BodyPartCameraSwitchHandler(); 
