/// <summary>
/// Callback that reports a product, whether it is a patch, and its version.
/// </summary>
public delegate void StringBoolStringEvent(string product, bool isPatch, string version);
