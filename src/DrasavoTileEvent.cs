/// <summary>
/// Handler signature for events that hand listeners one DrasavoTile.
/// </summary>
public delegate void DrasavoTileEvent(DrasavoTile t);
