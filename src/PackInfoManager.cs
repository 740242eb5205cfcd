/*
 * Holds the list of known packs and answers queries over it, placing packs whose creator is
 * "Quavobex" first and community packs after them. On Awake it scans each pack folder under the
 * install path for .rwmeta files, deserializes their metadata and adds the non-official ones as
 * custom packs, then subscribes to PackAuthManager so that, once packs are authorised, the
 * authorised subset is sent out through OnPackInfoReturned. CustomPackAdded adds one more pack
 * later and raises OnCustomPackAdded. allPacks is never created here, so it must already exist
 * before Awake runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public delegate void PackInfoArrayEvent(PackInfo[] packInfo);

public class PackInfoManager : MonoBehaviour
{
    public static PackInfoManager instance;

    public static event PackInfoArrayEvent OnPackInfoReturned;
    public static event PackInfoArrayEvent OnCustomPackInfoReturned;
    public static event VoidEvent OnCustomPackAdded;

    public List<PackInfo> allPacks;

    public Dictionary<PackInfo, bool> enabledPacks;

    /// <summary>
    /// Static and rebuilt from scratch on every GetAllCustomPacks call, so it only holds packs
    /// found by the latest scan.
    /// </summary>
    public static List<PackInfo> communityPacks;

    public void Awake()
    {
        instance = this;

        // Custom packs are loaded before subscribing, so allPacks already includes them when the
        // authorisation event arrives.
        GetAllCustomPacks();
        
        PackAuthManager.OnPacksAuthorized += LoadAllAuthorisedPacks;
    }

    public void LoadAllAuthorisedPacks()
    {
        GetAllAuthorisedPacks(PackAuthManager.GetAllowedProducts());
    }

    /// <summary>
    /// Result order follows authorisedPacks, not allPacks, with community packs moved after
    /// official ones; e.g. authorised ["B","A"] where A is by Quavobex and B is not gives [A, B].
    /// Identifiers with no matching pack are skipped, and an identifier listed twice adds its pack
    /// twice.
    /// </summary>
    public void GetAllAuthorisedPacks(string[] authorisedPacks)
    {
        List<PackInfo> info = new List<PackInfo>();

        List<PackInfo> communityList = new List<PackInfo>();

        //Check to see if this content is in the list of content from the server
        foreach (string s in authorisedPacks)
        {
            foreach (PackInfo packInfo in allPacks)
            {
                if (packInfo.Identifier == s)
                {
                    //And add it to our authorised content
                    if(packInfo.Creator == "Quavobex")
                        info.Add(packInfo);
                    else
                        communityList.Add(packInfo);
                }       
            }
        }

        //Add community packs to the end
        foreach (PackInfo p in communityList)
            info.Add(p);

        //Send our authorised content to the picker
        if(OnPackInfoReturned != null) OnPackInfoReturned(info.ToArray());
    }

    /// <summary>
    /// Same official-then-community split as the authorised list, but over every pack, keeping
    /// allPacks order within each group.
    /// </summary>
    public List<PackInfo> GetAllPacks()
    {
        List<PackInfo> allInfo = new List<PackInfo>();
        List<PackInfo> community = new List<PackInfo>();

        foreach (PackInfo packInfo in allPacks)
        {
            if(packInfo.Creator == "Quavobex")
                allInfo.Add(packInfo);
            else
                community.Add(packInfo);
        }

        //Add community packs to the end
        foreach (PackInfo p in community)
            allInfo.Add(p);

        return allInfo;
    }

    /// <summary>
    /// Exact, case-sensitive comparison on Creator; returns an empty list when nothing matches.
    /// </summary>
    public List<PackInfo> GetAllPacksForCreator(string creator)
    {
        List<PackInfo> allInfo = new List<PackInfo>();
        foreach (PackInfo packInfo in allPacks)
        {
            if(packInfo.Creator == creator)
                allInfo.Add(packInfo);
        }

        return allInfo;
    }

    /// <summary>
    /// Selects by the Custom flag rather than by creator name, so this set need not equal the
    /// community group GetAllPacks builds.
    /// </summary>
    public List<PackInfo> GetCommunityPacks()
    {
        List<PackInfo> allInfo = new List<PackInfo>();
        
        foreach (PackInfo packInfo in allPacks)
        {
            if(packInfo.Custom)
                allInfo.Add(packInfo);
        }
        
        return allInfo;
    }

    /// <summary>
    /// Returns the first match only, and null both when nothing matches and when allPacks is null.
    /// </summary>
    public PackInfo GetPackForIdentifier(string identifier)
    {
        if (allPacks == null) return null;

        foreach (PackInfo p in allPacks)
            if (p.Identifier == identifier) return p;

        return null;
    }

    public void CustomPackAdded(PackInfo p)
    {
        allPacks.Add(p);
        if(OnCustomPackAdded != null) OnCustomPackAdded();
    }

    //Launcher
    public void GetAllCustomPacks()
    {
        communityPacks = new List<PackInfo>();
        Debug.Log("Getting all custom packs");

        // Dropping the custom entries from an earlier scan lets a rescan replace them instead of
        // adding duplicates.
        allPacks.RemoveAll(x => x.Custom);
        List<string> failedPacks = new List<string>();

        string[] fileDirectories = Directory.GetDirectories(InstallLocationManager.PacksBasePath);

        foreach (string s in fileDirectories)
        {
            // The try covers one folder at a time: an error stops the rest of that folder's files
            // and records the folder name, while other folders are still scanned.
            try
            {
                string[] files = Directory.GetFiles(s,"*.rwmeta");
                foreach (string f in files)
                {
                    //Deserialize the pack data
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder is set before Deserialize, so it takes part in resolving the
                    // types in the stream.
                    formatter.Binder = new PackFileBinder();
                    FileStream stream = new FileStream(f, FileMode.Open);
                    stream.Position = 0;
                    DrasavoPackMeta meta = (DrasavoPackMeta)formatter.Deserialize(stream);
                    stream.Close();

                    if (!meta.Official)
                    {
                        // The identifier is Creator followed directly by Name, e.g. creator "Kit"
                        // and name "Maps" give "KitMaps"; the final true marks the pack as custom.
                        PackInfo p = new PackInfo(meta.Name,meta.Creator, meta.Creator + meta.Name, true, meta.Image.GetTexture());
                        allPacks.Add(p);
                        communityPacks.Add(p);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("Pack auth error! " + e.Message + "\n" + e.StackTrace);
                failedPacks.Add(Path.GetFileName(s));
            }
        }

        if(failedPacks.Count != 0)
        {
            // Builds a comma-joined list with a trailing comma, e.g. folders a and b give "a,b,".
            string allPackString = "";
            foreach (string s in failedPacks)
                allPackString += (s + ",");

            PromptManager.AlertPrompt("The following packs contained errors. They may need to be reinstalled:\n" + allPackString);
        }
        
        // Fires even when no custom packs were found, passing an empty array.
        if(OnCustomPackInfoReturned != null) OnCustomPackInfoReturned(communityPacks.ToArray());
    }
}
