/*
 * Each test drives the launcher scene the way a user would, through buttons, text fields, key
 * presses and frames, and then checks the account state, the saved PlayerPrefs keys, the alert
 * texts and the pack metas on disk. The Launch object starts the scene, serves files and accounts
 * and can restart the launcher or take its server down. Because server answers arrive on later
 * frames, the tests poll with Until. The helper Online gives most tests a started launcher whose
 * user is logged in and whose product check has finished. WriteMeta, ReadMeta and Stamp write and
 * read pack metas with BinaryFormatter, and read their private stamp field by reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J1-J12: accounts and entitlements, through the launcher scene against the web server stand-in.
public class AccountTests
{
    /// <summary>
    /// First throws if no button has this name, so a renamed button fails the test at once. When
    /// several buttons share a name, the first one found is used.
    /// </summary>
    static Button Btn(string name)
    {
        return Object.FindObjectsOfType<Button>().First(b => b.name == name);
    }

    /// <summary>
    /// Returns the prompt text of each alert object that exists at the moment of the call. Alerts
    /// appear only after server answers, so callers poll it inside Until.
    /// </summary>
    static string[] Alerts()
    {
        return Object.FindObjectsOfType<AlertPrompt>().Select(a => a.promptText.text).ToArray();
    }

    /// <summary>
    /// Looked up again on every read, through the login panel's Login component, so it still points
    /// at the live scene after a Restart.
    /// </summary>
    static GameObject MainMenu
    {
        get { return Launch.Find<LoginCanvas>().loginPanel.GetComponent<Login>().mainMenu; }
    }

    // Types into the login form and presses Enter, as a user does.
    static void TypeLogin(string user, string pass)
    {
        // Return submits the form, and the single RunFrame lets the key press be handled. Any
        // server answer comes later, so callers wait for it themselves.
        Login login = Launch.Find<Login>();
        login.userName.text = user;
        login.userPass.text = pass;
        Input.PressKey(KeyCode.Return);
        Engine.RunFrame();
    }

    static void LogIn(Launch l, string user, string pass)
    {
        TypeLogin(user, pass);
        // Both conditions must hold, so the menu alone is not enough. Until gives false when it
        // times out, and Assert.True turns that into a failure.
        Assert.True(l.Until(() => MainMenu.activeSelf && AccountManager.validUser));
    }

    // A started launcher with a user logged in whose product check has come back.
    static Launch Online(string user = "ana")
    {
        Launch l = new Launch();
        // An empty StoreMaps.txt is still a file to read, so the product check runs.
        // J6_ProductCheckBranches shows that with the file missing on a restored login, the check
        // is never made.
        l.Serve("content.example/StoreContent/StoreMaps.txt", "");
        // Accounts must be added before Start so that the server knows the user when the login is
        // sent.
        l.AddUser(user, user + "@mail.test", "secret1");
        l.Start();
        LogIn(l, user, "secret1");
        // Most tests query the licence state, so the helper returns only once the online product
        // check has come back.
        Assert.True(l.Until(() => PackAuthManager.ProductsKnownOnline()));
        return l;
    }

    /// <summary>
    /// The file is named after the pack name, not the id, so a call such as WriteMeta("Halloween",
    /// "Spooky", ...) writes Spooky.rwmeta into the Halloween folder. J11 relies on that mismatch.
    /// stampUser is passed to SetOfficialHash, so "" writes the stamp for an empty user.
    /// </summary>
    static string WriteMeta(string id, string name, string creator, bool official, string stampUser)
    {
        DrasavoPackMeta meta = new DrasavoPackMeta(new DrasavoPack(name, creator));
        meta.SetOfficial(official);
        meta.SetOfficialHash(stampUser);
        Directory.CreateDirectory(InstallLocationManager.PackPath(id));
        string path = Path.Combine(InstallLocationManager.PackPath(id), name + ".rwmeta");
        using (FileStream f = File.Create(path))
        {
            new BinaryFormatter().Serialize(f, meta);
        }
        return path;
    }

    static DrasavoPackMeta ReadMeta(string path)
    {
        using (FileStream f = File.OpenRead(path))
        {
            return (DrasavoPackMeta)new BinaryFormatter().Deserialize(f);
        }
    }

    static string Stamp(DrasavoPackMeta meta)
    {
        // Depends on the private field being named _officialHash. If it is renamed, GetField gives
        // null and GetValue throws a NullReferenceException.
        return (string)typeof(DrasavoPackMeta).GetField("_officialHash", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(meta);
    }

    [Fact]
    public void J1_SecondStartRestoresTheSavedLogin()
    {
        using (Launch l = Online())
        {
            // Restart keeps PlayerPrefs, which is where the saved login is read back from.
            l.Restart();
            Assert.True(AccountManager.validUser);
            Assert.Equal("ana", AccountManager.currentUser);
            Assert.False(Launch.Find<LoginCanvas>().loginPanel.activeSelf);
            Assert.True(MainMenu.activeSelf);
            Assert.Equal("ana", Launch.Find<WelcomeText>().GetComponent<DrasavoText>().text);
            // The restored login runs the product check again without asking.
            Assert.True(l.Until(() => PackAuthManager.ProductsKnownOnline()));
        }
    }

    [Fact]
    public void J1_SavedLoginRules()
    {
        // Start returns the same Launch, so it can be created and started in one expression.
        using (Launch l = new Launch().Start())
        {
            // Nothing saved: the login panel asks.
            Assert.False(AccountManager.validUser);
            // The login panel is checked only after a frame has run.
            Engine.RunFrame();
            Assert.True(Launch.Find<LoginCanvas>().loginPanel.activeSelf);

            // A device hash from another machine: the user is not valid.
            PlayerPrefs.SetString("SavedUser", "ana");
            PlayerPrefs.SetString("PassTheSalt", "token");
            // The key is the user name followed by "Verification", the same pattern as
            // benVerification in J2.
            PlayerPrefs.SetInt("anaVerification", 12345);
            l.Restart();
            Assert.Equal("ana", AccountManager.currentUser);
            Assert.False(AccountManager.validUser);
            Assert.True(Launch.Find<LoginCanvas>().loginPanel.activeSelf);

            // No token: logged out, the saved user dropped.
            PlayerPrefs.SetString("PassTheSalt", "");
            l.Restart();
            // An empty token logs the user out at start. The test expects currentUser to be "" and
            // the SavedUser key to be deleted, not just emptied.
            Assert.Equal("", AccountManager.currentUser);
            Assert.False(PlayerPrefs.HasKey("SavedUser"));

            // A failed sign-in saved as "-1": the log-out button's path.
            PlayerPrefs.SetString("SavedUser", "-1");
            PlayerPrefs.SetString("PassTheSalt", "token");
            // The user "-1" gets the same treatment as a missing token: no current user, no saved
            // key and no main menu.
            l.Restart();
            Assert.Equal("", AccountManager.currentUser);
            Assert.False(PlayerPrefs.HasKey("SavedUser"));
            Assert.False(MainMenu.activeSelf);
        }
    }

    [Fact]
    public void J2_LogInShowsTheMainMenuAndSavesTheLogin()
    {
        using (Launch l = new Launch())
        {
            l.AddUser("ben", "ben@mail.test", "hunter22");
            l.Start();
            Login login = Launch.Find<Login>();
            Assert.True(login.gameObject.activeInHierarchy);

            // Tab moves from the name to the password field.
            login.userName.Select();
            Input.PressKey(KeyCode.Tab);
            Engine.RunFrame();
            // isFocused is read after a frame, because focus moves only when the Tab press is
            // handled.
            Assert.True(login.userPass.isFocused);

            // The eye button shows the password only while held.
            ShowHidePassword eye = Launch.Find<ShowHidePassword>();
            // The test passes null as the pointer event, so these handlers must not read the event
            // data.
            eye.OnPointerDown(null);
            Assert.Equal(TMPro.TMP_InputField.ContentType.Standard, login.userPass.contentType);
            eye.OnPointerUp(null);
            Assert.Equal(TMPro.TMP_InputField.ContentType.Password, login.userPass.contentType);

            login.userName.text = "ben";
            login.userPass.text = "hunter22";
            Btn("LoginButton").onClick.Invoke();
            // The status text changes as soon as the button is clicked, before any server answer.
            Assert.Equal("ATTEMPTING LOGIN", login.statusText.text);
            Assert.True(l.Until(() => login.statusText.text == "Welcome to the forge!"));
            Assert.True(l.Until(() => !login.gameObject.activeSelf));
            Assert.True(MainMenu.activeSelf);
            Assert.True(AccountManager.validUser);
            Assert.Equal("ben", PlayerPrefs.GetString("SavedUser"));
            // The saved token must equal the fourth tab-separated column of the first line of the
            // server's users.txt, which is the line AddUser wrote for ben.
            Assert.Equal(File.ReadAllLines(Path.Combine(l.Content, "users.txt"))[0].Split('\t')[3], PlayerPrefs.GetString("PassTheSalt"));
            Assert.True(PlayerPrefs.HasKey("benVerification"));
            Assert.True(l.Until(() => Launch.Find<WelcomeText>().GetComponent<DrasavoText>().text == "ben"));
        }
    }

    [Fact]
    public void J2_LogInRefusals()
    {
        using (Launch l = new Launch())
        {
            l.AddUser("ben", "ben@mail.test", "hunter22");
            l.Start();
            Login login = Launch.Find<Login>();

            // Empty fields are refused without waiting, so the message is already there after
            // TypeLogin's single frame.
            TypeLogin("", "hunter22");
            Assert.Equal("Username cannot be empty!", login.statusText.text);
            TypeLogin("ben", "");
            Assert.Equal("Password can not be empty!", login.statusText.text);

            TypeLogin("ben", "hunter23");
            // A wrong password needs the server's answer, so the test polls for it.
            Assert.True(l.Until(() => login.statusText.text == "Incorrect username or password"));

            l.ServerDown();
            TypeLogin("ben", "hunter22");
            // With the server down, even correct credentials end in the generic error, and the
            // login form stays visible.
            Assert.True(l.Until(() => login.statusText.text == "Something went wrong..."));
            Assert.False(AccountManager.validUser);
            Assert.True(login.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void J3_RegisterLogsTheNewUserIn()
    {
        using (Launch l = new Launch().Start())
        {
            Btn("ShowRegistrationButton").onClick.Invoke();
            UserRegistration reg = Launch.Find<UserRegistration>();
            Assert.NotNull(reg);
            reg.email.text = "cleo@mail.test";
            reg.username.text = "cleo";
            reg.password.text = "longpass";
            Btn("RegisterButton").onClick.Invoke();
            // Registration must both report success and log the new user in; the next assertion
            // waits for the logged-in state.
            Assert.True(l.Until(() => reg.statusText.text == "Registration successful!\nWelcome to the forge!"));
            Assert.True(l.Until(() => MainMenu.activeSelf && AccountManager.validUser));
            Assert.Equal("cleo", AccountManager.currentUser);
            Assert.False(reg.gameObject.activeSelf);
            // The server file must begin with the new account's line: the name, then the email,
            // each followed by a tab.
            Assert.StartsWith("cleo\tcleo@mail.test\t", File.ReadAllText(Path.Combine(l.Content, "users.txt")));

            // The new account signs in on a fresh login.
            Launch.Find<LogoutButton>().Logout();
            LogIn(l, "cleo", "longpass");
        }
    }

    [Fact]
    public void J3_RegistrationRefusals()
    {
        using (Launch l = new Launch())
        {
            l.AddUser("dora", "dora@mail.test", "secret1");
            l.Start();
            Btn("ShowRegistrationButton").onClick.Invoke();
            UserRegistration reg = Launch.Find<UserRegistration>();

            // The status is cleared before each try so that the message from the last try cannot
            // satisfy the wait. The wait lasts only while the status reads "Registering...", and
            // it is limited to 300.
            System.Func<string, string, string, string> register = (mail, name, pass) =>
            {
                reg.email.text = mail;
                reg.username.text = name;
                reg.password.text = pass;
                reg.statusText.text = "";
                Input.PressKey(KeyCode.Return);
                Engine.RunFrame();
                l.Until(() => reg.statusText.text != "Registering...", 300);
                return reg.statusText.text;
            };
            Assert.Equal("You must enter an email address!", register("", "eve", "secret1"));
            Assert.Equal("An email must have an @ symbol!", register("eve.mail.test", "eve", "secret1"));
            Assert.Equal("You must enter a username!", register("eve@mail.test", "", "secret1"));
            Assert.Equal("You must enter a password!", register("eve@mail.test", "eve", ""));
            Assert.Equal("Your password must have at least 6 characters!", register("eve@mail.test", "eve", "12345"));
            // "DORA" clashes with the existing "dora", so the username check is expected to ignore
            // case.
            Assert.Equal("Error: Username already exists!", register("eve@mail.test", "DORA", "secret1"));
            Assert.Equal("Error: Email already exists!", register("dora@mail.test", "eve", "secret1"));
            l.ServerDown();
            Assert.Equal("Error reaching registration script", register("eve@mail.test", "eve", "secret1"));
            Assert.False(AccountManager.validUser);
            // A single line left in users.txt shows that none of the refused tries created an
            // account.
            Assert.Single(File.ReadAllLines(Path.Combine(l.Content, "users.txt")));
        }
    }

    [Fact]
    public void J4_J5_LogOutClearsTheUserAndTheName()
    {
        // A name long enough to be cut off by the welcome label, which is the case that adds a
        // tooltip.
        string longName = "wanderer_of_the_northern_wastes_and_beyond";
        using (Launch l = Online(longName))
        {
            DrasavoText welcome = Launch.Find<WelcomeText>().GetComponent<DrasavoText>();
            Assert.Equal(longName, welcome.text);
            // A name the label cuts gets a tooltip with the whole name.
            Assert.True(l.Until(() => welcome.GetComponent<TooltipTextObject>() != null, 5));
            Assert.Equal(longName, welcome.GetComponent<TooltipTextObject>().highlightText);

            Btn("LogoutButton").onClick.Invoke();
            Engine.RunFrame();
            Assert.Equal("", AccountManager.currentUser);
            Assert.False(AccountManager.validUser);
            // Logging out must delete both the SavedUser and PassTheSalt keys. J1 shows that a
            // restart with either one present behaves differently.
            Assert.False(PlayerPrefs.HasKey("SavedUser") || PlayerPrefs.HasKey("PassTheSalt"));
            Assert.False(MainMenu.activeSelf);
            Assert.True(Launch.Find<LoginCanvas>().loginPanel.activeSelf);
            Assert.Equal("", welcome.text);
            // Clearing the name also removes the tooltip that the long name added.
            Assert.Null(welcome.GetComponent<TooltipTextObject>());

            // A label that is gone no longer hears a log-in.
            Object.Destroy(welcome.gameObject);
            Engine.RunFrame();
            LogIn(l, longName, "secret1");
            // Logs out through AccountManager directly, without the button, before checking that
            // the next start stays logged out.
            AccountManager.Logout();

            // Logged out stays logged out on the next start.
            l.Restart();
            Assert.False(AccountManager.validUser);
            Assert.True(Launch.Find<LoginCanvas>().loginPanel.activeSelf);
        }
    }

    [Fact]
    public void J6_ProductCheckReadsStoreMapsAndFindsNothingOwned()
    {
        using (Launch l = new Launch())
        {
            // Lines are split on "|". A line with two fields ("old maps|OldMaps") gives no pack.
            // Fields three and four give the pack's name and creator, and a fifth gives its store
            // URL.
            l.Serve("content.example/StoreContent/StoreMaps.txt",
                "old maps|OldMaps\nsea charts|SeaCharts|Sea Charts|Mapwrights\nsky isles|SkyIsles|Sky Isles|Cloudworks|https://store.example/sky\n");
            l.AddUser("ana", "ana@mail.test", "secret1");
            l.Start();
            LogIn(l, "ana", "secret1");
            Assert.True(l.Until(() => PackAuthManager.ProductsKnownOnline()));
            PackInfoManager packs = PackInfoManager.instance;
            // SkyIsles is the last line, so once it is present the earlier lines have been read
            // too.
            Assert.True(l.Until(() => packs.GetPackForIdentifier("SkyIsles") != null));
            PackInfo sea = packs.GetPackForIdentifier("SeaCharts");
            Assert.Equal("Sea Charts", sea.Name);
            Assert.Equal("Mapwrights", sea.Creator);
            Assert.Equal("https://store.example/sky", packs.GetPackForIdentifier("SkyIsles")._storeURL);
            Assert.Null(packs.GetPackForIdentifier("OldMaps"));

            // The licence host owns nothing to this user: known, nothing allowed, nothing cached.
            Assert.True(PackAuthManager.ProductsKnown());
            Assert.Empty(PackAuthManager.GetAllowedProducts());
            Assert.False(PackAuthManager.ItemIsValid("SeaCharts"));
            // The cache key is "AuthorizedItems" followed by the user name. With nothing owned, no
            // cache entry is written.
            Assert.False(PlayerPrefs.HasKey("AuthorizedItemsana"));
            Assert.Empty(Alerts());
            Assert.True(NetworkTest.connected);
        }
    }

    [Fact]
    public void J6_ProductCheckBranches()
    {
        using (Launch l = Online())
        {
            // StoreMaps.txt missing on a restored login: the product check is never made (trial panel J8).
            File.Delete(Path.Combine(l.Content, "content.example/StoreContent/StoreMaps.txt"));
            l.Restart();
            // The connectivity test must finish first, or the absence of a product check would
            // prove nothing.
            Assert.True(l.Until(() => NetworkTest._testedConnection));
            // The condition is never true, so this always runs out after 30 and serves as a fixed
            // wait, long enough for a product check to have finished if one had started.
            l.Until(() => false, 30);
            Assert.True(PackAuthManager.ProductsKnown());
            Assert.False(PackAuthManager.ProductsKnownOnline());
            TrialSectionUI trial = Launch.Find<TrialSectionUI>();
            Assert.Equal("UNKNOWN", trial.trialStatusText.text);
            Assert.Equal("Connecting to server...", trial.timeRemainingText.text);

            // A token the licence host does not know: "NO USER".
            l.Serve("content.example/StoreContent/StoreMaps.txt", "");
            PlayerPrefs.SetString("PassTheSalt", "stale-token");
            l.Restart();
            Assert.True(l.Until(() => Alerts().Length > 0));
            Assert.StartsWith("Could not get your purchased content.", Alerts()[0]);
            Assert.False(PackAuthManager.ProductsKnownOnline());

            // The licence host unreachable after the connectivity test: offline and an alert.
            l.ServerDown();
            // Refresh runs the product check again without a restart, so it meets the server that
            // has just gone down.
            PackAuthManager.instance.Refresh();
            Assert.True(l.Until(() => Alerts().Any(a => a.StartsWith("An error occurred authenticating your allowed content."))));
            Assert.Equal("OFFLINE", Launch.Find<OnlineIndicator>().GetComponent<TooltipTextObject>().highlightText);
            Assert.Empty(PackAuthManager.GetAllowedProducts());
        }
    }

    [Fact]
    public void J7_OfflineStartFallsBackToTheCacheAndItHoldsNothing()
    {
        using (Launch l = Online())
        {
            WriteMeta("Essentials", "Essentials", "Quavobex", true, "");
            // A cache entry without its device hash is not trusted.
            PlayerPrefs.SetString("AuthorizedItemsana", "Essentials");
            l.ServerDown();
            l.Restart();
            // Reachability is set after the restart, so the launcher's own connectivity test
            // reports the device as offline.
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.True(l.Until(() => NetworkTest._testedConnection));
            Engine.RunFrame();
            Assert.False(NetworkTest.connected);
            Assert.Equal("OFFLINE", Launch.Find<OnlineIndicator>().GetComponent<TooltipTextObject>().highlightText);
            Assert.True(PackAuthManager.ProductsKnown());
            Assert.False(PackAuthManager.ProductsKnownOnline());
            Assert.Empty(PackAuthManager.GetAllowedProducts());
            // Offline catalogue: Arkencore only, the installed pack is not cached.
            Assert.NotNull(PackInfoManager.instance.GetPackForIdentifier("Arkencore"));
            Assert.Null(PackInfoManager.instance.GetPackForIdentifier("Essentials"));
            // The trial section is hidden when offline, unlike the UNKNOWN status shown online
            // when the product check was skipped.
            Assert.False(Launch.Find<TrialSectionUI>().trialSection.activeSelf);
        }
    }

    [Fact]
    public void J8_TrialRequestIsRefused()
    {
        using (Launch l = Online())
        {
            TrialSectionUI trial = Launch.Find<TrialSectionUI>();
            // A frame runs so that the trial section reflects the finished product check before it
            // is read.
            Engine.RunFrame();
            Assert.Equal("INACTIVE", trial.trialStatusText.text);
            Assert.True(trial.activateTrialButton.activeSelf);
            Assert.False(trial.purchaseToolkitButton.activeSelf);

            Btn("ActivateTrialButton").onClick.Invoke();
            Engine.RunFrame();
            Assert.Equal("ACTIVATING", trial.trialStatusText.text);
            Assert.True(l.Until(() => Alerts().Length > 0));
            Assert.StartsWith("Could not activate your trial!", Alerts()[0]);
            // A fixed wait of 10, after which the trial must still not read ACTIVE, so a late
            // success cannot pass unnoticed.
            l.Until(() => false, 10);
            Assert.NotEqual("ACTIVE", trial.trialStatusText.text);
            Assert.False(PackAuthManager.TrialHasBeenActivated("MastersToolkit"));
            Assert.False(PackAuthManager.ItemIsValid("MastersToolkit"));
            // A refused trial leaves zero seconds remaining rather than a running clock.
            Assert.Equal(0, PackAuthManager.GetTrialSecondsRemaining("MastersToolkit"));
        }
    }

    [Fact]
    public void J9_SoftwareKeyIsRefused()
    {
        using (Launch l = Online())
        {
            Btn("ShowSoftwareKeyPanelButton").onClick.Invoke();
            Engine.RunFrame();
            SoftwareKeyPanel panel = Launch.Find<SoftwareKeyPanel>();
            Assert.NotNull(panel);
            // GameObject.Find returns only active objects, so null means the show button was
            // hidden or removed when the panel opened.
            Assert.Null(GameObject.Find("ShowSoftwareKeyPanelButton"));

            panel.keyInput.text = "ABCD-EFGH-1234";
            Btn("ValidateKeyButton").onClick.Invoke();
            Assert.True(l.Until(() => panel.statusText.text != ""));
            Assert.Equal("That is not a valid key", panel.statusText.text);
            Assert.Equal(Color.red, panel.statusText.color);
            Assert.Empty(PackAuthManager.GetAllowedProducts());
            Assert.False(PlayerPrefs.HasKey("AuthorizedItemsana"));

            l.ServerDown();
            // The status is cleared so that the next wait needs a new message, not the previous
            // refusal.
            panel.statusText.text = "";
            Btn("ValidateKeyButton").onClick.Invoke();
            Assert.True(l.Until(() => panel.statusText.text != ""));
            Assert.Equal("Something went wrong on our end", panel.statusText.text);
            Assert.True(panel.gameObject.activeSelf);
        }
    }

    [Fact]
    public void J10_CodeRedemptionIsRefused()
    {
        using (Launch l = Online())
        {
            Btn("SettingsTabButton").onClick.Invoke();
            Engine.RunFrame();
            InstallationSettingsPanel settings = Launch.Find<InstallationSettingsPanel>();
            Btn("RedeemCodeButton").onClick.Invoke();
            // An empty code is refused at once, without a server call.
            Assert.Equal("You must enter a code", settings.codeRedeemStatusText.text);

            settings.codeRedeemField.text = "MAPS-2024";
            Btn("RedeemCodeButton").onClick.Invoke();
            Assert.Equal("Redeeming code...", settings.codeRedeemStatusText.text);
            Assert.True(l.Until(() => settings.codeRedeemStatusText.text == "This is not a valid code!"));
            Assert.Empty(PackAuthManager.GetAllowedProducts());

            l.ServerDown();
            // The field still holds "MAPS-2024", so this click reaches the server call and fails
            // because the server is down.
            Btn("RedeemCodeButton").onClick.Invoke();
            Assert.True(l.Until(() => settings.codeRedeemStatusText.text == "An error occurred trying to redeem this code"));
        }
    }

    [Fact]
    public void J11_StartClearsStampsAndReportsBrokenMetas()
    {
        using (Launch l = Online())
        {
            // Official, stamped for ana, with an empty creator. After the restart the stamp must
            // be cleared and the creator must read Quavobex, so the start rewrites these metas.
            string wild = WriteMeta("The Wild", "The Wild", "", true, "ana");
            // A user's own pack, stamped but not official. Its stamp is cleared too, while its
            // creator stays ana.
            string mine = WriteMeta("anaCaves", "Caves", "ana", false, "ana");
            Directory.CreateDirectory(InstallLocationManager.PackPath("Broken"));
            // Plain text instead of a BinaryFormatter stream, which cannot be read back as a meta.
            File.WriteAllText(Path.Combine(InstallLocationManager.PackPath("Broken"), "Broken.rwmeta"), "not a meta");

            l.Restart();
            Assert.Equal("", Stamp(ReadMeta(wild)));
            Assert.Equal("Quavobex", ReadMeta(wild).Creator);
            Assert.True(ReadMeta(wild).Official);
            Assert.Equal("", Stamp(ReadMeta(mine)));
            Assert.Equal("ana", ReadMeta(mine).Creator);
            // Each broken pack name is followed by a comma, so the single pack Broken ends the
            // text with "Broken,".
            string report = "The following packs contained errors. They may need to be reinstalled:\nBroken,";
            Assert.Contains(report, Alerts());
            // The pack list (J27) reports it too: the clearing adds its own report.
            int reports = Alerts().Count(a => a == report);
            PackAuthManager.ClearAuthentication();
            Assert.Equal(reports + 1, Alerts().Count(a => a == report));
        }
    }

    [Fact]
    public void J11_StampingCoversArkencoreAndAllowedPacksOnly()
    {
        using (Launch l = Online())
        {
            // Not official when written. Arkencore is expected to be stamped even though it was
            // never added as an allowed pack.
            string arkencore = WriteMeta("Arkencore", "Arkencore", "Quavobex", false, "");
            string essentials = WriteMeta("Essentials", "Essentials", "Quavobex", false, "");
            string wild = WriteMeta("The Wild", "The Wild", "Quavobex", false, "");
            string other = WriteMeta("Halloween", "Spooky", "Quavobex", false, "");

            PackAuthManager.AuthenticateAllAllowedPacks();
            Assert.True(ReadMeta(arkencore).Official);
            Assert.NotEqual("", Stamp(ReadMeta(arkencore)));
            Assert.False(ReadMeta(essentials).Official);
            Assert.Equal("", Stamp(ReadMeta(wild)));

            // Allowed packs are stamped for the user; a meta whose name is not the id is left alone.
            PackAuthManager.AddAllowedPack("Essentials");
            PackAuthManager.AddAllowedPack("Halloween");
            PackAuthManager.AuthenticateAllAllowedPacks();
            DrasavoPackMeta stamped = ReadMeta(essentials);
            Assert.True(stamped.Official);
            // A fresh meta with the same name and creator, stamped for ana, must produce the same
            // stamp as the file on disk, so the stamp is tied to the logged-in user.
            DrasavoPackMeta expected = new DrasavoPackMeta(new DrasavoPack("Essentials", "Quavobex"));
            expected.SetOfficialHash("ana");
            Assert.Equal(Stamp(expected), Stamp(stamped));
            Assert.False(ReadMeta(wild).Official);
            // Halloween is allowed, but its meta is named Spooky, so it is not stamped.
            Assert.False(ReadMeta(other).Official);
            // A missing pack folder is skipped.
            PackAuthManager.AddAllowedPack("Cyberpunk");
            // Passes as long as this call does not throw for an allowed id with no pack folder.
            PackAuthManager.AuthenticateAllAllowedPacks();
        }
    }

    [Fact]
    public void J12_LicenceQueriesAnswerByTheAllowedList()
    {
        // The user AdminTwo is expected to count as an admin, yet the checks below show that this
        // grants no products.
        using (Launch l = Online("AdminTwo"))
        {
            string[] ids = { "MastersToolkit", "Essentials", "Arkencore" };
            Assert.All(ids, id => Assert.False(PackAuthManager.ItemIsValid(id)));
            Assert.All(ids, id => Assert.False(PackAuthManager.ItemPurchased(id)));
            Assert.All(ids, id => Assert.False(PackAuthManager.PackAuthenticated(id)));
            Assert.All(ids, id => Assert.False(PackAuthManager.PackPurchased(id)));
            Assert.False(PackAuthManager.TrialHasBeenActivated("MastersToolkit"));
            // Trials count as loaded even though none has been activated.
            Assert.True(PackAuthManager.TrialsHaveLoaded("MastersToolkit"));
            Assert.Equal(0, PackAuthManager.GetTrialSecondsElapsed("MastersToolkit"));
            Assert.True(AccountManager.AdminUser);

            PackAuthManager.AddAllowedPack("Essentials");
            Assert.True(PackAuthManager.ItemIsValid("Essentials"));
            Assert.True(PackAuthManager.ItemPurchased("Essentials"));
            Assert.True(PackAuthManager.PackAuthenticated("Essentials"));
            Assert.True(PackAuthManager.PackPurchased("Essentials"));
            // AddAllowedPack changes the allowed list in memory; this list is what the licence
            // queries above answer from.
            Assert.Equal(new[] { "Essentials" }, PackAuthManager.GetAllowedProducts());
            Assert.False(PackAuthManager.ItemIsValid("MastersToolkit"));

            // A new product check replaces the list with what the host answers: nothing.
            PackAuthManager.instance.Refresh();
            // The list is replaced by the host's answer rather than merged with it, so the pack
            // added by hand is dropped.
            Assert.True(l.Until(() => PackAuthManager.GetAllowedProducts().Length == 0));

            Btn("LogoutButton").onClick.Invoke();
            // Logging out also clears the admin flag.
            Assert.False(AccountManager.AdminUser);
        }
    }
}
