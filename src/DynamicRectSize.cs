/*
 * Sizes a RectTransform from its CanvasScaler's reference resolution, the screen's shape and the
 * width/height match weight. Awake fetches the RectTransform, Start sizes it once, and Update
 * resizes it every frame only while isStatic is false.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class DynamicRectSize : MonoBehaviour
{
    public RectTransform rectTransform;
    public SizeAdoptionType adoptionType;
    public CanvasScaler scaler;

    public Vector2 screenSizeAdoption = new Vector2(1, 1);
    /// <summary>
    /// When true, the size set in Start is kept; when false, Update recomputes it each frame and
    /// follows resolution or orientation changes.
    /// </summary>
    public bool isStatic = true;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        if(rectTransform != null)
        {
            SetDynamicSize();
        }
    }

    private void Update()
    {
        if(isStatic)
        {
            return;
        }

        SetDynamicSize();
    }

    private void SetDynamicSize()
    {
        SetCanvasSize();
    }

    /// <summary>
    /// Width is normalized to 1, so a 1080x1920 screen gives (1, about 1.78).
    /// </summary>
    public static Vector2 GetCurrentScreenAspectRation()
    {
        Vector2 currentAspectRatio = new Vector2();
        currentAspectRatio = new Vector2(1, (float)Screen.height / Screen.width);

        return currentAspectRatio;
    }

    public static Vector2 GetScreenResolution()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    public void SetCanvasSize ()
    {
        // scaler must be assigned beforehand, because only the RectTransform is fetched by the
        // component itself.
        Vector2 referenceResolution = scaler.referenceResolution;

        Vector2 screenResolition = GetScreenResolution();
        float screenAspRatio = screenResolition.y / screenResolition.x;
        float screenHorAspRation = screenResolition.x / screenResolition.y;
        float horWeight = 1 - scaler.matchWidthOrHeight;
        float verWeight = scaler.matchWidthOrHeight; 

        float inverseVersHor = 1 - screenHorAspRation;
        float inverseVersVer = 1 - screenAspRatio;

        // With match 0, X stays reference.x and Y becomes reference.y times height/width; with
        // match 1, Y stays reference.y and X becomes reference.x times width/height. For reference
        // 1080x1920, a 1920x1080 screen and match 0.5, both come to 1500.
        float fixedHeightIfNeeded = inverseVersHor * horWeight + screenHorAspRation;
        float fixedWidthIfNeeded = inverseVersVer * verWeight + screenAspRatio;

        float fixedX = referenceResolution.x * (fixedHeightIfNeeded);
        float fixedY = referenceResolution.y * (fixedWidthIfNeeded);

        Debug.Log($"Canvas Size {fixedX} x {fixedY}");

        rectTransform.sizeDelta = new Vector2(fixedX, fixedY);

    }
}
