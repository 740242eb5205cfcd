/*
 * Holds one map's saved state: descriptive metadata, the placed tiles, bookmarks, fog-of-war
 * chunks, grid, fog, lighting and player-view options, embedded links and imported tile presets. A
 * new map is filled in by the constructor. A loaded map first gets defaults from SetDefaultValues,
 * then its stored fields are applied, and then EnsureLegacySupport repairs it. Tile, link and
 * bookmark mutators set the non-serialized _unsavedChanges flag, which autosave reads through
 * UnsavedChanges. Setters such as SetName, SetPack and UpdateLink do not set that flag. Several
 * accessors return the live lists, so callers that change those lists also leave the flag alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using notesparticles;
using FoW;
using UnityEngine.UI;
using System;
using System.Runtime.Serialization;
using Parabox.Stl;
using Dummiesman;
using System.IO;
using System.Linq;

[Serializable]
public class DrasavoMapUpgrade
{
    #region General Data

    //General Data
    private string _name;
    private string _pack;
    private string _packCreator;
    /// <summary>
    /// Stored as the decimal string of DateTime.ToFileTime, the same format as _creationDate, so
    /// CreationDate can parse it back.
    /// </summary>
    private string _lastModifiedDate;
    private string _creator;
    private string _creationDate;
    private string _description;
    private bool _canBeCommercialized;
    //Tiles
    private List<DrasavoMapTileUpgradeBase> _tiles = new List<DrasavoMapTileUpgradeBase>();
    //Map Properties
    private MapDropShadowProperties _dropShadow = null;
    //Linked soundscape presets
    private SoundscapePreset[] _linkedPresets = new SoundscapePreset[3]; // Env, Day, Ngt
    #endregion

    //Map Info
    //Time of day
    private float _timeOfDay = 0.5f;
    //Bookmarks
    private List<MapBookmark> _bookmarks = null;
    //Fog of war data
    private Dictionary<int, List<FogOfWarChunk>> _fogLevelDataFull = new Dictionary<int, List<FogOfWarChunk>>();
    //Grid Options
    private MapOptions.GridType _gridType;
    /// <summary>
    /// On load, EnsureLegacySupport turns a None value into Full and sets _gridEnabled false.
    /// </summary>
    private MapOptions.GridDisplay _gridDisplay;
    private float _gridTransparency;
    private float _gridColourR = 0;
    private float _gridColourG = 0;
    private float _gridColourB = 0;
    private bool _gridBelowObjects = true;
    //Background
    private SVector3 _backgroundColour;
    //Fog options
    private bool _fogEnabled = false;
    /// <summary>
    /// The initializer gives BrushVision, but a deserialized map without this field gets
    /// BrushExplore from SetDefaultValues.
    /// </summary>
    private FogOfWarOptions.FogMode _fogMode = FogOfWarOptions.FogMode.BrushVision;
    private bool _fogPersists = true;
    private SVector3 _fogColour;
    //Player map view rotation
    private float _mapRotation;
    //Embedded Text Objects
    private List<EmbeddedLink> _embeddedLinks = new List<EmbeddedLink>();
    //Layers managed in order in list
    private bool _layersInOrder;
    //imported tiles for this map
    private Dictionary<DrasavoTileUpgrade, List<DrasavoTilePresetBase>> _importedTiles = new Dictionary<DrasavoTileUpgrade, List<DrasavoTilePresetBase>>();
    //Map Options
    private bool _useCustomAmbienceColour;
    private SVector3 _customAmbientColour;
    private bool _useCustomLightIntensity;
    private float _customLightIntensity;
    //Fow World Options
    private bool _multilevelMap;
    //Player Display Options
    private SVector2 _playerScreenLocation;
    private float _playerScreenSize;
    /// <summary>
    /// Holds the last UID handed out. NextUID pre-increments it, so a fresh map's first UID is 1.
    /// </summary>
    private long _nextUID;
    //Hide old data
    private bool _gridEnabled;
    private string _playerSplashScreen;
    //Unsaved for auto-saving
    [NonSerialized]
    private bool _unsavedChanges;
    //Player follows DM token
    private long _playerMapFollowUID = -1;
    
    /// <summary>
    /// Constructor for map with name
    /// </summary>
    /// <param name="mapName"></param>
    public DrasavoMapUpgrade(string mapName)
    {
        //Name and data is set locally, creation date and editing details are added
        _name = mapName;
        //Create tile list
        _tiles = new List<DrasavoMapTileUpgradeBase>();
        _linkedPresets = new SoundscapePreset[3];

        // The dictionary must exist before SetDefaultFogData adds level 0 to it.
        _fogLevelDataFull = new Dictionary<int, List<FogOfWarChunk>>();
        //Initialise all fog masks
        SetDefaultFogData();
        _bookmarks = new List<MapBookmark>();
        // Every new map starts with one bookmark named exactly "StartPoint" at the origin.
        // StartPoint, StartPointBookmark and EnsureLegacySupport all find it by that name.
        _bookmarks.Add(new MapBookmark("StartPoint", Vector2.zero, 0));
        _creator = AccountManager.currentUser;

        _gridEnabled = true;

        // New maps get 0.33. A map loaded without this field gets 1 from SetDefaultValues instead.
        _gridTransparency = 0.33f;
        _embeddedLinks = new List<EmbeddedLink>();
        _importedTiles = new Dictionary<DrasavoTileUpgrade, List<DrasavoTilePresetBase>>();
        _unsavedChanges = false;
        // A Windows file time counts 100-nanosecond ticks in UTC, and CreationDate converts it to
        // a local date for display.
        _creationDate = DateTime.Now.ToFileTime().ToString();
        _lastModifiedDate = DateTime.Now.ToFileTime().ToString();
        _backgroundColour = SVector3.FromColor(new Color(0.2784314f, 0.2784314f, 0.2784314f, 1));
        _dropShadow = new MapDropShadowProperties();
        _useCustomAmbienceColour = false;
        _customAmbientColour = new SVector3(1, 1, 1);
        _useCustomLightIntensity = false;
        _customLightIntensity = 0.5f;
        _nextUID = 0;
        _playerMapFollowUID = -1;
    }

    /// <summary>
    /// Updates the map last modified string to the current time
    /// </summary>
    public void UpdateLastModified()
    {
        //Set the last modified date to now
        _lastModifiedDate = DateTime.Now.ToFileTime().ToString();
    }

    /// <summary>
    /// Creates fog level 0 with four 512 by 512 chunks at (-1,-1), (-1,0), (0,-1) and (0,0), with
    /// every byte set to 255. Call it only while key 0 is absent, because Dictionary.Add throws on
    /// a duplicate key.
    /// </summary>
    private void SetDefaultFogData()
    {
        _fogLevelDataFull.Add(0,new List<FogOfWarChunk>());

        FogOfWarChunk data1 = new FogOfWarChunk();
        // Level 0 has just been added, so Count is 1 and the z coordinate is -(1 + 10) = -11 for
        // all four chunks.
        data1.coordinate = new Vector3i(-1, -1, -(_fogLevelDataFull.Count + 10));
        data1.fogData = new byte[512 * 512];
        FogOfWarChunk data2 = new FogOfWarChunk();
        data2.coordinate = new Vector3i(-1, 0, -(_fogLevelDataFull.Count + 10));
        data2.fogData = new byte[512 * 512];
        FogOfWarChunk data3 = new FogOfWarChunk();
        data3.coordinate = new Vector3i(0, -1, -(_fogLevelDataFull.Count + 10));
        data3.fogData = new byte[512 * 512];
        FogOfWarChunk data4 = new FogOfWarChunk();
        data4.coordinate = new Vector3i(0, 0, -(_fogLevelDataFull.Count + 10));
        data4.fogData = new byte[512 * 512];

        // One loop fills all four buffers, which works because each holds the same 262,144 bytes.
        for (int i = 0; i < data1.fogData.Length; i++)
        {
            data1.fogData[i] = 255;
            data2.fogData[i] = 255;
            data3.fogData[i] = 255;
            data4.fogData[i] = 255;
        }

        _fogLevelDataFull[0].Add(data1);
        _fogLevelDataFull[0].Add(data2);
        _fogLevelDataFull[0].Add(data3);
        _fogLevelDataFull[0].Add(data4);
    }

    #region Map Accessors
    /// <summary>
    /// Map name
    /// </summary>
    public string Name
    {
        get { return _name; }
    }

    public string Pack
    {
        get { return _pack; }
    }

    public string PackCreator
    {
        get { return _packCreator; }
    }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetPackCreator(string creator)
    {
        _packCreator = creator;
    }

    /// <summary>
    /// Rewrites each tile's tile path, content-link path and ambience path by replacing every
    /// "MyAssets" with "Packs/" plus packString. For example, "MyAssets/Trees/oak.png" with
    /// packString "Forest" becomes "Packs/Forest/Trees/oak.png". Null tiles and tiles without
    /// TileInfo are skipped.
    /// </summary>
    public void UpdateRelativePaths(string packString)
    {
        foreach(DrasavoMapTileUpgradeBase tile in _tiles)
        {
            if (tile == null) continue;
            if (tile.TileInfo == null) continue;


            if(!string.IsNullOrEmpty(tile.TileInfo.TilePath))
                tile.TileInfo.SetTilePath(tile.TileInfo.TilePath.Replace("MyAssets", "Packs/" + packString));
            if (tile.TileInfo is DrasavoTilePresetContentLink)
            {
                ((DrasavoTilePresetContentLink)tile.TileInfo).SetContentPath(((DrasavoTilePresetContentLink)tile.TileInfo).ContentPath.Replace("MyAssets", "Packs/" + packString));
            }
            if(!string.IsNullOrEmpty(tile.TileInfo.Ambience.Path))
                tile.TileInfo.Ambience.SetPath(tile.TileInfo.Ambience.Path.Replace("MyAssets", "Packs/" + packString));
        }
    }

    /// <summary>
    /// Map Last Modified time
    /// </summary>
    public string LastModified
    {
        get { return _lastModifiedDate; }
    }

    /// <summary>
    /// Map creator username
    /// </summary>
    public string Creator
    {
        get { return _creator; }
    }

    /// <summary>
    /// Map Description
    /// </summary>
    public string Description
    {
        get { return _description; }
    }

    /// <summary>
    /// Flag used in autosave to check if changes have been made
    /// </summary>
    public bool UnsavedChanges
    {
        get { return _unsavedChanges; }
    }
    
    public bool CanBeCommercialized
    {
        get { return _canBeCommercialized; }
    }

    /// <summary>
    /// Returns the creation date as a file time if possible, unknown if not. Converts file time to DateTime format
    /// </summary>
    public string CreationDate
    {
        //Return creation as string 
        get
        {
            // Null or empty gives "Unknown". A numeric string is read as a file time and shown as
            // a local short date. Any other text is returned unchanged.
            if (string.IsNullOrEmpty(_creationDate))
            {
                //result date is null
                return "Unknown";
            }
            else
            {
                long time;
                if (long.TryParse(_creationDate, out time))
                {
                    //Parsed into UTC time, converts to local time
                    //Convert file time to date time to string
                    return DateTime.FromFileTime(time).ToShortDateString();
                }
                //Not a file time, return the stored string
                return _creationDate;
            }
        }
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }
    #endregion

    #region Tile Accessors + Mutators
    /// <summary>
    /// Check to ensure that tiles isn't null
    /// </summary>
    private void TilesCheck()
    {
        //If tiles is not initialised, create new tile list
        if (_tiles == null)
        {
            // Deserialization does not run constructors or field initializers, so _tiles can be
            // null when the stored data lacks it.
            _tiles = new List<DrasavoMapTileUpgradeBase>();
        }
    }
    /// <summary>
    /// Add an Drasavo Map Tile to the list
    /// </summary>
    /// <param name="tile"></param>
    public void AddTile(DrasavoMapTileUpgradeBase tile)
    {
        //Ensure tiles is constructed
        TilesCheck();
        //Add tile to tiles
        _tiles.Add(tile);
        // AddTile accepts null, which is why readers such as AllContentDirectlyNoNull and
        // UpdateRelativePaths skip null entries.
        _unsavedChanges = true;
    }
    /// <summary>
    /// Remove an Drasavo Map Tile from the list
    /// </summary>
    /// <param name="tile"></param>
    public void RemoveTile(DrasavoMapTileUpgradeBase tile)
    {
        // A null tile returns before the flag is set.
        if (tile == null) return;
        //Ensure tiles is constructed
        TilesCheck();
        //Remove tile from tiles
        _tiles.Remove(tile);
        // The flag is set even when the tile was not in the list, because the result of Remove is
        // ignored.
        _unsavedChanges = true;
    }

    public void ClearNonexistantTiles()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
        // Tiles whose MyObject is null are dropped.
        for(int i = _tiles.Count-1; i >= 0; i--)
        {
            if (_tiles[i].MyObject == null)
            {
                _tiles.RemoveAt(i);
            }
        }
    }
    #endregion
    #region Map Property Accessors + Mutators

    /// <summary>
    /// Accessors for linked soundscape presets
    /// </summary>
    public void SetSoundscapePreset(SoundscapePreset preset, int presetType)
    {
        // The array has three slots, so a presetType outside 0 to 2 throws
        // IndexOutOfRangeException.
        _linkedPresets[presetType] = preset;
    }
    #endregion

    public void AddEmbeddedLink(EmbeddedLink link)
    {
        _embeddedLinks.Add(link);
        _unsavedChanges = true;
        Debug.Log("UNsaved changes called");
    }

    public void RemoveEmbeddedLink(EmbeddedLink link)
    {
        _embeddedLinks.Remove(link);
        _unsavedChanges = true;
        Debug.Log("UNsaved changes called");
        
    }

    public void UpdateLink(EmbeddedLink oldLink, EmbeddedLink newLink)
    {
        _embeddedLinks.Remove(oldLink);
        // The new link is appended at the end rather than at the old link's position. If oldLink
        // is absent, newLink is still added.
        _embeddedLinks.Add(newLink);
    }

    public List<EmbeddedLink> EmbeddedLinks
    {
        get {
            // Returns the live list, so changes made through it do not set the unsaved-changes
            // flag.
            return _embeddedLinks;
        }
    }

    public int TileCount
    {
        get
        {
            return _tiles.Count;
        }
    }

    public List<DrasavoMapTileUpgradeBase> LockedTiles
    {
        get
        {
            // Built fresh on each read. It includes only tiles whose TileInfo is Locked and whose
            // MyObject is set.
            List<DrasavoMapTileUpgradeBase> lockedTiles = new List<DrasavoMapTileUpgradeBase>();
            foreach(DrasavoMapTileUpgradeBase tile in _tiles)
            {
                if (tile.TileInfo.Locked && tile.MyObject != null)
                    lockedTiles.Add(tile);
            }
            return lockedTiles;
        }
    }

    public void AddEmbeddedTile(DrasavoTileUpgrade tile, DrasavoTilePresetBase preset)
    {
        // Groups presets under their imported tile and creates the list on first use. The same
        // preset can be added twice.
        if (_importedTiles.ContainsKey(tile))
        {
            _importedTiles[tile].Add(preset);
        }
        else
        {
            _importedTiles.Add(tile, new List<DrasavoTilePresetBase>());
            _importedTiles[tile].Add(preset);
        }
    }

    public void AddEmbeddedTile(DrasavoTilePresetBase preset)
    {
        // Adds the preset to every imported tile whose list already holds a preset with the same
        // base tile, so it may join several lists or none. Adding to a value list is allowed here
        // because the dictionary itself is not modified during the enumeration of Keys.
        foreach (DrasavoTileUpgrade tile in _importedTiles.Keys)
        {
            bool hasBaseTile = false;

            foreach (DrasavoTilePresetBase tilePreset in _importedTiles[tile])
            {
                if (tilePreset.SameBaseTile(preset))
                {
                    hasBaseTile = true;
                    break;
                }
            }
            if (hasBaseTile)
            {
                _importedTiles[tile].Add(preset);
            }
        }
    }

    public void RemoveEmbeddedTile(DrasavoTilePresetBase preset)
    {
        DrasavoTileUpgrade deleteTile = null;

        // Only the first list that holds the preset loses it.
        foreach (DrasavoTileUpgrade tile in _importedTiles.Keys)
        {
            if (_importedTiles[tile].Contains(preset))
            {
                _importedTiles[tile].Remove(preset);
                deleteTile = tile;
                break;
            }
        }

        // The emptied key is removed after the loop, because removing a key while enumerating Keys
        // would throw InvalidOperationException.
        if(deleteTile != null)
        {
            if (_importedTiles[deleteTile].Count == 0)
                _importedTiles.Remove(deleteTile);
        }
    }

    #region Bookmarks

    public void AddBookmark(MapBookmark bookmark)
    {
        _bookmarks.Add(bookmark);
        _unsavedChanges = true;
    }

    public void RemoveBookmark(MapBookmark bookmark)
    {
        _bookmarks.Remove(bookmark);
        _unsavedChanges = true;
    }

    public List<MapBookmark> Bookmarks
    {
        // Returns a new list sorted by Name, so adding to or removing from it leaves _bookmarks
        // unchanged. Use AddBookmark and RemoveBookmark instead.
        get { return _bookmarks.OrderBy(x => x.Name).ToList(); }
        private set { }
    }

    public MapBookmark StartPointBookmark
    {
        get
        {
            foreach (MapBookmark bookmark in _bookmarks)
            {
                if (bookmark.Name == "StartPoint")
                    return bookmark;
            }
            // With no stored StartPoint, a new origin bookmark is returned, and it is not added to
            // _bookmarks.
            return new MapBookmark("StartPoint", new Vector2(0,0), 0);
        }
    }

    public Vector2 StartPoint
    {
        get { foreach (MapBookmark bookmark in _bookmarks)
            {
                if (bookmark.Name == "StartPoint")
                    return bookmark.Position;
            }
            return Vector2.zero;
        }
    }

    public long NextUID
    {
        get
        {
            // Each read advances the counter, so even reading it for logging uses up a UID.
            return ++_nextUID;
        }
    }

    #endregion

    #region MapTileProperty
    /// <summary>
    /// Get map tile for refactored movement
    /// </summary>
    /// <param name="uID"></param>
    /// <returns></returns>
    public DrasavoMapTileUpgradeBase GetMapTileForUID(long uID)
    {
        for (int i = 0; i < _tiles.Count; i++)
        {
            if (_tiles[i] == null)
                continue;
            if (_tiles[i].TileInfo == null)
                continue;
        }
        return null;
    }

    public string PlayerSplashScreen
    {
        get
        {
            return _playerSplashScreen;
        }
    }

    public void SetPlayerSplashScreen(string path)
    {
        _playerSplashScreen = path;
    }

    public List<DrasavoMapTileUpgradeBase> AllTilesPlaced
    {
        get
        {
            SortedList<int, DrasavoMapTileUpgradeBase> sortedTiles = new SortedList<int, DrasavoMapTileUpgradeBase>();

            // Tiles off the terrain layer sort first (false before true), then tiles sort by
            // SortingOrder. A null TileInfo is given 100000 and skipped below. This order only
            // decides which tile keeps a contested key, because SortedList reorders everything by
            // key.
            foreach (DrasavoMapTileUpgradeBase contentTile in _tiles.OrderBy(x => x.TileInfo != null && x.TileInfo.OnTerrainLayer).ThenBy(x => x.TileInfo == null ? 100000 : x.TileInfo.SortingOrder))
            {
                if (contentTile.TileInfo == null) continue;

                if (!sortedTiles.ContainsKey(contentTile.TileInfo.SortingOrder))
                {
                    sortedTiles.Add(contentTile.TileInfo.SortingOrder, contentTile);
                }
                else
                {
                    // On a collision the key moves up to the next free value. For orders 5, 5, 6,
                    // the first tile takes 5, the second moves to 6, and the third finds 6 taken
                    // and moves to 7.
                    int stageTwoSortingOrder = contentTile.TileInfo.SortingOrder;
                    while (sortedTiles.ContainsKey(stageTwoSortingOrder))
                    {
                        stageTwoSortingOrder++;
                    }

                    sortedTiles.Add(stageTwoSortingOrder, contentTile);
                }
            }

            List<DrasavoMapTileUpgradeBase> sortedList = new List<DrasavoMapTileUpgradeBase>();
            foreach (DrasavoMapTileUpgradeBase value in sortedTiles.Values)
            {
                sortedList.Add(value);
            }

            return sortedList;
        }
    }

    public List<DrasavoMapTileUpgradeBase> AllContentDirectly
    {
        get
        {
            // Returns the live list, which may hold null entries or tiles without TileInfo.
            return _tiles;
        }
    }

    public List<DrasavoMapTileUpgradeBase> AllContentDirectlyNoNull
    {
        get
        {
            List<DrasavoMapTileUpgradeBase> contents = new List<DrasavoMapTileUpgradeBase>();
            for (int i = 0; i < _tiles.Count; i++)
            {
                if (_tiles[i] == null) continue;
                if (_tiles[i].TileInfo == null) continue;

                contents.Add(_tiles[i]);
            }
            return contents;
        }
    }
    #endregion

    #region Map Property Mutators

    /// <summary>
    /// Flags unsaved changes when a position or radius is given
    /// </summary>
    private void SetUnsavedChanges(Vector2 pos, float radius = 0, int mapLevel = 0)
    {
        //Only a non-zero position or radius counts as a change
        if(pos != Vector2.zero || radius != 0)
        {
            _unsavedChanges = true;
        }
    }

    public void SetUnsavedChanges()
    {
        _unsavedChanges = true;
    }

    /// <summary>
    /// Default values for serialized variables (for backwards compatibility)
    /// </summary>
    /// <param name="context"></param>
    [OnDeserializing]
    void SetDefaultValues(StreamingContext context)
    {
        // OnDeserializing runs before any stored field is applied, so these values survive only
        // for fields absent from the stored data.
        Debug.Log("Default values setting");
        _timeOfDay = 0.5f;
        _linkedPresets = new SoundscapePreset[3];
        _gridEnabled = true;
        _gridColourR = 0;
        _gridColourG = 0;
        _gridColourB = 0;
        _gridTransparency = 1f;
        _gridType = MapOptions.GridType.Square;
        _gridDisplay = MapOptions.GridDisplay.Full;
        _fogEnabled = false;
        _unsavedChanges = false;
        _fogPersists = true;
        // _fogPersists was just set true, so this always picks BrushExplore.
        _fogMode = _fogPersists ? FogOfWarOptions.FogMode.BrushExplore : FogOfWarOptions.FogMode.BrushVision;
        _fogColour = new SVector3(0, 0, 0);
        _gridBelowObjects = true;
        _useCustomAmbienceColour = false;
        _customAmbientColour = new SVector3(1f, 1f, 1f);
        _useCustomLightIntensity = false;
        _customLightIntensity = 0.5f;
        // Loaded maps default to multilevel, while the constructor leaves _multilevelMap false for
        // a new map.
        _multilevelMap = true;
    }

    [OnDeserialized]
    void EnsureLegacySupport(StreamingContext context)
    {
        Debug.Log("Legacy support");
        // Runs after all fields are restored. Clearing the flag means loading a map never counts
        // as an edit.
        _unsavedChanges = false;

        // empty tracks the index of the last StartPoint bookmark at the origin, or -1 if there is
        // none.
        int empty = -1;
        int startPointCount = 0;
        for(int i = 0; i < _bookmarks.Count; i++)
        {
            if(_bookmarks[i].Name == "StartPoint")
            {
                startPointCount++;
                if(_bookmarks[i].Position == Vector2.zero)
                {
                    empty = i;
                }
            }
        }
        // Removes duplicates until one StartPoint remains, dropping origin ones from the end
        // first. For [StartPoint(0,0), StartPoint(3,4)], index 0 goes and (3,4) stays. With no
        // origin entry, as in [(1,1), (2,2)], empty becomes the first StartPoint's index, the next
        // pass removes it, and (2,2) is kept.
        while(startPointCount > 1)
        {
            if (empty >= 0)
            {
                _bookmarks.RemoveAt(empty);
                startPointCount--;
                empty = _bookmarks.FindLastIndex(b => b.Name == "StartPoint" && b.Position == Vector2.zero);
            }
            else
            {
                empty = _bookmarks.FindIndex(b => b.Name == "StartPoint");
            }

        }
        // Stored data may lack these fields, so empty defaults are created.
        if (_importedTiles == null)
        {
            _importedTiles = new Dictionary<DrasavoTileUpgrade, List<DrasavoTilePresetBase>>();
        }

        if (_dropShadow == null)
        {
            _dropShadow = new MapDropShadowProperties();
        }

        // A None display becomes Full with _gridEnabled false, so hiding the grid is carried by
        // the flag instead.
        if(_gridDisplay == MapOptions.GridDisplay.None)
        {
            _gridDisplay = MapOptions.GridDisplay.Full;
            _gridEnabled = false;
        }
    }
    #endregion
}
