/*
 * Decides which content packs the signed-in user may use, and marks the matching installed pack
 * files. On start it strips the official mark from every installed pack's metadata. It then loads
 * a cached list from PlayerPrefs, or fetches purchases and trials from the store server, or
 * rebuilds pack info from local files when offline. Results go into shared static lists that the
 * query methods read. Listeners hear about each change through static events. AuthenticatePack and
 * UnAuthenticatePack rewrite each pack's binary metadata in place, and a one-second coroutine
 * advances elapsed trial time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One scene instance holds the coroutines and network callbacks. Most state and queries are
/// static, so other code can call them without a reference, but only once Awake has set up the
/// collections.
/// </summary>
public class PackAuthManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. StartProductTrial needs it to run its coroutine, so it must be set before any
    /// trial is started.
    /// </summary>
    public static PackAuthManager instance;

    /// <summary>
    /// Maps a lowercased store product name to a pack identifier. An entry that already exists is
    /// never overwritten, so the first mapping added for a name wins over later server mappings.
    /// </summary>
    private Dictionary<string, string> storeMaps;
    private Dictionary<string, PackInfo> packMaps;
    /// <summary>
    /// Maps a trial identifier to the seconds of trial already used. TrialCountdown increases each
    /// value by one per second, and the remaining-time checks subtract it from the full trial
    /// length.
    /// </summary>
    private static Dictionary<string, long> trials;
    /// <summary>
    /// Identifiers the countdown advances and the trial checks scan. Each trial entry is added in
    /// lowercase form, and a toolkit trial also adds mixed-case companion identifiers.
    /// </summary>
    private static List<string> trialSoftwares;

    /// <summary>
    /// Identifiers the user may use. These checks are case-sensitive. Many methods replace this
    /// list wholesale rather than clearing it, so a reference taken earlier becomes stale.
    /// </summary>
    private static List<string> allowedPacks;
    private static List<string> enabledPacks;


    public string userName;

    public Launcher launcher;

    public static StringEvent OnPackValidated;
    public static VoidEvent OnPacksAuthorized;
    public static VoidEvent OnPacksAuthorizedOnline;

    /// <summary>
    /// productsKnown is true once any source (cache, offline scan or server) has filled the lists.
    /// productsKnownOnline is only set after a server reply has been parsed.
    /// </summary>
    private static bool productsKnown;
    private static bool productsKnownOnline;
    /// <summary>
    /// Becomes true on the first connected notification and is never reset. After that, even a
    /// disconnected notification takes the online path.
    /// </summary>
    private bool connectionEstablished;

    public static PackInfoManager packInfoManager;

    private static long numberOfSecondsinFullTrial;
    private static long numberOfSecondsIn48hrTrial;

    public static bool activatingTrial;

    /// <summary>
    /// Every collection is created before PopulateStoreMaps and ClearAuthentication run, because
    /// the static queries and the countdown read them from their first call.
    /// </summary>
    private void Awake()
    {
        Debug.Log("Pack Auth Manager Awake");
        instance = this;
        activatingTrial = false;
        connectionEstablished = false;
        productsKnown = false;
        productsKnownOnline = false;
        storeMaps = new Dictionary<string, string>();
        packMaps = new Dictionary<string, PackInfo>();
        allowedPacks = new List<string>();
        enabledPacks = new List<string>();
        trials = new Dictionary<string, long>();
        trialSoftwares = new List<string>();
        // 30 days of 86,400 seconds each, or 2,592,000 seconds. GetTrialSecondsRemaining subtracts
        // the elapsed value from this.
        numberOfSecondsinFullTrial = 30*24*60*60;
        numberOfSecondsIn48hrTrial = 48*60*60;
        PopulateStoreMaps();
        // Reads every installed pack folder and strips its official hash. The folder base path
        // must exist, because Directory.GetDirectories throws when it does not.
        ClearAuthentication();
        NetworkTest.OnNetworkConnectivity += NetworkConnected;
        AccountManager.OnValidUserLogin += SetUsername;

        // Runs for the whole life of this component, so trial time keeps advancing while the scene
        // stays loaded.
        StartCoroutine(TrialCountdown());
    }

    /// <summary>
    /// Adds one second per loop to each listed trial that has a table entry. For example, a server
    /// value of 2,500,000 becomes 2,500,060 after a minute, which drops the remaining time from
    /// 92,000 to 91,940.
    /// </summary>
    private IEnumerator TrialCountdown()
    {
        while(true)
        {
            // PopulateAllowedContent swaps in new collections instead of editing these in place.
            // The loop therefore never sees its own list change while it runs.
            foreach (string software in trialSoftwares)
                if (trials.ContainsKey(software))
                    trials[software]++;

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Gives the full length minus the elapsed seconds, clamped at zero. An unknown identifier
    /// gives 0, so it counts as expired, and lookups are case-sensitive.
    /// </summary>
    public static long GetTrialSecondsRemaining(string software)
    {
        if (                                                                                                                trials.ContainsKey(software))
            return Math.Max(0, numberOfSecondsinFullTrial-trials[software]);

        return 0;
    }

    /// <summary>
    /// Gives the elapsed value as stored, or 0 for an unknown identifier. Math.Max only guards
    /// against a negative server value.
    /// </summary>
    public static long GetTrialSecondsElapsed(string software)
    {
        if (                                                                                                                trials.ContainsKey(software))
            return Math.Max(0, trials[software]);

        return 0;
    }

    /// <summary>
    /// Only checks that the trial table exists. The software argument does not affect the result.
    /// </summary>
    public static bool TrialsHaveLoaded(string software)
    {
        return ( trials != null );
    }

    /// <summary>
    /// Is true for any identifier with a table entry, even one whose time has run out.
    /// </summary>
    public static bool TrialHasBeenActivated(string software)
    {
        if ( trials == null )
            return false;

        return trials.ContainsKey(software);
    }

    private void OnDestroy()
    {
        NetworkTest.OnNetworkConnectivity -= NetworkConnected;
        AccountManager.OnValidUserLogin -= SetUsername;
    }

    /// <summary>
    /// Called by the login event. It forgets the previous user's products first, then refreshes
    /// only when both a name and a stored password are present.
    /// </summary>
    private void SetUsername(string user)
    {
        userName = user;

        ClearProducts();

        if ( !string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(AccountManager.currentPassword)) GetUpdatedProducts();
    }

    /// <summary>
    /// The first connected call latches the online state. Every later call, connected or not, then
    /// starts the online store-map download; before that latch, the offline map is used.
    /// </summary>
    private void NetworkConnected(bool connected)
    {

        if ( connected && !connectionEstablished )
        {
            connectionEstablished = true;
        }

        if ( connectionEstablished )
        {
            StartCoroutine(PopulateStoreMaps());
        }
        else 
        {
            PopulateOfflineStoreMaps();
        }
    }

    /// <summary>
    /// Resets the flags and allowed list. The trial collections are left alone until the next
    /// server reply replaces them.
    /// </summary>
    private void ClearProducts()
    {
        productsKnown = false;
        productsKnownOnline = false;
        allowedPacks = new List<string>();
    }

    public void Refresh()
    {
        GetUpdatedProducts();
    }

    /// <summary>
    /// Loads the cached list first, so queries have answers at once, then picks a source. Online
    /// fetch needs a tested connection plus stored credentials. Offline rebuild needs a tested,
    /// failed connection. If no connection test has finished, only the cache is used.
    /// </summary>
    private void GetUpdatedProducts()
    {
        GetExistingPacks();

        if (NetworkTest.connected && NetworkTest._testedConnection && !string.IsNullOrEmpty(AccountManager.currentUser) && !string.IsNullOrEmpty(AccountManager.currentPassword))
        {
            StartCoroutine(GetProducts());
        }
        else if (!NetworkTest.connected && NetworkTest._testedConnection)
        {
            PopulateOfflineStoreMaps();
            productsKnown = true;

        }
    }

    /// <summary>
    /// The cache is a comma-joined list stored under a key that includes the current user name.
    /// Only entries that pass ValidateItems are added, and the list is replaced first, so entries
    /// from a previous user are dropped.
    /// </summary>
    private static void GetExistingPacks()
    {
        allowedPacks = new List<string>();
        List<string> moreItems = new List<string>();

        Debug.Log("Current user: " + AccountManager.currentUser);

        if (PlayerPrefs.HasKey("AuthorizedItems" + AccountManager.currentUser))
        {
            string[] items = PlayerPrefs.GetString("AuthorizedItems" + AccountManager.currentUser).Split(',');
            string log = "";
            for (int i = 0; i < items.Length; i++)
            {
                log += items[i] + ",";
            }

            ValidateItems(items);
        }

        // Raised even when no cache entry exists, so listeners can show an empty state.
        if ( OnPacksAuthorized != null )
        {
            OnPacksAuthorized();
        }

        productsKnown = true;
    }

    /// <summary>
    /// Adds the identifiers of every non-custom pack whose creator equals the current user name.
    /// The manager is looked up once and then cached in the static field.
    /// </summary>
    private static void GetAllCreatedOfficialPacks()
    {
        if ( packInfoManager == null ) packInfoManager = FindObjectOfType<PackInfoManager>();

        List<string> checkedNames = new List<string>();

        foreach ( PackInfo pack in packInfoManager.GetAllPacks())
        {
            if ( !pack.Custom && pack.Creator == AccountManager.currentUser ) allowedPacks.Add(pack.Identifier);

        }
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the shared list. Trials are added only while time
    /// remains and only if not already purchased. Any exception, such as the lists not yet being
    /// created, gives an empty array.
    /// </summary>
    public static string[] GetAllowedProducts()
    {
        try
        {

            List<string> list = new List<string>();

            foreach (string s in allowedPacks) list.Add(s);

            foreach (string s in trialSoftwares)
            {
                if ( !list.Contains(s) && GetTrialSecondsRemaining(s) > 0) list.Add(s);

            }

            return list.ToArray();
        }
        catch(Exception e)
        {
            Debug.Log("Allowed packs " + allowedPacks);
            Debug.Log("Trials " + trialSoftwares);
            return new string[0];
        }

        
    }

    /// <summary>
    /// Replaces the allowed list, renames one legacy identifier to its current form and drops
    /// duplicates. For example, the legacy and current forms of that identifier plus "X" reduce to
    /// two entries, then the result is written to the cache.
    /// </summary>
    public static void AddAuthorisedItems( string[] items)
    {
        allowedPacks = new List<string>();

        foreach (string s in items)
        {
            string s1 = s;
            if ( s == "EssentialsPack" )
            {
                s1 = "Essentials";
            }
            if (!allowedPacks.Contains(s1))
                allowedPacks.Add( s1 );
        }

        CreateAuthorisationHash();
    }

    public static void AddAllowedPack(string pack)
    {
        allowedPacks.Add(pack);
    }

    /// <summary>
    /// Joins the list with commas and removes the final comma, so "A" and "B" are stored as "A,B".
    /// An empty list returns early, which leaves any earlier cached list and its hashes untouched.
    /// </summary>
    private static void CreateAuthorisationHash()
    {
        string s = "";
        foreach (string item in allowedPacks)
        {
            s += item + ",";
        }

        if (s.Length == 0) return;

        PlayerPrefs.SetString("AuthorizedItems" + AccountManager.currentUser,
            s.Substring(0, s.Length - 1));
        PlayerPrefs.Save();

        HashAuthorisedItems(allowedPacks);
    }

    /// <summary>
    /// Stores one integer per item under a key built from the item and user name. The value is the
    /// string hash of a phrase that combines item, user and device identifier, so a cache copied to
    /// another device gives different values.
    /// </summary>
    public static void HashAuthorisedItems(List<string> items)
    {
        foreach (string item in items)
        {

            PlayerPrefs.SetInt(item + "Verification" + AccountManager.currentUser,
                ("Verify" + item + AccountManager.currentUser + "WithHash218" + SystemInfo.deviceUniqueIdentifier).GetHashCode());
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Is true for an exact, case-sensitive match in the purchased list, or for a trial with time
    /// left. It is false before Awake has created the list.
    /// </summary>
    public static bool ItemIsValid(string item)
    {
        if ( allowedPacks == null )
        {
            return false;
        }

        if ( allowedPacks.Contains(item) )
        {
            return true;
        }

        return (trialSoftwares.Contains(item) && GetTrialSecondsRemaining(item) > 0);
    }

    /// <summary>
    /// Same as ItemIsValid but ignores trials, so it is true only for purchased items.
    /// </summary>
    public static bool ItemPurchased(string item)
    {
        if ( allowedPacks == null )
        {
            return false;
        }

        if ( allowedPacks.Contains(item) )
        {
            return true;
        }

        return false;
    }

    public static bool ProductsKnown()
    {
        return productsKnown;
    }

    public static bool ProductsKnownOnline()
    {
        return productsKnownOnline;
    }

    /// <summary>
    /// Adds a cached item only if it has a stored verification entry and the stored integer equals
    /// a value computed from the current user and device. Accepted items get the same legacy rename
    /// as AddAuthorisedItems. OnPackValidated receives the name as cached, not the renamed one.
    /// </summary>
    private static void ValidateItems(string[] items)
    {
        foreach (string item in items)
        {
            if ( PlayerPrefs.HasKey(item + "Verification" + AccountManager.currentUser) )
            {
                if ( PlayerPrefs.GetInt(AccountManager.currentUser+"Verification") == ("Verify" + AccountManager.currentUser + "WithHash534" + SystemInfo.deviceUniqueIdentifier).GetHashCode() ) 
                {
                    string s = item;
                    if (s == "EssentialsPack")
                    {
                        s = "Essentials";
                    }

                    if ( !allowedPacks.Contains(s) )
                        allowedPacks.Add(s);


                    if ( OnPackValidated != null )
                        OnPackValidated(item);
                }
            }
        }
    }

    /// <summary>
    /// Only folders with exactly one metadata file are processed; folders with none or several are
    /// skipped. One failing pack does not stop the others: its folder name is collected and all
    /// failures are reported in a single prompt.
    /// </summary>
    public static void ClearAuthentication()
    {
        Debug.Log("Clearing authentication");
        List<string> invalidPacks = new List<string>();
        var directories = Directory.GetDirectories(InstallLocationManager.PacksBasePath);
        foreach ( string dir in directories )
        {
            var files = Directory.GetFiles(dir,"*.rwmeta");
            if ( files.Length == 1)
            {
                try
                {
                    Debug.Log("Unauthenticating packs");
                    UnAuthenticatePack(files[0]);
                }
                catch(Exception e)
                {
                    Debug.Log("Pack error: " + e.Message + "\n" + e.StackTrace);
                    invalidPacks.Add(Path.GetFileName(dir));
                }
            }
        }

        if ( invalidPacks.Count > 0 )
        {
            string s = "";
            foreach( string s1 in invalidPacks)
            {
                // Each name is followed by a comma, so the prompt text ends with a trailing comma.
                s += s1 + ",";
            }

            PromptManager.AlertPrompt("The following packs contained errors. They may need to be reinstalled:\n" + s);
        }
    }

    /// <summary>
    /// Marks one fixed base pack first, whatever the user owns, then every purchased pack, then
    /// each trial with time left. AuthenticatePack returns quietly for packs that are not
    /// installed.
    /// </summary>
    public static void AuthenticateAllAllowedPacks()
    {
        AuthenticatePack("Arkencore");
        foreach (string pack in allowedPacks)
        {
            AuthenticatePack(pack);
        }

        foreach (string software in trialSoftwares)
            if ( GetTrialSecondsRemaining(software) > 0)
                AuthenticatePack(software);

        
    }

    /// <summary>
    /// Three toolkit and launcher identifiers are excluded here and never marked through this path.
    /// </summary>
    public void AuthenticateAutomatically(string pack)
    {
        if (pack != "MastersToolkit" && pack != "QuavobexLauncher" && pack != "MastersToolkitTest")
        {
            AuthenticatePack(pack);

        }

    }

    /// <summary>
    /// Reads the first metadata file in the pack folder and marks it official for the current user.
    /// The match is case-insensitive on either the name or creator plus name: creator "Team" with
    /// name "Forest" matches "TEAMFOREST". The file is rewritten even when nothing matched.
    /// </summary>
    public static void AuthenticatePack(string pack)
    {
        Debug.Log("Authenticating pack: " + pack);
        if ( !Directory.Exists(InstallLocationManager.PackPath(pack)))
        {
            Debug.Log("Pack path does not exist: " + InstallLocationManager.PackPath(pack));
            return;
        }

        var files = Directory.GetFiles(InstallLocationManager.PackPath(pack), "*.rwmeta");

        if ( files.Length == 0)
        {
            Debug.Log($"Pack {pack} doen't exist");
            return;
        }

        Debug.Log($"Authenticating pack: {pack} -- {files[0]}");


        // The read stream must be closed before reopening with FileMode.Create, which truncates
        // the same file for the rewrite.
        FileStream file = new FileStream(files[0], FileMode.Open);
        file.Position = 0;

        BinaryFormatter bf = new BinaryFormatter();

        DrasavoPackMeta packInfo = (DrasavoPackMeta)bf.Deserialize(file);
        file.Close();

        // A null Name or Creator in the metadata would throw here, before the empty-creator
        // default below is reached.
        if (packInfo.Name.ToUpper() == pack.ToUpper() || packInfo.Creator.ToUpper() + packInfo.Name.ToUpper() == pack.ToUpper())
        {
            packInfo.SetOfficial(true);
            packInfo.SetOfficialHash(AccountManager.currentUser);
            if ( string.IsNullOrEmpty(packInfo.Creator)) packInfo.SetCreator("Quavobex");
        }




        file = new FileStream(files[0], FileMode.Create);
        file.Position = 0;

        bf.Serialize(file, packInfo);
        file.Close();
    }

    /// <summary>
    /// Clears the official hash but leaves the Official flag as stored. An empty creator is filled
    /// with a fixed default, so later identifier building sees a creator.
    /// </summary>
    public static void UnAuthenticatePack(string packMetaPath)
    {
        Debug.Log("opening pack: " + packMetaPath);
        FileStream file = new FileStream(packMetaPath, FileMode.Open);
        file.Position = 0;

        BinaryFormatter bf = new BinaryFormatter();

        DrasavoPackMeta packInfo = (DrasavoPackMeta)bf.Deserialize(file);
        file.Close();

        Debug.Log("Pack meta details:");
        Debug.Log("Pack name: " + packInfo.Name);
        Debug.Log("Pack creator: " + packInfo.Creator);
        Debug.Log("Official pack: " + packInfo.Official);

        // Passing an empty string is what the rest of this class treats as unauthenticated; the
        // user name is never written here.
        packInfo.SetOfficialHash("");
        if ( string.IsNullOrEmpty(packInfo.Creator)) packInfo.SetCreator("Quavobex");

        file = new FileStream(packMetaPath, FileMode.Create);
        file.Position = 0;

        bf.Serialize(file, packInfo);
        file.Close();
    }

    /// <summary>
    /// Counts any listed trial as authenticated, even one whose time has run out; PackPurchased
    /// ignores trials entirely.
    /// </summary>
    public static bool PackAuthenticated(string packID)
    {
        return (allowedPacks.Contains(packID) || trialSoftwares.Contains(packID));
    }

    public static bool PackPurchased(string packID)
    {
        return allowedPacks.Contains(packID);
    }

    /// <summary>
    /// Posts the stored credentials to the store. A transport error is reported to NetworkTest, and
    /// the exact reply "NO USER" prompts the user to sign in again. Any other reply replaces the
    /// allowed and trial lists through PopulateAllowedContent.
    /// </summary>
    IEnumerator GetProducts()
    {
        Debug.Log("Getting products");
        WWWForm form = new WWWForm();
        form.AddField("username", userName);
        form.AddField("userpass", AccountManager.currentPassword);
        form.AddField("key", "YOUR_API_KEY");

        using (UnityWebRequest www = UnityWebRequest.Post("https://store.example/wp-content/plugins/Quavobex/QuavobexProductCheckSecure.php", form))
        {
            www.chunkedTransfer = false;
            www.SetRequestHeader("User-Agent", "DefaultBrowser");
            yield return www.SendWebRequest();

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                NetworkTest.GettingPacksFailed();
            }
            else
            {
                // The server separates products with HTML line breaks. Turning them into newlines
                // lets PopulateAllowedContent split the reply into one product per line.
                string result = www.downloadHandler.text.Replace("<br/>", "\n");
                Debug.Log("Product list for user: " + userName + "\n" + result);
                if ( result == "NO USER" )
                {
                    PromptManager.AlertPrompt("Could not get your purchased content.\nLog out of your Launcher using the LOG OUT button and log back in");
                }
                else
                {
                    PopulateAllowedContent(result);
                }
            }
        }
    }

    /// <summary>
    /// Sets a flag that is not cleared in this class. The static instance must exist, or the call
    /// throws.
    /// </summary>
    public static void StartProductTrial(string software)
    {
        activatingTrial = true;
        instance.StartCoroutine(instance.StartTrial(software));
    }

    /// <summary>
    /// Asks the server to start a trial, then fetches products so the new trial shows up. A reply
    /// containing "NO USER" stops before that fetch. A transport error only logs and still falls
    /// through to the fetch.
    /// </summary>
    IEnumerator StartTrial(string software)
    {
        Debug.Log("Getting products");
        WWWForm form = new WWWForm();
        form.AddField("username", userName);
        form.AddField("userpass", AccountManager.currentPassword);
        form.AddField("key", "YOUR_API_KEY");
        form.AddField("software", software);
        form.AddField("mode", "starttrial");

        using (UnityWebRequest www = UnityWebRequest.Post("https://store.example/wp-content/plugins/Quavobex/QuavobexProductCheckSecure.php", form))
        {
            www.chunkedTransfer = false;
            www.SetRequestHeader("User-Agent", "DefaultBrowser");
            yield return www.SendWebRequest();

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);

            }
            else
            {
                string result = www.downloadHandler.text.Replace("<br/>", "\n");
                Debug.Log("Trial start: " + result);
                if (result.Contains("NO USER"))
                {
                    PromptManager.AlertPrompt("Could not activate your trial! Try logging out and back in.\nIf this issue persists, please contact the development team!");
                    yield break;
                }


            }
        }

        // Runs after the request is disposed, so the product check is a separate request.
        StartCoroutine(GetProducts());
        

    }

    /// <summary>
    /// Seeds fixed product-name mappings, then downloads more as lines of the form name|identifier
    /// with optional name, creator and store-address fields. A successful download, even one with
    /// the failure message, ends by refreshing products so the new mappings are used.
    /// </summary>
    IEnumerator PopulateStoreMaps()
    {
        if (!storeMaps.ContainsKey("quavobex toolkit")) storeMaps.Add("quavobex toolkit", "Quavobex Toolkit");
        if (!storeMaps.ContainsKey("masters toolkit")) storeMaps.Add("masters toolkit", "MastersToolkit");
        if (!storeMaps.ContainsKey("alpha")) storeMaps.Add("alpha", "MastersToolkit");
        if (!storeMaps.ContainsKey("masters toolkit alpha version")) storeMaps.Add("masters toolkit alpha version", "MastersToolkit");
        if (!storeMaps.ContainsKey("masters toolkit software")) storeMaps.Add("masters toolkit software", "MastersToolkitSoftware");
        if (!storeMaps.ContainsKey("fantasy essentials bundle")) storeMaps.Add("fantasy essentials bundle", "FantasyEssentialsBundle");
        if (!storeMaps.ContainsKey("the wild")) storeMaps.Add("the wild", "The Wild");
        if (!storeMaps.ContainsKey("fantasy essentials")) storeMaps.Add("fantasy essentials", "Essentials");
        if (!storeMaps.ContainsKey("magical effects")) storeMaps.Add("magical effects", "Magical Effects");
        if (!storeMaps.ContainsKey("halloween pack")) storeMaps.Add("halloween pack", "Halloween");
        if (!storeMaps.ContainsKey("towns and cities")) storeMaps.Add("towns and cities", "Towns and Cities");
        if (!storeMaps.ContainsKey("ice and snow")) storeMaps.Add("ice and snow", "Ice and Snow");
        if (!storeMaps.ContainsKey("dungeons deep")) storeMaps.Add("dungeons deep", "Dungeons Deep");
        //                                              SCIFI PACKS
        //                                              SCIFI ESSENTIALS
        if (!storeMaps.ContainsKey("scifi essentials")) storeMaps.Add("scifi essentials", "Sci Fi Essentials");
        if (!storeMaps.ContainsKey("sci-fi essentials bundle")) storeMaps.Add("sci-fi essentials bundle", "SciFiEssentialsBundle");
        if (!storeMaps.ContainsKey("masters toolkit + fantasy")) storeMaps.Add("masters toolkit + fantasy", "FantasyEssentialsBundle");
        if (!storeMaps.ContainsKey("masters toolkit + scifi")) storeMaps.Add("masters toolkit + scifi", "SciFiEssentialsBundle");
        if (!storeMaps.ContainsKey("quavobex fantasy starter")) storeMaps.Add("quavobex fantasy starter", "FantasyEssentialsBundle");
        if (!storeMaps.ContainsKey("quavobex scifi starter")) storeMaps.Add("quavobex scifi starter", "SciFiEssentialsBundle");

        using (UnityWebRequest www = UnityWebRequest.Get("http://content.example/StoreContent/StoreMaps.txt"))
        {
            Debug.Log("Attempting to get store content packs");

            yield return www.SendWebRequest();

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Store packs error: " + www.error);
            }
            else
            {

                if (www.downloadHandler.text != "User could not be authenticated")
                {
                    Debug.Log("Getting store packs successful!");
                    // Each line needs at least two fields to count. Keys are used as given while
                    // identifiers are trimmed, and 2-field or 3-field lines only add a mapping.
                    foreach( string s in www.downloadHandler.text.Split('\n'))
                    {
                        string[] map = s.Split('|');

                        if ( map.Length >= 2 )
                        {
                            if ( !storeMaps.ContainsKey(map[0]) )
                            {
                                storeMaps.Add(map[0], map[1].Trim());
                            }

                            // Four fields add a pack record built from name, creator and
                            // identifier. Five fields also set its store address, and six or more
                            // only add the mapping.
                            if ( map.Length == 4 )
                            {
                                PackInfo pack = new PackInfo(map[2].Trim(), map[3].Trim(), map[1].Trim(), false, null);
                                PackInfoManager.instance.allPacks.Add(pack);
                            }
                            else if ( map.Length == 5 )
                            {
                                PackInfo pack = new PackInfo(map[2].Trim(), map[3].Trim(), map[1].Trim(), false, null);
                                pack._storeURL = map[4];
                                PackInfoManager.instance.allPacks.Add(pack);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("Getting store content packs failed!");
                }

                

                GetUpdatedProducts();
            }
        }
    }

    /// <summary>
    /// Used when no server reply is possible. It seeds the same mappings plus one more, adds the
    /// fixed base pack record, and rebuilds a record for each cached pack that is installed with
    /// exactly one metadata file.
    /// </summary>
    void PopulateOfflineStoreMaps()
    {
        if (!storeMaps.ContainsKey("quavobex toolkit")) storeMaps.Add("quavobex toolkit", "Quavobex Toolkit");
        if (!storeMaps.ContainsKey("masters toolkit")) storeMaps.Add("masters toolkit", "MastersToolkit");
        if (!storeMaps.ContainsKey("alpha")) storeMaps.Add("alpha", "MastersToolkit");
        if (!storeMaps.ContainsKey("masters toolkit software")) storeMaps.Add("masters toolkit software", "MastersToolkitSoftware");
        if (!storeMaps.ContainsKey("fantasy essentials bundle")) storeMaps.Add("fantasy essentials bundle", "FantasyEssentialsBundle");
        if (!storeMaps.ContainsKey("the wild")) storeMaps.Add("the wild", "The Wild");
        if (!storeMaps.ContainsKey("fantasy essentials")) storeMaps.Add("fantasy essentials", "Essentials");
        if (!storeMaps.ContainsKey("magical effects")) storeMaps.Add("magical effects", "Magical Effects");
        if (!storeMaps.ContainsKey("halloween pack")) storeMaps.Add("halloween pack", "Halloween");
        if (!storeMaps.ContainsKey("towns and cities")) storeMaps.Add("towns and cities", "Towns and Cities");
        if (!storeMaps.ContainsKey("ice and snow")) storeMaps.Add("ice and snow", "Ice and Snow");
        if (!storeMaps.ContainsKey("dungeons deep")) storeMaps.Add("dungeons deep", "Dungeons Deep");
        //                                              SCIFI PACKS
        //                                              SCIFI ESSENTIALS
        if (!storeMaps.ContainsKey("scifi essentials")) storeMaps.Add("scifi essentials", "Sci Fi Essentials");
        if (!storeMaps.ContainsKey("sci-fi essentials bundle")) storeMaps.Add("sci-fi essentials bundle", "SciFiEssentialsBundle");
        if (!storeMaps.ContainsKey("masters toolkit + fantasy")) storeMaps.Add("masters toolkit + fantasy", "FantasyEssentialsBundle");
        if (!storeMaps.ContainsKey("masters toolkit + scifi")) storeMaps.Add("masters toolkit + scifi", "SciFiEssentialsBundle");
        if (!storeMaps.ContainsKey("quavobex fantasy starter")) storeMaps.Add("quavobex fantasy starter", "FantasyEssentialsBundle");
        if (!storeMaps.ContainsKey("quavobex scifi starter")) storeMaps.Add("quavobex scifi starter", "SciFiEssentialsBundle");
        if (!storeMaps.ContainsKey("cyberpunk")) storeMaps.Add("cyberpunk", "Cyberpunk");

        Debug.Log("Number of allowed content: " + allowedPacks.Count);

        PackInfoManager.instance.allPacks.Add(new PackInfo("Arkencore", "Quavobex", "Arkencore", false, null));

        // Reads allowedPacks as GetExistingPacks left it, so this depends on the cache having been
        // loaded first.
        foreach (string s in allowedPacks)
        {
            if ( Directory.Exists(InstallLocationManager.PackPath(s)) )
            {
                string[] metaPaths = Directory.GetFiles(InstallLocationManager.PackPath(s), "*.rwmeta");
                if ( metaPaths.Length == 1 )
                {
                    BinaryFormatter bf2 = new BinaryFormatter();

                    FileStream file = new FileStream(metaPaths[0], FileMode.Open);
                    file.Position = 0;

                    DrasavoPackMeta meta = bf2.Deserialize(file) as DrasavoPackMeta;
                    file.Close();
                    // The identifier is creator plus name, except that the fixed default creator
                    // is dropped. Creator "Team" with name "Forest" gives "TeamForest", while a
                    // default-creator pack named "Forest" gives "Forest".
                    PackInfo p = new PackInfo(meta.Name, meta.Creator, (meta.Creator == "Quavobex" ? "" : meta.Creator) + meta.Name, false, null);
                    // The image is only used when both the image object and its texture exist.
                    if ( meta.Image != null && meta.Image.GetTexture() != null)
                    {

                        p._packImage = meta.Image.GetTexture();
                    }
                    PackInfoManager.instance.allPacks.Add(p);
                }
            }
        }

        productsKnown = true;

        if (OnPacksAuthorized != null)
        {
            OnPacksAuthorized();
        }

    }

    /// <summary>
    /// Gives -1 when there are no mappings yet, which keeps the "nothing installed" prompt from
    /// showing. Otherwise it counts installed packs among mapped identifiers and trials, leaving
    /// out toolkit and bundle identifiers. Several store names can map to one identifier, so such a
    /// pack is counted once per mapping.
    /// </summary>
    private int NumberOfInstalledPacks
    {
        get
        {
            int count = 0;

            if ( storeMaps == null )
            {
                return -1;
            }

            if ( storeMaps.Count == 0 )
            {
                return -1;
            }

            foreach ( string s in storeMaps.Values )
            {
                // The exclusions compare lowercased text, so they match identifiers in any case.
                if ( s.ToLower() != "masterstoolkit" && s.ToLower() != "masterstoolkitsoftware"  && s.ToLower() != "masterstoolkittest"
                    && s.ToLower() != "scifiessentialsbundle" && s.ToLower() != "fantasyessentialsbundle")
                {
                    // Unknown identifiers are logged and skipped rather than counted.
                    if ( PackInfoManager.instance.GetPackForIdentifier(s) == null )
                    {
                        Debug.Log("Pack identifier is null: " + s);
                    }
                    else
                    {
                        if ( InstallLocationManager.PackInstalled(s, PackInfoManager.instance.GetPackForIdentifier(s).Name ))
                        {
                            count++;
                        }
                    }
                }
            }

            foreach ( string s in trialSoftwares )
            {
                if ( s.ToLower() != "masterstoolkit" && s.ToLower() != "masterstoolkitsoftware" && s.ToLower() != "scifiessentialsbundle"
                   && s.ToLower() != "fantasyessentialsbundle" && s.ToLower() != "masterstoolkittest")
                {

                    if ( PackInfoManager.instance.GetPackForIdentifier(s) == null )
                    {
                        Debug.Log("Pack identifier is null: " + s);
                    }
                    else
                    {
                        if (InstallLocationManager.PackInstalled(s, PackInfoManager.instance.GetPackForIdentifier(s).Name))
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Rebuilds the allowed and trial lists from the server reply. "AllOfficial" grants a fixed set
    /// plus every mapped identifier. Otherwise each line is a plain product name, a
    /// "KEY|identifier" grant, or a "software|elapsedSeconds" trial. The result is then cached and
    /// listeners are told.
    /// </summary>
    private void PopulateAllowedContent(string allowedContent)
    {
        Debug.Log("Populating Content: " + allowedContent);
        allowedPacks = new List<string>();
        trials = new Dictionary<string, long>();
        trialSoftwares = new List<string>();

        if (allowedContent == "AllOfficial")
        {
            allowedPacks.Add("Essentials");
            allowedPacks.Add("MastersToolkit");
            allowedPacks.Add("MastersToolkitTest");
            allowedPacks.Add("Quarantine Care Pack");
            allowedPacks.Add("MTTouchClient");

            // Duplicates are possible here; AddAuthorisedItems removes them before caching.
            foreach (string s in storeMaps.Values)
            {
                allowedPacks.Add(s);
            }
        }
        else
        {
            string[] allowedContents = allowedContent.Split('\n');
            for (int i = 0; i < allowedContents.Length; i++)
            {
                // Skips empty lines and one-character leftovers from the line split.
                if (allowedContents[i].Length > 1)
                {
                    string[] items = allowedContents[i].Split('|');
                    if ( items.Length == 1 )
                    {
                        // Store names are matched lowercased, and en dashes become hyphens, so
                        // "sci–fi" and "sci-fi" map alike.
                        allowedContents[i] = allowedContents[i].ToLower();

                        allowedContents[i] = allowedContents[i].Replace('–', '-');

                        // Bundles listed in ProcessBundles are granted directly and never looked
                        // up in the map.
                        if (!ProcessBundles(allowedContents[i]))
                        {
                            if (storeMaps.ContainsKey(allowedContents[i]))
                            {
                                if (!allowedPacks.Contains(storeMaps[allowedContents[i]]))
                                {
                                    allowedPacks.Add(storeMaps[allowedContents[i]]);

                                    // This check stands apart from the chain below, so it runs
                                    // before the mapped identifier is compared against the other
                                    // toolkit and bundle cases.
                                    if (storeMaps[allowedContents[i]] == "Quavobex Toolkit")
                                    {
                                        allowedPacks.Add("MastersToolkit");
                                        allowedPacks.Add("MastersToolkitTest");
                                        allowedPacks.Add("MTTouchClient");
                                        allowedPacks.Add("Arkencore");
                                    }

                                    if (storeMaps[allowedContents[i]] == "MastersToolkit")
                                    {
                                        allowedPacks.Add("Essentials");
                                        allowedPacks.Add("MastersToolkitTest");
                                        allowedPacks.Add("MTTouchClient");
                                        allowedPacks.Add("Arkencore");

                                    }
                                    else if (storeMaps[allowedContents[i]] == "MastersToolkitSoftware")
                                    {
                                        allowedPacks.Add("MastersToolkit");
                                        allowedPacks.Add("MastersToolkitTest");
                                        allowedPacks.Add("MTTouchClient");
                                        allowedPacks.Add("Arkencore");
                                    }
                                    else if (storeMaps[allowedContents[i]] == "FantasyEssentialsBundle")
                                    {
                                        allowedPacks.Add("MastersToolkit");
                                        allowedPacks.Add("MastersToolkitTest");
                                        allowedPacks.Add("Essentials");
                                        allowedPacks.Add("MTTouchClient");
                                        allowedPacks.Add("Arkencore");
                                    }
                                    else if (storeMaps[allowedContents[i]] == "SciFiEssentialsBundle")
                                    {
                                        allowedPacks.Add("MastersToolkit");
                                        allowedPacks.Add("MastersToolkitTest");
                                        allowedPacks.Add("Sci Fi Essentials");
                                        allowedPacks.Add("MTTouchClient");
                                        allowedPacks.Add("Arkencore");
                                    }
                                    else if (storeMaps[allowedContents[i]] == "All Quavobex")
                                    {
                                        allowedPacks.Add("MastersToolkit");
                                        allowedPacks.Add("MastersToolkitTest");
                                        allowedPacks.Add("MTTouchClient");
                                        // Uses the static manager field, which is only set by
                                        // GetAllCreatedOfficialPacks, unlike the instance lookups
                                        // used elsewhere.
                                        foreach(PackInfo pack in packInfoManager.GetAllPacksForCreator("Quavobex"))
                                        {
                                            allowedPacks.Add(pack.Identifier);
                                        }
                                        allowedPacks.Add("Arkencore");
                                    }

                                    Debug.Log("Added allowed pack: " + storeMaps[allowedContents[i]]);
                                }
                            }
                            else
                            {
                                Debug.Log("Pack not allowed: " + allowedContents[i]);

                            }
                        }
                    }
                    else if ( allowedContents[i].StartsWith("KEY|"))
                    {
                        allowedPacks.Add(items[1]);
                        Debug.Log("Added allowed pack: " + items[1]);
                    }
                    else // It is a trial pack
                    {
                        // Both fields are lowercased. The elapsed value must be a plain integer,
                        // or long.Parse throws and the rest of the reply is not processed.
                        items[0] = items[0].ToLower();
                        items[1] = items[1].ToLower();

                        // Order matters: a purchase line that comes before a trial line for the
                        // same product suppresses the trial, while one that comes after does not.
                        if (!trials.ContainsKey(items[0]) && !AllowedPacksContains(items[0]))
                        {
                            Debug.Log("Adding trial software: " + items[0] + " - " + items[1]);
                            trials.Add(items[0], long.Parse(items[1]));
                            trialSoftwares.Add(items[0]);
                            // A toolkit trial also grants its companion identifiers with the same
                            // elapsed time, so they all expire together.
                            if (items[0] == "masterstoolkit")
                            {
                                trialSoftwares.Add("MastersToolkit");
                                trialSoftwares.Add("Essentials");
                                trialSoftwares.Add("Sci Fi Essentials");
                                trialSoftwares.Add("MastersToolkitTest");
                                trialSoftwares.Add("MTTouchClient");
                                trialSoftwares.Add("Arkencore");

                                trials.Add("MastersToolkit", long.Parse(items[1]));
                                trials.Add("Essentials", long.Parse(items[1]));
                                trials.Add("Sci Fi Essentials", long.Parse(items[1]));
                                trials.Add("MastersToolkitTest", long.Parse(items[1]));
                                trials.Add("Quarantine Care Pack", long.Parse(items[1]));
                                trials.Add("MTTouchClient", long.Parse(items[1]));
                                trials.Add("Arkencore", long.Parse(items[1]));
                            }
                        }
                    }
                }
            }

        }

        Debug.Log("Adding extra content");

        // Owning the toolkit also unlocks the companion identifiers and every pack from the
        // community creator.
        if (allowedPacks.Contains("MastersToolkit") || allowedPacks.Contains("Quavobex Toolkit"))
        {
            allowedPacks.Add("MastersToolkitTest");
            allowedPacks.Add("MTTouchClient");
            allowedPacks.Add("Arkencore");
            foreach ( PackInfo p in PackInfoManager.instance.GetAllPacksForCreator("Community Pack"))
            {
                Debug.Log("Added allowed pack: " + p.Identifier);
                allowedPacks.Add(p.Identifier);
            }
        }

        Debug.Log("PRODUCTS KNOWN");
        productsKnown = true;
        productsKnownOnline = true;
        // Dedups, applies the legacy rename and caches the list under the current user, so the
        // next offline start can reuse it.
        AddAuthorisedItems(allowedPacks.ToArray());

        // Shows at most one prompt, and each has a do-not-show-again key. The purchase prompt
        // needs the toolkit installed, while the trial prompt accepts the trial identifier in
        // either case.
        if ( NumberOfInstalledPacks == 0)
        {
            if ( allowedPacks.Contains("MastersToolkit") && InstallLocationManager.IsInstalled("MastersToolkit"))
            {
                PromptManager.DontShowAgainAlertPrompt("You currently have none of your purchased packs installed!\nThese packs can be installed by clicking on the ARROW button next to the pack in the CONTENT PACKS section on the right.","nocontentinstalledpurchase");
            }
            else if ( trialSoftwares.Contains("masterstoolkit") || trialSoftwares.Contains("MastersToolkit") )
            {
                PromptManager.DontShowAgainAlertPrompt("Thankyou for starting your trial!\nYou have access to the Fantasy Essentials (named the 'Essentials' pack) and Sci Fi Essentials packs, but they are currently uninstalled.\nThese packs can be installed by clicking on the ARROW button next to each pack, in the CONTENT PACKS section on the right.","nocontentinstalledtrial");
            }
        }
        

        if (OnPacksAuthorized != null)
        {
            OnPacksAuthorized();
        }

        if (OnPacksAuthorizedOnline != null)
        {
            OnPacksAuthorizedOnline();
        }
    }

    /// <summary>
    /// Raises both authorization events without changing any state, so listeners can refresh on
    /// demand.
    /// </summary>
    public void CallPacksAuthorized()
    {
        if (OnPacksAuthorized != null)
        {
            OnPacksAuthorized();
        }

        if (OnPacksAuthorizedOnline != null)
        {
            OnPacksAuthorizedOnline();
        }
    }

    /// <summary>
    /// Grants a fixed set for two known product names and returns true so the caller skips the map
    /// lookup. Any other name returns false and adds nothing.
    /// </summary>
    private bool ProcessBundles(string product)
    {
        switch (product)
        {
            case "city builder bundle":
                allowedPacks.Add("MastersToolkit");
                allowedPacks.Add("Essentials");
                allowedPacks.Add("MastersToolkitTest");
                allowedPacks.Add("Quarantine Care Pack");
                allowedPacks.Add("Towns and Cities");
                Debug.Log("Added allowed pack: " + product);
                return true;

            case "gencon secret password product":
                allowedPacks.Add("MastersToolkit");
                allowedPacks.Add("MastersToolkitTest");
                allowedPacks.Add("Essentials");
                allowedPacks.Add("Quarantine Care Pack");
                allowedPacks.Add("The Wild");
                allowedPacks.Add("Towns and Cities");
                allowedPacks.Add("The Dungeons Deep");
                allowedPacks.Add("Halloween");
                allowedPacks.Add("Ice and Snow");
                allowedPacks.Add("Magical Effects");
                allowedPacks.Add("Sci Fi Essentials");
                allowedPacks.Add("Cyberpunk");
                return true;
        }

        return false;
    }

    /// <summary>
    /// Case-insensitive linear search, used so a lowercased trial name still finds a mixed-case
    /// purchased identifier.
    /// </summary>
    private bool AllowedPacksContains(string value)
    {
        foreach( string s in allowedPacks)
        {
            if (s.ToLower() == value.ToLower())
            {
                return true;
            }
        }

        return false;
    }
}
