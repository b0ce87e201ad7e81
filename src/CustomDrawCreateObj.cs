/*
 * Shows and acts on the suggested closing paths while walls are drawn.
 * createSuggestionClisingPoints gives each path a button GUID, and drawPath reuses or creates the
 * button and one or two line children under ClosingButton2DParent, found by the names GUID,
 * GUID_line1 and GUID_line2. repaintSuggestionClosingPath recomputes the corner points and
 * redraws. clearSuggestionClosingPoints destroys the children and empties the list.
 * CreateClosingElectPath passes the corner and close points to DrawHouseImage as clicks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 动线画墙的闭合提示：每条建议闭合路径画虚线与一个闭合按钮（tag ClosingBtn，名称为 closeBtnGUID），
/// 点按钮时沿路径补墙闭合
/// </summary>
public class CustomDrawCreateObj : MonoBehaviour
{
    public static CustomDrawCreateObj instance;

    public GameObject ClosingButton2DParent;
    public GameObject closingBtnPrefab;
    public GameObject closingLinePrefab;

    void Awake()
    {
        // The most recent Awake wins the static instance.
        instance = this;
    }

    //平面（houseAnchor 本地）坐标到按钮父物体的本地坐标
    Vector3 toParentLocal(Vector2 plan, float z)
    {
        // Plan x/y in houseAnchor space goes through world space into the parent's space. The
        // given z then replaces the depth, so buttons (-20) and lines (-19) sit at fixed,
        // different depths.
        Vector3 world = GlobalObject.houseAnchor.transform.TransformPoint(new Vector3(plan.x, plan.y, 0));
        Vector3 local = ClosingButton2DParent.transform.InverseTransformPoint(world);
        return new Vector3(local.x, local.y, z);
    }

    public void createSuggestionClisingPoints(List<ClosePathDto> paths)
    {
        if (paths == null)
        {
            return;
        }
        foreach (ClosePathDto path in paths)
        {
            if (path == null || path.curPoint == null || path.closePoint == null)
            {
                continue;
            }
            if (string.IsNullOrEmpty(path.closeBtnGUID))
            {
                // The GUID is assigned once and kept on the path, so later redraws and clears find
                // the same children by name.
                path.closeBtnGUID = System.Guid.NewGuid().ToString();
            }
            drawPath(path);
        }
    }

    void drawPath(ClosePathDto path)
    {
        Vector2 from = path.curPoint.MyV2(), to = path.closePoint.MyV2();
        // Without a corner, the button sits halfway along the path: from (0,0) to (100,200) it
        // goes at (50,100).
        Vector2 btnPos = path.haveSuggestion ? path.suggestionPoint : (from + to) / 2;
        GameObject btn = child(path.closeBtnGUID, closingBtnPrefab);
        btn.tag = "ClosingBtn";
        btn.transform.localPosition = toParentLocal(btnPos, -20);
        // The collider is added only when missing, because the button may be a reused child.
        if (btn.GetComponent<BoxCollider>() == null)
        {
            btn.AddComponent<BoxCollider>().size = new Vector3(30, 30, 1);
        }
        // Cancels houseAnParent's x scale, falling back to 1 when the parent is missing or its
        // scale is 0. Example: a parent scale of 2 gives 0.5.
        float scale = DrawRoomScript.drawRoomScript.houseAnParent != null && DrawRoomScript.drawRoomScript.houseAnParent.localScale.x != 0 ? 1f / DrawRoomScript.drawRoomScript.houseAnParent.localScale.x : 1f;
        btn.transform.localScale = new Vector3(scale, scale, scale);
        if (path.haveSuggestion)
        {
            drawLine(path.closeBtnGUID + "_line1", from, path.suggestionPoint);
            drawLine(path.closeBtnGUID + "_line2", path.suggestionPoint, to);
        }
        else
        {
            // A straight path removes any second segment left over from an earlier drawing of this
            // path with a corner.
            drawLine(path.closeBtnGUID + "_line1", from, to);
            GameObject old = ShareMethods.GetSubGameObjectBySubName(ClosingButton2DParent, path.closeBtnGUID + "_line2");
            if (old != null)
            {
                Destroy(old);
            }
        }
    }

    GameObject child(string name, GameObject prefab)
    {
        GameObject go = ShareMethods.GetSubGameObjectBySubName(ClosingButton2DParent, name);
        if (go == null)
        {
            go = NGUITools.AddChild(ClosingButton2DParent, prefab);
            go.name = name;
        }
        return go;
    }

    void drawLine(string name, Vector2 a, Vector2 b)
    {
        GameObject line = child(name, closingLinePrefab);
        // The line is centred between its ends, rotated by atan2 of their difference, and sized to
        // the rounded length, at least 1 wide and 2 high. Example: ends (0,0) and (30,40) give
        // centre (15,20), about 53.13°, and width 50.
        Vector3 pa = toParentLocal(a, -19), pb = toParentLocal(b, -19);
        line.transform.localPosition = (pa + pb) / 2;
        line.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(pb.y - pa.y, pb.x - pa.x) * Mathf.Rad2Deg);
        UITexture tex = line.GetComponent<UITexture>() ?? line.AddComponent<UITexture>();
        tex.width = Mathf.Max(1, Mathf.RoundToInt(Vector2.Distance(pa, pb)));
        tex.height = 2;
    }

    public void clearSuggestionClosingPoints(List<ClosePathDto> paths)
    {
        if (paths != null)
        {
            foreach (ClosePathDto path in paths)
            {
                if (path == null || string.IsNullOrEmpty(path.closeBtnGUID))
                {
                    continue;
                }
                foreach (string n in new string[] { path.closeBtnGUID, path.closeBtnGUID + "_line1", path.closeBtnGUID + "_line2" })
                {
                    GameObject go = ShareMethods.GetSubGameObjectBySubName(ClosingButton2DParent, n);
                    if (go != null)
                    {
                        // DestroyImmediate rather than Destroy, which waits until the end of the
                        // frame, so a name lookup straight afterwards no longer finds the removed
                        // objects.
                        DestroyImmediate(go);
                    }
                }
            }
            // The caller's list is emptied as well, so the same list can be filled again.
            paths.Clear();
        }
    }

    //点移动后按新的点位重画提示（拐点随两端点移动）
    public void repaintSuggestionClosingPath(List<ClosePathDto> paths)
    {
        if (paths == null)
        {
            return;
        }
        foreach (ClosePathDto path in paths)
        {
            if (path == null || path.curPoint == null || path.closePoint == null || string.IsNullOrEmpty(path.closeBtnGUID))
            {
                continue;
            }
            if (path.haveSuggestion)
            {
                // With curNum 1 the corner is (close.x, cur.y), otherwise (cur.x, close.y): cur
                // (0,0) and close (300,400) give (300,0) or (0,400), an axis-aligned L either way.
                path.suggestionPoint = path.curNum == 1 ? new Vector2((float)path.closePoint.x, (float)path.curPoint.y) : new Vector2((float)path.curPoint.x, (float)path.closePoint.y);
            }
            drawPath(path);
        }
    }

    /// <summary>
    /// 沿提示路径补墙：经过拐点（如有）连到闭合点；isEndChain 时闭合后结束这一串画点
    /// </summary>
    public void CreateClosingElectPath(ClosePathDto path, bool isEndChain)
    {
        if (path == null || path.closePoint == null)
        {
            return;
        }
        if (path.haveSuggestion)
        {
            // The corner is clicked first, so the walls run from cur to the corner and then to the
            // close point.
            DrawHouseImage.current.ClickedCreatePoint(path.suggestionPoint, false);
        }
        DrawHouseImage.current.ClickedCreatePoint(path.closePoint.MyV2(), false);
        if (isEndChain)
        {
            // Clearing both last-point references stops the next click from extending this chain.
            DrawRoomScript.drawRoomScript._lastPoint = null;
            DORBERIX.DrawRoom.ClearLastPoint();
        }
    }
}
