/*
 * Describes one tile-pack entry by name, category, pack, creator and type, and can drop its
 * preview image right after loading.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class MapPackTile
{
    string _name;
    string _category;
    string _pack;
    string _creator;
    DrasavoImage _packImage;

    public enum TileType { Object, Wall, Tilable };

    TileType _tileType;

    #region Getters
    public string Name
    {
        get => _name; set => _name = value;
    }
    public string Category
    {
        get => _category;
    }
    public string Pack
    {
        get => _pack;
    }
    public string Creator
    {
        get => _creator;
    }
    public TileType Type
    {
        get => _tileType;
    }
    #endregion

    public MapPackTile(string category, string name, string pack, TileType ttype)
    {
        _category = category;
        _name = name;
        _pack = pack;
        _tileType = ttype;
    }

    public void SetPack(string packName)
    {
        _pack = packName;
    }

    /// <summary>
    /// The deserializer must be given a bool as the streaming context. When it is false, the loaded
    /// preview texture is wiped and the image released, so the image must not be null. When it is
    /// true, the image is kept.
    /// </summary>
    [OnDeserialized]
    void Preview(StreamingContext context)
    {
        if (!((bool)context.Context))
        {
            _packImage.WipeTexture(false);
            _packImage = null;
        }
    }
}
