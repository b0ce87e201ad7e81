/*
 * Bridges the host interface and the Unity scene in both directions. The instance methods are
 * inbound: each one first passes its own name and payload, or string.Empty, to callUnityAPIAddLog.
 * Most of them also write a diagnosis entry through ShareMethods.shareMethods, and each then hands
 * the request to CSencesController.Instance, usually with the string unchanged. The static methods
 * are outbound: they log a host function name with callHostAPIAddLog and then choose a channel
 * with platform checks. The channel is UnityToPC.unityToPC on PC, a native static entry point when
 * ShareMethods.isIOSandAndroid() is true, and otherwise UnityCallAndroid with that function name
 * as a string.
 */
using UnityEngine;
using DG.Tweening;
using GaiaDrawingEnginee;


/// <summary>
/// 和UI传递数据相关类.
/// </summary>
public partial class CUserInterface : MonoBehaviour
{
    //收藏成功回调
    public void fnFavoriteGroupEnd(string jsonvalue)
    {
        // Nothing is parsed or validated here. The string reaches fnFavoriteGroupEndToU3D exactly
        // as received, including an empty value.
        callUnityAPIAddLog("fnFavoriteGroupEnd", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFavoriteGroupEnd jsonvalue = " + jsonvalue);
        CSencesController.Instance.fnFavoriteGroupEndToU3D(jsonvalue);
    } 
    //单击苹果小屏户型，打开&关闭2D_IOSUI面板
    public void fnOpenCloseSingleClickIosUI(string jsonvalue)
    {
        // The payload is passed through untouched. Opening or closing the panel is decided by
        // fnOpenCloseSingleClickIosUIToU3d, not by this method.
        callUnityAPIAddLog("fnOpenCloseSingleClickIosUI", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnOpenCloseSingleClickIosUI jsonvalue = " + jsonvalue);
        CSencesController.Instance.fnOpenCloseSingleClickIosUIToU3d(jsonvalue);
    }
    //确定拆分方法
    public void ConfirmSplitGroup()
    {
        // This call has no payload, so string.Empty is logged in its place. The split is performed
        // by ConfirmSplitGroupToU3d.
        callUnityAPIAddLog("ConfirmSplitGroup", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ConfirmSplitGroup");
        CSencesController.Instance.ConfirmSplitGroupToU3d();
    }
    //接受IOS传值
    public void fnGetFromIOSMeasureMent(string json)   // 接受传回来的量房日记信息
    {

        // The measurement JSON is only logged here. It is handed to fnGetMeasureMentData without
        // being read.
        callUnityAPIAddLog("fnGetFromIOSMeasureMent", json);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetFromIOSMeasureMent:" + json);
        CSencesController.Instance.fnGetMeasureMentData(json);
    }
    //确认吊顶对齐方式
    public void ConfirmFurnitureAlign()
    {
        // No data travels with this call. Which alignment gets confirmed is decided entirely on
        // the controller side.
        callUnityAPIAddLog("ConfirmFurnitureAlign", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ConfirmFurnitureAlign");
        CSencesController.Instance.ConfirmFurnitureAlignToU3d();
    }
    #region 组合组代码逻辑
    /// <summary>
    /// The guid string is passed on without any check, so an empty or malformed guid reaches
    /// GruopDownloadedToU3d as is.
    /// </summary>
    public void GruopDownloaded(string guid)
    {
        callUnityAPIAddLog("GruopDownloaded", guid);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GruopDownloaded guid =" + guid);
        CSencesController.Instance.GruopDownloadedToU3d(guid);
    }
    #endregion
    #region IOS->UNITY通讯结构

    //选择照片图片路径
    public void fnChoosePhotoImgPath(string path)
    {
        // Unlike its neighbours, this method parses its argument. path is a JSON object, not a
        // bare path, and LitJson maps it into ChoosePhotoImgPathDao. Only ImageURLPath is logged
        // and forwarded to OpenFacimileWithPath. If the JSON cannot be mapped, ToObject throws
        // before the diagnosis entry and the forward run, while callUnityAPIAddLog has already
        // recorded the raw text.
        callUnityAPIAddLog("fnChoosePhotoImgPath", path);
        ChoosePhotoImgPathDao data = LitJson.JsonMapper.ToObject<ChoosePhotoImgPathDao>(path);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChoosePhotoImgPath =" + data.ImageURLPath);
        CSencesController.Instance.OpenFacimileWithPath(data.ImageURLPath);
    }
    //关闭2DUI面板后重新设置平移图标的显示问题
    public void fnResetPanning()
    {
        // This call has no payload. Resetting the pan icon is handled by fnSetResetPanning.
        callUnityAPIAddLog("fnResetPanning", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnResetPanning");
        CSencesController.Instance.fnSetResetPanning();
    }

    public void fnGetPanoramas(string str)
    {
        // The panorama data is forwarded as the same string, with no parsing at this level.
        callUnityAPIAddLog("fnGetPanoramas", str);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetPanoramas str =" + str);
        CSencesController.Instance.fnGetPanoramasToU3d(str);
    }

    //打开U3D自定义的横屏小指南针
    public void fnOpenUnityFinger(string str)
    {
        // str is logged but not forwarded, because fnOpenUnityFingerToU3d takes no argument. The
        // payload's content therefore has no effect on what happens.
        callUnityAPIAddLog("fnOpenUnityFinger", str);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnOpenUnityFinger str =" + str);
        CSencesController.Instance.fnOpenUnityFingerToU3d();
    }
    #region 吊顶
    //2D界面选择微调吊顶的方式（选择是整体微调还是局部微调）value true为点击了局部微调按钮   false为点击了整体微调按钮
    public void fnFineTuningDrawCeilingPartition(string value)
    {
        // value stays a string here. Turning it into the partial-or-whole choice is left to
        // fnFineTuningDrawCeilingPartitionToU3D, so text other than true or false is not rejected
        // at this point.
        callUnityAPIAddLog("fnFineTuningDrawCeilingPartition", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFineTuningDrawCeilingPartition value =" + value);
        CSencesController.Instance.fnFineTuningDrawCeilingPartitionToU3D(value);
    }
    //删除选中的吊顶
    public void fnDeleteDrawCeilingPartition()
    {
        // No identifier is passed. The partition deleted is whatever the scene has selected when
        // the call arrives.
        callUnityAPIAddLog("fnDeleteDrawCeilingPartition", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDeleteDrawCeilingPartition");
        CSencesController.Instance.fnDeleteDrawCeilingPartitionToU3d();
    }
    //微调吊顶删除   退出微调状态
    public void fnExitCeilingPartitionDelete()
    {
        // This call takes no argument and only relays the exit request to
        // fnExitCeilingPartitionDeleteToU3d.
        callUnityAPIAddLog("fnExitCeilingPartitionDelete", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnExitCeilingPartitionDelete");

        CSencesController.Instance.fnExitCeilingPartitionDeleteToU3d();
    }
    //微调吊顶确定   标记绘制状态为V_TextureDrawType.CeilingAboveAllAuto 根据这个状态确定计算出来的吊顶高度
    public void fnDrawCeiling()
    {
        // This is a parameterless relay. Marking the draw state and working out the ceiling height
        // happen inside fnDrawCeilingToU3d.
        callUnityAPIAddLog("fnDrawCeiling", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDrawCeiling");
        CSencesController.Instance.fnDrawCeilingToU3d();
    }
    //IOS界面点击完成按钮   完成吊顶微调
    public void fnCompleteDrawCeilingPartition()
    {
        // This is the host's done button. It carries no data and ends fine-tuning through
        // fnCompleteDrawCeilingPartitionToU3d.
        callUnityAPIAddLog("fnCompleteDrawCeilingPartition", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCompleteDrawCeilingPartition");
        CSencesController.Instance.fnCompleteDrawCeilingPartitionToU3d();
    }
    //开始微调吊顶  或者  结束微调吊顶
    public void fnBeginOrEndDrawCeilingPartition(string value)
    {
        // A single entry serves both begin and end. Which one is meant is carried in value and
        // decided by fnBeginOrEndDrawCeilingPartitionToU3D.
        callUnityAPIAddLog("fnBeginOrEndDrawCeilingPartition", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnBeginOrEndDrawCeilingPartition value =" + value);
        CSencesController.Instance.fnBeginOrEndDrawCeilingPartitionToU3D(value);
    }
    //退出吊顶绘制模式
    public void fnExitCeilingDrawRequest()
    {
        // This call has no payload. It leaves ceiling drawing mode through
        // fnExitCeilingDrawRequestToU3D.
        callUnityAPIAddLog("fnExitCeilingDrawRequest", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnExitCeilingDrawRequest");
        CSencesController.Instance.fnExitCeilingDrawRequestToU3D();
    }
    #endregion
    #region 光源
    //开始or结束添加灯光
    public void fnOpenOrCloseAddLight(string value) {
        // As with fnBeginOrEndDrawCeilingPartition, one call covers both opening and closing light
        // placement, and value selects which.
        callUnityAPIAddLog("fnOpenOrCloseAddLight", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnOpenOrCloseAddLight value =" + value);
        CSencesController.Instance.fnOpenOrCloseAddLightToU3D(value);
    }
    //微调灯光  value上下左右
    public void fnWeiTiaoLight(string value)
    {
        // The direction text is forwarded unparsed. Moving the light is left to
        // fnWeiTiaoLightToU3D.
        callUnityAPIAddLog("fnWeiTiaoLight", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnWeiTiaoLight value =" + value);
        CSencesController.Instance.fnWeiTiaoLightToU3D(value);
    }
    //2d请求设置添加灯光的顶脚线边距
    public void fnDisplayBianJu1Line()
    {
        // These three entries share fnDisplayBianJuLineToU3D and differ only in the integer code
        // they pass: fnDisplayBianJu1Line sends 1, fnDisplayBianJu2Line sends 2 and
        // fnDisplayJuDing1Line sends 3. None of them writes a diagnosis entry, only the
        // callUnityAPIAddLog record.
        callUnityAPIAddLog("fnDisplayBianJu1Line", string.Empty);
        CSencesController.Instance.fnDisplayBianJuLineToU3D(1);
    }
    //2d请求设置添加灯光的顶脚线边距
    public void fnDisplayBianJu2Line()
    {
        callUnityAPIAddLog("fnDisplayBianJu2Line", string.Empty);
        // This is the same relay as fnDisplayBianJu1Line, with code 2.
        CSencesController.Instance.fnDisplayBianJuLineToU3D(2);
    }
    //2d请求设置添加灯光的顶脚线边距
    public void fnDisplayJuDing1Line()
    {
        callUnityAPIAddLog("fnDisplayJuDing1Line", string.Empty);
        // Despite the different name, this calls the same method as the two entries above, with
        // code 3.
        CSencesController.Instance.fnDisplayBianJuLineToU3D(3);
    }
    //2d请求关闭添加灯光的顶脚线边距显示
    public void fnCloseBianJuLine()
    {
        callUnityAPIAddLog("fnCloseBianJuLine", string.Empty);
        // Unlike the three display entries, this takes no code argument. It writes no diagnosis
        // entry.
        CSencesController.Instance.fnCloseBianJuLineToU3D();
    }
    //重置添加灯光
    public void fnResetAddLight()
    {
        callUnityAPIAddLog("fnResetAddLight", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnResetAddLight");
        // This call has no payload. The reset itself happens in fnResetAddLightToU3D.
        CSencesController.Instance.fnResetAddLightToU3D();
    }
    //退出添加灯光状况
    public void fnQuitAddLight()
    {
        callUnityAPIAddLog("fnQuitAddLight", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnQuitAddLight");
        // This call has no payload. It leaves the add-light state through fnQuitAddLightToU3D.
        CSencesController.Instance.fnQuitAddLightToU3D();
    }
    //添加灯光
    public void fnAddLight(string value)
    {
        callUnityAPIAddLog("fnAddLight", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAddLight value =" + value);
        // The light description arrives in value and is forwarded unchanged to fnAddLightToU3D.
        CSencesController.Instance.fnAddLightToU3D(value);
    }
    //更改灯光信息
    public void fnChangeLight(string value)
    {
        // Here callUnityAPIAddLog receives string.Empty rather than value. The payload therefore
        // appears only in the diagnosis message on the next line.
        callUnityAPIAddLog("fnChangeLight", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeLight value =" + value);
        CSencesController.Instance.fnChangeLightToU3D(value);
    }
    //改变太阳光源
    public void fnChangeSun(string value)
    {
        callUnityAPIAddLog("fnChangeSun", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeSun value =" + value);
        // The sun settings in value pass through unchanged to fnChangeSunToU3D.
        CSencesController.Instance.fnChangeSunToU3D(value);

    }
    #endregion
    #region 绘制一键极速成墙
    //根据一键设计的b,l,di分别创建户型，目前只有一个fota为1的户型。其他的置灰
    public void fnCreateOneRoomByType(string  value)
    {
        callUnityAPIAddLog("fnCreateOneRoomByType", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCreateOneRoomByType value =" + value);
        // value selects the room type to build in one step and is forwarded as text to
        // fnCreateOneRoomByTypeToU3D.
        CSencesController.Instance.fnCreateOneRoomByTypeToU3D(value);
    }
    /// <summary>
    /// This is the phone counterpart of fnCreateOneRoomByType. It targets
    /// fnMobileCreateOneRoomByTypeToU3D instead and writes no diagnosis entry.
    /// </summary>
    public void fnMobilePhoneCreateOneRoomByType(string value)
    {
        callUnityAPIAddLog("fnMobilePhoneCreateOneRoomByType", value);
        CSencesController.Instance.fnMobileCreateOneRoomByTypeToU3D(value);
    }
    #endregion
    #region 接受精确绘制成墙请求事件
    public void fnCreateAccurateDrawRoom(string value)
    {
        callUnityAPIAddLog("fnCreateAccurateDrawRoom", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCreateAccurateDrawRoom value =" + value);
        // The wall-drawing input in value is forwarded unchanged. Building the room is done by
        // fnCreateAccurateDrawRoomToU3D.
        CSencesController.Instance.fnCreateAccurateDrawRoomToU3D(value);
    }
    #endregion
    #region 进入精装部分代码
    //判断是否可以进入精装
    public void fnCanEnterDeco()
    {
        callUnityAPIAddLog("fnCanEnterDeco", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCanEnterDeco");
        // This method is void, so no answer goes back to the host from here. It only triggers
        // fnCanEnterDecoToU3D.
        CSencesController.Instance.fnCanEnterDecoToU3D();
    }
    //进入精装，如果eventValue为1那么就继续执行要进入精装
    public void fnEnterDeco(string value)
    {
        callUnityAPIAddLog("fnEnterDeco", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEnterDeco value =" + value);
        // value is forwarded as text. No comparison with 1 is made in this method.
        CSencesController.Instance.fnEnterDecoToU3D(value);
    }
    //改变入户门开合度
    public void fnChangeEntranceDoorAngle(string value)
    {
        callUnityAPIAddLog("fnChangeEntranceDoorAngle", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeEntranceDoorAngle value =" + value);
        // The door opening angle arrives as text and is forwarded unparsed, with no range check
        // here.
        CSencesController.Instance.fnChangeEntranceDoorAngleToU3D(value);
    }
    public void fnChangeEntranceDoorSize(string value)
    {
        callUnityAPIAddLog("fnChangeEntranceDoorSize", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeEntranceDoorSize value =" + value);
        // The door size follows the same pass-through pattern as the angle call above.
        CSencesController.Instance.fnChangeEntranceDoorSizeToU3D(value);
    }
    //3D界面改变2D鸟瞰界面   
    public void fnChangeFrom2DTo3DEnterHome()
    {
        callUnityAPIAddLog("fnChangeFrom2DTo3DEnterHome", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeFrom2DTo3DEnterHome");
        // This is a parameterless view switch, handled entirely by
        // fnChangeFrom2DTo3DEnterHomeToU3D.
        CSencesController.Instance.fnChangeFrom2DTo3DEnterHomeToU3D();
    }
    //设计模式下是否关闭绘图户型编辑2dUI iOS鼠标放置在开合设置按钮上禁止绘图户型编辑2dUI点击事件
    public void fnFreeDrawBirdEyeView()
    {
        callUnityAPIAddLog("fnFreeDrawBirdEyeView", string.Empty);
        // This logs only through callUnityAPIAddLog, with no diagnosis entry, and then relays to
        // fnFreeDrawBirdEyeViewToU3D.
        CSencesController.Instance.fnFreeDrawBirdEyeViewToU3D();
    }
    #endregion
    #region 2D开合方向更改
    //更改入户门开合方向
    public void fnChangeKaiHeDircetionToU3D(string Value)
    {
        callUnityAPIAddLog("fnChangeKaiHeDircetionToU3D", Value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeKaiHeDircetionToU3D value =" + Value);
        // This is inbound despite the ToU3D suffix in its own name. It receives the new opening
        // direction and forwards it to fnChangeKaiHeDirectionToU3DDoor.
        CSencesController.Instance.fnChangeKaiHeDirectionToU3DDoor(Value);
    }
    #endregion
    #region 地面切割
    /// <summary>
    /// 改变地面或者墙面贴图的缩放比例
    /// </summary>
    /// <param name="Value"></param>
    public void fnChangeFloorOrWallMarkSize(string Value)
    {
        callUnityAPIAddLog("fnChangeFloorOrWallMarkSize", Value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeFloorOrWallMarkSize value =" + Value);
        // No range check is made here, so zero, negative or non-numeric text reaches
        // fnChangeFloorOrWallMarkSizeToU3D unchanged.
        CSencesController.Instance.fnChangeFloorOrWallMarkSizeToU3D(Value);
    }
    /// <summary>
    /// 触发拖拽贴图事件
    /// </summary>
    /// <param name="value"></param>
    public void fnMarkDragBegin(string value)
    {
        callUnityAPIAddLog("fnMarkDragBegin", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnMarkDragBegin value =" + value);
        // The begin, update and end of a drag arrive as three separate calls. They reach the
        // controller in the order the host sends them, because nothing here queues, filters or
        // reorders them.
        CSencesController.Instance.fnMarkDragBeginToU3D(value);
    }
    /// <summary>
    /// 拖拽贴图中
    /// </summary>
    /// <param name="value"></param>
    public void fnMarkDragUpDate(string value)
    {
        callUnityAPIAddLog("fnMarkDragUpDate", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnMarkDragUpDate value =" + value);
        // This is sent repeatedly during a drag, and each call is logged twice, so a long drag
        // produces many log entries.
        CSencesController.Instance.fnMarkDragUpDateToU3D(value);
    }
    /// <summary>
    /// 触发停止拖拽贴图事件
    /// </summary>
    /// <param name="value"></param>
    public void fnMarkDragEnd(string value)
    {
        callUnityAPIAddLog("fnMarkDragEnd", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnMarkDragEnd value =" + value);
        // This closes the drag sequence that fnMarkDragBegin opened. Its value is forwarded
        // unchanged.
        CSencesController.Instance.fnMarkDragEndToU3D(value);
    }
    /// <summary>
    /// 删除地面或者墙贴图
    /// </summary>
    public void fnDeleteFloorOrWallMark()
    {
        callUnityAPIAddLog("fnDeleteFloorOrWallMark", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDeleteFloorOrWallMark");
        // No identifier is passed, so the mark removed is the one the scene currently has
        // selected.
        CSencesController.Instance.fnDeleteFloorOrWallMarkToU3D();
    }
    /// <summary>
    /// 改变镜子的边距
    /// </summary>
    public void fnChangeMarginNum(string value)
    {
        callUnityAPIAddLog("fnChangeMarginNum", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeMarginNum value =" + value);
        // The margin value is forwarded as text without a range check.
        CSencesController.Instance.fnChangeMarginNumToU3D(value);
    }
    #endregion
    #region 菜单权限控制
    public void fnMenuContrllerClickItem(string json)
    {
        // The menu JSON is logged only through callUnityAPIAddLog and forwarded unchanged to
        // fnMenuContrllerClickItemToU3D.
        callUnityAPIAddLog("fnMenuContrllerClickItem", json);
        CSencesController.Instance.fnMenuContrllerClickItemToU3D(json);
    }
    #endregion
    #endregion
    #region UNITY->IOS通讯方法
    //保存录入普通户型数据
    public static void fnUserHouseSaveToDataBasetoIOS(string strJson)
    {
        callHostAPIAddLog("_HouseSaveToDataBase", strJson);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserHouseSaveToDataBasetoIOS strJson =" + strJson);
        // The PC branch runs regardless of isUnityMobileUI. On other platforms, that flag decides
        // whether the save reaches the host at all.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseSaveToDataBase(strJson);
        }
        else
        {
            if (DrawRoomScript.drawRoomScript.isUnityMobileUI == true)
            {
                // With the Unity mobile UI active, the save is dropped after logging and is sent
                // to neither the native nor the Android channel.
                return;
            }
            // On non-PC builds the host is reached only when CheckPlatformIsiOS() is true. Inside
            // that branch, isIOSandAndroid() true selects the native entry point and false falls
            // to UnityCallAndroid. If CheckPlatformIsiOS() is false, nothing is sent. The outbound
            // methods below repeat this routing.
            if (ShareMethods.CheckPlatformIsiOS())
            { 
				if (ShareMethods.isIOSandAndroid())
                {
                    _HouseSaveToDataBase(strJson);
                }
                else {

                    // UnityCallAndroid receives the host function name as a string together with
                    // the payload. The name matches the native entry point and the logged name.
                    UnityCallAndroid("_HouseSaveToDataBase", strJson);
                }
            }
        }
    }
    //取消2D3D空白返回
    public static void fnCanceEmptyReturn2DSuccesstoIOS(string strJson)
    {
        callHostAPIAddLog("_return2D3DCancleFinsih", strJson);
        // Only the PC branch does anything; on other platforms the call ends after logging.
        // strJson is logged but not passed to _return2D3DCancleFinsih.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._return2D3DCancleFinsih();
        }
    }
    //进入精装之前数据保存
    public static void fnEnterDecoSaveProgramDatatoIOS(string strJSON)
    {
        callHostAPIAddLog("_EnterDecoSaveProgramData", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEnterDecoSaveProgramDatatoIOS strJson =" + strJSON);
        // The PC branch is empty, so on PC only the two log calls run and the pre-decoration save
        // goes nowhere.
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else
        {
            if (ShareMethods.CheckPlatformIsiOS())
            { 
				if (ShareMethods.isIOSandAndroid())
                {
                    _EnterDecoSaveProgramData(strJSON);
                }
                else {
                    //安卓进入精装之前保存数据
                    UnityCallAndroid("_EnterDecoSaveProgramData", strJSON);
                }
            }
        }


    }
    //PC端请求返回另存为新户型户型数据
    public static void fnReturnSaveAsNewHousetoIOS(string strJson)
    {
        callHostAPIAddLog("_returnSaveAsNewHouse", strJson);
        // This uses the same routing as fnUserHouseSaveToDataBasetoIOS, but without the
        // isUnityMobileUI check and without a diagnosis entry.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserReturnSaveAsNewHouse(strJson);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _returnSaveAsNewHouse(strJson);
                }
                else
                {
                    //返回另存为新户型户型数据
                    UnityCallAndroid("_returnSaveAsNewHouse", strJson);
                }
            }
        }
    }
    //判断更改的户型是否有墙数据
    public static void fnReturnCurrentHouseIsHaveWall(string strJson)
    {
        callHostAPIAddLog("_ReturnCurrentHouseIsHaveWall", strJson);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnReturnCurrentHouseIsHaveWall strJson =" + strJson);
        // The payload is built by the caller and passed unchanged to whichever channel is chosen.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserReturnCurrentHouseIsHaveWall(strJson);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				 if (ShareMethods.isIOSandAndroid())
                {
                    _ReturnCurrentHouseIsHaveWall(strJson);
                }
                else
                {
                    //判断更改的户型是否有墙数据
                    UnityCallAndroid("_ReturnCurrentHouseIsHaveWall", strJson);
                }
            }
        }
    }
    //获取当前的户型写真数据  传给iOS
    public static void fnReturnCurrentHouseIsFacimile(string strJson)
    {
        callHostAPIAddLog("_ReturnCurrentHouseIsFacimile", strJson);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnReturnCurrentHouseIsFacimile strJson =" + strJson);
        // The PC branch is empty, so only mobile hosts receive the facsimile data.
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _ReturnCurrentHouseIsFacimile(strJson);
                }
                else
                {
                    //判断更改的户型是否有写真数据
                    UnityCallAndroid("_ReturnCurrentHouseIsFacimile", strJson);
                }
            }
        }
    }
    //绘制户型精确画墙已经完成
    public static void fnDrawDrawWallComplete2DtoIOS(string jsonvalue)
    {
        callHostAPIAddLog("_DrawSingleWallEnd", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDrawDrawWallComplete2DtoIOS jsonvalue =" + jsonvalue);
        // It is logged under _DrawSingleWallEnd, the name both mobile channels use, and routed to
        // _UserDrawSingleWallEnd on PC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserDrawSingleWallEnd(jsonvalue);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _DrawSingleWallEnd(jsonvalue);
                }
                else
                {
                    //绘制户型精确画墙已经完成
                    UnityCallAndroid("_DrawSingleWallEnd", jsonvalue);
                }
            }
        }
    }
    //分享三个按钮实际尺寸互斥的方式，确认实际尺寸完成事件  转场景上传数据给pc
    public static void fnFacsimileRealScaleEndIOS(string jsonvalue)
    {
        callHostAPIAddLog("_FacsimileRealScaleEnd", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFacsimileRealScaleEndIOS jsonvalue =" + jsonvalue);
        // Unlike the other outbound methods, some branches stay inside Unity. On PC the JSON goes
        // to CSencesController.Instance.fnUploadImage instead of UnityToPC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            //方便测试，直接调用一下上传图片方法。写真成功的回调在这里
            CSencesController.Instance.fnUploadImage(jsonvalue);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    // The native path splits on device type. Only MyDeviceType.iPad hands the
                    // result to _FacsimileRealScaleEnd; every other device type calls
                    // fnUploadImage locally, as PC does. The Android path sends
                    // _FacsimileRealScaleEnd with no device check.
                    if (ShareMethods.curDeviceType == MyDeviceType.iPad)
                    {
                        _FacsimileRealScaleEnd(jsonvalue);
                    }
                    else
                    {
                        CSencesController.Instance.fnUploadImage(jsonvalue);
                    }
                }
                else
                {
                    //通知安卓确认实际尺寸完成
                    UnityCallAndroid("_FacsimileRealScaleEnd", jsonvalue);
                }
            }
        }
    }
    //加载写真图片结束事件   写真结束之后通知平面上传。
    public static void fnLoadFacsimileImageEndIOS()
    {
        callHostAPIAddLog("_LoadFacsimileImageEnd", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLoadFacsimileImageEndIOS");
        // There is no payload, so the Android call is given string.Empty in its place.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserLoadFacsimileImageEnd();
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _LoadFacsimileImageEnd();
                }
                else
                {
                    //通知安卓加载写真图片结束
                    UnityCallAndroid("_LoadFacsimileImageEnd", string.Empty);
                }
            }
        }
    }
    //客户端点击户型发送数据事件
    public static void fnUserChickEvent2DtoIOS(string strJSON)
    {
        // This is logged under _DrawFacsimileComplete, while the native and Android calls use
        // _HouseChickMessage2D. Searching the logs for this event needs the former name.
        callHostAPIAddLog("_DrawFacsimileComplete", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEvent2DtoIOS jsonvalue =" + strJSON);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseChickMessage2D(strJSON);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _HouseChickMessage2D(strJSON);
                }
                else
                {
                    UnityCallAndroid("_HouseChickMessage2D", strJSON);
                }
            }
        }
    }
    //客户端双击产品发送数据事件
    public static void fnDoubleClickProsToIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseDoubleClickProsMessage2D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDoubleClickProsToIOS jsonvalue =" + strJSON);
        // This uses the usual routing, with _UserHouseDoubleClickProsMessage2D as the PC target.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseDoubleClickProsMessage2D(strJSON);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _HouseDoubleClickProsMessage2D(strJSON);
                }
                else
                {
                    UnityCallAndroid("_HouseDoubleClickProsMessage2D", strJSON);
                }
            }
        }
    }

    //保存户型结构信息
    public static void DesignHouseLayoutInfoToPlantform(string strJson) //保存模式二结构数据
    {
        callHostAPIAddLog("_DesignHouseLayoutInfo", strJson);
        // The PC call has no braces, so only that single statement belongs to the if. This method
        // writes no diagnosis entry.
        if (ShareMethods.CheckPlatformIsPC())
            UnityToPC.unityToPC._DesignHouseLayoutInfoToPC(strJson);
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _DesignHouseLayoutInfo(strJson);
                }
                else
                {
                    UnityCallAndroid("_DesignHouseLayoutInfo", strJson);
                }
            }
        }
    }
    /// <summary>
    /// 开始定位方法
    /// </summary>
    /// <param name="strJson">0停止 1开始</param>
    public static void StartLocation(string strJson) //开始定位方法
    {
        callHostAPIAddLog("_SetLocationState", strJson);
        // strJson is forwarded as text with no check that it is 0 or 1. PC does nothing after
        // logging.
        if (ShareMethods.CheckPlatformIsPC())
        {
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _SetLocationState(strJson);
                }
                else
                {
                    UnityCallAndroid("_SetLocationState", strJson);
                }
            }
        }
    }

    //pcUnity界面弹出ipad页面
    public static void fnShowMenuControllertoIOS(string strJSON)
    {
        callHostAPIAddLog("_ShowMenuController", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnShowMenuControllertoIOS jsonvalue =" + strJSON);
        // The PC branch is empty, so PC only logs this request.
        if (ShareMethods.CheckPlatformIsPC())
        {
            
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _ShowMenuController(strJSON);
                }
                else
                {
                    UnityCallAndroid("_ShowMenuController", strJSON);
                }
            }
        }
    }
    //客户端点击门窗发送数据事件
    public static void fnUserChickWindowEvent2DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_WindowAndDoorChickMessage2D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickWindowEvent2DtoIOS jsonvalue =" + strJSON);
        // This is a door or window click in 2D, routed to _UserWindowAndDoorChickMessage2D on PC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserWindowAndDoorChickMessage2D(strJSON);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _WindowAndDoorChickMessage2D(strJSON);
                }
                else
                {
                    UnityCallAndroid("_WindowAndDoorChickMessage2D", strJSON);
                }
            }
        }
    }
    //客户端点击房间发送数据事件
    public static void fnUserChickRoomEvent2DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_RoomChickMessage2D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickRoomEvent2DtoIOS jsonvalue =" + strJSON);
        // This is a room click in 2D, routed to _UserRoomChickMessage2D on PC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserRoomChickMessage2D(strJSON);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _RoomChickMessage2D(strJSON);
                }
                else
                {
                    UnityCallAndroid("_RoomChickMessage2D", strJSON);
                }
            }
        }
    }
    //客户端点击智能分析界面的房间发送数据给iOS事件
    public static void fnLibrarySolution2DRoomChicktoIOS(string strJSON)
    {
        callHostAPIAddLog("_LibrarySolution2DRoomChick", strJSON);
        // This goes to mobile only. It writes no diagnosis entry, and its PC branch is empty.
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _LibrarySolution2DRoomChick(strJSON);
                }
                else
                {
                    UnityCallAndroid("_LibrarySolution2DRoomChick", strJSON);
                }
            }
        }
    }

    //客户端点击门窗发送数据事件
    public static void fnUserChickWindowEvent3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_WindowAndDoorChickMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickWindowEvent3DtoIOS jsonvalue =" + strJSON);
        // This is the 3D counterpart of fnUserChickWindowEvent2DtoIOS and uses the 3D entry point
        // on every channel.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserWindowAndDoorChickMessage3D(strJSON);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _WindowAndDoorChickMessage3D(strJSON);
                }
                else
                {
                    UnityCallAndroid("_WindowAndDoorChickMessage3D", strJSON);
                }
            }
        }
    }
    /// <summary>
    /// 双击关闭后通知IOS界面
    /// </summary>
    /// <param name="typename"></param>
    public static void fnTwoClickCloseToIOSUI(string typename)
    {
        callHostAPIAddLog("_TwoClickCloseToIOSUI", typename);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnTwoClickCloseToIOSUI typename =" + typename);
        // typename is the only payload and goes unchanged to whichever channel is chosen.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserTwoClickCloseToIOSUI(typename);
        }
        else
        {
			// On mobile, the notification is suppressed while
			// DrawRoomScript.drawRoomScript.isBeginFacsimileScanning is true. The PC branch
			// ignores that flag.
			if (ShareMethods.CheckPlatformIsiOS() && DrawRoomScript.drawRoomScript.isBeginFacsimileScanning == false)
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _TwoClickCloseToIOSUI(typename);
                }
                else
                {
                    UnityCallAndroid("_TwoClickCloseToIOSUI", typename);
                }
            }
        }
    }

    //客户端点击立体界面地面和墙发送数据事件
    public static void fnUserChickEvent3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEvent3DtoIOS strJSON =" + strJSON);
        // This is a floor or wall click in the 3D view and goes to _UserHouseChickEvent3D on PC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseChickEvent3D(strJSON);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _HouseChickMessage3D(strJSON);
                }
                else
                {
                    UnityCallAndroid("_HouseChickMessage3D", strJSON);
                }
            }
        }
    }
    //客户端点击立体界面吊顶双击事件
    public static void fnUserClickEventPinHua3DtoIOS(string strJson)
    {
        callHostAPIAddLog("_DoubleClickPinHua", strJson);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserClickEventPinHua3DtoIOS strJSON =" + strJson);
        // This is a ceiling double-click in 3D, routed to _UserDoubleClickPinHua on PC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserDoubleClickPinHua(strJson);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _DoubleClickPinHua(strJson);
                }
                else
                {
                    UnityCallAndroid("_DoubleClickPinHua", strJson);
                }
            }
        }
    }
    //客户端点击素材发送数据事件
    public static void fnUserChickEventSucaiToIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickEventSucai3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventSucaiToIOS strJSON =" + strJSON);
        // On PC this reuses _UserHouseChickEvent3D, the same target as fnUserChickEvent3DtoIOS, so
        // the PC side receives both kinds of click through one method. Mobile hosts get the
        // separate _HouseChickEventSucai3D.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseChickEvent3D(strJSON);
        }
        else
        {
			if (ShareMethods.CheckPlatformIsiOS())
            {
				if (ShareMethods.isIOSandAndroid())
                {
                    _HouseChickEventSucai3D(strJSON);
                }
                else
                {
                    UnityCallAndroid("_HouseChickEventSucai3D", strJSON);
                }
            }
        }
    }
    #endregion
}
