namespace Tutorial
{
    /// <summary>
    /// An animator bool parameter name and the value SetAnimatorParamEvent gives it.
    /// </summary>
    [System.Serializable]
    public class BoolAnimatorParameter
    {
        public string parameter;
        public bool value;
    }
}
