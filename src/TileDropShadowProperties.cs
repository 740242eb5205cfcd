/*
 * Drop shadow settings for a tile, where strength, size, distance, direction and sun-following
 * each have a paired UsesMapDefault flag. The constructor turns every such flag on, enables the
 * shadow and leaves sun-following off. The two Vector2 fields are excluded from serialization.
 */
using UnityEngine;

[System.Serializable]
public class TileDropShadowProperties
{
	public bool _shadowActive;

	public bool _shadowStrengthUsesMapDefault;
	public float _shadowStrength;

	public bool _shadowSizeUsesMapDefault;
	public float _shadowSize;

	public bool _shadowDistanceUsesMapDefault;
	public float _shadowDistance;

	public bool _shadowDirectionUsesMapDefault;
	public int _shadowDirection;

	public bool _followsSunUsesMapDefault;
	public bool _dropShadowsFollowSun;

	[System.NonSerialized]
	Vector2 _dropShadowDirectionVector;

	[System.NonSerialized]
	Vector2 _followSunVector;

	//We need a parameterless constructor
	public TileDropShadowProperties ()
	{
		// Default numbers are strength 1, size 1.05, distance 0.075 and direction 1.
		_shadowActive = true;

		_shadowStrengthUsesMapDefault = true;
		_shadowStrength = 1f;

		_shadowDirectionUsesMapDefault = true;
		_shadowDirection = 1;

		_shadowSizeUsesMapDefault = true;
		_shadowSize = 1.05f;

		_shadowDistanceUsesMapDefault = true;
		_shadowDistance = 0.075f;

		_followsSunUsesMapDefault = true;
		_dropShadowsFollowSun = false;


    }
}
