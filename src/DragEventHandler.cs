/// <summary>
/// Raised by a scroll view when a drag sets its focus.
/// </summary>
public delegate void DragEventHandler();
