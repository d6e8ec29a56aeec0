using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerVitalsManager : MonoBehaviour {
    public RectTransform vitals1Rect; //!< The first vitals rect
    public RectTransform vitals2Rect; //!< The second vitals rect
    public Vector2 topVitalPosition; //!< The first vital position
    public Vector2 bottomVitalPosition; //!< The second vital position

    public float swapSpeed = 0.5f; //!< The speed of swap
    public float resbakDisplayScale = 0.6f; //!< The display scale fo the resbak vital

    /// <summary>
    /// Each swap flips this flag, and the coroutine then animates toward whichever layout the flag
    /// names.
    /// </summary>
    private bool vitalBar1isTop = true; //!< Bool flag that determines whether vital bar 1 is at the top
    private Coroutine swapRoutine; //!< The running swap animation

    private void Start () {
        RecordPositions();
        RegisterSwapHandler();
    }

    private void Update () {
    }

    /// <summary>
    /// Records the position of the rect transforms
    /// </summary>
    private void RecordPositions () {
        // Positions placed in the Inspector are overwritten by the layout present at Start.
        topVitalPosition = vitals1Rect.anchoredPosition;
        bottomVitalPosition = vitals2Rect.anchoredPosition;
    }

    /// <summary>
    /// Registers swap event handler callback
    /// </summary>
    private void RegisterSwapHandler () {
        if (SwapManager.instace != null) {
            SwapManager.instace.OnSwapStartHandler += OnSwap;
        }
    }

    /// <summary>
    /// Called when swapping
    /// </summary>
    public void OnSwap () {
        Debug.Log("ON SWAP!");
        vitalBar1isTop = !vitalBar1isTop;
        // A running swap is stopped so two coroutines do not pull the bars toward opposite
        // targets.
        if (swapRoutine != null) {
            StopCoroutine(swapRoutine);
        }
        swapRoutine = StartCoroutine(IESwap());
    }

    private IEnumerator IESwap () {
        float lerp = 0;
        //Set default values
        Vector2 bar1TargetPos = topVitalPosition;
        Vector2 bar2TargetPos = bottomVitalPosition;
        float bar1TargetScale = 1;
        float bar2TargetScale = resbakDisplayScale;

        // Sibling order decides draw order: the later sibling draws on top, so the top bar is set
        // to index 1.
        vitals1Rect.SetSiblingIndex(1);
        vitals2Rect.SetSiblingIndex(0);

        //Change values if needed
        if (vitalBar1isTop == false) {
            bar1TargetPos = bottomVitalPosition;
            bar2TargetPos = topVitalPosition;

            bar1TargetScale = resbakDisplayScale;
            bar2TargetScale = 1;
            vitals1Rect.SetSiblingIndex(0);
            vitals2Rect.SetSiblingIndex(1);
        }

        while (lerp < 1) {
            // Lerp starts from the current position each frame with a growing factor, so movement
            // eases out; with swapSpeed 0.5 it reaches the target in about 2 seconds.
            lerp += Time.deltaTime * swapSpeed;
            vitals1Rect.anchoredPosition = Vector2.Lerp(vitals1Rect.anchoredPosition, bar1TargetPos, lerp);
            vitals2Rect.anchoredPosition = Vector2.Lerp(vitals2Rect.anchoredPosition, bar2TargetPos, lerp);

            var bar1Scale = Mathf.Lerp(vitals1Rect.localScale.x, bar1TargetScale, lerp);
            var bar2Scale = Mathf.Lerp(vitals2Rect.localScale.x, bar2TargetScale, lerp);

            // The z scale is set to 0, because the Vector3 constructor with two arguments leaves z
            // at 0.
            vitals1Rect.localScale = new Vector3(bar1Scale, bar1Scale);
            vitals2Rect.localScale = new Vector3(bar2Scale, bar2Scale);

            yield return new WaitForEndOfFrame();
        }
    }
}
