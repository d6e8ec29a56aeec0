/*
 * On the first SetEffectColor call, loads the "Fade Effect" prefab from Resources and instantiates
 * it, keeping its FadeEffect component. The colour is then set on that component's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeEffect : MonoBehaviour
{
    static FadeEffect instance;

    public Image imageEffect;

    const string FADE_EFFECT_RESOURCES_PATH = "Fade Effect";

    public static void SetEffectColor(Color color)
    {
        if (instance == null) { CreateInstance(); }

        instance.imageEffect.color = color;
    }

    static void CreateInstance()
    {
        GameObject prefab = Resources.Load<GameObject>(FADE_EFFECT_RESOURCES_PATH);
        GameObject fadeEffect = Instantiate(prefab);
        instance = fadeEffect.GetComponent<FadeEffect>();
    }
}
