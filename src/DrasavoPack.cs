/*
 * Holds one content pack's metadata and its typed content lists, and offers add, lookup, delete
 * and copy-out members for each content type. Add methods skip items already in the list and then
 * raise the matching event, so listeners see each new item once. A name lookup that finds nothing
 * returns a fresh object that is not stored, except the typed tile lookup, which returns null.
 * After deserialization the pack stays full or, when the streaming context carries false, becomes
 * a preview whose songs, effects and tiles are dropped. Packs compare equal by name and creator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class DrasavoPack {

    private string _packName;
    private long _creationDate;
    private DrasavoImage _packImage;
    private List<Song> _songs;
    private List<SoundEffect> _soundEffects;
    private List<AmbientEffect> _ambientEffects;
    private List<DrasavoTile> _mapTiles;
    private List<SoundscapePreset> _soundscapePresets;
    private List<CartographerPreset> _tilePresets;
    private string _creator;
    private bool _official;

    /// <summary>
    /// Set only by OnDeserialized when the context is false; it marks that the song, effect and
    /// tile lists were discarded.
    /// </summary>
    private bool _previewPack;

    private List<DrasavoAnimatedTile> _mapAnimatedTIles;

    /// <summary>
    /// The events are left out of serialization, so subscribers are not written with the pack and
    /// the events are null after load; each Add method null-checks before raising.
    /// </summary>
    [field: NonSerialized]
    public event DrasavoSongEvent OnSongAdded;
    [field: NonSerialized]
    public event DrasavoAmbientEvent OnAmbientAdded;
    [field: NonSerialized]
    public event DrasavoSFXEvent OnSFXAdded;
    [field: NonSerialized]
    public event DrasavoSoundscapePresetEvent OnSoundscapePresetAdded;
    [field: NonSerialized]
    public event DrasavoTileEvent OnTileAdded;
    [field: NonSerialized]
    public event DrasavoCartographerPresetEvent OnCartographerPresetAdded;




    // Constructor for defining pack info later
    public DrasavoPack(string name, string user) {
        _packName = name;
        _creator = user;
        // Stored as a UTC file-time tick count in a long so it serializes as a plain number;
        // CreationDate converts it back.
        _creationDate = DateTime.Now.ToFileTimeUtc();
        _packImage = new DrasavoImage();
        _songs = new List<Song>();
        _soundEffects = new List<SoundEffect>();
        _ambientEffects = new List<AmbientEffect>();
        _mapTiles = new List<DrasavoTile>();
        _soundscapePresets = new List<SoundscapePreset>();
        _tilePresets = new List<CartographerPreset>();
        _previewPack = false;
    }

    public string Name {
        get { return _packName; }
        set { _packName = value; }
    }
    public DrasavoImage Image {
        get { return _packImage; }
        set { _packImage = value; }
    }
    public string User {
        get { return _creator; }
    }

    public string CreationDate {
        // Uses the current culture's short date pattern, so the text differs between machine
        // locales.
        get { return DateTime.FromFileTimeUtc(_creationDate).ToShortDateString(); }
    }

    public int AllContentCount {
        // The content counts go through the null-safe accessors, so a preview pack reports 0 for
        // them; the two preset lists are read directly because the constructor and OnDeserialized
        // always create them.
        get { return SongCount + SFXCount + AmbientCount + TileCount + _soundscapePresets.Count + _tilePresets.Count; }
    }



    // Contained content accessors
    public int SongCount {
        get { if (_songs != null) return _songs.Count; else return 0; }
    }
    public int SFXCount {
        get { if (_soundEffects == null) return 0; else return _soundEffects.Count; }
    }
    public int AmbientCount {
        get { if (_ambientEffects == null) return 0; else return _ambientEffects.Count; }
    }
    public int TileCount {
        get { if (_mapTiles == null) return 0; else return _mapTiles.Count; }
    }
    public void SetOfficial(bool official) {
        _official = official;
    }
    public void SetCreator(string creator) {
        _creator = creator;
    }

    public bool Official { get { return _official; } }


    // Individual Content Setters and Getters
    public void AddSong(Song s) {
        // Contains uses the element type's equality, so an item equal to one already present is
        // neither added again nor announced.
        if (!_songs.Contains(s)) {
            _songs.Add(s);
            if (OnSongAdded != null) OnSongAdded(s);
        }
    }
    public Song GetSong(string name) {
        foreach (Song song in _songs) if (song.Name == name) return song;
        // If nothing matches, this returns a new Song built from this pack's name and creator that
        // is not added to the list, so callers always get a non-null object.
        return new Song(_packName, name, _creator);
    }
    public Song GetSong(string name, string artist) {
        // Both the exact name and the artist check must pass; a miss falls back the same way as
        // the name-only overload.
        foreach (Song song in _songs) if (song.Name == name && song.Artists.Contains(artist)) return song;
        return new Song(_packName, name, _creator);
    }
    public void DeleteSong(Song s) {
        // The song is removed from the list before its raw data and audio clips are released; this
        // needs a full pack, because on a preview _songs is null.
        _songs.Remove(s);
        s.DeleteRAWS();
        s.RemoveAudioClips();
        s = null;
    }

    public List<Song> AllSongs {
        // Returns a copy of the list so callers can change it without touching the pack, but the
        // songs in it are the same objects.
        get { return new List<Song>(_songs.ToArray()); }
    }




    public void AddAmbient(AmbientEffect a) {
        if (!_ambientEffects.Contains(a)) {
            _ambientEffects.Add(a);
            if (OnAmbientAdded != null) OnAmbientAdded(a);
        }
    }
    public AmbientEffect GetAmbient(string name) {
        foreach (AmbientEffect ambient in _ambientEffects) if (ambient.Name == name) return ambient;
        // A miss yields an unstored effect named after the request and attributed to this pack and
        // creator.
        return new AmbientEffect(name, _packName, _creator);
    }
    public void DeleteAmbient(AmbientEffect s) {
        _ambientEffects.Remove(s);
        s.DeleteRAWS();
        s.RemoveAudioClips();
        s = null;
    }

    public List<AmbientEffect> AllAmbient {
        get { return new List<AmbientEffect>(_ambientEffects.ToArray()); }
    }


    public void AddSFX(SoundEffect s) {
        if (!_soundEffects.Contains(s)) {
            _soundEffects.Add(s);
            if (OnSFXAdded != null) OnSFXAdded(s);
        }
    }
    public SoundEffect GetSFX(string name) {
        foreach (SoundEffect sfx in _soundEffects) if (sfx.Name == name) return sfx;
        return new SoundEffect(name, _packName, _creator);
    }
    /// <summary>
    /// Like the other delete methods, this needs a full pack, because a preview's effect list is
    /// null.
    /// </summary>
    public void DeleteSFX(SoundEffect s) {
        _soundEffects.Remove(s);
        s.DeleteRAWS();
        s.RemoveAudioClips();
        s = null;
    }

    public List<SoundEffect> AllSFX {
        get { return new List<SoundEffect>(_soundEffects.ToArray()); }
    }

    // Soundscape
    public void AddSoundscapePreset(SoundscapePreset s) {
        if (!_soundscapePresets.Contains(s)) {
            _soundscapePresets.Add(s);
            if (OnSoundscapePresetAdded != null) OnSoundscapePresetAdded(s);
        }
    }
    public SoundscapePreset GetSoundscapePreset(string name) {
        foreach (SoundscapePreset preset in _soundscapePresets) if (preset.Name == name) return preset;
        // The fallback preset carries only the name and is not added to the pack.
        return new SoundscapePreset(name);
    }
    public void DeleteSoundscapePreset(SoundscapePreset s) {
        _soundscapePresets.Remove(s);
        s = null;
    }

    public List<SoundscapePreset> AllSoundscapePresets {
        get { return new List<SoundscapePreset>(_soundscapePresets.ToArray()); }
    }


    public void AddTile(DrasavoTile s) {
        if (!_mapTiles.Contains(s)) {
            _mapTiles.Add(s);
            if (OnTileAdded != null) OnTileAdded(s);
        }
    }
    public DrasavoTile GetDrasavoTile(string name, DrasavoTile.TileType tileType) {

        foreach (DrasavoTile tile in _mapTiles) if (tile.Name == name && tile.Type == tileType) return tile;

        // Unlike the other lookups, a miss here returns null, so callers must check for it.
        return null;
    }
    public DrasavoTile GetDrasavoTile(string name, string pack) { // More accessible method because you're probably pulling from another pack

        // Matches on the tile's own Pack value, so tiles recorded under another pack name can be
        // found in this pack.
        foreach (DrasavoTile tile in _mapTiles) if (tile.Name == name && tile.Pack == pack) return tile;

        // A miss builds an unstored Object-type tile attributed to the requested pack and this
        // pack's creator.
        return new DrasavoTile(pack, name, _creator, DrasavoTile.TileType.Object);
    }

    public void DeleteDrasavoTile(DrasavoTile s) {
        _mapTiles.Remove(s);
        s.ClearTile();
        s = null;
    }

    public List<DrasavoTile> AllDrasavoTiles {
        // Unlike the other copy-out properties, this one checks for null and returns an empty list
        // on a preview pack.
        get { if (_mapTiles == null) return new List<DrasavoTile>(); return new List<DrasavoTile>(_mapTiles.ToArray()); }
    }





    public void AddCartographerPreset(CartographerPreset s) {
        if (!_tilePresets.Contains(s)) {
            _tilePresets.Add(s);
            if (OnCartographerPresetAdded != null) OnCartographerPresetAdded(s);
        }
    }
    public CartographerPreset GetCartographerPreset(string name) {
        foreach (CartographerPreset preset in _tilePresets) if (preset.Name == name) return preset;
        // The fallback is built from this pack's name and creator, and
        // is not stored.
        return new CartographerPreset(_packName, name, _creator);
    }
    public void DeleteCartographerPreset(CartographerPreset s) {
        _tilePresets.Remove(s);
        s = null;
    }

    public List<CartographerPreset> AllCartographerPresets {
        get {
            List<CartographerPreset> temp = new List<CartographerPreset>();
            // Presets with no tiles are filtered out, so this list can be shorter than the stored
            // list counted in AllContentCount.
            foreach (CartographerPreset preset in _tilePresets) if (preset.Tiles.Count > 0) temp.Add(preset);
            return temp;
        }
    }


    // Below are deserialize/compare.

    [System.Runtime.Serialization.OnDeserialized]
    public void OnDeserialized(System.Runtime.Serialization.StreamingContext context) {
        // This list is always cleared on load.
        _mapAnimatedTIles = null;

        // Creates any of these lists missing from the serialized data, so later code can rely on
        // them being non-null.
        if (_songs == null) _songs = new List<Song>();
        if (_soundscapePresets == null) _soundscapePresets = new List<SoundscapePreset>();
        if (_tilePresets == null) _tilePresets = new List<CartographerPreset>();


        // A null context keeps the full content. Otherwise the context must be a boxed bool, and
        // false turns the pack into a preview. For example, a StreamingContext whose Context is
        // false drops songs, effects and tiles but keeps the presets, name, creator and image.
        if (context.Context != null && !(bool)context.Context) {
            foreach (Song song in _songs) {
                // Each song releases its raw data before the list reference is dropped.
                song.DeleteRAWS();
            }
            _previewPack = true;

            _songs = null;
            _soundEffects = null;
            _ambientEffects = null;
            _mapTiles = null;
        }
    }



    public static bool operator ==(DrasavoPack pack1, DrasavoPack pack2) {
        if (pack1 is null) {
            if (pack2 is null) return true;
            return false;
        }
        if (pack2 is null) return false;

        // Content, image, date and official flag are ignored, so two packs with the same name and
        // creator are equal.
        return (pack1._packName == pack2._packName) && (pack1._creator == pack2._creator);
    }

    public static bool operator !=(DrasavoPack pack1, DrasavoPack pack2) {
        return !(pack1 == pack2);
    }

    public override bool Equals(object obj) {
        // The runtime types must match exactly, so a subclass instance never equals a base
        // instance through Equals.
        if (obj is null || obj.GetType() != GetType()) return false;
        else return this == (DrasavoPack)obj;
    }
    public override int GetHashCode() {
        return Tuple.Create(_packName, _creator).GetHashCode();
    }
}
