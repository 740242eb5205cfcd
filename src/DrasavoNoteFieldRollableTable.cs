/*
 * Holds a rollable table as an ordered list of rows, each with a From and To value and data that
 * can hold links. Rows can be added after the last row, removed, and renumbered so their ranges
 * run on from 1 without gaps. Link renames go to every row, and OnUpdateRequired, excluded from
 * serialization, tells listeners to refresh when any row changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DrasavoNoteFieldRollableTable : DrasavoNoteField
{
    [field: NonSerialized]
    public event VoidEvent OnUpdateRequired;
    private List<DrasavoNoteFieldRollableTableRow> _rows;

    /// <summary>
    /// A new table starts with one default row, so CreateNewRow has a last row to read.
    /// </summary>
    public DrasavoNoteFieldRollableTable(string name) : base(name)
    {
        _rows = new List<DrasavoNoteFieldRollableTableRow>();
        _rows.Add(new DrasavoNoteFieldRollableTableRow());
    }

    public DrasavoNoteFieldRollableTable(DrasavoNoteFieldRollableTable other) : base(other.Name)
    {
        _rows = new List<DrasavoNoteFieldRollableTableRow>();
        foreach (DrasavoNoteFieldRollableTableRow row in other._rows)
        {
            _rows.Add(new DrasavoNoteFieldRollableTableRow(row));
        }
    }

    public List<DrasavoNoteFieldRollableTableRow> Rows
    {
        get
        {
            return _rows;
        }
    }

    public void CreateNewRow()
    {
        // Passes the last row's To value to the new row's constructor.
        DrasavoNoteFieldRollableTableRow newRow = new DrasavoNoteFieldRollableTableRow(_rows[_rows.Count - 1].To);
        _rows.Add(newRow);
    }
    public void RemoveRow(DrasavoNoteFieldRollableTableRow row)
    {
        _rows.Remove(row);
    }

    /// <summary>
    /// Renumbers rows so each From follows the previous To, starting at 1, keeping each row's span.
    /// Rows 1–4, 6–8 and 9–9 become 1–4, 5–7 and 8–8: the second row moves to start at 5 with span
    /// 2, and the third to 8 with span 0.
    /// </summary>
    public void EnsureCorrectFieldValues()
    {
        Debug.Log("Ensuring correct field values!");
        int startValue = 1;
        for (int i = 0; i < _rows.Count; i++)
        {
            // The span is read before SetFrom runs, so the row keeps it after the shift.
            int diff = _rows[i].To - _rows[i].From;
            if (_rows[i].From != startValue)
            {
                _rows[i].SetFrom(startValue, true, true);
                _rows[i].SetTo(startValue + diff, true, true);
            }

            startValue = _rows[i].To + 1;
        }
    }

    public void UpdateRequired()
    {
        if (OnUpdateRequired != null)
            OnUpdateRequired();
    }

    public override void ChangeLink(string oldLink, string newLink)
    {
        bool updateRequired = false;
        foreach (DrasavoNoteFieldRollableTableRow row in _rows)
        {
            // The row call comes before the OR, so every row is updated even after an earlier row
            // has reported a change.
            updateRequired = row.Data.ChangeLink(oldLink, newLink) || updateRequired;
        }
        if (updateRequired)
        {
            Debug.Log("Link changed! Updating field");
            UpdateRequired();
        }
    }

    public override List<string> AllLinks()
    {
        List<string> returnList = new List<string>();
        foreach (DrasavoNoteFieldRollableTableRow row in _rows)
        {
            returnList.AddRange(row.AllLinks());
        }
        return returnList;
    }

    public void UpdateLinkColours()
    {
    }
}
