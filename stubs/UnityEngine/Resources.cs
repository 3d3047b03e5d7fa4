// Stand-in for the game engine's Resources (UnityEngine): blank placeholders named after their
// paths, and the prefabs that the scenes stand-in provides.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which gives null for a path with no asset, any path yields a blank 8-by-8
    /// texture, sprite, clip or font, cached by type and path.
    /// </summary>
    public static class Resources
    {
        private const int PlaceholderSize = 8;
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            Object found;
            if (!Loaded.TryGetValue(key, out found))
            {
                found = Create(typeof(T), path);
                if (!(found is null))
                {
                    found.name = path;
                }
                Loaded[key] = found;
            }
            return (T)found;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return Load<T>(path);
        }

        private static Object Create(Type type, string path)
        {
            if (type == typeof(Sprite))
            {
                return Sprite.Create(Load<Texture2D>(path), new Rect(0, 0, PlaceholderSize, PlaceholderSize), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(Texture2D))
            {
                return new Texture2D(PlaceholderSize, PlaceholderSize);
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip();
            }
            if (type == typeof(Font))
            {
                return new Font();
            }
            if (type == typeof(GameObject))
            {
                return Scenes.LoadPrefab(path);
            }
            return null;
        }
    }
}
