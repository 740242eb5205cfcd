// Stand-in for the Unity engine: UnityEngine.UI Selectable, Navigation, Button, Toggle, ToggleGroup.
// Pointer and selection handlers are public methods that the caller invokes (the stand-in has no
// input dispatch); each state change calls DoStateTransition, as Unity does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }

        public static Navigation defaultNavigation
        {
            get { return new Navigation { mode = Mode.Automatic }; }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
        IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        private bool isPointerInside;
        private bool isPointerDown;
        private bool hasSelection;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                DoStateTransition(currentSelectionState, false);
            }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        /// <summary>
        /// Unity also returns false here when an enclosing CanvasGroup turns interaction off. This
        /// stub reads only the component's own flag, so a canvas group never disables it.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        // Unity fills targetGraphic from the object's own Graphic when the component is added in the
        // editor; code-built objects get the same default here.
        protected override void Awake()
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
            {
                hasSelection = true;
            }
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        /// <summary>
        /// Unity's OnDisable also snaps the graphic straight back to its normal tint, sprite or
        /// animation trigger. This stub only clears the three flags and runs no transition, so a
        /// subclass overriding DoStateTransition sees nothing when the object is disabled.
        /// </summary>
        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            base.OnDisable();
        }

        // Unity tints targetGraphic through the canvas renderer here; nothing is drawn in the stand-in.
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        private void EvaluateAndTransitionToSelectionState()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp
                : (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(0f, 1f) : null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown
                : (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(0f, -1f) : null;
        }

        // Unity's scoring on object positions: among the other active, interactable selectables with
        // navigation, the one in direction (dx, dy) with the highest dot / squared distance.
        private Selectable FindSelectable(float dx, float dy)
        {
            // Unity turns the direction by the object's rotation. It measures from the point on
            // this object's rect edge facing that direction to the centre of each candidate's
            // rect. This stub uses bare transform positions and fixed world axes, so rotated
            // objects, or pivots away from the centre, can pick a different neighbour.
            Vector3 here = transform.position;
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable sel in s_Selectables)
            {
                if (sel == null || sel == this || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 there = sel.transform.position;
                float vx = there.x - here.x, vy = there.y - here.y;
                float dot = vx * dx + vy * dy;
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / (vx * vx + vy * vy);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = sel;
                }
            }
            return best;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // A left click on an active, interactable button raises onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            // Unity's Toggle also shows or hides its check graphic at this point, fading it unless
            // the transition is None. This stub draws nothing.
            if (m_Group != null && m_Group.IsActive() && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (isOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        // A left click on an active, interactable toggle flips isOn (and raises onValueChanged).
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    /// <summary>
    /// When Unity's group starts, it turns its first toggle on if none is on and switch-off is not
    /// allowed, and it turns extra toggles off so that at most one stays on. This stub has no such
    /// start-up pass.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        // Turns every other toggle of the group off.
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // Unity first throws an ArgumentException when the toggle is null or not registered in
            // this group. This stub skips that check and turns the other members off regardless.
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t.isOn);
        }
    }
}
