/*
 * Fires tutorial events at Start and when 2D triggers are entered or exited. Each listed event is
 * asked to TryActivate, so it runs only if its own conditions pass. A trigger list fires only for
 * colliders whose tag is in that trigger's tag list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class Activator : MonoBehaviour
    {
        public Event[] onStartEvents;
        public EventTrigger onTriggerEnter2DEvent;
        public EventTrigger onTriggerExit2DEvent;

        void Start()
        {
            for (int i = 0; i < onStartEvents.Length; i++)
            {
                onStartEvents[i].TryActivate();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // An empty tag list means this trigger never fires.
            if (!onTriggerEnter2DEvent.triggerTags.Contains(other.tag)) return;

            for (int i = 0; i < onTriggerEnter2DEvent.events.Length; i++)
            {
                onTriggerEnter2DEvent.events[i].TryActivate();
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!onTriggerExit2DEvent.triggerTags.Contains(other.tag)) return;

            for (int i = 0; i < onTriggerExit2DEvent.events.Length; i++)
            {
                onTriggerExit2DEvent.events[i].TryActivate();
            }
        }
    }

    [System.Serializable]
    public class EventTrigger
    {
        public List<string> triggerTags;
        public Event[] events;
    }
}
