/*
 * Base shop entry: Buy checks CanBuyItem, hands the purchase to PremiumShop, then refreshes the
 * name label; subclasses override these steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class PremiumShopEntry : MonoBehaviour
{
	public PremiumShopItem itemStock;
	public Text productNameText;

	public virtual void Init()
    {
		UpdateDisplay();
    }

	public virtual void Buy()
	{
		if(!CanBuyItem())
        {
			Debug.Log("not enough " + itemStock.purchaseCost.inventoryItem.name);
			return;
        }
		
		PremiumShop.instance.BuyItemStock(itemStock);
		UpdateDisplay();
	}

	public virtual bool CanBuyItem()
    {
		// Cash items report false here, so the base Buy never processes them.
		if(itemStock.isCashItem)
        {
            Debug.Log("Please override the PremiumShopEntry.cs -> CanBuyItem() and Buy() for InApp Purchases");
			return false;
        }

		bool canBuy = true;
		// Holding exactly the cost is enough: 100 gems against a cost of 100 passes, 99 fails.
		if(Inventory.instance.GetItemCount(itemStock.purchaseCost.inventoryItem) < itemStock.purchaseCost.amount)
        {
			canBuy = false;
        }

		return canBuy;
    }

	public virtual void UpdateDisplay()
    {
        productNameText.text = itemStock.item.inventoryItem.name;
    }
}
