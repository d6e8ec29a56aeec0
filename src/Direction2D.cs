/// <summary>
/// A facing or flick direction on the stage plane.
/// </summary>
public enum Direction2D
{
    LEFT,
    RIGHT,
    UP
}
