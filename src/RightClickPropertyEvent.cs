/// <summary>
/// A handler that takes one RightClickProperty and returns nothing.
/// </summary>
public delegate void RightClickPropertyEvent(RightClickProperty p);
