/*
 * Returns through its outs the nearest active object under a screen point in the 3D view, together
 * with the point it was hit at. With no camera3D, or with no hit, the outs stay null and
 * Vector3.zero.
 */
using UnityEngine;

/// <summary>
/// 3D场景点选：从3D镜头穿过屏幕位置取最近的、镜头可见层上的碰撞物体
/// </summary>
public static class OnTap3DSelectGameObject
{
    public static void Get3DHitGameObject(Vector2 screenPos, out GameObject hitGObj, out Vector3 hitPoint)
    {
        hitGObj = null;
        hitPoint = Vector3.zero;
        Camera cam = GlobalObject.camera3D;
        if (cam == null)
        {
            return;
        }
        Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
        // RaycastAll returns hits in no set order, so the loop keeps the one with the smallest
        // distance. The far clip plane and culling mask limit hits to what camera3D can draw.
        RaycastHit[] hits = Physics.RaycastAll(ray, cam.farClipPlane, cam.cullingMask);
        float nearest = float.MaxValue;
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider == null || !hit.collider.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (hit.distance < nearest)
            {
                nearest = hit.distance;
                hitGObj = hit.collider.gameObject;
                hitPoint = hit.point;
            }
        }
    }
}
