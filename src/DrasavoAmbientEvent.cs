/// <summary>
/// Handler signature for events that hand listeners one AmbientEffect.
/// </summary>
public delegate void DrasavoAmbientEvent(AmbientEffect a);
