using System;
using System.Collections.Generic;
using System.Linq;
using Alriria.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle: an area with the player, a spawner of Alcyons and the battle prefabs; the player has
/// the H2O petticle equipped and two HP potions in the battle slots.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Filled by Record only while it is hooked to Application.logMessageReceived; Load clears it
    /// and NoErrors reads it, so it holds only the current test's errors.
    /// </summary>
    static readonly List<string> errors = new List<string>();

    /// <summary>
    /// Read anew on each use, so it always gives the current party's model, including after the
    /// world reset in Load.
    /// </summary>
    static PlayerCreatureModel Roub { get { return PartyManager.shared().GetRoubStatistic(); } }
    /// <summary>
    /// Resources keeps one instance per path, so every read of Potion or Herb in a test gives the
    /// same object.
    /// </summary>
    static SOItem Potion { get { return Resources.Load<SOItem>("GameAsset/ItemList/Item.Potion.Health.S"); } }
    static SOItem Herb { get { return Resources.Load<SOItem>("GameAsset/ItemList/Item.Ingredient.Herb"); } }

    /// <summary>An object under the parent.</summary>
    static GameObject Obj(string name, GameObject parent, params Type[] types)
    {
        // A RectTransform goes to the constructor and is filtered out of the AddComponent loop
        // below, so it is never added twice.
        var go = types.Contains(typeof(RectTransform)) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // worldPositionStays false keeps the new object's local values, so it starts at its
        // parent's origin.
        go.transform.SetParent(parent.transform, false);
        foreach (var t in types.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
        return go;
    }

    static GameObject Prefab(string path)
    {
        return Resources.Load<GameObject>("Prefabs/" + path);
    }

    /// <summary>
    /// The area as its scene holds it, loaded and run until the spawner has put an Alcyon on its
    /// way point, 6 units in front of the player.
    /// </summary>
    static Area Load(SOBattleDetail detail = null)
    {
        World.Reset("Scene.Area");
        errors.Clear();
        // A fixed seed makes the spawn and every roll before a test's own InitState repeat from
        // run to run.
        UnityEngine.Random.InitState(7);
        PetticleManager.shared().AddPetticle(Resources.Load<SOPetticleRif>("GameAsset/PetticleList/H2O_Lv01"), true);
        // Three potions go into the inventory and two of them fill battle slots 0 and 1; the third
        // stays in the stack.
        InventoryController.shared().AddItem(Potion, 3);
        Roub.SetPotionAtIndex(0, InventoryController.shared().GetItem(Potion));
        Roub.SetPotionAtIndex(1, InventoryController.shared().GetItem(Potion));

        var level = new GameObject("Level");
        // The level is kept inactive while it is assembled, so no component's Awake or OnEnable
        // runs until every field below is set and the level is activated.
        level.SetActive(false);

        var camera = Obj("Main Camera", level, typeof(Camera), typeof(SmoothFollow), typeof(CameraManager));
        // The MainCamera tag lets Camera.main find this camera, which Touch needs to turn world
        // positions into screen points.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 10, -10);
        camera.GetComponent<SmoothFollow>().lookAtTarget = true;
        camera.GetComponent<SmoothFollow>().smoothLookAtTarget = false;
        camera.GetComponent<CameraManager>().decoyObject = Prefab("Battle/BattleArea");
        var system = Obj("EventSystem", level, typeof(EventSystem), typeof(InputManager), typeof(AudioSource), typeof(AudioController),
            typeof(LevelController), typeof(NPCManager), typeof(MobsManager));
        system.GetComponent<NPCManager>().npcContainer = Obj("NPCs", level);
        system.GetComponent<MobsManager>().mobsContainer = Obj("Mobs", level);
        Obj("Bery", system.GetComponent<NPCManager>().npcContainer);
        Obj("Sleeping Alcyon", system.GetComponent<MobsManager>().mobsContainer);
        Obj("Minimap", level, typeof(RectTransform), typeof(Image), typeof(MinimapManager)).GetComponent<MinimapManager>().interactable = false;
        var canvas = Obj("MainCanvas", level, typeof(RectTransform), typeof(Canvas));
        // The tests find the battle HUD, item bar and result panel through this tag.
        canvas.tag = "MainCanvas";
        Obj("ToolTip", canvas, typeof(RectTransform), typeof(ToolTip)).GetComponent<ToolTip>().toolTipPrefab =
            Resources.Load<GameObject>("Prefabs/UI/Generic/ToolTip");

        var library = Obj("PrefabLibrary", level, typeof(PrefabLibrary)).GetComponent<PrefabLibrary>();
        library.prefabPopupText = Prefab("Battle/UI/PopupText");
        library.prefabMonsterBase = Prefab("Creature/Monster/MonsterBase");
        library.prefabBattlePetticleObject = Prefab("Battle/BattlePetticle");
        library.prefabBattleHUD = Prefab("Battle/UI/BattleHUD");
        library.battleObjectInfoPrefab = Prefab("Battle/UI/BattleObjectInfo");
        library.prefabResultPanel = Prefab("UI/ResultPanel");
        library.prefabLevelUp = Prefab("UI/LevelUp");

        Obj("SceneController", level, typeof(CharacterGamepadController), typeof(SceneController)).GetComponent<SceneController>().roubPrefab = Prefab("Creature/Player/Roub");
        var spawn = Obj("Spawn", level);
        Obj("WayPoints", spawn).transform.position = new Vector3(0, 0, 6);
        var spawner = Obj("Spawner", spawn, typeof(MonsterSpawnTrigger)).GetComponent<MonsterSpawnTrigger>();
        spawner.mobsLeader = Resources.Load<MonsterCreature>("GameAsset/CreatureList/Monster.Alcyon");
        // Null unless a test passes a battle detail, as the win, loss and may-be-lost tests do.
        spawner.soBattleDetail = detail;

        // Removing the handler before adding it keeps exactly one subscription, even when an
        // earlier test failed before NoErrors could unhook it.
        Application.logMessageReceived -= Record;
        Application.logMessageReceived += Record;
        level.SetActive(true);
        // Half a second of simulated time lets the spawner place its Alcyon; new Area must come
        // after this because its field initializers read the spawned objects.
        World.Run(0.5f);
        return new Area();
    }

    static void Record(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
    }

    class Area
    {
        public GameObject roub = SceneController.shared().RoubPlayerObject;
        /// <summary>
        /// If nothing spawned, GetComponentInChildren returns null and this initializer throws a
        /// NullReferenceException while Area is being constructed.
        /// </summary>
        public GameObject mob = MobsManager.shared().mobsContainer.GetComponentInChildren<BattleObjectMobs>().gameObject;
        public BattleManager manager;
        public PetticleController petticle;

        /// <summary>
        /// Read again on each use, so it reflects the mob's current component.
        /// </summary>
        public BattleObjectMobs Mob { get { return mob.GetComponent<BattleObjectMobs>(); } }

        /// <summary>
        /// The player touches the Alcyon and the battle's intro plays, during which the battle
        /// circle's animation summons the first petticle.
        /// </summary>
        public Area Fight()
        {
            // Sends the trigger message directly with the Alcyon's collider, standing in for a
            // physics contact.
            roub.SendMessage("OnTriggerEnter", mob.GetComponent<Collider>());
            // Read only after the trigger, since the manager exists only while a battle runs (the
            // win test expects null afterwards).
            manager = BattleManager.shared();
            World.Run(2f);
            // Sends the summon for slot 0 directly to the battle circle, so the test does not
            // depend on an animation event.
            roub.GetComponent<BattleObjectPlayer>().battleCircleController.SendMessage("summonPetticle", 0);
            petticle = manager.petticleItems[0].GetComponent<PetticleController>();
            World.Run(1.5f);
            return this;
        }
    }

    static void Touch(GameObject target, TouchPhase phase = TouchPhase.Began)
    {
        // Projects the target's world position through the main camera and sends it to
        // InputManager as a single touch in the given phase.
        var point = Camera.main.WorldToScreenPoint(target.transform.position);
        InputManager.shared().SendTouches(new[] { new TouchInput(0, point, phase) });
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        // Steps one engine frame at a time until the condition holds or the given simulated
        // seconds pass; if time runs out, the caller's assertion reports the failure.
        for (float end = Time.time + seconds; !done() && Time.time < end;) Engine.RunFrame();
    }

    static void NoErrors()
    {
        // Unhooks before asserting, so a failing test does not leave Record subscribed; the
        // failure message lists every logged error.
        Application.logMessageReceived -= Record;
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void TouchingAnAlcyonStartsABattleAndSetsUpItsObjects()
    {
        var area = Load();
        Assert.Equal("Monster.Alcyon", area.Mob.creatureStats.SOCreature.objectID);
        // A petticle bonded in the Petcubator stands second.
        PetticleManager.shared().AddPetticle(Resources.Load<SOPetticleRif>("GameAsset/PetticleList/AioBond.NaCl.Lv01"), true);

        area.Fight();
        // A second petticle already in the party is summoned from slot 1, and the test expects it
        // to show its own model and a full 3 of 3 action points.
        area.roub.GetComponent<BattleObjectPlayer>().battleCircleController.SendMessage("summonPetticle", 1);
        World.Run(0.1f);
        var salt = area.manager.petticleItems[1].GetComponent<PetticleController>();
        Assert.NotNull(salt.transform.Find("Salt(Clone)"));
        Assert.Equal("3 / 3", salt.petticleHUDController.actionPointText.text);
        // Touching the Alcyon again mid-battle must not start a second battle: a single
        // BattleManager is expected below.
        area.roub.SendMessage("OnTriggerEnter", area.mob.GetComponent<Collider>());

        Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleManager>());
        Assert.Null(GameObject.Find("Bery"));
        Assert.Null(GameObject.Find("Sleeping Alcyon"));
        Assert.True(area.roub.GetComponent<MoonBeingController>().isOnBattle);
        Assert.Equal(new[] { area.roub, area.mob }, area.manager.allBattleObject);
        Assert.True(area.Mob.isOnBattle);
        Assert.NotNull(area.mob.transform.Find("HUDCanvas"));
        Assert.False(area.manager.isBattlePause);
        Assert.True(area.petticle.isReady);
        Assert.Equal("3 / 3", area.petticle.petticleHUDController.actionPointText.text);
        var hud = GameObject.FindGameObjectWithTag("MainCanvas").GetComponentInChildren<BattleHUDManager>();
        // Two item buttons, one for each potion slot filled in Load.
        Assert.Equal(2, hud.battleItemManager.GetComponentsInChildren<BattleButtonItemController>().Length);
        NoErrors();
    }

    [Fact]
    public void ABondedPetticlesSkillThatFiresIsShownInTheSkillLog()
    {
        var area = Load();
        PetticleManager.shared().AddPetticle(Resources.Load<SOPetticleRif>("GameAsset/PetticleList/AioBond.NaCl.Lv01"), true);
        area.Fight();
        area.roub.GetComponent<BattleObjectPlayer>().battleCircleController.SendMessage("summonPetticle", 1);
        World.Run(1.5f);
        var salt = area.manager.petticleItems[1].GetComponent<PetticleController>();
        Touch(salt.gameObject);

        // With this seed Salt Bite's 25% chance comes up.
        UnityEngine.Random.InitState(1);
        Touch(area.mob);
        World.Run(1.3f);
        var log = BattleSkillLogManager.shared().leftContainer.GetComponentInChildren<BattleSkillLogItem>();
        Assert.Equal("Salt Bite", log.leftTextLabel.text);
        NoErrors();
    }

    static string LastPopup(GameObject battleObject)
    {
        var panel = battleObject.transform.Find("HUDCanvas").Find("OtherPanel");
        // The last child of OtherPanel is taken as the newest popup.
        return panel.GetChild(panel.childCount - 1).Find("PopupText").GetComponent<Text>().text;
    }

    [Theory]
    [InlineData(0, 20, "30")]
    [InlineData(11, 0, "93")]
    [InlineData(9, 50, "Miss !")]
    public void TheSelectedPetticleAttacksTheTouchedAlcyonWithTheHerosStats(int seed, int hpLeft, string popup)
    {
        var area = Load().Fight();
        Assert.True(area.petticle.isSelected);

        UnityEngine.Random.InitState(seed);
        Touch(area.mob);
        // Worked cases against the Alcyon's 50 HP: 50 - 30 leaves 20; a critical of 93 is expected
        // to leave 0, not a negative value; a miss leaves all 50.
        World.Run(1.3f);

        // Normal: (Attack 16 x 2) - Defense 2; critical: (Attack 16 + Accuracy 30.5) x 2.
        Assert.Equal(hpLeft, area.Mob.creatureStats.Hp);
        Assert.Equal(popup, LastPopup(area.mob));
        Assert.Equal("2 / 3", area.petticle.petticleHUDController.actionPointText.text);
        Assert.False(area.petticle.isReady);
        NoErrors();
    }

    [Fact]
    public void APetticleThatIsNotReadyOrIsFrozenCannotBeSelected()
    {
        var area = Load().Fight();
        // After this attack the petticle is not ready, so the touch at the next step cannot select
        // it.
        Touch(area.mob);
        World.Run(1.5f);
        Touch(area.petticle.gameObject);
        Assert.False(area.petticle.isSelected);
        World.Run(3f);
        // After 3 more seconds the test expects the petticle selected again without any further
        // touch.
        Assert.True(area.petticle.isSelected);

        Touch(area.roub);
        Assert.False(area.petticle.isSelected);
        // A hand-built freeze on one petticle for 2 seconds, cast by the Alcyon.
        var freeze = ScriptableObject.CreateInstance<SOSkill>();
        freeze.skillType = SkillType.StatusChange;
        freeze.skillModifier = AttributeType.StatusFreeze;
        freeze.skillTargetType = SkillTargetType.PetticlesOne;
        freeze.skillDuration = 2;
        freeze.negateNormalAttack = true;
        freeze.skillBattleVfxSet = new BattleVfxSet { vfxSkillAfterEffect_id = "" };
        BattleDamageCalculator.shared().Calculate(area.mob, area.roub, freeze);
        Assert.True(area.petticle.isFreeze);
        Touch(area.petticle.gameObject);
        Assert.False(area.petticle.isSelected);

        // 2.1 seconds is past the freeze's 2-second duration, so the freeze has ended.
        World.Run(2.1f);
        Assert.False(area.petticle.isFreeze);
        Touch(area.petticle.gameObject);
        Assert.True(area.petticle.isSelected);
        NoErrors();
    }

    [Fact]
    public void APotionHealsTheHeroAndItsCooldownRefusesASecondUse()
    {
        var area = Load();
        var defense = Resources.Load<SOItem>("GameAsset/ItemList/Item.Potion.Defense.S");
        InventoryController.shared().AddItem(defense, 1);
        // Slot 1 now holds the defense potion and slot 0 keeps the health potion.
        Roub.SetPotionAtIndex(1, InventoryController.shared().GetItem(defense));
        area.Fight();
        var items = GameObject.FindGameObjectWithTag("MainCanvas").GetComponentInChildren<BattleItemManager>();
        var roub = area.roub.GetComponent<BattleObjectPlayer>().creatureStats;
        roub.Hp = 100;

        items.GetComponentInChildren<BattleButtonItemController>().BattleItem_OnClick();
        // The health potion heals 30: 100 becomes 130.
        Assert.Equal(130, roub.Hp);
        World.Run(0.1f);
        Assert.Empty(items.GetComponentsInChildren<BattleButtonItemController>());
        // During the cooldown, UseItem on slot 0 is refused, so HP stays at 130.
        area.manager.UseItem(0);
        Assert.Equal(130, roub.Hp);
        Assert.Equal("Item.Potion.Health.S, ", BattleLog.shared().potionUsed);

        World.Run(10f);
        // The used slot was refilled from the stack; the battle offers the other slot's potion,
        // which raises Defense while it lasts.
        Assert.Single(items.GetComponentsInChildren<BattleButtonItemController>());
        Assert.Equal(1, InventoryController.shared().GetItemQty(Potion));
        float def = roub.Defense;
        area.manager.UseItem(0);
        // The defense potion adds 5, is still active after 5 s, and has worn off by 10.5 s.
        Assert.Equal(def + 5, roub.Defense);
        World.Run(5f);
        Assert.Equal(def + 5, roub.Defense);
        World.Run(5.5f);
        Assert.Equal(def, roub.Defense);
        Assert.False(items.ItemImage.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void WinningGrantsTheAlcyonsExperienceMoneyAndItemAndTheyAreSaved()
    {
        var area = Load(Resources.Load<SOBattleDetail>("GameAsset/BattleList/Battle.Campungku.Alcyon"));
        var quest = Resources.Load<SOQuest>("GameAsset/QuestList/Quest.Campungku.Q06");
        QuestController.shared().AddQuest(quest);
        Roub.Weapon = Resources.Load<EquipmentItem>("GameAsset/ItemList/Item.Book.Basics");
        area.Fight();
        UnityEngine.Random.InitState(11);
        Touch(area.mob);
        World.Run(3.5f);
        var panel = GameObject.FindGameObjectWithTag("MainCanvas").GetComponentInChildren<ResultPanelController>();
        // The first click moves the result panel on but grants nothing yet, since experience is
        // still 0 here; the second click, after the 50 graphite is shown, grants the rewards.
        panel.OnClick();
        Assert.Equal(0, Roub.Experience);
        World.Run(3f);
        Assert.Equal("50", panel.graphite.text);
        panel.OnClick();
        World.Run(0.1f);

        // 30 and the book's 10% experience bonus.
        Assert.Equal(33, Roub.Experience);
        Assert.NotNull(GameObject.Find("Bery"));
        Assert.Equal(50, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Equal(1, InventoryController.shared().GetItemQty(Herb));
        // The win counts once toward the quest's second mission.
        Assert.Equal(1, QuestController.shared().GetQuestItem(quest).GetAmount(quest.questMission[1]));
        Assert.False(area.roub.GetComponent<MoonBeingController>().isOnBattle);
        Assert.Null(BattleManager.shared());
        // The spawner's one leader is beaten: no other comes after the delay.
        World.Run(11f);
        Assert.Same(area.mob, Assert.Single(MobsManager.shared().mobsContainer.GetComponentsInChildren<BattleObjectMobs>()).gameObject);
        // Saves, then reads the slot back, so experience, money and the herb are checked in the
        // saved data as well as in memory.
        GameHelper.SaveGame();
        var save = GameSessionManager.shared().loadOnSlot();
        Assert.Equal(33, save.roub.experience);
        Assert.Equal(50, save.currency.Aggregate);
        Assert.Contains(save.inventories, item => item.itemID == "Item.Ingredient.Herb" && item.quantity == 1);
        NoErrors();
    }

    [Fact]
    public void LosingShowsGameOverAndItsButtonReturnsToTheMainMenu()
    {
        var area = Load(Resources.Load<SOBattleDetail>("GameAsset/BattleList/Battle.Campungku.Alcyon"));
        var quest = Resources.Load<SOQuest>("GameAsset/QuestList/Quest.Campungku.Q06");
        QuestController.shared().AddQuest(quest);
        area.Fight();
        HeroFalls(area);
        var hud = GameObject.FindGameObjectWithTag("MainCanvas").GetComponentInChildren<BattleHUDManager>();
        Assert.True(hud.gameoverWindow.activeSelf);
        // A lost battle is no win for the quest.
        Assert.Equal(0, QuestController.shared().GetQuestItem(quest).GetAmount(quest.questMission[1]));

        UnityAction<Scene, LoadSceneMode> onLoad = (scene, mode) =>
        {
            // While the handler is subscribed, each scene named LoadingScreen that loads gets a
            // new LevelController object.
            if (scene.name == "LoadingScreen") new GameObject("LevelController").AddComponent<LevelController>();
        };
        SceneManager.sceneLoaded += onLoad;
        try
        {
            hud.gameoverWindow.GetComponent<GameOverWindowController>().ButtonOnClick();
            RunUntil(() => SceneManager.GetActiveScene().name == "Scene.Mainmenu", 20f);
        }
        finally
        {
            // Unsubscribed in finally, so a failure here cannot leave the handler attached for
            // later tests.
            SceneManager.sceneLoaded -= onLoad;
        }
        Assert.Equal("Scene.Mainmenu", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    static void HeroFalls(Area area)
    {
        // With 1 HP left, the next hit that lands fells the hero.
        area.roub.GetComponent<BattleObjectPlayer>().creatureStats.Hp = 1;
        // The Alcyon strikes every 5 s (the hero dodges some), and the battle ends 10 s after the hero falls.
        RunUntil(() => BattleManager.shared() == null, 60f);
        Assert.False(area.roub.GetComponent<BattleObjectPlayer>().isAlive);
    }

    [Fact]
    public void ABattleThatMayBeLostEndsAsAWinWhenTheHeroFalls()
    {
        var detail = ScriptableObject.CreateInstance<SOBattleDetail>();
        // A may-be-lost battle with an event state: after the fall the test expects the HUD gone,
        // the battle over and that event state met.
        detail.loseAble = true;
        detail.eventState = ScriptableObject.CreateInstance<SOEventState>();
        detail.eventState.EventState = new List<EventState> { new EventState(EventStateType.CU_Cinematic1, true) };
        var area = Load(detail).Fight();
        HeroFalls(area);

        Assert.Null(GameObject.FindGameObjectWithTag("MainCanvas").GetComponentInChildren<BattleHUDManager>());
        Assert.False(area.roub.GetComponent<MoonBeingController>().isOnBattle);
        Assert.True(EventStateController.shared().IsEventStateMeet(new EventState(EventStateType.CU_Cinematic1, true)));
        NoErrors();
    }

    [Fact]
    public void HoldingAPetticleShowsItsInfoUntilReleased()
    {
        var area = Load().Fight();
        Touch(area.petticle.gameObject);
        // 79 stationary touches still show nothing; the 80th below opens the info panel, so the
        // hold is counted by touches sent, not by time.
        for (int i = 0; i < 79; i++) Touch(area.petticle.gameObject, TouchPhase.Stationary);
        var canvas = GameObject.FindGameObjectWithTag("MainCanvas");
        Assert.Null(canvas.GetComponentInChildren<BattleObjectInfo>());

        Touch(area.petticle.gameObject, TouchPhase.Stationary);
        var info = canvas.GetComponentInChildren<BattleObjectInfo>();
        Assert.Equal("Waterling", info.objectName.text);
        Assert.Equal("Level 1", info.objectLevel.text);

        Touch(area.petticle.gameObject, TouchPhase.Ended);
        World.Run(0.1f);
        Assert.Null(canvas.GetComponentInChildren<BattleObjectInfo>());
        NoErrors();
    }

    [Fact]
    public void WithAGamepadTheReadyPetticleIsSentAtTheChosenAlcyon()
    {
        var area = Load().Fight();
        // playerAttack selects the ready petticle without any touch.
        area.manager.playerAttack();
        Assert.True(area.petticle.isSelected);

        UnityEngine.Random.InitState(0);
        // The first A picks the Alcyon, the second sends the petticle at it.
        for (int i = 0; i < 2; i++)
        {
            GamepadInput.GamePad.Press(GamepadInput.GamePad.Button.A);
            // Each A is held for half a second of simulated time before it is released.
            World.Run(0.5f);
            GamepadInput.GamePad.Release(GamepadInput.GamePad.Button.A);
        }
        World.Run(1f);
        Assert.Equal("2 / 3", area.petticle.petticleHUDController.actionPointText.text);
        // Below the Alcyon's 50 starting HP, so at least one hit landed.
        Assert.True(area.Mob.creatureStats.Hp < 50);
        NoErrors();
    }

    static SOSkill Skill(SkillType type, AttributeType modifier, SkillTargetType target, float value = 0, float duration = 0)
    {
        var skill = ScriptableObject.CreateInstance<SOSkill>();
        skill.skillType = type;
        skill.skillModifier = modifier;
        skill.skillTargetType = target;
        skill.skillValue = value;
        skill.skillDuration = duration;
        // Every skill type except CriticalAttack is flagged to negate the normal attack.
        skill.negateNormalAttack = type != SkillType.CriticalAttack;
        skill.skillBattleVfxSet = new BattleVfxSet { vfxSkillAfterEffect_id = "" };
        return skill;
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void ASkillByOccurencesFiresItsShareOfEveryWindowAndAnEmptyChanceNever(int seed)
    {
        var skill = Skill(SkillType.Instant, AttributeType.Hp, SkillTargetType.One);
        skill.skillTriggerType = SkillTriggerType.Occurences;
        skill.skillTriggerChances = "2/5";
        // Under Occurences, "2/5" is expected to fire exactly 2 times in each window of 5 calls;
        // two seeds check both 5-call windows.
        var occurence = new BattleOccurenceCalculation(skill);
        UnityEngine.Random.InitState(seed);
        var fired = Enumerable.Range(0, 10).Select(i => occurence.DoSkill()).ToList();
        Assert.Equal(2, fired.Take(5).Count(f => f));
        Assert.Equal(2, fired.Skip(5).Count(f => f));

        // The same calculator is reused after its skill's fields change, and the asserts expect
        // the new trigger type and chance to apply: "1" always fires, an empty chance never does,
        // and a null skill never does.
        skill.skillTriggerType = SkillTriggerType.Percentage;
        skill.skillTriggerChances = "1";
        Assert.True(occurence.DoSkill());
        skill.skillTriggerChances = "";
        Assert.False(occurence.DoSkill());
        Assert.False(new BattleOccurenceCalculation(null).DoSkill());
    }

    [Fact]
    public void ACriticalAttackSkillCannotBeDodgedAndAnInstantSkillReplacesTheHit()
    {
        var area = Load().Fight();
        var roub = area.roub.GetComponent<BattleObjectPlayer>().creatureStats;
        var calculator = BattleDamageCalculator.shared();

        UnityEngine.Random.InitState(9);
        calculator.Calculate(area.mob, area.roub, null);
        // With seed 9 the Alcyon's plain attack misses; the same seed with the critical skill
        // below must hit.
        Assert.Equal("Miss !", LastPopup(area.roub));
        UnityEngine.Random.InitState(9);
        calculator.Calculate(area.mob, area.roub, Skill(SkillType.CriticalAttack, AttributeType.Hp, SkillTargetType.One, 1.5f));
        // (Attack 20 + Accuracy 10.5) x 1.5, the hero's Defense aside.
        Assert.Equal(151 - 45, roub.Hp);

        calculator.Calculate(area.mob, area.roub, Skill(SkillType.Instant, AttributeType.Hp, SkillTargetType.One, 10));
        // The Instant skill's 10 stands in for the hit: 106 becomes 96.
        Assert.Equal(151 - 45 - 10, roub.Hp);

        // A petticle's Life Drain heals the hero; the log counts only the 55 HP that were missing.
        calculator.Calculate(area.petticle.gameObject, area.mob, Skill(SkillType.LifeDrain, AttributeType.Hp, SkillTargetType.One, 100));
        // From 96, a drain of 100 is expected to stop at the 151 maximum, so only the missing 55
        // is healed.
        Assert.Equal(151, roub.Hp);
        Assert.Equal(55, BattleLog.shared().playerTotalHpHealed);
        NoErrors();
    }

    [Fact]
    public void APetticlesStatusSkillsBlindTheAlcyonSoItMissesAndFreezeItsCountdown()
    {
        var area = Load().Fight();
        var calculator = BattleDamageCalculator.shared();
        calculator.Calculate(area.petticle.gameObject, area.mob, Skill(SkillType.StatusChange, AttributeType.StatusBlind, SkillTargetType.One, 0, 3));
        calculator.Calculate(area.petticle.gameObject, area.mob, Skill(SkillType.StatusChange, AttributeType.StatusFreeze, SkillTargetType.One, 0, 3));
        // Status skills deal no damage: the Alcyon keeps its 50 HP.
        Assert.Equal(50, area.Mob.creatureStats.Hp);
        Assert.True(area.Mob.isBlind && area.Mob.isFreeze);

        UnityEngine.Random.InitState(0);
        calculator.Calculate(area.mob, area.roub, null);
        Assert.Equal("Miss !", LastPopup(area.roub));
        float countdown = area.Mob.GetCooldownPercentage();
        World.Run(2f);
        // While frozen, the Alcyon's cooldown stays where it was for 2 seconds.
        Assert.Equal(countdown, area.Mob.GetCooldownPercentage());

        // 3.1 seconds in total is past both 3-second statuses, so the cooldown runs again.
        World.Run(1.1f);
        Assert.False(area.Mob.isBlind || area.Mob.isFreeze);
        Assert.True(area.Mob.GetCooldownPercentage() > countdown);
        NoErrors();
    }

    [Fact]
    public void OnceTheHeroFallsThePotionsDoNotComeBackAfterTheirCooldown()
    {
        var area = Load().Fight();
        var items = GameObject.FindGameObjectWithTag("MainCanvas").GetComponentInChildren<BattleItemManager>();
        area.manager.UseItem(0);
        // An Instant hit of 1000 fells the hero right after the potion in slot 0 is used.
        BattleDamageCalculator.shared().Calculate(area.mob, area.roub, Skill(SkillType.Instant, AttributeType.Hp, SkillTargetType.One, 1000));
        Assert.False(area.roub.GetComponent<BattleObjectPlayer>().isAlive);

        World.Run(10.5f);
        Assert.Empty(items.GetComponentsInChildren<BattleButtonItemController>());
        NoErrors();
    }
}
