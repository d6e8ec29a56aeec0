/*
 * Marks a rectangular play area with a BoxCollider2D and draws its outline in green in the scene
 * view. It also clamps character positions so that each character's collider box stays inside the
 * area. The static helpers look up the first AreaBounds in the scene, so ClampToBounds clamps
 * against whichever one FindObjectOfType returns. When there is none, it returns the position
 * unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AreaBounds : MonoBehaviour
{
    public BoxCollider2D bounds;

    private static Color gizmoColor = Color.green;

    void Update() 
    {
        
    }

    /// <summary>
    /// Draws the four edges by joining the min corner and the max corner each to the two mixed
    /// corners, (min.x, max.y) and (max.x, min.y).
    /// </summary>
    void OnDrawGizmos()
    {
        Vector2 minBound = bounds.bounds.min;
        Vector2 maxBound = bounds.bounds.max;

        Gizmos.color = gizmoColor;
        Gizmos.DrawLine(minBound, new Vector3(minBound.x, maxBound.y));
        Gizmos.DrawLine(minBound, new Vector3(maxBound.x, minBound.y));
        Gizmos.DrawLine(maxBound, new Vector3(minBound.x, maxBound.y));
        Gizmos.DrawLine(maxBound, new Vector3(maxBound.x, minBound.y));
    }

    public static AreaBounds GetActiveAreaBounds()
    {
        return FindObjectOfType<AreaBounds>();
    }

    /// <summary>
    /// Example: with an area whose y runs from 0 to 10, a character size.y of 2 and an offset.y of
    /// 0.5, posY is clamped to [0 + 1 - 0.5, 10 - 1 - 0.5] = [0.5, 8.5]. Horizontal clamping
    /// happens only when clampX is true.
    /// </summary>
    public static Vector2 ClampToBounds(Vector2 position, BoxCollider2D characterBounds, bool clampX = false)
    {
        AreaBounds sectionBounds = AreaBounds.GetActiveAreaBounds();
        if (sectionBounds != null)
        {
            Vector2 characterOffset = characterBounds.offset;
            var sectionLimits = sectionBounds.bounds.bounds;

            float sizeX = characterBounds.size.x / 2f;
            float sizeY = characterBounds.size.y / 2f;

            float posX = position.x;
            if (clampX)
            {
                posX = Mathf.Clamp(position.x, 
                    sectionLimits.min.x + sizeX - characterOffset.x, 
                    sectionLimits.max.x - sizeX - characterOffset.x);
            }

            float posY = Mathf.Clamp(position.y, 
                sectionLimits.min.y + sizeY - characterOffset.y, 
                sectionLimits.max.y - sizeY - characterOffset.y);

            return new Vector2(posX, posY);
        }
        return position;
    }
}
