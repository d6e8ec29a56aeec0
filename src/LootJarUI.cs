/*
 * Runs the jar-breaking screen through the shared instance: ShowUI spawns a jar and stores its
 * loot, HitJar forwards taps to it, and the jar's OnBreak calls DisplayRewards to swap panels and
 * list each loot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LootJarUI : MonoBehaviour
{
	public static LootJarUI instance;
	public GameObject jarBreakPanel;
	public GameObject lootPanel;
	public Transform jarParent;
	public Transform lootParent;

	public LootUi lootUiPrefab;

	[HideInInspector]
	public BreakableLootJarDisplay currentJar;
	ItemAmountPair[] currentLoots;

	private void Awake()
	{
		instance = this;
	}

	public void ShowUI(BreakableLootJarDisplay breakableLootJar, ItemAmountPair[] loots)
	{
		currentJar = Instantiate(breakableLootJar, jarParent);
		currentLoots = loots;

		jarBreakPanel.SetActive(true);
		lootPanel.SetActive(false);
	}

	public void HitJar()
    {
		// Taps after durability reaches zero are ignored, so the break trigger fires once.
		if (currentJar.durability <= 0)
			return;
		currentJar.OnHit();
    }

	public void DisplayRewards()
    {
		lootPanel.SetActive(true);

		jarBreakPanel.SetActive(false);
		ClearLoots();

		for (int i = 0; i < currentLoots.Length; i++)
        {
			LootUi lootUi = Instantiate(lootUiPrefab, lootParent);
			lootUi.gameObject.SetActive(true);
			lootUi.SetLoot(currentLoots[i].inventoryItem.icon, currentLoots[i].amount);
			lootUi.transform.SetAsLastSibling();
        }
    }

	public void ClearLoots()
    {
		// Searches this object's hierarchy, so old entries are found only when lootParent sits
		// under it; Destroy takes effect at the end of the frame.
		LootUi[] loots = GetComponentsInChildren<LootUi>();
		foreach (LootUi loot in loots)
        {
			Destroy(loot.gameObject);
        }
    }
}
