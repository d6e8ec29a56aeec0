using UnityEngine;

/// <summary>
/// Aims an arrow along the current movement drag and pulls it back in proportion to the drag
/// length.
/// </summary>
public class DirectionArrow : MonoBehaviour
{
    /// <summary>
    /// Arrow attached as a child of this object
    /// </summary>
    public Transform arrowBaseTransform;
    /// <summary>
    /// Top of arrow (to pull back and forth by dragging)
    /// </summary>
    public Transform arrowTransform;
    public PlayerController controller;
    [Range(0, 0.1f)]
    public float arrowOffsetScale = 0.001f;
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Ensure Late Update is called after Player starts moving, to continue
    /// to unable the arrow and have it follow the player
    /// </summary>
    void LateUpdate()
    {
        // Death is checked first so the arrow hides even while movement is still enabled.
        if (controller.playerAction.isDead)
        {
            arrowTransform.gameObject.SetActive(false);
            return;
        }
        if (!controller.moveEnabled)
        {
            arrowTransform.gameObject.SetActive(false);
            return;
        }
        else arrowTransform.gameObject.SetActive(true);
        // An id of -1 means no movement touch is active, so the arrow is hidden.
        TouchRecord record = controller.recorder.GetMovementTouchRecord();
        if (record.id == -1)
        {
            arrowTransform.gameObject.SetActive(false);
            return;
        }
        else
        {
            SetArrowDirection(record.GetDirection());
        }
    }
    void SetArrowDirection(Vector2 direction)
    {
        float magnitude = direction.magnitude;
        direction.Normalize();
        // The arrow is pulled along local -y. A drag of magnitude 500 at the default 0.001 scale
        // moves it back 0.5 units.
        arrowTransform.localPosition = new Vector3(0, -magnitude * arrowOffsetScale);
        // A zero drag stays zero after Normalize, so the last rotation is kept.
        if (direction != Vector2.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x);
            float degrees = (57.2957795f * angle); // angle * (360/(2*pi))
            // The +90 turns the base so its local -y axis lies along the drag, which is the axis
            // the arrow is pulled along.
            arrowBaseTransform.rotation = Quaternion.Euler(new Vector3(0, 0, degrees + 90));
        }
        arrowTransform.gameObject.SetActive(true);
    }

    void OldLateUpdate()
    {
        if (controller.playerAction.isDead)
        {
            return;
        }

        ModifiedTouch touch = null;
        if (touch != null)
        {
            if (controller.playerMovement.movementState == PlayerMovement.MovementState.IDLE)
            {
                arrowTransform.gameObject.SetActive(false);
                return;
            }
            Vector2 draggedDirection = touch.GetDragDirection();
            // arrow pull distance will be radius of swipe
            float radius = draggedDirection.magnitude;
            // normalize distance
            draggedDirection.Normalize();
            // set arrow's height
            arrowTransform.localPosition = new Vector3(0, -radius * arrowOffsetScale);
            if (draggedDirection != Vector2.zero)
            {
                float angle = Mathf.Atan2(draggedDirection.y, draggedDirection.x);
                float degrees = (57.2957795f * angle); // angle * (360/(2*pi))
                arrowBaseTransform.rotation = Quaternion.Euler(new Vector3(0, 0, degrees + 90));
            }
            arrowTransform.gameObject.SetActive(true);
        }
        else
        {
            arrowTransform.gameObject.SetActive(false);
        }
    }
}
