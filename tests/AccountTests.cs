/*
 * Runs the main menu's login, cloud-save comparison, save-slot, logout, heartbeat, quit and
 * credits flows end to end against a game server started for each test. Serve resets the world to
 * the main menu scene, starts the server with one user name and password pair, and points a new
 * HttpClient at it. It collects every log message, runs the test body, and tears everything down
 * even when the body fails. MainMenu builds the menu's objects by hand and runs a second of
 * frames. Until steps the world in 0.05-second frames until a condition holds, so replies over
 * HTTP are awaited by polling, and many checks count log lines such as save success to know how
 * many replies have arrived.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Alriria.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu's account and save-slot flow against the game server stand-in.
/// </summary>
public class AccountTests
{
    // ---- the world: server, client, main menu scene

    private static void Serve(Action test)
    {
        // Each test starts from the world reset to the main menu scene; the finally block resets
        // it again with no scene.
        World.Reset("Scene.Mainmenu");
        // The server hands back its address, which the client takes as its host; some tests stop
        // the server later to make requests fail.
        string url = GameServer.Start(("user", "pw"));
        new GameObject("HttpClient").AddComponent<HttpClient>().host = url;
        // Every log message from here on lands in logs, which Logged counts and Until prints on a
        // timeout.
        Application.logMessageReceived += Record;
        // Scene changes pass through LoadingScreen, and this handler gives that scene a
        // LevelController each time it loads.
        SceneManager.sceneLoaded += LoadingScreen;
        try
        {
            test();
        }
        finally
        {
            Application.logMessageReceived -= Record;
            SceneManager.sceneLoaded -= LoadingScreen;
            logs.Clear();
            // Dropping the token matters because the menu's start-up behaves differently with and
            // without one, and the next test must begin logged out.
            GameSessionManager.shared().removeToken();
            World.Reset();
            GameServer.Stop();
            // HttpClient and the heartbeat updater are destroyed by hand after the reset; either
            // may be null when the test never created it.
            foreach (var kept in new Component[] { HttpClient.shared(), SingletonMonoBehaviour<HeartbeatUpdater>.shared() })
            {
                if (kept != null) UnityEngine.Object.DestroyImmediate(kept.gameObject);
            }
        }
    }

    /// <summary>
    /// Shared by all tests and cleared in Serve's finally block, so Logged only sees the current
    /// test's messages.
    /// </summary>
    private static readonly List<string> logs = new List<string>();

    private static void Record(string text, string stackTrace, LogType type)
    {
        logs.Add(text);
    }

    /// <summary>The LoadingScreen scene holds a LevelController that goes on to the target scene.</summary>
    private static void LoadingScreen(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "LoadingScreen") new GameObject("LevelController").AddComponent<LevelController>();
    }

    private static int Logged(string start)
    {
        // Matches by start of line, so a longer message beginning with the same text also counts;
        // tests compare the count with exact numbers to tell how many replies have come back.
        return logs.FindAll(l => l.StartsWith(start)).Count;
    }

    /// <summary>Runs frames until done answers true; a reply over real HTTP takes a few frames.</summary>
    private static void Until(Func<bool> done, float seconds = 10f)
    {
        // The bound is real time, not world time: ten wall-clock seconds by default, however many
        // frames that takes.
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            // On timeout the message lists the log but leaves out lines beginning with token.
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out; log: " + string.Join("\n", logs.FindAll(l => !l.StartsWith("token "))));
            // Each pass advances the world one 0.05-second step before asking done again.
            World.Run(0.05f);
        }
    }

    /// <summary>
    /// Builds a named object holding a new T, placed under parent when one is given.
    /// </summary>
    private static T UI<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The menu objects that tests inspect after MainMenu has built them.
    /// </summary>
    private class Menu
    {
        public MainMenuManager manager;
        public ServerLogin login;
        public SaveGameCompare compare;
        public GameObject continueButton, buttonPanel;
    }

    /// <summary>The objects of Scene.Mainmenu that the flow uses, loaded as the scene loads them.</summary>
    private static Menu MainMenu()
    {
        var camera = UI<Camera>("Main Camera");
        // Tagged so that lookups of the main camera by tag find this one.
        camera.tag = "MainCamera";
        new GameObject("LevelController").AddComponent<LevelController>();
        new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("InputManager").AddComponent<InputManager>();

        // The manager's object is switched on only at the end of this method, after every field
        // below has been filled in.
        var m = World.Make<MainMenuManager>("MainMenuManager");
        var menu = new Menu { manager = m };
        // The scene a new game goes to; the slot test waits for Scene.Campungku to become active
        // after starting a game.
        m.gameObject.AddComponent<PortalTrigger>().targetScene = "Scene.Campungku";
        m.gameObject.AddComponent<ItemSupplier>();
        var freeItems = m.gameObject.AddComponent<FreeItemTrigger>();
        // A new game's free start: 50 money and an empty item list.
        freeItems.startMoney = new Currency(50);
        freeItems.items = new List<ItemWithAmount>();
        m.startButton = UI<Button>("Start").gameObject;
        m.continueButton = menu.continueButton = new GameObject("Continue");
        m.settingButton = new GameObject("Setting");
        m.creditButton = new GameObject("Credit");
        m.buttonPanelGameObject = menu.buttonPanel = new GameObject("ButtonPanel");
        m.canvas = new GameObject("Canvas");
        m.bgmVolSlider = UI<Slider>("BGM");
        m.textBGMVol = UI<TextMeshProUGUI>("BGMText");
        m.settingPopupWindowGO = new GameObject("SettingPopup");
        UI<UIPopupHandler>("Close", m.settingPopupWindowGO);
        // The settings popup starts hidden, with a Close handler as its child.
        m.settingPopupWindowGO.SetActive(false);

        // The confirmation dialog prefab; the quit test later finds its instances under the
        // canvas.
        m.prefabConfirmationDialog = Resources.Load<GameObject>("Prefabs/UI/Generic/ConfirmationDialog");

        menu.compare = World.Make<SaveGameCompare>("SaveGameCompare");
        menu.compare.onlineSaveTimestampText = UI<TextMeshProUGUI>("Online", menu.compare.gameObject);
        menu.compare.localSaveTimestampText = UI<TextMeshProUGUI>("Local", menu.compare.gameObject);

        var login = menu.login = World.Make<ServerLogin>("LoginWindow");
        login.gameObject.AddComponent<CanvasGroup>();
        login.manager = m;
        login.TextInput_username = UI<TMP_InputField>("Username", login.gameObject).gameObject;
        login.TextInput_password = UI<TMP_InputField>("Password", login.gameObject).gameObject;
        login.GO_ErrorMessage = UI<TextMeshProUGUI>("Error", login.gameObject).gameObject;
        login.GO_SuccessMessage = UI<TextMeshProUGUI>("Success", login.gameObject).gameObject;
        // The login window and the save comparison each hold the other, so either can hand the
        // flow over.
        login.saveGameCompareGO = menu.compare;
        menu.compare.serverLogin = login;
        m.loginWindowPanelGameObject = login.gameObject;

        m.gameObject.SetActive(true);
        // One second of frames lets the menu's start-up code run before the test looks at
        // anything.
        World.Run(1f);
        return menu;
    }

    private static void EnterLogin(ServerLogin login, string user, string password)
    {
        // Fills the fields and presses login as a player would, so the window's own handling of
        // the reply is what gets tested.
        login.TextInput_username.GetComponent<TMP_InputField>().text = user;
        login.TextInput_password.GetComponent<TMP_InputField>().text = password;
        login.login();
    }

    /// <summary>Logs in through the game's client, as the login window does.</summary>
    private static void LogIn(string user = "user", string password = "pw")
    {
        // Needs no menu, and waits until the token is held before returning.
        new LoginApiClient().Login(user, password);
        Until(() => GameSessionManager.shared().hasToken());
    }

    private static int Money()
    {
        // The player's total money, read from the currency's Aggregate.
        return CurrencyController.shared().PlayerCurrency.Aggregate;
    }

    /// <summary>A game in progress: a place and some money, saved to the active local slot.</summary>
    private static void PlaySomeGame(string scene, int money)
    {
        // Puts the player at (1, 2, 3) in scene before saving, so a later load of that slot names
        // that scene.
        MiscGameDataManager.shared().SetPlayerTransform(scene, new Vector3(1, 2, 3), Vector3.zero);
        CurrencyController.shared().AddMoney(new Currency(money));
        // While logged in, this save also goes to the server; tests then wait for a save success
        // log line.
        GameHelper.SaveGame();
    }

    // ---- log in (A4) and the main menu's check on start (A3)

    [Fact]
    public void WithoutATokenTheMenuAsksForALoginAndTheRightPasswordKeepsTheToken()
    {
        Serve(() =>
        {
            var menu = MainMenu();
            Assert.True(menu.login.gameObject.activeSelf);
            Assert.False(menu.continueButton.activeSelf);

            EnterLogin(menu.login, "user", "pw");
            // Input on the window is switched off as soon as login is pressed, before any reply
            // arrives.
            Assert.False(menu.login.GetComponent<CanvasGroup>().interactable);
            Until(() => !menu.login.gameObject.activeSelf);

            Assert.True(GameSessionManager.shared().hasToken());
            Assert.True(menu.login.GO_SuccessMessage.activeSelf);
            Assert.False(menu.login.GO_ErrorMessage.activeSelf);
            Until(() => menu.buttonPanel.activeSelf);
            // Continue stays hidden after login, since no save exists locally or on the server.
            Assert.False(menu.continueButton.activeSelf);
        });
    }

    [Fact]
    public void AWrongPasswordOrNoServerShowsTheErrorAndKeepsNoToken()
    {
        Serve(() =>
        {
            var menu = MainMenu();

            EnterLogin(menu.login, "user", "wrong");
            Until(() => menu.login.GO_ErrorMessage.activeSelf);

            // The server's message for wrong credentials is shown as given, and the window takes
            // input again.
            Assert.Equal("Unable to log in with provided credentials.", menu.login.GO_ErrorMessage.GetComponent<TextMeshProUGUI>().text);
            Assert.False(GameSessionManager.shared().hasToken());
            Assert.True(menu.login.GetComponent<CanvasGroup>().interactable);
            Assert.True(menu.login.gameObject.activeSelf);

            // With the server stopped, the next attempt fails to connect and shows a different
            // message.
            GameServer.Stop();
            EnterLogin(menu.login, "user", "pw");
            Until(() => menu.login.GO_ErrorMessage.activeSelf);
            Assert.Equal("To login, please connect to the internet.", menu.login.GO_ErrorMessage.GetComponent<TextMeshProUGUI>().text);
            Assert.False(GameSessionManager.shared().hasToken());
        });
    }

    [Fact]
    public void WithALocalAndACloudSaveTheLoginLetsThePlayerKeepTheCloudOne()
    {
        Serve(() =>
        {
            LogIn();
            // Sets up a conflict: a 700-money game in Scene.Reacta reaches the server. Then the
            // player logs out, data is reset, and a 5-money game in Scene.Campungku is saved only
            // locally.
            PlaySomeGame("Scene.Reacta", 700);
            Until(() => Logged("save success") == 1);
            new LogoutApiClient().Logout(GameSessionManager.shared().masterToken);
            Until(() => !GameSessionManager.shared().hasToken());
            GameHelper.ResetData();
            PlaySomeGame("Scene.Campungku", 5);

            var menu = MainMenu();
            EnterLogin(menu.login, "user", "pw");
            // After login the comparison window opens with the server save's timestamp and the
            // local slot 0 date, while the login window stays open behind it.
            Until(() => menu.compare.gameObject.activeSelf);
            Assert.NotEqual("", menu.compare.onlineSaveTimestampText.text);
            Assert.Equal(GameSessionManager.shared().loadOnSlot(0).date_time, menu.compare.localSaveTimestampText.text);
            Assert.True(menu.login.gameObject.activeSelf);

            // Choosing the online save closes the login window at once and replaces slot 0: money
            // becomes 700 and the saved scene is Scene.Reacta.
            menu.compare.useOnlineSave();
            Assert.False(menu.login.gameObject.activeSelf);
            Assert.Equal(700, Money());
            Assert.Equal("Scene.Reacta", GameSessionManager.shared().loadOnSlot(0).player_position.scene);
            Until(() => menu.continueButton.activeSelf && menu.buttonPanel.activeSelf);
        });
    }

    [Fact]
    public void WithATokenTheMenuTakesTheCloudSaveAndOffersContinue()
    {
        Serve(() =>
        {
            LogIn();
            PlaySomeGame("Scene.Campungku", 120);
            Until(() => Logged("save success") == 1);
            // ResetData clears the local save, so slot 0 is empty and only the server's copy of
            // the 120-money game remains.
            GameHelper.ResetData();
            Assert.Null(GameSessionManager.shared().loadOnSlot(0));

            var menu = MainMenu();
            // Still holding the token from LogIn, the menu fetches the cloud save on start and
            // never shows the login window.
            Until(() => menu.continueButton.activeSelf && menu.buttonPanel.activeSelf);

            Assert.False(menu.login.gameObject.activeSelf);
            Assert.Equal("Scene.Campungku", GameSessionManager.shared().loadOnSlot(0).player_position.scene);
            Assert.Equal(120, Money());
        });
    }

    [Fact]
    public void WhenTheServerCannotBeReachedTheLocalSaveDecidesContinue()
    {
        Serve(() =>
        {
            LogIn();
            PlaySomeGame("Scene.Campungku", 0);
            // The game is saved locally, then the server goes down, so the menu's slot fetch on
            // start fails.
            GameServer.Stop();

            var menu = MainMenu();
            Until(() => Logged("Get Slot Failed") == 1);

            // With the fetch failed, the local slot 0 save alone decides that Continue is shown.
            Assert.True(menu.continueButton.activeSelf);
            Assert.True(menu.buttonPanel.activeSelf);
        });
    }

    // ---- save slots (A8)

    private class SlotWindow
    {
        public SaveGameWindowPanel panel;
        public SaveGameSlot[] slots;
    }

    /// <summary>
    /// Builds a save window of three slots under one toggle group, each with a play button,
    /// new-game and load panels, a delete button and a toggle wired to the slot's onSelected.
    /// </summary>
    private static SlotWindow SaveWindow(MainMenuManager manager)
    {
        var panel = World.Make<SaveGameWindowPanel>("SaveGameWindow");
        panel.gameObject.AddComponent<CanvasGroup>();
        panel.manager = manager;
        panel.window = panel.gameObject;
        panel.menuWindow = new GameObject("Menu");
        panel.menuWindow.transform.SetParent(panel.transform);
        panel.confirmationWindow = new GameObject("Confirmation");
        panel.confirmationWindow.transform.SetParent(panel.transform);
        panel.toggleGroup = UI<ToggleGroup>("Slots", panel.menuWindow);
        panel.slots = new SaveGameSlot[3];
        for (int i = 0; i < 3; i++)
        {
            var slot = panel.slots[i] = UI<SaveGameSlot>("Slot" + i, panel.toggleGroup.gameObject);
            slot.gameButton = UI<Button>("Play", slot.gameObject);
            slot.newGamePanel = new GameObject("New");
            slot.newGamePanel.transform.SetParent(slot.transform);
            slot.newGameText = UI<TextMeshProUGUI>("NewText", slot.newGamePanel);
            slot.loadGamePanel = new GameObject("Load");
            slot.loadGamePanel.transform.SetParent(slot.transform);
            slot.areaText = UI<TextMeshProUGUI>("Area", slot.loadGamePanel);
            slot.dateTimeText = UI<TextMeshProUGUI>("Time", slot.loadGamePanel);
            slot.deleteButton = UI<Button>("Delete", slot.loadGamePanel);
            slot.areaImage = UI<Image>("AreaImage", slot.loadGamePanel);
            var toggle = slot.gameObject.AddComponent<Toggle>();
            // The toggle joins the group's list only while active, so any toggle not yet active is
            // registered by OnEnable when the panel is switched on below.
            toggle.group = panel.toggleGroup;
            toggle.onValueChanged.AddListener(slot.onSelected);
        }
        panel.gameObject.SetActive(true);
        // Switched on and then closed at once, so each test opens it with openWindow.
        panel.closeWindow();
        return new SlotWindow { panel = panel, slots = panel.slots };
    }

    private static int ServerSlots()
    {
        // -1 means no reply yet; the callback sets the number of slots the server lists.
        int count = -1;
        new GameSlotApiClient().GetSlots(r => count = r.data.Length);
        Until(() => count >= 0);
        return count;
    }

    [Fact]
    public void TheSlotWindowListsTheSavesAndAnEmptySlotStartsANewGameOnTheServer()
    {
        Serve(() =>
        {
            LogIn();
            PlaySomeGame("Scene.Campungku", 0);
            var menu = MainMenu();
            Until(() => menu.buttonPanel.activeSelf);
            var window = SaveWindow(menu.manager);

            window.panel.openWindow();
            // Slot 0 holds the local save from PlaySomeGame, shown with its area name and level;
            // slot 1 is empty and shows its new-game panel.
            Assert.True(window.slots[0].hasSaveGame);
            Assert.Equal("Camp Ungku | Lvl: 1", window.slots[0].areaText.text);
            Assert.False(window.slots[1].hasSaveGame);
            Assert.True(window.slots[1].newGamePanel.activeSelf);
            Assert.True(window.slots[0].gameButton.gameObject.activeSelf);

            window.slots[1].GetComponent<Toggle>().isOn = true;
            // The first tap on the newly selected slot leaves the active slot at 0; only the
            // second tap starts a game on slot 1.
            window.slots[1].onSlotTapped();
            Assert.Equal(0, GameSessionManager.shared().activeSlot);
            window.slots[1].onSlotTapped();

            Assert.Equal(1, GameSessionManager.shared().activeSlot);
            // Starting a game switches the window's input off at once.
            Assert.False(window.panel.window.GetComponent<CanvasGroup>().interactable);
            Until(() => SceneManager.GetActiveScene().name == "Scene.Campungku");
            // The server now lists two slots: the earlier game and the new one.
            Assert.Equal(2, ServerSlots());
            // A heartbeat updater exists once the game has started; Serve destroys it afterwards.
            Assert.NotNull(SingletonMonoBehaviour<HeartbeatUpdater>.shared());
        });
    }

    [Fact]
    public void ASavedSlotContinuesItsGameInItsScene()
    {
        Serve(() =>
        {
            // The save is made without logging in. That slot's data is kept, everything is reset
            // and the slot is written back, so slot 0 holds the 300-money game while the money in
            // memory is 0.
            PlaySomeGame("Scene.Subrosa", 300);
            var saved = GameSessionManager.shared().loadOnSlot(0);
            GameHelper.ResetData();
            GameSessionManager.shared().saveOnSlot(saved, 0);
            Assert.Equal(0, Money());
            var menu = MainMenu();
            var window = SaveWindow(menu.manager);

            window.panel.openWindow();
            // Loading the slot restores its money at once, before the scene change, and the scene
            // change keeps it.
            window.panel.loadSlot();

            Assert.Equal(300, Money());
            Until(() => SceneManager.GetActiveScene().name == "Scene.Subrosa");
            Assert.Equal(300, Money());
        });
    }

    [Fact]
    public void DeletingASlotAsksFirstThenRemovesItHereAndOnTheServer()
    {
        Serve(() =>
        {
            LogIn();
            PlaySomeGame("Scene.Campungku", 0);
            Until(() => Logged("save success") == 1);
            var menu = MainMenu();
            // Opening the menu while logged in leads to a second save success, so the test waits
            // for it before touching the slots.
            Until(() => menu.buttonPanel.activeSelf && Logged("save success") == 2);
            var window = SaveWindow(menu.manager);
            window.panel.openWindow();

            // Delete only opens the confirmation and hides the slot list; the save stays until
            // deleteSaveGameSlot.
            window.slots[0].onSaveGameDeleteTapped();
            Assert.True(window.panel.confirmationWindow.activeSelf);
            Assert.False(window.panel.menuWindow.activeSelf);
            Assert.NotNull(GameSessionManager.shared().loadOnSlot(0));

            window.panel.deleteSaveGameSlot();
            Until(() => Logged("delete success") == 1);

            Assert.Null(GameSessionManager.shared().loadOnSlot(0));
            Assert.False(window.slots[0].hasSaveGame);
            // The server lists no slots after the delete, so the slot was removed there as well as
            // locally.
            Assert.Equal(0, ServerSlots());
        });
    }

    // ---- the game on the server (B3)

    [Fact]
    public void AGameSavedToTheServerLoadsBackTheSameAndCanBeMarkedCompleted()
    {
        Serve(() =>
        {
            LogIn();
            PlaySomeGame("Scene.Reacta", 250);
            Until(() => Logged("save success") == 1);
            GameHelper.ResetData();
            Assert.Equal(0, Money());

            // Loading slot 0 from the server brings back the 250 money and the Scene.Reacta
            // position that ResetData had cleared.
            new LoadGameApiClient().Loadgame(0);
            Until(() => Logged("load success") == 1);
            Assert.Equal(250, Money());
            Assert.Equal("Scene.Reacta", MiscGameDataManager.shared().GetPlayerTransform().scene);

            new GameCompleteApiClient().GameCompleted(0);
            Until(() => Logged("completed success") == 1);
            string description = null;
            new GameSlotApiClient().GetSlots(r => description = r.data[0].description);
            Until(() => description != null);
            // The completed mark shows up in the slot's description as the server returns it.
            Assert.Contains("completed", description);
        });
    }

    // ---- log out (A5) and the heartbeat (A11)

    [Fact]
    public void LoggingOutInTheSettingsDropsTheTokenHereAndOnTheServer()
    {
        Serve(() =>
        {
            LogIn();
            // The token is kept so it can be put back after logout.
            string token = GameSessionManager.shared().masterToken;
            var loginWindow = new GameObject("LoginWindow");
            loginWindow.SetActive(false);
            var settings = World.Make<SettingViewController>();
            settings.loginWindow = loginWindow;
            settings.aceLoginButton = UI<Toggle>("Ace", settings.gameObject);
            settings.googlePlayButton = UI<Toggle>("GooglePlay", settings.gameObject);
            settings.gameObject.SetActive(true);
            // The Ace toggle comes up on while logged in.
            Assert.True(settings.aceLoginButton.isOn);

            // Switching the toggle off and calling its handler is what logs out.
            settings.aceLoginButton.isOn = false;
            settings.onAceLoginButtonToggled();
            Until(() => Logged("Logout success") == 1);
            Assert.False(GameSessionManager.shared().hasToken());

            // A request with the old token put back fails, so the server has dropped it too.
            HttpClient.shared().setToken(token);
            bool failed = false;
            new GameSlotApiClient().GetSlots(null, () => failed = true);
            Until(() => failed);

            // Switching the toggle back on opens the login window, hides the settings and turns
            // the toggle off again.
            settings.aceLoginButton.isOn = true;
            settings.onAceLoginButtonToggled();
            Assert.True(loginWindow.activeSelf);
            Assert.False(settings.gameObject.activeSelf);
            Assert.False(settings.aceLoginButton.isOn);
        });
    }

    [Fact]
    public void TheHeartbeatBeatsOnceAnIntervalWhileAGameRuns()
    {
        Serve(() =>
        {
            LogIn();
            HeartbeatUpdater.shared().start();
            // start is called twice, yet one beat arrives first and one more per interval, so the
            // second call adds no second beat.
            HeartbeatUpdater.shared().start();
            Until(() => Logged("heartbeat success") == 1);

            World.Run(HeartbeatUpdater.shared().interval);
            Until(() => Logged("heartbeat success") == 2);
            // A further second brings no third beat.
            World.Run(1f);
            Assert.Equal(2, Logged("heartbeat success"));
        });
    }

    // ---- quit (A10), credits and replay (A9)

    [Fact]
    public void BackAsksBeforeQuittingAndOnlyConfirmQuits()
    {
        Serve(() =>
        {
            var menu = MainMenu();
            int quits = 0;
            Action quit = () => quits++;
            Application.quitting += quit;
            try
            {
                World.Back();
                // Two Back presses still give one dialog.
                World.Back();
                var dialogs = menu.manager.canvas.GetComponentsInChildren<ConfirmationDialogController>(true);
                Assert.Single(dialogs);
                Assert.Equal("Quit", dialogs[0].titleText.text);
                Assert.Equal("Do you really want to quit the game?", dialogs[0].messageText.text);

                // Cancel removes the dialog without quitting; the 0.1 seconds of frames let its
                // removal take effect.
                dialogs[0].ButtonCancleOnClick();
                World.Run(0.1f);
                Assert.Equal(0, quits);
                Assert.Empty(menu.manager.canvas.GetComponentsInChildren<ConfirmationDialogController>(true));

                World.Back();
                // Confirm raises Application.quitting once, which the handler counts.
                menu.manager.canvas.GetComponentInChildren<ConfirmationDialogController>(true).ButtonConfirmOnClick();
                Assert.Equal(1, quits);
            }
            finally
            {
                Application.quitting -= quit;
            }
        });
    }

    [Fact]
    public void CreditsLoadTheCreditsSceneOnceAndReplayGoesBackToTheSplash()
    {
        Serve(() =>
        {
            var menu = MainMenu();
            var loads = new List<string>();
            UnityAction<Scene, LoadSceneMode> record = (scene, mode) => loads.Add(scene.name);
            SceneManager.sceneLoaded += record;
            try
            {
                menu.manager.CREDITS();
                // Called twice, yet the load list below shows the credits scene loaded once; the
                // call also sets VisitCredit to true in the data manager.
                menu.manager.CREDITS();
                Assert.Equal(true, Alriria.Core.Data.DataManager.defaultManager.getObject("VisitCredit"));
                Until(() => SceneManager.GetActiveScene().name == "Scene.Credits");

                // The credits scene's objects are built by hand, as MainMenu does for the menu.
                new GameObject("LevelController").AddComponent<LevelController>();
                new GameObject("AudioController").AddComponent<AudioController>();
                var end = World.Make<GameEndSceneController>();
                end.gameObject.SetActive(true);
                World.Run(1f);
                end.ReplayTheGame();
                Until(() => SceneManager.GetActiveScene().name == "Scene.Splash");
                // Each scene change passes through LoadingScreen first.
                Assert.Equal(new[] { "LoadingScreen", "Scene.Credits", "LoadingScreen", "Scene.Splash" }, loads);
            }
            finally
            {
                SceneManager.sceneLoaded -= record;
            }
        });
    }

    // ---- the active slot on the next menu check (A8), saving while logged in (B1-B3)

    [Fact]
    public void AGameOnSlot1SurvivesTheNextMenuCheck()
    {
        Serve(() =>
        {
            LogIn();
            PlaySomeGame("Scene.Campungku", 100);
            Until(() => Logged("save success") == 1);
            // After a game on slot 0 has been saved, slot 1 becomes active and a second game is
            // saved there.
            GameSessionManager.shared().activeSlot = 1;
            GameHelper.ResetData();
            PlaySomeGame("Scene.Reacta", 300);
            Until(() => Logged("save success") == 2);

            var menu = MainMenu();
            // The menu's check on start keeps slot 1 active: its 300 money and Scene.Reacta
            // remain.
            Until(() => menu.continueButton.activeSelf && menu.buttonPanel.activeSelf);
            Assert.Equal(300, Money());
            Assert.Equal("Scene.Reacta", GameSessionManager.shared().loadOnSlot(1).player_position.scene);
        });
    }

    [Fact]
    public void WhileLoggedInASaveAlsoReachesTheActiveSlotOnTheServer()
    {
        Serve(() =>
        {
            LogIn();
            GameSessionManager.shared().activeSlot = 2;
            PlaySomeGame("Scene.Reacta", 300);
            Until(() => Logged("save success") == 1);

            SlotJsonResponse[] slots = null;
            new GameSlotApiClient().GetSlots(r => slots = r.data);
            Until(() => slots != null);
            // The server holds exactly one slot, numbered 2, carrying the 300 money.
            Assert.Equal(2, Assert.Single(slots).slot);
            Assert.Equal(300, slots[0].json_data.currency.Aggregate);
        });
    }

    [Fact]
    public void AnExpiredSessionStopsTheHeartbeatAndTheMenuAsksToLogIn()
    {
        Serve(() =>
        {
            // A server started with a zero time span replaces the host, so this test expects the
            // session to expire right after login.
            HttpClient.shared().host = GameServer.Start(TimeSpan.Zero, ("user", "pw"));
            LogIn();
            HeartbeatUpdater.shared().start();
            // The failing heartbeat drops the token.
            Until(() => !GameSessionManager.shared().hasToken());

            World.Run(HeartbeatUpdater.shared().interval + 1f);
            Assert.True(MainMenu().login.gameObject.activeSelf);
            // After more than an interval just one heartbeat failed line appears, so the heartbeat
            // stopped after its first failure.
            Assert.Equal(1, Logged("heartbeat failed"));
        });
    }
}
