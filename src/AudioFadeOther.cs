using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades the AudioSources whose GameObject carries a tag (the "bgm" music): down to silence, or
/// back up to the volume each had before it was faded down. The fade runs on an object of its own
/// kept across scenes, so a fade started just before a scene change goes on after the caller's
/// scene unloads (for the sources that remain, such as music kept across scenes). It runs on
/// unscaled time, so a paused game still fades.
/// </summary>
public class AudioFadeOther : MonoBehaviour
{
    private static AudioFadeOther runner;

    private Dictionary<AudioSource, float> volumesBeforeFade = new Dictionary<AudioSource, float>();
    private Dictionary<string, Coroutine> runningFades = new Dictionary<string, Coroutine>();

    /// <summary>
    /// start true fades the tagged sources down at fadeSpeed volume per second; false brings them
    /// back up. A new fade of a tag replaces the one running for it.
    /// </summary>
    public static void StartFade(bool start, float fadeSpeed, string tag)
    {
        if (runner == null)
        {
            GameObject runnerObject = new GameObject("Audio Fade Other");
            DontDestroyOnLoad(runnerObject);
            runner = runnerObject.AddComponent<AudioFadeOther>();
        }

        runner.BeginFade(start, fadeSpeed, tag);
    }

    void BeginFade(bool fadeOut, float fadeSpeed, string sourceTag)
    {
        string key = sourceTag == null ? string.Empty : sourceTag;
        Coroutine running;
        if (runningFades.TryGetValue(key, out running) && running != null)
        {
            StopCoroutine(running);
        }
        ForgetDestroyedSources();
        runningFades[key] = StartCoroutine(Fade(fadeOut, fadeSpeed, key));
    }

    /// <summary>
    /// Fades the sources tagged when it starts; sources of a scene loaded later keep their volume.
    /// </summary>
    IEnumerator Fade(bool fadeOut, float fadeSpeed, string sourceTag)
    {
        List<AudioSource> sources = GetTaggedSources(sourceTag);
        while (true)
        {
            float step = fadeSpeed > 0f ? fadeSpeed * Time.unscaledDeltaTime : float.MaxValue;
            bool done = true;

            for (int i = 0; i < sources.Count; i++)
            {
                // A source whose scene has unloaded is gone; the others go on fading.
                if (sources[i] != null && !FadeSource(sources[i], fadeOut, step))
                {
                    done = false;
                }
            }

            if (done)
            {
                runningFades.Remove(sourceTag);
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Moves one source a step toward its target; true once it is there.
    /// </summary>
    bool FadeSource(AudioSource source, bool fadeOut, float step)
    {
        float target;
        if (fadeOut)
        {
            if (!volumesBeforeFade.ContainsKey(source))
            {
                volumesBeforeFade[source] = source.volume;
            }
            target = 0f;
        }
        else
        {
            // A source never faded down is already at its own volume.
            if (!volumesBeforeFade.TryGetValue(source, out target))
            {
                return true;
            }
        }

        source.volume = Mathf.MoveTowards(source.volume, target, step);
        if (source.volume != target)
        {
            return false;
        }

        if (!fadeOut)
        {
            volumesBeforeFade.Remove(source);
        }
        return true;
    }

    static List<AudioSource> GetTaggedSources(string sourceTag)
    {
        List<AudioSource> tagged = new List<AudioSource>();
        AudioSource[] sources = FindObjectsOfType<AudioSource>();
        for (int i = 0; i < sources.Length; i++)
        {
            if (sources[i].gameObject.tag == sourceTag)
            {
                tagged.Add(sources[i]);
            }
        }
        return tagged;
    }

    void ForgetDestroyedSources()
    {
        List<AudioSource> destroyed = new List<AudioSource>();
        foreach (AudioSource source in volumesBeforeFade.Keys)
        {
            if (source == null)
            {
                destroyed.Add(source);
            }
        }
        for (int i = 0; i < destroyed.Count; i++)
        {
            volumesBeforeFade.Remove(destroyed[i]);
        }
    }
}
