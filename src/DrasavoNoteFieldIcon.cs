/*
 * Holds a token icon's display settings: a frame colour, plus a token identifier text with its own
 * visibility flag and colour. The identifier setters raise change events so listeners can refresh:
 * toggling visibility raises OnTokenIdentifierChanged, while changing the text or its colour
 * raises OnTokenIdentifierTextChanged. The events are excluded from serialization, and copying or
 * presetting takes over every stored value but no subscribers.
 */
using System;
using UnityEngine;


[Serializable]
public class DrasavoNoteFieldIcon : DrasavoNoteField
{
    private SVector3 _frameColor;
    /// <summary>
    /// Applying NonSerialized to the event's backing field keeps subscribers out of the serialized
    /// data.
    /// </summary>
    [field: NonSerialized]
    public event VoidEvent OnTokenIdentifierChanged;
    [field: NonSerialized]
    public event VoidEvent OnTokenIdentifierTextChanged;

    private string _tokenIdentifier = "";
    private bool _showTokenIdentifier;
    private SVector3 _tokenidentifierColour;

    public DrasavoNoteFieldIcon() : base("")
    {
        _frameColor = SVector3.FromColor(NoteDefaultValues._mediaFrameDefaultColor);
        // The identifier colour starts white, the same colour TokenIdentifierColor returns when
        // the field is null.
        _tokenidentifierColour = new SVector3(1f,1f,1f);

        _tokenIdentifier = "";
        _showTokenIdentifier = false;
    }

    public DrasavoNoteFieldIcon(DrasavoNoteFieldIcon other) : base(other.Name)
    {
        _frameColor = other._frameColor;
        _tokenIdentifier = other._tokenIdentifier;
        _showTokenIdentifier = other._showTokenIdentifier;
        _tokenidentifierColour = other._tokenidentifierColour;
    }

    public void CreatePresetFromIconField(DrasavoNoteFieldIcon c)
    {
        _frameColor = c._frameColor;

        _tokenIdentifier = c._tokenIdentifier;
        _showTokenIdentifier = c._showTokenIdentifier;
        _tokenidentifierColour = c._tokenidentifierColour;
    }

    /// <summary>
    /// Copies the same values as the preset method but gives the frame colour a new SVector3; no
    /// events are raised here.
    /// </summary>
    public void CopyProperties(DrasavoNoteFieldIcon field)
    {
        _frameColor = new SVector3(field._frameColor.ToVector3());

        _tokenIdentifier = field._tokenIdentifier;
        _showTokenIdentifier = field._showTokenIdentifier;
        _tokenidentifierColour = field._tokenidentifierColour;
    }

    /// <summary>
    /// Lets other code raise OnTokenIdentifierChanged without changing any value.
    /// </summary>
    public void TokenIdentifierChanged()
    {
        if (OnTokenIdentifierChanged != null)
            OnTokenIdentifierChanged();
    }
    /// <summary>
    /// Only logs the path; nothing is stored.
    /// </summary>
    public void SetContent(string filePath)
    {
        Debug.Log("Content path set: " + filePath);
    }
    /// <summary>
    /// Changing the frame colour raises no event.
    /// </summary>
    public void SetFrameColor(Color c)
    {
        _frameColor = new SVector3(c.r, c.g, c.b);
    }
    public Color FrameColor
    {
        get
        {
            if (_frameColor == null)
                return NoteDefaultValues._mediaFrameDefaultColor;
            
                return new Color(_frameColor.x, _frameColor.y, _frameColor.z);
            
        }

        private set { }
    }
    public void SetShowTokenIdentifier(bool val)
    {
        _showTokenIdentifier = val;
        if (OnTokenIdentifierChanged != null)
            OnTokenIdentifierChanged();
    }
    public bool ShowTokenIdentifier
    {
        get
        {
            return _showTokenIdentifier;
        }
    }
    public void SetTokenIdentifier(string val)
    {
        _tokenIdentifier = val;
        if (OnTokenIdentifierTextChanged != null)
            OnTokenIdentifierTextChanged();
    }
    public string TokenIdentifier
    {
        get
        {
            return _tokenIdentifier;
        }
    }
    public void SetTokenIdentifierColor(Color c)
    {
        _tokenidentifierColour = new SVector3(c.r, c.g, c.b);
        if (OnTokenIdentifierTextChanged != null)
            OnTokenIdentifierTextChanged();
    }
    public Color TokenIdentifierColor
    {
        get
        {
            if (_tokenidentifierColour == null)
                return Color.white;
            
                return new Color(_tokenidentifierColour.x, _tokenidentifierColour.y, _tokenidentifierColour.z);
            
        }

        private set { }
    }
}
