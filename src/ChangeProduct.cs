/*
 * Applies edit commands, sent as JSON strings, to whichever product is currently selected in the
 * 2D plan or the 3D scene, and implements the rotate and nudge actions they call. Each command is
 * parsed into a ChangeType, and its methodType picks a switch case. The selection is read from
 * DrawRoomScript or CHouse3D at the moment the command arrives. Rotation and fine-tuning first
 * find three linked items for one product: its 2D object, its 3D object and its RoomProductDto. If
 * the product sits in a level-1 group, the whole group is changed through GroupController;
 * otherwise the product itself is changed, and the 2D transform, 3D transform and DTO fields are
 * kept in step. Undo entries are inserted before any transform is changed.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

public partial class ChangeProduct : MonoBehaviour
{

    /// <summary>
    /// Singleton reference, assigned from Start through fnInitSence, so it stays null until this
    /// component's Start has run.
    /// </summary>
    public static ChangeProduct Instance;
    private List<Vector3> proScaleVec = new List<Vector3>();
    private List<GameObject> proDtoPart = new List<GameObject>();

    private List<GameObject> proDtoOwn = new List<GameObject>();

    private Dictionary<string, List<GameObject>> allwindoorDics;
    private Dictionary<string, float> allguashiDics;



    [HideInInspector]
    public Vector2 lastCopyV2 = Vector2.zero;
    [HideInInspector]
    public string lastCopyGUID = null;

    /// <summary>
    /// Overwritten at the start of each fnUserModifyProduce2D call, so it holds the selection seen
    /// by the latest 2D command rather than a live value.
    /// </summary>
    GameObject gaCurrenChoose2D;
    /// <summary>
    /// Overwritten at the start of each fnUserModifyProduce3D call from CHouse3D's current
    /// selection.
    /// </summary>
    GameObject gaCurrenChoose3D;

    const float fMainColor = 0.5882353f;
    const float fManColorXishu = 0.08f;


    public ChangeProduct()
    {
    }
    void Start()
    {
        fnInitSence();

    }

    void OnGUI()
    {
    }


    /// <summary>
    /// If a second ChangeProduct exists in the scene, its Start replaces Instance, and the last one
    /// to start wins.
    /// </summary>
    private void fnInitSence()
    {
        Instance = this;
    }


    #region 修改当前2D 操作，比如旋转，微调，删除，复制...
    /// <summary>
    /// Entry point for 2D plan commands: logs the raw JSON, parses it, captures the 2D selection
    /// and dispatches on methodType. Depending on the command, paramsAry carries either an angle or
    /// a direction string in changeType.
    /// </summary>
    public void fnUserModifyProduce2D(string jsonvalue)
    {
        ShareMethods.shareMethods.AddLogStrMessage("fnUserModifyProduce2D jsonvalue = " + jsonvalue);
        //{\"methodType\":\"change_IintensityLight_DJ\",\"paramsAry\":{\"keys\":\"1.0\"}}
         ChangeType changeType = new ChangeType();
        // LitJson replaces the instance created on the previous line; malformed JSON throws here,
        // before any selection is read or anything is changed.
        changeType = JsonMapper.ToObject<ChangeType>(jsonvalue);


        // The selection may be null; rotation guards for it, while the other cases pass it on as
        // it is.
        gaCurrenChoose2D = DrawRoomScript.drawRoomScript.currentChooseProduct;

        // A methodType with no matching case, or a case that only breaks, leaves the scene
        // unchanged.
        switch (changeType.methodType)
        {
                #region 
            case "rotation_2DProduct":
                if (gaCurrenChoose2D != null)
                {
                    // The two false flags make fnRotateProduct treat the object as the 2D item and
                    // skip the 3D undo record and the 3D line refresh.
                    fnRotateProduct(gaCurrenChoose2D, changeType.paramsAry.angle, false, false);
                }

                break;
            case "finetuning_2DProduct"://单个产品 2D微调
                break;
            case "finetuning_2DWall":
                // paramsAry.changeType carries the direction string, and the current 2D selection
                // is passed as the target.
                WallFineTuning(changeType.paramsAry.changeType, gaCurrenChoose2D);//移动墙
                break;

            case "delete_2DProduct":
                // Same call as the 3D delete cases, except that the last flag is false here and
                // true there.
                DeleteFurniture(gaCurrenChoose2D, true, false);
                break;

            case "copy_2DProduct"://单个产品 2D复制
                // Runs as a coroutine, so the copy may finish over later frames after this method
                // has returned.
                StartCoroutine(FurnitureCopyTo(gaCurrenChoose2D, false));
                break;

            case "mirror_2DProduct":
                break;
                //家具功能2D 门窗相关
            case "copy_2DDoorAndWindow":
                break;

            case "mirror_2DDoorAndWindow":
                break;

            case "delete_2DDoorAndWindow":
                break;
                //点击完成关闭门窗面板
            case "sure_2DDoorAndWindow":
                break;
                // 点击分离移动墙和点
            case "separate_WallAndPoint":
                break;
            case "delete_WallAndPoint":
                break;
            // 点击右侧面板 [完成] 退出墙/点变换
            case "sure_WallAndPoint":
                break;

            case "delete_2DPoint":
                break;
            case "ChangeLightValue":
                break;
                #region 房间 ----------------------------------
            case "delete_Room":
                break;
            case "sure_ChangeRoom":
                break;

                #endregion

                #endregion

        }



    }
    #endregion



    //3D家居产品修改
    public void fnUserModifyProduce3D(string jsonvalue)
    {
        // Entry point for 3D scene commands, with the same parse-then-dispatch flow as the 2D
        // handler but using CHouse3D's selection and 3D-specific method types.
        ShareMethods.shareMethods.AddLogStrMessage("fnUserModifyProduce3D jsonvalue = " + jsonvalue);

        ChangeType changeType = new ChangeType();
        changeType = JsonMapper.ToObject<ChangeType>(jsonvalue);

         gaCurrenChoose3D = CHouse3D.cHouse3D.currentChooseProduct;
            // 产品和灯光点击的是 父物体 产品的子节点才是产品对象

        switch (changeType.methodType)
        {
                #region 
            case "rotation_3DProduct"://单个产品的3D旋转
                if (gaCurrenChoose3D != null)
                {
                    // Both flags true: rotate as a 3D object and insert an undo record for the
                    // change.
                    fnRotateProduct(gaCurrenChoose3D, changeType.paramsAry.angle, true,true);
                }
                break;
            case "finetuning_3DProduct"://单个产品的3D微调
                break;

            // All six delete command kinds fall through to the same single DeleteFurniture call
            // with the 3D flag set.
            case "delete_3DWallShi":
            case "delete_3DZaoxingding":
            case "delete_3DProduct":
            case "delete_3DZaoxingQiang":
            case "delete_3DLight_DJ":
            case "delete_3DLight_JY":
                {
                    DeleteFurniture(gaCurrenChoose3D, true, true);
                    break;
                }
            case "copy_3DProduct"://单个产品 3D复制
                // The copy runs as a coroutine and is flagged as 3D.
                StartCoroutine(FurnitureCopyTo(gaCurrenChoose3D, true));
                break;

            case "mirror_3DProduct":
                break;
            case "sure_3DZaoxingding":
                break;
            case "Full_3DZaoxingding":
                break;
            // 3D空间模式包围盒内墙柱修改
            case "mirror_3DWallShi":
                break;
            case "finetuning_3DWallShi":
                break;

            #endregion 

            case "ChangeModel_3DProduct":
                break;

            case "change_RangeLight_JY":
                break;

            case "change_IintensityLight_JY":
                break;

            case "change_RangeLight_DJ":
                break;

            case "change_IintensityLight_DJ":
                break;

            case "LengLight_DJ":
                break;

            case "NuanLight_DJ":
                break;

            case "ZiranLight_DJ":
                break;

            case "LengLight_JY":
                break;

            case "NuanLight_JY":
                break;

            case "ZiranLight_JY":
                break;

            case "sure_3DZaoxingqiang":
                break;

            case "sure_3DProductSucai":
                break;
        }
    }



    #region 家具功能 之 选择对象 产品 旋转
    /// <summary>
    /// Sets an absolute rotation: angle is the 2D z-rotation in degrees, and the 3D model child
    /// gets y = 180 - angle. For example, angle 90 gives 2D z 90 and 3D y 90, while angle 0 gives
    /// 3D y 180. The 2D and 3D objects and the DTO are resolved from whichever side was passed in.
    /// Grouped products are handed to GroupController; otherwise the 2D object, DTO angle, 3D child
    /// and any bedding are updated directly.
    /// </summary>
    public void fnRotateProduct(GameObject proObj,double angle, bool Is3D = true,bool Is3DRecord=true)
    {
        if (proObj == null)
        {
            return;
        }

        // Captured before anything changes so the rotation delta can be measured afterwards; it
        // stays 0 in 2D mode, where it is not read.
        var oldAngle = 0f;
        if (Is3D)
        {
            // In 3D mode, child 0 is the model that actually rotates, so a clicked object with no
            // children stops here. The childCount test short-circuits before GetChild(0) could
            // throw.
            if (proObj.transform.childCount == 0 || proObj.transform.GetChild(0) == null)
            {
                return;
            }
            oldAngle = proObj.transform.GetChild(0).transform.eulerAngles.y;
        }

        ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct begin");
        
        GameObject proObj2D = null;
        GameObject proObj3D = null;

        FurnitureInfo3D currepro = null;
        RoomProductDto proDto = null;

        
        if (Is3D)
        {
            ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct begin Is3D");
            proObj3D = proObj;
            // The FurnitureInfo3D is taken from the object getXNT returns when there is one,
            // otherwise from the clicked object itself; without it there is no DTO and the method
            // returns.
            var xntobj = CHouse3D_Drag.getXNT(proObj3D);
            if (xntobj != null)
            {
                currepro = xntobj.GetComponent<FurnitureInfo3D>();
            }
            else if (proObj3D != null)
            {
                currepro = proObj3D.GetComponent<FurnitureInfo3D>();
            }
            if (currepro == null)
            {
                return;
            }
            proDto = currepro.GetMyProductDto();
            // The 2D counterpart is looked up by the product GUID and may be null, for instance
            // when no 2D item exists for it.
            proObj2D = ShareMethods.GetProductGObj(currepro.myProGUID);
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct begin Is2D");
            proObj2D = proObj;
            if (proObj2D == null)
            {
                return;
            }

            // In 2D mode the 2D object's name is used as the key to find the 3D object.
            proObj3D = ShareMethods.GetProduct3DGObj(proObj2D.name);

            if (proObj3D != null)
            {
                var xntobj = CHouse3D_Drag.getXNT(proObj3D);
                if (xntobj != null)
                {
                    currepro = xntobj.GetComponent<FurnitureInfo3D>();

                }
                else
                {
                    currepro = proObj3D.GetComponent<FurnitureInfo3D>();
                }
            }
            else
            {
                // With no 3D object, the FurnitureInfo3D is read from the 2D object instead.
                currepro = proObj2D.GetComponent<FurnitureInfo3D>();
            }

            if (currepro == null)
            {
                return;
            }

            proDto = currepro.GetMyProductDto();

        }
        if (proDto == null)
        {
            return;
        }

        HouseGroupProduct cHouseLeve0Group,cHouseLeve1Group;
        // Finds the product's level-0 and level-1 groups by GUID; a non-null level-1 group decides
        // the branch taken below.
        GroupController.Instance.GetProductInGroupAndLevel1Group(proDto.gUID, out cHouseLeve0Group,out cHouseLeve1Group);
        if (cHouseLeve1Group != null)
        {
            // For a grouped product the whole group rotates, and none of the per-product updates
            // below run, including the bedding sync and the line refresh.
            GroupController.Instance.rotateGroup((float)angle, cHouseLeve0Group, cHouseLeve1Group, Is3D, Is3DRecord);
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct cHouseLeve1Group==null");

            if (Is3D)
            {

                // Called before the rotation with true as the second argument; it is paired with
                // the same call using false once the rotation has been applied.
                CHouse2D_API.RecordOnProductsRelativePos(proObj3D,true, true);
                if (Is3DRecord)
                {
                    proDto = currepro.GetMyProductDto();
                    RoomProductDto treeBedding = null;
                    if (proDto.BeddingGUID != null && proDto.BeddingGUID.Length>5)
                    {
                        treeBedding = ShareMethods.GetProductDataByGUID(proDto.BeddingGUID);
                    }
                    // The undo entry is inserted before any angle field or transform is changed by
                    // this call.
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, proDto, string.Empty);

                }
            }

            if (proObj2D!=null)
            {
                // The rotation is absolute, not incremental: the previous z rotation is discarded.
                proObj2D.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, (float)angle));
                proDto = currepro.GetMyProductDto();
                // The angle is read back from the transform, so Unity's 0-360 normalisation
                // applies; for example, -90 is stored as 270.
                proDto.angle = proObj2D.transform.localEulerAngles.z;
            }
            else
            {
                // Without a 2D object the raw angle is stored as given, without normalisation.
                proDto.angle = angle;
            }
            //3D家具同步2D页面修改
            if (proObj3D != null)
            {
                // Mirrors the 2D angle onto the model child: y = 180 - angle.
                proObj3D.transform.GetChild(0).localEulerAngles = (new Vector3(0f, -(float)angle + 180, 0f));
            }
          
            // Bed-type categories (Category_BED and two further numeric category IDs) carry linked
            // bedding that must turn with them.
            if (proDto.categoryID == 3175 || proDto.categoryID == (int)ProductCategoryIDList.Category_BED || proDto.categoryID == 22400)
            {
                // A BeddingGUID counts as present only when it is longer than 5 characters.
                if (proDto.BeddingGUID != null && proDto.BeddingGUID.Length > 5)
                {
                    var treeBedding = ShareMethods.GetProductDataByGUID(proDto.BeddingGUID);
                    if (treeBedding != null)
                    {
                        // Only bedding whose DeleteStatus is 0 is rotated; other bedding is left
                        // as it is.
                        if (treeBedding.DeleteStatus == 0)
                        {
                            var treeBeddingObjIn2D = ShareMethods.GetProductGObj(treeBedding.gUID);
                            if (treeBeddingObjIn2D != null)
                            {
                                treeBeddingObjIn2D.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, (float)angle));
                            }
                            var treeBeddingObj = ShareMethods.GetProduct3DGObj(treeBedding.gUID);
                            if (treeBeddingObj != null)
                            {
                                treeBeddingObj.transform.GetChild(0).localEulerAngles = (new Vector3(0f, -(float)angle + 180, 0f));
                            }
                            // The bedding takes the DTO angle, which is the normalised value
                            // whenever a 2D object existed.
                            treeBedding.angle = proDto.angle;
                        }
                    }
                }
            }
            //2D下修改家居时 如果在3d下 需提交线的显示
            if (Is3D && proObj3D!=null)
            {
                
                CHouse2D_API.RecordOnProductsRelativePos(proObj3D, false, true);
                // The model child is the object whose rotation is compared and passed to the line
                // and attachment helpers.
                var rotatedObject = proObj3D.transform.GetChild(0).gameObject;

                DownloadAndCreateAssect.downloadAndCreateAssect.CreateTiJiaoXianAndDingXianByRoomProDto(proDto, rotatedObject);
                // Raw difference of the y euler angles before and after the change. For example,
                // old 180 with a new angle of 0 gives y 180 and a delta of 0, so nothing is moved;
                // changes of 1 degree or less are ignored.
                var deltaAngle = rotatedObject.transform.eulerAngles.y- oldAngle;
                if (Mathf.Abs(deltaAngle)>1)
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.MoveProDtoObjWithRotateZhuZi(proDto, rotatedObject, deltaAngle);
                }
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianGObjToZhuZi(proDto);
            }
        }

        // In 2D mode, wall dimensions and any active distance ruler are refreshed whichever branch
        // ran, grouped or not.
        if (!Is3D)
        {
            DrawLineTo2D.current.refreshWallSize(Vector2.zero);
            if (ShareMethods.shareMethods.isMeasuringDistance)
            {
                ShareMethods.shareMethods.distanceLineController.refreshMoveObjBiaoChi(proObj2D);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct end");
    }
    #endregion



    #region 家具功能 之 微调
    /// <summary>
    /// Nudges the given object 0.05 units per call with Translate, which uses the object's own
    /// axes: up and down move along local forward, and left and right along local x. Afterwards the
    /// DTO coordinate is rewritten from the new local position.
    /// </summary>
    public void ThreeDZaoXingDingFineTuning( string tuningType, GameObject _Obj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ThreeDZaoXingDingFineTuning start tuningType=" + tuningType);
        if (_Obj == null)
        {
            return;
        }

        GameObject ThreeDProduct = _Obj;
        // The DTO is found by using the object's name as a GUID.
        RoomProductDto proDto = ShareMethods.GetProductDataByGUID(ThreeDProduct.name);
        // The undo entry is inserted before the move.
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, proDto, string.Empty);
        if (proDto == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ThreeDZaoXingDingFineTuning 1");
        var slider = 0.05f;
        var postion = ThreeDProduct.transform.localPosition;
        if (tuningType == "up")
        {
            ThreeDProduct.transform.Translate(Vector3.forward * slider);

        }
        else if (tuningType == "down")
        {
            ThreeDProduct.transform.Translate(-Vector3.forward * slider);

        }
        else if (tuningType == "left")
        {
            ThreeDProduct.transform.Translate(Vector3.left * slider);

        }
        else if (tuningType == "right")
        {
            ThreeDProduct.transform.Translate(-Vector3.left * slider);

        }
        // Coordinate format is "x·exceptNum_z·exceptNum", taken from local x and z. An unknown
        // tuningType moves nothing, but the coordinate is still rewritten from the current
        // position.
        proDto.coordinate = (ThreeDProduct.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (ThreeDProduct.transform.localPosition.z * ShareMethods.exceptNum);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ThreeDZaoXingDingFineTuning end"); 
    }

    //3D /2D全局的移动产品
    public void FurnitureFineTuning( string tuningType, GameObject _Obj,bool Is3D = false)
    {
        // Moves the selected product, or its level-1 group, one step in a direction: 5 units on
        // the 2D plan, 0.05 units in 3D. The two views and the DTO coordinate are updated
        // together, and the view's dimension lines are refreshed at the end.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureFineTuning start");
        if (_Obj == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning begin");

        GameObject proObj2D = null;
        GameObject proObj3D = null;
        FurnitureInfo3D proObj3DInfor = null;
        FurnitureInfo3D proObj2DInfor = null;
        RoomProductDto proDto = null;

        if (Is3D)
        {
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning begin Is3D");
            proObj3D = _Obj;
            var xntobj = CHouse3D_Drag.getXNT(proObj3D);
            // Unlike rotation, 3D mode has no fallback to the clicked object: without a
            // FurnitureInfo3D on getXNT's result the method returns.
            if (xntobj != null && xntobj.GetComponent<FurnitureInfo3D>() != null)
            {
                proObj3DInfor = xntobj.GetComponent<FurnitureInfo3D>();
                if (proObj3DInfor != null)
                {
                    proObj2D = ShareMethods.GetProductGObj(proObj3DInfor.myProGUID);
                    proDto = proObj3DInfor.GetMyProductDto();
                }
            }
            else
            {
                return;
            }
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning begin Is3D 2");
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning begin ! Is3D");
            proObj2D = _Obj;
            if (proObj2D == null)
            {
                return;
            }
            // In 2D mode the 3D object is found by the 2D object's name and may be null; the DTO
            // comes from the 2D object's own FurnitureInfo3D.
            proObj3D = ShareMethods.GetProduct3DGObj(proObj2D.name);
            proObj2DInfor = proObj2D.GetComponent<FurnitureInfo3D>();
            if (proObj2DInfor != null)
            {
                proDto = proObj2DInfor.GetMyProductDto();
            }
            else
            {
                return;
            }
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning begin ! Is3D 2");
        }



        {
            HouseGroupProduct cHouseLeve0Group,cHouseLeve1Group;
            // The level-1 group decides whether the group node or the single product moves.
            GroupController.Instance.GetProductInGroupAndLevel1Group(proDto.gUID, out cHouseLeve0Group,out cHouseLeve1Group);
            if (cHouseLeve1Group != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning begin cHouseLeve1Group!=null");
                // The step sizes are 5 units in 2D and 0.05 units in 3D.
                float slider = 5f;
                var sliderOn3D = 0.05f;

                var proObj2DGroup = GroupController.Instance.getGroupNodeObjIn2D(cHouseLeve1Group.GUID);
                var proObj3DGroup = GroupController.Instance.getGroupNodeObjIn3D(cHouseLeve1Group.GUID);

                if (proObj3DGroup != null)
                {
                    var cHouseLeve1GroupList = new List<HouseGroupProduct>();
                    cHouseLeve1GroupList.Add(cHouseLeve1Group);
                    // A ChangeGroup undo entry is recorded only when the group has a 3D node, and
                    // it is recorded before the move.
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeGroup, null, cHouseLeve1GroupList, null);


                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureFineTuning 1");

                    var postion1 = proObj3DGroup.transform.localPosition;

                    if (tuningType == "up")
                    {
                        // Group moves in 3D shift the local position along parent axes: up and
                        // down change z, left and right change x, with no regard to the group's
                        // facing.
                        proObj3DGroup.transform.localPosition = new Vector3(postion1.x, postion1.y, postion1.z + sliderOn3D);
                    }
                    else if (tuningType == "down")
                    {
                        proObj3DGroup.transform.localPosition = new Vector3(postion1.x, postion1.y, postion1.z - sliderOn3D);

                    }
                    else if (tuningType == "left")
                    {
                        proObj3DGroup.transform.localPosition = new Vector3(postion1.x - sliderOn3D, postion1.y, postion1.z);
                    }
                    else if (tuningType == "right")
                    {
                        proObj3DGroup.transform.localPosition = new Vector3(postion1.x + sliderOn3D, postion1.y, postion1.z);
                    }

                    
                }
                if (proObj2DGroup != null)
                {


                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureFineTuning 2");

                    var postion1 = proObj2DGroup.transform.localPosition;

                    if (tuningType == "up")
                    {
                        // On the 2D plan, up and down change y and left and right change x; z is
                        // kept so the draw order is preserved.
                        proObj2DGroup.transform.localPosition = new Vector3(postion1.x, (postion1.y + slider), proObj2DGroup.transform.localPosition.z);
                    }
                    else if (tuningType == "down")
                    {
                        proObj2DGroup.transform.localPosition = new Vector3(postion1.x, (postion1.y - slider), proObj2DGroup.transform.localPosition.z);

                    }
                    else if (tuningType == "left")
                    {
                        proObj2DGroup.transform.localPosition = new Vector3(postion1.x - slider, postion1.y, proObj2DGroup.transform.localPosition.z);

                    }
                    else if (tuningType == "right")
                    {
                        proObj2DGroup.transform.localPosition = new Vector3(postion1.x + slider, postion1.y, proObj2DGroup.transform.localPosition.z);
                    }
                    // The group coordinate is stored as the unscaled 2D "x_y" and is updated only
                    // when a 2D node exists.
                    cHouseLeve1Group.coordinate = proObj2DGroup.transform.localPosition.x + "_" + proObj2DGroup.transform.localPosition.y;


                }
                // Runs after any group move, whichever views had nodes.
                ShareMethods.shareMethods.setHouseAroundMainPro(cHouseLeve1Group);

            }
            else
            {
                ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning begin cHouseLeve1Group == null");

                // In 3D mode proObj3D is the clicked object, so this branch always handles 3D
                // nudges; the else branch handles 2D.
                if (Is3D && proObj3D != null)
                {
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, proDto, string.Empty);

                    // Same before-and-after pairing as in rotation, here with false as the third
                    // argument.
                    CHouse2D_API.RecordOnProductsRelativePos(proObj3D, true, false);

                    var slider = 0.05f;
                    var postion = proObj3D.transform.localPosition;
                    // The world position is saved before the move and is used below to compute
                    // deltaPos.
                    var worldPos = proObj3D.transform.position;

                    // Wall-mounted products move in the wall plane: up and down change height (y),
                    // while left passes -Vector3.left and right passes Vector3.left to Translate
                    // in the object's own axes.
                    if (proObj3DInfor.parentWall != null && proObj3DInfor.parentWall.CompareTag("Wall"))
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureFineTuning 3");


                        if (tuningType == "up")
                        {
                            proObj3D.transform.localPosition = new Vector3(postion.x, postion.y + slider, postion.z);
                        }
                        else if (tuningType == "down")
                        {
                            proObj3D.transform.localPosition = new Vector3(postion.x, postion.y - slider, postion.z);

                        }
                        else if (tuningType == "left")
                        {
                            proObj3D.transform.Translate(-Vector3.left * slider);
                            
                        }
                        else if (tuningType == "right")
                        {
                            proObj3D.transform.Translate(Vector3.left * slider);
                            


                        }


                        // Besides the x/z coordinate, the height is stored through
                        // setProMarginFloor, scaled by exceptNum.
                        proDto.coordinate = (proObj3D.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (proObj3D.transform.localPosition.z * ShareMethods.exceptNum);
                        proDto.setProMarginFloor(proObj3D.transform.localPosition.y * ShareMethods.exceptNum);

                        if (proObj2D != null)
                        {
                            // The 2D position is the 3D local x and z multiplied by exceptNum,
                            // keeping the 2D z layer.
                            proObj2D.transform.localPosition = new Vector3(proObj3D.transform.localPosition.x * ShareMethods.exceptNum, proObj3D.transform.localPosition.z * ShareMethods.exceptNum, proObj2D.transform.localPosition.z);
                        }

                    }
                    else
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureFineTuning 4");


                        // Floor products move in parent space: up and down change z, and left and
                        // right change x.
                        if (tuningType == "up")
                        {
                            proObj3D.transform.localPosition = new Vector3(postion.x, postion.y, postion.z + slider);
                        }
                        else if (tuningType == "down")
                        {
                            proObj3D.transform.localPosition = new Vector3(postion.x, postion.y, postion.z - slider);

                        }
                        else if (tuningType == "left")
                        {
                            proObj3D.transform.localPosition = new Vector3(postion.x - slider, postion.y, postion.z);

                        }
                        else if (tuningType == "right")
                        {
                            proObj3D.transform.localPosition = new Vector3(postion.x + slider, postion.y, postion.z);

                        }
                        proDto.coordinate = (proObj3D.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (proObj3D.transform.localPosition.z * ShareMethods.exceptNum);

                        if (proObj2D != null)
                        {
                            proObj2D.transform.localPosition = new Vector3(proObj3D.transform.localPosition.x * ShareMethods.exceptNum, proObj3D.transform.localPosition.z * ShareMethods.exceptNum, proObj2D.transform.localPosition.z);
                        }
                    }
                    // Child 0 is used as the model object for the line and attachment helpers that
                    // follow.
                    var rotatedObject = proObj3D.transform.GetChild(0).gameObject;
                    DownloadAndCreateAssect.downloadAndCreateAssect.
                        CreateTiJiaoXianAndDingXianByRoomProDto(proDto, rotatedObject);
                    // Built from the child's world position after the move minus the parent's
                    // world position captured before it.
                    var deltaPos = rotatedObject.transform.position - worldPos;
                    DownloadAndCreateAssect.downloadAndCreateAssect.
                        MoveProDtoObjOnZhuZi(proDto, rotatedObject, deltaPos);
                    DownloadAndCreateAssect.downloadAndCreateAssect.
                        CreateYaoXianGObjToZhuZi(proDto);

                    CHouse2D_API.RecordOnProductsRelativePos(proObj3D, false, false);
                }
                else
                {
                    if (proObj2D != null)
                    {


                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureFineTuning 5");
                        float slider = 5f;
                        // The 2D undo entry is inserted before the position changes.
                        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.MoveFurniture
                            ,null,null,null,proDto);
                        var postion1 = proObj2D.transform.localPosition;

                        if (tuningType == "up")
                        {
                            proObj2D.transform.localPosition = new Vector3(postion1.x, (postion1.y + slider), proObj2D.transform.localPosition.z);
                        }
                        else if (tuningType == "down")
                        {
                            proObj2D.transform.localPosition = new Vector3(postion1.x, (postion1.y - slider), proObj2D.transform.localPosition.z);

                        }
                        else if (tuningType == "left")
                        {
                            proObj2D.transform.localPosition = new Vector3(postion1.x - slider, postion1.y, proObj2D.transform.localPosition.z);

                        }
                        else if (tuningType == "right")
                        {
                            proObj2D.transform.localPosition = new Vector3(postion1.x + slider, postion1.y, proObj2D.transform.localPosition.z);

                        }
                        // The 2D coordinate is stored unscaled as "x_y", unlike the 3D paths,
                        // which multiply by exceptNum.
                        proDto.coordinate = proObj2D.transform.localPosition.x + "_" + proObj2D.transform.localPosition.y;

                        if (proObj3D != null)
                        {
                            // The 3D object follows by dividing the 2D x and y by exceptNum into x
                            // and z, keeping its height.
                            proObj3D.transform.localPosition = new Vector3(proObj2D.transform.localPosition.x / ShareMethods.exceptNum, proObj3D.transform.localPosition.y, proObj2D.transform.localPosition.y / ShareMethods.exceptNum);
                        }

                        if (ShareMethods.shareMethods.isMeasuringDistance)
                        {
                            ShareMethods.shareMethods.distanceLineController.refreshMoveObjBiaoChi(proObj2D);
                        }

                    }
                }
            }
        }




        // Runs after both the grouped and single-product paths.
        if (!Is3D)
        {

            DrawLineTo2D.current.refreshWallSize(Vector2.zero);
        }
        else
        {
            // In 3D, left and right show dimension lines with mode 1, and every other tuningType,
            // including unknown ones, uses mode 2.
            if (tuningType == "left" || tuningType == "right")
            {
                 CSencesController.Instance.fnDisplayBianJuLineToU3D(1);
            }
            else
            {
                CSencesController.Instance.fnDisplayBianJuLineToU3D(2);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("FurnitureFineTuning end");
    }
    #endregion


}
