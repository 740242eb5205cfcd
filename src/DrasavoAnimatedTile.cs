/*
 * Describes an animated map tile: its pack, name, category, type, map layer, default size and
 * light-blocking flag, an ordered list of frame images with their source file names, and links to
 * an ambient effect and a sound effect. Frames are stored in list order; AddImage takes a
 * one-based frame number, while ImageForFrame takes a zero-based index. Links keep only the
 * effect's name and pack strings, not the effect objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
public class DrasavoAnimatedTile
{
    private string _name, _category, _pack;
    private DrasavoTile.TileType _tileType;
    private string _linkedAmbientPack, _linkedAmbientName;
    private string _linkedSFXPack, _linkedSFXName;
    /// <summary>
    /// Frame images in playback order; list position is the frame index.
    /// </summary>
    private List<DrasavoImage> _image;
    private float _defaultSize;

    private bool _blocksLight;
    private List<string> _originalFile;

    /* Tilemap Layer in which to place this tile */
    private DrasavoTile.Layer _layer;

    /// <summary>
    /// Size defaults to 1, light passes through and the tile goes on the Ground layer; category and
    /// links stay null until set.
    /// </summary>
    public DrasavoAnimatedTile(string pack, string name, DrasavoTile.TileType type)
    {
        _pack = pack;
        _name = name;
        _tileType = type;

        _image = new List<DrasavoImage>();
        _originalFile = new List<string>();

        _defaultSize = 1;
        _blocksLight = false;
        _layer = DrasavoTile.Layer.Ground;
    }

    public bool BlocksLight { get { return _blocksLight; } }

    public List<DrasavoImage> Image { get { return _image; } }

    /// <summary>
    /// frame is zero-based here; an index outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public DrasavoImage ImageForFrame(int frame)
    {
        return _image[frame];
    }

    public DrasavoTile.Layer MapLayer { get { return _layer; } }

    public DrasavoTile.TileType Type { get { return _tileType; } }
    public List<string> OriginalFile { get { return _originalFile; } }

    public float Size { get { return _defaultSize; } }

    /// <summary>
    /// frame is one-based: with two images, frame 3 inserts at index 2 (appends) and frame 1
    /// inserts at index 0, shifting the rest; frame 0 or above Count + 1 throws.
    /// </summary>
    public void AddImage(DrasavoImage image, int frame)
    {
        _image.Insert(frame - 1, image);
    }

    /// <summary>
    /// Removes the first matching image only; an image not in the list is ignored.
    /// </summary>
    public void RemoveImage(DrasavoImage image)
    {
        _image.Remove(image);
    }

    public void AddOriginalFile(string file)
    {
        _originalFile.Add(file);
    }

    public void SetCategory(string category)
    {
        _category = category;
    }
    public void SetName(string name)
    {
        _name = name;
    }

    public void SetDefaultSize(float size)
    {
        _defaultSize = size;
    }

    public void SetBlocksLight(bool block) { _blocksLight = block; }


    public void SetTileType(DrasavoTile.TileType t)
    {
        _tileType = t;
    }

    public void SetLayer(DrasavoTile.Layer layer) { _layer = layer; }

    public string Category { get { return _category; } }

    public string Pack { get { return _pack; } }
    public string Name { get { return _name; } }
    
    /// <summary>
    /// Wipes each frame's texture but keeps the frames in the list.
    /// </summary>
    public void ClearTiles()
    {
        foreach (DrasavoImage frame in _image)
        {
            frame.WipeTexture(false);
        }
    }

    public void LinkAmbient(AmbientEffect a)
    {
        _linkedAmbientName = a.Name;
        _linkedAmbientPack = a.Pack;
    }

    /// <summary>
    /// Unlinked tiles hold empty strings, while never-linked ones hold null, so "no link" can be
    /// either value.
    /// </summary>
    public void UnlinkAmbient()
    {
        _linkedAmbientPack = "";
        _linkedAmbientName = "";
    }

    public void LinkSFX(SoundEffect s)
    {
        _linkedSFXName = s.Name;
        _linkedSFXPack = s.Pack;
    }

    public void UnlinkSFX()
    {
        _linkedSFXPack = "";
        _linkedSFXName = "";
    }


}
