/*
 * Shows one loot entry's icon, with a count like "x3" only when more than one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootUi : MonoBehaviour
{
	public Image image;
	public Text text;

	public void SetLoot(Sprite itemIcon, int lootCount)
	{
		image.sprite = itemIcon;
		if (lootCount > 1)
		{
			text.text = string.Format("x{0}", lootCount);
		}
		else
		{
			text.text = string.Empty;
		}
	}
}
