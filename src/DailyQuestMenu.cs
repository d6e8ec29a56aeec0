/*
 * Builds the daily quest list. One QuestUI is cloned from a template for each current quest, bound
 * to its quest and saved progress, then stacked vertically with unclaimed quests first and claimed
 * ones optionally hidden. The content height follows the number of visible entries. A shared
 * instance set in Awake backs the static show and close calls, and each show sorts and lays out
 * the list again.
 */
using UnityEngine;

public class DailyQuestMenu : MonoBehaviour
{
    public static DailyQuestMenu instance;
    public GameObject panel;


    public RectTransform contentRectTransform;
    public QuestUI questUIEntry;

    public QuestUI[] questEntries;

    public bool hideOnStart;
    public bool hideClaimed;
    public float spacing = 2;

    void Awake()
    {
        instance = this;
    }

    private void Start() {
        Initialize();
        if(hideOnStart){
            CloseMenu();
        }
    }

    /// <summary>
    /// Order matters: entries are created and bound to their quests before sizing and placement,
    /// because both read each entry's progress.
    /// </summary>
    public void Initialize()
    {
        CreateDailyQuestEntries();
        SetEntriesData();
        SetContainerSize();
        ArrangeEntries();
    }

    /// <summary>
    /// Does nothing until the daily quest feature is unlocked. Otherwise it sizes and arranges the
    /// list again, so claims made since the last show are reflected.
    /// </summary>
    public static void ShowMenu()
    {
        if(!DailyQuestManager.instance.featureUnlocked)
        {
            return;
        }

        instance.SetContainerSize();
        instance.ArrangeEntries();
        instance.panel.SetActive(true);
    }

    public static void CloseMenu()
    {
        instance.panel.SetActive(false);
    }

    void DeleteCreatedEntries()
    {
        for (int i = 0; i < questEntries.Length; i++)
        {
            Destroy(questEntries[i].gameObject);
        }
        questEntries = new QuestUI[0];
    }

    /// <summary>
    /// Old entries are destroyed first; the new array holds one entry per current quest, in the
    /// manager's order.
    /// </summary>
    public void CreateDailyQuestEntries()
    {
        DeleteCreatedEntries();
        var questCount = DailyQuestManager.instance.currentQuests.Length;

        questEntries = new QuestUI[questCount];

        for(int i = 0; i < questCount; i++)
        {
            var entry = Instantiate(questUIEntry, contentRectTransform);
            questEntries[i] = entry;
            entry.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Height is (cell + spacing) per visible entry plus one trailing spacing; e.g. cell 100,
    /// spacing 2 and 3 entries give 308.
    /// </summary>
    void SetContainerSize()
    {
        float cellHeight = questUIEntry.rectTransform.sizeDelta.y;
        int length = questEntries.Length;

        if(hideClaimed)
        {
            length = CountUnclaimed();
        }

        contentRectTransform.sizeDelta = new Vector2(contentRectTransform.sizeDelta.x , (cellHeight + spacing) * length + spacing);
    }
    void SetEntriesData()
    {
        for(int i = 0; i < questEntries.Length; i++)
        {
            questEntries[i].quest = DailyQuestManager.instance.currentQuests[i].quest;
            questEntries[i].questProgress = questEntries[i].GetProgress();
        }
    }

    /// <summary>
    /// Entries are stacked downward by their centers; with cell 100 and spacing 2, the first sits
    /// at -52 and the second at -154. Hidden claimed entries take no space.
    /// </summary>
    public void ArrangeEntries()
    {
        float cellHeight = questUIEntry.rectTransform.sizeDelta.y;

        int visibleCardsCount = 0;

        SortEntries();
        DailyQuestManager.instance.UpdateBonusQuestProgress();

        
        for(int i = 0; i < questEntries.Length; i++)
        {
            if(questEntries[i].questProgress.claimed && hideClaimed)
            {
                questEntries[i].gameObject.SetActive(false);
                continue;
            }
            var yPosition = cellHeight/2 + spacing + (cellHeight + spacing) * visibleCardsCount; 

            questEntries[i].rectTransform.anchoredPosition = new Vector2(0, -yPosition );
            visibleCardsCount +=1;
        }

        UpdateEntriesDisplay();
    }
    public void UpdateEntriesDisplay() {


        for (int i = 0; i < questEntries.Length; i++)
        {
            questEntries[i].UpdateDisplay();
        }
    }

    /// <summary>
    /// Moves claimed entries behind unclaimed ones by swapping each claimed entry with the last
    /// unclaimed entry after it; e.g. claimed, open, claimed, open becomes open, open, claimed,
    /// claimed. The order within each group is not kept.
    /// </summary>
    public void SortEntries()
    {
        for(int i = 0; i < questEntries.Length; i++)
        {
        
            int index = GetLastIndexUnclaimed();
            if(index == -1)
            {
                return;
            }
            
            if(i < index && questEntries[i].questProgress.claimed)
            {
                SwapEntries(i,index);
            }
        }
    }

    public void SwapEntries(int index1, int index2)
    {
        var temp = questEntries[index1];
        questEntries[index1] = questEntries[index2];
        questEntries[index2] = temp;
    }

    public int GetLastIndexUnclaimed()
    {
        for (int i = questEntries.Length - 1; i >= 0; i--)
        {
            if(!questEntries[i].questProgress.claimed)
            {
                return i;
            }
        }
        return -1;
    }

    public int CountUnclaimed()
    {
        int count = 0;

        for(int i = 0; i < questEntries.Length; i++)
        {
            if(!questEntries[i].questProgress.claimed)
            {
                count+=1;
            }
        }
        return count;
    }
}
