/// <summary>
/// Raised after a Vital's current value changes.
/// </summary>
public delegate void VitalChangeHandler();
