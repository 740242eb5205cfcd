/*
 * Holds the identity of a content file. The constructor sets the name, pack and creator. Setters
 * change the creator, pack and official flag, and no public member changes the name after
 * construction. Subclasses add the fields of their own content type.
 */
using System;

/// <summary>
/// Common header of a content file: the name, pack, creator and official flag written beside it.
/// </summary>
[Serializable]
public class DrasavoBaseMeta
{
    protected string _name;
    protected string _pack;
    protected string _creator;
    /// <summary>
    /// The constructor does not set this, so it stays false until SetOfficial is called.
    /// </summary>
    protected bool _official;

    public DrasavoBaseMeta(string name, string pack, string creator)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public bool Official { get { return _official; } }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetOfficial(bool official)
    {
        _official = official;
    }

    public override string ToString()
    {
        // Joins the three parts with " - ". A null part shows as an empty gap.
        return _name + " - " + _pack + " - " + _creator;
    }
}
