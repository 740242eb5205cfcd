using System;
using System.Collections.Generic;

/// <summary>
/// One character of a rich note text, with its size, colour, font settings and optional link.
/// </summary>
[Serializable]
public class DrasavoTextCharacter
{
    public enum FontSettings
    {
        Bold,
        Italic,
        b,
        i
    }

    private char _character;
    private int _size;
    private string _colour;
    private List<FontSettings> _settings;
    private string _link;

    public DrasavoTextCharacter(char character)
    {
        _character = character;
        _settings = new List<FontSettings>();
    }

    public DrasavoTextCharacter(DrasavoTextCharacter o)
    {
        _character = o._character;
        _size = o._size;
        _colour = o._colour;
        _settings = new List<FontSettings>(o._settings);
        _link = o._link;
    }

    public bool HasLink { get { return !string.IsNullOrEmpty(_link); } }
    public string Link { get { return _link; } }

    public void SetLink(string link)
    {
        _link = link;
    }

    /// <summary>
    /// Takes the colour as "RRGGBB", without a '#'.
    /// </summary>
    public void SetColor(string hexRGB)
    {
        _colour = hexRGB;
    }

    public void SetSize(int size)
    {
        _size = size;
    }

    public void AddSetting(FontSettings setting)
    {
        if (!_settings.Contains(setting))
            _settings.Add(setting);
    }
}
