/*
 * Applies a dragged material product, either a plain colour or a downloadable texture, to the
 * surface a ray hit. The surface can be a wall face, a skirting strip (on a normal wall or on a
 * column or beam), a room-height band, or a furniture piece that sits beside a column or beam.
 * ModificationWallPaperData picks the target, writes the product into the matching layout data
 * and, for textures, starts a loading-box coroutine. CreateWallLoadingBox or
 * CreateFurWallLoadingBox spawns a placeholder box, registers it and asks DownloadManage for the
 * texture. Callbacks such as setShiGaoXianFenQuTexture then apply the texture and clear the
 * entries. The shared dictionaries waitingLoadDic, _3DLoadingBoxDic, loadingBoxs and
 * downLoadWallTextureGObjs track which targets and URLs are still loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
 using UnityEngine;
using Newtonsoft.Json;
 using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
 using UnityEngine.Networking;

public partial class DownloadAndCreateAssect : MonoBehaviour
{

    //修改墙纸数据
    //curHitObj 射线碰撞到的物体
    //curHitPoint 射线碰撞到的点的坐标
    public void ModificationWallPaperData(Products proDto, GameObject curHitObj, Vector3 curHitPoint, bool insertUndoRedo = false)
    {
        // A null hit tells the scene controller to reject the drop through fnDragProDontAdd(true),
        // and nothing else happens.
        if (curHitObj == null)//不是墙体
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }
        // The name test ignores case. A name holding "furniture" but not "_floor" is treated as a
        // piece attached to a column or beam, not as a wall face.
        if (curHitObj.name.ToLower().Contains("furniture") && !curHitObj.name.ToLower().Contains("_floor"))
        {//踢脚线，扶手，照片墙
            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture");
            GameObject xntobj = null;
            GameObject _parentObj = curHitObj.transform.parent.gameObject;
            // Scans the siblings of the hit object and keeps the first whose name contains "_xnt"
            // (case-insensitive). That object carries the FurnitureInfo3D that says what the group
            // is.
            for (int i = 0; i < _parentObj.transform.childCount; i++)
            {
                GameObject allFurObj = _parentObj.transform.GetChild(i).gameObject;
                if (allFurObj.name.ToLower().Contains("_xnt"))
                {
                    xntobj = _parentObj.transform.GetChild(i).gameObject;
                    break;
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture 1111");
            if (xntobj != null)
            {
                FurnitureInfo3D xntInfo = xntobj.GetComponent<FurnitureInfo3D>();
                // Only columns (defaultZhuZi) and beams (defaultLiang) accept the material. Any
                // other sort, or a missing FurnitureInfo3D, rejects the drop and returns.
                if (xntInfo != null && (xntInfo.myProSort == ProduceSortList.defaultZhuZi || xntInfo.myProSort == ProduceSortList.defaultLiang))
                {
                    CSencesController.Instance.fnDragProDontAdd(false);

                }
                else
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }

                // The material is skipped while waitingLoadDic already holds the key built as the
                // product GUID plus "_LiangZhuTexture".
                if (!waitingLoadDic.ContainsKey(xntInfo.myProGUID + "_LiangZhuTexture"))//朝着梁材质 一个朝向有相同的
                {
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture 22222");
                    RoomProductDto _xntpro = ShareMethods.GetProductDataByGUID(xntInfo.myProGUID);
                    if (_xntpro != null)
                    {
                        // The product ID and texture URL are stored on the column or beam record
                        // and the layout is saved before the loading coroutine starts. The saved
                        // data therefore already names the new material while it is still
                        // downloading.
                        _xntpro.liangZhuTexProID = proDto.ID;
                        _xntpro.liangZhuTexProImgDownloadURL = proDto.FloorTexturedownloadURL;
                        ShareMethods.shareMethods.writeCurHouseLayoutData();
                        StartCoroutine(createLiangZhuLoadingBox(_xntpro, xntobj, proDto));
                    }
                }
            }
        }
        else//墙体
        {
            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData !!!! furniture");
            // Past this check, only objects named with "WallMesh" or tagged "yaoxianfenqu"
            // (skirting) or "SGXFloor" (room-height band) are accepted. Everything else rejects
            // the drop.
            if (!curHitObj.name.Contains("WallMesh") && !curHitObj.CompareTag("yaoxianfenqu") && !curHitObj.CompareTag("SGXFloor"))
            {
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }
            CSencesController.Instance.fnDragProDontAdd(false);
            RoomWallDto cWall = null;
            RoomProductDto _furWall = null;
            if (curHitObj.CompareTag("yaoxianfenqu"))//踢脚线，
            {
                // A skirting strip whose parentWall is tagged "Furniture" sits on a column or
                // beam. Its owning record is then looked up as a product, not as a wall.
                if (curHitObj.GetComponent<FurnitureInfo3D>() != null && curHitObj.GetComponent<FurnitureInfo3D>().parentWall != null && curHitObj.GetComponent<FurnitureInfo3D>().parentWall.CompareTag("Furniture"))
                { //家具墙上的踢脚线
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData yaoxianfenqu fur");
                    FurnitureInfo3D fur = curHitObj.GetComponent<FurnitureInfo3D>();
                    YaoXianDto localYaoxi = fur.yaoXianDto;
                    _furWall = ShareMethods.GetProductDataByGUID(fur.yaoXianDto.WallGUID);
                    if (_furWall == null) return;
                    // A product ID of "0" marks a plain colour, and the colour value is carried in
                    // proDto.Name. The texture ID and URL are cleared so the strip is not shown as
                    // both colour and texture.
                    if (proDto.ID == "0")//颜色
                    {
                        if (localYaoxi.WallTex == null) localYaoxi.WallTex = new MyTextureDto();
                        localYaoxi.WallTex.TexColor = proDto.Name;
                        localYaoxi.WallTex.ProductID = null;
                        localYaoxi.WallTex.ProductTexURL = null;
                        ChangeWallTextureColor(curHitObj, proDto);
                    }
                    else
                    {
                        localYaoxi.WallTex.ProductID = proDto.ID;
                        localYaoxi.WallTex.ProductTexURL = proDto.FloorTexturedownloadURL;
                        localYaoxi.WallTex.TexColor = null;
                        // While the strip's GUID is still in waitingLoadDic, a second drop only
                        // updates the data above and starts no new box or download. The key is
                        // added here, and CreateFurWallLoadingBox adds the same GUID again under
                        // the box name.
                        if (!waitingLoadDic.ContainsKey(localYaoxi.GUID))//加载中的不再处理
                        {
                            if (!waitingLoadDic.ContainsKey(localYaoxi.GUID))//字典防止报错
                                waitingLoadDic.Add(localYaoxi.GUID, proDto.ID);
                            StartCoroutine(CreateFurWallLoadingBox(curHitObj, proDto, _furWall));
                        }
                    }
                }
                else//普通墙上的踢脚线
                {
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData yaoxianfenqu !!! fur");
                    FurnitureInfo3D fur = curHitObj.GetComponent<FurnitureInfo3D>();
                    YaoXianDto localYaoxi = fur.yaoXianDto;
                    // For a skirting strip on an ordinary wall, the wall record comes from the
                    // WallGUID stored on the strip's YaoXianDto. If no wall is found, nothing is
                    // changed.
                    cWall = ShareMethods.GetWallDataByGUID(fur.yaoXianDto.WallGUID);
                    if (cWall == null) return;

                    if (proDto.ID == "0" && cWall != null)//颜色
                    {
                        if (localYaoxi.WallTex == null) localYaoxi.WallTex = new MyTextureDto();
                        localYaoxi.WallTex.TexColor = proDto.Name;
                        localYaoxi.WallTex.ProductID = null;
                        localYaoxi.WallTex.ProductTexURL = null;
                        ChangeWallTextureColor(curHitObj, proDto);
                    }
                    else//贴图  其他材质组装，贴图颜色变为0是null
                    {
                        RoomWallDto __cWall = ShareMethods.GetWallDataByGUID(localYaoxi.WallGUID);
                        if (__cWall != null)
                        {
                            // An undo entry is recorded here whatever insertUndoRedo is. The wall
                            // and room-height branches record one only when insertUndoRedo is
                            // true.
                            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddYaoXianTexture, __cWall, null, null, null);
                        }
                        localYaoxi.WallTex.ProductID = proDto.ID;
                        localYaoxi.WallTex.ProductTexURL = proDto.FloorTexturedownloadURL;
                        localYaoxi.WallTex.TexColor = null;


                        // If this strip is already loading, its pending entry is rewritten to the
                        // new product ID. The new texture is then fetched straight into
                        // setYaoXianFenQuTexture, and the existing loading box is kept.
                        if (waitingLoadDic.ContainsKey(localYaoxi.GUID))//加载中，直接换贴图
                        {
                            waitingLoadDic.Remove(localYaoxi.GUID);
                            if (!waitingLoadDic.ContainsKey(localYaoxi.GUID))//字典防止报错
                                waitingLoadDic.Add(localYaoxi.GUID, proDto.ID);
                            DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, proDto.FloorTextureResourceSize, null, 0, null, 0, new DownloadManage.DownLoadTextureCallBack(setYaoXianFenQuTexture), curHitObj, proDto);
                        }
                        else
                        {
                            if (!waitingLoadDic.ContainsKey(localYaoxi.GUID))//字典防止报错
                                waitingLoadDic.Add(localYaoxi.GUID, proDto.ID);
                            // parentnumber 0 tells CreateWallLoadingBox the target is a skirting
                            // strip.
                            StartCoroutine(CreateWallLoadingBox(curHitObj, proDto, cWall, 0));
                        }
                    }
                }

            }
            else if (curHitObj.CompareTag("SGXFloor"))
            {//拖到室高线区域，不做踢脚线那些

                ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData SGXFloor");
                // The room-height band is expected two levels below the group root. getXNT on that
                // grandparent gives the object whose FurnitureInfo3D holds the room product.
                if (curHitObj.transform.parent != null && curHitObj.transform.parent.parent != null)
                {
                    GameObject xntObj = CHouse3D_Drag.getXNT(curHitObj.transform.parent.parent.gameObject);
                    if (xntObj.GetComponent<FurnitureInfo3D>() != null && xntObj.GetComponent<FurnitureInfo3D>().GetMyProductDto() != null)
                    {
                        RoomProductDto _xntPro = xntObj.GetComponent<FurnitureInfo3D>().GetMyProductDto();
                        cWall = ShareMethods.GetWallDataByGUID(_xntPro.wallGUID);
                        // A colour drop on a room-height band is deliberately ignored, and only
                        // textures are applied.
                        if (proDto.ID == "0")//设置颜色
                        {//忽略
                        }
                        else
                        {
                            if (insertUndoRedo) CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddShiGaoXianTexture, null, _xntPro, null, null, null);
                            // The previous floor product is kept in tempProDto when its ID is
                            // non-null, not "0", and longer than one character.
                            // setShiGaoXianFenQuTexture later passes it to Refresh3DWallMeshSGX
                            // with the new product.
                            if (_xntPro.ProductFloor.ProductID != null && _xntPro.ProductFloor.ProductID != "0" && _xntPro.ProductFloor.ProductID.Length > 1)
                                tempProDto = CSencesController.Instance.fnGetProducts(_xntPro.ProductFloor.ProductID);

                            _xntPro.ProductFloor.ProductID = proDto.ID;
                            _xntPro.ProductFloor.ProductTexURL = proDto.FloorTexturedownloadURL;

                            // If no wall record is found, the box is still created. The
                            // pending-load test is applied only when a wall exists.
                            if (cWall == null || !waitingLoadDic.ContainsKey(cWall.gUID))//加载中的不再处理
                            {
                                // parentnumber 1 selects the room-height layout. The room product
                                // is passed on so the box is named after its GUID, which
                                // setShiGaoXianFenQuTexture later uses to clear the entries.
                                StartCoroutine(CreateWallLoadingBox(curHitObj, proDto, cWall, 1, _xntPro));
                            }
                        }
                    }
                }
            }
            else
            {//墙面纸

                ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData !!!! SGXFloor");
                if (curHitObj != null && curHitObj.transform.parent != null)
                {
                    // The wall mesh's parent object is named with the wall GUID, so that name is
                    // used to look up the wall record.
                    cWall = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                    if (proDto.ID == "0" && cWall != null)//设置颜色
                    {
                        if (insertUndoRedo) CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddWallTexture, cWall, null, null, null);
                        ChangeWallTextureColor(curHitObj, proDto);
                        // The face is picked by a capital "A" in the mesh name (case-sensitive).
                        // Any other name is handled as face B.
                        if (curHitObj.name.Contains("A"))
                        {
                            // CreateStatus_MeshA of 0 means face A is still loading a texture. The
                            // user gets a toast asking them to wait, and the data is left
                            // unchanged.
                            if (cWall.CreateStatus_MeshA == 0) { CSencesController.Instance.fnNewAlertCommonToast3DToIOS("有墙面正在加载贴图请加载完再更换", 0); return; }
                            // isTextureA is set to 2 for a colour here, and to 1 for a texture in
                            // the branch below.
                            cWall.isTextureA = 2;
                            cWall.WallmeshATextureID = proDto.ID;
                            cWall.WallmeshAcolor = proDto.Name;
                            cWall.WallMeshATex.ProductID = proDto.ID;
                            cWall.WallMeshATex.TexColor = proDto.Name;
                        }
                        else
                        {
                            if (cWall.CreateStatus_MeshB == 0) { CSencesController.Instance.fnNewAlertCommonToast3DToIOS("有墙面正在加载贴图请加载完再更换", 0); return; }
                            cWall.isTextureB = 2;
                            cWall.WallmeshBTextureID = proDto.ID;
                            cWall.WallmeshBcolor = proDto.Name;
                            cWall.WallMeshBTex.ProductID = proDto.ID;
                            cWall.WallMeshBTex.TexColor = proDto.Name;
                        }
                    }
                    else if (cWall != null)
                    {
                        if (insertUndoRedo) CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddWallTexture, cWall, null, null, null);
                        //设置贴图
                        if (curHitObj.name.Contains("A"))
                        {
                            if (cWall.CreateStatus_MeshA == 0) { CSencesController.Instance.fnNewAlertCommonToast3DToIOS("有墙面正在加载贴图请加载完再更换", 0); return; }
                            cWall.isTextureA = 1;
                            cWall.WallmeshATextureID = proDto.ID;
                            cWall.WallMeshATex.ProductID = proDto.ID;
                            // The colour fields are emptied so a textured face does not keep a
                            // stale colour.
                            cWall.WallmeshAcolor = string.Empty;
                            cWall.WallMeshATex.TexColor = string.Empty;
                            // Setting the status to 0 marks face A as loading. While it stays 0,
                            // later drops on this face stop at the check above with the toast.
                            cWall.CreateStatus_MeshA = 0;
                        }
                        else
                        {
                            if (cWall.CreateStatus_MeshB == 0) { CSencesController.Instance.fnNewAlertCommonToast3DToIOS("有墙面正在加载贴图请加载完再更换", 0); return; }
                            cWall.isTextureB = 1;
                            cWall.WallmeshBTextureID = proDto.ID;
                            cWall.WallMeshBTex.ProductID = proDto.ID;
                            cWall.WallmeshBcolor = string.Empty;
                            cWall.WallMeshBTex.TexColor = string.Empty;
                            cWall.CreateStatus_MeshB = 0;
                        }
                        // Pending entries here are keyed by the bare wall GUID.
                        // CreateWallLoadingBox adds a second entry under the box name, which ends
                        // in "_A" or "_B".
                        if (cWall != null && waitingLoadDic.ContainsKey(cWall.gUID))//加载中，直接换贴图
                        {
                            waitingLoadDic.Remove(cWall.gUID);
                            if (!waitingLoadDic.ContainsKey(cWall.gUID))//字典防止报错
                                waitingLoadDic.Add(cWall.gUID, proDto.ID);
                            // If a box already exists for the wall, the new texture is downloaded
                            // onto it. The RoomProductDto passed to downloadAssetEnd carries only
                            // the box's name as its gUID.
                            if (_3DLoadingBoxDic.ContainsKey(cWall.gUID))//直接换模型上的材质
                            {
                                RoomProductDto __wallpaper = new RoomProductDto();
                                if (_3DLoadingBoxDic[cWall.gUID] != null)
                                {
                                    __wallpaper.gUID = _3DLoadingBoxDic[cWall.gUID].name;
                                    DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, downloadAssetEnd, __wallpaper, cWall.gUID);
                                }
                            }
                        }
                        else
                        {
                            if (!waitingLoadDic.ContainsKey(cWall.gUID))//字典防止报错
                                waitingLoadDic.Add(cWall.gUID, proDto.ID);
                            // parentnumber 2 selects the wall-face layout: the box sits at the
                            // face centre and is turned to the wall's angle.
                            StartCoroutine(CreateWallLoadingBox(curHitObj, proDto, cWall, 2));
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData end");
    }


    /// <summary>
    /// Coroutine that shows a loading box on the target and starts or reuses the texture download.
    /// parentnumber 0 means skirting, 1 means room-height band, and 2 means wall face, matching the
    /// calls above. It waits one frame first and does nothing further when proDto or its texture
    /// URL is null.
    /// </summary>
    public IEnumerator CreateWallLoadingBox(GameObject curHitObj, Products proDto, RoomWallDto cWall, int parentnumber, RoomProductDto shiGaoXianRoomPro = null)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWallLoadingBox  start");
        yield return 0;//等一帧
        GameObject gaBox3D = null;
        Vector3 _pos = new Vector3(0, 0, 0);
        if (proDto != null && proDto.FloorTexturedownloadURL != null)
        {
            if (parentnumber == 2)
            {
                if (curHitObj != null)
                {
                    WallMeshInfo wallMeshInfo = curHitObj.GetComponent<WallMeshInfo>();
                    if (wallMeshInfo != null && wallMeshInfo.points != null)
                    {
                        // MoveTowards by half the distance gives the midpoint of points 0 and 2.
                        // For example, (0,0,0) and (4,2,0) give (2,1,0). With fewer than three
                        // points the box stays at the origin.
                        if (wallMeshInfo.points.Count >= 3)
                            _pos = Vector3.MoveTowards(wallMeshInfo.points[0], wallMeshInfo.points[2], Vector3.Distance(wallMeshInfo.points[0], wallMeshInfo.points[2]) / 2.0f);
                    }
                }
            }
            else if (parentnumber == 1 && curHitObj != null && curHitObj.transform.parent != null && curHitObj.transform.parent.parent != null)
            {//室高线
                _pos = curHitObj.transform.parent.parent.position;
            }
            else
            {
                if (curHitObj != null)
                {
                    _pos = curHitObj.transform.position;
                }
            }
            // The box is flattened to 1 × 0.05 × 1, and a BoxCollider of the same size is added to
            // it.
            float _width = 1f;
            float _height = 0.050f;
            float _length = 1f;
            Vector3 scale = new Vector3(_width, _height, _length);
            gaBox3D = Instantiate(CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor, _pos, CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.rotation);
            gaBox3D.transform.localScale = scale;
            Vector3 angleLocal = CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.localEulerAngles;
            Collider _MeshCollider = gaBox3D.AddComponent<BoxCollider>();
            (_MeshCollider as BoxCollider).size = scale;
            string AOrB = string.Empty;
            if (parentnumber == 2)//在墙面上
            {
                if (curHitObj != null)
                {
                    // Here the face is found by a lower-case "_b" or "_a" in the name. Face B is
                    // turned a further 180 degrees so the box faces out from the other side of the
                    // wall.
                    if (curHitObj.name.ToLower().Contains("_b"))
                    {
                        // loadingBoxs gets one entry per wall face, keyed by the wall GUID plus
                        // "_A" or "_B". Duplicates are skipped.
                        if (!loadingBoxs.ContainsKey(cWall.gUID + "_B")) loadingBoxs.Add(cWall.gUID + "_B", "wall_b");
                        AOrB = "B";
                        gaBox3D.transform.Rotate(angleLocal.x, -(ShareMethods.GetWallAngle(null, curHitObj.transform.parent.name) + 180), angleLocal.z);
                    }
                    else if (curHitObj.name.ToLower().Contains("_a"))
                    {
                        if (!loadingBoxs.ContainsKey(cWall.gUID + "_A")) loadingBoxs.Add(cWall.gUID + "_A", "wall_a");
                        AOrB = "A";
                        gaBox3D.transform.Rotate(angleLocal.x, -ShareMethods.GetWallAngle(null, curHitObj.transform.parent.name), angleLocal.z);
                    }
                }
            }
            else if (parentnumber == 1)
            {
                gaBox3D.transform.position = _pos;
            }
            else
            {
                if (curHitObj != null && curHitObj.GetComponent<FurnitureInfo3D>() != null && curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto != null)
                {
                    YaoXianDto fuZhuWithBaseBoardDtoData = ShareMethods.shareMethods.getYaoXianDtoByGUID(curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto.GUID);
                    if (fuZhuWithBaseBoardDtoData != null && !loadingBoxs.ContainsKey(fuZhuWithBaseBoardDtoData.GUID)) loadingBoxs.Add(fuZhuWithBaseBoardDtoData.GUID, "yaoxian");
                }
            }
            // The X rotation is forced to -90 after the face rotation, so only the yaw from the
            // wall angle is kept.
            gaBox3D.transform.localEulerAngles = new Vector3(-90f, gaBox3D.transform.localEulerAngles.y, gaBox3D.transform.localEulerAngles.z);

            // The box name becomes the key for every lookup that follows: the room product GUID,
            // the wall GUID plus "_" and the face letter, or the skirting GUID. If no case
            // matches, the name set by Instantiate is kept.
            if (parentnumber == 1 && shiGaoXianRoomPro != null)
            {
                gaBox3D.name = shiGaoXianRoomPro.gUID;
            }
            else if (parentnumber == 2)
            {
                gaBox3D.name = cWall.gUID + "_" + AOrB;
            }
            else if (parentnumber == 0)
            {
                if (curHitObj != null && curHitObj.GetComponent<FurnitureInfo3D>() != null && curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto != null)
                {
                    YaoXianDto fuZhuWithBaseBoardDtoData = ShareMethods.shareMethods.getYaoXianDtoByGUID(curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto.GUID);//局部变量
                    if (fuZhuWithBaseBoardDtoData != null)
                    {
                        gaBox3D.name = fuZhuWithBaseBoardDtoData.GUID;
                    }
                }
            }
            // The box is parented to the hit object so it moves with that object.
            if (curHitObj != null)
                gaBox3D.transform.parent = curHitObj.transform;
            // Any earlier box registered under the same name is replaced in _3DLoadingBoxDic by
            // the new one.
            if (!_3DLoadingBoxDic.ContainsKey(gaBox3D.name))//防止报错
            {
                _3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
            }
            else
            {
                _3DLoadingBoxDic.Remove(gaBox3D.name);
                _3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
            }
            RoomProductDto _wall = new RoomProductDto();
            _wall.gUID = gaBox3D.name;
            if (!waitingLoadDic.ContainsKey(gaBox3D.name))//防止报错
                waitingLoadDic.Add(gaBox3D.name, proDto.ID);
            if (parentnumber == 2)
            {
                if (proDto.FloorTexturedownloadURL != null)//贴图不为空开始下载
                {
                    // If the texture is already in textureAssetDic, downloadAssetEnd is called at
                    // once with false as its third argument. Otherwise a download is started that
                    // will end in the same callback.
                    if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                    {
                        downloadAssetEnd(proDto, _wall, false, gaBox3D.name);
                    }
                    else
                    {
                        DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, downloadAssetEnd, _wall, gaBox3D.name);
                    }

                }
            }
            else if (parentnumber == 1)
            {
                gaBox3D.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                // downLoadWallTextureGObjs is keyed by URL. If the URL is already present, the
                // object is only added as a waiter, and the texture is applied at once only when
                // it is already cached.
                if (downLoadWallTextureGObjs.ContainsKey(proDto.FloorTexturedownloadURL))
                {//正在下载相同贴图
                    addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, curHitObj);
                    if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                    {
                        setShiGaoXianFenQuTexture(ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL], curHitObj, proDto, proDto.FloorTexturedownloadURL);
                    }
                }
                else
                {//重新下载贴图
                    // The first request for a URL registers the object and starts a download that
                    // calls setShiGaoXianFenQuTexture.
                    addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, curHitObj);
                    DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, proDto.FloorTextureResourceSize, null, 0, null, 0, new DownloadManage.DownLoadTextureCallBack(setShiGaoXianFenQuTexture), curHitObj, proDto);
                }
            }
            else
            {//yaoxian
                // Skirting strips use the same URL sharing as the room-height branch, but the
                // texture is applied through setYaoXianFenQuTexture.
                if (downLoadWallTextureGObjs.ContainsKey(proDto.FloorTexturedownloadURL))
                {//正在下载相同贴图
                    addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, curHitObj);
                    if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                    {
                        setYaoXianFenQuTexture(ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL], curHitObj, proDto, proDto.FloorTexturedownloadURL);
                    }
                }
                else
                {//重新下载贴图 
                    addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, curHitObj);
                    DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, proDto.FloorTextureResourceSize, null, 0, null, 0, new DownloadManage.DownLoadTextureCallBack(setYaoXianFenQuTexture), curHitObj, proDto);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWallLoadingBox  end");
    }

    /// <summary>
    /// Coroutine for skirting on a column or beam, keyed by the strip GUID. Unlike
    /// CreateWallLoadingBox it centres the box on the hit object, looks the strip up with
    /// getYaoXianOnZhuZiDtoByGUID against the owning product, and passes 0 as the download size.
    /// The texture is applied through setYaoXianFenQuTextureOnZhuZi.
    /// </summary>
    public IEnumerator CreateFurWallLoadingBox(GameObject curHitObj, Products proDto, RoomProductDto _furWall)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateFurWallLoadingBox  start");
        yield return 0;//等一帧
        GameObject gaBox3D = null;
        Vector3 _pos = new Vector3(0, 0, 0);
        if (proDto != null && proDto.FloorTexturedownloadURL != null)
        {
            _pos = curHitObj.transform.position;
            float _width = 1f;
            float _height = 0.050f;
            float _length = 1f;
            Vector3 scale = new Vector3(_width, _height, _length);
            gaBox3D = Instantiate(CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor, _pos, CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.rotation);
            gaBox3D.transform.localScale = scale;
            Vector3 angleLocal = CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.localEulerAngles;
            Collider _MeshCollider = gaBox3D.AddComponent<BoxCollider>();
            (_MeshCollider as BoxCollider).size = scale;

            // The strip is found through the FurnitureInfo3D on the hit object and the owning
            // product, so both must be present.
            YaoXianDto fuZhuWithBaseBoardDtoData = ShareMethods.shareMethods.getYaoXianOnZhuZiDtoByGUID(curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto.GUID, _furWall);
            if (!loadingBoxs.ContainsKey(fuZhuWithBaseBoardDtoData.GUID)) loadingBoxs.Add(fuZhuWithBaseBoardDtoData.GUID, "yaoxian");

            gaBox3D.transform.localEulerAngles = new Vector3(-90f, gaBox3D.transform.localEulerAngles.y, gaBox3D.transform.localEulerAngles.z);

            // Naming the box after the strip GUID ties the _3DLoadingBoxDic, waitingLoadDic and
            // loadingBoxs entries to the same key.
            gaBox3D.name = fuZhuWithBaseBoardDtoData.GUID;

            if (curHitObj != null)
                gaBox3D.transform.parent = curHitObj.transform;

            if (!_3DLoadingBoxDic.ContainsKey(gaBox3D.name))//防止报错
            {
                _3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
            }
            else
            {
                _3DLoadingBoxDic.Remove(gaBox3D.name);
                _3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
            }

            if (!waitingLoadDic.ContainsKey(gaBox3D.name))//防止报错
                waitingLoadDic.Add(gaBox3D.name, proDto.ID);

            // When the URL is already being downloaded, the object joins the waiters and is
            // textured at once only if the texture is already cached.
            if (downLoadWallTextureGObjs.ContainsKey(proDto.FloorTexturedownloadURL))
            {//正在下载相同贴图
                addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, curHitObj);
                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                {
                    setYaoXianFenQuTextureOnZhuZi(ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL], curHitObj, proDto, proDto.FloorTexturedownloadURL);

                }

            }
            else
            {//重新下载贴图 
                addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, curHitObj);
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, 0, null, 0, null, 0, new DownloadManage.DownLoadTextureCallBack(setYaoXianFenQuTextureOnZhuZi), curHitObj, proDto);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateFurWallLoadingBox  end");
    }




    /// <summary>
    /// Download callback for a room-height band. Its parameters match
    /// DownloadManage.DownLoadTextureCallBack, and it is also called directly when the texture is
    /// already cached.
    /// </summary>
    public void setShiGaoXianFenQuTexture(Texture2D texture, GameObject fenquObj, Products proLocal, string downloadURL)
    {
        // On a missing object or texture, each pending entry whose value equals the product ID is
        // ended through downloadAssetEnd with true as its third argument.
        if (fenquObj == null || texture == null)
        {
            if (proLocal != null)
            {
                // The loop runs over a copy of waitingLoadDic, so the calls it makes can change
                // the dictionary without breaking the enumeration.
                Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
                foreach (string sd in temp.Keys)
                {
                    if (temp[sd] == proLocal.ID) downloadAssetEnd(proLocal, null, true, sd);
                }
                temp = null;
                proLocal = null;
            }
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setShiGaoXianFenQuTexture  start");
        if (texture != null)
        {
            // The band's grandparent is named with the room product GUID. The same GUID names the
            // loading box made with parentnumber 1.
            RoomProductDto _wall = ShareMethods.GetProductDataByGUID(fenquObj.transform.parent.parent.name);

            Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
            foreach (string sd in temp.Keys)
            {
                // Only the entries for this band's GUID and this product ID are passed to Destroy
                // in the three lookups. Other targets waiting for the same texture keep their
                // boxes.
                if (temp[sd] == proLocal.ID && _wall.gUID == sd)
                {
                    _3DLoadingBoxDic.Destroy(sd);
                    waitingLoadDic.Destroy(sd);
                    loadingBoxs.Destroy(sd);
                }
            }
            // The colour is reset to opaque white so the new texture is not tinted by an earlier
            // colour.
            fenquObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
            fenquObj.GetComponent<Renderer>().material.mainTexture = texture;
            // Gets the new product and the previous one, which the drop handler stored in
            // tempProDto.
            ShareMethods.Refresh3DWallMeshSGX(fenquObj, texture, proLocal, tempProDto);
            // Size and offset are applied only when the stored strings are non-empty, with the
            // prefixes "1_" and "0_". The angle is always applied, with the prefix "2_".
            if (!string.IsNullOrEmpty(_wall.ProductFloor.TexSize))
            {
                ShareMethods.SetUVMeshChange_Size(fenquObj, "1_" + _wall.ProductFloor.TexSize);
            }
            if (!string.IsNullOrEmpty(_wall.ProductFloor.TexOffset))
            {
                ShareMethods.SetUVMeshChange_Offset(fenquObj, "0_" + _wall.ProductFloor.TexOffset);
            }
            ShareMethods.SetUVMeshChange_Angle(fenquObj, "2_" + _wall.ProductFloor.TexAngle);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setShiGaoXianFenQuTexture  end");

    }
}
