// Stand-in for FingerGestures' TBOrbit camera script (with this project's additions): each LateUpdate it places
// its camera at distance from the target, turned by yaw and pitch (eased toward the ideal values when
// smoothMotion), plus a panning offset. A drag (OnDrag) turns it while isrotate; a two-finger drag
// (OnTwoFingerDrag) pans it; a pinch (OnPinch, also the mouse wheel) brings it nearer as the fingers spread. While
// isInRenderImage the keys W/A/S/D or the arrows move the target across the floor and Q/E lower and raise it, between
// 0 and RenderImageMaxHeight.
using UnityEngine;

public class TBOrbit : MonoBehaviour
{
    const float DegreesPerPixel = 0.2f;
    const float OrbitSmoothing = 8f;
    const float ZoomSmoothing = 6f;
    const float PanPerPixel = 0.01f;
    const float ZoomPerPixel = 0.05f;
    const float KeyMoveSpeed = 2f;

    public Transform target;
    public float idealDistance = 10f;
    public float idealYaw = 0f;
    public float idealPitch = 30f;
    public float minPitch = -20f;
    public float maxPitch = 90f;
    public bool smoothMotion = true;
    /// <summary>
    /// Whether a drag turns the camera.
    /// </summary>
    public bool isrotate = true;
    /// <summary>
    /// True while a drag is turning the camera.
    /// </summary>
    public bool onDragCamera;
    /// <summary>
    /// True while movement keys move the target in the render view.
    /// </summary>
    public bool onKeyDragCamera;
    public bool isInRenderImage;
    public float RenderImageMaxHeight = 3f;

    float distance;
    float yaw;
    float pitch;
    Vector3 idealPanOffset = Vector3.zero;
    Vector3 panOffset = Vector3.zero;
    bool started;

    public float IdealDistance
    {
        get { return idealDistance; }
        set { idealDistance = Mathf.Max(0f, value); }
    }

    public float IdealYaw
    {
        get { return idealYaw; }
        set { idealYaw = value; }
    }

    public float IdealPitch
    {
        get { return idealPitch; }
        set { idealPitch = Mathf.Clamp(value, minPitch, maxPitch); }
    }

    public float Pitch
    {
        get { return pitch; }
    }

    void Start()
    {
        Snap();
    }

    void Snap()
    {
        distance = idealDistance;
        yaw = idealYaw;
        pitch = idealPitch;
        panOffset = idealPanOffset;
        started = true;
    }

    public void ResetPanning()
    {
        idealPanOffset = Vector3.zero;
        panOffset = Vector3.zero;
    }

    void OnDrag(DragGesture gesture)
    {
        if (!enabled || !isrotate)
        {
            onDragCamera = false;
            return;
        }
        onDragCamera = gesture.Phase != ContinuousGesturePhase.Ended;
        IdealYaw += gesture.DeltaMove.x * DegreesPerPixel;
        IdealPitch -= gesture.DeltaMove.y * DegreesPerPixel;
    }

    void OnTwoFingerDrag(DragGesture gesture)
    {
        if (!enabled) return;
        Vector3 move = transform.right * gesture.DeltaMove.x + transform.up * gesture.DeltaMove.y;
        idealPanOffset -= move * PanPerPixel;
    }

    void OnPinch(PinchGesture gesture)
    {
        if (!enabled) return;
        IdealDistance -= gesture.Delta * ZoomPerPixel;
    }

    void LateUpdate()
    {
        // A target under the camera itself would move with it and cannot be orbited.
        if (target == null || target.IsChildOf(transform)) return;
        if (!started) Snap();
        if (isInRenderImage) MoveTargetByKeys();
        else onKeyDragCamera = false;
        if (smoothMotion)
        {
            float t = Mathf.Clamp01(Time.deltaTime * OrbitSmoothing);
            yaw += Mathf.DeltaAngle(yaw, idealYaw) * t;
            pitch += Mathf.DeltaAngle(pitch, idealPitch) * t;
            distance += (idealDistance - distance) * Mathf.Clamp01(Time.deltaTime * ZoomSmoothing);
            panOffset += (idealPanOffset - panOffset) * t;
        }
        else
        {
            yaw = idealYaw;
            pitch = idealPitch;
            distance = idealDistance;
            panOffset = idealPanOffset;
        }
        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        transform.rotation = rotation;
        transform.position = target.position + panOffset - rotation * Vector3.forward * distance;
    }

    void MoveTargetByKeys()
    {
        float forward = Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
        float right = Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
        float up = Axis(KeyCode.E, KeyCode.E) - Axis(KeyCode.Q, KeyCode.Q);
        onKeyDragCamera = forward != 0f || right != 0f || up != 0f;
        if (!onKeyDragCamera) return;
        Quaternion heading = Quaternion.Euler(0f, yaw, 0f);
        Vector3 step = (heading * Vector3.forward * forward + heading * Vector3.right * right + Vector3.up * up) * KeyMoveSpeed * Time.deltaTime;
        Vector3 p = target.position + step;
        p.y = Mathf.Clamp(p.y, 0f, RenderImageMaxHeight);
        target.position = p;
    }

    static float Axis(KeyCode a, KeyCode b)
    {
        return Input.GetKey(a) || Input.GetKey(b) ? 1f : 0f;
    }
}
