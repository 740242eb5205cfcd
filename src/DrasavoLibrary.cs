/*
 * Imports a pack file. The whole pack is deserialized with BinaryFormatter, its install folder,
 * keyed by user plus pack name, is deleted and recreated, and a pack meta file is written. Each
 * content list is then written out as individual serialized files in its own subfolder. Songs,
 * ambience, SFX and tiles each get an .rwfile plus .rwmeta pair, and both preset kinds get an
 * .rwfile only. Every item takes the pack's creator first and then reports one step to the
 * launcher's load bar.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using MHLab.PATCH;

public class DrasavoLibrary : MonoBehaviour
{
    public static PackInfoManager packInfoManager;

    public static DrasavoPackMeta UnpackPack(string packFile)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // PackFileBinder decides how serialized type names in the pack are mapped back to types
        // while it is read.
        bf.Binder = new PackFileBinder();
        FileStream file = new FileStream(packFile,FileMode.Open);
        file.Position = 0;
        try
        {
            DrasavoPack p = (DrasavoPack)bf.Deserialize(file);
            // The source stream is closed right after reading because the same variable is reused
            // for the meta file below.
            file.Close();
            file.Dispose();

            Debug.Log(p.Name);

            // Any earlier install under the same user and pack name is deleted, so re-importing
            // replaces content instead of merging it.
            if(Directory.Exists(InstallLocationManager.PackPath(p.User+p.Name)))
            {
                FileManager.DeleteDirectory(InstallLocationManager.PackPath(p.User+p.Name));
            }

            Directory.CreateDirectory(InstallLocationManager.PackPath(p.User+p.Name));
            // Grows the bar's maximum by the item count, matching the single OnLoadbarUpdate(1,
            // ...) call each Unpack method makes per item.
            Launcher.instance.loadBar.AddToMaxValue(p.AllContentCount);

            Debug.Log("Path: "+InstallLocationManager.PackPath(p.User+p.Name));

            //Create meta
            file = new FileStream(InstallLocationManager.PackPath(p.User+p.Name)+p.Name+".rwmeta",FileMode.Create);
            file.Position = 0;
            // The meta is built from the whole pack and written before any item. The same object
            // is passed to every Unpack method to supply its Creator.
            DrasavoPackMeta pm = new DrasavoPackMeta(p);
            bf.Serialize(file,pm);
            file.Close();

            //Individually save out songs
            string basePath = InstallLocationManager.PackPath(p.User+p.Name);

            // These calls run in sequence, which fixes the order of load bar messages. Each call
            // creates its subfolder when it is missing.
            UnpackSongs(pm,p.AllSongs,basePath);
            UnpackAmbience(pm,p.AllAmbient,basePath);
            UnpackSFX(pm,p.AllSFX,basePath);
            UnpackTiles(pm,p.AllDrasavoTiles,basePath);
            UnpackSoundscapePresets(pm,p.AllSoundscapePresets,basePath);
            UnpackCartographerPresets(pm,p.AllCartographerPresets,basePath);


            // Drops the local reference to the deserialized pack before the completion callbacks
            // run.
            p = null;

            Launcher.instance.OnLoadbarUpdate(1,"Unpacking complete!");
            Launcher.instance.OnPackImportComplete(pm);

            return pm;
        }
        catch(Exception ex)//Catch just to pass on for now for registering bad import
        {
            // Logs the message, inner exception and stack trace, then rethrows so the caller still
            // sees the failed import.
            Debug.LogError(ex.Message+": "+ex.InnerException+"\n"+ex.StackTrace);

            throw(ex);
        }
    }

    public static void UnpackSongs(DrasavoPackMeta m,List<Song> songs,string packBasePath)
    {
        Debug.Log("Unpacking Songs");
        string songBasePath = packBasePath+"/Songs/";

        if(!Directory.Exists(songBasePath))
        {
            Directory.CreateDirectory(songBasePath);
        }

        foreach(Song song in songs)
        {
            song.SetCreator(m.Creator);

            // Slashes become '-' so a name cannot create subfolders; for example, "Rain/Storm" is
            // saved as "Rain-Storm.rwfile".
            string safeName = song.Name.Replace('\\','-');
            safeName = safeName.Replace('/','-');
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = new FileStream(songBasePath+safeName+".rwfile",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,song);
            file.Close();
            file.Dispose();

            // The meta is built from the song and the pack creator and saved beside the song under
            // the same base name.
            DrasavoSongMeta meta = new DrasavoSongMeta(song,m.Creator);

            file = new FileStream(songBasePath+safeName+".rwmeta",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,meta);
            file.Close();

            Launcher.instance.OnLoadbarUpdate(1,"Song: "+song.Name);
        }
    }

    public static void UnpackAmbience(DrasavoPackMeta m,List<AmbientEffect> effects,string packBasePath)
    {
        Debug.Log("Unpacking Ambience");
        string ambienceBasePath = packBasePath+"/Ambience/";

        if(!Directory.Exists(ambienceBasePath))
        {
            Directory.CreateDirectory(ambienceBasePath);
        }

        // Uses the same .rwfile and .rwmeta layout as songs, inside the Ambience subfolder.
        foreach(AmbientEffect ae in effects)
        {
            ae.SetCreator(m.Creator);

            string safeName = ae.Name.Replace('\\','-');
            safeName = safeName.Replace('/','-');
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = new FileStream(ambienceBasePath+safeName+".rwfile",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,ae);
            file.Close();
            file.Dispose();

            DrasavoAmbientMeta meta = new DrasavoAmbientMeta(ae,m.Creator);
            file = new FileStream(ambienceBasePath+safeName+".rwmeta",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,meta);
            file.Close();

            Launcher.instance.OnLoadbarUpdate(1,"Ambience: "+ae.Name);
        }
    }

    public static void UnpackSFX(DrasavoPackMeta m,List<SoundEffect> effects,string packBasePath)
    {
        Debug.Log("Unpacking SFX");
        string sfxBasePath = packBasePath+"/SFX/";

        if(!Directory.Exists(sfxBasePath))
        {
            Directory.CreateDirectory(sfxBasePath);
        }

        // Uses the same file pair layout again, inside the SFX subfolder.
        foreach(SoundEffect sfx in effects)
        {
            sfx.SetCreator(m.Creator);

            string safeName = sfx.Name.Replace('\\','-');
            safeName = safeName.Replace('/','-');
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = new FileStream(sfxBasePath+safeName+".rwfile",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,sfx);
            file.Close();
            file.Dispose();

            DrasavoSFXMeta meta = new DrasavoSFXMeta(sfx,m.Creator);
            file = new FileStream(sfxBasePath+safeName+".rwmeta",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,meta);
            file.Close();

            Launcher.instance.OnLoadbarUpdate(1,"SFX: "+sfx.Name);
        }
    }

    public static void UnpackTiles(DrasavoPackMeta m,List<DrasavoTile> tiles,string packBasePath)
    {
        Debug.Log("Unpacking Tiles");
        string tileBasePath = packBasePath+"/Tiles/";

        if(!Directory.Exists(tileBasePath))
        {
            Directory.CreateDirectory(tileBasePath);
        }

        foreach(DrasavoTile tile in tiles)
        {
            tile.SetCreator(m.Creator);
            string safeNameBackup = tile.Name.Replace('/','-');
            safeNameBackup = safeNameBackup.Replace('\\','-');
            BinaryFormatter bf = new BinaryFormatter();
            // Tile file names append the enum name of the tile's type, so two tiles with the same
            // name but different types get separate files.
            FileStream file = new FileStream(tileBasePath+safeNameBackup+Enum.GetName(typeof(DrasavoTile.TileType),tile.Type)+".rwfile",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,tile);
            file.Close();
            file.Dispose();

            // Unlike the other metas, the tile meta takes no creator. The type in its file name is
            // read back from the meta rather than from the tile.
            DrasavoTileMeta meta = new DrasavoTileMeta(tile);
            file = new FileStream(tileBasePath+safeNameBackup+Enum.GetName(typeof(DrasavoTile.TileType),meta.Type)+".rwmeta",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,meta);
            file.Close();

            Launcher.instance.OnLoadbarUpdate(1,"Tile: "+tile.Name);
        }
    }

    public static void UnpackSoundscapePresets(DrasavoPackMeta m,List<SoundscapePreset> presets,string packBasePath)
    {
        Debug.Log("Unpacking Sound Presets");
        string spresetBasePath = packBasePath+"/SPresets/";

        if(!Directory.Exists(spresetBasePath))
        {
            Directory.CreateDirectory(spresetBasePath);
        }

        // Soundscape presets are written without a meta file.
        foreach(SoundscapePreset preset in presets)
        {
            preset.SetCreator(m.Creator);
                
            Debug.Log("Unpacking: "+preset.Name);
            string safeName = preset.Name.Replace('\\','-');
            safeName = safeName.Replace('/','-');
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = new FileStream(spresetBasePath+safeName+".rwfile",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,preset);
            file.Close();
            file.Dispose();

            Launcher.instance.OnLoadbarUpdate(1,"SFX Preset: "+preset.Name);
        }
    }

    public static void UnpackCartographerPresets(DrasavoPackMeta m,List<CartographerPreset> presets,string packBasePath)
    {
        Debug.Log("Unpacking Tile Presets");
        string cpresetBasePath = packBasePath+"/CPresets/";

        if(!Directory.Exists(cpresetBasePath))
        {
            Directory.CreateDirectory(cpresetBasePath);
        }

        foreach(CartographerPreset preset in presets)
        {
            preset.SetCreator(m.Creator);
            // The sanitized name is written back into the preset, so the saved object carries the
            // dashed form as well.
            preset.SetName(preset.Name.Replace('/','-').Replace('\\','-'));
            string safeCategory = preset.Category.Replace('/','-').Replace('\\','-');

            BinaryFormatter bf = new BinaryFormatter();
            // The file name joins category and name with '-'; for example, category "Forest" and
            // name "Path" give "Forest-Path.rwfile".
            FileStream file = new FileStream(cpresetBasePath+safeCategory+"-"+preset.Name+".rwfile",FileMode.Create);
            file.Position = 0;
            bf.Serialize(file,preset);
            file.Close();
            file.Dispose();

            Launcher.instance.OnLoadbarUpdate(1,"Cartographer Preser: "+preset.Name);
        }
    }
}
