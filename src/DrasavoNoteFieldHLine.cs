/*
 * Stores a horizontal line's colour and thickness, starting from the note defaults; the copy
 * constructor, the preset method and CopyProperties all take over both values.
 */
using System;
using UnityEngine;

[Serializable]
public class DrasavoNoteFieldHLine : DrasavoNoteField
{
    /// <summary>
    /// Colour stored as an SVector3; LineColor falls back to the default when it is null.
    /// </summary>
    private SVector3 _lineColour;     
    private int _lineThickness;

    public DrasavoNoteFieldHLine() : base("")
    {
        _lineColour = SVector3.FromColor(NoteDefaultValues._hLineDefaultColor);
        _lineThickness = NoteDefaultValues._hLineDefaultThickness;
    }

    public DrasavoNoteFieldHLine(DrasavoNoteFieldHLine other) : base(other.Name)
    {
        _lineColour = other._lineColour;
        _lineThickness = other._lineThickness;
    }

    public void CreatePresetFromHLineField(DrasavoNoteFieldHLine c)
    {
        _lineColour = c._lineColour;          
        _lineThickness = c._lineThickness;
    }

    /// <summary>
    /// Unlike the preset method, builds a new SVector3 from the source's vector instead of
    /// assigning the source's field.
    /// </summary>
    public void CopyProperties(DrasavoNoteFieldHLine field)
    {        
        _lineColour = new SVector3(field._lineColour.ToVector3());
        _lineThickness = field._lineThickness;
    }

    public void SetLineColor(Color c)
    {
        _lineColour = new SVector3(c.r,c.g,c.b);
    }
    public Color LineColor
    {
        get
        {
            if (_lineColour == null)
                return NoteDefaultValues._hLineDefaultColor;
            
                return new Color(_lineColour.x, _lineColour.y, _lineColour.z);
        }
        private set { }
    }

    public void SetLineThickness(int value)
    {
        _lineThickness = value;
    }
    /// <summary>
    /// A stored thickness of -1 reads as the default thickness; any other value, including 0, is
    /// returned as set.
    /// </summary>
    public int LineThickness
    {
        get
        {
            if (_lineThickness == -1)
                return NoteDefaultValues._hLineDefaultThickness;
            
                return _lineThickness;
        }
    }
}
