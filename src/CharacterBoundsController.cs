/*
 * Keeps this object inside the active area bounds every frame while isBounded is set, insetting
 * the bounds by half the assigned collider's size. Subclasses override ClampToArea to decide when
 * that applies.
 */
using UnityEngine;

public class CharacterBoundsController : MonoBehaviour
{
    public BoxCollider2D characterBounds;
    public bool isBounded = true;

    private void Update()
    {
        if (isBounded)
        {
            ClampToArea();
        }
    }

    public virtual void ClampToArea()
    {
        AreaBounds area = AreaBounds.GetActiveAreaBounds();
        if (area != null)
        {
            Bounds bounds = area.bounds.bounds;
            // With no collider the halves stay 0, so only the position itself is kept inside.
            float halfX = 0;
            float halfY = 0;

            if (characterBounds != null)
            {
                halfX = characterBounds.size.x / 2;
                halfY = characterBounds.size.y / 2;
            }
            float clampX = Mathf.Clamp(transform.position.x, bounds.min.x + halfX, bounds.max.x - halfX);
            float clampY = Mathf.Clamp(transform.position.y, bounds.min.y + halfY, bounds.max.y - halfY);
            transform.position = new Vector3(clampX, clampY, 0);
        }
    }
}
