// Stand-in for the Unity engine: Resources and TextAsset. The project's Resources folder (its prefabs, sprites,
// materials) is not in the repository: a load answers with a blank scene object named after the path's last part,
// as the prefab would have been (see the design notes); a TextAsset reads its file when UNITY_RESOURCES_PATH holds it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Type> s_Declared = new Dictionary<string, Type>();
        static readonly string[] s_TextExtensions = { "", ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

        static string LastPart(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i >= 0 ? p.Substring(i + 1) : p;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Unlike Unity, which gives null when nothing is at the path, this stub never comes back
        /// empty for Object, GameObject or Component requests. It gives a cached blank GameObject
        /// named after the path's last part, or a component got from it. Other types get a blank
        /// instance or a TextAsset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type t = systemTypeInstance ?? typeof(Object);
            Type declared;
            if (t == typeof(Object) && s_Declared.TryGetValue(path, out declared)) t = declared;
            if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = PrefabAsset(path);
                if (t == typeof(Object) || t == typeof(GameObject)) return go;
                if (t == typeof(Transform)) return go.m_Transform;
                return go.GetComponent(t);
            }
            string key = t.FullName + ":" + path;
            Object o;
            if (s_Loaded.TryGetValue(key, out o) && o.IsAlive()) return o;
            o = t == typeof(TextAsset) ? LoadText(path) : StandIn.Blanks.Create(t, LastPart(path));
            if ((object)o != null)
            {
                o.name = LastPart(path);
                s_Loaded[key] = o;
            }
            return o;
        }

        // A prefab asset: outside the world (no messages) until instantiated; its clones are scene objects.
        static GameObject PrefabAsset(string path)
        {
            string key = "GameObject:" + path;
            Object o;
            if (s_Loaded.TryGetValue(key, out o) && o.IsAlive()) return (GameObject)o;
            GameObject go = new GameObject(LastPart(path));
            go.m_SceneObject = true;
            go.m_Listed = false;
            go.m_Asset = true;
            s_Loaded[key] = go;
            return go;
        }

        static TextAsset LoadText(string path)
        {
            string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
            if (!string.IsNullOrEmpty(root))
                foreach (string ext in s_TextExtensions)
                {
                    string f = Path.Combine(root, path + ext);
                    if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f));
                }
            return new TextAsset(string.Empty);
        }




        /// <summary>
        /// Frees nothing and returns an operation that is already complete, whereas Unity unloads
        /// unused assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }


        internal static void Reset()
        {
            s_Loaded.Clear();
        }
    }
}
