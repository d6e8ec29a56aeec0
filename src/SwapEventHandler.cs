/// <summary>
/// Raised when a swap ("resbak") starts.
/// </summary>
public delegate void SwapEventHandler();
