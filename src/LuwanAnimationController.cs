using UnityEngine;

/// <summary>
/// Luwan's animation controller: also shows the charge-ready effect object while the charge is
/// ready, and hides it when the charge ends or is cancelled.
/// </summary>
public class LuwanAnimationController : AnimationController
{
    /// <summary>
    /// The effect shown while the charge is ready (off in the prefab).
    /// </summary>
    public GameObject chargeReadyEffect;

    public override void SetChargeReady(bool isReady)
    {
        base.SetChargeReady(isReady);

        if (isReady)
        {
            EnableChargeReadyEffect();
        }
        else
        {
            DisableChargeReadyEffect();
        }
    }

    public override void EndCharge()
    {
        base.EndCharge();
        DisableChargeReadyEffect();
    }

    /// <summary>
    /// Also an animation event target: the charge clip may call it at the moment the charge is
    /// ready.
    /// </summary>
    public void EnableChargeReadyEffect()
    {
        if (chargeReadyEffect != null)
        {
            chargeReadyEffect.SetActive(true);
        }
    }

    public void DisableChargeReadyEffect()
    {
        if (chargeReadyEffect != null)
        {
            chargeReadyEffect.SetActive(false);
        }
    }
}
