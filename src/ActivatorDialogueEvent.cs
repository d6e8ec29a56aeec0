/*
 * Triggers tutorial events from a dialogue: activation tries each listed event in order, and Start
 * registers this component as the sibling Dialogue's event when none is set.
 */
using DialogueSystem;
using UnityEngine;

public class ActivatorDialogueEvent : DialogueEvent
{
    public Tutorial.Event[] events;

    public override void ActivateEvent()
    {
        for (int i = 0; i < events.Length; i++)
        {
            events[i].TryActivate();
        }
    }

    [ExecuteInEditMode]
    void Start() {
        var d = GetComponent<Dialogue>();
        if(d != null && d.dialogueEvent == null) {
            d.dialogueEvent = this;
        }
    }
}
