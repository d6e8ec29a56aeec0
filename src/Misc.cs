/*
 * Static helpers that pick distinct random indexes. They build the list 0 to count-1, then draw
 * random entries from it and remove each one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Misc
{
    public static int[] GetRandomIndexesNoRepeat(int listCount, int randomCount)
    {
        List<int> chosenIndexes = new List<int>();
        List<int> indexList = CreateIndexesList(listCount);
        // Each pick removes its entry so no index repeats, e.g. listCount 4 and randomCount 2
        // might return {2, 0}. For that reason randomCount must not exceed listCount.
        for (int i = 0; i < randomCount; i++)
        {
            chosenIndexes.Add(PickRandom(indexList, true));
        }
        return chosenIndexes.ToArray();
    }

    public static List<int> CreateIndexesList(int count)
    {
        List<int> indexList = new List<int>();
        for (int i = 0; i < count; i++)
        {
            indexList.Add(i);
        }
        return indexList;
    }

    public static int PickRandom(List<int> list, bool remove)
    {
        // The integer Random.Range excludes its maximum, so every position in the list can be
        // chosen.
        int randomIndex = Random.Range(0, list.Count);
        int number = list[randomIndex];
        if (remove)
        {
            list.RemoveAt(randomIndex);
        }
        return number;
    }
}
