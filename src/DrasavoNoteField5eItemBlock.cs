/*
 * Note field for an item block with three formatted text strings: name, type and description. The
 * default constructor styles them from the NoteDefaultValues text presets, and the copy
 * constructor duplicates another block's strings. ChangeLink and AllLinks pass link work to each
 * string, and ChangeLink raises OnUpdateRequired when any string changed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DrasavoNoteField5eItemBlock : DrasavoNoteField
{
    private DrasavoTextString _nameText = null;
    private DrasavoTextString _typeText = null;
    private DrasavoTextString _descriptionText = null;

    [field: NonSerialized]
    public event VoidEvent OnUpdateRequired;

    //Init
    public DrasavoNoteField5eItemBlock() : base("5eItemBlock")
    {
        _nameText = new DrasavoTextString("Item Name");
        _nameText.SetFont(NoteDefaultValues._textDefaults["5eHeading"].Font);
        _nameText.SetSizeAtPosition(90, 0, 20);
        _nameText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eHeading"].Color, 0, 50);

        _typeText = new DrasavoTextString("1st-level wonderous item");
        _typeText.SetFont(NoteDefaultValues._textDefaults["5eBlackItalic"].Font);
        _typeText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlackItalic"].Color, 0, 50);
        // Besides font and colour, the type line takes the italic preset's full character
        // settings.
        _typeText.SetCharacterSettingsAtPosition(NoteDefaultValues._textDefaults["5eBlackItalic"], 0, 50);

        _descriptionText = new DrasavoTextString("Item description");
        _descriptionText.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        _descriptionText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
    }
    public DrasavoNoteField5eItemBlock(DrasavoNoteField5eItemBlock other) 
    : base(other.Name)
    {
        // Each string is copied into a new DrasavoTextString. The base receives only the name, so
        // the visibility list starts empty and the UID stays 0.
        _nameText = new DrasavoTextString();
        _nameText.CopyFromTextString(other._nameText);

        _typeText = new DrasavoTextString();
        _typeText.CopyFromTextString(other._typeText);

        _descriptionText = new DrasavoTextString();
        _descriptionText.CopyFromTextString(other._descriptionText);
    }

    public DrasavoTextString NameField
    {
        get
        {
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

    public DrasavoTextString DescriptionField
    {
        get
        {
            return _descriptionText;
        }
    }

    public void UpdateRequired()
    {
        OnUpdateRequired?.Invoke();
    }

    public override void ChangeLink(string oldLink, string newLink)
    {
        // The single | makes all three strings run ChangeLink even after one reports a change. One
        // update event is raised however many of them changed.
        if(_nameText.ChangeLink(oldLink, newLink) | _typeText.ChangeLink(oldLink, newLink) | _descriptionText.ChangeLink(oldLink, newLink))
        {
            Debug.Log("Link changed! Updating field");

            UpdateRequired();
        }
    }

    public override List<string> AllLinks()
    {
        List<string> links = new List<string>();
        // Links are gathered in the order name, type, description, and duplicates are kept.
        links.AddRange(_nameText.AllLinks());
        links.AddRange(_typeText.AllLinks());
        links.AddRange(_descriptionText.AllLinks());
        return links;
    }

    public void UpdateLinkColours()
    {

    }
}
