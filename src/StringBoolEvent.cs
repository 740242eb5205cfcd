/// <summary>
/// Callback that takes one string and one boolean flag.
/// </summary>
public delegate void StringBoolEvent(string s, bool b);
