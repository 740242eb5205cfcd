// Stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, event data, handler
// interfaces, EventSystem and input modules). The stand-in dispatches no input by itself: a pointer
// event is a call of the handler method on the object under the pointer, made by the caller.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates Unity's UI event types. EventSystem keeps its enabled instances in a static list
    /// and tracks one selected object. Input modules read pointer state from Input.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }

        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance;
        public int index;
        public int depth;
        public Vector2 screenPosition;

        public bool isValid
        {
            get { return module != null && gameObject != null; }
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        // The first enabled EventSystem, or null when the scene holds none (as in Unity).
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // Calls OnDeselect on the old selection's handlers, then OnSelect on the new one's.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A call made while a selection is already running returns silently here, while Unity
            // logs an error before returning.
            if (m_SelectionGuard || selected == m_CurrentSelected)
            {
                return;
            }
            m_SelectionGuard = true;
            try
            {
                GameObject old = m_CurrentSelected;
                m_CurrentSelected = selected;
                if (old != null)
                {
                    // Handlers on enabled MonoBehaviours run even when the object is inactive in
                    // the hierarchy, whereas Unity sends no events to such objects.
                    foreach (MonoBehaviour b in old.GetComponents<MonoBehaviour>())
                    {
                        IDeselectHandler h = b as IDeselectHandler;
                        if (h != null && b.enabled) h.OnDeselect(pointer);
                    }
                }
                if (selected != null)
                {
                    foreach (MonoBehaviour b in selected.GetComponents<MonoBehaviour>())
                    {
                        ISelectHandler h = b as ISelectHandler;
                        if (h != null && b.enabled) h.OnSelect(pointer);
                    }
                }
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        // The pointer data kept for this pointer id, moved to the current Input.mousePosition.
        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerEventData data;
            // Unlike Unity, which returns null for an unknown id and leaves stored data alone,
            // this creates the entry on first use with zero delta and moves it on each call.
            if (!m_PointerData.TryGetValue(id, out data))
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                data.position = Input.mousePosition;
                m_PointerData[id] = data;
            }
            Vector2 mouse = Input.mousePosition;
            data.delta = mouse - data.position;
            data.position = mouse;
            return data;
        }
    }

    public class StandaloneInputModule : PointerInputModule { }
}
