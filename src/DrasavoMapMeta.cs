using System;

/// <summary>
/// Header of a map file.
/// </summary>
[Serializable]
public class DrasavoMapMeta : DrasavoBaseMeta
{
    public DrasavoMapMeta(string name, string pack, string creator) : base(name, pack, creator)
    {
    }
}
