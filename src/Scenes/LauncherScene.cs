// The launcher scene written as code: Unity keeps it as a scene asset. Build() creates its GameObjects,
// adds the project's components and sets the references and button listeners they read. Nothing is drawn,
// so only what the scripts use is here. Awake runs when a component lands on an active object, so the
// managers come first in the order their Awake needs, and the views are wired while inactive and then
// switched on.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using static PrefabParts;

/// <summary>
/// Every object is created on a new root or under one built here, and the components get their
/// references directly. The only things looked up are the PopupCanvas and Launcher tags. The
/// helpers below each return the component they made, so Build can keep wiring it.
/// </summary>
public static class LauncherScene
{
    /// <summary>
    /// These opaque colours mark the trial section's active and inactive states.
    /// </summary>
    static readonly Color32 Green = new Color32(0x26, 0x8d, 0x4f, 0xff);
    static readonly Color32 Red = new Color32(0xc8, 0x1f, 0x10, 0xff);

    public static void Build()
    {
        // The saved colours, text sizes and UI size hold from the first frame, not only once Settings opens.
        UISettings.LoadSettings();
        UISettings.SetUISize(UISettings.UISize);

        // Input and the popup canvas, which PromptManager finds in Awake.
        GameObject eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        // The EventSystem needs an input module on the same object to turn input into UI events,
        // and this custom module is that module.
        eventSystem.AddComponent<CustomStandaloneInputModule>();

        GameObject popupCanvas = Obj("PopupCanvas", null);
        // RightClickMenu2 finds this canvas by tag to scale menu sizes and to raycast clicks
        // through its GraphicRaycaster. So the tag and the raycaster must both exist before any
        // menu opens.
        popupCanvas.tag = "PopupCanvas";
        popupCanvas.AddComponent<Canvas>();
        popupCanvas.AddComponent<GraphicRaycaster>();
        ((RectTransform)popupCanvas.transform).sizeDelta = new Vector2(1920, 1080);

        // Managers, in the order their Awake needs (Launcher.Awake: InstallLocationManager,
        // ThreadDispatcher and DrasavoLogger; PackAuthManager must hear the restored login).
        Manager<ThreadDispatcher>();
        Manager<InstallLocationManager>();
        DrasavoLogger logger = Manager<DrasavoLogger>();
        Manager<LocalisationManager>();
        UISoundManager sounds = Manager<UISoundManager>();
        // The clip list is replaced, not appended to, and then filled in this fixed order. Each
        // entry is a one-sample clip from BlankClip, named for its sound.
        sounds.clips = new List<AudioClip>();
        foreach (string clip in new[] { "Click", "Delete", "Placement", "Dropdown", "Slider", "Hover", "Ping", "PingA", "PingQ", "Notification" })
        {
            sounds.clips.Add(BlankClip(clip));
        }
        sounds.stretchSounds = new List<AudioClip> { BlankClip("Stretch") };
        Manager<InputManager>();
        Manager<UIUtilities>();
        Manager<FileSelection>();
        Manager<PromptManager>();
        Manager<SendAnalytics>();
        Manager<NetworkTest>();
        Manager<PackImageQueue>();
        Manager<PackInfoManager>();
        PackAuthManager packAuth = Manager<PackAuthManager>();
        Manager<SetFramerate>();
        Manager<SetResolution>();
        Manager<SetCorrectResolution>();
        Manager<PointerFile>();
        MessageManager messages = Manager<MessageManager>();
        PatchNotesManager patchNotes = Manager<PatchNotesManager>();

        // The Launcher waits inactive until the views exist (AccountManager.Initialize may look for
        // the LogoutButton).
        GameObject launcherObj = new GameObject("Launcher");
        // The object is deactivated before AddComponent, so Launcher.Awake waits until
        // launcherObj.SetActive(true) near the end of Build.
        launcherObj.SetActive(false);
        launcherObj.tag = "Launcher";
        Launcher launcher = launcherObj.AddComponent<Launcher>();
        // QuitMessage, the logger and PackAuthManager are handed the Launcher directly, before it
        // is active.
        launcherObj.AddComponent<QuitMessage>().launcher = launcher;
        logger.launcher = launcher;
        packAuth.launcher = launcher;

        // ----- views -----
        GameObject canvas = Obj("Canvas", null, false);
        // The canvas root was created inactive, so none of the components added under it run Awake
        // until the canvas is switched on. Every field set here is in place before their Awake or
        // Start.
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        Transform c = canvas.transform;

        GameObject mainMenu = Obj("MainMenu", c);
        Transform mm = mainMenu.transform;
        GameObject toolkitPanel = Obj("ToolkitPanel", mm);
        // LoginCanvas and MainMenu are siblings under the canvas. Login, UserRegistration and
        // LogoutButton each receive references to both.
        GameObject loginCanvas = Obj("LoginCanvas", c);

        // Login and registration.
        GameObject loginPanel = Obj("LoginPanel", loginCanvas.transform);
        loginCanvas.AddComponent<LoginCanvas>().loginPanel = loginPanel;
        Login login = loginPanel.AddComponent<Login>();
        login.userName = MakeInput("UserName", loginPanel.transform);
        login.userPass = MakeInput("Password", loginPanel.transform);
        // The password field is masked. ShowPassword is pointed at this same field.
        login.userPass.contentType = TMP_InputField.ContentType.Password;
        // With explicit navigation, up and down move only between user name and password. The null
        // ends have no target.
        Explicit(login.userName, null, login.userPass);
        Explicit(login.userPass, login.userName, null);
        Add<ShowHidePassword>("ShowPassword", loginPanel.transform).passField = login.userPass;
        login.statusText = Label("StatusText", loginPanel.transform);
        login.mainMenu = mainMenu;
        login.toolkitPanel = toolkitPanel;
        MakeButton("LoginButton", loginPanel.transform, login.AttemptLogin);

        // Registration starts hidden. The BackButton inside it and the ShowRegistrationButton on
        // the login panel are both tabs whose myTab is this panel.
        GameObject registration = Obj("RegistrationPanel", loginCanvas.transform, false);
        UserRegistration register = registration.AddComponent<UserRegistration>();
        register.email = MakeInput("Email", registration.transform);
        register.username = MakeInput("UserName", registration.transform);
        register.password = MakeInput("Password", registration.transform);
        register.password.contentType = TMP_InputField.ContentType.Password;
        register.statusText = Label("StatusText", registration.transform);
        register.loginPanel = loginPanel;
        register.mainMenuPanel = mainMenu;
        register.toolkitPanel = toolkitPanel;
        MakeButton("RegisterButton", registration.transform, register.ProcessRegistration);
        Tab("BackButton", registration.transform, registration);
        Tab("ShowRegistrationButton", loginPanel.transform, registration);

        // Account bar: user name, logout, online indicator.
        LogoutButton logout = MakeButton("LogoutButton", mm, null).gameObject.AddComponent<LogoutButton>();
        // MakeButton added no listener, so the LogoutButton on the same object becomes the click
        // handler here.
        logout.GetComponent<Button>().onClick.AddListener(logout.Logout);
        logout.loginCanvas = loginCanvas;
        logout.mainMenuCanvas = mainMenu;
        logout.mainMenuOptions = toolkitPanel;
        Label("WelcomeText", mm).gameObject.AddComponent<WelcomeText>();
        OnlineIndicator online = Add<DrasavoUIImage>("OnlineIndicator", mm).gameObject.AddComponent<OnlineIndicator>();
        // The indicator's image is the DrasavoUIImage that Add put on this same object. A click
        // calls RefreshNetwork.
        online.image = online.GetComponent<DrasavoUIImage>();
        online.gameObject.AddComponent<TooltipTextObject>();
        online.gameObject.AddComponent<Button>().onClick.AddListener(online.RefreshNetwork);

        // Progress, anvil and restart (Launcher, installer, downloader, patcher).
        ProgressBarManager progress = Add<ProgressBarManager>("ProgressBars", mm);
        // The two bars are plain Sliders, not the DrasavoSlider that MakeSlider builds.
        progress.topBar = Add<Slider>("TopBar", progress.transform);
        progress.bottomBar = Add<Slider>("BottomBar", progress.transform);
        progress.mainTextLeft = Label("MainText", progress.transform);
        progress.detailTextRight = Label("DetailText", progress.transform);
        // The anvil object starts inactive, and in this file only the Launcher references it.
        launcher.anvilAnim = Obj("AnvilAnimation", mm, false);
        // RestartCanvas sits directly under the canvas, outside MainMenu, and starts inactive. Its
        // two buttons call the Launcher's restart and close handlers.
        GameObject restart = Obj("RestartCanvas", c, false);
        restart.AddComponent<RestartApplication>();
        launcher.restartCanvas = restart;
        MakeButton("RestartButton", restart.transform, launcher.RestartButton_click);
        MakeButton("CloseButton", restart.transform, launcher.CloseButton_click);
        QuitApplication quit = Add<QuitApplication>("QuitButton", c);
        // MakeButtonOn puts the Button on the QuitApplication's own object instead of creating a
        // child.
        MakeButtonOn(quit.gameObject, quit.Quit);

        // News, banner and messages.
        NewsPanel news = Add<NewsPanel>("NewsPanel", Obj("News", mm).transform);
        // The news text is a TextMeshProUGUI on the NewsPanel object itself.
        news.newsText = news.gameObject.AddComponent<TextMeshProUGUI>();
        GameObject banner = Obj("Banner", mm);
        BannerManager bannerManager = banner.AddComponent<BannerManager>();
        // The banner image and banner video each start inactive and are each a button that opens
        // their own OpenURL. Each also carries a BannerManagerRightClick pointing back to the
        // manager.
        GameObject bannerImage = Obj("BannerImage", banner.transform, false);
        DrasavoUIRawImage bannerRaw = bannerImage.AddComponent<DrasavoUIRawImage>();
        OpenURL bannerImageUrl = bannerImage.AddComponent<OpenURL>();
        MakeButtonOn(bannerImage, bannerImageUrl.GoToURL);
        bannerImage.AddComponent<BannerManagerRightClick>().bannerManager = bannerManager;
        GameObject bannerVideo = Obj("BannerVideo", banner.transform, false);
        VideoPlayer bannerPlayer = bannerVideo.AddComponent<VideoPlayer>();
        OpenURL bannerVideoUrl = bannerVideo.AddComponent<OpenURL>();
        MakeButtonOn(bannerVideo, bannerVideoUrl.GoToURL);
        bannerVideo.AddComponent<BannerManagerRightClick>().bannerManager = bannerManager;
        bannerManager.bannerObjImg = bannerImage;
        bannerManager.bannerObjVideo = bannerVideo;
        MakeButton("CloseBannerButton", banner.transform, bannerManager.CloseBanner);
        // BannerTesting gets the same image object, raw image, video object and player that the
        // banner uses.
        BannerTesting bannerTesting = banner.AddComponent<BannerTesting>();
        bannerTesting.blackFridayBannerImg = bannerImage;
        bannerTesting.bannerImg = bannerRaw;
        bannerTesting.blackFridayBannerVid = bannerVideo;
        bannerTesting.player = bannerPlayer;
        messages.openMessagesObj = MakeButton("MessagesButton", mm, messages.ShowMessages).gameObject;
        // The messages button starts inactive. MessageManager holds it as openMessagesObj.
        messages.openMessagesObj.SetActive(false);

        // Updates: badge, update-all, queue, launcher update.
        NotificationsButton notifications = Add<NotificationsButton>("NotificationsButton", mm);
        // The badge's tooltip is on the badge itself, and its count is a child text named Count.
        notifications.myTextObject = notifications.gameObject.AddComponent<TooltipTextObject>();
        notifications.myNumberText = Add<TextMeshProUGUI>("Count", notifications.transform);
        UpdateAll updateAll = Add<DrasavoUIImage>("UpdateAllButton", mm).gameObject.AddComponent<UpdateAll>();
        updateAll.updateButton = updateAll.GetComponent<DrasavoUIImage>();
        // The update-all Button is kept so the hotkeys component further down can reference it.
        Button updateAllButton = MakeButtonOn(updateAll.gameObject, updateAll.UpdateAllContent);
        updateAll.updateNoCounter = Obj("Counter", updateAll.transform);
        // updateNoCounter is the Counter child's GameObject, and updateCount is the text on that
        // same object.
        updateAll.updateCount = updateAll.updateNoCounter.AddComponent<TextMeshProUGUI>();
        MakeButton("RefreshUpdatesButton", mm, updateAll.RefreshUpdates);
        UpdateQueue queue = Add<UpdateQueue>("UpdateQueue", mm);
        queue.gameObject.AddComponent<VerticalLayoutGroup>();
        queue.holder = queue.transform;
        // Queue entries go under the queue's own transform, stacked by its VerticalLayoutGroup.
        // The queue text starts inactive.
        queue.updateQueueText = Obj("QueueText", queue.transform, false);
        // The launcher's own update button also gets an OpenURL on the same object. Its
        // StartUpdate listener comes from UpdateButtonFor.
        UpdateButtonFor("LauncherUpdateButton", mm, "QuavobexLauncher").gameObject.AddComponent<OpenURL>().url = "https://launcher.example/download";
        // The launcher's version label passes no ToolkitSettings, unlike each product row.
        Version("LauncherVersion", mm, launcher, "QuavobexLauncher", null);
        GlobalMuteButton mute = Add<DrasavoUIImage>("MuteButton", mm).gameObject.AddComponent<GlobalMuteButton>();
        mute.gameObject.AddComponent<TooltipTextObject>();
        // Muted and unmuted states get two separate blank sprites.
        mute.mutedSprite = BlankSprite();
        mute.unmutedSprite = BlankSprite();
        MakeButtonOn(mute.gameObject, mute.ToggleMute);

        // Feedback form.
        GameObject feedback = Obj("FeedbackForm", mm);
        // The feedback form has its own Canvas, nested inside the main one.
        feedback.AddComponent<Canvas>();
        SubmitFeedback submit = feedback.AddComponent<SubmitFeedback>();
        ToggleGroup enjoyGroup = feedback.AddComponent<ToggleGroup>();
        // The two enjoyment toggles share the group on the form root, and the three purchase
        // toggles share the group on PurchaseGroup. So each group has at most one toggle on.
        ToggleGroup purchaseGroup = Obj("PurchaseGroup", feedback.transform).AddComponent<ToggleGroup>();
        // allowSwitchOff lets a group have no toggle on. Since MakeToggle builds every toggle off,
        // the form starts with nothing chosen.
        enjoyGroup.allowSwitchOff = true;
        purchaseGroup.allowSwitchOff = true;
        submit.enjoyedToggle = MakeToggle("Enjoyed", feedback.transform, enjoyGroup);
        submit.didntEnjoyToggle = MakeToggle("DidntEnjoy", feedback.transform, enjoyGroup);
        submit.purchaseToggle = MakeToggle("WouldPurchase", feedback.transform, purchaseGroup);
        submit.wontPurchaseToggle = MakeToggle("WontPurchase", feedback.transform, purchaseGroup);
        submit.alreadyPurchasedToggle = MakeToggle("AlreadyPurchased", feedback.transform, purchaseGroup);
        submit.feedbackField = MakeInput("FeedbackField", feedback.transform);
        MakeButton("SubmitButton", feedback.transform, submit.SubmitPressed);

        // Products: play, version, status, update, settings menu, repair, install path.
        Transform tp = toolkitPanel.transform;
        // Each Product call builds one full row under ToolkitPanel and returns its PlayButton.
        // Every row's status text gets the feedback form.
        PlayButton toolkit = Product(tp, launcher, feedback, "MastersToolkit", "Master's Toolkit");
        PlayButton beta = Product(tp, launcher, feedback, "MastersToolkitTest", "Master's Toolkit Beta");
        PlayButton touch = Product(tp, launcher, feedback, "MTTouchClient", "MT Touch Client");
        // The hotkeys component gets the three play buttons and the update-all button built above.
        StartToolkitHotkeys hotkeys = Add<StartToolkitHotkeys>("Hotkeys", tp);
        hotkeys.publicPlayButton = toolkit;
        hotkeys.betaPlayButton = beta;
        hotkeys.touchClientPlayButton = touch;
        hotkeys.updateAllButton = updateAllButton;

        // Trial and software key.
        TrialSectionUI trial = Add<TrialSectionUI>("TrialSectionUI", tp);
        // The trial section is tied to the first product's id.
        trial.software = "MastersToolkit";
        trial.trialSection = Obj("TrialSection", trial.transform);
        trial.trialSection.AddComponent<DrasavoUIRawImage>();
        trial.trialStatusText = Label("TrialStatus", trial.trialSection.transform);
        trial.timeRemainingText = Label("TimeRemaining", trial.trialSection.transform);
        trial.activateTrialButton = MakeButton("ActivateTrialButton", trial.trialSection.transform, trial.StartTrial).gameObject;
        GameObject purchase = Obj("PurchaseToolkitButton", trial.trialSection.transform);
        OpenURL purchaseUrl = purchase.AddComponent<OpenURL>();
        purchaseUrl.url = "https://store.example/";
        MakeButtonOn(purchase, purchaseUrl.GoToURL);
        trial.purchaseToolkitButton = purchase;
        trial.smallBoxTexture = new Texture2D(4, 4);
        trial.timeRemainingBoxTexture = new Texture2D(4, 4);
        trial.largeBoxTexture = new Texture2D(4, 4);
        // The unknown state uses UISettings.UILightColor as it stands after LoadSettings at the
        // top of Build.
        trial.unknownStateColour = UISettings.UILightColor;
        trial.activeStateColour = Green;
        trial.inactiveStateColour = Red;
        // The key panel starts inactive and uses the older UnityEngine.UI InputField and Text, not
        // TMP. The ShowSoftwareKeyPanelButton holds a reference to it.
        GameObject keyPanel = Obj("SoftwareKeyPanel", tp, false);
        SoftwareKeyPanel key = keyPanel.AddComponent<SoftwareKeyPanel>();
        key.keyInput = Add<UnityEngine.UI.InputField>("KeyInput", keyPanel.transform);
        key.statusText = Add<Text>("StatusText", keyPanel.transform);
        MakeButton("ValidateKeyButton", keyPanel.transform, key.ValidateKey);
        ShowSoftwareKeyPanel showKey = Add<ShowSoftwareKeyPanel>("ShowSoftwareKeyPanelButton", tp);
        showKey.softwareKeyPanel = keyPanel;
        MakeButtonOn(showKey.gameObject, showKey.ShowKeyPanel);

        // Content packs and their notification: switched on after the Launcher, which PackUI looks up by tag.
        GameObject packs = Obj("ContentPacks", mm, false);
        // The packs object was created inactive and stays so until the last line of Build. So
        // ContentPackPanel and the pack UI start only after the Launcher is active.
        ContentPackPanel packPanel = Add<ContentPackPanel>("ContentPackPanel", packs.transform);
        packPanel.holder = Obj("Holder", packPanel.transform).transform;
        packPanel.holder.gameObject.AddComponent<VerticalLayoutGroup>();
        ImportCustomPackButton import = Add<ImportCustomPackButton>("ImportCustomPackButton", packs.transform);
        import.launcher = launcher;
        MakeButtonOn(import.gameObject, import.SelectFile);
        TileDowngrade downgrade = Add<TileDowngrade>("TileDowngradeButton", packs.transform);
        MakeButtonOn(downgrade.gameObject, downgrade.Downgrade);
        // The notification marker starts inactive. ShowNotificationPrompt on the packs object
        // holds it, and clicking the marker calls StopNotification.
        GameObject marker = Obj("NewPackNotification", packs.transform, false);
        NewPackPrompt newPack = marker.AddComponent<NewPackPrompt>();
        newPack.myNotification = "ContentPacksNotification";
        newPack.wave = Add<Image>("Wave", marker.transform);
        // The clip has 44100 samples, one channel and 44100 Hz: one second of silence.
        marker.AddComponent<AudioSource>().clip = AudioClip.Create("Notification", 44100, 1, 44100, false);
        MakeButtonOn(marker, newPack.StopNotification);
        packs.AddComponent<ShowNotificationPrompt>().notificationPrompt = newPack;

        // Patch notes, opened by its tab button after PatchNotesManager has started.
        GameObject notes = Obj("PatchNotes", mm, false);
        PatchNotesUI notesUI = notes.AddComponent<PatchNotesUI>();
        notesUI.versionsList = Obj("Versions", notes.transform).transform;
        notesUI.versionsList.gameObject.AddComponent<VerticalLayoutGroup>();
        notesUI.patchNoteText = Label("PatchNoteText", notes.transform);
        // notesUI is handed the PatchNotesManager created with the other managers, whose Awake has
        // already run.
        notesUI.noteManager = patchNotes;
        // Each button captures notesUI in a lambda with a fixed software name.
        MakeButton("LauncherNotesButton", notes.transform, () => notesUI.SetSoftware("Launcher"));
        MakeButton("ToolkitNotesButton", notes.transform, () => notesUI.SetSoftware("Master's Toolkit"));
        MakeButton("BetaNotesButton", notes.transform, () => notesUI.SetSoftware("Master's Toolkit Beta"));
        // This tab's empty allTabs is replaced once the Settings panel exists.
        SwapTabs notesTab = Tab("PatchNotesButton", mm, notes);

        // Settings (code redemption, install folders, language, UI size, resolution, support link, volume), opened by its tab button.
        GameObject settings = Obj("Settings", mm, false);
        // The main menu's tabs: opening one closes the other.
        Tab("SettingsTabButton", mm, settings).allTabs = notesTab.allTabs = new[] { notes, settings };
        // Both tab buttons now share one two-element array, so each one's SwapTabs knows both
        // panels.
        Transform s = settings.transform;
        GameObject installObj = Obj("InstallationSettingsPanel", s);
        InstallationSettingsPanel install = installObj.AddComponent<InstallationSettingsPanel>();
        // SetInstallLocation sits on the panel's own object and is reached through
        // install.install.
        install.install = installObj.AddComponent<SetInstallLocation>();
        install.launcher = launcher;
        install.contentLibraryText = Label("ContentLibraryText", installObj.transform);
        install.autoInstallToolkit = MakeToggle("AutoInstallToolkit", installObj.transform, null);
        // Each auto-install toggle passes its new value to the matching setter on the panel.
        install.autoInstallToolkit.onValueChanged.AddListener(install.SetAutoInstallToolkit);
        install.autoInstallArkencore = MakeToggle("AutoInstallArkencore", installObj.transform, null);
        install.autoInstallArkencore.onValueChanged.AddListener(install.SetAutoInstallArkencore);
        install.codeRedeemField = MakeInput("CodeRedeemField", installObj.transform);
        install.codeRedeemStatusText = Label("CodeRedeemStatusText", installObj.transform);
        MakeButton("RedeemCodeButton", installObj.transform, install.RedeemCode);
        MakeButton("MoveLibraryButton", installObj.transform, install.MoveLibrary);
        MakeButton("OpenContentFolderButton", installObj.transform, install.OpenContentFolder);
        MakeButton("CheckForUpdatesButton", installObj.transform, install.RefreshPatchCheck);
        MakeButton("DeleteArkencoreButton", installObj.transform, install.DeleteArkencore);

        VideoSettingsPanel video = Add<VideoSettingsPanel>("VideoSettingsPanel", s);
        // The video panel's dropdown fields are set by reflection through SetField, which matches
        // public or non-public instance fields by their exact names.
        SetField(video, "resolutions", MakeDropdown<TMP_Dropdown>("Resolutions", video.transform));
        // The options go in this order: index 0 is Fullscreen and index 1 is Windowed.
        SetField(video, "fullscreenDropdown", MakeDropdown<TMP_Dropdown>("Fullscreen", video.transform, "Fullscreen", "Windowed"));
        DrasavoDropdown uiSize = MakeDropdown<DrasavoDropdown>("UISize", video.transform, "100%", "125%", "150%");
        // Example: a stored UISize of 1 selects "125%". The value is set before the listener is
        // added, so this first assignment does not call video.SetUISize.
        uiSize.value = UISettings.UISize;
        uiSize.onValueChanged.AddListener(video.SetUISize);
        SetField(video, "uiSizeOption", uiSize);

        AudioSettingsPanel audio = Add<AudioSettingsPanel>("AudioSettingsPanel", s);
        audio.UIVolumeSlider = MakeSlider("UIVolume", audio.transform);
        audio.musicVolumeSlider = MakeSlider("MusicVolume", audio.transform);

        LanguageSettingsPanel language = Add<LanguageSettingsPanel>("LanguageSettingsPanel", s);
        // The language dropdown is built with no options here.
        language.languageDropdown = MakeDropdown<DrasavoDropdown>("Language", language.transform);
        language.languageDropdown.onValueChanged.AddListener(language.LanguageSelected);

        GameObject support = Obj("SupportLink", s);
        OpenURL supportUrl = support.AddComponent<OpenURL>();
        // The support link's OpenURL has no url set here, and SetHungarianEmail sits on the same
        // object.
        support.AddComponent<SetHungarianEmail>();
        MakeButtonOn(support, supportUrl.GoToURL);

        // Views on, then the Launcher (its Awake restores the login), then the managers that find it.
        canvas.SetActive(true);
        // By this point every view is active, so Launcher.Awake runs with the whole canvas tree in
        // place.
        launcherObj.SetActive(true);
        Manager<InstallerNew>();
        Manager<DownloaderNew>();
        Manager<PatcherNew>();
        Manager<UpdateManager>();
        // The content packs panel is switched on last, after the install, download, patch and
        // update managers exist.
        packs.SetActive(true);
    }

    // One product's row.
    static PlayButton Product(Transform parent, Launcher launcher, GameObject feedback, string id, string niceName)
    {
        // Each row is a RectTransform named by the product id, so the three rows have different
        // parents but use the same child names.
        Transform row = Obj(id, parent).transform;
        SetInstallLocation installPath = Add<SetInstallLocation>("InstallPathButton", row);
        // The lambda captures id and this row's installPath, so each row's button sets the path
        // for its own product.
        MakeButtonOn(installPath.gameObject, () => installPath.SetInstallPath(id));

        GameObject playObj = Obj("PlayButton", row);
        DrasavoText buttonText = playObj.AddComponent<DrasavoText>();
        // The play text is both the DrasavoText and the button's target graphic. A click runs
        // PlayButton.OnPress.
        DrasavoTextImageButton button = playObj.AddComponent<DrasavoTextImageButton>();
        button.targetGraphic = buttonText;
        PlayButton play = playObj.AddComponent<PlayButton>();
        button.onClick.AddListener(play.OnPress);
        play.launcher = launcher;
        play.installPath = installPath;
        play.mySoftware = id;
        play.softwareNiceName = niceName;
        play.buttonText = buttonText;
        play.logo = Add<Image>("Logo", row);
        GameObject trialObj = Obj("TrialText", row);
        trialObj.AddComponent<DrasavoText>();
        // The trial text's TextButton gets no click listener here.
        play.trialText = trialObj.AddComponent<TextButton>();

        ToolkitSettings toolkitSettings = Add<ToolkitSettings>("ToolkitSettingsButton", row);
        toolkitSettings.software = id;
        toolkitSettings.softwareNiceName = niceName;
        MakeButtonOn(toolkitSettings.gameObject, toolkitSettings.CreateMenu);
        // This row's version label gets the row's ToolkitSettings as tks.
        Version("Version", row, launcher, id, toolkitSettings);

        SoftwareStatusText status = Add<TextMeshProUGUI>("Status", row).gameObject.AddComponent<SoftwareStatusText>();
        status.software = id;
        status.myText = status.GetComponent<TextMeshProUGUI>();
        status.trialSoftwareText = Add<TextMeshProUGUI>("TrialSoftwareText", status.transform);
        status.launcher = launcher;
        status.feedbackForm = feedback;

        // The row's UpdateButton is not kept, because UpdateButtonFor already wires its click.
        UpdateButtonFor("UpdateButton", row, id);
        OptionsPanel options = Add<OptionsPanel>("RepairButton", row);
        options.software = id;
        options.softwareNiceName = niceName;
        MakeButtonOn(options.gameObject, options.Repair);
        GameObject installed = Obj("InstalledIcon", row);
        installed.AddComponent<DrasavoUIImage>();
        installed.AddComponent<ShowIfSoftwareInstalled>().software = id;
        return play;
    }

    static ShowCurrentVersion Version(string name, Transform parent, Launcher launcher, string id, ToolkitSettings tks)
    {
        // Turns a new label into a ShowCurrentVersion in its short form. tks is null for the
        // launcher's own version.
        ShowCurrentVersion version = Label(name, parent).gameObject.AddComponent<ShowCurrentVersion>();
        version.launcher = launcher;
        version.software = id;
        version.shortVersion = true;
        version.tks = tks;
        return version;
    }

    static UpdateButton UpdateButtonFor(string name, Transform parent, string id)
    {
        // Puts an image, a tooltip and an UpdateButton on one object, whose click calls
        // StartUpdate for the given id.
        GameObject go = Obj(name, parent);
        go.AddComponent<DrasavoUIImage>();
        go.AddComponent<TooltipTextObject>();
        UpdateButton update = go.AddComponent<UpdateButton>();
        update.mySoftware = id;
        MakeButtonOn(go, update.StartUpdate);
        return update;
    }

    // ----- small builders -----

    static T Manager<T>() where T : Component
    {
        // Each manager gets its own active root object named after its type, so its Awake runs
        // inside AddComponent, before the next line of Build.
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    // A button that shows or hides a panel (SwapTabs adds its own listener in Start).
    static SwapTabs Tab(string name, Transform parent, GameObject tab)
    {
        // The tab is a Button with no listener of its own. allTabs starts as an empty array until
        // Build replaces it.
        SwapTabs swap = MakeButton(name, parent, null).gameObject.AddComponent<SwapTabs>();
        swap.myTab = tab;
        swap.allTabs = new GameObject[0];
        return swap;
    }

    static DrasavoInputField MakeInput(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        TextMeshProUGUI text = Add<TextMeshProUGUI>("Text", go.transform);
        // The input's text component and target graphic are the same Text child.
        DrasavoInputField field = go.AddComponent<DrasavoInputField>();
        field.textComponent = text;
        field.targetGraphic = text;
        return field;
    }

    static void Explicit(Selectable selectable, Selectable up, Selectable down)
    {
        // A new Navigation with Mode.Explicit uses only the targets given. A null up or down
        // leaves that direction with no target.
        Navigation nav = new Navigation();
        nav.mode = Navigation.Mode.Explicit;
        nav.selectOnUp = up;
        nav.selectOnDown = down;
        selectable.navigation = nav;
    }

    static Toggle MakeToggle(string name, Transform parent, ToggleGroup group)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        // The checkmark is the toggle's target graphic. Toggles start off, and a null group leaves
        // the toggle ungrouped.
        toggle.targetGraphic = Add<Image>("Checkmark", toggle.transform);
        toggle.isOn = false;
        toggle.group = group;
        return toggle;
    }

    // A dropdown with its caption and the "Arrow" child DrasavoDropdown looks for.
    static T MakeDropdown<T>(string name, Transform parent, params string[] options) where T : TMP_Dropdown
    {
        GameObject go = Obj(name, parent);
        TextMeshProUGUI caption = Add<TextMeshProUGUI>("Label", go.transform);
        Add<Image>("Arrow", go.transform);
        T dropdown = go.AddComponent<T>();
        dropdown.targetGraphic = caption;
        dropdown.captionText = caption;
        // Options are added in the given order, so index i is options[i]. With no options the list
        // stays empty.
        dropdown.AddOptions(new List<string>(options));
        return dropdown;
    }

    static void SetField(object target, string field, object value)
    {
        // GetField returns null for a name that does not exist, and SetValue then throws
        // NullReferenceException. So each name string must match a field of the target's type
        // exactly.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static AudioClip BlankClip(string name)
    {
        // One sample in one channel at 44100 Hz makes a silent clip about 23 microseconds long,
        // named for the sound whose slot it fills.
        return AudioClip.Create(name, 1, 1, 44100, false);
    }
}
