// Stand-in for the Unity engine's Resources and ResourceRequest: assets read from JSON files in the
// output folder's Resources/ (the game's src/Resources/, copied there by the build).
//
// Format: Resources.Load("<path>") reads Resources/<path>.json; the asset's name is the file name.
// Every file is one JSON object whose "m_Script" names its class (simple name, or full name with the
// namespace when two classes share the simple name).
// - Data asset (a ScriptableObject): the class's serialized fields in JsonUtility form, e.g.
//     {"m_Script":"PotionItem","objectID":"potion_small","itemStackLimit":99,"itemCategory":0,
//      "attribute":[{"attribute":1,"value":50}],"someItem":"GameAsset/ItemList/herb"}
//   A field whose type is an engine object (ScriptableObject, GameObject, a component, Sprite, ...)
//   or a list/array of them holds the Resources path of that asset ("" or null for none). Enums are
//   numbers. Fields left out keep the class's initial values, except that a null string, list, array
//   or [Serializable] object becomes "", empty or a default object, as in an engine asset. Awake and
//   OnEnable run once the fields are set.
// - Prefab (a GameObject, not in any scene, never awoken until Instantiate copies it):
//     {"m_Script":"GameObject","active":true,"tag":"Untagged","layer":0,"rect":true,
//      "components":[{"m_Script":"Image","sprite":"UI/Generic/InvSlot_Frame"},
//                    {"m_Script":"UISlotInventory","itemIcon":"./Icon"}],
//      "children":[{"name":"Icon","rect":true,"components":[{"m_Script":"Image"}]}]}
//   The root's name is the file name; a child's is its "name". active/tag/layer/components/children
//   may be left out. "rect": true gives the object a RectTransform; transform values go in a
//   {"m_Script":"Transform"} or {"m_Script":"RectTransform"} entry (localPosition, localScale,
//   sizeDelta, anchoredPosition, ...). A component's fields are set as above (the engine's own
//   components by their settable properties, e.g. "enabled": false); every component is listed,
//   RequireComponent adds nothing. A reference to an object of the same prefab is its child path
//   from the root: "." is the root, "./Child/Grandchild" a descendant (the GameObject, or its
//   component of the field's type); any other string is a Resources path.
// - Art (Sprite, Texture, Texture2D, AudioClip, Material, Font, Mesh, Shader) is not shipped: loading
//   it gives a blank placeholder named after the path (a file {"m_Script":"AudioClip"} gives one to an
//   untyped Load too). A missing data asset or prefab gives null.
// Each path gives one instance (references compare equal). LoadAll reads the folder and the folders
// below it; LoadAsync loads at once and its request is done at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (IsArt(systemTypeInstance)) return Placeholder(path, systemTypeInstance);
            return Match(LoadFile(path), systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            var found = new List<T>();
            if (!Directory.Exists(dir)) return found.ToArray();
            foreach (var file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
                var asset = Match(LoadFile(relative.Substring(0, relative.Length - ".json".Length)), typeof(T)) as T;
                if (asset != null) found.Add(asset);
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load<T>(path), progress = 1f, isDone = true };
        }

        private static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            var go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        private static bool IsArt(Type t)
        {
            return typeof(Texture).IsAssignableFrom(t) || typeof(Sprite).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t)
                || typeof(Material).IsAssignableFrom(t) || typeof(Font).IsAssignableFrom(t) || typeof(Mesh).IsAssignableFrom(t)
                || typeof(Shader).IsAssignableFrom(t);
        }

        private static Object Placeholder(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            Object art;
            if (cache.TryGetValue(key, out art) && !Object.IsNull(art)) return art;
            if (type == typeof(Texture2D)) art = new Texture2D(1, 1);
            else if (type == typeof(Material)) art = new Material((Shader)null);
            else art = (Object)Activator.CreateInstance(type, true);
            art.name = Path.GetFileName(path);
            cache[key] = art;
            return art;
        }

        private static Object LoadFile(string path)
        {
            Object asset;
            if (cache.TryGetValue(path, out asset) && !Object.IsNull(asset)) return asset;
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            JObject json;
            try
            {
                json = JObject.Load(new JsonTextReader(new StringReader(File.ReadAllText(file))) { DateParseHandling = DateParseHandling.None });
            }
            catch (JsonException e)
            {
                throw new InvalidDataException("Resources/" + path + ".json: " + e.Message, e);
            }
            var type = FindType((string)json["m_Script"]);
            if (type == null)
            {
                Debug.LogError("Resources/" + path + ".json: no class named \"" + json["m_Script"] + "\"");
                return null;
            }
            if (IsArt(type)) return Placeholder(path, type);
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject))
            {
                var pending = new List<KeyValuePair<Component, JObject>>();
                var root = Build(json, name, pending);
                cache[path] = root;
                foreach (var p in pending)
                {
                    Populate(p.Key, p.Value, root);
                    if (p.Key.GetType().Assembly != typeof(Object).Assembly) UnitySerializer.FillNulls(p.Key, 0);
                }
                return root;
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Resources/" + path + ".json: " + type.FullName + " is not a ScriptableObject or GameObject");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = name;
            cache[path] = so;
            Populate(so, json, null);
            UnitySerializer.FillNulls(so, 0);
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }

        private static GameObject Build(JObject json, string name, List<KeyValuePair<Component, JObject>> pending)
        {
            var go = new GameObject(name, true);
            go.tag = (string)json["tag"] ?? "Untagged";
            go.layer = (int?)json["layer"] ?? 0;
            if ((bool?)json["rect"] == true) go.AddComponent(typeof(RectTransform));
            foreach (JObject c in json["components"] ?? new JArray())
            {
                var type = FindType((string)c["m_Script"]);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogWarning("The referenced script (" + c["m_Script"] + ") on this Behaviour (Game Object '" + name + "') is missing!");
                    continue;
                }
                Component component;
                if (typeof(Transform).IsAssignableFrom(type))
                {
                    component = go.AddComponent(type);
                }
                else
                {
                    component = (Component)Activator.CreateInstance(type, true);
                    go.AttachComponent(component);
                }
                pending.Add(new KeyValuePair<Component, JObject>(component, c));
            }
            foreach (JObject child in json["children"] ?? new JArray())
            {
                var childObject = Build(child, (string)child["name"] ?? "GameObject", pending);
                childObject.transform.SetParent(go.transform, false);
            }
            if ((bool?)json["active"] == false) go.SetActive(false);
            return go;
        }

        private static void Populate(object target, JObject json, GameObject prefabRoot)
        {
            try
            {
                UnitySerializer.Create(false, new AssetReference(prefabRoot)).Populate(json.CreateReader(), target);
            }
            catch (JsonException e)
            {
                throw new InvalidDataException("Resources: " + target.GetType().Name + ": " + e.Message, e);
            }
        }

        private static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type type;
            if (types.TryGetValue(name, out type)) return type;
            var candidates = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try
                {
                    all = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    all = e.Types.Where(t => t != null).ToArray();
                }
                candidates.AddRange(all.Where(t => typeof(Object).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)));
            }
            type = candidates.FirstOrDefault(t => t.FullName == name);
            if (type == null && candidates.Count > 1)
            {
                Debug.LogError("Resources: m_Script \"" + name + "\" is ambiguous: " + string.Join(", ", candidates.Select(t => t.FullName)));
            }
            else if (type == null)
            {
                type = candidates.FirstOrDefault();
            }
            if (type != null) types[name] = type;
            return type;
        }

        /// <summary>An engine object field in a data file: a Resources path, or "./child/path" inside a prefab.</summary>
        private sealed class AssetReference : JsonConverter
        {
            private readonly GameObject root;

            public AssetReference(GameObject root)
            {
                this.root = root;
            }

            public override bool CanWrite { get { return false; } }

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var path = (string)JToken.Load(reader);
                if (string.IsNullOrEmpty(path)) return null;
                if (root != null && (path == "." || path.StartsWith("./")))
                {
                    var t = path == "." ? root.transform : root.transform.Find(path.Substring(2));
                    return t == null ? null : Match(t.gameObject, objectType);
                }
                return Load(path, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }

    public class ResourceRequest : YieldInstruction
    {
        public Object asset { get; internal set; }
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
