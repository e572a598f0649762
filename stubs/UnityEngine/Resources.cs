// Stand-in for the Unity engine: Resources, loading text files as TextAssets and <path>.json as ScriptableObject assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// Asset JSON: field names as in the class; enums by name; an asset-typed field holds that asset's path;
    /// a Sprite, Texture2D or AudioClip field holds a name and loads as a blank placeholder.
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void Forget()
        {
            foreach (var o in _cache.Values)
                o._destroyed = true;
            _cache.Clear();
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
                return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .Select(f => LoadFile(path, f, type)).FirstOrDefault(o => o != null);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        /// Every asset of that type in the folder and its subfolders, in file path order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/');
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
                return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f.Substring(0, f.Length - Path.GetExtension(f).Length), Path.Combine(Root, f), systemTypeInstance))
                .Where(o => o != null).ToArray();
        }

        static Object LoadFile(string assetPath, string file, Type type)
        {
            if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                return null;
            // Only ScriptableObjects from .json files and TextAssets from any file load here. A
            // request for any other type, such as a Sprite or a prefab, gives null, although Unity
            // would load it.
            bool asset = typeof(ScriptableObject).IsAssignableFrom(type) && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            if (!asset && !type.IsAssignableFrom(typeof(TextAsset)))
                return null;
            var key = assetPath + "|" + (asset ? type.FullName : "text");
            if (_cache.TryGetValue(key, out var cached))
                return cached;
            Object result;
            if (asset)
            {
                var so = ScriptableObject.CreateInstance(type);
                _cache[key] = so;
                using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                    Fill(so, doc.RootElement);
                result = so;
            }
            else
            {
                result = new TextAsset(File.ReadAllText(file));
            }
            result.name = Path.GetFileNameWithoutExtension(file);
            return _cache[key] = result;
        }

        static void Fill(object target, JsonElement json)
        {
            var fields = Object.SerializedFields(target.GetType());
            foreach (var p in json.EnumerateObject())
            {
                var f = fields.FirstOrDefault(x => x.Name == p.Name);
                if (f == null)
                    Debug.LogWarning("Resources: no field " + p.Name + " in " + target.GetType().Name);
                else
                    f.SetValue(target, Read(p.Value, f.FieldType));
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt32());
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
            if (t.IsPrimitive)
                return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : (object)e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t) && string.IsNullOrEmpty(e.GetString()))
                return null;
            if (t == typeof(Sprite))
                return Placeholder<Sprite>(e.GetString());
            if (t == typeof(Texture2D) || t == typeof(Texture))
                return Placeholder<Texture2D>(e.GetString());
            if (t == typeof(AudioClip))
                return Placeholder<AudioClip>(e.GetString());
            if (typeof(Object).IsAssignableFrom(t))
                return Load(e.GetString(), t);
            if (t.IsArray)
            {
                var items = e.EnumerateArray().ToList();
                var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    arr.SetValue(Read(items[i], t.GetElementType()), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in e.EnumerateArray())
                    list.Add(Read(item, t.GetGenericArguments()[0]));
                return list;
            }
            var obj = t.IsValueType ? Activator.CreateInstance(t) : Object.NewPlain(t);
            Fill(obj, e);
            return obj;
        }

        /// A blank stand-in for missing art or sound, one a name; a texture is 64 x 64.
        static T Placeholder<T>(string name) where T : Object
        {
            var key = "placeholder/" + name + "|" + typeof(T).Name;
            if (_cache.TryGetValue(key, out var cached))
                return (T)cached;
            Object o;
            if (typeof(T) == typeof(Sprite))
            {
                var tex = Placeholder<Texture2D>(name);
                o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (typeof(T) == typeof(Texture2D))
            {
                o = new Texture2D(64, 64);
            }
            else
            {
                o = new AudioClip();
            }
            o.name = name;
            _cache[key] = o;
            return (T)o;
        }
    }
}
