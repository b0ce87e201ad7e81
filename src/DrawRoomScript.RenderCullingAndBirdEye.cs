/*
 * Hides the 3D objects of the rooms held in dontRenderRoom and opens a bird's-eye view.
 * setDontRenderRoom goes through each room in that list that is not null or marked deleted and
 * passes every object it finds to Model3DLayer.setModel3DLayerToNotRender. With onlySetWall it
 * handles wall bodies alone. Otherwise it also covers floor and ceiling, BoDaXian lines, wall and
 * floor marks, TiJiaoXian, DingXian and YaoXian objects, custom images, the room's products and
 * its ceiling partitions. Lookups read the static ShareMethods state (currentProgramData,
 * currentClickRoomGUID), and ProviderVersion decides which extra objects are handled. BirdEyeView
 * logs, picks AccurateDrawGo3DHome or the Go3DByHomeMode coroutine by basicsProviderType, then
 * sets the 3D camera orbit's minimum pitch to 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using Newtonsoft.Json;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using System.Linq;
using Object = UnityEngine.Object;
using Color = UnityEngine.Color;
using Vector3 = UnityEngine.Vector3;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// Objects are found through their DTO GUIDs and hidden by calling
    /// Model3DLayer.setModel3DLayerToNotRender. No DTO is changed, and no object is destroyed here.
    /// onlySetWall true limits the work to wall bodies. false runs the full pass for each room.
    /// </summary>
    public void setDontRenderRoom(bool onlySetWall)
    {
        // In HomeMode the method returns before it logs anything, so nothing is hidden whatever
        // the argument is.
        if (drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("setDontRenderRoom " + onlySetWall);
        // A null dontRenderRoom leaves the call with only the first log line written.
        if (dontRenderRoom != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("setDontRenderRoom  /dontRenderRoom");
            // This is the room the user clicked, looked up once before the loop. Under
            // ProviderVersion 1 its WallGUIDList decides which walls are skipped below, and those
            // walls stay rendered even when a room in dontRenderRoom lists them. If the lookup
            // returns null, no wall is skipped.
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

            foreach (RoomDto room in dontRenderRoom)
            {
                // Only a DeleteStatus of exactly 1 is skipped here. Any other value is processed.
                if (room == null || room.DeleteStatus == 1)
                    continue;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom");
                if (onlySetWall)
                {
                    // Only the wall body from GetWall3DGObj is hidden in this branch. Marks,
                    // TiJiaoXian, DingXian, YaoXian and images on the wall are left alone.
                    foreach (string wallGuid in room.WallGUIDList)
                    {
                        RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGuid);
                        if (wallData == null || wallData.DeleteStatus == 1)
                            continue;
                        // Example: a listed room has walls w1 and w2, and the clicked room also
                        // owns w2. Under ProviderVersion 1 only w1 is hidden. Under
                        // ProviderVersion 2 both are hidden.
                        if (ShareMethods.currentProgramData.ProviderVersion == 1 && roomDto != null && roomDto.WallGUIDList.Contains(wallGuid))//防止没有缩放这个步骤   将 变化后的房间 重复隐藏了 
                        {
                            continue;
                        }
                        GameObject orignGameObject = ShareMethods.GetWall3DGObj(wallData);
                        if (orignGameObject != null)
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom SetAllChildrenLayerToDontRender");
                            Model3DLayer.setModel3DLayerToNotRender(orignGameObject);
                        }
                    }
                }
                else
                {
                    // Floor marks are handled only for ProviderVersion 2. They come from the
                    // drawing engine's DataContext and are matched to this room through
                    // _floorMark.Room.GUID.
                    if (ShareMethods.currentProgramData.ProviderVersion == 2)
                    {
                        List<RoomFloorMark> floorMarks =
                                        AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext
                                            .GetRoomFloorMarks();
                        foreach (RoomFloorMark _floorMark in floorMarks)
                        {
                            if (_floorMark == null)
                                continue;
                            if (_floorMark.Room.GUID == room.gUID)
                            {
                                // The 3D object is found by the name GUID + "_3DFloorMark".
                                // GameObject.Find searches active objects by name only.
                                GameObject orignGameObject = GameObject.Find(_floorMark.GUID + "_3DFloorMark");
                                Model3DLayer.setModel3DLayerToNotRender(orignGameObject);
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom _floorMark.GUID = " + _floorMark.GUID);
                            }
                        }
                    }
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom");
                    GameObject _3DCeiling = null;
                    GameObject _3DFloor = null;
                    // Both out values start as null and are passed on unchecked, whatever
                    // GetRoom3DCeilAnd3DFloorByRoomGUID leaves in them.
                    ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(room.gUID, out _3DFloor, out _3DCeiling);
                    Model3DLayer.setModel3DLayerToNotRender(_3DCeiling);
                    Model3DLayer.setModel3DLayerToNotRender(_3DFloor);

                    //隐藏  拨打线
                    if (room.BoDaXianList != null && room.BoDaXianList.Count > 0)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom 拨打线");
                        foreach (BoDaXianDto bodaXianDto in room.BoDaXianList)
                        {
                            if (bodaXianDto == null || bodaXianDto.DeleteStatus == 1)
                                continue;
                            // Each BoDaXian, each of its walls and each wall's begin point is
                            // looked up by GUID as a child of GlobalObject.boDaXianParent.
                            GameObject bodaxianGameObject =
                                ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,
                                    bodaXianDto.GUID);
                            Model3DLayer.setModel3DLayerToNotRender(bodaxianGameObject);

                            for (int j = 0; j < bodaXianDto.BoDaXianWalls.Count; j++)
                            {
                                if (bodaXianDto.BoDaXianWalls[j] == null)
                                    continue;
                                GameObject wallGameObejct = ShareMethods.GetSubGameObjectBySubName(
                                    GlobalObject.boDaXianParent,
                                    bodaXianDto.BoDaXianWalls[j].GUID);
                                Model3DLayer.setModel3DLayerToNotRender(wallGameObejct);

                                //拨打线上的点  线的实体版的 GUID  还是隐藏的时候  是一样的
                                BoDaXianWallDto wallDto = bodaXianDto.BoDaXianWalls[j];
                                // Only the BeginPointGUID of each wall is resolved. A point that
                                // is only ever an end point of walls is not looked up here.
                                BoDaXianPointDto pointDto =
                                    DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointDto(
                                        wallDto.BeginPointGUID,
                                        bodaXianDto);
                                if (pointDto != null)
                                {
                                    GameObject pointGameObejct = ShareMethods.GetSubGameObjectBySubName(
                                        GlobalObject.boDaXianParent,
                                        pointDto.GUID);
                                    Model3DLayer.setModel3DLayerToNotRender(pointGameObejct);
                                }
                            }
                        }
                    }

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom begin 墙壁");
                    // In the full pass the same ProviderVersion 1 skip on the clicked room's walls
                    // applies. A skipped wall keeps its marks, lines and images too.
                    foreach (string wallGuid in room.WallGUIDList)
                    {
                        RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGuid);
                        if (wallData == null || wallData.DeleteStatus == 1)
                            continue;
                        if (ShareMethods.currentProgramData.ProviderVersion == 1 &&
                            roomDto != null &&
                            roomDto.WallGUIDList.Contains(wallGuid))//防止没有缩放这个步骤   将 变化后的房间 重复隐藏了 
                        {
                            continue;
                        }

                        // Under ProviderVersion 2 the wall marks come from the GaiaWall with this
                        // wall's GUID. Each mark's object is found by the name GUID +
                        // "_3DWallMark".
                        if (ShareMethods.currentProgramData.ProviderVersion == 2)
                        {
                            GaiaWall gaiaWall =
                                AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wallData.gUID);

                            List<WallMark> wallMarks = gaiaWall.GetRoomWallMarks();
                            if (wallMarks.Count > 0)
                            {
                                foreach (WallMark _wm in wallMarks)
                                {
                                    if (_wm == null)
                                    {
                                        continue;
                                    }
                                    GameObject
                                        orignGameObject = GameObject.Find(_wm.GUID + "_3DWallMark");
                                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom _wm.GUID = " + _wm.GUID);
                                    Model3DLayer.setModel3DLayerToNotRender(orignGameObject);
                                }
                            }
                        }

                        GameObject orignGameObject2 = ShareMethods.GetWall3DGObj(wallData);
                        if (orignGameObject2 != null)
                        {
                            Model3DLayer.setModel3DLayerToNotRender(orignGameObject2);
                        }

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom tijiaoxian");
                        GameObject _TiJiaoXian_A = null;
                        GameObject _DingXian_A = null;
                        GameObject _TiJiaoXian_B = null;
                        GameObject _DingXian_B = null;
                        // The method is called once with "a" and once with "b", which gives four
                        // objects per wall. All four are then passed to the hide call.
                        ShareMethods.GetWallTiJiaoXianAndDingXian(wallData.gUID, "a", out _TiJiaoXian_A,
                            out _DingXian_A);
                        ShareMethods.GetWallTiJiaoXianAndDingXian(wallData.gUID, "b", out _TiJiaoXian_B,
                            out _DingXian_B);
                        Model3DLayer.setModel3DLayerToNotRender(_TiJiaoXian_A);
                        Model3DLayer.setModel3DLayerToNotRender(_DingXian_A);
                        Model3DLayer.setModel3DLayerToNotRender(_TiJiaoXian_B);
                        Model3DLayer.setModel3DLayerToNotRender(_DingXian_B);
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom yaoxian");

                        if (wallData.YaoXianList != null && wallData.YaoXianList.Count > 0)
                        {
                            for (int i = 0; i < wallData.YaoXianList.Count; i++)
                            {
                                YaoXianDto yaoXian = wallData.YaoXianList[i];

                                // A YaoXian is hidden only when its DeleteStatus is exactly 0,
                                // which is stricter than the == 1 checks used for rooms and walls.
                                // The YaoXian and its WallTex are both found through
                                // GetProduct3DGObj.
                                if (yaoXian == null || yaoXian.DeleteStatus != 0)
                                    continue;
                                GameObject _YaoXian = ShareMethods.GetProduct3DGObj(yaoXian.GUID);
                                GameObject _WallTex = ShareMethods.GetProduct3DGObj(yaoXian.WallTex.GUID);

                                Model3DLayer.setModel3DLayerToNotRender(_YaoXian);
                                Model3DLayer.setModel3DLayerToNotRender(_WallTex);
                            }
                        }
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom HouseUsedCustomImage");
                        //隐藏墙上的自定义图片
                        foreach (var image in ShareMethods.currentProgramData.HouseUsedCustomImage)
                        {
                            if (image == null || image.State == 1)
                                continue;
                            if (image.WallGUID == wallData.gUID && image.gUID != null && image.gUID.Length > 5)
                            {
                                if (image.ShowType == CustomImageType.JuZhong)
                                {
                                    var _image = ShareMethods.GetSubGameObjectBySubName(GlobalObject.furniturePanel,
                                        image.gUID);
                                    if (_image != null)
                                    {
                                        Model3DLayer.setModel3DLayerToNotRender(_image);
                                    }
                                }
                            }
                        }
                    }

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom 家具");
                    // A product belongs to the room when its RoomDtoGuid contains room.gUID. If
                    // the product's own 3D object is not found, its TiJiaoXian, DingXian and
                    // YaoXian children are not searched either.
                    foreach (RoomProductDto product in ShareMethods.currentProgramData.RoomProductDtoList)
                    {
                        if (product == null || product.DeleteStatus == 1)
                            continue;

                        if (product.RoomDtoGuid != null && product.RoomDtoGuid.Contains(room.gUID))
                        {
                            GameObject orignGameObject = ShareMethods.GetProduct3DGObj(product.gUID);
                            if (orignGameObject != null)
                            {
                                Model3DLayer.setModel3DLayerToNotRender(orignGameObject);

                                //隐藏分隔带、装饰线  靠墙需求


                                if (!string.IsNullOrEmpty(product.zhuZiTiJiaoXianID))
                                {
                                    // The ID only gates the search. The names are built from the
                                    // product GUID: for gUID "p" they are "p_TiJiaoXian_1" through
                                    // "p_TiJiaoXian_4", searched under tijiaoxianParent. Names
                                    // that are not found are skipped.
                                    for (int i = 0; i < 4; i++)
                                    {
                                        string test = product.gUID + "_TiJiaoXian_" + (i + 1);
                                        GameObject tijiaoxian2 =
                                            ShareMethods.GetSubGameObjectBySubName(GlobalObject.tijiaoxianParent, test);
                                        if (tijiaoxian2 != null)
                                        {
                                            Model3DLayer.setModel3DLayerToNotRender(tijiaoxian2);
                                        }
                                    }
                                }

                                if (!string.IsNullOrEmpty(product.zhuZiDingXianID))
                                {
                                    // This follows the same scheme with "_DingXian_1" to
                                    // "_DingXian_4" under dingxianParent, and is gated by
                                    // zhuZiDingXianID.
                                    for (int i = 0; i < 4; i++)
                                    {
                                        string test1 = product.gUID + "_DingXian_" + (i + 1);
                                        GameObject dingxian2 =
                                            ShareMethods.GetSubGameObjectBySubName(GlobalObject.dingxianParent, test1);
                                        if (dingxian2 != null)
                                        {
                                            Model3DLayer.setModel3DLayerToNotRender(dingxian2);
                                        }
                                    }

                                }

                                if (product.zhuZiYaoXianList != null && product.zhuZiYaoXianList.Count > 0)
                                {
                                    // Product YaoXian objects and their WallTex are searched under
                                    // yaoXianParent rather than through GetProduct3DGObj. Unlike
                                    // the wall YaoXian, no DeleteStatus filter applies.
                                    foreach (YaoXianDto yaoXian in product.zhuZiYaoXianList)
                                    {
                                        if (yaoXian == null)
                                            continue;
                                        GameObject _YaoXian =
                                            ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, yaoXian.GUID);
                                        if (_YaoXian != null)
                                        {
                                            Model3DLayer.setModel3DLayerToNotRender(_YaoXian);
                                        }

                                        GameObject _WallTex = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent,
                                            yaoXian.WallTex.GUID);
                                        if (_WallTex != null)
                                        {
                                            Model3DLayer.setModel3DLayerToNotRender(_WallTex);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom 房顶上的自定义图片");
                    // This second pass over HouseUsedCustomImage picks images whose WallGUID
                    // contains the room GUID, not one that equals a wall GUID. The JuZhong and
                    // State filters are the same as before.
                    foreach (var image in ShareMethods.currentProgramData.HouseUsedCustomImage)
                    {
                        if (image == null || image.State == 1)
                            continue;
                        if (image.WallGUID.Contains(room.gUID))
                        {
                            if (image.ShowType == CustomImageType.JuZhong)
                            {
                                var _image = ShareMethods.GetSubGameObjectBySubName(GlobalObject.furniturePanel, image.gUID);
                                if (_image != null)
                                {
                                    Model3DLayer.setModel3DLayerToNotRender(_image);
                                }
                            }
                        }
                    }

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDontRenderRoom 吊顶区域");
                    // The object of each ceiling partition and the object of each of its points
                    // are searched by GUID under CeilingPartitionParent. Null entries and names
                    // that are not found are skipped.
                    foreach (CeilingPartitionDto cpd in room.CeilingPartitionList)
                    {
                        if (cpd == null)
                            continue;
                        GameObject cpRoof =
                            ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, cpd.GUID);
                        if (cpRoof != null)
                        {
                            Model3DLayer.setModel3DLayerToNotRender(cpRoof);
                        }

                        foreach (CeilingPartitionPointDto cppd in cpd.CeilingPartitionPointList)
                        {
                            if (cppd == null)
                                continue;
                            GameObject cpzd = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent,
                                cppd.GUID);
                            if (cpzd != null)
                            {
                                Model3DLayer.setModel3DLayerToNotRender(cpzd);
                            }
                        }
                    }

                }
            }
        }
    }


    /// <summary>
    /// 鸟瞰房间
    /// </summary>
    public void BirdEyeView()
    {
        // The log records the caller start time together with the basicsProviderType that picks
        // the branch below.
        mySendLogController.createU3DBirdEyeViewTimeLog(sendLogCheckNum.CallerStartTime, "basicsProviderType = " + ShareMethods.currentProgramData.basicsProviderType);

        // basicsProviderType 2 calls AccurateDrawGo3DHome directly. Any other value starts
        // Go3DByHomeMode as a coroutine. That coroutine runs up to its first yield and then
        // returns, so the pitch line below can run before the coroutine has finished.
        if (ShareMethods.currentProgramData.basicsProviderType == 2)
        {
            AccurateDrawGo3DHome();
        }
        else
        {
            StartCoroutine(Go3DByHomeMode());
        }

        // The lower pitch limit of the TBOrbit on camera3D is set to 0 in both branches, after the
        // branch's call returns.
        GlobalObject.camera3D.GetComponent<TBOrbit>().minPitch = 0.0f;
    }

}
