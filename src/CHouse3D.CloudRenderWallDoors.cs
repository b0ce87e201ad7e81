/*
 * Turns scene state into parts of a CloudRenderResult payload. For one end of a wall,
 * addWallMeshPointToCloudrenderPoints adds wall entries, then adds the corner points of the wall's
 * two mesh sides as X/Z pairs, then adds a fill-wall entry.
 * GetWallMeshInfoAndTiJiaoXianDingXianData picks which mesh side of a wall belongs to a given room
 * and reads that side's texture product ID. GetWallDoorList turns each live door or window on a
 * wall into a CloudRenderProductDto. To do that it detaches the 3D object from its parent, reads
 * its transform and then restores the parent and scale. The addedRenderDoorWinHole field persists
 * across calls, so each door or window gUID keeps its hole only the first time it is listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GaiaDrawingEnginee;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;


public partial class CHouse3D : MonoBehaviour
{
    #region 天地墙墙面相交点
    /// <summary>
    /// 把天地墙的墙面边线交点也加到网格点中
    /// </summary>
    /// <param name="cloudRender">正方形底图数据</param>
    /// <param name="_room">房间</param>
    /// <param name="_wall">墙面</param>
    /// <param name="isBeginPoint">是否墙面起始点</param>
    void addWallMeshPointToCloudrenderPoints(CloudRenderResult cloudRender, RoomDto _room, RoomWallDto _wall, bool isBeginPoint)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addWallMeshPointToCloudrenderPoints start", false);

        // _jud is the winding test of the room's ordered points around this wall. Together with
        // isBeginPoint it picks the point order below: a begin point with true, or an end point
        // with false, takes the first branch.
        bool _jud = DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(ShareMethods.CompositionRoomOrderPointList(_wall, _room));

        GameObject gobj_wall = ShareMethods.getWallObjectByGUID(_wall.gUID);
       
        // When the wall object is missing no wall entries are added and no points are added.
        if (_wall != null && gobj_wall != null)
        {
            // Two wall entries, passing 1 and then 2 as the last argument, are added before any
            // points. They are added only when the wall object exists.
            AddCloudRenderResultWall(cloudRender, _room, _wall, gobj_wall, 1);

            AddCloudRenderResultWall(cloudRender, _room, _wall, gobj_wall, 2);
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addWallMeshPointToCloudrenderPoints 1", false);

        // With no wall object the method returns after the diagnostic log, so no points and no
        // fill-wall entry are added.
        if (gobj_wall == null)
        {
            return;
        }

        // The wall object is expected to have both children, each carrying a WallMeshInfo with at
        // least two points, because indices 0 and 1 are read without checks.
        GameObject gobj_a = ShareMethods.GetSubGameObjectBySubName(gobj_wall, "wallmesh_a");
        GameObject gobj_b = ShareMethods.GetSubGameObjectBySubName(gobj_wall, "wallmesh_b");
       

        WallMeshInfo wmi_a = gobj_a.GetComponent<WallMeshInfo>();
        WallMeshInfo wmi_b = gobj_b.GetComponent<WallMeshInfo>();
       

        //天地墙起点的生成处理
        if ((isBeginPoint && _jud) || (!isBeginPoint && !_jud))  //“起点”  逆时针得到  
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addWallMeshPointToCloudrenderPoints 2", false);

            // First branch order is b[1], b[0], a[1], a[0]. Each 3D point is projected to the
            // ground plane, with its x as X and its z as Y.
            CloudRenderPointDto cpnt_1 = new CloudRenderPointDto();
            cpnt_1.X = wmi_b.points[1].x; cpnt_1.Y = wmi_b.points[1].z;
            cloudRender.Points.Add(cpnt_1);

            CloudRenderPointDto cpnt_2 = new CloudRenderPointDto();
            cpnt_2.X = wmi_b.points[0].x; cpnt_2.Y = wmi_b.points[0].z;
            cloudRender.Points.Add(cpnt_2);

           
            CloudRenderPointDto cpnt_3 = new CloudRenderPointDto();
            cpnt_3.X = wmi_a.points[1].x; cpnt_3.Y = wmi_a.points[1].z;
            cloudRender.Points.Add(cpnt_3);

            CloudRenderPointDto cpnt_4 = new CloudRenderPointDto();
            cpnt_4.X = wmi_a.points[0].x; cpnt_4.Y = wmi_a.points[0].z;
            cloudRender.Points.Add(cpnt_4);

            // The fill-wall entry is added after its four points and is passed 1 for this order.
            AddCloudRenderResultFillWall(cloudRender, wmi_a, wmi_b, 1);

        }

        //天地墙终点的生成处理
        else  //顺时针
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addWallMeshPointToCloudrenderPoints 3", false);

            wmi_b = gobj_b.GetComponent<WallMeshInfo>();
            wmi_a = gobj_a.GetComponent<WallMeshInfo>();

            
            // Mirrored order a[1], a[0], b[1], b[0], followed by a fill-wall entry passed 2.
            CloudRenderPointDto cpnt_1 = new CloudRenderPointDto();
            cpnt_1.X = wmi_a.points[1].x; cpnt_1.Y = wmi_a.points[1].z;
            cloudRender.Points.Add(cpnt_1);

            CloudRenderPointDto cpnt_2 = new CloudRenderPointDto();
            cpnt_2.X = wmi_a.points[0].x; cpnt_2.Y = wmi_a.points[0].z;
            cloudRender.Points.Add(cpnt_2);

            

            CloudRenderPointDto cpnt_3 = new CloudRenderPointDto();
            cpnt_3.X = wmi_b.points[1].x; cpnt_3.Y = wmi_b.points[1].z;
            cloudRender.Points.Add(cpnt_3);

            CloudRenderPointDto cpnt_4 = new CloudRenderPointDto();
            cpnt_4.X = wmi_b.points[0].x; cpnt_4.Y = wmi_b.points[0].z;
            cloudRender.Points.Add(cpnt_4);

            AddCloudRenderResultFillWall(cloudRender, wmi_a, wmi_b, 2);
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addWallMeshPointToCloudrenderPoints end", false);
    }
    #endregion

    /// <summary>
    /// 装修底图发送相关参数  天地墙的获取
    /// </summary>
    /// <param name="_meshARoom">房间 （墙面wallmesh_a所属房间）</param>
    /// <param name="_meshBRoom">房间 （墙面wallmesh_b所属房间）</param>
    /// <param name="_room">房间</param>
    /// <param name="_roomWall">墙面</param>
    /// <param name="_cloudW">底图数据</param>
    /// <param name="otherWallMeshA">天地墙</param>
    /// <param name="otherWallMeshB">天地墙</param>
    void GetWallMeshInfoAndTiJiaoXianDingXianData(RoomDto _meshARoom, RoomDto _meshBRoom, RoomDto _room, RoomWallDto _roomWall, CloudRenderWallDto _cloudW,
        GameObject otherWallMeshA, GameObject otherWallMeshB, out WallMeshInfo wmi, out long TextureProductID, out bool isMeshA)
    {
        ShareMethods.shareMethods.AddLogStrMessage("GetWallMeshInfoAndTiJiaoXianDingXianData start", false);

        // Defaults returned when neither side matches the room: no mesh info, texture 0, and
        // isMeshA still true.
        wmi = null;
        TextureProductID = 0;
        isMeshA = true;


        // Side A is tested first, so when both mesh rooms have the same gUID as _room, side A
        // wins.
        if (_roomWall != null && _meshARoom != null && _room != null && _meshARoom.gUID == _room.gUID && otherWallMeshA != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("GetWallMeshInfoAndTiJiaoXianDingXianData 1", false);

            isMeshA = true;
            wmi = otherWallMeshA.GetComponent<WallMeshInfo>();
            // The ID is kept only when it parses to a positive number. For example "0" leaves
            // TextureProductID at 0, while a non-numeric string makes long.Parse throw.
            if (_roomWall != null && !string.IsNullOrEmpty(_roomWall.WallmeshATextureID) && long.Parse(_roomWall.WallmeshATextureID) > 0)
            {
                TextureProductID = long.Parse(_roomWall.WallmeshATextureID);
            }
        }
        else if (_roomWall != null && _meshBRoom != null && _room != null && _meshBRoom.gUID == _room.gUID && otherWallMeshB != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("GetWallMeshInfoAndTiJiaoXianDingXianData 2", false);

            isMeshA = false;
            wmi = otherWallMeshB.GetComponent<WallMeshInfo>();
            if (_roomWall != null && !string.IsNullOrEmpty(_roomWall.WallmeshBTextureID) && long.Parse(_roomWall.WallmeshBTextureID) > 0)
            {
                TextureProductID = long.Parse(_roomWall.WallmeshBTextureID);
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("GetWallMeshInfoAndTiJiaoXianDingXianData end", false);
    }

    /// <summary>
    /// 装修底图发送相关参数  门/窗
    /// </summary>
    /// <param name="_roomWall">墙面</param>
    /// <param name="wallDoorList">墙面门/窗list</param>
    /// <param name="_room">房间</param>
    void GetWallDoorList(RoomWallDto _roomWall, List<CloudRenderProductDto> wallDoorList, RoomDto _room)
    {
        // A null wall returns before any logging.
        if (_roomWall == null)
        {
            return;
        }

        ShareMethods.shareMethods.AddLogStrMessage("GetWallDoorList start", false);

        foreach (RoomWallDoorDto _door in _roomWall.WallDoorList)
        {
            // Deleted entries (DeleteStatus 1) and null entries are skipped.
            if (_door == null || _door.DeleteStatus == 1)
            {
                continue;
            }

            // The product object must exist even for default doors, although those are looked up
            // again by name just below.
            GameObject doorObj = ShareMethods.GetProduct3DGObj(_door.gUID);
            if(doorObj == null)
            {
                continue;
            }


            Vector3 backup = Vector3.zero;

            if (_door.isGaiaDefault)
            {
                // Default models are found by the name gUID + "_3D". A null result skips the
                // transform block, but the door can still reach the parent check.
                doorObj = GameObject.Find(_door.gUID + "_3D");
            }
           
            GameObject temp = null;

            // Detaching keeps the world transform, so the local values read later are world
            // values. The parent and the parented localScale are saved so they can be restored at
            // the end of the loop.
            if (doorObj!=null && doorObj.transform.parent != null)
            {
                temp = doorObj.transform.parent.gameObject;

                backup = doorObj.transform.localScale;

                doorObj.transform.parent = null;


            }

                ShareMethods.shareMethods.AddLogStrMessage("GetWallDoorList start 1", false);

                CloudRenderProductDto cwd = new CloudRenderProductDto();
                cwd.gUID = _door.gUID;
                cwd.isMiniVersion = _door.isMiniVersion;
                // hideDoorWinHoleModel starts at 0. It becomes 1 when the saved parent's Y scale
                // is below 0.9 (for example 0.5), when the object is inactive in HomeMode, or when
                // this gUID's hole was already added.
                cwd.hideDoorWinHoleModel = 0;

            if(temp != null)
            {
                if(temp.transform.localScale.y < 0.9f)
                {
                    cwd.hideDoorWinHoleModel = 1;
                }
            }

                if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && doorObj != null && !doorObj.activeSelf)
                {
                    cwd.hideDoorWinHoleModel = 1;
                }

                // Non-default doors need a numeric doorProductID, or long.Parse throws.
                if (!_door.isGaiaDefault)
                {
                    cwd.ProductID = long.Parse(_door.doorProductID);
                }
                else
                {
                    cwd.ProductID = 0;
                }

                // originalSize holds three '_'-separated numbers and 2 is taken from each. For
                // example "802_102_2102" gives Length 800, Width 100 and Height 2100.
                if (!string.IsNullOrEmpty(_door.originalSize))
                {
                    cwd.Length = double.Parse(_door.originalSize.Split('_')[0]) - 2;
                    cwd.Width = double.Parse(_door.originalSize.Split('_')[1]) - 2;
                    cwd.Height = double.Parse(_door.originalSize.Split('_')[2]) - 2;
                }

                if (doorObj != null)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("GetWallDoorList start 2", false);

                    cwd.Scale = new CloudRenderScale();

                // The product record's isMiniVersion overrides the value copied from the door.
                Products p = CSencesController.Instance.fnGetProducts(_door.doorProductID, null, null);

                if(p.isMiniVersion != cwd.isMiniVersion)
                {
                    cwd.isMiniVersion = p.isMiniVersion;
                }

                    cwd.Scale.X = doorObj.transform.localScale.x;

                    //窗帘单独处理
                    if (p.CategoryID == (int)ProductEnum.HandleInDoor)
                    {
                        // For HandleInDoor products, Z keeps its sign when X and Z share a sign
                        // and is negated otherwise. For example X -1 and Z 1 give Scale.Z -1,
                        // while X 1 and Z 1 give 1.
                        if (doorObj.transform.localScale.x > 0 &&
                            doorObj.transform.localScale.z > 0)
                        {
                            cwd.Scale.Z = doorObj.transform.localScale.z;
                        }
                        else if (doorObj.transform.localScale.x < 0 &&
                            doorObj.transform.localScale.z < 0)
                        {
                            cwd.Scale.Z = doorObj.transform.localScale.z;
                        }
                        else
                        {
                            cwd.Scale.Z = -doorObj.transform.localScale.z;
                        }
                    }
                    else
                    {
                        cwd.Scale.Z = doorObj.transform.localScale.z;
                    }

                    // Y scale comes from the saved parented value when a parent existed, not from
                    // the detached transform read for X and Z.
                    cwd.Scale.Y = temp != null ? backup.y : doorObj.transform.localScale.y;

                    // This is the local position after detaching, so it is the world position.
                    cwd.Coordinate = new CloudRenderPointDto();
                    cwd.Coordinate.X = doorObj.transform.localPosition.x;
                    cwd.Coordinate.Y = doorObj.transform.localPosition.y;
                    cwd.Coordinate.Z = doorObj.transform.localPosition.z;

                    cwd.RotateAngle = new CloudRenderRotateAngle();
                    cwd.RotateAngle.X = doorObj.transform.localRotation.eulerAngles.x;
                    cwd.RotateAngle.Y = doorObj.transform.localRotation.eulerAngles.y;
                    cwd.RotateAngle.Z = doorObj.transform.localRotation.eulerAngles.z;

                    // Default models send texture 0 and set both default-model flags to 1.
                    if (_door.isGaiaDefault)
                    {
                        cwd.TextureID = 0;
                        cwd.isDefModel = 1;
                        cwd.defModelType = 1;
                    }
                    else
                    {
                    cwd.TextureID = CSencesController.Instance.fnGetTextureIDByProductID(_door.doorProductID);
                }


                    ShareMethods.shareMethods.AddLogStrMessage("GetWallDoorList start 3", false);

                    //模型的左右开向与现在程序界面相反 所以添加180处理
                    cwd.RotateAngle.Y += 180;

                //处理微缩模型换材质信息
                if(_door.miniModelChangeMat!=null && _door.miniModelChangeMat.Count > 0)
                {
                    if(cwd.miniModelChangeMat == null)
                    {
                        cwd.miniModelChangeMat = new List<CloudRenderMiniModelChangeMat>();
                    }

                    foreach(var som in _door.miniModelChangeMat)
                    {
                        if(som != null && !string.IsNullOrEmpty(som.subModelMatName) && som.matLibraryID != 0)
                        {
                            CloudRenderMiniModelChangeMat changeMat = new CloudRenderMiniModelChangeMat();
                            changeMat.subModelMatName = som.subModelMatName;
                            changeMat.matLibraryID = som.matLibraryID;
                            changeMat.Width = som.sizeWidth;
                            changeMat.Height = som.sizeHeight;
                            changeMat.defWidth = som.deffaultSizeWidth;
                            changeMat.defHeight = som.deffaultSizeHeight;
                            changeMat.TextureUVRotate = som.TexAngle;
                            changeMat.TextureUVXOffset = som.texOffsetX;
                            changeMat.TextureUVYOffset = som.texOffsetY;

                            cwd.miniModelChangeMat.Add(changeMat);
                        }
                    }
                }

                    // The check runs against a field that persists across calls. The first listing
                    // of a gUID keeps its hole, and every later listing is flagged 1.
                    if (addedRenderDoorWinHole.Contains(_door.gUID))
                    {
                        //添加过门窗洞渲染 该产品不重复渲染门窗洞口
                        cwd.hideDoorWinHoleModel = 1;
                    }
                    else
                    {
                        addedRenderDoorWinHole.Add(_door.gUID);
                    }
                    ShareMethods.shareMethods.AddLogStrMessage("GetWallDoorList start 4", false);


                    // Only doors with a resolved object reach the output list.
                    wallDoorList.Add(cwd);
                }

                // Re-parenting keeps the world transform, so the saved localScale is then written
                // back to return the object to its earlier parented scale. temp is non-null only
                // when doorObj was, so doorObj is safe to use here.
                if (temp != null)
                {
                    doorObj.transform.parent = temp.transform;

                    doorObj.transform.localScale = backup;
                }
        }

        ShareMethods.shareMethods.AddLogStrMessage("GetWallDoorList end", false);
    }
}
