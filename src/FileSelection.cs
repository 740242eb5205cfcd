/*
 * Keeps one shared, static selection of MultiSelectable icons and applies desktop-style click
 * rules to it. A plain click selects one icon, Ctrl toggles one, and Shift selects the range of
 * sibling indices between the previous click and this one; Ctrl with Shift adds that range to the
 * existing selection. Clicking an icon of a different group clears everything first. All state is
 * static, so every instance works on the same list, and InputManager's cancel event clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FileSelection : MonoBehaviour
{
    /// <summary>
    /// Sibling index of the last clicked icon, used as the anchor for Shift ranges; -1 means no
    /// anchor.
    /// </summary>
    private static int lastSelectedSiblingIndex = 0;
    private static string lastSelectedGroup;
    private static List<MultiSelectable> selectedicons;

    private void Start()
    {
        // Each Start resets the shared state and subscribes FullDeselect again.
        lastSelectedSiblingIndex = -1;
        selectedicons = new List<MultiSelectable>();
        InputManager.OnCancel += FullDeselect;
    }

    public static List<MultiSelectable> SelectedContent
    {
        get
        {
            return selectedicons;
        }
    }

    public static void DeselectAll()
    {
        foreach (MultiSelectable icon in selectedicons)
        {
            icon.SetSelected(false);
        }
        // A new list is assigned rather than cleared, so a list obtained earlier from
        // SelectedContent keeps its old entries.
        selectedicons = new List<MultiSelectable>();
    }

    public static void FullDeselect()
    {
        DeselectAll();
        lastSelectedSiblingIndex = -1;
        lastSelectedGroup = "";
    }

    public static void DeselectIcon(MultiSelectable s)
    {
        s.SetSelected(false);
        selectedicons.Remove(s);
    }

    public static void IconSelected(MultiSelectable s)
    {
        if (lastSelectedGroup != s.Group)
        {
            FullDeselect();
        }

        lastSelectedGroup = s.Group;

        int myLastSelectedSiblingIndex = lastSelectedSiblingIndex;
        // The anchor moves to every clicked icon, Shift clicks included, so the next Shift click
        // ranges from here.
        lastSelectedSiblingIndex = s.transform.GetSiblingIndex();

        if (lastSelectedSiblingIndex != myLastSelectedSiblingIndex && myLastSelectedSiblingIndex != -1)
        {
            if (InputManager.ShiftHeld)
            {
                if (!InputManager.CtrlHeld)
                {
                    DeselectAll();
                }

                // With the anchor at index 2 and a Shift click on index 5, children 2 to 5 of the
                // shared parent are selected. Every sibling in that span needs a MultiSelectable
                // component.
                for (int i = Mathf.Min(myLastSelectedSiblingIndex, lastSelectedSiblingIndex); i <= Mathf.Max(myLastSelectedSiblingIndex, lastSelectedSiblingIndex); i++)
                {
                    SelectFromMultiSelect(s.transform.parent.GetChild(i).GetComponent<MultiSelectable>());
                }
            }
            else
            {
                if (InputManager.CtrlHeld)
                {
                    ToggleMultiSelect(s);
                }
                else
                {
                    DeselectAll();
                    SelectFromMultiSelect(s);
                }
            }
        }
        else
        {
            // Reached when there is no anchor or the same sibling index is clicked again, and it
            // always ends as a single selection.
            DeselectAll();
            SelectFromMultiSelect(s);
        }
    }

    private static void SelectFromMultiSelect(MultiSelectable s)
    {
        s.SetSelected(true);
        AddToList(s);
    }

    private static void ToggleMultiSelect(MultiSelectable s)
    {
        if (!selectedicons.Contains(s))
        {
            selectedicons.Add(s);
            s.SetSelected(true);
        }
        else
        {
            selectedicons.Remove(s);
            s.SetSelected(false);
        }
    }

    private static void AddToList(MultiSelectable s)
    {
        if (!selectedicons.Contains(s)) selectedicons.Add(s);
    }
}
