/*
 * Polls Input each frame and raises the shared key and mouse events; the scene must hold one.
 * The modifier flags and the mouse position read Input directly, so they work without it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
    public static event VoidEvent OnEnter;
    public static event VoidEvent OnCancel;
    public static event VoidEvent OnLeftClick;
    public static event VoidEvent OnRightClickDown;

    public static bool CtrlHeld
    {
        get { return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl); }
    }

    public static bool ShiftHeld
    {
        get { return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift); }
    }

    public static bool AltHeld
    {
        get { return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt); }
    }

    public static Vector3 mousePosition
    {
        get { return Input.mousePosition; }
    }

    /// <summary>
    /// Prefers the pointer data of a CustomStandaloneInputModule for pointer id -1. With no module,
    /// or no data from it, it builds fresh data at the current mouse position.
    /// </summary>
    public static PointerEventData PointerData()
    {
        CustomStandaloneInputModule module = FindObjectOfType<CustomStandaloneInputModule>();
        PointerEventData data = module != null ? module.GetPointerData(-1) : null;
        if (data == null)
        {
            data = new PointerEventData(EventSystem.current);
            data.position = Input.mousePosition;
        }
        return data;
    }

    void Update()
    {
        // Either Enter key counts. Each event fires once per press, on the frame the key or button
        // goes down, and the null checks skip events that have no subscribers.
        if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && OnEnter != null)
        {
            OnEnter();
        }
        if (Input.GetKeyDown(KeyCode.Escape) && OnCancel != null)
        {
            OnCancel();
        }
        // Mouse button 0 is the left button and 1 the right one.
        if (Input.GetMouseButtonDown(0) && OnLeftClick != null)
        {
            OnLeftClick();
        }
        if (Input.GetMouseButtonDown(1) && OnRightClickDown != null)
        {
            OnRightClickDown();
        }
    }
}
