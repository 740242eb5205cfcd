/*
 * Per-tile blocking flags for light, vision, sound and movement, plus one-way, toggle and collider
 * settings. The master flag _blockingEnabled gates the effective getters, while the UI-prefixed
 * getters return the raw flags. Turning the master off therefore keeps each individual choice for
 * when it is turned back on. The setters only store values and raise no events.
 */
using UnityEngine;

[System.Serializable]
public class TileBlockingProperties
{
	public bool _blockingEnabled;

	public bool _light;
	public bool _vision;
	public bool _sound;
	public bool _movement;
	public bool _oneWay;

	public bool _oneWayDirection;

	public bool _toggleable; //This is for interactive layer

	public int _colliderMode;


	public TileBlockingProperties ()
	{
		_blockingEnabled = false;

		_light = false;
		_vision = false;
		_sound = false;
		_movement = false;
		_oneWay = false;
		_oneWayDirection = false;

		_toggleable = false;

		_colliderMode = 0;
	}

	//Using UI requires an object so we can't have a getter/setter pair with a boolean parameter
	public void SetBlockingEnabled (bool val)
	{
		_blockingEnabled = val;
	}

	public bool BlockingEnabled 
	{
		get { return _blockingEnabled; }
	}

	/// <summary>
	/// Ignores _oneWay, so a tile with only one-way set reports false.
	/// </summary>
	public bool BlocksAnything
	{
		get { return (_light || _vision || _sound || _movement) && _blockingEnabled; }
	}

	public bool Light 
	{
		get { return _light && _blockingEnabled; }
	}

	public bool UILight   
	{
		get { return _light; }
	}

	public void SetLightBlocking (bool val)
	{
		_light = val;
	}

	public bool Vision 
	{
		get { return _vision && _blockingEnabled; }
	}

	public bool UIVision   
	{
		get { return _vision; }
	}

	public void SetVisionBlocking (bool val)
	{
		_vision = val;
	}

	public bool Sound
	{
		get { return _sound && _blockingEnabled; }
	}

	public bool UISound 
	{
		get { return _sound; }
	}

	public void SetSoundBlocking (bool val)
	{
		_sound = val;
	}

	public bool Movement
	{
		get { return _movement && _blockingEnabled; }
	}

	public bool UIMovement 
	{
		get { return _movement; }
	}

	public void SetMovementBlocking (bool val)
	{
		_movement = val;
	}

	/// <summary>
	/// OneWay, OneWayDirection, Toggleable and ColliderMode are not gated by the master flag.
	/// </summary>
	public bool OneWay 
	{
		get { return _oneWay; }
	}

	public void SetOneWayBlocking (bool val)
	{
		_oneWay = val;
	}

	public bool OneWayDirection 
	{
		get { return _oneWayDirection; }
	}

	public void SetOneWayDirection (bool val)
	{
		_oneWayDirection = val;
	}

	public bool Toggleable 
	{
		get { return _toggleable; }
	}

	public void SetToggleable (bool val)
	{
		_toggleable = val;
	}

	public int ColliderMode 
	{
		get { return _colliderMode; }
	}

	/// <summary>
	/// Any int is accepted; the default is 0.
	/// </summary>
	public void SetColliderMode (int val)
	{
		_colliderMode = val;
	}
}
