/*
 * Static screen switching for the overworld: each Show method closes the other OverworldMenu
 * screens, hides the chapters panel in most cases, shows its own menu, and closes CatsMenu unless
 * showing it. HasVisibleMenu reports whether any of seven menu panels is active.
 */
using UnityEngine;
using CatsUI;

public class PanelsManager : MonoBehaviour
{
    /// <summary>
    /// Unlike most Show methods, this one leaves the chapters panel as it is;
    /// StageInfoMenu.ShowMenu may instead load the stage scene when no instance exists yet.
    /// </summary>
    public static void ShowStageScreen()
    {
        OverworldMenu.instance.CloseCharacterScreen();
        OverworldMenu.instance.ClosePremiumShop();
        OverworldMenu.instance.CloseShop();
        OverworldMenu.instance.CloseDailyQuest();
        OverworldMenu.instance.CloseCatsScreen();

        TeamSelectManager.CloseMenu();
        StageInfoMenu.ShowMenu();
        CatsMenu.CloseMenu();
    }

    /// <summary>
    /// CloseCharacterScreen is skipped here because the character screen is the one being opened.
    /// </summary>
    public static void ShowCharacterScreen()
    {
        OverworldMenu.instance.ClosePremiumShop();
        OverworldMenu.instance.CloseShop();
        OverworldMenu.instance.CloseDailyQuest();
        OverworldMenu.instance.CloseCatsScreen();

        TeamSelectManager.CloseMenu();
        StageScreen.StageScreenMenu.instance.chaptersPanel.SetActive(false);
        CharacterScreenManager.ShowMenu();
        CatsMenu.CloseMenu();
    }

    /// <summary>
    /// Only OverworldMenu screens and CatsMenu are closed; the stage info menu and chapters panel
    /// keep their current visibility.
    /// </summary>
    public static void ShowTeamSelectScreen()
    {
        OverworldMenu.instance.CloseCharacterScreen();
        OverworldMenu.instance.ClosePremiumShop();
        OverworldMenu.instance.CloseShop();
        OverworldMenu.instance.CloseDailyQuest();
        OverworldMenu.instance.CloseCatsScreen();

        TeamSelectManager.ShowMenu();
        CatsMenu.CloseMenu();
    }

    public static void ShowPremiumShop()
    {
        OverworldMenu.instance.CloseCharacterScreen();
        OverworldMenu.instance.CloseShop();
        OverworldMenu.instance.CloseDailyQuest();
        OverworldMenu.instance.CloseCatsScreen();

        TeamSelectManager.CloseMenu();
        StageScreen.StageScreenMenu.instance.chaptersPanel.SetActive(false);
        PremiumShopMenu.ShowMenu();
        CatsMenu.CloseMenu();
    }

    public static void ShowShop()
    {
        OverworldMenu.instance.CloseCharacterScreen();
        OverworldMenu.instance.ClosePremiumShop();
        OverworldMenu.instance.CloseDailyQuest();
        OverworldMenu.instance.CloseCatsScreen();

        TeamSelectManager.CloseMenu();
        StageScreen.StageScreenMenu.instance.chaptersPanel.SetActive(false);
        ShopMenu.ShowMenu();
        CatsMenu.CloseMenu();
    }

    public static void ShowDailyQuest()
    {
        OverworldMenu.instance.CloseCharacterScreen();
        OverworldMenu.instance.ClosePremiumShop();
        OverworldMenu.instance.CloseShop();
        OverworldMenu.instance.CloseCatsScreen();

        TeamSelectManager.CloseMenu();
        StageScreen.StageScreenMenu.instance.chaptersPanel.SetActive(false);
        DailyQuestMenu.ShowMenu();
        CatsMenu.CloseMenu();
    }
    
    /// <summary>
    /// DailyQuestMenu is closed both through OverworldMenu and directly.
    /// </summary>
    public static void ShowCatsScreen()
    {
        OverworldMenu.instance.CloseCharacterScreen();
        OverworldMenu.instance.ClosePremiumShop();
        OverworldMenu.instance.CloseShop();
        OverworldMenu.instance.CloseDailyQuest();

        TeamSelectManager.CloseMenu();
        StageScreen.StageScreenMenu.instance.chaptersPanel.SetActive(false);
        DailyQuestMenu.CloseMenu();
        CatsMenu.ShowMenu();
    }

    /// <summary>
    /// Every panel is checked rather than stopping at the first visible one; the result is true if
    /// any of the seven is active and false only when all are hidden. Each menu's instance must
    /// already exist for its check to run.
    /// </summary>
    public static bool HasVisibleMenu()
    {
        bool isVisibleMenu = false;

        if(CharacterScreenManager.instance.panel.activeSelf)
        {
            isVisibleMenu = true;
        }
        if(PremiumShopMenu.instance.panel.activeSelf)
        {
            isVisibleMenu = true;
        }
        if(ShopMenu.instance.panel.activeSelf)
        {
            isVisibleMenu = true;
        }
        if(TeamSelectManager.instance.panel.activeSelf)
        {
            isVisibleMenu = true;
        }
        if(StageInfoMenu.instance.panel.activeSelf)
        {
            isVisibleMenu = true;
        }
        if(DailyQuestMenu.instance.panel.activeSelf)
        {
            isVisibleMenu = true;
        }
        if(CatsMenu.instance.panel.activeSelf)
        {
            isVisibleMenu = true;
        }

        return isVisibleMenu;
    }


    public static void CloseMenu()
    {
    }
}
