namespace Cats
{
    /// <summary>
    /// The fish a cat eats to unlock and level up, and how many it needs at each level.
    /// </summary>
    [System.Serializable]
    public struct FishUpgrade
    {
        public InventoryItem fishType;
        public StatsGrowthCurve fishAmountRequiredCurve;
    }
}
