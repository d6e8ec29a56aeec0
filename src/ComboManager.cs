using UnityEngine;

/// <summary>
/// Counts the player's landed hits; the count falls back to 0 when no hit lands for comboWindow
/// seconds (ComboDisplay then fades it out).
/// </summary>
public class ComboManager : MonoBehaviour
{
    public static ComboManager instance;

    public int currentCombo;

    /// <summary>
    /// Seconds a combo lasts after its last hit.
    /// </summary>
    public float comboWindow = 2f;

    private float comboTimer;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (comboTimer > 0f)
        {
            comboTimer -= Time.deltaTime;

            if (comboTimer <= 0f)
            {
                comboTimer = 0f;
                currentCombo = 0;
            }
        }
    }

    /// <summary>
    /// Counts one landed hit; does nothing in a scene without a ComboManager.
    /// </summary>
    public static void RegisterCombo()
    {
        if (instance == null)
        {
            return;
        }

        instance.AddHit();
    }

    private void AddHit()
    {
        currentCombo++;
        comboTimer = comboWindow;
        // The quest keeps the best combo, so the count replaces a lower recorded value.
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.COMBO_COUNT, currentCombo, true);
    }
}
