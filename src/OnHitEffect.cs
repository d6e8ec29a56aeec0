using UnityEngine;

/// <summary>
/// The effect shown where a hit lands.
/// </summary>
public class OnHitEffect : ScriptableObject
{
    /// <summary>
    /// When set, an enemy with an overridding effect (Enemy.overriddingOnHitEffect) shows its own
    /// effect instead of this one.
    /// </summary>
    public bool isOverridable = true;

    /// <summary>
    /// The prefab spawned at the hit; it removes itself (a TimedDestroyer, for example).
    /// </summary>
    public GameObject effectPrefab;

    /// <summary>
    /// Spawns the effect prefab at position. Effects are drawn for a hit coming from the left;
    /// isMirrored flips one coming from the right.
    /// </summary>
    public void Spawn(Vector3 position, bool isMirrored)
    {
        if (effectPrefab == null)
        {
            return;
        }

        GameObject effect = Instantiate(effectPrefab, position, Quaternion.identity);

        if (isMirrored)
        {
            Vector3 scale = effect.transform.localScale;
            effect.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        }
    }
}
