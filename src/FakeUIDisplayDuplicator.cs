/*
 * Runs Duplicate every frame while autoUpdate is true; Duplicate can also be called directly.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class FakeUIDisplayDuplicator : MonoBehaviour
{
    public DisplayPartner[] displayPartners;
    public bool autoUpdate = true;

    public void Update()
    {
        if (autoUpdate) { Duplicate(); }
    }
    
    public void Duplicate()
    {
    }
}
