/*
 * Note field for a spell block made of ten formatted text strings, from name and type through
 * casting time, range, components, duration, description, attack or save, damage or effect, and
 * higher levels. The default constructor fills each string with placeholder text styled from the
 * NoteDefaultValues presets and bolds the label part of each labelled line. The copy constructor
 * duplicates every string. ChangeLink and AllLinks forward link work to all ten strings, and
 * ChangeLink raises OnUpdateRequired once if any string changed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DrasavoNoteField5eSpellBlock : DrasavoNoteField
{
    private DrasavoTextString _nameText;
    private DrasavoTextString _typeText;
    private DrasavoTextString _castingTimeText;
    private DrasavoTextString _rangeText;
    private DrasavoTextString _componentsText;
    private DrasavoTextString _durationText;
    private DrasavoTextString _descriptionText;
    private DrasavoTextString _attackSaveText;
    private DrasavoTextString _damageEffectText;
    private DrasavoTextString _higherLevelsText;

    [field: NonSerialized]
    public event VoidEvent OnUpdateRequired;

    public DrasavoNoteField5eSpellBlock() : base("5eSpellBlock")
    {
        _nameText = new DrasavoTextString("Spell Name");
        _nameText.SetFont(NoteDefaultValues._textDefaults["5eHeading"].Font);
        _nameText.SetSizeAtPosition(90, 0, 20);
        _nameText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eHeading"].Color, 0, 50);

        _typeText = new DrasavoTextString("1st-level divination");
        _typeText.SetFont(NoteDefaultValues._textDefaults["5eBlackItalic"].Font);
        _typeText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlackItalic"].Color, 0, 50);
        // Besides font and colour, the type line takes the italic preset's full character
        // settings.
        _typeText.SetCharacterSettingsAtPosition(NoteDefaultValues._textDefaults["5eBlackItalic"], 0, 50);

        _castingTimeText = new DrasavoTextString("Casting time: 1 round");
        _castingTimeText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _castingTimeText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        // The bold span of 13 matches the length of "Casting time:", so changing the label text
        // means changing this count too. The other labelled lines follow the same rule, such as
        // "Range:" with 6 and "At higher levels:" with 17.
        _castingTimeText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 0, 13);

        _rangeText = new DrasavoTextString("Range: Self");
        _rangeText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _rangeText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        _rangeText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 0, 6);

        _componentsText = new DrasavoTextString("Components: V, S, M");
        _componentsText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _componentsText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        // 11 matches the length of "Components:".
        _componentsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 0, 11);

        _durationText = new DrasavoTextString("Duration: 1 round");
        _durationText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _durationText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        // 9 matches the length of "Duration:".
        _durationText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 0, 9);

        _descriptionText = new DrasavoTextString("Spell description");
        _descriptionText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        // The description has no label, so it gets no bold span.
        _descriptionText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);

        _attackSaveText = new DrasavoTextString("Attack/Save: None");
        _attackSaveText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _attackSaveText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        _attackSaveText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 0, 12);

        _damageEffectText = new DrasavoTextString("Damage/Effect: None");
        _damageEffectText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _damageEffectText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        // 14 matches the length of "Damage/Effect:".
        _damageEffectText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 0, 14);

        _higherLevelsText = new DrasavoTextString("At higher levels: Improved spell effect");
        _higherLevelsText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _higherLevelsText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        _higherLevelsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 0, 17);
    }
    public DrasavoNoteField5eSpellBlock(DrasavoNoteField5eSpellBlock other)
    : base(other.Name)
    {
        // Every string is rebuilt through CopyFromTextString, so the copy holds separate
        // DrasavoTextString objects. The base receives only the name, which leaves an empty
        // visibility list and a UID of 0.
        _nameText = new DrasavoTextString();
        _nameText.CopyFromTextString(other._nameText);

        _typeText = new DrasavoTextString();
        _typeText.CopyFromTextString(other._typeText);

        _castingTimeText = new DrasavoTextString();
        _castingTimeText.CopyFromTextString(other._castingTimeText);

        _rangeText = new DrasavoTextString();
        _rangeText.CopyFromTextString(other._rangeText);

        _componentsText = new DrasavoTextString();
        _componentsText.CopyFromTextString(other._componentsText);

        _durationText = new DrasavoTextString();
        _durationText.CopyFromTextString(other._durationText);

        _descriptionText = new DrasavoTextString();
        _descriptionText.CopyFromTextString(other._descriptionText);

        _attackSaveText = new DrasavoTextString();
        _attackSaveText.CopyFromTextString(other._attackSaveText);
        
        _damageEffectText = new DrasavoTextString();
        _damageEffectText.CopyFromTextString(other._damageEffectText);

        _higherLevelsText = new DrasavoTextString();
        _higherLevelsText.CopyFromTextString(other._higherLevelsText);
    }

    public DrasavoTextString NameField
    {
        get
        {
            // The field accessors return the stored instances, so edits made through them change
            // this block directly. Call UpdateRequired afterwards to raise OnUpdateRequired.
            return _nameText;
        }
    }

    public DrasavoTextString TypeField
    {
        get
        {
            return _typeText;
        }
    }
    public DrasavoTextString CastingTimeField
    {
        get
        {
            return _castingTimeText;
        }
    }
    public DrasavoTextString RangeField
    {
        get
        {
            return _rangeText;
        }
    }
    public DrasavoTextString ComponentsField
    {
        get
        {
            return _componentsText;
        }
    }
    public DrasavoTextString DurationField
    {
        get
        {
            return _durationText;
        }
    }
    public DrasavoTextString DescriptionField
    {
        get
        {
            return _descriptionText;
        }
    }
    public DrasavoTextString AttackSaveField
    {
        get
        {
            return _attackSaveText;
        }
    }
    public DrasavoTextString DamageEffectField
    {
        get
        {
            return _damageEffectText;
        }
    }
    public DrasavoTextString HigherLevelsField
    {
        get
        {
            return _higherLevelsText;
        }
    }

    public void UpdateRequired()
    {
        // The null-conditional call does nothing when there are no subscribers.
        OnUpdateRequired?.Invoke();
    }

    public override void ChangeLink(string oldLink, string newLink)
    {
        // All ten ChangeLink calls run because | does not short-circuit. With ||, a link found in
        // the name would stay unchanged in the other nine strings. One OnUpdateRequired is raised
        // however many strings changed.
        if(_nameText .ChangeLink(oldLink, newLink) | _typeText.ChangeLink(oldLink, newLink) | _castingTimeText.ChangeLink(oldLink, newLink) | _rangeText.ChangeLink(oldLink, newLink) |
            _componentsText.ChangeLink(oldLink, newLink) | _durationText.ChangeLink(oldLink, newLink) | _descriptionText.ChangeLink(oldLink, newLink) |
            _attackSaveText.ChangeLink(oldLink, newLink) | _damageEffectText.ChangeLink(oldLink, newLink) | _higherLevelsText.ChangeLink(oldLink, newLink))
        {
            Debug.Log("Link changed! Updating field");
            
            UpdateRequired();
        }
    }

    public override List<string> AllLinks()
    {
        List<string> links = new List<string>();
        // Links are gathered in field order from name to higher levels, and duplicates are kept.
        links.AddRange(_nameText.AllLinks());
        links.AddRange(_typeText.AllLinks());
        links.AddRange(_castingTimeText.AllLinks());
        links.AddRange(_rangeText.AllLinks());
        links.AddRange(_componentsText.AllLinks());
        links.AddRange(_durationText.AllLinks());
        links.AddRange(_descriptionText.AllLinks());
        links.AddRange(_attackSaveText.AllLinks());
        links.AddRange(_damageEffectText.AllLinks());
        links.AddRange(_higherLevelsText.AllLinks());
        return links;
    }

    public void UpdateLinkColours()
    {

    }
}
