/*
 * Performs non-cash premium purchases: cash items are ignored, otherwise the cost is subtracted by
 * adding a negative amount, then the item is granted and its OnPurchase hook runs.
 */
using UnityEngine;

public class PremiumShop : MonoBehaviour
{
	public static PremiumShop instance;

	public PremiumShopItem[] gemPouches;
	public PremiumShopItem[] goldPouches;
	
	void Awake()
	{
		instance = this;
	}

	public void BuyItemStock(PremiumShopItem itemStock)
	{
		if(itemStock.isCashItem)
			return;
			
		Inventory.instance.AddItem(itemStock.purchaseCost.inventoryItem, -itemStock.purchaseCost.amount);
		Inventory.instance.AddItem(itemStock.item.inventoryItem, itemStock.item.amount);
		itemStock.item.inventoryItem.OnPurchase(itemStock.item.amount);
	}
}
