// Stand-in for the Unity engine: Instantiate as Unity does it - a deep copy of a GameObject with its children and
// components; serialized field values are copied and references into the original point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || !original.IsAlive()) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if ((object)srcGo == null && (object)srcComp != null) srcGo = srcComp.m_GameObject;
            if ((object)srcGo == null)
            {
                Object o = original.CloneObject();
                o.name = original.name + "(Clone)";
                return o;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
            BeginDefer();
            GameObject root;
            if (parent != null && s_BuildingScene == 0) parent.m_GameObject.m_OwnChildren = true;
            try
            {
                root = CloneTree(srcGo, map);
                root.m_Name = srcGo.m_Name + "(Clone)";
                Transform rt = root.m_Transform, st = srcGo.m_Transform;
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
                if (position.HasValue)
                {
                    SetParent(rt, parent, false);
                    rt.position = position.Value;
                    rt.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    if (worldSpace)
                    {
                        SetParent(rt, parent, false);
                        rt.position = st.position;
                        rt.rotation = st.rotation;
                    }
                    else SetParent(rt, parent, false);
                }
                else if (st.m_Parent != null)
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                    rt.m_LocalScale = st.lossyScale;
                }
            }
            finally
            {
                EndDefer();
            }
            return (object)srcComp != null ? (Object)map[srcComp] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Tag = src.m_Tag;
            go.m_Layer = src.m_Layer;
            go.isStatic = src.isStatic;
            go.hideFlags = src.hideFlags;
            go.m_SceneObject = src.m_SceneObject;
            go.m_Listed = src.m_Listed;
            go.m_OwnChildren = src.m_OwnChildren;
            go.m_MadeUp.AddRange(src.m_MadeUp);
            map[src] = go;
            Transform st = src.m_Transform;
            if (st is RectTransform)
            {
                RectTransform s = (RectTransform)st, d = ToRectTransform(go);
                d.m_AnchorMin = s.m_AnchorMin; d.m_AnchorMax = s.m_AnchorMax; d.m_AnchoredPosition = s.m_AnchoredPosition;
                d.m_SizeDelta = s.m_SizeDelta; d.m_Pivot = s.m_Pivot; d.m_LocalZ = s.m_LocalZ;
            }
            Transform dt = go.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            dt.m_EulerHint = st.m_EulerHint;
            map[st] = dt;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component n;
                try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (TargetInvocationException e) { LogException(e.InnerException ?? e); continue; }
                n.m_GameObject = go;
                n.m_Name = c.m_Name;
                n.hideFlags = c.hideFlags;
                go.m_Components.Add(n);
                Behaviour b = n as Behaviour;
                if (b != null) b.m_Enabled = ((Behaviour)c).m_Enabled;
                MonoBehaviour mb = n as MonoBehaviour;
                if (mb != null)
                {
                    s_Behaviours.Add(mb);
                    mb.m_Deferred = true;
                }
                s_Defer[s_Defer.Count - 1].added.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = dt;
                dt.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        // ---- serialized fields, as Unity's serializer sees them ----
        static readonly Dictionary<Type, FieldInfo[]> s_CopyFields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // The fields Instantiate copies: for the project's types the serialized ones; for the engine's own types every
        // field not marked [NonSerialized] (they stand for the engine's native data).
        internal static FieldInfo[] CopyableFields(Type type)
        {
            FieldInfo[] r;
            if (s_CopyFields.TryGetValue(type, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreType(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsEngineType(t) ? true : IsSerializedField(f)) list.Add(f);
                }
            r = list.ToArray();
            s_CopyFields[type] = r;
            return r;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        internal static bool IsSerializableType(Type t, int depth)
        {
            // decimal counts as serializable in this stub, so a public decimal field of a script
            // is copied into the clone. Unity's serializer does not handle decimal, so in Unity
            // the clone's field keeps the value its initializer gave.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], 1);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (IsEngineType(t) && t.IsValueType) return true;
            return t.IsSerializable && !t.IsGenericType && !IsLibraryType(t);
        }

        // Classes of the framework and outside libraries: Unity's serializer never looks inside them.
        internal static bool IsLibraryType(Type t)
        {
            string a = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || a.StartsWith("System") || a.StartsWith("Microsoft") || a.StartsWith("Mono.") || a == "Newtonsoft.Json" || a == "LitJson";
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in CopyableFields(src.GetType()))
            {
                try { f.SetValue(dst, CopyValue(f.GetValue(src), map, depth)); }
                catch (Exception e) { LogException(e); }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            // Every value type, including a serializable struct, comes back as it is. An Object
            // reference inside a struct field of a script therefore still points into the original
            // hierarchy. Unity's Instantiate remaps such references to the copy, as this stub does
            // for plain Object fields and arrays.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object || v is Delegate || depth > 8 || t.IsPointer) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return a.Clone();
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (v is IDictionary && t.IsGenericType)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = CopyValue(e.Value, map, depth + 1);
                return n;
            }
            if (IsLibraryType(t) || (!IsEngineType(t) && !t.IsSerializable)) return v;
            object o = NewInstance(t);
            if (o == null) return v;
            map[v] = o;
            CopyFields(v, o, map, depth + 1);
            return o;
        }

        internal static object NewInstance(Type t)
        {
            try
            {
                if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(t, true);
                return FormatterServices.GetUninitializedObject(t);
            }
            catch (Exception)
            {
                return null;
            }
        }

        sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
