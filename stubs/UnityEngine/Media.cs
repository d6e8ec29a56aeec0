// A plain stand-in for the Unity engine (not Unity itself): sprites and renderers (placeholders with names), audio
// (played clips are printed), Gizmos and IMGUI (they draw nothing).
using System;

namespace UnityEngine
{
    /// <summary>A placeholder picture: only its name matters (new Sprite { name = "coin" }).</summary>
    public class Sprite : Object
    {
        public Sprite() { }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples;
        [SerializeField] int m_Channels;
        [SerializeField] int m_Frequency;

        AudioClip() { }

        /// <summary>A silent clip: length = lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
    }

    /// <summary>Playing a clip prints "[sound] name".</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }

        bool CanPlay => enabled && go.activeInHierarchy && go.scene != null && go.scene.loaded;

        public void Play()
        {
            if (m_Clip == null || !CanPlay) return;
            Record(m_Clip);
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// volumeScale is ignored, and so is volume: the stub only prints the clip's name, while
        /// Unity plays the clip at volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay) return;
            Record(clip);
        }

        static void Record(AudioClip clip)
        {
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
