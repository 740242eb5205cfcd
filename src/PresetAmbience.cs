using System;

/// <summary>
/// An ambience entry of a soundscape preset.
/// </summary>
[Serializable]
public class PresetAmbience
{
    private string _name;
    private string _pack;
    private string _creator;

    public PresetAmbience(string name, string pack, string creator)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
    }

    public PresetAmbience(PresetAmbience other) : this(other._name, other._pack, other._creator)
    {
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }
}
