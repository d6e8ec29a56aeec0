namespace Tutorial
{
    /// <summary>
    /// An animator trigger name that SetAnimatorParamEvent sets.
    /// </summary>
    [System.Serializable]
    public class TriggerAnimatorParameter
    {
        public string parameter;
    }
}
