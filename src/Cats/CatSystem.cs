/*
 * Keeps the cats, which of them sit in the equip slots, and the summed stats of the equipped ones,
 * and writes changes through DataManager. Awake runs four steps in order: it claims the static
 * instance, loads the slot indexes, copies saved level and unlock state onto each cat, then builds
 * the stat totals that GetStatsTotal reads. Each slot holds an index into cats, or -1 when empty.
 * Equip, unequip, level-up and unlock save at once, but the cached totals change only when
 * GetCatStatsTotal runs again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cats {
    public class CatSystem : MonoBehaviour {
        public static CatSystem instance;
        
        public Cat[] cats;
        public int[] equipedCatsIndexes;
        /// <summary>
        /// Cache filled by GetCatStatsTotal with one entry per ComputationStat and read by
        /// GetStatsTotal.
        /// </summary>
        private CatStatValue[] computedStats;

        private void Awake() {
            CheckInstance();
            LoadEquipedCats();
            LoadCatsData();
            GetCatStatsTotal();
        }

        void Start() {
        }

        /// <summary>
        /// The first CatSystem becomes instance, and any later one destroys its own GameObject.
        /// </summary>
        void CheckInstance() {
            if (instance == null) {
                instance = this;
            }
            else if (instance != this) {
                Destroy(gameObject);
            }
        }
        
        public void LoadEquipedCats() {
            // Saved data shorter than EQUIP_CAT_SLOTS is replaced by all-empty slots and saved
            // back. A longer array is kept as it is.
            equipedCatsIndexes = DataManager.GetEquipedCatsIndexes();
            // clean invalid data
            if (equipedCatsIndexes.Length < GlobalConstants.EQUIP_CAT_SLOTS) {
                SetDefaultEquipedIndexes();
            }
        }

        void SetDefaultEquipedIndexes() {
            equipedCatsIndexes = new int[GlobalConstants.EQUIP_CAT_SLOTS];
            for(int i = 0; i < GlobalConstants.EQUIP_CAT_SLOTS; i++) {
                equipedCatsIndexes[i] = -1;
            }
            DataManager.SaveEquipedCatsIndexes(equipedCatsIndexes);
        }

        /// <summary>
        /// Saved state is matched by position, so cats[i] pairs with DataManager's entry i, and
        /// reordering cats changes which save belongs to which cat.
        /// </summary>
        void LoadCatsData() {
            for (int i = 0; i < cats.Length; i++) {
                CatData catData = DataManager.LoadCatData(i);
                cats[i].level = catData.level;
                cats[i].unlocked = catData.unlocked;
            }
        }

        void SaveCatData(Cat cat) {
            int catIndex = GetCatIndex(cat);
            if (catIndex != -1) {
                DataManager.SaveCatData(new CatData() {level = cat.level, unlocked = cat.unlocked}, catIndex);
            }
        }

        public float GetStatsTotal(ComputationStat statType) {
            return CatStatValue.GetValueFromArray(computedStats, statType);
        }
        
        /// <summary>
        /// Builds one entry per ComputationStat name, in the order Enum.GetNames returns, and adds
        /// each equipped cat's value for that stat. Empty slots are skipped. Example: two equipped
        /// cats with 3 and 5 for a stat give 8. With no cat equipped, the entries keep their
        /// default values. The result also replaces the cache.
        /// </summary>
        public CatStatValue[] GetCatStatsTotal() {
            string[] statNames = System.Enum.GetNames(typeof(ComputationStat));
            int len = statNames.Length;
            CatStatValue[] total = new CatStatValue[len];

            Cat[] equipedCats = GetEquipedCats();
            for (int i = 0; i < equipedCats.Length; i++) {
                if (equipedCats[i] != null) {
                    for (int j = 0; j < statNames.Length; j++) {
                        // Turns the name back into its enum value, so entry j and the stat it
                        // holds stay aligned.
                        ComputationStat computedStat = (ComputationStat)System.Enum.Parse(typeof(ComputationStat), statNames[j], true);
                        total[j].stat = computedStat;
                        total[j] += equipedCats[i].GetStat(computedStat);
                    }
                }
            }
            computedStats = total;
            return total;
        }
        
        /// <summary>
        /// Returns an array as long as the slots, with null wherever a slot holds -1.
        /// </summary>
        public Cat[] GetEquipedCats() {
            Cat[] equipedCats = new Cat[equipedCatsIndexes.Length];
            for (int i = 0; i < equipedCats.Length; i++) {
                if(equipedCatsIndexes[i] != -1) {
                    equipedCats[i] = cats[equipedCatsIndexes[i]];
                }
            }

            return equipedCats;
        }

        void SaveEquipedCatsIndexes() {
            DataManager.SaveEquipedCatsIndexes(equipedCatsIndexes);
        }

        

        // Returns -1 if no empty slot found
        public int GetEmptyEquipedCatIndex() {
            for (int i = 0; i < equipedCatsIndexes.Length; i++) {
                if (equipedCatsIndexes[i] == -1) {
                    return i;
                }
            }

            return -1;
        }

        // Returns -1 if not equiped
        public int GetEquipedSlotIndex(Cat cat) {
            int catIndex = GetCatIndex(cat);
            // Finds the first slot that holds this cat's index in cats.
            int index = System.Array.IndexOf(equipedCatsIndexes, catIndex);
            return index;
        }
        
        // Returns -1 if not found
        public int GetCatIndex(Cat cat) {
            int index = System.Array.IndexOf(cats, cat);
            return index;
        }
        
        // returns false if there is no equiped cat slot available
        public bool EquipCat(Cat cat) {
            // Takes the first empty slot and stores the cat's position in cats there.
            int equipedCatIndex = GetEmptyEquipedCatIndex();
            if (equipedCatIndex != -1 && equipedCatIndex < equipedCatsIndexes.Length) {
                equipedCatsIndexes[equipedCatIndex] = GetCatIndex(cat);
                DataManager.SaveEquipedCatsIndexes(equipedCatsIndexes);
                return true;
            }
            return false;
        }

        // returns false if cat is not among equiped cats
        public bool UnequipCat(Cat cat) {
            int equipedIndex = GetEquipedSlotIndex(cat);
            if (equipedIndex != -1 && equipedIndex < equipedCatsIndexes.Length) {
                equipedCatsIndexes[equipedIndex] = -1;
                DataManager.SaveEquipedCatsIndexes(equipedCatsIndexes);
                return true;
            }
            return false;
        }
        
        // returns false if cannot be leveled up
        public bool LevelUp(Cat cat) {
            // The costs are read before level changes, so the price paid is the one for the
            // current level. Fish are removed by adding a negative count.
            if (cat.CanLevelUp()) {
                Inventory.instance.ConsumeCoin(cat.GetRequiredCoins());
                Inventory.instance.AddItem(cat.fishUpgrade.fishType, -cat.GetRequiredFishCount());
                cat.level++;
                SaveCatData(cat);
                return true;
            }
            return false;
        }
        
        // returns false if cannot be unlocked
        public bool UnlockCat(Cat cat) {
            // Spends the same coin and fish costs as a level-up, then marks the cat unlocked and
            // saves it.
            if (cat.CanUnlock()) {
                Inventory.instance.ConsumeCoin(cat.GetRequiredCoins());
                Inventory.instance.AddItem(cat.fishUpgrade.fishType, -cat.GetRequiredFishCount());
                cat.unlocked = true;
                SaveCatData(cat);
                return true;
            }
            return false;
        }
    }
}
