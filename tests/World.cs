using System.IO;
using Alriria.Core;
using Alriria.Core.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// What every test starts from: an empty scene of the given name, no saved files and a new game.
/// </summary>
public static class World
{
    public static void Reset(string sceneName = "Test")
    {
        foreach (var kept in Object.FindObjectsOfType<HeartbeatUpdater>())
        {
            Object.DestroyImmediate(kept.gameObject);
        }
        SceneManager.LoadScene(sceneName);
        Engine.RunFrame();
        foreach (var file in Directory.GetFiles(Application.persistentDataPath))
        {
            File.Delete(file);
        }
        DataManager.defaultManager.reset();
        DataManager.defaultManager.setDefaultPath("default.dat");
        GameSessionManager.shared().loadSlotPath("local");
        GameSessionManager.shared().removeToken();
        new GameManager();
        GameHelper.ResetData();
    }

    /// <summary>Runs frames until the given time has passed.</summary>
    public static void Run(float seconds)
    {
        float end = Time.time + seconds;
        do
        {
            Engine.RunFrame();
        } while (Time.time < end);
    }

    /// <summary>
    /// A GameObject made inactive, so fields can be set before Awake, as the engine loads a scene.
    /// </summary>
    public static T Make<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The world scene: audio, input, event system, level controller, the player and a canvas with
    /// a tooltip and UIGeneralManager, whose windows are added by the caller before it wakes; then
    /// the scene's first frames run (its SceneController starts).
    /// </summary>
    public static UIGeneralManager Hud(System.Action<UIGeneralManager> windows = null, bool newGame = true)
    {
        if (newGame) Reset();
        new GameObject("Audio", typeof(AudioSource), typeof(AudioController));
        new GameObject("Input").AddComponent<InputManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("LevelController").AddComponent<LevelController>();
        var canvas = new GameObject("MainCanvas", typeof(RectTransform), typeof(Canvas));
        var tip = Make<ToolTip>();
        tip.toolTipPrefab = Resources.Load<GameObject>("Prefabs/UI/Generic/ToolTip");
        tip.transform.SetParent(canvas.transform, false);
        tip.gameObject.SetActive(true);

        var scene = Make<SceneController>();
        scene.roubPrefab = Resources.Load<GameObject>("Prefabs/Creature/Player/Roub");
        scene.gameObject.SetActive(true);
        scene.SpawnRoub();
        scene.RoubPlayerObject.SetActive(true);
        // Spawned once here; the scene's own Start then finds no prefab and skips the camera.
        scene.roubPrefab = null;

        var hud = Make<UIGeneralManager>();
        hud.transform.SetParent(canvas.transform, false);
        if (windows != null) windows(hud);
        hud.gameObject.SetActive(true);
        Run(0.1f);
        return hud;
    }

    /// <summary>The back key of an Android device: Escape pressed and let go, then a frame runs.</summary>
    public static void Back()
    {
        Application.platform = RuntimePlatform.Android;
        Input.Press("Escape");
        Input.Release("Escape");
        Engine.RunFrame();
        Application.platform = RuntimePlatform.LinuxPlayer;
    }
}
