/*
 * Holds the map-wide drop-shadow settings: an on/off flag, direction, size, distance, strength and
 * two sun-following flags, each with a setter and a getter. A new instance starts from the
 * constructor's values. On load, only the enabled flag gets a default before the saved values are
 * applied.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class MapDropShadowProperties
{
    bool _dropShadowFollowsSunNorthernHemisphere;
    bool _dropShadowsEnabled;
    /// <summary>
    /// Used as given; nothing here limits its range.
    /// </summary>
    int _dropShadowDirection = 215;
    float _dropShadowSize = 1.05f;
    float _dropShadowDistance = 0.075f;

    float _dropShadowStrength = 0.5f;
    bool _dropShadowFollowsSun = true;



    public MapDropShadowProperties()
    {
        _dropShadowsEnabled = true;
        _dropShadowDirection = 215;
        _dropShadowSize = 1.05f;
        _dropShadowDistance = 0.075f;
        // Overrides the field's 0.5 initializer, so a new instance starts at 0.36.
        _dropShadowStrength = 0.36f;
        _dropShadowFollowsSun = true;
        _dropShadowFollowsSunNorthernHemisphere = true;
    }

    public void SetDropShadowEnabled(bool val)
    {
        _dropShadowsEnabled = val;
    }

    public bool DropShadowsEnabled
    {
        get => _dropShadowsEnabled;
    }

    public void SetDropShadowDirection(int dir)
    {
        _dropShadowDirection = dir;
    }

    public void SetDropShadowSize(float size)
    {
        _dropShadowSize = size;
    }

    public void SetDropShadowDistance(float distance)
    {
        _dropShadowDistance = distance;
    }

    #region Getters
    public int DropShadowDirectionValue
    {
        get => _dropShadowDirection;
    }

    public float DropShadowDistance
    {
        get => _dropShadowDistance;
    }

    public float DropShadowSize
    {
        get => _dropShadowSize;
    }

    public void SetDropShadowStrength(float val)
    {
        _dropShadowStrength = val;
    }

    public float DropShadowStrength
    {
        get => _dropShadowStrength;
    }

    public void SetDropShadowFollowsSun(bool val)
    {
        _dropShadowFollowsSun = val;
    }

    public bool DropShadowFollowsSun
    {
        get => _dropShadowFollowsSun;
    }

    public void SetDropShadowFollowsSunNorthernHemisphere(bool val)
    {

        _dropShadowFollowsSunNorthernHemisphere = val;
    }

    public bool DropShadowFollowsSunNorthernHemisphere
    {
        get => _dropShadowFollowsSunNorthernHemisphere;
    }

    /// <summary>
    /// Initializers and the constructor do not run on load, so any other field missing from a save
    /// stays 0 or false. Only the enabled flag defaults to true here.
    /// </summary>
    [OnDeserializing]
    void SetDefaultValues(StreamingContext context)
    {
        _dropShadowsEnabled = true;
    }


    #endregion
}
