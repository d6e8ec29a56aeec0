using UnityEngine;
using UnityEngine.UI;

public class SpecialAttackButton : MonoBehaviour {
    private Player player; //!< The currently selected player
    public Button btnSpecialAttack; //!< The button

    private void Awake () {
        // The player is also fetched every frame, so the button follows swaps.
        player = PlayerCharacterContainer.instance.currentPlayer;
    }

    private void Update () {
        GetPlayer();
        CheckEnergy();
    }

    /// <summary>
    /// Gets the current player
    /// </summary>
    private void GetPlayer () {
        player = PlayerCharacterContainer.instance.currentPlayer;
    }

    /// <summary>
    /// Displays/Hides the special button based on the condition if the player has enough energy
    /// to use the special
    /// </summary>
    private void CheckEnergy () {
        // The button shows only at full energy while the player is alive.
        if (HasEnoughEnergy() && !player.action.isDead) {
            btnSpecialAttack.gameObject.SetActive(true);
        }

        else {
            btnSpecialAttack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Check if the player has enough energy to use special attacks
    /// </summary>
    /// <returns></returns>
    private bool HasEnoughEnergy () {
        if (player.energyVital.current >= player.energyVital.total) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called when the button is clicked. Activate the special attack.
    /// </summary>
    public void OnClick () {
        var controller = player.GetController();
        // Control and life are checked again on click, because both can change after the last
        // Update.
        if (controller.hasControl && !player.action.isDead) {
            controller.ActivateSpecial();
        }
    }
}
