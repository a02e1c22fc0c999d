// Stand-in for Unity (UnityEngine): Resources and TextAsset, read from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] _bytes;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal static TextAsset FromFile(string file)
        {
            TextAsset asset = new TextAsset();
            asset._bytes = File.ReadAllBytes(file);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        public byte[] bytes { get { return _bytes; } }

        /// <summary>The bytes as UTF-8, without a byte order mark.</summary>
        public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>Only TextAssets: every file under AppContext.BaseDirectory/Resources is one.</summary>
    public static class Resources
    {
        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        static string ToDir(string path)
        {
            path = (path ?? string.Empty).Replace('\\', '/').Trim('/');
            return path.Length == 0 ? Root : Path.Combine(Root, path);
        }

        static bool Wants<T>()
        {
            return typeof(T).IsAssignableFrom(typeof(TextAsset));
        }

        static bool IsAsset(string file)
        {
            return !file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The files directly in the folder, sorted by name.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = ToDir(path);
            // Types a TextAsset can't be cast to give an empty array here even when files exist.
            if (!Wants<T>() || !Directory.Exists(dir))
                return new T[0];
            List<string> files = new List<string>();
            foreach (string file in Directory.GetFiles(dir))
            {
                if (IsAsset(file))
                    files.Add(file);
            }
            files.Sort(StringComparer.Ordinal);
            T[] result = new T[files.Count];
            for (int i = 0; i < files.Count; ++i)
                result[i] = (T)(Object)TextAsset.FromFile(files[i]);
            return result;
        }

        /// <summary>path is without extension; a file of any extension matches. Null when none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            path = (path ?? string.Empty).Replace('\\', '/').Trim('/');
            string dir = ToDir(Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            // Types a TextAsset can't be cast to give null here even when the file exists, where
            // Unity would load, say, a texture.
            if (!Wants<T>() || name.Length == 0 || !Directory.Exists(dir))
                return null;
            string[] files = Directory.GetFiles(dir, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (IsAsset(file) && Path.GetFileNameWithoutExtension(file) == name)
                    return (T)(Object)TextAsset.FromFile(file);
            }
            string exact = Path.Combine(dir, name);
            return File.Exists(exact) ? (T)(Object)TextAsset.FromFile(exact) : null;
        }
    }
}
