// Stand-in for FingerGestures' TapRecognizer: RequiredTaps presses and releases of RequiredFingerCount fingers
// that stay within MoveTolerance, each next one within MaxDelayBetweenTaps, raise a TapGesture.
using UnityEngine;

public class TapRecognizer : GestureRecognizer
{
    public int RequiredTaps = 1;
    public float MaxDelayBetweenTaps = 0.25f;
    /// <summary>
    /// Longest press that still counts as a tap, in seconds (shorter than a long press); 0 for no limit.
    /// </summary>
    public float MaxDuration = 0.8f;

    int taps;
    bool pressing;
    bool failed;
    float downTime;
    float upTime;
    Vector2 firstPos;
    Vector2 pressPos;
    Vector2 lastPos;

    protected override string DefaultMessageName
    {
        get { return RequiredTaps > 1 ? "OnDoubleTap" : "OnTap"; }
    }

    protected override void ResetState()
    {
        taps = 0;
        pressing = false;
        failed = false;
    }

    void Update()
    {
        Vector2 pos;
        bool exact = CentroidOfRequired(out pos);
        int count = FingerGestures.Touches.Count;
        float now = Time.time;
        if (!pressing)
        {
            if (taps > 0 && now - upTime > MaxDelayBetweenTaps) taps = 0;
            if (count == 0)
            {
                failed = false;
                return;
            }
            if (failed) return;
            if (!exact)
            {
                if (count > RequiredFingerCount) failed = true;
                return;
            }
            // A later tap must land near the first one.
            if (taps > 0 && (pos - firstPos).magnitude > MoveTolerance * 5f) taps = 0;
            pressing = true;
            downTime = now;
            pressPos = lastPos = pos;
            if (taps == 0) firstPos = pos;
            return;
        }
        if (count == 0)
        {
            pressing = false;
            taps++;
            upTime = now;
            if (taps >= RequiredTaps)
            {
                taps = 0;
                Raise(new TapGesture { Position = lastPos });
            }
            return;
        }
        // Fingers being lifted one by one.
        if (count < RequiredFingerCount) return;
        if (count > RequiredFingerCount || (pos - pressPos).magnitude > MoveTolerance || (MaxDuration > 0f && now - downTime > MaxDuration))
        {
            pressing = false;
            taps = 0;
            failed = true;
            return;
        }
        lastPos = pos;
    }
}
