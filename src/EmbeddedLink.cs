using System;

/// <summary>
/// A link embedded in a map. Maps add, remove and swap these by reference.
/// </summary>
[Serializable]
public class EmbeddedLink
{
}
