/*
 * Edits the floor plan: wall thickness, wall and point deletion, wall splitting, small nudges of
 * walls and points, the length, thickness and angle of the wall being drawn, and a room's name,
 * style and height. Most edits look up a data record by the GameObject's name used as a GUID,
 * record an undo entry, then apply the change. Removed records get DeleteStatus = 1 and their
 * GameObjects are hidden with SetActive(false), not destroyed. The affected walls then go to
 * DrawHouseImage.current.ReloadAllWall to be rebuilt. Split and point deletion change the Athena
 * layout first, then rebuild room DTOs from it before reloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
public partial class DrawRoomScript : MonoBehaviour {

    /// <summary>
    /// 改变墙的厚度
    /// </summary>
    /// <param name="value">厚度</param>
    /// <param name="isInsertUndoAndRedo"></param>
    public void ChangeWallThickness(float value, bool isInsertUndoAndRedo)
    {
        // With no selected wall, nothing is recorded or rebuilt.
        if (currentChooseWall == null) return;
        RoomWallDto _wall = ShareMethods.GetWallDataByGUID(currentChooseWall.name);
        // The undo entry is inserted before the thickness is written, and it is handed the wall
        // record itself.
        if (isInsertUndoAndRedo)
        {
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.ChangeThickness, null, _wall
            , null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);

        }
        // Thickness is written only when the current value is strictly between 0 and 500. The
        // reload below still runs when this is skipped.
        if (_wall != null && _wall.thickness > 0 && _wall.thickness < 500)
        {
            // The input is divided by 10: a value of 240 gives a thickness of 24.
            _wall.thickness = value / 10f;
        }
        // Only this one wall is passed to ReloadAllWall for rebuilding.
        List<RoomWallDto> doorWallDtos = new List<RoomWallDto>();
        doorWallDtos.Add(_wall);
        DrawHouseImage.current.ReloadAllWall(true, true, doorWallDtos);

    }
    /// <summary>
    /// 刪除墻
    /// </summary>
    /// <param name="deleteWall"></param> 刪除墻的gameobject,reloadAllWall是否刷新墻體，用戶剪切墻功能
    public void DeleteWall(GameObject deleteWall, bool isInsertUndoAndRedo = true, bool reloadAllWall = true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall start");
        // A null object ends the call here, after only the start log and before any selection or
        // drawing state is touched.
        if (deleteWall == null) return;

        // Wall relation state in WallCenterLineDrawScript is cleared before any data is changed.
        WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
        // This collects the deleted wall plus every live wall that shares either of its endpoints.
        // It is the exact set handed to ReloadAllWall at the end.
        List<RoomWallDto> update3DWalls = new List<RoomWallDto>();

        ShareMethods.shareMethods.AddLogStrMessage("DeleteWall 删除墙面 start deleteWall.name= " + deleteWall.name);

        //重置DrawRoomScript里面参数，为绘制新的闭合图队列做准备
        isDrawRoom = false;
        // Clears the stored origin point together with isDrawRoom, so the next drawing starts from
        // scratch.
        if (gaOrigenPoint != null)
        {
            gaOrigenPoint = null;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall 1");

        //点和墙相关数据的获取
        RoomWallDto currentWall = ShareMethods.GetWallDataByGUID(deleteWall.name);


        // If no wall record matches the object's name, the data is left as it is. Selection is
        // still cleared, and the reload runs with an empty list.
        if (currentWall != null)
        {

            update3DWalls.Add(currentWall);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall 2");

            // The snapshot is the whole layout JSON, taken before any point or wall is removed, so
            // it holds the layout as it was before this deletion.
            if (isInsertUndoAndRedo)
            {
                String currentJson = DrawHouseV2SenseController.Instance.AthenaJsonStr;
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.DeleteWall
                       , null, null, currentJson, null);
            }
            RoomPointDto point_begin = null;
            RoomPointDto point_end = null;

            //删除墙
            ShareMethods.GetWallBeginAndEndPoint(currentWall, out point_begin, out point_end);
            // Neighbouring walls are gathered from both endpoints, skipping null and deleted ones.
            // The Contains check keeps each wall in the list only once, including the deleted wall
            // already added.
            if (point_begin != null)
            {
                List<RoomWallDto> relationWall = ShareMethods.GetPointAllRelationWalls(point_begin);
                foreach (RoomWallDto wall in relationWall)
                {
                    if (wall == null || wall.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (!update3DWalls.Contains(wall))
                    {
                        update3DWalls.Add(wall);
                    }
                }
            }
            if (point_end != null)
            {
                List<RoomWallDto> relationWall = ShareMethods.GetPointAllRelationWalls(point_end);
                foreach (RoomWallDto wall in relationWall)
                {
                    if (wall == null || wall.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (!update3DWalls.Contains(wall))
                    {
                        update3DWalls.Add(wall);
                    }
                }
            }


            List<RoomPointDto> obtainPointOneWalls = null;
            List<RoomPointDto> obtainPointTwoWalls = null;

            // Each out list is filled for one endpoint. Its Count decides below whether that
            // endpoint goes away with the wall.
            ShareMethods.GetDragPointObtainOtherPoint(point_begin, out obtainPointOneWalls);

            ShareMethods.GetDragPointObtainOtherPoint(point_end, out obtainPointTwoWalls);

            // An endpoint whose list holds exactly one entry is hidden, marked deleted and removed
            // from the Athena points. Only this begin-point branch also clears _lastPoint and
            // DORBERIX.DrawRoom's last point.
            if (obtainPointOneWalls.Count == 1)
            {
                GameObject pointGObj1 = ShareMethods.GetPointGObj(point_begin);
                if (pointGObj1 != null)
                {
                    pointGObj1.SetActive(false);
                }
                point_begin.DeleteStatus = 1;
                _lastPoint = null;
                DORBERIX.DrawRoom.ClearLastPoint();
                AthenaPoint athPoint1 = AthenaPoint.getAthenaPointByGUID(point_begin.gUID);
                if (athPoint1 != null)
                {
                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Remove(athPoint1);
                }
            }
            if (obtainPointTwoWalls.Count == 1)
            {
                GameObject pointGObj2 = ShareMethods.GetPointGObj(point_end);
                if (pointGObj2 != null)
                {
                    pointGObj2.SetActive(false);
                }
                point_end.DeleteStatus = 1;
                AthenaPoint athPoint2 = AthenaPoint.getAthenaPointByGUID(point_end.gUID);
                if (athPoint2 != null)
                {
                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Remove(athPoint2);
                }
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall 3");

            // The wall is hidden, flagged and removed from the Athena walls in that order, and
            // only then are the items attached to it removed.
            GameObject deleWall = ShareMethods.GetWallGObj(currentWall);
            if (deleWall != null)
            {
                deleWall.SetActive(false);
            }

            currentWall.DeleteStatus = 1;
            AthenaWall athWall = AthenaWall.GetAthenaWallByGUID(currentWall.gUID);
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Remove(athWall);

            ShareMethods.shareMethods.AddLogStrMessage("DeleteWall 删除墙面 隐藏完");


            deleteOnTheWallObj(currentWall);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall 6");

            // The selection marker is parked far off-screen at x = 100000, which keeps it out of
            // view.
            GlobalObject.wallChooseState.transform.localPosition = new Vector3(100000, 0, 0);
        }

        ShareMethods.shareMethods.AddLogStrMessage("DeleteWall end");

        // Selection is dropped on every path past the null check, whether or not a record was
        // found.
        currentChooseWall = null;
        // When reloadAllWall is false, nothing is rebuilt here and the collected list is
        // discarded, so the caller has to trigger a reload.
        if (reloadAllWall)
        {
            DrawHouseImage.current.ReloadAllWall(true, true, update3DWalls);

        }

        ShareMethods.shareMethods.AddLogStrMessage("DeleteWall end 222222");

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall end");
        setDrawWallHelpMessage();
    }

    /// <summary>
    /// Flags and hides everything attached to the given wall: products, custom wall images,
    /// skirting and top lines on both sides, and waist lines. Records stay in their lists with a
    /// deleted flag or state.
    /// </summary>
    void deleteOnTheWallObj(RoomWallDto _wall)
    {

        //产品删除
        foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (pro.wallGUID != null)
            {
                // This is a substring match, so a wallGUID string that holds this wall's GUID
                // anywhere inside it counts as attached.
                if (pro.wallGUID.Contains(_wall.gUID))
                {
                    pro.DeleteStatus = 1;
                    // The 3D object is looked up under the product GUID with a "_3D" suffix.
                    GameObject pro_3d = ShareMethods.GetProduct3DGObj(pro.gUID + "_3D");
                    if (pro_3d != null)
                    {
                        pro_3d.SetActive(false);
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall 4");

        //照片墙
        foreach (HouseUsedCustomImage wallImg in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            // State 1 marks an image that is already removed, so it is skipped.
            if (wallImg.State == 1)
                continue;
            if (wallImg.WallGUID == _wall.gUID)
            {
                wallImg.State = 1;
                // Only centred (JuZhong) images have a scene object to hide. Other image types
                // just get State = 1.
                if (wallImg.ShowType == CustomImageType.JuZhong)
                {
                    // GameObject.Find only returns active objects, so an image object that is
                    // already hidden is not found and stays as it is.
                    if (GameObject.Find(wallImg.gUID) != null)
                    {
                        GameObject _3dImgObj = GameObject.Find(wallImg.gUID);
                        if (_3dImgObj != null)
                        {
                            _3dImgObj.SetActive(false);
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("DeleteWall 删除墙面 照片墙");

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteWall 5");

        GameObject tiBottomLine_v2 = null;
        GameObject dingLine_v2 = null;
        // Side "a" is handled first and then side "b". The same two out variables are reused for
        // both sides.
        ShareMethods.GetWallTiJiaoXianAndDingXian(_wall.gUID, "a", out tiBottomLine_v2, out dingLine_v2);
        if (tiBottomLine_v2 != null)
        {
            tiBottomLine_v2.SetActive(false);
        }
        if (dingLine_v2 != null)
        {
            dingLine_v2.SetActive(false);
        }
        ShareMethods.GetWallTiJiaoXianAndDingXian(_wall.gUID, "b", out tiBottomLine_v2, out dingLine_v2);

        if (tiBottomLine_v2 != null)
        {
            tiBottomLine_v2.SetActive(false);
        }
        if (dingLine_v2 != null)
        {
            dingLine_v2.SetActive(false);
        }
        ShareMethods.shareMethods.AddLogStrMessage("DeleteWall 删除墙面 踢脚线顶线");

        //腰线删除
        if (_wall.YaoXianList != null && _wall.YaoXianList.Count > 0)
        {
            foreach (YaoXianDto yaoxian in _wall.YaoXianList)
            {
                yaoxian.DeleteStatus = 1;
                RoomWallDto relationWall = ShareMethods.GetWallDataByGUID(yaoxian.WallGUID);
                GameObject yaoxian_3D = ShareMethods.GetProduct3DGObj(yaoxian.GUID);
                GameObject tex_3D = ShareMethods.GetProduct3DGObj(yaoxian.WallTex.GUID);
                if (yaoxian_3D != null)
                {
                    yaoxian_3D.SetActive(false);
                }

                if (tex_3D != null)
                {
                    tex_3D.SetActive(false);
                }

            }
        }
    }


    /// <summary>
    /// isFineTuningWallAndPoint picks wall mode or point mode. The change type string is passed
    /// through unchanged to DragPoingOrWall.
    /// </summary>
    public void OnClickFineTuning(string changetype)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnClickFineTuning start");
        if (isFineTuningWallAndPoint)
        {
            FineTuningWall(currentChooseWall, changetype);
        }
        else
        {
            FineTuningPoint(currentChoosePoint, changetype);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnClickFineTuning end");
    }

    /// <summary>
    /// Records a MoveWall snapshot of the layout JSON, then starts a drag on the wall at a zero
    /// position with the flag set to true, and applies one step. Unlike FineTuningPoint, it calls
    /// no OnDragEnd here.
    /// </summary>
    public void FineTuningWall(GameObject fineTuningWall, string fineTuningType)
    {
        if (fineTuningWall != null)
        {
            String currentJson = DrawHouseV2SenseController.Instance.AthenaJsonStr;
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.MoveWall
                   , null, null, currentJson, null);
            DragPoingOrWall.current.OnDragBeing(fineTuningWall, new Vector2(), true);
            DragPoingOrWall.current.MoveFineTuningWall(fineTuningType);
        }
    }

    /// <summary>
    /// Runs a complete begin, move and end drag sequence with zero positions. No undo entry is
    /// inserted in this method.
    /// </summary>
    public void FineTuningPoint(GameObject fineTuningPoint, string fineTuningType)
    {
        if (fineTuningPoint != null)
        {
            DragPoingOrWall.current.OnDragBeing(fineTuningPoint, new Vector2(), true);
            DragPoingOrWall.current.MoveFineTuningPoint(fineTuningType);
            DragPoingOrWall.current.OnDragEnd(new Vector2(), true);
        }
    }

    #region ========墙体分割也可以代表墙面裁剪==========================================================
    /// <summary>
    /// Retires a wall record: hides its 2D object, deletes each waist line through
    /// DownloadAndCreateAssect, flags the wall, flags and hides attached products, and hides the
    /// skirting and top lines on both sides. It records no undo entry and does no reload.
    /// </summary>
    public void SplitDeleteWall(RoomWallDto _wall)
    {
        ShareMethods.shareMethods.AddLogStrMessage("SplitDeleteWall begin ");

        GameObject _2dWall = ShareMethods.GetWallGObj(_wall);
        if (_2dWall != null)
        {
            _2dWall.SetActive(false);
        }

        foreach (YaoXianDto item in _wall.YaoXianList)
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(item, true);
        }

        _wall.DeleteStatus = 1;


        ShareMethods.shareMethods.AddLogStrMessage("SplitDeleteWall del gua jian ");

        foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (item.wallGUID != null)
            {
                if (item.wallGUID.Contains(_wall.gUID))
                {
                    if (item == null)
                        continue;
                    item.DeleteStatus = 1;
                    // Here the 3D product object is looked up under the bare GUID, with no "_3D"
                    // suffix.
                    GameObject item3DObj = ShareMethods.GetProduct3DGObj(item.gUID);
                    if (item3DObj != null)
                    {
                        item3DObj.SetActive(false);
                    }
                }
            }
        }


        ShareMethods.shareMethods.AddLogStrMessage("SplitDeleteWall del gua jian end");


        ShareMethods.shareMethods.AddLogStrMessage("SplitDeleteWall del ti jiao xian ding xian");

        GameObject tiBottomLine_v2 = null;
        GameObject dingLine_v2 = null;
        ShareMethods.GetWallTiJiaoXianAndDingXian(_wall.gUID, "a", out tiBottomLine_v2, out dingLine_v2);
        if (tiBottomLine_v2 != null)
        {
            tiBottomLine_v2.SetActive(false);
        }
        if (dingLine_v2 != null)
        {
            dingLine_v2.SetActive(false);
        }
        ShareMethods.GetWallTiJiaoXianAndDingXian(_wall.gUID, "b", out tiBottomLine_v2, out dingLine_v2);

        if (tiBottomLine_v2 != null)
        {
            tiBottomLine_v2.SetActive(false);
        }
        if (dingLine_v2 != null)
        {
            dingLine_v2.SetActive(false);
        }
        ShareMethods.shareMethods.AddLogStrMessage("SplitDeleteWall del ti jiao xian ding xian end");
    }

    /// <summary>
    /// 墙面裁剪
    /// </summary>
    /// <param name="splitWall"></param>
    public void SplitWall(GameObject splitWall)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SplitWall start");
        if (splitWall == null) return;
        // Clears the selected-wall relation status for this wall, with mode 0, before the split is
        // attempted.
        WallCenterLineDrawScript.current.clearSelectWallRelationWallStatus(splitWall, 0);


        AthenaWall _wall = AthenaWall.GetAthenaWallByGUID(splitWall.name);


        if (_wall != null)
        {
            // The JSON is read before SplitWall changes the model, but it is recorded only after a
            // split succeeds. A failed split leaves no undo entry.
            string athJson = DrawHouseV2SenseController.Instance.AthenaJsonStr;
            List<string> newWalls;
            AthenaPoint atHPoint = null;
            // On success, newWalls holds the GUIDs of the resulting walls and atHPoint is the new
            // split point.
            if (_wall.SplitWall( out newWalls,out atHPoint))
            {
                // Attached objects belong to the original wall, so they are cleared using its GUID
                // before the room DTOs are rebuilt.
                deleteOnTheWallObj(ShareMethods.GetWallDataByGUID(_wall.GUID));


                // Room DTOs are regenerated from the Athena model, and then DeleteObj runs, before
                // any wall is reloaded.
                DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
                DrawHouseV2SenseController.Instance.DeleteObj();

                List<RoomWallDto> update3DWalls = new List<RoomWallDto>();
                foreach (string guid in newWalls)
                {
                    // The lookup that includes deleted records is used, so every GUID returned by
                    // the split can be found while building the reload list.
                    RoomWallDto athnewWall = ShareMethods.GetWallDataByGUIDContainDelete(guid);
                    if (athnewWall != null)
                    {
                        update3DWalls.Add(athnewWall);
                    }
                }

               CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.SplitWall
                   , null, null, athJson, null);
                DrawHouseImage.current.ReloadAllWall(true, true, update3DWalls);

                clearWallSelectedStatusGObj();

                // The split point's object is created; it is selected one frame later.
                DrawHouseImage.current.CreatePointGObj(atHPoint, new Vector3(atHPoint.X, atHPoint.Z, -15), true);
                // The coroutine gets a null wall, so OnTapPoint is called with the point alone.
                StartCoroutine(selectSplitePoint(atHPoint, null));
            }

          
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SplitWall end");

    }

    public  System.Collections.IEnumerator selectSplitePoint(AthenaPoint point, AthenaWall athenaWall)
    {
        //等待一帧物体生成，选中一面墙的时候需要一帧时间生成房间部分

        yield return new WaitForEndOfFrame();

        // The point object is looked up only after the wait, so it can find the object created
        // just before the coroutine started.
        GameObject _2d_pointObj = ShareMethods.GetPointGObj(point);
        WallCenterLineDrawScript.current.OnTapPoint(_2d_pointObj, athenaWall);
    }

    /// <summary>
    /// Applies the thickness, length and angle from a JSON ChangeType to the wall that ends at
    /// _lastPoint. The end point moves only if the new position does not land on another wall or
    /// sweep over another point.
    /// </summary>
    public void SetWallLengthseThinknessAngle(string jsonvalue)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallLengthseThinknessAngle start");
        ChangeType _ctype = new ChangeType();
        _ctype = LitJson.JsonMapper.ToObject<ChangeType>(jsonvalue);

        List<RoomWallDto> update3DWall = new List<RoomWallDto>();
        // With no _lastPoint, nothing changes, and the reload below runs with an empty list.
        if (_lastPoint != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallLengthseThinknessAngle 1");
            RoomPointDto ptBegin = null;
            ShareMethods.GetWallBeginPointByEndPoint(_lastPoint, out ptBegin);

            RoomWallDto relationWall = null;
            ShareMethods.GetWallBeginAndEndPointByWall(out relationWall, ptBegin, _lastPoint);
            update3DWall.Add(relationWall);
            // The thickness is written before the position checks. An early return below keeps
            // this thickness but skips ReloadAllWall.
            relationWall.thickness = _ctype.paramsAry.Thickness / 10;
            float tarX = 0;
            float tarY = 0;

            float begin_end_angle = shareMathD.anglefromLine(new Vector2((float)ptBegin.x, (float)ptBegin.y), new Vector2((float)_lastPoint.x, (float)_lastPoint.y));

            // Both angles are cut to whole degrees, made positive and reduced modulo 360. For
            // example, a current angle of -90.4 becomes 90.
            int round_begin_end_angle = Mathf.Abs((int)(begin_end_angle)) % 360;
            int set_Angle = Mathf.Abs((int)(_ctype.paramsAry.angle)) % 360;

            // A requested angle within 3 degrees of the current direction keeps that direction,
            // and a difference above 357 wraps around (359 against 1). Example: current 90 and
            // requested 88 differ by 2, so only the length changes.
            if (Mathf.Abs(round_begin_end_angle - set_Angle) < 3 || Mathf.Abs(round_begin_end_angle - set_Angle) > 357)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallLengthseThinknessAngle 2");
                // The point is moved along the existing line by length / Scale: a length of 3000
                // at Scale 10 places it 300 units from ptBegin.
                Vector2 tarpostion = shareMathD.GetPointByMarginSegmentBeginPointTo2D(new Vector2((float)ptBegin.x, (float)ptBegin.y), new Vector2((float)_lastPoint.x, (float)_lastPoint.y), ((float)_ctype.paramsAry.length / (float)ShareMethods.currentProgramData.Scale));

                tarX = tarpostion.x;
                tarY = tarpostion.y;
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallLengthseThinknessAngle 3");
                // Degrees are converted to radians. The sign applied depends only on whether
                // _lastPoint lies to the right of ptBegin. Example: 90 degrees, length 2000, Scale
                // 10, end point to the right gives tarX = bx and tarY = by - 200.
                float angle = (float)_ctype.paramsAry.angle * Mathf.PI / 180;
                float sca = (float)ShareMethods.currentProgramData.Scale;
                if (angle > 0)
                {
                    if (_lastPoint.x > ptBegin.x)
                    {
                        tarX = (float)ptBegin.x + Mathf.Cos(angle) * (float)_ctype.paramsAry.length / sca;
                        tarY = (float)ptBegin.y - Mathf.Sin(angle) * (float)_ctype.paramsAry.length / sca;
                    }
                    else
                    {
                        tarX = (float)ptBegin.x - Mathf.Cos(angle) * (float)_ctype.paramsAry.length / sca;
                        tarY = (float)ptBegin.y + Mathf.Sin(angle) * (float)_ctype.paramsAry.length / sca;
                    }
                }
                else
                {
                    if (_lastPoint.x > ptBegin.x)
                    {
                        tarX = (float)ptBegin.x + Mathf.Cos(angle) * (float)_ctype.paramsAry.length / sca;
                        tarY = (float)ptBegin.y - Mathf.Sin(angle) * (float)_ctype.paramsAry.length / sca;
                    }
                    else
                    {
                        tarX = (float)ptBegin.x - Mathf.Cos(angle) * (float)_ctype.paramsAry.length / sca;
                        tarY = (float)ptBegin.y + Mathf.Sin(angle) * (float)_ctype.paramsAry.length / sca;
                    }
                }

            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallLengthseThinknessAngle 4");

            // Rejects a target that lies on any other live wall. A point on segment AB makes |AB -
            // AT - TB| close to 0. Example: A(0,0), B(100,0), T(50,3) gives about 0.18, which is
            // below 5, so the method returns.
            foreach (RoomWallDto wall in ShareMethods.currentProgramData.WallList)
            {
                if (wall.DeleteStatus == 1 || relationWall.gUID == wall.gUID)
                {
                    continue;
                }

                RoomPointDto point1 = null;
                RoomPointDto point2 = null;
                ShareMethods.GetWallBeginAndEndPoint(wall, out point1, out point2);
                if (point1 == null || point1.DeleteStatus == 1)
                {
                    continue;
                }
                if (point2 == null || point2.DeleteStatus == 1)
                {
                    continue;
                }

                Vector2 wall_begin_point = new Vector2((float)point1.x, (float)point1.y);
                Vector2 wall_end_point = new Vector2((float)point2.x, (float)point2.y);

                if (Mathf.Abs(Vector2.Distance(wall_begin_point, wall_end_point)
                    - Vector2.Distance(wall_begin_point, new Vector2(tarX, tarY))
                    - Vector2.Distance(new Vector2(tarX, tarY), wall_end_point)) < 5)
                {
                    return;
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallLengthseThinknessAngle 5");
            // Also rejects the move when any other live point lies within the same tolerance of
            // the segment from ptBegin to the target.
            foreach (RoomPointDto point1 in ShareMethods.currentProgramData.PointList)
            {
                if (point1.DeleteStatus == 1)
                {
                    continue;
                }
                if (point1.gUID == _lastPoint.gUID || point1.gUID == ptBegin.gUID)
                {
                    continue;
                }

                Vector2 wall_begin_point = new Vector2((float)point1.x, (float)point1.y);
                Vector2 wall_end_point = new Vector2((float)_lastPoint.x, (float)_lastPoint.y);

                if (Mathf.Abs(Vector2.Distance(new Vector2((float)ptBegin.x, (float)ptBegin.y), new Vector2(tarX, tarY))
                    - Vector2.Distance(wall_begin_point, new Vector2(tarX, tarY))
                    - Vector2.Distance(new Vector2((float)ptBegin.x, (float)ptBegin.y), wall_begin_point)) < 5)
                {
                    return;
                }
            }



            // The change is committed only here, once both checks pass. The point object is placed
            // at z = -15.
            _lastPoint.x = tarX;
            _lastPoint.y = tarY;
            GameObject gO_Point = ShareMethods.GetPointGObj(_lastPoint);
            gO_Point.transform.localPosition = new Vector3(tarX, tarY, -15f);
            // While a room is being drawn, the suggested closing path is recomputed from the moved
            // point.
            if (isDrawRoom)
            {
                DrawHouseImage.current.RefreshSuggestionClosingPath(_lastPoint);
            }
        }

        DrawHouseImage.current.ReloadAllWall(true, true, update3DWall);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallLengthseThinknessAngle end");
    }

    /// <summary>
    /// Hides the magnifier, parks both point-selection markers far off-screen, and sets the width
    /// of every UITexture under the wall-selection marker to 1.
    /// </summary>
    public void clearPointSelectedStatusGObj()
    {
        magnifierObj.SetActive(false);
        GlobalObject.point_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
        GlobalObject.pointChooseState.transform.localPosition = new Vector3(100000, 100000, 0);


        UITexture[] uITextures = GlobalObject.wallChooseState.GetComponentsInChildren<UITexture>();
        foreach (UITexture item in uITextures)
        {
            item.width = 1;
        }
    }

    public void clearWallSelectedStatusGObj()
    {
        // Parks the wall-selection marker off-screen rather than deactivating it.
        GlobalObject.wallChooseState.transform.localPosition = new Vector3(100000, 100000, 0);
    }

    #endregion

    /// <summary>
    /// 点删除
    /// </summary>
    /// <param name="_2dObj"></param>
    public void DeleteSinglePoint  (GameObject _2dObj, bool isInsertUndoAndRedo = true)
    {
        ShareMethods.shareMethods.AddLogStrMessage("DeleteSinglePoint begin");
        if (_2dObj == null) return;
        AthenaPoint point = AthenaPoint.getAthenaPointByGUID(_2dObj.name);
        if (point != null)
        {
            // The JSON is read before deleteCenterPoint changes the model, and it is recorded only
            // when the deletion succeeds.
            string asthenaJson = DrawHouseV2SenseController.Instance.AthenaJsonStr;
            List<string> related;
            // On success, related holds the GUIDs of the walls touched by removing the point. They
            // are resolved below, deleted records included, for the reload.
            if (point.deleteCenterPoint(out related))
            {
                DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
                DrawHouseV2SenseController.Instance.DeleteObj();



                List<RoomWallDto> update3DWalls = new List<RoomWallDto>();
                foreach (string guid in related)
                {
                    RoomWallDto athnewWall = ShareMethods.GetWallDataByGUIDContainDelete(guid);
                    if (athnewWall != null)
                    {
                        update3DWalls.Add(athnewWall);
                    }
                }

                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.DeletePoint
                    , null, null, asthenaJson, null);

                DrawHouseImage.current.ReloadAllWall(true, true, update3DWalls);

                clearPointSelectedStatusGObj();

                // On mobile devices in DrawWall mode, the tip panel's anchor button is reset after
                // the deletion.
                if (ShareMethods.curDeviceType == MyDeviceType.IOS || ShareMethods.curDeviceType == MyDeviceType.Android)
                {
                    if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null)
                    {

                        if (MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() == MobileTopBtnPanel.OpenType.DrawWall)
                        {
                            if (MobileUIManager.GetWindow<MobileTipPanel>() != null)
                            {
                                MobileUIManager.GetWindow<MobileTipPanel>().ResetAnchorBtnAction();
                            }
                        }
                    }
                }
            }
        }

        // Assigning null here changes only this method's parameter. The caller's reference and the
        // object stay unchanged.
        _2dObj = null;
        ShareMethods.shareMethods.AddLogStrMessage("DeleteSinglePoint end");
    }

    /// <summary>
    /// Applies style, type code, name and height from Params to the selected room. It then
    /// refreshes floor materials and meshes in 2D and 3D, including each BoDaXian item, and sends
    /// the room's type, style and AI room ID as JSON.
    /// </summary>
    public void ModificationRoomName(Params paramsArr)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationRoomName start");
        if (currentChooseRoom == null) return;
        RoomDto _room = ShareMethods.GetRoomDtoDataByGUID(currentChooseRoom.name);

        if (_room == null)
            return;

        // This check runs before any field is assigned, so it compares old values with new ones.
        // Names count only when both are non-empty, and the height is compared after dividing by
        // exceptNum and furnitureScale.
        if (_room.roomStyleID != paramsArr.roomStyleID
           || _room.romeTypeCode != paramsArr.romeTypeCode.ToString()
           || (!string.IsNullOrEmpty(paramsArr.RoomName) && !string.IsNullOrEmpty(_room.name) && _room.name != paramsArr.RoomName)
           || ShareMethods.currentProgramData.houseHeight != paramsArr.height / ShareMethods.exceptNum / ShareMethods.furnitureScale)
        {
            CHouse2D_UndoAndRedo.isRecordHave2D = true;
        }

        _room.roomStyleID = paramsArr.roomStyleID;
        _room.romeTypeCode = paramsArr.romeTypeCode.ToString();

        // An empty RoomName leaves both the stored name and the label as they are. The room object
        // must have a child named "NameLabel".
        if (!string.IsNullOrEmpty(paramsArr.RoomName))
        {
            _room.name = paramsArr.RoomName;
            currentChooseRoom.transform.Find("NameLabel").GetComponent<UILabel>().text = paramsArr.RoomName;
        }

        // The height is applied only when basicsProviderType is 1.
        if (ShareMethods.currentProgramData.basicsProviderType == 1)
        {
            SetAllRoomHeight((float)paramsArr.height);
        }
        if (IsAreaShow)
        {
            ShowAreaRulers();
        }

        // Material is applied first, then the floor size is read from the room record, then the 2D
        // mesh is rebuilt to that size.
        ChangeFloorMaterial.changeFloorMaterial(currentChooseRoom, _room);
        float newWidth, newHeight;

        ChangeFloorMaterial.getFloorWidthAndHeight(_room, out newWidth, out newHeight);
        ShareMethods.Refresh2DFloorMesh(currentChooseRoom, newWidth, newHeight);

        GameObject _3dFloor = null;
        // The 3D floor is optional and is updated only when it is found.
        ShareMethods.GetRoom3DFloorByRoomGUID(_room.gUID, out _3dFloor);
        if (_3dFloor != null)
        {
            ChangeFloorMaterial.changeFloorMaterial(_3dFloor, _room);
            ShareMethods.Refresh3DFloorMesh(_3dFloor, newWidth, newHeight, false);
        }

        if (_room.BoDaXianList != null)
        {
            // Null and deleted BoDaXian entries are skipped. Each remaining one is found by GUID
            // under the 3D and 2D parents, given its material, and resized to its own dimensions.
            foreach (BoDaXianDto item in _room.BoDaXianList)
            {
                if (item == null || item.DeleteStatus == 1)
                {
                    continue;
                }
                GameObject _3dMaterialObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, item.GUID);
                ChangeFloorMaterial.changeFloorMaterial(_3dMaterialObj, item);

                GameObject _2DMaterialObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, item.GUID);
                ChangeFloorMaterial.changeFloorMaterial(_2DMaterialObj, item);

                float newWidth1, newHeight1;
                ChangeFloorMaterial.getFloorWidthAndHeight(item, out newWidth1, out newHeight1);
                ShareMethods.Refresh3DFloorMesh(_3dMaterialObj, newWidth1, newHeight1, false);
                ShareMethods.Refresh2DFloorMesh(_2DMaterialObj, newWidth1, newHeight1);
            }
        }


        OntapRoomJson ontapRoomType = new OntapRoomJson
        {
            RoomType = _room.romeTypeCode,
            StyleID = _room.roomStyleID.ToString(),
            AIRoomID = _room.AIRoomID
        };

        // The room's type code, style ID and AIRoomID are serialised and passed to
        // CSencesController.
        string romestyleandtypeid = JsonMapper.ToJson(ontapRoomType);
        #region 房间类别变化后需要重新计算
        CSencesController.Instance.returnRoomStyleAndTypeID3DTOIOS(romestyleandtypeid);
        #endregion
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationRoomName end");
    }

    public void SetAllRoomHeight(float height)
    {
        ShareMethods.shareMethods.AddLogStrMessage("SetAllRoomHeight begin");
        // This holds the new height minus the old one, in scene units. Products of the ceiling,
        // ceiling-light and beam sorts are moved by this amount.
        float placeTopMargin = 0f;
        // Version 1 keeps one height for the whole house; other versions set only the clicked
        // room's height, in whole millimetres as returnRoomHeight reads it.
        if (ShareMethods.currentProgramData.ProviderVersion == 1)
        {
            // The difference must be computed before houseHeight is overwritten on the next line,
            // or it would always be zero.
            placeTopMargin = height / ShareMethods.exceptNum / ShareMethods.furnitureScale - (float)ShareMethods.currentProgramData.houseHeight;
            ShareMethods.currentProgramData.houseHeight = height / ShareMethods.exceptNum / ShareMethods.furnitureScale;

        }
        else
        {
            RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            placeTopMargin = height / ShareMethods.exceptNum / ShareMethods.furnitureScale - ShareMethods.returnRoomHeight(room);

            // The stored room height is the raw input cut to an integer, so 2750.9 is saved as
            // 2750.
            room.RoomHeight = (int)height;
        }

        ShareMethods.shareMethods.AddLogStrMessage("SetAllRoomHeight begin 22");


        // Other versions changed only the clicked room's height, so only its products follow.
        foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (item == null || item.DeleteStatus == 1 || (ShareMethods.currentProgramData.ProviderVersion != 1 && item.RoomDtoGuid != ShareMethods.currentClickRoomGUID))
            {
                continue;
            }

            GameObject prodObj = ShareMethods.GetProduct3DGObj(item.gUID);
            if (prodObj != null)
            {
                GameObject xntObj = CHouse3D_Drag.getXNT(prodObj);

                // The product's FurnitureInfo3D is read from the object returned by getXNT, and
                // its proSort decides whether the product moves.
                FurnitureInfo3D furnitureInfo = xntObj.GetComponent<FurnitureInfo3D>();
                if (furnitureInfo.dtoParms.proSort == ProduceSortList.defaultDiaoDing ||
                    furnitureInfo.dtoParms.proSort == ProduceSortList.defaultDiaoDengID ||
                    furnitureInfo.dtoParms.proSort == ProduceSortList.defaultLiang)
                {
                    // Only the y position shifts. The floor margin is then recomputed from the new
                    // y times exceptNum.
                    prodObj.transform.localPosition = new Vector3(prodObj.transform.localPosition.x, prodObj.transform.localPosition.y + placeTopMargin, prodObj.transform.localPosition.z);
                    item.setProMarginFloor(prodObj.transform.localPosition.y * ShareMethods.exceptNum);
                }
            }
            else if (item.categoryID == 10110 || item.categoryID == 3305 || item.categoryID == 7333 || item.categoryID == 7396)
            {
                item.setProMarginFloor(height / ShareMethods.furnitureScale);
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("SetAllRoomHeight end");
    }
}
