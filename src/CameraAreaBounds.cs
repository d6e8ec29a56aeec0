/*
 * Holds a camera bounds box and finds the first instance in the scene.
 */
using UnityEngine;

public class CameraAreaBounds : MonoBehaviour
{
    public BoxCollider2D bounds;

    public static CameraAreaBounds GetActiveAreaBounds()
    {
        return FindObjectOfType<CameraAreaBounds>();
    }
}
