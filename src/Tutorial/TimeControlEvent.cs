using UnityEngine;

namespace Tutorial {
    public class TimeControlEvent : Tutorial.Event {
        public TimeControlType type; //!< The type of time control (DEFAULT, START SCALE DELTA, STOP SCALE DELTA)
        public float value; //!< The time scale value

        private bool scaleDeltaStarted;

        private void Update () {
            // Time scale falls by value per real second down to 0 until STOP_SCALE_DELTA runs; for
            // example, a value of 2 takes half a second to go from 1 to 0.
            if (scaleDeltaStarted) {
                Time.timeScale = Mathf.Max(0f, Time.timeScale - Time.unscaledDeltaTime * value);
            }
        }

        public override void Activate () {
            // Each type runs only its own branch, because the enum values are distinct.
            if (type == TimeControlType.DEFAULT) {
                ActivateSetTimeScale();
            }

            if (type == TimeControlType.START_SCALE_DELTA) {
                StartScaleDelta();
            }

            if (type == TimeControlType.STOP_SCALE_DELTA) {
                StopScaleDelta();
            }
        }

        private void ActivateSetTimeScale () {
            Time.timeScale = value;
        }

        private void StartScaleDelta () {
            scaleDeltaStarted = true;
        }

        private void StopScaleDelta () {
            scaleDeltaStarted = false;
            // Stopping always restores normal speed, not the time scale from before the decrease
            // began.
            Time.timeScale = 1f;
        }
    }
}
