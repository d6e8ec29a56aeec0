/*
 * Holds the state of one finger or mouse button between press and release. HasDragged and IsPress
 * compare its farthest drift and its hold time with GlobalSettings thresholds.
 */
using UnityEngine;

public struct TouchRecord {
    [Tooltip("identification, finger id for touches; mouse button id for mouse")]
    public int id;
    public float timeStart;
    public float pressDuration;
    public Vector2 originPosition;
    public Vector2 currentScreenPosition;
    /// <summary>
    /// This only grows, so HasDragged cannot turn false again for the same record.
    /// </summary>
    public float maxMovementFromOrigin;
    
    public bool HasDragged {
        get { return maxMovementFromOrigin > GlobalSettings.pressError; }
    }
    
    public bool IsPress {
        get { return pressDuration >= GlobalSettings.minChargeStart; }
    }

    public void Update(Vector2 newPosition) {
        Vector2 oldPosition = currentScreenPosition;
        currentScreenPosition = newPosition;
        float moveDistance = Vector2.Distance(originPosition, currentScreenPosition);
        if(moveDistance > maxMovementFromOrigin) {
            maxMovementFromOrigin = moveDistance;
        }

        // Each call adds one frame's delta, so calls must come once per frame for the hold time to
        // be accurate.
        pressDuration += Time.deltaTime;
        ClampOrigin();
    }

    public Vector2 GetDirection() {
        return currentScreenPosition - originPosition;
    }
    
    public void ClampOrigin() {
        if(GlobalSettings.controllerAnchorType != ControllerAnchorType.DYNAMIC) {
            return;
        }
        
        float distance = GetDirection().magnitude;
        // Keeps the origin within maxAnchorClamp of the finger by moving the origin along the
        // offset, which leaves the direction unchanged.
        if(distance > GlobalSettings.maxAnchorClamp) {
            Vector2 deltaPosition = GetDirection();
            deltaPosition = Vector2.ClampMagnitude(deltaPosition, GlobalSettings.maxAnchorClamp);
            originPosition = currentScreenPosition - deltaPosition;
        }
    }
}
