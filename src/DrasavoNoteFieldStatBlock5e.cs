/*
 * Holds the editable contents of one creature stat block note field as separately styled
 * DrasavoTextString values. These are single-line entries for name, type, defences, ability
 * scores, senses and similar lines, four growable lists for abilities, actions, reactions and
 * legendary actions, and on/off flags for five optional lines. The default constructor fills every
 * entry with placeholder text styled from NoteDefaultValues._textDefaults, and the copy
 * constructor rebuilds each entry as a fresh instance. The Create methods append list entries
 * styled like the first ones. ChangeLink and AllLinks walk every string in one fixed order to
 * rewrite or collect links, and a rewrite that touches any string raises OnUpdateRequired once.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Marked serializable so the field data can go through .NET serialization; the update event below
/// opts out through NonSerialized.
/// </summary>
[System.Serializable]
public class DrasavoNoteFieldStatBlock5e : DrasavoNoteField
{
    /// <summary>
    /// Single-line entries of the block. Only the constructors assign these fields, so none is null
    /// after construction, and the properties hand out these same instances for in-place editing.
    /// </summary>
    DrasavoTextString _nameText;
    DrasavoTextString _typeText;
    DrasavoTextString _armorClassText;
    DrasavoTextString _hitPointsText;
    DrasavoTextString _speedText;

    /// <summary>
    /// Ability score entries, each starting as the plain text "10 (+0)". Nothing in this class
    /// derives the bracketed part from the score, so the two parts change only through edits to the
    /// text.
    /// </summary>
    DrasavoTextString _strValNew;
    DrasavoTextString _dexValNew;
    DrasavoTextString _conValNew;
    DrasavoTextString _intValNew;
    DrasavoTextString _wisValNew;
    DrasavoTextString _chaValNew;
    DrasavoTextString _savingThrowsText;
    /// <summary>
    /// On/off flags exist for only five entries: saving throws, damage resistances,
    /// vulnerabilities, immunities and condition immunities. Apart from their properties, the
    /// setters and the copy constructor, nothing in this class reads them, so links in a
    /// switched-off entry are still rewritten and collected.
    /// </summary>
    bool _savingThrowsFieldActive;
    DrasavoTextString _skillsText;
    DrasavoTextString _damageResistancesText;
    bool _damageResistanceFieldActive; 
    DrasavoTextString _damageImmunitiesText;
    bool _damageImmunitiesFieldActive;
    DrasavoTextString _conditionImmunitiesText;
    bool _conditionImmunitiesFieldActive;
    DrasavoTextString _sensesText;
    DrasavoTextString _languagesText;
    DrasavoTextString _challengeText;
    DrasavoTextString _proficiencyBonusText;

    /// <summary>
    /// Repeated entries. Each list starts with one placeholder and grows through the Create methods
    /// or through the list returned by the matching property.
    /// </summary>
    List<DrasavoTextString> _abilities;
    List<DrasavoTextString> _actions;
    List<DrasavoTextString> _reactions;
    List<DrasavoTextString> _legendaryActions;

    DrasavoTextString _damageVulnerabilitiesText;
    bool _damageVulnerabilitiesFieldActive;
    
    /// <summary>
    /// NonSerialized on the backing field keeps subscribers out of saved data, so after
    /// deserialization the event has no handlers until something subscribes again.
    /// </summary>
    [field:NonSerialized]
    public event VoidEvent OnUpdateRequired;
    
    /// <summary>
    /// Builds a block of placeholder entries. Every font, colour and setting comes from a
    /// NoteDefaultValues._textDefaults lookup by key, so the keys "5eHeading", "5eBlackItalic",
    /// "5eRed" and "5eBlack" must resolve in that table before the first block is created.
    /// </summary>
    public DrasavoNoteFieldStatBlock5e() : base("5eStatBlock")
    {
        _nameText = new DrasavoTextString("Creature Name");
        _nameText.SetFont(NoteDefaultValues._textDefaults["5eHeading"].Font);
        // Applies size 90 to positions 0 to 20. That span already reaches past the 13 characters
        // of the placeholder name.
        _nameText.SetSizeAtPosition(90, 0, 20);
        // Every colour call in this class spans positions 0 to 50. That is beyond the longest
        // placeholder here, the 41-character action text, so each whole default string receives
        // the colour.
        _nameText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eHeading"].Color, 0, 50);
        
        _typeText = new DrasavoTextString("Creature type");
        _typeText.SetFont(NoteDefaultValues._textDefaults["5eBlackItalic"].Font);
        _typeText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlackItalic"].Color, 0, 50);
        // This is the only entry that also gets the full character settings of its style entry, on
        // top of the separate font and colour calls.
        _typeText.SetCharacterSettingsAtPosition(NoteDefaultValues._textDefaults["5eBlackItalic"], 0, 50);
        
        _armorClassText = new DrasavoTextString("Armor Class 10");
        _armorClassText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _armorClassText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        // In each label-then-value entry, the italic span ends at the label's character count.
        // "Armor Class" is 11 characters, so 0 to 11 italicises it and leaves " 10" unstyled.
        // Changing a placeholder label means changing this number too: "Hit Points" gives 10, and
        // "Damage Vulnerabilities" gives 22.
        _armorClassText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 11);
        
        _hitPointsText = new DrasavoTextString("Hit Points 11 (10d1 + 1)");
        _hitPointsText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _hitPointsText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _hitPointsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 10);
        
        _speedText = new DrasavoTextString("Speed 30 ft");
        _speedText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _speedText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _speedText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 5);


        // Ability scores get font and colour but no italic span, because they carry no label of
        // their own.
        _strValNew = new DrasavoTextString("10 (+0)");
        _strValNew.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _strValNew.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        
        _dexValNew = new DrasavoTextString("10 (+0)");
        _dexValNew.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _dexValNew.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        
        _conValNew = new DrasavoTextString("10 (+0)");
        _conValNew.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _conValNew.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        
        _intValNew = new DrasavoTextString("10 (+0)");
        _intValNew.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _intValNew.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        
        _chaValNew = new DrasavoTextString("10 (+0)");
        _chaValNew.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _chaValNew.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        
        _wisValNew = new DrasavoTextString("10 (+0)");
        _wisValNew.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _wisValNew.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        
        
        _savingThrowsText = new DrasavoTextString("Saving Throws Str +0, Dex +0");
        _savingThrowsText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _savingThrowsText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _savingThrowsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 13);
        // Saving throws, damage resistances, damage immunities and condition immunities start
        // switched on.
        _savingThrowsFieldActive=true;
        
        _skillsText = new DrasavoTextString("Skills Perception +0,");
        _skillsText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _skillsText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _skillsText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 6);
        
        
        _damageResistancesText = new DrasavoTextString("Damage Resistances fire");
        _damageResistancesText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _damageResistancesText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _damageResistancesText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 18);
        _damageResistanceFieldActive = true;
        
        _damageVulnerabilitiesText = new DrasavoTextString("Damage Vulnerabilities fire");
        _damageVulnerabilitiesText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _damageVulnerabilitiesText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _damageVulnerabilitiesText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 22);
        // Damage vulnerabilities is the one optional entry that starts switched off. Its text
        // still exists and is still part of link handling.
        _damageVulnerabilitiesFieldActive = false;
        
        _damageImmunitiesText = new DrasavoTextString("Damage Immunities acid");
        _damageImmunitiesText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _damageImmunitiesText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _damageImmunitiesText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 17);
        _damageImmunitiesFieldActive = true;
        
        _conditionImmunitiesText = new DrasavoTextString("Condition Immunities prone");
        _conditionImmunitiesText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _conditionImmunitiesText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _conditionImmunitiesText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 20);
        _conditionImmunitiesFieldActive = true;

        _sensesText = new DrasavoTextString("Senses passive Perception 10");
        _sensesText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _sensesText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _sensesText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 6);
        
        _languagesText = new DrasavoTextString("Languages Common");
        _languagesText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _languagesText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _languagesText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 9);

        _challengeText = new DrasavoTextString("Challenge 1 (200 XP)");
        _challengeText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _challengeText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _challengeText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 9);
        
        _proficiencyBonusText = new DrasavoTextString("Proficiency Bonus +1");
        _proficiencyBonusText.SetFont(NoteDefaultValues._textDefaults["5eRed"].Font);
        _proficiencyBonusText.SetColourAtPosition(NoteDefaultValues._textDefaults["5eRed"].Color, 0, 50);
        _proficiencyBonusText.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 17);
        
        _abilities = new List<DrasavoTextString>();
        // List entries use the "5eBlack" style instead of "5eRed". The italic span 0 to 8 matches
        // "Ability.", eight characters including the full stop.
        var ability = new DrasavoTextString("Ability. Ability description");
        ability.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        ability.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        ability.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 8);
        _abilities.Add(ability);
        
        _actions = new List<DrasavoTextString>();
        // In this 41-character placeholder, positions 0 to 7 cover "Attack.", 8 to 20 cover
        // "Attack type:", and 25 to 29 cover "Hit:". The first span is italic and the other two
        // are bold. Editing the placeholder wording shifts these offsets.
        var action = new DrasavoTextString("Attack. Attack type: +0. Hit: 4 (3d1 + 1)");
        action.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        action.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 7);
        action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 8, 20);
        action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 25, 29);
        _actions.Add(action);
        
        
        _reactions = new List<DrasavoTextString>();
        var reaction = new DrasavoTextString("Reaction. Reaction description");
        reaction.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        reaction.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        // "Reaction." is nine characters, and "Legendary Action." below is seventeen, matching
        // their italic spans.
        reaction.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 9);
        _reactions.Add(reaction);
        
        _legendaryActions = new List<DrasavoTextString>();
        var legendaryAction = new DrasavoTextString("Legendary Action. Ability description");
        legendaryAction.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        legendaryAction.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        legendaryAction.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 17);
        _legendaryActions.Add(legendaryAction);
    }

    /// <summary>
    /// Builds an independent copy of other under the same name. Each entry is a new
    /// DrasavoTextString filled by CopyFromTextString, so the copy shares no DrasavoTextString
    /// objects or lists with other. The active flags are copied by value. OnUpdateRequired handlers
    /// are not carried over, so the copy starts with none.
    /// </summary>
    public DrasavoNoteFieldStatBlock5e(DrasavoNoteFieldStatBlock5e other) : base(other.Name)
    {
        _nameText = new DrasavoTextString();
        _nameText.CopyFromTextString(other._nameText);
        _typeText = new DrasavoTextString();
        _typeText.CopyFromTextString(other._typeText);
        _armorClassText = new DrasavoTextString();
        _armorClassText.CopyFromTextString(other._armorClassText);
        _hitPointsText = new DrasavoTextString();
        _hitPointsText.CopyFromTextString(other._hitPointsText);
        _speedText = new DrasavoTextString();
        _speedText.CopyFromTextString(other._speedText);
        _strValNew = new DrasavoTextString();
        _strValNew.CopyFromTextString(other._strValNew);
        _dexValNew = new DrasavoTextString();
        _dexValNew.CopyFromTextString(other._dexValNew);
        _conValNew = new DrasavoTextString();
        _conValNew.CopyFromTextString(other._conValNew);
        _intValNew = new DrasavoTextString();
        _intValNew.CopyFromTextString(other._intValNew);
        _wisValNew = new DrasavoTextString();
        _wisValNew.CopyFromTextString(other._wisValNew);
        _chaValNew = new DrasavoTextString();
        _chaValNew.CopyFromTextString(other._chaValNew);
        _savingThrowsText = new DrasavoTextString();
        _savingThrowsText.CopyFromTextString(other._savingThrowsText);
        _savingThrowsFieldActive = other._savingThrowsFieldActive;
        _skillsText = new DrasavoTextString();
        _skillsText.CopyFromTextString(other._skillsText);
        _damageResistancesText = new DrasavoTextString();
        _damageResistancesText.CopyFromTextString(other._damageResistancesText);
        _damageResistanceFieldActive = other._damageResistanceFieldActive;
        _damageVulnerabilitiesText = new DrasavoTextString();
        _damageVulnerabilitiesText.CopyFromTextString(other._damageVulnerabilitiesText);
        _damageVulnerabilitiesFieldActive = other._damageVulnerabilitiesFieldActive;
        _damageImmunitiesText = new DrasavoTextString();
        _damageImmunitiesText.CopyFromTextString(other._damageImmunitiesText);
        _damageImmunitiesFieldActive = other._damageImmunitiesFieldActive;
        _conditionImmunitiesText = new DrasavoTextString();
        _conditionImmunitiesText.CopyFromTextString(other._conditionImmunitiesText);
        _conditionImmunitiesFieldActive = other._conditionImmunitiesFieldActive;
        _sensesText = new DrasavoTextString();
        _sensesText.CopyFromTextString(other._sensesText);
        _languagesText = new DrasavoTextString();
        _languagesText.CopyFromTextString(other._languagesText);
        _challengeText = new DrasavoTextString();
        _challengeText.CopyFromTextString(other._challengeText);
        _proficiencyBonusText = new DrasavoTextString();
        _proficiencyBonusText.CopyFromTextString(other._proficiencyBonusText);

        // The lists are rebuilt entry by entry in the same order. An empty source list gives an
        // empty list rather than a placeholder.
        _abilities = new List<DrasavoTextString>();
        foreach (DrasavoTextString abilityText in other._abilities)
        {
            DrasavoTextString newText = new DrasavoTextString();
            newText.CopyFromTextString(abilityText);
            _abilities.Add(newText);
        }
        _actions = new List<DrasavoTextString>();
        foreach (DrasavoTextString actionText in other._actions)
        {
            DrasavoTextString newText = new DrasavoTextString();
            newText.CopyFromTextString(actionText);
            _actions.Add(newText);
        }
        _reactions = new List<DrasavoTextString>();
        foreach (DrasavoTextString reactionText in other._reactions)
        {
            DrasavoTextString newText = new DrasavoTextString();
            newText.CopyFromTextString(reactionText);
            _reactions.Add(newText);
        }
        _legendaryActions = new List<DrasavoTextString>();
        foreach (DrasavoTextString legendaryActionText in other._legendaryActions)
        {
            DrasavoTextString newText = new DrasavoTextString();
            newText.CopyFromTextString(legendaryActionText);
            _legendaryActions.Add(newText);
        }
    }

    /// <summary>
    /// Each property returns the live instance, not a copy. Edits made through it change this block
    /// directly and are seen by ChangeLink and AllLinks.
    /// </summary>
    public DrasavoTextString NameField => _nameText;
    public DrasavoTextString TypeField => _typeText;
    public DrasavoTextString ArmorClassField => _armorClassText;
    public DrasavoTextString HitPointsField => _hitPointsText;
    public DrasavoTextString SpeedField => _speedText;
    public DrasavoTextString SavingThrowsField => _savingThrowsText;

    /// <summary>
    /// Stores the flag only and raises no OnUpdateRequired. A caller that needs subscribers told
    /// about the change must call UpdateRequired itself. The same holds for the other four setters.
    /// </summary>
    public void SetSavingThrowsFieldActive(bool val)
    {
        _savingThrowsFieldActive = val;
    }
    public bool SavingThrowsFieldActive => _savingThrowsFieldActive;
    public DrasavoTextString SkillsField => _skillsText;
    public DrasavoTextString DamageResistancesField => _damageResistancesText;

    public void SetDamageResistancesFieldActive(bool val)
    {
        _damageResistanceFieldActive = val;
    }
    public bool DamageResistancesFieldActive => _damageResistanceFieldActive;
    public DrasavoTextString DamageVulnerabilitiesField => _damageVulnerabilitiesText;

    public void SetDamageVulnerabilitiesFieldActive(bool val)
    {
        _damageVulnerabilitiesFieldActive = val;
    }
    public bool DamageVulnerabilitiesFieldActive => _damageVulnerabilitiesFieldActive;
    public DrasavoTextString DamageImmunitiesField => _damageImmunitiesText;

    public void SetDamageImmunitiesFieldActive(bool val)
    {
        _damageImmunitiesFieldActive = val;
    }
    public bool DamageImmunitiesFieldActive => _damageImmunitiesFieldActive;
    public DrasavoTextString ConditionImmunitiesField => _conditionImmunitiesText;
    public void SetConditionImmunitiesFieldActive(bool val)
    {
        _conditionImmunitiesFieldActive = val;
    }
    public bool ConditionImmunitiesFieldActive => _conditionImmunitiesFieldActive;
    public DrasavoTextString SensesField => _sensesText;
    public DrasavoTextString LanguagesField => _languagesText;
    public DrasavoTextString ChallengeField => _challengeText;
    public DrasavoTextString ProficiencyBonusField => _proficiencyBonusText;
    /// <summary>
    /// The lists are exposed directly, so callers may add, remove or reorder entries. A null entry
    /// would make ChangeLink and AllLinks throw NullReferenceException when they call methods on
    /// it.
    /// </summary>
    public List<DrasavoTextString> Actions => _actions;
    public List<DrasavoTextString> Abilities => _abilities;
    public List<DrasavoTextString> Reactions => _reactions;
    /// <summary>
    /// Despite its name, this property exposes the legendary action list that
    /// CreateNewLegendaryActionField appends to.
    /// </summary>
    public List<DrasavoTextString> LegendaryAbilities => _legendaryActions;

    public DrasavoTextString StrField => _strValNew;
    public DrasavoTextString DexField => _dexValNew;
    public DrasavoTextString ConField => _conValNew;
    public DrasavoTextString IntField => _intValNew;
    public DrasavoTextString WisField => _wisValNew;
    public DrasavoTextString ChaField => _chaValNew;

    /// <summary>
    /// Appends a placeholder identical in text and styling to the one the default constructor
    /// creates, so the two must be edited together. No event is raised; the caller decides when to
    /// call UpdateRequired. The other Create methods below follow the same pattern.
    /// </summary>
    public void CreateNewAbilityField()
    {
        var ability = new DrasavoTextString("Ability. Ability description");
        ability.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        ability.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        ability.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 8);
        _abilities.Add(ability);
    }

    /// <summary>
    /// Reapplies the same offsets as the constructor: italic 0 to 7, then bold 8 to 20 and 25 to 29
    /// over "Attack type:" and "Hit:".
    /// </summary>
    public void CreateNewActionField()
    {
        var action = new DrasavoTextString("Attack. Attack type: +0. Hit: 4 (3d1 + 1)");
        action.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        action.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 7);
        action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 8, 20);
        action.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Bold, 25, 29);
        _actions.Add(action);
    }
    
    public void CreateNewReactionField()
    {
        var reaction = new DrasavoTextString("Reaction. Reaction description");
        reaction.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        reaction.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        reaction.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 9);
        _reactions.Add(reaction);
    }
        
    public void CreateNewLegendaryActionField()
    {
        var legendaryAction = new DrasavoTextString("Legendary Action. Ability description");
        legendaryAction.SetFont(NoteDefaultValues._textDefaults["5eBlack"].Font);
        legendaryAction.SetColourAtPosition(NoteDefaultValues._textDefaults["5eBlack"].Color, 0, 50);
        legendaryAction.SetTagAtPosition(DrasavoTextCharacter.FontSettings.Italic, 0, 17);
        _legendaryActions.Add(legendaryAction);
    }

    /// <summary>
    /// Notifies subscribers that the block needs refreshing. ChangeLink calls it, and callers may
    /// call it after edits such as flag changes.
    /// </summary>
    public void UpdateRequired()
    {
        // The event is null when nothing has subscribed, including after deserialization, so the
        // check avoids a NullReferenceException.
        if(OnUpdateRequired != null) OnUpdateRequired.Invoke();
    }
    
    /// <summary>
    /// Replaces oldLink with newLink in every entry, whatever its active flag, and fires one update
    /// if any entry reported a change.
    /// </summary>
    public override void ChangeLink(string oldLink, string newLink)
    {
        bool linkChanged = false;
        
        // The ChangeLink call sits on the left of the OR so it always runs. With linkChanged on
        // the left, short-circuiting would skip every entry after the first one that changed. For
        // example, if the name holds the link and the type does too, both must be rewritten.
        linkChanged = _nameText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _typeText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _armorClassText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _hitPointsText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _speedText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _strValNew.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _dexValNew.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _conValNew.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _intValNew.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _wisValNew.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _chaValNew.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _savingThrowsText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _skillsText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _damageResistancesText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _damageVulnerabilitiesText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _damageImmunitiesText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _conditionImmunitiesText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _sensesText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _languagesText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _challengeText.ChangeLink(oldLink, newLink) || linkChanged;
        linkChanged = _proficiencyBonusText.ChangeLink(oldLink, newLink) || linkChanged;

        // List entries are handled after the single entries, in list order. Empty lists contribute
        // nothing.
        foreach (DrasavoTextString abilityText in _abilities)
        {
            linkChanged = abilityText.ChangeLink(oldLink, newLink) || linkChanged;
            
        }
        foreach (DrasavoTextString actionText in _actions)
        {
            linkChanged = actionText.ChangeLink(oldLink, newLink) || linkChanged;
        }

        foreach (DrasavoTextString reactionText in _reactions)
        {
            linkChanged = reactionText.ChangeLink(oldLink, newLink) || linkChanged;
        }

        foreach (DrasavoTextString legendaryText in _legendaryActions)
        {
            linkChanged = legendaryText.ChangeLink(oldLink, newLink) || linkChanged;
        }
        
        // Several changed entries still produce one log line and one OnUpdateRequired, because
        // linkChanged only accumulates.
        if (linkChanged)
        {
            UnityEngine.Debug.Log("Link changed! Updating field");
            UpdateRequired();
        }
    }

    /// <summary>
    /// Gathers the links of every entry in the same fixed order ChangeLink uses: single entries
    /// first, then abilities, actions, reactions and legendary actions. Switched-off entries are
    /// included.
    /// </summary>
    public override List<string> AllLinks()
    {
        List<string> links = new List<string>();
        links.AddRange(_nameText.AllLinks());
        links.AddRange(_typeText.AllLinks());
        links.AddRange(_armorClassText.AllLinks());
        links.AddRange(_hitPointsText.AllLinks());
        links.AddRange(_speedText.AllLinks());
        links.AddRange(_strValNew.AllLinks());
        links.AddRange(_dexValNew.AllLinks());
        links.AddRange(_conValNew.AllLinks());
        links.AddRange(_intValNew.AllLinks());
        links.AddRange(_wisValNew.AllLinks());
        links.AddRange(_chaValNew.AllLinks());
        links.AddRange(_savingThrowsText.AllLinks());
        links.AddRange(_skillsText.AllLinks());
        links.AddRange(_damageResistancesText.AllLinks());
        links.AddRange(_damageVulnerabilitiesText.AllLinks());
        links.AddRange(_damageImmunitiesText.AllLinks());
        links.AddRange(_conditionImmunitiesText.AllLinks());
        links.AddRange(_sensesText.AllLinks());
        links.AddRange(_languagesText.AllLinks());
        links.AddRange(_challengeText.AllLinks());
        links.AddRange(_proficiencyBonusText.AllLinks());
        // Each list adds its entries' links in list order, so reordering a list reorders the
        // result.
        foreach (DrasavoTextString abilityText in _abilities)
        {
            links.AddRange(abilityText.AllLinks());
        }

        foreach (DrasavoTextString actionText in _actions)
        {
            links.AddRange(actionText.AllLinks());
        }

        foreach (DrasavoTextString reactionText in _reactions)
        {
            links.AddRange(reactionText.AllLinks());
        }

        foreach (DrasavoTextString legendaryText in _legendaryActions)
        {
            links.AddRange(legendaryText.AllLinks());
        }
        // Returns a new list on each call. The same link found in several entries appears once per
        // occurrence, and a block with no links gives an empty list.
        return links;
    }

    public void UpdateLinkColours()
    {
    }
}
