using UnityEngine;

/// <summary>
/// Destroys itself after a time (time to live).
/// </summary>
public class TimedDestroyer : Destroyer
{
    /// <summary>
    /// Amount of time to Destroy
    /// </summary>
    public float timeToLive = 5.0f;

    /// <summary>
    /// Call the destroy function after the specified time
    /// </summary>
    private void Start()
    {
        // Removes targetGameObject, not this object, unless it points here. The delay counts in
        // scaled time.
        Invoke("DestroyTarget", timeToLive);
    }
}
