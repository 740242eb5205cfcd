/*
 * Holds an ambient sound preset's settings as read-only values, compares presets by their
 * inherited tile identity fields, and fills in a default active time window when older saved data
 * is deserialized.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class DrasavoTilePresetAmbiencePreset : DrasavoTilePresetContentLink
{
    bool _locational;
    float _radius;
    float _falloffRadius;
    float _volume;
    /// <summary>
    /// The active window defaults to 0 through 1 through the deserialization hook below.
    /// </summary>
    float _activeTimeMin;
    float _activeTimeMax;
    bool _playWhenHidden = true;

    // Constructor
    public DrasavoTilePresetAmbiencePreset(ContentItem content) : base(content.As<DrasavoTilePresetBase>(), false) { }

    // Getters
    public bool Locational { get { return _locational; } }
    public float Radius { get { return _radius; } }
    public float FalloffRadius { get { return _falloffRadius; } }
    public float Volume { get { return _volume; } }
    public bool PlayWhileHidden { get { return _playWhenHidden; } }
    public float ActiveTimeMin { get { return _activeTimeMin; } }
    public float ActiveTimeMax { get { return _activeTimeMax; } }

    // Equals
    public static bool operator ==(DrasavoTilePresetAmbiencePreset s1, DrasavoTilePresetAmbiencePreset s2)
    {
        // Two nulls are equal, and a single null is not.
        if (s1 is null) return s2 is null;
        if (s2 is null) return false;
        return s1._name == s2._name && s1._tileName == s2._tileName && s1._tilePack == s2._tilePack && s1._tileCreator == s2._tileCreator && s1._tileType == s2._tileType && s1._category == s2._category && s1._sortingOrder == s2._sortingOrder && s1._position == s2._position;
    }
    public static bool operator !=(DrasavoTilePresetAmbiencePreset s1, DrasavoTilePresetAmbiencePreset s2)
    {
        return !(s1 == s2);
    }
    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        // Only this exact type or exactly DrasavoTilePresetBase can compare equal, so subclasses
        // of either return false.
        if (obj.GetType() != GetType() && obj.GetType() != typeof(DrasavoTilePresetBase)) return false;
        // Casting both sides makes the compiler choose the base type's == instead of this class's
        // operator.
        if (obj.GetType() == typeof(DrasavoTilePresetBase)) return (DrasavoTilePresetBase)this == (DrasavoTilePresetBase)obj;
        return this == (DrasavoTilePresetAmbiencePreset)obj;
    }
    public override int GetHashCode()
    {
        // This leaves out _position, which == also checks, so presets that compare equal still
        // share a hash.
        return (_name + _tileName + _tilePack + _tileCreator + _tileType.ToString() + _category.ToString() + _sortingOrder.ToString()).GetHashCode();
    }

    // serialization compatibility
    [OnDeserializing]
    public void EnsureDefaultVariablesInherited(StreamingContext context)
    {
        // These run before stored values are applied, so saves without these fields keep 0 and 1,
        // while newer saves overwrite them.
        _activeTimeMin = 0f;
        _activeTimeMax = 1f;
    }
}
