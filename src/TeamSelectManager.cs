/*
 * Keeps the team as an array of characters indexed by slot, with one slot marked as the one being
 * filled. Start loads the saved indexes, fills the slot views and places the outline. Picking a
 * character puts it in the current slot and swaps out any other slot that held it, then refreshes
 * slots and scroll entries. Play saves the team as indexes into charactersData, copies slots 0 and
 * 1 to GameManager and starts the stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamSelectManager : MonoBehaviour
{
    public static TeamSelectManager instance;

    public GameObject panel;
    public ScalingScrollView scrollView;

    public RectTransform selectedSlotOutline;

    public CharacterSelectData[] teamCharacters;
    [HideInInspector] public int currentSelectedSlot;

    public TeamCharacterSlot[] teamSlots;
    public LoopingContentData[] charactersData;

    public bool hidesOnStart;

    void Awake()
    {
        instance = this;
        // Done in Awake, so the data is in place before this object's Start calls
        // scrollView.SetFocus.
        scrollView.data = charactersData;
    }

    void Start()
    {
        LoadSavedTeam();
        UpdateTeamSlots();
        SetOutlinePosition();

        if (hidesOnStart)
        {
            CloseMenu();
        }
    }

    void LoadSavedTeam()
    {
        int[] teamIndexes = DataManager.GetTeamCharacterIndexes();

        for (int i = 0; i < teamIndexes.Length; i++)
        {
            int charDataIndex = teamIndexes[i];

            // A saved -1 marks an empty slot; a locked character is skipped too, so that slot
            // keeps its inspector value.
            if (charDataIndex != -1)
            {
                CharacterSelectData data = (CharacterSelectData)charactersData[teamIndexes[i]];

                if (!data.isLocked)
                {
                    teamCharacters[i] = data;
                }
            }
        }

        // Focuses the scroll view on the character saved in slot 0.
        scrollView.SetFocus(teamIndexes[0]);
    }

    void SaveTeam()
    {
        int[] teamIndexes = new int[teamCharacters.Length];

        for (int i = 0; i < teamCharacters.Length; i++)
        {
            // Stores each character's position in charactersData; an empty slot, found nowhere, is
            // stored as -1, which LoadSavedTeam then skips.
            teamIndexes[i] = System.Array.IndexOf(charactersData, teamCharacters[i]);
        }

        DataManager.SaveTeamCharacterIndexes(teamIndexes);
    }

    void UpdateSelectionIdentifier()
    {
        for (int i = 0; i < scrollView.entries.Count; i++)
        {
            ((TeamSelectContent)scrollView.entries[i]).SetTeamSlotIdentifier();
        }
    }

    public void SetOutlinePosition()
    {
        selectedSlotOutline.anchoredPosition = teamSlots[currentSelectedSlot].rectTransform.anchoredPosition;
        selectedSlotOutline.gameObject.SetActive(true);
    }

    public void SetSelectingCharacter(int index)
    {
        currentSelectedSlot = index;
        SetOutlinePosition();
    }

    public static void ShowMenu()
    {
        instance.teamSlots[0].SetSelectingSlot();
        instance.panel.SetActive(true);
    }

    public static void CloseMenu()
    {
        instance.panel.SetActive(false);
    }

    public void SelectCharacterData(CharacterSelectData data)
    {
        // Example with team [A, B] and slot 0 current: picking B clears slot 1, puts B in slot 0
        // and A in slot 1, a swap. Picking a character C not in the team puts C in slot 0 and
        // drops A.
        CharacterSelectData selectedData = teamCharacters[currentSelectedSlot];
        int removedSlot = TryRemoveFromTeam(data);

        teamCharacters[currentSelectedSlot] = data;

        if (removedSlot != -1)
        {
            teamCharacters[removedSlot] = selectedData;
        }

        UpdateTeamSlots();
        UpdateSelectionIdentifier();
    }

    int TryRemoveFromTeam(CharacterSelectData data)
    {
        for (int i = 0; i < teamCharacters.Length; i++)
        {
            if (teamCharacters[i] == data)
            {
                teamCharacters[i] = null;
                return i;
            }
        }

        return -1;
    }

    public int GetTeamSlot(CharacterSelectData data)
    {
        int index = -1;
        for (int i = 0; i < teamCharacters.Length; i++)
        {
            // No early exit, so if a character sits in two slots, the later index is returned.
            if (teamCharacters[i] == data)
            {
                index = i;
            }
        }

        return index;
    }

    void UpdateTeamSlots()
    {
        for (int i = 0; i < teamSlots.Length; i++)
        {
            // Indexes teamCharacters by slot, so teamCharacters must be at least as long as
            // teamSlots.
            teamSlots[i].SetData(teamCharacters[i]);
        }
    }

    public void Play()
    {
        // Saves before copying to GameManager and starting the stage.
        SaveTeam();
        SetPackagesToGameManager();
        StageInfoMenu.instance.Play();
    }

    void SetPackagesToGameManager()
    {
        // Reads index 1, so teamCharacters needs at least two entries; an empty slot 1 is copied
        // as null.
        GameManager.instance.selectedCharactersData[0] = teamCharacters[0];

        if (teamCharacters[1] != null)
        {
            GameManager.instance.selectedCharactersData[1] = teamCharacters[1];
        }
        else
        {
            GameManager.instance.selectedCharactersData[1] = null;
        }
    }
}
