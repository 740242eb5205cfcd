/*
 * Holds the image path for a note's token icon, plus hue, saturation, brightness, opacity and an
 * optional tint. SetPath resets hue, saturation and brightness to 0.5 but leaves opacity and tint
 * alone. Tint reads as white while no tint has been set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FullSerializer;
using System;

[System.Serializable]
public class DrasavoNoteIcon
{
    private string _iconPath; //Icon that will appear on the token
    private float _hue;
    private float _sat;
    private float _bri;
    private float _opa;
    private SVector3 _tint;

    public DrasavoNoteIcon()
    {
        // DrasavoNoteUpgrade.UpdateNoteFieldValues treats paths with this marker prefix as not
        // needing an icon field.
        _iconPath = "MARKER|Markers/NoteMarker";
        _hue = 0.5f;
        _sat = 0.5f;
        _bri = 0.5f;
        _opa = 1.0f;
    }
    public DrasavoNoteIcon(DrasavoNoteIcon other)
    {
        _iconPath = other._iconPath;
        _hue = other._hue;
        _sat = other._sat;
        _bri = other._bri;
        _opa = other._opa;
        if (other._tint != null)
        {
            // Built as a new SVector3 so the copy does not share the tint object with the
            // original.
            _tint = new SVector3(other._tint.x, other._tint.y, other._tint.z);
        }
    }

    public void SetPath(string path)
    {
        _iconPath = path;
        _hue = 0.5f;
        _sat = 0.5f;
        _bri = 0.5f;
    }

    public string IconPath
    {
        get { return _iconPath; }
    }

    public float Hue
    {
        get { return _hue; }
    }

    public void SetHue(float val)
    {
        _hue = val;
    }

    public float Brightness
    {
        get { return _bri; }
    }

    public void SetBrightness(float val)
    {
        _bri = val;
    }

    public float Saturation
    {
        get { return _sat; }
    }

    public void SetSaturation(float val)
    {
        _sat = val;
    }

    public float Opacity
    {
        get { return _opa; }
    }

    public void SetOpacity(float val)
    {
        _opa = val;
    }

    public Color Tint
    {
        get { return _tint != null ? _tint.ToColor : Color.white; }
    }

    public void SetTint(Color tint)
    {
        _tint = SVector3.FromColor(tint);
    }
}
