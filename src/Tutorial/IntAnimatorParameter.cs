namespace Tutorial
{
    /// <summary>
    /// An animator int parameter name and the value SetAnimatorParamEvent gives it.
    /// </summary>
    [System.Serializable]
    public class IntAnimatorParameter
    {
        public string parameter;
        public int value;
    }
}
