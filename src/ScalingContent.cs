using UnityEngine;
using UnityEngine.UI;

/*
//  A derivative of LoopingContent, scales as the content moves closer to the center.
*/

public class ScalingContent : MonoBehaviour
{
    #region Field variables
    public ScalingScrollView container;
    public RectTransform rectTransform;

    [HideInInspector]
    public ScalingContent left;
    [HideInInspector]
    public ScalingContent right;

    [HideInInspector]
    public LoopingContentData data;
    #endregion

    /// <summary>
    /// Maximum extra scale: an entry exactly at the centre is drawn at 1.2x.
    /// </summary>
    private const float scaledEffect = 0.2f;

    Vector3 lastChangePosition;

    private void Start()
    {
        SetDataToUI();
    }

    /// <summary>
    /// Scale and centre checks only run on frames where the entry actually moved.
    /// </summary>
    private void Update()
    {
        /// Change scale only if the position moved.
        if (lastChangePosition != transform.position)
        {
            SetScale();
            CheckIfCenter();
        }


        lastChangePosition = transform.position;
    }

    public void CreateLink(ScalingContent newLeft, ScalingContent newRight)
    {
        left = newLeft;
        right = newRight;
    }

    void SetScale()
    {
        float addScaling = GetAddScaling();
        float newScale = 1 + addScaling;

        /// Make the entry bigger as it gets closer to the center.
        rectTransform.localScale = new Vector3(newScale, newScale);

        // Entries past half of the maximum growth are drawn on top of their neighbours.
        if (addScaling > 0.1f)
        {
            /// Organize entries overlapping each other by their scaling
            rectTransform.SetAsLastSibling();
        }
        
    }

    float GetAddScaling()
    {
        /// Just a math that gets the additional scaling so when the content is near the center it scales bigger.
        //  The scaling falls off linearly with the content's local X distance from the center of the scroll view.
        float result = 0; 

        float distanceToCenter = Mathf.Abs(GetPositionInView().x);
        // The scale falls off over one entry step. With width 200 and spacing 5, an entry 102.5
        // away gets 0.2 * 0.5 = 0.1 extra.
        float distanceIndex = rectTransform.sizeDelta.x + container.spacing;

        if (distanceToCenter < distanceIndex)
        {
            float proportion = 1 - (distanceToCenter / distanceIndex);

            result = scaledEffect * proportion;
        }
        

        return result;
    }

    void CheckIfCenter() /// MAKESHIFT
    {
        // Counts as centred within half its unscaled width of the view centre.
        if(Mathf.Abs(GetPositionInView().x) < rectTransform.sizeDelta.x / 2)
        {
            OnContentOnCenter();
        }
        else
        {
            OnContentUncenter();
        }
    }

    /// <summary>
    /// Position relative to the scroll view's visible area, where x = 0 is its centre.
    /// </summary>
    Vector2 GetPositionInView() /// SHORTCUT
    {
        /// Get the local position of the rect transform
        Vector3 position = container.contentView.InverseTransformPoint(rectTransform.position);
        return position;
    }

    public void OnClick()
    {
        /// BUTTON EVENT HANDLER

        int index = container.GetEntryIndex(this);
        container.SetFocus(index);
    }

    #region OVERRIDABLE
    public virtual void SetDataToUI()
    {

    }

    protected virtual void OnContentOnCenter()
    {

    }

    protected virtual void OnContentUncenter()
    {

    }

    protected virtual void OnContentEnterVisible()
    {

    }

    protected virtual void OnContentExitVisible()
    {

    }
    #endregion
}
