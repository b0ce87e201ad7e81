// Stand-in for the Unity engine: Event and EventType, the immediate-mode GUI event that OnGUI reads.
namespace UnityEngine
{
    public enum EventType
    {
        MouseUp = 1,
        ScrollWheel = 6,
        Repaint = 7,
        Used = 12
    }

    public sealed class Event
    {
        internal static Event s_Current;

        public static Event current { get { return s_Current; } set { s_Current = value; } }

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public bool isScrollWheel { get { return type == EventType.ScrollWheel; } }
        public void Use() { type = EventType.Used; }
    }
}
