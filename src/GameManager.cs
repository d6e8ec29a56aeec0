using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scenes from the title on: the stage, difficulty and characters chosen for the next
/// battle, and the start of each battle scene's Stage once that scene has loaded. Its inspector
/// values are the first play's: chapter 1 stage 1, EASY, the first playable character in slot 0.
/// It must sit on a root object of its own (DontDestroyOnLoad keeps the whole object). A second
/// GameManager (one placed in a battle scene to play it on its own) gives way to the first.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public StageInfo selectedStageInfo;
    public StageInfo.Difficulty stageDifficulty = StageInfo.Difficulty.EASY;
    /// <summary>
    /// Slot 0 is the character that starts the stage, slot 1 its partner (null for none).
    /// </summary>
    public CharacterSelectData[] selectedCharactersData = new CharacterSelectData[2];

    private Stage initializedStage;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // Only this component goes: a battle scene may keep its other managers on the object.
            Destroy(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        InitializeLoadedStage();
    }

    /// <summary>
    /// Starts the Stage of a newly loaded battle scene, once; scenes added on top of it later
    /// (game over, HUD) do not start it again.
    /// </summary>
    void InitializeLoadedStage()
    {
        Stage stage = Stage.instance;
        if (stage == null || stage == initializedStage)
        {
            return;
        }

        initializedStage = stage;
        stage.InitializeStage();
    }

    public static StageInfo GetSelectedStageInfo()
    {
        if (instance == null)
        {
            return null;
        }
        return instance.selectedStageInfo;
    }

    public static void SetSelectedStageInfo(StageInfo stageInfo, StageInfo.Difficulty difficulty)
    {
        instance.selectedStageInfo = stageInfo;
        instance.stageDifficulty = difficulty;
    }

    /// <summary>
    /// Kills every live enemy by emptying its HP. One already dying (HP at zero, its OnDeath
    /// running, as JesterbeeEnemyAction calls this from there) or dead is left alone.
    /// </summary>
    public static void KillAllEnemies()
    {
        Enemy[] enemies = FindObjectsOfType<Enemy>();
        for (int i = 0; i < enemies.Length; i++)
        {
            Enemy enemy = enemies[i];
            if (enemy == null || enemy.action == null || enemy.action.isDead)
            {
                continue;
            }
            if (enemy.hpVital == null || enemy.hpVital.current <= 0)
            {
                continue;
            }
            enemy.hpVital.Consume(enemy.hpVital.current);
        }
    }
}
