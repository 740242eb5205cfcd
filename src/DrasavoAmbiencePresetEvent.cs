/// <summary>
/// Handler signature for events that hand listeners one PresetAmbience.
/// </summary>
public delegate void DrasavoAmbiencePresetEvent(PresetAmbience a);
