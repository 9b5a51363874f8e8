// Stand-in for Unity UI (UnityEngine.UI), UnityEngine.EventSystems, UnityEngine.Events and
// UnityEngine.Rendering: the widgets keep their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var l in _listeners.ToArray()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var l in _listeners.ToArray()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown, PointerUp, Drag }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID { get; set; }
            public TriggerEvent callback { get; } = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();
    }
}

namespace UnityEngine.Rendering
{
    public enum ColorWriteMask { All = 15 }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum StencilOp { Keep, Zero, Replace }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        public virtual Color color { get => _color; set => _color = value; }
        // Unity answers the shared default UI material while none is set.
        private static readonly Material _defaultMaterial = new Material((Shader)null) { name = "Default UI Material" };
        private Material _material;
        public virtual Material material { get => _material ?? _defaultMaterial; set => _material = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic
    {
        protected Material m_MaskMaterial;
        protected bool m_ShouldRecalculateStencil = true;
        protected int m_StencilValue;
        public bool maskable { get; set; } = true;
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set
            {
                value = value ?? "";
                if (_text == value) return;
                _text = value;
                Engine.RaiseTextChanged(this);
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        private bool _isOn = true;
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        private float _value;
        public float value { get => _value; set => _value = Math.Min(1, Math.Max(0, value)); }
    }

    public class Scrollbar : Selectable
    {
        private float _value;
        public float value { get => _value; set => _value = Math.Min(1, Math.Max(0, value)); }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        private Scrollbar _verticalScrollbar;

        /// <summary>
        /// Unity returns only the scrollbar assigned to the ScrollRect, which may be null; this
        /// stub finds a Scrollbar on the same object or adds one there.
        /// </summary>
        public Scrollbar verticalScrollbar =>
            _verticalScrollbar ?? (_verticalScrollbar = gameObject.GetComponent<Scrollbar>() ?? gameObject.AddComponent<Scrollbar>());
    }

    public class Mask : UIBehaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Always true in this stub; Unity's Mask, while active and enabled, tests the point
        /// against its rectangle.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty in this stub; Unity recomputes the layout under the root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public static class MaskUtilities
    {
        /// <summary>
        /// This stub returns the topmost transform whether or not it holds a canvas; Unity returns
        /// the nearest parent canvas that overrides sorting, else the root canvas.
        /// </summary>
        public static Transform FindRootSortOverrideCanvas(Transform start)
        {
            var root = start;
            while (root.parent != null) root = root.parent;
            return root;
        }

        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            var depth = 0;
            for (var t = transform.parent; t != null; t = t.parent)
            {
                if (t.GetComponent<Mask>() is Mask m && m.IsActive()) depth++;
                if (t == stopAfter) break;
            }
            return depth;
        }
    }

    public static class StencilMaterial
    {
        /// <summary>
        /// A new copy on every call here, and Remove does nothing; Unity shares stencil materials
        /// by their settings, counts their users, and Remove releases them.
        /// </summary>
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction,
            ColorWriteMask colorWriteMask, int readMask, int writeMask) => baseMat == null ? null : new Material(baseMat);

        public static void Remove(Material customMat) { }
    }
}
