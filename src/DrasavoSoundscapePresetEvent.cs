/// <summary>
/// Handler signature for events that hand listeners one SoundscapePreset.
/// </summary>
public delegate void DrasavoSoundscapePresetEvent(SoundscapePreset p);
