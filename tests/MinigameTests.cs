using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alriria.ChemQuest.Minigame;
using Alriria.Core;
using Alriria.Core.Data;
using Alriria.Core.Fluid;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A mini-game scene made of plain objects: the main camera, input, MinigameManager, the sound
/// manager, the fader and the level controller, and the objects a controller's inspector fields
/// point at. Moves that only the physics engine makes (a joint pulling a berry, fluid flowing) are
/// made by the test, as the stand-in has no physics.
/// </summary>
static class MinigameLab
{
    public const int Layer = 11;
    static int spot;
    static readonly List<string> errors = new List<string>();

    static MinigameLab()
    {
        Application.logMessageReceived += (text, trace, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error) errors.Add(text);
        };
    }

    /// <summary>A new game entering the given mini-game scene from the world scene "World".</summary>
    public static void New(string scene)
    {
        Clear();
        World.Reset(scene);
        ScoreManager.shared().resetScore();
        MiscGameDataManager.shared().SetPlayerTransform("World", Vector3.zero, Vector3.zero);
        errors.Clear();
        Enter(scene);
    }

    /// <summary>
    /// Ends the mini-game scene while its music object is still there, then removes that object,
    /// which a mini-game keeps across scenes, so no other test finds it.
    /// </summary>
    public static void Clear()
    {
        SceneManager.LoadScene("Test");
        Engine.RunFrame();
        foreach (var audio in UnityEngine.Object.FindObjectsOfType<AudioController>())
        {
            UnityEngine.Object.DestroyImmediate(audio.gameObject);
        }
    }

    /// <summary>The scene the game has loaded, with the objects every mini-game scene holds.</summary>
    public static void Enter(string scene)
    {
        Until(() => SceneManager.GetActiveScene().name == scene, 5f);
        var cam = Obj("Main Camera", new Vector2(0, 0));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographic = true;
        cam.AddComponent<SmoothFollow>();
        cam.AddComponent<CameraSmoothZoom>();
        var input = Obj("Input").AddComponent<InputManager>();
        var manager = Obj("MinigameManager").AddComponent<MinigameManager>();
        manager.interactiveLayer = 1 << Layer;
        input.receivers.Add(manager.gameObject);
        Wire(Obj("SFX").AddComponent<MinigameSFXManager>());
        Obj("Fader").AddComponent<ScreenFader>();
        Obj("LevelController").AddComponent<LevelController>();
    }

    /// <summary>The scene the fader loads when this scene ends.</summary>
    public static void Next(string scene)
    {
        UnityEngine.Object.FindObjectOfType<ScreenFader>().nextScene = scene;
    }

    public static void NoErrors()
    {
        Assert.True(errors.Count == 0, string.Join("\n", errors.Distinct()));
    }

    public static GameObject Obj(string name, Vector2? at = null, Transform parent = null)
    {
        var go = new GameObject(name);
        go.layer = Layer;
        if (parent) go.transform.SetParent(parent, false);
        go.transform.position = at ?? new Vector2(3 * spot++, 40);
        return go;
    }

    public static BoxCollider2D Box(string name, Vector2 at, float size = 1f, bool trigger = false)
    {
        var box = Obj(name, at).AddComponent<BoxCollider2D>();
        box.size = Vector2.one * size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Fills the inspector fields the test leaves empty as the scene fills them: every object
    /// reference gets an object of its own (UI under a canvas; an "instruction" is an InstructionBox
    /// panel, hidden), every sound an empty profile (four in an array, two in a list). A component
    /// made so has its fields filled too, but for those that hold the game's own components.
    /// </summary>
    public static T Wire<T>(T c, bool objects = true, bool inner = true) where T : Component
    {
        Transform canvas = null;
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType;
            if (f.GetValue(c) != null || f.IsNotSerialized) continue;
            object v = null;
            if (!objects && typeof(UnityEngine.Object).IsAssignableFrom(t)) continue;
            if (!inner && t.Assembly == typeof(MinigameManager).Assembly && typeof(Component).IsAssignableFrom(t)) continue;
            if (t == typeof(GameObject) && f.Name.StartsWith("instruction"))
            {
                var box = Obj(f.Name);
                box.AddComponent<CanvasGroup>();
                box.AddComponent<InstructionBox>();
                box.SetActive(false);
                v = box;
            }
            else if (t == typeof(GameObject)) v = Obj(f.Name);
            else if (t == typeof(Transform)) v = Obj(f.Name).transform;
            else if (t.Namespace == "UnityEngine.UI")
            {
                canvas = canvas ?? Obj("Canvas").transform;
                v = Obj(f.Name, null, canvas).AddComponent(t);
            }
            else if (typeof(MonoBehaviour).IsAssignableFrom(t) && inner) v = Wire(Obj(f.Name).AddComponent(t), true, false);
            else if (typeof(Component).IsAssignableFrom(t)) v = Obj(f.Name).AddComponent(t == typeof(Collider2D) ? typeof(BoxCollider2D) : t);
            else if (t == typeof(MinigameSFXProfile)) v = new MinigameSFXProfile();
            else if (t == typeof(MinigameSFXProfile[])) v = Enumerable.Range(0, 4).Select(i => new MinigameSFXProfile()).ToArray();
            else if (t == typeof(List<MinigameSFXProfile>)) v = new List<MinigameSFXProfile> { new MinigameSFXProfile(), new MinigameSFXProfile() };
            if (v != null) f.SetValue(c, v);
        }
        return c;
    }

    public static T Controller<T>() where T : MonoBehaviour
    {
        var c = Wire(Obj(typeof(T).Name).AddComponent<T>());
        InputManager.shared().receivers.Add(c.gameObject);
        return c;
    }

    public static void Touch(TouchPhase phase, Component at)
    {
        Touch(phase, (Vector2)at.transform.position);
    }

    public static void Touch(TouchPhase phase, Vector2 at)
    {
        InputManager.shared().SendTouches(new[] { new TouchInput(0, Camera.main.WorldToScreenPoint(at), phase) });
    }

    public static void Tap(Component at)
    {
        Touch(TouchPhase.Began, at);
        Touch(TouchPhase.Ended, at);
    }

    /// <summary>Drags a snapping piece onto a target: the physics reports the target's trigger.</summary>
    public static void Drop(DraggableSnapObject piece, SnapTarget target)
    {
        Touch(TouchPhase.Began, piece);
        Touch(TouchPhase.Moved, target);
        piece.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
        Touch(TouchPhase.Ended, target);
        Engine.RunFrame();
    }

    /// <summary>A place to drop pieces on, with the two highlight sprites the setup stages hide.</summary>
    public static SnapTarget Target(string name, Vector2 at)
    {
        var target = Box(name, at, 1f, true).gameObject.AddComponent<SnapTarget>();
        target.gameObject.layer = 0;
        Obj("Highlight", at, target.transform).AddComponent<SpriteRenderer>();
        Obj("Arrow", at, target.transform).AddComponent<SpriteRenderer>();
        return Wire(target, false);
    }

    public static DraggableSnapObject Piece(string name, SnapTarget origin, params SnapTarget[] targets)
    {
        var box = Box(name, origin.transform.position);
        var piece = Wire(box.gameObject.AddComponent<DraggableSnapObject>(), false);
        piece.initialTarget = origin;
        piece.snapTargets = targets.ToList();
        origin.currentObject = piece;
        return piece;
    }

    public static FluidSystem Fluid(string name)
    {
        return Obj(name).AddComponent<FluidSystem>();
    }

    /// <summary>Particles a scene starts with, made by an emitter at the given place.</summary>
    public static List<FluidParticle> Particles(FluidSystem system, Vector2 at, int count, float mass = 1f,
                                                float boiling = 100f, FluidParticleType flags = 0)
    {
        var emitter = Obj("Emitter", at).AddComponent<FluidEmitter>();
        emitter.fluidSystem = system;
        emitter.particle.mass = mass;
        emitter.particle.boilingTemperature = boiling;
        emitter.particle.flags = flags;
        int before = system.getParticleCount();
        emitter.burst(count);
        return system.getParticles().Skip(before).ToList();
    }

    /// <summary>Where the flow would carry the particles.</summary>
    public static void Pour(IEnumerable<FluidParticle> particles, Component into)
    {
        foreach (var p in particles) p.position = into.transform.position;
    }

    public static FluidCounter Counter(FluidSystem system)
    {
        var counter = Box("Counter", new Vector2(3 * spot++, 40), 1f, true).gameObject.AddComponent<FluidCounter>();
        counter.fluidSystem = system;
        return counter;
    }

    public static void Until(Func<bool> done, float seconds = 10f, Action eachFrame = null)
    {
        float end = Time.time + seconds;
        while (!done())
        {
            Assert.True(Time.time < end, "timed out");
            if (eachFrame != null) eachFrame();
            Engine.RunFrame();
        }
    }

    public static float[] Scores()
    {
        return ScoreManager.shared().scoreList.Select(s => (float)Math.Round(s.score, 1)).ToArray();
    }

    /// <summary>The last scene saved the grade and the game played, and heads back to the world.</summary>
    public static void Finished(MiniGameType type, int grade)
    {
        Assert.Equal("World", GameManager.shared().UtilitiesData.getString("LoadingScene_target_string"));
        Assert.Equal(type, GameManager.shared().GetMiniGamePlayed());
        Assert.Equal(grade, GameManager.shared().GetMiniGameGrade());
        NoErrors();
    }
}

/// <summary>
/// Apparatus line tracing, opened from the world over its scene, and the stand-alone selection
/// and score screens.
/// </summary>
public class MinigameTracingTests : IDisposable
{
    public void Dispose()
    {
        MinigameLab.Clear();
    }

    [Fact]
    public void TracingTheOutlinePointByPointGivesTheApparatusAndOffPathMovesAreRejected()
    {
        MinigameLab.New("World");
        var beaker = Resources.Load<ApparatusItem>("GameAsset/ItemList/Item.Apparatus.Beaker");
        DataManager.defaultManager.setObject("lineTracedObject", beaker.tracingObject);
        SceneManager.LoadScene("TRC - 2 - Tracing", LoadSceneMode.Additive);
        Engine.RunFrame();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("TRC - 2 - Tracing"));
        var manager = MinigameLab.Wire(MinigameLab.Obj("LineTracingManager", Vector2.zero).AddComponent<LineTracingManager>());
        manager.activeCamera = Camera.main;
        bool done = false;
        manager.OnDestroy += sender => done = true;
        World.Run(0.1f);
        var group = manager.GetComponentInChildren<LineTracingController>().lineGroups[0];
        Func<int, Vector2> point = i => group.points[i].transform.position;

        // A drag must start on the next point, and a move far from the current edge is ignored.
        MinigameLab.Touch(TouchPhase.Began, point(1));
        MinigameLab.Touch(TouchPhase.Ended, point(1));
        MinigameLab.Touch(TouchPhase.Began, point(0));
        MinigameLab.Touch(TouchPhase.Moved, point(3));
        Assert.True(((Vector2)group.handle.transform.position - point(0)).magnitude < 0.01f);
        MinigameLab.Touch(TouchPhase.Ended, point(3));
        Assert.Equal(-1, group.currentPoint);

        MinigameLab.Touch(TouchPhase.Began, point(0));
        for (int i = 1; i < 4; i++)
        {
            MinigameLab.Touch(TouchPhase.Moved, (point(i - 1) + point(i)) / 2);
            MinigameLab.Touch(TouchPhase.Moved, point(i));
        }
        MinigameLab.Touch(TouchPhase.Ended, point(3));
        Assert.Equal(2, group.currentPoint);
        MinigameLab.Until(() => done, 6f);

        Assert.Equal("Beaker", manager.nameText.text);
        Assert.Equal(5, InventoryController.shared().GetItemQty(beaker));
        Engine.RunFrame();
        Assert.True(manager == null);
        Assert.Equal("World", SceneManager.GetActiveScene().name);
        MinigameLab.NoErrors();
    }

    [Fact]
    public void TheSelectionScreensHandOnTheChoiceAndTheScoreScreenShowsTheScoreAndReward()
    {
        // The apparatus selection screen hands the chosen outline to the tracing scene.
        MinigameLab.New("Apparatus Selection");
        new GameObject("Audio", typeof(AudioSource), typeof(AudioController));
        var selection = MinigameLab.Obj("Selection").AddComponent<LineTracingSelectionManager>();
        MinigameLab.Next("TRC - 2 - Tracing");
        Engine.RunFrame();
        var outline = Resources.Load<GameObject>("Prefabs/Tracing/Beaker");
        selection.goToTraceScene(outline);
        MinigameLab.Enter("TRC - 2 - Tracing");
        var manager = MinigameLab.Wire(MinigameLab.Obj("LineTracingManager").AddComponent<LineTracingManager>());
        Engine.RunFrame();
        Assert.Equal("Beaker(Clone)", manager.GetComponentInChildren<LineTracingController>().name);
        // Played on its own, the tracing scene's next button gives the apparatus and goes back.
        manager.nextButton.onClick.Invoke();
        MinigameLab.Until(() => SceneManager.GetActiveScene().name == "World");
        Assert.Equal(5, InventoryController.shared().GetItemQty(Resources.Load<SOItem>("GameAsset/ItemList/Item.Apparatus.Beaker")));

        // The mini-game selection screen reads the saved data file before a game is chosen.
        MinigameLab.New("Minigame Selection");
        DataManager.defaultManager.setInt("minigameGrade", 1);
        DataManager.defaultManager.setDefaultPath("hahaa.dat");
        DataManager.defaultManager.save();
        DataManager.defaultManager.reset();
        MinigameLab.Obj("Selection").AddComponent<MinigameSelectionController>().gotoScene("HP - 1 - Berry Crushing");
        Engine.RunFrame();
        Assert.Equal(1, DataManager.defaultManager.getInt("minigameGrade"));
        MinigameLab.Enter("HP - 1 - Berry Crushing");

        // The score screen fills its bar up to the total score and names the reward it earns.
        ScoreManager.shared().addScore(90f, 0.5f);
        ScoreManager.shared().addScore(70f, 0.5f);
        var score = MinigameLab.Wire(MinigameLab.Obj("Score").AddComponent<MinigameScoreCalculation>());
        score.reward = new[]
        {
            new MinigameReward { minimumScore = 90, item = "potion", qty = 3 },
            new MinigameReward { minimumScore = 50, item = "potion", qty = 1 },
        };
        MinigameLab.Next("Minigame Selection");
        World.Run(2f);
        Assert.Equal(0.8f, score.progressBar.fillAmount, 3);
        Assert.Equal("80 %", score.progressText.text);
        Assert.Equal("You get 1 potion", score.rewardText.text);
        score.nextLevel();
        Assert.Empty(ScoreManager.shared().scoreList);
        MinigameLab.Enter("Minigame Selection");
        MinigameLab.NoErrors();
    }
}
