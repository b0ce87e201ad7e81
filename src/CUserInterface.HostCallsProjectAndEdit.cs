/*
 * Receives commands that carry at most one string and routes each one to the code that acts on it
 * in the design scene. Every public method first records its own name and payload with
 * callUnityAPIAddLog. Most then add a diagnosis entry through ShareMethods.shareMethods. Finally
 * each one forwards the work to the CSencesController.Instance singleton, calls another method of
 * this partial class, or sets a shared flag directly. The state touched here lives outside the
 * class: logging flags on ShareMethods.shareMethods, the static ShareMethods.isRotateProductIn2D,
 * DrawRoomScript.drawRoomScript.HouseOwnerRequestID and AutoSave.beginAutoSaveTime. Several
 * methods branch on exact literals such as "0", "Delete", "True" and "true", and only
 * fnClearCurrentProgramData guards ShareMethods.shareMethods and CSencesController.Instance
 * against null.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Linq;

public partial class CUserInterface : MonoBehaviour
{
    /// <summary>
    /// Opens a project by name. It refreshes the client OS information, turns on the write-log
    /// flag, writes a detailed diagnosis entry that records the caller's file and method, and only
    /// then asks the controller to enter the solution. Because the entry is written before
    /// EnterSolutionDetails runs, the log shows the request even if opening the solution fails.
    /// </summary>
    public void fnLoadProgectList(string strProgectName)
    {
        // Every method in this class starts with this call, passing its own name and the raw
        // payload, or string.Empty when it takes none, so the record exists before any branching
        // or forwarding.
        callUnityAPIAddLog("fnLoadProgectList",strProgectName);

        #region ipad-content and shell-content get current OS information
        // Runs only when the UnityToService instance exists; without one, the OS information step
        // is skipped silently and loading continues.
        if (UnityToService.unityToService != null)
            UnityToService.unityToService.setMobileClientInfo();
        #endregion
        // Set before the detailed entry below is added, and nothing in this method clears it
        // again.
        ShareMethods.shareMethods.isU3DBeginWriteLog = true;
        
        string AssemblyString = string.Empty;
        string MethodString = string.Empty;
        
        // Skipping one frame drops this method itself, so frame 0 below is whoever invoked
        // fnLoadProgectList. Passing true requests file information, and GetFileName returns null
        // when no symbols are available, which leaves AssemblyString empty.
        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(1,true);         
        if (trace != null)
        {
            System.Diagnostics.StackFrame frame = trace.GetFrame(0);            
            if (frame != null)
            {
                if (frame.GetFileName() != null)
                {
                    AssemblyString = frame.GetFileName().ToString();
                }
                if (frame.GetMethod() != null)
                {
                    MethodString = frame.GetMethod().ToString();                     
                }
            }
        }
        // This is the long overload: caller file, caller method, OS name, timestamp, the project
        // name as payload, and a text naming the controller call that follows, tagged "u3d". The
        // same call shape is repeated in fnModifyDrawWallEdit.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage(AssemblyString, MethodString,
            ShareMethods.GetCurOSName(), System.DateTime.Now, strProgectName, string.Empty, "CSencesController.Instance.EnterSolutionDetails","u3d", string.Empty, string.Empty, true, string.Empty, string.Empty, System.DateTime.Now);

        CSencesController.Instance.EnterSolutionDetails(strProgectName); 
    }

    /// <summary>
    /// Only lowers isOpenDiagnosisLog. It adds no diagnosis entry of its own, and it leaves the
    /// write-log flag raised by fnLoadProgectList untouched.
    /// </summary>
    public void fnCloseDiagnosisLog()
    {
        callUnityAPIAddLog("fnCloseDiagnosisLog",string.Empty);
        
        ShareMethods.shareMethods.isOpenDiagnosisLog = false;
    }

    public void fnSaveAsNewHouse()
    {
        callUnityAPIAddLog("fnSaveAsNewHouse", string.Empty);
        CSencesController.Instance.fnSaveAsNewHouseToU3D();
    }

    /// <summary>
    /// Uses the short two-argument diagnosis overload with false, the form every remaining method
    /// in this class uses.
    /// </summary>
    public void DeleteLoadingBoxTo(string strProgectName)
    {
        callUnityAPIAddLog("DeleteLoadingBoxTo", strProgectName);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteLoadingBoxTo = " + strProgectName, false);
        CSencesController.Instance.DeleteLoadingBoxToU3d();
    }

    // there method call from 2d-label Is Show NewFamily Btn
    public void fnIsShowNewFamily()
    {
        // The answer is sent back through fnIsShowFamilyNewBtn3DtoIOS on this same object rather
        // than through the controller.
        callUnityAPIAddLog("fnIsShowNewFamily", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnIsShowNewFamily", false);
        bool isShow = ShareMethods.isShowFamilyNew();
        string sendStr = string.Empty;
        // The mapping is inverted from what one might expect: true from isShowFamilyNew produces
        // "0" and false produces "1", so the receiver must read "0" as show.
        if (isShow == true)
        {
            sendStr = "0"; //show new family
        }
        else
        {
            sendStr = "1";//is not show new family
        }
        fnIsShowFamilyNewBtn3DtoIOS(sendStr);
    }

    // the call method modify Rotate furnitrue eventChange value
    public void fnIsRotateProductIn2D(string isRotate)
    {
        callUnityAPIAddLog("fnIsRotateProductIn2D", isRotate);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnIsRotateProductIn2D isRotate=" + isRotate, false);
        // Only the exact string "0" starts rotation. Any other value, including "1", an empty
        // string or " 0" with a space, falls through to the end branch.
        if (isRotate == "0")//start 
        {
            // The static flag is updated before the controller is told, so any code the controller
            // runs during the call already sees the new rotation state.
            ShareMethods.isRotateProductIn2D = true;
            CSencesController.Instance.fnStartOrEndRotateProductIn2D(true);
        }
        else//end
        {
            ShareMethods.isRotateProductIn2D = false;
            CSencesController.Instance.fnStartOrEndRotateProductIn2D(false);
        }
    }

    /// <summary>
    /// Forms a sequence with fnMoveingProduce2D and fnDragProduce2DEnd, which forward to the
    /// controller's moving and release handlers for 2D; the 3D trio below follows the same pattern.
    /// </summary>
    public void fnDragProduce2DStart(string strMessage)
    {
        callUnityAPIAddLog("fnDragProduce2DStart", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDragProduce2DStart strMessage=" + strMessage, false);
        CSencesController.Instance.fnUserDragEvent2D(strMessage);
    }

    //Save 3d-data
    public void fnSaveProgramDataSuccess()
    {
        callUnityAPIAddLog("fnSaveProgramDataSuccess", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSaveProgramDataSuccess",false);
        CSencesController.Instance.fnSaveProgramDataSuccessTo2D();
    }

    public void fnChangeMainPhotoToU3D(string strMessage)
    {
        callUnityAPIAddLog("fnChangeMainPhotoToU3D", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeMainPhotoToU3D strMessage=" + strMessage, false);
        CSencesController.Instance.fnChangeMainPhoto(strMessage);
    }

    public void fnSelectDoubleClickFurGUIDToU3D(string strMessage)
    {
        callUnityAPIAddLog("fnSelectDoubleClickFurGUIDToU3D", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSelectDoubleClickFurGUIDToU3D strMessage=" + strMessage, false);
        CSencesController.Instance.fnSelectDoubleClickFurGUID(strMessage);
    }

    public void fnMoveingProduce2D(string strMessage)
    {
        callUnityAPIAddLog("fnMoveingProduce2D", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnMoveingProduce2D strMessage=" + strMessage, false);
        CSencesController.Instance.fnUserMovingEvent2D(strMessage);
    }

    public void fnDragProduce2DEnd(string strMessage)
    {
        callUnityAPIAddLog("fnDragProduce2DEnd", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDragProduce2DEnd strMessage=" + strMessage, false);
        CSencesController.Instance.fnUserReleaseEvent2D(strMessage);
    }

    /// <summary>
    /// This is the 3D counterpart of fnDragProduce2DStart. It pairs with fnMoveingProduce3D and
    /// fnDragProduce3DEnd, which forward to the 3D moving and release handlers.
    /// </summary>
    public void fnDragProduce3DStart(string strMessage)
    {
        callUnityAPIAddLog("fnDragProduce3DStart", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDragProduce3DStart strMessage=" + strMessage, false);
        CSencesController.Instance.fnUserDragEvent3D(strMessage);
    }


    public void fnDeleteSolutionTexture(string strMessage)
    {
        callUnityAPIAddLog("fnDeleteSolutionTexture", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDeleteSolutionTexture strMessage=" + strMessage, false);
        CSencesController.Instance.fnDeleteSolutionTexture3D(strMessage);
    }


    public void fnMoveingProduce3D(string strMessage)
    {
        callUnityAPIAddLog("fnMoveingProduce3D", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnMoveingProduce3D strMessage=" + strMessage, false);
        CSencesController.Instance.fnUserMovingEvent3D(strMessage);
    }

    public void fnDragProduce3DEnd(string strMessage)
    {
        callUnityAPIAddLog("fnDragProduce3DEnd", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDragProduce3DEnd strMessage=" + strMessage, false);
        CSencesController.Instance.fnUserReleaseEvent3D(strMessage);
    }

    public void fnsendOnFingerCustomMove(string strMessage)
    {
        callUnityAPIAddLog("fnsendOnFingerCustomMove", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnsendOnFingerCustomMove strMessage=" + strMessage, false);
        CSencesController.Instance.fnsendOnFingerCustomMove3D(strMessage);
    }

    public void fnsendCreateCustomObject(string strMessage)
    {
        callUnityAPIAddLog("fnsendCreateCustomObject", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnsendCreateCustomObject strMessage=" + strMessage, false);
        CSencesController.Instance.fnsendCreateCustomObject3D(strMessage);
    }

    public void fnsendCilckCustomObject(string strMessage)
    {
        callUnityAPIAddLog("fnsendCilckCustomObject", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnsendCilckCustomObject strMessage=" + strMessage, false);
        CSencesController.Instance.fnsendClickCustomObject3D(strMessage);
    }

    public void fnsendDeleteCustomObject(string strMessage)
    {
        callUnityAPIAddLog("fnsendDeleteCustomObject", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnsendDeleteCustomObject strMessage=" + strMessage, false);
        CSencesController.Instance.fnsendDeleteCustomObject3D();
    }


    /// <summary>
    /// The four drag toggles come in pairs. The two without "2D" in their name reach the
    /// controller's …3D methods, and the two with "2D" reach fnCancelDragEnabled_True2D and
    /// fnCancelDragEnabled_False2D, so the suffix moves position between the entry name and the
    /// target name.
    /// </summary>
    public void fnCancelDragEnabled_True()
    {
        callUnityAPIAddLog("fnCancelDragEnabled_True", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCancelDragEnabled_True ",false);
        CSencesController.Instance.fnCancelDragEnabled_True3D();
    }

    public void fnCancelDragEnabled_False()
    {
        callUnityAPIAddLog("fnCancelDragEnabled_False", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCancelDragEnabled_False ", false);
        CSencesController.Instance.fnCancelDragEnabled_False3D();
    }

    public void fnCancelDragEnabled2D_True()
    {
        callUnityAPIAddLog("fnCancelDragEnabled2D_True", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCancelDragEnabled2D_True ", false);
        CSencesController.Instance.fnCancelDragEnabled_True2D();
    }

    public void fnCancelDragEnabled2D_False()
    {
        callUnityAPIAddLog("fnCancelDragEnabled2D_False", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCancelDragEnabled2D_False ", false);
        CSencesController.Instance.fnCancelDragEnabled_False2D();
    }

    /// <summary>
    /// Passes the JSON on unchanged. The matching clear, fnClearHouseOwnerRequestID, bypasses the
    /// controller and empties the field on DrawRoomScript directly.
    /// </summary>
    public void fnSetHouseOwnerRequestID(string jsonvalue)
    {
        callUnityAPIAddLog("fnSetHouseOwnerRequestID", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetHouseOwnerRequestID json = " + jsonvalue, false);
        CSencesController.Instance.fnSetHouseOwnerRequestIDToU3D(jsonvalue);
    }

    public void fnClearHouseOwnerRequestID()
    {
        callUnityAPIAddLog("fnClearHouseOwnerRequestID", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnClearHouseOwnerRequestID ", false);
        // Writes straight to the DrawRoomScript singleton with no null check, so that instance
        // must already exist when this call arrives.
        DrawRoomScript.drawRoomScript.HouseOwnerRequestID = string.Empty;
    }

    public void fnClickHomepageLeave3D()
    {
        callUnityAPIAddLog("fnClickHomepageLeave3D", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnClickHomepageLeave3D ", false);
        // Leaving the scene is honoured only when neither a load nor a 2D/3D scene switch is in
        // progress. Otherwise the request is logged and then dropped without any reply.
        if(DrawRoomScript.drawRoomScript.beginLoad==false && DrawRoomScript.drawRoomScript.load2DOrGo3DScene==false)
        {
            CSencesController.Instance.fnClickHomePageLevel();
        }
    }

    /// <summary>
    /// Uses the same caller-capturing diagnosis pattern as fnLoadProgectList, with the wall JSON as
    /// payload and the name of the drawing call as target, but it does not raise the write-log
    /// flag.
    /// </summary>
    public void fnModifyDrawWallEdit(string strJSON)
    {

        callUnityAPIAddLog("fnModifyDrawWallEdit", strJSON);
        string AssemblyString = string.Empty;
        string MethodString = string.Empty;

        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(1, true);
        if (trace != null)
        {
            System.Diagnostics.StackFrame frame = trace.GetFrame(0);
            if (frame != null)
            {
                if (frame.GetFileName() != null)
                {
                    AssemblyString = frame.GetFileName().ToString();
                }
                if (frame.GetMethod() != null)
                {
                    MethodString = frame.GetMethod().ToString();
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage(AssemblyString, MethodString,
            ShareMethods.GetCurOSName(), System.DateTime.Now, strJSON, string.Empty, "CSencesController.Instance.fnDrawSingleWallDataTo2D", "u3d", string.Empty, string.Empty, true, string.Empty, string.Empty, System.DateTime.Now);
        CSencesController.Instance.fnDrawSingleWallDataTo2D(strJSON);
    }

    #region Show Product Category Drag methods
    public void fnQuickCopyShowroomDragUpDate(string jsonvalue)
    {
        callUnityAPIAddLog("fnQuickCopyShowroomDragUpDate", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnQuickCopyShowroomDragUpDate jsonvalue=" + jsonvalue, false);
        CSencesController.Instance.fnQuickCopyShowroomDragUpDateToU3D(jsonvalue);
    }

    public void fnQuickCopyShowroomDragEnd(string jsonvalue)
    {
        callUnityAPIAddLog("fnQuickCopyShowroomDragEnd", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnQuickCopyShowroomDragEnd jsonvalue=" + jsonvalue, false);
        CSencesController.Instance.fnQuickCopyShowroomDragEndToU3D(jsonvalue);
    }
    #endregion

    #region part quick copy methods
    public void fnLoadQuickCopy(string jsonvalue)
    {
        callUnityAPIAddLog("fnLoadQuickCopy", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLoadQuickCopy jsonvalue=" + jsonvalue, false);
        CSencesController.Instance.fnLoadQuickCopyToU3D(jsonvalue);
    }

    public void fnQuickCopyShowroomChangeComplete()
    {
        callUnityAPIAddLog("fnQuickCopyShowroomChangeComplete", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnQuickCopyShowroomChangeComplete", false);
        CSencesController.Instance.fnQuickCopyShowroomChangeCompleteToU3D();
    }
    #endregion

    #region Single assembly-method
    public void fnSendSingleZuHe(string jsonvalue)
    {
        callUnityAPIAddLog("fnSendSingleZuHe", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSendSingleZuHe jsonvalue=" + jsonvalue, false);
        CSencesController.Instance.fnSendSingleZuHeToU3D(jsonvalue);
    }
    #endregion

    public void fnChangeTiJiaoXianAndDingXian(string jsonstr)
    {
        callUnityAPIAddLog("fnChangeTiJiaoXianAndDingXian", jsonstr);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeTiJiaoXianAndDingXian jsonstr = " + jsonstr, false);
        // "Delete" is a sentinel matched exactly and case-sensitively. Any other string, including
        // "delete", is handed to the height handler as data.
        if (jsonstr == "Delete")
        {
            CSencesController.Instance.fnDeleteTiJiaoXianAndDingXian();
        }
        else
        {
            CSencesController.Instance.fnChangeTiJiaoXianAndDingXianHeight(jsonstr);
        }
    }

    public void fnUndoOrRedoOperation_Undo()
    {
        callUnityAPIAddLog("fnUndoOrRedoOperation_Undo", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUndoOrRedoOperation_Undo",false);
        // Undo and redo for this view both go through fnUndoOrRedoOperation, and only the enum
        // value differs. The 3D variants further down use fnUndoOrRedoOperation3D with the same
        // two values.
        CSencesController.Instance.fnUndoOrRedoOperation(UndoOrRedoStatus.UndoStatus);
    }

    public void fnUndoOrRedoOperation_Redo()
    {
        callUnityAPIAddLog("fnUndoOrRedoOperation_Redo", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUndoOrRedoOperation_Redo", false);
        CSencesController.Instance.fnUndoOrRedoOperation(UndoOrRedoStatus.RedoStatus);
    }

    public void fnUserDrawRectRoomEndComfirm(string jsonstr)
    {
        callUnityAPIAddLog("fnUserDrawRectRoomEndComfirm", jsonstr);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserDrawRectRoomEndComfirm  json =" + jsonstr, false);
        CSencesController.Instance.fnUserDrawRectRoom_End(jsonstr);
    }

    public void fnModifyProduce2D(string strMessage)
    {
        callUnityAPIAddLog("fnModifyProduce2D", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModifyProduce2D  strMessage =" + strMessage, false);
        CSencesController.Instance.fnUserModifyProduce2D(strMessage);
    }

    public void fnModify2dWall(string strMessage)
    {
        callUnityAPIAddLog("fnModify2dWall", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModify2dWall  strMessage =" + strMessage, false);
        CSencesController.Instance.fnUserModify2dWall(strMessage);
    }


    public void fnModifyDoorAndWindow2D(string strMessage)
    {
        callUnityAPIAddLog("fnModifyDoorAndWindow2D", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModifyDoorAndWindow2D  strMessage =" + strMessage, false);
        CSencesController.Instance.fnUserModifyDoorAndWindow2D(strMessage);


        
    }

    public void fnModifyProduce3D(string strMessage)
    {
        callUnityAPIAddLog("fnModifyProduce3D", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModifyProduce3D  strMessage =" + strMessage, false);
        CSencesController.Instance.fnUserModifyProduce3D(strMessage);
    }

    public void fnModifyDoorAndWindow3D(string strMessage)
    {
        callUnityAPIAddLog("fnModifyDoorAndWindow3D", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModifyDoorAndWindow3D  strMessage =" + strMessage, false);
        CSencesController.Instance.fnUserModifyWinAndDoor3D(strMessage);
    }

    public void fnModifySaveDataBase(string strMessage)
    {
        callUnityAPIAddLog("fnModifySaveDataBase", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModifySaveDataBase  strMessage =" + strMessage, false);
        CSencesController.Instance.fnModifySaveDataBaseTo(strMessage);
    }


    /// <summary>
    /// Of the controller-bound methods, this is the only one that checks ShareMethods.shareMethods
    /// and CSencesController.Instance for null, so it can run while those objects are absent or
    /// being torn down.
    /// </summary>
    public void fnClearCurrentProgramData(string strMessage)
    {
        // Auto-save is switched off first, before logging and before the null checks, so it stops
        // even when the controller instance is missing and the clear itself is skipped.
        AutoSave.beginAutoSaveTime = false;
        callUnityAPIAddLog("fnClearCurrentProgramData", strMessage);

        if (ShareMethods.shareMethods != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnClearCurrentProgramData  strMessage =" + strMessage, false);
        }
        if (CSencesController.Instance != null)
        {
            CSencesController.Instance.fnClearCurrentProgramDataTo3D(strMessage);
        }
    }

    public void fnProCaptureEffectPicture(string jsonvalue)
    {
        callUnityAPIAddLog("fnProCaptureEffectPicture", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnProCaptureEffectPicture  jsonvalue =" + jsonvalue, false);
        CSencesController.Instance.fnProCaptureEffectPictureTo3D();
    }
    public void fnEffectPictureLibrary(string jsonvalue)
    {
        callUnityAPIAddLog("fnEffectPictureLibrary", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEffectPictureLibrary  jsonvalue =" + jsonvalue, false);
        CSencesController.Instance.fnEffectPictureLibraryTo3D(jsonvalue);
    }
    public void fnAddCloudRenderToPhotoList(string jsonvalue)
    {    callUnityAPIAddLog("fnAddCloudRenderToPhotoList", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAddCloudRenderToPhotoList  jsonvalue =" + jsonvalue, false);
        CSencesController.Instance.fnAddEffectPictureLibrary(jsonvalue);
    }
    public void fnDelCloudRenderToPhotoList(string jsonvalue)
    {
        callUnityAPIAddLog("fnDelCloudRenderToPhotoList", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDelCloudRenderToPhotoList  jsonvalue =" + jsonvalue, false);
        CSencesController.Instance.fnDelEffectPictureLibrary(jsonvalue);
    }

    public void fnSetPanoramRoomType(string jsonvalue)
    {
        callUnityAPIAddLog("fnSetPanoramRoomType", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetPanoramRoomType  jsonvalue =" + jsonvalue, false);
        CSencesController.Instance.fnSetPanoramRoomTypeToU3D(jsonvalue);
    }

    public void fnRequestPrintInventoryData(string jsonvalue)
    {
        callUnityAPIAddLog("fnRequestPrintInventoryData", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnRequestPrintInventoryData  jsonvalue =" + jsonvalue, false);

        // The match is exact and case-sensitive: "True" clears the rendered images or panoramas
        // before printing, while "true" or any other value goes straight to fnPrintInventoryData.
        // The clear always runs before the print when it runs at all.
        if (jsonvalue == "True")
        {
            ShareMethods.shareMethods.displayRenderImgOrPanoramaClearAll3D();
        }
        CSencesController.Instance.fnPrintInventoryData();
    }

    public void fnGetBuyProductsData()
    {
        callUnityAPIAddLog("fnGetBuyProductsData", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetBuyProductsData", false);
        // Takes no payload. The empty string logged above keeps the log format the same as in the
        // methods that do take one.
        CSencesController.Instance.fnBuyProductsData();
    }

    /// <summary>
    /// When camera scan-file save in local-disk For Unit3d-load
    /// </summary>
    /// <param name="strMessage"></param>
    public void facsimileScanningEndToU3D(string strMessage)
    {
        callUnityAPIAddLog("facsimileScanningEndToU3D", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("facsimileScanningEndToU3D  strMessage =" + strMessage, false);
        CSencesController.Instance.facsimileScanningEnd(strMessage);
    }

    /// <summary>
    /// Load scan picture to Unity3d
    /// </summary>
    /// <param name="strMessage"></param>
    public void facsimileImageFilePath(string strMessage)
    {
        callUnityAPIAddLog("facsimileImageFilePath", strMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("facsimileImageFilePath  strMessage =" + strMessage, false);
        CSencesController.Instance.facsimileImageFilePathTo2D(strMessage);
    }

    /// <summary>
    /// Forwards the message to fnSetFasimileTexture unchanged.
    /// </summary>
    public void fnSetFasimilePicture(string strMessage)
    {
        callUnityAPIAddLog("fnSetFasimilePicture", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUndoOrRedoOperation_Undo3D", false);
        CSencesController.Instance.fnSetFasimileTexture(strMessage);
    }

    public void fnUndoOrRedoOperation_Undo3D()
    {
        callUnityAPIAddLog("fnUndoOrRedoOperation_Undo3D", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUndoOrRedoOperation_Undo3D",false);
        CSencesController.Instance.fnUndoOrRedoOperation3D(UndoOrRedoStatus.UndoStatus);
    }

    public void fnUndoOrRedoOperation_Redo3D()
    {
        callUnityAPIAddLog("fnUndoOrRedoOperation_Redo3D", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUndoOrRedoOperation_Redo3D",false);
        CSencesController.Instance.fnUndoOrRedoOperation3D(UndoOrRedoStatus.RedoStatus);
    }


    /// <summary>
    /// this method is Facsimile Enter 3d Scene To Call Jni Method
    /// </summary>
    public void fnGoto3DIsHaveWall()
    {
        // Forwards with no argument. The controller decides from its own state how to enter the 3D
        // scene.
        callUnityAPIAddLog("fnGoto3DIsHaveWall", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGoto3DIsHaveWall",false);
        CSencesController.Instance.fnGoto3DIsHaveWall3D();
    }

    /// <summary>
    /// Into  fasimile 3d-Scene
    /// </summary>
    public void fnGoto3DIsFacimile()
    {
        callUnityAPIAddLog("fnGoto3DIsFacimile", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGoto3DIsFacimile", false);
        CSencesController.Instance.fnGoto3DIsFacimileU3D();
    }


    // show or hide areaLable
    public void fnShowHideAreaLabel(string jsonvalue)
    {
        callUnityAPIAddLog("fnShowHideAreaLabel", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnShowHideAreaLabel json =" + jsonvalue, false);
        CSencesController.Instance.fnShowHideAreaLabel3D(jsonvalue);
    }
    // modify program name address

    public void fnChangeNameAndAddress(string jsonvalue)
    {
        callUnityAPIAddLog("fnChangeNameAndAddress", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeNameAndAddress json =" + jsonvalue, false);
        CSencesController.Instance.fnChangeNameAndAddress3D(jsonvalue);
    }

    // Hide or show interior  wall
    public void fnShowHideInterWall(string state)
    {
        callUnityAPIAddLog("fnShowHideInterWall", state);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnShowHideInterWall json =" + state, false);
        CSencesController.Instance.fnShowHideInterWall3D(state);
    }



    public void fnShowHideFloor(string jsonvalue)
    {
        callUnityAPIAddLog("fnShowHideFloor", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnShowHideFloor json =" + jsonvalue, false);
        CSencesController.Instance.fnShowHideFloor2D(jsonvalue);
    }

    public void fnGetCloudRenderJSON()
    {
        callUnityAPIAddLog("fnGetCloudRenderJSON", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetCloudRenderJSON ", false);
        CSencesController.Instance.fnCloudRenderJSON();
    }

    public void fnAutoSetCurCloudPanorama()
    {
        callUnityAPIAddLog("fnAutoSetCurCloudPanorama", string.Empty);

        // Only the callUnityAPIAddLog record is written for this call; no diagnosis entry is added
        // before the controller runs.
        CSencesController.Instance.fnAutoCurCloudPanorama();
    }

    public void fnSetCloudRenderStatus(string state)
    {
        callUnityAPIAddLog("fnSetCloudRenderStatus", state);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetCloudRenderStatus json = "+state, false);
        CSencesController.Instance.fnSetCloudRender(state);
    }

    public void fnChangeCloudRenderProgress(string state)
    {
        callUnityAPIAddLog("fnChangeCloudRenderProgress", state);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeCloudRenderProgress json = " + state, false);
        CSencesController.Instance.fnCloudRenderProgress(state);
    }


    public void fnBaseCompileModelSet(string str)
    {
        callUnityAPIAddLog("fnBaseCompileModelSet", str);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnBaseCompileModelSet json = " + str, false);
        CSencesController.Instance.fnBaseCompileModelSetList(str);
    }

    public void fnSaveLogSet(string str)
    {
        callUnityAPIAddLog("fnSaveLogSet", str);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSaveLogSet json = " + str, false);
        // The flag is reset to false first, so only the exact lowercase "true" leaves it on. For
        // example, "True", which fnRequestPrintInventoryData does accept, turns saving off here.
        ShareMethods.shareMethods.isSaveLog = false;
        if (str == "true")
        {
            ShareMethods.shareMethods.isSaveLog = true;
        }

    }

    public void fnSetTextureQuality(string str)
    {
        callUnityAPIAddLog("fnSetTextureQuality", str);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetTextureQuality json = " + str, false);
        CSencesController.Instance.fnSetTextureQualityToU3D(str);
    }

    #region 3D划区
    /// <summary>
    /// Hands the lock message to the controller unchanged; fnLock2Dand3D below follows the same
    /// pattern with its own controller method.
    /// </summary>
    public void fnLock3D(string strMessage)
    {
        callUnityAPIAddLog("fnLock3D", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLock3D strMessage = " + strMessage, false);
        CSencesController.Instance.fnSetLock3D(strMessage);
    }

    public void fnLock2Dand3D(string strMessage)
    {
        callUnityAPIAddLog("fnLock2Dand3D", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLock2Dand3D strMessage = " + strMessage, false);
        CSencesController.Instance.fnSetLock2Dand3D(strMessage);
    }

    /// <summary>
    /// 渲染钱单的方法
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnRenderingMoneyArticle(string strMessage)
    {
        callUnityAPIAddLog("fnRenderingMoneyArticle", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnRenderingMoneyArticle strMessage = " + strMessage, false);
        // The work stays in this class: it calls fnRenderingAllArticle on the same object, and
        // strMessage only reaches the two log calls.
        fnRenderingAllArticle();
    }


    /// <summary>
    /// 钱单产品的总价 渲染方法
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnRenderingMoneyArticleTotalPrice(string strMessage)
    {

        callUnityAPIAddLog("fnRenderingMoneyArticleTotalPrice", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnRenderingMoneyArticleTotalPrice strMessage = " + strMessage, false);
        // Like fnRenderingMoneyArticle, it delegates to a method of this partial class, and the
        // payload is used only for logging.
        fnRenderingAllArticleTotalPrice();
    }


    /// <summary>
    /// 选择腰线类型
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnSetYaoXianType(string strMessage)
    {
        callUnityAPIAddLog("fnSetYaoXianType", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetYaoXianType strMessage = " + strMessage, false);
        // This method and the BoDaXian and CiZhuanGuiGe methods below all pass their message to a
        // controller method of matching name, with no parsing here.
        CSencesController.Instance.SetYaoXianTypeToU3D(strMessage);
    }


    /// <summary>
    /// 通过字符串 创建墙面波打线
    /// </summary>
    /// <param name="strMessage"></param>
    public void CreateBoDaXianByStr(string strMessage)
    {

        callUnityAPIAddLog("CreateBoDaXianByStr", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianByStr strMessage = " + strMessage, false);
        CSencesController.Instance.CreateBoDaXianByStrToU3D(strMessage);
    }

    /// <summary>
    /// 自动创建墙面波打线
    /// </summary>
    /// <param name="strMessage"></param>
    public void AutoCreateBoDaXian(string strMessage)
    {
        callUnityAPIAddLog("AutoCreateBoDaXian", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AutoCreateBoDaXian strMessage = " + strMessage, false);
        CSencesController.Instance.AutoCreateBoDaXianToU3D(strMessage);
    }


    /// <summary>
    /// 选择波打线类型
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnSetBoDaXianType(string strMessage)
    {
        callUnityAPIAddLog("fnSetBoDaXianType", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetBoDaXianType strMessage = " + strMessage, false);
        CSencesController.Instance.fnSetBoDaXianTypeToU3D(strMessage);
    }


    /// <summary>
    /// 次转规格（波打线转换成踢脚线、腰线格式）
    /// </summary>
    /// <param name="strMessage"></param>
    public void CiZhuanGuiGe(string strMessage)
    {

        callUnityAPIAddLog("CiZhuanGuiGe", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CiZhuanGuiGe strMessage = " + strMessage, false);
        CSencesController.Instance.CiZhuanGuiGeToU3D(strMessage);
    }
    #endregion

    public void fnOpenRenderingInform(string strMessage)
    {
        callUnityAPIAddLog("fnOpenRenderingInform", strMessage);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnOpenRenderingInform strMessage = " + strMessage, false);
        // Delegates to fnInformCurrentHaveSomeRoom on this object, and the message is used only
        // for logging.
        fnInformCurrentHaveSomeRoom();
    }

    public void fnCreateAround(string jsonvalue)
    {
        callUnityAPIAddLog("fnCreateAround", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCreateAround jsonvalue = "+jsonvalue, false);
        // fnCreateAroundToU3d returns an enumerator that runs as a coroutine owned by this
        // MonoBehaviour. This method returns before creation finishes, and the work stops if this
        // component's GameObject is deactivated or destroyed.
        StartCoroutine(CSencesController.Instance.fnCreateAroundToU3d(jsonvalue));
    }

    // get current around data
    public void fnGetCurrentAroundData(string jsonvalue)
    {
        callUnityAPIAddLog("fnGetCurrentAroundData", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetCurrentAroundData jsonvalue = " + jsonvalue, false);

        // The controller reads the current data from its own state, and the string received here
        // is used only in the two log calls.
        CSencesController.Instance.fnGetCurrentAroundDataToU3D();
    }
    // change current around angle
    public void fnChangeAroundRadian(string jsonvalue)
    {
        callUnityAPIAddLog("fnChangeAroundRadian", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeAroundRadian jsonvalue = " + jsonvalue, false);
        // The value is passed through unchanged, and any parsing of the angle happens in the
        // controller.
        CSencesController.Instance.fnChangeAroundRadianToU3d(jsonvalue);
    }

    public void fnFavoriteGroup(string jsonvalue)
    {
        callUnityAPIAddLog("fnFavoriteGroup", jsonvalue);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFavoriteGroup jsonvalue = " + jsonvalue, false);
        // Takes the group to save from the controller's current state. The jsonvalue argument is
        // used only for logging.
        CSencesController.Instance.fnFavoriteGroupToU3D();
    }
}
