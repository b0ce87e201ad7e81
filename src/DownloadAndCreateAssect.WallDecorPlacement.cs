/*
 * Positions and orients wall decorations in 3D and sizes feature walls to fit their wall.
 * Set3DGObjPointAndRotation either attaches a product to a wall, picking the nearest wall of the
 * clicked room when its wall is unknown, or, for products not on a wall, applies the stored angle.
 * For wall products it records marginLeft, sets curtain height, chooses wall side A or B, and
 * faces the object along the wall. It reads ShareMethods.currentClickRoomGUID and consumes the
 * shared hitWallMeshName field. SetMyZaoXingQiangSize clamps a feature wall's width to its wall
 * length and its height to the room height, rescales the object and writes realSize back.
 */
using UnityEngine;
using System;

public partial class DownloadAndCreateAssect : MonoBehaviour
{


    #region 创建墙饰===============================================================================================//
    /// <summary>
    /// Rotates and positions _3DGObj and updates wallGUID, marginLeft, marginFloor and angle on
    /// _roomProDto. isCreateFromData false means the product is being placed interactively.
    /// </summary>
    public void Set3DGObjPointAndRotation(Products proDto, RoomProductDto _roomProDto, GameObject _3DGObj, bool isCreateFromData = true)//设置三维位置等
    {

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjPointAndRotation start", false);
        // A wallGUID longer than 5 characters marks a wall-mounted product; otherwise the pillar
        // or free-standing branch below applies.
        if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 5)//贴墙类
        {
            RoomWallDto _wallDto = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
            RoomDto _roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);//获取当前房间
            // When the wall is unknown, every wall of the clicked room is tried. The product point
            // is projected perpendicularly onto each wall, and the wall with the shortest distance
            // to a valid foot wins and becomes wallGUID. Walls 100000 or more units away are never
            // chosen.
            if (_wallDto == null && _roomDto != null)
            {
                float minClickDiss = 100000;
                foreach (string roomWallGUID in _roomDto.WallGUIDList)
                {
                    Vector2 _point1;
                    Vector2 _point2;
                    RoomWallDto _wallDto2 = ShareMethods.GetWallDataByGUID(roomWallGUID);
                    RoomPointDto _roomWallPoint1;
                    RoomPointDto _roomWallPoint2;
                    ShareMethods.GetWallBeginAndEndPoint(_wallDto2, out _roomWallPoint1, out _roomWallPoint2);
                    // Multiplying the 3D local x and z by exceptNum converts them back to 2D
                    // units, matching the wall points.
                    Vector2 _productPoint = new Vector2(_3DGObj.transform.localPosition.x * ShareMethods.exceptNum, _3DGObj.transform.localPosition.z * ShareMethods.exceptNum);//暂存
                    if (_roomWallPoint1 != null)
                    {
                        _point1 = new Vector2((float)_roomWallPoint1.x, (float)_roomWallPoint1.y);
                        _point2 = new Vector2((float)_roomWallPoint2.x, (float)_roomWallPoint2.y);
                        bool _haveIntersect = false;
                        Vector2 _hitPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(_point1, _point2, _productPoint, out _haveIntersect);
                        if (_haveIntersect)
                        {
                            float m_currentClickDiss = Vector2.Distance(_productPoint, _hitPoint);
                            if (m_currentClickDiss < minClickDiss)
                            {
                                minClickDiss = m_currentClickDiss;
                                _wallDto = _wallDto2;
                                _roomProDto.wallGUID = _wallDto2.gUID;
                            }
                        }
                    }
                }
            }
            RoomPointDto _point;
            RoomPointDto _endPoint;
            // marginLeft is the straight-line distance from the wall's start point to the product,
            // both in 2D units.
            if (_wallDto != null)//不是所有墙饰贴到墙上
            {
                ShareMethods.GetWallBeginAndEndPoint(_wallDto, out _point, out _endPoint);
                Vector2 _pro = new Vector2(_3DGObj.transform.localPosition.x * ShareMethods.exceptNum, _3DGObj.transform.localPosition.z * ShareMethods.exceptNum);//暂存
                if (_point != null)
                {
                    _roomProDto.marginLeft = Vector2.Distance(new Vector2((float)_point.x, (float)_point.y), _pro);                                       //记录marginLeft值
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjPointAndRotation 1 ", false);
            // Only for curtains placed interactively, the bottom is set to the room height minus
            // the model height/exceptNum/10, floored at 0.01. For example, room height 2.8 minus
            // 1.5 gives 1.3, which is stored as marginFloor in 2D units.
            if (proDto.proSort == ProduceSortList.defaultChuangLianID && isCreateFromData == false)
            {
                float _height = (float)(ShareMethods.returnRoomHeight(_roomDto) - (proDto.ModelList[0].Height / ShareMethods.exceptNum / 10d));//窗帘底部高度
                if (_height < 0.01f)
                {
                    _height = 0.01f;
                }
                _3DGObj.transform.localPosition = new Vector3(_3DGObj.transform.localPosition.x, _height, _3DGObj.transform.localPosition.z);
                _roomProDto.setProMarginFloor(_height * ShareMethods.exceptNum);
            }
            // The wall is re-read because the search above may have changed wallGUID.
            RoomWallDto _wallDto22 = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
            GameObject _wallObj22 = ShareMethods.getWallObjectByGUID(_roomProDto.wallGUID);
            if (_wallDto22 == null)
            {
                return;
            }
            GameObject _subWall_aObj = ShareMethods.GetSubGameObjectBySubName(_wallObj22, "wallmesh_a");
            GameObject _subWall_bObj = ShareMethods.GetSubGameObjectBySubName(_wallObj22, "wallmesh_b");
            RoomDto _wall_aRoomDto = ShareMethods.GetWallMeshInRoom(_wallDto22, _subWall_aObj);
            RoomDto _wall_bRoomDto = ShareMethods.GetWallMeshInRoom(_wallDto22, _subWall_bObj);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjPointAndRotation 2 ", false);
            bool inWall_A = false;//暂存
            if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
            {
                if (!string.IsNullOrEmpty(_roomProDto.RoomDtoGuid) && _wall_aRoomDto != null && _roomProDto.RoomDtoGuid.Contains(_wall_aRoomDto.gUID))
                {
                    inWall_A = true;
                }
            }
            else
            {
                // When both sides of the wall lie in the clicked room, hitWallMeshName picks the
                // side and is then cleared, so it affects one call only. If it is empty, side B is
                // used.
                if (_wall_aRoomDto != null && ShareMethods.currentClickRoomGUID.Contains(_wall_aRoomDto.gUID) && _wall_bRoomDto != null && ShareMethods.currentClickRoomGUID.Contains(_wall_bRoomDto.gUID))
                {
                    if (!string.IsNullOrEmpty(hitWallMeshName))
                    {
                        if (hitWallMeshName.ToLower() == "wallmesh_a")
                        {
                            inWall_A = true;
                        }
                        else if (hitWallMeshName.ToLower() == "wallmesh_b")
                        {
                            inWall_A = false;
                        }
                        hitWallMeshName = null;
                    }

                }
                else if (_wall_aRoomDto != null && ShareMethods.currentClickRoomGUID.Contains(_wall_aRoomDto.gUID))
                {
                    inWall_A = true;
                }
            }
            RoomPointDto _wallPoint1 = null;
            RoomPointDto _wallPoint2 = null;
            ShareMethods.GetWallBeginAndEndPoint(_wallDto22, out _wallPoint1, out _wallPoint2);
            if (_wallPoint1 != null && _wallPoint2 != null)
            {
                Vector2 _wallPoint1V2 = new Vector2((float)_wallPoint1.x, (float)_wallPoint1.y);
                Vector2 _wallPoint2V2 = new Vector2((float)_wallPoint2.x, (float)_wallPoint2.y);
                // The yaw is the negated angle of the wall line. For side B with ProviderVersion
                // 1, 180 is added, but angle is stored without it.
                if (!inWall_A)
                {
                    float _offsetY = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(_wallPoint1V2, _wallPoint2V2); //角度往墙B偏移
                    if (ShareMethods.currentProgramData.ProviderVersion == 1)
                    {
                        _3DGObj.transform.localEulerAngles = new Vector3(0, _offsetY + 180, 0);
                    }
                    else
                    {
                        _3DGObj.transform.localEulerAngles = new Vector3(0, _offsetY, 0);
                    }
                    // Translate works in local space after the rotation, moving the object 0.001
                    // along its facing away from the wall surface.
                    _3DGObj.transform.Translate(Vector3.forward * 0.001f);
                    _roomProDto.angle = _offsetY;
                }
                else
                {
                    float _offsetY = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(_wallPoint1V2, _wallPoint2V2);
                    _3DGObj.transform.localEulerAngles = new Vector3(0, _offsetY, 0); //角度往墙A偏移
                    _3DGObj.transform.Translate(Vector3.forward * 0.001f);
                    _roomProDto.angle = _offsetY;
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjPointAndRotation 3 ", false);
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjPointAndRotation 4 ", false);
            if (_roomProDto.onZhuZiGUID != null && _roomProDto.onZhuZiGUID.Length > 5)
            {
                // A pillar product takes the stored angle as its world yaw, keeping its pitch and
                // roll.
                _3DGObj.transform.rotation = Quaternion.Euler(_3DGObj.transform.rotation.eulerAngles.x, (float)_roomProDto.angle, _3DGObj.transform.rotation.eulerAngles.z);

                if (proDto.proSort == ProduceSortList.defaultZaoXinQiang)
                {
                    //往里推
                    float _offsetDistance = (float)proDto.ModelList[0].Weight / ShareMethods.exceptNum / 10 / 2;
                    // A feature wall on a pillar is pushed forward by half the model
                    // Weight/exceptNum/10.
                    _3DGObj.transform.Translate(Vector3.forward * _offsetDistance);
                }

            }
            else if (_roomProDto.categoryID == 7333) //画框
            {
                // Category 7333 turns its first child by +angle, while other types use -angle +
                // 180. Both require at least one child.
                _3DGObj.transform.GetChild(0).rotation = Quaternion.Euler(_3DGObj.transform.GetChild(0).rotation.eulerAngles.x, (float)_roomProDto.angle, _3DGObj.transform.GetChild(0).rotation.eulerAngles.z);
            }
            else//其他可高度修改的类型
            {
                _3DGObj.transform.GetChild(0).rotation = Quaternion.Euler(_3DGObj.transform.GetChild(0).rotation.eulerAngles.x, -(float)_roomProDto.angle + 180, _3DGObj.transform.GetChild(0).rotation.eulerAngles.z);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjPointAndRotation end ", false);
    }
    /// <summary>
    /// Fits a feature wall to its wall and room, then rescales it and rewrites realSize. It returns
    /// early on null input, an unknown wall or missing wall endpoints.
    /// </summary>
    public void SetMyZaoXingQiangSize(RoomProductDto _roomProDto, GameObject _3DGObj)//设置造型墙大小
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetMyZaoXingQiangSize start ", false);
        if (_3DGObj == null || _roomProDto == null)
        {
            return;
        }
        RoomWallDto _wallDto = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
        if (_wallDto != null)
        {
            RoomDto _roomDto = ShareMethods.GetRoomDtoDataByGUID(_wallDto.RoomDtoGuid);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetMyZaoXingQiangSize 2 ", false);
            GameObject _wallObj = ShareMethods.getWallObjectByGUID(_roomProDto.wallGUID);
            GameObject _wall_a_Obj = ShareMethods.GetSubGameObjectBySubName(_wallObj, "wallmesh_a");
            GameObject _wall_b_Obj = ShareMethods.GetSubGameObjectBySubName(_wallObj, "wallmesh_b");
            RoomDto _wall_a_RoomDto = ShareMethods.GetWallMeshInRoom(_wallDto, _wall_a_Obj);
            RoomDto _wall_b_RoomDto = ShareMethods.GetWallMeshInRoom(_wallDto, _wall_b_Obj);
            RoomPointDto _wallPoint0;
            RoomPointDto _wallPoint1;
            ShareMethods.GetWallBeginAndEndPoint(_wallDto, out _wallPoint0, out _wallPoint1);
            if (_wallPoint0 == null || _wallPoint1 == null)
            {
                return;
            }
            float _2pDistance = Vector2.Distance((new Vector2((float)_wallPoint0.x, (float)_wallPoint0.y)), (new Vector2((float)_wallPoint1.x, (float)_wallPoint1.y)));
            // Here the sizes are "width_depth_height": index 0 scales x, index 2 scales y and
            // index 1 scales z.
            string[] _originalSize = _roomProDto.originalSize.Split('_');
            string[] _realSize = _roomProDto.realSize.Split('_');//2个数组长度都一样
            float _resultW = float.Parse(_realSize[0]);
            float _resultH = float.Parse(_realSize[2]);
            float _resultY = float.Parse(_realSize[1]);
            GameObject _wall_aWall_bOgj = null;
            // Side A is used when its room's gUID equals the product's RoomDtoGuid; otherwise side
            // B is used, including when side A has no room.
            if (_wall_a_RoomDto != null && _wall_a_RoomDto.gUID == _roomProDto.RoomDtoGuid)
            {
                _wall_aWall_bOgj = _wall_a_Obj;
            }
            else
            {
                _wall_aWall_bOgj = _wall_b_Obj;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetMyZaoXingQiangSize 3 ", false);
            // If the wall length times furnitureScale is shorter than the real width, the width is
            // clamped to it. For example, 3000 against 3600 gives 3000. The object is then centred
            // between mesh vertices 3 and 2 and pushed forward by half its depth plus 0.01.
            if (_2pDistance * ShareMethods.furnitureScale < float.Parse(_realSize[0]) && _wall_aWall_bOgj != null)
            {
                _resultW = (_2pDistance) * ShareMethods.furnitureScale;
                MeshFilter _meshfilter = _wall_aWall_bOgj.GetComponent<MeshFilter>();
                if (_meshfilter != null)
                {
                    Vector3 _point0 = _meshfilter.mesh.vertices[3];
                    Vector3 _point1 = _meshfilter.mesh.vertices[2];
                    Vector3 _newPonit = Vector3.MoveTowards(_point0, _point1, Vector3.Distance(_point0, _point1) / 2);
                    _3DGObj.transform.position = _newPonit;
                    _3DGObj.transform.position += _3DGObj.transform.TransformDirection(Vector3.forward * (float.Parse(_realSize[1]) / ShareMethods.exceptNum / ShareMethods.furnitureScale / 2 + 0.01f));
                }
            }
            // The height is capped at the room height converted to realSize units.
            if (ShareMethods.returnRoomHeight(_roomDto) * ShareMethods.exceptNum * ShareMethods.furnitureScale < _resultH)
            {
                _resultH = ShareMethods.returnRoomHeight(_roomDto) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetMyZaoXingQiangSize 4 ", false);
            // Each scale is result divided by original; a width clamped from 3600 to 3000 gives a
            // scale of about 0.833.
            float _scaleW = _resultW / float.Parse(_originalSize[0]);
            float _scaleH = _resultH / float.Parse(_originalSize[2]);
            float _scaleY = _resultY / float.Parse(_originalSize[1]);
            _3DGObj.transform.localScale = new Vector3(_scaleW, _scaleH, _scaleY);
            Products proDto = CSencesController.Instance.fnGetProducts(_roomProDto.productID, null, null);
            float _zoffsetDistance = 0f;
            if (proDto != null)
            {
                // Without product data, the offset is 0.
                _zoffsetDistance = (float)proDto.ModelList[0].Weight / ShareMethods.exceptNum / 10 / 2;
            }

            // The back and forward translations use the same distance in local space, so the net
            // position is unchanged. realSize is written between them as "W_Y_H".
            _3DGObj.transform.Translate(Vector3.back * _zoffsetDistance);                                                                                     //后面又推回去
            _roomProDto.realSize = (_resultW) + "_" + (_resultY) + "_" + (_resultH);

            _3DGObj.transform.Translate(Vector3.forward * _zoffsetDistance);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetMyZaoXingQiangSize end ", false);

    }

    #endregion
}
