/// <summary>
/// The type of DynamicRectSize.adoptionType. DynamicRectSize always sizes from the canvas
/// scaler's match value and never reads it, so no value is declared.
/// </summary>
public enum SizeAdoptionType
{
}
