// Stand-in for the Unity engine's player loop: the lifecycle messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines, deferred destruction and Instantiate.
// Engine.RunFrame is the one entry this stand-in adds: the start program and the tests call it to run
// one frame, as the engine's own loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly HashSet<Object> awoken = new HashSet<Object>();
        private static readonly HashSet<Object> started = new HashSet<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int frame;

        /// <summary>Runs one frame of the player loop, deltaTime seconds long.</summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            frame++;
            // A frame lasts exactly the deltaTime the caller passes (1/60 s unless given), and
            // Time.time moves on by that amount; in Unity, deltaTime is measured from the real
            // time that passed.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SceneManager.ProcessLoads();

            foreach (var b in LiveBehaviours())
            {
                if (started.Contains(b) || !IsAwake(b) || !b.isActiveAndEnabled) continue;
                started.Add(b);
                var result = Call(b, "Start");
                if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result, null);
            }
            // FixedUpdate is sent once per frame, using that frame's deltaTime, while Unity runs
            // it on its fixed timestep, zero or more times a frame.
            RunOnStarted("FixedUpdate");
            RunOnStarted("Update");
            ResumeCoroutines(false);
            RunOnStarted("LateUpdate");
            // OnGUI is sent once per frame with no GUI events in between; Unity may send it
            // several times a frame, once for each GUI event.
            RunOnStarted("OnGUI");
            GUI.clicked = null;
            ResumeCoroutines(true);

            foreach (var pending in destroyQueue.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    destroyQueue.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                list.AddRange(go.components.OfType<MonoBehaviour>());
            }
            return list;
        }

        private static void RunOnStarted(string message)
        {
            foreach (var b in LiveBehaviours())
            {
                if (started.Contains(b) && !b.destroyed && b.isActiveAndEnabled) Call(b, message);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            methods[key] = m;
            return m;
        }

        /// <summary>Sends a message by name, as the engine does; a missing method is no error.</summary>
        internal static object Call(object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool IsAwake(Object o)
        {
            return awoken.Contains(o);
        }

        internal static void Awake(Component c)
        {
            if (awoken.Contains(c) || c.destroyed) return;
            awoken.Add(c);
            if (c is MonoBehaviour) Call(c, "Awake");
            if (!c.destroyed && c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.activeInHierarchy) Awake(c);
        }

        internal static Dictionary<GameObject, bool> ActiveStates(GameObject go)
        {
            var states = new Dictionary<GameObject, bool>();
            Collect(go, states);
            return states;
        }

        private static void Collect(GameObject go, Dictionary<GameObject, bool> states)
        {
            states[go] = go.activeInHierarchy;
            foreach (var child in go.transform.children) Collect(child.gameObject, states);
        }

        internal static void ApplyActiveChanges(Dictionary<GameObject, bool> before)
        {
            foreach (var pair in before)
            {
                var go = pair.Key;
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == pair.Value) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (now)
                    {
                        if (!awoken.Contains(c)) Awake(c);
                        else if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable");
                    }
                    else if (awoken.Contains(c))
                    {
                        if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable");
                        if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        private class EndOfFrame { }
        private static readonly EndOfFrame endOfFrame = new EndOfFrame();

        private class Seconds
        {
            public float until;
            public int frame;
        }

        private class NextFrame
        {
            public int frame;
        }

        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is WaitForSeconds)
                {
                    co.waitingOn = new Seconds { until = Time.time + ((WaitForSeconds)current).seconds, frame = frame };
                }
                else if (current is WaitForEndOfFrame)
                {
                    co.waitingOn = endOfFrame;
                }
                else if (current is Coroutine || current is AsyncOperation)
                {
                    co.waitingOn = current;
                }
                else
                {
                    co.waitingOn = new NextFrame { frame = frame };
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        private static void ResumeCoroutines(bool atEndOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                var w = co.waitingOn;
                bool ready;
                if (atEndOfFrame) ready = w == endOfFrame;
                else if (w is NextFrame) ready = ((NextFrame)w).frame < frame;
                else if (w is Seconds) ready = ((Seconds)w).frame < frame && ((Seconds)w).until <= Time.time;
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else ready = false;
                if (ready) Step(co);
            }
        }

        internal static void DestroyLater(Object obj, float at)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, wasActive);
                var t = go.transform;
                if (t.parent != null) t.parent.children.RemoveAll(c => ReferenceEquals(c, t));
                go.destroyed = true;
                GameObject.all.RemoveAll(g => ReferenceEquals(g, go));
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.RemoveAll(c => ReferenceEquals(c, comp));
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            if (awoken.Contains(c))
            {
                if (wasActive && c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable");
                if (c is MonoBehaviour)
                {
                    Call(c, "OnDestroy");
                    StopCoroutines((MonoBehaviour)c, x => true);
                }
            }
            c.destroyed = true;
            awoken.Remove(c);
            started.Remove(c);
        }

        /// <summary>Destroys every object of a scene that is not kept across loads.</summary>
        internal static void DestroyScene(Func<string, bool> whichScene)
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && whichScene(go.sceneName)) DestroyNow(go);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays = false)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (go == null)
            {
                var map0 = new Dictionary<object, object>();
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map0, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>();
            var clone = CloneObject(go, map);
            clone.name = go.name + "(Clone)";
            clone.sceneName = SceneManager.GetActiveScene().name;
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            }
            var t = clone.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            foreach (var c in clone.GetComponentsInChildren<Component>(true).ToArray())
            {
                if (c.gameObject.activeInHierarchy) Awake(c);
            }
            return original is Component ? (Object)map[original] : clone;
        }

        private static GameObject CloneObject(GameObject go, Dictionary<object, object> map)
        {
            var clone = new GameObject(go.name, false);
            map[go] = clone;
            clone.layer = go.layer;
            clone.tag = go.tag;
            if (!go.activeSelf) clone.SetActive(false);
            var ot = go.transform;
            var t = clone.transform;
            if (ot.GetType() != t.GetType())
            {
                clone.components.Remove(t);
                t = (Transform)Activator.CreateInstance(ot.GetType(), true);
                clone.AttachComponent(t);
            }
            map[ot] = t;
            foreach (var c in go.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (var child in ot.children)
            {
                var cc = CloneObject(child.gameObject, map);
                cc.transform.SetParent(t, false);
                cc.sceneName = null;
            }
            t.localPosition = ot.localPosition;
            t.localRotation = ot.localRotation;
            t.localScale = ot.localScale;
            return clone;
        }

        private static readonly HashSet<Type> skipDeclaring = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(GameObject), typeof(Transform)
        };

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (skipDeclaring.Contains(type)) continue;
                bool engine = type.Assembly == typeof(Engine).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType, engine)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        private static bool Serializable(Type t, bool engine)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Every value type counts as copyable here, while Unity's serializer copies a struct
            // of your own only when it is marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), engine);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], engine);
            return t.IsSerializable || (engine && t.Assembly == typeof(Engine).Assembly);
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            if (depth > 10) return null;
            if (value is Array)
            {
                var a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return a;
            }
            if (value is IList)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            var type = value.GetType();
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
