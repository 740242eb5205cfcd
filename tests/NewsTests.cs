/*
 * Integration tests for the launcher's news ticker, banner, messages, patch notes, feedback form,
 * analytics, online indicator, error log and old-log cleanup. Each test builds a Launch harness,
 * serves files under host-and-path keys, starts the launcher and then polls with Until until the
 * UI or the harness's log files reach the expected state. The small helpers click named buttons,
 * answer yes/no prompts, read prompt text, sign in a fresh user and wait for log lines. Several
 * tests call Restart on the same harness to check that cached media, config values and the
 * signed-in user survive a second start.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// J32-J40: news, banner, messages, patch notes, feedback, analytics, connectivity, error log, old logs.
public class NewsTests
{
    const string BannerState = "www.dropbox.com/scl/fi/FILE_ID/BannerState.txt";
    /// <summary>
    /// Served path of the messages file, which is parsed into titled sections split by dashed
    /// separator lines.
    /// </summary>
    const string MessagesFile = "www.dropbox.com/s/0000000000000/Messages.txt";

    /// <summary>
    /// GameObject.Find only finds active objects, so a hidden or missing button makes this throw a
    /// NullReferenceException instead of failing quietly.
    /// </summary>
    static void Click(string name)
    {
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Waits up to 3 for the yes/no prompt to close without asserting it, so a prompt that lingers
    /// only shows up in later assertions.
    /// </summary>
    static void Answer(Launch l, bool yes)
    {
        Click(yes ? "YesButton" : "NoButton");
        l.Until(() => Launch.Find<YesNoPrompt>() == null, 3);
    }

    /// <summary>
    /// Returns null when no component of type T exists; otherwise returns the text of its
    /// PromptText child, so callers can poll for both appearance and content.
    /// </summary>
    static string Prompt<T>() where T : Component
    {
        T p = Launch.Find<T>();
        return p == null ? null : p.transform.Find("PromptText").GetComponent<DrasavoText>().text;
    }

    /// <summary>
    /// Writes raw bytes under the harness content folder, creating parent folders first, for media
    /// that Serve's string overload cannot carry.
    /// </summary>
    static void ServeBytes(Launch l, string hostAndPath, byte[] data)
    {
        string path = Path.Combine(l.Content, hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    static string P(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    /// <summary>
    /// Polls up to 600 until the harness log file exists and its line count satisfies enough, then
    /// returns its lines, or an empty array if it never appeared.
    /// </summary>
    static string[] Log(Launch l, string name, Func<int, bool> enough)
    {
        string file = Path.Combine(l.Content, name);
        l.Until(() => File.Exists(file) && enough(File.ReadAllLines(file).Length), 600);
        return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
    }

    /// <summary>
    /// Registers the user with a fixed password, fills the login form and asserts that
    /// AccountManager reports that name as current.
    /// </summary>
    static void SignIn(Launch l, string name)
    {
        l.AddUser(name, name + "@mail.example", "secret1");
        Login login = Launch.Find<Login>();
        login.userName.text = name;
        login.userPass.text = "secret1";
        Click("LoginButton");
        Assert.True(l.Until(() => AccountManager.currentUser == name));
    }

    // ----- J32 -----

    [Fact]
    public void NewsTickerShowsTheServedText()
    {
        using (var l = new Launch())
        {
            // The ticker must show both served lines unchanged, newline included.
            l.Serve("news.example/NewsTicker.txt", "Winter sale on all packs!\nNew dungeon tiles out");
            l.Start();
            NewsPanel news = Launch.Find<NewsPanel>();
            Assert.True(l.Until(() => news.newsText.text == "Winter sale on all packs!\nNew dungeon tiles out"));
        }
    }

    [Fact]
    public void NewsTickerWithoutFileSaysNoNews()
    {
        using (var l = new Launch())
        {
            l.Start();
            NewsPanel news = Launch.Find<NewsPanel>();
            // With no NewsTicker file served, the panel falls back to a fixed text.
            Assert.True(l.Until(() => news.newsText.text == "No news right now"));
        }
    }

    // ----- J33 -----

    [Fact]
    public void BannerImageIsCachedShownLinkedAndClosedForGood()
    {
        using (var l = new Launch())
        {
            // A 3 by 2 texture, so the width check below can tell that the served image was the
            // one loaded.
            byte[] png = new Texture2D(3, 2).EncodeToPNG();
            ServeBytes(l, "media.example/sale.png", png);
            l.Serve(BannerState, "Sale|sale.png|I|https://media.example/sale.png|https://shop.example/sale");
            l.Start();
            BannerManager banner = Launch.Find<BannerManager>();
            GameObject img = banner.bannerObjImg;
            Assert.True(l.Until(() => img.activeSelf));
            Assert.False(banner.bannerObjVideo.activeSelf);
            Assert.Equal(3, img.GetComponent<RawImage>().texture.width);
            // The media is cached in persistent data under the file name from the second field,
            // byte for byte.
            Assert.Equal(png, File.ReadAllBytes(P("sale.png")));

            // A click on the banner asks before opening its link.
            img.GetComponent<Button>().onClick.Invoke();
            // The prompt has to quote the link from the fifth field before anything is opened;
            // answering no leaves the banner as it was.
            Assert.Contains("https://shop.example/sale", Prompt<YesNoPrompt>());
            Answer(l, false);

            // Right click: a left click opens no menu; the right one offers the link and hiding.
            BannerManagerRightClick rc = img.GetComponent<BannerManagerRightClick>();
            rc.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            Assert.Null(Launch.Find<RightClickMenu2>());
            rc.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
            // Until with a condition that never holds only waits out its limit, giving the
            // right-click menu time to be built.
            l.Until(() => false, 2);
            RightClickButton2[] items = UnityEngine.Object.FindObjectsOfType<RightClickButton2>();
            // The menu offers exactly two items in this order, so items[1] is the hide option.
            Assert.Equal(new[] { "Go to banner link", "Don't show this banner again" }, items.Select(b => b.GetComponent<TextButton>().Text).ToArray());
            items[1].GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Closing this banner will hide it forever.\nWould you like to close it?", Prompt<YesNoPrompt>());
            Answer(l, false);
            // Declining the hide prompt keeps the banner visible and writes nothing.
            Assert.True(img.activeSelf);

            // The close button, answered yes, hides it and keeps that in the config.
            Click("CloseBannerButton");
            Answer(l, true);
            Assert.False(img.activeSelf);
            // Confirming stores false under "Banner-" plus the entry name, which is what keeps it
            // hidden after the restart below.
            Assert.False(ConfigFileManager.GetVariable("Banner-Sale", true));

            l.Restart();
            l.Until(() => false, 30);
            Assert.False(Launch.Find<BannerManager>().bannerObjImg.activeSelf);
        }
    }

    [Fact]
    public void BannerVideoIsPlayedFromItsCachedFile()
    {
        using (var l = new Launch())
        {
            string media = Path.Combine(l.Content, "media.example/promo.mp4");
            // A few bytes served as the video media; the test checks only the URL handed to the
            // player, not the content.
            ServeBytes(l, "media.example/promo.mp4", new byte[] { 0, 0, 0, 24, 102, 116, 121, 112 });
            l.Serve(BannerState, "Promo|promo.mp4|V|https://media.example/promo.mp4|https://shop.example/promo");
            l.Start();
            GameObject video = Launch.Find<BannerManager>().bannerObjVideo;
            Assert.True(l.Until(() => video.activeSelf));
            VideoPlayer player = video.GetComponent<VideoPlayer>();
            Assert.Equal("file://" + P("promo.mp4"), player.url);
            Assert.True(player.isPlaying);
            // The click target of a video banner is the link from the fifth field.
            Assert.Equal("https://shop.example/promo", video.GetComponent<OpenURL>().url);

            // Second start: the server no longer has the media, the cached copy plays.
            File.Delete(media);
            l.Restart();
            video = Launch.Find<BannerManager>().bannerObjVideo;
            Assert.True(l.Until(() => video.activeSelf));
            Assert.True(video.GetComponent<VideoPlayer>().isPlaying);
        }
    }

    [Fact]
    public void BannerIgnoresABadStateLineAndMissingMedia()
    {
        // The first line has only four fields, so no link; the second is well formed but its media
        // is never served. Neither may show a banner or leave a cached gone.png.
        foreach (string state in new[] { "Sale|sale.png|I|https://media.example/sale.png", "Gone|gone.png|I|https://media.example/gone.png|https://shop.example/" })
        {
            using (var l = new Launch())
            {
                l.Serve(BannerState, state);
                l.Start();
                l.Until(() => false, 40);
                BannerManager banner = Launch.Find<BannerManager>();
                Assert.False(banner.bannerObjImg.activeSelf || banner.bannerObjVideo.activeSelf);
                Assert.False(File.Exists(P("gone.png")));
            }
        }
    }

    [Fact]
    public void AdminPreviewShowsTheFileNamedInBannerTxt()
    {
        // bob is checked as a plain user, AdminOne as a user allowed to preview; bob's run stops
        // after the Banner.txt check.
        foreach (string user in new[] { "bob", "AdminOne" })
        {
            using (var l = new Launch())
            {
                // A dot in a folder name of the launcher's path.
                Engine.SetHome(Path.Combine(l.Home, "my.home"));
                l.Start();
                string dir = InstallLocationManager.LauncherPath;
                SignIn(l, user);
                Engine.SetFocus(true);
                // Signing in as AdminOne and regaining focus must create Banner.txt in the
                // launcher folder, while bob's sign-in must not.
                Assert.Equal(user != "bob", File.Exists(Path.Combine(dir, "Banner.txt")));
                if (user == "bob")
                {
                    continue;
                }
                BannerManager banner = Launch.Find<BannerManager>();
                File.WriteAllBytes(Path.Combine(dir, "preview.png"), new Texture2D(5, 4).EncodeToPNG());
                File.WriteAllText(Path.Combine(dir, "Banner.txt"), "preview.png");
                // Each focus gain rereads Banner.txt and shows the file it names; a 5-pixel-wide
                // texture identifies the preview image.
                Engine.SetFocus(true);
                Assert.True(banner.bannerObjImg.activeSelf);
                Assert.Equal(5, banner.bannerObjImg.GetComponent<RawImage>().texture.width);

                File.WriteAllText(Path.Combine(dir, "Banner.txt"), "preview.webm");
                File.WriteAllText(Path.Combine(dir, "preview.webm"), "video");
                // Naming a .webm file switches to the video object and hides the image object.
                Engine.SetFocus(true);
                Assert.False(banner.bannerObjImg.activeSelf);
                Assert.True(banner.bannerObjVideo.activeSelf);
                Assert.Equal("file://" + dir + "/preview.webm", banner.bannerObjVideo.GetComponent<VideoPlayer>().url);
            }
        }
    }

    // ----- J34 (Gate: messages follow the product check's OnPacksAuthorizedOnline; nothing passes the check) -----

    const string Messages = "Welcome\nSHOWALL:true\nHello<br>traveller\n--------\n"
        + "ForBob\nUSER:bob|NOPACK:Dungeon|TOOLKITPURCHASED:false|TRIALACTIVATED:false|TRIALELAPSED:-1\nHi Bob\n--------\n"
        + "ForAnn\nUSER:ann\nHi Ann\n--------\n"
        + "Owners\nHASPACK:Dungeon\nThanks for buying\n--------\n"
        + "Typo\nSHOWAL:true\nUnknown condition\n--------\n"
        + "Trial\nTRIALACTIVATED:true|TRIALREMAINING:100\nTrial ends soon\n";

    /// <summary>
    /// Invokes the private StartMessagePull through reflection, so a message pull can be run
    /// without going through sign-in.
    /// </summary>
    static void PacksAuthorizedOnline()
    {
        MessageManager m = Launch.Find<MessageManager>();
        typeof(MessageManager).GetMethod("StartMessagePull", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m, null);
    }

    static string[] MessagePrompts()
    {
        // Collects the text of every open dont-show-again prompt, which is how shown messages are
        // counted.
        return UnityEngine.Object.FindObjectsOfType<DontShowAgainAlertPrompt>().Select(p => p.promptText.text).ToArray();
    }

    [Fact]
    public void MessagesWhoseConditionsHoldAreShownUntilSilenced()
    {
        using (var l = new Launch())
        {
            l.Serve(MessagesFile, Messages);
            l.Serve("content.example/StoreContent/StoreMaps.txt", "");
            l.Start();
            GameObject button = Launch.Find<MessageManager>().openMessagesObj;
            Assert.True(l.Until(() => NetworkTest.connected));
            l.Until(() => false, 30);
            // Being online alone shows no messages button; the pull only follows the product
            // check.
            Assert.False(button.activeSelf);

            // Signing in runs the product check (the user owns nothing), which raises OnPacksAuthorizedOnline.
            SignIn(l, "bob");
            Assert.True(l.Until(() => button.activeSelf));
            Click("MessagesButton");
            // For bob, who owns nothing, Welcome (SHOWALL) and ForBob pass. ForAnn names another
            // user, Owners needs the pack, Typo has an unknown condition and Trial needs an active
            // trial. The <br> tag becomes a newline.
            Assert.Equal(new[] { "Hello\ntraveller", "Hi Bob" }, MessagePrompts());

            DontShowAgainAlertPrompt welcome = UnityEngine.Object.FindObjectsOfType<DontShowAgainAlertPrompt>()[0];
            // Only the Welcome prompt gets its toggle set, so only it is silenced once all prompts
            // are dismissed.
            welcome.dontShowAgainToggle.isOn = true;
            foreach (DontShowAgainAlertPrompt p in UnityEngine.Object.FindObjectsOfType<DontShowAgainAlertPrompt>())
            {
                p.transform.Find("OKButton").GetComponent<Button>().onClick.Invoke();
            }
            Assert.True(l.Until(() => MessagePrompts().Length == 0, 5));
            // Silencing is stored in the config under "dontshow|" plus the section title, and left
            // unset for messages only dismissed.
            Assert.True(ConfigFileManager.GetVariable("dontshow|Welcome", false));
            Assert.False(ConfigFileManager.GetVariable("dontshow|ForBob", false));

            l.Restart();
            // The signed-in user survives a restart, so the product check and the message pull run
            // again without a new sign-in.
            Assert.Equal("bob", AccountManager.currentUser);
            button = Launch.Find<MessageManager>().openMessagesObj;
            Assert.True(l.Until(() => button.activeSelf));
            // An online refresh (the online indicator's button) fetches them again; each is still shown once.
            button.SetActive(false);
            Click("OnlineIndicator");
            Assert.True(l.Until(() => button.activeSelf));
            Click("MessagesButton");
            Assert.Equal(new[] { "Hi Bob" }, MessagePrompts());
        }
    }

    [Fact]
    public void NoMessagesWithoutFileOrConnection()
    {
        // When up is true the server runs but no messages file is served. When it is false the
        // connection test fails first, and the file served afterwards must still not be shown.
        foreach (bool up in new[] { true, false })
        {
            using (var l = new Launch(up))
            {
                l.Start();
                Application.internetReachability = up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                l.Until(() => NetworkTest._testedConnection);
                if (!up)
                {
                    l.ServerUp();
                    l.Serve(MessagesFile, Messages);
                }
                // The pull is forced directly, so the missing button comes from the missing file
                // or connection, not from a skipped pull.
                PacksAuthorizedOnline();
                l.Until(() => false, 40);
                Assert.False(Launch.Find<MessageManager>().openMessagesObj.activeSelf);
            }
        }
    }

    // ----- J35 -----

    [Fact]
    public void PatchNotesListVersionsAndShowEachText()
    {
        using (var l = new Launch())
        {
            // Notes are version-then-text entries split by dashed lines, listed in file order; the
            // launcher file has two entries, the toolkit file one.
            l.Serve("files.example/LauncherPatchNotes.txt", "1.2.0\nFaster downloads\nNews fixed\n--------\n1.1.0\nFirst release\n");
            l.Serve("files.example/MastersToolkitPatchNotes.txt", "3.0\nNew lighting");
            l.Start();
            // Opened while the notes are still downloading: the list fills once they arrive.
            Click("PatchNotesButton");
            PatchNotesManager notes = Launch.Find<PatchNotesManager>();
            Assert.True(l.Until(() => notes.VersionsForSoftware("Master's Toolkit").Count == 1));
            l.Until(() => false, 20);

            PatchNotesUI ui = Launch.Find<PatchNotesUI>();
            Func<string[]> versions = () => ui.versionsList.GetComponentsInChildren<TextButton>().Select(b => b.Text).ToArray();
            // The first entry is selected by default and shown as "Version " plus its number,
            // followed by its lines.
            Assert.True(l.Until(() => ui.patchNoteText.text == "Version 1.2.0\nFaster downloads\nNews fixed"));
            Assert.Equal(new[] { "1.2.0", "1.1.0" }, versions());
            ui.versionsList.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Version 1.1.0\nFirst release", ui.patchNoteText.text);

            Click("ToolkitNotesButton");
            Assert.True(l.Until(() => ui.patchNoteText.text == "Version 3.0\nNew lighting"));
            Assert.Equal(new[] { "3.0" }, versions());

            // The beta notes file is missing: no versions listed.
            Click("BetaNotesButton");
            l.Until(() => false, 3);
            Assert.Empty(versions());
        }
    }

    // ----- J36 -----

    [Fact]
    public void FeedbackIsPostedWithItsFieldsThenThanked()
    {
        using (var l = new Launch())
        {
            l.Start();
            SubmitFeedback form = Launch.Find<SubmitFeedback>();
            form.enjoyedToggle.isOn = true;
            form.alreadyPurchasedToggle.isOn = true;
            form.feedbackField.text = "Love the fog tool";
            Click("SubmitButton");
            // Submitting hides the form's canvas at once; the thanks alert follows once the post
            // completes.
            Assert.False(form.GetComponent<Canvas>().enabled);
            Assert.True(l.Until(() => Prompt<AlertPrompt>() == "Thankyou for submitting your feedback!"));
            // Unity's overloaded equality treats a destroyed object as null, so this checks that
            // the form was destroyed.
            Assert.True(form == null);
            string line = Log(l, "feedback.log", n => n > 0).Single();
            Assert.Contains(" key=", line);
            // The enjoyed toggle sends 1 and the already-purchased toggle sends 2; the text is
            // percent-encoded, with spaces becoming %20.
            Assert.Contains(" enjoyed=1 wouldpurchase=2 feedback=Love%20the%20fog%20tool", line);
        }
    }

    [Fact]
    public void EmptyFeedbackSendsMinusOnes()
    {
        using (var l = new Launch())
        {
            l.Start();
            Click("SubmitButton");
            Assert.True(l.Until(() => Prompt<AlertPrompt>() == "Thankyou for submitting your feedback!"));
            // With nothing filled in, both choices are sent as -1 and the feedback field is empty.
            Assert.EndsWith(" enjoyed=-1 wouldpurchase=-1 feedback=", Log(l, "feedback.log", n => n > 0).Single());
        }
    }

    // ----- J37 -----

    [Fact]
    public void AnalyticsEventsArePostedOneByOne()
    {
        using (var l = new Launch())
        {
            l.Serve(BannerState, "Sale|sale.png|I|https://media.example/sale.png|https://shop.example/sale");
            ServeBytes(l, "media.example/sale.png", new Texture2D(2, 2).EncodeToPNG());
            l.Start();
            // The connectivity check posts the launcher start while no one is signed in.
            string first = Log(l, "analytics.log", n => n > 0)[0];
            Assert.Contains(" username=NO%20USER eventtype=Software%20Launch eventvalue=", first);
            Assert.EndsWith(" software=Quavobex%20Launcher platform=OSX", first);

            SignIn(l, "carol");
            GameObject img = Launch.Find<BannerManager>().bannerObjImg;
            Assert.True(l.Until(() => img.activeSelf));
            img.GetComponent<Button>().onClick.Invoke();
            // Answering yes to the banner's link prompt logs a URL click event before the toolkit
            // launch event added below.
            Answer(l, true);
            SendAnalytics.AddEvent(new LoggedEvent("Software Launch", "3.1", "Master's Toolkit"));
            string[] lines = Log(l, "analytics.log", n => n >= 3);
            // Signed-in users are sent as a number: the first four bytes of the MD5 of the UTF-8
            // name read by BitConverter as an Int32.
            string user = BitConverter.ToInt32(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes("carol")), 0).ToString();
            Assert.True(3 == lines.Length, string.Join("\n", lines));
            Assert.Contains(" username=" + user + " eventtype=URL%20click eventvalue=https%3A%2F%2Fshop.example%2Fsale software=Quavobex%20Launcher", lines[1]);
            // The apostrophe in the software name is encoded as %27, and the version given to
            // LoggedEvent becomes the event value.
            Assert.Contains(" username=" + user + " eventtype=Software%20Launch eventvalue=3.1 software=Master%27s%20Toolkit", lines[2]);
        }
    }

    // ----- J38 -----

    [Fact]
    public void OnlineIndicatorFollowsTheConnection()
    {
        using (var l = new Launch(false))
        {
            l.Start();
            OnlineIndicator dot = Launch.Find<OnlineIndicator>();
            Func<string> state = () => dot.GetComponent<TooltipTextObject>().highlightText;
            // The harness starts with its server down, so the indicator settles on OFFLINE once
            // the connection test has run.
            Assert.True(l.Until(() => state() == "OFFLINE" && NetworkTest._testedConnection));
            Assert.Equal(new Color32(0xc8, 0x1f, 0x10, 0xff), (Color32)dot.image.color);
            l.Until(() => false, 3);
            Assert.False(NetworkTest.connected);

            l.ServerUp();
            // Clicking the indicator retests the connection; coming online also posts the pending
            // launch event.
            Click("OnlineIndicator");
            Assert.True(l.Until(() => state() == "ONLINE"));
            Assert.Equal(new Color32(0x26, 0x8d, 0x4f, 0xff), (Color32)dot.image.color);
            Assert.True(NetworkTest.connected);
            Assert.Contains("eventtype=Software%20Launch", Log(l, "analytics.log", n => n > 0)[0]);

            l.ServerDown();
            // Both the server and reported reachability go down so that the retest sees no
            // connection.
            Application.internetReachability = NetworkReachability.NotReachable;
            Click("OnlineIndicator");
            Assert.True(l.Until(() => state() == "OFFLINE"));
            Assert.False(NetworkTest.connected);
        }
    }

    // ----- J39 -----

    class Thrower : MonoBehaviour
    {
        /// <summary>
        /// Throws on every frame, so the logger receives a stream of exceptions, not a single one.
        /// </summary>
        void Update()
        {
            throw new InvalidOperationException("boom");
        }
    }

    [Fact]
    public void ErrorLogIsRotatedWrittenAndUploadedOnTheFirstException()
    {
        using (var l = new Launch())
        {
            // Existing logs check rotation on start: the current log moves to Prev1, Prev1 moves
            // to Prev2 and the old Prev2 text is dropped.
            File.WriteAllText(P("DrasavoLog.txt"), "run 3");
            File.WriteAllText(P("DrasavoLog-Prev1.txt"), "run 2");
            File.WriteAllText(P("DrasavoLog-Prev2.txt"), "run 1");
            // A logging.log two folders above the data folder's parent must be deleted on start.
            string logging = Path.Combine(Directory.GetParent(Application.dataPath).Parent.FullName, "logs/logging.log");
            Directory.CreateDirectory(Path.GetDirectoryName(logging));
            File.WriteAllText(logging, "old");
            File.WriteAllText(Path.Combine(Application.dataPath, "version"), "2.4.1");

            l.Start();
            Assert.False(File.Exists(logging));
            Assert.Equal("run 3", File.ReadAllText(P("DrasavoLog-Prev1.txt")));
            Assert.Equal("run 2", File.ReadAllText(P("DrasavoLog-Prev2.txt")));
            // The new log opens with a header built from the platform and the version file, then a
            // dashed separator with CRLF line ends.
            Assert.Matches(@"^DrasavoLog - Launcher (OSX|WIN) 2\.4\.1 -  - .+\r\n--------\r\n", File.ReadAllText(P("DrasavoLog.txt")));

            SignIn(l, "dave");
            // Plain Debug.Log messages are not written, but warnings are, each with a "Warning: "
            // prefix.
            Debug.Log("not kept");
            for (int i = 0; i < 120; i++)
            {
                Debug.LogWarning("disk low " + i);
            }
            string[] log = File.ReadAllLines(P("DrasavoLog.txt"));
            Assert.DoesNotContain(log, s => s.Contains("not kept"));
            Assert.Contains(log, s => s.EndsWith("Warning: disk low 119"));

            new GameObject("Thrower").AddComponent<Thrower>();
            Assert.True(l.Until(() => Prompt<AlertPrompt>() != null));
            Assert.StartsWith("An error has occurred!\n", Prompt<AlertPrompt>());
            Assert.Contains(File.ReadAllLines(P("DrasavoLog.txt")), s => s.EndsWith("Exception: InvalidOperationException: boom"));
            // The first exception leaves one cut copy whose name has six dash-separated number
            // groups.
            string[] copy = Directory.GetFiles(Application.persistentDataPath, "DrasavoLogLauncher-*.txt");
            Assert.Single(copy);
            Assert.Matches(@"DrasavoLogLauncher-\d\d-\d\d-\d{4}-\d\d-\d\d-\d\d\.txt$", copy[0]);
            string[] upload = Log(l, "errorlogs.log", n => n > 0);
            Assert.Contains(" username=dave softwareSrc=Launcher version=2.4.1 File=uploads%2F", upload.Single());
            string[] cut = File.ReadAllLines(copy[0]);
            // The copy holds 101 lines starting with the log's own first line.
            Assert.Equal(101, cut.Length);
            Assert.Equal(log[0], cut[0]);

            // Later exceptions: no second alert, copy or upload.
            l.Until(() => false, 30);
            // Later exceptions from the same Thrower must not add a second alert, copy or upload
            // line.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AlertPrompt>());
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "DrasavoLogLauncher-*.txt"));
            Assert.Single(File.ReadAllLines(Path.Combine(l.Content, "errorlogs.log")));
        }
    }

    [Fact]
    public void ErrorLogBranchesAccessSocketAndSignedOut()
    {
        using (var l = new Launch())
        {
            l.Start();
            // A socket exception raises no alert at all.
            Debug.LogException(new System.Net.Sockets.SocketException(10061));
            Assert.Null(Launch.Find<AlertPrompt>());
            Debug.LogException(new UnauthorizedAccessException("Access to the path \"/Applications/Maps\" is denied."));
            // An access-denied exception gives an admin-permission alert naming the path taken
            // from its message, and does not set errorOccurred.
            Assert.Contains("admin permission:\n/Applications/Maps\nPlease run your launcher as Administrator", Prompt<AlertPrompt>());
            Assert.False(DrasavoLogger.errorOccurred);

            // Signed out: the cut copy is made but nothing is uploaded.
            UnityEngine.Object.Destroy(Launch.Find<AlertPrompt>().gameObject);
            new GameObject("Thrower").AddComponent<Thrower>();
            Assert.True(l.Until(() => DrasavoLogger.errorOccurred));
            l.Until(() => false, 40);
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "DrasavoLogLauncher-*.txt"));
            // With nobody signed in, the first general exception still makes the cut copy but
            // posts no upload.
            Assert.False(File.Exists(Path.Combine(l.Content, "errorlogs.log")));
        }
    }

    // ----- J40 -----

    [Fact]
    public void OldLogsAreClearedButOutputLogsKept()
    {
        using (var l = new Launch())
        {
            // Cut copies, rotated logs and other .txt files are deleted.
            string[] gone = { "DrasavoLogLauncher-01-02-2025-10-11-12.txt", "DrasavoLog-Prev2.txt", "notes.txt" };
            // Output logs are kept even with different case and a suffix, and files that are not
            // .txt are left alone.
            string[] kept = { "output_log.txt", "Output_Log-old.txt", "sale.png", "config.cfg" };
            foreach (string f in gone.Concat(kept))
            {
                File.WriteAllText(P(f), "x");
            }
            new GameObject("ClearOldLogs").AddComponent<ClearOldLogs>();
            // One frame after the component is added is enough for the cleanup to finish.
            Engine.RunFrame();
            Assert.All(gone, f => Assert.False(File.Exists(P(f)), f));
            Assert.All(kept, f => Assert.True(File.Exists(P(f)), f));
        }
    }
}
