/*
 * Swaps the active player character for a swappable one and keeps a single scene-wide instance in
 * instace. Swap checks CanSwap unless told to skip it, spends energy from the current player, and
 * restarts a cooldown that Update counts down each frame. It then clears the camera target, tells
 * both players to swap, makes the swapped-in package current and raises OnSwapStartHandler.
 * OnPlayerSwapIn, subscribed in Start, re-enables the incoming player and points the camera at it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwapManager : MonoBehaviour
{
    public static SwapManager instace;
    public PlayerSwapHandler OnPlayerSwapInHandler;
    public PlayerSwapHandler OnPlayerSwapOutHandler;
    public SwapEventHandler OnSwapStartHandler;
    private float swapCooldownTimer;
    public float swapCooldown = 5;

    /// <summary>
    /// The cooldown is active while the timer is positive, and the timer is clamped to exactly zero
    /// once it runs out.
    /// </summary>
    bool isSwapOnCooldown => swapCooldownTimer > 0;

    private void Awake()
    {
        CheckInstance();
    }

    private void Start()
    {
        OnPlayerSwapInHandler += OnPlayerSwapIn;
        OnPlayerSwapOutHandler += OnPlayerSwapOut;
    }

    void Update()
    {
        UpdateSwapCooldownTimer();
    }
    void UpdateSwapCooldownTimer()
    {
        if (swapCooldownTimer > 0)
        {
            swapCooldownTimer -= Time.deltaTime;

            if (swapCooldownTimer <= 0)
            {
                swapCooldownTimer = 0;
            }
        }
    }

    void CheckInstance()
    {
        // The first instance is kept, and any later one destroys its whole GameObject.
        if (instace == null)
        {
            instace = this;
        }
        else if (instace != this)
        {
            Destroy(this.gameObject);
        }
    }
    public float GetSwapCooldownRate()
    {
        float rate = 0;
        // Gives the fraction of the cooldown left, from 1 right after a swap down to 0; for
        // example, a timer of 2.5 with a cooldown of 5 gives 0.5.
        rate = swapCooldownTimer / swapCooldown;
        return rate;
    }

    public void Swap(bool ignoreConditions = false)
    {
        // When ignoreConditions is true, the cooldown, availability and death checks are skipped,
        // but energy is still consumed and the cooldown still restarts.
        if (!ignoreConditions)
        {
            if (!CanSwap())
            {
                return;
            }
        }

        PlayerCharacterContainer.instance.currentPlayer.energyVital.Consume(GlobalConstants.RESBAK_ENERGY_COST);
        SetSwapCooldown();

        // The camera is left without a target until OnPlayerSwapIn sets it to the incoming player.
        SetCameraTarget(null);
        StartSwappingPlayers();
        SetNewCurrentPlayer();

        if (OnSwapStartHandler != null)
        {
            OnSwapStartHandler();
        }
    }

    void StartSwappingPlayers()
    {
        int swapInIndex = PlayerCharacterContainer.instance.GetSwappablePackageIndex();
        int swapOutIndex = PlayerCharacterContainer.instance.packageUsedIndex;

        Player swapInPlayer = PlayerCharacterContainer.instance.GetPackagePlayer(swapInIndex);
        Player swapOutPlayer = PlayerCharacterContainer.instance.GetPackagePlayer(swapOutIndex);

        PlayerCharacterContainer.instance.SetActivePackage(swapInIndex, true);

        swapInPlayer.playerAction.SwapIn(swapOutPlayer);
        swapOutPlayer.playerAction.SwapOut(swapInPlayer);
    }

    void SetNewCurrentPlayer()
    {
        int swapInIndex = PlayerCharacterContainer.instance.GetSwappablePackageIndex();
        PlayerCharacterContainer.instance.SetCurrentPlayer(swapInIndex);
    }

    public bool CanSwap()
    {
        if (isSwapOnCooldown)
        {
            return false;
        }

        int index = PlayerCharacterContainer.instance.GetSwappablePackageIndex();
        // An index of -1 means no package can be swapped in.
        if (index == -1)
        {
            return false;
        }

        if (!PlayerCharacterContainer.instance.currentPlayer.playerAction.CanSwap())
        {
            return false;
        }

        if (PlayerCharacterContainer.instance.currentPlayer.playerAction.isDead)
        {
            return false;
        }

        return true;
    }

    void SetCameraTarget(Character target)
    {
        CameraBoundsController.instance.targetCharacter = target;
    }

    public void OnPlayerSwapIn(Player swapInPlayer)
    {
        swapInPlayer.SetBounded(true);
        swapInPlayer.playerAction.EnableController();
        swapInPlayer.playerAction.RemoveInvulnerabe();
        SetCameraTarget(swapInPlayer);
    }
    public void OnPlayerSwapOut(Player swapOutPlayer)
    {

    }

    void SetSwapCooldown()
    {
        swapCooldownTimer = swapCooldown;
    }
}
