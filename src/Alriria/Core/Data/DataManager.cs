/*
 * Keeps named values of any type in a dictionary and saves them as a JSON list of entries in one
 * file under Application.persistentDataPath. save turns each value into text and records its
 * assembly-qualified type name; load looks that type up again and parses the text back into a
 * value. The file name comes from setDefaultPath or load(path) and is default.dat until one of
 * them is called. The typed getters return a value only if it is stored with exactly that type,
 * and otherwise return zero or null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Alriria.Core.Data {
    /// <summary>
    /// Key/value store kept in a file under Application.persistentDataPath. Changes stay in memory
    /// until save(). Scene objects (GameObjects and other engine objects) are held in memory only and
    /// are never written to the file.
    /// </summary>
    public class DataManager {
        private const string DEFAULT_PATH = "default.dat";

        /// <summary>
        /// Made the first time defaultManager is read; create() makes further stores that share
        /// nothing with it.
        /// </summary>
        private static DataManager defaultInstance;

        private readonly Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// Relative to persistentDataPath and combined through fullPath on every load and save, so
        /// setDefaultPath redirects both.
        /// </summary>
        private string path = DEFAULT_PATH;

        /// <summary>
        /// One stored pair: type holds the assembly-qualified name of the value's runtime type, and
        /// value holds its text from toText.
        /// </summary>
        [Serializable]
        private class Entry {
            public string key;
            public string type;
            public string value;
        }

        [Serializable]
        private class EntryList {
            public List<Entry> entries = new List<Entry>();
        }

        public static DataManager defaultManager {
            get {
                if (defaultInstance == null) {
                    defaultInstance = create();
                }
                return defaultInstance;
            }
        }

        public static DataManager create() {
            return new DataManager();
        }

        public void setDefaultPath(string path) {
            this.path = path;
        }

        private string fullPath {
            get { return Path.Combine(Application.persistentDataPath, path); }
        }

        public void load(string path) {
            setDefaultPath(path);
            load();
        }

        /// <summary>
        /// Replaces what is kept in the file's keys with the file's contents; a missing file leaves
        /// the store as it is.
        /// </summary>
        public void load() {
            if (!File.Exists(fullPath)) {
                return;
            }
            var list = JsonUtility.FromJson<EntryList>(File.ReadAllText(fullPath));
            foreach (var entry in list.entries) {
                // An entry whose type name no longer resolves stores null under its key instead of
                // being skipped.
                data[entry.key] = fromText(entry.type, entry.value);
            }
        }

        public void save() {
            var list = new EntryList();
            foreach (var pair in data) {
                // A null value has no type to record and engine objects belong to the scene, so
                // these keys are left out of the file.
                if (pair.Value == null || pair.Value is UnityEngine.Object) {
                    continue;
                }
                list.entries.Add(new Entry { key = pair.Key, type = pair.Value.GetType().AssemblyQualifiedName, value = toText(pair.Value) });
            }
            File.WriteAllText(fullPath, JsonUtility.ToJson(list));
        }

        public void reset() {
            data.Clear();
        }

        private static string toText(object value) {
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) {
                // Invariant culture writes 1.5f as "1.5" under every system locale, and fromText
                // parses it back the same way; enums are written as their names.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (value is string) {
                return (string)value;
            }
            return JsonUtility.ToJson(value);
        }

        private static object fromText(string typeName, string text) {
            var type = Type.GetType(typeName);
            if (type == null) {
                return null;
            }
            if (type.IsEnum) {
                return Enum.Parse(type, text);
            }
            if (type.IsPrimitive) {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(string)) {
                return text;
            }
            // Any other value was written by JsonUtility.ToJson and is rebuilt here as the
            // recorded type.
            return JsonUtility.FromJson(text, type);
        }

        public void deleteKey(string key) {
            data.Remove(key);
        }

        public object getObject(string key) {
            object value;
            return data.TryGetValue(key, out value) ? value : null;
        }

        public void setObject(string key, object value) {
            data[key] = value;
        }

        public string getString(string key) {
            return getObject(key) as string;
        }

        public void setString(string key, string value) {
            data[key] = value;
        }

        public int getInt(string key) {
            var value = getObject(key);
            // Only a stored int counts: a missing key, a float 3f or a long all read as 0.
            return value is int ? (int)value : 0;
        }

        public void setInt(string key, int value) {
            data[key] = value;
        }


        public void setBool(string key, bool value) {
            data[key] = value;
        }

        public float getFloat(string key) {
            var value = getObject(key);
            // In the same way, an int 2 stored under this key reads as 0f, not 2f.
            return value is float ? (float)value : 0f;
        }

        public void setFloat(string key, float value) {
            data[key] = value;
        }
    }
}
