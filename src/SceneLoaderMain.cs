/*
 * Awake adds every scene in scenesToLoad, in array order, to the current one; LoadScene replaces
 * all loaded scenes unless given another mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderMain : MonoBehaviour
{
    public string[] scenesToLoad;

    void Awake()
    {
        for (int i = 0; i < scenesToLoad.Length; i++)
        {
            SceneManager.LoadScene(scenesToLoad[i], LoadSceneMode.Additive);
        }
    }

    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
    {
        SceneManager.LoadScene(sceneName, mode);
    }
}
