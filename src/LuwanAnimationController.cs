using UnityEngine;

/// <summary>
/// Luwan's animation controller: also hides the charge-ready effect object when LuwanAction
/// cancels the charge effect.
/// </summary>
public class LuwanAnimationController : AnimationController
{
    /// <summary>
    /// The effect shown while the charge is ready (off in the prefab).
    /// </summary>
    public GameObject chargeReadyEffect;

    public void DisableChargeReadyEffect()
    {
        if (chargeReadyEffect != null)
        {
            chargeReadyEffect.SetActive(false);
        }
    }
}
