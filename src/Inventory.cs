using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton of the overworld and battle scenes holding how many of each item the player owns.
/// Each count is saved under the item's index in itemsList (DataManager.SaveItemRecord), so the
/// order of the list is part of the save: index 0 is the gem item and index 1 the gold item.
/// </summary>
public class Inventory : MonoBehaviour
{
    public const int GEM_INDEX = 0;
    public const int GOLD_INDEX = 1;

    public static Inventory instance;

    public List<InventoryItem> itemsList;

    private int[] itemCounts;

    /// <summary>
    /// The gold count, itemsList[1].
    /// </summary>
    public int coins
    {
        get { return GetItemCountAt(GOLD_INDEX); }
    }

    /// <summary>
    /// The gem count, itemsList[0].
    /// </summary>
    public int gems
    {
        get { return GetItemCountAt(GEM_INDEX); }
    }

    void Awake()
    {
        instance = this;
        LoadItemCounts();
    }

    /// <summary>
    /// Reads every saved count; an item never saved has 0.
    /// </summary>
    void LoadItemCounts()
    {
        int length = itemsList == null ? 0 : itemsList.Count;
        itemCounts = new int[length];
        for (int i = 0; i < length; i++)
        {
            itemCounts[i] = DataManager.GetItemRecord(i);
        }
    }

    /// <summary>
    /// Adds amount of the item; a negative amount spends it. Counts never go below 0, so callers
    /// check GetItemCount before spending. An item that is not in itemsList cannot be kept.
    /// </summary>
    public void AddItem(InventoryItem item, int amount)
    {
        if (item == null || amount == 0)
        {
            return;
        }

        int index = GetItemIndex(item);
        if (index == -1)
        {
            Debug.LogError(string.Format("Inventory: {0} is not in the items list", item.name));
            return;
        }

        SetItemCount(index, GetItemCountAt(index) + amount);
    }

    public int GetItemCount(InventoryItem item)
    {
        if (item == null)
        {
            return 0;
        }
        return GetItemCountAt(GetItemIndex(item));
    }

    public void AddCoins(int amount)
    {
        AddItemAt(GOLD_INDEX, amount);
    }

    public void AddGem(int amount)
    {
        AddItemAt(GEM_INDEX, amount);
    }

    public void ConsumeCoin(int amount)
    {
        AddItemAt(GOLD_INDEX, -amount);
    }

    public void ConsumeGem(int amount)
    {
        AddItemAt(GEM_INDEX, -amount);
    }

    void AddItemAt(int index, int amount)
    {
        if (itemsList == null || index < 0 || index >= itemsList.Count)
        {
            Debug.LogError(string.Format("Inventory: no item at index {0}", index));
            return;
        }
        AddItem(itemsList[index], amount);
    }

    int GetItemIndex(InventoryItem item)
    {
        if (itemsList == null)
        {
            return -1;
        }
        return itemsList.IndexOf(item);
    }

    int GetItemCountAt(int index)
    {
        if (itemCounts == null || itemCounts.Length != (itemsList == null ? 0 : itemsList.Count))
        {
            LoadItemCounts();
        }
        if (index < 0 || index >= itemCounts.Length)
        {
            return 0;
        }
        return itemCounts[index];
    }

    /// <summary>
    /// Saves the new count and refreshes the overworld's coin and gem texts.
    /// </summary>
    void SetItemCount(int index, int count)
    {
        if (count < 0)
        {
            count = 0;
        }
        itemCounts[index] = count;
        DataManager.SaveItemRecord(index, count);
        OverworldMenu.UpdateCurrencyDisplay();
    }
}
