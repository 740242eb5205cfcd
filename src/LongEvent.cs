/// <summary>
/// Handler signature for events that carry one long value.
/// </summary>
public delegate void LongEvent(long v);
