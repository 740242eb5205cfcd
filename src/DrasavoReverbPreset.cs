/*
 * Stores a named set of reverb parameters that mirror the fields of Unity's AudioReverbFilter. A
 * preset is built either from fixed starting values or by copying a live filter. The parameters
 * are public fields, while the name is set only in the constructors and read through Name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FullSerializer;
using System;

[System.Serializable]
public class DrasavoReverbPreset
{
    private string _name;
    public float _dryLevel;
    public float _room;
    public float _roomHF;
    public float _roomLF;
    public float _decayTime;
    public float _decayHFRatio;
    public float _reflectionLevel;
    public float _reflectionDelay;
    public float _reverbLevel;
    public float _reverbDelay;
    public float _hfReference;
    public float _lfReference;
    public float _diffusion;
    public float _density;

    /// <summary>
    /// Fixed starting values; every level except _reflectionLevel starts at 0.
    /// </summary>
    public DrasavoReverbPreset(string name)
    {
        _name = name;
        _dryLevel = 0.0f;
        _room = 0.0f;
        _roomHF = 0.0f;
        _roomLF = 0.0f;
        _decayTime = 3.53f;
        _decayHFRatio = 0.907f;
        _reflectionLevel = -10000.0f;
        _reflectionDelay = 0.0f;
        _reverbLevel = 0.0f;
        _reverbDelay = 0.040f;
        _hfReference = 5000.0f;
        _lfReference = 347.0f;
        _diffusion = 100.0f;
        _density = 100.0f;
    }

    /// <summary>
    /// Copies each filter parameter one to one, with reflectionsLevel and reflectionsDelay going
    /// into _reflectionLevel and _reflectionDelay. The filter is read directly, so it must not be
    /// null.
    /// </summary>
    public DrasavoReverbPreset(string name, AudioReverbFilter filter)
    {
        _name = name;
        _dryLevel = filter.dryLevel;
        _room = filter.room;
        _roomHF = filter.roomHF;
        _roomLF = filter.roomLF;
        _decayTime = filter.decayTime;
        _decayHFRatio = filter.decayHFRatio;
        _reflectionLevel = filter.reflectionsLevel;
        _reflectionDelay = filter.reflectionsDelay;
        _reverbLevel = filter.reverbLevel;
        _reverbDelay = filter.reverbDelay;
        _hfReference = filter.hfReference;
        _lfReference = filter.lfReference;
        _diffusion = filter.diffusion;
        _density = filter.density;
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }
}
