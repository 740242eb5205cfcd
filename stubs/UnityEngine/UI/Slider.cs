// Stand-in for the Unity engine: UnityEngine.UI Slider and Scrollbar. Values clamp and raise
// onValueChanged as in Unity; a drag sets the value from the pointer position within the handle's
// parent rectangle (world corners, screen pixels).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float minValue
        {
            get { return m_MinValue; }
            set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value, true); } }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); } }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value, true); } }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return m_MaxValue == m_MinValue ? 0f : Math.Max(0f, Math.Min(1f, (value - m_MinValue) / (m_MaxValue - m_MinValue))); }
            set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * Math.Max(0f, Math.Min(1f, value)); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            // When minValue exceeds maxValue, this always yields minValue. Unity's Mathf.Clamp
            // instead gives maxValue for any input at or above minValue; for example, min 5, max 1
            // and input 7 give 1 there and 5 here.
            float newValue = Math.Max(m_MinValue, Math.Min(m_MaxValue, input));
            if (m_WholeNumbers)
            {
                newValue = (float)Math.Round(newValue);
            }
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            // Unity also moves the fill and handle rectangles to the new value here. This stub
            // changes only the number.
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        private bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            base.OnPointerDown(eventData);
            // Unity jumps to the pointer only when the press lands outside the handle. A press on
            // the handle keeps the grab offset, so the value does not move. This stub always jumps
            // to the pointer.
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (MayDrag(eventData))
            {
                UpdateDrag(eventData);
            }
        }

        private void UpdateDrag(PointerEventData eventData)
        {
            RectTransform container = (m_HandleRect != null ? m_HandleRect.parent : m_FillRect != null ? m_FillRect.parent : null) as RectTransform;
            float t;
            if (SliderMath.Fraction(container, eventData.position, (int)m_Direction >= 2, 0f, out t))
            {
                normalizedValue = (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom) ? 1f - t : t;
            }
        }
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Math.Max(0f, Math.Min(1f, value)); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool sendCallback)
        {
            float newValue = Math.Max(0f, Math.Min(1f, input));
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            // Unity also resizes and moves the handle rectangle here. This stub changes only the
            // number.
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        // The handle (size × the container) is centred on the pointer.
        public virtual void OnDrag(PointerEventData eventData)
        {
            // Unity keeps the offset between the pointer and the handle's centre from the start of
            // the drag, so grabbing the handle off-centre makes no jump. This stub recentres the
            // handle on every drag event.
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left || m_HandleRect == null)
            {
                return;
            }
            float t;
            if (SliderMath.Fraction(m_HandleRect.parent as RectTransform, eventData.position, (int)m_Direction >= 2, m_Size, out t))
            {
                value = (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom) ? 1f - t : t;
            }
        }
    }

    internal static class SliderMath
    {
        // Where p lies along the container's axis, 0..1, leaving room for a handle of the given
        // fraction of the container's length.
        internal static bool Fraction(RectTransform container, Vector2 p, bool vertical, float handle, out float t)
        {
            t = 0f;
            if (container == null)
            {
                return false;
            }
            Vector3[] c = new Vector3[4];
            container.GetWorldCorners(c);
            float min = vertical ? c[0].y : c[0].x;
            float length = (vertical ? c[2].y : c[2].x) - min;
            float room = length * (1f - handle);
            if (room <= 0f)
            {
                return false;
            }
            t = Math.Max(0f, Math.Min(1f, ((vertical ? p.y : p.x) - min - length * handle / 2f) / room));
            return true;
        }
    }
}
