// A plain stand-in for the Unity engine (not Unity itself): uGUI (Canvas, Graphic, Image, Text, Selectable, Button,
// ScrollRect, CanvasScaler), the EventSystems handler interfaces and UnityEvent / UnityAction.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A copy for a clone: listeners that are methods of objects in the cloned hierarchy are re-pointed at the clones.</summary>
        internal abstract UnityEventBase CloneFor(Dictionary<Object, Object> map);

        internal static T Remap<T>(T call, Dictionary<Object, Object> map) where T : Delegate
        {
            object target = Engine.Remap(call.Target, map);
            return ReferenceEquals(target, call.Target) ? call : (T)Delegate.CreateDelegate(typeof(T), target, call.Method);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only listeners added from code are kept. Unity's persistent calls, set in the inspector,
        /// have no counterpart here.
        /// </summary>
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        /// <summary>Calls the listeners in order; an exception goes to the caller.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }

        internal override UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
            foreach (UnityAction call in calls) copy.calls.Add(Remap(call, map));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }

        internal override UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            UnityEvent<T0> copy = (UnityEvent<T0>)Activator.CreateInstance(GetType(), true);
            foreach (UnityAction<T0> call in calls) copy.calls.Add(Remap(call, map));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    /// <summary>Screen positions in pixels.</summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        /// <summary>0..1, shown by DescribeScreen when not 1.</summary>
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>The graphic the selectable tints; by default the Graphic on its own object (as Unity's editor sets it).</summary>
        public Graphic targetGraphic { get => m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>Invokes onClick when the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored here. Unity's Button also returns early unless the click came
            // from the left pointer button.
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    /// <summary>Moves its content by velocity (pixels per second) after Update, slowing down by decelerationRate per second.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        Vector2 m_Velocity;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        void LateUpdate()
        {
            if (m_Content == null || (m_Velocity.x == 0f && m_Velocity.y == 0f)) return;
            if (!m_Inertia) { m_Velocity = Vector2.zero; return; }
            float dt = Time.unscaledDeltaTime;
            Vector2 v = new Vector2(m_Horizontal ? m_Velocity.x : 0f, m_Vertical ? m_Velocity.y : 0f);
            // Content moves without limit. There are no viewport bounds and no elastic pull-back,
            // whereas Unity's ScrollRect keeps content within its viewport by default.
            m_Content.anchoredPosition += v * dt;
            m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
            // The stop test is on the whole vector's length. Unity zeroes each axis separately
            // once it falls below 1.
            if (m_Velocity.magnitude < 1f) m_Velocity = Vector2.zero;
        }
    }

    /// <summary>Scales a root canvas's rectangle by comparing the screen with referenceResolution (width / height by matchWidthOrHeight).</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_MatchWidthOrHeight;

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }

        internal float ScaleFactor
        {
            get
            {
                float w = (float)Math.Log(Screen.width / m_ReferenceResolution.x, 2), h = (float)Math.Log(Screen.height / m_ReferenceResolution.y, 2);
                // This is always the scale-with-screen-size formula, since there is no
                // uiScaleMode, whereas Unity's CanvasScaler defaults to constant pixel size. With
                // the defaults (800 by 600, match 0) on 1920 by 1080, this gives 2^log2(2.4),
                // which is 2.4.
                return (float)Math.Pow(2, w + (h - w) * m_MatchWidthOrHeight);
            }
        }
    }
}
