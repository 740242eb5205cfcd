/*
 * Drives the launcher through a Launch harness to check content packs end to end: the store
 * catalogue listing, image caching, purchase and install actions, importing zips, arkenpacks and
 * legacy packs, and the tile downgrade. Each test creates a Launch, seeds files under its Home,
 * Content or data folders before Start, then polls with Until and reads back scene objects or
 * files. Save and Load use BinaryFormatter, so seeded objects have the serialized form the
 * launcher itself reads and writes. The UI is driven by invoking button listeners and prompt
 * answers directly rather than through pointer input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs J27-J31 (content packs) through the launcher scene.
public class PackTests
{
    /// <summary>
    /// Path of the store catalogue on the content host; tests that need the catalogue serve Maps at
    /// it before Start.
    /// </summary>
    const string Store = "content.example/StoreContent/StoreMaps.txt";
    /// <summary>
    /// Catalogue text, one pack per line with pipe-separated fields. The tests rely on Dungeon
    /// having a store link, Secret having none, and Orcs belonging to Grim, a second creator
    /// besides Quavobex.
    /// </summary>
    const string Maps = "dungeon pack|Dungeon|Dungeon|Quavobex|https://store.example/dungeon\nsecret|Secret|Secret|Quavobex\norcs|Orcs|Orcs|Grim|https://store.example/orcs\n";

    static void Save(string path, object o)
    {
        // Creates every missing parent folder, so a test can seed a deep path such as
        // Packs/AnaForest/Tiles/ in one call; FileMode.Create replaces any earlier file at the
        // same path.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (FileStream f = new FileStream(path, FileMode.Create)) new BinaryFormatter().Serialize(f, o);
    }

    /// <summary>
    /// Reads back files the launcher re-saved, so assertions see the fields it wrote; the cast
    /// throws InvalidCastException if the stored object is another type.
    /// </summary>
    static T Load<T>(string path)
    {
        using (FileStream f = new FileStream(path, FileMode.Open)) return (T)new BinaryFormatter().Deserialize(f);
    }

    /// <summary>
    /// Per-run data root under the harness Home; pack folders under it are named creator then name,
    /// e.g. Ana and Forest give Packs/AnaForest/.
    /// </summary>
    static string Data(Launch l) { return Path.Combine(l.Home, "Persistent/QuavobexData/"); }

    /// <summary>
    /// Labels of every creator row now in the scene; assertions compare these arrays in order.
    /// </summary>
    static string[] Creators() { return UnityEngine.Object.FindObjectsOfType<PackCreatorUI>().Select(c => c.myButton.Text).ToArray(); }

    /// <summary>
    /// First throws InvalidOperationException when no row has that label, which fails the calling
    /// test.
    /// </summary>
    static PackCreatorUI Creator(string name) { return UnityEngine.Object.FindObjectsOfType<PackCreatorUI>().First(c => c.myButton.Text == name); }

    static PackUI[] Tiles() { return UnityEngine.Object.FindObjectsOfType<PackUI>(); }

    /// <summary>
    /// Matches the identifier, not the shown name: a custom pack is keyed by its folder name, e.g.
    /// AnaForest, while its tile shows Forest.
    /// </summary>
    static PackUI Tile(string id) { return Tiles().First(p => p.MyPack.Identifier == id); }

    /// <summary>
    /// Invoking onClick calls the listeners directly, so no event system or pointer is needed and
    /// the button's interactable state is not consulted.
    /// </summary>
    static void Click(GameObject button) { button.GetComponent<Button>().onClick.Invoke(); }

    /// <summary>
    /// Texts of all open alert prompts; tests check membership or count because several alerts can
    /// be open at once.
    /// </summary>
    static string[] Alerts() { return UnityEngine.Object.FindObjectsOfType<AlertPrompt>().Select(a => a.promptText.Text).ToArray(); }

    static YesNoPrompt Question(Launch l)
    {
        // The result of Until is not checked here; if no prompt appears in time, Find returns null
        // and the caller fails when it uses it.
        l.Until(() => Launch.Find<YesNoPrompt>() != null, 5);
        return Launch.Find<YesNoPrompt>();
    }

    static void Enter(Launch l, string prompt, string text)
    {
        TextEntryPrompt p = null;
        // The lambda both searches and stores the match in p, so the prompt found by the
        // successful poll is the one filled in; matching the exact prompt text picks the right
        // prompt when several are open in turn.
        Assert.True(l.Until(() => (p = UnityEngine.Object.FindObjectsOfType<TextEntryPrompt>().FirstOrDefault(x => x.promptText.Text == prompt)) != null, 60));
        p.textInput.text = text;
        // Confirms through the child named ConfirmButton, the same listener a user click would
        // reach.
        Click(p.transform.Find("ConfirmButton").gameObject);
    }

    /// <summary>
    /// Square JPG of the given side; J28 relies on a 2-pixel and a 32-pixel image differing in both
    /// width and encoded length.
    /// </summary>
    static byte[] Jpg(int size) { return new Texture2D(size, size).EncodeToJPG(); }

    static DrasavoPackMeta PackMeta(string name, string creator, bool official = false)
    {
        // The meta is built from a full pack, so its name, creator and official flag match what
        // the launcher writes for a real pack.
        DrasavoPack p = new DrasavoPack(name, creator);
        p.SetOfficial(official);
        return new DrasavoPackMeta(p);
    }

    static void ImportThroughDialog(Launch l, string paths)
    {
        // The import dialog is fed from this variable: several files are joined with '|', as in
        // J29, and an empty value starts no import, as the arkenpack test shows.
        Environment.SetEnvironmentVariable("FILE_DIALOG_PATHS", paths);
        Click(Launch.Find<ImportCustomPackButton>().gameObject);
    }

    [Fact]
    public void J27_PackListGroupsCatalogueAndCommunityPacksByCreator()
    {
        using (var l = new Launch())
        {
            l.Serve(Store, Maps);
            // All seeds are written before Start so the startup scan finds them; Broken.rwmeta is
            // plain text the formatter cannot read, which makes the scan list it in the error
            // alert.
            Save(Data(l) + "Packs/AnaForest/Forest.rwmeta", PackMeta("Forest", "Ana"));
            Save(Data(l) + "Packs/Official/Official.rwmeta", PackMeta("Official", "Quavobex", true));
            Directory.CreateDirectory(Data(l) + "Packs/Broken/");
            File.WriteAllText(Data(l) + "Packs/Broken/Broken.rwmeta", "not a pack");
            l.Start();
            // Two tiles means the Quavobex row is open with Arkencore and Dungeon.
            Assert.True(l.Until(() => PackAuthManager.ProductsKnown() && Tiles().Length == 2, 300));

            Assert.Contains("The following packs contained errors. They may need to be reinstalled:\nBroken,", Alerts());
            Assert.Equal(new[] { "Quavobex", "Community Packs" }, Creators());
            // Quavobex opens at start: Arkencore, then catalogue packs with a store link (Secret has none and is not owned).
            Assert.Equal(new[] { "Arkencore", "Dungeon" }, Tiles().Select(t => t.packName.Text));

            Click(Creator("Community Packs").gameObject);
            PackUI forest = Tile("AnaForest");
            Assert.Equal("Forest", forest.packName.Text);
            // For a custom pack the version label holds its creator.
            Assert.Equal("Ana", forest.packVersion.Text);
            // Gate: other creators' rows come from allowed products; the refusing host allows none, so Grim has no row.
            Click(Creator("Quavobex").gameObject);
            // Clicking the Quavobex row that opened at start leaves only the community tile
            // listed.
            Assert.Equal(new[] { "AnaForest" }, Tiles().Select(t => t.MyPack.Identifier));

            // After an import the community row still lists the packs found at start, each once, beside the imported one.
            string lake = Path.Combine(l.Home, "Lake.zip");
            // MakeBuild zips the folder contents, so the pack's .rwmeta sits at the zip root, the
            // layout import accepts; J29 shows the nested case that fails.
            PatchMaker.MakeBuild(MakePackFolder(Path.Combine(l.Home, "lake/"), "Lake", "Bo"), lake);
            ImportThroughDialog(l, lake);
            Assert.True(l.Until(() => Alerts().Contains("Packs imported successfully!"), 300));
            Click(Creator("Community Packs").gameObject);
            Assert.Equal(new[] { "Arkencore", "Dungeon", "AnaForest", "BoLake" }, Tiles().Select(t => t.MyPack.Identifier));
        }
    }

    [Fact]
    public void J27_NoCommunityRowWithoutCustomPacks()
    {
        using (var l = new Launch())
        {
            l.Serve(Store, Maps);
            l.Start();
            Assert.True(l.Until(() => PackAuthManager.ProductsKnown() && Tiles().Length == 2, 300));
            // With no custom pack folder there is no community row at all.
            Assert.Equal(new[] { "Quavobex" }, Creators());
        }
    }

    [Fact]
    public void J28_PackImageIsCachedAndFetchedAgainWhenTheServerSizeDiffers()
    {
        using (var l = new Launch())
        {
            l.Serve(Store, Maps);
            // Dungeon's square art is served from the content folder; the cache under
            // Persistent/PackImagesNew uses the same file name.
            string served = Path.Combine(l.Content, "content.example/StoreContent/Pack Images Square/Dungeon.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(served));
            File.WriteAllBytes(served, Jpg(2));
            string cached = Path.Combine(l.Home, "Persistent/PackImagesNew/Dungeon.jpg");
            l.Start();
            Assert.True(l.Until(() => File.Exists(cached), 300));
            // Byte equality shows the cached copy is the served file written unchanged, not
            // re-encoded.
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(cached));
            Assert.True(l.Until(() => Tiles().Any(t => t.MyPack.Identifier == "Dungeon" && t.myPackArt.texture.width == 2), 60));
            // Arkencore has no image on the server: nothing is cached for it.
            Assert.False(File.Exists(Path.Combine(l.Home, "Persistent/PackImagesNew/Arkencore.jpg")));

            // Replacing the 2-pixel image with a 32-pixel one changes the served length; after
            // Restart the launcher sees the cached size differs and fetches again, so the wait
            // ends once both lengths match. The long limit covers a full second startup.
            File.WriteAllBytes(served, Jpg(32));
            l.Restart();
            Assert.True(l.Until(() => File.ReadAllBytes(cached).Length == new FileInfo(served).Length, 1000));
            // The tile then uses the new texture, so its width reads 32 instead of 2.
            Assert.True(l.Until(() => Tiles().Any(t => t.MyPack.Identifier == "Dungeon" && t.myPackArt.texture.width == 32), 60));
        }
    }

    [Fact]
    public void J28_TileActionsStayBehindTheCheckAndBuyOpensTheStore()
    {
        using (var l = new Launch())
        {
            l.Serve(Store, Maps);
            l.Start();
            Assert.True(l.Until(() => PackAuthManager.ProductsKnown() && Tiles().Length == 2, 300));
            PackUI dungeon = Tile("Dungeon");
            // A catalogue pack that is not owned shows this notice in its version label, hides
            // update and shows purchase; Arkencore gets no purchase button.
            Assert.Equal("Pack not purchased!", dungeon.packVersion.Text);
            Assert.False(dungeon.packUpdateButton.activeSelf);
            Assert.True(dungeon.packPurchaseButton.activeSelf);
            Assert.False(Tile("Arkencore").packPurchaseButton.activeSelf);
            // Gate: a click on a pack not owned is ignored.
            dungeon.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 });
            // The ignored click is shown by nothing appearing at Dungeon's pack path.
            Assert.False(Directory.Exists(InstallLocationManager.PackPath("Dungeon")));

            Click(dungeon.packPurchaseButton);
            YesNoPrompt q = Question(l);
            // The prompt quotes the store link from Dungeon's catalogue line.
            Assert.Equal("This will open your browser and proceed to:\nhttps://store.example/dungeon\nWould you like to continue?", q.promptText.Text);
            // The URL opening is observed through the console line AnswerPrompt(true) produces, so
            // Console.Out is swapped for a StringWriter around that call only; finally restores
            // the original writer even if the answer throws, so later output is not swallowed.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                q.AnswerPrompt(true);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("[OpenURL] https://store.example/dungeon", output.ToString());
        }
    }

    [Fact]
    public void J28_AllowedPackInstallsAndDeletesAfterItsPrompt()
    {
        using (var l = new Launch())
        {
            l.Serve(Store, Maps);
            string build = Path.Combine(l.Home, "build/");
            // Secret's download is a meta plus a version file of 1.0.0, zipped to the builds path
            // for Secret on the content host; the installed tile later reports that version.
            Save(build + "Secret.rwmeta", PackMeta("Secret", "Quavobex"));
            File.WriteAllText(build + "version", "1.0.0");
            PatchMaker.MakeBuild(build, Path.Combine(l.Content, "content.example/Secret/builds/Secret.zip"));
            l.Start();
            Assert.True(l.Until(() => PackAuthManager.ProductsKnown() && Tiles().Length == 2, 300));

            // Allowing Secret and raising the authorized event re-sorts the list; Until with a
            // false predicate waits out its full limit as a fixed pause, since there is no single
            // condition to poll for.
            PackAuthManager.AddAllowedPack("Secret");
            PackAuthManager.instance.CallPacksAuthorized();
            l.Until(() => false, 2);
            // Owned packs come first.
            Assert.Equal(new[] { "Arkencore", "Secret", "Dungeon" }, Tiles().Select(t => t.MyPack.Identifier));
            PackUI secret = Tile("Secret");
            // Before install the version label is empty, delete is hidden and the update button's
            // tooltip offers install.
            Assert.Equal("", secret.packVersion.Text);
            Assert.False(secret.packDeleteButton.activeSelf);
            Assert.Equal("Install pack", secret.packUpdateButton.GetComponent<TooltipTextObject>().highlightText);

            Click(secret.packUpdateButton);
            // Update hides at once on click, before the download finishes; delete appears only
            // when the install completes.
            Assert.False(secret.packUpdateButton.activeSelf);
            Assert.True(l.Until(() => secret.packDeleteButton.activeSelf, 600));
            Assert.True(InstallLocationManager.PackInstalled("Secret", "Secret"));
            Assert.Equal("1.0.0", secret.packVersion.text);

            // Installing again while the host still serves 1.0.0 gives a temporary notice instead
            // of a second install.
            secret.Install();
            Assert.True(l.Until(() => Launch.Find<TempPrompt>() != null, 5));
            Assert.Equal("No updates available for this pack", Launch.Find<TempPrompt>().promptText.Text);

            Click(secret.packDeleteButton);
            YesNoPrompt q = Question(l);
            Assert.Equal("Would you like to delete Secret?", q.promptText.Text);
            // Declining keeps the pack; the pause gives a delete time to run if declining had
            // started one, before the folder is checked.
            q.AnswerPrompt(false);
            l.Until(() => false, 5);
            Assert.True(InstallLocationManager.PackInstalled("Secret", "Secret"));

            Click(secret.packDeleteButton);
            Question(l).AnswerPrompt(true);
            // Accepting removes the pack folder and swaps the buttons back, so the tile can be
            // installed again.
            Assert.True(l.Until(() => !Directory.Exists(InstallLocationManager.PackPath("Secret")) && !secret.packDeleteButton.activeSelf, 300));
            Assert.True(secret.packUpdateButton.activeSelf);
        }
    }

    // A pack folder holding one file of each content type the import re-saves, all labelled Mine by Bob.
    static string MakePackFolder(string folder, string name, string creator)
    {
        Save(folder + name + ".rwmeta", PackMeta(name, creator));
        // The preset points at a MyAssets path that import must rewrite into the new pack, e.g.
        // MyAssets/Tiles/Rock.rwfile becomes Packs/AnaForest/Tiles/Rock.rwfile.
        DrasavoTilePresetBase rock = new DrasavoTilePresetBase("Rock", "Mine", "Bob", DrasavoTile.TileType.Object);
        rock.SetTilePath("MyAssets/Tiles/Rock.rwfile");
        Save(folder + "Tiles/Rock.rwpreset", rock);
        Save(folder + "Tiles/Rock.rwmeta", new DrasavoTileMeta("Mine", "Rock", "Bob", DrasavoTile.TileType.Object));
        DrasavoMapUpgrade map = new DrasavoMapUpgrade("Keep");
        // The map holds a tile built from rock, so the tile path nested inside the map must be
        // rewritten as well.
        map.AddTile(new DrasavoMapTileUpgradeBase(rock));
        Save(folder + "Maps/Keep.rwmap", map);
        Save(folder + "Maps/Keep.rwmeta", new DrasavoMapMeta("Keep", "Mine", "Bob"));
        DrasavoNoteUpgrade note = new DrasavoNoteUpgrade("Goblin");
        // Rewritten on import the same way, e.g. to Packs/AnaForest/Icons/goblin.png.
        note.SetIcon("MyAssets/Icons/goblin.png");
        Save(folder + "Notes/Goblin.rwnote", note);
        AmbiencePreset rain = new AmbiencePreset("Rain");
        // The ambience track wraps its own audio meta, whose creator import must change too,
        // besides rewriting the track path.
        rain.AllTracks.Add(new ContentItem("MyAssets/Ambience/Rain.rwfile", new AmbienceTrack(new DrasavoAudioMeta("Rain", "Mine", "Bob"))));
        Save(folder + "Presets/Rain.rwfile", rain);
        // Arguments are pack, name, creator; the file is named after the name, Tune.
        Save(folder + "Songs/Tune.rwfile", new Song("Mine", "Tune", "Bob"));
        Save(folder + "Songs/Tune.rwmeta", new DrasavoAudioMeta("Tune", "Mine", "Bob"));
        return folder;
    }

    [Fact]
    public void J29_ImportedZipIsRelabelledAndListed()
    {
        using (var l = new Launch())
        {
            l.Serve(Store, Maps);
            string zip = Path.Combine(l.Home, "Forest.zip");
            // Two packs with different names and creators, so each import must land in its own
            // folder.
            PatchMaker.MakeBuild(MakePackFolder(Path.Combine(l.Home, "src/"), "Forest", "Ana"), zip);
            string lake = Path.Combine(l.Home, "Lake.zip");
            PatchMaker.MakeBuild(MakePackFolder(Path.Combine(l.Home, "lake/"), "Lake", "Bo"), lake);
            l.Start();
            Assert.True(l.Until(() => PackAuthManager.ProductsKnown(), 300));
            Assert.DoesNotContain("Community Packs", Creators());

            // Both files go through one dialog result, joined with '|'.
            ImportThroughDialog(l, zip + "|" + lake);
            Assert.True(l.Until(() => Alerts().Contains("Packs imported successfully!"), 300));
            // Lake's song carries Bo, so each zip keeps its own creator rather than sharing one.
            Assert.Equal("Bo", Load<Song>(Data(l) + "Packs/BoLake/Songs/Tune.rwfile").Creator);
            string pk = Data(l) + "Packs/AnaForest/";
            Assert.Equal("Ana", Load<DrasavoPackMeta>(pk + "Forest.rwmeta").Creator);
            DrasavoTilePresetBase rock = Load<DrasavoTilePresetBase>(pk + "Tiles/Rock.rwpreset");
            // Rewritten paths are relative to the data root and use the pack folder, AnaForest.
            Assert.Equal(new[] { "Forest", "Ana", "Packs/AnaForest/Tiles/Rock.rwfile" }, new[] { rock.TilePack, rock.TileCreator, rock.TilePath });
            DrasavoTileMeta rockMeta = Load<DrasavoTileMeta>(pk + "Tiles/Rock.rwmeta");
            Assert.Equal(new[] { "Forest", "Ana" }, new[] { rockMeta.Pack, rockMeta.Creator });
            DrasavoMapUpgrade map = Load<DrasavoMapUpgrade>(pk + "Maps/Keep.rwmap");
            Assert.Equal(new[] { "Forest", "Ana", "Packs/AnaForest/Tiles/Rock.rwfile" }, new[] { map.Pack, map.PackCreator, map.AllTilesPlaced[0].TileInfo.TilePath });
            DrasavoMapMeta mapMeta = Load<DrasavoMapMeta>(pk + "Maps/Keep.rwmeta");
            Assert.Equal(new[] { "Forest", "Ana" }, new[] { mapMeta.Pack, mapMeta.Creator });
            DrasavoNoteUpgrade note = Load<DrasavoNoteUpgrade>(pk + "Notes/Goblin.rwnote");
            Assert.Equal(new[] { "Forest", "Ana", "Packs/AnaForest/Icons/goblin.png" }, new[] { note.Pack, note.Creator, note.NoteIcon.IconPath });
            AmbiencePreset rain = Load<AmbiencePreset>(pk + "Presets/Rain.rwfile");
            Assert.Equal(new[] { "Forest", "Ana", "Packs/AnaForest/Ambience/Rain.rwfile", "Ana" }, new[] { rain.Pack, rain.Creator, rain.AllTracks[0].FilePath, rain.AllTracks[0].As<AmbienceTrack>().Creator });
            Song song = Load<Song>(pk + "Songs/Tune.rwfile");
            Assert.Equal(new[] { "Forest", "Ana" }, new[] { song.Pack, song.Creator });
            DrasavoAudioMeta songMeta = Load<DrasavoAudioMeta>(pk + "Songs/Tune.rwmeta");
            Assert.Equal(new[] { "Forest", "Ana" }, new[] { songMeta.Pack, songMeta.Creator });

            Assert.Equal("Community Packs", Creators().Last());
            Click(Creator("Community Packs").gameObject);
            // Only custom tiles are taken, and their version labels hold the creators; they are
            // sorted because the listing order is not what is checked here.
            Assert.Equal(new[] { "Ana", "Bo" }, Tiles().Where(t => t.MyPack.Custom).Select(t => t.packVersion.Text).OrderBy(x => x));

            // An official import with no name or creator goes to the backup name it asks for; a later plain import does not.
            Func<int> done = () => Alerts().Count(a => a == "Packs imported successfully!");
            // Earlier success alerts are still counted, so later waits compare against this
            // baseline.
            int imports = done();
            // The official route asks for a name and a creator; both are left empty, the yes/no
            // question is declined, and a backup name is asked for.
            Launch.Find<Launcher>().ImportPack(lake, true);
            Enter(l, "Pack name: ", "");
            Enter(l, "Pack creator:", "");
            Question(l).AnswerPrompt(false);
            // The content is saved under Packs/Backup/ and keeps its own meta file name,
            // Lake.rwmeta.
            Enter(l, "Enter a backup name for this empty content", "Backup");
            Assert.True(l.Until(() => done() == imports + 1, 300));
            // Overwrites the Forest.zip path with a Hill pack by Cy; the plain import puts it in
            // CyHill, not under the backup name.
            PatchMaker.MakeBuild(MakePackFolder(Path.Combine(l.Home, "hill/"), "Hill", "Cy"), zip);
            ImportThroughDialog(l, zip);
            Assert.True(l.Until(() => done() == imports + 2, 300));
            Assert.True(File.Exists(Data(l) + "Packs/CyHill/Hill.rwmeta"));
            Assert.True(File.Exists(Data(l) + "Packs/Backup/Lake.rwmeta"));

            // A zip whose pack sits one folder down is reported as not packaged correctly.
            string nested = Path.Combine(l.Home, "nested/");
            MakePackFolder(nested + "Lake/", "Lake", "Ana");
            // The zip root now holds only a Lake/ folder, not a meta file.
            PatchMaker.MakeBuild(nested, zip);
            ImportThroughDialog(l, zip);
            Assert.True(l.Until(() => Launch.Find<LoadBar>() != null && Launch.Find<LoadBar>().statusText.Text == "Pack was not packaged correctly!", 300));
            // The failed import writes no pack folder.
            Assert.False(Directory.Exists(Data(l) + "Packs/AnaLake/"));
            // A later import still starts.
            ImportThroughDialog(l, lake);
            // Reaching imports + 3 shows the failed import left the launcher able to finish the
            // next one.
            Assert.True(l.Until(() => done() == imports + 3, 300));
        }
    }

    [Fact]
    public void J29_ArkenpackGoesToMyAssetsAndABrokenFileIsReported()
    {
        using (var l = new Launch())
        {
            string src = Path.Combine(l.Home, "src/");
            // The source holds only a note and no pack meta; as an .arkenpack it is imported into
            // MyAssets, not into a Packs folder.
            Save(src + "Notes/Goblin.rwnote", new DrasavoNoteUpgrade("Goblin"));
            string arkenpack = Path.Combine(l.Home, "Goblins.arkenpack");
            PatchMaker.MakeBuild(src, arkenpack);
            string broken = Path.Combine(l.Home, "Broken.zip");
            File.WriteAllText(broken, "not a zip");
            l.Start();

            ImportThroughDialog(l, "");
            l.Until(() => false, 5);
            // After the pause no load bar exists, so an empty path list starts nothing.
            Assert.Null(Launch.Find<LoadBar>());

            ImportThroughDialog(l, arkenpack);
            Assert.True(l.Until(() => Alerts().Contains("Packs imported successfully!"), 300));
            Assert.Equal("Goblin", Load<DrasavoNoteUpgrade>(Data(l) + "MyAssets/Notes/Goblin.rwnote").Name);

            ImportThroughDialog(l, broken);
            // The log sits under Unity's persistentDataPath, not under the harness Home.
            string log = Application.persistentDataPath + "/DrasavoLog.txt";
            Assert.True(l.Until(() => File.Exists(log) && File.ReadAllText(log).Contains("Error: ICSharpCode.SharpZipLib.Zip.ZipException"), 300));
            // The load bar title still names the file that failed.
            Assert.Contains("Importing pack\n" + broken, Launch.Find<LoadBar>().titleText.Text);
            // A later import still starts.
            ImportThroughDialog(l, arkenpack);
            // A count of two shows the second arkenpack import also completed after the failure.
            Assert.True(l.Until(() => Alerts().Count(a => a == "Packs imported successfully!") == 2, 300));
        }
    }

    [Fact]
    public void J30_LegacyPackIsUnpackedIntoItsFolders()
    {
        using (var l = new Launch())
        {
            // The whole legacy pack object is serialized to one file; its items are created by Bob
            // and several names contain '/', which import must turn into file names.
            DrasavoPack old = new DrasavoPack("Old", "Ana");
            old.AddSong(new Song("Old", "AC/DC", "Bob"));
            old.AddAmbient(new AmbientEffect("Wind/Rain", "Old", "Bob"));
            old.AddSFX(new SoundEffect("Bang/Loud", "Old", "Bob"));
            DrasavoTile rock = new DrasavoTile("Old", "Rock", "Bob", DrasavoTile.TileType.Object);
            old.AddTile(rock);
            old.AddSoundscapePreset(new SoundscapePreset("Calm/Night"));
            CartographerPreset camp = new CartographerPreset("Old", "Camp/Site", "Bob");
            camp.AddTile(rock);
            old.AddCartographerPreset(camp);
            string file = Path.Combine(l.Home, "Old.rwpackold");
            Save(file, old);
            l.Start();

            ImportThroughDialog(l, file);
            Assert.True(l.Until(() => Alerts().Contains("Packs imported successfully!"), 300));
            // Unpacked content goes to a folder named creator then name, AnaOld.
            string pk = Data(l) + "Packs/AnaOld/";
            Assert.Equal(new[] { "Old", "Ana" }, new[] { Load<DrasavoPackMeta>(pk + "Old.rwmeta").Name, Load<DrasavoPackMeta>(pk + "Old.rwmeta").Creator });
            // A slash in a name becomes a dash, AC/DC to AC-DC, and the item creator Bob becomes
            // the pack creator Ana.
            Assert.Equal("Ana", Load<Song>(pk + "Songs/AC-DC.rwfile").Creator);
            Assert.True(File.Exists(pk + "Songs/AC-DC.rwmeta"));
            Assert.Equal("Ana", Load<AmbientEffect>(pk + "Ambience/Wind-Rain.rwfile").Creator);
            Assert.True(File.Exists(pk + "Ambience/Wind-Rain.rwmeta"));
            Assert.Equal("Ana", Load<SoundEffect>(pk + "SFX/Bang-Loud.rwfile").Creator);
            Assert.True(File.Exists(pk + "SFX/Bang-Loud.rwmeta"));
            // Tile files are named by name plus type, Rock and Object giving RockObject.
            Assert.Equal("Ana", Load<DrasavoTile>(pk + "Tiles/RockObject.rwfile").Creator);
            Assert.True(File.Exists(pk + "Tiles/RockObject.rwmeta"));
            // Soundscape presets are checked only for their .rwfile, not for a meta.
            Assert.Equal("Ana", Load<SoundscapePreset>(pk + "SPresets/Calm-Night.rwfile").Creator);
            // Cartographer presets get a Misc- prefix, Camp/Site becoming Misc-Camp-Site.
            Assert.Equal("Ana", Load<CartographerPreset>(pk + "CPresets/Misc-Camp-Site.rwfile").Creator);

            // Packs equal by name and creator are one key.
            Assert.Single(new HashSet<DrasavoPack> { old, new DrasavoPack("Old", "Ana") });

            // A file that is no legacy pack is refused, and so is one naming a type no pack holds.
            File.WriteAllText(file, "not a pack");
            // Any exception type passes here.
            Assert.ThrowsAny<Exception>(() => DrasavoLibrary.UnpackPack(file));
            string foreign = Path.Combine(l.Home, "Foreign.rwpackold");
            Save(foreign, new SortedSet<string> { "Old" });
            // Assert.Throws needs exactly SerializationException, not a subclass, so the foreign
            // object must fail as a serialization error, not later as a cast.
            Assert.Throws<SerializationException>(() => DrasavoLibrary.UnpackPack(foreign));
        }
    }

    [Fact]
    public void J31_DowngradeMovesCommunityAndOwnTilesFlat()
    {
        using (var l = new Launch())
        {
            // Three places are seeded: a community pack with a nested tile folder and a meta with
            // no .rwfile, MyAssets with a nested folder, and an official pack folder Dungeon; the
            // files are empty because only their moves are checked.
            string forest = Data(l) + "Packs/AnaForest/";
            Save(forest + "Forest.rwmeta", PackMeta("Forest", "Ana"));
            Directory.CreateDirectory(forest + "Media/Cartographer/Trees/");
            File.WriteAllText(forest + "Media/Cartographer/Trees/Oak.rwfile", "");
            File.WriteAllText(forest + "Media/Cartographer/Trees/Oak.rwmeta", "");
            File.WriteAllText(forest + "Media/Cartographer/Lost.rwmeta", "");
            string mine = Data(l) + "MyAssets/Media/Cartographer/Walls/";
            Directory.CreateDirectory(mine);
            File.WriteAllText(mine + "Brick.rwfile", "");
            string owned = Data(l) + "Packs/Dungeon/Media/Cartographer/";
            Directory.CreateDirectory(owned);
            File.WriteAllText(owned + "Door.rwfile", "");
            l.Start();

            Click(Launch.Find<TileDowngrade>().gameObject);
            // The alert is checked right after the click without waiting, so the downgrade must
            // finish within the click.
            Assert.Contains("Downgrade complete!", Alerts());
            // The Trees subfolder is dropped; Oak's file and meta land directly in Tiles.
            Assert.True(File.Exists(forest + "Tiles/Oak.rwfile") && File.Exists(forest + "Tiles/Oak.rwmeta"));
            // Lost.rwmeta has no matching .rwfile and ends up in neither place.
            Assert.False(File.Exists(forest + "Tiles/Lost.rwmeta") || File.Exists(forest + "Media/Cartographer/Lost.rwmeta"));
            // GetFiles throws if the folder is missing, so Media/Cartographer must still exist,
            // only emptied of files.
            Assert.Empty(Directory.GetFiles(forest + "Media/Cartographer/", "*", SearchOption.AllDirectories));
            // MyAssets is flattened the same way, Walls/Brick.rwfile landing in MyAssets/Tiles.
            Assert.True(File.Exists(Data(l) + "MyAssets/Tiles/Brick.rwfile"));
            // Gate: no product is allowed, so an official pack's tiles stay where they are.
            Assert.True(File.Exists(owned + "Door.rwfile"));
        }
    }
}
