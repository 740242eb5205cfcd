/// <summary>
/// Handler signature for events that hand listeners one CartographerPreset.
/// </summary>
public delegate void DrasavoCartographerPresetEvent(CartographerPreset p);
