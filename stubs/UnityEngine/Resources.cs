// Stand-in for the UnityEngine engine API: Resources and the assets it loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Loads from a folder: .asset is a table (XML read into the class its root element names),
    /// .prefab a placeholder prefab (one path per line, " inactive" for a hidden object), .png a
    /// blank Sprite, .wav a blank AudioClip, .txt/.xml a TextAsset. A missing path gives null.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>
        /// A folder on disk that can be set; Unity reads Resources from assets built into the
        /// player and has no such property.
        /// </summary>
        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            string full = Path.Combine(RootPath, path);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
                return null;
            foreach (string candidate in Directory.GetFiles(dir, file + ".*").OrderBy(f => f, StringComparer.Ordinal))
            {
                Type kind = KindOf(Path.GetExtension(candidate));
                if (Path.GetFileNameWithoutExtension(candidate) != file || kind == null
                    || !(type.IsAssignableFrom(kind) || kind.IsAssignableFrom(type)))
                    continue;
                if (!cache.TryGetValue(candidate, out Object asset) || asset == null)
                    cache[candidate] = asset = Read(candidate, file);
                if (type.IsInstanceOfType(asset))
                    return asset;
            }
            return null;
        }

        private static Type KindOf(string extension)
        {
            switch (extension)
            {
                case ".asset": return typeof(ScriptableObject);
                case ".prefab": return typeof(GameObject);
                case ".png": return typeof(Sprite);
                case ".wav": return typeof(AudioClip);
                case ".txt":
                case ".xml": return typeof(TextAsset);
                default: return null;
            }
        }

        private static Object Read(string path, string name)
        {
            switch (Path.GetExtension(path))
            {
                case ".asset": return ReadTable(path, name);
                case ".prefab": return ReadPrefab(path, name);
                case ".png": return new Sprite { name = name, size = PngSize(File.ReadAllBytes(path)) };
                case ".wav": return new AudioClip { name = name };
                default: return new TextAsset(File.ReadAllText(path)) { name = name };
            }
        }

        // Width and height from the PNG header; a blank file has no size.
        private static Vector2 PngSize(byte[] png)
        {
            if (png.Length < 24 || png[1] != (byte)'P')
                return Vector2.zero;
            return new Vector2(System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)),
                System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
        }

        private static Object ReadTable(string path, string name)
        {
            using (XmlReader reader = XmlReader.Create(path))
            {
                reader.MoveToContent();
                string root = reader.LocalName;
                Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf)
                    .FirstOrDefault(t => t.Name == root && typeof(ScriptableObject).IsAssignableFrom(t));
                if (type == null)
                {
                    Debug.LogError("No table class named " + root + " for " + path);
                    return null;
                }
                var table = (ScriptableObject)new XmlSerializer(type).Deserialize(reader);
                table.name = name;
                return table;
            }
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static GameObject ReadPrefab(string path, string name)
        {
            var root = new GameObject(name, false) { placeholder = true };
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0)
                    continue;
                bool inactive = line.EndsWith(" inactive", StringComparison.Ordinal);
                if (inactive)
                    line = line.Substring(0, line.Length - " inactive".Length).TrimEnd();
                Transform t = root.transform;
                foreach (string part in line.Split('/'))
                    t = t.children.FirstOrDefault(c => c.name == part) ?? t.AddChild(part);
                if (inactive)
                    t.gameObject.activeSelfValue = false;
            }
            return root;
        }

        /// <summary>Every GameObject or component, loaded prefabs included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return EngineLoop.objects.Where(o => !o.destroyed)
                .SelectMany(o => new Object[] { o }.Concat(o.components)).OfType<T>().ToArray();
        }
    }

    public class Sprite : Object
    {
        internal Vector2 size;
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
        public float length
        {
            // Always 0 here, whereas Unity's AudioClip.length gives the clip's duration in
            // seconds.
            get { return 0; }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
