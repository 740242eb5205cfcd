/*
 * Models a category note field: an ordered, nestable container of other note fields with its own
 * text colour and open flag. Children live in a KVPOrderedList, and most operations walk that list
 * depth-first, recursing into child categories, so a lookup or removal on the top category reaches
 * the whole tree. The copy constructor deep-copies the tree type by type, while
 * CreatePresetFromCategoryField builds a template that keeps structure and styling but resets most
 * content. Adding a child through AddNoteField, and through most of the Add helpers, also marks
 * the category open, and link updates are forwarded to every child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DrasavoNoteFieldCategory : DrasavoNoteField
{
    /// <summary>
    /// Ordered children of this category; they may include further categories, and every recursive
    /// walk below relies on that.
    /// </summary>
    private KVPOrderedList<DrasavoNoteField> _content;
    /// <summary>
    /// Text colour stored as an SVector3; TextColor falls back to the category default when this is
    /// null.
    /// </summary>
    private SVector3 _color;
    /// <summary>
    /// Open flag exposed through Open; it starts false and is set true by AddNoteField and by the
    /// helpers that go through it or set it directly.
    /// </summary>
    private bool _open;

    /// <summary>
    /// A new category starts empty, closed and with the default category colour.
    /// </summary>
    public DrasavoNoteFieldCategory(string name) : base(name)
    {
        _content = new KVPOrderedList<DrasavoNoteField>();
        _color = SVector3.FromColor(NoteDefaultValues._categoryDefaultColor);
        _open = false;
    }

    // copy constructor
    public DrasavoNoteFieldCategory(DrasavoNoteFieldCategory other) : base(other.Name)
    {
        // Colour and open flag come from the source, but the child list is rebuilt, so the copy
        // gets its own list object rather than the source's.
        _color = other._color;
        _open = other._open;
        _content = new KVPOrderedList<DrasavoNoteField>();

        // Each child is copied with its own type's copy constructor, in the source's order. The
        // first `is` test that succeeds picks the branch, and a child whose type matches none of
        // these branches is left out of the copy. Nested categories recurse through this
        // constructor, so the whole subtree is copied.
        foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in other._content.Ordered)
        {
            DrasavoNoteField field = item.Value;
            if (field is DrasavoNoteFieldCategory)
            {
                DrasavoNoteFieldCategory copy = new DrasavoNoteFieldCategory(field as DrasavoNoteFieldCategory);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldText)
            {
                DrasavoNoteFieldText copy = new DrasavoNoteFieldText(field as DrasavoNoteFieldText);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldMedia)
            {
                DrasavoNoteFieldMedia copy = new DrasavoNoteFieldMedia(field as DrasavoNoteFieldMedia);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldHLine)
            {
                DrasavoNoteFieldHLine copy = new DrasavoNoteFieldHLine(field as DrasavoNoteFieldHLine);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldVision)
            {
                DrasavoNoteFieldVision copy = new DrasavoNoteFieldVision(field as DrasavoNoteFieldVision);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldStatCollection)
            {
                DrasavoNoteFieldStatCollection copy = new DrasavoNoteFieldStatCollection(field as DrasavoNoteFieldStatCollection);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldStatBlock5e)
            {
                DrasavoNoteFieldStatBlock5e copy = new DrasavoNoteFieldStatBlock5e(field as DrasavoNoteFieldStatBlock5e);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteField5eItemBlock)
            {
                DrasavoNoteField5eItemBlock copy = new DrasavoNoteField5eItemBlock(field as DrasavoNoteField5eItemBlock);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteField5eSpellBlock)
            {
                DrasavoNoteField5eSpellBlock copy = new DrasavoNoteField5eSpellBlock(field as DrasavoNoteField5eSpellBlock);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldSize)
            {
                DrasavoNoteFieldSize copy = new DrasavoNoteFieldSize(field as DrasavoNoteFieldSize);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldIcon)
            {
                DrasavoNoteFieldIcon copy = new DrasavoNoteFieldIcon(field as DrasavoNoteFieldIcon);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldControllable)
            {
                DrasavoNoteFieldControllable copy = new DrasavoNoteFieldControllable(field as DrasavoNoteFieldControllable);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldListener)
            {
                DrasavoNoteFieldListener copy = new DrasavoNoteFieldListener(field as DrasavoNoteFieldListener);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldRollableTable)
            {
                DrasavoNoteFieldRollableTable copy = new DrasavoNoteFieldRollableTable(field as DrasavoNoteFieldRollableTable);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldStatBlockDarkVigil)
            {
                DrasavoNoteFieldStatBlockDarkVigil copy = new DrasavoNoteFieldStatBlockDarkVigil(field as DrasavoNoteFieldStatBlockDarkVigil);
                _content.AddEntry(copy);
            }
        }

    }

    /// <summary>
    /// Turns this category into a template of c: name, colour, open flag and child layout are taken
    /// over, and the existing children are discarded. Text, media, line, stat collection and nested
    /// category children copy their settings through their own preset methods, and rollable tables
    /// keep only their name. As in the copy constructor, a child whose type matches none of the
    /// branches is skipped.
    /// </summary>
    public void CreatePresetFromCategoryField(DrasavoNoteFieldCategory c)
    {
        // _name is written directly because the base constructor already ran with this instance's
        // own name.
        _name = c.Name;
        _content = new KVPOrderedList<DrasavoNoteField>();

        _color = c._color;
        _open = c._open;

        foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in c._content.Ordered)
        {
            DrasavoNoteField field = item.Value;
            if (field is DrasavoNoteFieldCategory)
            {
                // The nested category is created with the source name and then filled recursively,
                // so the template keeps the full depth of the tree.
                DrasavoNoteFieldCategory copy = new DrasavoNoteFieldCategory(field.Name);
                copy.CreatePresetFromCategoryField(field as DrasavoNoteFieldCategory);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldText)
            {
                DrasavoNoteFieldText copy = new DrasavoNoteFieldText(field.Name);
                copy.CreatePresetFromTextField(field as DrasavoNoteFieldText);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldMedia)
            {
                DrasavoNoteFieldMedia copy = new DrasavoNoteFieldMedia(field.Name);
                copy.CreatePresetFromMediaField(field as DrasavoNoteFieldMedia);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldHLine)
            {
                DrasavoNoteFieldHLine copy = new DrasavoNoteFieldHLine();
                copy.CreatePresetFromHLineField(field as DrasavoNoteFieldHLine);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldVision)
            {
                // Vision, 5e block, size, icon, controllable, listener and StatBlockDarkVigil
                // children take nothing from the source; each is added with its constructor
                // defaults.
                DrasavoNoteFieldVision copy = new DrasavoNoteFieldVision();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldStatCollection)
            {
                DrasavoNoteFieldStatCollection copy = new DrasavoNoteFieldStatCollection(field.Name);
                copy.CreatePresetFromStatCollectionField(field as DrasavoNoteFieldStatCollection);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldStatBlock5e)
            {
                DrasavoNoteFieldStatBlock5e copy = new DrasavoNoteFieldStatBlock5e();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteField5eItemBlock)
            {
                DrasavoNoteField5eItemBlock copy = new DrasavoNoteField5eItemBlock();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteField5eSpellBlock)
            {
                DrasavoNoteField5eSpellBlock copy = new DrasavoNoteField5eSpellBlock();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldSize)
            {
                DrasavoNoteFieldSize copy = new DrasavoNoteFieldSize();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldIcon)
            {
                DrasavoNoteFieldIcon copy = new DrasavoNoteFieldIcon();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldControllable)
            {
                DrasavoNoteFieldControllable copy = new DrasavoNoteFieldControllable();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldListener)
            {
                DrasavoNoteFieldListener copy = new DrasavoNoteFieldListener();
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldRollableTable)
            {
                // A rollable table template keeps the source name but starts with the single
                // default row its constructor creates.
                DrasavoNoteFieldRollableTable copy = new DrasavoNoteFieldRollableTable(field.Name);
                _content.AddEntry(copy);
            }
            else if (field is DrasavoNoteFieldStatBlockDarkVigil)
            {
                DrasavoNoteFieldStatBlockDarkVigil copy = new DrasavoNoteFieldStatBlockDarkVigil();
                _content.AddEntry(copy);
            }
        }
    }

    /// <summary>
    /// Copies only the colour, building a new SVector3 from the source's vector instead of
    /// assigning the source's field; name, open flag and children are untouched.
    /// </summary>
    public void CopyProperties(DrasavoNoteFieldCategory field)
    {        
        _color = new SVector3(field._color.ToVector3());
    }

    /// <summary>
    /// Returns the live list, so changes made through it act on this category directly.
    /// </summary>
    public KVPOrderedList<DrasavoNoteField> GetFields { get { return _content; } }
    /// <summary>
    /// Flattens the tree depth-first in pre-order: each child is added, then, if it is a category,
    /// all of its descendants. If AllValues yields A, Cat holding B and C, then D, the result is A,
    /// Cat, B, C, D. A new list is built on every read.
    /// </summary>
    public List<DrasavoNoteField> AllFields
    {
        get
        {
            List<DrasavoNoteField> returnList = new List<DrasavoNoteField>();
            foreach (DrasavoNoteField field in _content.AllValues)
            {
                returnList.Add(field);
                if (field is DrasavoNoteFieldCategory)
                {
                    returnList.AddRange((field as DrasavoNoteFieldCategory).AllFields);
                }
            }

            return returnList;
        }
    }
    /// <summary>
    /// Checks direct children only; NoteFieldInCategoryPath also searches nested categories.
    /// </summary>
    public bool NoteFieldInCategory(DrasavoNoteField field)
    {
        if (_content.Contains(field))
            return true;
        return false;
    }
    /// <summary>
    /// True if field is a child at any depth; this level is checked before recursing into each
    /// child category.
    /// </summary>
    public bool NoteFieldInCategoryPath(DrasavoNoteField field)
    {
        if (_content.Contains(field))
            return true;

        foreach (DrasavoNoteField nf in _content.AllValues)
        {
            if (nf is DrasavoNoteFieldCategory && (nf as DrasavoNoteFieldCategory).NoteFieldInCategoryPath(field))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Searches depth-first in list order for the first field whose runtime type equals t exactly,
    /// so subclasses of t do not match. A nested category is searched fully before its later
    /// siblings, and if t is the category type, the first child category itself is returned.
    /// Returns null when nothing matches.
    /// </summary>
    public DrasavoNoteField GetFirstFieldOfType(Type t)
    {
        foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
        {
            if (item.Value.GetType() == t)
                return item.Value;

            if(item.Value is DrasavoNoteFieldCategory)
            {
                DrasavoNoteField subFieldMaybe = (item.Value as DrasavoNoteFieldCategory).GetFirstFieldOfType(t);
                if (subFieldMaybe != null)
                    return subFieldMaybe;
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps only red, green and blue; the alpha of c is dropped, and TextColor rebuilds the colour
    /// with alpha 1.
    /// </summary>
    public void SetTextColour(Color c)
    {
        _color = new SVector3(c.r, c.g, c.b);
    }
    public Color TextColor
    {
        get
        {
            if (_color == null)
                return NoteDefaultValues._categoryDefaultColor;
            else
                return new Color(_color.x, _color.y, _color.z);
        }
    }

    public void SetOpen(bool open)
    {
        _open = open;
    }
    public bool Open
    {
        get
        {
            return _open;
        }
    }

    /// <summary>
    /// Creates an empty category and adds it through AddNoteField, so the position rule and the
    /// open flag apply to it.
    /// </summary>
    public DrasavoNoteFieldCategory AddCategoryField(string name, int position = -1)
    {
        DrasavoNoteFieldCategory newField = new DrasavoNoteFieldCategory(name);
        return AddNoteField(newField, position) as DrasavoNoteFieldCategory;
    }

    /// <summary>
    /// An order of -1 appends to the end; any other value is passed to AddEntryAtPosition
    /// unchanged, with no range check here. Either way the category is marked open, and the same
    /// field is returned so the caller can keep working with it.
    /// </summary>
    public DrasavoNoteField AddNoteField(DrasavoNoteField field, int order = -1)
    {
        if (order == -1)
            _content.AddEntry(field);
        else
            _content.AddEntryAtPosition(field, order);

        _open = true;
        return field;
    }

    /// <summary>
    /// Always appends, since it takes no position, and marks the category open as AddNoteField
    /// does.
    /// </summary>
    public DrasavoNoteFieldText AddTextField(DrasavoNoteFieldText field)
    {
        _content.AddEntry(field);
        _open = true;
        return field;
    }
    public DrasavoNoteField AddTextField(string name, int position = -1)
    {
        DrasavoNoteFieldText newField = new DrasavoNoteFieldText(name);
        _open = true;
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddMediaField(string name, int position = -1)
    {
        DrasavoNoteFieldMedia newField = new DrasavoNoteFieldMedia(name);
        _open = true;
        return AddNoteField(newField, position);
    }
    /// <summary>
    /// Like the helpers around it, creates one default field of its type and leaves placement and
    /// the open flag to AddNoteField.
    /// </summary>
    public DrasavoNoteField AddIconField(int position = -1)
    {
        DrasavoNoteFieldIcon newField = new DrasavoNoteFieldIcon();
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddHorizontalLineField(int position = -1)
    {
        DrasavoNoteFieldHLine newField = new DrasavoNoteFieldHLine();
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddVisionField(int position = -1)
    {
        DrasavoNoteFieldVision newField = new DrasavoNoteFieldVision();
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddListenerField(int position = -1)
    {
        DrasavoNoteFieldListener newField = new DrasavoNoteFieldListener();
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddRollableTableField(string name, int position = -1)
    {
        DrasavoNoteFieldRollableTable newField = new DrasavoNoteFieldRollableTable(name);
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddStatBlockField(string name, int position = -1)
    {
        DrasavoNoteFieldStatCollection newField = new DrasavoNoteFieldStatCollection(name);
        return AddNoteField(newField, position);
    }

    public DrasavoNoteField AddStatBlock5eField(int position = -1)
    {
        DrasavoNoteFieldStatBlock5e newField = new DrasavoNoteFieldStatBlock5e();
        return AddNoteField(newField, position);
    }

    public DrasavoNoteField Add5eItemBlockField(int position = -1)
    {
        DrasavoNoteField5eItemBlock newField = new DrasavoNoteField5eItemBlock();
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField Add5eSpellBlockField(int position = -1)
    {
        DrasavoNoteField5eSpellBlock newField = new DrasavoNoteField5eSpellBlock();
        return AddNoteField(newField, position);
    }
    /// <summary>
    /// Appends without touching the open flag. A call with no arguments resolves to this overload
    /// rather than the one below, because C# prefers the candidate that needs no default arguments.
    /// </summary>
    public DrasavoNoteFieldStatBlockDarkVigil AddStatBlockDarkVigilField()
    {
        DrasavoNoteFieldStatBlockDarkVigil newField = new DrasavoNoteFieldStatBlockDarkVigil();
        _content.AddEntry(newField);
        return newField;
    }
    public DrasavoNoteField AddStatBlockDarkVigilField(int position = -1)
    {
        DrasavoNoteFieldStatBlockDarkVigil newField = new DrasavoNoteFieldStatBlockDarkVigil();
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddSizeField(int position = -1)
    {
        DrasavoNoteFieldSize newField = new DrasavoNoteFieldSize();
        return AddNoteField(newField, position);
    }
    public DrasavoNoteField AddControllableField(int position = -1)
    {
        DrasavoNoteFieldControllable newField = new DrasavoNoteFieldControllable();
        return AddNoteField(newField, position);

    }

    /// <summary>
    /// Removes by position without calling FieldRemoved on the removed field, unlike RemoveEntry,
    /// and does not look into nested categories.
    /// </summary>
    public void RemoveEntryFromPosition(int position)
    {
        _content.RemoveEntryFromPosition(position);
    }
    /// <summary>
    /// Removes field from this category or, failing that, from the first nested category that holds
    /// it, searching depth-first in list order. Returns false when no category in the tree contains
    /// it.
    /// </summary>
    public bool RemoveEntry(DrasavoNoteField field)
    {
        if (_content.Contains(field))
        {
            field.FieldRemoved();           // for any subscriptions
            _content.RemoveEntry(field);
            return true;
        }
        else
        {
            // The search stops at the first child category that reports a removal, so only one
            // occurrence is removed.
            foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
            {
                if (item.Value is DrasavoNoteFieldCategory)
                {
                    if ((item.Value as DrasavoNoteFieldCategory).RemoveEntry(field))
                        return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Looks up the entry with GetEntryForValue(oldPos) and passes it to SetNewOrder with newPos;
    /// the reordering itself happens inside KVPOrderedList.
    /// </summary>
    public void MoveEntry(int oldPos, int newPos)
    {
        _content.SetNewOrder(_content.GetEntryForValue(oldPos), newPos);
    }
    /// <summary>
    /// Position of a direct child as reported by the list; nested categories are not searched.
    /// </summary>
    public int OrderForNoteField(DrasavoNoteField f)
    {
        return _content.GetOrderForEntry(f);
    }



    /// <summary>
    /// True if a field at any depth has a runtime type that Type.IsEquivalentTo reports as matching
    /// o; unlike the typed properties below, a subclass of o does not count.
    /// </summary>
    public bool NoteFieldTypeExists(Type o)
    {
        foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
        {
            if (item.Value.GetType().IsEquivalentTo(o))
                return true;
            else if (item.Value is DrasavoNoteFieldCategory && (item.Value as DrasavoNoteFieldCategory).NoteFieldTypeExists(o))
                return true;
        }
        return false;
    }

    /// <summary>
    /// First icon field found depth-first in list order, matched with `is`, so derived types count
    /// too; an icon inside a nested category is returned before any icon in a later sibling. Null
    /// when the tree has none. The vision, size, controllable and listener properties below follow
    /// the same search.
    /// </summary>
    public DrasavoNoteFieldIcon IconField
    {
        get
        {

            foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
            {
                if (item.Value is DrasavoNoteFieldIcon)
                    return item.Value as DrasavoNoteFieldIcon;

                if (item.Value is DrasavoNoteFieldCategory)
                {
                    DrasavoNoteFieldIcon iconField = (item.Value as DrasavoNoteFieldCategory).IconField;
                    if (iconField != null)
                        return iconField;
                }
            }
            return null;
        }
    }

    public DrasavoNoteFieldVision VisionField
    {
        get
        {
            foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
            {
                if (item.Value is DrasavoNoteFieldVision)
                    return item.Value as DrasavoNoteFieldVision;

                if (item.Value is DrasavoNoteFieldCategory)
                {
                    DrasavoNoteFieldVision visionField = (item.Value as DrasavoNoteFieldCategory).VisionField;
                    if (visionField != null)
                        return visionField;
                }
            }
            return null;
        }
    }
    public DrasavoNoteFieldSize SizeField
    {
        get
        {
            foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
            {
                if (item.Value is DrasavoNoteFieldSize)
                    return item.Value as DrasavoNoteFieldSize;

                if (item.Value is DrasavoNoteFieldCategory)
                {
                    DrasavoNoteFieldSize sizeField = (item.Value as DrasavoNoteFieldCategory).SizeField;
                    if (sizeField != null)
                        return sizeField;
                }
            }
            return null;
        }
    }
    public DrasavoNoteFieldControllable ControllableField
    {
        get
        {
            foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
            {
                if (item.Value is DrasavoNoteFieldControllable)
                    return item.Value as DrasavoNoteFieldControllable;

                if (item.Value is DrasavoNoteFieldCategory)
                {
                    DrasavoNoteFieldControllable controllableField = (item.Value as DrasavoNoteFieldCategory).ControllableField;
                    if (controllableField != null)
                        return controllableField;
                }
            }
            return null;
        }
    }
    public DrasavoNoteFieldListener ListenerField
    {
        get
        {
            foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
            {
                if (item.Value is DrasavoNoteFieldListener)
                    return item.Value as DrasavoNoteFieldListener;

                if (item.Value is DrasavoNoteFieldCategory)
                {
                    DrasavoNoteFieldListener listenerField = (item.Value as DrasavoNoteFieldCategory).ListenerField;
                    if (listenerField != null)
                        return listenerField;
                }
            }
            return null;
        }
    }

    public DrasavoNoteFieldStat StatField(int statVal)
    {
        return null;
    }

    /// <summary>
    /// Forwards the link rename to every direct child; nested categories pass it on through this
    /// same override.
    /// </summary>
    public override void ChangeLink(string oldLink, string newLink)
    {
        foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
        {
            item.Value.ChangeLink(oldLink, newLink);
        }
    }
    /// <summary>
    /// Only category and text children are refreshed: categories recurse, and every other field
    /// type is skipped.
    /// </summary>
    public void UpdateLinkColours()
    {
        foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
        {
            if (item.Value is DrasavoNoteFieldCategory)
                (item.Value as DrasavoNoteFieldCategory).UpdateLinkColours();
            else if (item.Value is DrasavoNoteFieldText)
                (item.Value as DrasavoNoteFieldText).UpdateLinkColours();
        }
    }

    /// <summary>
    /// Forwards the pack string to every direct child, and nested categories pass it on through
    /// this same override.
    /// </summary>
    public override void UpdateLinkForOfficialPack(string packString)
    {
        foreach (KVPOrderedList<DrasavoNoteField>.KVPEntry<DrasavoNoteField> item in _content.Ordered)
        {
            item.Value.UpdateLinkForOfficialPack(packString);
        }
    }
}
