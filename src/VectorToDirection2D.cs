using UnityEngine;

/// <summary>
/// Turns a flick or drag vector into a Direction2D.
/// </summary>
public static class VectorToDirection2D
{
    /// <summary>
    /// UP when the vector points mostly up; otherwise LEFT or RIGHT by the sign of x (a vector
    /// straight down counts as RIGHT).
    /// </summary>
    public static Direction2D Convert(Vector2 direction)
    {
        if (direction.y > 0f && direction.y > Mathf.Abs(direction.x))
        {
            return Direction2D.UP;
        }

        if (direction.x < 0f)
        {
            return Direction2D.LEFT;
        }

        return Direction2D.RIGHT;
    }
}
