using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scenes
{
    /// <summary>
    /// Small helpers the scene builders share: plain objects, UI elements, blank art and animation
    /// clips. Scenes are built with the ordinary engine API; these only save repeating it.
    /// </summary>
    public static class Build
    {
        /// <summary>A new object under the parent (or at the root when the parent is null).</summary>
        public static GameObject Object(string name, Transform parent = null)
        {
            GameObject gameObject = new GameObject(name);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            return gameObject;
        }

        /// <summary>An object placed at a world position.</summary>
        public static GameObject Object(string name, Transform parent, Vector3 position)
        {
            GameObject gameObject = Object(name, parent);
            gameObject.transform.position = position;
            return gameObject;
        }

        /// <summary>A UI object (with a RectTransform) under the parent.</summary>
        public static GameObject Ui(string name, Transform parent)
        {
            GameObject gameObject = Object(name, parent);
            gameObject.AddComponent<RectTransform>();
            return gameObject;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent, Sprite sprite = null)
        {
            Image image = Ui(name, parent).AddComponent<Image>();
            image.sprite = sprite;
            return image;
        }

        /// <summary>A button with its image; the click calls the action.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick)
        {
            GameObject gameObject = Ui(name, parent);
            gameObject.AddComponent<Image>();
            Button button = gameObject.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        /// <summary>Blank art: a named empty sprite.</summary>
        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }

        /// <summary>A sprite renderer showing a blank sprite of that name.</summary>
        public static SpriteRenderer SpriteRenderer(string name, Transform parent)
        {
            SpriteRenderer renderer = Object(name, parent).AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite(name);
            return renderer;
        }

        /// <summary>Blank sound of the given length in seconds.</summary>
        public static AudioClip Sound(string name, float length)
        {
            return AudioClip.Create(name, Mathf.RoundToInt(length * 44100), 1, 44100, false);
        }

        /// <summary>The scene's music: a looping AudioSource on an object tagged "bgm", which the fades look up.</summary>
        public static void Music(string clipName, float length)
        {
            GameObject music = Object("Music");
            music.tag = "bgm";
            AudioSource source = music.AddComponent<AudioSource>();
            source.clip = Sound(clipName, length);
            source.loop = true;
        }

        /// <summary>An animation clip of that length with its events.</summary>
        public static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
        {
            AnimationClip clip = new AnimationClip { name = name, length = length };
            foreach (AnimationEvent animationEvent in events)
            {
                clip.AddEvent(animationEvent);
            }
            return clip;
        }

        /// <summary>An animation event calling the function at that time, with an optional object parameter.</summary>
        public static AnimationEvent Event(float time, string functionName, Object parameter = null)
        {
            return new AnimationEvent { time = time, functionName = functionName, objectReferenceParameter = parameter };
        }

        /// <summary>An animation event calling the function at that time with an int (or enum) parameter.</summary>
        public static AnimationEvent Event(float time, string functionName, int parameter)
        {
            return new AnimationEvent { time = time, functionName = functionName, intParameter = parameter };
        }
    }
}
