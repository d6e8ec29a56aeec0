using UnityEngine;

/// <summary>
/// A sound and the volume it plays at.
/// </summary>
[System.Serializable]
public class ClipVolumeData
{
    public AudioClip audioClip;
    [Range(0f, 1f)]
    public float volume = 1f;
}
