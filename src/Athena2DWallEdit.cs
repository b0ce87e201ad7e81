/*
 * Changes the length of a wall to a typed value and picks out the walls around a clicked wall that
 * such a change may touch. Both setWallSize overloads record an undo snapshot and move one
 * endpoint along the wall with Vector2.MoveTowards. They hand that point to the Athena2DPointEdit
 * on DragPoingOrWall.current, so snapping and point merging happen there. Afterwards they rebuild
 * room data and wall objects and restore the selection. When no end of the wall is free, the first
 * overload instead simulates a wall drag. getCanBeModifiyWalls collects and locks neighbouring
 * walls, and on mobile it orders them with sortPoints, ClockwiseSortPoints and PointCmp.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;
using System.Linq;
public class Athena2DWallEdit : MonoBehaviour
{
    /// <summary>
    /// Resizes changeSizeWall so that its length becomes size / 10 units, where clickWall is the
    /// wall the user picked. If both are the same wall, or changeSizeWall has a free unlocked end,
    /// one endpoint moves along the wall. Otherwise clickWall is dragged so that the shared end of
    /// changeSizeWall lands on the new position.
    /// </summary>
    public void setWallSize(int size, AthenaWall clickWall, AthenaWall changeSizeWall)
    {   
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A start ",false);
        // Returns before saving relations or pushing undo, so a call with a missing wall or
        // endpoint leaves no trace.
        if (clickWall == null || changeSizeWall == null || changeSizeWall.StartingPointData == null || changeSizeWall.EndingPointData == null || clickWall.StartingPointData == null || clickWall.EndingPointData == null)
        {
            return;
        }
        // Called before any point moves, so the saved relations describe the plan as it was before
        // the resize.
        WallCenterLineDrawScript.current.saveRelationAthenaWalls();
        float curLen = Vector2.Distance(changeSizeWall.StartingPointData.toVector2(), changeSizeWall.EndingPointData.toVector2());
        // MoveTowards by curLen - size/10 leaves the moved end size/10 from the fixed end. For
        // example, curLen 5 and size 30 give 2, so the end moves 2 inward to length 3. Size 80
        // gives -3, and the negative step pushes the end 3 outward to length 8.
        float targetLen = curLen - size / 10.0f;
        // These IDs are read before any edit, because renderPoint may merge points and rewire
        // walls; the final selection uses the values from the start.
        string WallSizeGuid = changeSizeWall.GUID;
        string WallSizeStartingPoint = changeSizeWall.StartingPoint;
        string WallSizeEndingPoint = changeSizeWall.EndingPoint;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 11111 ",false);
        Vector2 fixPoint = Vector2.zero;
        Vector2 movePoint = Vector2.zero;
        string wallGuid = clickWall.GUID;
        string startingPoint = clickWall.StartingPoint;
        string endingPoint = clickWall.EndingPoint;
        if (clickWall.GUID == changeSizeWall.GUID)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 22222 ",false);
            // The plan's JSON is stored before anything moves, so undo returns to the length the
            // wall had before this call.
            string jsonStrInsertUndo = DrawHouseV2SenseController.Instance.AthenaJsonStr;
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.MovePoint, null, null,
                jsonStrInsertUndo, null);
            // The ending point moves only when no other wall uses it; otherwise the starting point
            // moves and the ending point stays fixed.
            if (clickWall.EndingPointData.getRelationWalls().Count == 1)
            {
                movePoint = Vector2.MoveTowards(clickWall.EndingPointData.toVector2(), clickWall.StartingPointData.toVector2(), targetLen);
                clickWall.EndingPointData.SetPointByXY(movePoint.x, movePoint.y);
                DragPoingOrWall.current.athena2DPointEdit.SetCurAthenaPoint(clickWall.EndingPointData.GUID);
            }
            else
            {
                movePoint = Vector2.MoveTowards(clickWall.StartingPointData.toVector2(), clickWall.EndingPointData.toVector2(), targetLen);
                clickWall.StartingPointData.SetPointByXY(movePoint.x, movePoint.y);
                DragPoingOrWall.current.athena2DPointEdit.SetCurAthenaPoint(clickWall.StartingPointData.GUID);
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 33333 ",false);
            // Marking the target and then calling renderPoint(false) lets the point snap with the
            // 9.8 tolerance. It may absorb a nearby point, so the plan can lose a point and walls
            // here.
            DragPoingOrWall.current.athena2DPointEdit.MarkDragV3(movePoint.x, movePoint.y);
            DragPoingOrWall.current.athena2DPointEdit.renderPoint(false);
            // Room data is rebuilt from the edited Athena model before the old objects are deleted
            // and the walls are reloaded from the program data.
            DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
            DrawHouseV2SenseController.Instance.DeleteObj();
            DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
            ShareMethods.showOrHidden2DRoomPoint(false);

            // While a room is being drawn, the last drawn point stays selected, and the
            // closing-path hint and input check are refreshed for it.
            if (DrawRoomScript.drawRoomScript.isDrawRoom && DORBERIX.DrawRoom.lastPoint != null)                  
            {
                GameObject lastPointObj = ShareMethods.GetPointGObj(DORBERIX.DrawRoom.lastPoint);
                DrawHouseImage.current.setPointSelectedStatus(lastPointObj, true);

                RoomPointDto thisPoint = ShareMethods.GetPointDataByGUID(DORBERIX.DrawRoom.lastPoint.GUID);
                RoomPointDto nextPoint = null;
                // nextPoint is whichever end of the wall is not the last drawn point.
                if (clickWall.EndingPoint == thisPoint.gUID)
                {
                    nextPoint = ShareMethods.GetPointDataByGUID(clickWall.StartingPoint);
                }
                else
                {
                    nextPoint = ShareMethods.GetPointDataByGUID(clickWall.EndingPoint);
                }

                DrawHouseImage.current.RefreshSuggestionClosingPath(thisPoint);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 44444 ",false);
                DrawHouseImage.current.checkPointIntersectionInputNum(thisPoint, nextPoint);

                List<RoomWallDto> relationWalls = ShareMethods.GetPointAllRelationWalls(thisPoint);
                // If the last point ends only one wall, that wall is the open end of the drawing.
                // It is selected, or its chosen state is reapplied if it is already selected.
                if (relationWalls.Count == 1)
                {
                    string curWallGuid = relationWalls[0].gUID;
                    if (DrawRoomScript.drawRoomScript.currentChooseWall == null || DrawRoomScript.drawRoomScript.currentChooseWall.name!=curWallGuid)
                    {
                        DrawHouseImage.current.setWallSizeSelectCreateWall(curWallGuid);
                    }
                    else
                    {
                        if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
                        {
                            DrawRoomScript.drawRoomScript.ChooseWallSetState(DrawRoomScript.drawRoomScript.currentChooseWall);
                        }
                    }
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 55555 ",false);
            }            
        }
        else
        {
            // Direct resizing needs an end of changeSizeWall that no other wall shares and that is
            // not locked. Otherwise moving it would pull neighbouring walls.
            if ((changeSizeWall.StartingPointData.getRelationWalls().Count == 1 && changeSizeWall.StartingPointData.changePointLock != ChangeWallLockType.Lock) ||
                (changeSizeWall.EndingPointData.getRelationWalls().Count == 1 && changeSizeWall.EndingPointData.changePointLock != ChangeWallLockType.Lock))
            {                
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 66666 ",false);
                string jsonStrInsertUndo = DrawHouseV2SenseController.Instance.AthenaJsonStr;
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.MovePoint, null, null,
                    jsonStrInsertUndo, null);
                // The ending point is moved whenever it belongs to only one wall; otherwise the
                // starting point is moved.
                if (changeSizeWall.EndingPointData.getRelationWalls().Count == 1)
                {
                    movePoint = Vector2.MoveTowards(changeSizeWall.EndingPointData.toVector2(), changeSizeWall.StartingPointData.toVector2(), targetLen);
                    changeSizeWall.EndingPointData.SetPointByXY(movePoint.x, movePoint.y);
                    DragPoingOrWall.current.athena2DPointEdit.SetCurAthenaPoint(changeSizeWall.EndingPointData.GUID);
                }
                else
                {
                    movePoint = Vector2.MoveTowards(changeSizeWall.StartingPointData.toVector2(), changeSizeWall.EndingPointData.toVector2(), targetLen);
                    changeSizeWall.StartingPointData.SetPointByXY(movePoint.x, movePoint.y);
                    DragPoingOrWall.current.athena2DPointEdit.SetCurAthenaPoint(changeSizeWall.StartingPointData.GUID);
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 77777 ",false);
                DragPoingOrWall.current.athena2DPointEdit.MarkDragV3(movePoint.x, movePoint.y);
                DragPoingOrWall.current.athena2DPointEdit.renderPoint(false);
                DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
                DrawHouseV2SenseController.Instance.DeleteObj();
                DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
                ShareMethods.showOrHidden2DRoomPoint(false);

                if (DrawRoomScript.drawRoomScript.isDrawRoom && DORBERIX.DrawRoom.lastPoint!=null)
                {
                    GameObject lastPointObj = ShareMethods.GetPointGObj(DORBERIX.DrawRoom.lastPoint);
                    DrawHouseImage.current.setPointSelectedStatus(lastPointObj, true);

                    RoomPointDto thisPoint = ShareMethods.GetPointDataByGUID(DORBERIX.DrawRoom.lastPoint.GUID);
                    RoomPointDto nextPoint = null;
                    // As in the branch above, the other end of the resized wall counts as the next
                    // point.
                    if (changeSizeWall.EndingPoint == thisPoint.gUID)
                    {
                        nextPoint = ShareMethods.GetPointDataByGUID(changeSizeWall.StartingPoint);
                    }
                    else
                    {
                        nextPoint = ShareMethods.GetPointDataByGUID(changeSizeWall.EndingPoint);
                    }
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 88888 ",false);
                    DrawHouseImage.current.RefreshSuggestionClosingPath(thisPoint);
                    DrawHouseImage.current.checkPointIntersectionInputNum(thisPoint, nextPoint);
                    List<RoomWallDto> relationWalls = ShareMethods.GetPointAllRelationWalls(thisPoint);
                    if (relationWalls.Count == 1)
                    {
                        string curWallGuid = relationWalls[0].gUID;
                        if (DrawRoomScript.drawRoomScript.currentChooseWall == null || DrawRoomScript.drawRoomScript.currentChooseWall.name != curWallGuid)
                        {
                            DrawHouseImage.current.setWallSizeSelectCreateWall(curWallGuid);
                        }
                    }
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 99999 ",false);
                }
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 00000 ",false);
                // The end of changeSizeWall that is shared with clickWall is the one that moves.
                // movePoint is where that end must go to give the new length, measured from the
                // far end.
                if (changeSizeWall.StartingPoint == clickWall.StartingPoint || changeSizeWall.StartingPoint == clickWall.EndingPoint)
                {
                    fixPoint = changeSizeWall.StartingPointData.toVector2();

                    movePoint = Vector2.MoveTowards(changeSizeWall.StartingPointData.toVector2(), changeSizeWall.EndingPointData.toVector2(),targetLen);
                }
                else
                {
                    fixPoint = changeSizeWall.EndingPointData.toVector2();
                    movePoint = Vector2.MoveTowards(changeSizeWall.EndingPointData.toVector2(), changeSizeWall.StartingPointData.toVector2(),targetLen);
                }
                RoomWallDto clickWallDto = ShareMethods.GetWallDataByGUID(clickWall.GUID);
                GameObject clickWallObj = ShareMethods.GetWallGObj(clickWallDto);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 00000 AAAAA",false);
                // Without user control nothing is moved, so no simulated drag is started.
                if (!DrawRoomScript.drawRoomScript.IsUserCntrol)
                { 
                    return;
                }
                // A wall drag of clickWall is simulated, starting at fixPoint, so that the normal
                // drag code moves it and the walls joined to it.
                DragPoingOrWall.current.OnDragBeing(clickWallObj, fixPoint, true);                
                DragPoingOrWall.current.athena2DFingerScript.beginDragUIPoint = fixPoint;
                DragPoingOrWall.current.isDrag = true;
                Vector2 intersect1 = Vector2.zero;
                Vector2 intersect2 = Vector2.zero;                
                // Intersect turns the target position into the two new ends of the dragged wall.
                DragPoingOrWall.current.athena2DFingerScript.Intersect(movePoint.x, movePoint.y, out intersect1, out intersect2);

                RoomPointDto wallPoint1 = null;
                RoomPointDto wallPoint2 = null;

                ShareMethods.GetWallBeginAndEndPoint(clickWallDto, out wallPoint1, out wallPoint2);
                if (wallPoint1 != null && wallPoint2 != null)
                {

                    Vector2 intersectPoint = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(intersect1, intersect2);
                    Vector2 clickWallPoint = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(wallPoint1.MyV2(), wallPoint2.MyV2());
                    // The wall is moved to the computed ends, and its object is put back at the
                    // standard wall depth.
                    DrawRoomScript.drawRoomScript.MoveWall_Athena(clickWallObj, intersect1, intersect2);
                    clickWallObj.transform.localPosition = new Vector3(0, 0, PlatformDefaultValue.wallZNum);
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A 00000 BBBBB",false);
                // The drag is ended before the chosen wall is cleared, so the drag-end code still
                // sees the selection.
                DragPoingOrWall.current.DragEndWall(true, false);                
                DrawRoomScript.drawRoomScript.clearCurChooseWall();
            }
        }
        // Outside room drawing, the wall pair is selected again. Mobile passes the resized wall
        // first and other devices pass the clicked wall first.
        if (!DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            if (ShareMethods.curDeviceType == MyDeviceType.ios || ShareMethods.curDeviceType == MyDeviceType.Android)
            {                
                WallCenterLineDrawScript.current.selectClickWall(WallSizeGuid, WallSizeStartingPoint, WallSizeEndingPoint, wallGuid, startingPoint, endingPoint);
            }
            else
            {
                WallCenterLineDrawScript.current.selectClickWall(wallGuid, startingPoint, endingPoint, WallSizeGuid, WallSizeStartingPoint, WallSizeEndingPoint);
            }
        }
        else
        {
            // While drawing, the clicked wall's object becomes the tapped object again, if its
            // data still exists after the edit.
            RoomWallDto tempDto = ShareMethods.GetWallDataByGUID(wallGuid);
            if (tempDto != null)
            {
                GameObject tempWallObj = ShareMethods.GetWallGObj(tempDto);
                DrawRoomScript.drawRoomScript.ontapGObj = tempWallObj;
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize A end",false);
    }

    /// <summary>
    /// Resizes changeSizeWall to size / 10 units by moving its end that matches clickPoint and
    /// keeping the other end fixed. The moved point then goes through renderPoint in the same way
    /// as the wall overload. This overload has no null checks, so both arguments and their
    /// endpoints must be set.
    /// </summary>
    public void setWallSize(int size, AthenaPoint clickPoint, AthenaWall changeSizeWall)
    {   
        WallCenterLineDrawScript.current.saveRelationAthenaWalls();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize B Start",false);
        float curLen = Vector2.Distance(changeSizeWall.StartingPointData.toVector2(), changeSizeWall.EndingPointData.toVector2());        
        float targetLen = curLen - size / 10.0f;
        string WallSizeGuid = changeSizeWall.GUID;
        string WallSizeStartingPoint = changeSizeWall.StartingPoint;
        string WallSizeEndingPoint = changeSizeWall.EndingPoint;
        Vector2 fixPoint = Vector2.zero;
        Vector2 movePoint = Vector2.zero;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize B 11111",false);        
        // The undo snapshot is pushed before the end is chosen, so it is recorded even when
        // clickPoint matches neither end.
        string jsonStrInsertUndo = DrawHouseV2SenseController.Instance.AthenaJsonStr;
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.MovePoint, null, null,
            jsonStrInsertUndo, null);
        // Same length rule as the other overload: the moved end ends up size/10 from the other
        // end.
        if (WallSizeStartingPoint == clickPoint.GUID)
        {                                       
            movePoint = Vector2.MoveTowards(changeSizeWall.StartingPointData.toVector2(), changeSizeWall.EndingPointData.toVector2(), targetLen);
            changeSizeWall.StartingPointData.SetPointByXY(movePoint.x, movePoint.y);
            DragPoingOrWall.current.athena2DPointEdit.SetCurAthenaPoint(changeSizeWall.StartingPointData.GUID);
        }
        else
        if (WallSizeEndingPoint == clickPoint.GUID)
        {            
            movePoint = Vector2.MoveTowards(changeSizeWall.EndingPointData.toVector2(), changeSizeWall.StartingPointData.toVector2(), targetLen);
            changeSizeWall.EndingPointData.SetPointByXY(movePoint.x, movePoint.y);
            DragPoingOrWall.current.athena2DPointEdit.SetCurAthenaPoint(changeSizeWall.EndingPointData.GUID);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize B 22222",false);
        DragPoingOrWall.current.athena2DPointEdit.MarkDragV3(movePoint.x, movePoint.y);
        DragPoingOrWall.current.athena2DPointEdit.renderPoint(false);
        DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
        DrawHouseV2SenseController.Instance.DeleteObj();
        DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);        
        ShareMethods.showOrHidden2DRoomPoint(false);

        if (DrawRoomScript.drawRoomScript.isDrawRoom && DORBERIX.DrawRoom.lastPoint != null)
        {
            GameObject lastPointObj = ShareMethods.GetPointGObj(DORBERIX.DrawRoom.lastPoint);
            DrawHouseImage.current.setPointSelectedStatus(lastPointObj, true);

            RoomPointDto thisPoint = ShareMethods.GetPointDataByGUID(DORBERIX.DrawRoom.lastPoint.GUID);
            RoomPointDto nextPoint = null;
            // The next point is the end of the wall opposite clickPoint.
            if (WallSizeStartingPoint == clickPoint.GUID)
            {
                nextPoint = ShareMethods.GetPointDataByGUID(changeSizeWall.EndingPoint);
            }
            else if (WallSizeEndingPoint == clickPoint.GUID)
            {
                nextPoint = ShareMethods.GetPointDataByGUID(changeSizeWall.StartingPoint);
            }

            DrawHouseImage.current.RefreshSuggestionClosingPath(thisPoint);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize B 33333",false);
            DrawHouseImage.current.checkPointIntersectionInputNum(thisPoint, nextPoint);

            List<RoomWallDto> relationWalls = ShareMethods.GetPointAllRelationWalls(thisPoint);
            if (relationWalls.Count == 1)
            {
                string curWallGuid = relationWalls[0].gUID;
                if (DrawRoomScript.drawRoomScript.currentChooseWall == null || DrawRoomScript.drawRoomScript.currentChooseWall.name!=curWallGuid)
                {
                    DrawHouseImage.current.setWallSizeSelectCreateWall(curWallGuid);
                }
                else                
                {
                    if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
                    {
                        DrawRoomScript.drawRoomScript.ChooseWallSetState(DrawRoomScript.drawRoomScript.currentChooseWall);
                    }
                }
        }                    
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize B 44444",false);
        // The selection is redrawn outside room drawing and, while drawing, only on mobile.
        if (!DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            WallCenterLineDrawScript.current.selectClickWall(clickPoint,changeSizeWall);            
        }
        else
        if (ShareMethods.curDeviceType == MyDeviceType.ios || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            WallCenterLineDrawScript.current.selectClickWall(clickPoint, changeSizeWall);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setWallSize B end",false);
    }

    /// <summary>
    /// Returns the walls that a length change of curWall may move, each with its centre stored in
    /// centerPoint. curWall comes first when one of its ends is free, followed by the neighbours at
    /// its start and then at its end. Each added neighbour is set to Lock. An empty list is
    /// returned when curWall or an endpoint is missing.
    /// </summary>
    public List<AthenaWall> getCanBeModifiyWalls(AthenaWall curWall)
    {
        List<AthenaWall> modifyWalls = new List<AthenaWall>();
        if (curWall == null || curWall.StartingPointData==null || curWall.EndingPointData == null)
        {
            return modifyWalls;
        }
        // Moving half the wall length from start toward end gives the midpoint, which the mobile
        // ordering below compares.
        curWall.centerPoint = Vector2.MoveTowards(curWall.StartingPointData.toVector2(), curWall.EndingPointData.toVector2(), (float)curWall.GetWallDis() / 2.0f);

        List<AthenaWall> StartPointRelationWalls = curWall.StartingPointData.getRelationWalls();
        List<AthenaWall> EndPointRelationWalls = curWall.EndingPointData.getRelationWalls();
        // curWall can be resized directly only if at least one end is not shared with another
        // wall.
        if (StartPointRelationWalls.Count == 1 || EndPointRelationWalls.Count == 1)
        {            
            modifyWalls.Add(curWall);
        }
        foreach (AthenaWall n in StartPointRelationWalls)
        {
            if (n == null || n.GUID == curWall.GUID)
            {
                continue;
            }
            AthenaPoint clickWallStartPoint = n.StartingPointData;
            AthenaPoint clickWallEndPoint = n.EndingPointData;

            if (clickWallStartPoint == null || clickWallEndPoint == null)
            {
                continue;
            }         
            // A neighbour at the start is tested against curWall's far end. Walls in line with
            // curWall, or at an angle below 3, are skipped, since changing the length along the
            // line would not move them sideways.
            bool changePointIsInLine = DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(curWall.EndingPointData.toVector2(), clickWallStartPoint.toVector2(), clickWallEndPoint.toVector2());
            float angel = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(curWall.EndingPointData.toVector2(), clickWallStartPoint.toVector2(), clickWallEndPoint.toVector2());
            
            if (changePointIsInLine || angel < 3)
            {
                continue;
            }
            // Each accepted neighbour is locked and gets its midpoint, which sortPoints needs.
            n.changeWallLock = ChangeWallLockType.Lock;
            n.centerPoint = Vector2.MoveTowards(n.StartingPointData.toVector2(), n.EndingPointData.toVector2(), (float)n.GetWallDis() / 2.0f);
            modifyWalls.Add(n);
        }

        foreach (AthenaWall n in EndPointRelationWalls)
        {            
            if (n == null || n.GUID == curWall.GUID)
            {
                continue;
            }
            AthenaPoint clickWallStartPoint = n.StartingPointData;
            AthenaPoint clickWallEndPoint = n.EndingPointData;
            if (clickWallStartPoint == null || clickWallEndPoint == null)
            {
                continue;
            }
            // Mirror of the loop above: neighbours at the end point are tested against curWall's
            // starting point.
            bool changePointIsInLine = DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(curWall.StartingPointData.toVector2(), clickWallStartPoint.toVector2(), clickWallEndPoint.toVector2());
            float angel = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(curWall.StartingPointData.toVector2(), clickWallStartPoint.toVector2(), clickWallEndPoint.toVector2());
           
            if (changePointIsInLine || angel < 3)
            {               
                continue;
            }
            n.changeWallLock = ChangeWallLockType.Lock;
            n.centerPoint = Vector2.MoveTowards(n.StartingPointData.toVector2(), n.EndingPointData.toVector2(), (float)n.GetWallDis() / 2.0f);
            modifyWalls.Add(n);
        }
        // Ordering and the final lock states are applied only on iOS and Android; other devices
        // get the list in the order it was built.
        if(ShareMethods.curDeviceType == MyDeviceType.ios || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            sortPoints(modifyWalls, curWall);
        }
        return modifyWalls;        
    }

    /// <summary>
    /// Orders modifyWalls in place and sets lock states on the walls and their endpoints. In every
    /// non-empty result the first wall is unlocked.
    /// </summary>
    private void sortPoints(List<AthenaWall> modifyWalls, AthenaWall curWall)
    {
        if (modifyWalls.Count > 2)
        {
            // More than two walls are sorted around their centroid, reversed, and then rotated so
            // that the first wall whose centre lies right of and below curWall's centre comes
            // first.
            ClockwiseSortPoints(modifyWalls);
            List<AthenaWall> reverseModifyWalls = new List<AthenaWall>();
            for (int i = modifyWalls.Count - 1; i >= 0; i--)
            {
                AthenaWall currentwall = modifyWalls[i];
                reverseModifyWalls.Add(currentwall);
            }
            // If no wall qualifies, the index stays 0 and the reversed order is kept.
            int ChangeWallClickIndex = 0;
            for (int i = 0; i < reverseModifyWalls.Count; i++)
            {
                AthenaWall aw = reverseModifyWalls[i];
                if (aw.centerPoint.x > curWall.centerPoint.x)
                {
                    if (aw.centerPoint.y < curWall.centerPoint.y)
                    {
                        ChangeWallClickIndex = i;
                        break;
                    }
                }
            }
            // Rotation example: with reversed order A, B, C, D and a match at index 2, the first
            // two are moved to the back, giving C, D, A, B.
            if (ChangeWallClickIndex >= 0)
            {
                List<AthenaWall> removeList = reverseModifyWalls.Take(ChangeWallClickIndex).ToList();
                foreach (AthenaWall tempRemoveWall in removeList)
                {
                    reverseModifyWalls.Remove(tempRemoveWall);
                }
                foreach (AthenaWall tempRemoveWall in removeList)
                {
                    reverseModifyWalls.Add(tempRemoveWall);
                }
                removeList.Clear();
                modifyWalls.Clear();
                modifyWalls.AddRange(reverseModifyWalls);
                reverseModifyWalls.Clear();
            }
        }
        else
        if (modifyWalls.Count == 2)
        {                       
            // With two walls, the one whose centre has the larger x goes first and is unlocked,
            // and the other is locked.
            AthenaWall firstWall = modifyWalls[0];
            AthenaWall nextWall = modifyWalls[1];
            if (firstWall.centerPoint.x < nextWall.centerPoint.x)
            {
                modifyWalls.Clear();
                modifyWalls.Add(nextWall);
                modifyWalls.Add(firstWall);
            }
            modifyWalls[0].changeWallLock = ChangeWallLockType.Unlock;
            modifyWalls[1].changeWallLock = ChangeWallLockType.Lock;
        }
        if (modifyWalls.Count > 0)
        {            
            modifyWalls[0].changeWallLock = ChangeWallLockType.Unlock;
            // A single wall that is curWall itself stays Normal. Its endpoint with the larger X is
            // unlocked and the other is locked; on equal X the start is locked.
            if (modifyWalls.Count == 1)
            {
                if (modifyWalls[0].GUID == curWall.GUID)
                {
                    modifyWalls[0].changeWallLock = ChangeWallLockType.Normal;
                    if (modifyWalls[0].StartingPointData != null && modifyWalls[0].EndingPointData != null)
                    {
                        if (modifyWalls[0].StartingPointData.X > modifyWalls[0].EndingPointData.X)
                        {
                            modifyWalls[0].StartingPointData.changePointLock = ChangeWallLockType.Unlock;
                            modifyWalls[0].EndingPointData.changePointLock = ChangeWallLockType.Lock;
                        }
                        else
                        {
                            modifyWalls[0].StartingPointData.changePointLock = ChangeWallLockType.Lock;
                            modifyWalls[0].EndingPointData.changePointLock = ChangeWallLockType.Unlock;
                        }
                    }
                }
            }
            else
            {
                // With several walls, curWall's lock moves to its free endpoint and the wall
                // itself becomes Normal. The start is checked first, and endpoints of all other
                // walls are reset to Normal.
                foreach (AthenaWall aw in modifyWalls)
                {
                    if (aw.GUID == curWall.GUID)
                    {
                        if (aw.StartingPointData != null && aw.StartingPointData.getRelationWalls().Count == 1)
                        {
                            aw.StartingPointData.changePointLock = aw.changeWallLock;
                            aw.changeWallLock = ChangeWallLockType.Normal;
                        }
                        else if (aw.EndingPointData != null && aw.EndingPointData.getRelationWalls().Count == 1)
                        {
                            aw.EndingPointData.changePointLock = aw.changeWallLock;
                            aw.StartingPointData.changePointLock = ChangeWallLockType.Normal;
                            aw.changeWallLock = ChangeWallLockType.Normal;
                        }
                    }
                    else
                    {
                        if (aw.StartingPointData != null)
                        {
                            aw.StartingPointData.changePointLock = ChangeWallLockType.Normal;
                        }
                        if (aw.EndingPointData != null)
                        {
                            aw.EndingPointData.changePointLock = ChangeWallLockType.Normal;
                        }
                    }
                }
            }
        }
    }      

    /// <summary>
    /// Sorts the walls in place by the angle of their centres around the mean centre, with PointCmp
    /// as the comparison.
    /// </summary>
    private void ClockwiseSortPoints(List<AthenaWall> modifyWalls)
    {
        Vector2 vector2;
        vector2 = new Vector2();
        double x = 0;
        double y = 0;
        for (int i = 0; i < modifyWalls.Count; i++)
        {
            x += modifyWalls[i].centerPoint.x;
            y += modifyWalls[i].centerPoint.y;
        }
        
        // The cast applies to the sum before the division, so the centre is truncated integer
        // division. For example, x sums of 7.6 over 3 walls give (int)7.6 = 7 and 7 / 3 = 2.
        vector2.x = (int)x / modifyWalls.Count;
        vector2.y = (int)y / modifyWalls.Count;

        // Bubble sort: each pass swaps neighbours that PointCmp says are out of order. It is
        // stable and quadratic, which suits the few walls that meet at two points.
        for (int i = 0; i < modifyWalls.Count - 1; i++)
        {
            for (int j = 0; j < modifyWalls.Count - i - 1; j++)
            {
                if (PointCmp(modifyWalls[j].centerPoint, modifyWalls[j + 1].centerPoint, vector2))
                {
                    AthenaWall temp = modifyWalls[j];
                    modifyWalls[j] = modifyWalls[j + 1];
                    modifyWalls[j + 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when a should come after b. Points on different sides of the vertical line
    /// through the centre are ordered by side alone.
    /// </summary>
    bool PointCmp(Vector2 a, Vector2 b, Vector2 center)
    {
        if ((a.x - center.x >= 0) != (b.x - center.x >= 0))
            return a.x - center.x >= 0;
        if (a.x - center.x == 0 && b.x - center.x == 0)
            return a.y > b.y;
       
        // The cross product of the two offsets decides the order. Convert.ToInt32 rounds it to the
        // nearest integer, so values between -0.5 and 0.5 count as 0, and results beyond the Int32
        // range throw OverflowException.
        int det = System.Convert.ToInt32((a.x - center.x) * (b.y - center.y) - (b.x - center.x) * (a.y - center.y));
        if (det < 0)
            return true;
        if (det > 0)
            return false;
        // When the cross product is 0, the point farther from the centre goes later, with squared
        // distances compared.
        double d1 = (a.x - center.x) * (a.x - center.x) + (a.y - center.y) * (a.y - center.y);
        double d2 = (b.x - center.x) * (b.x - center.x) + (b.y - center.y) * (b.y - center.y);
        return d1 > d2;
    }
}
