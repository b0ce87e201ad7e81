/*
 * Applies edits made to a single door, window or wall opening, identified by its name: mirroring,
 * deletion, and a new size and floor margin. Each public method looks the name up in the door,
 * window and opening data and acts on the first match in that order. It then updates the 2D plan
 * object and the 3D object when they exist. Undo entries go to the 3D or 2D undo manager, chosen
 * by ShareMethods.is3D. Mirroring goes through GetFlipStatus, which turns a two-character status
 * into axis signs, and MirrorOverturnDoorOrWin, which applies them to a transform. Deletion and
 * resizing end by rebuilding the host wall's mesh through the CHouse3D component found in Start,
 * so they must not run before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
public class ChangeDoorWin : MonoBehaviour
{
    /// <summary>
    /// Scene component found by object name in Start; delete and resize call it to rebuild wall
    /// meshes, so it stays null until Start has run.
    /// </summary>
    private CHouse3D cHouse3D;

    /// <summary>
    /// Static handle set in Awake; if several instances exist, the one whose Awake ran last is
    /// kept.
    /// </summary>
    public static ChangeDoorWin changeDoorWin;
    void Awake()
    {
        changeDoorWin = this;
    }

    void Start()
    {
        // GameObject.Find searches active objects by name; if none is named "CHouse3D", the
        // GetComponent call throws.
        cHouse3D = GameObject.Find("CHouse3D").GetComponent<CHouse3D>();
    }

    /**
     * 质量镜像操作
     */
    public void mirror_DoorAndWindow(string MirrorType, string cName, bool isUndoOrRedo = false, bool isParam = false)
    {
        // Sets the mirror state of the named door, window or opening to MirrorType, a status such
        // as "10" read by GetFlipStatus. With isUndoOrRedo true no undo entry is recorded, so
        // replaying an undo step does not push a new one. With isParam true the wall and room
        // lookup below is skipped.
        ShareMethods.shareMethods.AddLogStrMessage("mirror_DoorAndWindow begin");
        //更改2D门窗对象状态
        RoomWallDoorDto room_wall_door = ShareMethods.searchDoorFromData(cName);
        // All three lookups run, but the branches below use a door first, then a window, then an
        // opening.
        RoomWallWindowDto room_wall_Window = ShareMethods.searchWindowFromData(cName);
        GameObject WinAndDoor2DGObj = ShareMethods.GetWinAndDoor2DGObj(cName);
        GameObject WinAndDoor3DGObj = ShareMethods.GetWinAndDoor3DGObj(cName);
        RoomWallHoleDto room_wall_Hole = ShareMethods.searchHoleFromData(cName);
        //增加撤销内容
        if (!isUndoOrRedo)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  11");
            if (ShareMethods.is3D)
                CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.MirrorDoorOrWin, null, null, null, room_wall_door, room_wall_Window, room_wall_Hole, null, null);
            else
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.MirrorDoorOrWin, null, null, null, null, room_wall_door, room_wall_Window, room_wall_Hole, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        }
        // Host wall id: the item's wallGUID, or its backWallGUID when wallGUID is null; it stays
        // empty when no item matches.
        string wallGuid = string.Empty;
        if (room_wall_door != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  2");
            if (room_wall_door.wallGUID != null)
            {
                wallGuid = room_wall_door.wallGUID;
            }
            else if (room_wall_door.backWallGUID != null)
            {
                wallGuid = room_wall_door.backWallGUID;
            }
        }
        else if (room_wall_Window != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  33");
            if (room_wall_Window.wallGUID != null)
            {
                wallGuid = room_wall_Window.wallGUID;
            }
            else if (room_wall_Window.backWallGUID != null)
            {
                wallGuid = room_wall_Window.backWallGUID;
            }
        }
        else if (room_wall_Hole != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  4");
            if (room_wall_Hole.wallGUID != null)
            {
                wallGuid = room_wall_Hole.wallGUID;
            }
            else if (room_wall_Hole.backWallGUID != null)
            {
                wallGuid = room_wall_Hole.backWallGUID;
            }
        }
        if (!isParam)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  5");
            ///处理镜像门窗墙面刷新问题
            RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wallGuid);
            RoomDto currentRoomDto = null;
            RoomDto belongRoomDto = null;
            ShareMethods.Get2DWallMeshInRoom(wallDto, out currentRoomDto, out belongRoomDto);

            bool isRoom = false;
            if (ShareMethods.is3D && ShareMethods.currentClickRoomGUID != null)
            {
                if (currentRoomDto != null && ShareMethods.currentClickRoomGUID.Contains(currentRoomDto.gUID))
                {
                    isRoom = true;
                }
            }
        }
        if (room_wall_door != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  6");
            // FlipStatus is stored only when a 2D object is found, while for doors the 3D object
            // is flipped whether or not the 2D object exists.
            if (WinAndDoor2DGObj != null)
            {
                room_wall_door.FlipStatus = MirrorType;
                MirrorOverturnDoorOrWin(MirrorType, WinAndDoor2DGObj, false);
            }
            if (WinAndDoor3DGObj != null)
            {
                MirrorOverturnDoorOrWin(MirrorType, WinAndDoor3DGObj, true);
            }
        }
        else if (room_wall_Window != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  7");
            if (WinAndDoor2DGObj != null)
            {
                room_wall_Window.FlipStatus = MirrorType;
                MirrorOverturnDoorOrWin(MirrorType, WinAndDoor2DGObj, false);

                // For windows and openings the 3D flip sits inside the 2D check, so when no 2D
                // object is found neither object changes.
                if (WinAndDoor3DGObj != null)
                {
                    MirrorOverturnDoorOrWin(MirrorType, WinAndDoor3DGObj, true);
                }
            }
        }
        else if (room_wall_Hole != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("mirror_DoorAndWindow  8");
            if (WinAndDoor2DGObj != null)
            {
                room_wall_Hole.FlipStatus = MirrorType;
                MirrorOverturnDoorOrWin(MirrorType, WinAndDoor2DGObj, false);

                if (WinAndDoor3DGObj != null)
                {
                    MirrorOverturnDoorOrWin(MirrorType, WinAndDoor3DGObj, true);
                }
            }
        }
        // Runs whether or not any item matched.
        DrawLineTo2D.current.refreshDoorWallSize();
        ShareMethods.shareMethods.AddLogStrMessage("mirror_DoorAndWindow end");
    }

    /**
     * 镜像操作
     */
    public void MirrorOverturnDoorOrWin(string MirrorValue, GameObject _Obj, bool is3D)
    {
        // Sets the signs of the object's scale rather than toggling them. The magnitudes are kept
        // through Mathf.Abs and multiplied by the signs from MirrorValue, so applying the same
        // value twice gives the same result.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturnDoorOrWin  start");
        int pmx = 1;
        int pmz = 1;
        GetFlipStatus(MirrorValue, out pmx, out pmz);
        // In the 2D plan the second flag acts on the y axis; in 3D it acts on z and y (height)
        // stays positive. Example: "01" gives pmx 1 and pmz -1, so a 2D scale of (2, 3, 1) becomes
        // (2, -3, 1), and the same value on a 3D scale of (2, 3, 1) gives (2, 3, -1).
        if (!is3D)//2D模式情况
        {
            _Obj.transform.localScale = new Vector3(Mathf.Abs(_Obj.transform.localScale.x) * pmx, Mathf.Abs(_Obj.transform.localScale.y) * pmz, Mathf.Abs(_Obj.transform.localScale.z));
        }
        else//3D模式情况
        {
            _Obj.transform.localScale = new Vector3(Mathf.Abs(_Obj.transform.localScale.x) * pmx, Mathf.Abs(_Obj.transform.localScale.y), Mathf.Abs(_Obj.transform.localScale.z) * pmz);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturnDoorOrWin  end");
    }
    /**
     * 镜像翻转状态量获取  FlipStatusColumn  FlipStatusRow  FlipStatusTop
     */
    public void GetFlipStatus(string curFlipStatus, out int pmx, out int pmz)
    {
        // The first character picks the x sign and the second the z sign, with 1 meaning negative:
        // "10" gives pmx -1 and pmz 1. Null, empty or any other string leaves both at 1, the same
        // as "00".
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetFlipStatus  start curFlipStatus=" + curFlipStatus);
        pmx = 1;
        pmz = 1;
        if (curFlipStatus == "01")//传入01
        {
            pmx = 1;
            pmz = -1;

        }
        else if (curFlipStatus == "00")//本身传入00或者为空的情况
        {
            pmx = 1;
            pmz = 1;
        }
        else if (curFlipStatus == "11")
        {
            pmx = -1;
            pmz = -1;
        }
        else if (curFlipStatus == "10")
        {
            pmx = -1;
            pmz = 1;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetFlipStatus  end");
    }

    /**
     * 删除门窗
     */
    public void delete_DoorAndWindow(string cName, bool IsRecordDelete = false)
    {
        // Removes the named door, window or opening: the data item is marked DeleteStatus 1 rather
        // than taken out of its list, the 2D object is hidden and the 3D object is destroyed. With
        // IsRecordDelete true an undo entry is recorded first, with the items passed before they
        // are marked.
        ShareMethods.shareMethods.AddLogStrMessage("delete_DoorAndWindow begin");
        RoomWallDoorDto room_wall_door = ShareMethods.searchDoorFromData(cName);
        RoomWallWindowDto room_wall_Window = ShareMethods.searchWindowFromData(cName);
        RoomWallHoleDto room_wall_Hole = ShareMethods.searchHoleFromData(cName);

        if (IsRecordDelete)
        {
            if (ShareMethods.is3D)
            {
                // In 3D the outer wall is refreshed before the entry is recorded, and the size
                // indicator is restored after it.
                cHouse3D.refreshOuterWall();
                CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.DeleteDoorOrWin, null, null, null, room_wall_door, room_wall_Window, room_wall_Hole, null, null);
                //恢复尺寸指示
                DrawWallSizeInfo.current.OnTapChooseEnd();
            }
            else
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(
                   UndoOrRedoType.DeleteDoorOrWin,
                   null,
                   null,
                   null,
                   null,
                   room_wall_door,
                   room_wall_Window,
                   room_wall_Hole,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null,
                   null
                   );
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("delete_DoorAndWindow  1");
        GameObject doorwindow2D = ShareMethods.GetWinAndDoor2DGObj(cName);
        GameObject doorwindow3D = ShareMethods.GetWinAndDoor3DGObj(cName);

        RoomWallDto WallDto = null;
        // A door only counts when its wallGUID is longer than 5 characters, or when wallGUID is
        // null and backWallGUID is set. Otherwise it falls through to the window and opening checks.
        if (room_wall_door != null && (room_wall_door.wallGUID != null ? room_wall_door.wallGUID.Length > 5 : room_wall_door.backWallGUID != null))
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("delete_DoorAndWindow  2");
            room_wall_door.DeleteStatus = 1;
            // Doors may fall back to backWallGUID for the host wall; windows and openings use only
            // wallGUID.
            WallDto = ShareMethods.GetWallDataByGUID(room_wall_door.wallGUID ?? room_wall_door.backWallGUID);
            ShareMethods.shareMethods.removeProToUsed(room_wall_door.doorProductID);
        }
        else if (room_wall_Window != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("delete_DoorAndWindow  3");
            // Windows also drop the default light tied to their gUID.
            ShareMethods.shareMethods.deleteDefaultLightByProGUID(room_wall_Window.gUID);
            room_wall_Window.DeleteStatus = 1;
            WallDto = ShareMethods.GetWallDataByGUID(room_wall_Window.wallGUID);
            ShareMethods.shareMethods.removeProToUsed(room_wall_Window.doorProductID);
        }
        else if (room_wall_Hole != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("delete_DoorAndWindow  4");
            room_wall_Hole.DeleteStatus = 1;
            WallDto = ShareMethods.GetWallDataByGUID(room_wall_Hole.wallGUID);
            ShareMethods.shareMethods.removeProToUsed(room_wall_Hole.doorProductID);
        }
        if (doorwindow2D != null)
        {
            // The 2D object is only deactivated, whereas the 3D object below is destroyed.
            doorwindow2D.SetActive(false);
        }
        if (doorwindow3D != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("delete_DoorAndWindow  5");
            // Before the 3D object is destroyed, furniture listed as overlapping the object that
            // getXNT returns is reset to outColor.
            GameObject xnt = CHouse3D_Drag.getXNT(doorwindow3D);
            if (xnt != null)
            {
                FurnitureInfo3D furnitureInfo3D = xnt.GetComponent<FurnitureInfo3D>();
                if (furnitureInfo3D != null && furnitureInfo3D.currentOverlapFurs != null)
                {
                    foreach (GameObject overlapObj3DFur in furnitureInfo3D.currentOverlapFurs)
                    {
                        if (overlapObj3DFur != null)
                        {
                            CHouse3D_Drag.setObjectColorWithChild(overlapObj3DFur, CHouse3D_Drag.outColor);
                        }
                    }
                }
            }

            // DestroyImmediate removes the object at once rather than at the end of the frame, so
            // it is gone before the wall mesh is rebuilt below.
            GameObject.DestroyImmediate(doorwindow3D);
        }
        // WallDto stays null when no item matched or the host wall was not found, and then the
        // rebuild is skipped.
        if (WallDto != null)
        {
            cHouse3D.CreateWinAndDoorWallMesh(WallDto);
        }

        DrawLineTo2D.current.OnDragMoveEnd();
        ShareMethods.shareMethods.AddLogStrMessage("delete_DoorAndWindow end");
    }

    /**
     * 更改门窗值
     */
    public void sure_doorAndWindow(Params paramsData, string cName)
    {
        // Applies the new dimensions and floor margin from paramsData to the named door, window or
        // opening and resizes its 2D and 3D objects. An undo entry is always recorded, before any
        // value changes.
        ShareMethods.shareMethods.AddLogStrMessage("sure_doorAndWindow begin");
        RoomWallDoorDto room_wall_door = ShareMethods.searchDoorFromData(cName);
        RoomWallWindowDto room_wall_Window = ShareMethods.searchWindowFromData(cName);
        RoomWallHoleDto room_wall_Hole = ShareMethods.searchHoleFromData(cName);

        GameObject WinAndDoor2DGObj = ShareMethods.GetWinAndDoor2DGObj(cName);
        GameObject WinAndDoor3DGObj = ShareMethods.GetWinAndDoor3DGObj(cName);
        RoomWallDto WallDto = null;

        List<string> list = new List<string>();
        double marginFloor = 0;
        //添加镜像处理
        int pmx = 1;
        int pmz = 1;
        //增加撤销内容
        if (ShareMethods.is3D)
            CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.ChangeDoorOrWin, null, null, null, room_wall_door, room_wall_Window, room_wall_Hole, null, null);
        else
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.ChangeDoorOrWin, null, null, null, null, room_wall_door, room_wall_Window, room_wall_Hole, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        ShareMethods.shareMethods.AddLogStrMessage("sure_doorAndWindow  1");
        //更改2D门窗对象大小
        string orinalSize = string.Empty;
        string realSize = string.Empty;
        string InstallTypeName = "门";
        if (room_wall_door != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("sure_doorAndWindow  2");
            // originalSize holds the base dimensions as '_'-separated fields. realSize is
            // rewritten only when there are exactly three, in the order width_length_height from
            // paramsData.
            string[] strArr = room_wall_door.originalSize.Split('_');
            list = new List<string>(strArr);

            GetFlipStatus(room_wall_door.FlipStatus, out pmx, out pmz);
            if (list.Count == 3)
            {
                room_wall_door.realSize = paramsData.width.ToString() + "_" + paramsData.length.ToString() + "_" + paramsData.height.ToString();
            }
            // paramsData.margin is divided by 10: a margin of 900 becomes a marginFloor of 90.
            room_wall_door.marginFloor = paramsData.margin / 10d;
            marginFloor = room_wall_door.marginFloor;
            WallDto = ShareMethods.GetWallDataByGUID(room_wall_door.wallGUID);
            // orinalSize holds the product id, which is later passed to fnGetProducts.
            orinalSize = room_wall_door.doorProductID;
            realSize = room_wall_door.realSize;
            InstallTypeName = room_wall_door.name;
        }
        else if (room_wall_Window != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("sure_doorAndWindow  3");
            string[] strArr = room_wall_Window.originalSize.Split('_');
            list = new List<string>(strArr);

            GetFlipStatus(room_wall_Window.FlipStatus, out pmx, out pmz);
            if (list.Count == 3)
            {
                room_wall_Window.realSize = paramsData.width.ToString() + "_" + paramsData.length.ToString() + "_" + paramsData.height.ToString();
            }
            room_wall_Window.marginFloor = paramsData.margin / 10d;
            marginFloor = room_wall_Window.marginFloor;
            WallDto = ShareMethods.GetWallDataByGUID(room_wall_Window.wallGUID);
            orinalSize = room_wall_Window.doorProductID;
            realSize = room_wall_Window.realSize;
            InstallTypeName = room_wall_Window.name;
        }
        else if (room_wall_Hole != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("sure_doorAndWindow  4");
            string[] strArr = room_wall_Hole.originalSize.Split('_');
            list = new List<string>(strArr);

            GetFlipStatus(room_wall_Hole.FlipStatus, out pmx, out pmz);
            if (list.Count == 3)
            {
                room_wall_Hole.realSize = paramsData.width.ToString() + "_" + paramsData.length.ToString() + "_" + paramsData.height.ToString();
            }
            room_wall_Hole.marginFloor = paramsData.margin / 10d;
            marginFloor = room_wall_Hole.marginFloor;
            WallDto = ShareMethods.GetWallDataByGUID(room_wall_Hole.wallGUID);
            orinalSize = room_wall_Hole.doorProductID;
            realSize = room_wall_Hole.realSize;
            InstallTypeName = room_wall_Hole.name;
        }
        // When no item matched, realSize is still the empty string, which splits into a single
        // field, so the sizing below is skipped.
        if (realSize != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("sure_doorAndWindow  5");
            string[] strArr = realSize.Split('_');
            if (strArr.Length == 3)
            {
                int width = 0; int.TryParse(strArr[0], out width);
                int length = 0; int.TryParse(strArr[1], out length);
                int height = 0; int.TryParse(strArr[2], out height);
                // oldHeight is parsed from the second field of originalSize; any field that fails
                // to parse becomes 0.
                int oldHeight; int.TryParse(list[1], out oldHeight);

                if (WinAndDoor2DGObj != null)
                {
                    //重新计算门窗位置，保证位置一致性.
                    Products currentDefaultProductData = CSencesController.Instance.fnGetProducts(orinalSize);

                    // The scale is captured before the image update, and these captured magnitudes
                    // decide the final 2D scale set after it.
                    Vector3 localScale = WinAndDoor2DGObj.transform.localScale;

                    
                    // Default placeholder objects get a category id from the item's name: "门" and
                    // "入户门" use HandleInDoor, "推拉门" uses 10000, "窗" uses Window, and any other
                    // name keeps HandleInDoor. All other objects use the category of the product
                    // looked up by id.
                    if (WinAndDoor2DGObj.CompareTag("2DDefaultDoorTag") || WinAndDoor2DGObj.CompareTag("2DDefaultWinTag") || WinAndDoor2DGObj.CompareTag("2DDefaultYaKouTag"))
                    {
                        int InstallTypeCategoryID = (int)ProductEnum.HandleInDoor;
                        if (InstallTypeName == "门" || InstallTypeName == "入户门")
                        {
                            InstallTypeCategoryID = (int)ProductEnum.HandleInDoor;
                        }
                        else if (InstallTypeName == "推拉门")
                        {
                            InstallTypeCategoryID = 10000;
                        }
                        else if (InstallTypeName == "窗")
                        {
                            InstallTypeCategoryID = (int)ProductEnum.Window;
                        }
                        DownloadAndCreateAssect.downloadAndCreateAssect.Set2DPlanDoorWindowHoleTopImage(WinAndDoor2DGObj, InstallTypeCategoryID, width, oldHeight);

                    }
                    else
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.Set2DPlanDoorWindowHoleTopImage(WinAndDoor2DGObj, currentDefaultProductData.CategoryID, width, oldHeight);
                    }
                    // The new y magnitude is taken from the captured z, z is set to 1, and the
                    // mirror signs are applied again.
                    WinAndDoor2DGObj.transform.localScale = new Vector3(Mathf.Abs(localScale.x) * pmx, Mathf.Abs(localScale.z) * pmz, 1);
                }

                if (WinAndDoor3DGObj != null)
                {
                    if (list.Count == 3)
                    {
                        // Each 3D axis is scaled by new size over original size. Example: with
                        // originalSize "900_240_2100", a new width of 800 gives an x scale of
                        // 800/900, about 0.889, times pmx. Height maps to y over the third field,
                        // and length to z over the second.
                        WinAndDoor3DGObj.transform.localScale = new Vector3(width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(list[0]) * pmx, height / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(list[2]), length / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(list[1]) * pmz);
                    }
                    // The floor margin sets the local height: marginFloor is divided by
                    // ShareMethods.exceptNum, while x and z are kept.
                    WinAndDoor3DGObj.transform.localPosition = new Vector3(WinAndDoor3DGObj.transform.localPosition.x, (float)marginFloor / ShareMethods.exceptNum, WinAndDoor3DGObj.transform.localPosition.z);


                }
            }

            if (WallDto != null)
            {
                cHouse3D.CreateWinAndDoorWallMesh(WallDto);
            }

        }

        DrawLineTo2D.current.refreshDoorWallSize();
        ShareMethods.shareMethods.AddLogStrMessage("sure_doorAndWindow end");
    }

}
