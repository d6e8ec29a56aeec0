/*
 * Runs the daily rotating shop: Start restores today's sale from DataManager or calls Reset to
 * pick a new one, then initializes ShopMenu. Each sale slot's remaining purchases and
 * forced-restock flag are saved under its slot index, which BuyItemStock and RestockItemStock find
 * through GetItemStockIndex.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

public class Shop : MonoBehaviour
{
    public static Shop instance;
	public ShopItemStock[] allItems;
	public ShopItemStock[] currentSale;
	public DateTime resetTimeStart;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		resetTimeStart = DataManager.GetCurrentShopStart();
		// Reset saves DateTime.Now.Date, a midnight value, so this matches only on the same
		// calendar day.
		if(resetTimeStart == DateTime.Now.Date)
        {
			LoadCurrentSaleIndexes();
			LoadAvailablePurchase();
		}
		else
        {
			Reset();
        }

		ShopMenu.instance.Initialize();
	}

	void LoadCurrentSaleIndexes()
	{
		int[] saleIndexes = DataManager.GetShopSaleIndexes();
		SetCurrentSale(saleIndexes);

	}

	void LoadAvailablePurchase()
	{
        for (int i = 0; i < currentSale.Length; i++)
        {
			int availablePurchase = DataManager.GetShopAvailablePurchase(i);
			currentSale[i].availablePurchase = availablePurchase;
			currentSale[i].isForcedRestock = DataManager.IsForcedRestocked(i);
		}
	}

	[Button]
	public void Reset()
	{
		resetTimeStart = DateTime.Now.Date;
		DataManager.SaveCurrentShopStart(resetTimeStart);

		// Three slots per day; DeleteRestockData clears the same three slot indexes.
		int[] indexes = Misc.GetRandomIndexesNoRepeat(allItems.Length, 3);
		DataManager.SaveShopSaleIndexes(indexes);

		DeleteRestockData();

		SetCurrentSale(indexes);
		SaveCurrentSale();
	}

	void DeleteRestockData()
    {
        for (int i = 0; i < 3; i++)
        {
			DataManager.DeleteForcedRestocked(i);
        }
    }

	void SaveCurrentSale()
    {
        for(int i = 0; i < currentSale.Length; i ++)
        {
			DataManager.SaveShopAvailablePurchase(i, currentSale[i].availablePurchase);
		}
    }

	public void BuyItemStock(ShopItemStock itemStock)
	{
		// Availability is not checked here; the count is lowered and saved first, then the cost is
		// taken.
		itemStock.availablePurchase--;
		int index = GetItemStockIndex(itemStock);
		DataManager.SaveShopAvailablePurchase(index, itemStock.availablePurchase);
		
		// After a forced restock, purchases are charged at restockedPurchaseCost instead of
		// purchaseCost.
		if(!itemStock.isForcedRestock)
		{
			Inventory.instance.AddItem(itemStock.purchaseCost.inventoryItem, -itemStock.purchaseCost.amount);
		}
		else
        {
			Inventory.instance.AddItem(itemStock.restockedPurchaseCost.inventoryItem, -itemStock.restockedPurchaseCost.amount);
		}
		
		Inventory.instance.AddItem(itemStock.item.inventoryItem, itemStock.item.amount);
		itemStock.item.inventoryItem.OnPurchase(itemStock.item.amount);
	}

	public void RestockItemStock(ShopItemStock itemStock)
    {
		itemStock.isForcedRestock = true;
		// A restock refills the slot to forcedRestockPurchase and saves the flag, so
		// LoadAvailablePurchase restores restocked pricing after a restart.
		itemStock.availablePurchase = itemStock.forcedRestockPurchase;
		int index = GetItemStockIndex(itemStock);
		DataManager.SaveShopAvailablePurchase(index, itemStock.availablePurchase);
		DataManager.SetForcedRestocked(index, true);

		Inventory.instance.AddItem(itemStock.restockCost.inventoryItem, -itemStock.restockCost.amount);
	}

	public int GetItemStockIndex(ShopItemStock itemStock)
    {
		// Compares by reference, so only stocks held in currentSale match; any other gives -1.
		int index = -1;
		for (int i = 0; i < currentSale.Length; i++)
        {
			if(currentSale[i] == itemStock)
            {
				index = i;
				break;
            }
        }
		return index;
	}

	public void SetCurrentSale(int[] indexes)
	{
		currentSale = new ShopItemStock[indexes.Length];
		for (int i = 0; i < indexes.Length; i++)
		{
			int index = indexes[i];
			// Slots take fresh stocks from ToNewStock, e.g. indexes {4, 0, 7} fill slot 0 from
			// allItems[4].
			currentSale[i] = allItems[index].ToNewStock();
		}
	}
}
