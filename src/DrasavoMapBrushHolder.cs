using System;

/// <summary>
/// A placed brush stroke on a map's terrain layer.
/// </summary>
[Serializable]
public class DrasavoMapBrushHolder : DrasavoMapTileBase
{
}
