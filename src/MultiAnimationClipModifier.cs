using UnityEngine;

/// <summary>
/// An animation made of consecutive clips (segments, e.g. a special's start, loop and end),
/// all played at the modifier's speed.
/// </summary>
[System.Serializable]
public class MultiAnimationClipModifier
{
    /// <summary>
    /// The segments in play order.
    /// </summary>
    public AnimationClip[] clips = new AnimationClip[0];

    /// <summary>
    /// Playback speed of every segment: 2 plays them in half their length.
    /// </summary>
    public float speed = 1f;

    /// <summary>
    /// Length of all segments at the modifier's speed.
    /// </summary>
    public float GetModifiedLength()
    {
        return GetModifiedLength(0, clips.Length);
    }

    /// <summary>
    /// Length of the segments from startIndex up to, not including, endIndex at the modifier's
    /// speed: (0, 2) is the first two segments. Indexes outside the array are clamped; missing
    /// clips count as zero.
    /// </summary>
    public float GetModifiedLength(int startIndex, int endIndex)
    {
        int start = Mathf.Clamp(startIndex, 0, clips.Length);
        int end = Mathf.Clamp(endIndex, 0, clips.Length);
        float total = 0f;

        for (int i = start; i < end; i++)
        {
            if (clips[i] != null)
            {
                total += clips[i].length;
            }
        }

        if (speed <= 0f)
        {
            return total;
        }

        return total / speed;
    }
}
