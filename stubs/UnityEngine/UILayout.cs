// Stand-in for the Unity engine: canvases and UI layout (Canvas, CanvasScaler, GraphicRaycaster, layout groups, RectTransformUtility).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    // A root canvas drives its own rectangle: an overlay canvas covers the screen in pixels, a camera canvas
    // lies planeDistance in front of its camera filling the view.
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private float m_ScaleFactor = 1f;
        public RenderMode renderMode;
        private Camera m_WorldCamera;
        public float planeDistance = 100f;
        public int sortingOrder;
        public bool overrideSorting;
        public float referencePixelsPerUnit = 100f;

        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }

        public float scaleFactor
        {
            get
            {
                CanvasScaler s = StandInUI.Existing<CanvasScaler>(gameObject);
                // An enabled CanvasScaler decides this value here on any canvas that carries one,
                // while in Unity the scaler only acts on a root canvas.
                return s != null && s.enabled ? s.ComputeScale() : m_ScaleFactor;
            }
            set { m_ScaleFactor = Mathf.Max(0.0001f, value); }
        }

        public bool isRootCanvas { get { return transform.parent == null || StandInUI.InParents<Canvas>(transform.parent) == null; } }


        public Rect pixelRect
        {
            get
            {
                Camera cam = renderMode == RenderMode.ScreenSpaceOverlay ? null : worldCamera;
                return cam != null ? cam.pixelRect : new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        // Places a root screen-space canvas as the engine would before its children are measured.
        internal void DriveRootRect()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || !isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            float s = scaleFactor;
            Rect px = pixelRect;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(px.width / s, px.height / s);
            if (cam == null)
            {
                rt.rotation = Quaternion.identity;
                rt.localScale = new Vector3(s, s, s);
                rt.position = new Vector3(px.width * 0.5f, px.height * 0.5f, 0f);
            }
            else
            {
                float d = planeDistance;
                float viewH = cam.orthographic ? 2f * cam.orthographicSize : 2f * d * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float k = viewH / (px.height / s);
                rt.rotation = cam.transform.rotation;
                rt.localScale = new Vector3(k, k, k);
                rt.position = cam.transform.position + cam.transform.forward * d;
            }
        }
    }

    public static class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        // Where the ray through the screen point meets the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            // Unity reads the rectangle as the engine last placed it, but this stub first places
            // the root canvas above rect, so a screen-space canvas has its screen position before
            // the ray is cast.
            StandInUI.DriveCanvases(rect);
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float enter;
            if (!plane.Raycast(ray, out enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }


        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }

    // Helpers of the UI stand-in: component look-ups that never create the blanks a scene object would answer with.
    internal static class StandInUI
    {
        public static T Existing<T>(GameObject go) where T : Component
        {
            return go != null ? go.FindComponent<T>() : null;
        }

        public static T InParents<T>(Transform start) where T : Component
        {
            for (Transform t = start; t != null; t = t.parent)
            {
                T c = Existing<T>(t.gameObject);
                if (c != null) return c;
            }
            return null;
        }

        // Root canvases above the transform take their screen placement before any measuring.
        public static void DriveCanvases(Transform t)
        {
            Canvas root = null;
            for (; t != null; t = t.parent)
            {
                Canvas c = Existing<Canvas>(t.gameObject);
                if (c != null) root = c;
            }
            if (root != null) root.DriveRootRect();
        }

        public static bool PointerOverUI { get { return StandIn.Player.PointerOverUI; } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ScaleWithScreenSize = 1 }
        public enum ScreenMatchMode { Expand = 1, Shrink }

        private float m_ScaleFactor = 1f;
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
        public float referencePixelsPerUnit = 100f;

        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }

        // The scale the canvas gets from the screen size and the settings.
        internal float ComputeScale()
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0f || referenceResolution.y <= 0f) return m_ScaleFactor;
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                default:
                    float lw = Mathf.Log(w, 2f), lh = Mathf.Log(h, 2f);
                    return Mathf.Pow(2f, Mathf.Lerp(lw, lh, matchWidthOrHeight));
            }
        }
    }

    // Finds the canvas graphics under the pointer, front-most first. Nothing is drawn, so nothing is under the
    // pointer unless the driver says the pointer is over the UI.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public bool ignoreReversedGraphics = true;

        private Canvas canvas { get { return StandInUI.Existing<Canvas>(gameObject); } }

        public virtual Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                if (c.renderMode == RenderMode.ScreenSpaceCamera) return c.worldCamera;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null || !StandInUI.PointerOverUI) return;
            Camera cam = eventCamera;
            Vector2 pos = eventData.position;
            if (cam != null && !cam.pixelRect.Contains(pos)) return;
            StandInUI.DriveCanvases(transform);
            Graphic[] all = c.GetComponentsInChildren<Graphic>();
            var hits = new List<RaycastResult>();
            for (int i = 0; i < all.Length; i++)
            {
                Graphic g = all[i];
                if (!g.raycastTarget || !g.enabled || g.rectTransform == null || g.canvas != c) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, pos, cam) || !g.Raycast(pos, cam)) continue;
                // Reversed graphics are skipped here only when there is an event camera. Unity
                // also skips them on an overlay canvas by testing the graphic's forward against
                // the world forward, so this stub keeps overlay graphics that face away.
                if (ignoreReversedGraphics && cam != null && Vector3.Dot(cam.transform.forward, g.transform.rotation * Vector3.forward) <= 0f) continue;
                float distance = cam == null ? 0f : Vector3.Dot(g.transform.position - cam.transform.position, cam.transform.forward);
                if (cam != null && distance < 0f) continue;
                // depth is the graphic's index in the GetComponentsInChildren walk, unlike Unity,
                // which uses Graphic.depth, the draw depth the canvas gives it.
                hits.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, distance = distance, depth = i,
                    sortingOrder = c.sortingOrder, screenPosition = pos, worldPosition = g.transform.position,
                    worldNormal = g.transform.rotation * Vector3.back
                });
            }
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            for (int i = 0; i < hits.Count; i++)
            {
                RaycastResult r = hits[i];
                r.index = resultAppendList.Count;
                resultAppendList.Add(r);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1f, minHeight = -1f, preferredWidth = -1f, preferredHeight = -1f, flexibleWidth = -1f, flexibleHeight = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        // The children that take part in the layout.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform rt = transform.GetChild(i) as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy) continue;
                    LayoutElement le = StandInUI.Existing<LayoutElement>(rt.gameObject);
                    if (le != null && le.enabled && le.ignoreLayout) continue;
                    list.Add(rt);
                }
                return list;
            }
        }

        public abstract float GetPreferred(int axis);
        public abstract void SetLayout();

        protected static void Place(RectTransform child, int axis, float pos, float size)
        {
            child.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperRight = 1, LowerLeft, LowerRight }
        public enum Axis { Horizontal }
        public enum Constraint { FixedColumnCount = 1, FixedRowCount }

        public Corner startCorner;
        public Axis startAxis;
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;

        // Columns and rows for n cells in the group's current width.
        private void Grid(int n, out int cols, out int rows)
        {
            if (constraint == Constraint.FixedColumnCount) { cols = Mathf.Max(1, constraintCount); rows = Mathf.CeilToInt(n / (float)cols); }
            else if (constraint == Constraint.FixedRowCount) { rows = Mathf.Max(1, constraintCount); cols = Mathf.CeilToInt(n / (float)rows); }
            else
            {
                float w = rectTransform.rect.width - padding.horizontal;
                cols = Mathf.Max(1, Mathf.FloorToInt((w + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                rows = Mathf.CeilToInt(n / (float)cols);
            }
            if (n > 0) cols = Mathf.Min(cols, n);
        }

        /// <summary>
        /// For the width, Unity reports constraintCount columns on a fixed column count even with
        /// fewer children, and on a flexible grid it prefers the ceiling of the square root of the
        /// child count. This stub instead uses Grid, which caps columns at the child count and fits
        /// a flexible grid to the current width. For example, 5 children in a flexible grid prefer
        /// 3 columns in Unity but as many as fit here.
        /// </summary>
        public override float GetPreferred(int axis)
        {
            int n = rectChildren.Count, cols, rows;
            Grid(n, out cols, out rows);
            if (axis == 0) return padding.horizontal + cols * cellSize.x + Mathf.Max(0, cols - 1) * spacing.x;
            return padding.vertical + rows * cellSize.y + Mathf.Max(0, rows - 1) * spacing.y;
        }

        public override void SetLayout()
        {
            List<RectTransform> kids = rectChildren;
            int cols, rows;
            Grid(kids.Count, out cols, out rows);
            float x0 = padding.left, y0 = padding.top;
            for (int i = 0; i < kids.Count; i++)
            {
                int col = startAxis == Axis.Horizontal ? i % cols : i / rows;
                int row = startAxis == Axis.Horizontal ? i / cols : i % rows;
                if (startCorner == Corner.UpperRight || startCorner == Corner.LowerRight) col = cols - 1 - col;
                if (startCorner == Corner.LowerLeft || startCorner == Corner.LowerRight) row = rows - 1 - row;
                Place(kids[i], 0, x0 + col * (cellSize.x + spacing.x), cellSize.x);
                Place(kids[i], 1, y0 + row * (cellSize.y + spacing.y), cellSize.y);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize }
        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    public static class LayoutRebuilder
    {
        // Lays out the rectangle and everything under it at once: sizes are measured bottom-up, then each
        // fitter sizes its rectangle and each layout group places its children, top-down.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            StandInUI.DriveCanvases(layoutRoot);
            Rebuild(layoutRoot);
        }


        private static void Rebuild(RectTransform rt)
        {
            if (!rt.gameObject.activeInHierarchy) return;
            ContentSizeFitter fit = StandInUI.Existing<ContentSizeFitter>(rt.gameObject);
            if (fit != null && fit.enabled)
            {
                if (fit.horizontalFit != ContentSizeFitter.FitMode.Unconstrained) SetSize(rt, 0, fit.horizontalFit == ContentSizeFitter.FitMode.MinSize ? Min(rt, 0) : Preferred(rt, 0));
                if (fit.verticalFit != ContentSizeFitter.FitMode.Unconstrained) SetSize(rt, 1, fit.verticalFit == ContentSizeFitter.FitMode.MinSize ? Min(rt, 1) : Preferred(rt, 1));
            }
            LayoutGroup g = StandInUI.Existing<LayoutGroup>(rt.gameObject);
            if (g != null && g.enabled) g.SetLayout();
            for (int i = 0; i < rt.childCount; i++)
            {
                RectTransform c = rt.GetChild(i) as RectTransform;
                if (c != null) Rebuild(c);
            }
        }

        internal static float Size(RectTransform rt, int axis) { return axis == 0 ? rt.rect.width : rt.rect.height; }

        /// <summary>
        /// Only an enabled LayoutElement with a non-negative minimum gives a minimum here. Unity
        /// also takes minimums from layout groups, so a MinSize fitter on a group gets zero in this
        /// stub unless a LayoutElement sets one.
        /// </summary>
        internal static float Min(RectTransform rt, int axis)
        {
            LayoutElement le = StandInUI.Existing<LayoutElement>(rt.gameObject);
            if (le != null && le.enabled && (axis == 0 ? le.minWidth : le.minHeight) >= 0f) return axis == 0 ? le.minWidth : le.minHeight;
            return 0f;
        }

        // The size an element asks for: its layout element, its layout group, its text or sprite.
        internal static float Preferred(RectTransform rt, int axis)
        {
            float p = 0f;
            LayoutGroup g = StandInUI.Existing<LayoutGroup>(rt.gameObject);
            Text t = StandInUI.Existing<Text>(rt.gameObject);
            Image img = StandInUI.Existing<Image>(rt.gameObject);
            // A sprite's preferred size here is its rect in pixels. Unity's Image divides it by
            // the sprite's pixels per unit over the canvas's reference pixels per unit, so the two
            // agree only when those are equal.
            if (g != null && g.enabled) p = g.GetPreferred(axis);
            else if (t != null && t.enabled) p = axis == 0 ? t.preferredWidth : t.preferredHeight;
            else if (img != null && img.enabled && img.overrideSprite != null) p = axis == 0 ? img.overrideSprite.rect.width : img.overrideSprite.rect.height;
            LayoutElement le = StandInUI.Existing<LayoutElement>(rt.gameObject);
            if (le != null && le.enabled)
            {
                float v = axis == 0 ? le.preferredWidth : le.preferredHeight;
                if (v >= 0f) p = v;
            }
            return Mathf.Max(p, Min(rt, axis));
        }

        private static void SetSize(RectTransform rt, int axis, float size)
        {
            RectTransform parent = rt.parent as RectTransform;
            Vector2 parentSize = parent != null ? parent.rect.size : Vector2.zero;
            Vector2 sd = rt.sizeDelta;
            if (axis == 0) sd.x = size - parentSize.x * (rt.anchorMax.x - rt.anchorMin.x);
            else sd.y = size - parentSize.y * (rt.anchorMax.y - rt.anchorMin.y);
            rt.sizeDelta = sd;
        }
    }
}
