/// <summary>
/// Handler signature for events that hand listeners one PresetSFX.
/// </summary>
public delegate void DrasavoSFXPresetEvent(PresetSFX s);
