// Stand-in for NGUI's UICamera: on a camera, finds the collider under the mouse or first touch each frame
// (highest widget depth first, then nearest) and sends OnPress, OnDrag and OnClick to it, as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// The pointer that the current event belongs to.
    /// </summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public bool dragStarted;
    }

    static readonly List<UICamera> list = new List<UICamera>();
    static readonly MouseOrTouch pointer = new MouseOrTouch();

    static UICamera()
    {
        UnityEngine.StandIn.Player.Resetting += () =>
        {
            list.Clear();
            currentCamera = null;
            lastHit = new RaycastHit();
            pointer.pos = pointer.delta = pointer.totalDelta = Vector2.zero;
            pointer.current = pointer.pressed = null;
            pointer.dragStarted = false;
            currentTouch = pointer;
        };
    }

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = pointer;
    public static RaycastHit lastHit;

    /// <summary>
    /// Layers that receive events, further limited by each camera's culling mask.
    /// </summary>
    public LayerMask eventReceiverMask = -1;
    /// <summary>
    /// Pixels the pointer must move while pressed before OnDrag is sent (and a click no longer counts).
    /// </summary>
    public float mouseDragThreshold = 4f;

    Camera mCam;

    /// <summary>
    /// The camera of the first enabled UICamera, which handles the events.
    /// </summary>
    public static Camera mainCamera
    {
        get { return list.Count > 0 ? list[0].cachedCamera : null; }
    }

    Camera cachedCamera
    {
        get
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Update()
    {
        list.RemoveAll(c => c == null);
        if (list.Count == 0 || list[0] != this) return;

        bool touch = Input.touchCount > 0;
        Vector2 pos;
        bool down, up, held;
        if (touch)
        {
            Touch t = Input.GetTouch(0);
            pos = t.position;
            down = t.phase == TouchPhase.Began;
            up = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            held = !up;
        }
        else
        {
            Vector3 m = Input.mousePosition;
            pos = new Vector2(m.x, m.y);
            down = Input.GetMouseButtonDown(0);
            up = Input.GetMouseButtonUp(0);
            held = Input.GetMouseButton(0);
        }

        currentTouch = pointer;
        pointer.delta = pos - pointer.pos;
        pointer.pos = pos;
        pointer.current = Raycast(pos) ? lastHit.collider.gameObject : null;

        if (down)
        {
            pointer.pressed = pointer.current;
            pointer.totalDelta = Vector2.zero;
            pointer.dragStarted = false;
            Notify(pointer.pressed, "OnPress", true);
        }
        else if (held && pointer.pressed != null && (pointer.delta.x != 0f || pointer.delta.y != 0f))
        {
            pointer.totalDelta += pointer.delta;
            if (!pointer.dragStarted && pointer.totalDelta.magnitude > mouseDragThreshold) pointer.dragStarted = true;
            if (pointer.dragStarted) Notify(pointer.pressed, "OnDrag", pointer.delta);
        }
        if (up)
        {
            GameObject pressed = pointer.pressed;
            pointer.pressed = null;
            Notify(pressed, "OnPress", false);
            if (pressed != null && !pointer.dragStarted && pressed == pointer.current) Notify(pressed, "OnClick", null);
            pointer.dragStarted = false;
        }
    }

    static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeSelf) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Casts from every UICamera through the screen point and keeps the hit of the highest widget
    /// depth, the nearest among equal depths, in lastHit.
    /// </summary>
    static bool Raycast(Vector2 pos)
    {
        foreach (UICamera uc in list)
        {
            Camera cam = uc.cachedCamera;
            if (cam == null || !uc.enabled) continue;
            currentCamera = cam;
            int mask = cam.cullingMask & (int)uc.eventReceiverMask;
            RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f)), float.PositiveInfinity, mask);
            bool found = false;
            RaycastHit best = new RaycastHit();
            int bestDepth = int.MinValue;
            foreach (RaycastHit h in hits)
            {
                if (h.collider == null) continue;
                UIWidget w = h.collider.GetComponent<UIWidget>();
                int d = w != null ? w.depth : int.MinValue + 1;
                if (!found || d > bestDepth || (d == bestDepth && h.distance < best.distance))
                {
                    best = h;
                    bestDepth = d;
                    found = true;
                }
            }
            if (found)
            {
                lastHit = best;
                return true;
            }
        }
        lastHit = new RaycastHit();
        return false;
    }
}
