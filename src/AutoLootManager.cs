using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton of the overworld: which items auto-loot can give, and the item each stage gives.
/// Items are named by their index in Inventory.itemsList, both in the unlocked list
/// (DataManager lootable indexes) and in each stage's pick (DataManager auto-loot item index).
/// </summary>
public class AutoLootManager : MonoBehaviour
{
    public static AutoLootManager instance;

    private List<int> lootableItemIndexes = new List<int>();

    /// <summary>
    /// Read from the save each time, so an unlock made elsewhere (AutolootFeatureUnlockEvent)
    /// shows at once.
    /// </summary>
    public bool featureUnlocked
    {
        get { return DataManager.IsAutoLootUnlocked(); }
    }

    void Awake()
    {
        instance = this;
        Init();
    }

    /// <summary>
    /// Reloads the unlocked items from the save.
    /// </summary>
    public void Init()
    {
        lootableItemIndexes = DataManager.GetLootableItemIndexes();
    }

    /// <summary>
    /// Saves the item as one auto-loot can give; an item already unlocked is not added twice.
    /// </summary>
    public void UnlockItem(InventoryItem item)
    {
        int itemIndex = GetItemIndex(item);
        if (itemIndex == -1)
        {
            Debug.LogError("AutoLootManager: the item to unlock is not in the inventory's items list");
            return;
        }

        List<int> indexes = DataManager.GetLootableItemIndexes();
        if (!indexes.Contains(itemIndex))
        {
            indexes.Add(itemIndex);
            DataManager.SaveLootableItemIndexes(indexes);
        }
    }

    /// <summary>
    /// The item the stage gives: the one picked before if it is still unlocked and of one of the
    /// types, else a new random pick among the unlocked items of those types, saved for the
    /// stage. Null when no unlocked item has one of the types.
    /// </summary>
    public InventoryItem GetRandomAutoloot(InventoryItem.CurrencyType[] types, int chapterNumber, int stageNumber)
    {
        List<int> candidates = new List<int>();
        for (int i = 0; i < lootableItemIndexes.Count; i++)
        {
            InventoryItem item = GetItemAt(lootableItemIndexes[i]);
            if (item != null && HasType(types, item.currencyType) && !candidates.Contains(lootableItemIndexes[i]))
            {
                candidates.Add(lootableItemIndexes[i]);
            }
        }

        if (candidates.Count == 0)
        {
            return null;
        }

        int savedIndex = DataManager.GetAutolootItemIndex(chapterNumber, stageNumber);
        if (candidates.Contains(savedIndex))
        {
            return GetItemAt(savedIndex);
        }

        int pickedIndex = candidates[Random.Range(0, candidates.Count)];
        DataManager.SaveAutolootItemIndex(pickedIndex, chapterNumber, stageNumber);
        return GetItemAt(pickedIndex);
    }

    static bool HasType(InventoryItem.CurrencyType[] types, InventoryItem.CurrencyType type)
    {
        if (types == null)
        {
            return false;
        }
        return System.Array.IndexOf(types, type) != -1;
    }

    static int GetItemIndex(InventoryItem item)
    {
        if (item == null || Inventory.instance == null || Inventory.instance.itemsList == null)
        {
            return -1;
        }
        return Inventory.instance.itemsList.IndexOf(item);
    }

    static InventoryItem GetItemAt(int itemIndex)
    {
        if (Inventory.instance == null || Inventory.instance.itemsList == null)
        {
            return null;
        }
        if (itemIndex < 0 || itemIndex >= Inventory.instance.itemsList.Count)
        {
            return null;
        }
        return Inventory.instance.itemsList[itemIndex];
    }
}
