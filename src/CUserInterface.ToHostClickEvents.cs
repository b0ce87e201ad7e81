/*
 * Sends user actions and scene events out to the hosting application, and passes a few incoming
 * settings into the scene. Most static methods follow one route. They record the call with
 * callHostAPIAddLog and the diagnosis log, then call the matching UnityToPC member (or nothing)
 * when CheckPlatformIsPC is true. Otherwise, when CheckPlatformIsiOS is true, they call the native
 * _X function if isIOSandAndroid holds, or hand the same name and payload to UnityCallAndroid. In
 * that route, when neither check passes, only the logs are written. fnModifyRecordMessage alone
 * computes its payload, a 0/1/2 level derived from solution textures, undo records and the
 * solution-library flag, while the instance methods log with callUnityAPIAddLog and pass their
 * argument to CSencesController.
 */
using System;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// 说明：处理跟原生界面的交互关系
/// </summary>

public partial class CUserInterface : MonoBehaviour {

    /// <summary>
    /// fn user chick ti jiao xian and ding xian3 dto ios.
    /// </summary>
    public static void fnUserChickTiJiaoXianAndDingXian3DtoIOS(string strJSON)
    {
        // The host log entry is written before any platform check, so it is recorded on every
        // platform, including those where nothing is forwarded.
        callHostAPIAddLog("_HouseChickTiJiaoXianAndDingXian", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickTiJiaoXianAndDingXian3DtoIOS strJSON =" + strJSON, false);

        // The PC branch returns early, so the mobile branch below never runs on a PC build.
        if (ShareMethods.CheckPlatformIsPC())
        {
            // The JSON string is passed through unchanged; nothing here parses or validates it,
            // and PC receives it under a member name that differs from the native one.
            UnityToPC.unityToPC._UserHouseChickTiJiaoXianAndDingXian(strJSON);
            return;
        }

        if (ShareMethods.CheckPlatformIsiOS())
        {
            // isIOSandAndroid decides between the native extern and UnityCallAndroid, which only
            // writes the method name and payload to the diagnosis log.
            if (ShareMethods.isIOSandAndroid())
             _HouseChickTiJiaoXianAndDingXian(strJSON);
            else
                UnityCallAndroid("_HouseChickTiJiaoXianAndDingXian", strJSON);
        }
    } 

    
    /// <summary>
    /// fn is show family new Btn3 dto ios.
    /// </summary>
    public static void fnIsShowFamilyNewBtn3DtoIOS(string isShow)
    {
        // isShow is a string passed on verbatim, so the host gets whatever text the caller
        // supplies rather than a parsed bool.
        callHostAPIAddLog("_IsShowFamilyNewBtn", isShow);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnIsShowFamilyNewBtn3DtoIOS strJSON =" + isShow, false);
        // On PC the call stops after logging; no UnityToPC counterpart is invoked for this event.
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _IsShowFamilyNewBtn(isShow);
            else
                UnityCallAndroid("_IsShowFamilyNewBtn", isShow);
        }
    }
    


    /// <summary>
    ///点击孔洞. 
    /// </summary>
    public static void fnUserChickEventHole3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickHoleMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventHole3DtoIOS strJSON =" + strJSON, false);
        // Unlike fnIsShowFamilyNewBtn3DtoIOS, hole clicks are forwarded on PC before the early
        // return.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseChickHoleMessage3D(strJSON);
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
             _HouseChickHoleMessage3D(strJSON);
            else
                UnityCallAndroid("_HouseChickHoleMessage3D", strJSON);
        }
    } 
    /// <summary>
    /// 点击吊顶.
    /// </summary>
    public static void fnUserChickEventFurredCeiling3DtoIOS(string strJSON )
    {
        callHostAPIAddLog("_HouseChickFurredCeilingMessage3D", strJSON);
        // The diagnosis entry is labelled with the native function name rather than this method's
        // name, so searches of the diagnosis log must use _HouseChickFurredCeilingMessage3D.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("_HouseChickFurredCeilingMessage3D strJSON =" + strJSON, false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            // PC receives this click through _UserHouseChickFurrMessage, whose name does not match
            // the native one, so a rename on one side has to be made on the other by hand.
            UnityToPC.unityToPC._UserHouseChickFurrMessage(strJSON);
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
             _HouseChickFurredCeilingMessage3D(strJSON);
            else
                UnityCallAndroid("_HouseChickFurredCeilingMessage3D", strJSON);
        }
    } 
    /// <summary>
    ///点击阴影 .
    /// </summary>
    public static void fnUserChickEventShadow3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickShadowMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventShadow3DtoIOS strJSON =" + strJSON, false);
        // Shadow clicks are logged but sent nowhere on PC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _HouseChickShadowMessage3D(strJSON);
            else
                UnityCallAndroid("_HouseChickShadowMessage3D", strJSON);
        }
    } 

    /// <summary>
    /// 点击腰线
    /// </summary>
    public static void fnUserChickEventYaoXian3DtoIOS(string strJson)
    {
        callHostAPIAddLog("_YaoXianMessageToiOS", strJson);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventYaoXian3DtoIOS strJSON =" + strJson, false);
        // PC receives the same payload through _UserYaoXianMessageToiOS and then returns.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserYaoXianMessageToiOS(strJson);
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
             _YaoXianMessageToiOS(strJson);
            else
                UnityCallAndroid("_YaoXianMessageToiOS", strJson);
        }
    } 



    public static void fnGetMemoryToIOS()
    {
        // This request has no payload, so the host log records an empty string; the Android path
        // also gets string.Empty while the native call takes no argument.
        callHostAPIAddLog("_GetMemoryFromPad",string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetMemoryToIOS", false);
        // On PC the request is logged and dropped; no memory query reaches UnityToPC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _GetMemoryFromPad();
            else
                UnityCallAndroid("_GetMemoryFromPad", string.Empty);
        }
    }
    public static void fnGetTextureQuality()
    {
        // Same shape as fnGetMemoryToIOS: a parameterless request, logged with an empty payload,
        // with nothing sent on PC.
        callHostAPIAddLog("_GetTextureQualityFromPad", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetTextureQuality", false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _GetTextureQualityFromPad();
            else
                UnityCallAndroid("_GetTextureQualityFromPad", string.Empty);
        }
    }
    /// <summary>
    ///点击顶灯. 
    /// </summary>
    public static void fnUserChickEventCeilingLight3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickCeilingLightMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventCeilingLight3DtoIOS  json =" + strJSON, false);
        // Ceiling-light clicks follow the common route, with PC forwarding through
        // _UserHouseChickCeilingLightMessage3D and returning.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseChickCeilingLightMessage3D(strJSON);
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
             _HouseChickCeilingLightMessage3D(strJSON);
            else
                UnityCallAndroid("_HouseChickCeilingLightMessage3D", strJSON);
        }
    } 

    /// <summary>
    ///点击软装. 
    /// </summary>
    public static void fnUserChickEventSculpture3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickSculptureMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventSculpture3DtoIOS  json =" + strJSON, false);
        // The PC member name adds the _User prefix to the native name; the payload is unchanged.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseChickSculptureMessage3D(strJSON);
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
             _HouseChickSculptureMessage3D(strJSON);
            else
                UnityCallAndroid("_HouseChickSculptureMessage3D", strJSON);
        }
    }

    /// <summary>
    ///点击背景墙. 
    /// </summary>
    public static void fnUserChickEventWallDecor3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickWallDecorMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventWallDecor3DtoIOS  json =" + strJSON, false);
        // On PC the wall-decor JSON goes to UnityToPC and the method returns before the mobile
        // checks.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHouseChickWallDecorMessage3D(strJSON);
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _HouseChickWallDecorMessage3D(strJSON);
            else
                UnityCallAndroid("_HouseChickWallDecorMessage3D", strJSON);
        }
    }

     
    /// <summary>
    ///点击艺术漆 
    /// </summary>
    public static void fnUserChickEventCustomImage3DtoIOS(string strJSON)
    {
        callHostAPIAddLog("_HouseChickCustomImageMessage3D", strJSON);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventCustomImage3DtoIOS  json =" + strJSON, false);
        // This event has no PC target; on PC it only reaches the two logs.
        if (ShareMethods.CheckPlatformIsPC())
        {
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
             _HouseChickCustomImageMessage3D(strJSON);
            else
                UnityCallAndroid("_HouseChickCustomImageMessage3D", strJSON);
        }
    }
    /// <summary>
    ///户型小图点击前往2D按钮回调
    /// </summary>
    public static void fnUserClickMapGoto2D()
    {
        callHostAPIAddLog("_ClickMapGoto2D", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserClickMapGoto2D", false);
        // A parameterless event; PC gets _ClickMapGoto2D and mobile the native or Android call
        // with an empty payload.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._ClickMapGoto2D();
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _ClickMapGoto2D();
            else
                UnityCallAndroid("_ClickMapGoto2D", string.Empty);
        }
    }
    /// <summary>
    ///户型小图点击前往3D按钮回调
    /// </summary>
    public static void fnUserClickMapGoto3D()
    {
        callHostAPIAddLog("_ClickMapGoto3D", string.Empty);
        // GameObject.Find only returns active objects, so once the tip is hidden, later calls find
        // nothing; the null check keeps SetActive from running on a missing object.
        if (GameObject.Find("ChangeWallTip") != null)
        {
            GameObject.Find("ChangeWallTip").SetActive(false);
        }
        // The tip is hidden on every platform before the diagnosis entry and before any platform
        // check, not only where the event is forwarded.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserClickMapGoto3D", false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._ClickMapGoto3D();
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
             _ClickMapGoto3D();
            else
                UnityCallAndroid("_ClickMapGoto3D", string.Empty);
        }
    } 
     /// <summary>
     ///通知ios画房间框完成
     /// </summary>
    public static void fnUserDrawRectRoomEndToIOS(string jsonvalue)
    {
        callHostAPIAddLog("_UserDrawRectRoomEnd", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserDrawRectRoomEndToIOS json =" + jsonvalue, false);

        // The drawn-room JSON goes unchanged to UnityToPC on PC or to the native or Android route
        // on mobile.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserDrawRectRoomEnd(jsonvalue);
            return;
        }
        if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                 _UserDrawRectRoomEnd(jsonvalue);
            else
                UnityCallAndroid("_UserDrawRectRoomEnd", jsonvalue);
        }
    } 
     /// <summary>
     ///房间码完点(画房不足4个点，添加新的点)
     /// </summary>
    public static void fnUserDrawPointAddedNewRoom()
    {
        callHostAPIAddLog("_UserDrawPointAddedNewRoom", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserDrawPointAddedNewRoom", false);
        // The checks run in a fixed order. PC wins over the Unity mobile UI flag, and that flag
        // wins over the native route, so with isUnityMobileUI set on an iOS build neither the
        // native call nor UnityCallAndroid runs.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserDrawPointAddedNewRoom();
        }
        else if (DrawRoomScript.drawRoomScript.isUnityMobileUI)
        {
            // UnityToMobile receives string.Empty here, while the Android path below passes null.
            UnityToMobile._UserDrawPointAddedNewRoom(string.Empty);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _UserDrawPointAddedNewRoom();
            else
                UnityCallAndroid("_UserDrawPointAddedNewRoom", null);
        }
    }

    public static void fnUserHouseNullToIOS(string jsonvalue)
    {
        // The host log records an empty payload instead of jsonvalue, which is only forwarded on
        // the mobile branch.
        callHostAPIAddLog("_UserHouseNull", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserHouseNullToIOS", false);
        // On PC the case is handled locally: a tip prompts the user to create a room, the save
        // button is re-enabled and fnSetLoading("0") is called, with nothing sent to UnityToPC.
        if (ShareMethods.CheckPlatformIsPC())
        {
            ZFTools.AlertTips("请创建您的户型房间", 1.0f);
            // GetWindow is called twice; the null check skips setSaveBtnStatus when the panel is
            // not open.
            if (UIBaseManger.GetWindow<TopOpratePanel>() != null)
            {
                UIBaseManger.GetWindow<TopOpratePanel>().setSaveBtnStatus(true);
            }
            fnSetLoading("0");
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _UserHouseNull(jsonvalue);
            else
                UnityCallAndroid("_UserHouseNull", jsonvalue);
        }
    }

    /// <summary>
    /// fn listening log message.
    /// </summary>
    public static void fnListeningLogMessage(string jsonvalue)
    {
        callHostAPIAddLog("_ListeningLogMessage", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnListeningLogMessage json =" + jsonvalue, false);

        // The PC branch is empty, so listened log messages reach only the mobile host.
        if (ShareMethods.CheckPlatformIsPC())
        {
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _ListeningLogMessage(jsonvalue);
            else
                UnityCallAndroid("_ListeningLogMessage", jsonvalue);
        }
    }
    /// <summary>
    /// fn modify record message.
    /// </summary>
    public static void fnModifyRecordMessage(bool isModify)
    {
        // Reports a change level to the host. This line uses AddLogStrMessage rather than the
        // diagnosis log, and the host log entry is only written once the level has been computed
        // below.
        ShareMethods.shareMethods.AddLogStrMessage("fnModifyRecordMessage json =" + isModify, false);

        // Starts at 0, is raised only by the checks below, and can be forced back to 0 at the end.
        int modifyType = 0;

        // Textures are compared only when the house has a wall and both texture lists exist; the
        // undo flags are consulted only when this condition fails, so with walls present an undo
        // history alone does not raise the level.
        if (ShareMethods.CurrentHouseIsHaveWall() && ShareMethods.currentProgramData.solutionTextures != null && DrawRoomScript.drawRoomScript.origenSenolutionTextures !=null)
        {
            
            // On the texture path isModify sets a floor of 1; on the undo path it has no effect.
            if (isModify)
            {
                modifyType = 1;
            }

            // Each current texture is looked up by gUID in the original list, a nested scan over
            // both lists; null entries on either side are skipped.
            foreach (D3ProductScreenshotRelationshipDto d3ProductScreenshotRelationshipDto in ShareMethods.currentProgramData.solutionTextures)
            {
                if (d3ProductScreenshotRelationshipDto==null)
                {
                    continue;
                }
                // An entry counts as new until a matching gUID is found, so an empty original list
                // makes every non-null current entry new.
                bool isNewSolutionTexture = true;
                foreach (D3ProductScreenshotRelationshipDto solutionTexture in DrawRoomScript.drawRoomScript.origenSenolutionTextures)
                {
                    if (solutionTexture == null)
                    {
                        continue;
                    }
                    if (d3ProductScreenshotRelationshipDto.gUID == solutionTexture.gUID)
                    {
                        //当前值和原始值一样
                        isNewSolutionTexture = false;
                        break;
                    }
                }
                // For a new entry, Type 1 or more sets 2 and ends the scan. A lower Type sets 1,
                // which never lowers an earlier 2 because reaching 2 exits the loop. Example:
                // original [A] and current [A Type 0, B Type 0, C Type 2] give A matched, B to 1,
                // then C to 2.
                if (isNewSolutionTexture)
                {
                    if (d3ProductScreenshotRelationshipDto.Type >= 1)//硬装
                    {
                        modifyType = 2;
                        break;
                    }
                    else
                    {//修改软装
                        modifyType = 1;
                    }
                }
            } 
        }
        else if (CHouse2D_UndoAndRedo.isRecordHave2D || CHous3D_UndoAndRedo.isRecordHave3D)
        {
            modifyType = 1;
        }

        // These conditions override everything above. An open solution library or a program with
        // no rooms reports 0, even when isModify is true and new textures exist.
        if (ShareMethods.isOpenSolutionLibrary || ShareMethods.currentProgramData.RoomList.Count == 0)
        {
            modifyType = 0;
        }

        // The level is sent as the decimal string "0", "1" or "2", built once per target.
        callHostAPIAddLog("_ModifyRecordMessageIOS", modifyType.ToString());
        ShareMethods.shareMethods.AddLogStrMessage("fnModifyRecordMessage 2222", false);

        // The else-if chain sends the same string to exactly one target: UnityToPC on PC,
        // otherwise the native or Android route.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._ModifyRecordMessageIOS(modifyType.ToString());
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _ModifyRecordMessageIOS(modifyType.ToString());
            else
                UnityCallAndroid("_ModifyRecordMessageIOS", modifyType.ToString());
        }
    }


    /// <summary>
    /// fn solution is changed.
    /// </summary>
    public static void fnSolutionIsChanged()
    {
        callHostAPIAddLog("_SolutionIsChanged", string.Empty);
        // A parameterless notification logged through AddLogStrMessage; the PC branch is empty, so
        // only the mobile host hears of it.
        ShareMethods.shareMethods.AddLogStrMessage("fnSolutionIsChanged 2222", false);

        if (ShareMethods.CheckPlatformIsPC())
        {
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _SolutionIsChanged();
            else
                UnityCallAndroid("_SolutionIsChanged", string.Empty);
        }
    }						 

    /// <summary>
    /// fn open effect picture library to ios.
    /// </summary>
    public static void fnOpenEffectPictureLibraryToIos(string jsonvalue)
    {
        callHostAPIAddLog("_OpenEffectPictureLibrary", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnOpenEffectPictureLibraryToIos jsonvalue =" + jsonvalue, false);
        // No early return is needed here because the else-if chain already keeps PC builds out of
        // the mobile branch.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserOpenEffectPictureLibrary(jsonvalue);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                 _OpenEffectPictureLibrary(jsonvalue);
            else
                UnityCallAndroid("_OpenEffectPictureLibrary", jsonvalue);
        }
    }

    /// <summary>
    /// fn print inventory data to ios.
    /// </summary>
    public static void fnPrintInventoryDataToIos(string jsonvalue)
    {
        callHostAPIAddLog("_PrintInventoryData", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnPrintInventoryDataToIos jsonvalue =" + jsonvalue, false);

        // Inventory print data is logged on PC but not forwarded there.
        if (ShareMethods.CheckPlatformIsPC())
        {
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _PrintInventoryData(jsonvalue);
            else
                UnityCallAndroid("_PrintInventoryData", jsonvalue);
        }
    }

    /// <summary>
    /// fn buy products data to ios.
    /// </summary>
    public static void fnBuyProductsDataToiOS(string jsonvalue)
    {
        callHostAPIAddLog("_BuyProductsData", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnBuyProductsDataToiOS jsonvalue =" + jsonvalue, false);

        // Purchase data is logged on PC but not forwarded there; mobile gets the JSON unchanged.
        if (ShareMethods.CheckPlatformIsPC())
        {
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _BuyProductsData(jsonvalue);
            else
                UnityCallAndroid("_BuyProductsData", jsonvalue);
        }
    }					

    /// <summary>
    /// fn set file path from android.
    /// </summary>
    public void fnSetFilePathFromAndroid(string strPath)
    {
        // An instance method logged with callUnityAPIAddLog rather than the host log. It stores
        // the path in the static CSencesController.strAndroidPath, so later readers see the last
        // value set, with no check here for null or empty text.
        callUnityAPIAddLog("fnSetFilePathFromAndroid", strPath);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetFilePathFromAndroid jsonvalue =" + strPath, false);
        CSencesController.strAndroidPath = strPath;
    } 

    /// <summary>
    /// Unitys the call android.
    /// </summary>
    public static void UnityCallAndroid(string methodname, string parameter)
    {
        // Every Android branch in this document ends here. String concatenation turns a null
        // parameter, as from fnUserDrawPointAddedNewRoom, into empty text in the log.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("UnityCallAndroid methodname =" + methodname +"+parameter="+parameter, false);
    }
     
    /// <summary>
    /// fn alert message new room in other room.
    /// </summary>
    public static void fnAlertMessageNewRoomInOtherRoom() 
    {
        callHostAPIAddLog("_AlertNewRoomInOtherRoom",string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAlertMessageNewRoomInOtherRoom", false);
        // The PC branch is empty; only the mobile host is told that a new room was placed in
        // another room.
        if (ShareMethods.CheckPlatformIsPC())
        {
             
        }
        else if (ShareMethods.CheckPlatformIsiOS()) {

            if (ShareMethods.isIOSandAndroid())
                _AlertNewRoomInOtherRoom();
            else
                UnityCallAndroid("_AlertNewRoomInOtherRoom", string.Empty);
        }
    }

											  
    /// <summary>
    /// fn house loading complete.
    /// </summary>
    public static void fnHouseLoadingComplete()
    {
        callHostAPIAddLog("_HouseLoadingComplete", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnHouseLoadingComplete", false);

        // Load completion reaches only the mobile host; PC builds record the two log entries and
        // nothing more.
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _HouseLoadingComplete();
            else
                UnityCallAndroid("_HouseLoadingComplete", string.Empty);
        }
    }

    
    /// <summary>
    /// fn clear data emd.
    /// </summary>
    public static void fnClearDataEmd(string clearEndStrMessage)
    {
        // The host log carries the message passed in, while the diagnosis entry records only the
        // method name.
        callHostAPIAddLog("_ClearCurrentProgramDataEnd", clearEndStrMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnClearDataEmd", false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserClearCurrentProgramDataEnd(clearEndStrMessage);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _ClearCurrentProgramDataEnd(clearEndStrMessage);
            else
                UnityCallAndroid("_ClearCurrentProgramDataEnd", clearEndStrMessage);
        }
    }

    public static void fnPanoImgDisplayEnd()
    {
        callHostAPIAddLog("_PanoImgDisplayEnd", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnPanoImgDisplayEnd", false);
        // A parameterless notification that reaches UnityToPC on PC and the native or Android
        // route on mobile.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserPanoImgDisplayEnd();
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _PanoImgDisplayEnd();
            else
                UnityCallAndroid("_PanoImgDisplayEnd", string.Empty);

        }
    }

    public void fnLockWallAndPoint(string isLock)
    {
        // Forwards the string as received to CSencesController.Instance; no parsing or validation
        // happens here.
        callUnityAPIAddLog("fnLockWallAndPoint", isLock);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLockWallAndPoint isLock=" + isLock, false);
        CSencesController.Instance.fnLockWallAndPointToU3D(isLock);
    }

    public void fnAddHouseLayoutImage(string json)
    {
        // The layout-image JSON goes straight to CSencesController.Instance after both log
        // entries.
        callUnityAPIAddLog("fnAddHouseLayoutImage", json);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAddHouseLayoutImage json=" + json, false);
        CSencesController.Instance.fnAddHouseLayoutImageToU3D(json);
    }

    public void fnSetUserInterFace(string strMessage)
    {
        // The message text is passed unchanged to fnUserInterFace on the scene controller.
        callUnityAPIAddLog("fnSetUserInterFace", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetUserInterFace strMessage=" + strMessage, false);
        CSencesController.Instance.fnUserInterFace(strMessage);
    }

    public void fnCloseQuaviRioSetting()
    {
        // Takes no argument, so the Unity-side log records an empty payload before the controller
        // call.
        callUnityAPIAddLog("fnCloseQuaviRioSetting", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCloseQuaviRioSetting", false);
        CSencesController.Instance.fnCloseQuaviRio();
    }

    public static void fnDragProDontAddToiOS(bool dontAdd)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDragProDontAddToiOS dontAdd=" + dontAdd, false);
        // Maps the flag to text: dontAdd true sends "true" and false sends "false". The diagnosis
        // line records the bool itself, before the host log records this string.
        string wetherAdd = "true";
        if (!dontAdd)
        {
            wetherAdd = "false";
        }
        callHostAPIAddLog("_DragProDontAddLocal", wetherAdd);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserDragProDontAddLocal(wetherAdd);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _DragProDontAddLocal(wetherAdd);
            else
                UnityCallAndroid("_DragProDontAddLocal", wetherAdd);
        }
    }

    public static void fnDragProDataErrorToiOS()
    {
        // A parameterless error notification; PC builds only log it.
        callHostAPIAddLog("_fnDragProDataError", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDragProDataErrorToiOS", false);
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _fnDragProDataError();
            else
                UnityCallAndroid("_fnDragProDataError", string.Empty);
        }
    }

    public static void fnAlertMessageToiOS(string alertStr)
    {
        // The alert text goes unchanged to the mobile host; on PC it is only logged.
        callHostAPIAddLog("_AlertMessageToiOS", alertStr);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAlertMessageToiOS alertStr=" + alertStr, false);
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _AlertMessageToiOS(alertStr);
            else
                UnityCallAndroid("_AlertMessageToiOS", alertStr);
        }
    }

    public static void fnCloseLightPopUIToIOsUI()
    {
        // Unlike the other forwarders, this one writes no diagnosis entry, only the host log.
        callHostAPIAddLog("_CloseLightPopUI",string.Empty);
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _CloseLightPopUI();
            else
                UnityCallAndroid("_CloseLightPopUI", string.Empty);
        }
    }
    public static void fnAlertCaptureEffectPictureEnd()
    {
        callHostAPIAddLog("_CaptureEffectPictureEnd", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAlertCaptureEffectPictureEnd", false);
        // On non-PC builds the native call is skipped whenever isUnityMobileUI is set; unlike
        // fnUserDrawPointAddedNewRoom, nothing is sent to UnityToMobile instead.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserCaptureEffectPictureEnd();
        }
        else if (!DrawRoomScript.drawRoomScript.isUnityMobileUI && ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _CaptureEffectPictureEnd();
            else
                UnityCallAndroid("_CaptureEffectPictureEnd", string.Empty);
        }
    }
    public static void fnCreateCloudRenderResultEnd(string json)
    {
        callHostAPIAddLog("_CreateCloudRenderResultEnd", json);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCreateCloudRenderResultEnd json =" + json, false);
        // The cloud render result JSON reaches UnityToPC on PC or the native or Android route on
        // mobile.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserCreateCloudRenderResultEnd(json);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                 _CreateCloudRenderResultEnd(json);
            else
                UnityCallAndroid("_CreateCloudRenderResultEnd", json);
        }
    }

    public static void fnSendiOSCreateSmallImgByLocalPath(string json) {
        callHostAPIAddLog("_CreateSmallByLocalPath", json);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSendiOSCreateSmallImgByLocalPath json =" + json, false);
        // The PC branch is empty, so creating a small image from a local path is requested only
        // from the mobile host.
        if (ShareMethods.CheckPlatformIsPC()) {

        } else if (ShareMethods.CheckPlatformIsiOS()) {
            if (ShareMethods.isIOSandAndroid()) {
                _CreateSmallByLocalPath(json);
            }
            else {
                UnityCallAndroid("_CreateSmallByLocalPath", json);
            }
        }
    }

    public static void fnCreateEffectPictureEndAddDB(string json)
    {
        callHostAPIAddLog("_CreateEffectPictureEndAddDB", json);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCreateEffectPictureEndAddDB json =" + json, false);
        // The JSON passed in goes unchanged to UnityToPC on PC or to the native or Android route
        // on mobile.
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserCreateEffectPictureEndAddDB(json);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
                _CreateEffectPictureEndAddDB(json);
            else
                UnityCallAndroid("_CreateEffectPictureEndAddDB", json);
        }
    }
}
