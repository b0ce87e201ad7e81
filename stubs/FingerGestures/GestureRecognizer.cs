// Stand-in for FingerGestures' recognizer base: a component that watches the fingers each frame and sends its
// event, by SendMessage(EventMessageName, gesture), to its own GameObject.
using System.Collections.Generic;
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
    public string EventMessageName;
    public int RequiredFingerCount = 1;
    /// <summary>
    /// Pixels the fingers may move before a tap or long press fails, or before a drag or pinch starts.
    /// </summary>
    public float MoveTolerance = 5f;

    protected abstract string DefaultMessageName { get; }

    protected virtual void Awake()
    {
        if (string.IsNullOrEmpty(EventMessageName)) EventMessageName = DefaultMessageName;
    }

    protected virtual void OnDisable()
    {
        ResetState();
    }

    protected abstract void ResetState();

    protected void Raise(object gesture)
    {
        gameObject.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The mean position of the fingers down, and whether exactly RequiredFingerCount are down.
    /// </summary>
    protected bool CentroidOfRequired(out Vector2 centroid)
    {
        List<FingerGestures.Finger> touches = FingerGestures.Touches;
        centroid = Vector2.zero;
        if (touches.Count == 0) return false;
        foreach (FingerGestures.Finger f in touches) centroid += f.Position;
        centroid /= touches.Count;
        return touches.Count == RequiredFingerCount;
    }
}
