// A plain stand-in for the Unity engine (not Unity itself): Input (fed by EngineHost), Screen, Camera, Application,
// PlayerPrefs, JsonUtility, Resources, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        /// <summary>Screen pixels.</summary>
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        Mouse0 = 323
    }

    /// <summary>Touches and keys given by EngineHost: a touch is Began on the frame after TouchDown, Moved on frames it
    /// moved, Stationary while held, Ended on the frame after TouchUp, then gone. Finger 0 also drives mouse button 0.</summary>
    public static class Input
    {
        sealed class Finger
        {
            public int id;
            public Vector2 position;
            public Vector2 previous;
            public TouchPhase phase;
        }

        struct TouchEvent
        {
            public int id;
            public int kind; // 0 down, 1 move, 2 up
            public Vector2 position;
        }

        static readonly List<Finger> fingers = new List<Finger>();
        static List<TouchEvent> queue = new List<TouchEvent>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static bool mouseDown, mouseHeld, mouseUp;
        static Vector3 s_MousePosition;

        internal static void Queue(int id, int kind, Vector2 position) => queue.Add(new TouchEvent { id = id, kind = kind, position = position });

        internal static void ResetState()
        {
            fingers.Clear(); queue.Clear(); pendingKeys.Clear(); keys.Clear();
            s_Touches = new Touch[0];
            mouseDown = mouseHeld = mouseUp = false;
            s_MousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            fingers.RemoveAll(f => f.phase == TouchPhase.Ended);
            foreach (Finger f in fingers) { f.previous = f.position; f.phase = TouchPhase.Stationary; }
            List<TouchEvent> later = new List<TouchEvent>();
            HashSet<int> deferred = new HashSet<int>();
            foreach (TouchEvent e in queue)
            {
                Finger f = fingers.Find(x => x.id == e.id);
                if (deferred.Contains(e.id) || (e.kind == 2 && f != null && f.phase == TouchPhase.Began) || (e.kind == 0 && f != null && f.phase == TouchPhase.Ended))
                {
                    // A finger shows each phase for at least one frame: the rest of its events wait for the next frame.
                    deferred.Add(e.id);
                    later.Add(e);
                    continue;
                }
                if (e.kind == 0 && f == null) fingers.Add(new Finger { id = e.id, position = e.position, previous = e.position, phase = TouchPhase.Began });
                else if (e.kind == 1 && f != null && f.phase != TouchPhase.Ended)
                {
                    f.position = e.position;
                    if (f.phase != TouchPhase.Began && f.position != f.previous) f.phase = TouchPhase.Moved;
                }
                else if (e.kind == 2 && f != null) f.phase = TouchPhase.Ended;
            }
            queue = later;
            s_Touches = new Touch[fingers.Count];
            for (int i = 0; i < fingers.Count; i++)
            {
                Finger f = fingers[i];
                s_Touches[i] = new Touch { fingerId = f.id, position = f.position, phase = f.phase };
            }
            Finger f0 = fingers.Find(x => x.id == 0);
            mouseDown = f0 != null && f0.phase == TouchPhase.Began;
            mouseUp = f0 != null && f0.phase == TouchPhase.Ended;
            mouseHeld = f0 != null && f0.phase != TouchPhase.Ended;
            if (f0 != null) s_MousePosition = f0.position;
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static int touchCount => s_Touches.Length;
        public static Vector3 mousePosition => s_MousePosition;
        /// <summary>
        /// Only button 0 exists here, driven by finger 0. Any other button number always gives
        /// false, whereas Unity reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        /// <summary>
        /// Keys last a single frame here, so GetKey gives the same answer as GetKeyDown. In Unity,
        /// GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080, whatever the display. Unity reports the real window
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Orthographic, looking down -z without rotation: world = position + (pixel - centre) * (2 * orthographicSize / Screen.height).</summary>
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();

        [SerializeField] float m_OrthographicSize = 5f;

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        /// <summary>
        /// Always true here, with no way to switch to perspective, unlike Unity's Camera.
        /// </summary>
        public bool orthographic => true;
        public float aspect => (float)Screen.width / Screen.height;

        internal override void OnCreated() => all.Add(this);

        /// <summary>The first enabled Camera tagged "MainCamera" on an active object of a loaded scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in all)
                {
                    if (!c.destroyed && c.enabled && c.go.activeInHierarchy && c.go.scene != null && c.go.scene.loaded && c.go.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        float PixelSize => 2f * m_OrthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = PixelSize;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = PixelSize;
            return new Vector3((position.x - c.x) / k + Screen.width / 2f, (position.y - c.y) / k + Screen.height / 2f, position.z - c.z);
        }
    }

    public static class Application
    {
        /// <summary>The folder named by the environment variable GAME_DATA_PATH (read each time), else "Game" under the local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game") : path;
            }
        }
    }

    /// <summary>Kept in playerprefs.json in Application.persistentDataPath: read on first use (again after EngineHost.Reset), written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, int> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath)) : null;
                    s_Values = s_Values ?? new Dictionary<string, int>();
                }
                return s_Values;
            }
        }

        internal static void Unload() { s_Values = null; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        /// <summary>
        /// Every change is written to disk at once. Unity keeps changes in memory until Save or
        /// quit. Only int values are kept here; there is no float or string storage.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    /// <summary>Through Newtonsoft.Json, with Unity's rules: public and [SerializeField] fields, no properties; object references are left out.</summary>
    public static class JsonUtility
    {
        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> list = new List<MemberInfo>();
                foreach (FieldInfo f in Engine.SerializedFields(objectType))
                {
                    Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                    if (!typeof(Object).IsAssignableFrom(t)) list.Add(f);
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    /// <summary>What EngineHost.RegisterResource registered under the path (a prefab's component when T is a component type).</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (!Engine.resources.TryGetValue(path, out Object o) || o == null) return null;
            if (o is T t) return t;
            return o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
        }

        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object o) ? o : null;
    }

    /// <summary>Prints to standard output: Log as is, LogWarning as "Warning: ...". LogError is an error like a script's exception:
    /// printed as "ERROR: ..." and counted in EngineHost.ErrorCount.</summary>
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Engine.EngineError(Text(message));
    }
}
