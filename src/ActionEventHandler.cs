/// <summary>
/// Raised by a PlayerAction when it performs an attack of one kind (basic, charge, dash, jump).
/// </summary>
public delegate void ActionEventHandler();
