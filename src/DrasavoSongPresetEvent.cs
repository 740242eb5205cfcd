/// <summary>
/// Handler signature for events that hand listeners one PresetSong.
/// </summary>
public delegate void DrasavoSongPresetEvent(PresetSong s);
