/// <summary>
/// Handler signature for events that carry one float value.
/// </summary>
public delegate void FloatEvent(float v);
