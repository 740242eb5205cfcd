using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// The tile header beside a tile file: its identity, preset variations and thumbnail.
/// </summary>
[Serializable]
public class DrasavoTileMeta
{
    private string _pack;
    private string _name;
    private string _creator;
    private DrasavoTile.TileType _type;
    private DrasavoTileUpgrade.TileCategory _category;
    private bool _official;
    private bool _hideFromView;
    private DrasavoImage _thumbnail;
    private float _thumbnailScale;
    private List<DrasavoTilePresetBase> _variations;

    public DrasavoTileMeta(DrasavoTile tile) : this(tile.Pack, tile.Name, tile.Creator, tile.Type)
    {
    }

    public DrasavoTileMeta(string pack, string name, string creator, DrasavoTile.TileType type)
    {
        _pack = pack;
        _name = name;
        _creator = creator;
        _type = type;
        _variations = new List<DrasavoTilePresetBase>();
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public DrasavoTile.TileType Type { get { return _type; } }
    public bool Official { get { return _official; } }
    public bool HideFromView { get { return _hideFromView; } }
    public DrasavoImage Thumbnail { get { return _thumbnail; } }
    public List<DrasavoTilePresetBase> Variations { get { return _variations; } }

    /// <summary>
    /// A new-format tile (type UNDEFINED) keeps its own category; a legacy type maps to one.
    /// </summary>
    public DrasavoTileUpgrade.TileCategory TileCategory
    {
        get
        {
            switch (_type)
            {
                case DrasavoTile.TileType.UNDEFINED: return _category;
                case DrasavoTile.TileType.Animated: return DrasavoTileUpgrade.TileCategory.Animated;
                case DrasavoTile.TileType.Video: return DrasavoTileUpgrade.TileCategory.Video;
                default: return DrasavoTileUpgrade.TileCategory.Image;
            }
        }
    }

    public void SetThumbnail(DrasavoImage img, float scale)
    {
        _thumbnail = img;
        _thumbnailScale = scale;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetOfficial(bool official)
    {
        _official = official;
    }

    [OnDeserialized]
    private void FixVariations(StreamingContext context)
    {
        if (_variations == null)
            _variations = new List<DrasavoTilePresetBase>();
    }

    public override string ToString()
    {
        return _name + " - " + _pack + " - " + _creator + " - " + TileCategory;
    }
}
