namespace DialogueSystem
{
    /// <summary>
    /// Raised by DialogueBox when a dialogue chain ends (DialogueManager.OnDialogueEndEvent).
    /// </summary>
    public delegate void DialogueEndHandler();
}
