/*
 * Reload asks SceneLoaderMain to load the Over World scene in single-scene mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageResetter : MonoBehaviour
{
    public StageResetter()
    {

    }

    public void Reload()
    {
    	SceneLoaderMain.LoadScene("Over World", LoadSceneMode.Single);
    }
}
