/*
 * A serializable shop slot: the item, its remaining and maximum purchases, and three prices.
 * ToNewStock refills availablePurchase to maxPurchase, clears isForcedRestock and returns this
 * same object, not a copy.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class ShopItemStock
{
    public ItemAmountPair item;

    [TabGroup("Stock")]
    public int availablePurchase;
    [TabGroup("Stock")]
    public int maxPurchase;
    [TabGroup("Stock")]
    public int forcedRestockPurchase;

    [TabGroup("Costing")]
    public ItemAmountPair purchaseCost;

    [TabGroup("Costing-restocked")]
    public ItemAmountPair restockCost;
    [TabGroup("Costing-restocked")]
    public ItemAmountPair restockedPurchaseCost;

    /// <summary>
    /// When true, ShopEntry charges restockedPurchaseCost and measures the stock bar against
    /// forcedRestockPurchase.
    /// </summary>
    public bool isForcedRestock = false;

    public ShopItemStock()
    {
    }

    public ShopItemStock ToNewStock()
    {
        availablePurchase = maxPurchase;
        isForcedRestock = false;
        return this;
    }

    public InventoryItem GetInventoryItem()
    {
        return item.inventoryItem;
    }
}
