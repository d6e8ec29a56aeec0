/*
 * Drops a random item at a dying character's position after a growing number of deaths, listening
 * to GameEventManager.OnCharacterDeath.
 */
using UnityEngine;

public class ItemsSpawner : MonoBehaviour
{
    public Item[] items;
    int nextKillCount = 0;
    int spawnThreshold = 3;

    void Start() 
    {
        RegisterEventHandler();
    }

    void RegisterEventHandler()
    {
        GameEventManager.OnCharacterDeath += CheckSpawn;
    }
    
    /// <summary>
    /// Picks a uniformly random point anywhere inside the active area's box.
    /// </summary>
    public Vector3 GetRandomSpawnPosition()
    {
        AreaBounds areaBounds = AreaBounds.GetActiveAreaBounds();
        Vector2 minBound = areaBounds.bounds.bounds.min;
        Vector2 maxBound = areaBounds.bounds.bounds.max;

        float randomX;
        float randomY = Random.Range(minBound.y, maxBound.y);
        
        randomX = Random.Range(minBound.x, maxBound.x);

        return new Vector3(randomX, randomY);
    }

    void CheckSpawn(Character character)
    {
        nextKillCount++;
        // The gap grows by one after each drop, so drops come at the 3rd death, then at the 7th (4
        // later), then at the 12th (5 later).
        if (nextKillCount >= spawnThreshold)
        {
            SpawnRandom(character.transform.position);
            nextKillCount -= spawnThreshold;
            spawnThreshold++;
        }
    }

    void SpawnRandom(Vector3 basePosition)
    {
        int index = Random.Range(0, items.Length);
        Item spawnedItem = Instantiate(items[index], basePosition, Quaternion.identity);
        spawnedItem.OnItemDropped(basePosition);
    }
}
