/*
 * Static steps for entering 3D, called by whatever switches views. Go3DSetDefault hands cameras,
 * scripts and gestures from 2D to 3D. Go3DCreateWall builds a 3D wall from each wall record, and
 * Go3DCreateBoDaXian calls createCurrentRoomBoDaXian for each room. Go3DSetDefault empties
 * willDownloadedShiPin, which Go3DSetShiPinHeight reads, so heights are refreshed only for entries
 * added after that call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 进入三维时的公共步骤：切换到三维场景、按墙数据创建三维墙、创建包脚线、刷新饰品高度
/// </summary>
public static class Go3DScript
{
    /// <summary>
    /// 三维场景的默认设置：离开二维（相机、脚本、手势交给三维），关联房间（isRelationRoom）只跟随主房间，不再切换
    /// </summary>
    public static void Go3DSetDefault(bool isRelationRoom)
    {
        ShareMethods.shareMethods.AddLogStrMessage("Go3DSetDefault isRelationRoom = " + isRelationRoom, false);
        // A related room only logs and returns; no camera, script or gesture state is touched.
        if (isRelationRoom)
        {
            return;
        }
        DrawRoomScript drawRoom = DrawRoomScript.drawRoomScript;
        DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram = true;
        CSencesController.Instance.fnUserClickMapGoto3D();
        GlobalObject.camera3D.gameObject.SetActive(true);
        CHouse2D_API.close2DScript();
        ShareMethods.open3DScript();
        ShareMethods.is3D = true;
        drawRoom.EndDrawRoom();
        drawRoom.EndRectDrawRoom();
        drawRoom.RemoveFollowMouseGObjAndLine();
        // The 2D camera now renders off-screen and is disabled, while a null target sends the 3D
        // camera's output to the screen.
        GlobalObject.camera2D.targetTexture = GlobalObject.newRenderTexture2D;
        GlobalObject.camera2D.GetComponent<Camera>().enabled = false;
        GlobalObject.cameraRoam.SetActive(true);
        GlobalObject.camera3D.targetTexture = null;
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
        GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        CHouse3D.cHouse3D.CancelDragEnabled_True();
        // Clearing here drops any ornament recorded earlier, so they get no height refresh.
        ShareMethods.shareMethods.willDownloadedShiPin.Clear();
        //二维手势关闭，三维手势打开
        SetGestures(drawRoom.gameObject, false);
        SetGestures(drawRoom.cHouse3D.gameObject, true);
    }

    /// <summary>
    /// Only components on the object itself are switched, not on its children; enabled tap
    /// recognizers also get a 0.3 s limit between taps.
    /// </summary>
    static void SetGestures(GameObject go, bool isOpen)
    {
        foreach (DragRecognizer r in go.GetComponents<DragRecognizer>())
        {
            r.enabled = isOpen;
        }
        foreach (TapRecognizer r in go.GetComponents<TapRecognizer>())
        {
            r.enabled = isOpen;
            if (isOpen)
            {
                r.MaxDelayBetweenTaps = 0.3f;
            }
        }
        foreach (LongPressRecognizer r in go.GetComponents<LongPressRecognizer>())
        {
            r.enabled = isOpen;
        }
        foreach (PinchRecognizer r in go.GetComponents<PinchRecognizer>())
        {
            r.enabled = isOpen;
        }
    }

    /// <summary>
    /// 按墙数据创建三维墙（墙的轮廓与二维一致）
    /// </summary>
    public static void Go3DCreateWall(List<RoomWallDto> walls)
    {
        if (walls == null)
        {
            return;
        }
        foreach (RoomWallDto wall in walls)
        {
            // Null walls and deleted walls (DeleteStatus 1) are skipped.
            if (wall == null || wall.DeleteStatus == 1)
            {
                continue;
            }
            DefaultWallTexSize(wall);
            List<Vector2> beginUv, endUv;
            RoomPointDto beginP, endP;
            List<Vector2> v2 = ShareMethods.GetWallVertexs(wall, out beginUv, out endUv, out beginP, out endP);
            // A wall whose outline yields no vertices gets no 3D mesh.
            if (v2.Count > 0)
            {
                CHouse3D.cHouse3D.Create3DWall(wall, v2, beginUv, endUv, false);
            }
        }
    }

    /// <summary>
    /// 还没贴过图的墙面按 1 米见方铺
    /// </summary>
    public static void DefaultWallTexSize(RoomWallDto wall)
    {
        // Both faces, A and B, are checked: an empty TexSize becomes "1000_1000", and a face
        // already sized keeps its value.
        foreach (MyTextureDto tex in new MyTextureDto[] { wall.WallMeshATex, wall.WallMeshBTex })
        {
            if (string.IsNullOrEmpty(tex.TexSize))
            {
                tex.TexSize = "1000_1000";
            }
        }
    }

    public static void Go3DCreateBoDaXian(List<RoomDto> rooms)
    {
        if (rooms == null)
        {
            return;
        }
        foreach (RoomDto room in rooms)
        {
            // Null rooms and deleted rooms (DeleteStatus 1) are skipped.
            if (room != null && room.DeleteStatus != 1)
            {
                DrawRoomScript.drawRoomScript.createCurrentRoomBoDaXian(room, true, true);
            }
        }
    }

    //产品下载完成前记下的饰品，进入三维后刷新高度
    public static void Go3DSetShiPinHeight()
    {
        Dictionary<string, Products> shiPins = ShareMethods.shareMethods.willDownloadedShiPin;
        if (shiPins == null || shiPins.Count == 0)
        {
            return;
        }
        // The keys are copied first, so the loop does not enumerate the dictionary itself; a
        // change to it during the call would otherwise throw.
        foreach (string guid in new List<string>(shiPins.Keys))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.setShiPinHeightOrBedding(shiPins[guid], guid);
        }
    }
}
