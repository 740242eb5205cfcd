using System;
using System.Collections.Generic;

/// <summary>
/// A named set of sound effect files belonging to a pack.
/// </summary>
[Serializable]
public class SFXPalette
{
    private string _name;
    private string _pack;
    private string _creator;
    private List<string> _sfxPaths;

    public SFXPalette(string name, string pack, string creator, List<string> sfxPaths)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
        _sfxPaths = sfxPaths;
    }

    public string Pack { get { return _pack; } }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    /// <summary>
    /// Like AmbiencePreset.UpdatePaths: MyAssets/ becomes Packs/ followed by creator and pack.
    /// </summary>
    public void UpdateAmbiencePaths()
    {
        string packFolder = "Packs/" + (_creator == "Quavobex" ? "" : _creator) + _pack + "/";
        for (int i = 0; i < _sfxPaths.Count; i++)
            _sfxPaths[i] = _sfxPaths[i].Replace("MyAssets/", packFolder);
    }
}
