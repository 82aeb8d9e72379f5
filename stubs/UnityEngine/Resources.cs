// Stands in for Unity: Resources.Load, reading the data files under Resources/ beside the game, else a blank asset (missing art).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        static Resources() => EngineLoop.OnReset += loaded.Clear;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Never returns null here: a missing file yields a new blank object of the type, named
        /// after the path, where Unity gives null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var o) && o) return o;
            string basePath = Path.Combine(Root, path);
            string textExtension = Array.Find(new[] { ".txt", ".json", ".bytes" }, e => File.Exists(basePath + e));
            if (type == typeof(TextAsset) && textExtension != null) o = new TextAsset(File.ReadAllText(basePath + textExtension));
            else if ((type == typeof(Texture2D) || type == typeof(Sprite)) && File.Exists(basePath + ".png"))
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(File.ReadAllBytes(basePath + ".png"));
                o = type == typeof(Texture2D) ? t : Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return loaded[(path, type)] = o;
        }
    }
}
