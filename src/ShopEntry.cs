/*
 * Draws one shop row for a ShopItemStock: the item, its current price, a stock fill bar, and
 * either a buy button or a restock button. Buy and Restock check the player's Inventory against
 * the cost that applies, hand the transaction itself to Shop.instance, and then redraw the row.
 * While purchases remain, the price is purchaseCost, or restockedPurchaseCost after a forced
 * restock. Once no purchases remain, the restock cost is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopEntry : MonoBehaviour
{
    public Text itemNameText;
    public Image itemIcon;
    public Text purchaseCostText;
    public Image purchaseCostIcon;
    public Image purchaseFillImage;
    public Text purchaseCountText;
    public Button buyButton;
    public Button restockButton;
    public ShopItemStock itemStock;
    public RectTransform rectTransform;

    public void Buy()
    {
        // Only the player's currency is checked here; remaining stock is enforced by ShowButton,
        // which hides the buy button when none is left.
        if (!CanBuyItem())
        {
            Debug.Log("not enough " + itemStock.purchaseCost.inventoryItem.name);
            return;
        }
        Shop.instance.BuyItemStock(itemStock);
        UpdateDisplay();
    }

    private bool CanBuyItem()
    {
        bool result = true;

        // A forced restock switches the price that is checked to restockedPurchaseCost.
        if (!itemStock.isForcedRestock)
        {
            if (Inventory.instance.GetItemCount(itemStock.purchaseCost.inventoryItem) < itemStock.purchaseCost.amount)
            {
                result = false;
            }
        }
        else
        {
            if (Inventory.instance.GetItemCount(itemStock.restockedPurchaseCost.inventoryItem) < itemStock.restockedPurchaseCost.amount)
            {
                result = false;
            }
        }
        return result;
    }

    private bool HasAvailablePurchase()
    {
        return itemStock.availablePurchase > 0;
    }

    public void Restock()
    {
        // Restocking is checked against restockCost alone, whatever the current stock.
        if (Inventory.instance.GetItemCount(itemStock.restockCost.inventoryItem) < itemStock.restockCost.amount)
        {
            Debug.Log("not enough " + itemStock.restockCost.inventoryItem.name);
            return;
        }
        Shop.instance.RestockItemStock(itemStock);
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        // itemStock must be assigned before this is called; ShopMenu sets it before it arranges
        // the rows.
        InventoryItem currentItem = itemStock.GetInventoryItem();
        itemNameText.text = currentItem.name;
        itemIcon.sprite = currentItem.icon;
        ShowPurchaseCost();
        SetFillDisplay();
        ShowButton();
    }

    private void ShowPurchaseCost()
    {
        // At zero remaining purchases the price field shows the restock cost, which matches the
        // restock button that ShowButton displays.
        if (HasAvailablePurchase())
        {
            if (!itemStock.isForcedRestock)
            {
                purchaseCostText.text = itemStock.purchaseCost.amount.ToString();
                purchaseCostIcon.sprite = itemStock.purchaseCost.inventoryItem.icon;
            }
            else
            {
                purchaseCostText.text = itemStock.restockedPurchaseCost.amount.ToString();
                purchaseCostIcon.sprite = itemStock.restockedPurchaseCost.inventoryItem.icon;
            }
        }
        else
        {
            purchaseCostText.text = itemStock.restockCost.amount.ToString();
            purchaseCostIcon.sprite = itemStock.restockCost.inventoryItem.icon;
        }
    }

    private void SetFillDisplay()
    {
        int max = itemStock.maxPurchase;
        // After a forced restock, the bar measures against forcedRestockPurchase instead. Example:
        // 2 left of a maximum of 5 gives a fill of 0.4 and the text "2/5".
        if (itemStock.isForcedRestock)
        {
            max = itemStock.forcedRestockPurchase;
        }
        float fillAmount = (float)itemStock.availablePurchase / max;
        purchaseFillImage.fillAmount = fillAmount;
        purchaseCountText.text = string.Format("{0}/{1}", itemStock.availablePurchase, max);
    }

    private void ShowButton()
    {
        // Exactly one of the two buttons is visible at a time.
        bool hasPurchase = HasAvailablePurchase();
        buyButton.gameObject.SetActive(hasPurchase);
        restockButton.gameObject.SetActive(!hasPurchase);
    }
}
