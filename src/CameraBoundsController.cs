/*
 * Keeps the camera on a target character while its view stays inside the active camera area.
 * Update derives a desired position from the character's x and y, keeping the camera's own z. It
 * narrows that position to the area bounds, eases toward it, then pins the camera within
 * maxDistanceFromTarget of it on each axis. Start snaps straight to the desired position instead
 * of easing in.
 */
using UnityEngine;

public class CameraBoundsController : MonoBehaviour
{
    public static CameraBoundsController instance;
    public Character targetCharacter;
    public Camera cam;
    public Vector2 size { get { return GetSize(); } }

    public Vector2 maxDistanceFromTarget;
    private Vector3 targetCamPos;

    [Range(0.1f, 1f)]
    public float lerpSpeed = 0.5f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        InitializeCamera();
    }


    void Update()
    {
        FollowTargetCharacter();
        ClampToArea();
        MoveCamera();
        // Runs after the lerp so the leash limits how far the camera trails behind; with target x
        // 10 and maxDistanceFromTarget.x 2 the camera x stays in 8 to 12.
        ClampToTargetPosition();
    }

    public void InitializeCamera()
    {
        FollowTargetCharacter();
        ClampToArea();
        transform.position = targetCamPos;
    }

    public void FollowTargetCharacter()
    {
        if (targetCharacter != null)
        {
            Vector3 cPos = targetCharacter.transform.position;
            targetCamPos = new Vector3(cPos.x, cPos.y, transform.position.z);
        }
    }

    public void ClampToArea()
    {
        CameraAreaBounds bg = CameraAreaBounds.GetActiveAreaBounds();
        if (bg != null)
        {
            Bounds bounds = bg.bounds.bounds;
            // Half the view extents inset the bounds. For example, orthographicSize 5 on a
            // 1920×1080 screen gives a 17.78 by 10 view, so x is held 8.89 inside each side and y
            // 5 inside.
            float cWidth = size.x / 2;
            float cHeight = size.y / 2;
            float mX = Mathf.Clamp(targetCamPos.x, bounds.min.x + cWidth, bounds.max.x - cWidth);
            float mY = Mathf.Clamp(targetCamPos.y, bounds.min.y + cHeight, bounds.max.y - cHeight);
            targetCamPos = new Vector3(mX, mY, transform.position.z);
        }
    }

    void ClampToTargetPosition()
    {
        float clampX = Mathf.Clamp(transform.position.x, targetCamPos.x - maxDistanceFromTarget.x, targetCamPos.x + maxDistanceFromTarget.x);
        float clampY = Mathf.Clamp(transform.position.y, targetCamPos.y - maxDistanceFromTarget.y, targetCamPos.y + maxDistanceFromTarget.y);
        transform.position = new Vector3(clampX, clampY, transform.position.z);
    }

    void MoveCamera()
    {
        // The factor scales with frame time: at 60 fps with lerpSpeed 0.5 it is about 0.083,
        // closing roughly 8% of the remaining gap each frame.
        transform.position = Vector3.Lerp(transform.position, targetCamPos, (Time.deltaTime * 10) * lerpSpeed);
    }

    public Vector2 GetSize()
    {
        float height = cam.orthographicSize * 2;
        float width = height * (Screen.width * 1.0f) / (Screen.height * 1.0f);
        return new Vector2(width, height);
    }
}
