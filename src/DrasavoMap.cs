using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FoW;


/// <summary>
/// Class that holds all the data for a map
/// </summary>
[System.Serializable]
public class DrasavoMap 
{
	public string _Name;	// the name of the map
	public List<DrasavoMapTileBase> _tiles;		// these objects need to be swapped on game load
	public List<DrasavoMapTileBase> _embeddedTiles;   // these objects don't need to be edited until export in a separate file
    public SoundscapePreset[] _linkedPresets;

    /// <summary>
    /// Data about the fog of war
    /// </summary>
    private byte[] _fogData;
    private bool _multiLevelSupport;

    // Multi-level fog support
    Dictionary<int, byte[]> _fogLevelData;              // fogData stored on a per map level basis
    public List<DrasavoMapInvisibleWall> _invisibleWalls; // invisible walls

    // Bookmarks
    public List<MapBookmark> _bookmarks; // map bookmarks

    // Full chunk details
    public Dictionary<int, List<FogOfWarChunk>> _fogLevelDataFull;

    /// Grid data
    public MapOptions.GridType _gridType;
    public MapOptions.GridDisplay _gridDisplay;
    public float _gridTransparency;
    public float _gridColourR;
    public float _gridColourG;
    public float _gridColourB;
    public bool _fogEnabled;

    /// <summary>
    /// Info about when the map was made
    /// </summary>
    public string _lastModifiedDate;
    public string _creator;
    public string _description;
    public bool _canBeCommercialized;

    /// <summary>
    /// Embedded links for a map
    /// </summary>
    public List<EmbeddedLink> _embeddedLinks;

    // vars that are manually handled in serialization process
    [System.NonSerialized]
    private bool _unsavedChanges;

    [field: System.NonSerialized]
    public event StringEvent OnMapNameChanged;
    public float _timeOfDay = 0.5f;
    public bool _fogPersists = true;

    /// <summary>
    /// Constructor for the map data
    /// </summary>
    public DrasavoMap(string mapName)
    {

    }

    public string Name
	{
		get
		{
			return _Name;
		}
	}
    
    public string LastModified
    {
        get
        {
            return _lastModifiedDate;
        }
    }

    public string Creator
    {
        get
        {
            return _creator;
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
    }

    public bool UnsavedChanges
	{
        get
		{
            return _unsavedChanges;
		}
	}

    public bool MultiLevelSupport
	{
        get
		{
            return _multiLevelSupport;
		}
	}


    /// <summary>
    /// Returned whether the map can be sold commercially
    /// </summary>
    public bool CanBeCommercialized
	{
        get
		{
            return _canBeCommercialized;
		}
	}

	/// <summary>
	/// Sets the name of the map to a new value
	/// </summary>
	public void SetName(string name)
	{
		_Name = name;

        // Inform anything listening that name changed
        if (OnMapNameChanged != null)
		{
            OnMapNameChanged.Invoke(_Name);
		}
	}

    /// <summary>
    /// Returns all map tiles including the embedded ones
    /// </summary>
    public List<DrasavoMapTileBase> AllTilesCombined
	{
        get
		{
            SortedList<int, DrasavoMapTileBase> allTiles = new SortedList<int, DrasavoMapTileBase>();
            foreach (DrasavoMapTileBase tile in _tiles)
            {
                if (!allTiles.ContainsKey(tile.SortingOrder))
                {
                    allTiles.Add(tile.SortingOrder, tile);
                }                
                else
                {
                    // There is already an object in the layer chosen that has the same layer as this tile so we must add it
                    // to the end of the list to preserver
                    int newSortingOrder = tile.SortingOrder;
                    while (allTiles.ContainsKey(newSortingOrder))
                    {
                        ++newSortingOrder;
                    }
                    allTiles.Add(newSortingOrder, tile);
                }
            }

            foreach (DrasavoMapTileBase tile in _embeddedTiles)
            {
                // Make sure this is set for embedded tiles
                tile.SetEmbedded(true);

                if (!allTiles.ContainsKey(tile.SortingOrder))
                {
                    allTiles.Add(tile.SortingOrder, tile);
                }
                else
                {
                    // There is already an object in the layer chosen that has the same layer as this tile so we must add it
                    // to the end of the list to preserver
                    int newSortingOrder = tile.SortingOrder;
                    while (allTiles.ContainsKey(newSortingOrder))
                    {
                        ++newSortingOrder;
                    }
                    allTiles.Add(newSortingOrder, tile);
                }
            }

            List<DrasavoMapTileBase> tiles = new List<DrasavoMapTileBase>();
            foreach (DrasavoMapTileBase tile in allTiles.Values)
            {
                tiles.Add(tile);
            }

            return tiles;
		}
	}
}
