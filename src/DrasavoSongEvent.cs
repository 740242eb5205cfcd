/// <summary>
/// Handler signature for events that hand listeners one Song.
/// </summary>
public delegate void DrasavoSongEvent(Song s);
