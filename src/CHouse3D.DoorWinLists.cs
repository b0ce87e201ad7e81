/*
 * Collects the doors, windows and holes on a wall, orders them along the wall, and turns them into
 * columns of vertical points between two heights on one face of the wall mesh.
 * GetDoorWinListByWall and GetDoorWinListByGaiaWall each build a list of openings, give each a
 * marginLeft offset measured from one end of the wall, and sort the list ascending by that offset.
 * GetDoorWinListByWall_new calls GetDoorWinListByWall and drops openings that lie wholly outside
 * the height band. It reads each remaining opening's width, height and floor clearance through
 * returnLengthHeightMarginFlootByMyDoorWinInWall, splits each opening into a begin edge and an end
 * edge, and emits one point column per distinct edge. Create3DRoom has an empty body.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Rendering;
using GaiaDrawingEnginee;
using System;
using System.Timers;
using System.Runtime.InteropServices;
using Color = UnityEngine.Color;
using GaiaDrawingEnginee.Attachment;



public partial class CHouse3D : MonoBehaviour

{

    /// <summary>
    /// Works only from the GaiaWall's own attachments. A null wall gives an empty list. A window's
    /// marginLeft is half its specification length. For any other type, marginLeft is the 2D
    /// distance from the wall's starting point to the attachment's drawn object, and only when the
    /// wall GUID matches the attachment's face or back wall; otherwise marginLeft is not set here.
    /// </summary>
    public void GetDoorWinListByGaiaWall(GaiaWall _wall, out List<MyDoorWinInWall> doorWinInWall)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByGaiaWall start  ", false);
        // The list is created before the null check, so callers always receive a list, empty in
        // the no-wall case.
        doorWinInWall = new List<MyDoorWinInWall>();
        if (_wall == null)
        {
            return;
        }
        // Regular double-face attachments take precedence. The single LWinB attachment is used
        // only when the wall has no regular ones.
        if (_wall.GetDoubleFaceAttachments().Count > 0)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByGaiaWall 1  ", false);
            List<DoubleFaceAttachment> _DoubleFaceAttachmentList = _wall.GetDoubleFaceAttachments();
            foreach (DoubleFaceAttachment item in _DoubleFaceAttachmentList)
            {
                MyDoorWinInWall _myDoorWinInWall = new MyDoorWinInWall();
                _myDoorWinInWall.doubleFaceAttachment = item;
                if (item.Type == GaiaDrawingEnginee.Attachment.AttachmentType.Window)
                {
                    _myDoorWinInWall.marginLeft = item.Specification.Length / 2;
                }
                else
                {
                    if (item.AttachedWallFaceGUID == _wall.GUID)
                    {
                        // The drawn object is found by its GUID among all children of the 2D
                        // drawing parent. Its localPosition x and y are compared with the wall
                        // start's x and z. For example, a start of (0, 0, 0) and a local position
                        // of (3, 4) give a marginLeft of 5.
                        GameObject _item = ShareMethods.GetSubGameObjectOnAllChildrenBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, item.GUID);
                        float _distance = Vector2.Distance(new Vector2(_wall.StartingPoint.ToVector3().x, _wall.StartingPoint.ToVector3().z), new Vector2(_item.transform.localPosition.x, _item.transform.localPosition.y));

                        _myDoorWinInWall.marginLeft = _distance;
                    }
                    else if (item.AttachedWallBackGUID == _wall.GUID)
                    {
                        // The back-face case measures the same way as the front face, from the
                        // same wall starting point.
                        GameObject _item = ShareMethods.GetSubGameObjectOnAllChildrenBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, item.GUID);
                        float _distance = Vector2.Distance(new Vector2(_wall.StartingPoint.ToVector3().x, _wall.StartingPoint.ToVector3().z), new Vector2(_item.transform.localPosition.x, _item.transform.localPosition.y));

                        _myDoorWinInWall.marginLeft = _distance;
                    }

                }

                doorWinInWall.Add(_myDoorWinInWall);
            }
        }
        else if (_wall.GetLWinBDoubleFaceAttachments() != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByGaiaWall 2  ", false);
            MyDoorWinInWall _myDoorWinInWall = new MyDoorWinInWall();
            _myDoorWinInWall.doubleFaceAttachment = _wall.GetLWinBDoubleFaceAttachments();
            // The LWinB entry is centred like a window: its marginLeft is half of
            // LWinBSpecification.Length.
            _myDoorWinInWall.marginLeft = _wall.GetLWinBDoubleFaceAttachments().LWinBSpecification.Length / 2;
            doorWinInWall.Add(_myDoorWinInWall);
        }
        //把门窗洞排序
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByGaiaWall 3  ", false);
        // Exchange sort ascending by marginLeft. Equal values are never swapped. For example, [5,
        // 2, 8] swaps at i=0, j=1 to give [2, 5, 8], and no later comparison swaps. The cost is
        // quadratic, but the lists hold one wall's openings.
        for (int i = 0; i < doorWinInWall.Count; i++)
        {
            for (int j = i + 1; j < doorWinInWall.Count; j++)
            {
                if (doorWinInWall[i].marginLeft > doorWinInWall[j].marginLeft)
                {
                    MyDoorWinInWall _tempDoorWinInWall = doorWinInWall[i];
                    doorWinInWall[i] = doorWinInWall[j];
                    doorWinInWall[j] = _tempDoorWinInWall;
                }
            }
        }

    }
    /// <summary>
    /// Produces the output only when both wall endpoints and the wall's 3D object exist; otherwise
    /// the output is an empty list. isMarginBP chooses WallMesh_A (true) or WallMesh_B (false). It
    /// is also passed to GetDoorWinListByWall, which then measures offsets from the wall's begin
    /// point or its end point, so both choices describe the same face. bottomNum and topNum bound
    /// every column.
    /// </summary>
    public void GetDoorWinListByWall_new(RoomWallDto _wall, float bottomNum, float topNum, out List<MyDoorWinInWallPoints> doorWinInWallPoints, bool isMarginBP)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall_new start  ", false);
        doorWinInWallPoints = new List<MyDoorWinInWallPoints>();
        RoomPointDto beginPointDto = null, endPointDto = null;
        ShareMethods.GetWallBeginAndEndPoint(_wall, out beginPointDto, out endPointDto);
        GameObject _wallGObj = ShareMethods.GetWall3DGObj(_wall);
        if (beginPointDto != null && endPointDto != null && _wallGObj != null)
        {
            GameObject _guanMianSelfObj = null;
            if (isMarginBP)
            {
                _guanMianSelfObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "WallMesh_A");
            }
            else
            {
                _guanMianSelfObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "WallMesh_B");
            }

            // Only the first four mesh vertices are read. Vertex 0 is projected onto the wall axis
            // to compute chaLeft. The segment from vertex 3 to vertex 2 is where every horizontal
            // offset is turned into a point.
            Mesh guanMianSelfMesh = _guanMianSelfObj.GetComponent<MeshFilter>().mesh;
            List<Vector3> guanMianPointList = new List<Vector3>();
            for (int i = 0; i < 4; i++)
            {
                guanMianPointList.Add(guanMianSelfMesh.vertices[i]);
            }
            List<MyDoorWinInWall> doorWinInWall = null;
            // The openings arrive sorted by marginLeft in undivided units. Below, they are divided
            // by ShareMethods.exceptNum.
            GetDoorWinListByWall(_wall, out doorWinInWall, isMarginBP);

            //移除天花板和地板符合
            for (int i = doorWinInWall.Count - 1; i >= 0; i--)
            {
                // Walks backwards so that Remove does not shift unvisited items. An opening is
                // dropped when its bottom is at or above topNum, or its top is at or below
                // bottomNum. For example, with a band of 0 to 2.8, an opening from 0.9 to 2.4
                // stays, one starting at 2.8 is dropped, and one ending exactly at 0 is dropped.
                MyDoorWinInWall _doorWin = doorWinInWall[i];
                float length = 0;
                float height = 0;
                float marginFloor = 0;
                string guid = null;
                returnLengthHeightMarginFlootByMyDoorWinInWall(_wall, _doorWin, out length, out height, out marginFloor, out guid);
                if (marginFloor >= topNum || bottomNum >= marginFloor + height)
                {
                    doorWinInWall.Remove(_doorWin);
                }
            }

            //装换位数据信息
            List<MyDoorWinInWallSortData> doorWinInWallDatas = new List<MyDoorWinInWallSortData>();
            for (int i = 0; i < doorWinInWall.Count; i++)
            {
                MyDoorWinInWall _doorWin = doorWinInWall[i];

                float length = 0;
                float height = 0;
                float marginFloor = 0;
                string guid = null;
                returnLengthHeightMarginFlootByMyDoorWinInWall(_wall, _doorWin, out length, out height, out marginFloor, out guid);
                float beginMarginLeft = 0;
                float endMarginLeft = 0;

                float chaLeft = 0;

                // The wall endpoints are divided by exceptNum so they are in the same units as the
                // mesh vertices used in the projection.
                Vector2 beginPoint = new Vector2((float)beginPointDto.x / ShareMethods.exceptNum, (float)beginPointDto.y / ShareMethods.exceptNum);
                Vector2 endPoint = new Vector2((float)endPointDto.x / ShareMethods.exceptNum, (float)endPointDto.y / ShareMethods.exceptNum);
                bool isOnlyPoint = false;
                // When the call reports isOnlyPoint as false, chaLeft becomes twice the distance
                // from the projected foot of vertex 0 to the wall end point (B mesh) or to the
                // begin point (A mesh). This shift is added to both edge offsets of every opening.
                Vector2 intersectionPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPointExtensionCord(beginPoint, endPoint, new Vector2(guanMianPointList[0].x, guanMianPointList[0].z), out isOnlyPoint);
                if (!isOnlyPoint)
                {
                    if (_guanMianSelfObj.name.Contains("_B"))
                    {
                        chaLeft = Vector2.Distance(intersectionPoint, endPoint) * 2;
                    }
                    else
                    {
                        chaLeft = Vector2.Distance(intersectionPoint, beginPoint) * 2;
                    }

                }
                // For provider version 2, the shift is cancelled. In that version
                // GetDoorWinListByWall also skips subtracting lineWidth.
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    chaLeft = 0;
                }
                    // The edges lie at the centre offset minus and plus half the width, plus the
                    // shift. For example, a divided marginLeft of 1.5, a length of 0.9 and a
                    // chaLeft of 0.1 give a begin of 1.15 and an end of 2.05.
                    beginMarginLeft = (float)_doorWin.marginLeft / ShareMethods.exceptNum - length / 2 + chaLeft;
                endMarginLeft = (float)_doorWin.marginLeft / ShareMethods.exceptNum + length / 2 + chaLeft;

                MyDoorWinInWallSortData _doorWinBeginData = new MyDoorWinInWallSortData();
                // bottomPoint is the point the helper returns for this offset along
                // vertices[3]→vertices[2]. Only its x and z are used later; the heights come from
                // bottomNum, topNum and the opening.
                _doorWinBeginData.bottomPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(guanMianPointList[3], guanMianPointList[2], beginMarginLeft);
                _doorWinBeginData.doorWinData = _doorWin;
                _doorWinBeginData.isBegin = true;
                _doorWinBeginData.mLeft = beginMarginLeft;
                _doorWinBeginData.guid = guid;
                _doorWinBeginData.marginFloor = marginFloor;
                _doorWinBeginData.height = height;
                // marginTop is the top height of the opening. It is the key for the top-down
                // ordering used when stacking points in a column.
                _doorWinBeginData.marginTop = marginFloor + height;
                doorWinInWallDatas.Add(_doorWinBeginData);

                MyDoorWinInWallSortData _doorWinEndData = new MyDoorWinInWallSortData();
                _doorWinEndData.bottomPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(guanMianPointList[3], guanMianPointList[2], endMarginLeft);
                _doorWinEndData.doorWinData = _doorWin;
                _doorWinEndData.isBegin = false;
                _doorWinEndData.mLeft = endMarginLeft;
                _doorWinEndData.guid = guid;
                _doorWinEndData.marginFloor = marginFloor;
                _doorWinEndData.height = height;
                _doorWinEndData.marginTop = marginFloor + height;
                doorWinInWallDatas.Add(_doorWinEndData);
            }

            // Without openings, no columns are produced, and the output stays empty.
            if (doorWinInWallDatas.Count > 0)
            {
                //排序 
                List<MyDoorWinInWallSortData> doorWinInWallDatas_top = doorWinInWallDatas.OrderByDescending(p => p.marginTop).ToList();
                // Sorting by mLeft descending, then reading from the last index, visits edges from
                // the smallest offset to the largest. OrderByDescending is stable, so among equal
                // offsets, the begin entry of an opening stays ahead of its end entry.
                List<MyDoorWinInWallSortData> doorWinInWallDatas_cha = doorWinInWallDatas.OrderByDescending(p => p.mLeft).ToList();
                //添加数据
                for (int i = doorWinInWallDatas_cha.Count - 1; i >= 0; i--)
                {
                    MyDoorWinInWallSortData _doorWinInWallSortData = doorWinInWallDatas_cha[i];

                    // Coincident edges are merged. If this edge's bottomPoint lies within 0.01 of
                    // the next edge toward index 0, this one is removed and the one at i-1 is
                    // kept. A typical case is one opening ending where the next begins. Removing
                    // index i and moving on to i-1 leaves the unvisited indices unchanged.
                    if (i - 1 >= 0)
                    {
                        MyDoorWinInWallSortData _doorWinInWallSortData_temp = doorWinInWallDatas_cha[i - 1];
                        float _pdDis = Vector3.Distance(_doorWinInWallSortData.bottomPoint, _doorWinInWallSortData_temp.bottomPoint);
                        if (_pdDis < 0.01f)
                        {
                            doorWinInWallDatas_cha.Remove(_doorWinInWallSortData);
                        }
                    }

                }
                // One column per surviving edge, added in order of increasing offset. Each column
                // starts at topNum, gains points for every opening the edge passes through, and
                // closes at bottomNum.
                for (int i = doorWinInWallDatas_cha.Count - 1; i >= 0; i--)
                {
                    MyDoorWinInWallPoints doorWinInWallPoint = new MyDoorWinInWallPoints();
                    if (doorWinInWallPoint.pointsAndRelation == null)
                    {
                        doorWinInWallPoint.pointsAndRelation = new List<MyDoorWinInWallPointAndRelation>();
                    }
                    MyDoorWinInWallSortData _doorWinInWallSortData = doorWinInWallDatas_cha[i];

                    Vector3 _topPoint = new Vector3(_doorWinInWallSortData.bottomPoint.x, topNum, _doorWinInWallSortData.bottomPoint.z);
                    Vector3 _bottomPoint = new Vector3(_doorWinInWallSortData.bottomPoint.x, bottomNum, _doorWinInWallSortData.bottomPoint.z);

                    // The top point initially has nexePointRelation true and isBegin false. Both
                    // may be changed later in this loop.
                    MyDoorWinInWallPointAndRelation _pointAndRelation_top = new MyDoorWinInWallPointAndRelation();
                    _pointAndRelation_top.point = _topPoint;
                    _pointAndRelation_top.nexePointRelation = true;
                    _pointAndRelation_top.isBegin = false;
                    doorWinInWallPoint.pointsAndRelation.Add(_pointAndRelation_top);

                    // Both edge entries of an opening appear in doorWinInWallDatas_top. Recording
                    // the GUID after the first processed entry keeps each opening to one
                    // contribution per column. Openings are handled from the highest top down. A
                    // null GUID is recorded too, so later openings whose GUID is also null are
                    // skipped in this column.
                    List<String> drawedGUIDList = new List<string>();
                    for (int j = 0; j < doorWinInWallDatas_top.Count; j++)
                    {
                        MyDoorWinInWallSortData _doorWinInWallSortData_temp = doorWinInWallDatas_top[j];

                        if (drawedGUIDList.Contains(_doorWinInWallSortData_temp.guid))
                        {
                            //如果已经画过的跳过移动线
                            continue;
                        }
                        float length = 0;
                        float height = 0;
                        float marginFloor = 0;
                        string guid = null;
                        returnLengthHeightMarginFlootByMyDoorWinInWall(_wall, _doorWinInWallSortData_temp.doorWinData, out length, out height, out marginFloor, out guid);
                        // For example, with topNum 2.8, marginFloor 2.0 and height 1.0, the height
                        // becomes 0.799, putting the opening's top at 2.799.
                        if ((height + marginFloor) >= topNum)
                        {
                            //配平个单位常数，不然穿模
                            height = topNum - marginFloor - 0.001f;
                        }
                        Vector3 _beginPointStart = Vector3.zero;
                        Vector3 _beginPointEnd = Vector3.zero;

                        Vector3 _endPointStart = Vector3.zero;
                        Vector3 _endPointEnd = Vector3.zero;

                        // A tolerance of 0.01 in offset units. It lets a column that sits exactly
                        // on an opening's edge still count as inside it.
                        float chaKuan = 0.01f;

                        // Begin entry: the opening spans mLeft to mLeft+length. It is skipped
                        // unless the column lies within that span widened by 0.01 on each side.
                        // For example, with a begin at 1.15 and a length of 0.9, a column at 1.6
                        // is kept. A column at 2.2 is skipped because 1.14 < 2.2 and 2.06 < 2.2.
                        if (_doorWinInWallSortData_temp.isBegin)
                        {
                            if (_doorWinInWallSortData_temp.mLeft - chaKuan < _doorWinInWallSortData.mLeft && _doorWinInWallSortData_temp.mLeft + length + chaKuan < _doorWinInWallSortData.mLeft)
                            {
                                continue;
                            }
                            else if (_doorWinInWallSortData_temp.mLeft - chaKuan > _doorWinInWallSortData.mLeft)
                            {
                                continue;
                            }
                            // The opening's top line and bottom line are built along the wall at
                            // heights marginFloor+height and marginFloor. Their far end is found
                            // from the offset mLeft+length on the same vertices[3]→vertices[2]
                            // segment.
                            _beginPointStart = new Vector3(_doorWinInWallSortData_temp.bottomPoint.x, (height + marginFloor), _doorWinInWallSortData_temp.bottomPoint.z);
                            _beginPointEnd = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(guanMianPointList[3], guanMianPointList[2], _doorWinInWallSortData_temp.mLeft + length);
                            _beginPointEnd.y = (height + marginFloor);

                            _endPointStart = new Vector3(_doorWinInWallSortData_temp.bottomPoint.x, marginFloor, _doorWinInWallSortData_temp.bottomPoint.z);
                            _endPointEnd = new Vector3(_beginPointEnd.x, marginFloor, _beginPointEnd.z);
                        }
                        else
                        {
                            // End entry: the span runs from mLeft-length to mLeft. The column is
                            // skipped when it lies more than 0.01 past the end, or more than 0.01
                            // before both the start and the end.
                            if (_doorWinInWallSortData_temp.mLeft + chaKuan < _doorWinInWallSortData.mLeft)
                            {
                                continue;
                            }
                            else if (_doorWinInWallSortData_temp.mLeft - length - chaKuan > _doorWinInWallSortData.mLeft && _doorWinInWallSortData_temp.mLeft - chaKuan > _doorWinInWallSortData.mLeft)
                            {
                                continue;
                            }
                            // This is the mirror of the begin case: the near end is found from the
                            // offset mLeft-length, and the entry's own bottomPoint is the far end.
                            _beginPointStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(guanMianPointList[3], guanMianPointList[2], _doorWinInWallSortData_temp.mLeft - length);
                            _beginPointStart.y = (height + marginFloor);
                            _beginPointEnd = new Vector3(_doorWinInWallSortData_temp.bottomPoint.x, (height + marginFloor), _doorWinInWallSortData_temp.bottomPoint.z);
                            _endPointStart = new Vector3(_beginPointStart.x, marginFloor, _beginPointStart.z);
                            _endPointEnd = new Vector3(_doorWinInWallSortData_temp.bottomPoint.x, marginFloor, _doorWinInWallSortData_temp.bottomPoint.z);
                        }
                        // isBegin on the added points becomes false when the column stands within
                        // 0.02 horizontally of the opening's far end (_endPointEnd). It stays true
                        // otherwise.
                        bool _pdBottomOrTop = true;
                        if (Vector3.Distance(_doorWinInWallSortData.bottomPoint, new Vector3(_endPointEnd.x, _doorWinInWallSortData.bottomPoint.y, _endPointEnd.z)) < 0.02f)
                        {
                            _pdBottomOrTop = false;
                        }

                        // Adds a point at the opening's top height on this column. Its relation
                        // flag is true only when this is a begin entry whose bottomPoint is within
                        // 0.01 of the column, that is, when the column is the opening's own left
                        // edge.
                        if (_beginPointStart.y < topNum)
                        {
                            MyDoorWinInWallPointAndRelation _pointAndRelation_f_r = new MyDoorWinInWallPointAndRelation();
                            _pointAndRelation_f_r.point = new Vector3(_doorWinInWallSortData.bottomPoint.x, (height + marginFloor), _doorWinInWallSortData.bottomPoint.z);
                            if (_doorWinInWallSortData_temp.isBegin && Vector3.Distance(_doorWinInWallSortData.bottomPoint, _doorWinInWallSortData_temp.bottomPoint) < 0.01f)
                            {
                                _pointAndRelation_f_r.nexePointRelation = true;
                            }
                            else
                            {
                                _pointAndRelation_f_r.nexePointRelation = false;
                            }
                            _pointAndRelation_f_r.isBegin = _pdBottomOrTop;
                            doorWinInWallPoint.pointsAndRelation.Add(_pointAndRelation_f_r);
                        }
                        else
                        {
                            _pointAndRelation_top.nexePointRelation = false;
                            _pointAndRelation_top.isBegin = true;

                        }
                        if ((height + marginFloor) > topNum)
                        {
                            _pointAndRelation_top.nexePointRelation = false;
                        }
                        // Adds a point at the opening's bottom height, with the relation flag
                        // true, only when the opening starts above bottomNum. An opening resting
                        // on the floor therefore adds no bottom point.
                        if (_endPointEnd.y > bottomNum)
                        {
                            MyDoorWinInWallPointAndRelation _pointAndRelation_f_l = new MyDoorWinInWallPointAndRelation();
                            _pointAndRelation_f_l.point = new Vector3(_doorWinInWallSortData.bottomPoint.x, marginFloor, _doorWinInWallSortData.bottomPoint.z);
                            _pointAndRelation_f_l.nexePointRelation = true;
                            _pointAndRelation_f_l.isBegin = _pdBottomOrTop;
                            doorWinInWallPoint.pointsAndRelation.Add(_pointAndRelation_f_l);
                        }
                        drawedGUIDList.Add(_doorWinInWallSortData_temp.guid);

                    }


                    //闭合线
                    MyDoorWinInWallPointAndRelation _pointAndRelation_bottom = new MyDoorWinInWallPointAndRelation();
                    // The closing point at bottomNum has both flags false. For a column on a
                    // window's left edge, the point order is: top, window top, window bottom,
                    // closing bottom.
                    _pointAndRelation_bottom.point = _bottomPoint;
                    _pointAndRelation_bottom.nexePointRelation = false;
                    _pointAndRelation_bottom.isBegin = false;
                    doorWinInWallPoint.pointsAndRelation.Add(_pointAndRelation_bottom);
                    doorWinInWallPoints.Add(doorWinInWallPoint);
                }


            }

        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall_new end  ", false);
    }
    //测量门窗洞的数据，   宽 高 距离地板的垂直高度
    private void returnLengthHeightMarginFlootByMyDoorWinInWall(RoomWallDto _wall, MyDoorWinInWall _doorWinInWall, out float length, out float height, out float marginFloor, out string guid)
    {
        length = 0;
        height = 0;
        marginFloor = 0;
        guid = null;
        if (_doorWinInWall._myDoor != null)
        {
            // realSize is split on '_'. Field 0 becomes the length and field 2 the height; field 1
            // is not read. Both are divided by furnitureScale and then by exceptNum. For example,
            // "900_120_2100" uses 900 and 2100 before division. A string with fewer than three
            // fields makes _arr[2] out of range.
            string[] _arr = _doorWinInWall._myDoor.realSize.Split('_');

            length = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_arr[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
            height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_arr[2]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
            marginFloor = (float)_doorWinInWall._myDoor.marginFloor / ShareMethods.exceptNum;
            guid = _doorWinInWall._myDoor.gUID;

        }
        else if (_doorWinInWall._myWin != null)
        {
            string[] _arr = _doorWinInWall._myWin.realSize.Split('_');

            length = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_arr[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
            height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_arr[2]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
            marginFloor = (float)_doorWinInWall._myWin.marginFloor / ShareMethods.exceptNum;
            guid = _doorWinInWall._myWin.gUID;
        }
        else if (_doorWinInWall._myHole != null)
        {
            string[] _arr = _doorWinInWall._myHole.realSize.Split('_');

            length = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_arr[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
            height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_arr[2]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
            marginFloor = (float)_doorWinInWall._myHole.marginFloor / ShareMethods.exceptNum;
            guid = _doorWinInWall._myHole.gUID;
        }
        else if (_doorWinInWall.doubleFaceAttachment != null)
        {
            // The double-face attachment is measured only when this wall's GaiaWall has an LWinB
            // attachment. Its size is then read from LWinBSpecification and divided by exceptNum
            // only.
            GaiaWall gaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(_wall.gUID);
            if (gaiaWall.GetLWinBDoubleFaceAttachments() != null)
            {
                length = _doorWinInWall.doubleFaceAttachment.LWinBSpecification.Length / ShareMethods.exceptNum;
                height = _doorWinInWall.doubleFaceAttachment.LWinBSpecification.Height / ShareMethods.exceptNum;
                // A missing HeightFromGround leaves marginFloor at 0, so the opening is treated as
                // starting at the floor.
                if (_doorWinInWall.doubleFaceAttachment.HeightFromGround != null)
                {
                    marginFloor = _doorWinInWall.doubleFaceAttachment.HeightFromGround.Value /ShareMethods.exceptNum;
                }
                guid = _doorWinInWall.doubleFaceAttachment.GUID;
            }
        }
    }
    /// <summary>
    /// Builds the unsorted list of openings, then sorts it ascending by marginLeft when the wall
    /// endpoints exist. The GaiaWall's LWinB attachment is added first whenever present, even when
    /// the endpoints are missing. Door, window and hole entries are added only when both endpoints
    /// exist.
    /// </summary>
    public void GetDoorWinListByWall(RoomWallDto _wall, out List<MyDoorWinInWall> doorWinInWall, bool isMarginBP)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall start  ", false);
        doorWinInWall = new List<MyDoorWinInWall>();
        RoomPointDto beginPointDto = null, endPointDto = null;
        ShareMethods.GetWallBeginAndEndPoint(_wall, out beginPointDto, out endPointDto);
        GaiaWall gaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(_wall.gUID);
        if (gaiaWall != null && gaiaWall.GetLWinBDoubleFaceAttachments() != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall 4  ", false);
            MyDoorWinInWall _myDoorWinInWall = new MyDoorWinInWall();
            _myDoorWinInWall.doubleFaceAttachment = gaiaWall.GetLWinBDoubleFaceAttachments();
            _myDoorWinInWall.marginLeft = gaiaWall.GetLWinBDoubleFaceAttachments().LWinBSpecification.Length / 2;
            doorWinInWall.Add(_myDoorWinInWall);
        }
        if (beginPointDto != null && endPointDto != null)
        {
            Vector2 baseBeginPoint = new Vector2((float)beginPointDto.x, (float)beginPointDto.y);
            // Offsets are measured from the begin point when isMarginBP is true, and from the end
            // point otherwise. This matches the mesh face chosen in GetDoorWinListByWall_new.
            if (!isMarginBP)
            {
                baseBeginPoint = new Vector2((float)endPointDto.x, (float)endPointDto.y);
            }
            //功能单独分离此处开始

            if (_wall.WallDoorList != null && _wall.WallDoorList.Count > 0)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall 1  ", false);
                foreach (RoomWallDoorDto _item in _wall.WallDoorList)
                {
                    // Null items and items with DeleteStatus 1 are left out.
                    if (_item != null && _item.DeleteStatus != 1)
                    {
                        MyDoorWinInWall _myDoorWinInWall = new MyDoorWinInWall();
                        _myDoorWinInWall._myDoor = _item;
                        // In provider version 2, the distance field depends on which side of the
                        // wall the item belongs to. distanceFromStart is used for the front wall
                        // and backWallDistanceFromStart for the back wall. If neither GUID
                        // matches, marginLeft is not set here.
                        if (ShareMethods.currentProgramData.ProviderVersion == 2)
                        {
                            if (_item.wallGUID == _wall.gUID)
                            {
                                Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.distanceFromStart);

                                _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint);
                            }
                            else if (_item.backWallGUID == _wall.gUID)
                            {
                                Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.backWallDistanceFromStart);
                                _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint);
                            }
                        }
                        else
                        {
                            Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.distanceFromStart);

                            // Outside provider version 2, distanceFromStart is always used, and
                            // ShareMethods.lineWidth is subtracted from the measured distance.
                            _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint) - ShareMethods.lineWidth;

                        }
                        doorWinInWall.Add(_myDoorWinInWall);
                    }

                }
            }
            if (_wall.WallWindowList != null && _wall.WallWindowList.Count > 0)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall 2  ", false);
                foreach (RoomWallWindowDto _item in _wall.WallWindowList)
                {
                    if (_item != null && _item.DeleteStatus != 1)
                    {
                        MyDoorWinInWall _myDoorWinInWall = new MyDoorWinInWall();
                        _myDoorWinInWall._myWin = _item;
                        // Windows follow the same version and wall-side rules as doors.
                        if (ShareMethods.currentProgramData.ProviderVersion == 2)
                        {
                            if (_item.wallGUID == _wall.gUID)
                            {
                                Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.distanceFromStart);

                                _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint);

                            }
                            else if (_item.backWallGUID == _wall.gUID)
                            {
                                Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.backWallDistanceFromStart);
                                _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint);

                            }
                        }
                        else
                        {
                            Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.distanceFromStart);

                            _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint) - ShareMethods.lineWidth;

                        }
                        doorWinInWall.Add(_myDoorWinInWall);
                    }
                }
            }
            if (_wall.WallHoleList != null && _wall.WallHoleList.Count > 0)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall 3  ", false);
                foreach (RoomWallHoleDto _item in _wall.WallHoleList)
                {
                    if (_item != null && _item.DeleteStatus != 1)
                    {
                        MyDoorWinInWall _myDoorWinInWall = new MyDoorWinInWall();
                        _myDoorWinInWall._myHole = _item;
                        // Holes follow the same version and wall-side rules as doors and windows.
                        if (ShareMethods.currentProgramData.ProviderVersion == 2)
                        {
                            if (_item.wallGUID == _wall.gUID)
                            {
                                Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.distanceFromStart);

                                _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint);

                            }
                            else if (_item.backWallGUID == _wall.gUID)
                            {
                                Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.backWallDistanceFromStart);
                                _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint);

                            }
                        }
                        else
                        {
                            Vector2 _disStartPoint = ShareMethods.GetDisStartPointLocation(_wall.gUID, _item.distanceFromStart);

                            _myDoorWinInWall.marginLeft = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(baseBeginPoint, _disStartPoint) - ShareMethods.lineWidth;
                        }

                        doorWinInWall.Add(_myDoorWinInWall);
                    }
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall 5  ", false);
            // This is the same ascending exchange sort as in GetDoorWinListByGaiaWall. Doors,
            // windows, holes and the LWinB entry end up interleaved by offset.
            for (int i = 0; i < doorWinInWall.Count; i++)
            {
                for (int j = i + 1; j < doorWinInWall.Count; j++)
                {
                    if (doorWinInWall[i].marginLeft > doorWinInWall[j].marginLeft)
                    {
                        MyDoorWinInWall _tempDoorWinInWall = doorWinInWall[i];
                        doorWinInWall[i] = doorWinInWall[j];
                        doorWinInWall[j] = _tempDoorWinInWall;
                    }
                }
            }
            ///功能单独分离此处结束
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetDoorWinListByWall end  ", false);
    }
    //通过房间数据以及墙体数据生成3d模型
    public void Create3DRoom(List<RoomDto> _roomList, List<RoomWallDto> _wallList)
    {
    }

}
