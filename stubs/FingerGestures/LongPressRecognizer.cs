// Stand-in for FingerGestures' LongPressRecognizer: RequiredFingerCount fingers held within MoveTolerance for
// Duration seconds raise one LongPressGesture.
using UnityEngine;

public class LongPressRecognizer : GestureRecognizer
{
    public float Duration = 1f;

    bool pressing;
    bool done;
    float downTime;
    Vector2 pressPos;

    protected override string DefaultMessageName
    {
        get { return "OnLongPress"; }
    }

    protected override void ResetState()
    {
        pressing = false;
        done = false;
    }

    void Update()
    {
        Vector2 pos;
        bool exact = CentroidOfRequired(out pos);
        int count = FingerGestures.Touches.Count;
        if (count == 0)
        {
            ResetState();
            return;
        }
        if (done) return;
        if (!exact || (pressing && (pos - pressPos).magnitude > MoveTolerance))
        {
            // Wrong finger count or moved: wait until every finger is lifted.
            pressing = false;
            done = true;
            return;
        }
        if (!pressing)
        {
            pressing = true;
            downTime = Time.time;
            pressPos = pos;
            return;
        }
        if (Time.time - downTime >= Duration)
        {
            done = true;
            pressing = false;
            Raise(new LongPressGesture { Position = pos });
        }
    }
}
