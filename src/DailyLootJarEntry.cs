using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A free jar that can be claimed once per calendar day, using local time.
/// </summary>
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
            int h = System.DateTime.Now.Hour;
            int m = System.DateTime.Now.Minute;
            int s = System.DateTime.Now.Second;

            // Counts down to local midnight. At 10:15:20 this shows 13:44:40.
            int hToDisplay = 23 - h;
            int mToDisplay = 59 - m;
            int sToDisplay = 60 - s;
            countdownText.text = string.Format("{0}:{1}:{2}", hToDisplay, mToDisplay, sToDisplay);

            // The three parts each stay at zero or above within a day, so this sum is never
            // negative and this branch does not refresh the state.
            int totalDiff = hToDisplay + mToDisplay + sToDisplay;
            if(totalDiff < 0)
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
        if(CanBuyItem())
        {
            Inventory.instance.AddItem(itemStock.item.inventoryItem, itemStock.item.amount);
            // The claim time is saved before Init so that the refresh reads today's claim and
            // shows the countdown.
            DataManager.SaveFreeLootJarAcceptTime();
            itemStock.item.inventoryItem.OnPurchase(itemStock.item.amount);
            Init();
        }
    }

    public override bool CanBuyItem()
    {
        // Reads the saved claim date rather than the cached field, so a claim saved elsewhere is
        // also seen.
        if(DataManager.GetLastFreeLootJarAcceptTime().Date != System.DateTime.Now.Date)
        {
            return true;
        }
        return false;
    }
}
