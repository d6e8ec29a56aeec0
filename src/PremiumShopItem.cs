/// <summary>
/// One offer of the premium shop: the item given and its price. Cash items are paid with real
/// money, which needs an in-app purchase entry (PremiumShopEntry refuses them).
/// </summary>
[System.Serializable]
public class PremiumShopItem
{
    public ItemAmountPair item;
    public ItemAmountPair purchaseCost;
    public bool isCashItem;
}
