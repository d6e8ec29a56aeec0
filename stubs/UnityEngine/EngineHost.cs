// A plain stand-in for the Unity engine (not Unity itself): the host API (EngineHost), the frame loop and lifecycle,
// scenes, Instantiate / Destroy, coroutines, invokes and Time.
//
// How src/Scenes builds things with it:
//  - EngineHost.RegisterScene(name, build): build runs when the scene loads (start of the frame after LoadScene).
//    new GameObject(...) made during build belongs to that scene; AddComponent runs no Awake/OnEnable until build
//    returns, so the builder sets fields after AddComponent. Then Awake + OnEnable run for every active object of the
//    scene (hierarchy order), Start before each one's first Update, then SceneManager.sceneLoaded fires.
//  - RectTransform: call go.AddComponent<RectTransform>() FIRST (it replaces the object's Transform, as in Unity; a
//    reference to the old Transform taken before is stale), or use new GameObject(name, typeof(RectTransform)).
//    Adding a UI Graphic / Selectable / Canvas / ScrollRect / CanvasScaler does it too (RequireComponent, as in Unity).
//  - Prefabs: EngineHost.CreatePrefab(name) returns an asset root (never in a scene, no messages); for a child, make
//    new GameObject(name) and child.transform.SetParent(prefab.transform, false). Build prefabs in GameScenes.Register
//    (before any scene is loaded nothing wakes) or inside a scene's build; at run time a new object outside a build is
//    in the active scene and AddComponent wakes it at once, as in Unity, so there parent it before adding components.
//    Object.Instantiate(prefab or one of its components) clones the hierarchy into the active scene: serialized fields
//    (public or [SerializeField], of Unity-serializable types) are copied, references into the hierarchy re-pointed,
//    [Serializable] classes, arrays and lists copied by value, assets and outside objects shared; other fields keep
//    the values the class's constructor gives them, as in Unity. Button.onClick listeners that are methods of an
//    object of the hierarchy are re-pointed at the clone (like Unity's persistent listeners).
//  - Camera.main: the first enabled Camera on an active object tagged "MainCamera" (set go.tag = "MainCamera").
//  - Physics: Rigidbody2D has no gravity (as with gravityScale 0); solids are not pushed apart, they only get the
//    OnCollision messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: scenes, resources, prefabs, frames, input, clicks and what the screen shows.</summary>
    public static class EngineHost
    {
        /// <summary>Drops every object, scene, registered scene, resource, coroutine, invoke, input and error; Time.time = 0,
        /// timeScale = 1; PlayerPrefs reloaded from the data folder on next use.</summary>
        public static void Reset() => Engine.Reset();

        /// <summary>Build index = order of registration.</summary>
        public static void RegisterScene(string name, Action build) => Engine.registered.Add(new Engine.RegisteredScene { name = name, build = build });

        public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }

        /// <summary>An asset root: never in a scene, gets no messages; objects parented under it are asset objects too.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name, new Transform());
            Engine.prefabs.Add(go);
            return go;
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Frame() => Engine.Frame();

        public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

        /// <summary>Frames of 1/60 s for that long.</summary>
        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds * 60f - 1e-3f));

        public static void TouchDown(int id, float x, float y) => Input.Queue(id, 0, new Vector2(x, y));
        public static void TouchMove(int id, float x, float y) => Input.Queue(id, 1, new Vector2(x, y));
        public static void TouchUp(int id) => Input.Queue(id, 2, Vector2.zero);

        /// <summary>Held for the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        /// <summary>A UI click on the active object at that "/" path: the first object from it upwards with an enabled
        /// IPointerClickHandler gets OnPointerClick (an interactable Button invokes onClick). False when not found.</summary>
        public static bool Click(string path)
        {
            GameObject go = Engine.FindByPath(path);
            if (go == null) return false;
            Camera cam = Camera.main;
            Vector2 at = go.transform is RectTransform || cam == null ? (Vector2)go.transform.position : (Vector2)cam.WorldToScreenPoint(go.transform.position);
            PointerEventData data = new PointerEventData { position = at, pressPosition = at };
            for (Transform t = go.transform; t != null; t = t.parentT)
            {
                bool handled = false;
                foreach (Component c in t.go.components.ToArray())
                {
                    if (!(c is IPointerClickHandler h) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                    handled = true;
                    data.pointerPress = t.go;
                    try { h.OnPointerClick(data); }
                    catch (Exception e) { Engine.Report(e); }
                }
                if (handled) break;
            }
            return true;
        }

        /// <summary>One line per shown thing, hierarchy order over loaded scenes (DontDestroyOnLoad last):
        /// "path: Text \"...\"", "path: Image sprite[ fill 0.50]", "path: Button interactable|not interactable",
        /// "path: Sprite sprite at (x, y)". A missing sprite shows as "(none)".</summary>
        public static string DescribeScreen()
        {
            StringBuilder sb = new StringBuilder();
            Engine.ForEachLive(go =>
            {
                foreach (Component c in go.components)
                {
                    string what = null;
                    if (c is Text text && text.enabled) what = "Text \"" + (text.text ?? "").Replace("\n", "\\n") + "\"";
                    else if (c is Image image && image.enabled) what = "Image " + SpriteName(image.sprite) + (image.fillAmount != 1f ? " fill " + image.fillAmount.ToString("0.00") : "");
                    else if (c is Button button && button.enabled) what = "Button " + (button.interactable ? "interactable" : "not interactable");
                    else if (c is SpriteRenderer sr && sr.enabled) what = "Sprite " + SpriteName(sr.sprite) + " at (" + sr.transform.position.x.ToString("0.00") + ", " + sr.transform.position.y.ToString("0.00") + ")";
                    if (what != null) sb.Append(Engine.PathOf(go)).Append(": ").Append(what).Append('\n');
                }
                return false;
            });
            return sb.ToString();
        }

        static string SpriteName(Sprite s) => s == null ? "(none)" : s.name;

        /// <summary>Exceptions from scripts, errors the engine reports (like a missing Invoke method) and Debug.LogError calls, printed and counted.</summary>
        public static int ErrorCount => Engine.errorCount;

        /// <summary>The active object at that "/" path (as GameObject.Find), or null.</summary>
        public static GameObject FindActive(string path) => Engine.FindByPath(path);
    }

    /// <summary>The engine's internals: scenes, lifecycle, messages, coroutines, invokes, clones, destroys.</summary>
    internal static class Engine
    {
        internal sealed class SceneData
        {
            public string name;
            public int buildIndex;
            public bool loaded;
            public readonly List<Transform> roots = new List<Transform>();
        }

        internal sealed class RegisteredScene
        {
            public string name;
            public Action build;
        }

        internal sealed class Msg
        {
            public MethodInfo method;
            public int argc;
            public Type paramType;
        }

        /// <summary>The messages one script type answers (most-derived declaration), cached per type.</summary>
        internal sealed class Messages
        {
            public Msg awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy, onGUI;
            public Msg triggerEnter, triggerExit, collisionEnter, collisionExit;
            readonly Dictionary<string, Msg> named = new Dictionary<string, Msg>();
            readonly Type type;

            public Messages(Type t)
            {
                type = t;
                awake = Named("Awake"); onEnable = Named("OnEnable"); start = Named("Start");
                update = Named("Update"); fixedUpdate = Named("FixedUpdate"); lateUpdate = Named("LateUpdate");
                onDisable = Named("OnDisable"); onDestroy = Named("OnDestroy"); onGUI = Named("OnGUI");
                triggerEnter = Named("OnTriggerEnter2D"); triggerExit = Named("OnTriggerExit2D");
                collisionEnter = Named("OnCollisionEnter2D"); collisionExit = Named("OnCollisionExit2D");
            }

            /// <summary>The instance method of that name with 0 or 1 parameter, public or private, on the most-derived class declaring it.</summary>
            public Msg Named(string name)
            {
                if (named.TryGetValue(name, out Msg m)) return m;
                for (Type x = type; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                {
                    foreach (MethodInfo mi in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                        ParameterInfo[] ps = mi.GetParameters();
                        if (ps.Length > 1) continue;
                        if (m == null || ps.Length < m.argc) m = new Msg { method = mi, argc = ps.Length, paramType = ps.Length == 1 ? ps[0].ParameterType : null };
                    }
                }
                named[name] = m;
                return m;
            }
        }

        sealed class PendingLoad
        {
            public RegisteredScene scene;
            public LoadSceneMode mode;
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string name;
            public double at;
            public float repeat; // < 0: once
            public bool cancelled;
        }

        internal static readonly List<RegisteredScene> registered = new List<RegisteredScene>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<SceneData> scenes = new List<SceneData>(); // loaded scenes in load order (not DontDestroyOnLoad)
        internal static SceneData activeScene;
        internal static SceneData buildingScene;
        internal static SceneData dontDestroyScene;
        internal static int errorCount;

        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> fixedUpdaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> guiUsers = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static bool anyDestroyed;
        static double fixedAccumulator;

        static Engine() { Reset(); }

        internal static void Reset()
        {
            foreach (SceneData s in AllScenes()) foreach (Transform t in s.roots) MarkDestroyed(t);
            foreach (GameObject p in prefabs) MarkDestroyed(p.m_Transform);
            registered.Clear(); resources.Clear(); prefabs.Clear(); scenes.Clear(); pendingLoads.Clear();
            updaters.Clear(); fixedUpdaters.Clear(); lateUpdaters.Clear(); guiUsers.Clear(); pendingStart.Clear();
            coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            errorCount = 0; anyDestroyed = false; fixedAccumulator = 0;
            Time.s_Time = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
            Time.deltaTime = 0f; Time.unscaledDeltaTime = 0f; Time.frameCount = 0;
            Physics2D.ResetState(); Animator.all.Clear(); Camera.all.Clear(); Input.ResetState(); PlayerPrefs.Unload();
            SceneManager.ClearHandlers();
            buildingScene = null;
            dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            activeScene = new SceneData { name = "", buildIndex = -1 }; // holds what is made before the first load; never wakes
            scenes.Add(activeScene);
        }

        static IEnumerable<SceneData> AllScenes()
        {
            foreach (SceneData s in scenes) yield return s;
            if (dontDestroyScene != null) yield return dontDestroyScene;
        }

        static void MarkDestroyed(Transform t)
        {
            t.go.destroyed = true;
            t.go.live = false;
            foreach (Component c in t.go.components) c.destroyed = true;
            foreach (Transform child in t.children) MarkDestroyed(child);
        }

        // ---------------- frame loop ----------------

        internal static void Frame()
        {
            Time.frameCount++;
            LoadPendingScenes();
            Input.BeginFrame();
            // Every frame lasts exactly 1/60 s in this stub, unlike Unity, where unscaledDeltaTime
            // is the real time the last frame took.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.s_Time += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            RunStarts();
            fixedAccumulator += frameDelta;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Only deltaTime switches to the fixed step during FixedUpdate in this stub, and
                // Time.time keeps the frame's time, unlike Unity, where Time.time read in
                // FixedUpdate gives Time.fixedTime.
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                RunMessage(fixedUpdaters, m => m.fixedUpdate);
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            RunMessage(updaters, m => m.update);
            RunInvokes();
            RunCoroutines(false);
            RunMessage(lateUpdaters, m => m.lateUpdate);
            Animator.UpdateAll(Time.deltaTime);
            RunMessage(guiUsers, m => m.onGUI);
            RunCoroutines(true);
            ProcessDestroys();
        }

        internal static Messages MessagesOf(Type t)
        {
            if (!messages.TryGetValue(t, out Messages m)) messages[t] = m = new Messages(t);
            return m;
        }

        static void RunMessage(List<MonoBehaviour> list, Func<Messages, Msg> which)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = list[i];
                if (mb.destroyed || !mb.enabledState || !mb.started) continue;
                Call(mb, which(MessagesOf(mb.GetType())), null);
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.destroyed || mb.started || !mb.enabledState) continue;
                    mb.started = true;
                    Msg start = MessagesOf(mb.GetType()).start;
                    if (start == null) continue;
                    object r = Call(mb, start, null);
                    if (r is IEnumerator e) StartCoroutine(mb, e, "Start");
                }
            }
        }

        /// <summary>Calls a script method; an exception is printed and counted, and the frame goes on.</summary>
        internal static object Call(MonoBehaviour target, Msg m, object arg)
        {
            try
            {
                return m.method.Invoke(target, m.argc == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string first = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            errorCount++;
            Console.WriteLine("ERROR: " + e.GetType().Name + ": " + e.Message + (first.Length > 0 ? " [" + first + "]" : ""));
        }

        internal static void EngineError(string message)
        {
            errorCount++;
            Console.WriteLine("ERROR: " + message);
        }

        // ---------------- activation ----------------

        /// <summary>Brings an object and its children in line with whether they are active in a loaded scene:
        /// Awake + OnEnable on the way in, OnDisable (and coroutines stopped) on the way out.</summary>
        internal static void Refresh(GameObject go)
        {
            Transform p = go.m_Transform.parentT;
            bool should = go.m_ActiveSelf && !go.dying && !go.destroyed && (p == null ? go.scene != null && go.scene.loaded : p.go.live);
            if (should == go.live) return;
            go.live = should;
            foreach (Component c in go.components.ToArray())
            {
                if (go.live != should) return;
                if (c.destroyed) continue;
                if (should) ActivateComponent(c);
                else DisableComponent(c, true);
            }
            foreach (Transform child in go.m_Transform.children.ToArray()) Refresh(child.go);
        }

        internal static void ActivateComponent(Component c)
        {
            if (!(c is Behaviour b)) return;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && !mb.awoken)
            {
                mb.awoken = true;
                Messages m = MessagesOf(mb.GetType());
                if (m.update != null) updaters.Add(mb);
                if (m.fixedUpdate != null) fixedUpdaters.Add(mb);
                if (m.lateUpdate != null) lateUpdaters.Add(mb);
                if (m.onGUI != null) guiUsers.Add(mb);
                if (m.awake != null) Call(mb, m.awake, null);
                if (!b.go.live || b.destroyed) return;
            }
            if (!b.enabled || b.enabledState) return;
            b.enabledState = true;
            if (mb == null) { b.EngineEnable(); return; }
            Msg onEnable = MessagesOf(mb.GetType()).onEnable;
            if (onEnable != null) Call(mb, onEnable, null);
            if (!mb.started) pendingStart.Add(mb);
        }

        internal static void DisableComponent(Component c, bool objectGoesInactive)
        {
            if (c is Behaviour b && b.enabledState)
            {
                b.enabledState = false;
                if (b is MonoBehaviour m)
                {
                    Msg onDisable = MessagesOf(m.GetType()).onDisable;
                    if (onDisable != null) Call(m, onDisable, null);
                }
                else b.EngineDisable();
            }
            if (objectGoesInactive && c is MonoBehaviour mb) StopCoroutines(mb, x => true);
        }

        /// <summary>Sends a physics message (trigger / collision) to every script on the object, enabled or not, as Unity does.</summary>
        internal static void SendPhysicsMessage(GameObject go, Func<Messages, Msg> which, object arg)
        {
            if (!go.live) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !go.live) continue;
                Msg m = which(MessagesOf(mb.GetType()));
                if (m != null) Call(mb, m, arg);
            }
        }

        // ---------------- hierarchy ----------------

        internal static void PlaceNew(GameObject go)
        {
            SceneData s = buildingScene ?? activeScene ?? (scenes.Count > 0 ? scenes[0] : dontDestroyScene);
            go.scene = s;
            s.roots.Add(go.m_Transform);
            Refresh(go);
        }

        static void SetScene(Transform t, SceneData s)
        {
            t.go.scene = s;
            foreach (Transform c in t.children) SetScene(c, s);
        }

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, t.parentT)) return;
            for (Transform x = parent; x != null; x = x.parentT)
            {
                if (ReferenceEquals(x, t)) { Debug.LogWarning("Cannot make " + t.name + " a child of its own descendant."); return; }
            }
            Vector3 wp = t.position, ws = t.lossyScale;
            Quaternion wr = t.rotation;
            t.Siblings?.Remove(t);
            t.parentT = parent;
            SceneData s;
            if (parent != null)
            {
                parent.children.Add(t);
                s = parent.go.scene;
            }
            else
            {
                s = t.go.scene ?? buildingScene ?? activeScene;
                s.roots.Add(t);
            }
            SetScene(t, s);
            if (worldPositionStays)
            {
                t.position = wp;
                t.rotation = wr;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                t.m_LocalScale = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
            }
            Refresh(t.go);
        }

        internal static RectTransform MakeRectTransform(GameObject go)
        {
            if (go.m_Transform is RectTransform r) return r;
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform { go = go, parentT = old.parentT, children = old.children };
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            foreach (Transform c in rt.children) c.parentT = rt;
            List<Transform> siblings = old.Siblings;
            if (siblings != null) siblings[siblings.IndexOf(old)] = rt;
            go.components[go.components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            rt.localPosition = old.m_LocalPosition;
            old.destroyed = true;
            return rt;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (Object.IsNull(go)) return;
            if (go.m_Transform.parentT != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.scene == null || go.scene == dontDestroyScene) return;
            go.scene.roots.Remove(go.m_Transform);
            dontDestroyScene.roots.Add(go.m_Transform);
            SetScene(go.m_Transform, dontDestroyScene);
        }

        /// <summary>Visits the objects active in the hierarchy of the loaded scenes, in hierarchy order (also those whose Awake
        /// has not run yet while a scene is being woken, as Unity finds them); stops when visit returns true.</summary>
        internal static void ForEachLive(Func<GameObject, bool> visit)
        {
            foreach (SceneData s in AllScenes())
            {
                if (!s.loaded) continue;
                for (int i = 0; i < s.roots.Count; i++)
                {
                    if (Walk(s.roots[i], visit)) return;
                }
            }
        }

        static bool Walk(Transform t, Func<GameObject, bool> visit)
        {
            if (!t.go.m_ActiveSelf || t.go.dying || t.go.destroyed) return false;
            if (visit(t.go)) return true;
            for (int i = 0; i < t.children.Count; i++)
            {
                if (Walk(t.children[i], visit)) return true;
            }
            return false;
        }

        internal static GameObject FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            GameObject found = null;
            ForEachLive(go =>
            {
                Transform t = go.m_Transform;
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    if (t == null || t.go.name != parts[i]) return false;
                    t = t.parentT;
                }
                if (rooted && t != null) return false;
                found = go;
                return true;
            });
            return found;
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.m_Transform.parentT; t != null; t = t.parentT) path = t.go.name + "/" + path;
            return path;
        }

        // ---------------- Instantiate ----------------

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> kv in map)
            {
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.m_Transform;
            Transform st = source.m_Transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
                SetScene(t, parent.go.scene);
            }
            else
            {
                SceneData s = buildingScene ?? activeScene;
                SetScene(t, s);
                s.roots.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if ((parent == null && st.parentT != null) || (parent != null && worldPositionStays))
            {
                t.position = st.position;
                t.rotation = st.rotation;
            }
            Refresh(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)Activator.CreateInstance(source.m_Transform.GetType(), true);
            GameObject go = new GameObject(source.name, t) { m_ActiveSelf = source.m_ActiveSelf, m_Tag = source.m_Tag, m_Layer = source.m_Layer };
            map[source] = go;
            map[source.m_Transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                n.OnCreated();
                map[c] = n;
            }
            foreach (Transform child in source.m_Transform.children)
            {
                GameObject cc = CloneTree(child.go, map);
                cc.m_Transform.parentT = t;
                t.children.Add(cc.m_Transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes: public or [SerializeField], not static / readonly / [NonSerialized], of a serializable type.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type x = type; x != null && x != typeof(object); x = x.BaseType)
            {
                foreach (FieldInfo f in x.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray ? ft.GetArrayRank() == 1 && IsSerializableElement(ft.GetElementType())
                        : IsList(ft) ? IsSerializableElement(ft.GetGenericArguments()[0]) : IsSerializableElement(ft))
                    {
                        list.Add(f);
                    }
                }
            }
            return serializedFields[type] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is UnityEngine.Events.UnityEventBase ue) return ue.CloneFor(map);
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && IsList(t))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list) n.Add(CloneValue(e, map, depth + 1));
                return n;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        /// <summary>Maps a reference through a clone map (for event listeners): the clone when it is one of the copied objects.</summary>
        internal static object Remap(object target, Dictionary<Object, Object> map) => target is Object o && map.TryGetValue(o, out Object c) ? c : target;

        // ---------------- Destroy ----------------

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            if (!anyDestroyed) return;
            anyDestroyed = false;
            Predicate<MonoBehaviour> gone = mb => mb.destroyed;
            updaters.RemoveAll(gone); fixedUpdaters.RemoveAll(gone); lateUpdaters.RemoveAll(gone); guiUsers.RemoveAll(gone); pendingStart.RemoveAll(gone);
            invokes.RemoveAll(e => e.cancelled || e.target.destroyed);
            coroutines.RemoveAll(c => c.done);
            Physics2D.Compact(); Animator.all.RemoveAll(a => a.destroyed); Camera.all.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            anyDestroyed = true;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) EngineError("A Transform can't be destroyed by itself; destroy its GameObject.");
            else if (obj is Component c)
            {
                DisableComponent(c, true);
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Msg onDestroy = MessagesOf(mb.GetType()).onDestroy;
                    if (onDestroy != null) Call(mb, onDestroy, null);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            SetDying(go.m_Transform);
            Refresh(go);
            CallOnDestroy(go.m_Transform);
            go.m_Transform.Siblings?.Remove(go.m_Transform);
            if (go.m_Transform.parentT == null) prefabs.Remove(go);
            MarkDestroyed(go.m_Transform);
        }

        static void SetDying(Transform t)
        {
            t.go.dying = true;
            foreach (Transform c in t.children) SetDying(c);
        }

        static void CallOnDestroy(Transform t)
        {
            foreach (Component c in t.go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    Msg onDestroy = MessagesOf(mb.GetType()).onDestroy;
                    if (onDestroy != null) Call(mb, onDestroy, null);
                }
            }
            foreach (Transform child in t.children.ToArray()) CallOnDestroy(child);
        }

        // ---------------- scenes ----------------

        internal static void LoadScene(string name, int index, LoadSceneMode mode)
        {
            RegisteredScene r = name != null ? registered.Find(x => x.name == name) : index >= 0 && index < registered.Count ? registered[index] : null;
            if (r == null)
            {
                EngineError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoads.Add(new PendingLoad { scene = r, mode = mode });
        }

        static void LoadPendingScenes()
        {
            if (pendingLoads.Count == 0) return;
            PendingLoad[] loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (PendingLoad p in loads)
            {
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (SceneData old in scenes.ToArray())
                    {
                        foreach (Transform root in old.roots.ToArray()) DestroyNow(root.go);
                        old.loaded = false;
                        scenes.Remove(old);
                    }
                    activeScene = null;
                }
                SceneData s = new SceneData { name = p.scene.name, buildIndex = registered.IndexOf(p.scene) };
                scenes.Add(s);
                if (activeScene == null) activeScene = s;
                buildingScene = s;
                try { p.scene.build(); }
                catch (Exception e) { Report(e); }
                buildingScene = null;
                s.loaded = true;
                foreach (Transform root in s.roots.ToArray()) Refresh(root.go);
                SceneManager.RaiseLoaded(new Scene(s), p.mode);
            }
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Report(new NullReferenceException("routine is null")); return null; }
            if (!owner.go.live)
            {
                EngineError("No coroutine can start on '" + owner.name + "': its GameObject is not active.");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner) && !c.done && which(c)) c.done = true;
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.go.live) { c.done = true; return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = y;
                c.resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) c.until = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done) continue;
                object y = c.wait;
                bool ready = endOfFrame ? y is WaitForEndOfFrame
                    : y is WaitForEndOfFrame ? false
                    : y is WaitForSeconds ? Time.s_Time >= c.until - 1e-6
                    : y is Coroutine other ? other.done
                    : Time.frameCount >= c.resumeFrame;
                if (ready) Step(c);
            }
            coroutines.RemoveAll(x => x.done);
        }

        // ---------------- invokes ----------------

        internal static void AddInvoke(MonoBehaviour target, string name, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, name = name, at = Time.s_Time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string name)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.target, target) && (name == null || e.name == name)) e.cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour target, string name)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (!e.cancelled && ReferenceEquals(e.target, target) && (name == null || e.name == name)) return true;
            }
            return false;
        }

        static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                InvokeEntry e = invokes[i];
                if (e.cancelled) continue;
                if (e.target.destroyed) { e.cancelled = true; continue; }
                if (Time.s_Time + 1e-6 < e.at) continue;
                if (e.repeat < 0f) e.cancelled = true;
                else e.at += e.repeat;
                Msg m = MessagesOf(e.target.GetType()).Named(e.name);
                if (m == null || m.argc != 0) EngineError("Invoke found no method " + e.target.GetType().Name + "." + e.name + " without parameters to call.");
                else Call(e.target, m, null);
            }
            invokes.RemoveAll(x => x.cancelled);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int resumeFrame;
        internal double until;
        internal bool done;

        internal Coroutine() { }
    }

    /// <summary>Waits that many seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes at the end of the frame, after LateUpdate and the animators.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        internal static double s_Time;
        static float s_TimeScale = 1f;

        /// <summary>Scaled time at the start of this frame.</summary>
        public static float time => (float)s_Time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal readonly Engine.SceneData data;

        internal Scene(Engine.SceneData data) { this.data = data; }

        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
    }

    /// <summary>Loads happen at the start of the next frame, as in Unity; Single destroys every object not kept by DontDestroyOnLoad.</summary>
    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, -1, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName, -1, mode);
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(null, sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.LoadScene(null, sceneBuildIndex, mode);

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        internal static void ClearHandlers() { sceneLoaded = null; }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded == null) return;
            foreach (Delegate d in sceneLoaded.GetInvocationList())
            {
                try { ((Events.UnityAction<Scene, LoadSceneMode>)d)(scene, mode); }
                catch (Exception e) { Engine.Report(e); }
            }
        }
    }
}
