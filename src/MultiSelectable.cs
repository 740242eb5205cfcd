/*
 * Makes an icon clickable into the shared selection kept by FileSelection. A single left click
 * goes through its selection rules, a double click drops this icon from the selection, and
 * destroying the icon also removes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class MultiSelectable : MonoBehaviour, IPointerClickHandler
{
    private bool selected;
    /// <summary>
    /// Group name compared by FileSelection; clicking an icon of another group clears the
    /// selection.
    /// </summary>
    private string group;

    public void Initialize(string buttonGroup)
    {
        group = buttonGroup;
    }

    public void Clicked()
    {
        FileSelection.IconSelected(this);
    }

    public void SetSelected(bool isSelected)
    {
        selected = isSelected;
        GetComponent<DrasavoButton>().RefreshButton();
    }

    public void ToggleSelected()
    {
        SetSelected(!selected);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (eventData.clickCount == 1)
            {
                Clicked();
            }
            else if (eventData.clickCount == 2)
            {
                FileSelection.DeselectIcon(this);
            }
        }
    }

    public bool IsSelected
    {
        get
        {
            return selected;
        }
    }

    public string Group
    {
        get
        {
            return group;
        }
    }

    private void OnDestroy()
    {
        FileSelection.DeselectIcon(this);
    }
}
