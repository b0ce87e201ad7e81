/*
 * Moves one plan point to a marked position and then settles it: the point either snaps onto a
 * nearby point and absorbs it, or is placed at its raw or wall-projected position. Callers set the
 * point GUID with SetCurAthenaPoint, optionally pass neighbouring points with
 * SetdragCurPointRelationPoints, store the target with MarkDragV3, and then call renderPoint. All
 * three values persist between calls, so a later renderPoint reuses whatever was set last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Athena2DPointEdit
{   
    /// <summary>
    /// GUID of the point that renderPoint edits; while it is null or empty, renderPoint changes
    /// nothing.
    /// </summary>
    private string thisPointGUID;
    /// <summary>
    /// Copy of the list passed in, so later adding to or removing from the caller's list does not
    /// change it.
    /// </summary>
    private List<RoomPointDto> dragRelationPoints;
    /// <summary>
    /// Target of the next renderPoint; MarkDragV3 writes only x and y, so z stays 0.
    /// </summary>
    Vector3 tempEndV3 = Vector3.zero;
    public void SetCurAthenaPoint(string GUID)
    {
        thisPointGUID = GUID;   
    }
    public void SetdragCurPointRelationPoints(List<RoomPointDto> points)
    {
        dragRelationPoints = new List<RoomPointDto>(points);
    }

    public void MarkDragV3(float X, float Y)
    {
        tempEndV3.x = X; tempEndV3.y = Y;
    }
    
   
    public void renderPoint(Boolean isDragPoing)   
    {          
        Vector3 dragV3 = tempEndV3;
        
        if (!string.IsNullOrEmpty(thisPointGUID))
        {
            AthenaPoint curDragAthenaPoint = AthenaPoint.getAthenaPointByGUID(thisPointGUID);
            if (curDragAthenaPoint != null)
            {
                // The point is moved to the raw target first so the snap tests below judge it
                // where it was dropped.
                curDragAthenaPoint.SetPointByXY(dragV3.x, dragV3.y);

                if (dragRelationPoints != null && dragRelationPoints.Count > 0)
                {
                    foreach (RoomPointDto d in dragRelationPoints)
                    {
                        if (d != null)
                        {
                            AthenaPoint RelationPointData = AthenaPoint.getAthenaPointByGUID(d.gUID);
                            if (RelationPointData != null)
                            {
                                // Each listed point goes back to the coordinates stored in its
                                // DTO; null entries and GUIDs that find no point are skipped.
                                RelationPointData.SetPointByXY((float)d.x, (float)d.y);
                            }
                        }
                    }
                }

                Vector2 postion = new Vector2(dragV3.x, dragV3.y);
                AthenaPoint intersectPoint = null;
                float _OverlapDifference = PlatformDefaultValue.overlapDifference;
                // A drag uses the platform overlap tolerance; any other call, such as the one from
                // setWallSize, uses the fixed 9.8, so a point within that distance is caught.
                if (!isDragPoing)
                {
                    _OverlapDifference = 9.8f; 
                }              
                Boolean PointToPointb = DORBERIX.DrawRoom.JudgePointToPoint(postion, curDragAthenaPoint.GUID, out intersectPoint, _OverlapDifference);//是否修改至另外一个点
                if (PointToPointb)
                {
                    if (intersectPoint != null)
                    {
                        
                        // Walls are walked from the end because a wall may be removed inside the
                        // loop; walking forward would skip the wall that follows each removed one.
                        for (int i = DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Count - 1; i >= 0; i--)
                        {
                            AthenaWall tempWall = DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls[i];
                            if (tempWall == null || tempWall.StartingPointData == null || tempWall.EndingPointData == null)
                            {
                                continue;
                            }

                            if (tempWall.StartingPoint == intersectPoint.GUID)
                            {
                                tempWall.setStartAndEndPoint(curDragAthenaPoint, tempWall.EndingPointData);
                            }
                            if (tempWall.EndingPoint == intersectPoint.GUID)
                            {
                                tempWall.setStartAndEndPoint(tempWall.StartingPointData, curDragAthenaPoint);
                            }
                            // A wall that ran between the dragged point and the absorbed point now
                            // starts and ends at the same GUID, so it is dropped.
                            if (tempWall.StartingPoint == tempWall.EndingPoint)
                            {
                                DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Remove(tempWall);
                            }
                        }
                        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Remove(intersectPoint);//删除被吸附的点
                    }
                }
                else
                {
                    Vector2 intersect = Vector2.zero;
                    if (isDragPoing)
                    {
                        // The Vector3 converts to Vector2 by keeping x and y, so a drag keeps its
                        // raw position and gets no wall projection.
                        intersect = dragV3;
                    }
                    else
                    {
                        DORBERIX.FromPointToDo.JudgePointToWall(postion, curDragAthenaPoint.GUID, out intersect);//用户修改的点是否与直线相交
                    }
                    curDragAthenaPoint.SetPointByXY(intersect.x, intersect.y);
                    if (ShareMethods.curDeviceType == MyDeviceType.ios || ShareMethods.curDeviceType == MyDeviceType.Android || DrawRoomScript.drawRoomScript.isDrawRoom)
                    {
                        // The plan's y becomes the z of the refresh position, and y is set to 0.
                        DrawHouseImage.current.RefreshPoints(new Vector3(intersect.x, 0, intersect.y));
                    }
                    
                    DORBERIX.DrawRect.WallToWall(null);//执行吸附线条
                }
                // Runs after either branch, so the reset happens whether or not the point merged.
                DORBERIX.DrawRect.ClearOnePoint();//重置正方形吸附信息
            }
        }            
    }
}
