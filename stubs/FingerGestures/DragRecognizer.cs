// Stand-in for FingerGestures' DragRecognizer: RequiredFingerCount fingers moved beyond MoveTolerance start a
// drag, each further move updates it and lifting a finger (or adding one) ends it.
using UnityEngine;

public class DragRecognizer : GestureRecognizer
{
    bool tracking;
    bool active;
    bool blocked;
    float downTime;
    Vector2 startPos;
    Vector2 lastPos;

    protected override string DefaultMessageName
    {
        get { return "OnDrag"; }
    }

    protected override void ResetState()
    {
        tracking = false;
        active = false;
        blocked = false;
    }

    void Update()
    {
        Vector2 pos;
        bool exact = CentroidOfRequired(out pos);
        int count = FingerGestures.Touches.Count;
        if (active && !exact)
        {
            active = false;
            tracking = false;
            blocked = count > 0;
            Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = lastPos, DeltaMove = Vector2.zero, ElapsedTime = Time.time - downTime });
            return;
        }
        if (count == 0)
        {
            ResetState();
            return;
        }
        if (blocked) return;
        if (!exact)
        {
            if (count > RequiredFingerCount) blocked = true;
            tracking = false;
            return;
        }
        if (!tracking)
        {
            tracking = true;
            downTime = Time.time;
            startPos = lastPos = pos;
            return;
        }
        if (!active)
        {
            if ((pos - startPos).magnitude <= MoveTolerance) return;
            active = true;
            Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = pos, DeltaMove = pos - startPos, ElapsedTime = Time.time - downTime });
            lastPos = pos;
            return;
        }
        Vector2 delta = pos - lastPos;
        if (delta.x == 0f && delta.y == 0f) return;
        lastPos = pos;
        Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = pos, DeltaMove = delta, ElapsedTime = Time.time - downTime });
    }
}
