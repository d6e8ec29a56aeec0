using UnityEngine;

/// <summary>
/// Plays one-shot sounds from an AudioSource of its own, kept across scenes, so a sound started by
/// a menu that closes or a scene that unloads plays to its end.
/// </summary>
public static class StaticAudioSource
{
    private static AudioSource audioSource;

    public static void Play(ClipVolumeData clipVolumeData)
    {
        if (clipVolumeData == null || clipVolumeData.audioClip == null)
        {
            return;
        }

        if (audioSource == null)
        {
            GameObject sourceObject = new GameObject("Static Audio Source");
            Object.DontDestroyOnLoad(sourceObject);
            audioSource = sourceObject.AddComponent<AudioSource>();
        }

        audioSource.PlayOneShot(clipVolumeData.audioClip, clipVolumeData.volume);
    }
}
