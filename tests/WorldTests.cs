/*
 * Builds the Campungku world scene in code, piece by piece as its scene file would hold it, then
 * drives the player, NPCs, stories, triggers, minimap, windows and tutorials with simulated
 * touches, keys, gamepad input and trigger or collision messages. Area and Enter reset the game,
 * build input, ground, camera, minimap, dialog view, windows, fader, story manager and a spawn
 * point, then activate a SceneController that spawns the player and run a tenth of a second.
 * Components whose fields must be set before they wake are created on inactive objects. Results
 * are read back through the shared() singletons.
 */
using System.Collections.Generic;
using System.Linq;
using Alriria.Core;
using GamepadInput;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world scene: entering an area, moving, portals and blockers, NPC dialogs, stories, boxes,
/// story flags, the minimap, the HUD windows and tutorials.
/// </summary>
public class WorldTests
{
    // ---- the parts of a world scene, as the scene file would hold them ----

    static GameObject UI(string name, GameObject parent, bool active = true)
    {
        // Each UI piece gets a RectTransform at creation; passing false leaves it inactive so the
        // caller can add components and fill their fields before they wake.
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(active);
        // SetParent with false keeps the local position, rotation and scale as created instead of
        // preserving world placement, so the child sits at its parent's origin.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Box(string name, int layer, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        var go = new GameObject(name);
        go.layer = layer;
        go.tag = tag;
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>The main camera behind the player, looking down at it along +z.</summary>
    static Camera MainCamera()
    {
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.rotation = Quaternion.Euler(60, 0, 0);
        // The pitch and the offset agree: 10 / 5.77 is about tan 60 (1.732), so with the camera at
        // target plus this offset its forward line passes through the target.
        go.AddComponent<SmoothFollow>().positionOffset = new Vector3(0, 10, -5.77f);
        go.AddComponent<CameraManager>();
        // The MainCamera tag makes Camera.main return this camera, and the tests' world-to-screen
        // conversions in Touch go through it.
        return go.AddComponent<Camera>();
    }

    /// <summary>A 100 x 100 map (corners at +-50) in a radar mask, with a hidden full mask.</summary>
    static MinimapManager Minimap()
    {
        var canvas = UI("HUD Canvas", null);
        canvas.AddComponent<Canvas>();
        var radar = UI("RadarMask", canvas);
        radar.AddComponent<Mask>();
        // The full mask stays inactive after setup; the full-screen test expects the map to be
        // moved under it when opened.
        var full = UI("FullMask", canvas, false);
        full.AddComponent<Mask>();
        // The border is built inactive so the ToolTip prefab is in place before it wakes, and is
        // then turned on.
        var border = UI("Border", canvas, false);
        border.AddComponent<Image>();
        border.AddComponent<ToolTip>().toolTipPrefab = Resources.Load<GameObject>("Prefabs/UI/Generic/ToolTip");
        border.SetActive(true);

        // The map is created inactive under the radar so every MinimapManager reference below is
        // assigned before it wakes; it is activated only once they are all set.
        var map = UI("Map", radar, false);
        map.AddComponent<Image>();
        var minimap = map.AddComponent<MinimapManager>();
        minimap.RadarMask = radar.GetComponent<Mask>();
        minimap.FullMask = full.GetComponent<Mask>();
        minimap.border = border.GetComponent<Image>();
        // The corners are world points at plus and minus 50 on x and z, the edges of the 100 x 100
        // ground, giving the minimap the world extent it maps onto its image.
        minimap.TopLeftPoint = Corner(-50, 50);
        minimap.TopRightPoint = Corner(50, 50);
        minimap.BottomLeftPoint = Corner(-50, -50);
        minimap.BottomRightPoint = Corner(50, -50);
        map.SetActive(true);
        full.AddComponent<MiniMapController>().minimapManager = minimap;
        return minimap;
    }

    static Transform Corner(float x, float z)
    {
        var t = new GameObject("Corner").transform;
        t.position = new Vector3(x, 0, z);
        return t;
    }

    /// <summary>
    /// The world scene of Campungku (input, ground, camera, minimap, dialog box, windows, fader,
    /// story manager, spawn point) and the player spawned by SceneController.Start.
    /// </summary>
    static SceneController Area(Vector3 spawnAt)
    {
        // Resetting with a scene name loads that scene first, so Scene.Campungku is the active
        // scene while the parts are built in code.
        World.Reset("Scene.Campungku");
        // True adds CampungkuSceneScript beside the scene controller; tests that need the bare
        // controller or a setUp call Enter themselves.
        return Enter(spawnAt, true);
    }

    static SceneController Enter(Vector3 spawnAt, bool sceneScript, System.Action<SceneController> setUp = null)
    {
        // Every part below exists before the spawn and scene controllers are activated, so the
        // player spawned during World.Run finds them, and the tests reach them later through
        // shared().
        new GameObject("InputManager").AddComponent<InputManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The box is centred at y -0.5 with height 1, so its top face is at y 0, and it spans x
        // and z from -50 to 50, matching the minimap corners.
        Box("Ground", 8, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        MainCamera();
        Minimap();
        DialogView();
        Windows();
        new GameObject("Fader").AddComponent<Alriria.Core.UI.Fader>();
        new GameObject("StoryManager").AddComponent<StoryManager>();

        // The spawn controller is made inactive so its child spawn point and checkpoint exist
        // before it wakes.
        var spawns = World.Make<SpawnController>("SpawnController");
        var point = new GameObject("CU_Forest_Opening");
        point.transform.SetParent(spawns.transform);
        point.transform.position = spawnAt;
        // The yaw of 90 is what the first test expects on the spawned player, together with the
        // position passed in.
        point.transform.rotation = Quaternion.Euler(0, 90, 0);
        var checkPoint = ScriptableObject.CreateInstance<SOCheckPoint>();
        // The checkpoint ID matches the spawn point's object name, CU_Forest_Opening.
        checkPoint.checkPointID = CheckPointListType.CU_Forest_Opening;
        point.AddComponent<SpawnTrigger>().checkPoint = checkPoint;
        spawns.gameObject.SetActive(true);

        var scene = World.Make<SceneController>("SceneController");
        if (sceneScript) scene.gameObject.AddComponent<CampungkuSceneScript>();
        scene.roubPrefab = Resources.Load<GameObject>("Prefabs/Creature/Player/Roub");
        // setUp runs while the controller is still inactive, so fields such as preStory, or an
        // added component, are in place before it wakes and starts.
        if (setUp != null) setUp(scene);
        scene.gameObject.SetActive(true);
        // A tenth of a second of frames lets Awake and Start run and the player spawn before the
        // caller looks at it.
        World.Run(0.1f);
        return scene;
    }

    /// <summary>
    /// The window router with one HUD piece under it and its menu windows (closed) beside it; the
    /// profile window holds its Chempendium page.
    /// </summary>
    static UIGeneralManager Windows()
    {
        // The router is built inactive so its window fields are set before it wakes. Its first
        // child, StatusBar, is the HUD piece the story test reaches through GetChild(0); the menu
        // windows live under a separate Windows object, not under the router.
        var ui = World.Make<UIGeneralManager>("UIGeneralManager");
        new GameObject("StatusBar").transform.SetParent(ui.transform);
        var windows = new GameObject("Windows");
        // Each window starts inactive, which is the closed state; the tests close a window again
        // by deactivating it directly.
        ui.winInventory = UI("Inventory", windows, false);
        ui.winQuest = UI("Quest", windows, false);
        ui.winPetSel = UI("PetticleSelection", windows, false);
        ui.winAchievementProfile = UI("Profile", windows, false);
        var profile = ui.winAchievementProfile.AddComponent<UIProfileManager>();
        profile.enabled = false;
        // The profile window holds a tab toggle, an inactive Chempendium page and a title; the
        // window test expects opening Chempendium to leave that page active.
        profile.chempendiumToggle = UI("Tab Chempendium", ui.winAchievementProfile).AddComponent<Toggle>();
        profile.ChempendiumGO = UI("Chempendium", ui.winAchievementProfile, false);
        profile.textWindowTitle = UI("Title", ui.winAchievementProfile).AddComponent<TextMeshProUGUI>();
        ui.gameObject.SetActive(true);
        return ui;
    }

    static MoonBeingController Roub(SceneController scene)
    {
        // The controller lives on the spawned player object, which exists only after the scene
        // controller has started.
        return scene.RoubPlayerObject.GetComponent<MoonBeingController>();
    }

    // ---- jobs ----

    [Fact]
    public void EnteringAnAreaSetsItsCheckpointAndPlacesThePlayerThere()
    {
        // The spawn point at (5, 0, 7) with yaw 90 is what the position and rotation checks below
        // compare against.
        var scene = Area(new Vector3(5, 0, 7));

        var player = GameObject.Find("Player");
        Assert.Same(scene.RoubPlayerObject, player);
        Assert.Equal(new Vector3(5, 0, 7), player.transform.position);
        Assert.Equal(90f, player.transform.eulerAngles.y, 3);
        // Camera follow, camera manager, minimap and input receivers must all point at the newly
        // spawned player.
        Assert.Same(player.transform, Camera.main.GetComponent<SmoothFollow>().target);
        Assert.Same(player, Camera.main.GetComponent<CameraManager>().mainCharacter);
        Assert.Same(player.transform, MinimapManager.shared().FollowTarget);
        Assert.Contains(player, InputManager.shared().receivers);
        // The entry is saved at once: the checkpoint is used up and the place is stored instead.
        var saved = MiscGameDataManager.shared().GetPlayerTransform();
        Assert.Equal("Scene.Campungku", saved.scene);
        // Only z is compared against the 7 of the spawn point; the scene name shows the save
        // belongs to this area.
        Assert.Equal(7f, saved.z);
        Assert.Equal(CheckPointListType.none, GameManager.shared().GetSpawnPosition());
    }

    [Fact]
    public void APreStoryThatMeetsItsStatePlaysOnEntryFromBlack()
    {
        World.Reset("Scene.Campungku");
        // The pre-story is built inside setUp so it is attached before the scene controller wakes.
        Enter(Vector3.zero, true, scene =>
        {
            var story = new GameObject("Story.Opening");
            story.AddComponent<StoryScriptController>().objectActions = new List<StoryObjectModel>();
            scene.preStory = Box("Opening", 0, Vector3.zero, Vector3.one).AddComponent<StoryTrigger>();
            scene.preStory.story = story;
            // The story requires CU_Cinematic1 to be unset and sets it itself, so it can only play
            // on an entry where the flag is still false.
            scene.preStory.stateRequirement = Requirement(EventStateType.CU_Cinematic1, false);
            scene.preStory.eventState = Flags(EventStateType.CU_Cinematic1);
        });

        Assert.True(IsSet(EventStateType.CU_Cinematic1));
        // Enter already ran 0.1 s, so the fade from black is under way: alpha is expected between
        // 0.5 and 0.9, then fully clear after another half second.
        var black = Alriria.Core.UI.Fader.shared().fadeColor.a;
        Assert.InRange(black, 0.5f, 0.9f);
        World.Run(0.5f);
        Assert.Equal(0f, Alriria.Core.UI.Fader.shared().fadeColor.a);
    }

    [Fact]
    public void WithNoCheckpointThePlayerComesBackToTheSavedPlace()
    {
        World.Reset("Scene.Campungku");
        MiscGameDataManager.shared().SetPlayerTransform("Scene.Campungku", new Vector3(-3, 0, 8), new Vector3(0, 180, 0));

        // Enter runs without the area's scene script; the spawn point at (5, 0, 7) is expected to
        // lose to the place saved just before, (-3, 0, 8) facing 180.
        var scene = Enter(new Vector3(5, 0, 7), false);

        Assert.Equal(new Vector3(-3, 0, 8), scene.RoubPlayerObject.transform.position);
        Assert.Equal(180f, scene.RoubPlayerObject.transform.eulerAngles.y, 3);
    }

    static void AssertHeading(Vector3 expected, Vector3 velocity)
    {
        // velocity is a Vector3 copy, so zeroing y leaves the body untouched; only the horizontal
        // part is judged, and gravity or ground contact cannot spoil the check.
        velocity.y = 0;
        // A horizontal speed above 4.9 counts as walking, and the direction must lie within one
        // degree of the expected one; Vector3.Angle compares directions only, so the expected
        // vector's length does not matter.
        Assert.True(velocity.magnitude > 4.9f, "not walking: " + velocity);
        Assert.True(Vector3.Angle(expected, velocity) < 1f, "heading " + velocity + " instead of " + expected);
    }

    static TouchInput[] Touch(Vector3 world, TouchPhase phase)
    {
        // One touch with finger ID 0 at the screen point where the world point appears through the
        // main camera, which must already exist.
        return new[] { new TouchInput(0, Camera.main.WorldToScreenPoint(world), phase) };
    }

    [Fact]
    public void ThePlayerMovesFromKeyboardGamepadAndTouch()
    {
        var scene = Area(Vector3.zero);
        var roub = Roub(scene);
        var body = roub.GetComponent<Rigidbody>();

        // The arrow keys (KeyboardController.MovementInput) hand a direction to Move, relative to
        // the camera: right is +x, up is +z.
        roub.Move(new Vector2(1, 0));
        // Half a second of frames gives the body time to reach walking speed before the heading is
        // checked.
        World.Run(0.5f);
        AssertHeading(Vector3.right, body.velocity);
        Assert.True(roub.moonAnimator.GetBool("IsWalking"));
        roub.Move(new Vector2(0, 1));
        World.Run(0.5f);
        AssertHeading(Vector3.forward, body.velocity);

        // A tap on the ground (touch screen, mouse, or the gamepad's pointer, MouseGamePadController,
        // which all reach the input manager's receivers) walks there; dragging steers.
        InputManager.shared().SendTouches(Touch(new Vector3(-10, 0, 0), TouchPhase.Began));
        // The tap at (-10, 0, 0) lies left of the player at the origin, so the walk heads along
        // -x.
        World.Run(0.5f);
        AssertHeading(Vector3.left, body.velocity);
        // Dragging to (0, 0, -10) turns the walk toward -z while the touch goes on.
        InputManager.shared().SendTouches(Touch(new Vector3(0, 0, -10), TouchPhase.Moved));
        World.Run(0.5f);
        AssertHeading(Vector3.back, body.velocity);
        // After the touch ends, a further Moved report no longer steers: the heading is expected
        // to stay along -z instead of turning to +x.
        InputManager.shared().SendTouches(Touch(new Vector3(10, 0, 0), TouchPhase.Ended));
        InputManager.shared().SendTouches(Touch(new Vector3(10, 0, 0), TouchPhase.Moved));
        World.Run(0.5f);
        AssertHeading(Vector3.back, body.velocity);
    }

    [Fact]
    public void ThePlayerDoesNotMoveWhileAWindowIsOpenOrADialogRuns()
    {
        var scene = Area(Vector3.zero);
        var ui = UIGeneralManager.shared();
        var roub = Roub(scene);
        var body = roub.GetComponent<Rigidbody>();

        ui.TriggerWindow(UIMenuWindowType.Inventory);
        // The touch goes straight to the player's receiver; with the inventory open it must leave
        // the velocity at zero.
        roub.touchStateChanged(Touch(new Vector3(10, 0, 0), TouchPhase.Began));
        World.Run(0.2f);
        Assert.Equal(Vector3.zero, body.velocity);
        // The window is closed by deactivating it before the dialog part, so only the dialog can
        // hold the player there.
        ui.winInventory.SetActive(false);

        // A single line with no next line, so one Next click ends the conversation, after which
        // the same Move is expected to walk right.
        Alriria.Core.Singleton<Alriria.Core.Controller.DialogController>.shared().DoConversation(Line<SODialog>("Dialog.Hello"));
        roub.Move(new Vector2(1, 0));
        World.Run(0.2f);
        Assert.Equal(Vector3.zero, body.velocity);
        DialogViewController.shared().DialogGameObject.GetComponent<DialogViewHandler>().NextButtonOnClick();
        roub.Move(new Vector2(1, 0));
        World.Run(0.5f);
        AssertHeading(Vector3.right, body.velocity);
    }

    // ---- travel ----

    [Fact]
    public void APortalSavesThePlaceAndTravelsToTheOtherAreaThroughTheLoadingScreen()
    {
        var scene = Area(Vector3.zero);
        // The portal needs a LevelController in this scene; a second of frames lets it and the
        // player settle before the position is set by hand.
        new GameObject("LevelController").AddComponent<LevelController>();
        World.Run(1f);
        scene.RoubPlayerObject.transform.position = new Vector3(3, 0, 4);
        var loads = new List<string>();
        UnityAction<Scene, LoadSceneMode> onLoad = (loaded, mode) =>
        {
            loads.Add(loaded.name);
            // Each loaded scene starts empty, so the loading screen gets its own LevelController
            // as soon as it loads, letting the travel go on from there.
            if (loaded.name == "LoadingScreen") new GameObject("LevelController").AddComponent<LevelController>();
        };
        SceneManager.sceneLoaded += onLoad;
        try
        {
            scene.LoadLevelButton("Scene.ReactaEntrance");
            // While the travel is under way, touch input is expected to be off.
            Assert.False(InputManager.shared().touchEnabled);
            // A second portal while the first one loads is refused.
            Assert.False(scene.LoadLevel("Scene.SubRosaTunnel"));
            // Twelve seconds of frames give both loads time to finish.
            World.Run(12f);
        }
        finally
        {
            SceneManager.sceneLoaded -= onLoad;
        }

        // Exactly two loads in order: the refused second portal loaded nothing.
        Assert.Equal(new[] { "LoadingScreen", "Scene.ReactaEntrance" }, loads);
        Assert.Equal("Scene.ReactaEntrance", SceneManager.GetActiveScene().name);
        var saved = MiscGameDataManager.shared().GetPlayerTransform();
        // The saved place is the area left behind, at the (3, 0, 4) set before the portal, not a
        // place in the new area.
        Assert.Equal("Scene.Campungku", saved.scene);
        Assert.Equal(new Vector3(3, 0, 4), new Vector3(saved.x, saved.y, saved.z));
    }

    static Collision Hit(GameObject other)
    {
        // The collision is built by hand and its gameObject set through reflection, because the
        // tests send collision messages themselves instead of letting physics create contacts.
        var hit = new Collision();
        typeof(Collision).GetProperty("gameObject").SetValue(hit, other);
        return hit;
    }

    [Fact]
    public void APathBlockerHoldsUntilItsRequirementIsMet()
    {
        var scene = Area(Vector3.zero);
        var view = DialogViewController.shared();
        // The blocker controller is built inactive so its child blocker exists before it wakes.
        var blockers = World.Make<PathBlockerController>("PathBlockers");
        var wall = new GameObject("Blocker");
        wall.transform.SetParent(blockers.transform);
        var blocker = wall.AddComponent<PathBlockerTrigger>();
        blocker.stateRequirement = Requirement(EventStateType.CU_Wake_Up, true);
        blocker.dialog = Line<SODialog>("Dialog.Blocked");
        blockers.gameObject.SetActive(true);
        var collider = wall.GetComponent<BoxCollider>();
        var roub = Roub(scene);
        // The player is walking right when it meets the wall, so a zero velocity after the contact
        // shows the blocker stopped it.
        roub.Move(new Vector2(1, 0));
        World.Run(0.2f);

        // With CU_Wake_Up unset, the wall is expected to stay solid, stop the player and open the
        // blocker's dialog.
        wall.SendMessage("OnCollisionEnter", Hit(roub.gameObject));
        Assert.False(collider.isTrigger);
        Assert.Equal(Vector3.zero, roub.GetComponent<Rigidbody>().velocity);
        Assert.True(view.isInConversation);
        view.DialogGameObject.GetComponent<DialogViewHandler>().NextButtonOnClick();
        Assert.False(view.isInConversation);

        // Once the requirement holds, the next contact turns the collider into a trigger so the
        // player passes, and no dialog opens.
        EventStateController.shared().SetEventState(new EventState(EventStateType.CU_Wake_Up, true));
        wall.SendMessage("OnCollisionEnter", Hit(roub.gameObject));
        Assert.True(collider.isTrigger);
        Assert.False(view.isInConversation);

        // The flag taken back makes the open blocker solid again when the player walks in.
        EventStateController.shared().SetEventState(new EventState(EventStateType.CU_Wake_Up, false));
        // The trigger message plays the part of walking into the open blocker, where the now unmet
        // requirement is checked again.
        wall.SendMessage("OnTriggerEnter", roub.GetComponent<Collider>());
        Assert.False(collider.isTrigger);
        // Story code can open every blocker regardless.
        blockers.EditAllPathBlocker(true);
        // After EditAllPathBlocker(true), neither a contact nor a walk-in makes it solid or opens
        // a dialog, although CU_Wake_Up is still false.
        wall.SendMessage("OnCollisionEnter", Hit(roub.gameObject));
        wall.SendMessage("OnTriggerEnter", roub.GetComponent<Collider>());
        Assert.True(collider.isTrigger);
        Assert.False(view.isInConversation);
    }

    // ---- NPCs and dialogs ----

    static T Line<T>(string text, DialogActionType action = DialogActionType.Default, SODialog next = null) where T : SODialog
    {
        // Builds a dialog asset of any SODialog subtype in memory; next links lines into a chain,
        // and null ends it after this line.
        var line = ScriptableObject.CreateInstance<T>();
        line.dialogText = text;
        line.dialogAction = action;
        line.nextDialog = next;
        return line;
    }

    static SOStateRequirement Requirement(params object[] states)
    {
        var requirement = ScriptableObject.CreateInstance<SOStateRequirement>();
        requirement.StateRequirement = new List<GameStateModel>();
        // Arguments come in pairs, an event state followed by the value it must have, so
        // Requirement(CU_Wake_Up, true) yields one entry; with no arguments the list stays empty,
        // which the tests use where a trigger should always pass.
        for (int i = 0; i < states.Length; i += 2)
        {
            requirement.StateRequirement.Add(new GameStateModel
            {
                trigger = GameStateTriggerType.EventState,
                eventState = new EventState((EventStateType)states[i], (bool)states[i + 1]),
            });
        }
        return requirement;
    }

    static SOEventState Flags(EventStateType state)
    {
        var flags = ScriptableObject.CreateInstance<SOEventState>();
        // A single state, always set to true, is what a trigger using these flags writes.
        flags.EventState = new List<EventState> { new EventState(state, true) };
        return flags;
    }

    static bool IsSet(EventStateType state)
    {
        // A flag counts as set when the controller reports the state as met with the value true.
        return EventStateController.shared().IsEventStateMeet(new EventState(state, true));
    }

    /// <summary>The dialog canvas with its dialog box prefab (chat, actors, choice buttons).</summary>
    static DialogViewController DialogView()
    {
        var canvas = new GameObject("DialogCanvas", typeof(RectTransform));
        // The canvas is inactive while the dialog box prefab is assigned, so the view wakes with
        // its prefab in place.
        canvas.SetActive(false);
        var view = canvas.AddComponent<DialogViewController>();
        view.dialogPrefab = Resources.Load<GameObject>("Prefabs/UI/Dialog/DialogBox");
        canvas.SetActive(true);
        return view;
    }

    static GameObject Npc(string name, Vector3 position)
    {
        // An NPC is a unit box tagged NPC with an Animator, whose IsTalking flag the dialog test
        // reads, and an actor named Actor. plus the given name, with no emotions.
        var npc = Box(name, 9, position, Vector3.one, "NPC");
        npc.AddComponent<Animator>();
        var actor = ScriptableObject.CreateInstance<SOActor>();
        actor.actorName = "Actor." + name;
        actor.actorEmotions = new List<AvatarEmotion>();
        npc.AddComponent<NpcController>().actor = actor;
        return npc;
    }

    static string ChatText(DialogViewController view)
    {
        // The text is read from the chat handler inside the current dialog box, so a conversation
        // must be open.
        return view.DialogGameObject.GetComponentInChildren<DialogChatHandler>().chatText.text;
    }

    [Fact]
    public void TalkingToAnNpcAndChoosingAnAnswerRunsItsAction()
    {
        var scene = Area(Vector3.zero);
        var view = DialogViewController.shared();
        var roub = Roub(scene);
        var npc = Npc("Hostile", new Vector3(0, 0.5f, 4));
        // One empty requirement serves both the dialog and the state trigger, so both are expected
        // to pass with no flags set.
        var always = Requirement();
        var yes = Line<ChoicesOptionDialog>("Dialog.Yes", DialogActionType.TriggerEventState);
        var no = Line<ChoicesOptionDialog>("Dialog.No");
        var question = Line<ChoicesDialog>("Dialog.Question");
        question.actor = npc.GetComponent<NpcController>().actor;
        question.choices = new List<SODialog> { yes, no };
        // The chain is hello, then the question with two answers; only yes carries
        // TriggerEventState.
        var hello = Line<ConversationDialog>("Dialog.Hello", next: question);
        hello.actor = question.actor;
        var talk = npc.AddComponent<DialogTrigger>();
        talk.dialog = hello;
        talk.stateRequirement = always;
        var state = npc.AddComponent<StateTrigger>();
        state.stateRequirement = always;
        state.eventState = Flags(EventStateType.CU_Talk_With_HOstile_Outside_Hut);

        // The player taps the NPC, walks to it, and talks on reaching it.
        roub.touchStateChanged(Touch(npc.transform.position, TouchPhase.Began));
        Assert.Same(npc, roub.tapTargetObject);
        // The stay message plays the part of the player reaching the tapped NPC; the talk is
        // expected to begin on it.
        roub.SendMessage("OnTriggerStay", npc.GetComponent<Collider>());
        Assert.True(view.isInConversation);
        Assert.True(roub.isTalking);
        Assert.True(npc.GetComponent<Animator>().GetBool("IsTalking"));
        Assert.Equal("Dialog.Hello", ChatText(view));

        // Clicking the box advances from hello to the question, which puts up one choice handler
        // per answer: two.
        view.DialogGameObject.GetComponent<Button>().onClick.Invoke();
        var choices = Object.FindObjectsOfType<DialogChoicesHandler>();
        Assert.Equal(2, choices.Length);
        // While the answers are shown, a tap on the box does not skip them.
        view.DialogGameObject.GetComponent<Button>().onClick.Invoke();
        Assert.True(view.IsOnChoiceDialog());

        // Clicking yes runs its TriggerEventState action, expected to set the state trigger's flag
        // and end the conversation; a tenth of a second lets it wind down.
        choices.Single(c => c.SODialog == yes).GetComponent<Button>().onClick.Invoke();
        World.Run(0.1f);
        Assert.True(IsSet(EventStateType.CU_Talk_With_HOstile_Outside_Hut));
        Assert.False(view.isInConversation);
        Assert.False(view.IsOnDialog());
        Assert.False(roub.isTalking);
        Assert.False(npc.GetComponent<Animator>().GetBool("IsTalking"));
    }

    [Fact]
    public void AnNpcWithNoValidDialogLogsSoAndOpensNothing()
    {
        var scene = Area(new Vector3(1, 0, 0));
        var view = DialogViewController.shared();
        var roub = Roub(scene);
        var mute = Npc("Mute", new Vector3(0, 0.5f, 1));
        var locked = mute.AddComponent<DialogTrigger>();
        locked.dialog = Line<SODialog>("Dialog.Locked");
        // The only dialog needs CU_Wake_Up set, which it is not after a reset, so this NPC has no
        // valid dialog.
        locked.stateRequirement = Requirement(EventStateType.CU_Wake_Up, true);
        var muteState = mute.AddComponent<StateTrigger>();
        muteState.eventState = Flags(EventStateType.CU_Spot_Engine_01);
        var logs = new List<string>();
        // Log messages are captured only during the talk; the handler is removed in finally.
        Application.LogCallback record = (message, trace, type) => logs.Add(message);
        Application.logMessageReceived += record;
        try
        {
            // Submit talks to the nearest NPC in reach.
            roub.SendMessage("OnTriggerStay", mute.GetComponent<Collider>());
            roub.Talk();
        }
        finally
        {
            Application.logMessageReceived -= record;
        }
        // The message is matched exactly.
        Assert.Contains("This NPC no Dialog Found", logs);
        Assert.False(view.isInConversation);
        Assert.False(view.IsOnDialog());

        // A later talk with another NPC runs that NPC's action only.
        var guide = Npc("Guide", new Vector3(3, 0.5f, 0));
        // The guide's dialog has no requirement at all and is still expected to play.
        guide.AddComponent<DialogTrigger>().dialog = Line<SODialog>("Dialog.Guide", DialogActionType.TriggerEventState);
        guide.AddComponent<StateTrigger>().eventState = Flags(EventStateType.CU_Wake_Up);
        roub.Talk(guide);
        view.DialogGameObject.GetComponent<DialogViewHandler>().NextButtonOnClick();
        Assert.True(IsSet(EventStateType.CU_Wake_Up));
        // The mute NPC's state trigger is still in the scene, yet its flag is expected to stay
        // unset: only the guide's action ran.
        Assert.False(IsSet(EventStateType.CU_Spot_Engine_01));
    }

    /// <summary>
    /// Adds a dialog and a state trigger sharing one requirement; the text is Dialog. plus the flag
    /// name and the action sets that flag, so both the shown text and the set flag tell which pair
    /// was chosen.
    /// </summary>
    static void Says(GameObject npc, int priority, SOStateRequirement requirement, EventStateType flag)
    {
        var talk = npc.AddComponent<DialogTrigger>();
        talk.priority = priority;
        talk.stateRequirement = requirement;
        talk.dialog = Line<SODialog>("Dialog." + flag, DialogActionType.TriggerEventState);
        var state = npc.AddComponent<StateTrigger>();
        state.stateRequirement = requirement;
        state.eventState = Flags(flag);
    }

    [Fact]
    public void TheFirstDialogByPriorityThatMeetsItsStateIsPickedAndOnlyItsActionRuns()
    {
        var scene = Area(Vector3.zero);
        var view = DialogViewController.shared();
        var elder = Npc("Elder", new Vector3(0, 0.5f, 3));
        Says(elder, 1, null, EventStateType.CU_Done_Bonding_Tutorial);
        Says(elder, 5, Requirement(EventStateType.CU_Wake_Up, true), EventStateType.CU_HOstile_Save_Roub);
        // With CU_Wake_Up unset, priority 5 fails its requirement while 3 and 1 would both pass;
        // the expected pick is 3, so the highest priority number that passes wins.
        Says(elder, 3, Requirement(EventStateType.CU_Wake_Up, false), EventStateType.CU_Spot_Engine_01);

        Roub(scene).Talk(elder);
        Assert.Equal("Dialog.CU_Spot_Engine_01", ChatText(view));
        view.DialogGameObject.GetComponent<DialogViewHandler>().NextButtonOnClick();

        Assert.True(IsSet(EventStateType.CU_Spot_Engine_01));
        Assert.False(IsSet(EventStateType.CU_HOstile_Save_Roub));
        Assert.False(IsSet(EventStateType.CU_Done_Bonding_Tutorial));
    }

    // ---- stories and the world's reactions ----

    static StoryObjectModel Act(float at, StoryObjectController target, string method, params object[] values)
    {
        // A story action calls the named method on the target at the given second of the story;
        // each extra value becomes one typed parameter, in order.
        var act = new StoryObjectModel { timeline = at, controller = target, selectedMethod = method, paramObj = new List<StoryObjectParameter>() };
        foreach (var value in values)
        {
            var param = new StoryObjectParameter();
            // The checks go by runtime type, so numbers must be written as floats like 1f; an int
            // or any other type matches none of them and adds a parameter left at its defaults.
            if (value is float) { param.unitType = StoryObjectParameter.ParameterUnit.Float; param.floatValue = (float)value; }
            if (value is Vector3) { param.unitType = StoryObjectParameter.ParameterUnit.Vector3; param.vector3Value = (Vector3)value; }
            if (value is SODialog) { param.unitType = StoryObjectParameter.ParameterUnit.DialogObject; param.dialogValue = (SODialog)value; }
            if (value is bool) { param.unitType = StoryObjectParameter.ParameterUnit.Bool; param.boolValue = (bool)value; }
            if (value is string) { param.unitType = StoryObjectParameter.ParameterUnit.String; param.strValue = (string)value; }
            if (value is GameObject) { param.unitType = StoryObjectParameter.ParameterUnit.GameObject; param.objectValue = (GameObject)value; }
            act.paramObj.Add(param);
        }
        return act;
    }

    [Fact]
    public void AStoryPlaysToItsEndAndSetsItsEventState()
    {
        var scene = Area(Vector3.zero);
        var view = DialogViewController.shared();
        var hud = UIGeneralManager.shared().transform.GetChild(0).gameObject;
        var manager = StoryManager.shared();
        var hostile = new GameObject("Hostile");
        // The hostile gets movement with an animator, whose IsWalking flag must be false on
        // arrival, and a character story controller that the actions drive.
        var legs = hostile.AddComponent<MovementController>();
        legs.animator = hostile.AddComponent<Animator>();
        var walker = hostile.AddComponent<StoryObjectControllerCharacter>();
        var face = new GameObject("Face", typeof(MeshRenderer));
        face.transform.SetParent(hostile.transform);
        face.GetComponent<Renderer>().sharedMaterial = Resources.Load<Material>("Materials/Face");
        // The face is inactive while its animations are added; Normal comes first and Angry
        // second, so index 1 is the angry face checked later.
        face.SetActive(false);
        var faces = face.AddComponent<TextureAnimation>();
        foreach (var name in new[] { "Normal", "Angry" })
        {
            faces.animations.Add(new TextureAnimation.Sequence { name = name, frames = new[] { Resources.Load<Texture>("Faces/" + name) } });
        }
        face.SetActive(true);
        var door = new GameObject("Mark.Door");
        door.transform.position = new Vector3(0, 0, 4);
        // The director handles the cutscene environment and dialog actions, and its Panorama bars
        // are read from this same object.
        var director = new GameObject("Director").AddComponent<StoryObjectControllerUtilities>();
        var npcs = new GameObject("NPCs");
        var villager = new GameObject("Villager");
        villager.transform.SetParent(npcs.transform);
        var away = new GameObject("Away");
        away.transform.SetParent(npcs.transform);
        // Away is inactive before the story and is expected to stay so afterward, while Villager
        // and Alcyon are hidden during the cutscene and back after it.
        away.SetActive(false);
        new GameObject("NPCManager").AddComponent<NPCManager>().npcContainer = npcs;
        var mobs = new GameObject("Mobs");
        var alcyon = new GameObject("Alcyon");
        alcyon.transform.SetParent(mobs.transform);
        new GameObject("MobsManager").AddComponent<MobsManager>().mobsContainer = mobs;
        var story = new GameObject("Story.Intro");
        // In seconds: at 0 the cutscene starts and the hostile walks to the door over 1 s, at 1.2
        // its face turns angry, at 1.5 a dialog opens, and at 2 it despawns and the cutscene ends.
        story.AddComponent<StoryScriptController>().objectActions = new List<StoryObjectModel>
        {
            Act(0f, director, "BeginCutSceneEnvironment", true),
            Act(0f, walker, "MoveTo", door, 1f),
            Act(1.2f, walker, "ChangeCharacterFace", "Angry"),
            Act(1.5f, director, "CallDialog", Line<SODialog>("Story.Line")),
            Act(2f, walker, "Despawn"),
            Act(2f, director, "EndedCutSceneEnvironment", true),
        };
        var zone = Box("StoryZone", 0, Vector3.zero, new Vector3(4, 4, 4));
        var trigger = zone.AddComponent<StoryTrigger>();
        trigger.story = story;
        trigger.eventState = Flags(EventStateType.CU_Cinematic1);
        var player = scene.RoubPlayerObject.GetComponent<Collider>();

        // Entering the zone starts the story at once, with touch input off and the HUD's first
        // child hidden.
        zone.SendMessage("OnTriggerEnter", player);
        Assert.True(manager.isPlaying);
        Assert.False(InputManager.shared().touchEnabled);
        Assert.False(hud.activeSelf);
        // 1.6 s passes the move, face and dialog times but not 2 s, so the hostile is at the door
        // with the angry face, the bars are at 0.12, and NPCs and mobs are hidden.
        World.Run(1.6f);
        Assert.Equal(door.transform.position, walker.transform.position);
        Assert.False(legs.animator.GetBool("IsWalking"));
        Assert.Same(faces.animations[1].frames[0], face.GetComponent<Renderer>().material.mainTexture);
        Assert.Equal(0.12f, director.GetComponent<Alriria.Core.UI.Panorama>().barHeight, 3);
        Assert.False(villager.activeSelf);
        Assert.False(alcyon.activeSelf);
        // The story waits while its dialog is open.
        Assert.True(view.isInConversation);
        // Two more seconds would pass the 2 s despawn, yet the hostile is expected still active,
        // showing the timeline is held by the open dialog.
        World.Run(2f);
        Assert.True(walker.gameObject.activeSelf);
        view.DialogGameObject.GetComponent<DialogViewHandler>().NextButtonOnClick();
        // Once the dialog is closed, a further second lets the 2 s actions run.
        World.Run(1f);

        Assert.False(walker.gameObject.activeSelf);
        Assert.Equal(0f, director.GetComponent<Alriria.Core.UI.Panorama>().barHeight);
        Assert.True(villager.activeSelf);
        Assert.True(alcyon.activeSelf);
        Assert.False(away.activeSelf);
        Assert.False(manager.isPlaying);
        Assert.True(InputManager.shared().touchEnabled);
        Assert.True(hud.activeSelf);
        Assert.True(IsSet(EventStateType.CU_Cinematic1));
        // It plays once.
        zone.SendMessage("OnTriggerEnter", player);
        // CU_Cinematic1 has been set by the trigger's own flags, and a second entry is expected to
        // start nothing.
        Assert.False(manager.isPlaying);
    }

    [Fact]
    public void AStoryZoneWaitsForItsRequirementAndForAClosedWindow()
    {
        var scene = Area(Vector3.zero);
        var manager = StoryManager.shared();
        var story = new GameObject("Story");
        story.AddComponent<StoryScriptController>().objectActions = new List<StoryObjectModel>();
        var zone = Box("StoryZone", 0, Vector3.zero, new Vector3(4, 4, 4));
        var trigger = zone.AddComponent<StoryTrigger>();
        trigger.story = story;
        trigger.stateRequirement = Requirement(EventStateType.CU_Wake_Up, true);
        var player = scene.RoubPlayerObject.GetComponent<Collider>();

        // With CU_Wake_Up unset the stay does nothing; the conditions are then met one at a time
        // to show each is needed.
        zone.SendMessage("OnTriggerStay", player);
        Assert.False(manager.isPlaying);
        EventStateController.shared().SetEventState(new EventState(EventStateType.CU_Wake_Up, true));
        UIGeneralManager.shared().TriggerWindow(UIMenuWindowType.Quest);
        zone.SendMessage("OnTriggerStay", player);
        // The requirement now holds, but the open Quest window still keeps the story from
        // starting.
        Assert.False(manager.isPlaying);
        UIGeneralManager.shared().winQuest.SetActive(false);
        zone.SendMessage("OnTriggerStay", player);
        // With the window closed, the next stay starts it at once.
        Assert.True(manager.isPlaying);
        World.Run(0.1f);
        // The story has no actions, so a tenth of a second ends it and touch input returns.
        Assert.False(manager.isPlaying);
        Assert.True(InputManager.shared().touchEnabled);
    }

    [Fact]
    public void TappingATreasureBoxWalksThereAndOpensIt()
    {
        var scene = Area(Vector3.zero);
        var roub = Roub(scene);
        // Two boxes: the tapped one at (4, 0.5, 0) and another at (2, 0.5, 3) that the player may
        // touch on the way.
        var chest = Box("Chest", 9, new Vector3(4, 0.5f, 0), Vector3.one, "TreasureBox");
        chest.AddComponent<Animator>();
        var box = chest.AddComponent<TreasureBoxController>();
        box.monsterPrize = new Currency();
        box.monsterReward = new List<ItemWithAmount>();
        var other = Box("OtherChest", 9, new Vector3(2, 0.5f, 3), Vector3.one, "TreasureBox");
        other.AddComponent<Animator>();
        other.AddComponent<TreasureBoxController>();

        roub.touchStateChanged(Touch(chest.transform.position, TouchPhase.Began));
        Assert.Same(chest, roub.tapTargetObject);
        World.Run(0.5f);
        // It walks to where the tap's ray meets the ground, just behind the box.
        var eye = Camera.main.transform.position;
        var ray = chest.transform.position - eye;
        // eye.y / -ray.y stretches the camera-to-box vector until its height falls by eye.y,
        // landing on y = 0: with the eye at height 10 and the box at 0.5, ray.y is -9.5 and the
        // factor about 1.05, a point just beyond the box.
        AssertHeading(eye + ray * (eye.y / -ray.y), roub.GetComponent<Rigidbody>().velocity);
        // A box passed on the way stays shut; the tapped one opens on arrival.
        roub.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        // Both enter messages arrive, but only the box held as tapTargetObject is expected to
        // open.
        roub.SendMessage("OnTriggerEnter", chest.GetComponent<Collider>());
        Assert.False(other.GetComponent<TreasureBoxController>().isOpen);
        Assert.True(box.isOpen);
        Assert.True(chest.GetComponent<Animator>().GetBool("IsOpen"));
    }

    [Fact]
    public void TheWorldReactsToAStoryFlag()
    {
        var scene = Area(Vector3.zero);
        var events = new GameObject("ObjectEventController").AddComponent<ObjectEventController>();
        // Both the bridge spawner and the door animator wait on CU_Spot_Engine_01.
        var engineSeen = Requirement(EventStateType.CU_Spot_Engine_01, true);
        var bridge = new GameObject("Bridge");
        bridge.AddComponent<ObjectEventSpawner>().stateRequirement = engineSeen;
        var door = new GameObject("Door");
        door.SetActive(false);
        door.AddComponent<Animator>();
        var opens = door.AddComponent<ObjectEventAnimator>();
        opens.animationName = "Open";
        opens.stateRequirement = engineSeen;
        // The door is built inactive so its animator reaction's name and requirement are set
        // before it wakes.
        door.SetActive(true);
        var zone = Box("EngineZone", 0, Vector3.zero, new Vector3(4, 4, 4));
        var area = zone.AddComponent<AreaStateTrigger>();
        area.eventState = Flags(EventStateType.CU_Spot_Engine_01);
        area.stateRequirement = Requirement(EventStateType.CU_Wake_Up, true);
        // After a tenth of a second the bridge is hidden, as its requirement is not yet met.
        World.Run(0.1f);
        Assert.False(bridge.activeSelf);
        var player = scene.RoubPlayerObject.GetComponent<Collider>();

        zone.SendMessage("OnTriggerEnter", player);
        // Entering with CU_Wake_Up unset sets nothing; once it is set, staying in the zone sets
        // the flag.
        Assert.False(IsSet(EventStateType.CU_Spot_Engine_01));
        EventStateController.shared().SetEventState(new EventState(EventStateType.CU_Wake_Up, true));
        zone.SendMessage("OnTriggerStay", player);
        Assert.True(IsSet(EventStateType.CU_Spot_Engine_01));

        // A talk whose action fades the screen applies the flag to the world once it is covered.
        var engineer = Npc("Engineer", new Vector3(2, 0.5f, 0));
        // The engineer's dialog has no requirement and no state trigger; its
        // FadeAndTriggerObjectEvent action is what this part checks.
        engineer.AddComponent<DialogTrigger>().dialog = Line<SODialog>("Dialog.Engine", DialogActionType.FadeAndTriggerObjectEvent);
        Roub(scene).Talk(engineer);
        DialogViewController.shared().DialogGameObject.GetComponent<DialogViewHandler>().NextButtonOnClick();
        World.Run(0.3f);
        // The flag was set above, yet the bridge is still hidden: the test expects the world to
        // react through the fading action, and at 0.3 s the screen is not yet covered.
        Assert.False(bridge.activeSelf);
        World.Run(0.3f);
        // By 0.6 s the screen is fully covered, and the bridge is shown and the door is in the
        // Open state of its base layer.
        Assert.Equal(1f, Alriria.Core.UI.Fader.shared().fadeColor.a);
        Assert.True(bridge.activeSelf);
        Assert.Equal(Animator.StringToHash("Base Layer.Open"), door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash);
    }

    // ---- minimap, HUD windows, tutorials ----

    [Fact]
    public void TheMinimapFollowsThePlayerAndOpensFullScreen()
    {
        var scene = Area(new Vector3(25, 0, -25));
        var ui = UIGeneralManager.shared();
        var map = MinimapManager.shared();
        // At (25, 0, -25) the player is 75% along x and 25% along z between the corners at plus
        // and minus 50, so on the 200-unit map it is expected at (150, 50).
        World.Run(0.1f);
        // The map is 200 x 200 for the 100 x 100 world; the radar (100 x 100) centres the player.
        Assert.Equal(new Vector2(150, 50), map.CalculateObjectPositionOnMinimap(scene.RoubPlayerObject));
        Assert.Equal(new Vector3(-100, 0, 0), map.transform.localPosition);

        ui.TriggerWindow(UIMenuWindowType.Minimap);
        Assert.True(map.isFullMask);
        // Opening full screen moves the map under the full mask, hides the radar and border, and
        // counts as an open window for the router.
        Assert.Same(map.FullMask.transform, map.transform.parent);
        Assert.False(map.RadarMask.gameObject.activeSelf);
        Assert.False(map.border.enabled);
        Assert.True(ui.HasActiveWindow);
        // The full map stays where it is dragged, at twice the pointer's move.
        var shown = map.GetComponent<RectTransform>().anchoredPosition;
        // The event data uses the event system Enter created; a delta of (10, 5) is expected to
        // move the map by (20, 10).
        map.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(10, 5) });
        World.Run(0.1f);
        Assert.Equal(shown + new Vector2(20, 10), map.GetComponent<RectTransform>().anchoredPosition);

        // The same button closes it.
        ui.TriggerWindow(UIMenuWindowType.Minimap);
        // Triggering Minimap again closes it and returns the map to the radar.
        Assert.False(map.isFullMask);
        Assert.True(map.RadarMask.gameObject.activeSelf);
        Assert.False(ui.HasActiveWindow);
        // A map that is not interactable ignores the button.
        map.interactable = false;
        // ShowMiniMapWindow is called directly and, with interactable false, is expected to leave
        // the full map closed.
        ui.ShowMiniMapWindow();
        Assert.False(map.isFullMask);
    }

    [Fact]
    public void EachHudWindowOpensThroughTheRouterButNotOverAnother()
    {
        Area(Vector3.zero);
        var ui = UIGeneralManager.shared();
        // Chempendium maps to the profile window as well, so two keys share one window object.
        var windows = new Dictionary<UIMenuWindowType, GameObject>
        {
            { UIMenuWindowType.Inventory, ui.winInventory },
            { UIMenuWindowType.Quest, ui.winQuest },
            { UIMenuWindowType.PetticleSelection, ui.winPetSel },
            { UIMenuWindowType.AchievementProfile, ui.winAchievementProfile },
            { UIMenuWindowType.Chempendium, ui.winAchievementProfile },
        };
        foreach (var window in windows)
        {
            ui.TriggerWindow(window.Key);
            Assert.True(window.Value.activeSelf, window.Key + " did not open");
            Assert.Equal(window.Key, ui.activeWindowType);
            // Another window, Quest or Inventory when Quest is the open one, and then the minimap
            // are tried over the open window, and both must be refused.
            ui.TriggerWindow(window.Key == UIMenuWindowType.Quest ? UIMenuWindowType.Inventory : UIMenuWindowType.Quest);
            ui.TriggerWindow(UIMenuWindowType.Minimap);
            Assert.Equal(window.Key, ui.activeWindowType);
            // Distinct counts the shared profile window once, so exactly one window object may be
            // open.
            Assert.Single(windows.Values.Distinct().Where(w => w.activeSelf));
            Assert.False(MinimapManager.shared().isFullMask);
            // The window is closed by deactivation before the next one is tried.
            window.Value.SetActive(false);
        }
        // The last entry opened Chempendium, which leaves the profile window's Chempendium page
        // active.
        Assert.True(ui.winAchievementProfile.GetComponent<UIProfileManager>().ChempendiumGO.activeSelf);

        // The HUD buttons open theirs directly.
        var buttons = new GameObject("HUDButtons").AddComponent<UIWindowCaller>();
        // The HUD button caller opens the inventory directly, and the router is expected to record
        // it as active.
        buttons.PopWindowInventory();
        Assert.True(ui.winInventory.activeSelf);
        Assert.Equal(UIMenuWindowType.Inventory, ui.activeWindowType);
    }

    static GameObject Step(GameObject tutorial, string text)
    {
        var step = UI(text, tutorial);
        step.AddComponent<TutorialStepController>().text = text;
        step.GetComponent<TutorialStepController>().parameters = new List<SendMessageWrapper>();
        UI("Text", step).AddComponent<TextMeshProUGUI>();
        UI("TutorialHole", step).AddComponent<Button>();
        return step;
    }

    static void Tap(GameObject step)
    {
        step.transform.Find("TutorialHole").GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void ATutorialRunsOnceAndNeverAgain()
    {
        var scene = Area(Vector3.zero);
        var hud = World.Make<UIHUDHandler>("HUD");
        // Five buttons under the HUD in this order; the GetChild indices 0 to 4 below depend on
        // it.
        foreach (var name in new[] { "Profile", "Minimap", "Quest", "Inventory", "Petticle" })
        {
            var button = UI(name + "Button", hud.gameObject);
            button.AddComponent<CanvasGroup>();
            button.AddComponent<Animator>();
        }
        hud.profileButton = hud.transform.GetChild(0).gameObject;
        hud.minimapButton = hud.transform.GetChild(1).gameObject;
        hud.questButton = hud.transform.GetChild(2).gameObject;
        hud.inventoryButton = hud.transform.GetChild(3).gameObject;
        hud.petticleButton = hud.transform.GetChild(4).gameObject;
        var controller = World.Make<TutorialController>("Tutorials");
        controller.tutorialFrameText = UI("Frame", null);
        // The tutorial object starts inactive, with its two steps as children.
        var tutorial = UI("Tutorial.Inventory", null, false);
        var first = Step(tutorial, "Tutorial.Inventory.1");
        var second = Step(tutorial, "Tutorial.Inventory.2");
        // The second step taps the ground under it for the player, as TutorialObjectHandler does.
        second.transform.position = Camera.main.WorldToScreenPoint(new Vector3(0, 0, -10));
        var handler = new GameObject("TutorialHandler");
        handler.AddComponent<TutorialObjectHandler>();
        // The wrapper sends Tap to the handler, which taps the ground under the step at (0, 0,
        // -10), behind the player, so the walk heads along -z.
        second.GetComponent<TutorialStepController>().parameters.Add(new SendMessageWrapper(handler, "Tap"));
        controller.tutorials = new List<TutorialCategory>
        {
            new TutorialCategory { type = TutorialType.Tutorial_Inventory_Button, tutorialObject = tutorial },
        };
        hud.gameObject.SetActive(true);
        controller.gameObject.SetActive(true);
        World.Run(0.1f);
        // The inventory button is expected hidden until its tutorial runs.
        Assert.False(hud.inventoryButton.activeSelf);

        // The first item obtained starts the inventory tutorial and reveals its button.
        InventoryController.shared().AddItem(Resources.Load<SOItem>("GameAsset/ItemList/Item.Ingredient.Herb"), 1);
        // Adding the first item starts the inventory tutorial.
        Assert.True(controller.isOnTutorial);
        Assert.True(hud.inventoryButton.activeSelf);
        Assert.True(EventStateController.shared().IsHUDStateMeet(new HUDState(HUDType.HUD_Inventory, true)));
        Assert.True(first.activeSelf);
        Assert.False(second.activeSelf);
        Assert.Equal("Tutorial.Inventory.1", first.transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
        // Another tutorial is refused while one is running.
        Assert.False(controller.TriggerTutorial(TutorialType.Tutorial_Quest_Button));

        // Tapping a step's hole hides it and shows the next one.
        Tap(first);
        Assert.False(first.activeSelf);
        Assert.True(second.activeSelf);
        Tap(second);
        World.Run(0.5f);
        // The last tap ends the tutorial; the walk along -z comes from the second step's Tap
        // message, and the forced single touch is expected cleared afterward.
        AssertHeading(Vector3.back, scene.RoubPlayerObject.GetComponent<Rigidbody>().velocity);
        Assert.False(InputManager.shared().isForceTouchOnce);
        Assert.False(controller.isOnTutorial);
        Assert.False(tutorial.activeSelf);
        Assert.True(EventStateController.shared().IsTutorialStateMeet(new TutorialState(TutorialType.Tutorial_Inventory_Button, true)));

        InventoryController.shared().AddItem(Resources.Load<SOItem>("GameAsset/ItemList/Item.Ingredient.Herb"), 1);
        Assert.False(controller.isOnTutorial);
        // With its state done, neither a second item nor a direct trigger restarts the inventory
        // tutorial.
        Assert.False(controller.TriggerTutorial(TutorialType.Tutorial_Inventory_Button));
        Assert.False(tutorial.activeSelf);

        // A tutorial with no steps in the scene just reveals its button and counts as done; the
        // minimap one leads on to the profile one.
        Assert.True(controller.TriggerTutorial(TutorialType.Tutorial_Minimap_Button));
        // No category for the minimap is listed, yet the trigger is expected to succeed, reveal
        // its button, and also reveal the profile button and mark the profile tutorial done.
        Assert.True(hud.minimapButton.activeSelf);
        Assert.True(hud.profileButton.activeSelf);
        Assert.True(EventStateController.shared().IsTutorialStateMeet(new TutorialState(TutorialType.Tutorial_Profile_Button, true)));
    }

    // ---- the keyboard, the game pad and the back key ----

    [Fact]
    public void TheKeysAndThePadMoveThePlayerAndOpenWindowsAndBackClosesThem()
    {
        World.Reset("Scene.Campungku");
        // The keyboard controller is destroyed in finally, so it reads no input in later tests.
        var keyboard = new GameObject("KeyboardController").AddComponent<KeyboardController>();
        // setUp adds the gamepad controller to the scene controller before it wakes.
        var scene = Enter(Vector3.zero, true, s => s.gameObject.AddComponent<CharacterGamepadController>());
        var ui = UIGeneralManager.shared();
        ui.gameObject.AddComponent<BackControllerOnUIGeneral>();
        var body = Roub(scene).GetComponent<Rigidbody>();
        try
        {
            // An arrow key moves the player once the move tutorial is done.
            Input.SetAxis("Horizontal", 1);
            // Before the move tutorial is done, the arrow axis is expected to move nothing.
            World.Run(0.2f);
            Assert.Equal(Vector3.zero, body.velocity);
            EventStateController.shared().SetTutorialState(new TutorialState(TutorialType.Tutorial_Move, true));
            World.Run(0.5f);
            AssertHeading(Vector3.right, body.velocity);
            Input.SetAxis("Horizontal", 0);

            GamePad.SetAxis(GamePad.Axis.LeftStick, new Vector2(0, -1));
            World.Run(0.5f);
            // The left stick at (0, -1) heads the player along -z.
            AssertHeading(Vector3.back, body.velocity);

            // The pad's Start opens the full map; the back key closes it.
            GamePad.Press(GamePad.Button.Start);
            // One frame is enough for Start to open the full map.
            Engine.RunFrame();
            Assert.True(MinimapManager.shared().isFullMask);
            // Back simulates the Android back key, expected to close the full map and leave no
            // open window.
            World.Back();
            Assert.False(MinimapManager.shared().isFullMask);
            Assert.False(ui.HasActiveWindow);

            // The Quest key is pressed only after its tutorial state is set.
            EventStateController.shared().SetTutorialState(new TutorialState(TutorialType.Tutorial_Quest_Button, true));
            Input.Press("MenuQuest");
            Engine.RunFrame();
            Assert.True(ui.winQuest.activeSelf);
        }
        finally
        {
            // Axes are zeroed in finally, since the tests run one at a time and a held axis would
            // carry into the next one.
            Input.SetAxis("Horizontal", 0);
            GamePad.SetAxis(GamePad.Axis.LeftStick, Vector2.zero);
            Object.DestroyImmediate(keyboard.gameObject);
        }
    }

    [Fact]
    public void AnOpenedTreasureBoxGivesItsContentsOnce()
    {
        var roub = Roub(Area(Vector3.zero));
        var chest = Box("Chest", 9, new Vector3(1, 0.5f, 0), Vector3.one, "TreasureBox");
        chest.AddComponent<Animator>();
        var box = chest.AddComponent<TreasureBoxController>();
        var herb = Resources.Load<SOItem>("GameAsset/ItemList/Item.Ingredient.Herb");
        // The box holds 5 experience, 40 currency and two herbs.
        box.monsterExperience = 5;
        box.monsterPrize = new Currency(40);
        box.monsterReward = new List<ItemWithAmount> { new ItemWithAmount { item = herb, qty = 2 } };
        // The chest is set as the tapped target directly, without a tap.
        roub.tapTargetObject = chest;

        // Held against the tapped box, the player opens it every frame of contact.
        roub.SendMessage("OnTriggerStay", chest.GetComponent<Collider>());
        roub.SendMessage("OnTriggerStay", chest.GetComponent<Collider>());
        // There are two stays in contact, yet 5, 40 and 2 are expected rather than 10, 80 and 4,
        // so the contents are given once.
        Assert.Equal(5, PartyManager.shared().GetRoubStatistic().Experience);
        Assert.Equal(40, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Equal(2, InventoryController.shared().GetItemQty(herb));
    }
}
