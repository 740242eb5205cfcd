/*
 * Holds a named, ordered set of song entries tied to a pack and a creator. Changing the pack or
 * creator pushes the new value into every entry, and UpdatePaths rewrites each entry's file path
 * to point into the pack's folder. Playlists are equal when name, pack and creator all match, and
 * the hash is built from the same three strings.
 */
using System;
using UnityEngine;

[Serializable]
public class DrasavoPlaylist : LinkableContent {
    private string _name;
    private string _pack;
    private string _creator;

    /// <summary>
    /// OrderedSongs exposes this same instance, so edits made through it change the playlist
    /// directly.
    /// </summary>
    private KVPOrderedList<ContentItem> _songs;

    [field: NonSerialized]
    public event VoidEvent OnSongsChanged;

    public DrasavoPlaylist(string name, string pack = "", string creator = "") {
        _name = name;
        _pack = pack;
        _creator = creator;
        _songs = new KVPOrderedList<ContentItem>();
    }

    /// <summary>
    /// Copies only the name and re-adds the entries in their current order; pack and creator are
    /// left null.
    /// </summary>
    public DrasavoPlaylist(DrasavoPlaylist other) {
        _name = other._name;
        _songs = new KVPOrderedList<ContentItem>();
        foreach (var kvp in other._songs.Ordered) {
            _songs.AddEntry(kvp.Value);
        }
    }


    public string Name { get => _name; }
    public string Pack { get => _pack; }
    public string Creator { get => _creator; }



    public int SongCount { get => _songs.Count; }

    public void Rename(string name) { _name = name; }
    public void SetPack(string pack) {
        _pack = pack;
        // Every entry is viewed as MusicTrackInfo through As<T>, so all entries must support that
        // view.
        foreach (var kvp in _songs.Ordered) kvp.Value.As<MusicTrackInfo>().SetPack(pack);
    }
    public void SetCreator(string creator) {
        _creator = creator;
        foreach (var kvp in _songs.Ordered) kvp.Value.As<MusicTrackInfo>().SetCreator(creator);
    }

    public void UpdatePaths() {
        foreach(var kvp in _songs.Ordered) {
            // Swaps either of two fixed folder prefixes for Packs/ plus creator plus pack, leaving
            // out the creator for one hard-coded creator value. For example, creator "X" with pack
            // "Forest" turns MyAssets/a.ogg into Packs/XForest/a.ogg.
            kvp.Value.SetFilePath(kvp.Value.FilePath.Replace("MyAssets/", "Packs/" + (_creator == "Quavobex" ? "" : _creator) + _pack + "/"));
            kvp.Value.SetFilePath(kvp.Value.FilePath.Replace("QuavobexArkencore/", "Packs/" + (_creator == "Quavobex" ? "" : _creator) + _pack + "/"));
        }
    }


    public KVPOrderedList<ContentItem> OrderedSongs { get => _songs; private set { } }


    public static bool operator ==(DrasavoPlaylist s1, DrasavoPlaylist s2) {
        if (s1 is null) {
            if (s2 is null) return true;
            return false;
        }
        if (s2 is null) return false;

        // Song entries are ignored, so two playlists with different songs compare equal if these
        // three strings match.
        return (s1._name == s2._name) && (s1._pack == s2._pack) && (s1._creator == s2._creator);
    }

    public static bool operator !=(DrasavoPlaylist s1, DrasavoPlaylist s2) {
        return !(s1 == s2);
    }

    public override bool Equals(object obj) {
        if (obj is null || obj.GetType() != GetType()) return false;
        else return this == (DrasavoPlaylist)obj;
    }

    public override int GetHashCode() {
        // Because the strings are concatenated, equal playlists always produce equal hashes.
        return (_name + _pack + _creator).GetHashCode();
    }
}
