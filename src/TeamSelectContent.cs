/*
 * A character entry in the scaling scroll view: it shows the portrait, lock state, element colour
 * and icon, and marks which team slot holds the character. The select button appears only while an
 * unlocked entry is centred, and tapping it hands the character to TeamSelectManager.
 */
using UnityEngine;
using UnityEngine.UI;

// handles data display for a character entry on the scrollview
public class TeamSelectContent : ScalingContent
{
    public Image portrait;
    public Image triangleIcon;
    public Image border;
    public Image entryBG;
    public GameObject lockObject;
    public Button selectButton;
    public GameObject[] selectedIdentifiers;

    public CharacterSelectData characterData
    {
        get
        {
            // Casts the base class data, so an entry whose data is not CharacterSelectData throws
            // here.
            return (CharacterSelectData)data;
        }
    }

    public override void SetDataToUI()
    {
        portrait.sprite = characterData.teksPortait;
        lockObject.SetActive(characterData.isLocked);

        WeaknessTriangle.Element element = characterData.package.player.element;
        Color color = WeaknessTriangle.ElementToColor(element);
        border.color = color;
        entryBG.color = color;
        triangleIcon.sprite = WeaknessTriangle.GetIcon(element);

        SetTeamSlotIdentifier();
    }

    public void SetTeamSlotIdentifier()
    {
        int slot = TeamSelectManager.instance.GetTeamSlot(characterData);

        for (int i = 0; i < selectedIdentifiers.Length; i++)
        {
            // Turns on only the marker whose index equals the slot; slot -1 turns all markers off,
            // and slot 1 lights marker 1.
            selectedIdentifiers[i].SetActive(i == slot);
        }
    }

    protected override void OnContentOnCenter()
    {
        if (!characterData.isLocked)
        {
            // There is no else branch, so a locked entry keeps whatever state OnContentUncenter
            // left.
            selectButton.gameObject.SetActive(true);
        }
    }

    protected override void OnContentUncenter()
    {
        selectButton.gameObject.SetActive(false);
    }

    public void SelectCharacter()
    {
        TeamSelectManager.instance.SelectCharacterData(characterData);
    }
}
