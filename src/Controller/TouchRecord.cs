/*
 * Tracks one finger or mouse button from press to release: where it started, where it is now, the
 * farthest it has strayed and how long it has been held. HasDragged and IsPress turn these into
 * drag and long-press tests.
 */
using UnityEngine;
namespace Controller {
    public struct TouchRecord {
        [Tooltip("identification, finger id for touches; mouse button id for mouse")]
        public int id;
        public float timeStart;
        public float pressDuration;
        public Vector2 originPosition;
        public Vector2 currentScreenPosition;
        /// <summary>
        /// The farthest distance reached from the origin. It never shrinks, so once HasDragged is
        /// true it stays true.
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

            // Each call adds one frame's delta, so the hold time is accurate only when this is
            // called once per frame.
            pressDuration += Time.deltaTime;
            ClampOrigin();
        }

        public Vector2 GetDirection() {
            return currentScreenPosition - originPosition;
        }
        
        /// <summary>
        /// In DYNAMIC anchor mode, drags the origin so it stays within maxAnchorClamp of the
        /// finger. Example: with a clamp of 100, origin (0,0) and current point (150,0), the origin
        /// becomes (50,0).
        /// </summary>
        public void ClampOrigin() {
            if(GlobalSettings.controllerAnchorType != ControllerAnchorType.DYNAMIC) {
                return;
            }
            
            float distance = GetDirection().magnitude;
            if(distance > GlobalSettings.maxAnchorClamp) {
                Vector2 deltaPosition = GetDirection();
                deltaPosition = Vector2.ClampMagnitude(deltaPosition, GlobalSettings.maxAnchorClamp);
                originPosition = currentScreenPosition - deltaPosition;
            }
        }
    }
}
