/*
 * Static defaults for note styling. They are a table of named text styles, each a font name,
 * colour and optional font settings, plus the default colours and line thickness of note elements.
 * The fields are public and writable, so a change made at run time applies to every later reader.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Default styles of note fields and note text.
/// </summary>
public static class NoteDefaultValues
{
    /// <summary>
    /// Keyed by style name. The 5e heading and red styles share the same dark red, (0.48, 0.11,
    /// 0.07).
    /// </summary>
    public static Dictionary<string, TextDefault> _textDefaults = new Dictionary<string, TextDefault>
    {
        { "5eHeading", new TextDefault("SerifSmallCaps", new Color(0.48f, 0.11f, 0.07f)) },
        { "5eBlackItalic", new TextDefault("SansBody", Color.black, DrasavoTextCharacter.FontSettings.Italic) },
        { "5eBlack", new TextDefault("SansBody", Color.black) },
        { "5eRed", new TextDefault("SansBody", new Color(0.48f, 0.11f, 0.07f)) },
        { "PF2eText", new TextDefault("SerifBody", Color.black) }
    };

    public static Color _categoryDefaultColor = Color.white;
    public static Color _fieldDefaultColor = new Color(0.16f, 0.16f, 0.16f);
    public static Color _hLineDefaultColor = new Color(0.6f, 0.6f, 0.6f);
    public static Color _linkDefaultColor = new Color(0.35f, 0.6f, 1f);
    public static Color _mediaFrameDefaultColor = new Color(0.35f, 0.35f, 0.35f);

    public static Color _sizeFieldHeadingDefaultColor = Color.white;
    public static Color _textFieldHeadingDefaultColor = Color.white;
    public static Color _visionFieldHeadingDefaultColor = Color.white;

    /// <summary>
    /// The frames of stat blocks, stat fields and media all share the same mid grey, (0.35, 0.35,
    /// 0.35).
    /// </summary>
    public static Color _statBlockFieldDefaultFrameColour = new Color(0.35f, 0.35f, 0.35f);
    public static Color _statBlockFieldDefaultNameColour = Color.white;

    public static Color _statFieldCurrentValueDefaultColor = Color.white;
    public static Color _statFieldDefaultFrameColor = new Color(0.35f, 0.35f, 0.35f);
    public static Color _statFieldDefaultNameColor = Color.white;
    /// <summary>
    /// The max value is drawn in a lighter grey than the white current value.
    /// </summary>
    public static Color _statFieldMaxValueValueDefaultColor = new Color(0.7f, 0.7f, 0.7f);

    public static int _hLineDefaultThickness = 2;
}
