/*
 * One team slot in the team picker: tapping it makes it the slot being filled, and SetData shows
 * the character's portrait or hides the image when the slot is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamCharacterSlot : MonoBehaviour
{
    public Image image;
    public int slotIndex;
    public RectTransform rectTransform;

    public void SetSelectingSlot()
    {
        // Passes this slot's index, so it must match the slot's position in
        // TeamSelectManager.teamSlots.
        TeamSelectManager.instance.SetSelectingCharacter(slotIndex);
    }

    public void SetData(CharacterSelectData data)
    {
        if (data != null)
        {
            image.sprite = data.characterPortrait;
            image.gameObject.SetActive(true);
        }
        else
        {
            SetDefault();
        }
    }

    void SetDefault()
    {
        image.gameObject.SetActive(false);
        image.sprite = null;
    }
}
