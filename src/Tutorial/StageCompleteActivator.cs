using System.Collections.Generic;
using UnityEngine;

namespace Tutorial {
    public class StageCompleteActivator : Activator {
        public Event[] events; //!< List of events that are triggered upon stage complete

        /// <summary>
        /// Registers the OnStageComplete Event
        /// </summary>
        private void Start () {
            // The handler subscribes in Start and is never removed; events fire on every stage
            // completion while this object lives.
            Stage.instance.onStageComplete += OnStageComplete;
        }

        /// <summary>
        /// Activate all linked events
        /// </summary>
        public void OnStageComplete () {
            foreach (var _event in events) {
                _event.TryActivate();
            }
        }

    }

}
