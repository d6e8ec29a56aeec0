using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreenManager : MonoBehaviour
{
    public float loadSceneDelay = 2f;

    void Start()
    {
        // Resets time scale so the Invoke calls below run, even if an earlier scene left time at
        // 0.
        Time.timeScale = 1f;
    }

    public void OnTitleAnimationDone()
    {
        AudioFadeOther.StartFade(true, loadSceneDelay, "bgm");

        // The key is only read here. When it is absent, the player goes straight to the first
        // level.
        if (PlayerPrefs.HasKey("First Play"))
        {
            // The delay is the reciprocal of loadSceneDelay, the time the music takes to fade at
            // loadSceneDelay volume per second: 2 gives 0.5 seconds.
            Invoke("LoadOverworld", 1f / loadSceneDelay);
        }
        else
        {
            Invoke("LoadFirstLevel", 1f / loadSceneDelay);
        }
    }

    void LoadFirstLevel()
    {
        StageInfo firstStage = GameManager.GetSelectedStageInfo();
        firstStage.GetLevelInfoOfDifficulty(GameManager.instance.stageDifficulty).Play();
    }

    void LoadOverworld()
    {
        SceneLoaderMain.LoadScene("Over World", LoadSceneMode.Single);
    }
}
