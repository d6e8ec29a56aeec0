/*
 * Drives a character upgrade screen. Characters are loaded with their saved level and lock state
 * and handed to a scaling scroll view. The centered entry becomes the selected character, whose
 * level, material counts, costs and stats are then drawn. Level up, cap up and unlock spend items,
 * coins or gems priced by growth curves, change the selected character and redraw the panel and
 * buttons. A shared instance set in Awake is used by the scroll entries and by the static show and
 * close calls.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One scroll entry per character. Its data is cast to CharacterSelectData, so the scroll view must
/// be given that type, as SetDataToScrollView does.
/// </summary>
public class CharacterContent : ScalingContent
{
    public Image portrait;
    public Image triangleIcon;
    public Image border;
    public Image entryBG;

    public GameObject lockObject;

    public CharacterSelectData characterData { get => (CharacterSelectData)this.data; }

    /// <summary>
    /// The character's element supplies one color for both the border and the background, plus the
    /// triangle icon; the lock object mirrors isLocked.
    /// </summary>
    public override void SetDataToUI() {
        portrait.sprite = characterData.teksPortait;
        lockObject.SetActive(characterData.isLocked);
        var element = characterData.package.player.element;
        var color = WeaknessTriangle.ElementToColor(element);
        border.color = color;
        entryBG.color = color;
        triangleIcon.sprite = WeaknessTriangle.GetIcon(element);
    }
    /// <summary>
    /// Centering an entry makes its character the selection on the shared manager.
    /// </summary>
    protected override void OnContentOnCenter() {
        CharacterScreenManager.instance.SelectCharacterData(characterData);
    }
}

public class CharacterScreenManager : MonoBehaviour
{
    public static CharacterScreenManager instance;

    [TabGroup("Data Curves")]
    public StatsGrowthCurve levelUpCostGrowthCurve;
    [TabGroup("Data Curves")]
    public StatsGrowthCurve capUpCostGrowthCurve;
    [TabGroup("Data Curves")]
    public StatsGrowthCurve tansanCostCurve;
    [TabGroup("Data Curves")]
    public StatsGrowthCurve orbCostCurve;
    
    [TabGroup("Assigned Components")]
    public GameObject panel;
    [TabGroup("Assigned Components")]
    public Image characterTriangleType;
    [TabGroup("Assigned Components")]
    public Image tansanIcon, orbIcon, unlockTansanIcon;
    [TabGroup("Assigned Components")]
    public Image tansanFillBar, orbFillBar, unlockTansanFillBar;
    [TabGroup("Assigned Components")]
    public Animator notifAnimator;
    [TabGroup("Assigned Components")]
    public GameObject levelUpEffect;
    [TabGroup("Assigned Components")]
    public CharacterScreen.CharacterSelectionMenu characterSelectionMenu;
    
    public Text notifText;
    public Text characterNameText;
    public Text levelText;

    //stats
    public Text hpStatsText;
    public Text atkStatsText;

    public Text tansanCount, orbCount, unlockTansanCount;

    public Text levelUpCostText;
    public Text capUpCostText; 
    public Text unlockCostText;

    public Button buttonLevelUp;
    public Button buttonCapUp;
    public Button buttonUnlock;

    public ClipVolumeData levelUpAudioData;

    public bool hidesOnStart;

    [HideInInspector]
    public CharacterSelectData selectedCharacterData;
    public ScalingScrollView scrollView;
    public CharacterSelectData[] charactersData;

    /// <summary>
    /// Data is loaded before it is given to the scroll view, so the entries are built with saved
    /// levels and lock flags.
    /// </summary>
    void Awake(){
        instance = this;
        LoadCharactersData();
        SetDataToScrollView();
    }

    /// <summary>
    /// Any change of focus in the scroll view hides a visible notification.
    /// </summary>
    void Start(){
        scrollView.OnSetFocus += HideNotif; 
        if(hidesOnStart)
        {
            CloseMenu();
        }
    }

    /// <summary>
    /// Shows the character model that matches the scroll view's current focus index.
    /// </summary>
    private void SetFocusCharacter(){
        var index = scrollView.GetFocusIndex();
        characterSelectionMenu.ShowCharacter(index);
    }

    /// <summary>
    /// The first character is always unlocked, whatever the saved data says, so the array must not
    /// be empty.
    /// </summary>
    void LoadCharactersData(){
        for (int i = 0; i < charactersData.Length; i++)
        {
            var levelData = DataManager.GetCharacterLevel(charactersData[i].name);
            charactersData[i].SetLevel(levelData);
            charactersData[i].isLocked = !DataManager.IsCharacterUnlocked(charactersData[i].name);
        }
        charactersData[0].isLocked = false;
    }
    /// <summary>
    /// Unlike the cats menu, these calls assume an instance has registered.
    /// </summary>
    public static void ShowMenu()
    {
        instance.panel.SetActive(true);
    }
    public static void CloseMenu()
    {
        instance.panel.SetActive(false);
    }
    void SetDataToScrollView()
    {
        scrollView.data = charactersData;
    }
    /// <summary>
    /// Called when an entry is centered: it stores the selection, redraws the panel and buttons,
    /// then shows the focused character.
    /// </summary>
    public void SelectCharacterData(CharacterSelectData data)
    {
        selectedCharacterData = data;
        DisplayCharacterData();
        ShowButton();

        SetFocusCharacter();
    }
    public void DisplayCharacterData()
    {
        levelText.text = string.Format("LVL {0}/{1}", selectedCharacterData.currentLevel, selectedCharacterData.currentLevelCap);
        characterNameText.text = selectedCharacterData.name;

        SetLevelUpInfo();
        SetCapUpInfo();
        SetUnlockInfo();
        SetStatsDisplay();
    }

    /// <summary>
    /// The owned count is capped at the requirement, so the text never goes past it; e.g. 8 owned
    /// with 5 required shows "5/5" and a full bar. The requirement is looked up at the current
    /// level.
    /// </summary>
    void SetLevelUpInfo()
    {
        var tansansOwned = Inventory.instance.GetItemCount(selectedCharacterData.tansan);
        var requiredTansan = tansanCostCurve.GetLevelValue(selectedCharacterData.currentLevel);

        if(tansansOwned > requiredTansan)
        {
            tansansOwned = requiredTansan;
        }

        tansanIcon.sprite = selectedCharacterData.tansan.icon;
        tansanCount.text = string.Format("{0}/{1}", tansansOwned, requiredTansan);

        float rawFillAmount = (float) tansansOwned / requiredTansan;
        float fillAmount = Mathf.Clamp(rawFillAmount, 0, 1);

        tansanFillBar.fillAmount = fillAmount;
    }

    /// <summary>
    /// Works like the tansan info, but the orb requirement is looked up at the current level cap.
    /// </summary>
    void SetCapUpInfo()
    {
        var orbsOwned = Inventory.instance.GetItemCount(selectedCharacterData.orb);
        var requiredOrbs = orbCostCurve.GetLevelValue(selectedCharacterData.currentLevelCap);

        if(orbsOwned > requiredOrbs)
        {
            orbsOwned = requiredOrbs;
        }

        orbIcon.sprite = selectedCharacterData.orb.icon;
        orbCount.text = string.Format("{0}/{1}", orbsOwned, requiredOrbs);

        float rawFillAmount = (float) orbsOwned / requiredOrbs;
        float fillAmount = Mathf.Clamp(rawFillAmount, 0, 1);

        orbFillBar.fillAmount = fillAmount;
    }

    /// <summary>
    /// The unlock requirement is a fixed value for each character, not a curve lookup.
    /// </summary>
    void SetUnlockInfo()
    {
        var tansansOwned = Inventory.instance.GetItemCount(selectedCharacterData.tansan);
        var requiredTansans = selectedCharacterData.unlockTansansRequirement;

        if(tansansOwned > requiredTansans)
        {
            tansansOwned = requiredTansans;
        }

        unlockTansanIcon.sprite = selectedCharacterData.tansan.icon;
        unlockTansanCount.text = string.Format("{0}/{1}", tansansOwned, requiredTansans);

        float rawFillAmount = (float) tansansOwned / requiredTansans;
        float fillAmount = Mathf.Clamp(rawFillAmount, 0, 1);

        unlockTansanFillBar.fillAmount = fillAmount;
    }

    /// <summary>
    /// Shows each stat at the current level followed by its gain at the next level in color; e.g.
    /// HP 120 at level 5 and 130 at level 6 give "120 +10". At the max level the gain text is
    /// empty.
    /// </summary>
    void SetStatsDisplay()
    {
        var player = selectedCharacterData.package.player;
        var hpGrowthCurve = player.hpStatGrowth;
        var atkGrowthCurve = player.attackStatGrowth;

        int currentLevel = selectedCharacterData.currentLevel;
        // Must match the cap limit of 30 in CanCapUp. The increment is shown while level+1 is at
        // most 30, so up to level 29.
        int maxLevel = GlobalConstants.MAX_LEVEL_CAP;

        string incrementAtkStat = string.Empty;
        string incrementHPStat = string.Empty;       

        characterTriangleType.sprite = WeaknessTriangle.GetIcon(player.element);


        int currentHP = hpGrowthCurve.GetLevelValue(currentLevel);
        int currentATK = atkGrowthCurve.GetLevelValue(currentLevel);

        if((currentLevel + 1) <= maxLevel)
        {
            int nextHPValue = hpGrowthCurve.GetLevelValue(currentLevel + 1);    
            int nextATKValue = atkGrowthCurve.GetLevelValue(currentLevel + 1);

            incrementHPStat = "+" + (nextHPValue - currentHP).ToString();
            incrementAtkStat = "+" + (nextATKValue - currentATK).ToString();
        }

        hpStatsText.text = string.Format("{0} <color=#FFC637>{1}</color>",currentHP, incrementHPStat);
        atkStatsText.text = string.Format("{0} <color=#FFC637>{1}</color>",currentATK, incrementAtkStat);
    } 


    /// <summary>
    /// Costs are read from the curves before the character levels up, so the price paid is the one
    /// shown for the current level. Tansans are removed by adding a negative count.
    /// </summary>
    public void LevelUp()
    {
        if(selectedCharacterData.CanLevelUp(true))
        {
            var currentLevel = selectedCharacterData.currentLevel;
            var coinCost = levelUpCostGrowthCurve.GetLevelValue(currentLevel);
            var tansanCost = tansanCostCurve.GetLevelValue(currentLevel);

            Inventory.instance.AddItem(selectedCharacterData.tansan, - tansanCost);
            Inventory.instance.ConsumeCoin(coinCost);

            selectedCharacterData.LevelUp();

            DisplayCharacterData();
            ShowButton();
            ShowLevelUpEffect();

            StaticAudioSource.Play(levelUpAudioData);

            
        }
    }

    /// <summary>
    /// Clones the effect template under the template's parent, then moves the clone under this
    /// object before activating it; the template itself is left unchanged.
    /// </summary>
    void ShowLevelUpEffect()
    {
        var levelUpEffectParent = levelUpEffect.transform.parent;
        var clone = Instantiate(levelUpEffect, levelUpEffectParent);

        clone.transform.parent = this.transform;
        clone.SetActive(true);
    }

    void ShowCapUpEffect()
    {

    }

    void ShowUnlockEffect()
    {

    }

    /// <summary>
    /// When the same text is shown again, the visible flag is cleared and then set in the same
    /// call, instead of only being set.
    /// </summary>
    public void ShowNotif(string notif)
    {
        if(this.notifText.text != notif)
        {
            this.notifText.text = notif;
            notifAnimator.SetBool("visible",true);
        }
        else
        {
            this.notifText.text = notif;
            notifAnimator.SetBool("visible",false);
            notifAnimator.SetBool("visible",true);
        }
    }

    public void HideNotif()
    {
        Debug.Log("HIDE");
        notifAnimator.SetBool("visible",false);
    }

    /// <summary>
    /// The gem cost uses the current level cap, read before the cap changes.
    /// </summary>
    public void CapUp()
    {
        if(selectedCharacterData.CanCapUp(true))
        {
            var currentLevel = selectedCharacterData.currentLevelCap;
            var gemCost = capUpCostGrowthCurve.GetLevelValue(currentLevel);

            Inventory.instance.ConsumeGem(gemCost);

            selectedCharacterData.CapUp();

            DisplayCharacterData();
            ShowButton();
            ShowLevelUpEffect();

            StaticAudioSource.Play(levelUpAudioData);
        }
    }

    /// <summary>
    /// After unlocking, the scroll view is told to update its contents so the entry's lock display
    /// can follow the new state.
    /// </summary>
    public void Unlock()
    {
        if(selectedCharacterData.CanUnlock(true))
        {
            var currentLevel = selectedCharacterData.currentLevel;

            Inventory.instance.ConsumeCoin(selectedCharacterData.unlockCoinsRequirement);

            selectedCharacterData.Unlock();

            DisplayCharacterData();
            ShowButton();
            ShowLevelUpEffect();

            StaticAudioSource.Play(levelUpAudioData);

            scrollView.UpdateContents();
        }
    }

    /// <summary>
    /// Runs after every display change. The level-up and cap-up buttons are hidden for locked
    /// characters, and the unlock button shows only for them.
    /// </summary>
    void ShowButton()
    {
        SetLevelUpButton(CanLevelUp());
        SetCapUpButton(CanCapUp());
        SetUnlockButton(CanUnlock());
    }

    /// <summary>
    /// These checks only set button state; the spending actions also check the character's own Can
    /// methods.
    /// </summary>
    private bool CanLevelUp()
    {
        bool meetLevelRequirement = selectedCharacterData.currentLevel < selectedCharacterData.currentLevelCap;

        return meetLevelRequirement;
    }

    private bool CanCapUp()
    {
        bool meetCapRequirement = selectedCharacterData.currentLevelCap < GlobalConstants.MAX_LEVEL_CAP;
        return meetCapRequirement;
    }

    private bool CanUnlock()
    {
        bool meetUnlockRequirement = selectedCharacterData.isLocked;
        return meetUnlockRequirement;
    }

    void SetUnlockButton(bool isEnabled)
    {
        buttonUnlock.gameObject.SetActive(isEnabled);
        unlockCostText.text = selectedCharacterData.unlockCoinsRequirement.ToString();
    }

    /// <summary>
    /// The cost text shows the coin price for the current level even while the button is disabled.
    /// </summary>
    void SetLevelUpButton(bool isEnabled)
    {
        buttonLevelUp.gameObject.SetActive(!selectedCharacterData.isLocked);
        buttonLevelUp.interactable = isEnabled;
        levelUpCostText.text = levelUpCostGrowthCurve.GetLevelValue(selectedCharacterData.currentLevel).ToString();
    }

    void SetCapUpButton(bool isEnabled)
    {
        buttonCapUp.gameObject.SetActive(!selectedCharacterData.isLocked);
        buttonCapUp.interactable = isEnabled;
        capUpCostText.text = capUpCostGrowthCurve.GetLevelValue(selectedCharacterData.currentLevelCap).ToString();
    }
}
