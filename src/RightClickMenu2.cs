/*
 * Runs one level of a right-click menu. Initialize subscribes the menu to input events and starts
 * two coroutines: one clamps the menu onto the screen after a frame, and one starts listening for
 * left clicks 0.1 s later. SetCustomButton takes slash-separated names and builds a button or
 * divider for each name whose slash count equals the menu's level. It also records buttons and
 * deeper entries in buttonNames, from which GetSubOptions picks the next level down. A click
 * outside the menu, the cancel input or CloseMenuExternal destroys the menu one frame later.
 * OnDestroy then unsubscribes everything and raises OnMenuClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RightClickMenu2 : MonoBehaviour
{
    public Transform buttonList;
    /// <summary>
    /// Holds shown buttons and deeper entries, keyed by full name. Dictionary.Add throws if the
    /// same name is added twice.
    /// </summary>
    Dictionary<string, RightClickProperty> buttonNames;
    /// <summary>
    /// The number of '/' characters a name needs to appear in this menu: 0 for the top menu, 1 for
    /// its first submenu.
    /// </summary>
    int level;
    /// <summary>
    /// This event is static, so CloseMenuExternal reaches every menu that subscribed in Initialize.
    /// </summary>
    static event VoidEvent OnCloseMenu;

    public event VoidEvent OnMenuClosed;

    /// <summary>
    /// Shared by all menus: any Initialize sets it to true, and any menu that closes through
    /// RightClickClose sets it to false.
    /// </summary>
    public static bool rightClickMenuOpen;

    public void Initialize(int menuLevel = 0)
    {
        buttonNames = new Dictionary<string, RightClickProperty>();
        level = menuLevel;
        InputManager.OnRightClickDown += TestMouseClick;
        InputManager.OnCancel += CloseMenu;
        OnCloseMenu += CloseMenu;
        rightClickMenuOpen = true;
        StartCoroutine(AdjustPosition());
        StartCoroutine(ClickTiming());
    }

    IEnumerator ClickTiming()
    {
        yield return new WaitForSeconds(.1f);
        // Left clicks that happen in the first 0.1 s after Initialize do not reach TestMouseClick.
        // Right-click and cancel are heard at once.
        InputManager.OnLeftClick += TestMouseClick;
    }

    IEnumerator AdjustPosition()
    {
        // Waits one frame so that layout has had a chance to size the menu before sizeDelta is
        // read.
        yield return null;
        Vector2 menuSize = GetComponent<RectTransform>().sizeDelta;

        Debug.Log(transform.position.x + " - " + (menuSize.x * GameObject.FindGameObjectWithTag("PopupCanvas").GetComponent<Canvas>().scaleFactor) + " - " + Screen.width);

        // The size is in canvas units, so it is multiplied by the popup canvas's scaleFactor
        // before being compared with screen pixels. Example: x 1800, width 200, scale 1.5 on a
        // 1920-pixel screen gives an upper bound of 1620, so x becomes 1620. Y can be no lower
        // than the scaled height.
        float clampX = Mathf.Clamp(transform.position.x, 0, Screen.width - (menuSize.x * GameObject.FindGameObjectWithTag("PopupCanvas").GetComponent<Canvas>().scaleFactor));
        float clampY = Mathf.Clamp(transform.position.y, menuSize.y * GameObject.FindGameObjectWithTag("PopupCanvas").GetComponent<Canvas>().scaleFactor, Screen.height);

        transform.position = new Vector3(clampX, clampY, 0f);
    }

    public void AddDivider()
    {
        GameObject divider = Instantiate(Resources.Load("Prefabs/UI/RightClick/RightClickDivider"), buttonList) as GameObject;
        divider.transform.SetAsLastSibling();
    }

	void SetCustomButtonProperties(GameObject button, string buttonText, RightClickProperty content)
	{
		button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = buttonText;
		button.transform.SetAsLastSibling();
		buttonNames.Add(buttonText, content);
        button.GetComponent<RightClickButton2>().Initialize(buttonText, content, this);
	}

    public void SetCustomButton(string buttonName, RightClickProperty content)
    {
        // Example: at level 0, "Copy" has no slash and is shown here. "Edit/Cut" has one slash, so
        // it is only recorded, for the level-1 submenu.
        if(Utilities.NoOfCharactersInText(buttonName, '/') == level)
        {
            // A name at this level that contains DIVIDER becomes a divider, returns early and is
            // never recorded in buttonNames.
            if (buttonName.Contains("DIVIDER"))
            {
                AddDivider();
                return;
            }
            GameObject newButtonObject = Instantiate(Resources.Load("Prefabs/UI/RightClick/RightClickButton"), buttonList) as GameObject;

			SetCustomButtonProperties(newButtonObject, buttonName, content);

            UIUtilities.RefreshLayout(transform as RectTransform);
        }
        else
        {
            buttonNames.Add(buttonName, content);
        }
    }

    public Dictionary<string, RightClickProperty> GetSubOptions(string name)
    {
        Dictionary<string, RightClickProperty> valuesToReturn = new Dictionary<string, RightClickProperty>();
        foreach(string s in buttonNames.Keys)
        {
            // Keeps names that contain the given name and have exactly one more slash. Example:
            // "Edit" picks "Edit/Cut" (1 slash) but not "Edit/Cut/Word" (2).
            if(s.Contains(name) && Utilities.NoOfCharactersInText(s, '/') == Utilities.NoOfCharactersInText(name, '/') + 1)
            {
                valuesToReturn.Add(s, buttonNames[s]);
            }
        }
        return valuesToReturn;
    }

    void TestMouseClick()
    {
        Debug.Log("Testing mouse click");
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        GameObject.FindGameObjectWithTag("PopupCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().Raycast(InputManager.PointerData(), results);

        foreach (UnityEngine.EventSystems.RaycastResult hit in results)
        {
            // The click keeps the menu open if the hit list includes the menu's own object or any
            // object with the same name. Otherwise the menu closes.
            if(hit.gameObject == gameObject || hit.gameObject.name == gameObject.name)
            {
                return;
            }
        }

        CloseMenu();
    }

    public static void CloseMenuExternal()
    {
        if(OnCloseMenu != null)
        {
            OnCloseMenu();
        }
    }

    void CloseMenu()
    {
        StartCoroutine(RightClickClose());
    }

    IEnumerator RightClickClose()
    {
        yield return null;

        rightClickMenuOpen = false;

        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // If the menu is destroyed within 0.1 s, ClickTiming never resumes, and removing the
        // handler it never added has no effect.
        InputManager.OnLeftClick -= TestMouseClick;
        InputManager.OnRightClickDown -= TestMouseClick;
        InputManager.OnCancel -= CloseMenu;
        OnCloseMenu -= CloseMenu;

        buttonNames = new Dictionary<string, RightClickProperty>();
        // OnDestroy runs on every destruction of the object, including a scene unload, so
        // listeners hear about it even when CloseMenu was never called.
        if (OnMenuClosed != null)
        {
            OnMenuClosed();
        }
    }
}

/// <summary>
/// The payload of a menu entry: a command string, an optional data object, an optional tooltip and
/// a multi-select flag. Any field a constructor leaves unset keeps its default of null or false.
/// </summary>
public class RightClickProperty
{
    string _command;
    string _tooltip;
    bool _multiSelectable;
    object _data;
    public RightClickProperty(string command)
    {
        _command = command;
        _tooltip = null;
        _data = null;
    }
    public RightClickProperty(string command, object data, string tooltip = null)
    {
        _command = command;
        _tooltip = tooltip;
        _data = data;
    }
    public RightClickProperty(string command, object data, string tooltip, bool multiSelectable)
    {
        _command = command;
        _data = data;
        _multiSelectable = multiSelectable;
    }

    public RightClickProperty(string command, object data, bool multiSelectable)
    {
        _command = command;
        _data = data;
        _multiSelectable = multiSelectable;
    }

    public RightClickProperty(string command, string tooltip)
    {
        _command = command;
        _tooltip = tooltip;
    }

    public RightClickProperty(string command, string tooltip, bool multiSelectable)
    {
        _command = command;
        _tooltip = tooltip;
        _multiSelectable = multiSelectable;
    }

    public string Command
    {
        get
        {
            return _command;
        }

        private set
        {
        }
    }

    public string Tooltip
    {
        get
        {
            return _tooltip;
        }
    }

    public bool MultiSelectable
    {
        get
        {
            return _multiSelectable;
        }
    }

    public object Data
    {
        get
        {
            return _data;
        }

        private set
        {
        }
    }
}
