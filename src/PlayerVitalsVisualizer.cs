using UnityEngine;
using UnityEngine.UI;

public class PlayerVitalsVisualizer : MonoBehaviour {
	/// <summary>
	/// The index must be a valid slot in playerPackageInstances, or the array access throws.
	/// </summary>
	[Range(0, 1)]
	public int playerIndex; //!< The index of the player package inside the PlayerCharacterContainer
	private Player player; //!< The player
	public Image imagePortrait; //!< The player portrait
	public Image imageHPBar; //!< The HP bar
	public Image imageStaminaBar; //!< The Stamina bar
 	public Image imageEnergyBar; //!< The Energy bar

    private void Awake () {
		// The callbacks are registered in Awake, so the container instance must already exist by
		// then.
		GetPlayer();
		RegisterCallback();
    }

    private void Start () {
		SetBars();
    }

    private void Update () {
    }

	/// <summary>
	/// Sets all vital bars
	/// </summary>
	private void SetBars () {
		// An empty package slot hides this visualizer instead of drawing bars.
		if (player == null) {
			gameObject.SetActive(false);
		}

		else {
			imagePortrait.sprite = player.data.teksPortait;
			SetHPBar();
			SetEnergyBar();
			SetStaminaBar();
		}
	}

	/// <summary>
	/// Gets the player component stored in PlayerCharacterContainer instance based on the current selected Player Package Index
	/// </summary>
	private void GetPlayer () {
		var package = PlayerCharacterContainer.instance.playerPackageInstances[playerIndex];
		if (package != null) {
			player = package.player;
		}
	}

	/// <summary>
	/// Registers the current player vitals OnVitalChange event
	/// </summary>
	private void RegisterCallback () {
		if (player != null) {
			// These subscriptions are never removed.
			player.hpVital.OnVitalChange += SetHPBar;
			player.staminaVital.OnVitalChange += SetStaminaBar;
			player.energyVital.OnVitalChange += SetEnergyBar;
		}
	}

	/// <summary>
	/// Sets the HP Bar by the player's HP Vital at the current time
	/// </summary>
	private void SetHPBar () {
		imageHPBar.fillAmount = player.hpVital.GetRate();
	}

	/// <summary>
	/// Sets the Stamina Bar by the player's Stamina Vital at the current time
	/// </summary>
	private void SetStaminaBar () {
		imageStaminaBar.fillAmount = player.staminaVital.GetRate();
	}

	/// <summary>
	/// Sets the Energy Bar by the player's Energy Vital
	/// </summary>
	private void SetEnergyBar () {
		imageEnergyBar.fillAmount = player.energyVital.GetRate();
	}
}
