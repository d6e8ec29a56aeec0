/*
 * Scrolls an overworld map vertically when the user drags with the primary mouse button or a
 * single touch. It ignores multi-touch and does nothing while a menu panel is visible. Pointer
 * positions are converted to world units measured from the screen centre. Each frame's change
 * moves the map, which is then clamped.
 */
using UnityEngine;

public class ScrollableOverworld : MonoBehaviour
{
    public Camera overworldCamera;
    public Transform overworld;
    public float minY;
    public float maxY;
    
    float pointerDragStartY;

    public void Update()
    {
        if (Input.touchCount > 1)
        {
            return;
        }

        if (PanelsManager.HasVisibleMenu())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            RecordDragStart();
        }

        if (Input.GetMouseButton(0))
        {
            OnDrag();
        }
    }

    void RecordDragStart()
    {
        Vector2 screenPosition = Input.mousePosition;
        pointerDragStartY = GetYPositionInCameraSize(screenPosition);
    }

    void OnDrag()
    {
        Vector2 screenPosition = Input.mousePosition;
        float pointerY = GetYPositionInCameraSize(screenPosition);
        float yDelta = pointerY - pointerDragStartY;
        MoveOverworld(yDelta);
        // Resetting the start point to the current pointer makes each frame move the map only by
        // that frame's change.
        pointerDragStartY = pointerY;
    }

    float GetYPositionInCameraSize(Vector2 screenPosition)
    {
        float screenCenterDiffY = screenPosition.y - (Screen.height / 2f);
        // Maps the screen's half-height to the orthographic size. Example: on a 1080-pixel screen
        // with size 5, a pointer at y 810 is 270 px above centre, giving 270 * 5 / 540 = 2.5
        // units.
        float yInCameraSize = screenCenterDiffY * overworldCamera.orthographicSize / (Screen.height / 2f);
        return yInCameraSize;
    }

    void MoveOverworld(float yDelta)
    {
        overworld.position += new Vector3(0f, yDelta);
        ClampWorld();
    }

    void ClampWorld()
    {
        float posY = overworld.position.y;
        float camHalfSizeY = overworldCamera.orthographicSize;
        // The map moves opposite to the view, so the limits are negated. Example: with minY 0,
        // maxY 20 and size 5, y stays within [-15, -5], which keeps the camera's view inside the
        // 0–20 range. x and z are reset to 0.
        float clampedPosY = Mathf.Clamp(posY, -(maxY - camHalfSizeY), -(minY + camHalfSizeY));
        overworld.position = new Vector3(0f, clampedPosY);
    }
}
