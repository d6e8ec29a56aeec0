/*
 * Keeps one visualizer instance and sizes two circle images to the touch thresholds. Awake claims
 * the static instance or destroys a duplicate. Start scales the press-error and max-anchor images
 * from GlobalSettings pixel distances, converted to world units through refCam. A static helper
 * can spawn the visualizer prefab from Resources under a scene Canvas.
 */
using UnityEngine;

public struct VisualizerData
{
	public Vector3 screenPosOrigin;
	public Vector3 currentPosition;

	public VisualizerData(Vector3 origin, Vector3 current)
	{
		screenPosOrigin = origin;
		currentPosition = current;
	}
}

public class TouchVisualizer : MonoBehaviour
{
	public static TouchVisualizer instance;

	public Transform pressErrorImage;
	public Transform maxAnchorImage;

	public Camera refCam;

	private void Awake()
	{
		CheckInstance();
	}

	void Start()
	{
		SetCircles();
	}

    void CheckInstance()
    {
    	if (instance == null)
    	{
    		instance = this;
    	}
    	else if (instance != this)
    	{
    		// This destroys the whole GameObject, not only this component, so the first instance
    		// remains the only one.
    		Destroy(gameObject);
    	}
    }

    static void CreateIstance()
    {
    	GameObject resource = Resources.Load<GameObject>("Touch Visualizer");
    	Canvas canvas = FindObjectOfType<Canvas>();

    	// Without a Canvas in the scene, nothing is spawned.
    	if (canvas != null)
    	{
    		resource = Instantiate(resource, canvas.transform);
    	}
    }

    void SetCircles()
    {
    	float spriteToCircleRad = 0.332f;
    	Vector3 pressErrorPos = new Vector3(GlobalSettings.pressError, 0, 0);
    	Vector3 maxAnchorPos = new Vector3(GlobalSettings.maxAnchorClamp, 0, 0);
    	Vector3 zeroPos = new Vector3();

    	Vector3 pressErrorWorld = instance.refCam.ScreenToWorldPoint(pressErrorPos);
    	Vector3 maxAnchorWorld = instance.refCam.ScreenToWorldPoint(maxAnchorPos);
    	Vector3 zeroWorld = instance.refCam.ScreenToWorldPoint(zeroPos);

    	// The distance is measured by converting screen x equal to the threshold and screen x
    	// equal to 0, then taking the difference in world x. A difference of 2 world units gives a
    	// scale of 0.664.
    	float pressErrorDelta = (pressErrorWorld.x - zeroWorld.x) * spriteToCircleRad;
    	float maxAnchorDelta = (maxAnchorWorld.x - zeroWorld.x) * spriteToCircleRad;

    	pressErrorImage.localScale = new Vector3(pressErrorDelta, pressErrorDelta);
    	maxAnchorImage.localScale = new Vector3(maxAnchorDelta, maxAnchorDelta);
    }

    public static void Display(ModifiedTouch mTouch)
    {
    }

    public static void Display(VisualizerData data)
    {
    }
}
