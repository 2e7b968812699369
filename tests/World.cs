using System.IO;
using Alriria.Core;
using Alriria.Core.Data;
using UnityEngine;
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
}
