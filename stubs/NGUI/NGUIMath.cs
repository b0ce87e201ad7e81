// Stand-in for NGUI's NGUIMath: world-space bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// The world-space box around the corners of every enabled widget on trans and its active children.
    /// With no widget the bounds are empty at trans.position.
    /// </summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in widgets)
        {
            if (w == null || !w.enabled) continue;
            for (int c = 0; c < 4; c++)
            {
                Vector3 p = w.transform.TransformPoint(w.LocalCorner(c % 2, c / 2));
                if (!any)
                {
                    min = p;
                    max = p;
                    any = true;
                }
                else
                {
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
            }
        }
        if (!any) return new Bounds(trans.position, Vector3.zero);
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
