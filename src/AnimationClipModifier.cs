using UnityEngine;

/// <summary>
/// A clip played at a modified speed; its desired duration is the clip's length at that speed.
/// </summary>
[System.Serializable]
public class AnimationClipModifier
{
    public AnimationClip clip;

    /// <summary>
    /// Playback speed of the clip: 2 plays it in half its length, 0.5 in twice its length.
    /// </summary>
    public float speed = 1f;

    /// <summary>
    /// The clip's length at the modifier's speed; 0 without a clip. A speed of zero or below
    /// counts as normal speed.
    /// </summary>
    public float GetDesiredDuration()
    {
        if (clip == null)
        {
            return 0f;
        }

        if (speed <= 0f)
        {
            return clip.length;
        }

        return clip.length / speed;
    }
}
