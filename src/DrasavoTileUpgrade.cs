/*
 * Describes a tile by name, pack, creator and category, with a legacy type, a thumbnail and an
 * untyped content object. The content's runtime type depends on the category: a single
 * DrasavoImage for Image and a List of DrasavoImage for Animated. ClearTile wipes the thumbnail's
 * texture with false and every content image's texture with true. For Video, Group and Text it
 * leaves the content as it is.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using SFB;
using UnityEngine;

[Serializable]
public class DrasavoTileUpgrade
{
    public DrasavoTileUpgrade(string name, string pack, string creator, TileCategory category)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
        _category = category;

        // New tiles start with no legacy type.
        _legacyType = DrasavoTile.TileType.UNDEFINED;
    }

    // Properties

    private string _name;
    public string Name
    {
        get { return _name; }
    }

    private string _pack;
    public string Pack
    {
        get { return _pack; }
    }

    private string _creator;
    public string Creator
    {
        get { return _creator; }
    }

    private TileCategory _category;
    public TileCategory Category
    {
        get { return _category; }
        private set { }
    }

    private DrasavoTile.TileType _legacyType;
    public DrasavoTile.TileType LegacyType
    {
        get { return _legacyType; }
    }

    private DrasavoImage _thumbnail;
    public DrasavoImage Thumbnail
    {
        get { return _thumbnail; }
        private set { }
    }

    private float _thumbnailScale;
    public float ThumbnailScale
    {
        get { return _thumbnailScale; }
    }

    /// <summary>
    /// ClearTile casts this by category, so storing content that does not match the category makes
    /// the cast throw InvalidCastException.
    /// </summary>
    private object _content;
    public object Content
    {
        get { return _content; }
        private set { }
    }

    // Methods

    public void SetName(string name)
    {
        _name = name;
    }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    public void ClearTile()
    {
        // The thumbnail is optional, and the null check lets tiles without one be cleared.
        if(_thumbnail != null)
            _thumbnail.WipeTexture(false);

        switch (_category)
        {
            case TileCategory.Image:
                ((DrasavoImage)_content).WipeTexture(true);
                break;

            case TileCategory.Animated:
                // Each frame of an animated tile is wiped in turn.
                foreach(DrasavoImage entry in (List<DrasavoImage>)_content)
                {
                    entry.WipeTexture(true);
                }
                break;

        }
    }

    /// <summary>
    /// Only Image and Animated have cleanup in ClearTile.
    /// </summary>
    public enum TileCategory
    {
        Image,
        Animated,
        Video,
        Group,
        Text,
    }
}
