/*
 * A free once-per-day shop entry: the claim date saved by DataManager decides whether it can be
 * taken, and while it is claimed a countdown to midnight runs until the date changes and Init
 * refreshes the state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyLootJarEntry : PremiumShopEntry
{
    public System.DateTime lastClaimDate;
    public bool received;
    public GameObject countdownGameObject;
    public Text countdownText;

    public override void Init()
    {
        lastClaimDate = DataManager.GetLastFreeLootJarAcceptTime();
        UpdateDisplay();
    }

    void Update()
    {
        if(received)
        {
            // Time until the next midnight; at 21:30:00 this gives 2 hours, 30 minutes, 0 seconds.
            System.TimeSpan left = System.DateTime.Today.AddDays(1) - System.DateTime.Now;
            countdownText.text = string.Format("{0}:{1}:{2}", left.Hours, left.Minutes, left.Seconds);

            // Once the claim is from an earlier day, the jar can be claimed again.
            if(lastClaimDate.Date != System.DateTime.Now.Date)
            {
                Init();
            }
        }
    }

    public override void UpdateDisplay()
    {
        if(lastClaimDate.Date == System.DateTime.Now.Date)
        {
            received = true;
            countdownGameObject.SetActive(true);
        }
        else
        {
            received = false;
            countdownGameObject.SetActive(false);
        }
    }

    public override void Buy()
    {
        // No cost is deducted: the item is granted, the claim time saved, then Init re-reads it so
        // the countdown appears.
        if(CanBuyItem())
        {
            Inventory.instance.AddItem(itemStock.item.inventoryItem, itemStock.item.amount);
            DataManager.SaveFreeLootJarAcceptTime();
            itemStock.item.inventoryItem.OnPurchase(itemStock.item.amount);
            Init();
        }
    }

    public override bool CanBuyItem()
    {
        // Reads the saved time again rather than the lastClaimDate field.
        if(DataManager.GetLastFreeLootJarAcceptTime().Date != System.DateTime.Now.Date)
        {
            return true;
        }
        return false;
    }
}
