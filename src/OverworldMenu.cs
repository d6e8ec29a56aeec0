/*
 * Runs the overworld menu bar. Start shows the gem and coin counts from Inventory, hides the daily
 * quest lock if that feature is unlocked, and fades the "bgm" audio. Each Show method asks
 * PanelsManager for a panel and swaps its open button for a close button. Each Close method
 * reactivates the stage screen's chapters panel, closes its panel through that panel's own menu
 * class, and swaps the buttons back. The daily quest panel opens only while DailyQuestManager
 * reports the feature unlocked.
 */
using StageScreen;
using UnityEngine;
using UnityEngine.UI;

public class OverworldMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static UpdateCurrencyDisplay reaches the labels through it.
    /// </summary>
    public static OverworldMenu instance;

    [Header("Texts")]
    public Text gemText;
    public Text coinText;

    [Header("Buttons")]
    public GameObject buttonShowCharacterScreen;
    public GameObject buttonCloseCharacterScreen;
    public GameObject buttonShowPremiumShop;
    public GameObject buttonClosePremiumShop;
    public GameObject buttonShowShop;
    public GameObject buttonCloseShop;
    
    public GameObject buttonShowDailyQuest;
    public GameObject buttonCloseDailyQuest;
    public GameObject dailyQuestLock;
    
    public GameObject buttonShowCatScreen;
    public GameObject buttonCloseCatScreen;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdateCurrencyDisplay();
        SetMenuButtons();

        AudioFadeOther.StartFade(start: false, fadeSpeed: 0.5f, tag: "bgm");
    }

    /// <summary>
    /// Other code can call this after gems or coins change. With no menu in the scene, it returns
    /// without reading Inventory.
    /// </summary>
    public static void UpdateCurrencyDisplay()
    {
        if (instance == null) { return; }

        instance.gemText.text = Inventory.instance.gems.ToString();
        instance.coinText.text = Inventory.instance.coins.ToString();
    }

    /// <summary>
    /// The lock is only ever hidden here, never shown again. A visible lock means the feature was
    /// locked at every call so far.
    /// </summary>
    public void SetMenuButtons()
    {
        /// Daily Quest
        if (DailyQuestManager.instance.featureUnlocked)
        {
            dailyQuestLock.gameObject.SetActive(false);
        }
    }

    public void ShowCharacterScreen()
    {
        PanelsManager.ShowCharacterScreen();
        ChangeCharacterScreenButton(true);
    }

    /// <summary>
    /// Every Close method reactivates StageScreenMenu's chapters panel before closing its own
    /// panel.
    /// </summary>
    public void CloseCharacterScreen()
    {
        StageScreenMenu.instance.chaptersPanel.SetActive(true);
        CharacterScreenManager.CloseMenu();
        ChangeCharacterScreenButton(false);
    }

    public void ShowPremiumShop()
    {
        PanelsManager.ShowPremiumShop();
        ChangePremiumShopButton(true);
    }

    public void ClosePremiumShop()
    {
        StageScreenMenu.instance.chaptersPanel.SetActive(true);
        PremiumShopMenu.CloseMenu();
        ChangePremiumShopButton(false);
    }

    public void ShowShop()
    {
        PanelsManager.ShowShop();
        ChangeShopButton(true);
    }

    public void CloseShop()
    {
        StageScreenMenu.instance.chaptersPanel.SetActive(true);
        ShopMenu.CloseMenu();
        ChangeShopButton(false);
    }
    
    public void ShowDailyQuest()
    {
        // While the feature is locked, the panel and the buttons stay unchanged.
        if (DailyQuestManager.instance.featureUnlocked)
        {
            PanelsManager.ShowDailyQuest();
            ChangeDailyQuestButton(true);
        }
    }

    public void CloseDailyQuest()
    {
        StageScreenMenu.instance.chaptersPanel.SetActive(true);
        DailyQuestMenu.CloseMenu();
        ChangeDailyQuestButton(false);
    }
    
    public void ShowCatsScreen()
    {
        PanelsManager.ShowCatsScreen();
        ChangeCatsButton(true);
    }

    public void CloseCatsScreen()
    {
        StageScreenMenu.instance.chaptersPanel.SetActive(true);
        CatsUI.CatsMenu.CloseMenu();
        ChangeCatsButton(false);
    }

    #region Activate Buttons
    /// <summary>
    /// Each button pair is exclusive: true shows the close button and hides the open one, and false
    /// does the reverse.
    /// </summary>
    public void ChangeCharacterScreenButton(bool selected)
    {
        buttonShowCharacterScreen.SetActive(!selected);
        buttonCloseCharacterScreen.SetActive(selected);
    }

    public void ChangePremiumShopButton(bool selected)
    {
        buttonShowPremiumShop.SetActive(!selected);
        buttonClosePremiumShop.SetActive(selected);
    }

    public void ChangeShopButton(bool selected)
    {
        buttonShowShop.SetActive(!selected);
        buttonCloseShop.SetActive(selected);
    }
    
    public void ChangeDailyQuestButton(bool selected)
    {
        buttonShowDailyQuest.SetActive(!selected);
        buttonCloseDailyQuest.SetActive(selected);
    }
    
    public void ChangeCatsButton(bool selected)
    {
        buttonShowCatScreen.SetActive(!selected);
        buttonCloseCatScreen.SetActive(selected);
    }
    #endregion
}
