using System.Collections.Generic;

/// <summary>
/// Lists what the player has just received (quest claims, auto-loot). It only records; the
/// callers add the items to the Inventory themselves.
/// </summary>
public static class RewardMenu
{
    public static List<ItemAmountPair> receivedItems = new List<ItemAmountPair>();

    /// <summary>
    /// A second reward of an item already listed adds to its amount.
    /// </summary>
    public static void AddItem(ItemAmountPair item)
    {
        if (item.inventoryItem == null || item.amount == 0)
        {
            return;
        }

        for (int i = 0; i < receivedItems.Count; i++)
        {
            if (receivedItems[i].inventoryItem == item.inventoryItem)
            {
                ItemAmountPair merged = receivedItems[i];
                merged.amount += item.amount;
                receivedItems[i] = merged;
                return;
            }
        }

        receivedItems.Add(item);
    }
}
