using UnityEngine;

/// <summary>
/// Destroys the attached GameObject when the scene loads with it active
/// </summary>
public class DestroyOnLoad : MonoBehaviour
{
    /// <summary>
    /// Awake runs only if the object is active when loaded.
    /// </summary>
    private void Awake()
    {
        // Destroys this object itself, not some other target.
        Destroy(gameObject);
    }
}
