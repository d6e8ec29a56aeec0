/*
 * Shows or hides an arrow object for a scroll view. Visibility is false whenever the content
 * height is at most viewSizeHeight; otherwise it comes from a Condition tested against the scroll
 * value passed to OnValueChange. The flag is only stored there, and LateUpdate applies it to
 * displayObject. Condition compares a float with a stored threshold using one of four operators.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ScrollViewArrowIndicator : MonoBehaviour
{
    [FoldoutGroup("Reference Objects")]
    public RectTransform referenceContent;

    [FoldoutGroup("Reference Objects")]
    public GameObject displayObject;

    [FoldoutGroup("Conditions")]
    public Condition conditionToShow;
    
    [FoldoutGroup("Conditions")]
    public float viewSizeHeight = 500;

    bool isVisible = true;

    /// <summary>
    /// Sets the first visibility from content height alone, before any scroll value arrives.
    /// </summary>
    private void Start()
    {
        if (referenceContent.sizeDelta.y <= viewSizeHeight)
        {
            isVisible = false;
        }
        else
        {
            isVisible = true;
        }
    }

    public virtual void OnValueChange(float value)
    {
        /// Dont show if the Scroll Content is smaller than viewSizeHeight
        if (referenceContent.sizeDelta.y <= viewSizeHeight)
        {
            isVisible = false;
            return;
        }

        // For example, GREATER_THAN with value 0.1 shows the arrow at a scroll value of 0.5 and
        // hides it at 0.1.
        if (conditionToShow.IsSatisfied(value))
        {
            /// Show if value is satisfied;
            isVisible = true;
        }
        else
        {
            /// If not don't show :D
            isVisible = false;
        }
    }

    /// <summary>
    /// OnValueChange only stores the flag. It reaches displayObject here, once per frame after all
    /// updates.
    /// </summary>
    private void LateUpdate()
    {
        /// Just because the autohide is a bit delayed.

        displayObject.SetActive(isVisible);
    }
}

[System.Serializable]
public struct Condition
{
    public enum ConditionOperator
    {
        EQUAL,
        NOT_EQUAL,
        GREATER_THAN,
        LESS_THAN
    }

    public ConditionOperator conditionOperator;
    public float value;

    /// <summary>
    /// Each case returns true only when its test holds. A failed test, or an operator outside the
    /// four, falls through to false. EQUAL and NOT_EQUAL compare floats exactly.
    /// </summary>
    public bool IsSatisfied(float currentValue)
    {
        switch (conditionOperator)
        {
            case ConditionOperator.EQUAL:
                {
                    if (value == currentValue) { return true; }
                    break;
                }
            case ConditionOperator.NOT_EQUAL:
                {
                    if (value != currentValue) { return true; }
                    break;
                }
            case ConditionOperator.GREATER_THAN:
                {
                    if (currentValue > value) { return true; }
                    break;
                }
            case ConditionOperator.LESS_THAN:
                {
                    if (currentValue < value) { return true; }
                    break;
                }
        }
        return false;
    }

}
