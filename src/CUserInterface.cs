/*
 * Bridges the Unity scene and the native host app in both directions. Inbound, most public methods
 * take at most one string. They log the call twice, once through callUnityAPIAddLog and once to
 * the shared diagnosis log, then hand the work to CSencesController.Instance or adjust quality
 * settings. fnCommonFromIOS turns a text command into an enumInterface value and dispatches on it.
 * Outbound, the extern declarations bind to functions linked into the same native binary through
 * the "__Internal" library name; most take one string payload or nothing. Awake stores this
 * component in userInterface so the rest of the partial class can reach the live instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public partial class CUserInterface : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one value and it outlives the scene reload that
    /// fnLoadLevel0 performs; it starts at 0.
    /// </summary>
    public static int isOpenDebugLog = 0;
    /// <summary>
    /// Held statically, so the reference outlives scene loads even when the Unity object it points
    /// to is destroyed by one; test it against null before use.
    /// </summary>
    private static MyDebugTest _debugTest;
    /// <summary>
    /// Per-instance, unlike the two static fields above. It is private and not marked for
    /// serialization, so each new component, including one from a reloaded scene, starts with it
    /// null.
    /// </summary>
    private GameObject DebugCanvasGObj;

    /// <summary>
    /// Unity calls Awake when the component loads, before any Start, so userInterface is set before
    /// other scripts read it in their Start. A second instance in the scene would overwrite it with
    /// itself.
    /// </summary>
    private void Awake()
    {
        userInterface = this;
    }

    public void fnLoadLevel0()
    {
        // Single-mode load of build index 0. The current scene and this component are unloaded,
        // and the load completes on a following frame, not during this call.
        SceneManager.LoadScene(0);
    }
    /// <summary>
    /// 点击完成主界面
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _HouseChickMessage2D(string strMessage);
    /// <summary>
    /// Every extern in this block uses the "__Internal" library name, which on iOS resolves to
    /// symbols linked statically into the app. Where no such symbol is linked, calling one throws
    /// at runtime, so calls must only run on builds that provide them.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _HouseDoubleClickProsMessage2D(string strMessage);
    /// <summary>
    /// String payloads cross as null-terminated C strings; a C# null reaches the native side as a
    /// null pointer, not as empty text.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _HouseChickMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickEventSucai3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickHoleMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickFurredCeilingMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickShadowMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _YaoXianMessageToiOS(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickCeilingLightMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickSculptureMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickWallDecorMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _HouseChickCustomImageMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _ShowMenuController(string strMessage);
    [DllImport("__Internal")]
    private static extern void _WindowAndDoorChickMessage2D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _RoomChickMessage2D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _LibrarySolution2DRoomChick(string strMessage);//通知IOS体验库
    [DllImport("__Internal")]
    private static extern void _returnJingZhunClickRoomByValue(string strMessage);
    /// <summary>
    /// Takes no arguments, so it signals only that the event happened; any detail has to be sent
    /// through another call.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _LongpressDeleteWall();
    [DllImport("__Internal")]
    private static extern void _LongpressDeleteRoom();
    [DllImport("__Internal")]
    private static extern void _JingZhunRuHuMenToast(string strMessage);

    [DllImport("__Internal")]
    private static extern void _JingZhunQiangBiaoDiBiaoToast(string strMessage);

    [DllImport("__Internal")]
    private static extern void _newAlertCommonToast(string strMessage);

    /// <summary>
    /// The count is passed as text, like the other numeric payloads in this block, so the caller
    /// formats the number before calling.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _returniOSAiRoomHaveDataIsContinue(string num);
    [DllImport("__Internal")]
    private static extern void _returnAiRoomComplete();
    [DllImport("__Internal")]
    private static extern void _returnAiRoomCurLoadingNum(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _returnPrintDataToiOS(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _returnRenderCameraListToiOS(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _GuiZaoNiTuAnFullEnd(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _BatchChangeReturnTextures(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _SetBatchChangeTexturesBtnStatus(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _SetRenderListButtonStatus(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _GetShopsDataFromU3D(string strMessage);

    [DllImport("__Internal")]
    private static extern void _ClickGuiZaoNiShangPin(string jsonvalue);//造逆
    [DllImport("__Internal")]
    private static extern void _ClickGuiZaoNiCaiZhi(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _ClickGuiZaoNiSuCai(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _returnGuiZaoNiWH(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _EditSculptureClickToiOS(string jsonvalue);//造型编辑
    [DllImport("__Internal")]
    private static extern void _WindowAndDoorChickMessage3D(string strMessage);
    [DllImport("__Internal")]
    private static extern void _TwoClickCloseToIOSUI(string typename);
    /// <summary>
    /// 点击完成编辑-关闭编辑面板
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _CloseLightPopUI();
    /// <summary>
    /// 此方案是否有墙
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ReturnCurrentHouseIsHaveWall(string typename);
    /// <summary>
    /// 返回此方案是否有传真数据with bool value
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ReturnCurrentHouseIsFacimile(string typename);
    /// <summary>
    /// 保存方案到本地库
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _HouseSaveToDataBase(string strMessage);
    /// <summary>
    /// 返回完成绘制单墙
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _DrawSingleWallEnd(string jsonvalue);
    /// <summary>
    /// 加载传真考点完成，调用IOS
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _LoadFacsimileImageEnd();
    /// <summary>
    /// 传真变为实体墙
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _FacsimileRealScaleEnd(string jsonvalue);
    /// <summary>
    /// 进入3D时通知adnroid切换地图
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ClickMapGoto3D();
    /// <summary>
    /// 进入2D时通知adnroid切换地图
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ClickMapGoto2D();

    /// <summary>
    /// CharSet.Ansi is stated explicitly here and at the next declaration; it matches the default
    /// for DllImport, so these two marshal strings the same way as the rest.
    /// </summary>
    [DllImport("__Internal", CharSet = CharSet.Ansi)]
    private static extern void _ListeningLogMessage(string jsonvalue);

    [DllImport("__Internal", CharSet = CharSet.Ansi)]
    private static extern void _UserDrawRectRoomEnd(string jsonvalue);

    /// <summary>
    /// 修改方案配置清单
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ModifyRecordMessageIOS(string strMessage);
    /// <summary>
    /// 保存方案到方案库
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _SolutionIsChanged();
    [DllImport("__Internal")]
    private static extern void _OpenEffectPictureLibrary(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _PrintInventoryData(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _BuyProductsData(string jsonvalue);//发送订购的品牌数据

    [DllImport("__Internal")]
    private static extern void _AlertNewRoomInOtherRoom();
    [DllImport("__Internal")]
    private static extern void _HouseLoadingComplete();//调用IOS的方法，告诉加载3D 方案结束了
    [DllImport("__Internal")]
    private static extern void _UserDrawPointAddedNewRoom();

    [DllImport("__Internal")]
    private static extern void _UserHouseNull(string jsonvalue);//设置IOS 回车键代理

    [DllImport("__Internal")]
    private static extern void _ClearCurrentProgramDataEnd(string jsonvalue);//清空当前场景数据后通知IOS

    [DllImport("__Internal")]
    private static extern void _PanoImgDisplayEnd();//通知IOS 全景图显示成功

    [DllImport("__Internal")]
    private static extern void _HouseChickTiJiaoXianAndDingXian(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _IsShowFamilyNewBtn(string isShow);

    //拖拽品牌模型不加入场景
    [DllImport("__Internal")]
    private static extern void _DragProDontAddLocal(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _fnDragProDataError();

    [DllImport("__Internal")]
    private static extern void _AlertMessageToiOS(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _CaptureEffectPictureEnd();

    [DllImport("__Internal")]
    private static extern void _CreateCloudRenderResultEnd(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _CreateEffectPictureEndAddDB(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _FristLeftDragProDontToiOS();

    [DllImport("__Internal")]
    private static extern void _FristCreateRoomDontToiOS();

    [DllImport("__Internal")]
    private static extern void _LeftDragPro3DDontToIOS();

    [DllImport("__Internal")]
    private static extern void _InformCurrentHaveSomeRoom(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _RenderingAllArticle(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _RenderingAllArticleTotalPrice(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _GetMemoryFromPad();

    [DllImport("__Internal")]
    private static extern void _GetTextureQualityFromPad();

    [DllImport("__Internal")]
    private static extern void _SetLoadingView(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _CreateBoDaXianMessageToiOS();

    [DllImport("__Internal")]
    private static extern void _CiZhuanViewMessageToiOS(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _BoDaXianMessageToiOS(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _HandBoDaXianComplete(string json);

    [DllImport("__Internal")]
    private static extern void _DoubleClickPinHua(string value);

    [DllImport("__Internal")]
    private static extern void _CurrentAroundData(string value);

    [DllImport("__Internal")]
    private static extern void _CurrentGroupData(string value);

    [DllImport("__Internal")]
    private static extern void _SplitGroupAlert();

    [DllImport("__Internal")]
    private static extern void _FurnitureAlignAlert();

    /// <summary>
    /// 设置绘制墙时显示的信息
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _SetDrawWallHelpMessage(string jsonvalue);
    [DllImport("__Internal")]
    private static extern void _SetZuHeBtnShowOrHidden(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _SetCloudRenderBtnStatus(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _ReturnPanoramas(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _DeleteLoadingBoxMessage();//删除更换素材loadingbox

    /// <summary>
    /// 绘制天花板隔断
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _DoubleCeilingPartition();

    [DllImport("__Internal")]
    private static extern void _DoubleCeilingPartitionModify(string jsonvalue);

    /// <summary>
    /// 完成绘制天花板隔断
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _DrawCeilingPartitionEnd();

    /// <summary>
    /// 退出绘制天花板隔断的反馈信息
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ExitCeilingDrawFeedbackInformation(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _CloseCeilingDrawView();

    /// <summary>
    /// 快捷复制中的房间列表
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _CheckQuickCopyIsInRoom(string jsonvalue);

    /// <summary>
    /// 样板间中有房间数据 加载完成
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _QuickCopyShowroomLoadComplete();

    /// <summary>
    /// 样板间中没有房间数据 加载完成
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _QuickCopyShowroomLoadAllComplete(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _EnterHomeEnd();

    /// <summary>
    /// 离线网的跳转方法
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ClickLight(string jsonvalue);

    /// <summary>
    /// 离线网的跳转方法
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ClickSun(string jsonvalue);

    /// <summary>
    /// u3d关闭灯光功能之后调用
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _CloseSetLightEnd();

    /// <summary>
    /// 离线网制定平面位置
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _CurrentHouseLayoutGUID(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _CreateSmallByLocalPath(string jsonvalue);

    /// <summary>
    /// 完成设置单个房间下所有墙
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _finishScaleRoom();

    [DllImport("__Internal")]
    private static extern void _finishLoad3D();

    [DllImport("__Internal")]
    private static extern void _ChangeFloorOrWallMark(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _UndoRedoDisplayStatus(string jsonvalue);//撤销重做显示状态

    [DllImport("__Internal")]
    private static extern void _3DUndoRedoDisplayStatus(string jsonvalue);//3D撤销重做显示状态

    [DllImport("__Internal")]
    private static extern void _ShowEnterDecoAlert();

    /// <summary>
    /// U3D保存当前方案数据
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _EnterDecoSaveProgramData(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _returnSaveAsNewHouse(string jsonvalue);//保存当前编辑方案作为新方案的返回数据

    [DllImport("__Internal")]
    private static extern void _ChangeMarginNum(string jsonvalue);//误差值设置

    [DllImport("__Internal")]
    private static extern void _returnJingZhunGuide(string jsonvalue);//精准绘制入门指引

    [DllImport("__Internal")]
    private static extern void _returnFreeDrawGuide(string jsonvalue);//自由绘制入门指引

    [DllImport("__Internal")]
    private static extern void _returnJingZhunDrawSecondDoorPoint();

    [DllImport("__Internal")]
    private static extern void _returnJingZhunDrawSecondDoor();

    [DllImport("__Internal")]
    private static extern void _DragMarkDontAddLocal(string jsonvalue);//拖拽品牌模型不加入场景

    [DllImport("__Internal")]
    private static extern void _returnDownloadNum2D(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _returnDownloadNum3D(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _returnCancleSingleRoom(string jsonvalue);

    [DllImport("__Internal")]
    private static extern void _QuickCopyCancleComplete();//快捷复制取消键

    /// <summary>
    /// 通知IOS已应用体验库方案
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _returnIsApplyNoopsuchePut(string num);

    /// <summary>
    /// 通知IOS拿到风格；
    /// 由于u3d加载房间模板及大量分割，此数据拿到的时候已经点过应用，无法选择风格，故通知IOS
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _returnRoomStyleAndTypeID(string jsonvalue);

    /// <summary>
    /// 通知IOS已应用体验库方案
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _IsApplyNoopsuchePut(string num);

    /// <summary>
    /// 通知IOS显示体验库不能添加的alert
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ShowNoopsuchePutUnAddProductID(string num);

    [DllImport("__Internal")]
    private static extern void _returnExportCadHouseData(string json);

    /// <summary>
    /// 更新墙的厚度和高度 过程为下墙厚度>上墙厚度>下墙高度/米>上墙高度
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _curIsSettingRoomAllWalls(string json);

    /// <summary>
    /// 进入样板间临时添加产品后的方案
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ShowDeleteZhuangXiuDingWeiAlertView(string json);

    /// <summary>
    /// The trailing comment is kept as written; the payload is one string like the neighbouring
    /// calls.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _returnUnuserdProducts(string jsonvalue);//行进入样板间 
    [DllImport("__Internal")]
    private static extern void _DesignHouseLayoutInfo(string jsonvalue);//行进入样板间 是否是三维设计效果图方案 1.是；
    [DllImport("__Internal")]
    private static extern void _SetLocationState(string jsonvalue);//3d画墙者异形模式和正常模式；
    /// <summary>
    /// The only extern here that returns a value. The marshaller converts the returned C string to
    /// a managed string and takes ownership of the native buffer, so the native side must return a
    /// heap copy, not a pointer to storage it keeps.
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _returnMemberInfo();//正常; 会员信息 通知iOS 返回setMemberInfo
    [DllImport("__Internal")]
    private static extern void _backToIosView();//外网u3d返回iOS上一界面 

    [DllImport("__Internal")]
    private static extern void _showLoadProgress(string jsonvalue);//加载管理 既第三张效果图 u3d加载进度给iOS

    [DllImport("__Internal")]
    private static extern void _MiniModelChangeMaterialComplete();//批量更换素材完成；

    [DllImport("__Internal")]
    private static extern void _SetMeasureDistance(string jsonValue);

    [DllImport("__Internal")]
    private static extern void _SetWallSize(string jsonValue);

    [DllImport("__Internal")]
    private static extern void _SetMargineLineDistance(string jsonValue);

    [DllImport("__Internal")]
    private static extern void _SetFurniturAndWallDistance(string jsonValue);

    [DllImport("__Internal")]
    private static extern void _IsFacsimile(string jsonValue);//通知ios方案中是否包含传真墙

    /// <summary>
    /// The three guide notifications take no payload; their order is set by the trailing comments,
    /// not enforced by this code.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _StartFitmentGuide(); //applicationWillEnterForeground第一次进入house场景时调用

    [DllImport("__Internal")]
    private static extern void _EndFitmentGuide(); //进入运输;产品; 顶图时调用

    [DllImport("__Internal")]
    private static extern void _EndMobileGuide(); //退出了house场景，立即调用

    [DllImport("__Internal")]
    private static extern void _ShowImagePicker(string jsonValue);//查看大图

    [DllImport("__Internal")]
    private static extern void _DrawWallEnd(string jsonValue);

    [DllImport("__Internal")]
    private static extern void _ShowHelpView(string jsonValue);

    [DllImport("__Internal")]
    private static extern void _changeShowLinMoDiTuStatus(string jsonValue);

    [DllImport("__Internal")]
    private static extern void _returnFurnitureDistanceLine();



    /// <summary>
    /// Accepts a single command name and runs the matching scene action. Names that fail to parse
    /// are logged to the console and dropped. Names that parse but have no case in the switch do
    /// nothing beyond the two log lines.
    /// </summary>
    public void fnCommonFromIOS(string str)
    {
        // Logged before parsing, so rejected and unknown commands still leave a trace in both
        // logs.
        callUnityAPIAddLog("fnCommonFromIOS", str);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCommonFromIOS start str = " + str);

        // The initial value only satisfies definite assignment: the next step either overwrites it
        // or returns, so NewProgect is never acted on from here by default.
        enumInterface mode = enumInterface.NewProgect;

        try
        {
            // Enum.Parse matches member names case-sensitively. Null throws ArgumentNullException
            // and an unknown name throws ArgumentException, and both land in the catch. Numeric
            // text such as "42" parses even when no member has that value; it then matches no case
            // below.
            mode = (enumInterface)Enum.Parse(typeof(enumInterface), str);
        }
        catch (Exception e)
        {
            // The failure goes only to the Unity console, not to the diagnosis log. Because of the
            // early return the "end" line is not written, so a start entry with no end marks a
            // rejected command.
            print("U3D ErrorMessage from fnCommonFromIOS(): " + e.Message);
            return;
        }

        // Each case forwards to exactly one CSencesController call. Enum members not listed here
        // fall through without action but still reach the end log line.
        switch (mode)
        {
            case enumInterface.DrawHouse:
                // Phone-class devices, iPhone and Android, get their tip panel anchor moved and
                // the top button panel opened in DrawWall mode before drawing starts. iPad and
                // other device types skip straight to the shared call.
                if (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android)
                {
                    MobileUIManager.GetWindow<MobileTipPanel>().SetMoveAnchor(true);
                    MobileUIManager.GetWindow<MobileTopBtnPanel>().OpenWithType(MobileTopBtnPanel.OpenType.DrawWall);
                }
                // Runs for every device type, after the mobile panels are prepared where that
                // applies.
                CSencesController.Instance.fnStartDrawHouse(true);
                break;
            // Ends house drawing with no mobile panel changes, unlike the DrawHouse case above.
            case enumInterface.EedDrawHouse:
                CSencesController.Instance.fnEndDrawHouse();
                break;
            case enumInterface.DrawRoom:
                CSencesController.Instance.fnStartDrawRoom();
                break;
            case enumInterface.EndDrawRoom:
                CSencesController.Instance.fnEndDrawRoom();
                break;
            // Switches from 3D back to 2D; the reverse direction is entered through fnGo3D, not
            // through this switch.
            case enumInterface.Return_3D:
                CSencesController.Instance.fnReturn3Dto2D();
                break;
            case enumInterface.HideRulers:
                CSencesController.Instance.fnHideRulers();
                break;
            case enumInterface.WallsMidline:
                CSencesController.Instance.fnWallsMidline();
                break;
            case enumInterface.WallsWithin:
                CSencesController.Instance.fnWallsWithin();
                break;
            case enumInterface.ShowFurnitureSize:
                CSencesController.Instance.fnShowFurnitureSize();
                break;
            case enumInterface.HideFurnitureSize:
                CSencesController.Instance.fnHideFurnitureSize();
                break;
        }

        // Reached for every command that parsed, whether or not a case matched.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCommonFromIOS end");
    }

    /// <summary>
    /// Takes no argument; after the two log lines it leaves the whole switch into 3D to
    /// CSencesController.
    /// </summary>
    public void fnGo3D()
    {
        callUnityAPIAddLog("fnGo3D", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGo3D");

        CSencesController.Instance.fnGo3DToU3D();
    }

    /// <summary>
    /// 从IOS获取内存大小  ShareMethods.useMemoryInPadValue
    /// </summary>
    /// <param name="value"></param>
    public void fnGetMemoryFromIOS(string value)
    {
        callUnityAPIAddLog("fnGetMemoryFromIOS", value);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetMemoryFromIOS value = " + value);

        // Rejects null and the literal four-letter text "null" the same way; either leaves
        // useMemoryInPadValue at its previous value. The type-name test is true for any non-null
        // string.
        if (value != null && value.GetType().FullName == "System.String" && value != "null")
        {
            float result = 0f;

            // Parsed with the current culture's number format. Text such as "abc" makes TryParse
            // return false, and then nothing is stored or changed.
            bool convert = float.TryParse(value, out result);
            if (convert)
            {
                // Stored for any number that parses, on every device type; only the quality drop
                // below is limited to iPad.
                ShareMethods.useMemoryInPadValue = result;

                // All four conditions must hold. Example: "35" on an iPad, with facsimile drawing
                // not started and masterTextureLimit at 0, lowers texture quality. "45", or any
                // value while facsimileStart is true, only stores the number.
                if (ShareMethods.curDeviceType == MyDeviceType.iPad && ShareMethods.useMemoryInPadValue < 40f && !DrawRoomScript.drawRoomScript.facsimileStart && QualitySettings.masterTextureLimit < 3)//装不下
                {
                    // masterTextureLimit drops that many top mipmap levels from every texture. It
                    // is applied only while the current limit is below 3, so an already lower
                    // setting is left as it is.
                    QualitySettings.masterTextureLimit = PlatformDefaultValue.lowTextureQuality;//降到3
                }
            }
        }
    }


    /// <summary>
    /// 从全景图界面返回场景
    /// </summary>
    public void fnFullScreenBack()
    {
        // Logged in both places before the scene controller restores the view, matching the other
        // entry points.
        callUnityAPIAddLog("fnFullScreenBack", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFullScreenBack");

        // All return-from-panorama work happens in the controller; this method adds only the
        // logging.
        CSencesController.Instance.fnBackOnFullScreen();
    }

    /// <summary>
    /// 初始化临时库
    /// </summary>
    public void fnSetDataBase(string strPath)
    {
        // The path is logged and passed on unchanged, with no null or empty check here; any
        // validation is left to fnStartInitDataBase.
        callUnityAPIAddLog("fnSetDataBase", strPath);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetDataBase =" + strPath);

        // Hands the path to the scene controller, which starts initializing the temporary database
        // from it.
        CSencesController.Instance.fnStartInitDataBase(strPath);
    }

}
