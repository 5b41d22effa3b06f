/// <summary>
/// Callback type that takes no arguments and returns nothing, so handlers get no balance value.
/// </summary>
public delegate void BankBalanceHandler(); 
