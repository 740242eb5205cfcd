/*
 * Serializable frame-animation settings for a tile: playing state, frame rate, frame range, delay
 * timing, and play-once and deactivate options. Fields are public and edited directly.
 * TriggerUpdate raises OnAnimationValuesUpdated so subscribers can pick up the edits. _paused and
 * the event are excluded from serialization.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TileAnimationProperties
{

	public bool _playing;

	public int _currentFrame;
	public float _framesPerSecond;
	public float _noOfFrames;
	public bool _triggered;

	public float _startFrame;
	public float _endFrame;

	public bool _destroyAfterOnePlay;

	public bool _delay;
	public float _delayTime;
	public float _delayVariance;

	public bool _deactivateOnDelay;

	public int _ghostTileFrame;

	[NonSerialized]
	public bool _paused;


    [field: NonSerialized]
    public event VoidEvent OnAnimationValuesUpdated;
  

    //We need a parameterless constructor
    public TileAnimationProperties ()
	{

		_playing = true;

		_currentFrame = 0;
		_framesPerSecond = 30.0f;
		_triggered = false;

		_startFrame = 0;
		_noOfFrames = 0;
		_endFrame = 0;

		_destroyAfterOnePlay = false;

		_delay = false;
		_delayTime = 0;
		_delayVariance = 0;

		_deactivateOnDelay = false;
	}

	/// <summary>
	/// The range covers the whole count, so 12 frames gives start 0 and end 12. Neither constructor
	/// sets _ghostTileFrame, so it stays 0.
	/// </summary>
	public TileAnimationProperties (float noOfFrames)
	{
		_playing = true;

		_currentFrame = 0;
		_framesPerSecond = 30f;
		_triggered = false;

		_startFrame = 0;
		_noOfFrames = noOfFrames;
		_endFrame = noOfFrames;

		_destroyAfterOnePlay = false;

		_delay = false;
		_delayTime = 0;
		_delayVariance = 0;

		_deactivateOnDelay = false;
    }

	public void TriggerUpdate () 
	{
		if (OnAnimationValuesUpdated != null)
			OnAnimationValuesUpdated ();
	}
}
