// Stand-in for UnityEngine.Resources (Unity engine): assets loaded by path from
// Application.dataPath/Resources. A ScriptableObject type is created and filled from "<path>.json"
// (JsonUtility.FromJsonOverwrite) before its Awake/OnEnable; a TextAsset reads "<path>.json", "<path>.txt"
// or another text extension; other asset types get a blank instance named after the file when a file of
// that path exists with any extension; art (Sprite, Texture and their subtypes) gets a blank placeholder
// even when absent, since art is not shipped. Missing ScriptableObjects and TextAssets are null. A loaded
// asset is returned again by later loads of the same path and type while it lives.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".yaml", ".html", ".htm", ".fnt" };
        private static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        private static string Root
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (systemTypeInstance == null)
            {
                throw new ArgumentNullException(nameof(systemTypeInstance));
            }
            path = path.Replace('\\', '/').Trim('/');
            var key = (path, systemTypeInstance);
            if (s_Cache.TryGetValue(key, out var cached) && cached != null)
            {
                return cached;
            }
            var asset = LoadUncached(path, systemTypeInstance);
            if (asset != null)
            {
                s_Cache[key] = asset;
            }
            return asset;
        }

        private static Object LoadUncached(string path, Type type)
        {
            var basePath = Path.Combine(Root, path);
            var name = Path.GetFileName(path);

            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var jsonFile = basePath + ".json";
                if (type.IsAbstract || !File.Exists(jsonFile))
                {
                    return null;
                }
                var so = ScriptableObject.Construct(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(jsonFile), so);
                so.name = name;
                ScriptableObject.GoLive(so);
                return so;
            }

            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (var extension in s_TextExtensions)
                {
                    var file = basePath + extension;
                    if (File.Exists(file))
                    {
                        var text = new TextAsset(File.ReadAllBytes(file));
                        text.name = name;
                        return text;
                    }
                }
                return null;
            }

            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                // Prefabs are not shipped.
                return null;
            }

            if (IsArt(type) || AnyFileExists(basePath))
            {
                var placeholder = CreatePlaceholder(type);
                if (placeholder != null)
                {
                    placeholder.name = name;
                }
                return placeholder;
            }
            return null;
        }

        private static bool IsArt(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.FullName == "UnityEngine.Sprite" || t.FullName == "UnityEngine.Texture")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool AnyFileExists(string basePath)
        {
            var folder = Path.GetDirectoryName(basePath);
            var file = Path.GetFileName(basePath);
            if (folder == null || !Directory.Exists(folder))
            {
                return false;
            }
            return Directory.GetFiles(folder, file + ".*").Length > 0;
        }

        /// <summary>A blank instance: the parameterless constructor, else a 1x1 (width, height) one.</summary>
        private static Object CreatePlaceholder(Type type)
        {
            try
            {
                return (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
            }
            var sized = type.GetConstructor(new[] { typeof(int), typeof(int) });
            if (sized != null)
            {
                return (Object)sized.Invoke(new object[] { 1, 1 });
            }
            return null;
        }

        internal static void Reset()
        {
            s_Cache.Clear();
        }
    }
}
