/*
 * Holds a media field's content path and display settings: frame and heading colours, a border
 * flag and a scale factor. Colours are stored as SVector3 and read back as Unity colours, with
 * defaults when null. The stored path is the field's only link, reported by AllLinks and rewritten
 * by ChangeLink. Two serialization callbacks keep the scale usable, setting it to 1.0 before data
 * is read and resetting non-positive values afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class DrasavoNoteFieldMedia : DrasavoNoteField
{
    /// <summary>
    /// Relative path of the content; null until SetContent is called, and cleared when the field
    /// becomes a preset.
    /// </summary>
    private string _contentPathRelative;
    private SVector3 _frameColor;
    private SVector3 _headingColor;
    private bool _showBorder;
    private float _customScale = 1.0f;

    public DrasavoNoteFieldMedia(string name) : base(name)
    {
        _contentPathRelative = null;
        _frameColor = SVector3.FromColor(NoteDefaultValues._mediaFrameDefaultColor);
        _headingColor = SVector3.FromColor(NoteDefaultValues._textFieldHeadingDefaultColor);
        _showBorder = true;
        _customScale = 1.0f;
    }

    public DrasavoNoteFieldMedia(DrasavoNoteFieldMedia other) : base(other.Name)
    {
        _contentPathRelative = other._contentPathRelative;
        _frameColor = other._frameColor;
        _headingColor = other._headingColor;
        _showBorder = other._showBorder;
        _customScale = other._customScale;
    }

    /// <summary>
    /// A preset keeps colours, border and scale but drops the content path.
    /// </summary>
    public void CreatePresetFromMediaField(DrasavoNoteFieldMedia c)
    {
        _contentPathRelative = null;
        _frameColor = c._frameColor;

        _headingColor = c._headingColor;
        _showBorder = c._showBorder;
        _customScale = c._customScale;
    }

    /// <summary>
    /// Leaves the content path unchanged and builds new SVector3 instances for both colours.
    /// </summary>
    public void CopyProperties(DrasavoNoteFieldMedia field)
    {
        _frameColor = new SVector3(field._frameColor.ToVector3());

        _headingColor = new SVector3(field._headingColor.ToVector3());
        _showBorder = field._showBorder;
        _customScale = field._customScale;
    }


    public void SetContent(string filePath)
    {
        _contentPathRelative = filePath;
    }
    public string RelativeContentPath
    {
        get
        {
            return _contentPathRelative;
        }
    }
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
    
    public void SetHeadingColor(Color c)
    {
        _headingColor = new SVector3(c.r, c.g, c.b);
    }

    public Color HeadingColor
    {
        get
        {
            if (_headingColor == null)
                return NoteDefaultValues._textFieldHeadingDefaultColor;
            
            return new Color(_headingColor.x, _headingColor.y, _headingColor.z);
        }

        private set { }
    }
    public void SetShowBorder(bool val)
    {
        _showBorder = val;
    }
    public bool ShowBorder
    {
        get
        {
            return _showBorder;            
        }
    }

    public float CustomScale { get { return _customScale; } }
        
    public void SetCustomScale(float val)
    {
        _customScale = val;
    }

    /// <summary>
    /// Always returns exactly one entry, which is null when no content has been set.
    /// </summary>
    public override List<string> AllLinks()
    {
        List<string> returnList = new List<string>();
        returnList.Add(_contentPathRelative);
        return returnList;
    }

    /// <summary>
    /// Uses exact string comparison, so only a path equal to oldLink is replaced.
    /// </summary>
    public override void ChangeLink(string oldLink, string newLink)
    {
        if (_contentPathRelative == oldLink)
        {
            SetContent(newLink);
        }
    }

    /// <summary>
    /// Runs before stored values are applied, so the scale stays 1.0 unless the data read
    /// afterwards supplies its own value.
    /// </summary>
    [OnDeserializing]
    public void UpdateNewVariables(StreamingContext context)
    {
        _customScale = 1.0f;
    }

    /// <summary>
    /// Runs after stored values are applied; a scale of 0 or below, such as 0 or -2, is reset to
    /// 1.0.
    /// </summary>
    [OnDeserialized]
    public void FixCustomScaleIssues(StreamingContext context)
    {
        if (_customScale <= 0f)
        {
            _customScale = 1.0f;
        }
    }

}
