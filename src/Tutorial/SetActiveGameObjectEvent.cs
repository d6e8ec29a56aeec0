using UnityEngine;

namespace Tutorial {
    public class SetActiveGameObjectEvent : Tutorial.Event {
        public GameObject targetObject; //!< The target object
        public float delay; //!< The delay for the event
        public bool setActive = true; //!< Bool flag to set the GameObject to active or not

        public override void Activate () {
            // Invoke looks the method up by name, so renaming SetActive silently stops the event;
            // a zero delay still waits for the next Invoke check.
            Invoke("SetActive", delay);
        }

        private void SetActive () {
            targetObject.SetActive(setActive);
        }
    }
}
