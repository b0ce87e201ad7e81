// Stand-in for the Unity engine: AssetBundle, AssetBundleCreateRequest, AssetBundleRequest.
// The bundle format belongs to the engine and is not read here. A bundle's main asset is the image the data holds
// (as a Texture2D) when the data is a PNG or JPG, else a blank prefab named after the bundle; asking for another asset
// by name gives a blank one of the type asked for. A stand-in bundle may be a text file whose first line is its name and
// whose further lines are the paths of its prefab's children ("Model/Mesh01").
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class StandInAssets
    {
        // A prefab asset as Resources.Load gives one: outside the world until instantiated; its clones are scene objects.
        public static GameObject BlankPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_SceneObject = true;
            go.m_Listed = false;
            go.m_Asset = true;
            return go;
        }
    }

    public sealed class AssetBundle : Object
    {
        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        private readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private Object m_Main;

        static AssetBundle() { StandIn.Player.Resetting += () => s_Loaded.Clear(); }

        private AssetBundle() { }

        // The bundle's name: the first line when the data is short text, else the given name.
        internal static AssetBundle Load(byte[] data, string fallbackName)
        {
            if (data == null || data.Length == 0) return null;
            string name = string.IsNullOrEmpty(fallbackName) ? "assetbundle" : fallbackName;
            string[] lines = new string[0];
            if (data.Length < 4096 && Array.IndexOf(data, (byte)0) < 0)
            {
                lines = Encoding.UTF8.GetString(data).Split('\n');
                string line = lines[0].Trim();
                if (line.Length > 0) name = line;
            }
            var b = new AssetBundle { name = name };
            Texture2D tex = new Texture2D(2, 2);
            if (tex.LoadImage(data)) { tex.name = name; b.m_Main = tex; }
            else
            {
                GameObject prefab = StandInAssets.BlankPrefab(name);
                for (int i = 1; i < lines.Length; i++)
                    if (lines[i].Trim().Length > 0) Engine.SceneFill.BlankPath(prefab.transform, lines[i].Trim());
                b.m_Main = prefab;
            }
            b.m_Assets[name] = b.m_Main;
            s_Loaded.Add(b);
            return b;
        }

        public static AssetBundle LoadFromMemory(byte[] binary) { return Load(binary, null); }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return Load(binary, null); }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(() => Load(binary, null)); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return LoadFromMemoryAsync(binary); }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0); }

        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            byte[] data = File.ReadAllBytes(path);
            if (offset > 0 && offset < (ulong)data.Length)
            {
                byte[] rest = new byte[data.Length - (int)offset];
                Array.Copy(data, (int)offset, rest, 0, rest.Length);
                data = rest;
            }
            return Load(data, Path.GetFileNameWithoutExtension(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(() => LoadFromFile(path)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path); }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            s_Loaded.RemoveAll(b => b == null);
            return s_Loaded.ToArray();
        }

        public Object mainAsset { get { return m_Main; } }
        public bool isStreamedSceneAssetBundle { get { return false; } }

        public bool Contains(string name) { return m_Assets.ContainsKey(name); }
        public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        // The main asset answers when it has the type asked for; any other name gets a blank asset of that type.
        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (type == null) throw new NullReferenceException("The input type cannot be null.");
            Object a;
            if (m_Assets.TryGetValue(name, out a) && a != null && (type.IsInstanceOfType(a) || (typeof(Component).IsAssignableFrom(type) && a is GameObject)))
                return a is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)a).GetComponent(type) : a;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) a = StandInAssets.BlankPrefab(name);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) a = new Texture2D(2, 2);
            else if (type == typeof(Material)) a = new Material(Shader.Find("Standard"));
            else if (type == typeof(Mesh)) a = new Mesh();
            else return null;
            a.name = name;
            m_Assets[name] = a;
            return a is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)a).GetComponent(type) : a;
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(() => new[] { LoadAsset(name, type) }); }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return Array.ConvertAll(LoadAllAssets(typeof(T)), o => (T)o); }

        public Object[] LoadAllAssets(Type type)
        {
            var r = new List<Object>();
            foreach (Object a in m_Assets.Values) if (a != null && type.IsInstanceOfType(a)) r.Add(a);
            return r.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync() { return new AssetBundleRequest(() => LoadAllAssets()); }

        // Unload(true) also destroys the assets taken from the bundle.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object a in m_Assets.Values) if (a != null) DestroyImmediate(a);
            m_Assets.Clear();
            s_Loaded.Remove(this);
            DestroyImmediate(this);
        }
    }

    // Loads in the first frame after the request is made, on the main thread (reading the result earlier loads at once).
    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly Func<AssetBundle> m_Load;
        private readonly int m_Frame = Time.frameCount;
        private AssetBundle m_Bundle;
        private bool m_Loaded;

        internal AssetBundleCreateRequest(Func<AssetBundle> load) { m_Load = load; }

        protected internal override void Update() { if (Time.frameCount > m_Frame) { Load(); Complete(); } }

        private void Load() { if (!m_Loaded) { m_Loaded = true; m_Bundle = m_Load(); } }

        public AssetBundle assetBundle { get { Load(); return m_Bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Func<Object[]> m_Load;
        private readonly int m_Frame = Time.frameCount;
        private Object[] m_All;

        internal AssetBundleRequest(Func<Object[]> load) { m_Load = load; }

        protected internal override void Update() { if (Time.frameCount > m_Frame) { m_All = allAssets; Complete(); } }

        public Object[] allAssets { get { return m_All ?? (m_All = m_Load()); } }
        public Object asset { get { Object[] a = allAssets; return a.Length > 0 ? a[0] : null; } }
    }
}
