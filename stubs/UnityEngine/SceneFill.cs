// Stand-in for the Unity engine: what the missing scene and prefab files held. A scene object's null serialized fields
// are filled as the scene would have filled them, and Transform.Find / GetComponent answer with blank objects for what
// the prefab held. See the design notes ("scene objects").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static class SceneFill
        {
            // A field gets the scene's instance of its type where the scene itself holds one (a blank made for another
            // field does not count: each such field had its own object in the prefab).
            // Engine types a scene holds once and shares (a field of such a type gets the scene's instance).
            static readonly HashSet<string> s_Shared = new HashSet<string> { "UnityEngine.Camera", "UnityEngine.Light", "UnityEngine.Canvas", "UnityEngine.EventSystems.EventSystem" };
            static readonly Dictionary<string, string> s_Preferred = new Dictionary<string, string> { { "Renderer", "MeshRenderer" }, { "Collider", "BoxCollider" }, { "Graphic", "Image" }, { "MaskableGraphic", "Image" }, { "Selectable", "Button" }, { "Texture", "Texture2D" } };
            static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

            static FieldInfo[] Fields(Type type)
            {
                FieldInfo[] r;
                if (s_Fields.TryGetValue(type, out r)) return r;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsCoreType(t) && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerializedField(f)) list.Add(f);
                r = list.ToArray();
                s_Fields[type] = r;
                return r;
            }

            internal static void Fill(Component c)
            {
                foreach (FieldInfo f in Fields(c.GetType()))
                {
                    object v = f.GetValue(c);
                    if (v != null && !(v is Object && !((Object)v).IsAlive())) continue;
                    bool hidden = f.IsDefined(typeof(HideInInspector), true);
                    Type ft = f.FieldType;
                    object n;
                    if (typeof(Object).IsAssignableFrom(ft)) n = hidden ? null : Provide(c, ft, f.Name);
                    else n = EmptyValue(ft, 0);
                    if (n != null) f.SetValue(c, n);
                }
            }

            // Strings, arrays, lists and [Serializable] classes are never null after Unity loads a scene.
            static object EmptyValue(Type ft, int depth)
            {
                if (ft == typeof(string)) return string.Empty;
                if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
                if (ft.IsValueType || depth > 6 || !ft.IsClass || !ft.IsSerializable || ft.IsAbstract || ft.IsGenericType || IsLibraryType(ft)) return null;
                object o = NewInstance(ft);
                if (o == null) return null;
                foreach (FieldInfo f in Fields(ft))
                    if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        object n = EmptyValue(f.FieldType, depth + 1);
                        if (n != null) f.SetValue(o, n);
                    }
                return o;
            }

            static Object Provide(Component owner, Type ft, string name)
            {
                if (ft == typeof(GameObject)) return BlankChild(owner.transform, name);
                if (ft == typeof(Transform))
                {
                    // A Transform field names a place the code puts its own children (lists, markers): it held none.
                    GameObject place = BlankChild(owner.transform, name);
                    place.m_OwnChildren = true;
                    return place.m_Transform;
                }
                if (ft == typeof(RectTransform)) return ToRectTransform(BlankChild(owner.transform, name));
                if (typeof(Component).IsAssignableFrom(ft))
                {
                    if (!IsEngineType(ft) || s_Shared.Contains(ft.FullName))
                    {
                        Component found = SceneInstance(ft);
                        if (found != null) return found;
                    }
                    Type concrete = Concrete(ft);
                    if (concrete == null) return null;
                    GameObject child = BlankChild(owner.transform, name);
                    if (IsUIType(concrete)) ToRectTransform(child);
                    Component blank = AddComponent(child, concrete, true);
                    blank.m_Blank = true;
                    return blank;
                }
                return StandIn.Blanks.Create(ft, name);
            }

            // UI components of a scene sit on RectTransforms.
            static bool IsUIType(Type t) { return t.Namespace == "UnityEngine.UI" || t.FullName == "UnityEngine.Canvas"; }

            static Component SceneInstance(Type ft)
            {
                foreach (GameObject go in LiveGameObjects())
                    foreach (Component c in go.m_Components)
                        if (ft.IsInstanceOfType(c) && !c.m_Destroyed && !c.m_Blank) return c;
                return null;
            }

            // A concrete type to stand for an abstract engine type (the first by name); the project's abstract types have none.
            internal static Type Concrete(Type t)
            {
                if (t.IsInterface) return null;
                if (!t.IsAbstract) return t;
                if (!IsEngineType(t)) return null;
                string preferred;
                if (s_Preferred.TryGetValue(t.Name, out preferred))
                {
                    Type p = typeof(Object).Assembly.GetType(t.Namespace + "." + preferred);
                    if (p != null && !p.IsAbstract && t.IsAssignableFrom(p)) return p;
                }
                Type best = null;
                foreach (Type c in typeof(Object).Assembly.GetTypes())
                    if (!c.IsAbstract && t.IsAssignableFrom(c) && c.IsPublic && (best == null || string.CompareOrdinal(c.Name, best.Name) < 0)) best = c;
                return best;
            }

            internal static GameObject BlankChild(Transform parent, string name)
            {
                GameObject go = new GameObject(name);
                go.m_SceneObject = true;
                go.m_Listed = false;
                if (parent is RectTransform) ToRectTransform(go);
                if (parent != null)
                {
                    go.m_Asset = parent.m_GameObject.m_Asset;
                    go.m_SceneHandle = parent.m_GameObject.m_SceneHandle;
                    SetParent(go.m_Transform, parent, false);
                }
                return go;
            }

            // GetComponent on a scene object that lacks the component: the prefab held it (a script of the project only where
            // the scene builder did not list the object's scripts).
            internal static Component BlankComponent(GameObject go, Type type)
            {
                if (type == typeof(RectTransform)) return ToRectTransform(go);
                if (!typeof(Component).IsAssignableFrom(type) || (go.m_Listed && !IsEngineType(type))) return null;
                // The prefab's component is made up once: once the code has destroyed it, the object holds none of its kind.
                if (go.m_MadeUp.Exists(t => type.IsAssignableFrom(t))) return null;
                Type concrete = Concrete(type);
                if (concrete == null) return null;
                if (IsUIType(concrete)) ToRectTransform(go);
                go.m_MadeUp.Add(concrete);
                BeginDefer();
                try { return AddComponent(go, concrete, true); }
                finally { EndDefer(); }
            }

            // Transform.Find on a scene object that lacks the path: the prefab held it. An object the code has put children of
            // its own under (Instantiate with a parent, SetParent) holds only its real children: a name it never made is not there.
            internal static Transform BlankPath(Transform from, string path)
            {
                Transform t = from;
                foreach (string part in path.Split('/'))
                {
                    if (part.Length == 0) continue;
                    Transform next = part == ".." ? t.m_Parent : t.FindPath(part);
                    if (next == null && t.m_GameObject.m_OwnChildren) return null;
                    if (next == null) next = BlankChild(t, part).m_Transform;
                    t = next;
                }
                return t;
            }
        }
    }
}
