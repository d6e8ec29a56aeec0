/// <summary>
/// Pairs an inventory item with the quantity it grants as a reward.
/// </summary>
[System.Serializable]
public class Reward
{
    public InventoryItem item;
    public int quantity;
}
