/*
 * One entry in a RightClickMenu2, whose option name may be a slash-separated path with only the
 * last segment shown. After the frame ends it asks its menu for sub-options. An entry with
 * sub-options shows subOptionsButton and opens a nested menu while hovered. An entry without them
 * gets a click handler that raises the static OnButtonPressed event and then closes the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class RightClickButton2 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private string myName;
    private RightClickProperty myContent;
    private RightClickMenu2 myMenu;

    public GameObject subOptionsButton;
    private Dictionary<string, RightClickProperty> mySubOptions;
    private GameObject mySubMenu;

    public void Initialize(string option, RightClickProperty content, RightClickMenu2 menu)
    {
        myName = option;
        myMenu = menu;
        myContent = content;

        // LastIndexOf gives -1 when there is no slash, so the label is the whole name;
        // "File/Export/PNG" shows "PNG".
        int index = option.LastIndexOf('/') + 1;
        GetComponent<TextButton>().SetOriginalText(option.Substring(index));

        if (content != null && content.Tooltip != null)
        {
            gameObject.AddComponent<TooltipTextObject>().highlightText = content.Tooltip;
        }

        StartCoroutine(CheckSubOptions());   
    }

    /// <summary>
    /// mySubOptions, which the pointer handlers read, is assigned only once this coroutine resumes
    /// after the frame.
    /// </summary>
    IEnumerator CheckSubOptions()
    {
        yield return new WaitForEndOfFrame();

        mySubOptions = myMenu.GetSubOptions(myName);
        subOptionsButton.SetActive(mySubOptions.Count > 0);

        if (mySubOptions.Count == 0)
        {
            GetComponent<DrasavoButton>().onClick.AddListener(Clicked);
        }
    }

    public static event RightClickPropertyEvent OnButtonPressed;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (mySubOptions.Count == 0) return;
        mySubMenu = Instantiate(Resources.Load("Prefabs/UI/RightClick/RightClickMenu"), transform) as GameObject;
        // Opens to the left when 1.5 button widths past this x would leave the screen. With width
        // 200, scale 1, x 1800 and a 1920-wide screen, 2100 exceeds the width, so the offset is
        // -500; otherwise it is +250.
        if ((transform.position.x + GetComponent<RectTransform>().sizeDelta.x * 1.5f * GameObject.FindGameObjectWithTag("PopupCanvas").GetComponent<Canvas>().scaleFactor) > Screen.width)
        {
            mySubMenu.transform.position = transform.position + new Vector3((-GetComponent<RectTransform>().sizeDelta.x - 300) * GameObject.FindGameObjectWithTag("PopupCanvas").GetComponent<Canvas>().scaleFactor, 50, 0);
        }
        else
        {
            mySubMenu.transform.position = transform.position + new Vector3(250 * GameObject.FindGameObjectWithTag("PopupCanvas").GetComponent<Canvas>().scaleFactor, 50, 0);
        }

        RightClickMenu2 subMenu = mySubMenu.GetComponent<RightClickMenu2>();
        // The nested menu gets one more than the value computed from myName and '/', while
        // top-level menus start at 0.
        subMenu.Initialize(Utilities.NoOfCharactersInText(myName, '/') + 1);
        foreach (string s in mySubOptions.Keys)
        {
            subMenu.SetCustomButton(s, mySubOptions[s]);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (mySubOptions.Count == 0) return;
        Destroy(mySubMenu);
    }

    private void Clicked()
    {
        if (OnButtonPressed != null)
        {
            OnButtonPressed.Invoke(myContent);
        }

        if (myContent != null)
        {
            // Entries whose property is MultiSelectable leave the menu open for further clicks; a
            // null property always closes it.
            if (!myContent.MultiSelectable) RightClickMenu2.CloseMenuExternal();
        }
        else RightClickMenu2.CloseMenuExternal();
    }
}
