/*
 * Centres the 3D orbit camera on the bounding box of a plan's points and pulls it back so the
 * whole box fits in view. SetCameraTargetPosition scans the points, skipping null and deleted
 * ones, and converts the plan box to 3D units with ShareMethods.exceptNum, with plan y becoming 3D
 * z. It moves the orbit's target there, or GlobalObject.camera3DTarget when the orbit has no
 * target. It then sets the orbit's ideal distance, yaw and pitch and resets panning.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 进入3D时摆正镜头：镜头目标放到户型（或房间）包围盒中心，俯视角下拉远到整个户型都在视野内
/// </summary>
public class CHouse3D_Set3DCameraTarget : MonoBehaviour
{
    // 摆正后的俯视角
    private const float DefaultPitch = 60f;

    /// <param name="points">户型或房间的点（平面坐标，单位与墙点相同）</param>
    /// <param name="houseHeight">层高，毫米</param>
    public void SetCameraTargetPosition(List<RoomPointDto> points, float houseHeight = 2800f)
    {
        ShareMethods.shareMethods.AddLogStrMessage("SetCameraTargetPosition start", false);
        if (points == null || GlobalObject.camera3D == null)
        {
            return;
        }
        // hasPoint seeds the min and max from the first usable point, so the initial zeros never
        // end up inside the box.
        bool hasPoint = false;
        float xMin = 0, xMax = 0, yMin = 0, yMax = 0;
        foreach (RoomPointDto p in points)
        {
            // Points with DeleteStatus 1 count as removed and do not widen the box.
            if (p == null || p.DeleteStatus == 1)
            {
                continue;
            }
            if (!hasPoint)
            {
                xMin = xMax = (float)p.x;
                yMin = yMax = (float)p.y;
                hasPoint = true;
                continue;
            }
            xMin = Mathf.Min(xMin, (float)p.x);
            xMax = Mathf.Max(xMax, (float)p.x);
            yMin = Mathf.Min(yMin, (float)p.y);
            yMax = Mathf.Max(yMax, (float)p.y);
        }
        // If every point is null or deleted, the camera is left as it was and the end log line is
        // not written.
        if (!hasPoint)
        {
            return;
        }
        // 平面坐标除以 exceptNum 为3D坐标，平面 y 对应3D的 z；层高由毫米换算
        float height = houseHeight / ShareMethods.exceptNum / ShareMethods.furnitureScale;
        Vector3 center = new Vector3((xMin + xMax) / 2f / ShareMethods.exceptNum, height / 2f, (yMin + yMax) / 2f / ShareMethods.exceptNum);
        Vector3 size = new Vector3((xMax - xMin) / ShareMethods.exceptNum, height, (yMax - yMin) / ShareMethods.exceptNum);

        TBOrbit orbit = GlobalObject.camera3D.GetComponent<TBOrbit>();
        Transform target = orbit != null && orbit.target != null ? orbit.target : (GlobalObject.camera3DTarget != null ? GlobalObject.camera3DTarget.transform : null);
        if (target != null)
        {
            target.position = center;
        }
        if (orbit != null)
        {
            // 包围盒外接球正好落在视野里的距离
            float radius = Mathf.Max(size.magnitude / 2f, 0.5f);
            float halfFov = Mathf.Max(GlobalObject.camera3D.fieldOfView, 1f) / 2f * Mathf.Deg2Rad;
            orbit.IdealDistance = radius / Mathf.Sin(halfFov);
            // Yaw 0 and pitch DefaultPitch always view the plan from the same side, whatever angle
            // the camera had before.
            orbit.IdealYaw = 0f;
            orbit.IdealPitch = DefaultPitch;
            orbit.ResetPanning();
        }
        ShareMethods.shareMethods.AddLogStrMessage("SetCameraTargetPosition end", false);
    }
}
