// Stand-in for the Unity engine (not on this machine): Resources reads the game's src/Resources as
// copied to the output; every other asset is a blank placeholder.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
    }

    public static class Resources
    {
        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
                string file = Path.GetFileName(path);
                if (!Directory.Exists(dir)) return null;
                foreach (string candidate in Directory.GetFiles(dir))
                {
                    string candidateName = Path.GetFileName(candidate);
                    if (candidateName == file || Path.GetFileNameWithoutExtension(candidate) == file)
                        return new TextAsset(File.ReadAllText(candidate)) { name = file };
                }
                return null;
            }
            // Never null in this stub, whereas Unity returns null when no asset is at the path.
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = path;
            return placeholder;
        }
    }
}
