/*
 * Holds one touch-control flag, true for new fields and carried over by the copy constructor; new
 * fields have an empty name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DrasavoNoteFieldControllable : DrasavoNoteField
{
    private bool _touchControl;

    public DrasavoNoteFieldControllable() : base("")
    {
        _touchControl = true;
    }

    public DrasavoNoteFieldControllable(DrasavoNoteFieldControllable other) : base(other.Name)
    {
        _touchControl = other._touchControl;
    }
    public bool TouchControl { get { return _touchControl; } }

    public void SetTouchControl(bool activated)
    {
        _touchControl = activated;
    }
}
