using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A loot jar: bought or claimed like any item, it is opened at once. OnPurchase takes the jars
/// back out of the Inventory, rolls their loot, adds it, and shows the jar to break and then the
/// loot through LootJarUI.
/// </summary>
public class LootJarItem : InventoryItem
{
    /// <summary>
    /// The jar that LootJarUI instantiates and the player taps until it breaks.
    /// </summary>
    public BreakableLootJarDisplay jarDisplay;

    /// <summary>
    /// What a roll can give; each roll picks one entry and gives from 1 to its amount.
    /// </summary>
    public ItemAmountPair[] possibleLoots;

    public int rollsPerJar = 3;

    public override void OnPurchase(int amount)
    {
        if (amount <= 0 || Inventory.instance == null)
        {
            return;
        }

        // The jars the caller has just added are opened, so they leave the Inventory again.
        int owned = Inventory.instance.GetItemCount(this);
        Inventory.instance.AddItem(this, -System.Math.Min(owned, amount));

        ItemAmountPair[] loots = RollLoots(amount);
        for (int i = 0; i < loots.Length; i++)
        {
            Inventory.instance.AddItem(loots[i].inventoryItem, loots[i].amount);
        }

        if (LootJarUI.instance != null && jarDisplay != null)
        {
            LootJarUI.instance.ShowUI(jarDisplay, loots);
        }
    }

    /// <summary>
    /// Rolls rollsPerJar times for each jar; the same item rolled twice shows as one entry.
    /// </summary>
    ItemAmountPair[] RollLoots(int jarCount)
    {
        List<ItemAmountPair> loots = new List<ItemAmountPair>();
        if (possibleLoots == null || possibleLoots.Length == 0)
        {
            return loots.ToArray();
        }

        for (int roll = 0; roll < jarCount * rollsPerJar; roll++)
        {
            ItemAmountPair entry = possibleLoots[Random.Range(0, possibleLoots.Length)];
            if (entry.inventoryItem == null || entry.amount <= 0)
            {
                continue;
            }

            int rolledAmount = Random.Range(1, entry.amount + 1);
            int index = loots.FindIndex(loot => loot.inventoryItem == entry.inventoryItem);
            if (index == -1)
            {
                loots.Add(new ItemAmountPair { inventoryItem = entry.inventoryItem, amount = rolledAmount });
            }
            else
            {
                ItemAmountPair merged = loots[index];
                merged.amount += rolledAmount;
                loots[index] = merged;
            }
        }

        return loots.ToArray();
    }
}
