// Stand-in for the Unity engine: immediate-mode GUI (GUI.Button; Event is in Event.cs) and Animator (keeps its parameters; plays nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // A button is pressed when the left mouse button is released over it (GUI space: y down from the top).
        public static bool Button(Rect position, string text)
        {
            Event e = Event.current;
            if (e == null || e.type != EventType.MouseUp || e.button != 0 || !position.Contains(e.mousePosition)) return false;
            e.Use();
            return true;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        public float speed = 1f;

        private T Get<T>(string name)
        {
            object v;
            return m_Params.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { m_Params[name] = value; }
    }
}
