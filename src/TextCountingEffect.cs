/*
 * Animates a Text from startCount up to the number it currently shows. StartCountEffect takes that
 * number as the target, shows startCount and starts a coroutine that, after startDelay, updates
 * the text each frame and repeats a clip while counting.
 */
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextCountingEffect : MonoBehaviour
{
    public Text text;
    public int startCount;
    public int targetCount;
    public ClipVolumeData clipVolumeData;
    public float countingTime = 1.0f;
    public bool isCountingTimeBound = true;
    public float startDelay = 3.0f;

    private void Awake()
    {
        text = GetComponent<Text>();
    }

    private void Start()
    {
    }

    [Button]
    public void StartCountEffect()
    {
        Debug.Log("COUNTING");
        // int.Parse throws if the text is not a plain integer.
        targetCount = int.Parse(text.text);
        text.text = startCount.ToString();
        StartCoroutine(CountEffect());
    }

    IEnumerator CountEffect()
    {
        yield return new WaitForSeconds(startDelay);
        int currentCount = startCount;
        float currentTime = 0;
        float currentAudioTime = 0;

        // Mathf.Lerp clamps its fraction to 1, so after countingTime the count reaches targetCount
        // and the loop ends. An equal start and target skip the loop.
        while (currentCount != targetCount)
        {
            // play audio 
            if (clipVolumeData != null && currentAudioTime <= 0)
            {
                StaticAudioSource.Play(clipVolumeData);
                // The clip is replayed only after its length has elapsed.
                currentAudioTime = clipVolumeData.audioClip.length;
            }

            currentAudioTime -= Time.deltaTime;


            // From 0 to 100 over one second, the text shows 50 half a second in. The int cast
            // truncates.
            currentCount = (int)Mathf.Lerp(startCount, targetCount, currentTime / countingTime);
            currentTime += Time.deltaTime;
            text.text = currentCount.ToString();
            yield return new WaitForEndOfFrame();
        }
    }
}
