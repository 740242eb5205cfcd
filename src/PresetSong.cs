using System;

/// <summary>
/// A song entry of a soundscape preset.
/// </summary>
[Serializable]
public class PresetSong : DrasavoBaseMeta
{
    public PresetSong(string name, string pack, string creator) : base(name, pack, creator)
    {
    }

    public PresetSong(PresetSong other) : base(other._name, other._pack, other._creator)
    {
    }
}
