/*
 * Drives the launcher's interface through a running scene under xUnit. Each test opens a Launch (a
 * fresh home folder, reset statics and a local web server), calls Start to build the scene, and
 * then acts on it in one of three ways: invoking button onClick handlers, pressing keys with
 * Input.PressKey followed by a frame, or calling pointer handlers with a synthetic
 * PointerEventData. It asserts on components found in the scene, on values read back through
 * ConfigFileManager and on captured console output. Restart keeps the home folder but builds a new
 * scene, so tests of saved settings call it and then find their objects again. Process-wide state
 * the tests change (Console.Out, PATH, the language table file) is put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// J41-J53: the interface, driven through the running scene (buttons, keys, pointer events).
public class InterfaceTests
{
    /// <summary>
    /// Looked up by tag on every read, so after a Restart it returns the new scene's canvas and not
    /// one from the destroyed scene. Tests compare parents against it to check that prompts, menus
    /// and tooltips land on the popup canvas.
    /// </summary>
    static Transform Popups { get { return GameObject.FindGameObjectWithTag("PopupCanvas").transform; } }

    /// <summary>
    /// All keys are pressed before a single frame, so they reach the scene together. The frame is
    /// what lets the scene read them; without it, the next assertion would still see the prompt or
    /// menu unchanged.
    /// </summary>
    static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode k in keys)
        {
            Input.PressKey(k);
        }
        Engine.RunFrame();
    }

    /// <summary>
    /// A null child means the button on the root itself; otherwise Transform.Find looks the child
    /// up by name. If that object has no Button, GetComponent returns null and the Invoke throws,
    /// which fails the test.
    /// </summary>
    static void Click(Component root, string child)
    {
        Transform t = child == null ? root.transform : root.transform.Find(child);
        // Invoking onClick runs the listeners directly, with no raycast and no check of the
        // button's interactable state.
        t.GetComponent<Button>().onClick.Invoke();
        // Unity destroys objects at the end of a frame, so this frame is needed before a test can
        // assert that a prompt closed by the click is gone.
        Engine.RunFrame();
    }

    static void Click(string name)
    {
        // GameObject.Find sees only active objects, so the named button must be visible at the
        // time of the call.
        Click(GameObject.Find(name).transform, null);
    }

    /// <summary>
    /// A synthetic event at the current mouse position. The defaults are a single left click; tests
    /// pass Right or clicks: 2 to reach the right-click and double-click paths of the handlers.
    /// </summary>
    static PointerEventData Pointer(PointerEventData.InputButton button = PointerEventData.InputButton.Left, int clicks = 1)
    {
        return new PointerEventData(EventSystem.current) { button = button, clickCount = clicks, position = Input.mousePosition };
    }

    static string Config(string key)
    {
        // The null default makes a missing key come back as null, so an equality check against the
        // expected string fails and is never met by a default. Values are compared as stored text,
        // such as "0", "False" or "0.4".
        return ConfigFileManager.GetVariable(key, (string)null);
    }

    static T OpenSettings<T>() where T : Component
    {
        // FindObjectOfType ignores inactive objects, so a null here means the settings tab is
        // closed. The guard matters because a second click on the tab button closes the tab again,
        // as J53 checks.
        if (Launch.Find<T>() == null)
        {
            Click("SettingsTabButton");
        }
        return Launch.Find<T>();
    }

    // Console lines written while act runs (the stand-in's Application.OpenURL prints "[OpenURL] <url>").
    static string Printed(Action act)
    {
        // The old writer is kept so the finally block can put it back even when act throws;
        // otherwise later output from every test would go into this StringWriter.
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(old);
        }
        return w.ToString();
    }

    [Fact]
    public void J41_PromptsAreAnsweredByTheirButtonsAndKeys()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            // The alert exists as soon as the call returns, so it is found without running a
            // frame.
            PromptManager.AlertPrompt("Patch applied");
            AlertPrompt alert = Launch.Find<AlertPrompt>();
            Assert.Same(Popups, alert.transform.parent);
            Assert.Equal("Patch applied", alert.promptText.text);
            // Press runs the frame in which Return answers the alert and the alert is destroyed,
            // so the null check right after holds.
            Press(KeyCode.Return);
            Assert.Null(Launch.Find<AlertPrompt>());

            List<bool> answers = new List<bool>();
            // Five prompts are answered one after another, each adding its answer to the list: Y
            // gives true, N false, Return true, NoButton false and YesButton true. That is the
            // expected order in the assertion below.
            PromptManager.YesNoPrompt("Go on?", answers.Add);
            Press(KeyCode.Y);
            PromptManager.YesNoPrompt("Go on?", answers.Add);
            Press(KeyCode.N);
            PromptManager.YesNoPrompt("Go on?", answers.Add);
            Press(KeyCode.Return);
            PromptManager.YesNoPrompt("Go on?", answers.Add);
            Click(Launch.Find<YesNoPrompt>(), "NoButton");
            PromptManager.YesNoPrompt("Go on?", answers.Add);
            Click(Launch.Find<YesNoPrompt>(), "YesButton");
            Assert.Equal(new[] { true, false, true, false, true }, answers);
            Assert.Null(Launch.Find<YesNoPrompt>());

            List<string> entries = new List<string>();
            // The third argument fills the field. Return confirms the typed "Dungeon set",
            // ConfirmButton confirms the untouched "Untitled", and CancelButton hands the callback
            // null, giving the three expected entries.
            PromptManager.InputPrompt("Name the pack", entries.Add, "Untitled");
            TextEntryPrompt entry = Launch.Find<TextEntryPrompt>();
            Assert.Equal("Untitled", entry.textInput.text);
            entry.textInput.text = "Dungeon set";
            Press(KeyCode.Return);
            PromptManager.InputPrompt("Name the pack", entries.Add, "Untitled");
            Click(Launch.Find<TextEntryPrompt>(), "ConfirmButton");
            PromptManager.InputPrompt("Name the pack", entries.Add, "Untitled");
            Click(Launch.Find<TextEntryPrompt>(), "CancelButton");
            Assert.Equal(new[] { "Dungeon set", "Untitled", null }, entries);

            PromptManager.TempPrompt("Saved", 0.2f);
            Assert.Equal("Saved", Launch.Find<TempPrompt>().promptText.text);
            // A 0.2-second prompt must be gone within 200 frames. Until also allows at least 200 ×
            // 25 ms = 5 s of real time, so a slow machine does not fail the test.
            Assert.True(l.Until(() => Launch.Find<TempPrompt>() == null, 200));

            PromptManager.ListPrompt("a\nb");
            Assert.Equal("a\nb", Launch.Find<ListPrompt>().promptText.text);
            Click(Launch.Find<ListPrompt>(), "CloseButton");
            Assert.Null(Launch.Find<ListPrompt>());

            PromptManager.PendingPrompt("Installing", "Please wait");
            PendingPromptClass pending = Launch.Find<PendingPromptClass>();
            // The test waits until the main text is the title followed by a single dot, which the
            // pending prompt adds over the frames that follow.
            Assert.True(l.Until(() => pending.mainText.text == "Installing.", 200));
            // A second pending prompt takes the first one's window away with it.
            PromptManager.PendingPrompt("Patching", "Please wait");
            // Closing after the second call must leave neither the component nor the first
            // prompt's clone (by Unity's "(Clone)" naming) under the popup canvas.
            PromptManager.ClosePendingPrompt();
            Engine.RunFrame();
            Assert.Null(Launch.Find<PendingPromptClass>());
            Assert.Null(Popups.Find("PendingPrompt(Clone)"));

            // A load bar moved by percentage keeps it.
            LoadBar bar = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/LoadbarPrompt") as GameObject, Popups).GetComponent<LoadBar>();
            // With 100 passed to Initialize, a percentage of 0.4 is expected to move the slider to
            // 0.4 × 100 = 40 once a frame has run.
            bar.Initialize(100, "Importing pack");
            bar.SetPercentage(0.4f);
            Engine.RunFrame();
            Assert.Equal(40f, bar.progressBar.value);

            PromptManager.HangPrompt();
            // The hang prompt has no component the test can look for, so it is found by its clone
            // name.
            Assert.NotNull(Popups.Find("PleaseWaitPrompt(Clone)"));
        }
    }

    [Fact]
    public void J41_DontShowAgainAndUnderstoodRules()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            // Closed without the tick: shown again next time; with the tick: saved and never shown again.
            PromptManager.DontShowAgainAlertPrompt("Packs moved", "packsMoved");
            Press(KeyCode.Return);
            // The extra frame gives the prompt's closing a chance to write the config before the
            // check that nothing was saved.
            Engine.RunFrame();
            Assert.Null(Launch.Find<DontShowAgainAlertPrompt>());
            Assert.False(ConfigFileManager.GetVariable("dontshow|packsMoved", false));
            PromptManager.DontShowAgainAlertPrompt("Packs moved", "packsMoved");
            DontShowAgainAlertPrompt dont = Launch.Find<DontShowAgainAlertPrompt>();
            // The toggle is set directly, then OKButton closes the prompt; the frame after it lets
            // the saved flag reach the config.
            dont.dontShowAgainToggle.isOn = true;
            Click(dont, "OKButton");
            Engine.RunFrame();
            Assert.True(ConfigFileManager.GetVariable("dontshow|packsMoved", false));
            PromptManager.DontShowAgainAlertPrompt("Packs moved", "packsMoved");
            // With the flag saved, the call shows nothing at all.
            Assert.Null(Launch.Find<DontShowAgainAlertPrompt>());

            // The update prompt: Enter does nothing until "I understand" is ticked.
            List<bool> answers = new List<bool>();
            PromptManager.IUnderstandUpdatePrompt("This update resets your maps", "Update", answers.Add);
            IUnderstandPrompt understand = Launch.Find<IUnderstandPrompt>();
            // The update variant is told apart by its clone name. The confirm button takes its
            // label from the second argument and starts out disabled.
            Assert.Equal("IUnderstandPromptUpdate(Clone)", understand.name);
            Assert.Equal("Update", understand.confirmButton.Text);
            Assert.False(understand.confirmButton.interactable);
            // Return before the tick neither answers nor closes the prompt, so the answers list
            // stays empty.
            Press(KeyCode.Return);
            Assert.Empty(answers);
            // Setting isOn raises the toggle's onValueChanged, which is what enables the confirm
            // button.
            understand.transform.Find("UnderstoodToggle").GetComponent<Toggle>().isOn = true;
            Assert.True(understand.confirmButton.interactable);
            Press(KeyCode.Return);
            Assert.Equal(new[] { true }, answers);
            Assert.Null(Launch.Find<IUnderstandPrompt>());
            PromptManager.IUnderstandPrompt("Delete all?", "Delete", answers.Add);
            // CancelButton answers false, appended after the earlier true.
            Click(Launch.Find<IUnderstandPrompt>(), "CancelButton");
            Assert.Equal(new[] { true, false }, answers);

            // A link at the first character: its own characters alone take the link colour.
            Input.mousePosition = new Vector3(-1000, -1000, 0);
            string linked = "<link=https://launcher.example/help>Help</link>, then more";
            PromptManager.AlertPrompt(linked);
            PromptManager.DontShowAgainAlertPrompt(linked, "linkFirst");
            // A null callback must be accepted; this prompt is later answered through AnswerPrompt
            // directly.
            PromptManager.IUnderstandPrompt(linked, "OK", null);
            Engine.RunFrame();
            foreach (DrasavoText text in new[] { Launch.Find<AlertPrompt>().promptText, Launch.Find<DontShowAgainAlertPrompt>().promptText, Launch.Find<IUnderstandPrompt>().promptText })
            {
                // TextMeshPro keeps four vertex colours for each visible character, so vertex 0
                // and vertex 15 belong to characters 0 and 3 (the "H" and the "p" of "Help"),
                // while vertex 16 belongs to character 4, the comma after the link. Only the first
                // two must take UILightColor.
                Color32[] colours = text.textInfo.meshInfo[0].colors32;
                Assert.Equal(new[] { true, true, false }, new[] { 0, 15, 16 }.Select(v => colours[v].Equals(UISettings.UILightColor)));
            }
            // Return answers the prompts that take it. The prompt that needs its tick is answered
            // directly with false, and a frame clears it.
            Press(KeyCode.Return);
            Launch.Find<IUnderstandPrompt>().AnswerPrompt(false);
            Engine.RunFrame();

            // A link in a prompt opens the browser when clicked.
            PromptManager.AlertPrompt("Read <link=https://launcher.example/help>the help</link>");
            AlertPrompt alert = Launch.Find<AlertPrompt>();
            // The mouse is moved onto the text and a frame runs, so that the click below lands on
            // the linked words.
            Input.mousePosition = alert.promptText.transform.position;
            Engine.RunFrame();
            // Console output is captured because the only sign of opening the browser is the
            // "[OpenURL]" line.
            string printed = Printed(() => alert.OnPointerClick(Pointer()));
            Assert.Contains("[OpenURL] https://launcher.example/help", printed);

            // The launcher update prompt: N closes it, Y goes on to the browser prompt of its link.
            PromptManager.MacUpdatePrompt();
            // N closes the update prompt without opening anything; Y replaces it with a yes/no
            // prompt whose text holds the download link.
            Press(KeyCode.N);
            Assert.Null(Launch.Find<MacUpdatePrompt>());
            Assert.Null(Launch.Find<YesNoPrompt>());
            PromptManager.MacUpdatePrompt();
            Press(KeyCode.Y);
            Assert.Null(Launch.Find<MacUpdatePrompt>());
            Assert.Contains("https://launcher.example/download", Launch.Find<YesNoPrompt>().promptText.text);
        }
    }

    [Fact]
    public void J42_LanguageFromTheTableIsSavedAndRetranslates()
    {
        // A table of the test's own, read through the code's loading path (the Resources folder).
        string table = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Languages", "Localisation.txt");
        string real = File.ReadAllText(table);
        try
        {
            // Tab-separated rows: the header names the languages, and each later row maps an
            // English key to its translation. "Close" has an empty second cell.
            File.WriteAllText(table, "English\tHungarian\nMute audio\t(hu) Mute audio\nClose\t\n");
            using (Launch l = new Launch())
            {
                l.Start();
                LanguageSettingsPanel panel = OpenSettings<LanguageSettingsPanel>();
                // The support link's address is one of the values that change with the language.
                OpenURL support = GameObject.Find("SupportLink").GetComponent<OpenURL>();
                // The label is given the English key; the language change below must retranslate
                // it in place.
                DrasavoText label = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/DrasavoText"), panel.transform) as GameObject).GetComponent<DrasavoText>();
                label.Text = "Mute audio";
                Engine.RunFrame();
                // The dropdown options come from the table's header, and index 0 (English) is
                // chosen on a first run.
                Assert.Equal(new[] { "English", "Hungarian" }, panel.languageDropdown.options.Select(o => o.text));
                Assert.Equal(0, panel.languageDropdown.value);
                Assert.Equal("Mute audio", label.text);
                Assert.Equal("mailto:support@launcher.example", support.url);

                List<string> heard = new List<string>();
                // The subscription is made after Start, so only the change below is heard. The
                // handler lives in a static event, which is reset when Restart clears static
                // fields.
                LocalisationManager.OnLanguageChanged += heard.Add;
                // Setting the dropdown's value raises its onValueChanged at once, so the event,
                // the config and the retranslation are all checked without a frame.
                panel.languageDropdown.value = 1;
                Assert.Equal(new[] { "Hungarian" }, heard);
                Assert.Equal("Hungarian", Config("Language"));
                Assert.Equal("(hu) Mute audio", label.text);
                Assert.Equal("mailto:support-hu@launcher.example", support.url);
                // An empty cell and an unknown key stay as the English key.
                Assert.Equal("Close", LocalisationManager.Translation("Close"));
                Assert.Equal("Not in the table", LocalisationManager.Translation("Not in the table"));

                // After a restart the language is read back from the "Language" config key; the
                // dropdown shows index 1 again.
                l.Restart();
                Assert.Equal("(hu) Mute audio", LocalisationManager.Translation("Mute audio"));
                Assert.Equal(1, OpenSettings<LanguageSettingsPanel>().languageDropdown.value);

                // Without a table everything stays in English.
                File.Delete(table);
                l.Restart();
                Assert.Equal("Mute audio", LocalisationManager.Translation("Mute audio"));
                Assert.Empty(OpenSettings<LanguageSettingsPanel>().languageDropdown.options);
            }
        }
        finally
        {
            File.WriteAllText(table, real);
        }
    }

    /// <summary>
    /// A subclass of the singleton used only to check that Instance is made again after its object
    /// is destroyed.
    /// </summary>
    public class SharedProbe : Singleton<SharedProbe>
    {
    }

    [Fact]
    public void J43_UISizeScalesTextAndWidgets()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            VideoSettingsPanel video = OpenSettings<VideoSettingsPanel>();
            DrasavoDropdown size = video.transform.Find("UISize").GetComponent<DrasavoDropdown>();
            DrasavoText text = GameObject.Find("WelcomeText").GetComponent<DrasavoText>();
            // Index 2 is the size a first run starts with.
            Assert.Equal(2, size.value);

            // Index 0 sets UIPercentage to 100/150. Every text size is the index-2 size times 2/3,
            // rounded down: 250 gives 166, 72 gives 48, 60 gives 40 and 48 gives 32. The
            // dropdown's own scale follows the same factor.
            size.value = 0;
            Assert.Equal(100f / 150f, UISettings.UIPercentage);
            Assert.Equal(new[] { 166, 48, 40, 32 }, new[] { UISettings.textSizeFolder, UISettings.textSizeLarge, UISettings.textSizeMedium, UISettings.textSizeSmall });
            Assert.Equal("0", Config("UISize"));
            Assert.Equal(48f, text.fontSize);
            Assert.Equal(100f / 150f, size.transform.localScale.x, 4);
            // The saved 100% is applied at the next start, before Settings is opened.
            l.Restart();
            text = GameObject.Find("WelcomeText").GetComponent<DrasavoText>();
            Assert.Equal(48f, text.fontSize);
            Assert.Equal(100f / 150f, UISettings.UIPercentage);
            video = OpenSettings<VideoSettingsPanel>();
            size = video.transform.Find("UISize").GetComponent<DrasavoDropdown>();
            Assert.Equal(0, size.value);
            Assert.Equal(48f, text.fontSize);
            Assert.Equal(new[] { 166, 48, 40, 32 }, new[] { UISettings.textSizeFolder, UISettings.textSizeLarge, UISettings.textSizeMedium, UISettings.textSizeSmall });

            // Widgets that start at a size other than 100% keep it; a panel destroyed before a change is let go.
            Assert.Equal(200f / 3f, ((RectTransform)Launch.Find<Login>().userName.transform).sizeDelta.x, 3);
            GameObject widgets = new GameObject("Widgets", typeof(RectTransform));
            // The container is made inactive so the widgets' start-up code runs only when it is
            // activated below, after spacings, sizes and the handle have been set.
            widgets.SetActive(false);
            // Every widget gets a 300 × 30 rect under the given parent.
            T Widget<T>(Transform parent) where T : Component
            {
                GameObject go = new GameObject(typeof(T).Name, typeof(RectTransform));
                go.transform.SetParent(parent, false);
                ((RectTransform)go.transform).sizeDelta = new Vector2(300, 30);
                return go.AddComponent<T>();
            }
            DrasavoVerticalLayoutGroup vertical = Widget<DrasavoVerticalLayoutGroup>(widgets.transform);
            DrasavoHorizontalLayoutGroup horizontal = Widget<DrasavoHorizontalLayoutGroup>(widgets.transform);
            DrasavoGridLayout grid = Widget<DrasavoGridLayout>(widgets.transform);
            // The spacings of 30 and the 300-wide widths are expected back as 30 × 2/3 = 20 and
            // 300 × 2/3 = 200.
            vertical.spacing = horizontal.spacing = 30;
            grid.spacing = new Vector2(30, 30);
            DrasavoScrollbar bar = Widget<DrasavoScrollbar>(widgets.transform);
            bar.handleRect = Widget<RectTransform>(bar.transform);
            Widget<Image>(bar.handleRect);
            ResizeablePanel panel = Widget<ResizeablePanel>(widgets.transform);
            DrasavoUIRawImage raw = Widget<DrasavoUIRawImage>(widgets.transform);
            widgets.SetActive(true);
            Engine.RunFrame();
            float[] sizes = { vertical.spacing, horizontal.spacing, grid.spacing.x, ((RectTransform)bar.transform).sizeDelta.y, bar.handleRect.sizeDelta.y, ((RectTransform)panel.transform).sizeDelta.x, raw.rectTransform.sizeDelta.x };
            Assert.Equal(new[] { 20.0, 20.0, 20.0, 20.0, 200.0, 200.0, 200.0 }, sizes.Select(s => Math.Round(s, 3)));
            // The panel is destroyed before the size change below, which must still go through
            // without an error.
            UnityEngine.Object.Destroy(panel.gameObject);
            // A shared instance destroyed before the launcher quits is found or made again.
            UnityEngine.Object.Destroy(SharedProbe.Instance.gameObject);
            Engine.RunFrame();
            Assert.NotNull(SharedProbe.Instance);

            // Back at index 2 the sizes return to 250, 72, 60 and 48, and the dropdown's scale to
            // 1.
            size.value = 2;
            Assert.Equal(new[] { 250, 72, 60, 48 }, new[] { UISettings.textSizeFolder, UISettings.textSizeLarge, UISettings.textSizeMedium, UISettings.textSizeSmall });
            Assert.Equal(72f, text.fontSize);
            Assert.Equal(1f, size.transform.localScale.x);
            // A size that is not offered counts as the largest.
            video.SetUISize(7);
            Assert.Equal(1f, UISettings.UIPercentage);
        }
    }

    [Fact]
    public void J44_ResolutionFullScreenAndWindowSize()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            // First run: full-screen window at the display's size, 30 fps; no stored size to restore.
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(0, QualitySettings.vSyncCount);
            Assert.Equal(new Vector2(1920, 1080), new Vector2(Screen.width, Screen.height));
            Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
            // The PlayerPrefs flag marks that the first full-screen launch has happened.
            Assert.Equal(1, PlayerPrefs.GetInt("HasLaunchedFullscreen"));

            VideoSettingsPanel video = OpenSettings<VideoSettingsPanel>();
            TMP_Dropdown sizes = video.transform.Find("Resolutions").GetComponent<TMP_Dropdown>();
            TMP_Dropdown mode = video.transform.Find("Fullscreen").GetComponent<TMP_Dropdown>();
            // The dropdown offers these seven sizes, and its caption shows the current one.
            Assert.Equal(new[] { "1280 x 720", "1280 x 800", "1366 x 768", "1440 x 900", "1600 x 900", "1680 x 1050", "1920 x 1080" }, sizes.options.Select(o => o.text));
            Assert.Equal("1920 x 1080", sizes.captionText.text);

            // Mode index 0 is full screen; size index 4 is "1600 x 900". Both the window and the
            // MainScreen config keys follow at once, with "0" saved for full screen.
            mode.value = 0;
            sizes.value = 4;
            Assert.Equal(new Vector2(1600, 900), new Vector2(Screen.width, Screen.height));
            Assert.True(Screen.fullScreen);
            Assert.Equal(new[] { "1600", "900", "0" }, new[] { Config("MainScreenX"), Config("MainScreenY"), Config("MainScreenFullscreen") });
            // Mode index 1 is windowed and is saved as "1".
            mode.value = 1;
            Assert.False(Screen.fullScreen);
            Assert.Equal("1", Config("MainScreenFullscreen"));

            // The window size is kept at quit and restored at the next start, not full-screen again.
            Click("QuitButton");
            Assert.True(Engine.HasQuit);
            Assert.Equal(1600f / 1920f, ConfigFileManager.GetVariable("ScreenSizeXPercent", 0f), 4);
            l.Restart();
            Assert.Equal(new Vector2(1600, 900), new Vector2(Screen.width, Screen.height));
        }
    }

    [Fact]
    public void J46_RightClickMenusAndSubmenus()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            List<string> heard = new List<string>();
            // The static event passes each pressed entry, and its Command is recorded in order.
            RightClickButton2.OnButtonPressed += p => heard.Add(p.Command);
            ToolkitSettings product = Launch.Find<ToolkitSettings>();
            Input.mousePosition = new Vector3(300, 400, 0);
            // The product is clicked twice, yet Assert.Single must find only one menu, placed
            // under the popup canvas at the mouse position.
            Click(product, null);
            Click(product, null);
            RightClickMenu2 menu = Launch.Find<RightClickMenu2>();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<RightClickMenu2>());
            Assert.Same(Popups, menu.transform.parent);
            Assert.Equal(new Vector3(300, 400, 0), menu.transform.position);
            // Entries are listed by button text, and dividers by their clone name.
            Assert.Equal(new[] { "Uninstall", "Repair", "RightClickDivider(Clone)", "Go to folder", "RightClickDivider(Clone)", "Close" },
                menu.buttonList.Cast<Transform>().Select(t => t.GetComponent<TextButton>() ? t.GetComponent<TextButton>().Text : t.name));

            // A choice is heard by its owner (the uninstall question) and closes the menu.
            Click(menu.buttonList.GetChild(0), null);
            Engine.RunFrame();
            Assert.Equal(new[] { "uninstallMastersToolkit" }, heard);
            Assert.Equal("Are you sure you want to uninstall Master's Toolkit?", Launch.Find<YesNoPrompt>().promptText.text);
            Press(KeyCode.N);
            Assert.Null(Launch.Find<RightClickMenu2>());
            Assert.False(RightClickMenu2.rightClickMenuOpen);

            // Escape closes; a click inside keeps it; a click outside closes it.
            Click(product, null);
            Press(KeyCode.Escape);
            Engine.RunFrame();
            Assert.Null(Launch.Find<RightClickMenu2>());
            Click(product, null);
            // Real time and eight frames pass after opening, before the mouse tests inside and
            // outside the menu.
            System.Threading.Thread.Sleep(150);
            Engine.RunFrames(8);
            menu = Launch.Find<RightClickMenu2>();
            Input.mousePosition = menu.transform.position;
            // A Mouse0 press over the menu's own position keeps it open; one at (1500, 100) closes
            // it.
            Press(KeyCode.Mouse0);
            Engine.RunFrame();
            Assert.NotNull(Launch.Find<RightClickMenu2>());
            Input.mousePosition = new Vector3(1500, 100, 0);
            Press(KeyCode.Mouse0);
            Engine.RunFrame();
            Assert.Null(Launch.Find<RightClickMenu2>());

            // A generic menu: only a right click opens it; "/" makes a sub-menu, "DIVIDER" a line.
            GenericRightClick icon = new GameObject("MapIcon", typeof(RectTransform)).AddComponent<GenericRightClick>();
            icon.AddRightClickProperty("Rename", new RightClickProperty("rename"));
            icon.AddRightClickProperty("DIVIDER", null);
            // "Export" has no property of its own; the two "Export/" paths become its sub-menu.
            // The top menu therefore has three children: Rename, a divider and Export.
            icon.AddRightClickProperty("Export", null);
            icon.AddRightClickProperty("Export/As PNG", new RightClickProperty("png"));
            icon.AddRightClickProperty("Export/As JPG", new RightClickProperty("jpg"));
            icon.OnPointerClick(Pointer());
            Assert.Null(Launch.Find<RightClickMenu2>());
            icon.OnPointerClick(Pointer(PointerEventData.InputButton.Right));
            Engine.RunFrame();
            menu = Launch.Find<RightClickMenu2>();
            Assert.Equal(3, menu.buttonList.childCount);
            RightClickButton2 export = menu.buttonList.GetChild(2).GetComponent<RightClickButton2>();
            Assert.True(export.subOptionsButton.activeSelf);
            Assert.False(menu.buttonList.GetChild(0).GetComponent<RightClickButton2>().subOptionsButton.activeSelf);
            // Hovering Export opens its sub-menu as a child of that button.
            export.OnPointerEnter(Pointer());
            Engine.RunFrame();
            RightClickMenu2 sub = export.GetComponentInChildren<RightClickMenu2>();
            Assert.Equal(new[] { "As PNG", "As JPG" }, sub.buttonList.Cast<Transform>().Select(t => t.GetComponent<TextButton>().Text));
            // Child 1 is "As JPG". Its command "jpg" is heard, and the whole menu closes, sub-menu
            // included.
            Click(sub.buttonList.GetChild(1), null);
            Engine.RunFrame();
            Assert.Equal("jpg", heard.Last());
            Assert.Null(Launch.Find<RightClickMenu2>());
        }
    }

    [Fact]
    public void J47_TooltipFollowsTheMouseAndGoesOnExit()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            // The mute button's tooltip is used; the launcher starts muted, so its text is "Unmute
            // audio".
            TooltipTextObject tip = Launch.Find<GlobalMuteButton>().GetComponent<TooltipTextObject>();
            Input.mousePosition = new Vector3(500, 300, 0);
            tip.OnPointerEnter(Pointer());
            // Two enters must still leave a single box on the popup canvas.
            tip.OnPointerEnter(Pointer());
            TooltipText box = Launch.Find<TooltipText>();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<TooltipText>());
            Assert.Same(Popups, box.transform.parent);
            Assert.Equal("Unmute audio", box.myText.text);
            // After two frames the mouse moves to (600, 350) and the box follows with an offset of
            // +20, −20, to (620, 330).
            Engine.RunFrames(2);
            Input.mousePosition = new Vector3(600, 350, 0);
            Engine.RunFrame();
            Assert.Equal(new Vector3(620, 330, 0), box.transform.position);
            tip.OnPointerExit(Pointer());
            Engine.RunFrame();
            Assert.Null(Launch.Find<TooltipText>());

            // "\n" in the text is a new line; the box goes when its object is hidden.
            tip.highlightText = "Line one\\nLine two";
            tip.OnPointerEnter(Pointer());
            box = Launch.Find<TooltipText>();
            Assert.Equal("Line one\nLine two", box.myText.text);
            Assert.Same(box.multiLineSprite, box.GetComponent<Image>().sprite);
            // Hiding the object that owns the tooltip removes the box within a frame, with no exit
            // event.
            tip.gameObject.SetActive(false);
            Engine.RunFrame();
            Assert.Null(Launch.Find<TooltipText>());

            // A text button whose text is cut gets a tooltip holding the whole text.
            GameObject button = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/DrasavoTextButton"), GameObject.Find("MainMenu").transform) as GameObject;
            ((RectTransform)button.transform).sizeDelta = new Vector2(400, 80);
            button.GetComponent<TextButton>().Text = "Short";
            Engine.RunFrames(3);
            Assert.Null(button.GetComponent<TooltipTextObject>());
            button.GetComponent<TextButton>().Text = "A label far too long for its button";
            Engine.RunFrames(3);
            // Once the text is cut, a tooltip component is added, holding the full label.
            Assert.Equal("A label far too long for its button", button.GetComponent<TooltipTextObject>().highlightText);
        }
    }

    [Fact]
    public void J48_LinkAsksThenLogsThenOpens()
    {
        string path = Environment.GetEnvironmentVariable("PATH");
        // A folder of executables three levels above the binaries is put in front of PATH, using
        // ':' as the separator. PATH is put back in the finally block.
        Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/bin")) + ":" + path);
        try
        {
            using (Launch l = new Launch())
            {
                l.Start();
                // The support link sits on the object that carries SetHungarianEmail.
                OpenURL support = OpenSettings<SetHungarianEmail>().GetComponent<OpenURL>();
                string log = Path.Combine(l.Content, "analytics.log");
                // The click only asks; N must print no "[OpenURL]" line.
                Click(support, null);
                Assert.Equal("This will open your browser and proceed to:\nmailto:support@launcher.example\nWould you like to continue?", Launch.Find<YesNoPrompt>().promptText.text);
                Assert.DoesNotContain("[OpenURL]", Printed(() => Press(KeyCode.N)));

                Click(support, null);
                Assert.Contains("[OpenURL] mailto:support@launcher.example", Printed(() => Press(KeyCode.Y)));
                // After Y, the click is logged to the analytics file in the content folder as a
                // URL-encoded event. The wait allows 600 frames and at least 600 × 25 ms = 15 s,
                // and exactly one line may carry the link.
                Assert.True(l.Until(() => File.Exists(log) && File.ReadAllText(log).Contains("eventtype=URL%20click"), 600));
                Assert.Single(File.ReadAllLines(log), s => s.Contains("eventvalue=mailto%3Asupport%40launcher.example"));

                // No address: no question.
                new GameObject("NoLink").AddComponent<OpenURL>().GoToURL();
                Assert.Null(Launch.Find<YesNoPrompt>());
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [Fact]
    public void J49_SoundsVolumeAndMuteFollowTheConfig()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            UISoundManager sounds = Launch.Find<UISoundManager>();
            GlobalMuteButton mute = Launch.Find<GlobalMuteButton>();
            // Muted until the user says otherwise.
            Assert.Equal("Unmute audio", mute.GetComponent<TooltipTextObject>().highlightText);
            // Muted at start: PlaySound adds no AudioSource.
            Assert.Same(mute.mutedSprite, mute.GetComponent<DrasavoUIImage>().sprite);
            UISoundManager.PlaySound(UISoundManager.SoundType.Click, 0);
            Assert.Null(sounds.GetComponent<AudioSource>());

            // The click unmutes, updates the icon and tooltip, and saves "False".
            Click(mute, null);
            Assert.Equal("Mute audio", mute.GetComponent<TooltipTextObject>().highlightText);
            Assert.Same(mute.unmutedSprite, mute.GetComponent<DrasavoUIImage>().sprite);
            Assert.Equal("False", Config("UIMuted"));
            // A sound at x = Screen.width pans to 0.75, and one at x = 0 (below) pans to −0.75.
            // Pitch and volume are used as passed.
            UISoundManager.PlaySound(UISoundManager.SoundType.PingQ, Screen.width, 1.5f, 0.5f);
            AudioSource played = sounds.GetComponent<AudioSource>();
            Assert.Equal("PingQ", played.clip.name);
            Assert.True(played.isPlaying);
            Assert.Equal(new[] { 0.75f, 1.5f, 0.5f }, new[] { played.panStereo, played.pitch, played.volume });
            // After three frames the finished sound's AudioSource has been removed again.
            Engine.RunFrames(3);
            Assert.Null(sounds.GetComponent<AudioSource>());

            AudioSettingsPanel audio = OpenSettings<AudioSettingsPanel>();
            // The slider saves "0.4", and sounds played without a volume then use it.
            audio.UIVolumeSlider.value = 0.4f;
            Assert.Equal("0.4", Config("UIVolume"));
            UISoundManager.PlaySound(UISoundManager.SoundType.Click, 0);
            Assert.Equal(new[] { "Click" }, sounds.GetComponents<AudioSource>().Select(a => a.clip.name));
            Assert.Equal(new[] { -0.75f, 0.4f }, new[] { sounds.GetComponent<AudioSource>().panStereo, sounds.GetComponent<AudioSource>().volume });
            Engine.RunFrames(3);

            // Out of focus, or volume 0 (which mutes): silent.
            Engine.SetFocus(false);
            UISoundManager.PlaySound(UISoundManager.SoundType.Click, 0);
            Assert.Null(sounds.GetComponent<AudioSource>());
            Engine.SetFocus(true);
            // Volume 0 also mutes: it saves "True" and puts the tooltip back to "Unmute audio".
            audio.UIVolumeSlider.value = 0f;
            Assert.Equal("True", Config("UIMuted"));
            Assert.Equal("Unmute audio", mute.GetComponent<TooltipTextObject>().highlightText);
            UISoundManager.PlaySound(UISoundManager.SoundType.Click, 0);
            Assert.Null(sounds.GetComponent<AudioSource>());

            // A volume kept in PlayerPrefs by an older launcher moves into the config.
            PlayerPrefs.SetFloat("UIVolume", 0.3f);
            PlayerPrefs.Save();
            l.Restart();
            Assert.Equal("0.3", Config("UIVolume"));
            Assert.False(PlayerPrefs.HasKey("UIVolume"));
            // ToggleMute flips the saved "True" to "False", and the next start keeps sound on.
            UISoundManager.ToggleMute();
            Assert.Equal("False", Config("UIMuted"));
            // Unmuted before, unmuted at the next start.
            l.Restart();
            UISoundManager.PlaySound(UISoundManager.SoundType.Click, 0);
            Assert.NotNull(Launch.Find<UISoundManager>().GetComponent<AudioSource>());
        }
    }

    [Fact]
    public void J50_BackersListedOnePerNameUntranslated()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            KSBackerText credits = new GameObject("Credits", typeof(RectTransform)).AddComponent<KSBackerText>();
            // Names are split on commas and trimmed, so "Bo Sample " becomes "Bo Sample".
            credits.backers = new TextAsset("Ann Example, Bo Sample ,Close");
            credits.transform.SetParent(GameObject.Find("MainMenu").transform, false);
            // Four frames let the list build its text children.
            Engine.RunFrames(4);
            DrasavoText[] names = credits.GetComponentsInChildren<DrasavoText>();
            Assert.Equal(new[] { "Ann Example", "Bo Sample", "Close" }, names.Select(t => t.text));
            // "Close" stays as written even though it is a table key, and every name uses
            // textSizeSmall.
            Assert.All(names, t => Assert.False(t.isTranslated));
            Assert.All(names, t => Assert.Equal(UISettings.textSizeSmall, (int)t.fontSize));
        }
    }

    [Fact]
    public void J51_NotificationWigglesUntilStopped()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            NewPackPrompt marker = Launch.Find<NewPackPrompt>();
            AudioSource sound = marker.GetComponent<AudioSource>();
            Assert.False(sound.isPlaying);
            // The marker must start to rotate within 120 frames, with its sound and wave showing.
            Assert.True(l.Until(() => marker.transform.localEulerAngles.z != 0, 120));
            Assert.True(sound.isPlaying);
            Assert.True(marker.wave.gameObject.activeSelf);
            // The next wiggle is silent: the sound plays once.
            Assert.True(l.Until(() => !marker.wave.gameObject.activeSelf, 200));
            Assert.True(l.Until(() => marker.wave.gameObject.activeSelf, 200));
            Assert.False(sound.isPlaying);
            // Hovering in and out hides the marker, saves "True", and keeps it away at the next
            // start.
            marker.OnPointerEnter(Pointer());
            marker.OnPointerExit(Pointer());
            Assert.False(marker.gameObject.activeSelf);
            Assert.Equal("True", Config("ContentPacksNotification"));
            l.Restart();
            Assert.Null(Launch.Find<NewPackPrompt>());
        }
    }

    [Fact]
    public void J52_UpdatesBadgeCountsAvailableUpdates()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            NotificationsButton badge = Launch.Find<NotificationsButton>();
            UpdateAll all = Launch.Find<UpdateAll>();
            // The frame lets the badge read the update list before the first checks.
            Engine.RunFrame();
            Assert.Equal("No updates available", badge.myTextObject.highlightText);
            Assert.Equal("0", badge.myNumberText.text);
            Assert.False(all.updateNoCounter.activeSelf);
            Assert.False(all.updateButton.enabled);

            // What the patch check leaves: two products with a new version, one up to date.
            UpdateManager.availableUpdates["MastersToolkit"] = "1.2";
            UpdateManager.availableUpdates["MTTouchClient"] = "0.9";
            // An empty version counts as up to date, so two of the three entries count.
            UpdateManager.availableUpdates["MastersToolkitTest"] = "";
            Engine.RunFrame();
            Assert.Equal("2 updates available!", badge.myTextObject.highlightText);
            Assert.Equal("2", badge.myNumberText.text);
            Assert.True(all.updateNoCounter.activeSelf);
            Assert.True(all.updateButton.enabled);
            Assert.Equal("2", all.updateCount.text);
            // While the launcher's own update is queued the update-all button stays hidden.
            UpdateManager.softwareQueue.Add("LauncherPatcher");
            Engine.RunFrame();
            Assert.False(all.updateNoCounter.activeSelf);
        }
    }

    [Fact]
    public void J53_ButtonGroupsTabsAndSelection()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            // One tab of the main menu at a time; a second click closes it.
            Click("SettingsTabButton");
            GameObject settings = Launch.Find<VideoSettingsPanel>().transform.parent.gameObject;
            // Opening the patch notes hides the settings tab; a second click on the same button
            // hides the notes.
            Click("PatchNotesButton");
            Assert.False(settings.activeSelf);
            GameObject notes = Launch.Find<PatchNotesUI>().gameObject;
            Click("PatchNotesButton");
            Assert.False(notes.activeSelf);

            Transform holder = GameObject.Find("MainMenu").transform;
            // Each button is named after its text, so both can be used to find it.
            Func<string, TextButton> textButton = name =>
            {
                GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/DrasavoTextButton"), holder) as GameObject;
                go.name = name;
                go.GetComponent<TextButton>().Text = name;
                return go.GetComponent<TextButton>();
            };

            // A button group: one selected at a time, a second click deselects; other groups untouched.
            TextButton[] group = new[] { textButton("A"), textButton("B"), textButton("C") };
            foreach (TextButton b in group)
            {
                // A and B share the "Tools" group; C is alone in "Other".
                b.gameObject.AddComponent<MultiMenuHighlight>().SetButtonGroup(b.name == "C" ? "Other" : "Tools");
            }
            Engine.RunFrame();
            // C, A and B are clicked in that order. B takes A's selection in the shared group,
            // while C stays selected, giving false, true, true. The selected B turns
            // UISelectedColor and shows its text in brackets.
            group[2].onClick.Invoke();
            group[0].onClick.Invoke();
            group[1].onClick.Invoke();
            Assert.Equal(new[] { false, true, true }, group.Select(b => b.GetComponent<MultiMenuHighlight>().Selected));
            Assert.Equal((Color)UISettings.UISelectedColor, group[1].targetGraphic.color);
            Assert.Equal("[B]", group[1].textComponent.text);
            group[1].onClick.Invoke();
            Assert.False(group[1].GetComponent<MultiMenuHighlight>().Selected);

            // Toggle, hover reveal and hover activation.
            ToggleObject toggle = holder.gameObject.AddComponent<ToggleObject>();
            toggle.toggleObj = group[2].gameObject;
            // Toggle flips the target's active state, so the visible C becomes hidden.
            toggle.Toggle();
            Assert.False(group[2].gameObject.activeSelf);
            RevealOnHover reveal = group[0].gameObject.AddComponent<RevealOnHover>();
            reveal.initialAlpha = 0.2f;
            reveal.finalAlpha = 1f;
            HoverActivation hover = group[1].gameObject.AddComponent<HoverActivation>();
            hover.g = group[2].gameObject;
            // The frame lets RevealOnHover apply its initial alpha of 0.2 before the hover checks.
            Engine.RunFrame();
            Assert.Equal(0.2f, group[0].targetGraphic.color.a, 3);
            reveal.OnPointerEnter(Pointer());
            Assert.Equal(1f, group[0].targetGraphic.color.a, 3);
            reveal.OnPointerExit(Pointer());
            Assert.Equal(0.2f, group[0].targetGraphic.color.a, 3);
            hover.OnPointerEnter(Pointer());
            Assert.True(group[2].gameObject.activeSelf);
            hover.OnPointerExit(Pointer());
            // After exit the hover target is hidden again, though not at once; the test allows up
            // to 120 frames.
            Assert.True(l.Until(() => !group[2].gameObject.activeSelf, 120));

            // Icon selection: click, Shift range, Ctrl toggle, double click, right click ignored, Escape clears.
            Transform icons = new GameObject("Icons", typeof(RectTransform)).transform;
            icons.SetParent(holder, false);
            // Four icons share the "Maps" selection group.
            MultiSelectable[] icon = Enumerable.Range(0, 4).Select(i =>
            {
                TextButton b = textButton("Icon" + i);
                b.transform.SetParent(icons, false);
                MultiSelectable m = b.gameObject.AddComponent<MultiSelectable>();
                m.Initialize("Maps");
                return m;
            }).ToArray();
            Engine.RunFrame();
            Func<int[]> selected = () => Enumerable.Range(0, 4).Where(i => icon[i].IsSelected).ToArray();
            // A click on 0, then a Shift click on 2, selects the range 0 to 2; a Ctrl click on 1
            // takes it out.
            icon[0].OnPointerClick(Pointer());
            Input.PressKey(KeyCode.LeftShift);
            Engine.RunFrame();
            icon[2].OnPointerClick(Pointer());
            Assert.Equal(new[] { 0, 1, 2 }, selected());
            Input.PressKey(KeyCode.LeftControl);
            Engine.RunFrame();
            icon[1].OnPointerClick(Pointer());
            Assert.Equal(new[] { 0, 2 }, selected());
            // The right click changes nothing. After the double click on 0, only icon 2 is
            // expected selected, and FileSelection.SelectedContent holds the same.
            icon[3].OnPointerClick(Pointer(PointerEventData.InputButton.Right));
            icon[0].OnPointerClick(Pointer(clicks: 2));
            Assert.Equal(new[] { 2 }, selected());
            Assert.Equal(new[] { icon[2] }, FileSelection.SelectedContent);
            // Escape clears both the icons' own state and the shared selected content.
            Press(KeyCode.Escape);
            Assert.Empty(selected());
            Assert.Empty(FileSelection.SelectedContent);
        }
    }
}
