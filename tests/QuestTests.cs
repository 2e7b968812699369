/*
 * Exercises the game's quest, achievement, profile, chempendium and volume code through hand-built
 * Unity objects, asserting on the text, state and objects each step leaves behind. Every test
 * starts from World.Reset, reaches the game's singletons through their shared() accessors, and
 * advances time with World.Run so that delayed popups, timers and deferred destroys take effect.
 * Static helpers assemble what the managers look up: Hud adds the canvas, audio, prefab library
 * and window manager, while Window, Fill and Tab build an inactive window whose public UI fields
 * are all set. Persistence is checked by calling GameHelper.SaveGame or triggering a save, then
 * constructing a new GameManager and reading the values back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alriria.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests
{
    /// <summary>
    /// Builds the resource path from the asset id alone, so an id with no matching asset under the
    /// quest list yields whatever Resources.Load returns for a missing asset, and the calling test
    /// then fails on first use.
    /// </summary>
    static SOQuest Quest(string id)
    {
        return Resources.Load<SOQuest>("GameAsset/QuestList/" + id);
    }

    static SOItem Herb
    {
        get { return Resources.Load<SOItem>("GameAsset/ItemList/Item.Ingredient.Herb"); }
    }

    static SOActor Bery
    {
        get { return Resources.Load<SOActor>("GameAsset/ActorList/Actor.NPC.Bery"); }
    }

    /// <summary>
    /// Reads the live state from the QuestController singleton, so it reflects whatever earlier
    /// steps of the same test did to that quest.
    /// </summary>
    static QuestStateType State(SOQuest quest)
    {
        return QuestController.shared().GetQuestState(quest);
    }

    /// <summary>The scene objects the HUD jobs look up: canvas, audio, prefab library, window manager.</summary>
    static GameObject Hud()
    {
        // The canvas is returned so tests can search it for the popups and panels the jobs spawn
        // beneath it.
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        canvas.tag = "MainCanvas";
        var audio = new GameObject("Audio");
        // The object is made inactive before its components are added, so the AudioController's
        // Awake is deferred until activation, when the AudioSource beside it already exists.
        audio.SetActive(false);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioController>();
        audio.SetActive(true);
        // Only the four prefabs below are set on the library; they cover the quest-accepted popup,
        // the result panel, the level-up effect and the notification popup used by these tests.
        var library = World.Make<PrefabLibrary>();
        library.prefabQuestAccepted = Resources.Load<GameObject>("Prefabs/UI/Quest/QuestAccepted");
        library.prefabResultPanel = Resources.Load<GameObject>("Prefabs/UI/ResultPanel");
        library.prefabLevelUp = Resources.Load<GameObject>("Prefabs/UI/LevelUp");
        library.prefabPopupNotification = Resources.Load<GameObject>("Prefabs/UI/Generic/PopupNotification");
        library.gameObject.SetActive(true);
        World.Make<UIGeneralManager>().gameObject.SetActive(true);
        return canvas;
    }

    /// <summary>Gives every unset UI field of a window a child object of its type, as the scene does.</summary>
    static void Fill(Component owner)
    {
        // Only public instance fields are visited, so private or serialized-private fields are
        // left unset.
        foreach (var f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType;
            // A field is skipped when it already holds a value or when its type is not one of the
            // nine listed UI types, so a second call on the same component changes nothing.
            if (f.GetValue(owner) != null || !(t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform)
                || t == typeof(TextMeshProUGUI) || t == typeof(Image) || t == typeof(Slider) || t == typeof(Animator)
                || t == typeof(TapAndHoldComponent) || t == typeof(ToggleGroup)))
            {
                continue;
            }
            // The child is named after the field, which lets later lookups by name find it, and it
            // is parented under the owner so it is activated and destroyed together with the
            // owner.
            var go = new GameObject(f.Name);
            go.transform.SetParent(owner.transform);
            var rect = go.AddComponent<RectTransform>();
            object value = go;
            // Transform and RectTransform fields get the child's RectTransform, a GameObject field
            // gets the child itself, and any other listed type is added to the child as a new
            // component.
            if (t == typeof(Transform) || t == typeof(RectTransform)) value = rect;
            else if (t != typeof(GameObject)) value = go.AddComponent(t);
            f.SetValue(owner, value);
        }
    }

    static Toggle Tab(ToggleGroup group, string name)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(group.transform);
        var toggle = go.AddComponent<Toggle>();
        // Joining the group makes switching one tab on turn the others off, which is what the tab
        // listeners in the window helpers react to.
        toggle.group = group;
        return toggle;
    }

    /// <summary>A window object holding a manager of type T, inactive until the test opens it.</summary>
    static T Window<T>() where T : Component
    {
        // The outer window is made inactive before the manager is added, so the manager's Awake
        // and OnEnable wait until a test activates the window, after Fill and the helper's extra
        // wiring are in place.
        var window = new GameObject(typeof(T).Name + " Window");
        window.AddComponent<RectTransform>();
        window.SetActive(false);
        var go = new GameObject(typeof(T).Name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(window.transform);
        var manager = go.AddComponent<T>();
        Fill(manager);
        return manager;
    }

    [Fact]
    public void AQuestIsTakenOnceWithItsPopupAndOnlyWhenItsRequirementIsMet()
    {
        World.Reset();
        var canvas = Hud();
        var npc = World.Make<QuestSupplier>("Bery");
        npc.quest = Quest("Quest.Campungku.Q04");
        npc.gameObject.SetActive(true);

        // Taking the quest is expected to set it in progress, show the accept popup titled with
        // the quest name in dashes, and register a loaded window with the window manager.
        npc.TakeQuest();
        Assert.Equal(QuestStateType.InProgress, State(npc.quest));
        var popup = canvas.GetComponentInChildren<UIPopupQuestAcceptHandler>();
        Assert.Equal("-Herbs for Bery-", popup.titleGameObject.GetComponent<TextMeshProUGUI>().text);
        Assert.True(UIGeneralManager.shared().AnyLoadedWindowExist);

        // A second take of a quest already in progress must not add a second popup; after 3.5
        // seconds the single popup is gone and no loaded window remains.
        npc.TakeQuest();
        Assert.Single(canvas.GetComponentsInChildren<UIPopupQuestAcceptHandler>());
        World.Run(3.5f);
        Assert.Null(canvas.GetComponentInChildren<UIPopupQuestAcceptHandler>());
        Assert.False(UIGeneralManager.shared().AnyLoadedWindowExist);

        // Q03 is offered only once Q04 is finished; force skips the requirement.
        var requirement = ScriptableObject.CreateInstance<SOStateRequirement>();
        // The requirement holds one condition: the quest Q04, already assigned to the first
        // supplier, must be in the Finished state, which it is not, since it was only taken.
        requirement.StateRequirement = new List<GameStateModel> { new GameStateModel {
            trigger = GameStateTriggerType.QuestState,
            questState = new QuestState { quest = npc.quest, state = QuestStateType.Finished } } };
        var next = World.Make<QuestSupplier>("Bery 2");
        next.quest = Quest("Quest.Campungku.Q03");
        next.stateRequirement = requirement;
        next.gameObject.SetActive(true);
        next.TakeQuest();
        // With the requirement unmet the plain call leaves Q03 untaken and shows nothing.
        Assert.Equal(QuestStateType.NotTaken, State(next.quest));

        // Without an audio controller the popup still starts, silent.
        Object.Destroy(AudioController.shared().gameObject);
        World.Run(0.1f);
        var exceptions = new List<string>();
        // Only messages of type Exception are recorded, so warnings or normal logs from the popup
        // do not fail the test; the handler is removed again before the asserts.
        Application.LogCallback record = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        Application.logMessageReceived += record;
        next.TakeQuest(true);
        World.Run(0.1f);
        Application.logMessageReceived -= record;
        Assert.Equal(QuestStateType.InProgress, State(next.quest));
        Assert.Empty(exceptions);
    }

    [Fact]
    public void KillCollectAndTalkMissionsCompleteTheQuest()
    {
        World.Reset();
        var quest = Quest("Quest.Campungku.Q03");
        // Herbs held before the quest is taken count toward it.
        InventoryController.shared().AddItem(Herb, 1);
        Assert.True(QuestController.shared().AddQuest(quest));
        // Adding the same quest a second time returns false, so it is only tracked once.
        Assert.False(QuestController.shared().AddQuest(quest));
        var progress = QuestController.shared().GetQuestItem(quest);

        var alcyon = World.Make<MonsterSupplier>("Alcyon");
        alcyon.creature = Resources.Load<SOCreature>("GameAsset/CreatureList/Monster.Alcyon");
        alcyon.gameObject.SetActive(true);
        // Three kills against a two-kill mission leave the count at 2: progress is capped at the
        // mission's target, which the quest log later shows as 0/2.
        alcyon.Kill();
        alcyon.Kill();
        alcyon.Kill();
        Assert.Equal(2, progress.GetAmount(quest.questMission[0]));

        var herbs = World.Make<ItemSupplier>("Herbs");
        herbs.item = Herb;
        herbs.amount = 2;
        herbs.gameObject.SetActive(true);
        // The supplier hands over two herbs, which with the one held before makes 3, the full
        // amount of the collect mission, yet the quest stays in progress until the talk mission is
        // done.
        herbs.TakeItem();
        Assert.Equal(3, progress.GetAmount(quest.questMission[1]));
        Assert.Equal(QuestStateType.InProgress, State(quest));

        var bery = World.Make<ObjController>("Bery");
        bery.actor = Bery;
        bery.gameObject.SetActive(true);
        // Talking to the actor named in the third mission finishes the last mission and moves the
        // quest to Completed.
        bery.Talk();
        Assert.Equal(QuestStateType.Completed, State(quest));
    }

    [Fact]
    public void ACompletedQuestIsDeliveredForItsRewardAndNotBefore()
    {
        World.Reset();
        var canvas = Hud();
        var npc = World.Make<QuestSupplier>("Bery");
        npc.quest = Quest("Quest.Campungku.Q04");
        npc.gameObject.SetActive(true);
        QuestController.shared().AddQuest(npc.quest);

        // Delivering before the two herbs are held leaves the quest in progress and opens no
        // result panel.
        npc.DeliverQuest();
        Assert.Equal(QuestStateType.InProgress, State(npc.quest));
        Assert.Null(canvas.GetComponentInChildren<ResultPanelController>());

        InventoryController.shared().AddItem(Herb, 2);
        // Refresh is called after each inventory change, so here the quest state follows the herb
        // count only when it is asked to.
        QuestController.shared().Refresh();
        Assert.Equal(QuestStateType.Completed, State(npc.quest));
        // A delivery quest falls back when the items are no longer held.
        InventoryController.shared().RemoveItem(Herb, 1);
        QuestController.shared().Refresh();
        Assert.Equal(QuestStateType.InProgress, State(npc.quest));
        InventoryController.shared().AddItem(Herb, 1);
        QuestController.shared().Refresh();

        // The equipped book gives 10% more experience.
        PartyManager.shared().GetRoubStatistic().SetWeapon(Resources.Load<EquipmentItem>("GameAsset/ItemList/Item.Book.Basics"));
        npc.DeliverQuest();
        Assert.Equal(QuestStateType.Finished, State(npc.quest));
        // Delivery takes both herbs, leaving none.
        Assert.Equal(0, InventoryController.shared().GetItemQty(Herb));
        var panel = canvas.GetComponentInChildren<ResultPanelController>();
        // A click straight after delivery is expected to leave the currency at 0, so the panel
        // gives nothing until its 3-second delay has run.
        panel.OnClick();
        Assert.Equal(0, CurrencyController.shared().PlayerCurrency.Aggregate);

        World.Run(3f);
        panel.OnClick();
        World.Run(0.1f);
        // After the delay the click closes the panel and pays out: 30 currency, one herb back (the
        // two held were taken, so this one comes from the reward), and 44 experience, which is
        // Q04's 40 raised by the book's 10 percent.
        Assert.Equal(30, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Equal(1, InventoryController.shared().GetItemQty(Herb));
        Assert.Equal(44, PartyManager.shared().GetRoubStatistic().Experience);
        Assert.Null(canvas.GetComponentInChildren<ResultPanelController>());
        Assert.False(UIGeneralManager.shared().AnyLoadedWindowExist);
        // A finished quest cannot be delivered again; the controller returns false.
        Assert.False(QuestController.shared().DeliverQuest(npc.quest));
    }

    static UIQuestManager QuestLog()
    {
        var log = Window<UIQuestManager>();
        // The quest panel gets a GridLayoutGroup and the tutorial frame a TutorialMenuController
        // because Fill gives them only a RectTransform.
        log.transQuestPanel.gameObject.AddComponent<GridLayoutGroup>();
        log.tutorialFrame.AddComponent<TutorialMenuController>();
        var tabs = new GameObject("Tabs");
        log.itemTabToggleGroup = tabs.AddComponent<ToggleGroup>();
        foreach (var area in new[] { AreaType.Campungku, AreaType.Reacta, AreaType.Subrosa })
        {
            // Tab names must match the names the later FindChild calls use, including the casing
            // in "Tab CampUngku" and "Tab SubRosa".
            var tab = Tab(log.itemTabToggleGroup, area == AreaType.Campungku ? "Tab CampUngku" : area == AreaType.Reacta ? "Tab Reacta" : "Tab SubRosa");
            tab.gameObject.AddComponent<QuestTabHandler>().area = area;
            // The listener runs on every change, both on and off, so each switch of tab calls
            // ViewTab twice, once for the tab turned off and once for the tab turned on.
            tab.onValueChanged.AddListener(on => log.ViewTab());
        }
        return log;
    }

    [Fact]
    public void TheQuestLogListsTheQuestsOfEachAreaAndShowsOne()
    {
        // The scene is set to Campungku, so the log opens on that area's tab and lists its three
        // quests, not the Reacta quest.
        World.Reset("Scene.Campungku");
        Hud();
        // Two herbs make Q04 completed and leave Q03's collect mission at 2 of 3, which the
        // description assert below depends on.
        InventoryController.shared().AddItem(Herb, 2);
        QuestController.shared().AddQuest(Quest("Quest.Campungku.Q03"));
        QuestController.shared().AddQuest(Quest("Quest.Campungku.Q04"));
        QuestController.shared().AddQuest(Quest("Quest.Campungku.Q01"));
        QuestController.shared().AddQuest(Quest("Quest.Reacta.Q01"));
        var log = QuestLog();

        log.transform.parent.gameObject.SetActive(true);
        World.Run(0.1f);
        // Quests in the same state and of the same index come in no set order.
        var buttons = log.transQuestPanel.GetComponentsInChildren<UIQuestTapHandler>().OrderBy(b => b.soQuest.objectID).ToArray();
        Assert.Equal(new[] { "Quest.Campungku.Q01", "Quest.Campungku.Q03", "Quest.Campungku.Q04" }, buttons.Select(b => b.soQuest.objectID));
        Assert.Equal("Herbs for Bery", buttons[2].transform.FindChild("Text Quest Name").GetComponent<TextMeshProUGUI>().text);
        // Q04 is complete with both herbs held, so its progress bar is full.
        Assert.Equal(1f, buttons[2].GetComponent<UIQuestProgressIndicator>().imgQuestProgressFill.fillAmount);
        // The first opening shows the first quest for the tutorial.
        Assert.Equal(log.transQuestPanel.GetComponentInChildren<UIQuestTapHandler>().soQuest.GetQuestName(), log.textQuestName.text);

        buttons[0].RespondToClick();
        Assert.Equal("Herb Gathering", log.textQuestName.text);
        Assert.Equal("Bery", log.textQuestGiverName.text);
        buttons[2].RespondToClick();
        Assert.Equal("Herbs for Bery", log.textQuestName.text);
        Assert.Equal(1, log.transRewardList.childCount);
        buttons[1].RespondToClick();
        Assert.Equal("Bery", log.textQuestGiverName.text);
        // The description is the quest text, a blank line, then one line per mission with its
        // current and target counts: no Alcyon killed, two of three herbs, no talk yet.
        Assert.Equal("Bery needs help around the camp.\n\nDefeat Alcyons (0/2)\nCollect herbs (2/3)\nTalk to Bery (0/1)\n", log.textQuestDesc.text);

        log.itemTabToggleGroup.transform.FindChild("Tab Reacta").GetComponent<Toggle>().isOn = true;
        World.Run(0.1f);
        Assert.Equal("Reac Ta", log.textAreaName.text);
        Assert.Equal(new[] { "Quest.Reacta.Q01" }, log.transQuestPanel.GetComponentsInChildren<UIQuestTapHandler>().Select(b => b.soQuest.objectID));
        // Back from another area's tab returns false and switches to the scene's area, which lists
        // three quests again; a second back returns true and closes the window.
        Assert.False(log.AndroidBackOnClick());
        World.Run(0.1f);
        Assert.Equal(3, log.transQuestPanel.GetComponentsInChildren<UIQuestTapHandler>().Length);
        Assert.True(log.AndroidBackOnClick());
        Assert.False(log.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void TheQuestLogOpenedAgainInALaterAreaStillSwitchesToTheFirstArea()
    {
        // The scene is Reacta, so this area's tab is the one on when the log opens.
        World.Reset("Scene.Reacta");
        Hud();
        QuestController.shared().AddQuest(Quest("Quest.Campungku.Q01"));
        QuestController.shared().AddQuest(Quest("Quest.Reacta.Q01"));
        var log = QuestLog();
        log.transform.parent.gameObject.SetActive(true);
        World.Run(0.1f);
        // ExitQuest is expected to close the window and keep its tab state, which the reopening
        // relies on.
        log.ExitQuest();
        // Opened again, the area's tab is still on from the last time.
        log.transform.parent.gameObject.SetActive(true);
        World.Run(0.1f);
        Assert.Equal(new[] { "Quest.Reacta.Q01" }, log.transQuestPanel.GetComponentsInChildren<UIQuestTapHandler>().Select(b => b.soQuest.objectID));

        // Turning the first tab on switches area and list even though the scene is Reacta.
        log.itemTabToggleGroup.transform.FindChild("Tab CampUngku").GetComponent<Toggle>().isOn = true;
        World.Run(0.1f);
        Assert.Equal("Camp Ungku", log.textAreaName.text);
        Assert.Equal(new[] { "Quest.Campungku.Q01" }, log.transQuestPanel.GetComponentsInChildren<UIQuestTapHandler>().Select(b => b.soQuest.objectID));
    }

    [Fact]
    public void TheTrackerCyclesTheActiveQuestsAndShowsProgressForAWhile()
    {
        World.Reset();
        Hud();
        var q03 = Quest("Quest.Campungku.Q03");
        var q04 = Quest("Quest.Campungku.Q04");
        InventoryController.shared().AddItem(Herb, 2);
        QuestController.shared().AddQuest(q03);
        QuestController.shared().AddQuest(q04);
        var tracker = World.Make<UIQuestDisplayManager>();
        // Fill is called before the tracker is activated, and questFullDetail gets an Animator
        // only afterwards because Fill gives a GameObject field no components.
        Fill(tracker);
        tracker.slideSound = Resources.Load<AudioClip>("SFX/UI/Slide");
        tracker.questFullDetail.AddComponent<Animator>();
        tracker.gameObject.SetActive(true);
        // The short run lets the tracker read the two active quests and show the first.
        World.Run(0.1f);

        // Sorted by state, the completed Q04 comes second and is shown first, by its completion text.
        Assert.Equal("Herbs for Bery", tracker.textQuestName.text);
        Assert.Equal("Go back to Bery", tracker.textQuestMissionList.text);
        // Cycling moves to the next active quest, Q03.
        tracker.CycleQuest();
        Assert.Equal("Pests in the Camp", tracker.textQuestName.text);

        var alcyon = World.Make<MonsterSupplier>();
        alcyon.creature = Resources.Load<SOCreature>("GameAsset/CreatureList/Monster.Alcyon");
        // A kill refreshes the mission list at once, to 1 of 2, and hides the quest button while
        // the progress is shown.
        alcyon.Kill();
        Assert.Equal("Defeat Alcyons 1/2\nCollect herbs 2/3\nTalk to Bery 0/1\n", tracker.textQuestMissionList.text);
        Assert.False(tracker.questButton.activeSelf);
        // After 5.5 seconds the progress display ends and the button is shown again.
        World.Run(5.5f);
        Assert.True(tracker.questButton.activeSelf);

        // In permanent mode the button stays hidden even past the same delay.
        tracker.ShowPermanent();
        World.Run(6f);
        Assert.False(tracker.questButton.activeSelf);

        // Delivering both quests with these flags leaves no active quest, and the tracker says so.
        QuestController.shared().DeliverQuest(q04, false, true);
        QuestController.shared().DeliverQuest(q03, false, true);
        Assert.Equal("No quests", tracker.textQuestName.text);
    }

    static int Achievement(string id)
    {
        return AchievementController.shared().GetAchievementValue(id);
    }

    [Fact]
    public void AnAchievementCountsUpIsKeptAcrossASaveAndUnlocksOnce()
    {
        World.Reset();
        Hud();
        for (int i = 0; i < 3; i++)
        {
            // Each call counts one Alcyon kill towards Achievement.Alcyons.05.
            AchievementController.TriggerKillAlcyons();
        }
        Assert.Equal(3, Achievement("Achievement.Alcyons.05"));
        // The count of 3 is saved here, and the new GameManager below must read it back before
        // further kills are counted.
        GameHelper.SaveGame();

        new GameManager();
        Assert.Equal(3, Achievement("Achievement.Alcyons.05"));
        for (int i = 0; i < 3; i++)
        {
            AchievementController.TriggerKillAlcyons();
        }
        // Three more kills from 3 give 5 and not 6: the value stops at the achievement's goal, and
        // reaching it unlocks the achievement.
        Assert.Equal(5, Achievement("Achievement.Alcyons.05"));
        // GameObject.Find only returns an active object, so the popup must be active when the
        // unlock happens.
        var popup = GameObject.Find("AchievementPopup").GetComponent<AutoPopupWithImage>();
        Assert.Equal("Achievement Unlocked!\nAlcyon Hunter", popup.text.text);
        Assert.True(popup.GetComponent<Animator>().GetBool("Slide"));
        // After 3.5 seconds the popup's Slide flag is cleared again.
        World.Run(3.5f);
        Assert.False(popup.GetComponent<Animator>().GetBool("Slide"));

        // Google Play is not signed in here: its mirror of the progress reports nothing.
        var logs = new List<string>();
        Application.LogCallback record = (m, st, t) => logs.Add(m);
        Application.logMessageReceived += record;
        // The repository's call is expected to log nothing while not signed in.
        new GPGRepository().TriggerKillAlcyons();
        Application.logMessageReceived -= record;
        Assert.Empty(logs);
    }

    [Fact]
    public void ALossEndsTheWinningStreakAndIsSavedAtOnce()
    {
        World.Reset();
        AchievementController.TriggerWinConsecutive();
        AchievementController.TriggerWinConsecutive();
        // A loss resets the winning streak to 0 and counts one towards Achievement.Die.05.
        AchievementController.TriggerLose();
        Assert.Equal(0, Achievement("Achievement.Win.10"));
        AchievementController.TriggerWinConsecutive();

        // No SaveGame call comes before reloading, yet the loss's count is read back, while the
        // win counted after it is not, so the loss is expected to be saved when it happens.
        new GameManager();
        Assert.Equal(1, Achievement("Achievement.Die.05"));
        Assert.Equal(0, Achievement("Achievement.Win.10"));
    }

    static UIProfileManager Profile()
    {
        var profile = Window<UIProfileManager>();
        // The profile tab is the default tab; the chempendium tab is also stored on the manager,
        // while the achievement tab is found by name.
        profile.defaultActiveToggle = Tab(profile.itemTabToggleGroup, "Tab Profile");
        Tab(profile.itemTabToggleGroup, "Tab Achievement");
        profile.chempendiumToggle = Tab(profile.itemTabToggleGroup, "Tab Chempendium");
        // The tabs are searched including inactive ones, because the window is still inactive when
        // the listeners are added.
        foreach (var tab in profile.itemTabToggleGroup.GetComponentsInChildren<Toggle>(true))
        {
            tab.onValueChanged.AddListener(on => profile.ViewTab());
        }
        profile.tutorialFrame.AddComponent<TutorialMenuController>();
        // A "Page" child is added under the tutorial frame before activation.
        new GameObject("Page").transform.SetParent(profile.tutorialFrame.transform);
        profile.transAchievementPanel.gameObject.AddComponent<GridLayoutGroup>();
        // The slider's maximum of 100 matches the volume being shown on a 0 to 100 scale.
        profile.bgmVolSlider.maxValue = 100;
        var close = new GameObject("Close");
        close.transform.SetParent(profile.settingPopupWindowGO.transform);
        close.AddComponent<UIPopupHandler>();
        // The three popups start hidden, as in the scene.
        profile.settingPopupWindowGO.SetActive(false);
        profile.resetConfirmationWindowGO.SetActive(false);
        profile.quitConfirmationWindowGO.SetActive(false);
        return profile;
    }

    [Fact]
    public void TheProfileShowsTheHerosStatsAndEquippedBook()
    {
        World.Reset();
        Hud();
        var roub = PartyManager.shared().GetRoubStatistic();
        // 130 experience is expected to read as level 2 with 30 carried towards level 3: 100 is
        // used reaching level 2 and level 3 needs 250 more.
        roub.Experience = 130;
        roub.SetWeapon(Resources.Load<EquipmentItem>("GameAsset/ItemList/Item.Book.Basics"));
        var profile = Profile();

        profile.transform.parent.gameObject.SetActive(true);
        Assert.Equal("Roub's Profile", profile.textWindowTitle.text);
        Assert.Equal("Roub is a young moon being who loves chemistry.", profile.textAboutRoub.text);
        Assert.Equal("Lv. <size=40><b>2</b></size>", profile.textRoubLevel.text);
        Assert.Equal("30/250 EXP to Level 3", profile.textTNL.text);
        // HP, damage and defence are expected as 202, 22 and 9 at level 2 with the book equipped.
        Assert.Equal(new[] { "202", "22", "9" }, new[] { profile.textHP.text, profile.textDMG.text, profile.textDEF.text });
        Assert.Equal("Experience gained +10%\n", profile.textMiscEqBuff.text);
        Assert.Equal("NONE", profile.textPasiveSkillDesc.text);
        // The first opening starts the profile tutorial, later ones do not.
        Assert.True(profile.tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial());
        // Back while the tutorial runs returns false, so the window stays open.
        Assert.False(profile.AndroidBackOnClick());
        profile.ExitProfile();
        profile.transform.parent.gameObject.SetActive(true);
        Assert.False(profile.tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial());
    }

    [Fact]
    public void TheAchievementTabShowsEachAchievementAndItsProgress()
    {
        World.Reset();
        Hud();
        // One win then five losses: the streak is 0 and the die count reaches 5, so one
        // achievement is unlocked.
        AchievementController.TriggerWinConsecutive();
        for (int i = 0; i < 5; i++)
        {
            AchievementController.TriggerLose();
        }
        var profile = Profile();
        profile.transform.parent.gameObject.SetActive(true);
        // Ending the tutorial first lets the tab switch below take effect.
        profile.tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();

        profile.itemTabToggleGroup.transform.FindChild("Tab Achievement").GetComponent<Toggle>().isOn = true;
        Assert.Equal("Achievements", profile.textWindowTitle.text);
        Assert.Equal("1/" + AchievementController.shared().Count(), profile.textAchievementProgress.text);
        var buttons = profile.transAchievementPanel.GetComponentsInChildren<UIAchievementTapHandler>();
        var die = buttons.Single(b => b.soAchievement.objectID == "Achievement.Die.05");
        // An unlocked achievement hides its lock, a locked one keeps it shown.
        Assert.False(die.transform.FindChild("AchievementLock").gameObject.activeSelf);
        var win = buttons.Single(b => b.soAchievement.objectID == "Achievement.Win.10");
        Assert.True(win.transform.FindChild("AchievementLock").gameObject.activeSelf);

        win.RespondToClick();
        Assert.Equal("Winning Streak", profile.textAchievementName.text);
        // Details are the description, a blank line, then the completion count over the goal.
        Assert.Equal("Win 10 battles in a row.\n\nCompleted : \n 0/10", profile.textAchievementDetails.text);
        // Clicking an achievement highlights its ring and clears the highlight of the others.
        Assert.True(win.goldRingHighlightGO.activeSelf);
        Assert.False(die.goldRingHighlightGO.activeSelf);

        // Back from the achievement tab returns to the profile tab and returns false; a second
        // back closes the window.
        Assert.False(profile.AndroidBackOnClick());
        Assert.Equal("Roub's Profile", profile.textWindowTitle.text);
        Assert.True(profile.AndroidBackOnClick());
        Assert.False(profile.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void TheChempendiumShowsEachPageAndAnEntryInFull()
    {
        World.Reset();
        Hud();
        var chem = Window<UIChempendiumManager>();
        var pages = new GameObject("Pages");
        pages.transform.SetParent(chem.transform);
        var view = pages.AddComponent<ChempendiumViewController>();
        // All chempendium assets are loaded once and split by their subtype into the six lists the
        // view reads.
        var all = Resources.LoadAll<SOChemContent>("GameAsset/ChempendiumList");
        view.countries = all.OfType<PlacesChempendium>().Cast<SOChemContent>().ToList();
        view.petticles = all.OfType<PetticlesChempendium>().Cast<SOChemContent>().ToList();
        view.races = all.OfType<RacesChempendium>().Cast<SOChemContent>().ToList();
        view.orbs = all.OfType<OrbsChempendium>().Cast<SOChemContent>().ToList();
        view.experiments = all.OfType<ExperimentChempendium>().Cast<SOChemContent>().ToList();
        view.alcyons = all.OfType<AlcyonsChempendium>().Cast<SOChemContent>().ToList();
        var list = new GameObject("List");
        list.AddComponent<RectTransform>();
        list.transform.SetParent(chem.transform);
        view.itemListContainer = list.AddComponent<ChempendiumItemContainer>();
        view.itemListContainer.chemItemPrefab = Resources.Load<GameObject>("Prefabs/UI/Chempendium/ChemItem");
        // The container's list of shown items starts empty.
        view.itemListContainer.contentList = new List<GameObject>();
        var full = new GameObject("Full");
        full.transform.SetParent(chem.transform);
        var fullViewer = full.AddComponent<ChempendiumItemFullViewer>();
        Fill(fullViewer);
        fullViewer.GOImage.AddComponent<Image>();
        fullViewer.GOTitle.AddComponent<TextMeshProUGUI>();
        // Title and body use the same text prefab, so both kinds of entry are plain text objects
        // in the right panel.
        fullViewer.titleTextPrefab = fullViewer.bodyTextPrefab = Resources.Load<GameObject>("Prefabs/UI/Chempendium/ChemText");
        fullViewer.imagePrefab = Resources.Load<GameObject>("Prefabs/UI/Chempendium/ChemImage");
        view.itemListContainer.fullContainer = full;
        chem.chemViewController = view;
        // The tab names are in the same order as the lists on the view, and the assert below
        // expects one title per tab in that order.
        chem.tabs = new[] { "Countries", "Petticles", "Races", "Orbs", "Experiments", "Alcyons" }
            .Select(name => Tab(chem.itemTabToggleGroup, "Tab " + name)).ToList();

        chem.transform.parent.gameObject.SetActive(true);
        World.Run(0.1f);
        var shown = new List<string>();
        foreach (var tab in chem.tabs)
        {
            // Each tab is switched on in turn, and the first item shown after each switch has its
            // title recorded.
            tab.isOn = true;
            shown.Add(view.itemListContainer.GetComponentInChildren<ChempendiumItemViewer>().GOTitle.GetComponent<TextMeshProUGUI>().text);
        }
        Assert.Equal(new[] { "Camp Ungku", "Water Petticle", "Moon Beings", "Fire Orb", "Distillation", "Alcyon" }, shown);

        // The last tab on is Alcyons, so the item opened in full is the Alcyon entry and the item
        // list is hidden.
        view.itemListContainer.GetComponentInChildren<ChempendiumItemViewer>().OnClicked();
        Assert.False(list.activeSelf);
        Assert.Equal("Alcyon", fullViewer.GOTitle.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new[] { "Alcyons", "About Alcyons." },
            fullViewer.GORightPanelContainer.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
    }

    [Fact]
    public void TheMainMenuVolumeIsSetAppliedAndKept()
    {
        World.Reset();
        var menu = World.Make<MainMenuManager>();
        Fill(menu);
        menu.bgmVolSlider.maxValue = 100;
        // The listener passes the slider to OnChangeBGMVol on every change, so setting the value
        // below changes the volume.
        menu.bgmVolSlider.onValueChanged.AddListener(v => menu.OnChangeBGMVol(menu.bgmVolSlider));
        var close = new GameObject("Close");
        close.transform.SetParent(menu.settingPopupWindowGO.transform);
        close.AddComponent<UIPopupHandler>();
        menu.settingPopupWindowGO.SetActive(false);
        menu.gameObject.SetActive(true);
        Assert.Equal(1f, AudioListener.volume);

        menu.SETTINGS();
        Assert.Equal("100", menu.textBGMVol.text);
        // A slider value of 40 gives a listener volume of 0.4.
        menu.bgmVolSlider.value = 40;
        Assert.Equal(0.4f, AudioListener.volume, 3);
        // 40 plus 80 is 120, which is clamped to 100, giving a volume of 1; minus 55 then leaves
        // 45.
        menu.ChangeBGMVolBy(80);
        Assert.Equal(1f, AudioListener.volume, 3);
        menu.ChangeBGMVolBy(-55);
        // Closing the settings popup hides it and is expected to save the volume.
        close.GetComponent<UIPopupHandler>().OnPointerClick(null);
        Assert.False(menu.settingPopupWindowGO.activeSelf);

        new GameManager();
        // The volume is set back to 1, so the 0.45 read after the new menu is activated must come
        // from the saved setting.
        AudioListener.volume = 1f;
        var next = World.Make<MainMenuManager>();
        next.gameObject.SetActive(true);
        Assert.Equal(0.45f, AudioListener.volume, 3);
    }

    [Fact]
    public void TheVolumeIsChangedByHoldingInTheProfileSettings()
    {
        World.Reset();
        Hud();
        var profile = Profile();
        profile.transform.parent.gameObject.SetActive(true);
        World.Run(0.1f);
        profile.ShowSettingsPopup();
        Assert.Equal(100f, profile.bgmVolSlider.value);

        // Holding decrease for 0.6 seconds is expected to lower the volume by one step, from 100
        // to 99.
        profile.tapHoldCompBGMVolDecrease.OnPointerDown(null);
        World.Run(0.6f);
        Assert.Equal(0.99f, AudioListener.volume, 3);
        // Closing the popup saves the volume, which the new GameManager reads back as 0.99.
        profile.settingPopupWindowGO.GetComponentInChildren<UIPopupHandler>().OnPointerClick(null);
        new GameManager();
        Assert.Equal(0.99f, GameManager.shared().GameAudioVolume, 3);
    }

    [Fact]
    public void ALinkOpensThroughTheEngine()
    {
        World.Reset();
        var link = World.Make<openUrlScript>();
        link.gameObject.SetActive(true);
        var logs = new List<string>();
        // Every log type is recorded, so the call must produce exactly one message and nothing
        // else.
        Application.LogCallback record = (m, st, t) => logs.Add(m);
        Application.logMessageReceived += record;
        link.OpenUrl("https://example.com/terms");
        Application.logMessageReceived -= record;
        Assert.Equal(new[] { "OpenURL: https://example.com/terms" }, logs);
    }

    [Fact]
    public void AQuestRewardThatCrossesALevelShowsTheLevelUpAndTheClosedPanelGivesTheRewards()
    {
        World.Reset();
        var canvas = Hud();
        var npc = World.Make<QuestSupplier>("Bery");
        npc.quest = Quest("Quest.Campungku.Q04");
        npc.gameObject.SetActive(true);
        InventoryController.shared().AddItem(Herb, 2);
        QuestController.shared().AddQuest(npc.quest);
        // Two Alcyon battles' experience; Q04's 40 reaches level 2 at 100.
        var roub = PartyManager.shared().GetRoubStatistic();
        // The hero starts with 60 experience, so adding Q04's 40 reaches the 100 needed for level
        // 2.
        roub.Experience = 60;

        npc.DeliverQuest();
        var panel = canvas.GetComponentInChildren<ResultPanelController>();
        World.Run(3f);
        // After the panel's 3-second delay, a level-up clone is shown inside the result panel.
        Assert.NotNull(panel.transform.Find("LevelUp(Clone)"));
        panel.OnClick();
        World.Run(0.1f);
        Assert.Equal(2, roub.Level);
        // The click closes the panel and gives the rewards, with level 2 and the experience
        // starting again at 0.
        Assert.Equal(0, roub.Experience);
        Assert.Equal(30, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Null(canvas.GetComponentInChildren<ResultPanelController>());
    }
}
