using System;

/// <summary>
/// Header of a new-format audio file.
/// </summary>
[Serializable]
public class DrasavoAudioMeta : DrasavoBaseMeta
{
    public DrasavoAudioMeta(string name, string pack, string creator) : base(name, pack, creator)
    {
    }
}
