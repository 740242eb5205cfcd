/// <summary>
/// Handler signature for events that hand listeners one SoundEffect.
/// </summary>
public delegate void DrasavoSFXEvent(SoundEffect s);
