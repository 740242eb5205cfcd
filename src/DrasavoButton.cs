/*
 * Button that can be forced into a visual selection state by an integer code and reports that
 * state back as an integer. Hovering also switches the cursor to the clickable form and back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DrasavoButton : Button
{
    public bool toggledOn;
    protected SelectionState myState;

    /// <summary>
    /// Codes map 0 to Normal, 1 to Highlighted, 2 to Pressed and 3 to Disabled; any other value
    /// reapplies the current selection state. The transition is always instant.
    /// </summary>
    public void SetStateDirectly(int state)
    {
        SelectionState desiredState;

        switch (state)
        {
            case 0:
                desiredState = SelectionState.Normal;
                break;
            case 1:
                desiredState = SelectionState.Highlighted;
                break;
            case 2:
                desiredState = SelectionState.Pressed;
                break;
            case 3:
                desiredState = SelectionState.Disabled;
                break;
            default:
                desiredState = currentSelectionState;
                break;
        }
        // myState records the forced state apart from the base class's own state, so CurrentState
        // reports what was last applied here.
        myState = desiredState;
        DoStateTransition(desiredState, true);
    }

    /// <summary>
    /// Reapplies the base class's current state and syncs myState to it, which undoes a forced
    /// state.
    /// </summary>
    public void RefreshButton()
    {
        DoStateTransition(currentSelectionState, true);
        myState = currentSelectionState;
    }

    /// <summary>
    /// Returns 0 for any state outside the four mapped ones, and also before any state is set,
    /// since myState then holds its default, Normal.
    /// </summary>
    public int CurrentState
    {
        get
        {
            switch (myState)
            {
                case SelectionState.Normal:
                    return 0;
                case SelectionState.Highlighted:
                    return 1;
                case SelectionState.Pressed:
                    return 2;
                case SelectionState.Disabled:
                    return 3;
            }
            return 0;
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        CursorManager.SetCursor(CursorManager.CursorHovering.Clickable);
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        CursorManager.SetCursor(CursorManager.CursorHovering.None);
        base.OnPointerExit(eventData);
    }
}
