/*
 * Light settings for a tile: an on flag, RGB color, a radius list, field of view, direction,
 * intensity, quality, flicker, darkness and fog visibility. Color and intensity changes raise
 * OnLightingColorUpdated. Darkness, quality, FOV, direction and update-flag changes go through
 * LightUpdated to OnLightingPropertiesUpdated, and SetFlicker raises neither. Deserialization
 * hooks reset some fields before data is read and repair the FOV afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;


[System.Serializable]
public class TileLightingProperties
{
	public bool _hasLight;

	//Local state. Is this light visible through fog?
	public bool _visibleThroughFog;

	//Local state. Is this light a flickering light?
	public bool _flicker;
	public bool _darkness;

	public int _qualitySetting;

	public int _fov;

    [field: NonSerialized]
    public event VoidEvent OnLightingPropertiesUpdated;
    [field: NonSerialized]
    public event VoidEvent OnLightingColorUpdated;


    public bool _lightUpdates = true;

	public float _lightIntensity;

	public int _lightDirection;


	/// <summary>
	/// A list; the constructor adds a single entry of 5.12 × 2.5 = 12.8.
	/// </summary>
	public List<float> _lightRadius;
	public float _lightR;
	public float _lightG;
	public float _lightB;

    public TileLightingProperties()
	{
		_hasLight = false;
		_lightRadius = new List<float>();
		_lightRadius.Add(5.12F * 2.5F);
		_lightR = 0.341f;
		_lightG = 0.318f;
		_lightB = 0.071f;
		_fov = 360;
		_visibleThroughFog = false;
		_flicker = false;
		_darkness = false;
		_lightUpdates = true;
		_lightIntensity = 1f;
		_lightDirection = 0; // 0 to 360 clockwise from North 
    }

	public Color LightColor
	{
		// Builds a new Color on each read from the three stored floats; Unity's three-argument
		// constructor sets alpha to 1.
		get { return new Color (_lightR,_lightG, _lightB); }
		private set { }
	}

	public void SetLightColor (Color c)
	{
		_lightR = c.r;
		_lightG = c.g;
		_lightB = c.b;
		if(OnLightingColorUpdated != null)
			OnLightingColorUpdated();
    }

    public void SetFlicker(bool value)
    {
        _flicker = value;
    }

    public void SetDarkness(bool value)
    {
        _darkness = value;
        LightUpdated();
    }

    public void SetQuality (int val)
    {
        _qualitySetting = val;
        LightUpdated();
    }

    public void SetFOV(int val)
	{
        _fov = val;
        LightUpdated();
    }

	public int FOV
	{
		// The read value is clamped to 2..360, so a stored 0 reads as 2 and 400 reads as 360; _fov
		// itself keeps the stored number.
		get { return Mathf.Clamp(_fov, 2, 360); }
	}

	public void SetLightDirection(int val)
	{
		_lightDirection = val;
		LightUpdated ();
	}

	public int LightDirection
	{
		get { return _lightDirection; }
	}

	public void SetLightIntensity(float val)
	{
		_lightIntensity = val;
		if(OnLightingColorUpdated != null)
			OnLightingColorUpdated();
	}

	public void SetLightUpdates (bool val)
	{
		_lightUpdates = val;
		LightUpdated ();
	}

	public void LightUpdated ()
	{
		if(OnLightingPropertiesUpdated != null)
			OnLightingPropertiesUpdated ();
	}

	/// <summary>
	/// Runtime serialization does not run the constructor or field initializers, and this hook runs
	/// before saved values are filled in, so these defaults remain only for fields absent from the
	/// data.
	/// </summary>
	[OnDeserializing]
	public void SetCorrectDefaults (StreamingContext context)
	{
		_lightUpdates = true; //When we add new bools, this helps keep everything in order
		_qualitySetting = 0;
		_darkness = false;
		_fov = 360;
		_lightIntensity = 1f;
	}

	[OnDeserialized]
	public void FixBrokenValues (StreamingContext context)
	{
		// A stored FOV below 2, such as 0, becomes 360 (a full circle) rather than the 2 that the
		// FOV getter's clamp would give.
		if (_fov < 2)
			_fov = 360;
	}
}
