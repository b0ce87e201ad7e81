// Stand-in for FingerGestures' input layer: the fingers read from Input once a frame. Touches when the screen
// reports any, else the mouse buttons (left, right, middle are fingers 0, 1, 2) at the mouse position.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
    public class Finger
    {
        public int Index;
        public Vector2 Position;
        internal Vector2 PreviousPosition;
        internal bool IsDown;
        internal bool WasDown;
    }

    static readonly Finger[] fingers = new Finger[10];
    static readonly List<Finger> touches = new List<Finger>();
    static int lastFrame = -1;

    static FingerGestures()
    {
        UnityEngine.StandIn.Player.Resetting += () =>
        {
            lastFrame = -1;
            touches.Clear();
            for (int i = 0; i < fingers.Length; i++) fingers[i] = null;
        };
    }

    /// <summary>
    /// The fingers touching the screen this frame.
    /// </summary>
    public static List<Finger> Touches
    {
        get
        {
            Refresh();
            return touches;
        }
    }

    internal static Finger[] Fingers
    {
        get
        {
            Refresh();
            return fingers;
        }
    }

    /// <summary>
    /// Reads Input into the fingers once a frame, whichever recognizer asks first.
    /// </summary>
    internal static void Refresh()
    {
        int frame = Time.frameCount;
        if (frame == lastFrame) return;
        lastFrame = frame;
        for (int i = 0; i < fingers.Length; i++)
        {
            if (fingers[i] == null) fingers[i] = new Finger { Index = i };
            Finger f = fingers[i];
            f.WasDown = f.IsDown;
            f.PreviousPosition = f.Position;
            f.IsDown = false;
        }
        int touchCount = Input.touchCount;
        if (touchCount > 0)
        {
            for (int i = 0; i < touchCount && i < fingers.Length; i++)
            {
                Touch t = Input.GetTouch(i);
                Set(fingers[i], t.position, t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
            }
        }
        else
        {
            Vector3 m = Input.mousePosition;
            for (int b = 0; b < 3; b++) Set(fingers[b], new Vector2(m.x, m.y), Input.GetMouseButton(b));
        }
        touches.Clear();
        foreach (Finger f in fingers)
        {
            if (f.IsDown) touches.Add(f);
        }
    }

    static void Set(Finger f, Vector2 pos, bool down)
    {
        f.IsDown = down;
        if (down || f.WasDown) f.Position = pos;
        if (down && !f.WasDown) f.PreviousPosition = pos;
    }
}
