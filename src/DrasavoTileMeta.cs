/*
 * Extends the base header with a tile's legacy type, category, hide flag, thumbnail with its
 * scale, and preset variations. TileCategory works out the category from the legacy type, and
 * reads the stored category only for UNDEFINED tiles. The constructor creates the variations list,
 * and it is created again after deserialization when the stored data has none. Callers can
 * therefore rely on Variations being non-null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// The tile header beside a tile file: its identity, preset variations and thumbnail.
/// </summary>
[Serializable]
public class DrasavoTileMeta : DrasavoBaseMeta
{
    private DrasavoTile.TileType _type;
    /// <summary>
    /// Read only by TileCategory, and only when _type is UNDEFINED.
    /// </summary>
    private DrasavoTileUpgrade.TileCategory _category;
    private bool _hideFromView;
    private DrasavoImage _thumbnail;
    private float _thumbnailScale;
    private List<DrasavoTilePresetBase> _variations;

    /// <summary>
    /// The argument order differs here: this constructor takes pack before name, while the base
    /// takes name first.
    /// </summary>
    public DrasavoTileMeta(DrasavoTile tile) : this(tile.Pack, tile.Name, tile.Creator, tile.Type)
    {
    }

    public DrasavoTileMeta(string pack, string name, string creator, DrasavoTile.TileType type) : base(name, pack, creator)
    {
        _type = type;
        _variations = new List<DrasavoTilePresetBase>();
    }

    public DrasavoTile.TileType Type { get { return _type; } }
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
                // Any type other than UNDEFINED, Animated and Video maps to Image.
                default: return DrasavoTileUpgrade.TileCategory.Image;
            }
        }
    }

    public void SetThumbnail(DrasavoImage img, float scale)
    {
        _thumbnail = img;
        _thumbnailScale = scale;
    }

    [OnDeserialized]
    private void FixVariations(StreamingContext context)
    {
        if (_variations == null)
            _variations = new List<DrasavoTilePresetBase>();
    }

    public override string ToString()
    {
        // Uses the computed TileCategory rather than the raw type.
        return _name + " - " + _pack + " - " + _creator + " - " + TileCategory;
    }
}
