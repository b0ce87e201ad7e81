/*
 * Builds the 3D view of a drawn floor plan from the 2D drawing engine's rooms. AccurateDrawGo3D
 * first checks that the editor is in a state that allows 3D, then picks a target room according to
 * ProviderType and clears products that are no longer used. It then queues product downloads and
 * starts the AccurateDrawGo3DByAsynchronous coroutine. CreatRoom does the same per-room
 * preparation for a list of rooms but runs them one after another. Both paths reset the shared
 * Go3DIsCreateDoorWin and dontRenderRoom collections before each build, so that per-build state
 * does not leak between rooms.
 */
using DG.Tweening;
using GaiaDrawingEnginee;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// Coroutine that builds each room of the given list in sequence. An empty list only waits for
    /// the end of the frame.
    /// </summary>
    private IEnumerator CreatRoom(List<GaiaDrawingEnginee.GaiaRoom> _currentHome)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreatRoom  创建 3D家（预览所有房间）方法");

        // For each room the order is: queue its products, drop null wall objects, reset the
        // per-build collections, report the pending download count, and then build.
        foreach (var item in _currentHome)
        {
            //批量Match下载3D产品
            ShareMethods.shareMethods.getNy3DAllProducts(item);

            ShareMethods.clearNullWallObject();

            //清空临时数据
            Go3DIsCreateDoorWin.Clear();
            dontRenderRoom.Clear();
            CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);
            // Yielding the nested coroutine makes the loop wait until this room's build finishes
            // before the next room's products are queued and the shared collections are cleared
            // again.
            yield return AccurateDrawGo3DByAsynchronous(item, false);

        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// 清空3d家
    /// </summary>
    private void Clear3DHome()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Clear3DHome");
        // Passes null for both the product IDs and the room DTO, unlike the per-room calls in
        // AccurateDrawGo3D.
        ShareMethods.shareMethods.clearDontUsedProByIDs(null, null);
    }

    /// <summary>
    /// 3D遮挡剔除 预览所有房间
    /// </summary>
    private void AccurateDrawGo3D()
    {

        // Hides the 3D drag arrow, if one exists, before any check can return early.
        if (ShareMethods.shareMethods.my3DDragArrow != null)
        {
            ShareMethods.shareMethods.my3DDragArrow.openOrCloseDragArrow(false, null, null, null, null);
        }
        ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3D  begin");


        // Each guard below logs, shows a toast and returns without changing any 3D state. The
        // order is: no rooms, base-image setup in progress, room drawing in progress, product
        // group setup in progress, and any room still open.
        if (AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Count <= 0)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 请先画房间");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先画房间");
            return;
        }
        if (facsimileStart == true)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 正在设置临摹底图");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("正在设置临摹底图");
            return;
        }
        if (isDrawRoom == true)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 请先画房间");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先画房间");
            return;
        }

        if (ShareMethods.shareMethods.isAddProductGroup == true)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 正在设置组合");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("正在设置组合");
            return;
        }

        // A single unclosed room blocks the whole 3D preview, not just that room.
        bool isHaveNoCloseRoom = false;
        foreach (var item in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
        {
            if (item.IsClosed == false)
            {
                isHaveNoCloseRoom = true;
                break;
            }

        }
        if (isHaveNoCloseRoom == true)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 请先闭合房间");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先闭合房间");
            return;
        }



        //所选择的房间
        GaiaRoom selectedRoom = null;
        //预览的房间是否是上一个房间
        bool isA3DDisplayRoom = true;
        // The empty case has already returned above, so this branch is taken whenever execution
        // gets here.
        if (AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Count >= 1)//如果房间总数大于一个，并且没有选中一间房间进入3d，则提示需选中一间
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 如果房间总数大于一个，并且没有选中一间房间进入3d，则提示需选中一间");
            // ProviderType 1 requires one target room. Other values except 2 leave selectedRoom
            // null and isA3DDisplayRoom true.
            if (ShareMethods.currentProgramData.ProviderType == 1)
            {
                // With 3 rooms and no clicked GUID the method returns. With exactly 1 room that
                // room is chosen automatically and its GUID is recorded as the clicked room.
                if (AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Count > 1 && ShareMethods.currentClickRoomGUID == string.Empty)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 需选中一间房间");
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("需选中一间房间");
                    return;
                }
                else if (AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Count == 1)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 1");
                    ShareMethods.currentClickRoomGUID = AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms[0].GUID;
                    selectedRoom = AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms[0];
                }
                else
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 2");

                    // If no room matches the clicked GUID, selectedRoom stays null and the
                    // all-rooms clearing path below is used.
                    foreach (var item in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
                    {
                        if (item.GUID == ShareMethods.currentClickRoomGUID)
                        {
                            selectedRoom = item;
                            break;
                        }

                    }

                }

                if (selectedRoom != null)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 3");
                    List<RoomPointDto> _currentRoomOutLinePointDto = new List<RoomPointDto>();

                    for (int i = 0; i < selectedRoom.GetPoints().Count; i++)
                    {
                        var item = selectedRoom.GetPoints()[i];
                        RoomPointDto _currentRoomPointDto = new RoomPointDto();
                        _currentRoomPointDto.gUID = item.GUID;
                        _currentRoomPointDto.x = item.X;
                        _currentRoomPointDto.y = item.Z;
                        _currentRoomOutLinePointDto.Add(_currentRoomPointDto);
                    }
                }
                //如果当前所选择的房间于之前的房间不是同一个则记录
                if (AccurateDrawCreateGObj.current.cur3DDisplayRoom != null)
                {
                    // Re-entering 3D for the same room as last time sets isA3DDisplayRoom to
                    // false. This skips the product clearing below, but the download and rebuild
                    // still run.
                    if (AccurateDrawCreateGObj.current.cur3DDisplayRoom == ShareMethods.currentClickRoomGUID)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 4");
                        isA3DDisplayRoom = false;

                    }
                    else
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 4 2");
                        AccurateDrawCreateGObj.current.cur3DDisplayRoom = ShareMethods.currentClickRoomGUID;
                    }
                }
                else
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 4 3");
                    // On the first entry there is no previous room, so the clicked GUID is simply
                    // recorded.
                    AccurateDrawCreateGObj.current.cur3DDisplayRoom = ShareMethods.currentClickRoomGUID;
                }


            }
            //第六版不需要选择房间
            else if (ShareMethods.currentProgramData.ProviderType == 2)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 5");

                // For ProviderType 2 a selection is optional: selectedRoom is set only when a
                // clicked GUID matches a room, and no toast is shown otherwise.
                if (ShareMethods.currentClickRoomGUID != null && ShareMethods.currentClickRoomGUID != string.Empty)
                {
                    foreach (var item in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
                    {
                        if (item.GUID == ShareMethods.currentClickRoomGUID)
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 5 1");
                            selectedRoom = item;
                            break;
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3D ShareMethods.currentClickRoomGUID  = " + ShareMethods.currentClickRoomGUID);
        // Turns the loading indicator on before clearing and downloading begin.
        CUserInterface.fnSetLoading("1");

        // This block runs for a new target room, or when ProviderType is neither 1 nor 2.
        if (isA3DDisplayRoom == true)//当前预览的房间不是上次的房间将清空3d小户型
        {
            ShareMethods.shareMethods.AddLogStrMessage("Go3D isClear3DDisplayRoom");

            ShareMethods.shareMethods.clearAll2DDontUsedPro();
            //如果选中房间存在，就去掉当前房间里的产品
            if (selectedRoom != null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 7");

                // The room's DTO is marked as rendered and then used both to compute which product
                // IDs to remove and as the context for removing them.
                var _a3DRoomDto = ShareMethods.GetRoomDtoDataByGUID(selectedRoom.GUID);
                //设置为已经使用
                Set3DGObjRendered(_a3DRoomDto);




                //是上个房间的将去掉非当前房间的3d模型
                ShareMethods.shareMethods.clearDontUsedProByIDs(ShareMethods.shareMethods.getRemoveProductIDsByRoom(_a3DRoomDto), _a3DRoomDto);
            }
            //如果选中房间不存在，就去掉2d所有的产品
            else
            {

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D 8");

                //清除
                foreach (var item in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
                {
                    // Without a selected room, the removal is repeated for every room in the
                    // drawing, one DTO at a time.
                    var _a3DRoomDto = ShareMethods.GetRoomDtoDataByGUID(item.GUID);
                    ShareMethods.shareMethods.clearDontUsedProByIDs(ShareMethods.shareMethods.getRemoveProductIDsByRoom(_a3DRoomDto), _a3DRoomDto);
                }
            }
        }

        ShareMethods.clearNullWallObject();
        //批量Match下载3D产品
        ShareMethods.shareMethods.getNy3DAllProducts(selectedRoom);
        CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);

        //清空临时数据
        Go3DIsCreateDoorWin.Clear();
        // The per-build collections are cleared right before the coroutine starts, matching the
        // order used in CreatRoom.
        dontRenderRoom.Clear();
        // The coroutine handle is kept in go3DCoroutine. This method returns as soon as the
        // coroutine is started, so the build continues over later frames.
        go3DCoroutine = StartCoroutine(AccurateDrawGo3DByAsynchronous(selectedRoom, false));


        // This log is written before the 3D build completes, because the coroutine has only just
        // been started.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3D end");


    }



}
