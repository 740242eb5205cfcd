/*
 * Drives the launcher scene end to end through a Launch fixture. Each test writes product folders
 * on disk, turns them into served builds and patches with PatchMaker, starts the scene and, where
 * needed, logs in. It then waits with Until for log lines, version strings or files that show an
 * install, patch, launch, queue change or settings action happened. Log lines go into one list per
 * test instance, filled from Application.logMessageReceived once Start has run and read by Saw and
 * by direct counts. Content is served before Start so the first check sees it, and OpenLog runs
 * before anything calls open so its recorder is first on PATH.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J13-J26: products checked, installed, patched, queued, launched and managed through the launcher's scene,
// against builds and patches made with PatchMaker from folders of the test's own and served by WebStandIn.
public class ProductTests
{
    /// <summary>
    /// Message texts logged since Record was hooked; the handler adds under a lock on the list
    /// itself, and Saw reads under the same lock.
    /// </summary>
    readonly List<string> _log = new List<string>();

    // ----- helpers -----

    static string Files(string dir, params string[] pathsAndTexts)
    {
        // The params are read as pairs, relative path then text, so the count must be even; e.g.
        // ("a/b.txt", "x", "c", "y") writes dir/a/b.txt holding x and dir/c holding y.
        for (int i = 0; i < pathsAndTexts.Length; i += 2)
        {
            string f = Path.Combine(dir, pathsAndTexts[i]);
            // Parent folders are made first, so nested paths work inside a folder that does not
            // exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, pathsAndTexts[i + 1]);
        }
        // Returns the same folder so calls can nest, as when Toolkit's result is passed to Files
        // to add more entries.
        return dir;
    }

    // A toolkit build: version file, an executable that writes its arguments beside itself, and a data file.
    static string Toolkit(string dir, string version, string map)
    {
        // The version text is what later checks compare, e.g. GetCurrentVersion gives "1.0.0" once
        // a build made with that text is installed; tests that launch the app read args.txt from
        // the MacOS folder to see what arguments it got.
        return Files(dir, "MastersToolkit.app/version", version, "MastersToolkit.app/Data/map.txt", map,
            "MastersToolkit.app/Contents/MacOS/MastersToolkit", "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
    }

    /// <summary>
    /// Install folders under persistentDataPath, each ending in a slash so tests append relative
    /// paths by plain concatenation; Arkencore's folder sits under QuavobexData/Packs rather than
    /// beside the toolkit.
    /// </summary>
    static string ToolkitDir { get { return Application.persistentDataPath + "/MastersToolkit/"; } }
    static string ArkencoreDir { get { return Application.persistentDataPath + "/QuavobexData/Packs/Arkencore/"; } }

    /// <summary>
    /// Zips a folder as the product's full build at
    /// content.example/&lt;prod&gt;/builds/&lt;id&gt;.zip inside the fixture's content root and
    /// returns that zip path, so a test can alter it afterwards, as the resume test does.
    /// </summary>
    static string ServeBuild(Launch l, string prod, string id, string folder)
    {
        string zip = Path.Combine(l.Content, "content.example", prod, "builds", id + ".zip");
        PatchMaker.MakeBuild(folder, zip);
        return zip;
    }

    /// <summary>
    /// Writes a from-to patch between two folders into the product's patches folder and adds it to
    /// the versions list under storage.example, which is the list the launcher's check reads; J16
    /// and J20 call it again for the same versions to serve the right patch once more after
    /// spoiling it.
    /// </summary>
    static void ServePatch(Launch l, string prod, string oldFolder, string newFolder, string from, string to)
    {
        PatchMaker.MakePatch(oldFolder, newFolder, from, to, Path.Combine(l.Content, "content.example", prod, "patches"),
            Path.Combine(l.Content, "storage.example", "contentserver", prod, "patches", "versions.txt"));
    }

    /// <summary>
    /// Serves a versions list text directly; an empty text lists no patches, so the product's check
    /// records "" as its update, as J13 asserts for the launcher. Each line has six |-separated
    /// fields, from and to version first.
    /// </summary>
    static void ServeList(Launch l, string prod, string text)
    {
        l.Serve("storage.example/contentserver/" + prod + "/patches/versions.txt", text);
    }

    /// <summary>
    /// The flags are written to the config file before Start so the first check reads them when
    /// deciding what to queue; J14 changes them and restarts to see the other outcome.
    /// </summary>
    static void AutoInstall(bool toolkit, bool arkencore)
    {
        ConfigFileManager.SetConfigVariable("AutoInstallToolkit", toolkit);
        ConfigFileManager.SetConfigVariable("AutoInstallArkencore", arkencore);
    }

    // Starts the scene and records the log (progress texts, alerts) from then on.
    void Start(Launch l)
    {
        l.Start();
        // Recording begins only after Start, so messages logged while the scene loads are not in
        // _log.
        Record();
    }

    void Record()
    {
        // Only the message text c is kept; stack trace and log type are dropped.
        Application.logMessageReceived += (c, st, t) => { lock (_log) _log.Add(c); };
    }

    bool Saw(string line)
    {
        // An exact match on a whole message, so callers pass the full line, including prefixes
        // such as "Main text set: ".
        lock (_log) return _log.Contains(line);
    }

    static void LogIn(Launch l)
    {
        // Registers the account with the fixture's server, then fills and submits the login form
        // the way a user would.
        l.AddUser("ann", "ann@mail.example", "secret1");
        Login login = Launch.Find<Login>();
        login.userName.text = "ann";
        login.userPass.text = "secret1";
        // Presses the first Button found under the Login object.
        Launch.Find<Login>().GetComponentInChildren<Button>().onClick.Invoke();
        // Login counts only when both the account is valid and the network test reports a
        // connection, within a limit of 600 passed to Until.
        Assert.True(l.Until(() => AccountManager.validUser && NetworkTest.connected, 600));
    }

    static bool Checked(params string[] ids)
    {
        // True once every id has an entry in availableUpdates and testQueue is empty; an entry of
        // "" means checked with no update.
        return ids.All(UpdateManager.availableUpdates.ContainsKey) && UpdateManager.testQueue.Count == 0;
    }

    static T Prompt<T>(string text) where T : Component
    {
        // Finds a live prompt of type T whose promptText contains the text, read by reflection on
        // the public field named promptText because T is known only as a Component, so each T used
        // here needs that field; it gives null when none matches, which tests use to assert that a
        // prompt is absent.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(p => ((DrasavoText)p.GetType().GetField("promptText").GetValue(p)).text.Contains(text));
    }

    static void Click(string name)
    {
        // GameObject.Find sees only active objects, so the named button must be showing, e.g.
        // after the settings tab has been clicked.
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
    }

    static T Row<T>(string id, string child) where T : Component
    {
        // A product row is found by its GameObject name, the product id, then a child path under
        // it.
        return GameObject.Find(id).transform.Find(child).GetComponent<T>();
    }

    // PATH with a recorder of `open` calls first, then stubs/bin (macOS open stand-in).
    static string OpenLog(Launch l)
    {
        // stubs/bin is found three folders above the test binaries' base directory.
        string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/bin"));
        // The recorder script appends each call's arguments to open.log in the fixture home, then
        // execs the open in stubs/bin with the same arguments, so the call still goes on as
        // before.
        string rec = Files(Path.Combine(l.Home, "rec"), "open", "#!/bin/sh\necho \"$@\" >> \"" + l.Home + "/open.log\"\nexec \"" + bin + "/open\" \"$@\"\n");
        // Files writes no execute bit, so chmod +x is needed before the shell will run the script
        // from PATH; WaitForExit makes sure that has happened before anything calls open.
        Process.Start("chmod", "+x " + rec + "/open").WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        // Prepends only when PATH does not already start with this recorder folder, so a repeat
        // call for the same home adds nothing; recorder first, then stubs/bin, puts both ahead of
        // any other open.
        if (!path.StartsWith(rec))
        {
            Environment.SetEnvironmentVariable("PATH", rec + ":" + bin + ":" + path);
        }
        // The log exists only after the first open call; Read turns a missing file into "".
        return Path.Combine(l.Home, "open.log");
    }

    static string Read(string file)
    {
        // A missing file reads as "", so Until can poll for output that a started process has not
        // written yet.
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    // ----- J14, J15, J16: first run installs, then patches to the newest -----

    [Fact]
    public void J14_FirstRunInstallsToolkitAndArkencoreThenPatchesToNewest()
    {
        using (var l = new Launch())
        {
            string v1 = Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", "old");
            string v2 = Toolkit(Path.Combine(l.Home, "v2"), "1.1.0", "new");
            // Three toolkit versions: v2 changes the map text, and v3 adds Extra/added.txt and
            // deletes Data/map.txt, so reaching 1.2.0 is shown by a new file existing and an old
            // one gone.
            string v3 = Files(Toolkit(Path.Combine(l.Home, "v3"), "1.2.0", "newer"), "MastersToolkit.app/Extra/added.txt", "x");
            File.Delete(Path.Combine(v3, "MastersToolkit.app/Data/map.txt"));
            // Only v1 is served as a full build; 1.1.0 and 1.2.0 can be reached only through the
            // two chained patches.
            ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", v1);
            ServePatch(l, "MastersToolkitOSX", v1, v2, "1.0.0", "1.1.0");
            ServePatch(l, "MastersToolkitOSX", v2, v3, "1.1.0", "1.2.0");
            // Arkencore gets a build and an empty list, so it installs at 1.0 and is patched no
            // further.
            ServeBuild(l, "Arkencore", "Arkencore", Files(Path.Combine(l.Home, "ark"), "Arkencore.rwmeta", "meta", "version", "1.0"));
            ServeList(l, "Arkencore", "");
            // No AutoInstall call here, so the config's defaults decide, and both products are
            // expected to install.
            Start(l);
            LogIn(l);

            // The longest wait in the file, covering a full install plus two patch passes.
            Assert.True(l.Until(() => Saw("Main text set: MastersToolkit complete!"), 6000));
            Assert.Equal("1.2.0", Launcher.instance.GetCurrentVersion("MastersToolkit"));
            Assert.Equal("x", File.ReadAllText(ToolkitDir + "MastersToolkit.app/Extra/added.txt"));
            // map.txt gone shows v3's deletion was applied, not just its additions.
            Assert.False(File.Exists(ToolkitDir + "MastersToolkit.app/Data/map.txt"));
            // Downloaded zips are removed after extraction, for the toolkit and for the pack.
            Assert.False(File.Exists(ToolkitDir + "MastersToolkit.zip"));
            Assert.True(InstallLocationManager.PackInstalled("Arkencore", "Arkencore"));
            Assert.False(File.Exists(ArkencoreDir + "Arkencore.zip"));
            // Each stage's message must have appeared at least once; their order is not checked.
            foreach (string text in new[] { "Clearing existing files...", "Content extracted!", "MastersToolkit install complete!", "Arkencore install complete!", "Patch 1.1.0 complete!", "Patch 1.2.0 complete!" })
            {
                Assert.True(Saw("Main text set: " + text), text);
            }
            Assert.True(Saw("Detail text set: Installed at v1.0.0"));
            Assert.True(Saw("Detail text set: Patch v1.2.0 installed"));
            // One frame lets the row refresh its Version text before it is read.
            Engine.RunFrame();
            Assert.Equal("v1.2.0", Row<DrasavoText>("MastersToolkit", "Version").text);
        }
    }

    [Fact]
    public void J14_AutoInstallFollowsTheConfigFlags()
    {
        using (var l = new Launch())
        {
            ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", "old"));
            ServeBuild(l, "Arkencore", "Arkencore", Files(Path.Combine(l.Home, "ark"), "Arkencore.rwmeta", "meta", "version", "1.0"));
            ServeList(l, "Arkencore", "");
            // Both flags off: after login the launcher's own check finishes, then a further wait
            // would give any install time to be queued; none should be.
            AutoInstall(false, false);
            Start(l);
            LogIn(l);
            Assert.True(l.Until(() => Checked("QuavobexLauncher")));
            // Until with a condition that never holds just waits out its limit.
            l.Until(() => false, 60);
            Assert.Empty(UpdateManager.installQueue);
            Assert.False(InstallLocationManager.IsInstalled("MastersToolkit"));

            // Toolkit off, Arkencore on: only the pack is installed.
            AutoInstall(false, true);
            // The config file written above is read by the restarted scene; with only Arkencore
            // on, the pack installs and the toolkit stays absent.
            l.Restart();
            // Waiting until the launcher is not busy as well makes sure no other work is still
            // under way when the toolkit is checked.
            Assert.True(l.Until(() => InstallLocationManager.PackInstalled("Arkencore", "Arkencore") && !Launcher.instance.LauncherBusy, 3000));
            Assert.False(InstallLocationManager.IsInstalled("MastersToolkit"));
        }
    }

    // ----- J15: install behind the check, resuming a partial download -----

    [Fact]
    public void J15_InstallResumesAPartialZipExtractsAndRemovesIt()
    {
        using (var l = new Launch())
        {
            string zip = ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", "old"));
            byte[] bytes = File.ReadAllBytes(zip);
            // Example: a 1000-byte zip gives half = 500; the local file holds bytes 0–499, and the
            // served file holds 500 zero bytes followed by the original bytes 500–999.
            int half = bytes.Length / 2;
            // The downloaded first half lies in the install folder; the server's first half is spoilt, so only a
            // resumed download (Range from the partial size) gives a zip that extracts.
            Directory.CreateDirectory(ToolkitDir);
            // The partial download is placed where the install writes its zip, MastersToolkit.zip
            // in the install folder.
            File.WriteAllBytes(ToolkitDir + "MastersToolkit.zip", bytes.Take(half).ToArray());
            // The served file keeps the original's total length, so a size check against the
            // server still matches.
            File.WriteAllBytes(zip, new byte[half].Concat(bytes.Skip(half)).ToArray());
            ServeList(l, "MastersToolkitOSX", "");
            // With auto-install off, only the explicit call below installs anything.
            AutoInstall(false, false);
            Start(l);
            Assert.Null(Launcher.instance.GetCurrentVersion("MastersToolkit"));

            UpdateManager.AddSoftwareToInstall("MastersToolkit");
            // One frame after queueing, the row's status already shows the updating text.
            Engine.RunFrame();
            Assert.Equal("<color=#00A4FF>UPDATING</color>", Row<TMPro.TextMeshProUGUI>("MastersToolkit", "Status").text);
            Assert.True(l.Until(() => Saw("Main text set: MastersToolkit complete!"), 3000));
            Assert.Equal("1.0.0", Launcher.instance.GetCurrentVersion("MastersToolkit"));
            Assert.True(InstallLocationManager.IsInstalled("MastersToolkit"));
            Assert.Equal("old", File.ReadAllText(ToolkitDir + "MastersToolkit.app/Data/map.txt"));
            Assert.False(File.Exists(ToolkitDir + "MastersToolkit.zip"));
            Assert.True(Saw("Detail text set: Installed at v1.0.0"));
            // The install also records the product as checked, with "" meaning no update.
            Assert.Equal("", UpdateManager.availableUpdates["MastersToolkit"]);
            // The queue entry of an install reads no missing update entry (no error alert).
            Assert.Null(Prompt<AlertPrompt>("An error has occurred"));

            // A build missing from the server: network error, nothing installed.
            UpdateManager.AddSoftwareToInstall("Arkencore");
            Assert.True(l.Until(() => Saw("Main text set: Network error connecting to server"), 600));
            // No Arkencore build or list is served in this test, so nothing reaches the pack
            // folder.
            Assert.False(InstallLocationManager.PackInstalled("Arkencore", "Arkencore"));
        }
    }

    [Fact]
    public void J15_InstallClearsOldFilesFirst()
    {
        using (var l = new Launch())
        {
            ServeBuild(l, "Arkencore", "Arkencore", Files(Path.Combine(l.Home, "ark"), "Arkencore.rwmeta", "meta", "version", "1.0"));
            ServeList(l, "Arkencore", "");
            AutoInstall(false, false);
            Start(l);
            // The stale files are written after Start, so they are in the pack folder when the
            // install begins and must be gone afterwards.
            Files(ArkencoreDir, "stale.txt", "old", "Old/left.txt", "old");
            UpdateManager.AddSoftwareToInstall("Arkencore");
            Assert.True(l.Until(() => Saw("Main text set: Arkencore complete!"), 3000));
            Assert.Equal("1.0", Launcher.instance.GetCurrentVersion("Arkencore"));
            Assert.False(File.Exists(ArkencoreDir + "stale.txt"));
            Assert.False(Directory.Exists(ArkencoreDir + "Old"));

            // The server goes away between the size check and the download: a network error, no retry.
            ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", "old"));
            // Waits for the Arkencore work to settle so the toolkit install starts from an idle
            // launcher.
            Assert.True(l.Until(() => !Launcher.instance.LauncherBusy, 300));
            UpdateManager.AddSoftwareToInstall("MastersToolkit");
            // The download message shows the size check has passed; taking the server down only
            // then makes the download request itself fail.
            Assert.True(l.Until(() => Saw("Main text set: Downloading MastersToolkit.zip"), 600));
            l.ServerDown();
            // The wording differs from the missing-build case ("Network Error!" against "Network
            // error connecting to server"), which tells the two failure points apart.
            Assert.True(l.Until(() => Saw("Main text set: Network Error!"), 600));
        }
    }

    // ----- J16: a corrupt patch rolls back and leads to a reinstall -----

    [Fact]
    public void J16_CorruptPatchRollsBackAndReinstalls()
    {
        using (var l = new Launch())
        {
            // The patch is made from another 1.0.0 whose data blocks differ: its delta copies blocks the
            // installed file does not have.
            string v1 = Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", new string('b', 4096) + "old");
            string v2 = Files(Toolkit(Path.Combine(l.Home, "v2"), "1.1.0", new string('a', 4096) + "new"), "MastersToolkit.app/added.txt", "x");
            // Each map is 4096 filler characters plus a tail: v1 uses b's, while other and v2 use
            // a's, so a delta from other to v2 can reuse an a-block that the installed v1 lacks.
            string other = Toolkit(Path.Combine(l.Home, "other"), "1.0.0", new string('a', 4096) + "old");
            ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", v1);
            // v1 is served as the build, but the patch is made from other.
            ServePatch(l, "MastersToolkitOSX", other, v2, "1.0.0", "1.1.0");
            AutoInstall(false, false);
            Start(l);
            // What the rollback left: the data file and whether the added file is still there.
            var rolledBack = new List<string>();
            // The snapshot is taken inside the log handler, at the moment the rollback message is
            // logged, so it shows the files as the rollback left them, before the reinstall
            // rewrites them.
            Application.logMessageReceived += (c, st, t) =>
            {
                if (c == "Main text set: Patch rolled back!")
                {
                    // Each entry is the map text, "|", then whether added.txt exists; 4096 b's +
                    // "old|False" means v1's data was restored and v2's added file removed.
                    rolledBack.Add(Read(ToolkitDir + "MastersToolkit.app/Data/map.txt") + "|" + File.Exists(ToolkitDir + "MastersToolkit.app/added.txt"));
                }
            };
            // With auto-install off, this single call drives the whole chain: install v1, try the
            // patch, fail, roll back and reinstall.
            UpdateManager.AddSoftwareToInstall("MastersToolkit");

            Assert.True(l.Until(() => Saw("Main text set: MastersToolkit patch failed!"), 3000));
            Assert.True(Saw("Main text set: Patch failed!"));
            Assert.True(Saw("Detail text set: A file may be corrupt!"));
            Assert.True(Saw("Main text set: Patch rolled back!"));
            Assert.True(Saw("Detail text set: Reverted to v1.0.0"));
            Assert.True(Saw("Detail text set: Preparing for reinstall!"));

            // The reinstall's pass gets a patch whose index misses the data file: that file fails and the patch is rolled back too.
            ServePatch(l, "MastersToolkitOSX", v1, v2, "1.0.0", "1.1.0");
            // The scratch folder is outside the served content, so only the index copied below
            // reaches the server.
            string scratch = Path.Combine(l.Home, "scratch");
            // The target folder holds only the version file, so this index is made for a 1.1.0
            // without Data/map.txt, while the archive served beside it still comes from the right
            // v1-to-v2 patch.
            PatchMaker.MakePatch(v1, Files(Path.Combine(l.Home, "v2x"), "MastersToolkit.app/version", "1.1.0"), "1.0.0", "1.1.0", scratch, Path.Combine(scratch, "versions.txt"));
            File.Copy(Path.Combine(scratch, "1.0.0_1.1.0.index"), Path.Combine(l.Content, "content.example/MastersToolkitOSX/patches/1.0.0_1.1.0.index"), true);
            // A count rather than Saw, because the first failure already logged this message;
            // reaching 2 shows the reinstall's pass failed too.
            Assert.True(l.Until(() => _log.Count(x => x == "Main text set: MastersToolkit patch failed!") == 2, 3000));
            // Both rollbacks left v1's b-block data and no added.txt.
            Assert.Equal(Enumerable.Repeat(new string('b', 4096) + "old|False", 2), rolledBack);

            // The right patch is served while the reinstall runs: the next pass reaches 1.1.0.
            ServePatch(l, "MastersToolkitOSX", v1, v2, "1.0.0", "1.1.0");
            Assert.True(l.Until(() => Saw("Main text set: MastersToolkit complete!"), 3000));
            // Three install-complete messages: the first install plus one reinstall after each of
            // the two failed patches.
            Assert.Equal(3, _log.Count(x => x == "Main text set: MastersToolkit install complete!"));
            Assert.Equal("1.1.0", Launcher.instance.GetCurrentVersion("MastersToolkit"));
            // 4096 a's + "new" is v2's map, so the patch applied on top of v1.
            Assert.Equal(new string('a', 4096) + "new", File.ReadAllText(ToolkitDir + "MastersToolkit.app/Data/map.txt"));
            // No .patch_tmp folder is left in the install folder after a successful patch.
            Assert.False(Directory.Exists(ToolkitDir + ".patch_tmp"));
        }
    }

    // ----- J13, J19: check for updates; launcher self-update prompt -----

    [Fact]
    public void J13_CheckForUpdatesReportsEachInstalledProduct()
    {
        using (var l = new Launch())
        {
            // The launcher's own version is read from a version file under Application.dataPath.
            Files(Application.dataPath, "version", "1.0");
            Files(ArkencoreDir, "Arkencore.rwmeta", "meta", "version", "1.0");
            Toolkit(ToolkitDir, "1.0.0", "old");
            ServeList(l, "LauncherOSX", "");
            ServeList(l, "Arkencore", "");
            // The toolkit's list offers 1.0.0 to 1.1.0, but the check never reaches the toolkit.
            ServeList(l, "MastersToolkitOSX", "1.0.0|1.1.0|a.index|a.zip|a|ZIP\n");
            Start(l);
            LogIn(l);
            Assert.True(l.Until(() => Checked("QuavobexLauncher", "Arkencore")));
            Assert.Equal("", UpdateManager.availableUpdates["QuavobexLauncher"]);
            // Gate: the refused licence leaves the toolkit unchecked.
            Assert.False(UpdateManager.availableUpdates.ContainsKey("MastersToolkit"));

            // The manual refresh shows a LoadBar titled "Checking for updates" at once; the bar is
            // gone by the time the up-to-date alert is found.
            Click("RefreshUpdatesButton");
            Assert.Equal("Checking for updates", Launch.Find<LoadBar>().titleText.text);
            Assert.True(l.Until(() => Prompt<AlertPrompt>("You're all up to date!") != null));
            Assert.Null(Launch.Find<LoadBar>());

            // Next start (saved login): the launcher's list now has a patch from 1.0.
            ServeList(l, "LauncherOSX", "1.0|1.1|x.index|x.zip|x|ZIP\n1.1|1.2|y.index|y.zip|y|ZIP\n0.9|2.0|z.index|z.zip|z|ZIP\n");
            l.Restart();
            // Recording again after Restart catches the new run's messages.
            Record();
            Assert.True(l.Until(() => Checked("QuavobexLauncher", "Arkencore")));
            Assert.Equal("1.2", UpdateManager.availableUpdates["QuavobexLauncher"]);
            Assert.True(GameObject.Find("LauncherUpdateButton").GetComponent<TooltipTextObject>().highlightText == "Update available!", "tooltip");
            Assert.True(Launch.Find<MacUpdatePrompt>() != null, "mac");
            // N answers the Mac update prompt with no; two frames let it close.
            Input.PressKey(KeyCode.N);
            Engine.RunFrames(2);
            Assert.True(Launch.Find<MacUpdatePrompt>() == null, "mac closed");

            Click("SettingsTabButton");
            Click("CheckForUpdatesButton");
            // The settings check counts the launcher's one pending update.
            Assert.True(l.Until(() => Prompt<AlertPrompt>("1 updates found") != null), "1 found");
        }
    }

    [Fact]
    public void J19_LauncherSelfUpdatePrompts()
    {
        using (var l = new Launch())
        {
            string openLog = OpenLog(l);
            Files(Application.dataPath, "version", "1.0");
            // The patcher gets its own version file and a script that writes args.txt, used below
            // to see that it was started.
            string patcher = Files(InstallLocationManager.LauncherPatcherPath, "LauncherPatcher.app/Contents/version", "1.0",
                "LauncherPatcher.app/Contents/MacOS/LauncherPatcher", "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            ServeList(l, "LauncherOSX", "1.0|1.1|x.index|x.zip|x|ZIP\n");
            AutoInstall(false, false);
            Start(l);
            LogIn(l);
            Assert.True(l.Until(() => Launch.Find<MacUpdatePrompt>() != null));

            // Y opens the download link (through the browser prompt of J48).
            Input.PressKey(KeyCode.Y);
            Engine.RunFrames(2);
            Assert.Null(Launch.Find<MacUpdatePrompt>());
            YesNoPrompt browser = Prompt<YesNoPrompt>("This will open your browser");
            // The prompt text carries the download link.
            Assert.Contains("https://launcher.example/download", browser.promptText.text);
            // Answering no leaves the browser unopened.
            browser.AnswerPrompt(false);

            // The launcher's update button opens the same link.
            Click("LauncherUpdateButton");
            Assert.NotNull(Prompt<YesNoPrompt>("This will open your browser"));
            Prompt<YesNoPrompt>("This will open your browser").AnswerPrompt(false);

            // Queued as software: asks first; no keeps the launcher running, yes starts the patcher and quits.
            UpdateManager.AddSoftware("QuavobexLauncher");
            Prompt<YesNoPrompt>("This will require restarting the Launcher").AnswerPrompt(false);
            Engine.RunFrames(2);
            // Answering no leaves the launcher running, as HasQuit shows.
            Assert.False(Engine.HasQuit);
            UpdateManager.AddSoftware("QuavobexLauncher");
            Prompt<YesNoPrompt>("This will require restarting the Launcher").AnswerPrompt(true);
            // The quit comes first; the patcher's args.txt appears later, once the open call has
            // run it.
            Assert.True(l.Until(() => Engine.HasQuit, 10));
            Assert.True(l.Until(() => Read(patcher + "LauncherPatcher.app/Contents/MacOS/args.txt") != "", 300));
            // The open log shows the patcher app started with -a, -n for a new instance, and
            // --args carrying LaunchArgs.
            Assert.Contains("-a " + patcher + "LauncherPatcher.app -n --args --LaunchArgs=default", Read(openLog));
        }
    }

    [Fact]
    public void J19_RestartCanvasAlertsThatTheLauncherMustRestart()
    {
        using (var l = new Launch())
        {
            Start(l);
            // Activating restartCanvas on its own is enough to raise the restart alert.
            Launcher.instance.restartCanvas.SetActive(true);
            Assert.NotNull(Prompt<AlertPrompt>("The Launcher has been updated and must now restart"));
        }
    }

    // ----- J17: update queue -----

    [Fact]
    public void J17_UpdateQueueShowsEntriesAndCancelRemovesOne()
    {
        using (var l = new Launch())
        {
            ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", "old"));
            ServeBuild(l, "Arkencore", "Arkencore", Files(Path.Combine(l.Home, "ark"), "Arkencore.rwmeta", "meta", "version", "1.0"));
            // Only the toolkit gets a versions list; Arkencore has a build but is cancelled before
            // it runs.
            ServeList(l, "MastersToolkitOSX", "");
            AutoInstall(false, false);
            Start(l);
            UpdateManager.AddSoftwareToInstall("MastersToolkit");
            UpdateManager.AddSoftwareToInstall("Arkencore");
            // Arkencore is queued twice, yet only two entries result, one per product.
            UpdateManager.AddSoftwareToInstall("Arkencore");
            Engine.RunFrame();
            UpdateQueueButton[] entries = UnityEngine.Object.FindObjectsOfType<UpdateQueueButton>();
            Assert.Equal(2, entries.Length);
            Assert.True(GameObject.Find("QueueText") != null);
            // The Arkencore entry is picked by its icon texture, loaded from Resources.
            UpdateQueueButton ark = entries.Single(e => e.image.texture == Resources.Load("Textures/Arkencore"));
            // A fresh install shows the installing text, not the updating one.
            Assert.True(ark.installingText.activeSelf);
            Assert.False(ark.updatingText.activeSelf);

            // Clicking an entry cancels it: its button goes and the id leaves installQueue.
            ark.GetComponent<Button>().onClick.Invoke();
            Engine.RunFrame();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<UpdateQueueButton>());
            Assert.DoesNotContain("Arkencore", UpdateManager.installQueue);

            Assert.True(l.Until(() => Saw("Main text set: MastersToolkit complete!"), 3000));
            Engine.RunFrames(2);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<UpdateQueueButton>());
            // GameObject.Find gives null once QueueText is hidden or destroyed, since it sees only
            // active objects.
            Assert.Null(GameObject.Find("QueueText"));
            // The cancelled pack stays uninstalled.
            Assert.False(InstallLocationManager.PackInstalled("Arkencore", "Arkencore"));
        }
    }

    // ----- J18: launch, behind the licence check -----

    [Fact]
    public void J18_LaunchWritesUserFileAndDataPathAndRunsTheApp()
    {
        using (var l = new Launch())
        {
            string openLog = OpenLog(l);
            Toolkit(ToolkitDir, "1.0.0", "old");
            AutoInstall(false, false);
            Start(l);
            LogIn(l);
            // A MyAssets/SFX/Ambience folder with a file in it is made before launching; the
            // launch is expected to remove that folder.
            Files(InstallLocationManager.QuavobexDataPath, "MyAssets/SFX/Ambience/rain.txt", "x");
            PlayButton play = UnityEngine.Object.FindObjectsOfType<PlayButton>().Single(p => p.mySoftware == "MastersToolkit");

            // Gate: the press is refused (no licence, no trial): nothing is written or started.
            play.GetComponent<Button>().onClick.Invoke();
            Assert.False(File.Exists(ToolkitDir + "user"));

            // Behind the check.
            typeof(PlayButton).GetMethod("LaunchToolkit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(play, null);
            // user holds three lines: the account name, the packs base path and the data path.
            Assert.Equal(new[] { "ann", InstallLocationManager.PacksBasePath, InstallLocationManager.QuavobexDataPath }, File.ReadAllLines(ToolkitDir + "user"));
            Assert.Contains("datapath=" + InstallLocationManager.QuavobexDataPath, File.ReadAllLines(ToolkitDir + "config.cfg"));
            Assert.False(Directory.Exists(InstallLocationManager.QuavobexDataPath + "MyAssets/SFX/Ambience"));
            // A temporary "Launching..." prompt appears at once, before the app has run.
            Assert.NotNull(Prompt<TempPrompt>("Launching..."));
            string args = ToolkitDir + "MastersToolkit.app/Contents/MacOS/args.txt";
            Assert.True(l.Until(() => Read(args) != "", 300));
            // The app got only --LaunchArgs=default; Trim drops the newline from echo.
            Assert.Equal("--LaunchArgs=default", Read(args).Trim());
            Assert.Contains("-a " + ToolkitDir + "MastersToolkit.app -n --args --LaunchArgs=default", Read(openLog));
            Engine.RunFrame();
            // The play button's label changes on the next frame.
            Assert.Equal("Launching Master's Toolkit", play.buttonText.text);
        }
    }

    // ----- J20: uninstall, repair, open folder -----

    [Fact]
    public void J20_RightClickMenuUninstallsRepairsAndOpensTheFolder()
    {
        using (var l = new Launch())
        {
            string openLog = OpenLog(l);
            Toolkit(ToolkitDir, "1.0.0", "old");
            // User files under Maps and Saves/Maps, which the uninstall must keep.
            Files(ToolkitDir, "Maps/keep.rwfile", "map", "Saves/Maps/old.rwfile", "old");
            Start(l);
            Engine.RunFrame();
            DrasavoText version = Row<DrasavoText>("MastersToolkit", "Version");
            Assert.Equal("v1.0.0", version.text);

            Menu("Go to folder");
            // Go to folder passes the toolkit folder to open.
            Assert.True(l.Until(() => Read(openLog).Contains(ToolkitDir), 300));

            // Repair of a product the check never reached (gate) queues nothing.
            Menu("Repair");
            Row<Button>("MastersToolkit", "RepairButton").onClick.Invoke();
            Assert.Empty(UpdateManager.softwareQueue);

            Menu("Uninstall");
            // Answering no keeps the install.
            YesNoPrompt ask = Prompt<YesNoPrompt>("Are you sure you want to uninstall Master's Toolkit?");
            ask.AnswerPrompt(false);
            Assert.True(InstallLocationManager.IsInstalled("MastersToolkit"));
            Menu("Uninstall");
            Prompt<YesNoPrompt>("Are you sure you want to uninstall").AnswerPrompt(true);
            Assert.False(InstallLocationManager.IsInstalled("MastersToolkit"));
            Assert.Equal("map", File.ReadAllText(ToolkitDir + "Maps/keep.rwfile"));
            Assert.Equal("old", File.ReadAllText(ToolkitDir + "Saves/Maps/old.rwfile"));
            // Only the two kept folders, Maps and Saves, remain in the toolkit folder.
            Assert.Equal(2, Directory.GetFileSystemEntries(ToolkitDir).Length);
            // The stored path key is removed along with the install.
            Assert.False(PlayerPrefs.HasKey("MastersToolkitPath"));
            Assert.NotNull(Prompt<AlertPrompt>("MastersToolkit uninstalled!"));
            // The Version text captured earlier is now empty.
            Assert.Equal("", version.text);
        }
    }

    /// <summary>
    /// Opens the toolkit row's settings menu, then presses the entry whose TextButton originalText
    /// matches exactly; Single throws if none or more than one match. Two frames after each click
    /// let the menu build and the action run.
    /// </summary>
    void Menu(string entry)
    {
        Row<Button>("MastersToolkit", "ToolkitSettingsButton").onClick.Invoke();
        Engine.RunFrames(2);
        RightClickButton2 button = UnityEngine.Object.FindObjectsOfType<RightClickButton2>().Single(b => b.GetComponent<TextButton>().originalText == entry);
        button.GetComponent<Button>().onClick.Invoke();
        Engine.RunFrames(2);
    }

    [Fact]
    public void J20_RepairPatchesAnInstalledProductToTheNewest()
    {
        using (var l = new Launch())
        {
            string v1 = Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", "old");
            string v2 = Toolkit(Path.Combine(l.Home, "v2"), "1.1.0", "new");
            ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", v1);
            ServeList(l, "MastersToolkitOSX", "");
            AutoInstall(false, false);
            Start(l);
            UpdateManager.AddSoftwareToInstall("MastersToolkit");
            // The install must finish and the launcher be idle before the repair is pressed.
            Assert.True(l.Until(() => Saw("Main text set: MastersToolkit complete!") && !Launcher.instance.LauncherBusy, 3000));
            // A spoilt patch archive fails the patch (a reinstall follows) instead of stalling it; the right one is served then.
            ServePatch(l, "MastersToolkitOSX", v1, v2, "1.0.0", "1.1.0");
            // Overwrites the served patch zip with plain text after ServePatch has written it, so
            // the archive cannot be opened.
            File.WriteAllText(Path.Combine(l.Content, "content.example/MastersToolkitOSX/patches/1.0.0_1.1.0.zip"), "not a zip");
            Row<Button>("MastersToolkit", "RepairButton").onClick.Invoke();
            Assert.True(l.Until(() => Saw("Main text set: MastersToolkit patch failed!"), 3000));
            // The right patch is served while the failure leads to a reinstall, so the next pass
            // reaches 1.1.0.
            ServePatch(l, "MastersToolkitOSX", v1, v2, "1.0.0", "1.1.0");
            Assert.True(l.Until(() => Launcher.instance.GetCurrentVersion("MastersToolkit") == "1.1.0" && !Launcher.instance.LauncherBusy, 3000));
            Assert.Equal("new", File.ReadAllText(ToolkitDir + "MastersToolkit.app/Data/map.txt"));
        }
    }

    // ----- J21, J22: choose a folder; move the content library -----

    [Fact]
    public void J21_ChooseAnInstallFolderThroughTheDialog()
    {
        using (var l = new Launch())
        {
            string chosen = Path.Combine(l.Home, "Apps");
            ServeBuild(l, "MastersToolkitOSX", "MastersToolkit", Toolkit(Path.Combine(l.Home, "v1"), "1.0.0", "old"));
            ServeList(l, "MastersToolkitOSX", "");
            AutoInstall(false, false);
            Start(l);

            // Cancelled dialog: nothing changes.
            Click("InstallPathButton");
            Engine.RunFrames(2);
            // GetPath still gives the default toolkit folder afterwards.
            Assert.Equal(ToolkitDir, InstallLocationManager.GetPath("MastersToolkit"));

            // A folder that holds a `version` file (and no MastersToolkit.exe) gets the product's own sub-folder.
            Files(chosen, "version", "9");
            // The variable supplies the folder the dialog returns.
            Environment.SetEnvironmentVariable("FILE_DIALOG_PATHS", chosen);
            Click("InstallPathButton");
            Engine.RunFrames(3);
            // e.g. Home/Apps becomes Home/Apps/MastersToolkit/, kept in PlayerPrefs and created on
            // disk.
            Assert.Equal(chosen + "/MastersToolkit/", InstallLocationManager.GetPath("MastersToolkit"));
            Assert.Equal(chosen + "/MastersToolkit/", PlayerPrefs.GetString("MastersToolkitPath"));
            Assert.True(Directory.Exists(chosen + "/MastersToolkit/"));
            // The choice starts the install (J15) into that folder.
            Assert.Contains("MastersToolkit", UpdateManager.installQueue);
            // This message has no "Main text set:" prefix.
            Assert.True(Saw("Installing MastersToolkit to " + chosen + "/MastersToolkit/"));

            // The touch client's folder gets the touch client's own build and is still its folder after a restart.
            ServeBuild(l, "MTTouchClient", "MTTouchClient", Files(Path.Combine(l.Home, "touch"), "MTTouchClient.app/version", "2.0"));
            ServeList(l, "MTTouchClient", "");
            // The touch folder already ends in a slash, and GetPath is expected to return it
            // unchanged.
            string touch = Path.Combine(l.Home, "Touch/");
            Environment.SetEnvironmentVariable("FILE_DIALOG_PATHS", touch);
            Row<Button>("MTTouchClient", "InstallPathButton").onClick.Invoke();
            Assert.True(l.Until(() => Saw("Main text set: MTTouchClient complete!"), 3000));
            Assert.Equal("2.0", File.ReadAllText(touch + "MTTouchClient.app/version"));
            l.Restart();
            // The same path after Restart shows the choice was stored.
            Assert.Equal(touch, InstallLocationManager.GetPath("MTTouchClient"));
        }
    }

    [Fact]
    public void J22_MoveTheContentLibraryWithItsFiles()
    {
        using (var l = new Launch())
        {
            AutoInstall(false, false);
            Start(l);
            Click("SettingsTabButton");
            string old = InstallLocationManager.QuavobexDataPath;
            Files(old, "MyAssets/Maps/a.rwfile", "A", "Packs/P/b.rwmeta", "B");
            // Two empty libraries, so each move has an existing target.
            string first = Path.Combine(l.Home, "Library1"), second = Path.Combine(l.Home, "Library2");
            Directory.CreateDirectory(first);
            Directory.CreateDirectory(second);

            // No: the path changes, the files stay.
            Environment.SetEnvironmentVariable("FILE_DIALOG_PATHS", first);
            Click("MoveLibraryButton");
            Engine.RunFrames(3);
            Prompt<YesNoPrompt>("Would you like to copy your data to the new path?").AnswerPrompt(false);
            // The chosen path is kept with a trailing slash, both in memory and in PlayerPrefs.
            Assert.Equal(first + "/", InstallLocationManager.QuavobexDataPath);
            Assert.Equal(first + "/", PlayerPrefs.GetString("QuavobexDataPath"));
            Assert.NotNull(Prompt<AlertPrompt>("Content folder has been changed!"));
            // On no, the old files stay where they were.
            Assert.True(File.Exists(old + "MyAssets/Maps/a.rwfile"));

            // Yes from the first library (now empty) to the second: moves what is there.
            Files(first, "MyAssets/Maps/a.rwfile", "A", "Packs/P/b.rwmeta", "B");
            Environment.SetEnvironmentVariable("FILE_DIALOG_PATHS", second);
            Click("MoveLibraryButton");
            Engine.RunFrames(3);
            Prompt<YesNoPrompt>("Would you like to copy your data").AnswerPrompt(true);
            // The count is 2 because the first change already logged the same alert.
            Assert.True(l.Until(() => _log.Count(x => x == "Alert: Content folder has been changed!") == 2, 300));
            Assert.Equal("A", File.ReadAllText(second + "/MyAssets/Maps/a.rwfile"));
            Assert.Equal("B", File.ReadAllText(second + "/Packs/P/b.rwmeta"));
            // After the move, the first library's folder is removed.
            Assert.False(Directory.Exists(first));
        }
    }

    // ----- J23: settings toggles -----

    [Fact]
    public void J23_SettingsTogglesDeleteArkencoreAndOpenContentFolder()
    {
        using (var l = new Launch())
        {
            string openLog = OpenLog(l);
            // Only the Arkencore flag is set, to false; the toolkit flag keeps its default, which
            // the panel shows as on.
            ConfigFileManager.SetConfigVariable("AutoInstallArkencore", false);
            Start(l);
            Click("SettingsTabButton");
            Engine.RunFrame();
            InstallationSettingsPanel panel = Launch.Find<InstallationSettingsPanel>();
            Assert.True(panel.autoInstallToolkit.isOn);
            Assert.False(panel.autoInstallArkencore.isOn);
            panel.autoInstallToolkit.isOn = false;
            panel.autoInstallArkencore.isOn = true;
            // Setting isOn writes straight through to the config; each GetVariable default is the
            // opposite of the expected value, so a missing key would fail the check.
            Assert.False(ConfigFileManager.GetVariable("AutoInstallToolkit", true));
            Assert.True(ConfigFileManager.GetVariable("AutoInstallArkencore", false));

            Files(ArkencoreDir, "Arkencore.rwmeta", "meta", "version", "1.0");
            Click("DeleteArkencoreButton");
            // Answering no keeps the pack.
            Prompt<YesNoPrompt>("Are you sure you would like to delete the Arkencore pack?").AnswerPrompt(false);
            Engine.RunFrames(2);
            Assert.True(InstallLocationManager.PackInstalled("Arkencore", "Arkencore"));
            Click("DeleteArkencoreButton");
            Prompt<YesNoPrompt>("delete the Arkencore pack").AnswerPrompt(true);
            // Answering yes removes the whole pack folder.
            Assert.True(l.Until(() => !Directory.Exists(ArkencoreDir)));

            Click("OpenContentFolderButton");
            Assert.True(l.Until(() => Read(openLog).Contains(InstallLocationManager.QuavobexDataPath), 300));
        }
    }

    // ----- J24, J25: versions and status texts; pointer file -----

    [Fact]
    public void J24_VersionsAndStatusTexts()
    {
        using (var l = new Launch())
        {
            Toolkit(ToolkitDir, "1.0.0", "old");
            Files(Application.dataPath, "version", "2.3");
            AutoInstall(false, false);
            Start(l);
            Engine.RunFrame();
            Assert.Equal("1.0.0", Launcher.instance.GetCurrentVersion("MastersToolkit"));
            // MastersToolkitTest has no folder, so its version is null and its row shows an empty
            // version and an install label.
            Assert.Null(Launcher.instance.GetCurrentVersion("MastersToolkitTest"));
            Assert.Equal("v1.0.0", Row<DrasavoText>("MastersToolkit", "Version").text);
            Assert.Equal("", Row<DrasavoText>("MastersToolkitTest", "Version").text);
            // The launcher's label is "v" plus the version file under dataPath, e.g. 2.3 gives
            // "v2.3".
            Assert.Equal("v2.3", GameObject.Find("LauncherVersion").GetComponent<DrasavoText>().text);
            Assert.Equal("Launch Master's Toolkit", Row<DrasavoText>("MastersToolkit", "PlayButton").text);
            Assert.Equal("Install Master's Toolkit Beta", Row<DrasavoText>("MastersToolkitTest", "PlayButton").text);
            Assert.True(Row<DrasavoUIImage>("MastersToolkit", "InstalledIcon").enabled);
            Assert.False(Row<DrasavoUIImage>("MastersToolkitTest", "InstalledIcon").enabled);
            // Gate: no licence → the status says so.
            Assert.Equal("<color=#00A4FF>Click PLAY to start trial</color>", Row<TMPro.TextMeshProUGUI>("MastersToolkit", "Status").text);
            // The update button stays disabled while the licence gate is in force.
            Assert.False(Row<DrasavoUIImage>("MastersToolkit", "UpdateButton").enabled);
        }
    }

    [Fact]
    public void J25_PointerFileHoldsTheLauncherFolder()
    {
        using (var l = new Launch())
        {
            Toolkit(ToolkitDir, "1.0.0", "old");
            // The beta's folder already holds an lfile reading "mine".
            Files(Application.persistentDataPath + "/MastersToolkitTest/", "MastersToolkit.app/version", "0.9", "lfile", "mine");
            AutoInstall(false, false);
            Start(l);
            // The pointer holds the parent of dataPath with a trailing slash.
            Assert.Equal(Directory.GetParent(Application.dataPath) + "/", File.ReadAllText(ToolkitDir + "lfile"));
            // An existing pointer is kept; a product not installed gets none.
            Assert.Equal("mine", File.ReadAllText(Application.persistentDataPath + "/MastersToolkitTest/lfile"));
            // The touch client has no folder, so it gets no lfile.
            Assert.False(File.Exists(Application.persistentDataPath + "/MTTouchClient/lfile"));
        }
    }

    // ----- J26: hotkeys -----

    [Fact]
    public void J26_HotkeysPressPlayAndUpdateAll()
    {
        using (var l = new Launch())
        {
            string a1 = Files(Path.Combine(l.Home, "a1"), "Arkencore.rwmeta", "meta", "version", "1.0");
            string a2 = Files(Path.Combine(l.Home, "a2"), "Arkencore.rwmeta", "meta2", "version", "1.1");
            Files(ArkencoreDir, "Arkencore.rwmeta", "meta", "version", "1.0");
            Toolkit(ToolkitDir, "1.0.0", "old");
            // ServePatch also writes Arkencore's versions list, so the check finds 1.1 from the
            // installed 1.0.
            ServePatch(l, "Arkencore", a1, a2, "1.0", "1.1");
            Start(l);
            LogIn(l);
            // Arkencore's auto-update is switched off (settings toggle) while the check runs: the update is
            // only reported.
            Click("SettingsTabButton");
            Launch.Find<InstallationSettingsPanel>().autoInstallArkencore.isOn = false;
            // The check still records 1.1 as available, while the installed version stays 1.0.
            Assert.True(l.Until(() => Checked("Arkencore")));
            Assert.Equal("1.1", UpdateManager.availableUpdates["Arkencore"]);
            Assert.Equal("1.0", Launcher.instance.GetCurrentVersion("Arkencore"));

            // Ctrl+Shift+A presses the toolkit's play button: refused by the licence check, nothing launched.
            Input.PressKey(KeyCode.LeftControl);
            Input.PressKey(KeyCode.LeftShift);
            Input.PressKey(KeyCode.A);
            // The three presses are followed by one frame, in which the hotkey is handled.
            Engine.RunFrame();
            Assert.True(Saw("Play Button Pressed - MastersToolkit"));
            // No user file means the launch never ran.
            Assert.False(File.Exists(ToolkitDir + "user"));
            // Shift+U alone does nothing.
            Input.PressKey(KeyCode.LeftShift);
            Input.PressKey(KeyCode.U);
            Engine.RunFrame();
            Assert.Empty(UpdateManager.softwareQueue);

            // Ctrl+Shift+U: the update-all button patches Arkencore.
            Input.PressKey(KeyCode.LeftControl);
            Input.PressKey(KeyCode.LeftShift);
            Input.PressKey(KeyCode.U);
            // The update-all press queues Arkencore's patch on this frame.
            Engine.RunFrame();
            Assert.True(l.Until(() => Launcher.instance.GetCurrentVersion("Arkencore") == "1.1" && !Launcher.instance.LauncherBusy, 3000));
            // meta2 is a2's rwmeta text, so the patch's content reached the pack folder.
            Assert.Equal("meta2", File.ReadAllText(ArkencoreDir + "Arkencore.rwmeta"));
        }
    }
}
