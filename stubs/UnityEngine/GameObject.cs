// Stand-in for the Unity engine: GameObject (components, active state, tag, layer, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal bool m_SceneObject;   // stands for an object of a scene or prefab (see Engine.SceneFill)
        internal bool m_Asset;         // a prefab asset (Resources.Load): outside the world, no messages
        internal bool m_Listed;        // made by the scene builder, which names every script of the project it holds
        internal readonly List<Type> m_MadeUp = new List<Type>(); // the components SceneFill made up for it, as the prefab held them
        internal bool m_OwnChildren;   // holds only its real children: the code has put children of its own under it (see Engine.SceneFill)
        internal bool m_DontDestroyOnLoad;
        internal int m_SceneHandle;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? string.Empty;
            Engine.RegisterGameObject(this);
            Engine.AttachTransform(this, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return !m_Asset && ActiveInTree; } }
        public bool isStatic { get; set; }
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public string tag { get { return m_Tag; } set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }

        // Active state of this object and its parents, whether or not it lies in the world.
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        // ---- components ----
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Without the scene stand-in: what the object really holds.
        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        internal T FindComponent<T>() { return (T)(object)FindComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // When the object holds no such component, a scene object that is not destroyed gets
            // whatever SceneFill.BlankComponent supplies, whereas Unity returns null for a missing
            // component.
            if (c == null && m_SceneObject && !m_Destroyed) c = Engine.SceneFill.BlankComponent(this, type);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = FindInChildren(m_Transform, type, includeInactive);
            // This is the same fallback as in GetComponent, used when nothing in the subtree
            // matches, but only if includeInactive is set or the object is active in its own tree.
            if (c == null && m_SceneObject && !m_Destroyed && (includeInactive || ActiveInTree)) c = Engine.SceneFill.BlankComponent(this, type);
            return c;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        static Component FindInChildren(Transform t, Type type, bool includeInactive)
        {
            if (!includeInactive && !t.m_GameObject.ActiveInTree) return null;
            Component c = t.m_GameObject.FindComponent(type);
            if (c != null) return c;
            foreach (Transform child in t.m_Children)
            {
                c = FindInChildren(child, type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.ActiveInTree) continue;
                Component c = t.m_GameObject.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public T[] GetComponents<T>() { List<T> r = new List<T>(); GetComponents(r); return r.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (c is T) results.Add((T)(object)c);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> r = new List<T>(); GetComponentsInChildren(includeInactive, r); return r.ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> r = new List<Component>();
            CollectInChildren(m_Transform, typeof(T), includeInactive, r);
            foreach (Component c in r) results.Add((T)(object)c);
        }
        static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> r)
        {
            if (!includeInactive && !t.m_GameObject.ActiveInTree) return;
            foreach (Component c in t.m_GameObject.m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
            foreach (Transform child in t.m_Children.ToArray()) CollectInChildren(child, type, includeInactive, r);
        }


        // ---- messages ----
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, options, false); }
        static bool Broadcast(Transform t, string methodName, object parameter)
        {
            bool any = Engine.SendMessage(t.m_GameObject, methodName, parameter, SendMessageOptions.DontRequireReceiver, false);
            foreach (Transform c in t.m_Children.ToArray()) any |= Broadcast(c, methodName, parameter);
            return any;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            List<string> segs = new List<string>();
            foreach (string p in parts) if (p.Length > 0) segs.Add(p);
            if (segs.Count == 0) return null;
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy || go.m_Name != segs[segs.Count - 1]) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = segs.Count - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.m_GameObject.m_Name == segs[i];
                }
                if (ok && rooted && t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object uses gives an empty array here, whereas Unity throws when the
            // tag is not defined in its tag list.
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in Engine.LiveGameObjects())
                if (go.activeInHierarchy && go.m_Tag == tag) r.Add(go);
            return r.ToArray();
        }

        internal override void DestroyNow() { Engine.DestroyGameObject(this); }
    }
}
