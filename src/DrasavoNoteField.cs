/*
 * Base type for note fields. It holds a name, the player names allowed to see the field, a UID and
 * the scene GameObject that shows it, and it raises OnNoteFieldRemoved when FieldRemoved is
 * called. The link methods do nothing here and are overridden by field types that hold linkable
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


[Serializable]
public class DrasavoNoteField
{
    protected string _name;
    protected List<string> _visibleToPlayers;
    protected int _UID;

    /// <summary>
    /// The field: target puts NonSerialized on the event's backing delegate, so subscribers are not
    /// saved.
    /// </summary>
    [field: NonSerialized]
    public event VoidEvent OnNoteFieldRemoved;

    [NonSerialized]
    private GameObject _gameObject = null;
    
    public DrasavoNoteField(string name)
    {
        _name = name;
        _visibleToPlayers = new List<string>();
    }

    public void SetObject(GameObject g)
    {
        _gameObject = g;
    }

    public GameObject GameObject
    {
        get { return _gameObject; }
    }

    /// <summary>
    /// Notefield universal ID within map
    /// </summary>
    public int UID
    {
        get { return _UID; }
    }

    public void SetUID(int uid)
    {
        _UID = uid;
    }

    /// <summary>
    /// Public accessor/mutator functions
    /// </summary>
    public string Name
    {
        get { return _name; }
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public DrasavoNoteField NoteCopy(DrasavoNoteField copy)
    {
        return copy;
    }

    public bool VisibleToPlayer(string playerName)
    {
        // An exact, case-sensitive match against the stored names.
        return _visibleToPlayers.Contains(playerName);
    }

    public void FieldRemoved()
    {
        OnNoteFieldRemoved?.Invoke();
    }

    public virtual void ChangeLink(string oldLink, string newLink)
    {

    }

    public virtual List<string> AllLinks()
    {
        return new List<string>();
    }

    public virtual void UpdateLinkForOfficialPack(string packString)
    {

    }
}
