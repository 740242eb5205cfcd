using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rich-text string made of DrasavoTextCharacters in one font. Position ranges are [start, end)
/// and are clamped to the text.
/// </summary>
[Serializable]
public class DrasavoTextString
{
    private List<DrasavoTextCharacter> _characters;
    private string _font;

    public DrasavoTextString()
    {
        _characters = new List<DrasavoTextCharacter>();
    }

    public DrasavoTextString(string text) : this()
    {
        foreach (char c in text)
            _characters.Add(new DrasavoTextCharacter(c));
    }

    public int CharacterCount { get { return _characters.Count; } }
    public IEnumerable<DrasavoTextCharacter> Characters { get { return _characters; } }

    public void SetFont(string font)
    {
        _font = font;
    }

    public DrasavoTextCharacter GetCharacterForPosition(int position)
    {
        return _characters[position];
    }

    public void AddCharacterToPosition(DrasavoTextCharacter character, int position)
    {
        _characters.Insert(position, character);
    }

    public void SetSizeAtPosition(int size, int start, int end)
    {
        foreach (DrasavoTextCharacter c in Range(start, end))
            c.SetSize(size);
    }

    public void SetColourAtPosition(Color colour, int start, int end)
    {
        string hex = ColorUtility.ToHtmlStringRGB(colour);
        foreach (DrasavoTextCharacter c in Range(start, end))
            c.SetColor(hex);
    }

    public void SetTagAtPosition(DrasavoTextCharacter.FontSettings tag, int start, int end)
    {
        foreach (DrasavoTextCharacter c in Range(start, end))
            c.AddSetting(tag);
    }

    /// <summary>
    /// Applies a default style's colour and font settings to the range.
    /// </summary>
    public void SetCharacterSettingsAtPosition(TextDefault settings, int start, int end)
    {
        SetColourAtPosition(settings.Color, start, end);
        foreach (DrasavoTextCharacter.FontSettings tag in settings.Settings)
            SetTagAtPosition(tag, start, end);
    }

    /// <summary>
    /// Replaces this text with a deep copy of the other.
    /// </summary>
    public void CopyFromTextString(DrasavoTextString o)
    {
        _font = o._font;
        _characters = new List<DrasavoTextCharacter>();
        foreach (DrasavoTextCharacter c in o._characters)
            _characters.Add(new DrasavoTextCharacter(c));
    }

    /// <summary>
    /// Relinks every character linked to oldLink; true if any changed.
    /// </summary>
    public bool ChangeLink(string oldLink, string newLink)
    {
        bool changed = false;
        foreach (DrasavoTextCharacter c in _characters)
        {
            if (c.HasLink && c.Link == oldLink)
            {
                c.SetLink(newLink);
                changed = true;
            }
        }
        return changed;
    }

    /// <summary>
    /// Each distinct link once, in text order.
    /// </summary>
    public List<string> AllLinks()
    {
        List<string> links = new List<string>();
        foreach (DrasavoTextCharacter c in _characters)
        {
            if (c.HasLink && !links.Contains(c.Link))
                links.Add(c.Link);
        }
        return links;
    }

    private List<DrasavoTextCharacter> Range(int start, int end)
    {
        start = Math.Max(0, start);
        end = Math.Min(end, _characters.Count);
        List<DrasavoTextCharacter> range = new List<DrasavoTextCharacter>();
        for (int i = start; i < end; i++)
            range.Add(_characters[i]);
        return range;
    }
}
