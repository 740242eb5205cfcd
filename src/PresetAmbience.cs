using System;

/// <summary>
/// An ambience entry of a soundscape preset.
/// </summary>
[Serializable]
public class PresetAmbience : DrasavoBaseMeta
{
    public PresetAmbience(string name, string pack, string creator) : base(name, pack, creator)
    {
    }

    public PresetAmbience(PresetAmbience other) : base(other._name, other._pack, other._creator)
    {
    }
}
