/*
 * Keeps a note's vision settings: distance, field of view, direction, on/off state, whether vision
 * works while hidden, a heading colour, and two effects, dark vision and night vision, which the
 * setters keep from both being on. Every setter except SetHeadingColor stores its value and then
 * raises OnVisionStatusChanged, so listeners can re-read the state after any change. The copy
 * constructor copies all stored settings but no event subscribers. Before deserialization fills
 * the fields, FOV and direction are reset to 360 and 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FullSerializer;
using System;
using System.Runtime.Serialization;

[System.Serializable]
public class DrasavoNoteFieldVision : DrasavoNoteField
{
    private float _visionDistance;
    private int _visionFOV;
    private bool _visionActivated;
    private bool _visionWorksWhileHidden;

    private SVector3 _headingColour;
    private bool _darkVisionEffect;
    private bool _nightVisionEffect;
    private int _direction;

    /// <summary>
    /// Marked NonSerialized so subscribers are not saved. After loading it is null until something
    /// subscribes, which is why every raise checks for null first.
    /// </summary>
    [field: NonSerialized]
    public event VoidEvent OnVisionStatusChanged;

    /// <summary>
    /// The base name is empty, and dark and night vision stay at their default of false.
    /// </summary>
    public DrasavoNoteFieldVision() : base("")
    {
        _visionDistance = 5f;
        _visionFOV = 360;
        _visionActivated = true;

        _headingColour = SVector3.FromColor(NoteDefaultValues._visionFieldHeadingDefaultColor);
        _direction = 0;
        _visionWorksWhileHidden = false;
    }

    public DrasavoNoteFieldVision(DrasavoNoteFieldVision other) : base(other.Name)
    {
        _visionDistance = other._visionDistance;
        _visionFOV = other._visionFOV;
        _visionActivated = other._visionActivated;

        _headingColour = other._headingColour;
        _darkVisionEffect = other._darkVisionEffect;
        _nightVisionEffect = other._nightVisionEffect;
        _direction = other._direction;
        _visionWorksWhileHidden = other._visionWorksWhileHidden;
    }

    public bool VisionActivated
    {
        get { return _visionActivated; }
    }

    public void SetVisionActivated(bool activated)
    {
        _visionActivated = activated;
        if (OnVisionStatusChanged != null) OnVisionStatusChanged();
    }

    public bool VisionWorksWhileHidden
    {
        get { return _visionWorksWhileHidden; }
    }

    public void SetVisionWorksWhileHidden(bool activated)
    {
        _visionWorksWhileHidden = activated;
        if (OnVisionStatusChanged != null) OnVisionStatusChanged();
    }

    public bool DarkVision
    {
        get { return _darkVisionEffect; }
    }

    /// <summary>
    /// Turning dark vision on switches night vision off. Turning it off leaves night vision as it
    /// was.
    /// </summary>
    public void SetDarkVision(bool activated)
    {
        _darkVisionEffect = activated;
        if (activated)
        {
            _nightVisionEffect = false;
        }
        if (OnVisionStatusChanged != null) OnVisionStatusChanged();
    }

    public bool NightVision
    {
        get { return _nightVisionEffect; }
    }

    /// <summary>
    /// Mirrors SetDarkVision: enabling night vision clears dark vision.
    /// </summary>
    public void SetNightVision(bool activated)
    {
        _nightVisionEffect = activated;
        if (activated)
        {
            _darkVisionEffect = false;
        }
        if (OnVisionStatusChanged != null) OnVisionStatusChanged();
    }

    public float VisionDistance
    {
        get { return _visionDistance; }
    }

    /// <summary>
    /// Scales the stored distance by 2.56, so the default of 5 gives 12.8.
    /// </summary>
    public float VisionDistanceSquares
    {
        get { return _visionDistance * 2.56f; }
    }

    public void SetVisionDistance(float distance)
    {
        _visionDistance = distance;
        if (OnVisionStatusChanged != null) OnVisionStatusChanged();
    }

    public int VisionFOV
    {
        get { return _visionFOV; }
    }

    public void SetVisionFOV(int value)
    {
        _visionFOV = value;
        if (OnVisionStatusChanged != null) OnVisionStatusChanged();
    }

    public int VisionDirection
    {
        get { return _direction; }
    }

    public void SetVisionDirection(int value)
    {
        _direction = value;
        if (OnVisionStatusChanged != null) OnVisionStatusChanged();
    }

    public Color HeadingColor
    {
        get
        {
            // Falls back to the default heading colour when no colour is stored.
            if (_headingColour == null)
            {
                return NoteDefaultValues._visionFieldHeadingDefaultColor;
            }
            return _headingColour.ToColor;
        }
    }

    /// <summary>
    /// Unlike the other setters, this one raises no OnVisionStatusChanged.
    /// </summary>
    public void SetHeadingColor(Color c)
    {
        _headingColour = SVector3.FromColor(c);
    }

    /// <summary>
    /// OnDeserializing runs before stored values are assigned, so these resets only remain for data
    /// that has no stored FOV or direction.
    /// </summary>
    [OnDeserializing]
    private void FixLegacy(StreamingContext context)
    {
        _visionFOV = 360;
        _direction = 0;
    }
}
