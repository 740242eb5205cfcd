using System;

/// <summary>
/// An SFX entry of a soundscape preset.
/// </summary>
[Serializable]
public class PresetSFX : DrasavoBaseMeta
{
    public PresetSFX(string name, string pack, string creator) : base(name, pack, creator)
    {
    }

    public PresetSFX(PresetSFX other) : base(other._name, other._pack, other._creator)
    {
    }
}
