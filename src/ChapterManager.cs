using UnityEngine;

/// <summary>
/// Singleton of the overworld and battle scenes listing the chapters; chapters[n - 1] is chapter n.
/// </summary>
public class ChapterManager : MonoBehaviour
{
    public static ChapterManager instance;

    public ChapterInfo[] chapters;

    void Awake()
    {
        instance = this;
    }
}
