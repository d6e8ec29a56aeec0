/*
 * Serializable holder pairing the current level with its current level cap.
 */
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[System.Serializable]
public class LevelData
{
    public int currentLevel;
    public int currentLevelCap;
}
