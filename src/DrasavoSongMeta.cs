using System;

/// <summary>
/// Header written beside Songs/<name>.rwfile.
/// </summary>
[Serializable]
public class DrasavoSongMeta : DrasavoBaseMeta
{
    public DrasavoSongMeta(Song song, string creator) : base(song.Name, song.Pack, creator)
    {
    }
}
