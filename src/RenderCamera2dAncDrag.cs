/*
 * Starting a drag calls fnCancelDragEnabled_False, and ending it calls fnCancelDragEnabled_True.
 * While dragging, the marker moves within littleScale around the image centre. Its position is
 * then mapped through the 2D camera and the house anchor onto the plan, and the 3D camera target
 * is moved there at its own height.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 渲染面板2D户型图上的镜头标记：拖动标记，3D镜头目标跟着移到户型图上对应的位置（CalV3ToV2 的反算）
/// </summary>
public class RenderCamera2dAncDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform rect;

    public void OnBeginDrag(PointerEventData eventData)
    {
        CUserInterface.userInterface.fnCancelDragEnabled_False();
    }

    public void OnDrag(PointerEventData eventData)
    {
        RenderImagePanel panel = UIBaseManger.GetWindow<RenderImagePanel>();
        if (rect == null || panel == null || panel.CameraCtrl == null || panel.CameraCtrl.imageTrans == null)
        {
            return;
        }
        Vector2 size = panel.CameraCtrl.imageTrans.sizeDelta;
        Vector2 little = panel.CameraCtrl.littleScale;
        Vector2 pos = rect.anchoredPosition + eventData.delta;
        // The bound is half of littleScale each way: 640×360 allows x from -320 to 320.
        pos = new Vector2(Mathf.Clamp(pos.x, -little.x / 2, little.x / 2), Mathf.Clamp(pos.y, -little.y / 2, little.y / 2));
        rect.anchoredPosition = pos;
        if (panel.Show2DCamera == null || panel.Camera3dTBorbit == null || panel.Camera3dTBorbit.target == null || size.x == 0)
        {
            return;
        }
        // 户型图上的点 -> 2D镜头屏幕点 -> 户型锚点平面坐标 -> 3D坐标（平面 y 为3D的 z）
        Vector2 screen = (pos + size / 2) * (1920 / size.x);
        Vector3 world = panel.Show2DCamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
        Vector3 plan = GlobalObject.houseAnchor.transform.InverseTransformPoint(world) / ShareMethods.exceptNum;
        Transform target = panel.Camera3dTBorbit.target;
        // The target keeps its height; the plan's y becomes the 3D z.
        target.position = new Vector3(plan.x, target.position.y, plan.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CUserInterface.userInterface.fnCancelDragEnabled_True();
    }
}
