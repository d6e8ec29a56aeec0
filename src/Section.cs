/*
 * Each frame it checks whether the last of its areas has cleared its objectives. If so, it shows
 * the section's transitioner and enables the go signal.
 */
using UnityEngine;

public class Section : MonoBehaviour
{
    public Transform playerStartPoint;
    public SectionArea[] areas;
    public SectionTransitioner transitioner;

    public static Section GetActiveSection()
    {
        return FindObjectOfType<Section>();
    }

    void Update()
    {
        if (IsSectionComplete())
        {
            OnSectionComplete();
        }
    }

    public bool IsSectionComplete()
    {
        // Only the final area decides completion, so areas must hold at least one entry.
        int index = areas.Length - 1;
        SectionArea finalArea = areas[index];
        if (finalArea.IsObjectivesComplete())
        {
            return true;
        }
        return false;
    }

    void OnSectionComplete()
    {
        // This runs on every frame after completion, so SetActive and GoSignal.Enable repeat for
        // as long as the section stays active.
        if (transitioner != null)
        {
            transitioner.gameObject.SetActive(true);
            GoSignal.Enable();
        }
    }
}
