// A plain stand-in for the Unity engine (not Unity itself): animation clips, controllers, the Animator and the
// position constraint.
// A controller has an entry clip (played, once, whenever the Animator is enabled) and states: clips bound to triggers.
// Setting a bound trigger plays its clip from the start for its length (interrupting the current one), then the entry
// clip plays again. A clip bound to a bool plays when the bool turns on and holds its end; when the bool turns off the
// entry clip plays again. Each AnimationEvent of the playing clip is sent at its time (scaled time) to the scripts on
// the Animator's object that have a method of that name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public Object objectReferenceParameter;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        /// <summary>Seconds.</summary>
        public float length { get => m_Length; set => m_Length = value; }

        /// <summary>The clip's events in time order.</summary>
        public AnimationEvent[] events => m_Events.ToArray();

        public void AddEvent(AnimationEvent evt)
        {
            int i = m_Events.Count;
            while (i > 0 && m_Events[i - 1].time > evt.time) i--;
            m_Events.Insert(i, evt);
        }

        internal readonly List<KeyValuePair<string, Sprite>> spriteKeys = new List<KeyValuePair<string, Sprite>>();

        /// <summary>Stand-in for a sprite keyframe: when the clip starts, the SpriteRenderer at that path under the
        /// Animator shows the sprite (Unity's clips key sprites through the editor only).</summary>
        public void SetSprite(string childPath, Sprite sprite) => spriteKeys.Add(new KeyValuePair<string, Sprite>(childPath, sprite));

        internal readonly List<KeyValuePair<string, bool>> activeKeys = new List<KeyValuePair<string, bool>>();

        /// <summary>Stand-in for an active-state keyframe: when the clip starts, the child at that path is switched on or off.</summary>
        public void SetActive(string childPath, bool active) => activeKeys.Add(new KeyValuePair<string, bool>(childPath, active));
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>Played whenever the Animator is enabled, and after each triggered clip.</summary>
        public AnimationClip entryClip;
        readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();

        /// <summary>SetTrigger(trigger) plays clip for its length.</summary>
        public void AddState(string trigger, AnimationClip clip) { states[trigger] = clip; }

        internal AnimationClip ClipFor(string trigger) => states.TryGetValue(trigger, out AnimationClip c) ? c : null;

        internal readonly Dictionary<string, AnimationClip> boolStates = new Dictionary<string, AnimationClip>();

        /// <summary>While the bool parameter is on, clip plays and holds its end; when it turns off the entry clip plays.</summary>
        public void AddBoolState(string parameter, AnimationClip clip) { boolStates[parameter] = clip; }
    }

    public class Animator : Behaviour
    {
        internal static readonly List<Animator> all = new List<Animator>();

        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        AnimationClip current;
        bool currentIsEntry;
        string heldBool;
        float clipTime;
        float lastTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; if (enabledState) Play(value != null ? value.entryClip : null, true); }
        }

        public float speed { get => m_Speed; set => m_Speed = value; }

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }

        internal override void OnCreated() => all.Add(this);
        internal override void EngineEnable() { heldBool = null; Play(m_Controller != null ? m_Controller.entryClip : null, true); }
        internal override void EngineDisable() { current = null; }

        void Play(AnimationClip clip, bool entry)
        {
            current = clip;
            currentIsEntry = entry;
            clipTime = 0f;
            lastTime = -1f;
            if (clip == null) return;
            foreach (KeyValuePair<string, Sprite> key in clip.spriteKeys)
            {
                Transform target = transform.Find(key.Key);
                SpriteRenderer renderer = target != null ? target.GetComponent<SpriteRenderer>() : null;
                if (renderer != null) renderer.sprite = key.Value;
            }
            foreach (KeyValuePair<string, bool> key in clip.activeKeys)
            {
                Transform target = transform.Find(key.Key);
                if (target != null) target.gameObject.SetActive(key.Value);
            }
        }

        internal static void UpdateAll(float deltaTime)
        {
            int n = all.Count;
            for (int i = 0; i < n; i++)
            {
                Animator a = all[i];
                if (!a.destroyed && a.enabledState) a.Advance(deltaTime * a.m_Speed);
            }
        }

        void Advance(float dt)
        {
            if (m_Controller == null) return;
            foreach (KeyValuePair<string, AnimationClip> state in m_Controller.boolStates)
            {
                bool on = bools.TryGetValue(state.Key, out bool value) && value;
                if (on == (heldBool == state.Key)) continue;
                heldBool = on ? state.Key : null;
                Play(on ? state.Value : m_Controller.entryClip, !on);
            }
            for (int i = 0; i < triggers.Count; i++)
            {
                AnimationClip clip = m_Controller.ClipFor(triggers[i]);
                if (clip == null) continue;
                triggers.RemoveAt(i--);
                Play(clip, false);
            }
            if (current == null) return;
            AnimationClip playing = current;
            clipTime += dt;
            bool ended = clipTime >= playing.length;
            foreach (AnimationEvent e in playing.events)
            {
                if (e.time <= lastTime || (e.time > clipTime && !ended)) continue;
                Send(e);
                if (current != playing || !enabledState || destroyed) return;
            }
            lastTime = clipTime;
            if (!ended) return;
            if (currentIsEntry || heldBool != null) current = null;
            else Play(m_Controller.entryClip, true);
        }

        /// <summary>To every script on this object with a method of the event's name (0 or 1 parameter, as Unity).</summary>
        void Send(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                Engine.Msg m = Engine.MessagesOf(mb.GetType()).Named(e.functionName);
                if (m == null) continue;
                received = true;
                Type p = m.paramType;
                object arg = p == null ? null
                    : p == typeof(AnimationEvent) ? e
                    : typeof(Object).IsAssignableFrom(p) ? e.objectReferenceParameter
                    : p == typeof(int) ? e.intParameter
                    : p.IsEnum ? Enum.ToObject(p, e.intParameter)
                    : p == typeof(float) ? e.floatParameter
                    : p == typeof(string) ? (object)e.stringParameter
                    : null;
                Engine.Call(mb, m, arg);
            }
            if (!received) Engine.EngineError("No script on '" + go.name + "' has a method named '" + e.functionName + "' for its AnimationEvent.");
        }
    }
}

namespace UnityEngine.Animations
{
    /// <summary>A transform that a constraint follows, with its share.</summary>
    [Serializable]
    public struct ConstraintSource
    {
        public Transform sourceTransform;
        public float weight;
    }

    /// <summary>While active, puts its object at the weighted mean of its sources' positions each frame, after
    /// the scripts' Update (a script here, so the engine's message loop runs it).</summary>
    public class PositionConstraint : MonoBehaviour
    {
        [SerializeField] List<ConstraintSource> m_Sources = new List<ConstraintSource>();
        [SerializeField] bool m_Active;

        public bool constraintActive { get => m_Active; set => m_Active = value; }

        public int AddSource(ConstraintSource source)
        {
            m_Sources.Add(source);
            return m_Sources.Count - 1;
        }

        void LateUpdate()
        {
            Vector3 sum = Vector3.zero;
            float total = 0f;
            foreach (ConstraintSource source in m_Sources)
            {
                if (source.sourceTransform == null || source.weight <= 0f) continue;
                sum += source.sourceTransform.position * source.weight;
                total += source.weight;
            }
            if (m_Active && total > 0f) transform.position = sum / total;
        }
    }
}
