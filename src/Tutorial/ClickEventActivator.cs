/*
 * Adds a third event list to Activator's start and trigger events. This list fires each time the
 * left mouse button is released, with each event subject to its own conditions.
 */
using UnityEngine;

namespace Tutorial
{
    public class ClickEventActivator : Activator
    {
        public Event[] clickEvents;

        public void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                for (int i = 0; i < clickEvents.Length; i++)
                {
                    clickEvents[i].TryActivate();
                }
            }
        }
    }
}
