/*
 * Models a note: its name, pack, creator, aliases, tags, tooltip, icon, background colour or
 * image, lock flag, a root field category, and the stats chosen as indicators. Field queries go
 * through the root category's flattened AllFields list, so lookups by UID, link lists and
 * category-path searches all walk every field. Each of the three events is raised by just one
 * method: SetIndicatedStat, SetIcon or TokenUpdateRequired. After loading, a missing icon is
 * recreated and fields get UIDs while nextUID is 0. UpdateNoteFieldValues adds an icon field once
 * to notes whose icon-field flag is false.
 */
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;
using System;
using System.Runtime.Serialization;

[System.Serializable]
public class DrasavoNoteUpgrade
{
    private string _name;
    private string _pack;
    private string _creator;
    private List<string> _aliases;
    private List<string> _tags;
    private string _tooltipSummary;

    private DrasavoNoteIcon _noteIcon; //Icon that will appear on the token

    private SVector3 _bgColour;
    private bool _locked;
    private bool _linkColourFix;
    /// <summary>
    /// Both constructors set this to true. When it is false, as for a loaded note that never stored
    /// it, UpdateNoteFieldValues runs its icon-field step once.
    /// </summary>
    private bool _noteIconFieldFix;

    /// <summary>
    /// The constructors do not create this list; the accessors below create it on first use.
    /// SetIndicatedStat keeps it to at most one entry.
    /// </summary>
    private List<DrasavoNoteFieldStat> _indicatedStats;

    private DrasavoNoteFieldCategory _noteFields;

    [field: NonSerialized]
    public event VoidEvent OnIndicatedStatsChanged;
    [field: NonSerialized]
    public event VoidEvent OnNoteIconChanged;
    [field: NonSerialized]
    public event VoidEvent OnTokenUpdateRequired;

    private string _bgImage;
    private bool _bgImageTiled;
    /// <summary>
    /// Starts at 0. SetUID numbers the fields only while it is still 0, and leaves it equal to the
    /// number of fields it numbered.
    /// </summary>
    private int nextUID;

    public DrasavoNoteUpgrade(string name)
    {
        _name = name;
        _pack = "";
        _creator = AccountManager.currentUser;
        _aliases = new List<string>();
        _tags = new List<string>();
        _tooltipSummary = "";
        _noteIcon = new DrasavoNoteIcon();
        _locked = false;

        _noteFields = new DrasavoNoteFieldCategory("");

        _bgColour = new SVector3(0f, 0f, 0f);
        _linkColourFix = true;
        _noteIconFieldFix = true;
        _bgImage = null;
    }

    public DrasavoNoteUpgrade(string name, DrasavoNoteFieldCategory preset)
    {
        _name = name;
        _pack = "";
        _creator = AccountManager.currentUser;
        _aliases = new List<string>();
        _tags = new List<string>();
        _tooltipSummary = "";
        _noteIcon = new DrasavoNoteIcon();
        _locked = false;
        _noteFields = new DrasavoNoteFieldCategory("");
        // Copies the preset's fields into a fresh root category instead of adopting the preset
        // object.
        _noteFields.CreatePresetFromCategoryField(preset);

        _bgColour = new SVector3(0f, 0f, 0f);
        _bgImage = null;

        Debug.Log("No of fields in preset: " + preset.GetFields.Count.ToString() + " - " + _noteFields.GetFields.Count.ToString());

        _linkColourFix = true;
        _noteIconFieldFix = true;
    }

    public string Name
    {
        get { return _name; }
    }

    public void SetName(string newName)
    {
        _name = newName;
    }

    public string Pack
    {
        get { return _pack; }
    }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public string Creator
    {
        get { return _creator; }
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    public void UpdateRelativePaths(string packString)
    {
        // SetPath resets the icon's colour, which moving the note into a pack keeps.
        float hue = _noteIcon.Hue, sat = _noteIcon.Saturation, bri = _noteIcon.Brightness;
        // For example, "MyAssets/Icons/a.png" with packString "Foo" becomes
        // "Packs/Foo/Icons/a.png". SetPath does not touch opacity or tint, so those need no
        // saving.
        _noteIcon.SetPath(_noteIcon.IconPath.Replace("MyAssets", "Packs/" + packString));
        _noteIcon.SetHue(hue);
        _noteIcon.SetSaturation(sat);
        _noteIcon.SetBrightness(bri);
        // Field links get the same pack prefix.
        _noteFields.UpdateLinkForOfficialPack("Packs/" + packString);
    }

    public List<string> Aliases
    {
        get { return _aliases; }
    }

    public string AliasString
    {
        get
        {
            if (_aliases == null)
            {
                return "";
            }
            // Every alias, including the last, is followed by "; ". So ["a", "b"] gives "a; b; ",
            // and an empty list gives "".
            string returnString = "";
            foreach (string s in _aliases)
                returnString += s + "; ";

            return returnString;
        }
    }
    public DrasavoNoteFieldCategory Fields
    {
        get { return _noteFields; }
    }

    public List<DrasavoNoteField> AllFields
    {
        get { return _noteFields.AllFields; }
    }

    public List<string> AllNoteLinks
    {
        get
        {
            // Links from all fields are concatenated in field order, and duplicates are kept.
            List<string> links = new List<string>();
            foreach (DrasavoNoteField field in _noteFields.AllFields)
            {
                links.AddRange(field.AllLinks());
            }
            return links;
        }
    }

    /// <summary>
    /// Returns each category among all fields whose path contains the given field, in AllFields
    /// order.
    /// </summary>
    public List<DrasavoNoteFieldCategory> AllCategoriesInNotePath(DrasavoNoteField field)
    {
        List<DrasavoNoteFieldCategory> categories = new List<DrasavoNoteFieldCategory>();
        foreach (DrasavoNoteField noteField in AllFields)
        {
            if (noteField is DrasavoNoteFieldCategory && ((DrasavoNoteFieldCategory)noteField).NoteFieldInCategoryPath(field))
            {
                categories.Add(noteField as DrasavoNoteFieldCategory);
            }
        }
        return categories;
    }

    /// <summary>
    /// Linear scan of the flattened fields. The first field with a matching UID wins, and null
    /// means none matched.
    /// </summary>
    public DrasavoNoteField FieldForUID(int uid)
    {
        List<DrasavoNoteField> allFields = AllFields;
        for (int i = 0; i < allFields.Count; i++)
        {
            if (allFields[i].UID == uid)
            {
                return allFields[i];
            }
        }
        return null;
    }

    public DrasavoNoteFieldVision Vision
    {
        get { return _noteFields.VisionField; }
    }

    public bool Locked
    {
        get { return _locked; }
    }

    public void SetLocked(bool val)
    {
        _locked = val;
    }

    public void SetTooltipSummary(string tooltip)
    {
        _tooltipSummary = tooltip;
    }

    public string TooltipSummary
    {
        get { return _tooltipSummary; }
    }

    public void RemoveNoteField(DrasavoNoteField field)
    {
        _noteFields.RemoveEntry(field);
    }

    public void ChangeLink(string oldLink, string newLink)
    {
        _noteFields.ChangeLink(oldLink, newLink);
    }

    public void SetIcon(string iconPath)
    {
        _noteIcon.SetPath(iconPath);
        if (OnNoteIconChanged != null) OnNoteIconChanged();
    }

    public DrasavoNoteIcon NoteIcon
    {
        get { return _noteIcon; }
    }

    public void SetIndicatedStat(DrasavoNoteFieldStat stat)
    {
        if (_indicatedStats == null)
        {
            _indicatedStats = new List<DrasavoNoteFieldStat>();
        }
        // Indicating a stat that is already indicated toggles it off. Any other stat replaces the
        // whole list, so at most one stat is indicated; each dropped stat is told false before the
        // new one is told true.
        if (_indicatedStats.Contains(stat))
        {
            _indicatedStats.Remove(stat);
            stat.IndicatorStateChanged(false);
        }
        else
        {
            foreach (DrasavoNoteFieldStat s in _indicatedStats)
            {
                s.IndicatorStateChanged(false);
            }
            _indicatedStats = new List<DrasavoNoteFieldStat>();
            _indicatedStats.Add(stat);
            stat.IndicatorStateChanged(true);
        }

        // Raised in both branches, after the stats have been notified.
        if (OnIndicatedStatsChanged != null) OnIndicatedStatsChanged();
    }

    public bool StatIsIndicated(DrasavoNoteFieldStat stat)
    {
        if (_indicatedStats == null)
        {
            _indicatedStats = new List<DrasavoNoteFieldStat>();
        }
        return _indicatedStats.Contains(stat);
    }

    public DrasavoNoteFieldStat IndicatedStat(int val)
    {
        if (_indicatedStats == null)
        {
            _indicatedStats = new List<DrasavoNoteFieldStat>();
            return null;
        }
        // Range check: with one stat, index 0 returns it and index 1 returns null.
        if (_indicatedStats.Count - 1 < val)
        {
            return null;
        }
        return _indicatedStats[val];
    }

    public void TokenUpdateRequired()
    {
        if (OnTokenUpdateRequired != null) OnTokenUpdateRequired();
    }

    /// <summary>
    /// With overrideImage false, the image stays set alongside the new colour.
    /// </summary>
    public void SetBGColor(Color c, bool overrideImage)
    {
        _bgColour = SVector3.FromColor(c);
        if (overrideImage)
        {
            _bgImage = null;
        }
    }

    public Color BGColor
    {
        get
        {
            // A missing colour reads as black.
            if (_bgColour == null)
            {
                return Color.black;
            }
            return _bgColour.ToColor;
        }
    }

    public void SetBGImage(string img, bool tiled)
    {
        _bgImage = img;
        _bgImageTiled = tiled;
    }

    public string BGImage
    {
        get { return _bgImage; }
    }

    public bool BGImageTiled
    {
        get { return _bgImageTiled; }
    }

    /*
     * 
     * Update Effects 
     * 
     * */

    public void UpdateNoteFieldValues()
    {
        // Adds an icon field at position 0 only when the icon path does not start with "marker"
        // (ignoring case) and no icon field exists yet. It then sets the flag so the check does
        // not run again for this note.
        if (!_noteIconFieldFix)
        {
            if (!_noteIcon.IconPath.ToLower().StartsWith("marker") && !_noteFields.NoteFieldTypeExists(typeof(DrasavoNoteFieldIcon)))
            {
                Fields.AddIconField(0);
            }
            _noteIconFieldFix = true;
        }
    }

    /// <summary>
    /// Runs after loading, so a note stored without an icon still gets one.
    /// </summary>
    [OnDeserialized]
    public void CreateMissingNoteIcon(StreamingContext context)
    {
        if (_noteIcon == null)
        {
            _noteIcon = new DrasavoNoteIcon();
        }
    }

    [OnDeserialized]
    public void SetUID(StreamingContext context)
    {
        Debug.Log("Next UID: " + nextUID.ToString());
        // Numbers fields from 1 in AllFields order only while nextUID is 0. For example, three
        // fields get UIDs 1, 2 and 3, and nextUID ends at 3.
        if (nextUID == 0)
        {
            List<DrasavoNoteField> fields = AllFields;
            for (int i = 0; i < fields.Count; i++)
            {
                nextUID++;
                fields[i].SetUID(nextUID);
            }
        }
    }
}
