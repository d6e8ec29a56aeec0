using UnityEngine;

/// <summary>
/// An item the Inventory can count: currencies, upgrade materials, fish, loot jars.
/// </summary>
public class InventoryItem : ScriptableObject
{
    /// <summary>
    /// What kind of item this is; stages list the kinds they can auto-loot
    /// (StageInfo.autolootTypes).
    /// </summary>
    public enum CurrencyType
    {
        GOLD,
        GEM,
        TANSAN,
        ORB,
        FISH,
        LOOT_JAR,
        OTHER
    }

    public Sprite icon;
    public CurrencyType currencyType = CurrencyType.OTHER;

    /// <summary>
    /// Runs after the shops have added the bought amount to the Inventory. A plain item needs
    /// nothing more; items that act when bought (LootJarItem) override it.
    /// </summary>
    public virtual void OnPurchase(int amount)
    {
    }
}
