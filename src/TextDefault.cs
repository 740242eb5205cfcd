using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A default note text style: font name, colour and font settings.
/// </summary>
public class TextDefault
{
    private string _font;
    private Color _color;
    private DrasavoTextCharacter.FontSettings[] _settings;

    public TextDefault(string font, Color color, params DrasavoTextCharacter.FontSettings[] settings)
    {
        _font = font;
        _color = color;
        _settings = settings;
    }

    public string Font { get { return _font; } }
    public Color Color { get { return _color; } }
    public IEnumerable<DrasavoTextCharacter.FontSettings> Settings { get { return _settings; } }
}
