/*
 * Holds a curve's control points as an asset, and Clone gives the copy its own points array.
 */
using UnityEngine;

public class BezeirCurvePointsData : ScriptableObject {
    public Vector2[] points;
    
    public BezeirCurvePointsData Clone() {
        BezeirCurvePointsData clone = (BezeirCurvePointsData) MemberwiseClone();
        clone.points = (Vector2[])points.Clone();
        return clone;
    }
}
