using System;

/// <summary>
/// The song a playlist entry refers to: its name, pack and creator.
/// </summary>
[Serializable]
public class MusicTrackInfo
{
    private string _name;
    private string _pack;
    private string _creator;

    public MusicTrackInfo(string name, string pack, string creator)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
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
