/*
 * Holds everything needed to recreate one placeable tile: which source image it draws from, where
 * it sits, how it is coloured and chroma keyed, and nested lighting, blocking, animation, effect,
 * drop shadow and ambience objects. Every constructor first resets all fields through
 * SetDefaultParameters and ends with LegacyFix. Copies are made either by the copy constructor or
 * in place by CopyValuesFromOtherPreset, and PresetForPlacement turns a library preset into a
 * fresh preset for the map stamp. Setters store a value and then raise one of the non-serialized
 * update events, so renderers subscribed to the preset redraw the matching aspect. Binary loading
 * runs EnsureDefaultVariables before fields are read and SetCorrectProperties afterwards, which
 * moves old effect, blocking, collider and drop shadow data into the current nested classes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using Personal_Objects;
using System.Runtime.Serialization;

/// <summary>
/// Saved through binary serialization: every field not marked NonSerialized is written, including
/// the nested property objects and both effect lists, so those types must be serializable too.
/// Fields marked NonSerialized (temporary transform state, layer order, the selection flag and the
/// event delegates) come back at their defaults after loading.
/// </summary>
[System.Serializable]
public class DrasavoTilePresetBase {
    
    //persistent variables
    protected string _name;
    /// <summary>
    /// Stem for IncrementVersion. It is filled from _name the first time a version is bumped and
    /// then reused, so each bump gives stem, "_" and the number instead of stacking suffixes.
    /// </summary>
    string _baseName;
    protected bool _editable;                       //is this a default editable tile?
    protected bool _visibleInLibrary;              //should this show up? I have a few, like the void
    protected bool _official;                       //is this an official Quavobex tile?
    protected bool _imported;                       //is this an imported tile?

    /// <summary>
    /// Starts at 0 and changes only through IncrementVersion, which adds one per call.
    /// </summary>
    protected int _version;                         //version, for if we ever need to have multiple versions of a tile
    protected string _tileName;
    protected string _tilePack;
    protected string _tileCreator;
    /// <summary>
    /// Stored with forward slashes when set through SetTilePath. Constructors that copy it directly
    /// keep the source's separators, and the TilePath getter normalises those on read.
    /// </summary>
    protected string _tilePath;
    protected DrasavoTile.TileType _tileType;
    /// <summary>
    /// Derived from the tile type by SetCategory or the constructors, except when the type is
    /// UNDEFINED; then an explicitly supplied category is kept.
    /// </summary>
    protected DrasavoTileUpgrade.TileCategory _category;

    /// <summary>
    /// Object by default, and SetCorrectProperties replaces UNDEFINED with Object after loading.
    /// </summary>
    protected MapOptions.ObjectPlacementType _defaultPlacementType;

    /// <summary>
    /// Reset to the origin by SetDefaultParameters and by PresetForPlacement. The Position getter
    /// substitutes a zero vector when this is null.
    /// </summary>
    protected SVector2 _position;
    /// <summary>
    /// The copy constructor and CopyValuesFromOtherPreset build a new SVector2 from it, so moving
    /// the pivot of a copy leaves the source's pivot untouched.
    /// </summary>
    protected SVector2 _pivot;
    /// <summary>
    /// In degrees; RotationRads converts it to radians on read.
    /// </summary>
    protected float _rotation;
    /// <summary>
    /// Kept unflipped. Flips are applied only as a sign in ScaleAsVector2 and ScaleAsVector3.
    /// </summary>
    protected SVector2 _scale;                      //the tile's scale

    /// <summary>
    /// Set through SetMoving and cleared by DeselectLight; it is never saved.
    /// </summary>
    [NonSerialized] protected bool _moving;           //is the tile under mouse control?
    /// <summary>
    /// Vector2.zero doubles as the not-set marker: TempPosition falls back to Position while this
    /// is zero, and both SetMoving and SetRotating reset it to zero.
    /// </summary>
    [NonSerialized] protected Vector2 _tempPosition;
    [NonSerialized] protected Vector2 _tempScale;
    [NonSerialized] protected float _tempRotation;
    /// <summary>
    /// Becomes true on the first SetTempRotation and no method here clears it. This lets
    /// TempRotationSet tell a rotation of 0 that was set apart from one that never was.
    /// </summary>
    [NonSerialized] protected bool _tempRotationSet;

    /// <summary>
    /// SetDefaultParameters starts it at -1. The copy constructor only carries it over when
    /// copySortOrder is true; otherwise the copy keeps -1.
    /// </summary>
    protected int _sortingOrder;                    //lower orders get placed first
    /// <summary>
    /// 0 by default. SetMapLevel raises the transform event; OnMapLevelUpdated is raised only by
    /// MapLevelUpdateRequired.
    /// </summary>
    protected int _mapLevel;                        //what map floor the tile is located on
    protected bool _onTerrainLayer;                 //is the object located on the terrain layer? if this object is a wall or something. Forces it's z index to 0.
    /// <summary>
    /// Not saved, so it has to be set again with SetLayerOrder after loading.
    /// CopyValuesFromOtherPreset copies it; the copy constructor does not.
    /// </summary>
    [NonSerialized] protected int _layerOrder;      //what layer is this tile in? Used for ordering when on the terrain layer
    /// <summary>
    /// Changes raise OnHiddenUpdated only when the value actually flips.
    /// </summary>
    protected bool _hidden;                         //is the tile hidden to players? determines renderer
    protected bool _locked;                         //is the tile locked? determines editability
    /// <summary>
    /// SetSuperLocked raises the same OnLockUpdateRequired event as SetLocked, also only on a real
    /// change. Neither copy path carries this flag over.
    /// </summary>
    protected bool _superLocked;                    //is this tile super locked? determines if a locked tile can be unlocked. Used for tiles like light so they can never be unlocked

    // **now in the renderer prep, but not implemented elsewhere
    protected float _hue;                           //main hue of the tile
    /// <summary>
    /// Hue, brightness and saturation all start at 0.5 in SetDefaultParameters, and opacity starts
    /// at 1.
    /// </summary>
    protected float _brightness;                    //brightness of the tile
    protected float _saturation;                    //bleh, don't use ones for test tiles. Mostly included for unity's fucked up hue settings
    protected float _opacity;                       //opacity of the tile
    /// <summary>
    /// Starts white (1, 1, 1) and is read back as a Color through Tint.
    /// </summary>
    protected SVector3 _tint;                       //secondary colour that can be superimposed on the tile
    protected bool _flipH;                          //is the tile flipped horizontally
    protected bool _flipV;                          //is the tile flipped vertically
    protected bool _ignoreTimeOfDay;                //does this tile ignore the map's time of day setting? Mostly a fallback for map tile, which don't have a renderer anymore, so I can't easily unify the methods
    protected bool _chromaKeyEnabled;               //Does this tile have chroma keying enabled?
    /// <summary>
    /// Defaults to white. In SetDefaultParameters the tolerance starts at 0.075 and the replacement
    /// alpha at 0.
    /// </summary>
    protected SVector3 _chromaKeyColour;            //What colour does this tile have enabled for chroma keying? 
    /// <summary>
    /// The field is spelled _chromeKeyTolerance but exposed as ChromaKeyTolerance. Renaming it
    /// changes the serialized member name, so older saved data would no longer fill it.
    /// </summary>
    protected float _chromeKeyTolerance;            //How much leeway do we give the chroma key? 
    //__________________________________

    // **not in the renderer prep, these affect more than just that tile
    protected TileLightingProperties _lighting;     //a self-contained class that handles lighting properties. Can be null.
    /// <summary>
    /// Read only by the old-data upgrade, where SetCorrectProperties copies it into
    /// DropShadowProperties._shadowActive.
    /// </summary>
    protected bool _hasDropShadow;                  //does this tile trigger the map's shadow settings?

    /// <summary>
    /// When it is set in loaded data, SetCorrectProperties converts it into blocking settings and
    /// then clears it.
    /// </summary>
    protected bool _blocksLight;                    //DEPRECATED. Use tile blocking light instead. Does this tile block light? Used for objects that stick wallwards

    /// <summary>
    /// Allocated by SetDefaultParameters. Both copy paths write into it without a null check, so
    /// both source and target must have one.
    /// </summary>
    protected TileAnimationProperties _animation;   //a self-contained class that handles animation properties. Can be null.
    
    /// <summary>
    /// Old-format effect list. SetCorrectProperties converts any entries into _effectsNew and then
    /// empties it.
    /// </summary>
    private List<IObjectEffect> _effects;            //a list of effects. Can be empty. DEPRECATED. Use the new effects class instead

    /// <summary>
    /// AddEffect refuses the same instance twice, but two different instances with the same name
    /// can coexist here.
    /// </summary>
    protected List<ObjectEffectBase> _effectsNew;         //a new effects class used for all effect-based stuff on map tiles

    protected bool _alphaFriendlyCollider;          //DEPRECATED. Use the blocking properties. Alpha Friendly Layer?

    /// <summary>
    /// Allocated by SetDefaultParameters so that both copy paths can fill it field by field.
    /// </summary>
    protected TileBlockingProperties _blocking;    //a new class that handles the blocking properties of tiles in a slightly more unified and accessible way than multiple parameters
    /// <summary>
    /// The replacement colour defaults to white, and the replacement alpha below defaults to 0.
    /// </summary>
    protected SVector3 _chromaKeyReplacementColour;
    protected float _chromaKeyReplacementAlpha;

    /// <summary>
    /// Still copied by both copy paths and exposed through BlockedByMovementBlockers.
    /// </summary>
    protected bool _blockedByMovementBlockers;     //Deprecated. This is now handled in tile blocking properties

    //_________________________________

    // new for Ver 2
    private TileDropShadowProperties _dropShadow;   //drop shadow properties. Necessary as I've completely changed the way drop shadows work. Can be empty.
    /// <summary>
    /// SetDefaultParameters sets this true, so presets built in code skip the drop shadow upgrade.
    /// EnsureDefaultVariables sets it false before loading, so only saved data that lacks the field
    /// or stores false is upgraded in SetCorrectProperties.
    /// </summary>
    private bool _dropShadowLegacyUpgrade;          //have these shadow properties been converted from earlier versions?
    //new for Ver 1.4
    private TileAmbienceProperties _ambience;       //ambience properties for non-map tiles. Can be empty.
    //_________________________________
    [NonSerialized] public bool selected;           //for internal editor-based stuff
    
    /// <summary>
    /// The field: NonSerialized target excludes each event's backing delegate from serialization.
    /// Subscribers are never saved and must subscribe again after loading, and every raiser checks
    /// for null before invoking.
    /// </summary>
    [field: NonSerialized] public event BoolEvent OnSelected;
    [field: NonSerialized] public event VoidEvent OnSelectedLight;
    [field: NonSerialized] public event VoidEvent OnSelectedAsGroup;
    [field: NonSerialized] public event VoidEvent OnSelectedUI;
    [field: NonSerialized] public event VoidEvent OnDeselected;
    [field: NonSerialized] public event VoidEvent OnDeselectedLight;
    [field: NonSerialized] public event VoidEvent OnDeselectedUI;

    //update events used by the renderer to refresh the visual preset after updates to the base preset
    [field: NonSerialized] public event VoidEvent OnTransformUpdated;
    /// <summary>
    /// Raised only by MapLevelUpdateRequired.
    /// </summary>
    [field: NonSerialized] public event VoidEvent OnMapLevelUpdated;
    /// <summary>
    /// Raised by every colour, opacity, time-of-day and chroma key setter through
    /// RendererUpdateRequired.
    /// </summary>
    [field: NonSerialized] public event VoidEvent OnRendererUpdateRequired;

    [field: NonSerialized] public event VoidEvent OnColliderUpdated;

    [field: NonSerialized] public event VoidEvent OnHiddenUpdated;

    /// <summary>
    /// Raised by the flip setters through ShapeUpdateRequired.
    /// </summary>
    [field: NonSerialized] public event VoidEvent OnShapeUpdateRequired;
    /// <summary>
    /// Raised by every light setter and by AddEffect for the light effects, always through
    /// LightingUpdateRequired.
    /// </summary>
    [field: NonSerialized] public event VoidEvent OnLightingUpdateRequired;
    [field: NonSerialized] public event VoidEvent OnLockUpdateRequired;
    /// <summary>
    /// SetDropShadow raises this on every call; UpdateDropshadow raises it only while the shadow is
    /// active.
    /// </summary>
    [field: NonSerialized] public event VoidEvent OnDropShadowUpdateRequired;

    [field: NonSerialized] public event VoidEvent OnEffectsUpdated;
    /// <summary>
    /// Carries the effect's Name. AddEffect raises it even when the instance was already present.
    /// </summary>
    [field: NonSerialized] public event StringEvent OnEffectAdded;

    [field: NonSerialized] public event VoidEvent OnShapeAlterRequired;

    [field: NonSerialized] public event VoidEvent OnLayerUpdateRequired;

    [field: NonSerialized] public event VoidEvent OnDeleted;
    [field: NonSerialized] public event VoidEvent OnUndeleted;
    [field: NonSerialized] public event VoidEvent OnCondemned;

    /// <summary>
    /// Starts at -1 and changes only through SetUID. Neither copy path carries it over.
    /// </summary>
    protected long _uID = -1;                                 //used by the copy stamp when spawning a preset - lets it update preexisting presets without recreating them
    /// <summary>
    /// -1 is both the default and the value PresetForPlacement resets to. The copy constructor
    /// carries it over; CopyValuesFromOtherPreset does not.
    /// </summary>
    protected int _groupID = -1;

    //--------------------------------------------------------------------------------------------------
    public DrasavoTilePresetBase(DrasavoTileUpgrade tile) { //basic constructor used by Ark1 tiles that are in a system still to be updated

        // Runs first so that every nested property object exists and every field has a value
        // before the specific assignments below overwrite some of them.
        SetDefaultParameters();
        
        this._name = tile.Name;
        this._tileName = tile.Name;
        this._tilePack = tile.Pack;
        this._tileCreator = tile.Creator;

        this._tileType = tile.LegacyType;
        this._category = tile.Category;
        this._ignoreTimeOfDay = false;

        // Every constructor ends with LegacyFix, so a missing creator is filled in from the pack
        // name.
        LegacyFix();
    }

    /// <summary>
    /// Mirrors SetCategory for concrete types, but for UNDEFINED it takes the category stored in
    /// the meta instead of falling back to Image.
    /// </summary>
    public DrasavoTilePresetBase(DrasavoTileMeta meta) {        //constructor used by new, V4 tiles

        SetDefaultParameters();

        this._name = meta.Name;
        this._tileName = meta.Name;
        this._tilePack = meta.Pack;
        this._tileCreator = meta.Creator;

        this._tileType = meta.Type;
        switch (meta.Type) {
            case DrasavoTile.TileType.Object:
            case DrasavoTile.TileType.Wall:
            case DrasavoTile.TileType.Tilable:
            case DrasavoTile.TileType.Rope:
            case DrasavoTile.TileType.Map:
                this._category = DrasavoTileUpgrade.TileCategory.Image;
                break;
            case DrasavoTile.TileType.Animated:
                this._category = DrasavoTileUpgrade.TileCategory.Animated;
                break;
            case DrasavoTile.TileType.Video:
                this._category = DrasavoTileUpgrade.TileCategory.Video;
                break;
            case DrasavoTile.TileType.UNDEFINED:
                this._category = meta.TileCategory;
                break;
            default:
                this._category = DrasavoTileUpgrade.TileCategory.Image;
                break;
        }

        LegacyFix();
    }

    /// <summary>
    /// The category comes from SetCategory, so an UNDEFINED type becomes Image here.
    /// </summary>
    public DrasavoTilePresetBase(PresetTile tile) {       //constructor used to create a preset tile from a prebuilt PresetTile

        SetDefaultParameters();

        this._name = tile.Name;
        this._tileName = tile.Name;
        this._tilePack = tile.Pack;
        this._tileType = tile.TileType;
        this._tileCreator = tile.Creator;
        SetCategory(tile.TileType);
        // Animated presets start at 30 frames per second; other types keep the animation default.
        if(tile.TileType == DrasavoTile.TileType.Animated) {
            _animation._framesPerSecond = 30;
        }

        LegacyFix();
    }

    /// <summary>
    /// Builds a stamp preset from a live map tile. Identity comes from the tile's preset and
    /// transform and flags from the tile itself; colour and light values are taken only when the
    /// tile is a static or animated map tile.
    /// </summary>
    public DrasavoTilePresetBase(DrasavoMapTileBase tile) {         //constructor used to create a tile from a map tile, when creating a map stamp
        SetDefaultParameters();

        this._name = tile.MyPreset.Name;   
        this._tileName = tile.MyPreset.Name;
        this._tilePack = tile.MyPreset.Pack;
        this._tileCreator = tile.MyPreset.Creator;

        this._tileType = tile.MyPreset.TileType;
        SetCategory(_tileType);

        this._position = tile.Position;
        this._rotation = tile.Rotation;

        // The map tile has one scale factor, so it becomes a uniform scale; for example 1.5 gives
        // (1.5, 1.5).
        this._scale = new SVector2(Vector2.one * tile.Scale);
        this._pivot = new SVector2(tile.Pivot);

        this._sortingOrder = tile.SortingOrder;
        this._mapLevel = tile.MapLevel;

        this._hidden = tile.Hidden;
        this._hasDropShadow = tile.GetDropShadow();
        // This is the old light-blocking flag. It is turned into blocking properties only on load,
        // not here.
        this._blocksLight = tile.GetShadow();
        this._locked = tile.Locked;
        // Polygon, tilable, brush and video tiles go on the terrain layer; every other tile kind
        // keeps the default false.
        if(tile is DrasavoMapTilePolygon || tile is DrasavoMapTileTilable || tile is DrasavoMapTileTilableHex || tile is DrasavoMapTileTilableIso || tile is DrasavoMapBrushHolder || tile is DrasavoMapBrush || tile is DrasavoMapVideoTile) {
            this._onTerrainLayer = true;
        }

        // The animated test comes first, and the else-if means at most one branch copies colour
        // and light. Tiles of neither kind keep the default colour values.
        if(tile is DrasavoMapAnimatedTile) {

            this._animation._framesPerSecond = 30;
            
            DrasavoMapAnimatedTile animTile = tile as DrasavoMapAnimatedTile;
            if(animTile.HasLight()) {
                _lighting._hasLight = true;
                _lighting.SetLightColor(animTile.GetLightColor());
                // Writes index 0 directly, so this relies on the new lighting object already
                // holding at least one radius entry.
                _lighting._lightRadius[0] = animTile.GetLightRadius();
                _lighting._visibleThroughFog = animTile.GetLightThroughFog;

            }
            this._hue = animTile.Hue;
            this._saturation = animTile.Saturation;
            this._brightness = animTile.Brightness;
            this._opacity = animTile.Opacity;
            this._flipH = animTile.FlippedH;
            this._flipV = animTile.FlippedV;
        }
        else if(tile is DrasavoMapTile) {
            DrasavoMapTile staticTile = (DrasavoMapTile)tile;
            if(staticTile.HasLight()) {
                _lighting._hasLight = true;
                _lighting.SetLightColor(staticTile.GetLightColor());
                _lighting._lightRadius[0] = staticTile.GetLightRadius();
                _lighting._visibleThroughFog = staticTile.GetLightThroughFog;

            }
            this._hue = staticTile.Hue;
            this._saturation = staticTile.Saturation;
            this._brightness = staticTile.Brightness;
            this._opacity = staticTile.Opacity;
            this._flipH = staticTile.FlippedH;
            this._flipV = staticTile.FlippedV;
        }

        // Replaces the blocking object made by SetDefaultParameters with another fresh one, so no
        // blocking settings come from the map tile.
        _blocking = new TileBlockingProperties();

        LegacyFix();
    }

    /// <summary>
    /// An UNDEFINED type keeps the passed category, which is Image when omitted. Animated and Video
    /// map to their own categories, and every other type becomes Image.
    /// </summary>
    public DrasavoTilePresetBase(string tileName, string tilePack, string tileCreator, DrasavoTile.TileType tileType, DrasavoTileUpgrade.TileCategory category = DrasavoTileUpgrade.TileCategory.Image) {    //a less portable version of the PresetTile constructor, used for the ultra-basic creations
        SetDefaultParameters();

        this._tileName = tileName;
        this._name = tileName;
        this._tilePack = tilePack;
        this._tileCreator = tileCreator;
        this._tileType = tileType;

        if(_tileType == DrasavoTile.TileType.UNDEFINED) { _category = category; }
        else if(_tileType == DrasavoTile.TileType.Animated) { _category = DrasavoTileUpgrade.TileCategory.Animated; }
        else if(_tileType == DrasavoTile.TileType.Video) { _category = DrasavoTileUpgrade.TileCategory.Video; }
        else { _category = DrasavoTileUpgrade.TileCategory.Image; }

        LegacyFix();
    }

    /// <summary>
    /// Rebuilds position, pivot, light radii, drop shadow, ambience and both effect lists rather
    /// than sharing them. The default placement type, UID and super lock are not copied;
    /// PresetForPlacement sets the placement afterwards.
    /// </summary>
    public DrasavoTilePresetBase(DrasavoTilePresetBase copy, bool copySortOrder = false) {      //Complete copy constructor, recreates the entire preset

        SetDefaultParameters();
        
        this._name = copy._name;
        this._baseName = copy._baseName;
        this._tileName = copy._tileName;
        this._tilePack = copy._tilePack;
        this._tileCreator = copy._tileCreator;
        this._tilePath = copy._tilePath;

        this._tileType = copy._tileType;
        this._category = copy._category;

        // A null source vector becomes a fresh zero vector instead of a shared null.
        if (copy._position == null) {
            this._position = new SVector2(0, 0);
        }
        else {
            this._position = new SVector2(copy._position.ToVector2());
        }
        if (copy._pivot == null) {
            this._pivot = new SVector2(0, 0);
        }
        else {
            this._pivot = new SVector2(copy._pivot.ToVector2());
        }
        this._rotation = copy._rotation;

        this._scale = copy._scale;
        // The map level is copied here unconditionally, so copySortOrder only changes the sorting
        // order; the second assignment below writes the same value.
        this._mapLevel = copy._mapLevel;
        this._groupID = copy._groupID;

        this._blockedByMovementBlockers = copy._blockedByMovementBlockers;

        this._hue = copy._hue;
        this._brightness = copy._brightness;
        this._saturation = copy._saturation;
        this._opacity = copy._opacity;
        this._tint = copy._tint;

        this._flipH = copy._flipH;
        this._flipV = copy._flipV;

        this._ignoreTimeOfDay = copy._ignoreTimeOfDay;

        this._chromaKeyEnabled = copy._chromaKeyEnabled;
        this._chromaKeyColour = copy._chromaKeyColour;
        this._chromeKeyTolerance = copy._chromeKeyTolerance;
        this._chromaKeyReplacementAlpha = copy._chromaKeyReplacementAlpha;
        this._chromaKeyReplacementColour = copy._chromaKeyReplacementColour;

        this._hidden = copy._hidden;
        this._locked = copy._locked;
        this._hasDropShadow = copy._hasDropShadow;
        this._blocksLight = copy._blocksLight;
        this._onTerrainLayer = copy._onTerrainLayer;

        // Without copySortOrder the copy keeps the -1 sorting order from SetDefaultParameters.
        if(copySortOrder) {
            this._sortingOrder = copy.SortingOrder;
            this._mapLevel = copy.MapLevel;
        }

        // If the source has no lighting object, the copy keeps the fresh defaults. The radius list
        // is rebuilt, so editing one preset's radii never changes the other's.
        if(copy._lighting != null) {
            this._lighting._hasLight = copy._lighting._hasLight;
            this._lighting._lightRadius = new List<float>();
            if(copy._lighting._lightRadius != null) {
                for(int J = 0; J < copy._lighting._lightRadius.Count; J++) {
                    this._lighting._lightRadius.Add(copy._lighting._lightRadius[J]);
                }
            }
            this._lighting._lightR = copy._lighting._lightR;
            this._lighting._lightG = copy._lighting._lightG;
            this._lighting._lightB = copy._lighting._lightB;
            this._lighting._visibleThroughFog = copy._lighting._visibleThroughFog;
            this._lighting._darkness = copy._lighting._darkness;
            this._lighting._qualitySetting = copy._lighting._qualitySetting;
            this._lighting._flicker = copy._lighting._flicker;
            this._lighting._lightUpdates = copy._lighting._lightUpdates;
            this._lighting._fov = copy._lighting._fov;
            this._lighting._lightDirection = copy._lighting._lightDirection;
            this._lighting._lightIntensity = copy._lighting._lightIntensity;
        }

        // Same pattern for blocking: a null source leaves the defaults in place.
        if(copy._blocking != null) {
            this._blocking._blockingEnabled = copy._blocking._blockingEnabled;
            this._blocking._light = copy._blocking._light;
            this._blocking._toggleable = copy._blocking._toggleable;
            this._blocking._movement = copy._blocking._movement;
            this._blocking._oneWay = copy._blocking._oneWay;
            this._blocking._oneWayDirection = copy._blocking._oneWayDirection;
            this._blocking._sound = copy._blocking._sound;
            this._blocking._vision = copy._blocking._vision;
            this._blocking._colliderMode = copy._blocking._colliderMode;
        }

        // The animation is copied without a null check, so the source must have an animation
        // object.
        this._animation._playing = copy._animation._playing;
        this._animation._framesPerSecond = copy._animation._framesPerSecond;
        this._animation._triggered = copy._animation._triggered;
        this._animation._startFrame = copy._animation._startFrame;
        this._animation._endFrame = copy._animation._endFrame;
        this._animation._noOfFrames = copy._animation._noOfFrames;
        this._animation._destroyAfterOnePlay = copy._animation._destroyAfterOnePlay;
        this._animation._delay = copy._animation._delay;
        this._animation._delayTime = copy._animation._delayTime;
        this._animation._delayVariance = copy._animation._delayVariance;
        this._animation._ghostTileFrame = copy._animation._ghostTileFrame;
        this._animation._currentFrame = copy._animation._currentFrame;

        this._official = copy._official;
        this._visibleInLibrary = copy._visibleInLibrary;

        // Old-format effects are rebuilt by concrete type and given the same two property values.
        this._effects = new List<IObjectEffect>();
        if (copy._effects != null) {
            foreach (IObjectEffect e in copy._effects) {
                IObjectEffect effect = null;
                if (e as TileEffectFloat != null) {
                    effect = new TileEffectFloat();
                }
                else if (e as TileEffectHFloat != null) {
                    effect = new TileEffectHFloat();
                }
                else if (e as TileEffectRotate != null) {
                    effect = new TileEffectRotate();
                }
                else if (e as TileEffectShake != null) {
                    effect = new TileEffectShake();
                }
                else if (e as TileEffectTileScroll != null) {
                    effect = new TileEffectTileScroll();
                }
                effect.SetProperty1(e.GetProperty1());
                effect.SetProperty2(e.GetProperty2());

                this._effects.Add(effect);
            }
        }

        // Each effect is rebuilt through its own copy constructor. An is-test also matches derived
        // types, so the order of this chain decides which constructor runs, and an effect of a
        // type not listed is not carried over.
        this._effectsNew = new List<ObjectEffectBase>();
        foreach(ObjectEffectBase eb in copy._effectsNew) {
            if(eb is ObjectEffectBlink) {
                this._effectsNew.Add(new ObjectEffectBlink(eb as ObjectEffectBlink));
            }
            else if(eb is ObjectEffectFloat) {
                this._effectsNew.Add(new ObjectEffectFloat(eb as ObjectEffectFloat));
            }
            else if(eb is ObjectEffectLightBlink) {
                this._effectsNew.Add(new ObjectEffectLightBlink(eb as ObjectEffectLightBlink));
            }
            else if(eb is ObjectEffectLightFlicker) {
                this._effectsNew.Add(new ObjectEffectLightFlicker(eb as ObjectEffectLightFlicker));
            }
            else if(eb is ObjectEffectPulse) {
                this._effectsNew.Add(new ObjectEffectPulse(eb as ObjectEffectPulse));
            }
            else if(eb is ObjectEffectRotate) {
                this._effectsNew.Add(new ObjectEffectRotate(eb as ObjectEffectRotate));
            }
            else if(eb is ObjectEffectRotatePivot) {
                this._effectsNew.Add(new ObjectEffectRotatePivot(eb as ObjectEffectRotatePivot));
            }
            else if(eb is ObjectEffectShake) {
                this._effectsNew.Add(new ObjectEffectShake(eb as ObjectEffectShake));
            }
            else if(eb is ObjectEffectTileScroll) {
                this._effectsNew.Add(new ObjectEffectTileScroll(eb as ObjectEffectTileScroll));
            }
            else if(eb is ObjectEffectLineScroll) {
                this._effectsNew.Add(new ObjectEffectLineScroll(eb as ObjectEffectLineScroll));
            }
            else if(eb is ObjectEffectSoundTrigger) {
                this._effectsNew.Add(new ObjectEffectSoundTrigger(eb as ObjectEffectSoundTrigger));
            }
            else if(eb is ObjectEffectDoubleClick) {
                this._effectsNew.Add(new ObjectEffectDoubleClick(eb as ObjectEffectDoubleClick));
            }
        }

        // When the source has a drop shadow, a new object is built and filled; otherwise the
        // default object from SetDefaultParameters stays.
        if(copy._dropShadow != null) {
            this._dropShadow = new TileDropShadowProperties();
            this._dropShadow._dropShadowsFollowSun = copy._dropShadow._dropShadowsFollowSun;
            this._dropShadow._followsSunUsesMapDefault = copy._dropShadow._followsSunUsesMapDefault;
            this._dropShadow._shadowActive = copy._dropShadow._shadowActive;
            this._dropShadow._shadowDirection = copy._dropShadow._shadowDirection;
            this._dropShadow._shadowDirectionUsesMapDefault = copy._dropShadow._shadowDirectionUsesMapDefault;
            this._dropShadow._shadowDistance = copy._dropShadow._shadowDistance;
            this._dropShadow._shadowDistanceUsesMapDefault = copy._dropShadow._shadowDistanceUsesMapDefault;
            this._dropShadow._shadowSize = copy._dropShadow._shadowSize;
            this._dropShadow._shadowSizeUsesMapDefault = copy._dropShadow._shadowSizeUsesMapDefault;
            this._dropShadow._shadowStrength = copy._dropShadow._shadowStrength;
            this._dropShadow._shadowStrengthUsesMapDefault = copy._dropShadow._shadowStrengthUsesMapDefault;
        }

        // Ambience is copied through its setters into a new object. The null test reads the
        // Ambience property and the copy reads the field it returns.
        if(copy.Ambience != null) {
            this._ambience = new TileAmbienceProperties();
            this._ambience.SetActive(copy._ambience.Active);
            this._ambience.SetActiveTimeMax(copy._ambience.ActiveTimeMax);
            this._ambience.SetActiveTimeMin(copy._ambience.ActiveTimeMin);
            this._ambience.SetFalloffRadius(copy._ambience.FalloffRadius);
            this._ambience.SetPath(copy._ambience.Path);
            this._ambience.SetPlayWhileHidden(copy._ambience.PlayWhileHidden);
            this._ambience.SetRadius(copy._ambience.Radius);
            this._ambience.SetVolume(copy._ambience.Volume);
        }

        // Runs last, so a copied empty creator is also filled in from the pack name.
        LegacyFix();
    }

    public static DrasavoTilePresetBase PresetForFileLoading(DrasavoTilePresetBase preset) { //OBSOLETE
        return null;
    }

    public static DrasavoTilePresetBase PresetEmptyPath(DrasavoTilePresetBase preset) {
        DrasavoTilePresetBase tempPreset = PresetForFileLoading(preset);
        if(tempPreset != null) { tempPreset.SetTilePath(""); }
        return tempPreset;
    }

    /// <summary>
    /// Converts a library preset into a new standalone preset for the map stamp and keeps its
    /// concrete type. Because is also matches derived types, the first matching test wins, so a
    /// more derived preset type must stay above any type it derives from. Every copy is made with
    /// copySortOrder false, so its sorting order restarts at -1.
    /// </summary>
    public static DrasavoTilePresetBase PresetForPlacement(DrasavoTilePresetBase preset) {          //converts the preset from the library storage tile to a format that can be fed into the map stamp for placement

        DrasavoTilePresetBase tempPreset;
        if(preset is DrasavoTilePresetGroup) {
            tempPreset = new DrasavoTilePresetGroup(preset, false);
        }
        else if(preset is DrasavoTilePresetTileableBlur) {
            tempPreset = new DrasavoTilePresetTileableBlur(preset, false);
        }
        else if(preset is DrasavoTilePresetTileable) {
            tempPreset = new DrasavoTilePresetTileable(preset, false);
        }
        else if(preset is DrasavoTilePresetRepeatable) {
            tempPreset = new DrasavoTilePresetRepeatable(preset, false);
        }
        else if(preset is DrasavoTilePresetVideo) {
            tempPreset = new DrasavoTilePresetVideo(preset, false);
        }
        else if(preset is DrasavoTilePresetText) {
            tempPreset = new DrasavoTilePresetText(preset, false);
        }
        else {
            tempPreset = new DrasavoTilePresetBase(preset, false);
        }

        // The copy starts at the origin. It keeps the source's default placement, which the copy
        // constructor does not carry over, and is detached from any group.
        tempPreset.SetPosition(new Vector2(0f,0f));
        tempPreset.SetDefaultPlacementType(preset.DefaultPlacement);
        tempPreset.SetGroupID(-1);

        return tempPreset;
    }

    
    /// <summary>
    /// Compares only tile name, pack and creator; the preset name, type and path are ignored.
    /// </summary>
    public bool SameBaseTile(DrasavoTilePresetBase other) {       //checks if another tile is the same as this tile
        return (this._tileName == other._tileName && this._tilePack == other._tilePack && this._tileCreator == other._tileCreator);
    }

    /// <summary>
    /// Overwrites this preset's settings in place, so existing subscribers keep their link to this
    /// object. With copyBaseTile false, the tile identity stays and only placement and appearance
    /// are taken. No update event is raised, so the caller must trigger whatever renderer,
    /// transform or lighting refresh it needs. Lighting and animation are read without null checks,
    /// so the other preset must have both.
    /// </summary>
    public virtual void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyBaseTile = true) {    //copies all the values from another tile

        if(copyBaseTile) {
            this._name = other._name;
            this._tileName = other.TileName;
            this._tilePack = other._tilePack;
            this._tileCreator = other.TileCreator;
            this._tileType = other.TileType;
            this._tilePath = other._tilePath;
            this._category = other.Category;
        }

        // Unlike the copy constructor, this copies the placement type, layer order and alpha
        // friendly collider flag. It does not copy the group ID.
        this._defaultPlacementType = other._defaultPlacementType;

        // Position and pivot are rebuilt from the source's values, so both must be non-null in the
        // source.
        this._position = new SVector2(other._position.ToVector2());
        this._pivot = new SVector2(other._pivot.ToVector2());
        this._rotation = other._rotation;

        this._scale = other._scale;
        this._blockedByMovementBlockers = other._blockedByMovementBlockers;

        this._hue = other._hue;
        this._brightness = other._brightness;
        this._saturation = other._saturation;
        this._tint = other._tint;
        this._opacity = other._opacity;

        this._ignoreTimeOfDay = other._ignoreTimeOfDay;

        this._flipH = other._flipH;
        this._flipV = other._flipV;

        this._chromaKeyEnabled = other._chromaKeyEnabled;
        this._chromaKeyColour = other._chromaKeyColour;
        this._chromeKeyTolerance = other._chromeKeyTolerance;
        this._chromaKeyReplacementAlpha = other._chromaKeyReplacementAlpha;
        this._chromaKeyReplacementColour = other._chromaKeyReplacementColour;

        this._hidden = other._hidden;
        this._locked = other._locked;
        this._hasDropShadow = other._hasDropShadow;
        this._blocksLight = other._blocksLight;
        this._alphaFriendlyCollider = other._alphaFriendlyCollider;
        this._onTerrainLayer = other._onTerrainLayer;

        this._mapLevel = other._mapLevel;
        this._sortingOrder = other._sortingOrder;
        this._layerOrder = other._layerOrder;

        // The radius list is replaced by a new list holding the same values.
        this._lighting._hasLight = other._lighting._hasLight;
        this._lighting._lightRadius = new List<float>();
        for(int J = 0; J < other._lighting._lightRadius.Count; J++) {
            this._lighting._lightRadius.Add(other._lighting._lightRadius[J]);
        }
        this._lighting._lightR = other._lighting._lightR;
        this._lighting._lightG = other._lighting._lightG;
        this._lighting._lightB = other._lighting._lightB;
        this._lighting._visibleThroughFog = other._lighting._visibleThroughFog;
        this._lighting._darkness = other._lighting._darkness;
        this._lighting._qualitySetting = other._lighting._qualitySetting;
        this._lighting._flicker = other._lighting._flicker;
        this._lighting._lightUpdates = other._lighting._lightUpdates;
        this._lighting._fov = other._lighting._fov;
        this._lighting._lightDirection = other._lighting._lightDirection;
        this._lighting._lightIntensity = other._lighting._lightIntensity;

        this._animation._playing = other._animation._playing;
        this._animation._framesPerSecond = other._animation._framesPerSecond;
        this._animation._triggered = other._animation._triggered;
        this._animation._startFrame = other._animation._startFrame;
        this._animation._endFrame = other._animation._endFrame;
        this._animation._noOfFrames = other._animation._noOfFrames;
        this._animation._delay = other._animation._delay;
        this._animation._delayTime = other._animation._delayTime;
        this._animation._delayVariance = other._animation._delayVariance;
        this._animation._ghostTileFrame = other._animation._ghostTileFrame;
        this._animation._destroyAfterOnePlay = other._animation._destroyAfterOnePlay;
        this._animation._currentFrame = other._animation._currentFrame;

        if(other._blocking != null) {
            this._blocking._blockingEnabled = other._blocking._blockingEnabled;
            this._blocking._light = other._blocking._light;
            this._blocking._toggleable = other._blocking._toggleable;
            this._blocking._movement = other._blocking._movement;
            this._blocking._oneWay = other._blocking._oneWay;
            this._blocking._oneWayDirection = other._blocking._oneWayDirection;
            this._blocking._sound = other._blocking._sound;
            this._blocking._vision = other._blocking._vision;
            this._blocking._colliderMode = other._blocking._colliderMode;
        }

        if(other._dropShadow != null) {
            this._dropShadow = new TileDropShadowProperties();
            this._dropShadow._dropShadowsFollowSun = other._dropShadow._dropShadowsFollowSun;
            this._dropShadow._followsSunUsesMapDefault = other._dropShadow._followsSunUsesMapDefault;
            this._dropShadow._shadowActive = other._dropShadow._shadowActive;
            this._dropShadow._shadowDirection = other._dropShadow._shadowDirection;
            this._dropShadow._shadowDirectionUsesMapDefault = other._dropShadow._shadowDirectionUsesMapDefault;
            this._dropShadow._shadowDistance = other._dropShadow._shadowDistance;
            this._dropShadow._shadowDistanceUsesMapDefault = other._dropShadow._shadowDistanceUsesMapDefault;
            this._dropShadow._shadowSize = other._dropShadow._shadowSize;
            this._dropShadow._shadowSizeUsesMapDefault = other._dropShadow._shadowSizeUsesMapDefault;
            this._dropShadow._shadowStrength = other._dropShadow._shadowStrength;
            this._dropShadow._shadowStrengthUsesMapDefault = other._dropShadow._shadowStrengthUsesMapDefault;
        }

        if(other.Ambience != null) {
            this._ambience = new TileAmbienceProperties();
            this._ambience.SetActive(other._ambience.Active);
            this._ambience.SetActiveTimeMax(other._ambience.ActiveTimeMax);
            this._ambience.SetActiveTimeMin(other._ambience.ActiveTimeMin);
            this._ambience.SetFalloffRadius(other._ambience.FalloffRadius);
            this._ambience.SetPath(other._ambience.Path);
            this._ambience.SetPlayWhileHidden(other._ambience.PlayWhileHidden);
            this._ambience.SetRadius(other._ambience.Radius);
            this._ambience.SetVolume(other._ambience.Volume);
        }

        this._visibleInLibrary = other._visibleInLibrary;
        this._official = other._official;
    }

    /// <summary>
    /// Switches which source tile the preset draws from and keeps position, colour and every other
    /// setting. The category is recomputed from the new type, unless the type is UNDEFINED; then
    /// the other tile's category is taken.
    /// </summary>
    public void SetNewTile(DrasavoTilePresetBase tile) {                                    //sets the tile to be a new tile
        Debug.Log("Setting new tile: " + tile);
        this._name = tile._name;
        this._tileName = tile._tileName;
        this._tilePack = tile._tilePack;
        this._tileCreator = tile._tileCreator;
        this._tilePath = tile._tilePath;
        this._tileType = tile._tileType;

        if(_tileType == DrasavoTile.TileType.UNDEFINED) { _category = tile._category; }
        else { SetCategory(_tileType); }
    }

    public void SetFilepath(string path) {                   //sets the physical path to the tile (OBSOLETE, or maybe I should remove the drasavo map tile dependency?)
        SetTilePath(path);
    }

    /// <summary>
    /// Fills the creator only when it is null or empty and the pack is one of two fixed pack names.
    /// Tiles from other packs, or with a creator already set, are left alone.
    /// </summary>
    void LegacyFix() {          //I used to store different creators under the same pack. I've completely changed this over a few versions. This setter is supposed to fix that for existing tiles. It's gotten kind of sloppy over time and should be cleaned up.
        if(string.IsNullOrEmpty(this._tileCreator) && this._tilePack == "Essentials") {
            this._tileCreator = "Quavobex";
        }
        if(string.IsNullOrEmpty(this._tileCreator) && this._tilePack == "Bramwells Tiles") {
            this._tileCreator = "Bramwell";
        }
    }

    /// <summary>
    /// Sets the category directly and bypasses the type mapping. SetNewTile or
    /// CopyValuesFromOtherPreset can overwrite it later.
    /// </summary>
    public void SetCategoryExternal(DrasavoTileUpgrade.TileCategory category) {
        this._category = category;
    }

    /// <summary>
    /// Maps Animated to Animated, Video to Video, and every other type (UNDEFINED included) to
    /// Image.
    /// </summary>
    protected void SetCategory(DrasavoTile.TileType tileType) {           //the category is separate from the type for official tiles?
        if(tileType == DrasavoTile.TileType.Object ||
            tileType == DrasavoTile.TileType.Wall ||
            tileType == DrasavoTile.TileType.Tilable || 
            tileType == DrasavoTile.TileType.Rope ||
            tileType == DrasavoTile.TileType.Map) {
            _category = DrasavoTileUpgrade.TileCategory.Image;
        }
        else if(tileType == DrasavoTile.TileType.Animated) {
            _category = DrasavoTileUpgrade.TileCategory.Animated;
        }
        else if(tileType == DrasavoTile.TileType.Video) {
            _category = DrasavoTileUpgrade.TileCategory.Video;
        }
        else {
            _category = DrasavoTileUpgrade.TileCategory.Image;
        }
    }

    public long UID {                                   //"unique" hash used by copy stamps. Not used for anything atm.
        get { return this._uID; }
    }
    public void SetUID(long uid) {
        this._uID = uid;
    }

    /// <summary>
    /// Resets transform, colour, chroma key and flags, and allocates a new instance of every nested
    /// property object and effect list, replacing any existing ones. It is virtual and called from
    /// every base constructor, so a derived override runs before that derived class's own
    /// constructor body. Identity fields, the path, the version, both lock flags and the UID are
    /// left untouched.
    /// </summary>
    public virtual void SetDefaultParameters() {                //sets the tile to it's default parameters. Used by the constructors. What are the default parameters supposed to be?

        this._position = new SVector2(Vector2.zero);
        this._pivot = new SVector2(Vector2.zero);
        this._rotation = 0f;

        // Uniform scale 1 and sorting order -1 are the starting values that placement and copies
        // begin from.
        this._scale = new SVector2(1f, 1f);

        this._sortingOrder = -1;
        this._mapLevel = 0;

        this._onTerrainLayer = false;

        this._groupID = -1;
        this._blockedByMovementBlockers = false;

        this._hidden = false;
        this._hue = 0.5f;
        this._brightness = 0.5f;
        this._saturation = 0.5f;

        this._tint = new SVector3(1f, 1f, 1f);
        this._opacity = 1f;

        this._ignoreTimeOfDay = false;

        this._chromaKeyEnabled = false;
        this._chromaKeyColour = new SVector3(1f, 1f, 1f);
        this._chromeKeyTolerance = 0.075f;
        this._chromaKeyReplacementAlpha = 0f;
        this._chromaKeyReplacementColour = SVector3.FromColor(Color.white);

        this._hasDropShadow = false;
        // Set true here so that presets built in code count as already upgraded.
        this._dropShadowLegacyUpgrade = true;

        this._blocksLight = false;
        this._alphaFriendlyCollider = false;

        // From here on each preset owns its own nested objects, and the constructors then write
        // into them field by field.
        this._lighting = new TileLightingProperties();
        this._animation = new TileAnimationProperties();
        this._effects = new List<IObjectEffect>();
        this._effectsNew = new List<ObjectEffectBase>();
        this._blocking = new TileBlockingProperties();        
        this._dropShadow = new TileDropShadowProperties();
        this._ambience = new TileAmbienceProperties();

        this._visibleInLibrary = true;
        this._official = false;
        this._editable = true;

        this._defaultPlacementType = MapOptions.ObjectPlacementType.Object;
    }

    /// <summary>
    /// Changes only the preset name, which == and GetHashCode both include.
    /// </summary>
    public void Rename(string name) {                           //renames the preset    
        this._name = name;
    }

    public void SetPresetName(string name) {                    //OBSOLETE, Use rename instead?
        Rename(name);
    }

    /// <summary>
    /// Changes only the tile name, so SameBaseTile and PresetMatch results change while the preset
    /// name and path stay.
    /// </summary>
    public void SetTileName(string name) {                      //sets the tile's name
        this._tileName = name;
    }

    public void SetEditable(bool value) {                       //I don't know if any place uses this?
        this._editable = value;
    }

    public bool Editable {
        get { return this._editable; }
    }

    public void SetVisibleInLibrary(bool value) {                   //determines whether or not the tile will be visible in the object library
        this._visibleInLibrary = value;
    }

    public bool VisibleInLibrary {
        get { return this._visibleInLibrary; }
    }

    /// <summary>
    /// Example: with _name "Door" and _version 0, the first call stores "Door" as the stem and
    /// produces "Door_1", and the second produces "Door_2". Later renames do not change the stored
    /// stem.
    /// </summary>
    public void IncrementVersion() {                            //Ugh, I think this was for preexisting versions? Might be obsolete now too?
        if(string.IsNullOrEmpty(_baseName)) {                   //the preexisting version thing was to get around me not bumping my tiles way back
            _baseName = _name;
        }
        _version++;
        _name = _baseName + "_" + _version.ToString();
    }

    /// <summary>
    /// Stricter than SameBaseTile because it also requires the same tile type, and a null meta
    /// counts as no match.
    /// </summary>
    public bool PresetMatch(DrasavoTileMeta meta) {       //does this preset and the meta relate to the same tile?
        if(meta == null) { return false; }
        return (this._tileName == meta.Name && this._tilePack == meta.Pack && this._tileCreator == meta.Creator && this._tileType == meta.Type);
    }

    public bool Official {                                      //is this an official Quavobex preset?
        get { return this._official; }
    }

    public void SetOfficial(bool official) {                    //set the tile as official. Determines editor interactability
        this._official = official;
    }

    public MapOptions.ObjectPlacementType DefaultPlacement {    //where does this tiletype usually get placed?
        get { return this._defaultPlacementType; }
    }

    public void SetDefaultPlacementType(MapOptions.ObjectPlacementType placement) {     //what's the tiles default placement when placed from toolbar.cs?
        this._defaultPlacementType = placement;
    }

    //setters & getters________________________________________________
    public string PresetName {
        get { return this._name; }
        private set { }
    }

    public string TileName {
        get { return this._tileName; }
        private set { }
    }

    public string TilePack {
        get { return this._tilePack; }
        private set { }
    }

    public string TileCreator {                             //who created this tile?
        get { return this._tileCreator; }
        private set { }
    }

    /// <summary>
    /// True only when tile name, creator, pack and path are all null or empty; the preset name is
    /// not considered.
    /// </summary>
    public bool IsEmpty {

        get { return (string.IsNullOrEmpty(this._tileName) &&
                        string.IsNullOrEmpty(this._tileCreator) &&
                        string.IsNullOrEmpty(this._tilePack) &&
                        string.IsNullOrEmpty(this._tilePath));
        }
    }

    /// <summary>
    /// Returns the path with backslashes turned into forward slashes, so a stored "pack\tile" reads
    /// as "pack/tile". A null path stays null.
    /// </summary>
    public string TilePath {
        get {
            if(this._tilePath != null) {
                return this._tilePath.Replace("\\", "/");
            }
            return null;
        }
        private set {
        }
    }

    /// <summary>
    /// A null path is ignored and the current path is kept; any other path has its separators
    /// normalised on the way in.
    /// </summary>
    public void SetTilePath(string path) {      //where is this located physically on the drive?
        if(path == null) { return; }
        this._tilePath = path.Replace("\\", "/");
    }

    public DrasavoTile.TileType TileType {
        get { return this._tileType; }
        private set { }
    }

    public DrasavoTileUpgrade.TileCategory Category {
        get { return this._category; }
        private set { }
    }

    public void SetCreator(string creator) {
        this._tileCreator = creator;
    }

    public void SetPack(string pack) {
        this._tilePack = pack;
    }

    /// <summary>
    /// Returns a fresh zero vector when the field is null, without storing it.
    /// </summary>
    public SVector2 Position {
        get {
            if(this._position == null) { return new SVector2(0, 0); }
            return this._position;
        }
        private set { }
    }

    /// <summary>
    /// Wraps the Vector2 in a new SVector2 and always raises the transform event.
    /// </summary>
    public void SetPosition(Vector2 pos) {          //set the tile's position by Vector2
        this._position = new SVector2(pos);
        TransformUpdateRequired();
    }

    public void SetPosition(SVector2 pos, bool update = true) {     //OBSOLETE
        this._position = pos;
        if(update) { TransformUpdateRequired(); }
    }

    public void SetPivot(SVector2 pivot, bool update = true) {      //for some tiles like ropes, rotation happens from the bottom, but they're positioned by the top
        this._pivot = pivot;
        if(update) { TransformUpdateRequired(); }
    }

    public float Rotation {
        get { return this._rotation; }
        private set { }
    }

    /// <summary>
    /// Example: 90 degrees gives about 1.5708 radians.
    /// </summary>
    public float RotationRads {
        get { return this._rotation * Mathf.Deg2Rad; }
    }

    public void SetRotation(float rotation, bool update = true) {
        this._rotation = rotation;
        if(update) { TransformUpdateRequired(); }
    }

    public SVector2 Scale {
        get { return this._scale; }
    }

    /// <summary>
    /// Flips are applied as negative scale: a scale of (2, 3) reads as (-2, 3) with FlipH set, and
    /// as (-2, -3) with both flips set.
    /// </summary>
    public Vector2 ScaleAsVector2 {
        get { return new Vector2(this._scale.x * (_flipH ? -1 : 1), this._scale.y * (_flipV ? -1 : 1)); }
    }

    /// <summary>
    /// Same as ScaleAsVector2, with z fixed at 1 so it can be used directly as a transform scale.
    /// </summary>
    public Vector3 ScaleAsVector3 {
        get { return new Vector3(this._scale.x * (_flipH ? -1 : 1), this._scale.y * (_flipV ? -1 : 1), 1); }
    }

    public virtual void SetScale(SVector2 size, bool update = true) {       //I think I was summing the scale with the base preset's scale for groups? I've changed it so groups inherit the scale from their parent tiles.
        this._scale = size;
        if(update) { TransformUpdateRequired(); }
    }

    /// <summary>
    /// Uniform overload: 2 gives (2, 2).
    /// </summary>
    public void SetScale(float size, bool update = true) {
        this._scale = new SVector2(size, size);
        if(update) { TransformUpdateRequired(); }
    }

    /// <summary>
    /// Not saved, and not reset by SetMoving; the caller manages it.
    /// </summary>
    public Vector2 TempScale {
        get { return _tempScale; }
    }

    public void SetTempScale(Vector2 scale) {
        _tempScale = scale;
    }


    /// <summary>
    /// Returns Position while no temporary position has been set. A temporary position exactly at
    /// the origin also reads as Position.
    /// </summary>
    public Vector2 TempPosition {
        get { if(_tempPosition == Vector2.zero) { return Position.ToVector2(); } return _tempPosition; }
    }

    public void SetTempPosition(Vector2 pos) {
        _tempPosition = pos;
    }

    public float TempRotation {
        get { return _tempRotation; }
    }

    /// <summary>
    /// Setting any value, including 0, marks TempRotationSet.
    /// </summary>
    public void SetTempRotation(float val) {
        _tempRotationSet = true;
        _tempRotation = val;
    }

    public bool TempRotationSet {
        get { return _tempRotationSet; }
    }

    public int MapLevel {                   //what map level (floor number, 0 is the bottom) is this tile on
        get { return this._mapLevel; }
    }

    /// <summary>
    /// Raises OnTransformUpdated, not OnMapLevelUpdated.
    /// </summary>
    public void SetMapLevel(int level) {
        this._mapLevel = level;
        TransformUpdateRequired();
    }

    public int SortingOrder {               //what order should the tile be rendered in? lower numbers means the tile will be rendered first, and therefore be behind tiles with a higher sorting order.
        get { return this._sortingOrder; }
    }

    /// <summary>
    /// Sets the order without raising any event; call LayerUpdateRequired when the map needs to
    /// resort.
    /// </summary>
    public void SetSortOrder(int order) {
        this._sortingOrder = order;
    }

    public int LayerOrder {
        get { return this._layerOrder; }
    }

    /// <summary>
    /// Raises no event. The value is not saved.
    /// </summary>
    public void SetLayerOrder(int order) {                  //what layer is this tile within? Determines what layers this tile shares a sort order with
        this._layerOrder = order;
    }

    public void LayerUpdateRequired() {                     //triggers the map to sort the tiles by layer order
        if(OnLayerUpdateRequired != null) { OnLayerUpdateRequired(); }
    }

    public bool OnTerrainLayer {
        get { return this._onTerrainLayer; }
    }

    /// <summary>
    /// Only stores the flag; no event is raised.
    /// </summary>
    public void SetOnTerrainLayer(bool value) {             //is the tile located on the bottom, terrain layer? Forces sort order 0
        this._onTerrainLayer = value;
    }

    public bool BlockedByMovementBlockers { get { return _blockedByMovementBlockers; } }
    public void SetBlockedByMovementBlockers(bool value) {                                      //Deprecated.
        this._blockedByMovementBlockers = value;
    }

    public int GroupID { get { return this._groupID; } }
    public void SetGroupID(int ID) {
        this._groupID = ID;
    }

    /// <summary>
    /// Returns the live object, so edits made through it raise no event; call
    /// LightingUpdateRequired afterwards so the renderer notices.
    /// </summary>
    public TileLightingProperties LightProperties {                                             //accessor for light properties
        get { return this._lighting; }
    }

    /// <summary>
    /// Live object as well: direct edits need UpdateDropshadow or SetDropShadow to reach the
    /// renderer.
    /// </summary>
    public TileDropShadowProperties DropShadowProperties {                                      //accessor for dropshadow properties
        get { return this._dropShadow; }
    }

    public bool HasDropShadow {                                                                 //does this tile have a drop shadow
        get { return false; }
        private set { }
    }

    /// <summary>
    /// Writes straight into the drop shadow object, so DropShadowProperties must be non-null. The
    /// event is raised on every call, whether or not the value changed.
    /// </summary>
    public void SetDropShadow(bool value) {
        _dropShadow._shadowActive = value;
        if (OnDropShadowUpdateRequired != null) { OnDropShadowUpdateRequired(); }
    }

    /// <summary>
    /// Raises the event only while the shadow is active, so turning a shadow off has to go through
    /// SetDropShadow to be seen.
    /// </summary>
    public void UpdateDropshadow() {                                                            //The drop shadow events don't automatically trigger the renderer, I have to add this in so the drop shadow actually updates without extra information. I think I did this just for the editor menu stuff
        if(_dropShadow._shadowActive) {
            if(OnDropShadowUpdateRequired != null) { OnDropShadowUpdateRequired(); }
        }
    }

    /// <summary>
    /// Live object; changing blocking values through it raises no event from this class.
    /// </summary>
    public TileBlockingProperties Blocking {                                                    //accessor for blocking properties
        get { return this._blocking; }
    }

    /// <summary>
    /// Nothing in this class calls it, so collider changes have to be announced by the caller.
    /// </summary>
    public void ColliderUpdateRequired() {                                                      //I think I use this just for editable collider stuff
        if(this.OnColliderUpdated != null) { this.OnColliderUpdated(); }
    }

    public bool HasLight {                                                                      //does this tile have a light source attached
        get { return this._lighting._hasLight; }
        private set { }
    }

    /// <summary>
    /// Through LightingUpdateRequired this also calls LightUpdated on the lighting object.
    /// </summary>
    public void SetHasLight(bool value) {
        this._lighting._hasLight = value;
        LightingUpdateRequired();
    }

    /// <summary>
    /// Reads only the first radius entry, so an empty radius list throws here.
    /// </summary>
    public float LightRadius {                                                                  //what is the tile's light radius. Typically a diameter, some tiles double the radius to get it to line up in code.
        get { return this._lighting._lightRadius[0]; }
        private set { }
    }

    /// <summary>
    /// Example: a radius of 2.25 becomes 2 before the conversion from the unity unit to the inch
    /// unit of UnitConversion.
    /// </summary>
    public float LightRadiusSquares {                                                           //squares are 1.25x1.25m
        get { return UnitConversion.ConvertDistanceUnit(this._lighting._lightRadius[0]/1.125f, UnitConversion.DistanceUnit.unity, UnitConversion.DistanceUnit.inch); }
        private set { }
    }

    /// <summary>
    /// Replaces the whole radius list with a single entry, so any extra radii are dropped.
    /// LightUpdated runs once here and once more inside LightingUpdateRequired.
    /// </summary>
    public void SetLightRadius(float value) {
        this._lighting._lightRadius = new List<float>();
        this._lighting._lightRadius.Add(value);
        this._lighting.LightUpdated();
        LightingUpdateRequired();
    }

    public Color LightColor {
        get { return this._lighting.LightColor; }
        private set { }
    }

    /// <summary>
    /// Only red, green and blue are stored; the alpha of the passed colour is dropped.
    /// </summary>
    public void SetLightColor(Color value) {
        this._lighting._lightR = value.r;
        this._lighting._lightG = value.g;
        this._lighting._lightB = value.b;
        LightingUpdateRequired();
    }

    public bool LightThroughFog {
        get { return this._lighting._visibleThroughFog; }
        private set { }
    }

    /// <summary>
    /// FOV and direction go through the lighting object's own setters, while intensity and fog
    /// visibility below are written directly. All four then raise the lighting event.
    /// </summary>
    public void SetLightFOV(int value) {
        this._lighting.SetFOV(value);
        LightingUpdateRequired();
    }

    public void SetLightDirection(int value) {
        this._lighting.SetLightDirection(value);
        LightingUpdateRequired();
    }

    public void SetLightIntensity(float value) {
        this._lighting._lightIntensity = value;
        LightingUpdateRequired();
    }

    public void SetLightThroughFog(bool value) {
        this._lighting._visibleThroughFog = value;
        LightingUpdateRequired();
    }

    public float Hue {
        get { return this._hue; }
    }

    /// <summary>
    /// Hue, saturation, brightness, tint, opacity, time-of-day and chroma key setters all store the
    /// value unchecked and raise OnRendererUpdateRequired.
    /// </summary>
    public void SetHue(float hue) {
        this._hue = hue;
        RendererUpdateRequired();
    }

    public float Saturation {
        get { return this._saturation; }
    }

    public void SetSaturation(float sat) {
        this._saturation = sat;
        RendererUpdateRequired();
    }

    public float Brightness {
        get { return this._brightness; }
    }

    public void SetBrightness(float brightness) {
        this._brightness = brightness;
        RendererUpdateRequired();
    }

    public Color Tint {
        get { return this._tint.ToColor; }
    }

    public void SetTint(Color c) {
        this._tint = SVector3.FromColor(c);
        RendererUpdateRequired();
    }

    public float Opacity {
        get { return this._opacity; }
    }

    public void SetOpacity(float value) {
        this._opacity = value;
        RendererUpdateRequired();
    }

    public bool IgnoreTimeOfDay {
        get { return this._ignoreTimeOfDay; }
    }

    public void SetIgnoreTimeOfDay(bool value) {
        this._ignoreTimeOfDay = value;
        RendererUpdateRequired();
    }

    public bool FlipH {
        get { return this._flipH; }
    }

    /// <summary>
    /// Flips raise the shape event rather than the renderer event, and their effect on scale shows
    /// up through ScaleAsVector2 and ScaleAsVector3.
    /// </summary>
    public void SetFlipH(bool flip) {
        this._flipH = flip;
        ShapeUpdateRequired();
    }

    public bool FlipV {
        get { return this._flipV; }
    }

    public void SetFlipV(bool flip) {
        this._flipV = flip;
        ShapeUpdateRequired();
    }

    public bool ChromaKeyEnabled {
        get { return this._chromaKeyEnabled; }
    }

    public void SetChromaKeyEnabled(bool val) {
        _chromaKeyEnabled = val;
        RendererUpdateRequired();
    }

    public Color ChromaKeyColour {
        get { return _chromaKeyColour.ToColor; }
    }

    public void SetChromaKeyColour(Color c) {
        _chromaKeyColour = SVector3.FromColor(c);
        RendererUpdateRequired();
    }

    public float ChromaKeyTolerance {
        get { return _chromeKeyTolerance; }
    }

    public void SetChromaKeyTolerance(float val) {
        this._chromeKeyTolerance = val;
        RendererUpdateRequired();
    }

    public Color ChromaKeyReplacementColour {
        get { return _chromaKeyReplacementColour.ToColor; }
    }

    public void SetChromaKeyReplacementColour(Color c) {
        _chromaKeyReplacementColour = SVector3.FromColor(c);
        RendererUpdateRequired();
    }

    public float ChromaKeyReplacementAlpha {
        get { return _chromaKeyReplacementAlpha; }
    }

    public void SetChromaKeyReplacementAlpha(float val) {
        _chromaKeyReplacementAlpha = val;
        RendererUpdateRequired();
    }

    public bool Hidden {
        get { return this._hidden; }
    }

    /// <summary>
    /// Compares with the old value, so the event fires only on a real change; setting the same
    /// value twice raises nothing.
    /// </summary>
    public void SetHidden(bool value) {
        bool old = _hidden;
        this._hidden = value;
        if(_hidden != old) {
            if(OnHiddenUpdated != null) { OnHiddenUpdated(); }
        }
    }

    public bool Locked {                            //is the map tile locked? Locked tiles are uneditable, but can have their scale modified in the editor
        get { return this._locked; }
    }

    /// <summary>
    /// Same change test as SetHidden. The super lock is not consulted here, so keeping a
    /// super-locked tile from unlocking is left to callers.
    /// </summary>
    public void SetLocked(bool locked) {
        bool old = _locked;
        this._locked = locked;
        if(_locked != old) {
            if(this.OnLockUpdateRequired != null) { this.OnLockUpdateRequired(); }
        }
    }

    public bool SuperLocked {                                       //is the map tile super locked? This would block a locked tile from being unlocked in the editor
        get { return this._superLocked; }
    }

    public void SetSuperLocked(bool locked) {
        bool old = _superLocked;
        this._superLocked = locked;
        if(_superLocked != old) {
            if(this.OnLockUpdateRequired != null) { this.OnLockUpdateRequired(); }
        }
    }

    /// <summary>
    /// Delegates to the blocking object; no update event is raised from here.
    /// </summary>
    public void SetBlockingEnabled(bool enabled) {                  //toggles whether or not the tile blocks things. Used for animated tiles attached to a door? Feels a bit hackjob.
        Blocking.SetBlockingEnabled(enabled);
    }

    /// <summary>
    /// Live object; ambience changes made through it raise no event.
    /// </summary>
    public TileAmbienceProperties Ambience {                        //accessor for the ambience
        get { return this._ambience; }
    }

    public TileAnimationProperties Animation {
        get { return this._animation; }
    }

    /// <summary>
    /// Returns a new list on each call, so adding to or removing from it does not change the
    /// preset; the effect objects themselves are shared.
    /// </summary>
    public List<IObjectEffect> AllEffects {                         //accessor for and deprecated effects, use all effects new
        get {
            List<IObjectEffect> allEffects = new List<IObjectEffect>();
            foreach(IObjectEffect effect in _effects) {
                allEffects.Add(effect);
            }
            return allEffects;
        }
    }
    /// <summary>
    /// Also a shallow copy of the current list. Use AddEffect and RemoveEffect to change the
    /// preset's effects so that the events fire.
    /// </summary>
    public List<ObjectEffectBase> AllEffectsNew {                   //accessor for all effects
        get {
            List<ObjectEffectBase> allEffects = new List<ObjectEffectBase>();
            foreach(ObjectEffectBase effect in _effectsNew) {
                allEffects.Add(effect);
            }
            return allEffects;
        }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name, returning the first match or null when nothing
    /// matches.
    /// </summary>
    public ObjectEffectBase GetFirstEffectForName(string name) {            //gets the first effect with this name, can be used to quickly get an effect in order to update it
        foreach(ObjectEffectBase eff in _effectsNew) {
            if(eff.Name == name) {
                return eff;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new list in list order, empty when nothing matches.
    /// </summary>
    public List<ObjectEffectBase> GetAllEffectsForName(string effectName) {         //gets all effects with a matching name, I don't think I'm using this?
        List<ObjectEffectBase> effects = new List<ObjectEffectBase>();
        foreach(ObjectEffectBase eff in _effectsNew) {
            if(eff.Name == effectName) {
                effects.Add(eff);
            }
        }
        return effects;
    }

    /// <summary>
    /// The same instance is never added twice, but both events still fire on a repeat call. Adding
    /// an effect named Light Flicker or Light Blink also turns the light on, which raises the
    /// lighting event.
    /// </summary>
    public void AddEffect(ObjectEffectBase e) {                                     //adds an effect to the preset
        Debug.Log("Effect added: " + e.Name);
        if(!this._effectsNew.Contains(e)) {
            this._effectsNew.Add(e);
        }
        if(this.OnEffectsUpdated != null) { this.OnEffectsUpdated(); }
        if(this.OnEffectAdded != null) { this.OnEffectAdded(e.Name); }

        if(e.Name == "Light Flicker" || e.Name == "Light Blink") {                  //legacy stuff from when lights were triggered by the effect, not the preset
            this.SetHasLight(true);
        }
    }

    /// <summary>
    /// Removes by instance, and the event fires even if the effect was not in the list.
    /// </summary>
    public void RemoveEffect(ObjectEffectBase e) {                                  //removes an effect from the preset
        Debug.Log("Effect removed: " + e.Name);
        this._effectsNew.Remove(e);
        if(this.OnEffectsUpdated != null) { this.OnEffectsUpdated(); }
    }

    public bool HasEffect(string effectName) {              //does this preset have an effect with this name?
        foreach(ObjectEffectBase eff in _effectsNew) {
            if(eff.Name == effectName) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the selected flag before raising OnSelected, so handlers already see the preset as
    /// selected.
    /// </summary>
    public void Select(bool asGroup) {                      //it triggers the OnSelected event
        this.selected = true;
        if(this.OnSelected != null) { this.OnSelected(asGroup); }
    }
    public void SelectEvent() {
        if(this.OnSelectedUI != null) { this.OnSelectedUI(); }        //probably expendable
    }
    public void SelectLight() {
        if(this.OnSelectedLight != null) { this.OnSelectedLight(); }    //probably expendable
    }

    /// <summary>
    /// Clears the flag first, then raises OnDeselected; it also writes a debug log line on every
    /// call.
    /// </summary>
    public void Deselect() {                        //triggers the OnDeselected event
        Debug.Log("Deselected 1");
        this.selected = false;
        if(this.OnDeselected != null) { this.OnDeselected(); }
    }

    public void DeselectEvent() {
        if(this.OnDeselectedUI != null) { this.OnDeselectedUI(); }        //probably expendable
    }

    /// <summary>
    /// Also ends any mouse move by clearing the moving flag, but leaves the temporary position as
    /// it is.
    /// </summary>
    public void DeselectLight() {
        this._moving = false;
        if(this.OnDeselectedLight != null) { this.OnDeselectedLight(); }    //probably expendable
    }

    public void Deleted() {                         //should be expendable
        if(OnDeleted != null) { OnDeleted(); }
    }

    /// <summary>
    /// Only raises OnCondemned; no state changes here.
    /// </summary>
    public void Condemned() {

        if(OnCondemned != null) { OnCondemned(); }
    }



    public void RendererUpdateRequired() {      //these next methods trigger events that refresh the map tile's appearance based on the preset. They should all use: if (OnRendererUpdateRequired  != null) { OnRendererUpdateRequired(); } Or their own event...
        if (OnRendererUpdateRequired != null) { OnRendererUpdateRequired(); }
    }

    public void ShapeUpdateRequired() {
        if (OnShapeUpdateRequired != null) { OnShapeUpdateRequired(); }
    }

    /// <summary>
    /// Raises the event first, then tells the lighting object its values changed.
    /// </summary>
    public void LightingUpdateRequired() {
        if (OnLightingUpdateRequired != null) { OnLightingUpdateRequired(); }
        _lighting.LightUpdated();
    }

    /// <summary>
    /// Raised by the position, pivot, rotation, scale and map level setters, unless their update
    /// argument is false.
    /// </summary>
    public void TransformUpdateRequired() {
        if (OnTransformUpdated != null) { OnTransformUpdated(); }
    }

    public void MapLevelUpdateRequired() {
        if (OnMapLevelUpdated != null) { OnMapLevelUpdated(); }
    }

    /// <summary>
    /// This is the only place in the class that raises OnShapeAlterRequired.
    /// </summary>
    public void ShapeAlterRequired() {
        if (OnShapeAlterRequired != null) { OnShapeAlterRequired(); }
    }

    /// <summary>
    /// Uses ?. on the position, so a preset with no position still prints; null strings print as
    /// empty.
    /// </summary>
    public override string ToString() {         //helper string
        return (_name + " - " + _tileName + " - " + _tilePack + " - " + _tileCreator + " - " + _tileType.ToString() + " - " + _category.ToString() + " - " + _mapLevel.ToString() + " - " + _sortingOrder.ToString() + " - " + _defaultPlacementType.ToString() + " - " + _position?.ToString() + " --- " + _tilePath);
    }

    public bool Moving {
        get {
            return _moving;
        }
    }

    /// <summary>
    /// Resets the temporary position to zero, so TempPosition falls back to Position at both the
    /// start and the end of a move.
    /// </summary>
    public void SetMoving(bool val) {
        _moving = val;
        _tempPosition = Vector2.zero;
    }

    /// <summary>
    /// Like SetMoving, this clears the temporary position; the passed value is not stored.
    /// </summary>
    public void SetRotating(bool val) {
        _tempPosition = Vector2.zero;
    }

    public void SetAnimationStarted() { }

    //A bunch of weird overloads I foolishly wrote that can be completely removed by now (I think?),
    public static bool operator ==(DrasavoTilePresetBase s1, DrasavoTilePresetBase s2) {
        // Two nulls are equal and one null is not. Otherwise the presets must match on identity,
        // path, category, sorting order, position, map level and placement type; colour, rotation,
        // scale and nested settings are ignored.
        if (s1 is null) { return s2 is null; }
        if (s2 is null) { return false; }

        return  s1._name == s2._name && 
            s1._tileName == s2._tileName && 
            s1._tilePack == s2._tilePack && 
            s1._tileCreator == s2._tileCreator && 
            s1._tilePath == s2._tilePath && 
            s1._category == s2._category && 
            s1._sortingOrder == s2._sortingOrder && 
            s1._position == s2._position && 
            s1._mapLevel == s2._mapLevel && 
            s1._defaultPlacementType == s2._defaultPlacementType;
    }

    public static bool operator !=(DrasavoTilePresetBase s1, DrasavoTilePresetBase s2) {
        return !(s1 == s2);
    }

    /// <summary>
    /// Requires the exact same runtime type, so a base preset never equals a derived preset with
    /// matching values, even though == would report a match.
    /// </summary>
    public override bool Equals(object obj) {
        if(obj is null || obj.GetType() != GetType()) {
            return false;
        }
        return this == (DrasavoTilePresetBase)obj;
    }

    /// <summary>
    /// Builds one string from most of the fields that == compares (map level is left out) and
    /// hashes it, so presets that are equal produce equal hashes.
    /// </summary>
    public override int GetHashCode() {
        return (_name + _tileName + _tilePack + _tileCreator + _tilePath + _category + _sortingOrder + _position + _defaultPlacementType).GetHashCode();
    }

    //Various methods to ensure backwards compatibility and these logistics work with serialisation and the binary converter
    [System.Runtime.Serialization.OnDeserializing]
    public void EnsureDefaultVariables(StreamingContext context) {              //ensures there are default variables loaded in
        // Runs before any field is read from the stream, so fields missing from older saves keep
        // these defaults instead of ending up null or zero.
        this.SetDefaultParameters();
        // Saved data that stores the flag as true overwrites this. Older data without it leaves it
        // false, which triggers the drop shadow upgrade in SetCorrectProperties.
        this._dropShadowLegacyUpgrade = false;
    }

    /// <summary>
    /// Runs after all fields are read. Each step turns an old setting into its current form and
    /// clears or marks the old value, so a preset saved after upgrading is not upgraded again.
    /// </summary>
    [OnDeserialized]
    public void SetCorrectProperties(StreamingContext context) {                //sets the tiles to use the correct variables, and do legacy fixes

        // Old data with UNDEFINED placement gets the Object default.
        if(this._defaultPlacementType == MapOptions.ObjectPlacementType.UNDEFINED) { this._defaultPlacementType = MapOptions.ObjectPlacementType.Object; }

        // Only the x component is tested, and a NaN there resets the whole vector to the origin.
        if(float.IsNaN(this._position.x)) { this._position = new SVector2(0, 0); }                                      //pos and pivot need the nan checks because we don't want to break the map
        if(float.IsNaN(this._pivot.x)) { this._pivot = new SVector2(0, 0); }

        // Runs only when old-format effects exist. It replaces _effectsNew outright, then empties
        // the old list so the conversion happens once.
        if (this._effects.Count > 0) {                                                  //turns all effects into the new effects class
            _effectsNew = new List<ObjectEffectBase>();
            foreach (IObjectEffect eff in this._effects) {                      
                if (eff as TileEffectFloat != null) {
                    _effectsNew.Add(new ObjectEffectFloat((TileEffectFloat)eff));
                }
                else if (eff as TileEffectHFloat != null) {
                    // The horizontal float variant maps to the same ObjectEffectFloat type as the
                    // plain float effect.
                    _effectsNew.Add(new ObjectEffectFloat((TileEffectHFloat)eff));
                }
                else if (eff as TileEffectRotate != null) {
                    TileEffectRotate rotate = (TileEffectRotate)eff;
                    // A second property of exactly 1 selects the pivot rotate effect; any other
                    // value, for example 0, gives the plain rotate effect.
                    if (rotate.GetProperty2() == 1f) {
                        _effectsNew.Add(new ObjectEffectRotatePivot(rotate));
                    }
                    else {
                        _effectsNew.Add(new ObjectEffectRotate(rotate));
                    }
                }
                else if (eff as TileEffectShake != null) {
                    _effectsNew.Add(new ObjectEffectShake((TileEffectShake)eff));
                }
                else if (eff as TileEffectTileScroll != null) {
                    _effectsNew.Add(new ObjectEffectTileScroll((TileEffectTileScroll)eff));
                }
            }
            _effects = new List<IObjectEffect>();
        }

        // If lighting flicker is on but no flicker effect exists, one with default settings is
        // added; an existing flicker effect is left as it is.
        if (this.LightProperties._flicker) {                    //adds a light flicker effect to tiles that have lighting where flicker is enabled but don't have the effect class
            bool flickerExists = false;
            foreach (ObjectEffectBase eff in this._effectsNew) {
                if (eff as ObjectEffectLightFlicker != null) {
                    flickerExists = true;
                    break;
                }
            }
            if (!flickerExists) {
                this._effectsNew.Add(new ObjectEffectLightFlicker());
            }
        }

        // Old light-blocking tiles become blocking for light, vision and movement but not sound,
        // and they cannot be toggled. Clearing the flag stops this from running again.
        if (this._blocksLight) {                            //triggers the blocking properties to be set so they match the blocking lights
            this._blocking._blockingEnabled = true;
            this._blocking._light = this._blocksLight;
            this._blocking._vision = this._blocksLight;
            this._blocking._sound = false;
            this._blocking._movement = true;
            this._blocking._toggleable = false;
            this._blocksLight = false;
        }

        // Upgrades only when the collider mode is still 0, so a mode set by newer data is never
        // overwritten; the old flag is cleared only in that case.
        if (this._alphaFriendlyCollider && _blocking._colliderMode == 0) {      //sets the alpha friendly collider to work in a way that matches old versions
            this._blocking._colliderMode = 1;
            this._alphaFriendlyCollider = false;
        }

        if (!this._dropShadowLegacyUpgrade) {                       //updates drop shadow to work with the new settings
            // Copies the old on/off flag into the new shadow settings, then marks the upgrade as
            // done.
            this._dropShadow._shadowActive = this._hasDropShadow;
            this._dropShadowLegacyUpgrade = true;
            // Tiles from this one pack get the shadow switched off regardless of the old flag.
            if (this._tilePack == "MastersToolkit") {               //masters toolkit tiles used to break with the drop shadows, as the shadows were 
                this._dropShadow._shadowActive = false;
            }
            // Repeatable presets get fixed values of strength 1, size 1 and distance 0 that ignore
            // the map defaults.
            if (this is DrasavoTilePresetRepeatable) {
                this._dropShadow._shadowStrength = 1;
                this._dropShadow._shadowStrengthUsesMapDefault = false;

                this._dropShadow._shadowSize = 1;
                this._dropShadow._shadowSizeUsesMapDefault = false;

                this._dropShadow._shadowDistance = 0;
                this._dropShadow._shadowDistanceUsesMapDefault = false;
            }
        }
    }
}
