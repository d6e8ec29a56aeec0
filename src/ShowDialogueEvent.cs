/*
 * Activate waits delay seconds through Invoke, then shows the assigned dialogue in the shared box.
 */
using UnityEngine;
using DialogueSystem;

public class ShowDialogueEvent : Tutorial.Event
{
    public Dialogue dialogue;
    public float delay;

    public override void Activate()
    {
        Invoke("ShowDialogue", delay);
    }

    void ShowDialogue()
    {
        DialogueBox.Show(dialogue);
    }
}
