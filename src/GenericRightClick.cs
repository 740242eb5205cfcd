/*
 * Holds named RightClickProperty entries for one object. On a right click it opens a
 * RightClickMenu2 prefab at the mouse on the PopupCanvas, with one button per entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GenericRightClick : MonoBehaviour, IPointerClickHandler
{
    private Dictionary<string, RightClickProperty> properties;
    

    public void AddRightClickProperty(string buttonName, RightClickProperty property)
    {
        if (properties == null) properties = new Dictionary<string, RightClickProperty>();

        // Dictionary.Add throws if the same button name is added twice.
        properties.Add(buttonName, property);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Nothing opens until at least one property has been added, because the dictionary is
        // created lazily.
        if (eventData.button == PointerEventData.InputButton.Right && properties != null)
        {
            GameObject menu = Instantiate(Resources.Load("Prefabs/UI/RightClick/RightClickMenu"), GameObject.FindGameObjectWithTag("PopupCanvas").transform) as GameObject;
            menu.transform.position = Input.mousePosition;
            RightClickMenu2 rightClickMenu = menu.GetComponent<RightClickMenu2>();
            // A top-level menu is initialised with 0, while RightClickButton2 passes larger values
            // for nested menus.
            rightClickMenu.Initialize(0);
            foreach(string s in properties.Keys)
            {
                rightClickMenu.SetCustomButton(s, properties[s]);
            }
        }
    }
}
