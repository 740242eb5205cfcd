using System;

/// <summary>
/// Header written beside SFX/<name>.rwfile.
/// </summary>
[Serializable]
public class DrasavoSFXMeta : DrasavoBaseMeta
{
    public DrasavoSFXMeta(SoundEffect sfx, string creator) : base(sfx.Name, sfx.Pack, creator)
    {
    }
}
