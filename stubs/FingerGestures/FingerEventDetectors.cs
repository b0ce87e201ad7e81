// Stand-in for FingerGestures' finger event detectors: each frame they send, to their own GameObject, the
// fingers that went down (FingerDownDetector, "OnFingerDown"), were lifted (FingerUpDetector, "OnFingerUp") or
// moved while down (FingerMotionDetector, "OnFingerMove").
using UnityEngine;

public abstract class FingerEventDetector : MonoBehaviour
{
    public string MessageName;

    protected abstract string DefaultMessageName { get; }

    protected virtual void Awake()
    {
        if (string.IsNullOrEmpty(MessageName)) MessageName = DefaultMessageName;
    }

    protected virtual void Update()
    {
        foreach (FingerGestures.Finger f in FingerGestures.Fingers)
        {
            object e = EventFor(f);
            if (e != null) gameObject.SendMessage(MessageName, e, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected abstract object EventFor(FingerGestures.Finger f);
}

public class FingerDownDetector : FingerEventDetector
{
    protected override string DefaultMessageName
    {
        get { return "OnFingerDown"; }
    }

    protected override object EventFor(FingerGestures.Finger f)
    {
        return f.IsDown && !f.WasDown ? new FingerDownEvent { Finger = f, Position = f.Position } : null;
    }
}

public class FingerUpDetector : FingerEventDetector
{
    protected override string DefaultMessageName
    {
        get { return "OnFingerUp"; }
    }

    protected override object EventFor(FingerGestures.Finger f)
    {
        return !f.IsDown && f.WasDown ? new FingerUpEvent { Finger = f, Position = f.Position } : null;
    }
}

public class FingerMotionDetector : FingerEventDetector
{
    protected override string DefaultMessageName
    {
        get { return "OnFingerMove"; }
    }

    protected override object EventFor(FingerGestures.Finger f)
    {
        return f.IsDown && f.WasDown && f.Position != f.PreviousPosition ? new FingerMotionEvent { Finger = f, Position = f.Position } : null;
    }
}
