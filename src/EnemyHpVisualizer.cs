using UnityEngine;
using UnityEngine.UI;

public class EnemyHpVisualizer : MonoBehaviour {

    public Character enemyCharacter; //!< The enemy character
    public GameObject vitalObject; //!< The main object
    public Image imageHPBar; //!< The HP Bar
    public Image typeImage; //!< The character type icon
    public Text levelText; //!< The character level

    public bool visibleOnHitOnly = true; //!< Bool flag that determines showing the bars only when the character is hit
    public float visibilityDuration = 1f; //!< The visibility timer

    private int lastVitalRecord;
    private float visibilityTimer;

    /// <summary>
    /// Regsiters the last HP record
    /// </summary>
    private void Start () {
        // The first HP is recorded so the first Update does not count the starting value as a hit.
        lastVitalRecord = enemyCharacter.hpVital.current;
    }

    /// <summary>
    /// Initialize the Element Type and Level
    /// </summary>
    public void Init () {
        typeImage.sprite = WeaknessTriangle.GetIcon(enemyCharacter.element);
        levelText.text = string.Format("<color=#FFB100>LV</color> {0}", enemyCharacter.level);
    }

    private void Update () {
        SetHPBar();
        // The timer runs before the change check, so a hit in this frame resets it to
        // visibilityDuration after the hide check.
        UpdateVisibilityTimer();
        // Any HP change, including healing, shows the bar.
        if (IsVitalChanged()) {
            Show();
        }

        SetBarGlobalScale();
    }

    /// <summary>
    /// Sets the HP bar based on the enemy HP
    /// </summary>
    private void SetHPBar () {
        imageHPBar.fillAmount = enemyCharacter.hpVital.GetRate();
    }

    /// <summary>
    /// Updates the scale of the visualizer so it won't be affected by the parent
    /// </summary>
    private void SetBarGlobalScale () {
        // Copies the enemy's local scale, including its sign, so a flipped enemy also flips the
        // bar.
        transform.localScale = enemyCharacter.transform.localScale;
    }

    /// <summary>
    /// Returns true if vital has been changed from the last frame
    /// </summary>
    /// <returns></returns>
    private bool IsVitalChanged () {
        var result = lastVitalRecord != enemyCharacter.hpVital.current;
        lastVitalRecord = enemyCharacter.hpVital.current;
        return result;
    }

    private void UpdateVisibilityTimer () {
        if (visibilityTimer > 0) {
            visibilityTimer -= Time.deltaTime;
        }

        // With visibleOnHitOnly off, the bar is never hidden here once shown.
        if (visibleOnHitOnly && visibilityTimer <= 0) {
            vitalObject.SetActive(false);
        }
    }

    private void Show () {
        // Element icon and level are refreshed on every show, so they stay current.
        Init();
        visibilityTimer = visibilityDuration;
        vitalObject.SetActive(true);
    }
}
