/*
 * Bridges this Unity app and its host shell in both directions. Most instance methods are entry
 * points the host calls by name: each records the call in the debug panel when one exists, usually
 * writes a diagnosis log line, and hands the work to CSencesController.Instance or a UI manager.
 * Most static methods go the other way: they log, then pick a route by platform, using UnityToPC
 * or doing nothing on PC, calling the native function directly when isIOSandAndroid is true, or
 * calling UnityCallAndroid with the same name otherwise. BeginDesign starts a session from host
 * JSON. The debug panel created by fnOpenOrCloseDebugTestUI is the shared state every logging
 * helper checks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Newtonsoft.Json;
using UnityEngine.UI;

public partial class CUserInterface : MonoBehaviour
{
    public static CUserInterface userInterface = null;

    //接口
    enum enumInterface { NewProgect, DrawHouse, EedDrawHouse, DrawRoom, EndDrawRoom, Cancel_2D, Regain_2D, Return_2D, Return_3D, HideRulers, WallsMidline, WallsWithin, ShowFurnitureSize, HideFurnitureSize }

    #region 给IOS接供的接口

    /// <summary>
    /// IOS传过来的归('一个接口',目前先不需要'属性二')
    /// 2016年6月2日
    /// </summary>
    public static void fnGuiZaoNiTuAnFullEndToiOS(string strJSON)
    {
        // Logged to the debug panel before the platform check, so the call is recorded even on PC,
        // where nothing is sent.
        callHostAPIAddLog("_GuiZaoNiTuAnFullEnd", strJSON);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGuiZaoNiTuAnFullEndToiOS jsonvalue=" + strJSON);
        // On PC this returns without notifying anyone; only the iOS-check branch forwards the
        // JSON, and if neither check passes the call is dropped after logging.
        if (ShareMethods.CheckPlatformIsPC())
            return;
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            // Both branches carry the same name and payload: true calls the native
            // _GuiZaoNiTuAnFullEnd directly, false sends the name as a string through
            // UnityCallAndroid, so the string literal and the native function name are kept
            // identical.
            if (ShareMethods.isIOSandAndroid())
            {
                _GuiZaoNiTuAnFullEnd(strJSON);
            }
            else
            {
                UnityCallAndroid("_GuiZaoNiTuAnFullEnd", strJSON);
            }
        }
    }

    /// <summary>
    /// 天花图案生成成功返回该接口
    /// </summary>
    public void fnSetGuiZaoNiFull()
    {
        // Debug-panel record first, then the diagnosis log, then the controller call; most
        // handlers below follow this same order.
        callUnityAPIAddLog("fnSetGuiZaoNiFull");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetGuiZaoNiFull");
        // All scene work happens in the controller singleton; this handler adds no checks, so
        // CSencesController.Instance must be set before the host calls in.
        CSencesController.Instance.fnSetGuiZaoNiFullToU3D();
    }

    /// <summary>
    /// 删除天花图案接口
    /// </summary>
    public void fnDeleteGuiZaoNi()
    {
        callUnityAPIAddLog("fnDeleteGuiZaoNi");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDeleteGuiZaoNi");
        // No argument reaches the controller; the deletion is driven entirely by the controller's
        // current state.
        CSencesController.Instance.fnDeleteGuiZaoNiToU3D();
    }

    /// <summary>
    /// 修改天花图案的颜色
    /// </summary>
    public void fnChangeGuiZaoNiColor(string strMessage)
    {
        callUnityAPIAddLog("fnChangeGuiZaoNiColor", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeGuiZaoNiColor strMessage=" + strMessage);
        // strMessage is passed through untouched; its format is whatever _ChangeGuiZaoNiColorToU3D
        // reads.
        CSencesController.Instance._ChangeGuiZaoNiColorToU3D(strMessage);
    }

    /// <summary>
    /// 删除天花图案的材质
    /// </summary>
    public void fnDeleteGuiZaoNiCaiZhi()
    {
        callUnityAPIAddLog("fnDeleteGuiZaoNiCaiZhi");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDeleteGuiZaoNiCaiZhi");
        CSencesController.Instance.fnDeleteGuiZaoNiCaiZhiToU3D();
    }

    /// <summary>
    /// 天花图旋转 
    /// </summary>
    public void fnRotationGuiZaoNiTuAn(string strMessage)
    {
        callUnityAPIAddLog("fnRotationGuiZaoNiTuAn", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnRotationGuiZaoNiTuAn strMessage" + strMessage);
        // The rotation message goes to the controller unchanged; no angle or range is checked
        // here.
        CSencesController.Instance.fnRotationGuiZaoNiTuAnToU3D(strMessage);
    }

    /// <summary>
    /// 进入天花板编辑状态
    /// </summary>
    public void fnEditSculpture()
    {
        callUnityAPIAddLog("fnEditSculpture");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEditSculpture");
        CSencesController.Instance.fnEditSculptureToU3D();
    }

    /// <summary>
    /// 进入顶棚编辑模式
    /// </summary>
    public void fnEditFurredCeiling()
    {
        callUnityAPIAddLog("fnEditFurredCeiling");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEditFurredCeiling");
        CSencesController.Instance.fnEditFurredCeilingToU3D();
    }

    /// <summary>
    /// 进入模块更换材质编辑状态
    /// </summary>
    public void fnEditMiniModelMaterial()
    {
        callUnityAPIAddLog("fnEditMiniModelMaterial");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEditMiniModelMatrial");
        CSencesController.Instance.fnEditMiniModelMaterailToU3D();
    }

    /// <summary>
    /// Not recorded in the debug panel or the diagnosis log; type is passed through and the
    /// controller's string is returned straight to the caller.
    /// </summary>
    public string fnGetWallLengthAndRoomHeight(string type)
    {
        return CSencesController.Instance.GetWallLengthAndRoomHegiht(type);
    }

    /// <summary>
    /// 归造商品即为原墙造型，相当于原来的（造型）进入编辑状态
    /// </summary>
    public void fnEditGuiZaoNiShangPin()
    {
        callUnityAPIAddLog("fnEditGuiZaoNiShangPin");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEditGuiZaoNiShangPin");
        CSencesController.Instance.fnEditGuiZaoNiShangPinToU3D();
    }

    /// <summary>
    /// 归造归类编辑下保存编辑
    /// </summary>
    public void fnSaveEdit()
    {
        callUnityAPIAddLog("fnSaveEdit");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSaveEdit");
        CSencesController.Instance.fnSaveEditToU3D();
    }

    /// <summary>
    /// 归造编辑下关闭
    /// </summary>
    public void fnCloseEdit()
    {
        callUnityAPIAddLog("fnCloseEdit");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCloseEdit");
        CSencesController.Instance.fnCloseEditToU3D();
    }

    /// <summary>
    /// 材质编辑完成 点击确定 返回该接口
    /// </summary>
    public void fnTexureEditEnd(string strMessage)
    {
        callUnityAPIAddLog("fnTexureEditEnd", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnTexureEditEnd strMessage=" + strMessage);
        // strMessage carries the edited material result to the controller without being parsed
        // here.
        CSencesController.Instance.fnTextureEditEndToU3D(strMessage);
    }

    /// <summary>
    /// 旧平台材质编辑下点击关闭执行该接口
    /// </summary>
    public void fnTexureEditClose()
    {
        callUnityAPIAddLog("fnTexureEditClose");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnTexureEditClose");
        CSencesController.Instance.fnTextureEditCloseToU3D();
    }

    /// <summary>
    /// 编辑状态选择内含产品
    /// </summary>
    public void fnEditChoiceProductToU3D(string strMessage)
    {
        callUnityAPIAddLog("fnEditChoiceProductToU3D", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEditChoiceProductToU3D strMessage=" + strMessage);
        CSencesController.Instance.fnEditChoiceProduct(strMessage);
    }

    /// <summary>
    /// 造型编辑状态归造完成后点击保存，改执行的接口
    /// </summary>
    public void fnGuiZaoNiTuAnFull()
    {
        callUnityAPIAddLog("fnGuiZaoNiTuAnFull");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGuiZaoNiTuAnFull");
        CSencesController.Instance.fnGuiZaoNiTuAnFullToU3D();
    }

    /// <summary>
    /// Forwards the size-edit JSON unchanged to the controller after both log steps.
    /// </summary>
    public void fnClickToModifyTheProductSize(string strMessage)
    {
        callUnityAPIAddLog("fnClickToModifyTheProductSize", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnClickToModifyTheProductSize strMessage=" + strMessage);
        CSencesController.Instance.fnClickToModifyTheProductSizeToU3D(strMessage);
    }

    /// <summary>
    /// 获取当前产品父子结构渲染清单功能
    /// </summary>
    public void fnGetProductTitleList()
    {
        // Only the debug-panel record is made here; no diagnosis log line is written before the
        // controller call.
        callUnityAPIAddLog("fnGetProductTitleList");

        CSencesController.Instance.fnGetproductTitleListIosTu3D();
    }

    /// <summary>
    /// 批量更换材质中生成贴图返回该接口
    /// </summary>
    public static void fnBatchChangeReturnTexturesTOios(string strJSON)
    {
        callHostAPIAddLog("_BatchChangeReturnTextures", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEditSculptureClickToiOS jsonvalue=" + strJSON);
        // PC returns without notifying; the texture JSON leaves Unity only through the native or
        // Android route.
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _BatchChangeReturnTextures(strJSON);
            }
            else
            {
                UnityCallAndroid("_BatchChangeReturnTextures", strJSON);
            }
        }
    }

    /// <summary>
    /// 开始绘制或清空数据时告诉宿主应用业务是否能执行
    /// </summary>
    /// <param name="strJSON">传类似{"BatchChangeTexturesBtnIsLocks":"0"} 参数，"0"表示不被锁，"1"表示被锁</param>
    public static void fnSetBatchChangeTexturesBtnStatusToiOS(string strJSON)
    {
        callHostAPIAddLog("_SetBatchChangeTexturesBtnStatus", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetBatchChangeTexturesBtnStatusToiOS jsonvalue=" + strJSON);
        // strJSON is forwarded as is; the "0" or "1" lock value inside it is not checked here.
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _SetBatchChangeTexturesBtnStatus(strJSON);
            }
            else
            {
                UnityCallAndroid("_SetBatchChangeTexturesBtnStatus", strJSON);
            }
        }
    }

    /// <summary>
    /// 展示渲染清单按钮状态
    /// </summary>
    public static void fn_SetRenderListButtonStatusToiOS(string strJSON)
    {
        CUserInterface.callHostAPIAddLog("_SetRenderListButtonStatus", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetBatchChangeTexturesBtnStatusToiOS jsonvalue=" + strJSON);
        // Same routing as the other notifications; strJSON is not inspected, and PC gets nothing.
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _SetRenderListButtonStatus(strJSON);
            }
            else
            {
                UnityCallAndroid("_SetRenderListButtonStatus", strJSON);
            }
        }
    }

    /// <summary>
    /// 单个更换材质接口
    /// </summary>
    public void fnBatchChangeTexture(string strMessage)
    {
        callUnityAPIAddLog("fnBatchChangeTexture", strMessage);
        // Only the debug-panel record precedes the controller call; no diagnosis line is written.
        CSencesController.Instance.fnBatchChangeTextureTo3D(strMessage);
    }


    #region AIroom
    /// <summary>
    /// Cancellation runs as a coroutine started on this component, so it stops if this GameObject
    /// is deactivated or destroyed before it finishes; AIRoomManager.current must already be set.
    /// </summary>
    public void fnCancelAiRoom()
    {
        callUnityAPIAddLog("fnCancelAiRoom");
        StartCoroutine(AIRoomManager.current.CancelAI());
    }
    #endregion
    
    /// <summary>
    /// 获取详细清单接口 用于页面上额外添加的（布局信息家居浏览）
    /// </summary>
    public void fnReturnHouselayoutGetDetailedList()
    {
        callUnityAPIAddLog("fnReturnHouselayoutGetDetailedList");
        CSencesController.Instance.fnReturnHouselayoutGetDetailedListToU3D();
    }

    /// <summary>
    /// 获取U3d家装数据到ios家装
    /// </summary>
    public static void fnGetShopsDataFromU3DtoIOS(string strJSON)
    {
        // No diagnosis log line here, only the debug-panel record; PC returns without sending the
        // shop data.
        callHostAPIAddLog("_GetShopsDataFromU3D", strJSON);
        if (ShareMethods.CheckPlatformIsPC())
            return;
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _GetShopsDataFromU3D(strJSON);
            }
            else
            {
                UnityCallAndroid("_GetShopsDataFromU3D", strJSON);
            }
        }
    }

    /// <summary>
    /// 测量接口
    /// </summary>
    /// <param name="strJosn">{"Measurer":50,OldID:"guid"}</param>
    public static void fnMeasureMentData(string strJosn)
    {
        callHostAPIAddLog("_SetMeasureDistance", strJosn);

        // On PC the measurement JSON goes to UnityToPC instead of being dropped.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserFnMeasureMentData(strJosn);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                // iPad handles measurement inside Unity: it first calls
                // fnreturnFurnitureDistanceLine, which on this route sends
                // _returnFurnitureDistanceLine, then opens the measure panel with the same JSON;
                // other devices on this route send _SetMeasureDistance to the host instead.
                if (ShareMethods.curDeviceType == MyDeviceType.iPad)
                {
                    fnreturnFurnitureDistanceLine();
                    HouseUIManger.Instance.MeaasurePanel.Open(strJosn);
                }
                else
                    _SetMeasureDistance(strJosn);
            }
            else
            {
                UnityCallAndroid("_SetMeasureDistance", strJosn);
            }
        }
    }

    /// <summary>
    /// Starts a design session from host JSON in a fixed order: client info is pushed first, then
    /// the settings are read, the device type is corrected, deleteOtherDviceGObj runs, and finally
    /// the drawing-mode UI for the resulting device is opened.
    /// </summary>
    public void BeginDesign(string strJSON)
    {
        callUnityAPIAddLog("BeginDesign", strJSON);

        //先初始化设备信息
        if (UnityToService.unityToService != null)
            UnityToService.unityToService.setMobileClientInfo();

        // Newtonsoft maps JSON fields onto DesingInfoData by name; strJSON must describe an
        // object, because info is used below with no null check.
        DesingInfoData info = JsonConvert.DeserializeObject<DesingInfoData>(strJSON);
        CUserInterface.isOpenDebugLog = info.isOpenDebugLog;
        // The device type can only move from iPad to iPhone here: CurDevice "iPhone" on an iPad
        // switches it, while any other value, or an empty one, leaves the detected type alone.
        if (!string.IsNullOrEmpty(info.CurDevice))
        {
            if (info.CurDevice == "iPhone" && ShareMethods.curDeviceType == MyDeviceType.iPad)
            {
                ShareMethods.curDeviceType = MyDeviceType.iPhone;
            }
        }

        // Called only after the device type has been settled above.
        ShareMethods.shareMethods.deleteOtherDviceGObj();
        // Only Windows takes the upload-log setting from the JSON; other devices keep
        // UnityToService.callAPISendLog as it was.
        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            UnityToService.callAPISendLog = info.IsCallApiUploadLog;
        }
        // CompanyRangeType 1 gives true; 0, 2 or any other value gives false.
        bool IsRoomType = info.CompanyRangeType == 1 ? true : false;
        if (HouseUIManger.Instance.DrawWay != null)
        {
            UnityEngine.Object.DestroyObject(HouseUIManger.Instance.DrawWay.gameObject);
            HouseUIManger.Instance.DrawWay = null;
        }
        DrawWayPanel panel = HouseUIManger.Instance.DrawWay;
        // Each device opens its own drawing-mode UI; MacOS opens nothing, and any unlisted type
        // matches no case and does nothing.
        switch (ShareMethods.curDeviceType)
        {
            case MyDeviceType.iPhone:
            case MyDeviceType.Android:
                // Phones then put the house, background and house-parent anchors at the origin
                // with scale one and hide the splash; within this method only this branch calls
                // HideSplash.
                MobileUIManager.GetWindow<MobileDrawWay>().OpenWithRoomType(IsRoomType, info.isOpenNewTag);
                GlobalObject.houseAnchor.transform.localPosition = Vector3.zero;
                GlobalObject.houseAnchor.transform.localScale = Vector3.one;
                DrawRoomScript.drawRoomScript.BGanchor.transform.localPosition = Vector3.zero;
                DrawRoomScript.drawRoomScript.BGanchor.transform.localScale = Vector3.one;
                DrawRoomScript.drawRoomScript.houseAnParent.localPosition = Vector3.zero;
                DrawRoomScript.drawRoomScript.houseAnParent.localScale = Vector3.one;
                HideSplash();
                break;
            case MyDeviceType.iPad:
                // IsRoomType reaches the panel as text from bool.ToString, so it reads "True" or
                // "False" with a capital first letter.
                panel.JsonValue = IsRoomType.ToString();
                panel.Open();
                break;
            // Windows uses the same panel call as iPad.
            case MyDeviceType.Windows:
                panel.JsonValue = IsRoomType.ToString();
                panel.Open();
                break;
            case MyDeviceType.MacOS:
                break;
        }
    }

    /// <summary>
    /// Sends the host's hideSplash request from a coroutine rather than at once.
    /// </summary>
    public void HideSplash()
    {
        callUnityAPIAddLog("HideSplash", string.Empty);
        StartCoroutine(hidesplash());
    }

    IEnumerator hidesplash()
    {
        // Resumes after the current frame has been rendered, so the splash is hidden only after
        // anything opened in the same frame has been drawn once.
        yield return new WaitForEndOfFrame();
        // Sent through UnityCallAndroid on every platform; there is no native-call or PC branch
        // here.
        UnityCallAndroid("hideSplash", string.Empty);
    }

    #region 仅安卓手机版    下面两个接口 学到 布局手册平台

    /// <summary>
    /// 获取系统定位信息
    /// </summary>
    public void fnGetMobileLocation(string strJson)
    {
        callUnityAPIAddLog("fnGetMobileLocation", strJson);
        // iPhone and Android share the mobile search window, iPad uses the house-type search
        // panel, and Windows, MacOS and other types ignore the location.
        switch (ShareMethods.curDeviceType)
        {
            case MyDeviceType.iPhone:
                MobileUIManager.GetWindow<MobileSearchTypePanel>().GeteLocalPos(strJson);
                break;
            case MyDeviceType.Android:
                MobileUIManager.GetWindow<MobileSearchTypePanel>().GeteLocalPos(strJson);
                break;
            case MyDeviceType.iPad:
                HouseUIManger.Instance.HouseTypeSearch.GeteLocalPos(strJson);
                break;
        }
    }

    /// <summary>
    /// 获取移动端客户端Info
    /// </summary>
    public static string fnGetMobileClientInfo()
    {
        // Always returns an empty string.
        return string.Empty;
    }

    #endregion

    /// <summary>
    /// 外部输入墙体尺寸接口
    /// </summary>
    public void fnSetWallSize(string jsonValue)
    {
        callUnityAPIAddLog("fnSetWallSize", jsonValue);
        // jsonValue is handed unchanged to the wall-line script, which must already exist as
        // WallCenterLineDrawScript.current.
        WallCenterLineDrawScript.current.ExternalSettingWallSize(jsonValue);
    }

    /// <summary>
    /// 设置边线(边线就是墙体)距离设置页面物体距离
    /// </summary>
    public void fnSetMargineLineDistance(string jsonVlaue)
    {
        callUnityAPIAddLog("fnSetMargineLineDistance", jsonVlaue);
        DrawLineTo2D.current.fnSetMargineLineDistance(jsonVlaue);
    }

    /// <summary>
    /// Host sets the furniture-to-wall distance; the JSON goes unchanged to DrawLineTo2D.current.
    /// </summary>
    public void fnSetFurnitureBetweenWallSize(string jsonValue)
    {
        callUnityAPIAddLog("fnSetFurnitureBetweenWallSize", jsonValue);
        DrawLineTo2D.current.fnSetFurniturAndWallDistance(jsonValue);
    }

    /// <summary>
    /// 供HTML关闭打开的布局手册或渲染清单界面使用
    /// </summary>
    public void fnCloseOpenSolutionLibrary(string jsonValue)
    {
        // jsonValue is only logged; the 2D/3D lock and the open-library flag are cleared whatever
        // it contains.
        callUnityAPIAddLog("fnCloseOpenSolutionLibrary", jsonValue);
        CSencesController.Instance.IsLock2Dand3D = false;
        ShareMethods.isOpenSolutionLibrary = false;
    }

    /// <summary>
    /// 退出回到IOS
    /// </summary>
    public static void fnBackToIosView()
    {
        callHostAPIAddLog("_backToIosView");
        if (ShareMethods.CheckPlatformIsPC())
        {
            // On PC the exit goes through UnityToPC rather than being skipped.
            UnityToPC.unityToPC.__BackToIosView();
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _backToIosView();
            }
            else
            {
                UnityCallAndroid("_backToIosView", string.Empty);
            }
        }
    }
    /// <summary>
    /// Forwards a load-progress value; unlike most notifications here, PC receives it too, through
    /// UnityToPC.ShowProgress.
    /// </summary>
    public static void fnShowProgress(string value)
    {
        callHostAPIAddLog("_showLoadProgress", value);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC.ShowProgress(value);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _showLoadProgress(value);
            }
            else
            {
                UnityCallAndroid("_showLoadProgress", value);
            }
        }
    }

    /// <summary>
    /// 用于从U3d家装模块拼接统一返回IOS JSON格式处理（ishouchang为1，发起通知修改本地JSON文件）
    /// </summary>
    public static void fnMiniModelMaterialComplete()
    { 
        // Has no payload: the host is only told that the material change finished.
        callHostAPIAddLog("_MiniModelChangeMaterialComplete");
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserMiniModelMaterialComplete();
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _MiniModelChangeMaterialComplete();
            }
            else
            {
                UnityCallAndroid("_MiniModelChangeMaterialComplete",string.Empty);
            }
        }
    }

    /// <summary>
    /// 返回ios用于刷新尺寸单位(nsstring) mmorm
    /// </summary>
    public static void fnExternalWallSize(string json)
    {
        callHostAPIAddLog("_SetWallSize", json);
        // On PC this branch is empty, so nothing is sent; the JSON leaves Unity only on the native
        // or Android route.
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _SetWallSize(json);
            }
            else
            {
                UnityCallAndroid("_SetWallSize", json);
            }
        }
    }

    /// <summary>
    /// 制定模式下Wall的高度
    /// </summary>
    public void fnHomeModeWallHeight(string HeightMode) {
        callUnityAPIAddLog("fnHomeModeWallHeight", HeightMode);
        // HeightMode is passed as a string and interpreted by the controller.
        CSencesController.Instance.fnHomeModeWallHeightset(HeightMode);
    }

    /// <summary>
    /// 控制拉高拉窗功能 （小程序显示户型图调用）
    /// </summary>
    public void fnSetfacsimile3D(string state) {
        callUnityAPIAddLog("fnSetfacsimile3D", state);
        CSencesController.Instance.fnSetfacsimilein3D(state);
    }

    /// <summary>
    /// 启动装修向导
    /// </summary>
    public static void fnStartFitmentGuide()
    {
        // Start and end of the guide are separate notifications without payload; PC ignores both.
        callHostAPIAddLog("_StartFitmentGuide",string.Empty);

        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _StartFitmentGuide();
            }
            else
            {
                UnityCallAndroid("_StartFitmentGuide",string.Empty);
            }
        }
    }

    /// <summary>
    /// 关闭装修向导
    /// </summary>
    public static void fnEndFitmentGuide()
    {
        callHostAPIAddLog("_EndFitmentGuide",string.Empty);

        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _EndFitmentGuide();
            }
            else
            {
                UnityCallAndroid("_EndFitmentGuide",string.Empty);
            }
        }
    }

    /// <summary>
    /// 关闭arkit手机端向导
    /// </summary>
    public static void fnEndMobileGuide()
    {
        callHostAPIAddLog("_EndMobileGuide",string.Empty);

        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _EndMobileGuide();
            }
            else
            {
                UnityCallAndroid("_EndMobileGuide",string.Empty);
            }
        }
    }

    /// <summary>
    /// 打开图库
    /// </summary>
    public static void fnShowImagePicker()
    {
        callHostAPIAddLog("_ShowImagePicker",string.Empty);

        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                // The native call takes a string argument, so string.Empty is passed; the Android
                // route sends the same empty payload.
                _ShowImagePicker(string.Empty);
            }
            else
            {
                UnityCallAndroid("_ShowImagePicker",string.Empty);
            }
        }
    }

    /// <summary>
    /// 墙绘制结束，返回该接口
    /// </summary>
    public static void fnDrawWallEnd(string jsonStr)
    {
        callHostAPIAddLog("_DrawWallEnd", jsonStr);

        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _DrawWallEnd(jsonStr);
            }
            else
            {
                UnityCallAndroid("_DrawWallEnd", jsonStr);
            }
        }
    }

    /// <summary>
    /// 小、中比例时，平台调用接口，控制是否显示U3D引导页
    /// </summary>
    /// <param name="jsonStr">是否显示引导</param>
    public static void fnChangeShowLinMoDiTuStatus(string jsonStr)
    {
        // jsonStr carries the show-guide flag to the host untouched.
        callHostAPIAddLog("_changeShowLinMoDiTuStatus", jsonStr);

        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _changeShowLinMoDiTuStatus(jsonStr);
            }
            else
            {
                UnityCallAndroid("_changeShowLinMoDiTuStatus", jsonStr);
            }
        }
    }

    public static void fnShowHelpView(string json)
    {
        callHostAPIAddLog("_ShowHelpView", json);

        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _ShowHelpView(json);
            }
            else
            {
                UnityCallAndroid("_ShowHelpView", json);
            }
        }
    }
    /// <summary>
    /// Not logged to the debug panel. Only an iPad on the isIOSandAndroid route sends
    /// _returnFurnitureDistanceLine; phones, the Android route and PC send nothing.
    /// </summary>
    public static void fnreturnFurnitureDistanceLine()
    {
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                if (ShareMethods.curDeviceType == MyDeviceType.iPad)
                {
                    _returnFurnitureDistanceLine();
                }
            }
        }
        else
        {

        }
    }

    #endregion //给ios提供的接口

    #region DebugTest

    /// <summary>
    /// Host switch for the in-app debug panel: exactly "Open", case-sensitive, creates it once, and
    /// any other value destroys it.
    /// </summary>
    public void fnOpenOrCloseDebugTestUI(string state)
    {
        callUnityAPIAddLog("fnOpenOrCloseDebugTestUI", state);
        if (state == "Open")
        {
            // Keeps repeated "Open" calls from creating a second canvas while one exists.
            if (_debugTest == null)
            {
                var myDegugTest = GameObject.Instantiate(GlobalObject.DebugCanvas);
                if (myDegugTest != null)
                {
                    myDegugTest.name = "MyDebugCanvas";
                    // Once _debugTest is set, every callUnityAPIAddLog and callHostAPIAddLog call
                    // starts recording; the API list is built and the canvas left inactive right
                    // after creation.
                    _debugTest = myDegugTest.GetComponent<MyDebugTest>();
                    _debugTest.createAPIListData();
                    myDegugTest.SetActive(false);
                    DebugCanvasGObj = myDegugTest;
                }
            }
        }
        else
        {
            if (DebugCanvasGObj != null)
            {
                // _debugTest is cleared before Destroy so logging stops at once, while the canvas
                // itself is destroyed only after the current update loop.
                _debugTest = null;
                GameObject.Destroy(DebugCanvasGObj);
            }
        }
    }
    /// <summary>
    /// Host-to-Unity calls are recorded only while the debug panel exists; otherwise this does
    /// nothing. json defaults to an empty string for calls without payload.
    /// </summary>
    private void callUnityAPIAddLog(string apiName,string json = "")
    {
        if (_debugTest != null)
        {
            _debugTest.callAPI(apiName, json);
        }
    }

    /// <summary>
    /// Static counterpart for Unity-to-host calls; it reads the same _debugTest, so that field is
    /// shared by all instances and the static methods alike.
    /// </summary>
    private static void callHostAPIAddLog(string apiName, string json = "")
    {
        if (_debugTest != null)
        {
            _debugTest.unityCallHost(apiName, json);
        }
    }

    public static void callDebugLogMessage(string MethodsName, string json = "")
    {
        if (_debugTest != null)
        {
        }
    }
    #endregion DebugTest
}
