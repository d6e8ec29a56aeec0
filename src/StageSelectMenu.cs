/*
 * Loads the stage info scene additively as soon as this object starts.
 */
using UnityEngine;

public class StageSelectMenu : MonoBehaviour
{
    void Start()
    {
        StageInfoMenu.CreateStageInfoMenuInstace();
    }
}
