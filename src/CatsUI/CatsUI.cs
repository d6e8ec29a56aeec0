/*
 * Shows cats as clickable slots in a menu. CatsMenu builds the fixed equipped slots and one list
 * slot per cat in CatSystem. Each CatSlot turns its cat index into a cat record and draws the
 * icon, name, stats, level and the lock or fish notifications. CatsMenu registers a shared
 * instance in Awake, which slot clicks use to open the options panel. The list content width is
 * sized for two slots per column.
 */
using Cats;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CatsUI
{
    /// <summary>
    /// A slot is visible only while catIndex is set; slotIndex is assigned by the menu list but is
    /// not read by the slot itself.
    /// </summary>
    public class CatSlot : MonoBehaviour, IPointerClickHandler
    {
        public Text catNameText;
        public Image catIcon;

        public GameObject catLevelObject;
        public Text catLevelText;
        public Text statsText;

        public GameObject notification;
        public GameObject equipedNotification;
        public GameObject lockNotification;
        public GameObject tint;

        public Cat catData;
        public int slotIndex = -1;
        [HideInInspector]
        public int catIndex = -1;

        /// <summary>
        /// Order matters: visibility comes from catIndex, then the cat record is fetched, and
        /// details are drawn only when a record is present, so a slot with catIndex -1 is hidden
        /// and its cat record is left untouched.
        /// </summary>
        public void Initialize()
        {
            SetAble();
            GetCat();
            if(catData != null)
            {
                SetCatDetails();
            }
        }
        void SetAble() => gameObject.SetActive(catIndex != -1);

        /// <summary>
        /// Equipped means catIndex appears anywhere in CatSystem's equipped index array; e.g.
        /// equipped indexes {2, 5} with catIndex 5 give true.
        /// </summary>
        public bool IsEquiped()
        {
            int index = Array.IndexOf(CatSystem.instance.equipedCatsIndexes, catIndex);
            if(index != -1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A catIndex at or past the cat array's length leaves catData as it was instead of
        /// throwing.
        /// </summary>
        void GetCat()
        {
            if(catIndex == -1)
            {
                return;
            }
            if(catIndex < CatSystem.instance.cats.Length)
            {
                catData = CatSystem.instance.cats[catIndex];
            }
        }
        /// <summary>
        /// Requires catData to be set. Locked cats get the tint and hide the level, while unlocked
        /// cats show it as "LV n".
        /// </summary>
        public void SetCatDetails()
        {
            catIcon.sprite = catData.catIcon;
            catNameText.text = catData.name;
            SetCatStats();
            equipedNotification.SetActive(IsEquiped());

            if(!catData.unlocked)
            {
                SetLockDetails();
            }
            if(catData.unlocked)
            {
                SetUnlockedDetails();
            }
        }
        void SetCatStats()
        {
            statsText.text = catData.GetStyledInfo();
        }
        void SetCatLevel() => catLevelText.text = "LV " + catData.level;

        /// <summary>
        /// A locked cat shows the ready notification when it has enough fish and the lock icon
        /// otherwise, so exactly one of the two is active.
        /// </summary>
        void SetLockDetails()
        {
            tint.SetActive(true);
            bool isEnabled = catData.HasEnoughFish();
            lockNotification.SetActive(!isEnabled);
            notification.SetActive(isEnabled);
            catLevelObject.SetActive(false);
        }
        /// <summary>
        /// Unlocked cats never show the lock icon, but the notification still follows the fish
        /// check.
        /// </summary>
        void SetUnlockedDetails()
        {
            tint.SetActive(false);
            lockNotification.SetActive(false);

            bool isEnabled = catData.HasEnoughFish();
            notification.SetActive(isEnabled);
            catLevelObject.SetActive(true);
            SetCatLevel();
        }
        /// <summary>
        /// Clicks go through the shared CatsMenu instance, so a menu must have run Awake before any
        /// slot is clicked.
        /// </summary>
        public void OnPointerClick(PointerEventData data)
        {
            CatsMenu.instance.DisplayCatInfo(this);
        }
    }
    /// <summary>
    /// Owns two groups of slots: the equipped slots assigned in the scene and the list slots
    /// created at Start, one per cat.
    /// </summary>
    public class CatsMenu : MonoBehaviour
    {
        public static CatsMenu instance;
        public GameObject panel;
        public bool autoHide;

        public CatSlot[] equipedCatSlots;
        public CatSlot catSlotPrefab;

        public CatSlot[] listCatSlots;

        public CatOptionsPanel optionsPanel;

        public RectTransform listParent;

        /// <summary>
        /// The instance is set in Awake so that slots and the static calls can reach the menu from
        /// their own Start or later.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            SetEquipedSlots();
            CreateList();
            SetScrollContentSize();
            if(autoHide)
            {
                CloseMenu();
            }
        }

        /// <summary>
        /// Both static calls do nothing when no menu has registered.
        /// </summary>
        public static void ShowMenu()
        {
            if(instance != null)
            {
                instance.panel.SetActive(true);
            }
        }

        public static void CloseMenu()
        {
            if(instance != null)
            {
                instance.panel.SetActive(false);
            }
        }
        /// <summary>
        /// Width is (slot width + 10) per full column of two slots, plus a margin of 10, plus one
        /// more column for an odd leftover; e.g. 5 cats with slot width 100 give 110*2 + 10 + 110 =
        /// 340.
        /// </summary>
        void SetScrollContentSize()
        {
            //LENGTH PER COLUMN
            float slotSize = catSlotPrefab.GetComponent<RectTransform>().sizeDelta.x;
            float rectSize = ((slotSize + 10) * (CatSystem.instance.cats.Length / 2));

            //ADD BUFFER
            rectSize += 10;

            //ADD LAST COLUMN WHENEVER ITS ODD
            if(CatSystem.instance.cats.Length % 2 == 1)
            {
                rectSize += slotSize + 10 ;
            }

            //SET
            listParent.sizeDelta = new Vector2(rectSize, listParent.sizeDelta.y);
        }
        /// <summary>
        /// Equipped slots past the length of the equipped index array keep whatever they showed
        /// before.
        /// </summary>
        public void SetEquipedSlots()
        {
            for(int i = 0; i < equipedCatSlots.Length; i++)
            { 
                if(i < CatSystem.instance.equipedCatsIndexes.Length)
                {
                    equipedCatSlots[i].catIndex = CatSystem.instance.equipedCatsIndexes[i];
                    equipedCatSlots[i].Initialize();
                }
            }
        }
        /// <summary>
        /// Index -1 is ignored; any other index must also be valid for CatSystem's equipped index
        /// array.
        /// </summary>
        public void RefreshEquipSlot(int index)
        {
            if(index != -1 && index < equipedCatSlots.Length)
            {
                equipedCatSlots[index].catIndex = CatSystem.instance.equipedCatsIndexes[index];
                equipedCatSlots[index].Initialize();
            }
        }
        public void RefreshCatListSlots()
        {
            for (int i = 0; i < listCatSlots.Length; i++)
            {
                listCatSlots[i].Initialize();
            }
        }
        /// <summary>
        /// Redraws the list slot that shows this cat, and does nothing when no slot holds it.
        /// </summary>
        public void RefreshCatListSlot(Cat catData)
        {
            CatSlot catSlot = GetListCatSlot(catData);
            if(catSlot != null)
            {
                catSlot.Initialize();
            }
        }
        /// <summary>
        /// Returns the first list slot whose catData equals the given cat, or null.
        /// </summary>
        public CatSlot GetListCatSlot(Cat catData)
        {
            for (int i = 0; i < listCatSlots.Length; i++)
            {
                if(listCatSlots[i].catData == catData)
                {
                    return listCatSlots[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Each new slot's catIndex and slotIndex equal its position in the cat array. The slot is
        /// activated before Initialize, which keeps it active because its index is not -1.
        /// </summary>
        private void CreateList()
        {
            listCatSlots = new CatSlot[CatSystem.instance.cats.Length];

            for (int i = 0; i < CatSystem.instance.cats.Length; i++)
            {
                CatSlot catSlot = Instantiate(catSlotPrefab, listParent.transform );

                listCatSlots[i] = catSlot;

                catSlot.catIndex = i;
                catSlot.slotIndex = i;

                catSlot.gameObject.SetActive(true);

                catSlot.Initialize();
            }
        }
        /// <summary>
        /// Opens the options panel for the clicked slot's cat and passes along whether that cat is
        /// equipped.
        /// </summary>
        public void DisplayCatInfo(CatSlot slot)
        {
            optionsPanel.gameObject.SetActive(true);
            optionsPanel.InitializeDisplay(slot.catData, slot.IsEquiped());
        }
    }
}
