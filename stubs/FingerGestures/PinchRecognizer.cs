// Stand-in for FingerGestures' PinchRecognizer: two fingers whose distance changes beyond MoveTolerance start a
// pinch, each change updates it with the distance delta and lifting a finger ends it. With a mouse the scroll
// wheel pinches at the mouse position: each scrolling frame updates by the scroll times ScrollDeltaScale, the
// first frame without scrolling ends it.
using System.Collections.Generic;
using UnityEngine;

public class PinchRecognizer : GestureRecognizer
{
    public float ScrollDeltaScale = 100f;

    bool tracking;
    bool active;
    bool scrolling;
    float lastDistance;
    float startDistance;
    Vector2 lastPos;

    protected override string DefaultMessageName
    {
        get { return "OnPinch"; }
    }

    protected override void Awake()
    {
        RequiredFingerCount = 2;
        base.Awake();
    }

    protected override void ResetState()
    {
        tracking = false;
        active = false;
        scrolling = false;
    }

    void Update()
    {
        if (Input.touchCount == 0)
        {
            UpdateScroll();
            return;
        }
        List<FingerGestures.Finger> touches = FingerGestures.Touches;
        if (touches.Count != 2)
        {
            if (active) Raise(new PinchGesture { Phase = ContinuousGesturePhase.Ended, Position = lastPos, Delta = 0f });
            tracking = false;
            active = false;
            return;
        }
        Vector2 a = touches[0].Position, b = touches[1].Position;
        Vector2 mid = (a + b) * 0.5f;
        float dist = (a - b).magnitude;
        lastPos = mid;
        if (!tracking)
        {
            tracking = true;
            startDistance = lastDistance = dist;
            return;
        }
        if (!active)
        {
            if (Mathf.Abs(dist - startDistance) <= MoveTolerance) return;
            active = true;
            Raise(new PinchGesture { Phase = ContinuousGesturePhase.Started, Position = mid, Delta = dist - startDistance });
            lastDistance = dist;
            return;
        }
        float delta = dist - lastDistance;
        if (delta == 0f) return;
        lastDistance = dist;
        Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = mid, Delta = delta });
    }

    void UpdateScroll()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        Vector3 m = Input.mousePosition;
        Vector2 pos = new Vector2(m.x, m.y);
        if (scroll == 0f)
        {
            if (scrolling) Raise(new PinchGesture { Phase = ContinuousGesturePhase.Ended, Position = lastPos, Delta = 0f });
            scrolling = false;
            return;
        }
        lastPos = pos;
        if (!scrolling)
        {
            scrolling = true;
            Raise(new PinchGesture { Phase = ContinuousGesturePhase.Started, Position = pos, Delta = 0f });
        }
        Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = pos, Delta = scroll * ScrollDeltaScale });
    }
}
