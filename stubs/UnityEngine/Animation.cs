// A plain stand-in for the Unity engine (not Unity itself): animation clips, controllers and the Animator.
// A controller has an entry clip (played, once, whenever the Animator is enabled) and states: clips bound to triggers.
// Setting a bound trigger plays its clip from the start for its length (interrupting the current one), then the entry
// clip plays again. Each AnimationEvent of the playing clip is sent at its time (scaled time) to the scripts on the
// Animator's object that have a method of that name.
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
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>Played whenever the Animator is enabled, and after each triggered clip.</summary>
        public AnimationClip entryClip;
        readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();

        /// <summary>SetTrigger(trigger) plays clip for its length.</summary>
        public void AddState(string trigger, AnimationClip clip) { states[trigger] = clip; }

        internal AnimationClip ClipFor(string trigger) => states.TryGetValue(trigger, out AnimationClip c) ? c : null;

        public AnimationClip[] animationClips
        {
            get
            {
                List<AnimationClip> list = new List<AnimationClip>();
                if (entryClip != null) list.Add(entryClip);
                foreach (AnimationClip c in states.Values)
                {
                    if (c != null && !list.Contains(c)) list.Add(c);
                }
                return list.ToArray();
            }
        }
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
        float clipTime;
        float lastTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; if (enabledState) Play(value != null ? value.entryClip : null, true); }
        }

        public float speed { get => m_Speed; set => m_Speed = value; }

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        internal override void OnCreated() => all.Add(this);
        internal override void EngineEnable() => Play(m_Controller != null ? m_Controller.entryClip : null, true);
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
            if (currentIsEntry) current = null;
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
            if (!received) Engine.EngineError("'" + go.name + "' AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
        }
    }
}
