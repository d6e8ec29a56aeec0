namespace DialogueSystem
{
    /// <summary>
    /// A dialogue that plays only when its condition holds; no condition means it always may.
    /// </summary>
    [System.Serializable]
    public class ConditionalDialogue
    {
        public ConditionState condition;
        public Dialogue dialogue;
    }
}
