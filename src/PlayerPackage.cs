using UnityEngine;

/// <summary>
/// The root of a playable character's prefab: the player with its controller and the rest of its
/// rig.
/// </summary>
public class PlayerPackage : MonoBehaviour
{
    /// <summary>
    /// Found in the children when left empty.
    /// </summary>
    public Player player;

    void Awake()
    {
        if (player == null)
        {
            player = GetComponentInChildren<Player>();
        }
    }

    public bool IsPlayerAlive()
    {
        return player != null && player.playerAction != null && !player.playerAction.isDead;
    }
}
