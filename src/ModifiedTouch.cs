/*
 * Pairs a Unity Touch with the anchor point a drag is measured from and the time the touch began.
 * touch is a value copy, so its position is whatever was last assigned to it. Clamp pulls the
 * anchor toward the finger in DYNAMIC mode, and IsDragging latches once the finger leaves the
 * press tolerance.
 */
using UnityEngine;

[System.Serializable]
public class ModifiedTouch {
    float startTime;
    public Vector2 originPosition;
    public Touch touch;
    
    bool isDragging;
    
    public ModifiedTouch(Touch t) {
        touch = t;
        originPosition = t.position;
        startTime = Time.time;
    }

    public float duration {
        get { return Time.time - startTime; }
    }

    /// <summary>
    /// Acts only when the finger is beyond maxAnchorClamp and the anchor type is DYNAMIC.
    /// </summary>
    public void Clamp() {
        float distance = Vector2.Distance(touch.position, originPosition);
        if(NeedsClamping() && GlobalSettings.controllerAnchorType == ControllerAnchorType.DYNAMIC) {
            ClampOrigin();
        }
    }

    bool NeedsClamping() {
        float distance = Vector2.Distance(touch.position, originPosition);
        if(distance > GlobalSettings.maxAnchorClamp) {
            return true;
        }
        return false;
    }
    
    void ClampOrigin() {
        // clamp origin
        
        Vector2 deltaPosition = touch.position - originPosition;
        deltaPosition = Vector2.ClampMagnitude(deltaPosition, GlobalSettings.maxAnchorClamp);
        originPosition = touch.position - deltaPosition;
    }

    public Vector2 GetDragDirection() {
        Vector2 direction = touch.position - originPosition;
        return direction;
    }

    /// <summary>
    /// Once true, this stays true for the touch, even if the finger returns to the anchor.
    /// </summary>
    public bool IsDragging() {
        if(isDragging) {
            return true;
        }
        
        float distance = Vector2.Distance(originPosition, touch.position);
        if(distance <= GlobalSettings.pressError) { // precision needed if the finger moves even if player wants to click
            return false;
        }

        isDragging = true;
        return true;
    }
}
