/*
 * Drives the game's singleton controllers, its main menu and its scene and trigger components
 * through whole play flows, then checks what reaches the save slot and what comes back from it.
 * Most tests start from World.Reset on a named scene. PlaySomeGame then fills the controllers, and
 * AssertTheGamePlayed checks those same values, so the two helpers must change together. A restart
 * is imitated by constructing fresh GameSessionManager and GameManager instances, which the tests
 * expect to reload from the slot. Scene loads run frame by frame, with a sceneLoaded handler
 * adding what each loaded scene needs, and Dispose removes the HeartbeatUpdater objects those
 * loads leave behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alriria.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's state and saving: new game, continue, auto-save, reset, picking up, paying, and the
/// save record's export and import.
/// </summary>
public class SavingTests : IDisposable
{
    /// <summary>
    /// The scene the menu's portal targets and that RunToWorldScene waits to become active; the
    /// saved player transform is keyed by the same name.
    /// </summary>
    private const string WorldScene = "Scene.Campungku";

    /// <summary>New game and continue start the heartbeat, which outlives scene loads.</summary>
    public void Dispose()
    {
        foreach (var updater in UnityEngine.Object.FindObjectsOfType<HeartbeatUpdater>())
        {
            // DestroyImmediate removes the objects at once rather than at frame end, so no updater
            // from one test is alive when the next test builds its scene.
            UnityEngine.Object.DestroyImmediate(updater.gameObject);
        }
    }

    /// <summary>
    /// The item PlaySomeGame adds; the save records it under the ID Item.Ingredient.Herb, which the
    /// first test and the save point test read back.
    /// </summary>
    private static SOItem Herb
    {
        get { return Resources.Load<SOItem>("GameAsset/ItemList/Item.Ingredient.Herb"); }
    }

    private static SOPetticleRif H2O
    {
        get { return Resources.Load<SOPetticleRif>("GameAsset/PetticleList/H2O_Lv01"); }
    }

    /// <summary>
    /// AssertTheGamePlayed expects this quest's first mission to read 4 after four herbs are added,
    /// so the quest counts herbs taken into the inventory.
    /// </summary>
    private static SOQuest Quest01
    {
        get { return Resources.Load<SOQuest>("GameAsset/QuestList/Quest.Campungku.Q01"); }
    }

    /// <summary>The main menu's objects as Scene.Mainmenu holds them, awake and started.</summary>
    private static MainMenuManager MainMenu(Currency startMoney, params ItemWithAmount[] items)
    {
        new GameObject("InputManager").AddComponent<InputManager>();
        // The object stays inactive while its components are added, so AudioController's Awake
        // runs only once its AudioSource is already there.
        var audio = new GameObject("AudioController");
        audio.SetActive(false);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioController>();
        audio.SetActive(true);

        var menu = World.Make<MainMenuManager>();
        menu.gameObject.AddComponent<LevelController>();
        // The target scene is what RunToWorldScene later waits for after STARTGAME or
        // CONTINUEGAME.
        menu.gameObject.AddComponent<PortalTrigger>().targetScene = WorldScene;
        menu.gameObject.AddComponent<ItemSupplier>();
        var free = menu.gameObject.AddComponent<FreeItemTrigger>();
        // The new-game gifts: the first test expects exactly this money and these items after
        // STARTGAME, replacing what an older save held.
        free.startMoney = startMoney;
        free.items = items.ToList();
        menu.startButton = new GameObject("Start");
        menu.startButton.AddComponent<Button>();
        menu.continueButton = new GameObject("Continue");
        menu.buttonPanelGameObject = new GameObject("Buttons");
        menu.loginWindowPanelGameObject = new GameObject("Login");
        menu.loginWindowPanelGameObject.SetActive(false);
        // Activating last lets every component above wake with its fields already set; the short
        // run lets their Start methods run too.
        menu.gameObject.SetActive(true);
        World.Run(0.1f);
        return menu;
    }

    /// <summary>
    /// Runs frames until the world scene is active, creating what the loading screen and the world
    /// scene hold as they load: the loading screen's LevelController and the world's SceneController.
    /// </summary>
    private static void RunToWorldScene()
    {
        // A scene loaded by name gets its controller here: LevelController lets the loading screen
        // move on, and SceneController in the world scene writes the save the first test reads.
        UnityAction<Scene, LoadSceneMode> onLoad = (scene, mode) =>
        {
            if (scene.name == "LoadingScreen") new GameObject("LevelController").AddComponent<LevelController>();
            if (scene.name == WorldScene) new GameObject("SceneController").AddComponent<SceneController>();
        };
        SceneManager.sceneLoaded += onLoad;
        try
        {
            // The loop is capped at 3600 frames, so a load that never finishes ends in the failing
            // assert below instead of hanging.
            for (int i = 0; i < 60 * 60 && SceneManager.GetActiveScene().name != WorldScene; i++) Engine.RunFrame();
            World.Run(0.1f);
        }
        finally
        {
            // Unsubscribed in finally, so a failed load leaves no handler adding controllers
            // during later tests' scene loads.
            SceneManager.sceneLoaded -= onLoad;
        }
        Assert.Equal(WorldScene, SceneManager.GetActiveScene().name);
    }

    /// <summary>A game in progress: herbs, money, a petticle, a quest, a state and a position.</summary>
    private static void PlaySomeGame()
    {
        InventoryController.shared().AddItem(Herb, 4);
        CurrencyController.shared().AddMoney(new Currency(250));
        // The true flag equips the petticle: AssertTheGamePlayed expects it first among the
        // equipped petticles.
        PetticleManager.shared().AddPetticle(H2O, true);
        QuestController.shared().AddQuest(Quest01);
        EventStateController.shared().SetEventState(new EventState(EventStateType.CU_Cinematic1, true));
        MiscGameDataManager.shared().SetPlayerTransform(WorldScene, new Vector3(1, 2, 3), Vector3.zero);
        // Hp on the party's Roub statistics is set so the restart tests also cover party data.
        PartyManager.shared().GetRoubStatistic().Hp = 40;
    }

    private static void AssertTheGamePlayed()
    {
        Assert.Equal(4, InventoryController.shared().GetItemQty(Herb));
        Assert.Equal(250, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Equal(1, PetticleManager.shared().GetPetticleQty(H2O));
        Assert.Equal("H2O_Lv01", PetticleManager.shared().GetEquippedPetticles2()[0].itemIDrif);
        Assert.Equal(QuestStateType.InProgress, QuestController.shared().GetQuestState(Quest01));
        Assert.Equal(4, QuestController.shared().GetQuestItem(Quest01).GetAmount(Quest01.questMission[0]));
        Assert.True(EventStateController.shared().IsEventStateMeet(new EventState(EventStateType.CU_Cinematic1, true)));
        // Only y is compared; the transform was saved as (1, 2, 3).
        Assert.Equal(2f, MiscGameDataManager.shared().GetPlayerTransform().y);
        Assert.Equal(40, PartyManager.shared().GetRoubStatistic().Hp);
        // The achievement follows owned currency, so the 250 added by PlaySomeGame shows here too.
        Assert.Equal(250, AchievementController.shared().GetAchievementValue("Achievement.Currency.Owned.Tier01"));
    }

    [Fact]
    public void NewGameGivesTheFreeItemsAndMoneyAndTheWorldSceneWritesTheFirstSave()
    {
        World.Reset("Scene.Mainmenu");
        // An older game is saved first, so the asserts prove STARTGAME discards it: 4 herbs and
        // 250 money give way to the menu's 3 herbs and 100.
        PlaySomeGame();
        GameHelper.SaveGame();
        var menu = MainMenu(new Currency(100), new ItemWithAmount { item = Herb, qty = 3 });

        menu.STARTGAME();

        Assert.Equal(3, InventoryController.shared().GetItemQty(Herb));
        Assert.Equal(100, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Empty(PetticleManager.shared().GetPetticles());
        // Right after STARTGAME the slot reads null; only entering the world scene writes the
        // first save.
        Assert.Null(GameSessionManager.shared().loadOnSlot());
        RunToWorldScene();
        var save = GameSessionManager.shared().loadOnSlot();
        Assert.Equal("Item.Ingredient.Herb", save.inventories.Single().itemID);
        Assert.Equal(3, save.inventories.Single().quantity);
        Assert.Equal(100, save.currency.Aggregate);
        // The quest from the older save is not carried into the new one.
        Assert.Empty(save.quests);
    }

    [Fact]
    public void ContinueLoadsTheSavedGameIntoEveryControllerAfterARestart()
    {
        World.Reset("Scene.Mainmenu");
        PlaySomeGame();
        GameHelper.SaveGame();
        // Played on without saving, then the game is closed.
        InventoryController.shared().AddItem(Herb, 2);
        // Herbs, a payment and a second petticle after the save; continuing must show none of
        // them.
        CurrencyController.shared().PayMoney(new Currency(50));
        PetticleManager.shared().AddPetticle(H2O);

        // Constructing new managers plays the part of closing and reopening the game.
        new GameSessionManager();
        new GameManager();
        var menu = MainMenu(new Currency(100));
        // Closing the login panel without signing in looks for a local save.
        menu.checkLocalSavedGame();
        // The button is shown only because checkLocalSavedGame found the save written above.
        Assert.True(menu.continueButton.activeSelf);
        menu.CONTINUEGAME();
        RunToWorldScene();

        AssertTheGamePlayed();
    }

    [Fact]
    public void AutoSaveOnEnteringASceneIsLoadedBackByAFreshGameManager()
    {
        World.Reset(WorldScene);
        PlaySomeGame();
        var scene = World.Make<SceneController>();
        // Activating a SceneController in the world scene writes the auto-save holding
        // PlaySomeGame's state.
        scene.gameObject.SetActive(true);
        World.Run(0.1f);
        // These two herbs come after the auto-save, so after the new GameManager reloads,
        // AssertTheGamePlayed still expects 4.
        InventoryController.shared().AddItem(Herb, 2);

        new GameManager();

        AssertTheGamePlayed();
    }

    [Fact]
    public void ResetLeavesANewGameThatARestartDoesNotUndo()
    {
        World.Reset(WorldScene);
        PlaySomeGame();
        GameHelper.SaveGame();
        // The volume goes into utilities data, kept apart from the game save; reset must clear the
        // game yet keep 0.25.
        GameManager.shared().GameAudioVolume = 0.25f;
        GameManager.shared().SaveUtilitiesData();

        // ResetDataAndGoToMainMenu clears the data and loads the main menu, which the next assert
        // checks.
        World.Make<UIProfileManager>().ResetDataAndGoToMainMenu();
        World.Run(0.1f);

        Assert.Equal("Scene.Mainmenu", SceneManager.GetActiveScene().name);
        new GameSessionManager();
        new GameManager();
        // After the imitated restart nothing of the old game reloads: no saved game, empty
        // controllers and no player transform.
        Assert.False(GameSessionManager.shared().hasSavedGame());
        Assert.Equal(0, InventoryController.shared().GetItemQty(Herb));
        Assert.Equal(0, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Empty(PetticleManager.shared().GetPetticles());
        Assert.Empty(QuestController.shared().AllQuest);
        Assert.Empty(EventStateController.shared().GetEventState());
        Assert.Null(MiscGameDataManager.shared().GetPlayerTransform());
        Assert.Equal(0, AchievementController.shared().GetAchievementValue("Achievement.Currency.Owned.Tier01"));
        Assert.Equal(0.25f, GameManager.shared().GameAudioVolume);
    }

    [Fact]
    public void PickingUpItemsAndMoneyFillsTheInventoryUpToTheStackLimit()
    {
        World.Reset(WorldScene);
        // The quest comes before the herbs so its mission counts the pickups; 5 held plus two
        // suppliers of 4 would make 13.
        QuestController.shared().AddQuest(Quest01);
        InventoryController.shared().AddItem(Herb, 5);
        var picker = World.Make<ItemPickerTrigger>();
        picker.gameObject.AddComponent<SphereCollider>();
        var supplier = picker.gameObject.AddComponent<ItemSupplier>();
        supplier.item = Herb;
        supplier.amount = 4;
        var child = new GameObject("Second").AddComponent<ItemSupplier>();
        child.item = Herb;
        child.amount = 4;
        child.transform.SetParent(picker.transform);
        picker.eventState = ScriptableObject.CreateInstance<SOEventState>();
        picker.eventState.EventState = new List<EventState> { new EventState(EventStateType.CU_Cinematic1, true) };
        picker.gameObject.SetActive(true);
        var npc = new GameObject("Npc").AddComponent<SphereCollider>();
        var player = new GameObject("Player") { tag = "Player" }.AddComponent<SphereCollider>();

        // A collider without the Player tag picks nothing up, so the count stays 5.
        picker.SendMessage("OnTriggerEnter", npc);
        Assert.Equal(5, InventoryController.shared().GetItemQty(Herb));
        picker.SendMessage("OnTriggerEnter", player);
        World.Run(0.1f);

        // The count stops at 10 rather than 13, the herb's stack limit in this test's terms, and
        // that pickup completes the quest.
        Assert.Equal(10, InventoryController.shared().GetItemQty(Herb));
        Assert.Equal(QuestStateType.Completed, QuestController.shared().GetQuestState(Quest01));
        Assert.True(EventStateController.shared().IsEventStateMeet(new EventState(EventStateType.CU_Cinematic1, true)));
        // Unity's overloaded == reports a destroyed object as null, so the picker removed itself
        // after the pickup.
        Assert.True(picker == null);

        var money = World.Make<CurrencySupplier>();
        money.currency = new Currency(5, 1, 0);
        money.gameObject.SetActive(true);
        money.TakeMoney();
        money.TakeMoney();
        // From an empty purse, two calls give 210, so each adds 105: 5 plus 100 for the middle
        // unit, as the payment test also implies.
        Assert.Equal(210, CurrencyController.shared().PlayerCurrency.Aggregate);
    }

    [Fact]
    public void PayingWithTooLittleMoneyIsRefusedAndTakesNothing()
    {
        World.Reset(WorldScene);
        CurrencyController.shared().AddMoney(new Currency(99, 0, 0));
        var price = World.Make<CurrencySupplier>();
        price.currency = new Currency(0, 1, 0);
        price.gameObject.SetActive(true);

        // 99 falls short of Currency(0, 1, 0): PayMoney takes nothing and IsAffordable agrees.
        price.PayMoney();
        Assert.Equal(99, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.False(CurrencyController.shared().IsAffordable(0, 1, 0));

        // One more makes 100, exactly the price, and paying leaves 0.
        CurrencyController.shared().AddMoney(1, 0, 0);
        price.PayMoney();
        Assert.Equal(0, CurrencyController.shared().PlayerCurrency.Aggregate);
    }

    [Fact]
    public void AnExportedSaveImportsBackToTheSameState()
    {
        World.Reset(WorldScene);
        PlaySomeGame();
        JsonGameData before = JsonGameData.Populate();
        // The export before any reset is the reference text that the import, a fresh Populate and
        // the save slot must each reproduce.
        string text = before.ExportToJsonString();

        GameHelper.ResetData();
        // The herb count at 0 shows that ResetData cleared the controllers, so the import alone
        // restores the state.
        Assert.Equal(0, InventoryController.shared().GetItemQty(Herb));
        JsonUtility.FromJson<JsonGameData>(text).ImportToDatabase();

        AssertTheGamePlayed();
        JsonGameData after = JsonGameData.Populate();
        // date_time is overwritten with the first record's value so the text comparison covers
        // every other field.
        after.date_time = before.date_time;
        Assert.Equal(text, after.ExportToJsonString());
        // The slot holds the imported state too, exporting to the same text.
        JsonGameData saved = GameSessionManager.shared().loadOnSlot();
        saved.date_time = before.date_time;
        Assert.Equal(text, saved.ExportToJsonString());
    }

    [Fact]
    public void ASavePointSavesWithItsPopupButNotInBattleNorAgainWithinFiveSeconds()
    {
        var canvas = World.Hud().transform.parent.gameObject;
        // The canvas is tagged MainCanvas and the library given the save popup prefab, so a save
        // can show its popup under this canvas.
        canvas.tag = "MainCanvas";
        var library = World.Make<PrefabLibrary>();
        library.prefabSavePopup = Resources.Load<GameObject>("Prefabs/UI/Generic/SavePopup");
        library.gameObject.SetActive(true);
        var roub = SceneController.shared().RoubPlayerObject;
        var point = new GameObject("SavePoint", typeof(BoxCollider), typeof(SavePointTrigger));
        Action enter = () => point.SendMessage("OnTriggerEnter", roub.GetComponent<Collider>());
        // Sums the saved herb quantities, so each save shows as a change in this count.
        Func<int> savedHerbs = () => GameSessionManager.shared().loadOnSlot().inventories.Sum(i => i.itemID == "Item.Ingredient.Herb" ? i.quantity : 0);
        World.Run(0.1f);

        InventoryController.shared().AddItem(Herb, 1);
        // While Roub is in battle, entering saves nothing and shows no popup.
        roub.GetComponent<MoonBeingController>().isOnBattle = true;
        enter();
        Assert.Equal(0, savedHerbs());
        Assert.Null(canvas.GetComponentInChildren<AutoPopup>());

        roub.GetComponent<MoonBeingController>().isOnBattle = false;
        enter();
        Assert.Equal(1, savedHerbs());
        var popup = canvas.GetComponentInChildren<AutoPopup>();
        Assert.Equal("Game saved...", popup.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.True(popup.GetComponent<Animator>().GetBool("Slide"));

        InventoryController.shared().AddItem(Herb, 1);
        // 4.5 s after the save is within five seconds, so entering again saves nothing: the slot
        // keeps 1 herb while 2 are held, and the popup's Slide is already off.
        World.Run(4.5f);
        enter();
        Assert.Equal(1, savedHerbs());
        Assert.False(popup.GetComponent<Animator>().GetBool("Slide"));

        // 0.6 s more passes five seconds, so the save goes through (2 herbs) and the same popup
        // object slides in again rather than a new one.
        World.Run(0.6f);
        enter();
        Assert.Equal(2, savedHerbs());
        Assert.Same(popup, canvas.GetComponentInChildren<AutoPopup>());
        Assert.True(popup.GetComponent<Animator>().GetBool("Slide"));
    }
}
