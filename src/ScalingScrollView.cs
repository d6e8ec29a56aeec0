using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/*
//  A derivative of LoopingScrollView, scales as the content moves closer to the center.
*/

public class ScalingScrollView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The visible viewport; its width also sets the content padding and the first entry's offset.
    /// </summary>
    public RectTransform contentView;
    public RectTransform content;

    [HideInInspector]
    public LoopingContentData[] data;
    public ScalingContent prefabEntry;

    [HideInInspector]
    public List<ScalingContent> entries = new List<ScalingContent>();

    public float spacing = 5f;

    public float lerpSpeed = 1;

    float lerpTimer = 0;
    bool lerping = false;
    float focusX;

    /// <summary>
    /// Once a drag's leftover velocity drops to this speed or below, the view snaps to the nearest
    /// entry.
    /// </summary>
    public float autoFocusMagnitude = 5f;

    public event DragEventHandler OnSetFocus;

    private void Awake()
    {
    }

    #region Start(), Update()
    private void Start()
    {
        CreateContents();
        LinkContents();
        UpdateContentSize();
        ArrangeContents();
    }

    private void Update()
    {
        if (lerping == true)
        {
            LerpToFocus();
        }
        else
        {
            // Requires a ScrollRect on this same object.
            ScrollRect scrollRect = GetComponent<ScrollRect>();

            float magnitude = scrollRect.velocity.magnitude;

            // A zero velocity is skipped so a resting view does not keep restarting the snap.
            if (magnitude > 0)
            {
                if (magnitude <= autoFocusMagnitude)
                {
                    SetFocus(GetFocusIndex());
                }
            }
        }
        
    }
    #endregion

    #region Initialize Contents
    /// <summary>
    /// One entry per data item, named by its index, in data order.
    /// </summary>
    void CreateContents()
    {
        int contentCount = data.Length;

        for (int i = 0; i < contentCount; i++)
        {
            /// Create an entry for every content;
            ScalingContent newEntry = Instantiate(prefabEntry, content.transform);

            LoopingContentData currentData = data[i];

            newEntry.gameObject.SetActive(true);

            newEntry.name = i.ToString();
            newEntry.data = currentData;
            entries.Add(newEntry);
        }
    }

    public void UpdateContents()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].SetDataToUI();
        }
    }

    /// <summary>
    /// Links wrap around: the first entry's left is the last and the last entry's right is the
    /// first. With one entry it links to itself.
    /// </summary>
    void LinkContents()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            int previousIndex = i - 1;
            int nexIndex = i + 1;

            if (previousIndex < 0)
            {
                previousIndex = entries.Count - 1;
            }

            if (nexIndex >= entries.Count)
            {
                nexIndex = 0;
            }

            /// Each content has a reference to the content on the left and on the right 
            entries[i].CreateLink(entries[previousIndex], entries[nexIndex]);
        }


    }

    void UpdateContentSize()
    {
        float entryWidth = prefabEntry.rectTransform.sizeDelta.x;

        /// Get the width of all entry (Minus one which is the preview )
        float widthSize = (entryWidth + spacing) * (entries.Count - 1);

        float totalWidth = widthSize + contentView.sizeDelta.x;
        content.sizeDelta = new Vector2(totalWidth, content.sizeDelta.y);
    }

    public void ArrangeContents()
    {
        float entryWidth = prefabEntry.rectTransform.sizeDelta.x;
        // Entries start half a viewport in, so entry 0 sits centred when the content is at x = 0.
        float firstXPosition = contentView.sizeDelta.x / 2;

        for (int i = 0; i < entries.Count; i++)
        {
            float newX = firstXPosition + (entryWidth + spacing) * i;

            entries[i].rectTransform.anchoredPosition = new Vector2(newX, 0);

        }
        
    }
    #endregion

    #region Set Focus
    public int GetEntryIndex(ScalingContent entry)
    {
        int index = -1;

        index = entries.IndexOf(entry);

        return index;
    }
    public int GetFocusIndex()
    {
        /// Return index closest to the center

        int index = 0;

        float focusX = content.anchoredPosition.x;
        // Negative step, because moving right through entries moves the content left.
        float totalWidth = (prefabEntry.rectTransform.sizeDelta.x + spacing) * -1;


        // Adds half a step before truncating, so it rounds to the nearest entry: with a step of
        // 205 and x = -300 the index is 1.
        index = (int)((focusX + (totalWidth / 2)) / totalWidth);

        

        return index;
    }

    /// <summary>
    /// Entry i is centred when content x = -i times (width + spacing). Also stops any scroll
    /// velocity so the snap is not fought by inertia.
    /// </summary>
    public void SetFocus(int contentIndex)
    {
        float width = prefabEntry.rectTransform.sizeDelta.x + spacing;

        /// Focuser
        focusX = width * contentIndex * -1;

        lerpTimer = 0;
        lerping = true;

        if (OnSetFocus != null) { OnSetFocus(); }

        RemoveScrollViewForce();
    }

    void RemoveScrollViewForce()
    {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        scrollRect.velocity = Vector2.zero;
    }

    void LerpToFocus()
    {
        /// Move content to closest entry
        lerpTimer += Time.deltaTime;

        /// Get current position
        Vector2 currentPosition = content.anchoredPosition;

        /// Lerp the position based on dragging and timer
        float newX = Mathf.Lerp(currentPosition.x, focusX, lerpTimer / lerpSpeed);

        content.anchoredPosition = new Vector2(newX, currentPosition.y);

        // Lerp factor reaches 1 when the timer reaches lerpSpeed, so lerpSpeed is the snap time in
        // seconds.
        if (lerpTimer >= lerpSpeed)
        {
            lerping = false;
        }
    }
    #endregion

    #region Drag Handler - No need to touch :)

    /// <summary>
    /// DRAG EVENT
    /// You need to disable content drag event for this to work - Look for Inspector - Scrollrect - Content - Disable Dragging
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Dragging cancels an ongoing snap so the content follows the finger.
        lerping = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        /// Follow the finger
        lerping = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
    #endregion

    #region External Functions
    /// <summary>
    /// Only moves within the list, with no wrapping. OnSetFocus fires once, inside SetFocus.
    /// </summary>
    public void Next()
    {
        /// Set the focus on the next content - Look at SetFocus(focus), in this function's description
        int focusIndex = GetFocusIndex() + 1;
        if (focusIndex < entries.Count)
        {
            SetFocus(focusIndex);
        }


        
    }

    public void Previous()
    {
        /// Set the focus on the previous content - Look at SetFocus(focus), in this function's description
        int focusIndex = GetFocusIndex() - 1;
        if (focusIndex >= 0)
        {
            SetFocus(focusIndex);
        }



    }
    #endregion
}
