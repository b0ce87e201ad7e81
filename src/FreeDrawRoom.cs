/*
 * Tracks the two-click start of a free-drawn wall in the accurate drawing view, and can also build
 * a whole room from a list of corners. current is set in Awake, so the last instance to wake is
 * the one other code reaches. The first point gets a 2D marker under the accurate drawing parent,
 * while the second point only sets a flag and hides that marker. CreateRoomByPoints feeds corners
 * through the shared addRoomPoint path, closes the room if needed, ends drawing and aims the 3D
 * camera at the plan.
 */
using UnityEngine;
using System.Collections.Generic;
using GaiaDrawingEnginee;

/// <summary>
/// 精准绘制的自由画房间：第一、二点的标记与撤销记录，以及按默认户型的角点直接画出房间
/// </summary>
public class FreeDrawRoom : MonoBehaviour
{
    public static FreeDrawRoom current;

    [HideInInspector] public bool haveFirstPoint;
    [HideInInspector] public bool haveSecondPoint;
    /// <summary>第一点的标记（二维）</summary>
    [HideInInspector] public GameObject firstPointGObj;
    public GameObject firstPointPrefab;

    void Awake()
    {
        current = this;
    }

    /// <summary>
    /// 画下第一点（isFirst）或第二点：第一点放标记；isRecord 时记入二维撤销
    /// </summary>
    public void createFiretOrSecondPoint(Vector3 point, bool isFirst, bool isRecord)
    {
        if (isFirst)
        {
            // A new first point replaces any earlier marker, so at most one marker exists.
            if (firstPointGObj != null)
            {
                Destroy(firstPointGObj);
            }
            firstPointGObj = NGUITools.AddChild(AccurateDrawCreateGObj.current.accurateDraw2DParent, firstPointPrefab);
            firstPointGObj.name = "FreeDrawFirstPoint";
            // The marker keeps the point's x and y but always sits at depth -16, whatever point.z
            // is.
            firstPointGObj.transform.localPosition = new Vector3(point.x, point.y, -16);
            haveFirstPoint = true;
            haveSecondPoint = false;
            if (isRecord)
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertFreeDrawUndoAndRedo(UndoOrRedoType.FreeDrawAddFirstPoint, point, Vector3.zero, null);
            }
        }
        else
        {
            haveSecondPoint = true;
            if (isRecord)
            {
                // The undo entry stores the first point from the marker with z cleared. If the
                // marker is gone, the second point is recorded in both slots.
                Vector3 first = firstPointGObj != null ? firstPointGObj.transform.localPosition : point;
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertFreeDrawUndoAndRedo(UndoOrRedoType.FreeDrawAddSecondPoint, new Vector3(first.x, first.y, 0), point, null);
            }
            //连上墙后第一点由墙的端点显示
            if (firstPointGObj != null)
            {
                firstPointGObj.SetActive(false);
            }
        }
    }

    //房间闭合后清除自由画的状态
    public void clearFreeDrawPoints()
    {
        haveFirstPoint = false;
        haveSecondPoint = false;
        if (firstPointGObj != null)
        {
            Destroy(firstPointGObj);
        }
        firstPointGObj = null;
    }

    /// <summary>
    /// 按角点依次画房间，最后沿引擎建议的闭合路径闭合（默认户型只给出需要的角点）
    /// </summary>
    public void CreateRoomByPoints(List<Vector2> points)
    {
        // Fewer than two corners cannot form a wall, so nothing is drawn and the camera is left
        // alone.
        if (points == null || points.Count < 2)
        {
            return;
        }
        AccurateDrawCreateGObj gobj = AccurateDrawCreateGObj.current;
        foreach (Vector2 p in points)
        {
            // If the engine rejects a corner, the method stops here without ending the room or
            // moving the camera, leaving the partial room open.
            if (!AccurateDrawShareMathods.current.addRoomPoint(p))
            {
                return;
            }
        }
        GaiaRoom room = gobj.drawingEnginee.Result.CurrentRoom;
        if (room != null && !room.IsClosed)
        {
            // Only the first suggested closing path is used. Its GaiaPoint X and Z become the 2D x
            // and y, and the results of those addRoomPoint calls are not checked.
            List<List<GaiaPoint>> paths = gobj.drawingEnginee.GetSuggestionClosingPoints(room).SuggestionClosingPoints;
            if (paths.Count > 0)
            {
                foreach (GaiaPoint p in paths[0])
                {
                    AccurateDrawShareMathods.current.addRoomPoint(new Vector2(p.X, p.Z));
                }
            }
        }
        // Ending the room comes before the camera move, so the camera is aimed using the point
        // list as it stands after drawing ends.
        DrawRoomScript.drawRoomScript.EndDrawRoom();
        DrawRoomScript.drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList);
    }
}
