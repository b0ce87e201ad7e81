// Stand-in for the Unity engine: the engine's inner side of the object model - registry of live objects, lifecycle
// messages (Awake, OnEnable, Start, OnDisable, OnDestroy...), activation, parenting, destruction, Invoke, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static int s_BuildingScene;        // > 0 while a scene builder runs: what it creates is a scene object
        internal static int s_ActiveSceneHandle;

        // ---- registry ----
        internal static void RegisterGameObject(GameObject go)
        {
            go.m_SceneObject = go.m_Listed = s_BuildingScene > 0;
            go.m_SceneHandle = s_ActiveSceneHandle;
            s_GameObjects.Add(go);
        }

        // Live objects in the world (prefab assets left out), in creation order.
        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < s_GameObjects.Count; i++)
            {
                GameObject go = s_GameObjects[i];
                if (!go.m_Destroyed && !go.m_Asset) yield return go;
            }
        }

        internal static void Compact()
        {
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in LiveGameObjects())
            {
                if (go.m_Transform.m_Parent != null) continue;
                if (go.m_Transform == t) return i;
                i++;
            }
            return 0;
        }

        static readonly Dictionary<string, Type> s_TypeByName = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            Type t;
            if (s_TypeByName.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type c in types)
                    if (c != null && (c.FullName == name || c.Name == name)) { t = c; break; }
                if (t != null) break;
            }
            s_TypeByName[name] = t;
            return t;
        }

        // ---- components ----
        internal static void AttachTransform(GameObject go, Type type)
        {
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            go.m_Transform = t;
            go.m_Components.Insert(0, t);
        }

        internal static RectTransform ToRectTransform(GameObject go)
        {
            RectTransform rt = go.m_Transform as RectTransform;
            if (rt != null) return rt;
            Transform old = go.m_Transform;
            rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
            rt.m_GameObject = go;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            old.m_Children.Clear();
            go.m_Transform = rt;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            rt.SetLocalPosition(old.m_LocalPosition);
            old.m_Destroyed = true;
            return rt;
        }

        internal static Component AddComponent(GameObject go, Type type) { return AddComponent(go, type, s_BuildingScene > 0 && go.m_SceneObject); }

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if ((object)go == null || go.m_Destroyed) { Debug.LogError("AddComponent on a destroyed GameObject"); return null; }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return ToRectTransform(go);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.FindComponent(req) == null)
                    {
                        if (req == typeof(RectTransform)) ToRectTransform(go);
                        else if (!req.IsAbstract) AddComponent(go, req, fill);
                    }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_Behaviours.Add(mb);
            if (s_Defer.Count > 0)
            {
                DeferFrame f = s_Defer[s_Defer.Count - 1];
                f.added.Add(c);
                if (fill) f.toFill.Add(c);
                if (mb != null) mb.m_Deferred = true;
            }
            else
            {
                if (fill) SceneFill.Fill(c);
                if (mb != null && go.activeInHierarchy) AwakeAndEnable(mb);
            }
            return c;
        }

        // ---- deferral: scene building and Instantiate create everything first, then fill fields, then Awake ----
        internal class DeferFrame
        {
            public readonly List<Component> added = new List<Component>();
            public readonly List<Component> toFill = new List<Component>();
        }
        static readonly List<DeferFrame> s_Defer = new List<DeferFrame>();

        internal static void BeginDefer() { s_Defer.Add(new DeferFrame()); }

        internal static void EndDefer()
        {
            DeferFrame f = s_Defer[s_Defer.Count - 1];
            if (s_Defer.Count > 1)
            {
                s_Defer.RemoveAt(s_Defer.Count - 1);
                DeferFrame outer = s_Defer[s_Defer.Count - 1];
                outer.added.AddRange(f.added);
                outer.toFill.AddRange(f.toFill);
                return;
            }
            // Fill while still deferring: blank objects made for fields join this frame.
            for (int i = 0; i < f.toFill.Count; i++)
                if (!f.toFill[i].m_Destroyed) SceneFill.Fill(f.toFill[i]);
            s_Defer.RemoveAt(s_Defer.Count - 1);
            foreach (Component c in f.added)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                mb.m_Deferred = false;
            }
            foreach (Component c in f.added)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) continue;
                AwakeAndEnable(mb);
            }
        }

        // ---- lifecycle ----
        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            CallMessage(mb, "OnDisable");
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value) return;
            b.m_Enabled = value;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Deferred || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            if (value)
            {
                if (!mb.m_Awoken) AwakeAndEnable(mb);
                else if (!mb.m_OnEnableCalled) { mb.m_OnEnableCalled = true; CallMessage(mb, "OnEnable"); }
            }
            else Disable(mb);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            bool now = go.activeInHierarchy;
            if (was && !now) BecameInactive(go);
            else if (!was && now) BecameActive(go);
        }

        static void BecameActive(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Deferred || mb.m_Destroyed) continue;
                AwakeAndEnable(mb);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf && go.activeInHierarchy) BecameActive(t.m_GameObject);
        }

        static void BecameInactive(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Disable(mb);
                Coroutines.Stop(mb, co => true);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf) BecameInactive(t.m_GameObject);
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (t.m_Parent == parent) return;
            if (parent != null && parent.IsChildOf(t)) { Debug.LogError("Cannot make a transform a child of itself or of its children."); return; }
            GameObject go = t.m_GameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(t);
                if (parent.m_GameObject.m_Asset != go.m_Asset) MarkAsset(go, parent.m_GameObject.m_Asset);
            }
            if (worldPositionStays)
            {
                t.rotation = rot;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                t.m_LocalScale = new Vector3(ps.x != 0f ? scale.x / ps.x : scale.x, ps.y != 0f ? scale.y / ps.y : scale.y, ps.z != 0f ? scale.z / ps.z : scale.z);
                t.position = pos;
            }
            t.hasChanged = true;
            bool now = go.activeInHierarchy;
            if (was && !now) BecameInactive(go);
            else if (!was && now) BecameActive(go);
        }

        static void MarkAsset(GameObject go, bool asset)
        {
            go.m_Asset = asset;
            foreach (Transform c in go.m_Transform.m_Children) MarkAsset(c.m_GameObject, asset);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).m_GameObject;
            if ((object)go == null || go.m_Destroyed) return;
            go.m_Transform.root.m_GameObject.m_DontDestroyOnLoad = true;
        }

        // ---- destruction ----
        struct PendingDestroy { public Object obj; public float time; }
        static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new PendingDestroy { obj = obj, time = Time.time + Math.Max(0f, t) });
        }

        internal static void ProcessDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            PendingDestroy[] due = s_PendingDestroy.FindAll(p => p.time <= Time.time).ToArray();
            s_PendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (PendingDestroy p in due)
                if (!p.obj.m_Destroyed) p.obj.DestroyNow();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            if (go.activeInHierarchy) BecameInactive(go);
            DestroyTree(go);
            Transform t = go.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
        }

        static void DestroyTree(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) EndBehaviour(mb);
                c.m_Destroyed = true;
                c.OnStandInDestroyed();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            Disable(mb);
            Coroutines.Stop(mb, co => true);
            CancelInvoke(mb, null);
            if (mb.m_Awoken && !mb.m_DestroyCalled)
            {
                mb.m_DestroyCalled = true;
                CallMessage(mb, "OnDestroy");
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) EndBehaviour(mb);
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            c.OnStandInDestroyed();
        }

        // ---- messages by reflection (cached per type) ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] r;
            if (byName.TryGetValue(name, out r)) return r;
            List<MethodInfo> found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !found.Exists(f => SameSignature(f, m))) found.Add(m);
            r = found.ToArray();
            byName[name] = r;
            return r;
        }

        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
            if (pa.Length != pb.Length) return false;
            for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
            return true;
        }

        internal static bool HasMessage(MonoBehaviour mb, string name) { return FindMethods(mb.GetType(), name).Length > 0; }

        // The frame's messages (Update, LateUpdate...): the method without parameters, cached per type.
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Plain = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly object[] s_NoArgs = new object[0];
        internal static void CallPlain(MonoBehaviour mb, string name)
        {
            Type type = mb.GetType();
            Dictionary<string, MethodInfo> byName;
            if (!s_Plain.TryGetValue(type, out byName)) s_Plain[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!byName.TryGetValue(name, out m))
            {
                m = Array.Find(FindMethods(type, name), f => f.GetParameters().Length == 0);
                byName[name] = m;
            }
            if (m != null) Invoke(mb, m, s_NoArgs);
        }

        // Calls a message method that takes no argument (or one, given in args); a returned IEnumerator runs as a coroutine.
        internal static bool CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            foreach (MethodInfo m in FindMethods(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                    ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (!ok) continue;
                Invoke(mb, m, args);
                return true;
            }
            return false;
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            object r = null;
            try
            {
                r = m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
            IEnumerator e2 = r as IEnumerator;
            if (e2 != null && m.ReturnType != typeof(void) && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Coroutines.Start(mb, e2, m.Name);
            return r;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
        {
            foreach (MethodInfo m in FindMethods(mb.GetType(), name))
            {
                if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] args;
                if (ps.Length == 0) args = new object[0];
                else if (ps.Length == 1) args = new object[] { value };
                else continue;
                try { return (IEnumerator)m.Invoke(mb, args); }
                catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
            }
            return null;
        }

        internal static bool SendMessage(GameObject go, string methodName, object value, SendMessageOptions options, bool unused)
        {
            bool any = false;
            if (go != null && !go.m_Destroyed && go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    MethodInfo pick = null;
                    foreach (MethodInfo m in FindMethods(mb.GetType(), methodName))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
                        if (ps.Length == 0 && pick == null) pick = m;
                    }
                    if (pick == null) continue;
                    any = true;
                    Invoke(mb, pick, pick.GetParameters().Length == 0 ? new object[0] : new object[] { value });
                }
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            return any;
        }

        internal static void LogException(Exception e)
        {
            StandIn.Player.s_Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- Invoke / InvokeRepeating ----
        class InvokeEntry
        {
            public MonoBehaviour mb;
            public string name;
            public float time;
            public float repeat;
            public bool cancelled;
        }
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            if (FindMethods(mb.GetType(), name).Length == 0)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { mb = mb, name = name, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.mb == (object)mb && (name == null || e.name == name)) e.cancelled = true;
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (!e.cancelled && e.mb == (object)mb && (name == null || e.name == name)) return true;
            return false;
        }

        internal static void RunInvokes()
        {
            if (s_Invokes.Count == 0) return;
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled || e.time > Time.time) continue;
                if (e.mb.m_Destroyed) { e.cancelled = true; continue; }
                if (e.repeat < 0f) e.cancelled = true;
                else e.time = e.repeat > 0f ? e.time + e.repeat : Time.time + 1e-4f;
                CallMessage(e.mb, e.name);
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        internal static void ResetEngine()
        {
            s_Defer.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_BuildingScene = 0;
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    try { go.DestroyNow(); } catch (Exception e) { Console.WriteLine(e); }
                }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            Coroutines.Clear();
        }
    }
}
