/// <summary>
/// An amount of one item: a reward, a price or a loot.
/// </summary>
[System.Serializable]
public struct ItemAmountPair
{
    public InventoryItem inventoryItem;
    public int amount;
}
