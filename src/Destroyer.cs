using UnityEngine;

/// <summary>
/// Destry a set GameObject -- it's a callable method w/ UnityEngine.Event.
/// </summary>
public class Destroyer : MonoBehaviour
{
    /// <summary>
    /// The GameObject to destroy. 
    /// </summary>
    public GameObject targetGameObject;

    /// <summary>
    /// Called from a class dependency to destroy the targetGameObject (a callable method).
    /// </summary>
    public void DestroyTarget()
    {
        // Unity's overloaded null check also skips a target that is already destroyed, so repeat
        // calls do nothing.
        if (targetGameObject != null)
        {
            Destroy(targetGameObject);
        }
    }
}
