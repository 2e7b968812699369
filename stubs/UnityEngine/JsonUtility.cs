// Stand-in for the Unity engine's JsonUtility: hands on to Newtonsoft.Json with the engine's
// serialization rules. Only fields are written: public ones and [SerializeField] private ones, not
// static, readonly or [NonSerialized]; a field is kept only if its type is one the engine serializes
// (primitives, enums, string, [Serializable] classes and structs, engine objects, one-level arrays and
// List<T> of those; no Dictionary, Hashtable, interfaces or other System types). No properties,
// except that the engine's own components (types of this assembly) expose their settable properties.
// ToJson writes null strings as "", null arrays/lists as [] and null [Serializable] objects as
// objects with default values, as the engine does; an engine object reference is
// {"instanceID":n}. FromJson leaves fields missing from the text at their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            object result = UnitySerializer.New(type);
            try
            {
                UnitySerializer.Create(false, new InstanceIdConverter()).Populate(new System.IO.StringReader(json), result);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            return result;
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var text = new System.IO.StringWriter();
            var writer = new UnitySerializer.DepthWriter(text);
            UnitySerializer.Create(true, new InstanceIdConverter()).Serialize(writer, obj);
            return text.ToString();
        }
    }

    /// <summary>The engine's field rules as a Newtonsoft serializer; Resources uses it too.</summary>
    internal static class UnitySerializer
    {
        private static readonly FieldResolver forWriting = new FieldResolver(true);
        private static readonly FieldResolver forReading = new FieldResolver(false);

        internal static JsonSerializer Create(bool writing, JsonConverter objectReferences)
        {
            var s = new JsonSerializer
            {
                ContractResolver = writing ? forWriting : forReading,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
            };
            s.Converters.Add(objectReferences);
            return s;
        }

        /// <summary>A new instance as the engine makes one: the parameterless constructor if there is one.</summary>
        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static bool IsSerializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsElement(Type t)
        {
            return !t.IsArray && !IsList(t) && IsSerializable(t);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>The serialized members of a type, most derived first.</summary>
        internal static List<MemberInfo> Members(Type type)
        {
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains("<")) continue;
                    if (!f.IsPublic && (engine || f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (IsSerializable(f.FieldType) && names.Add(f.Name)) members.Add(f);
                }
                if (!engine || !(typeof(Component).IsAssignableFrom(t) || t.GetFields(BindingFlags.Instance | BindingFlags.Public).Length == 0)) continue;
                foreach (var p in t.GetProperties(flags))
                {
                    if (!p.CanRead || p.GetSetMethod() == null || p.GetGetMethod() == null || p.GetIndexParameters().Length > 0) continue;
                    if (IsSerializable(p.PropertyType) && names.Add(p.Name)) members.Add(p);
                }
            }
            return members;
        }

        /// <summary>What the engine writes for a null field: "", an empty array or list, a default object.</summary>
        internal static object DefaultFor(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) return null;
            return New(t);
        }

        /// <summary>Gives null string, array, list and [Serializable] fields their engine defaults, as a loaded asset has them.</summary>
        internal static void FillNulls(object target, int depth)
        {
            if (target == null || depth > 7) return;
            foreach (var m in Members(target.GetType()))
            {
                var f = m as FieldInfo;
                if (f == null || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                var value = f.GetValue(target);
                if (value == null)
                {
                    value = DefaultFor(f.FieldType);
                    f.SetValue(target, value);
                }
                if (value != null && !(value is string) && !(value is Object) && !value.GetType().IsPrimitive && !value.GetType().IsEnum)
                {
                    if (value is IList)
                    {
                        foreach (var item in (IList)value)
                        {
                            if (item != null && !(item is Object) && !(item is string) && !item.GetType().IsValueType) FillNulls(item, depth + 1);
                        }
                    }
                    else if (!value.GetType().IsValueType)
                    {
                        FillNulls(value, depth + 1);
                    }
                }
            }
        }

        private sealed class FieldResolver : DefaultContractResolver
        {
            private readonly bool nullsAsDefaults;

            public FieldResolver(bool nullsAsDefaults)
            {
                this.nullsAsDefaults = nullsAsDefaults;
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Members(objectType);
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Engine rules: only arrays and List<T> are collections; every other type is an object of fields.
                if (objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || objectType.IsArray
                    || IsList(objectType) || Nullable.GetUnderlyingType(objectType) != null || objectType == typeof(object))
                    return base.CreateContract(objectType);
                return CreateObjectContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => New(objectType);
                contract.DefaultCreatorNonPublic = false;
                contract.OverrideCreator = null;
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = member.Name;
                property.Readable = true;
                property.Writable = true;
                property.ValueProvider = new ReflectionValueProvider(member);
                if (nullsAsDefaults) property.ValueProvider = new NullAsDefault(property.ValueProvider, property.PropertyType);
                return property;
            }
        }

        /// <summary>Lets a null object field be written as a default object only ten levels deep, as the engine stops there.</summary>
        internal sealed class DepthWriter : JsonTextWriter
        {
            [ThreadStatic] internal static DepthWriter current;

            public DepthWriter(System.IO.TextWriter w) : base(w)
            {
                current = this;
            }

            internal int Depth { get { return Top; } }
        }

        private sealed class NullAsDefault : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type type;

            public NullAsDefault(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public object GetValue(object target)
            {
                var value = inner.GetValue(target);
                if (value != null || DepthWriter.current == null || DepthWriter.current.Depth > 10) return value;
                return DefaultFor(type);
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }
        }
    }

    /// <summary>JsonUtility's form of an engine object reference: {"instanceID":n}, found again while the object lives.</summary>
    internal sealed class InstanceIdConverter : JsonConverter
    {
        private static readonly ConditionalWeakTable<Object, object> ids = new ConditionalWeakTable<Object, object>();
        private static readonly Dictionary<int, WeakReference<Object>> objects = new Dictionary<int, WeakReference<Object>>();
        private static int lastId;

        public override bool CanConvert(Type objectType)
        {
            return typeof(Object).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            int id = 0;
            var o = value as Object;
            if (!Object.IsNull(o))
            {
                id = (int)ids.GetValue(o, x =>
                {
                    objects[++lastId] = new WeakReference<Object>(x);
                    return lastId;
                });
            }
            writer.WriteStartObject();
            writer.WritePropertyName("instanceID");
            writer.WriteValue(id);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = Newtonsoft.Json.Linq.JToken.Load(reader);
            var idToken = token.Type == Newtonsoft.Json.Linq.JTokenType.Object ? token["instanceID"] : null;
            WeakReference<Object> w;
            Object o;
            if (idToken != null && objects.TryGetValue((int)idToken, out w) && w.TryGetTarget(out o) && objectType.IsInstanceOfType(o))
                return o;
            return null;
        }
    }
}
