/*
 * Holds the editable text of a creature stat block for the Dark Vigil layout: a fixed set of
 * single stat strings plus growable lists of abilities and actions, all as DrasavoTextString. The
 * default constructor fills every string with placeholder text and formatting. The copy
 * constructor gives the copy a new DrasavoTextString for each string, filled by
 * CopyFromTextString. ChangeLink and AllLinks visit every string in the same order, and a changed
 * link raises OnUpdateRequired so listeners can redraw. After deserialization a missing vitality
 * string is rebuilt with its default.
 */
using Oxen;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoNoteFieldStatBlockDarkVigil : DrasavoNoteField
{
	/// <summary>
	/// Each single stat string is set in both constructors and visited by ChangeLink and AllLinks,
	/// so a new one must be added in all four places, and in FixStatIssue if deserialized data can
	/// lack it.
	/// </summary>
	DrasavoTextString _nameText;
	DrasavoTextString _diceText;
	DrasavoTextString _vitalityText;
	DrasavoTextString _defenseText;
	DrasavoTextString _resolveText;
	DrasavoTextString _dnText;
	DrasavoTextString _corruptionText;
	DrasavoTextString _speedText;

	DrasavoTextString _descriptionText;
	DrasavoTextString _tacticsText;

	/// <summary>
	/// Both lists start with one placeholder entry and grow through CreateNewAbilityField and
	/// CreateNewActionField.
	/// </summary>
	List<DrasavoTextString> _abilities;
	List<DrasavoTextString> _actions;

	public DrasavoNoteFieldStatBlockDarkVigil() : base("DarkVigilStatBlock")
	{
		_nameText = new DrasavoTextString("Creature Name");
		// Size 90 over positions 0 to 20 covers the whole 13-character placeholder name.
		_nameText.SetSizeAtPosition(90, 0, 20);
		// Colour is set over positions 0 to 50, which spans every placeholder string in this
		// class.
		_nameText.SetColourAtPosition(Color.black, 0, 50);

		_diceText = new DrasavoTextString("(d4 + d4)");
		_diceText.SetColourAtPosition(Color.black, 0, 50);
		_diceText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.i, 0, 50);

		_vitalityText = new DrasavoTextString("8");
		_vitalityText.SetColourAtPosition(Color.black, 0, 50);

		_defenseText = new DrasavoTextString("4");
		_defenseText.SetColourAtPosition(Color.black, 0, 50);

		_resolveText = new DrasavoTextString("2");
		_resolveText.SetColourAtPosition(Color.black, 0, 50);

		_dnText = new DrasavoTextString("4");
		_dnText.SetColourAtPosition(Color.black, 0, 50);

		_corruptionText = new DrasavoTextString("6 (Lost)");
		_corruptionText.SetColourAtPosition(Color.black, 0, 50);

		_speedText = new DrasavoTextString("20ft");
		_speedText.SetColourAtPosition(Color.black, 0, 50);

		_descriptionText = new DrasavoTextString("Insert description here");
		_descriptionText.SetColourAtPosition(Color.black, 0, 50);

		_tacticsText = new DrasavoTextString("Insert tactics here");
		_tacticsText.SetColourAtPosition(Color.black, 0, 50);

		_abilities = new List<DrasavoTextString>();
		var _ability = new DrasavoTextString("Ability. Ability description");
		_ability.SetColourAtPosition(Color.black, 0, 50);
		_abilities.Add(_ability);

		_actions = new List<DrasavoTextString>();
		var _action = new DrasavoTextString("Action name (range) - Effect");
		_action.SetColourAtPosition(Color.black, 0, 50);
		// Bold starts at 0 for "Action name" (11 characters, then a space at index 11), and italic
		// starts at 12, where "(range)" begins. These indexes fit only this placeholder, so
		// changing the text means recounting them.
		_action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 11);
		_action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.i, 12, 19);
		_actions.Add(_action);
	}

	/// <summary>
	/// Every single string and every list entry becomes a new DrasavoTextString filled from the
	/// source. Adding to or removing from the copy's lists therefore leaves the source's lists
	/// unchanged.
	/// </summary>
	public DrasavoNoteFieldStatBlockDarkVigil(DrasavoNoteFieldStatBlockDarkVigil other) : base(other.Name)
	{
		_nameText = new DrasavoTextString();
		_nameText.CopyFromTextString(other._nameText);

		_diceText = new DrasavoTextString();
		_diceText.CopyFromTextString(other._diceText);

		_vitalityText = new DrasavoTextString();
		_vitalityText.CopyFromTextString(other._vitalityText);

		_defenseText = new DrasavoTextString();
		_defenseText.CopyFromTextString(other._defenseText);

		_resolveText = new DrasavoTextString();
		_resolveText.CopyFromTextString(other._resolveText);

		_dnText = new DrasavoTextString();
		_dnText.CopyFromTextString(other._dnText);

		_corruptionText = new DrasavoTextString();
		_corruptionText.CopyFromTextString(other._corruptionText);

		_speedText = new DrasavoTextString();
		_speedText.CopyFromTextString(other._speedText);

		_descriptionText = new DrasavoTextString();
		_descriptionText.CopyFromTextString(other._descriptionText);

		_tacticsText = new DrasavoTextString();
		_tacticsText.CopyFromTextString(other._tacticsText);

		_abilities = new List<DrasavoTextString>();
		foreach(DrasavoTextString _ability in other._abilities)
		{
			DrasavoTextString _newAbility = new DrasavoTextString();
			_newAbility.CopyFromTextString(_ability);
			_abilities.Add(_newAbility);
		}

		_actions = new List<DrasavoTextString>();
		foreach(DrasavoTextString _action in other._actions)
		{
			DrasavoTextString _newAction = new DrasavoTextString();
			_newAction.CopyFromTextString(_action);
			_actions.Add(_newAction);
		}
	}

    public DrasavoTextString NameField
    {
        get { return _nameText; }
    }
    public DrasavoTextString DiceField
    {
        get { return _diceText; }
    }
	public DrasavoTextString VitalityField
	{
		get { return _vitalityText; }
	}
	public DrasavoTextString DefenseField
	{
		get { return _defenseText; }
	}
	public DrasavoTextString ResolveField
	{
		get { return _resolveText; }
	}
	public DrasavoTextString DNField
	{
		get { return _dnText; }
	}
	public DrasavoTextString CorruptionField
	{
		get { return _corruptionText; }
	}
	public DrasavoTextString SpeedField
	{
		get { return _speedText; }
	}
    public DrasavoTextString DescriptionField
    {
        get { return _descriptionText; }
    }
    public DrasavoTextString TacticsField
    {
        get { return _tacticsText; }
    }
    public List<DrasavoTextString> Actions
    {
        get { return _actions; }
    }
    public List<DrasavoTextString> Abilities
    {
        get { return _abilities; }
    }


    /// <summary>
    /// Appends a placeholder ability styled like the one the default constructor adds.
    /// </summary>
    public void CreateNewAbilityField()
    {
		var _ability = new DrasavoTextString("Ability. Ability description");
		_ability.SetColourAtPosition(Color.black, 0, 50);
		_abilities.Add(_ability);
    }

    /// <summary>
    /// Uses the same placeholder and tag ranges as the constructor's first action, so keep both in
    /// step.
    /// </summary>
    public void CreateNewActionField()
    {
        var _action = new DrasavoTextString("Action name (range) - Effect");
		_action.SetColourAtPosition(Color.black, 0, 50);
		_action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.b, 0, 11);
		_action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.i, 12, 19);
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

	/// <summary>
	/// Each ChangeLink call sits on the left of || so it always runs. With _hasChanges first, the
	/// remaining strings would be skipped once one had changed. Only one update is raised at the
	/// end, and only if some string reported a change.
	/// </summary>
	public override void ChangeLink(string oldLink, string newLink)
	{
		bool _hasChanges = false;
		_hasChanges = _nameText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _diceText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _vitalityText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _defenseText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _resolveText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _dnText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _corruptionText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _speedText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _descriptionText.ChangeLink(oldLink, newLink) || _hasChanges;
		_hasChanges = _tacticsText.ChangeLink(oldLink, newLink) || _hasChanges;
		foreach(DrasavoTextString _ability in _abilities)
		{
			_hasChanges = _ability.ChangeLink(oldLink, newLink) || _hasChanges;
		}
		foreach(DrasavoTextString _action in _actions)
		{
			_hasChanges = _action.ChangeLink(oldLink, newLink) || _hasChanges;
		}

		if(_hasChanges)
		{
			Debug.Log("Link changed! Updating field");
			UpdateRequired();
		}
	}

	/// <summary>
	/// Concatenates links in the same order ChangeLink visits the strings. Repeats across strings
	/// are kept, and empty ability or action lists add nothing.
	/// </summary>
	public override List<string> AllLinks()
	{
		List<string> _links = new List<string>();
		_links.AddRange(_nameText.AllLinks());
		_links.AddRange(_diceText.AllLinks());
		_links.AddRange(_vitalityText.AllLinks());
		_links.AddRange(_defenseText.AllLinks());
		_links.AddRange(_resolveText.AllLinks());
		_links.AddRange(_dnText.AllLinks());
		_links.AddRange(_corruptionText.AllLinks());
		_links.AddRange(_speedText.AllLinks());
		_links.AddRange(_descriptionText.AllLinks());
		_links.AddRange(_tacticsText.AllLinks());
		foreach(DrasavoTextString _ability in _abilities)
		{
			_links.AddRange(_ability.AllLinks());
		}
		foreach(DrasavoTextString _action in _actions)
		{
			_links.AddRange(_action.AllLinks());
		}
		return _links;
	}

	public void UpdateLinkColours()
	{
	}

	#region SetCorrectDefaults
	/// <summary>
	/// Runs after fields are read. If the stream carried no vitality string, it is rebuilt as the
	/// constructor's black "8", so VitalityField does not return null after loading.
	/// </summary>
	[OnDeserialized]
	void FixStatIssue(StreamingContext context)
	{
		if(_vitalityText == null)
		{
			_vitalityText = new DrasavoTextString("8");
			_vitalityText.SetColourAtPosition(Color.black, 0, 50);
		}
	}
	#endregion
}
