/// <summary>
/// Callback that takes a single string value.
/// </summary>
public delegate void StringEvent(string value);
