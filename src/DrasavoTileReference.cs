/*
 * Adds an asset path and a default preset path to the tile metadata held by the base class.
 */
using UnityEngine;

public class DrasavoTileReference : DrasavoTileMeta
{
    // Constructors

    public DrasavoTileReference(string path, string presetDefaultPath, string pack, string name, string creator, DrasavoTile.TileType tileType) :
        base(pack, name, creator, tileType)
    {
        _path = path;
        // A single trailing slash is removed, so "Tiles/Grass/" is stored as "Tiles/Grass" and
        // "Tiles/Grass//" as "Tiles/Grass/".
        if (_path[_path.Length - 1] == '/') 
            _path = _path.Substring(0, _path.Length - 1);
        _presetDefaultPath = presetDefaultPath;
    }

    // Properties

    private string _path;
    public string AssetPath
    {
        get { return _path; }
        private set { }
    }

    public string PresetDefaultPath
    {
        get { return _presetDefaultPath; }
        private set { }
    }
    private string _presetDefaultPath;
}
