// Stand-in for the Unity engine: AssetBundle, AssetBundleCreateRequest, AssetBundleRequest.
// The bundle format belongs to the engine and is not read here. A bundle's main asset is the image the data holds
// (as a Texture2D) when the data is a PNG or JPG, else a blank prefab named after the bundle; asking for another asset
// by name gives a blank one of the type asked for. A stand-in bundle may be a text file whose first line is its name;
// each further line "path[: x y z [material]]" is a part of its prefab (a path under the root), with a box mesh x by y
// by z standing on the part's origin when sized, painted with a material of that name when one is named.
using System;
using System.Collections.Generic;
using System.Globalization;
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

        // A part of a stand-in prefab: "path[: x y z [material]]", sized parts with a box mesh and a renderer.
        public static void AddPart(GameObject prefab, string line)
        {
            string[] s = line.Split(':');
            if (s[0].Trim().Length == 0) return;
            Transform t = Engine.SceneFill.BlankPath(prefab.transform, s[0].Trim());
            string[] v = s.Length > 1 ? s[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            if (v.Length < 3) return;
            float x = float.Parse(v[0], CultureInfo.InvariantCulture) / 2f, y = float.Parse(v[1], CultureInfo.InvariantCulture), z = float.Parse(v[2], CultureInfo.InvariantCulture) / 2f;
            Mesh mesh = new Mesh { name = t.name };
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++) corners[i] = new Vector3((i & 1) == 0 ? -x : x, (i & 2) == 0 ? 0f : y, (i & 4) == 0 ? -z : z);
            mesh.vertices = corners;
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7 };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            t.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
            MeshRenderer r = t.gameObject.AddComponent<MeshRenderer>();
            if (v.Length > 3) r.sharedMaterial = new Material(Shader.Find("Standard")) { name = v[3] };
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
                for (int i = 1; i < lines.Length; i++) StandInAssets.AddPart(prefab, lines[i]);
                b.m_Main = prefab;
            }
            b.m_Assets[name] = b.m_Main;
            s_Loaded.Add(b);
            return b;
        }


        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(() => Load(binary, null)); }





        public Object mainAsset { get { return m_Main; } }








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
    }
}
