using System;

/// <summary>
/// The song a playlist entry refers to: its name, pack and creator.
/// </summary>
[Serializable]
public class MusicTrackInfo : DrasavoBaseMeta
{
    public MusicTrackInfo(string name, string pack, string creator) : base(name, pack, creator)
    {
    }
}
