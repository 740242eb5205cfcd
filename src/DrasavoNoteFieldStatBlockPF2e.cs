/*
 * Holds the text of a creature stat block for the PF2e layout as DrasavoTextString fields: name,
 * type, perception, languages, skills, items, speed, six ability values, defence values, hit
 * points and a growable action list. Every string takes its font and colour from the "PF2eText"
 * entry of NoteDefaultValues._textDefaults, so that key must exist before the default constructor
 * or CreateNewActionField runs, or the dictionary indexer throws. Label words are made bold by
 * position ranges that match the placeholder text. UpdateRequired raises OnUpdateRequired so
 * listeners can redraw.
 */
using Oxen;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoNoteFieldStatBlockPF2e : DrasavoNoteField
{
	DrasavoTextString _nameText;
	DrasavoTextString _typeText;
	DrasavoTextString _perceptionText;
	DrasavoTextString _languagesText;
	DrasavoTextString _skillsText;

	DrasavoTextString _strVal;
	DrasavoTextString _dexVal;
	DrasavoTextString _conVal;
	DrasavoTextString _intVal;
	DrasavoTextString _wisVal;
	DrasavoTextString _chaVal;

	DrasavoTextString _itemsText;
	DrasavoTextString _acText;
	DrasavoTextString _fortSaveText;
	DrasavoTextString _refSaveText;
	DrasavoTextString _wisSaveText;
	DrasavoTextString _hpText;
	DrasavoTextString _speedText;

	List<DrasavoTextString> _actions;

	/// <summary>
	/// Actions start empty and are added only through CreateNewActionField.
	/// </summary>
	public DrasavoNoteFieldStatBlockPF2e() : base("PF2eStatBlock")
	{
		_nameText = new DrasavoTextString("Creature Name");
		// Every string follows the same pattern: set the font first, then the colour over
		// positions 0 to 50, which spans each placeholder here.
		_nameText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_nameText.SetSizeAtPosition(90, 0, 20);
		_nameText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_typeText = new DrasavoTextString("Creature type X");
		_typeText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_typeText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		// The type text also takes the full character settings of the defaults entry over 0 to 50,
		// not only its colour.
		_typeText.SetCharacterSettingsAtPosition(NoteDefaultValues._textDefaults["PF2eText"], 0, 50);
		
		_perceptionText = new DrasavoTextString("Perception +0");
		_perceptionText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_perceptionText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		// Bold runs from 0 to 10, the length of "Perception", so the label is bold and the value
		// is not. The same rule gives 9 for "Languages", 6 for "Skills", and 5 for "Items" and
		// "Speed".
		_perceptionText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 10);
		
		_languagesText = new DrasavoTextString("Languages Common");
		_languagesText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_languagesText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		_languagesText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 9);
		
		_skillsText = new DrasavoTextString("Skills Skill +0");
		_skillsText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_skillsText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		_skillsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 6);

		_itemsText = new DrasavoTextString("Items item name");
		_itemsText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_itemsText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		_itemsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 5);

		_speedText = new DrasavoTextString("Speed 30 ft");
		_speedText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_speedText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		_speedText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 5);

		// All six ability values start as "+0" with only font and colour set, and no bold label.
		_strVal = new DrasavoTextString("+0");
		_strVal.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_strVal.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_dexVal = new DrasavoTextString("+0");
		_dexVal.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_dexVal.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_conVal = new DrasavoTextString("+0");
		_conVal.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_conVal.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_intVal = new DrasavoTextString("+0");
		_intVal.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_intVal.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_chaVal = new DrasavoTextString("+0");
		_chaVal.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_chaVal.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_wisVal = new DrasavoTextString("+0");
		_wisVal.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_wisVal.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		// Defence defaults are armour class 20, three saves at +5 and 40 hit points, all without
		// labels.
		_acText = new DrasavoTextString("20");
		_acText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_acText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_fortSaveText = new DrasavoTextString("+5");
		_fortSaveText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_fortSaveText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_refSaveText = new DrasavoTextString("+5");
		_refSaveText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_refSaveText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_wisSaveText = new DrasavoTextString("+5");
		_wisSaveText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_wisSaveText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		_hpText = new DrasavoTextString("40");
		_hpText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_hpText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);

		//Setup Skill Text
		_skillsText = new DrasavoTextString("Skills Perception +0,");
		_skillsText.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_skillsText.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		_skillsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 6);

		_actions = new List<DrasavoTextString>();
	}

	public DrasavoNoteFieldStatBlockPF2e(DrasavoNoteFieldStatBlock5e other) : base(other.Name)
	{

	}

    public DrasavoTextString NameField
    {
        get { return _nameText; }
    }
    public DrasavoTextString TypeField
    {
        get { return _typeText; }
    }
    public DrasavoTextString ArmorClassField
    {
        get { return _acText; }
    }
    public DrasavoTextString HitPointsField
    {
        get { return _hpText; }
    }
    public DrasavoTextString SpeedField
    {
        get { return _speedText; }
    }
    public DrasavoTextString SkillsField
    {
        get { return _skillsText; }
    }
    public DrasavoTextString LanguagesField
    {
        get { return _languagesText; }
    }
    public List<DrasavoTextString> Actions
    {
        get { return _actions; }
    }

	public DrasavoTextString StrField
	{
		get { return _strVal; }
	}
	public DrasavoTextString DexField
	{
		get { return _dexVal; }
	}
	public DrasavoTextString ConField
	{
		get { return _conVal; }
	}
	public DrasavoTextString IntField
	{
		get { return _intVal; }
	}
	public DrasavoTextString WisField
	{
		get { return _wisVal; }
	}
	public DrasavoTextString ChaField
	{
		get { return _chaVal; }
	}

    /// <summary>
    /// Appends a 41-character placeholder: bold from 0 covers "Attack.", italic from 8 to 20 covers
    /// "Attack type:", and italic from 25 to 29 covers "Hit:". These indexes fit only this text, so
    /// changing the placeholder means recounting them.
    /// </summary>
    public void CreateNewActionField()
    {
        var _action = new DrasavoTextString("Attack. Attack type: +0. Hit: 4 (3d1 + 1)");
		_action.SetFont(NoteDefaultValues._textDefaults["PF2eText"].Font);
		_action.SetColourAtPosition(NoteDefaultValues._textDefaults["PF2eText"].Color, 0, 50);
		_action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 7);
		_action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.i, 8, 20);
		_action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.i, 25, 29);
		_actions.Add(_action);
    }

	/// <summary>
	/// The field target keeps subscribers out of serialized data, so after loading the event has no
	/// listeners until they subscribe again.
	/// </summary>
	[field: System.NonSerialized]
	public event VoidEvent OnUpdateRequired;

	/// <summary>
	/// The null check makes this do nothing when no listener is subscribed.
	/// </summary>
	public void UpdateRequired()
	{
		if(OnUpdateRequired != null)
		{
			OnUpdateRequired();
		}
	}

	public override void ChangeLink(string oldLink, string newLink)
	{
		
	}

	public void UpdateLinkColours()
	{
		
	}
}
