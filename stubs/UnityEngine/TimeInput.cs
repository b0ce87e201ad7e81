// Stand-in for the Unity engine: Time and Input, read from the state that the player loop and its driver set
// (UnityEngine.StandIn.Player).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Time and Input only hold static state that the player loop fills in. Once per frame,
    /// Input.BeginFrame applies at most one queued press or release per key, moves the mouse
    /// position and scroll forward, and ages the touches.
    /// </summary>
    public class Time
    {
        internal static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime, s_FixedTime, s_LevelLoadTime, s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        /// <summary>
        /// This returns the loop's stored unscaled time, so the value stays fixed within a frame,
        /// unlike Unity's wall-clock value, which advances during a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_FixedTime = s_LevelLoadTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        // Key (and mouse button) state; a press or release the driver gives takes effect at the next frame, one per frame.
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<KeyCode, Queue<bool>> s_Pending = new Dictionary<KeyCode, Queue<bool>>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Vector3 s_MousePosition, s_NextMousePosition, s_MouseDelta;
        internal static Vector2 s_ScrollDelta, s_NextScrollDelta;
        internal static Touch[] s_Touches = new Touch[0];
        internal static Touch[] s_NextTouches;

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { int f; return s_DownFrame.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { int f; return s_UpFrame.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // Axes: what the driver set, else derived from the mouse and keys as Unity's default input settings do.
        public static float GetAxis(string axisName)
        {
            float v;
            if (s_Axes.TryGetValue(axisName, out v)) return v;
            switch (axisName)
            {
                case "Mouse X": return s_MouseDelta.x * 0.1f;
                case "Mouse Y": return s_MouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return s_ScrollDelta.y * 0.1f;
                // This gives a raw -1, 0 or 1 with no smoothing, unlike Unity's default Horizontal
                // and Vertical axes, which ramp toward the key value over several frames.
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                default: return 0f;
            }
        }
        static bool ButtonKeys(string name, Func<KeyCode, bool> test)
        {
            switch (name)
            {
                case "Fire1": return test(KeyCode.Mouse0) || test(KeyCode.LeftControl);
                case "Fire2": return test(KeyCode.Mouse1) || test(KeyCode.LeftAlt);
                case "Fire3": return test(KeyCode.Mouse2) || test(KeyCode.LeftShift);
                case "Jump": return test(KeyCode.Space);
                case "Submit": return test(KeyCode.Return) || test(KeyCode.KeypadEnter);
                case "Cancel": return test(KeyCode.Escape);
                default: return false;
            }
        }

        // ---- driven by the player loop ----
        internal static void BeginFrame()
        {
            int frame = Time.frameCount;
            foreach (KeyValuePair<KeyCode, Queue<bool>> kv in s_Pending)
            {
                if (kv.Value.Count == 0) continue;
                bool down = kv.Value.Dequeue();
                if (down && s_Held.Add(kv.Key)) s_DownFrame[kv.Key] = frame;
                else if (!down && s_Held.Remove(kv.Key)) s_UpFrame[kv.Key] = frame;
            }
            s_MouseDelta = s_NextMousePosition - s_MousePosition;
            s_MousePosition = s_NextMousePosition;
            s_ScrollDelta = s_NextScrollDelta;
            s_NextScrollDelta = Vector2.zero;
            if (s_NextTouches != null)
            {
                s_Touches = s_NextTouches;
                s_NextTouches = null;
            }
            else
            {
                // A touch that began is stationary next frame; one that ended is gone.
                List<Touch> left = new List<Touch>();
                foreach (Touch t in s_Touches)
                {
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                    Touch n = t;
                    n.phase = TouchPhase.Stationary;
                    n.deltaPosition = Vector2.zero;
                    left.Add(n);
                }
                s_Touches = left.ToArray();
            }
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            Queue<bool> q;
            if (!s_Pending.TryGetValue(key, out q)) s_Pending[key] = q = new Queue<bool>();
            q.Enqueue(down);
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_DownFrame.Clear();
            s_UpFrame.Clear();
            s_Pending.Clear();
            s_Axes.Clear();
            s_MousePosition = s_NextMousePosition = s_MouseDelta = Vector3.zero;
            s_ScrollDelta = s_NextScrollDelta = Vector2.zero;
            s_Touches = new Touch[0];
            s_NextTouches = null;
        }
    }
}
