using UnityEngine;

/// <summary>
/// Angle helpers for steering projectiles; angles are in degrees, counter-clockwise from the
/// right (+x).
/// </summary>
public static class VectorRotationHelper
{
    private const float DEGREES_PER_RADIAN = (float)(180.0 / System.Math.PI);

    /// <summary>
    /// The angle of direction, between -180 and 180.
    /// </summary>
    public static float GetRotation(Vector2 direction)
    {
        return Mathf.Atan2(direction.y, direction.x) * DEGREES_PER_RADIAN;
    }

    /// <summary>
    /// Turns currentAngle toward targetAngle the short way round, by at most maxDelta degrees;
    /// returns targetAngle once within reach.
    /// </summary>
    public static float MoveTowards(float currentAngle, float targetAngle, float maxDelta)
    {
        float delta = GetDeltaAngle(currentAngle, targetAngle);

        if (Mathf.Abs(delta) <= maxDelta)
        {
            return targetAngle;
        }

        if (delta > 0f)
        {
            return currentAngle + maxDelta;
        }

        return currentAngle - maxDelta;
    }

    /// <summary>
    /// The unit vector pointing at angle.
    /// </summary>
    public static Vector2 GetDirection(float angle)
    {
        double radians = angle / DEGREES_PER_RADIAN;
        return new Vector2((float)System.Math.Cos(radians), (float)System.Math.Sin(radians));
    }

    /// <summary>
    /// The signed shortest turn from one angle to another, between -180 and 180.
    /// </summary>
    private static float GetDeltaAngle(float from, float to)
    {
        float delta = (to - from) % 360f;

        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta < -180f)
        {
            delta += 360f;
        }

        return delta;
    }
}
