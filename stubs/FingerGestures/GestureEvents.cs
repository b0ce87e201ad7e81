// Stand-in for FingerGestures' gesture and finger event objects, sent by the recognizers and detectors.
using UnityEngine;

public enum ContinuousGesturePhase
{
    Started = 1,
    Updated = 2,
    Ended = 3,
}

public class TapGesture
{
    public Vector2 Position;
}

public class LongPressGesture
{
    public Vector2 Position;
}

public class DragGesture
{
    public ContinuousGesturePhase Phase;
    public Vector2 Position;
    /// <summary>
    /// Movement since the previous event of this drag.
    /// </summary>
    public Vector2 DeltaMove;
    /// <summary>
    /// Seconds since the fingers went down.
    /// </summary>
    public float ElapsedTime;
}

public class PinchGesture
{
    public ContinuousGesturePhase Phase;
    public Vector2 Position;
    /// <summary>
    /// Change of the distance between the fingers since the previous event; positive when they spread.
    /// </summary>
    public float Delta;
}

public class FingerDownEvent
{
    public FingerGestures.Finger Finger;
    public Vector2 Position;
}

public class FingerUpEvent
{
    public FingerGestures.Finger Finger;
    public Vector2 Position;
}

public class FingerMotionEvent
{
    public FingerGestures.Finger Finger;
    public Vector2 Position;
}
