/// <summary>
/// Raised with the player that is swapping in or out.
/// </summary>
public delegate void PlayerSwapHandler(Player player);
