/*
 * Activate waits delay seconds through Invoke, then hides the shared dialogue box.
 */
using UnityEngine;
using DialogueSystem;

public class HideDialogueEvent : Tutorial.Event
{
    public float delay;

    public override void Activate()
    {
        Invoke("HideDialogue", delay);
    }

    void HideDialogue()
    {
        DialogueBox.Hide();
    }
}
