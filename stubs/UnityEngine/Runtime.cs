// Stand-in for the Unity engine's Time, Debug, Application and SceneManager: scenes are names (no
// scene files exist), a load destroys the objects that are not kept and raises sceneLoaded. The
// platform is LinuxPlayer unless a run sets the device it plays on (Application.platform's setter).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Game clock, logging, application hooks and name-only scene switching: each log line is
    /// written to the console and passed to logMessageReceived subscribers, and queued or async
    /// scene loads take effect only when the frame loop calls ProcessLoads, an async load reaching
    /// 0.9 progress on one call and activating on a later call once allowed.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        internal static void RaiseLog(string text, LogType type)
        {
            // The stack trace is always empty here, where Unity normally passes the trace of the
            // logged call.
            if (logMessageReceived != null) logMessageReceived(text, "", type);
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static NetworkReachability internetReachability
        {
            // A fixed value, unlike Unity, which reports the device's actual connection.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string persistentDataPath
        {
            get
            {
                var path = Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity opens it with the system's browser or handler.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Runs the quit callbacks but does not end the process, unlike a Unity player, which
            // exits.
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Engine.Call(b, "OnApplicationQuit");
            if (quitting != null) quitting();
        }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal Action activate;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name { get { return sceneName; } }

        public bool isLoaded { get { return SceneManager.loaded.Contains(sceneName); } }

        public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneName != b.sceneName; }
        public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
        public override int GetHashCode() { return (sceneName ?? "").GetHashCode(); }
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static readonly List<string> loaded = new List<string> { "" };
        private static string active = "";
        private static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly List<KeyValuePair<AsyncOperation, string>> operations = new List<KeyValuePair<AsyncOperation, string>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene.name)) return false;
            active = scene.name;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(loaded.Contains(name) ? name : null);
        }

        /// <summary>As in the engine, the scene is loaded at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.activate = () => Activate(sceneName, mode);
            operations.Add(new KeyValuePair<AsyncOperation, string>(op, sceneName));
            return op;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName)
        {
            if (!loaded.Contains(sceneName)) return false;
            Unload(sceneName);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.activate = () => Unload(sceneName);
            operations.Add(new KeyValuePair<AsyncOperation, string>(op, sceneName));
            return op;
        }

        private static void Unload(string sceneName)
        {
            Engine.DestroyScene(s => s == sceneName);
            loaded.Remove(sceneName);
            if (active == sceneName) active = loaded.FirstOrDefault(s => s != DontDestroyOnLoadScene) ?? "";
            if (sceneUnloaded != null) sceneUnloaded(new Scene(sceneName));
        }

        private static void Activate(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                Engine.DestroyScene(s => s != DontDestroyOnLoadScene);
                loaded.Clear();
                active = sceneName;
            }
            loaded.Add(sceneName);
            if (sceneLoaded != null) sceneLoaded(new Scene(sceneName), mode);
        }

        /// <summary>Called by the frame loop: pending loads are made, async ones over two frames.</summary>
        internal static void ProcessLoads()
        {
            var now = pending.ToArray();
            pending.Clear();
            foreach (var load in now) Activate(load.Key, load.Value);

            foreach (var pair in operations.ToArray())
            {
                var op = pair.Key;
                if (op.progress < 0.9f)
                {
                    op.progress = 0.9f;
                }
                else if (op.allowSceneActivation)
                {
                    operations.Remove(pair);
                    op.activate();
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }
    }
}
