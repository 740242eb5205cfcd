/*
 * Keeps a picture as serializable raw bytes plus width, height and channel count, and builds Unity
 * textures and sprites from them on demand. GetTexture and GetSprite build and cache a clamped
 * copy, while the tiled getters build a separate repeat-wrapped copy from the same bytes. Built
 * objects are not serialized, so after deserialization they are rebuilt on first request.
 * WipeTexture destroys them so the next request rebuilds them.
 */
using System;
using UnityEngine;

[Serializable]
public class DrasavoImage
{
	/// <summary>
	/// A width of -1 marks the bytes as an encoded image file rather than raw pixels, and both
	/// build methods check it.
	/// </summary>
	private int _packImgX;
	private int _packImgY;
	private int _packImgChannels;
	private byte[] _packImageRAW;
	[NonSerialized] private Texture2D _packArt;
	[NonSerialized] private Texture2D _tileableArt;
	[NonSerialized] private Sprite _packSprite;
	[NonSerialized] private Sprite _tileableSprite;

	public DrasavoImage()
	{
	}

	/// <summary>
	/// The byte array reference is shared with the source, not copied, and the clamped texture is
	/// built at once.
	/// </summary>
	public DrasavoImage(DrasavoImage copy)
	{
		_packImgX = copy._packImgX;
		_packImgY = copy._packImgY;
		_packImgChannels = copy._packImgChannels;
		_packImageRAW = copy._packImageRAW;
		BuildTexture();
	}

	public byte[] GetTexRAW()
	{
		return _packImageRAW;
	}

	public Vector2 GetTexDimensions()
	{
		return new Vector2(_packImgX, _packImgY);

	}

	/// <summary>
	/// Only ARGB32 is recorded as four channels; any other format, such as RGBA32, is stored as
	/// three and later reported as RGB24.
	/// </summary>
	public void SetTexRAW(byte[] raw, int width, int height, TextureFormat format = TextureFormat.ARGB32)
	{
		_packImageRAW = raw;
		_packImgX = width;
		_packImgY = height;

		if (format == TextureFormat.ARGB32)
			_packImgChannels = 4;
		else
			_packImgChannels = 3;
	}

	public TextureFormat GetTextureFormat()
	{
		if (_packImgChannels == 4)
			return TextureFormat.ARGB32;
		else
			return TextureFormat.RGB24;
	}

	public Texture2D GetTexture()
	{
		BuildTexture();
		return _packArt;
	}

	public Sprite GetSprite()
	{
		BuildTexture();
		return _packSprite;
	}

	public Texture2D GetTiledTexture(int maxSize = -1)
	{
		BuildTiledTexture(maxSize);
		return _tileableArt;
	}

	public Sprite GetTiledSprite()
	{
		BuildTiledTexture();
		return _tileableSprite;
	}

	private void BuildTexture()
	{
		// A cached texture or missing bytes skips all work.
		if (_packArt == null && GetTexRAW() != null)
		{

			if (_packImgX == -1)
			{
				//Actually raw image
				_packArt = new Texture2D(1, 1);
				// LoadImage resizes the 1x1 texture to the decoded image size.
				_packArt.LoadImage(_packImageRAW);
			}
			else
			{
				Vector2 dims = GetTexDimensions();
				_packArt = new Texture2D((int)dims.x, (int)dims.y, GetTextureFormat(), false);

				try
				{
					// This throws when the byte count does not fit the size and format; for
					// example, a 2x2 ARGB32 texture expects 16 bytes.
					_packArt.LoadRawTextureData(GetTexRAW());
				}
				catch
				{
					//This might be an actual image! Try loading it.
					_packArt = new Texture2D(1, 1);
					_packArt.LoadImage(_packImageRAW);
					// Marking -1 lets later builds, including the tiled one, go straight to
					// LoadImage.
					_packImgX = -1;
					_packImgY = -1;
				}
			}
			_packArt.wrapMode = TextureWrapMode.Clamp;
			_packArt.Apply();
			// The rect uses the texture's real size, which after LoadImage is the decoded size,
			// and the pivot is the center.
			_packSprite = Sprite.Create(_packArt, new Rect(0, 0, _packArt.width, _packArt.height), new Vector2(0.5f, 0.5f));
		}
	}

	private void BuildTiledTexture(int maxSize = -1)
	{
		if (_tileableArt == null && GetTexRAW() != null)
		{
			if (_packImgX == -1)
			{
				//Actually raw image
				_tileableArt = new Texture2D(1, 1);
				_tileableArt.LoadImage(_packImageRAW);
			}
			else
			{

				Vector2 dims = GetTexDimensions();
				_tileableArt = new Texture2D((int)dims.x, (int)dims.y, GetTextureFormat(), false);


				try
				{
					_tileableArt.LoadRawTextureData(GetTexRAW());
				}
				catch
				{
					//This might be an actual image! Try loading it.
					_tileableArt = new Texture2D(1, 1);
					_tileableArt.LoadImage(_packImageRAW);
					_packImgX = -1;
					_packImgY = -1;
				}
			}
			// Repeat wrapping lets this copy tile across a surface.
			_tileableArt.wrapMode = TextureWrapMode.Repeat;
			_tileableArt.Apply();
			_tileableSprite = Sprite.Create(_tileableArt, new Rect(0, 0, _tileableArt.width, _tileableArt.height), new Vector2(0.5f, 0.5f));
		}
	}

	public bool ContentLoaded
	{
		get
		{
			// Also true after SetTexture.
			return _packArt != null;
		}
	}

	public bool TiledContentLoaded
	{
		get
		{
			return _tileableArt != null;
		}
	}

	public void SetTexture(Texture2D tex)
	{
		_packArt = tex;
	}

	public void WipeTexture(bool fullWipe = false)
	{
		// Dropping the bytes means later builds are skipped.
		if (fullWipe) //Fully clear out all assets
			_packImageRAW = null;

		if (_packArt != null)
		{
			 UnityEngine.Object.Destroy(_packArt);
			_packArt = null;
		}
		if (_packSprite != null) UnityEngine.Object.Destroy(_packSprite);

		if (_tileableArt != null)
		{
			 UnityEngine.Object.Destroy(_tileableArt);
			_tileableArt = null;
		}
		if (_tileableSprite != null) UnityEngine.Object.Destroy(_tileableSprite);
	}
}
