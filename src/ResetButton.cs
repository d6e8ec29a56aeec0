/*
 * Wipes saved progress and restarts: ConfirmReset clears PlayerPrefs and DataManager data, loads
 * "Clean Scene", and once it loads Reload destroys each active GameObject found and loads build
 * index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetButton : MonoBehaviour
{
    public GameObject resetPanel;

    public void ResetClick()
    {
        resetPanel.SetActive(true);
    }

    public void ConfirmReset()
    {
        PlayerPrefs.DeleteAll();
        DataManager.DeleteAllData();

        SceneManager.sceneLoaded += Reload;
        SceneManager.LoadScene("Clean Scene");
    }

    void DeleteAllDontDestroy()
    {
        GameObject[] all = GameObject.FindObjectsOfType<GameObject>();
        for (int i = 0; i < all.Length; i++)
        {
            DestroyImmediate(all[i]);
        }
    }

    void Reload(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Unsubscribing first keeps this from running again when scene 0 loads.
        SceneManager.sceneLoaded -= Reload;
        DeleteAllDontDestroy();
        SceneManager.LoadScene(0);
    }
}
