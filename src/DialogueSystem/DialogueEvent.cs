using Sirenix.OdinInspector;
using UnityEngine;

namespace DialogueSystem
{
    /// <summary>
    /// Attach to a dialogue to run custom logic; override ActivateEvent. isStartDialogueEvent picks
    /// whether it runs on show or on leave.
    /// </summary>
    public class DialogueEvent : MonoBehaviour
    {
        // Two types of event :
        //      - The event which happens during the dialogue (starts when the dialogue starts).
        //      - The event which happens after dialogue ends (starts when the dialogue ends).
        public bool isStartDialogueEvent;

        [Button()]
        public virtual void ActivateEvent()
        {
            // Your events go here
        }
    }
}
