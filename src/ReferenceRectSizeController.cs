/*
 * Keeps this RectTransform's width and/or height equal to another RectTransform's sizeDelta. The
 * copy runs in LateUpdate every frame, and ExecuteInEditMode makes it run in the editor too. With
 * no reference set, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class ReferenceRectSizeController : MonoBehaviour
{
    public RectTransform reference;
    RectTransform myRect;

    public bool copyX = true;
    public bool copyY = true;

    private void LateUpdate()
    {
        SetSize();
    }

    void SetSize()
    {
        if (reference == null) { return; }

        myRect = GetComponent<RectTransform>();

        if (myRect != null)
        {
            float x = myRect.sizeDelta.x;
            float y = myRect.sizeDelta.y;

            // An axis whose copy flag is off keeps its current value.
            if (copyX == true) { x = reference.sizeDelta.x; }
            if (copyY == true) { y = reference.sizeDelta.y; }

            Vector2 newSize = new Vector2(x, y);

            myRect.sizeDelta = newSize;
        }
        
    }
}
