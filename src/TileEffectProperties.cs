/*
 * Frame timing data for tile effects, plus a flags enum naming four effect kinds. Unlike the other
 * property classes it is not marked Serializable. TriggerUpdate raises OnAnimationValuesUpdated
 * for subscribers.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class TileEffectProperties
{
	/// <summary>
	/// Each value is a distinct power of two, so effects combine bitwise; for example, Shake |
	/// Scroll = 1 + 4 = 5.
	/// </summary>
	[Flags]
	public enum Effects {Shake = 1, Rotate = 2, Scroll = 4, Float = 8}

	public int _currentFrame;
	public float _framesPerSecond;
	public float _noOfFrames;
	public bool _triggered;
	public float _startFrame;
	public float _endFrame;

	[NonSerialized]
	public bool _paused;

    [field: NonSerialized]
    public event VoidEvent OnAnimationValuesUpdated;


    //We need a parameterless constructor
    public TileEffectProperties ()
	{

		_currentFrame = 0;
		_framesPerSecond = 30.0f;
		_triggered = false;

		_startFrame = 0;
		_noOfFrames = 0;
		_endFrame = 0;
    }

	public TileEffectProperties (float noOfFrames)
	{
		_currentFrame = 0;
		_framesPerSecond = 30f;
		_triggered = false;

		_startFrame = 0;
		_noOfFrames = noOfFrames;
		_endFrame = noOfFrames;
    }

	public void TriggerUpdate () 
	{
		if (OnAnimationValuesUpdated != null)
			OnAnimationValuesUpdated ();
	}
}
