/*
 * Describes an upgradable cat as a ScriptableObject asset. Each stat's growth curve is evaluated
 * at the cat's current level to give a bonus, and two further curves give the coin cost and the
 * fish cost at that level. The affordability checks read the shared Inventory.instance and return
 * false when it is absent. CatStatsGrowth pairs a stat with its curve, and CatStatValue is the
 * evaluated pair, which can be added or looked up in an array.
 */
using UnityEngine;

namespace Cats
{
    public class Cat : ScriptableObject
    {
        public Sprite catIcon;
        public StatsGrowthCurve levelUpCostCurve;
        public CatStatsGrowth[] stats;
        public FishUpgrade fishUpgrade;
        public int level;
        public bool unlocked;

        /// <summary>
        /// Builds one rich-text line per stats entry, colored by sign. A DMG value of 5 gives "+5%
        /// DMG" in the positive color. A negative value already carries its own minus sign, so no
        /// plus is added. Zero takes the non-positive branch and prints "0% ...". Trim removes the
        /// final newline.
        /// </summary>
        public string GetStyledInfo() {
            string info = string.Empty;

            for (int i = 0; i < stats.Length; i++) {
                float value = stats[i].curve.GetLevelValue(level);
                string statType = CatStatToString(stats[i].stat);
                string color;

                if (value > 0f) {
                    color = "#C3F478";
                    info += string.Format("<color={2}>+{0}% {1}</color>\n", value, statType, color);
                } else {
                    color = "#E45758";
                    info += string.Format("<color={2}>{0}% {1}</color>\n", value, statType, color);
                }
            }

            return info.Trim();
        }

        /// <summary>
        /// Any stat without a case here yields an empty label.
        /// </summary>
        public static string CatStatToString(ComputationStat stat) {
            string statString = string.Empty;

            switch (stat)
            {
                case ComputationStat.CRIT_DMG:
                    statString = "CRT DMG";
                    break;
                case ComputationStat.CRIT_RATE:
                    statString = "CRT RATE";
                    break;
                case ComputationStat.DMG:
                    statString = "DMG";
                    break;
                case ComputationStat.EFCT_UP:
                    statString = "EFFECT";
                    break;
                case ComputationStat.HP:
                    statString = "HP";
                    break;
                case ComputationStat.HP_STEAL:
                    statString = "HP STEAL";
                    break;
                case ComputationStat.M_SPEED:
                    statString = "SPEED";
                    break;
                case ComputationStat.WEAK_DOWN:
                    statString = "RESIST";
                    break;
                default:
                    break;
            }

            return statString;
        }

        /// <summary>
        /// When an Inventory exists, compares the held count of the configured fish type with the
        /// curve cost at the current level. An equal count is enough.
        /// </summary>
        public bool HasEnoughFish() {
            if (Inventory.instance != null) {
                int amount = Inventory.instance.GetItemCount(fishUpgrade.fishType);

                if (amount >= GetRequiredFishCount()) {
                    return true;
                }
            }

            return false;
        }

        public bool HasEnoughGold() {
            if (Inventory.instance != null) {
                if (Inventory.instance.coins >= GetRequiredCoins()) {
                    return true;
                }
            }

            return false;
        }

        public int GetRequiredCoins() {
            int price = levelUpCostCurve.GetLevelValue(level);

            return price;
        }

        public int GetRequiredFishCount() {
            int count = fishUpgrade.fishAmountRequiredCurve.GetLevelValue(level);

            return count;
        }

        /// <summary>
        /// At level MAX_LEVEL_CAP or above this returns false, even when both resources are
        /// sufficient.
        /// </summary>
        public bool CanLevelUp() {
            if (HasEnoughFish() && HasEnoughGold() && level < GlobalConstants.MAX_LEVEL_CAP) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlocking needs the fish and the coins that UnlockCat charges.
        /// </summary>
        public bool CanUnlock() {
            // Unlike CanLevelUp, there is no level-cap check here.
            if (HasEnoughFish() && HasEnoughGold()) {
                return true;
            }

            return false;
        }

        public void LevelUp() {

        }

        /// <summary>
        /// Sums every entry for the stat, so duplicate entries add up: two DMG entries giving 3 and
        /// 4 at this level return 7. A stat with no entry returns value 0.
        /// </summary>
        public CatStatValue GetStat(ComputationStat statType) {
            CatStatValue statVal = new CatStatValue();
            statVal.stat = statType;

            for (int i = 0; i < stats.Length; i++) {
                if (stats[i].stat == statType) {
                    statVal.value += stats[i].curve.GetLevelValue(level);
                }
            }

            return statVal;
        }
    }

    [System.Serializable]
    public struct CatStatsGrowth
    {
        public ComputationStat stat;
        public StatsGrowthCurve curve;

        /// <summary>
        /// Evaluates at the level passed in, not at any Cat's stored level.
        /// </summary>
        public CatStatValue ToCatStatValue(int level) {
            return new CatStatValue(){
                stat = stat,
                value = curve.GetLevelValue(level)
            };
        }
    }

    [System.Serializable]
    public struct CatStatValue
    {
        public ComputationStat stat;
        public float value;

        /// <summary>
        /// Adds only when the stats match; otherwise it returns a unchanged, so operand order
        /// decides the result. DMG 3 + HP 5 gives DMG 3, while HP 5 + DMG 3 gives HP 5.
        /// </summary>
        public static CatStatValue operator + (CatStatValue a, CatStatValue b) {
            CatStatValue c = a;

            if (a.stat == b.stat) {
                c.value += b.value;
            }

            return c;
        }

        /// <summary>
        /// Returns only the first matching entry, unlike Cat.GetStat, which sums all of them.
        /// Returns 0 when there is no match or the array is empty.
        /// </summary>
        public static float GetValueFromArray(CatStatValue[] stats, ComputationStat statType) {
            for (int i = 0; i < stats.Length; i++) {
                if (stats[i].stat == statType) {
                    return stats[i].value;
                }
            }

            return 0f;
        }
    }

    public class Fish : InventoryItem
    {

    }
}
