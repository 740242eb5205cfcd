/*
 * Describes one tile of a pack: identity strings, a type, drawing flags, a thumbnail image and a
 * content object whose kind depends on the type. Setters fill these values after construction.
 * ClearTile frees textures by type: Object, Wall, Tilable and Rope tiles hold a DrasavoImage as
 * content, and Animated tiles hold a list of frame tiles that are cleared recursively. Ambient and
 * sound links are kept only as pack and name strings. After deserialization, a tile that has an
 * image but no content uses that image as its content.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoTile
{
	public enum TileType {
        Object,
        Wall,
        Tilable,
        Rope,
        Animated,
		Map,
		Video,
		MultiLevel,
		UNDEFINED,
		Barrier
    };

	public enum Layer {
		Ground,
		Roof
	};

	string _name;
	string _category;
	string _pack;
	string _creator;

	TileType _tileType;

	 //ambient effect connection
	string _linkedAmbientPack;
	string _linkedAmbientName;

	// SFX connections
	string _linkedSFXPack;
	string _linkedSFXName;

	float _defaultSize = 1f;
	bool _blocksLight = false;
	bool _hasDropShadow = true;

	string _originalFile = "";

	Layer _layer = Layer.Ground;

	DrasavoImage _image = new DrasavoImage();

	/// <summary>
	/// The runtime type of this object must match _tileType, because Thumbnail and ClearTile cast
	/// it without checking.
	/// </summary>
	object _content;

	float _thumbnailScale;


	public DrasavoTile(string pack, string name, string creator, TileType type) {

		_pack = pack;
		_name = name;
		_creator = creator;
		_tileType = type;
	}

	public bool BlocksLight { get { return _blocksLight; } }
	public bool DropShadow { get { return _hasDropShadow; } }

	public object Content { get { return _content; } }

	public string Creator { get { return _creator; } }

	public DrasavoImage Thumbnail {
		get {
			// Animated tiles show their first frame's image, so their content must be a list
			// holding at least one frame.
			if (_tileType == TileType.Animated) {
				//return first image
				return (_content as List<DrasavoTile>)[0]._image;
			}
			else {
				return _image;
			}
		}
	}

	public float ThumbnailScale { get { return _thumbnailScale; } }
	public Layer MapLayer { get { return _layer; } }
    public TileType Type { get { return _tileType; } }
	public string OriginalFile { get { return _originalFile; } }

	public float Size { get {return _defaultSize;}}

	public void SetContent(object content) {
		this._content = content;
	}

	public void SetOriginalFile(string file) {
		this._originalFile = file;
	}

	public void SetThumbnail(DrasavoImage image, float scale) {
		this._image = image;
		this._thumbnailScale = scale;
	}

	public void SetCategory(string category) {
		this._category = category;
	}

	public void SetName(string name) {
		this._name = name;
	}

	public void SetPack(string pack) {
		this._pack = pack;
	}

	public void SetCreator(string creator) {
		this._creator = creator;
	}

	public void SetDefaultSize(float size) {
		this._defaultSize = size;
	}

	public void SetBlocksLight(bool block) {
		_blocksLight = block;
	}

	public void SetDropShadow(bool shadow) {
		_hasDropShadow = shadow;
	}

	public void SetTileType(TileType t) {
		_tileType = t;
	}

	public string Category { get { return _category; } }

	public string Pack { get { return _pack; } }

	public string Name { get { return _name; } }

	/// <summary>
	/// Wipes this tile's own image first, then any image or frames held in content; Map, Video,
	/// MultiLevel, Barrier and UNDEFINED tiles leave content untouched.
	/// </summary>
	public void ClearTile() {
		_image.WipeTexture(false);
		if (_tileType == TileType.Object || _tileType == TileType.Tilable || _tileType == TileType.Wall || _tileType == TileType.Rope) {
			(_content as DrasavoImage).WipeTexture(false);
		}

		if (_tileType ==  TileType.Animated) {
			List<DrasavoTile> frames = _content as List<DrasavoTile>;
			foreach (DrasavoTile frame in frames) {
				// Each frame is itself a tile, so its own image and content are wiped by the same
				// rules.
				frame.ClearTile();
			}
		}
	}

//-------ambient effects------------------

	public void LinkAmbient(AmbientEffect a) {
		// Only the name and pack are kept, not the effect object itself.
		_linkedAmbientName = a.Name;
		_linkedAmbientPack = a.Pack;
	}

	public AmbientEffect LinkedAmbient {
		get {
			return null;
		}
	}

	public void UnlinkAmbient() {
		_linkedAmbientPack = "";
		_linkedAmbientName = "";
	}

	public void LinkSFX(SoundEffect s) {
		_linkedSFXName = s.Name;
		_linkedSFXPack = s.Pack;
	}

	public SoundEffect LinkedSFX {
		get {
			return null;
		}
	}

	public void UnlinkSFX() {
		_linkedSFXPack = "";
		_linkedSFXName = "";	
	}

    [OnDeserialized]
    public void OnDeserialized(StreamingContext context)
    {
		//backwards compatibility
		if (Content == null && _image != null) {
			SetContent(_image);
		}
    }
}
