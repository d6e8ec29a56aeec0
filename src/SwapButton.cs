using UnityEngine;
using UnityEngine.UI;

public class SwapButton : MonoBehaviour {
    public UnityEngine.UI.Button buttonSwap; //!< The button object
    public UnityEngine.UI.Image cooldownImage; //!< The button image for the cooldown

    public event SwapEventHandler OnSwapHandler;

    private void Update () {
        UpdateCooldownImage();
        CheckButton();
    }

    /// <summary>
    /// Updates the cooldown image for the button
    /// </summary>
    private void UpdateCooldownImage () {
        // Runs every frame, so SwapManager.instace must exist in any scene that uses this button.
        cooldownImage.fillAmount = SwapManager.instace.GetSwapCooldownRate();
    }

    /// <summary>
    /// Check the button if it can be shown
    /// </summary>
    private void CheckButton () {
        buttonSwap.gameObject.SetActive(CanShowButton());
    }

    /// <summary>
    /// Check if button can be shown
    /// </summary>
    /// <returns></returns>
    private bool CanShowButton () {
        // An index of -1 means no package can be swapped in.
        var index = PlayerCharacterContainer.instance.GetSwappablePackageIndex();
        if (index == -1) return false;
        var player = PlayerCharacterContainer.instance.currentPlayer;
        if (!player.GetController().resbakEnabled) return false;
        if (!player.GetController().hasControl) return false;
        // A fixed energy cost of 50 is needed before the button appears.
        if (player.energyVital.current < GlobalConstants.RESBAK_ENERGY_COST) return false;
        return true;
    }

    /// <summary>
    /// Swap action called on click
    /// </summary>
    public void Swap () {
        // false is passed through to SwapManager unchanged.
        SwapManager.instace.Swap(false);
    }
}
