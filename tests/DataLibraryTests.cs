/*
 * Exercises the map, tile preset, cartographer collection, note, audio, playlist, soundscape,
 * image, video and effect types through their public calls. Most tests build an object, push it
 * through a BinaryFormatter round trip and check what the loaded copy holds. Older saved data is
 * imitated by writing private fields through reflection before the round trip, so the load-time
 * upgrade code meets the shapes it would find in old saves. The one shared static is the current
 * user: some tests set it, Dispose clears it after each test, and assembly-wide parallel test runs
 * are turned off so tests never race on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using FoW;
using UnityEngine;
using Xunit;

// Jobs J54–J74 (data library) through the classes as their callers use them.
public class DataLibraryTests : IDisposable
{
    // Tests that set the current user give it back.
    public void Dispose() { AccountManager.currentUser = null; }

    /// <summary>
    /// Serializes the object graph into memory and reads it straight back, so any logic the types
    /// run when loaded from saved data applies to the result. The caller gets a new graph rather
    /// than the instance it passed in, which is why tests compare with == or Equals rather than
    /// Assert.Same.
    /// </summary>
    static T RoundTrip<T>(T o)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, o);
            // Serialize leaves the stream positioned at its end, so without this rewind
            // Deserialize would start reading at the end of the stream and fail.
            ms.Position = 0;
            return (T)bf.Deserialize(ms);
        }
    }

    // Old saved data is simulated by writing the stored field directly.
    static FieldInfo Field(Type t, string name)
    {
        // DeclaredOnly restricts each lookup to the fields declared on that exact type, and
        // private fields of a base class are not visible from a derived type, so the loop climbs
        // the hierarchy until one level declares the name.
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        // A renamed or removed field makes the test fail here with the field name, not later with
        // a null reference.
        throw new MissingFieldException(name);
    }
    /// <summary>
    /// Both helpers look the field up on the runtime type of the object, so a field declared on any
    /// base class of a derived preset is still found.
    /// </summary>
    static void Set(object o, string name, object v) { Field(o.GetType(), name).SetValue(o, v); }
    static object Get(object o, string name) { return Field(o.GetType(), name).GetValue(o); }

    /// <summary>
    /// Defaults give a plain Object-type preset. Tests override only the argument they need, which
    /// keeps the other identity values equal between presets meant to match.
    /// </summary>
    static DrasavoTilePresetBase Preset(string name = "Rock", string pack = "Forest", string creator = "Ana", DrasavoTile.TileType type = DrasavoTile.TileType.Object)
    {
        return new DrasavoTilePresetBase(name, pack, creator, type);
    }

    /// <summary>
    /// Rebuilds the plain text of a formatted string by reading each character object's private
    /// character field, so size, colour and link settings play no part in the comparison.
    /// </summary>
    static string Chars(DrasavoTextString s) { return new string(s.Characters.Select(c => (char)Get(c, "_character")).ToArray()); }

    // J54
    [Fact]
    public void J54_NewMapHasStartPointFogSlotsAndTakesEdits()
    {
        // The map constructor records the current user as its creator, so the user has to be set
        // before the map is built.
        AccountManager.currentUser = "Ana";
        DrasavoMapUpgrade map = new DrasavoMapUpgrade("Keep");
        Assert.Equal("Ana", map.Creator);
        // A new map starts with exactly one bookmark, named StartPoint.
        Assert.Equal("StartPoint", Assert.Single(map.Bookmarks).Name);
        // Three soundscape slots, indexed 0 to 2, which is why setting slot 3 at the end of this
        // test throws.
        Assert.Equal(3, ((SoundscapePreset[])Get(map, "_linkedPresets")).Length);
        List<FogOfWarChunk> fog = ((Dictionary<int, List<FogOfWarChunk>>)Get(map, "_fogLevelDataFull"))[0];
        Assert.Equal(4, fog.Count);
        // Level 0 of the fog data holds four chunks, each with 512 by 512 bytes, all equal to 255.
        Assert.All(fog, c => Assert.True(c.fogData.Length == 512 * 512 && c.fogData.All(v => v == 255)));
        // NextUID hands out a new number on every read: the first read gives 1 and the second
        // gives 2, so even an inspection in a debugger uses up a value.
        Assert.Equal(1, map.NextUID);
        Assert.Equal(2, map.NextUID);
        Assert.NotEqual("Unknown", map.CreationDate);

        DrasavoMapTileUpgradeBase tile = new DrasavoMapTileUpgradeBase(Preset());
        map.AddTile(tile);
        Assert.Equal(1, map.TileCount);
        // Removing null is tolerated and leaves the count unchanged; only removing the tile that
        // was added brings it back to 0.
        map.RemoveTile(null);
        map.RemoveTile(tile);
        Assert.Equal(0, map.TileCount);

        EmbeddedLink a = new EmbeddedLink(), b = new EmbeddedLink();
        map.AddEmbeddedLink(a);
        // UpdateLink swaps the old link for the new one in place, so the list still holds a single
        // entry and that entry is b.
        map.UpdateLink(a, b);
        Assert.Same(b, Assert.Single(map.EmbeddedLinks));
        map.AddBookmark(new MapBookmark("Door", new Vector2(3, 4), 1));
        // The added bookmark is listed ahead of the StartPoint bookmark.
        Assert.Equal(new[] { "Door", "StartPoint" }, map.Bookmarks.Select(x => x.Name));

        SoundscapePreset night = new SoundscapePreset("Night");
        map.SetSoundscapePreset(night, 2);
        Assert.Same(night, ((SoundscapePreset[])Get(map, "_linkedPresets"))[2]);
        // Slot indices are not range-checked ahead of the array write, so index 3 surfaces as the
        // array's own IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => map.SetSoundscapePreset(night, 3));
    }

    // J55
    [Fact]
    public void J55_LoadedMapDropsDuplicateStartPointAndFixesGrid()
    {
        DrasavoMapUpgrade map = new DrasavoMapUpgrade("Keep");
        // A second StartPoint at (5,5) sits beside the default one at (0,0); after loading, only
        // the (5,5) one is left.
        map.AddBookmark(new MapBookmark("StartPoint", new Vector2(5, 5), 0));
        // These three writes imitate an older save: a grid display of None and missing drop shadow
        // and imported-tile data.
        Set(map, "_gridDisplay", MapOptions.GridDisplay.None);
        Set(map, "_dropShadow", null);
        Set(map, "_importedTiles", null);
        map.AddTile(new DrasavoMapTileUpgradeBase(Preset()));

        DrasavoMapUpgrade loaded = RoundTrip(map);
        Assert.Equal(new Vector2(5, 5), Assert.Single(loaded.Bookmarks).Position);
        // On load a grid display of None becomes Full, and the grid is switched off instead, so
        // the map still shows no grid.
        Assert.Equal(MapOptions.GridDisplay.Full, Get(loaded, "_gridDisplay"));
        Assert.False((bool)Get(loaded, "_gridEnabled"));
        Assert.NotNull(Get(loaded, "_dropShadow"));
        Assert.NotNull(Get(loaded, "_importedTiles"));
        // The time of day is set to 0.5 on load even though the test never touched it.
        Assert.Equal(0.5f, Get(loaded, "_timeOfDay"));
        Assert.Equal(1, loaded.TileCount);
        // Loading does not count as an edit, so the loaded map reports no unsaved changes.
        Assert.False(loaded.UnsavedChanges);

        // One StartPoint is left and every other bookmark kept, with three at (0,0) or none there.
        DrasavoMapUpgrade three = new DrasavoMapUpgrade("Cave");
        three.AddBookmark(new MapBookmark("StartPoint", Vector2.zero, 0));
        three.AddBookmark(new MapBookmark("StartPoint", Vector2.zero, 0));
        three.AddBookmark(new MapBookmark("Cave", new Vector2(3, 3), 0));
        Assert.Equal(new[] { "Cave", "StartPoint" }, RoundTrip(three).Bookmarks.Select(b => b.Name));
        DrasavoMapUpgrade hill = new DrasavoMapUpgrade("Hill");
        // With the default StartPoint removed, the two remaining StartPoints are both away from
        // (0,0); the load still keeps just one of them, plus the Cave bookmark.
        hill.RemoveBookmark(hill.StartPointBookmark);
        hill.AddBookmark(new MapBookmark("Cave", new Vector2(3, 3), 0));
        hill.AddBookmark(new MapBookmark("StartPoint", new Vector2(1, 1), 0));
        hill.AddBookmark(new MapBookmark("StartPoint", new Vector2(2, 2), 0));
        Assert.Equal(new[] { "Cave", "StartPoint" }, RoundTrip(hill).Bookmarks.Select(b => b.Name));
    }

    [Fact]
    public void J55_LegacyPlacedTileFoldsSizeIntoScale()
    {
        // A legacy placed tile from the older tile classes, with separate scale and size values
        // stored.
        DrasavoMapTile sized = new DrasavoMapTile(new PresetTile("Forest", "Rock", "Ana", DrasavoTile.TileType.Object));
        Set(sized, "_scale", 1f);
        Set(sized, "_size", 2f);
        // With scale 1 and size 2 the loaded Scale is 2.
        Assert.Equal(2f, RoundTrip(sized).Scale);

        DrasavoMapTile zero = new DrasavoMapTile(new PresetTile("Forest", "Rock", "Ana", DrasavoTile.TileType.Object));
        Set(zero, "_scale", 0f);
        Set(zero, "_size", 0f);
        // With both values at 0 the loaded Scale is 1, so a zero in the old data does not leave
        // the tile at zero scale.
        Assert.Equal(1f, RoundTrip(zero).Scale);
    }

    // J56
    [Fact]
    public void J56_RebrandPointsPlacedObjectsIntoPack()
    {
        DrasavoMapUpgrade map = new DrasavoMapUpgrade("Keep");
        DrasavoTilePresetBase rock = Preset();
        // All three paths start under MyAssets, the prefix that UpdateRelativePaths replaces.
        rock.SetTilePath("MyAssets/Tiles/rock.rwfile");
        rock.Ambience.SetPath("MyAssets/Ambience/rain.rwmeta");
        DrasavoTilePresetContentLink link = new DrasavoTilePresetContentLink(Preset("Book"));
        link.SetContentPath("MyAssets/Notes/lore.rwnote");
        map.AddTile(new DrasavoMapTileUpgradeBase(rock));
        map.AddTile(new DrasavoMapTileUpgradeBase(link));
        // A null tile and a tile built with no preset are added so the pack rewrite has to get
        // past them without failing.
        map.AddTile(null);
        map.AddTile(new DrasavoMapTileUpgradeBase());

        map.SetPack("Forest");
        map.SetPackCreator("Ana");
        // The argument is the pack folder name. Each MyAssets prefix becomes Packs/ followed by
        // that folder, e.g. MyAssets/Tiles/rock.rwfile becomes Packs/AnaForest/Tiles/rock.rwfile.
        map.UpdateRelativePaths("AnaForest");
        Assert.Equal("Forest", map.Pack);
        Assert.Equal("Ana", map.PackCreator);
        Assert.Equal("Packs/AnaForest/Tiles/rock.rwfile", rock.TilePath);
        // Ambience paths also have their .rwmeta extension changed to .rwamb, while the tile and
        // note files keep their extensions.
        Assert.Equal("Packs/AnaForest/Ambience/rain.rwamb", rock.Ambience.Path);
        Assert.Equal("Packs/AnaForest/Notes/lore.rwnote", link.ContentPath);
    }

    // J57
    [Fact]
    public void J57_PresetConstructorsPickCategoryFromSource()
    {
        DrasavoTileMeta animated = new DrasavoTileMeta("Forest", "Torch", "Ana", DrasavoTile.TileType.Animated);
        DrasavoTilePresetBase fromMeta = new DrasavoTilePresetBase(animated);
        // The category is taken from the meta's tile type, Animated here, and the preset still
        // matches the meta it was built from.
        Assert.Equal(DrasavoTileUpgrade.TileCategory.Animated, fromMeta.Category);
        Assert.True(fromMeta.PresetMatch(animated));

        DrasavoTilePresetBase fromLegacy = new DrasavoTilePresetBase(new PresetTile("Forest", "Torch", "Ana", DrasavoTile.TileType.Animated));
        // A preset built from a legacy animated tile gets 30 frames per second.
        Assert.Equal(30, fromLegacy.Animation._framesPerSecond);
        // A legacy tile with an UNDEFINED type falls back to the Image category.
        Assert.Equal(DrasavoTileUpgrade.TileCategory.Image, new DrasavoTilePresetBase(new PresetTile("Forest", "X", "Ana", DrasavoTile.TileType.UNDEFINED)).Category);

        // The explicit category argument is used when the type is UNDEFINED, but a Video type
        // overrides a requested Group category.
        Assert.Equal(DrasavoTileUpgrade.TileCategory.Group, new DrasavoTilePresetBase("G", "Forest", "Ana", DrasavoTile.TileType.UNDEFINED, DrasavoTileUpgrade.TileCategory.Group).Category);
        Assert.Equal(DrasavoTileUpgrade.TileCategory.Video, new DrasavoTilePresetBase("V", "Forest", "Ana", DrasavoTile.TileType.Video, DrasavoTileUpgrade.TileCategory.Group).Category);

        DrasavoTilePresetTileable floor = new DrasavoTilePresetTileable(new DrasavoTileMeta("Forest", "Grass", "Ana", DrasavoTile.TileType.Tilable));
        Assert.Equal("Grass", floor.TileName);

        // From placed tiles: a duplicated torch keeps its light through fog, a video plays, a blur blurs.
        DrasavoMapAnimatedTile torch = new DrasavoMapAnimatedTile(new PresetTile("Forest", "Torch", "Ana", DrasavoTile.TileType.Animated));
        torch.SetLightThroughFog(true);
        DrasavoMapAnimatedTile twin = new DrasavoMapAnimatedTile(torch.MyPreset);
        // Duplicate copies the light-through-fog setting from the source tile onto the twin.
        twin.Duplicate(torch);
        Assert.True(twin.GetLightThroughFog);
        PresetTile film = new PresetTile("Forest", "Falls", "Ana", DrasavoTile.TileType.Video);
        DrasavoTilePresetVideo falls = new DrasavoTilePresetVideo(new DrasavoMapVideoTile(film));
        // The three values are joined into one string so a single assert checks the category and
        // the play speed from both the placed-tile and the legacy-tile constructors, each speed
        // being 1.
        Assert.Equal(DrasavoTileUpgrade.TileCategory.Video + "|1|1", falls.Category + "|" + falls.PlaySpeed + "|" + new DrasavoTilePresetVideo(film).PlaySpeed);
        DrasavoMapTileTilable mist = new DrasavoMapTileTilable(new PresetTile("Forest", "Mist", "Ana", DrasavoTile.TileType.Tilable));
        mist.SetScale(Vector3.one);
        // A blur preset built from a placed tilable tile at unit scale gets a blur strength of 1.
        Assert.Equal(1f, new DrasavoTilePresetTileableBlur(mist).BlurStrength);
        // An ambience preset built from a content item takes its tile name from the wrapped
        // preset.
        Assert.Equal("Rain", new DrasavoTilePresetAmbiencePreset(new ContentItem("MyAssets/Rain.rwmeta", Preset("Rain"))).TileName);
    }

    [Fact]
    public void J57_TileMetaCategoryAndVariationsSurviveLoad()
    {
        // A meta built from a Video tile takes the Video category.
        DrasavoTileMeta meta = new DrasavoTileMeta(new DrasavoTile("Forest", "Door", "Ana", DrasavoTile.TileType.Video));
        Assert.Equal(DrasavoTileUpgrade.TileCategory.Video, meta.TileCategory);
        // A null variations list imitates an older save; after loading it is an empty list rather
        // than null.
        Set(meta, "_variations", null);
        DrasavoTileMeta loaded = RoundTrip(meta);
        Assert.Empty(loaded.Variations);
        loaded.Variations.Add(new DrasavoTilePresetBase(loaded));
        // A variation added after loading survives a second round trip with its tile name.
        Assert.Equal("Door", RoundTrip(loaded).Variations[0].TileName);
    }

    // J58
    [Fact]
    public void J58_CopyIsDeepAndEqual()
    {
        DrasavoTilePresetBase door = Preset("Door");
        door.SetPosition(new Vector2(2, 3));
        door.SetLightRadius(5f);
        door.AddEffect(new ObjectEffectBlink());
        door.Ambience.SetPath("MyAssets/a.rwamb");

        // The copy constructor produces a preset that is equal under both == and Equals.
        DrasavoTilePresetBase copy = new DrasavoTilePresetBase(door);
        Assert.True(copy == door);
        Assert.True(copy.Equals(door));
        // A content-link preset copied from the same door is not equal to it, so equality also
        // depends on the preset's kind.
        Assert.False(door.Equals(new DrasavoTilePresetContentLink(door)));
        // Changing the copy's light radius and effect state leaves the original untouched, so the
        // radius array and the effect objects are not shared between the two.
        copy.LightProperties._lightRadius[0] = 9f;
        copy.AllEffectsNew[0].SetEnabled(false);
        Assert.Equal(5f, door.LightProperties._lightRadius[0]);
        Assert.True(door.AllEffectsNew[0].Enabled);
        // The ambience is a separate object that carries the same path.
        Assert.NotSame(door.Ambience, copy.Ambience);
        Assert.Equal(door.Ambience.Path, copy.Ambience.Path);

        copy.SetPosition(new Vector2(7, 7));
        copy.SetLightThroughFog(true);
        Assert.False(copy == door);
        // CopyValuesFromOtherPreset pulls the copy's new position and light-through-fog setting
        // back into the door, so the two compare equal again.
        door.CopyValuesFromOtherPreset(copy);
        Assert.True(copy == door);
        Assert.True(door.LightThroughFog);

        // Copied values carry each kind's own settings, and the tile stays when copyTile is false.
        DrasavoTilePresetRepeatable wall = new DrasavoTilePresetRepeatable(false, 0.2f);
        DrasavoTilePresetRepeatable brick = new DrasavoTilePresetRepeatable(wall);
        brick.SetWorldSpaceTextureScale(3f);
        wall.CopyValuesFromOtherPreset(brick);
        // The repeatable preset's own world texture scale is copied along with the base values.
        Assert.Equal(3f, wall.WorldTextureScale);
        Assert.False(wall.Equals(null));
        DrasavoTilePresetVideo falls = new DrasavoTilePresetVideo(Preset("Falls", type: DrasavoTile.TileType.Video));
        // With copyTile false the values are copied but the preset keeps its own tile, so the name
        // stays Falls.
        falls.CopyValuesFromOtherPreset(new DrasavoTilePresetVideo(Preset("River", type: DrasavoTile.TileType.Video)), false);
        Assert.Equal("Falls", falls.TileName);
        DrasavoTilePresetTileableBlur mist = new DrasavoTilePresetTileableBlur(Preset("Mist", type: DrasavoTile.TileType.Tilable));
        DrasavoTilePresetTileableBlur fog = new DrasavoTilePresetTileableBlur(Preset("Fog", type: DrasavoTile.TileType.Tilable));
        fog.SetBlurStrength(3f);
        mist.CopyValuesFromOtherPreset(fog, false);
        // The blur strength of 3 comes across while the Mist tile name stays.
        Assert.Equal("Mist|3", mist.TileName + "|" + mist.BlurStrength);
    }

    [Fact]
    public void J58_MatchingAndVersions()
    {
        DrasavoTilePresetBase door = Preset("Door");
        DrasavoTilePresetBase other = Preset("Door");
        // Renaming changes only the preset name; SameBaseTile still matches on the tile, while a
        // different creator makes it fail.
        other.Rename("Wooden door");
        Assert.True(door.SameBaseTile(other));
        Assert.False(door.SameBaseTile(Preset("Door", "Forest", "Bo")));
        Assert.False(door.PresetMatch(null));
        // A meta with the same pack, name and creator but a Wall type does not match an Object
        // preset.
        Assert.False(door.PresetMatch(new DrasavoTileMeta("Forest", "Door", "Ana", DrasavoTile.TileType.Wall)));

        // IncrementVersion replaces the version suffix instead of stacking it: the second call
        // gives Door_2, not Door_1_1.
        door.IncrementVersion();
        Assert.Equal("Door_1", door.PresetName);
        door.IncrementVersion();
        Assert.Equal("Door_2", door.PresetName);

        DrasavoTilePresetBase gate = Preset("Gate");
        // SetNewTile takes the name and the category of the new tile, here Arch and Animated.
        gate.SetNewTile(Preset("Arch", "Town", "Bo", DrasavoTile.TileType.Animated));
        Assert.Equal("Arch", gate.TileName);
        Assert.Equal(DrasavoTileUpgrade.TileCategory.Animated, gate.Category);
    }

    // J59
    [Fact]
    public void J59_PresetForPlacementKeepsKindAndResets()
    {
        DrasavoTilePresetTileable floor = new DrasavoTilePresetTileable(new PresetTile("Forest", "Grass", "Ana", DrasavoTile.TileType.Tilable));
        floor.SetPosition(new Vector2(4, 4));
        floor.SetGroupID(3);
        floor.SetSortOrder(8);
        floor.SetDefaultPlacementType(MapOptions.ObjectPlacementType.Tile);

        // PresetForPlacement returns a new preset of the same runtime type with position 0, group
        // ID -1 and sorting order -1, keeping the default placement type.
        DrasavoTilePresetBase placed = DrasavoTilePresetBase.PresetForPlacement(floor);
        Assert.IsType<DrasavoTilePresetTileable>(placed);
        Assert.Equal(0f, placed.Position.x);
        Assert.Equal(-1, placed.GroupID);
        Assert.Equal(-1, placed.SortingOrder);
        Assert.Equal(MapOptions.ObjectPlacementType.Tile, placed.DefaultPlacement);
        // The source preset keeps its position of 4, so the reset applies only to the returned
        // preset.
        Assert.Equal(4f, floor.Position.x);
        Assert.IsType<DrasavoTilePresetBase>(DrasavoTilePresetBase.PresetForPlacement(Preset()));
    }

    // J60
    [Fact]
    public void J60_LoadUpgradesOldPresetData()
    {
        DrasavoTilePresetBase old = Preset("Lamp", "MastersToolkit");
        // An UNDEFINED placement type loads as Object.
        Set(old, "_defaultPlacementType", MapOptions.ObjectPlacementType.UNDEFINED);
        // The stored y is 2, but because x is NaN the loaded y is 0, so a NaN in one component
        // resets the whole position.
        Set(old, "_position", new SVector2(float.NaN, 2));
        TileEffectRotate rotate = new TileEffectRotate();
        // Property 2 set to 1 on an old rotate effect makes it come back as Pivot Rotate rather
        // than a plain rotate.
        rotate.SetProperty2(1f);
        ((List<IObjectEffect>)Get(old, "_effects")).Add(rotate);
        ((List<IObjectEffect>)Get(old, "_effects")).Add(new TileEffectShake());
        // The old flicker flag on the light adds a Light Flicker effect after the converted
        // effects.
        old.LightProperties._flicker = true;
        // Old light blocking turns into blocking that covers movement but not sound, and the old
        // alpha-friendly collider flag becomes collider mode 1.
        Set(old, "_blocksLight", true);
        Set(old, "_alphaFriendlyCollider", true);
        Set(old, "_hasDropShadow", true);
        Set(old, "_dropShadowLegacyUpgrade", false);

        DrasavoTilePresetBase loaded = RoundTrip(old);
        Assert.Equal(MapOptions.ObjectPlacementType.Object, loaded.DefaultPlacement);
        Assert.Equal(0f, loaded.Position.y);
        Assert.Equal(new[] { "Pivot Rotate", "Shake", "Light Flicker" }, loaded.AllEffectsNew.Select(e => e.Name));
        Assert.Empty(loaded.AllEffects);
        Assert.True(loaded.Blocking._blockingEnabled && loaded.Blocking._movement && !loaded.Blocking._sound);
        Assert.Equal(1, loaded.Blocking._colliderMode);
        // For this pack the old drop shadow flag, with the upgrade flag unset, loads as inactive,
        // unlike the same flags on a Forest tree in the next test.
        Assert.False(loaded.DropShadowProperties._shadowActive);

        DrasavoTilePresetBase again = RoundTrip(loaded);
        // A second round trip still has three effects, so the upgrade does not convert the old
        // effects or add the flicker twice.
        Assert.Equal(3, again.AllEffectsNew.Count);
    }

    [Fact]
    public void J60_LegacyCreatorsAndPerKindDefaults()
    {
        // Empty or null creators on some named legacy packs get a fixed creator filled in, while
        // an unlisted pack keeps its empty creator.
        Assert.Equal("Quavobex", Preset("Tree", "Essentials", "").TileCreator);
        Assert.Equal("Bramwell", Preset("Tree", "Bramwells Tiles", null).TileCreator);
        Assert.Equal("", Preset("Tree", "Forest", "").TileCreator);

        DrasavoTilePresetBase shadow = Preset("Tree", "Forest");
        Set(shadow, "_hasDropShadow", true);
        Set(shadow, "_dropShadowLegacyUpgrade", false);
        // With the same drop shadow flags as the old lamp but the Forest pack, the shadow loads as
        // active.
        Assert.True(RoundTrip(shadow).DropShadowProperties._shadowActive);

        // A text preset saved before the outline width existed (the stored name renamed away) loads with 0.05.
        byte[] older;
        using (MemoryStream ms = new MemoryStream())
        {
            new BinaryFormatter().Serialize(ms, new DrasavoTilePresetText("Hi"));
            older = ms.ToArray();
        }
        // Finds the first offset where the next 13 bytes spell _outlineWidth in ASCII; 13 is the
        // length of that name.
        int at = Enumerable.Range(0, older.Length).First(i => older.Skip(i).Take(13).SequenceEqual(System.Text.Encoding.ASCII.GetBytes("_outlineWidth")));
        // Changing one byte of the stored member name means the formatter no longer finds an
        // _outlineWidth member, as with data saved before it existed.
        older[at] = (byte)'-';
        // The missing width is then set to 0.05 on load.
        Assert.Equal(0.05f, ((DrasavoTilePresetText)new BinaryFormatter().Deserialize(new MemoryStream(older))).OutlineWidth);
    }

    // J61
    [Fact]
    public void J61_PresetPathsAndGroupsMoveIntoPack()
    {
        DrasavoTilePresetBase rock = Preset("Rock", "", "");
        // Backslashes in a set path are turned into forward slashes.
        rock.SetTilePath("MyAssets\\Tiles\\rock.rwfile");
        Assert.Equal("MyAssets/Tiles/rock.rwfile", rock.TilePath);
        rock.SetCreator("Ana");
        rock.SetPack("Forest");
        // A null path is ignored and the previous path stays.
        rock.SetTilePath(null);
        Assert.Equal("MyAssets/Tiles/rock.rwfile", rock.TilePath);

        DrasavoTilePresetGroup group = new DrasavoTilePresetGroup(Preset("Camp"));
        DrasavoTilePresetBase blank = Preset("Tent", "", "");
        DrasavoTilePresetBase owned = Preset("Fire", "", "Bo");
        group.AddObjectToGroup(new DrasavoMapTileUpgradeBase(blank));
        group.AddObjectToGroup(new DrasavoMapTileUpgradeBase(owned));
        // SetGroupedContentPack fills in the pack and creator only on grouped presets whose
        // creator is empty, so the tent gets the pack and creator while the fire keeps its own
        // creator and its empty pack.
        group.SetGroupedContentPack("Forest", "Ana");
        Assert.Equal("Forest|Ana", blank.TilePack + "|" + blank.TileCreator);
        Assert.Equal("|Bo", owned.TilePack + "|" + owned.TileCreator);

        DrasavoTileMeta meta = new DrasavoTileMeta("Forest", "Rock", "", DrasavoTile.TileType.Object);
        meta.SetCreator("Ana");
        meta.SetPack("Woods");
        meta.SetOfficial(true);
        meta.SetThumbnail(new DrasavoImage(), 0.5f);
        DrasavoTileMeta loaded = RoundTrip(meta);
        // Pack, creator and official flag set after construction all survive loading, and so does
        // the thumbnail.
        Assert.Equal("Woods|Ana|True", loaded.Pack + "|" + loaded.Creator + "|" + loaded.Official);
        Assert.NotNull(loaded.Thumbnail);
    }

    // J62
    [Fact]
    public void J62_LegacyCartographerPresetKeepsTilesOnce()
    {
        CartographerPreset cliffs = new CartographerPreset("Forest", "Cliffs", "Ana");
        DrasavoTile rock = new DrasavoTile("Forest", "Rock", "Ana", DrasavoTile.TileType.Object);
        cliffs.AddTile(rock);
        // Adding the same tile twice stores it once, but the Wall-type rock counts as a different
        // tile, giving 2.
        cliffs.AddTile(rock);
        cliffs.AddTile(new DrasavoTile("Forest", "Rock", "Ana", DrasavoTile.TileType.Wall));
        Assert.Equal(2, cliffs.Tiles.Count);
        // Removal matches on type as well, so only the Wall rock goes.
        cliffs.RemoveTile(new PresetTile("Forest", "Rock", "Ana", DrasavoTile.TileType.Wall));
        Assert.Single(cliffs.Tiles);

        CartographerPreset more = new CartographerPreset("Town", "Walls", "Bo");
        more.AddTile(rock);
        more.AddTile(new DrasavoTile("Town", "Brick", "Bo", DrasavoTile.TileType.Wall));
        // Combine adds only tiles not already present: the rock is already held and the brick is
        // new, so the count goes back to 2.
        cliffs.Combine(more);
        Assert.Equal(2, cliffs.Tiles.Count);
        // AllPacks lists each pack as pack and creator joined by a bar, one entry per distinct
        // pack.
        Assert.Equal(new[] { "Forest|Ana", "Town|Bo" }, cliffs.AllPacks);

        DrasavoPack pack = new DrasavoPack("Forest", "Ana");
        // An unknown name returns a new preset carrying the pack's pack and creator, and that
        // preset is not added to the pack.
        CartographerPreset miss = pack.GetCartographerPreset("Nothing");
        Assert.Equal("Forest|Nothing|Ana", miss.Pack + "|" + miss.Name + "|" + miss.Creator);
        Assert.Empty(pack.AllCartographerPresets);
        pack.AddCartographerPreset(cliffs);
        // Lookup by name returns the stored instance itself.
        Assert.Same(cliffs, pack.GetCartographerPreset("Cliffs"));
    }

    [Fact]
    public void J62_OldCollectionsBecomePointersAndGetPackDetails()
    {
        CartographerPresetCollection rocks = new CartographerPresetCollection("Rocks");
        // Clearing the pointer list and filling the full preset list imitates an older save that
        // kept whole presets instead of pointers.
        Set(rocks, "_presetPointers", null);
        List<DrasavoTilePresetBase> full = (List<DrasavoTilePresetBase>)Get(rocks, "_presets");
        full.Add(Preset("Boulder", "", ""));
        full.Add(Preset("Pebble", "Town", "Bo"));
        // The multi-level tower does not come back as a pointer after loading; only the boulder
        // and the pebble do.
        full.Add(Preset("Tower", "", "", DrasavoTile.TileType.MultiLevel));

        CartographerPresetMajorCollection nature = new CartographerPresetMajorCollection("Nature");
        ((List<CartographerPresetCollection>)Get(nature, "_minorPresets")).Add(rocks);
        CartographerPresetGroup group = new CartographerPresetGroup("Outdoors", false);
        group.AddMajorPresetCollection(nature);
        group.AddMajorPresetCollection(new CartographerPresetMajorCollection("Empty"));

        CartographerPresetGroup loaded = RoundTrip(group);
        // GetCollection leaves out the empty major collection by default and includes it when
        // passed true.
        Assert.Equal(new[] { "Nature" }, loaded.GetCollection().Select(c => c.Name));
        Assert.Equal(2, loaded.GetCollection(true).Count);
        loaded.SetOfficial(true);
        // SetPackDetails fills the boulder's empty pack and creator, while the pebble keeps its
        // own; each pointer prints as name, pack and creator joined by dashes.
        loaded.SetPackDetails("Forest", "Ana");
        Assert.True(loaded.Official);
        Assert.Equal(new[] { "Boulder - Forest - Ana", "Pebble - Town - Bo" }, loaded.AllPointers.Select(p => p.ToString()).OrderBy(s => s));

        CartographerPresetMajorCollection major = loaded.GetMajorCollectionForName("Nature");
        major.Rename("Wilds");
        // Lookup is by current name, so after the rename the old name finds nothing.
        Assert.Null(loaded.GetMajorCollectionForName("Nature"));

        // A group copies another's collections in, and a copied collection takes a new creator.
        CartographerPresetGroup copy = new CartographerPresetGroup("Copy", false);
        // The copied group receives pointers for the same two presets as the loaded group.
        copy.CopyCartographerGroupContents(loaded);
        Assert.Equal(new[] { "Boulder", "Pebble" }, copy.AllPointers.Select(p => p._name).OrderBy(s => s));
        new CartographerPresetCollection(rocks).ChangeCreator("Bo");
    }

    // J63
    [Fact]
    public void J63_NewNoteHasEmptyRootMarkerIconAndBlackBackground()
    {
        AccountManager.currentUser = "Ana";
        DrasavoNoteUpgrade note = new DrasavoNoteUpgrade("Goblin");
        Assert.Equal("Ana", note.Creator);
        Assert.Equal("", note.Pack);
        // A new note starts with an empty root category.
        Assert.Equal(0, note.Fields.GetFields.Count);
        // The default icon is the note marker path, with a white tint over a black background.
        Assert.Equal("MARKER|Markers/NoteMarker", note.NoteIcon.IconPath);
        Assert.Equal(Color.black, note.BGColor);
        Assert.Equal(Color.white, note.NoteIcon.Tint);
        // With no fields there is nothing to indicate, so IndicatedStat returns null.
        Assert.Null(note.IndicatedStat(0));
    }

    // J64
    [Fact]
    public void J64_NoteFromTemplateCopiesStructureNotContent()
    {
        DrasavoNoteFieldCategory template = new DrasavoNoteFieldCategory("");
        DrasavoNoteFieldText bio = (DrasavoNoteFieldText)template.AddTextField("Bio");
        bio.SetTextString(new DrasavoTextString("Old story"));
        template.AddCategoryField("Stats").AddMediaField("Portrait");
        template.AddHorizontalLineField();
        template.Add5eItemBlockField();
        template.Add5eSpellBlockField();

        // A note built from a template gets the same field types and names in the same order, but
        // the text content is not carried over, so the copied Bio has no characters.
        DrasavoNoteUpgrade note = new DrasavoNoteUpgrade("Orc", template);
        Assert.Equal(template.AllFields.Select(f => f.GetType().Name + f.Name), note.AllFields.Select(f => f.GetType().Name + f.Name));
        Assert.Equal(0, ((DrasavoNoteFieldText)note.AllFields[0]).Text.CharacterCount);

        // The category copy constructor, unlike the note built from a template, keeps the text
        // content.
        DrasavoNoteFieldCategory copy = new DrasavoNoteFieldCategory(template);
        Assert.Equal(template.AllFields.Select(f => f.GetType().Name + f.Name), copy.AllFields.Select(f => f.GetType().Name + f.Name));
        DrasavoNoteFieldText copiedBio = (DrasavoNoteFieldText)copy.AllFields[0];
        Assert.Equal("Old story", Chars(copiedBio.Text));
        // Setting new text on the copied field leaves the template's Bio unchanged, so the copy
        // does not share the text.
        copiedBio.SetTextString(new DrasavoTextString("New"));
        Assert.Equal("Old story", Chars(bio.Text));

        // A copied 5e stat block has its own ability scores; a table preset has a cell per row and column.
        DrasavoNoteFieldStatBlock5e block = (DrasavoNoteFieldStatBlock5e)template.AddStatBlock5eField();
        // Writing 18 (+4) into the copy's strength leaves the original at its default of 10 (+0).
        new DrasavoNoteFieldStatBlock5e(block).StrField.CopyFromTextString(new DrasavoTextString("18 (+4)"));
        Assert.Equal("10 (+0)", Chars(block.StrField));
        DrasavoNoteFieldTable table = new DrasavoNoteFieldTable("Loot", 1, 1);
        // Taking a preset from a 2 by 3 table replaces the single cell of the 1 by 1 table with 2
        // times 3, giving 6 cells.
        table.CreatePresetFromTableField(new DrasavoNoteFieldTable("Prices", 2, 3));
        Assert.Equal(6, ((List<DrasavoNoteFieldTableCell>)Get(table, "_cells")).Count);
    }

    // J65
    [Fact]
    public void J65_FieldsAreAddedMovedAndRemovedInOrder()
    {
        DrasavoNoteFieldCategory root = new DrasavoNoteFieldCategory("");
        DrasavoNoteField a = root.AddTextField("A");
        DrasavoNoteField b = root.AddTextField("B");
        // Passing position 0 inserts the new category at the front, ahead of A and B.
        DrasavoNoteFieldCategory sub = root.AddCategoryField("Sub", 0);
        DrasavoNoteField inner = sub.AddTextField("Inner");
        Assert.Equal(new[] { "Sub", "A", "B" }, root.GetFields.AllValues.Select(f => f.Name));

        // MoveEntry takes the entry at position 0 to position 2, so Sub goes from first to last.
        root.MoveEntry(0, 2);
        Assert.Equal(new[] { "A", "B", "Sub" }, root.GetFields.AllValues.Select(f => f.Name));
        Assert.Equal(2, root.OrderForNoteField(sub));
        // An out-of-range source position is ignored and no entry is lost.
        root.MoveEntry(9, 0);
        Assert.Equal(3, root.GetFields.Count);

        // The search reaches into nested categories, so a field held by Sub is found from the
        // root, and the root can remove it.
        Assert.True(root.NoteFieldInCategoryPath(inner));
        Assert.True(root.RemoveEntry(inner));
        // A second removal of the same field returns false, and its order is then reported as -1.
        Assert.False(root.RemoveEntry(inner));
        Assert.Equal(-1, root.OrderForNoteField(inner));
        // Removing the entry at position 0 drops A and moves the later entries up, so Sub goes
        // from position 2 to 1.
        root.RemoveEntryFromPosition(0);
        Assert.Equal(new[] { "B", "Sub" }, root.GetFields.AllValues.Select(f => f.Name));
        Assert.Equal(1, root.OrderForNoteField(sub));
        Assert.Same(b, root.GetFirstFieldOfType(typeof(DrasavoNoteFieldText)));
    }

    [Fact]
    public void J65_StatBlockTextUsesHalfOpenClampedRanges()
    {
        DrasavoNoteField5eSpellBlock spell = (DrasavoNoteField5eSpellBlock)new DrasavoNoteFieldCategory("").Add5eSpellBlockField();
        List<DrasavoTextCharacter> range = spell.RangeField.Characters.ToList();
        // The first six characters, Range:, are bold and the rest are not, so the bold run ends
        // before the space that follows the colon.
        Assert.Equal("Range: Self", Chars(spell.RangeField));
        Assert.All(range.Take(6), c => Assert.Contains(DrasavoTextCharacter.FontSettings.Bold, (List<DrasavoTextCharacter.FontSettings>)Get(c, "_settings")));
        Assert.All(range.Skip(6), c => Assert.DoesNotContain(DrasavoTextCharacter.FontSettings.Bold, (List<DrasavoTextCharacter.FontSettings>)Get(c, "_settings")));
        // Each character stores its colour as the HTML RGB string of the default colour for that
        // text style.
        Assert.All(range, c => Assert.Equal(ColorUtility.ToHtmlStringRGB(NoteDefaultValues._textDefaults["5eBlack"].Color), Get(c, "_colour")));
        // The spell name's characters are stored with size 90.
        Assert.All(spell.NameField.Characters, c => Assert.Equal(90, Get(c, "_size")));

        DrasavoTextString s = new DrasavoTextString("Hit: 4");
        // The range start of -3 is clamped to 0 and the end of 2 is exclusive, so only characters
        // 0 and 1 take size 12.
        s.SetSizeAtPosition(12, -3, 2);
        // A range whose start equals its end is empty, so nothing changes and the other four
        // characters keep size 0.
        s.SetSizeAtPosition(14, 5, 5);
        Assert.Equal(new[] { 12, 12, 0, 0, 0, 0 }, s.Characters.Select(c => (int)Get(c, "_size")));
    }

    // J66
    [Fact]
    public void J66_LoadNumbersFieldsAndRestoresIcon()
    {
        DrasavoNoteUpgrade note = new DrasavoNoteUpgrade("Goblin");
        note.Fields.AddTextField("A");
        note.Fields.AddCategoryField("Sub").AddTextField("B");
        // A null icon imitates an older save; loading restores the default marker icon.
        Set(note, "_noteIcon", null);

        DrasavoNoteUpgrade loaded = RoundTrip(note);
        // Loading numbers the fields 1, 2 and 3 in the order AllFields gives them: A, then Sub,
        // then B inside Sub.
        Assert.Equal(new[] { 1, 2, 3 }, loaded.AllFields.Select(f => f.UID));
        Assert.Equal("MARKER|Markers/NoteMarker", loaded.NoteIcon.IconPath);
        Assert.Same(loaded.AllFields[2], loaded.FieldForUID(3));
        // A second load gives the same numbers, so the UIDs do not move further with each load.
        Assert.Equal(new[] { 1, 2, 3 }, RoundTrip(loaded).AllFields.Select(f => f.UID));

        loaded.SetIcon("MyAssets/Icons/goblin.png");
        // With the fix flag cleared and a custom icon set, UpdateNoteFieldValues inserts an icon
        // field at position 0.
        Set(loaded, "_noteIconFieldFix", false);
        loaded.UpdateNoteFieldValues();
        Assert.IsType<DrasavoNoteFieldIcon>(loaded.Fields.GetFields.GetEntryForValue(0));
        // The second call does not insert another icon field, so the root holds three entries: the
        // icon, A and Sub.
        loaded.UpdateNoteFieldValues();
        Assert.Equal(3, loaded.Fields.GetFields.Count);
    }

    // J67
    [Fact]
    public void J67_RelinkNoteIconAndTextLinks()
    {
        DrasavoNoteUpgrade note = new DrasavoNoteUpgrade("Goblin");
        note.SetIcon("MyAssets/Icons/goblin.png");
        DrasavoTextString lore = new DrasavoTextString("See cave and town");
        // Positions 4 to 7 are the word cave and 13 to 16 the word town in the lore text.
        for (int i = 4; i < 8; i++) lore.GetCharacterForPosition(i).SetLink("MyAssets/Notes/cave.rwnote");
        for (int i = 13; i < 17; i++) lore.GetCharacterForPosition(i).SetLink("MyAssets/Notes/town.rwnote");
        ((DrasavoNoteFieldText)note.Fields.AddTextField("Lore")).SetTextString(lore);

        // The four linked characters of each word yield one entry, giving one link for cave and
        // one for town.
        Assert.Equal(new[] { "MyAssets/Notes/cave.rwnote", "MyAssets/Notes/town.rwnote" }, note.AllNoteLinks);
        note.ChangeLink("MyAssets/Notes/cave.rwnote", "Notes/cave2.rwnote");
        // Changing a link that no text holds leaves every link as it was.
        note.ChangeLink("MyAssets/Notes/none.rwnote", "x");
        Assert.Equal(new[] { "Notes/cave2.rwnote", "MyAssets/Notes/town.rwnote" }, note.AllNoteLinks);

        // Every text of a rollable table, 5e item, spell and stat block and Dark Vigil block is listed and relinked, not only the first.
        DrasavoNoteUpgrade troll = new DrasavoNoteUpgrade("Troll");
        DrasavoNoteFieldRollableTable table = (DrasavoNoteFieldRollableTable)troll.Fields.AddRollableTableField("Loot");
        // A new rollable table already has one row, so after CreateNewRow both Rows[0] and Rows[1]
        // exist.
        table.CreateNewRow();
        DrasavoNoteField5eItemBlock item = (DrasavoNoteField5eItemBlock)troll.Fields.Add5eItemBlockField();
        DrasavoNoteField5eSpellBlock spell = (DrasavoNoteField5eSpellBlock)troll.Fields.Add5eSpellBlockField();
        DrasavoNoteFieldStatBlock5e block = (DrasavoNoteFieldStatBlock5e)troll.Fields.AddStatBlock5eField();
        DrasavoNoteFieldStatBlockDarkVigil vigil = troll.Fields.AddStatBlockDarkVigilField();
        foreach (DrasavoTextString t in new[] { table.Rows[0].Data, table.Rows[1].Data, item.NameField, item.DescriptionField, spell.NameField, spell.DescriptionField,
            spell.AttackSaveField, spell.DamageEffectField, spell.HigherLevelsField, block.DamageVulnerabilitiesField, vigil.NameField, vigil.Abilities[0] })
            t.GetCharacterForPosition(0).SetLink("MyAssets/Notes/cave.rwnote");
        troll.ChangeLink("MyAssets/Notes/cave.rwnote", "Notes/cave2.rwnote");
        // The twelve texts each hold one link, and the same link in different texts is listed once
        // per text, giving twelve entries.
        Assert.Equal(Enumerable.Repeat("Notes/cave2.rwnote", 12), troll.AllNoteLinks);

        note.NoteIcon.SetHue(0.9f);
        // Rewriting into the pack folder changes the icon path in the same MyAssets to Packs form
        // as for maps, and leaves the hue as it was.
        note.UpdateRelativePaths("AnaForest");
        Assert.Equal("Packs/AnaForest/Icons/goblin.png", note.NoteIcon.IconPath);
        Assert.Equal(0.9f, note.NoteIcon.Hue);
    }

    // J68
    [Fact]
    public void J68_AudioTracksTagsAndCategory()
    {
        DrasavoAudio rain = new DrasavoAudio("Rain", "Forest", "Ana", false);
        rain.AddTrack("Loop", "rain.ogg", new byte[] { 1, 2, 3 });
        // A second track under a name already used is ignored, so Loop keeps its first bytes.
        rain.AddTrack("Loop", "other.ogg", new byte[] { 9 });
        Assert.Equal(new[] { "Loop" }, rain.GetTrackNames());
        Assert.Equal(new byte[] { 1, 2, 3 }, rain.GetRAWForTrack("Loop"));
        rain.SetTags("forest, night");
        Assert.True(rain.HasTag("night"));

        DrasavoAudio loaded = RoundTrip(rain);
        Assert.True(loaded.HasTag("night"));
        Assert.False(loaded.HasTag("forest"));
        Assert.Equal(new byte[] { 1, 2, 3 }, loaded.GetRAWForTrack(0));
        // The loaded track is found in a hash set holding a track with the same audio and track
        // names but a different file name, so equality and the hash code do not depend on the file
        // name.
        Assert.Contains(new AudioTrack("Rain", "Loop", "copy.ogg"), new HashSet<AudioTrack> { loaded.GetTrackForName("Loop") });
        // Deleting a missing track is harmless; deleting Loop removes it.
        loaded.DeleteTrack("Missing");
        loaded.DeleteTrack("Loop");
        Assert.False(loaded.AudioTrackExists("Loop"));
        loaded.SetCreator("Bo");
        loaded.SetPack("Town");
        Assert.Equal("Town|Bo", loaded.Pack + "|" + loaded.Creator);
    }

    [Fact]
    public void J68_AmbientEffectTracksAndSoundEffectCopy()
    {
        AmbientEffect wind = new AmbientEffect("Wind", "Forest", "Ana");
        wind.AddTrack("Gust", "gust.ogg", new byte[] { 5 });
        // As for audio, a track name already used is ignored and the count stays 1.
        wind.AddTrack("Gust", "gust2.ogg", new byte[] { 6 });
        Assert.Equal(1, wind.NoOfTracks);
        // A missing name or an out-of-range index gives a one-byte zero array rather than null,
        // and the clip for that index is null.
        Assert.Equal(new byte[1], wind.GetRAWForTrack("Missing"));
        Assert.Equal(new byte[1], wind.GetRAWForTrack(4));
        Assert.Null(wind.GetClipAudio(4));
        // Tags can be passed as an array with surrounding spaces.
        wind.SetTags(new[] { " Dark ", "Cold" });
        Assert.True(wind.HasTag("Cold"));

        AmbientEffect loaded = RoundTrip(wind);
        Assert.True(loaded == wind);
        loaded.DeleteTrack("Missing");
        Assert.Equal(1, loaded.NoOfTracks);
        // DeleteRAWS clears the loaded copy's bytes while the original keeps its own, so the two
        // hold separate arrays.
        loaded.DeleteRAWS();
        Assert.Null(loaded.GetRAWForTrack("Gust"));
        Assert.Equal(new byte[] { 5 }, wind.GetRAWForTrack("Gust"));

        SoundEffect door = RoundTrip(new SoundEffect("Door", "Town", "Bo"));
        AmbientEffect fromSfx = new AmbientEffect(door);
        // Converting a sound effect keeps its UID, and two conversions of the same sound effect
        // compare equal.
        Assert.Equal(door.UID, fromSfx.UID);
        Assert.True(fromSfx == new AmbientEffect(door));
    }

    // J69
    [Fact]
    public void J69_AmbiencePresetPushesPackAndRewritesPaths()
    {
        AmbiencePreset forest = new AmbiencePreset("Forest night");
        // The track's meta starts with no pack or creator; UpdatePaths fills them from the preset.
        AmbienceTrack owl = new AmbienceTrack(new DrasavoAudioMeta("Owl", "", ""));
        forest.AllTracks.Add(new ContentItem("MyAssets/Ambience/owl.rwamb", owl));
        forest.AllTracks.Add(new ContentItem("QuavobexArkencore/Ambience/wind.rwamb", new AmbienceTrack(new DrasavoAudioMeta("Wind", "", ""))));
        owl.SetReverb(new DrasavoReverbPreset("Cave"));
        // Asking for an absent option returns the default passed in and does not add the option.
        Assert.Equal(0.4f, owl.GetValueForOption("Volume", 0.4f));
        Assert.Empty(owl.AllOptions);

        forest.SetCreator("Ana");
        forest.SetPack("Woods");
        // UpdatePaths pushes the preset's pack and creator into each track and rewrites both the
        // MyAssets prefix and the other pack's prefix into Packs/ plus the creator and pack
        // joined.
        forest.UpdatePaths();
        Assert.Equal("Woods|Ana", owl.Pack + "|" + owl.Creator);
        Assert.Equal(new[] { "Packs/AnaWoods/Ambience/owl.rwamb", "Packs/AnaWoods/Ambience/wind.rwamb" }, forest.AllTracks.Select(t => t.FilePath));

        AmbiencePreset official = new AmbiencePreset("Rain");
        official.AllTracks.Add(new ContentItem("MyAssets/rain.rwamb", new AmbienceTrack(new DrasavoAudioMeta("Rain", "", ""))));
        official.SetCreator("Quavobex");
        official.SetPack("Essentials");
        official.UpdatePaths();
        // For this creator and pack pair the folder is the pack name alone, not the creator
        // followed by the pack.
        Assert.Equal("Packs/Essentials/rain.rwamb", official.AllTracks[0].FilePath);

        forest.SetAmbienceImage(new Texture2D(3, 2));
        forest.SetDefaultVolume(0.3f);
        forest.SetPlaying(false);
        Set(owl, "_options", null); // as saved when the constructor left the options null
        AmbiencePreset loaded = RoundTrip(forest);
        Assert.True(loaded == forest);
        Assert.Equal(0.3f, loaded.DefaultVolume);
        // After loading, the volume is 1 and the preset is playing, even though playing was set to
        // false before saving; the default volume of 0.3 is kept.
        Assert.Equal(1f, loaded.Volume);
        Assert.True(loaded.Playing);
        // The ambience image survives loading with its width of 3.
        Assert.Equal(3, loaded.AmbienceImage.GetTexture().width);
        Assert.Equal("Cave", loaded.AllTracks[0].As<AmbienceTrack>().Reverb.Name);
        Assert.Empty(loaded.AllTracks[0].As<AmbienceTrack>().AllOptions);
        // As casts the wrapped content to the requested type, so asking a track for music info
        // throws.
        Assert.Throws<InvalidCastException>(() => loaded.AllTracks[0].As<MusicTrackInfo>());
    }

    // J70
    [Fact]
    public void J70_PlaylistKeepsOrderAndMovesIntoPack()
    {
        DrasavoPlaylist mix = new DrasavoPlaylist("Mix");
        MusicTrackInfo first = new MusicTrackInfo("First", "", "");
        mix.OrderedSongs.AddEntry(new ContentItem("MyAssets/Songs/first.rwfile", first));
        mix.OrderedSongs.AddEntry(new ContentItem("MyAssets/Songs/second.rwfile", new MusicTrackInfo("Second", "", "")));
        // Inserting at position 0 puts the intro ahead of the two songs already added.
        mix.OrderedSongs.AddEntryAtPosition(new ContentItem("QuavobexArkencore/Songs/intro.rwfile", new MusicTrackInfo("Intro", "", "")), 0);
        Assert.Equal(3, mix.SongCount);

        mix.SetCreator("Ana");
        mix.SetPack("Woods");
        // As with ambience presets, UpdatePaths pushes pack and creator into each song and
        // rewrites both path prefixes.
        mix.UpdatePaths();
        Assert.Equal("Woods|Ana", first.Pack + "|" + first.Creator);

        DrasavoPlaylist loaded = RoundTrip(mix);
        Assert.True(loaded == mix);
        Assert.Equal(new[] { "Packs/AnaWoods/Songs/intro.rwfile", "Packs/AnaWoods/Songs/first.rwfile", "Packs/AnaWoods/Songs/second.rwfile" },
            loaded.OrderedSongs.AllValues.Select(c => c.FilePath));
        // Moving the first song to position 5, past the end, places it last: in the copied
        // playlist it sits at index 2 and nothing is found at index 3.
        loaded.OrderedSongs.SetNewOrder(loaded.OrderedSongs.GetEntryForValue(0), 5);
        Assert.Equal("Intro", new DrasavoPlaylist(loaded).OrderedSongs.GetEntryForValue(2).As<MusicTrackInfo>().Name);
        Assert.Null(loaded.OrderedSongs.GetEntryForValue(3));
    }

    // J71
    [Fact]
    public void J71_SoundscapeListsSurviveLoadAndOverride()
    {
        AccountManager.currentUser = "Ana";
        SoundscapePreset night = new SoundscapePreset("Night");
        Assert.Equal("Ana", night.Creator);
        ((List<PresetSong>)Get(night, "_songs")).Add(new PresetSong("Lullaby", "", ""));
        ((List<PresetAmbience>)Get(night, "_ambiences")).Add(new PresetAmbience("Crickets", "", ""));
        night.SetShuffle(true);
        night.SetRepeat(2);
        night.SetPack("Woods");
        // Setting pack and creator on the preset pushes them into its songs, as the loaded song
        // shows.
        night.SetCreator("Bo");

        SoundscapePreset loaded = RoundTrip(night);
        Assert.Equal("Woods|Bo", loaded.Songs[0].Pack + "|" + loaded.Songs[0].Creator);
        Assert.Single(loaded.Ambience);
        // The sound effect list loads as empty rather than null.
        Assert.Empty(loaded.SFX);
        Assert.True(loaded.Shuffle);
        Assert.True(loaded == night);

        SoundscapePreset day = new SoundscapePreset("Day");
        // OverridePreset takes the name and creator of the loaded preset but leaves the pack
        // empty.
        day.OverridePreset(loaded);
        Assert.Equal("Night|Bo|", day.Name + "|" + day.Creator + "|" + day.Pack);
        // The songs are copied into new objects with the same names, not shared with the source
        // preset.
        Assert.NotSame(loaded.Songs[0], day.Songs[0]);
        Assert.Equal("Lullaby", day.Songs[0].Name);
        Assert.False(day == loaded);
    }

    // J72
    [Fact]
    public void J72_ImagesDecodeRawOrEncodedBytes()
    {
        byte[] png = new Texture2D(3, 2).EncodeToPNG();
        DrasavoImage encoded = new DrasavoImage();
        // Dimensions of -1 mark the bytes as encoded image data, so the texture is decoded from
        // the PNG and comes out 3 by 2.
        encoded.SetTexRAW(png, -1, -1);
        Texture2D tex = RoundTrip(encoded).GetTexture();
        Assert.Equal(3, tex.width);
        Assert.Equal(2, tex.height);

        DrasavoImage raw = new DrasavoImage();
        // Explicit dimensions mark the bytes as raw pixels: 2 times 2 pixels times 4 bytes each
        // gives 16 bytes.
        raw.SetTexRAW(new byte[2 * 2 * 4], 2, 2);
        Assert.Equal(2, raw.GetTexture().width);
        Assert.NotNull(raw.GetSprite());
        Assert.Equal(TextureWrapMode.Repeat, raw.GetTiledTexture().wrapMode);
        // Wiping without the flag unloads the texture but keeps the raw bytes; passing true drops
        // the bytes as well.
        raw.WipeTexture();
        Assert.False(raw.ContentLoaded);
        Assert.NotNull(raw.GetTexRAW());
        raw.WipeTexture(true);
        Assert.Null(raw.GetTexRAW());

        DrasavoImage mislabelled = new DrasavoImage();
        // PNG bytes given wrong dimensions still decode to the 3-wide image, and the stored
        // dimensions are then reported as -1.
        mislabelled.SetTexRAW(png, 8, 8);
        Assert.Equal(3, mislabelled.GetTexture().width);
        Assert.Equal(-1f, mislabelled.GetTexDimensions().x);
        // An image with no bytes returns no texture.
        Assert.Null(new DrasavoImage().GetTexture());
    }

    [Fact]
    public void J72_VideoStoresFileBytesOnce()
    {
        string dir = Path.Combine(Path.GetTempPath(), "video-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string first = Path.Combine(dir, "a.webm"), second = Path.Combine(dir, "b.webm");
        File.WriteAllBytes(first, new byte[] { 1, 2, 3 });
        File.WriteAllBytes(second, new byte[] { 4 });

        DrasavoVideo video = new DrasavoVideo();
        video.SetVideo(first);
        // A second SetVideo on a video that already holds one is ignored, so the loaded video has
        // the first file's bytes and path.
        video.SetVideo(second);
        DrasavoVideo loaded = RoundTrip(video);
        Assert.Equal(new byte[] { 1, 2, 3 }, loaded.LoadVideoRAW());
        Assert.Equal(first, loaded.OriginalPath);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void J72_VideoOverTwoGigabytesIsRefusedWithItsMessage()
    {
        // The launch helper with the server down gives a home folder and a running engine in which
        // the alert prompt can be shown.
        using (Launch l = new Launch(serverUp: false).Start())
        {
            string big = Path.Combine(l.Home, "huge.mp4");
            using (FileStream f = File.Create(big))
            {
                // SetLength makes a file of 2,000,000,001 bytes without writing its contents, one
                // byte over two billion.
                f.SetLength(2000000001L);
            }

            DrasavoVideo video = new DrasavoVideo();
            video.SetVideo(big);
            // The alert prompt appears only after a frame runs, so the prompt text is checked
            // after RunFrame.
            Engine.RunFrame();
            Assert.Null(video.LoadVideoRAW());
            Assert.Equal("There is a 2gb file size limit on video files", Launch.Find<AlertPrompt>().promptText.text);

            // The refused path is not kept: a later video is set.
            string small = Path.Combine(l.Home, "small.mp4");
            File.WriteAllBytes(small, new byte[] { 7 });
            // After the refusal a smaller video is accepted and both its bytes and its path are
            // stored.
            video.SetVideo(small);
            Assert.Equal(new byte[] { 7 }, video.LoadVideoRAW());
            Assert.Equal(small, video.OriginalPath);
        }
    }

    // J74
    [Fact]
    public void J74_EffectsHaveDefaultsCopiesAndValidKinds()
    {
        ObjectEffectBlink blink = new ObjectEffectBlink();
        // A new blink effect has a speed of 2.
        Assert.Equal(2f, blink.Speed);
        blink.SetSpeed(5f);
        blink.SetEnabled(false);
        // The copy constructor keeps the name, speed and enabled state of the source effect.
        ObjectEffectBlink copy = new ObjectEffectBlink(blink);
        Assert.Equal("Blink|5|False", copy.Name + "|" + copy.Speed + "|" + copy.Enabled);
        Assert.Equal("Light Blink", new ObjectEffectLightBlink(new ObjectEffectLightBlink()).Name);

        DrasavoTilePresetTileable floor = new DrasavoTilePresetTileable(new PresetTile("Forest", "Grass", "Ana", DrasavoTile.TileType.Tilable));
        // Tile scroll applies only to tileable presets; shake does not apply to them, while double
        // click does.
        Assert.True(new ObjectEffectTileScroll().ValidEffectForContentType(floor));
        Assert.False(new ObjectEffectTileScroll().ValidEffectForContentType(Preset()));
        Assert.False(new ObjectEffectShake().ValidEffectForContentType(floor));
        Assert.True(new ObjectEffectDoubleClick().ValidEffectForContentType(floor));

        TileEffectShake old = new TileEffectShake();
        old.SetProperty1(0.7f);
        // Converting an old shake effect gives a new effect named Shake.
        Assert.Equal("Shake", new ObjectEffectShake(old).Name);

        // An old rotation keeps its direction: a positive speed turns clockwise, a negative one not.
        TileEffectRotate turn = new TileEffectRotate();
        Assert.True(new ObjectEffectRotate(turn).Clockwise && new ObjectEffectRotatePivot(turn).Clockwise);
        // With a negative speed of -20 both rotate kinds turn the other way, and the pivot
        // rotate's speed is the absolute value, 20.
        turn.SetProperty1(-20f);
        Assert.False(new ObjectEffectRotate(turn).Clockwise || new ObjectEffectRotatePivot(turn).Clockwise);
        Assert.Equal(20f, new ObjectEffectRotatePivot(turn).Speed);

        // Old scrolls to the right and to the left keep opposite directions.
        TileEffectTileScroll scroll = new TileEffectTileScroll();
        scroll.SetProperty2(0f);
        float right = new ObjectEffectTileScroll(scroll).Direction;
        scroll.SetProperty1(-1.28f);
        // The precision argument rounds the difference of the two directions to three decimal
        // places before comparing it with 180.
        Assert.Equal(180, Math.Abs(right - new ObjectEffectTileScroll(scroll).Direction), 3);
    }

    [Fact]
    public void J74_PresetAddsRemovesAndFindsEffects()
    {
        DrasavoTilePresetBase lamp = Preset("Lamp");
        ObjectEffectPulse pulse = new ObjectEffectPulse();
        lamp.AddEffect(pulse);
        // Adding the same effect instance twice keeps one entry.
        lamp.AddEffect(pulse);
        Assert.Single(lamp.AllEffectsNew);
        Assert.True(lamp.HasEffect("Pulse"));
        // A pulse alone gives no light; adding a light blink makes HasLight true.
        Assert.False(lamp.HasLight);

        lamp.AddEffect(new ObjectEffectLightBlink());
        Assert.True(lamp.HasLight);
        Assert.Same(pulse, lamp.GetFirstEffectForName("Pulse"));
        // Removing a different pulse instance does not remove the one held, so removal matches the
        // instance, not the name.
        lamp.RemoveEffect(new ObjectEffectPulse());
        Assert.True(lamp.HasEffect("Pulse"));
        lamp.RemoveEffect(pulse);
        Assert.False(lamp.HasEffect("Pulse"));

        DrasavoTilePresetBase loaded = RoundTrip(lamp);
        // Only the light blink is left after the pulse is removed, and it survives loading with
        // its type.
        Assert.IsType<ObjectEffectLightBlink>(Assert.Single(loaded.AllEffectsNew));
    }
}
