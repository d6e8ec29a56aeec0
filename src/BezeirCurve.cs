/*
 * Evaluates a Bezier-style curve over 2D control points by repeated linear interpolation, and
 * carries the timing values used when a character is knocked up along it. GetPosition passes
 * data.points to GetInnerPoint, which removes one point per pass until a single point remains.
 * Clone copies the struct and gives the copy its own points asset, so edits to the clone's points
 * leave the source unchanged.
 */
using UnityEngine;

[System.Serializable]
public struct BezeirCurve {
    public BezeirCurvePointsData data;
    public ContinuousMovementData movementData;
    public float pauseDuration; // when character is knocked up and it should stop, it moves forward continued by movementData, pauses, then continues moving or rather falling
    public float knockUpDuration; // time where character hang midair before falling
    
    public static Vector2[] TransformsToPoints(Transform[] transforms) {
        Vector2[] points = new Vector2[transforms.Length];
        for(int i = 0; i < points.Length; i++) {
            points[i] = transforms[i].position;
        }
        return points;
    }
    
    public Vector2 GetPosition(float time) {
        return GetInnerPoint(data.points, time);
    }

    /// <summary>
    /// Needs at least one point. A time of 0 gives the first point and 1 gives the last. Example
    /// with (0,0),(2,2),(4,0) at 0.5: the first pass gives (1,1),(3,1), and the next gives (2,1).
    /// </summary>
    public Vector2 GetInnerPoint(Vector2[] points, float time) {
        Vector2[] interpolatedPoints = points;
        while(interpolatedPoints.Length > 1) {
            Vector2[] previousPoints = interpolatedPoints;
            interpolatedPoints = new Vector2[previousPoints.Length - 1];
            for (int i = 0; i < interpolatedPoints.Length; i++) {
                interpolatedPoints[i] = GetPosition(previousPoints[i], previousPoints[i + 1], time);
            }
        }
        
        return interpolatedPoints[0];
    }

    Vector2 GetPosition(Vector2 pointA, Vector2 pointB, float time) {
        return Vector2.Lerp(pointA, pointB, time);
    }

    public BezeirCurve Clone() {
        BezeirCurve clone = (BezeirCurve) this.MemberwiseClone();
        clone.data = data.Clone();
        return clone;
    }
}
