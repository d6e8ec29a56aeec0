/*
 * Runs the shop panel through a static instance set in Awake; the static ShowMenu and CloseMenu
 * toggle the panel through it. Initialize rebuilds the rows: it destroys the old entries, creates
 * one ShopEntry per item in Shop.instance.currentSale, gives each the stock at its index, then
 * redraws and positions them. Every frame, the countdown text is updated to show the time left
 * until local midnight.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using System;

public class ShopMenu : MonoBehaviour
{
    public static ShopMenu instance;

    public GameObject panel;
    public Text countdownText;
    public RectTransform contentRectTransform;
    public ShopEntry entryPrefab;
    public bool hidesOnStart = false;

    public ShopEntry[] entries;
    public float spacing = 5f;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The static CloseMenu works here because Awake, which sets instance, runs before Start.
        if (hidesOnStart)
        {
            CloseMenu();
        }
    }

    void Update()
    {
        UpdateRestockTimer();
    }

    public static void ShowMenu()
    {
        instance.panel.SetActive(true);
    }

    public static void CloseMenu()
    {
        instance.panel.SetActive(false);
    }

    [Button]
    public void Initialize()
    {
        CreateEntries();
        SetEntriesData();
        ArrangeEntries();
    }

    public void CreateEntries()
    {
        // entries must be a non-null array at this point, because DeleteCreatedEntries reads its
        // Length.
        DeleteCreatedEntries();
        int saleLength = Shop.instance.currentSale.Length;
        entries = new ShopEntry[saleLength];
        for (int i = 0; i < saleLength; i++)
        {
            ShopEntry entry = Instantiate(entryPrefab, contentRectTransform);
            entries[i] = entry;
            entry.gameObject.SetActive(true);
        }
    }

    private void SetEntriesData()
    {
        for (int i = 0; i < entries.Length; i++)
        {
            // Entries and currentSale line up by index, since both arrays have currentSale's
            // length.
            entries[i].itemStock = Shop.instance.currentSale[i];
        }
    }

    private void DeleteCreatedEntries()
    {
        for (int i = 0; i < entries.Length; i++)
        {
            Destroy(entries[i].gameObject);
        }
        entries = new ShopEntry[0];
    }

    public void ArrangeEntries()
    {
        float height = entryPrefab.rectTransform.sizeDelta.y;
        for (int i = 0; i < entries.Length; i++)
        {
            // Needs itemStock to be set already, so Initialize runs SetEntriesData before this.
            entries[i].UpdateDisplay();
            // Offsets the first row by half its height plus one gap, then one height plus one gap
            // per row: with height 100 and spacing 5, rows sit at y = -55, -160 and -265.
            float yPos = (height / 2) + spacing + ((height + spacing) * i);
            entries[i].rectTransform.anchoredPosition = new Vector2(0, -yPos);
        }
    }

    /// <summary>
    /// Time left until local midnight. At 10:15:20 it shows 13:44:40. Fields are not zero-padded.
    /// </summary>
    void UpdateRestockTimer()
    {
        System.TimeSpan left = System.DateTime.Today.AddDays(1) - System.DateTime.Now;

        countdownText.text = string.Format("{0}:{1}:{2}", left.Hours, left.Minutes, left.Seconds);
    }
}
