/*
 * Keeps an endless flow of enemies on the field. It spawns random roster characters just outside
 * the active area's left or right edge, one per second, until the concurrent cap is reached. Each
 * death of a tracked enemy, reported through GameEventManager.OnCharacterDeath, raises the kill
 * count, recomputes the level and the cap, and restarts spawning. Each dead character is queued
 * and destroyed later, once it has gone inactive. Awake sets instance, so other scripts reach the
 * last-awoken spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessSpawner : MonoBehaviour
{
    public static EndlessSpawner instance;
    public List<Character> spawnRoster;
    public int killCount = 0;
    public List<Character> spawnedCharacters;
    public float spawnBorder = 2f;
    public int concurrentEnemyCount = 4;
    public int spawnLevel = 1;
    public List<Character> deadCharacters = new List<Character>();

    void Awake() 
    {
        instance = this;
    }

    void Start()
    {
        RegisterEventHandler();
        SetLevel();
        SetConcurrentEnemyCount();
        StartCoroutine(StartSpawn());
    }

    void RegisterEventHandler()
    {
        GameEventManager.OnCharacterDeath += OnCharacterDeath;
    }

    IEnumerator StartSpawn()
    {
        // Loops until the list reaches the cap. Each death starts a new coroutine, so several can
        // run at once, and each one re-checks the count before adding.
        while (spawnedCharacters.Count < concurrentEnemyCount)
        {
            spawnedCharacters.Add(SpawnRandom());
            yield return new WaitForSeconds(1f);
        }
    }

    Character SpawnRandom()
    {
        int index = Random.Range(0, spawnRoster.Count);
        Character spawnedCharacter = Instantiate(spawnRoster[index], GetRandomSpawnPosition(), Quaternion.identity);

        spawnedCharacter.level = spawnLevel;

        EnemyController enemyController = spawnedCharacter.GetComponent<EnemyController>();
        if (enemyController != null)
        {
            // Points the enemy at the player who is currently active in the container.
            enemyController.targetCharacter = PlayerCharacterContainer.instance.currentPlayer;
        }
        
        return spawnedCharacter;
    }

    void ClearObjectives()
    {
        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            if (spawnedCharacters[i] != null)
            {
                Destroy(spawnedCharacters[i].gameObject);
            }
        }
    }
    
    public Vector3 GetRandomSpawnPosition()
    {
        AreaBounds areaBounds = AreaBounds.GetActiveAreaBounds();
        Vector2 minBound = areaBounds.bounds.bounds.min;
        Vector2 maxBound = areaBounds.bounds.bounds.max;

        float randomX;
        float randomY = Random.Range(minBound.y, maxBound.y);

        // Integer Random.Range excludes its upper bound, so spawnSide is 0 or 1: 0 spawns
        // spawnBorder units left of the area and 1 spawns the same distance to its right. The y
        // value can fall anywhere within the area's height.
        int spawnSide = Random.Range(0, 2);
        if (spawnSide == 0)
        {
            randomX = minBound.x - spawnBorder;
        }
        else
        {
            randomX = maxBound.x + spawnBorder;
        }

        return new Vector3(randomX, randomY);
    }

    void OnCharacterDeath(Character character)
    {
        // Characters this spawner did not spawn give -1 here and are ignored, so only its own
        // enemies add to kills.
        int index = spawnedCharacters.IndexOf(character);
        if (index != -1)
        {
            spawnedCharacters.RemoveAt(index);
            deadCharacters.Add(character);
            // DeleteDead runs two seconds later and destroys only dead characters whose GameObject
            // is already inactive. The rest stay queued for a later call.
            Invoke("DeleteDead", 2f);
            killCount++;
            SetLevel();
            SetConcurrentEnemyCount();
            StartCoroutine(StartSpawn());
        }
    }

    void SetLevel()
    {
        // Integer division gives one level per four kills; for example, 9 kills gives 1 + 2 = 3.
        // The result is then clamped to the global cap.
        spawnLevel = 1 + killCount / 4;
        spawnLevel = Mathf.Clamp(spawnLevel, 1, GlobalConstants.MAX_LEVEL_CAP);
    }

    void SetConcurrentEnemyCount()
    {
        // Starts at 3 and gains one slot per 100 kills; for example, 250 kills allows 5 at once.
        // Start calls this, so it replaces the field default of 4.
        concurrentEnemyCount = 3 + killCount / 100;
    }

    void OnObjectivesComplete()
    {
        StartCoroutine(StartSpawn());
    }

    void DeleteDead()
    {
        // Iterates backwards so that RemoveAt does not skip the next entry.
        for (int i = deadCharacters.Count - 1; i >= 0; i--)
        {
            if (deadCharacters[i] != null && !deadCharacters[i].gameObject.activeSelf)
            {
                Destroy(deadCharacters[i].gameObject);
                deadCharacters.RemoveAt(i);
            }
        }
    }
}
