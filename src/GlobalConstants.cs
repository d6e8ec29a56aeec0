/// <summary>
/// Compile-time constants shared across scenes; const values are baked into callers, so changing
/// one needs a rebuild of every user.
/// </summary>
public class GlobalConstants
{
    // Animator integer mapping for parameters to animator
    public const int ANIMATOR_PARAMETER_IDLE = 0;
    /// <summary>
    /// Idle, walking and running map to 0, 1 and 2; the animator's integer conditions must use
    /// these same numbers.
    /// </summary>
    public const int ANIMATOR_PARAMETER_WALKING = 1;
    public const int ANIMATOR_PARAMETER_RUNNING = 2;

    // Animator triggers
    public const string ANIMATOR_DROP_ITEM_TRIGGER = "drop item";
    /// <summary>
    /// Trigger names must match the animator parameter names exactly, including spaces and case.
    /// </summary>
    public const string ANIMATOR_DESTROY_ITEM_TRIGGER = "destroy item";
    public const string ANIMATOR_THROW_ITEM_TRIGGER = "throw item";

    // Miscellaneous
    public const float DURABILITY_PER_ITEM_HIT = 1f;

    /// <summary>
    /// This determines how the position of a child RectTransform is alignment to the finger, eg. 1.2 is 120% the size of the container.
    /// </summary>
    public const float TARGET_POSITION_ALIGNMENT_SIZE = 1.0f;

    public const int MAX_TOUCH_HANDLED = 2; // More than 2 touches on the screen are never handled.

    /// <summary>
    /// Scene names must match the scene names in the build settings exactly, or loading by name
    /// fails.
    /// </summary>
    public const string SCENE_NAME_OVERWORLD = "Over World";
    public const string SCENE_NAME_STAGE_INFO_SCREEN = "Stage Screen";
    public const string SCENE_NAME_BATTLE_SCREEN = "Battle Screen";
    public const string SCENE_NAME_VICTORY_SCREEN = "Victory Screen";
    public const string SCENE_NAME_GAME_OVER = "Game Over Screen";
    public const string SCENE_NAME_REWARD_MENU = "Reward Screen";

    /// <summary>
    /// These must match tags defined in the tag manager, spaces and case included.
    /// </summary>
    public const string PLAYER_TAG = "Player";
    public const string ENEMY_TAG = "Enemy";
    // Loot Menus
    public const int ENERGY_PER_AUTO_LOOT = 2;
    /// <summary>
    /// Resbak costs 50 energy, equal to the saturation cap, so it needs a full energy bar.
    /// </summary>
    public const int RESBAK_ENERGY_COST = 50;
    public const int AUTO_LOOT_ENERGY_COST = 2;
    /// <summary>
    /// Cooldown in seconds: 300 is five minutes.
    /// </summary>
    public const int QUICK_LOOT_COOLDOWN_SEC = 300;
    public const int ENERGY_SATURATION_CAP = 50;
    public const int UNLOCK_GOLD_COST = 200;
    public const int MAX_LEVEL_CAP = 30;
    public const int EQUIP_CAT_SLOTS = 3;
    // Stage
    public const float VICTORY_DELAY = 3f;
}
