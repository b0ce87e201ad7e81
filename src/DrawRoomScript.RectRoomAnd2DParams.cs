/*
 * Handles 2D room-editing actions: turning rectangle room drawing on and off, choosing which wall
 * marking line is used, deleting the current room, and dispatching JSON edit commands to the
 * product, door/window, wall, lighting and room handlers. Edit commands act on the shared
 * currentChooseProduct or currentChooseWall fields, so the selection must already be set when a
 * command arrives. Rectangle mode is tracked by isDrawRectRoom, which is set on start and cleared
 * on end.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using LitJson;

/// <summary>
///绘制房间类
/// </summary>
public partial class DrawRoomScript : MonoBehaviour {
	/// <summary>
	/// 开始矩形绘制房间
	/// </summary>
	public void BeginRectDrawRoom()
	{
        //判断当前是否有选择墙
        if (currentChooseWall != null)
        {
            //恢复墙模型
            WallCenterLineDrawScript.current.clearSelectWallRelationWallStatus(currentChooseWall, 0);
        }

        // Any selected wall is restored first. The design is then converted to the 1.0 room form,
        // and the 3D camera is refocused on the point list before rectangle drawing starts.
        ShareMethods.shareMethods.AddLogStrMessage ("BeginRectDrawRoom start");
        //将我的项目2.0设计首先转化为1.0房间
        changeVersionTo1();

		//刷新3D摄像机角度
		cHouse3D_Set3DCam.SetCameraTargetPosition (ShareMethods.currentProgramData.PointList,2800);

		// The flag is set before EndDrawRoom runs, so EndDrawRoom sees rectangle mode already on.
		// The 2D room points are shown after that.
		isDrawRectRoom = true;
		EndDrawRoom();
        ShareMethods.shareMethods.AddLogStrMessage("BeginRectDrawRoom 1");
        ShareMethods.showOrHidden2DRoomPoint (true);
        ShareMethods.shareMethods.AddLogStrMessage("BeginRectDrawRoom edn");
	}
	/// <summary>
	/// 结束矩形画房间
	/// </summary>
	public void EndRectDrawRoom(){
		// The rectangle in the house image is closed before the flag is cleared. The
		// mouse-following label, line and room points are hidden in reverse of BeginRectDrawRoom.
		DrawHouseImage.current.EndRectRoom ();

        ShareMethods.shareMethods.AddLogStrMessage("EndRectDrawRoom start");
        isDrawRectRoom = false;
		//隐藏在文字UI和线
		RemoveFollowMouseGObjAndLine ();
		ShareMethods.showOrHidden2DRoomPoint (false);
        ShareMethods.shareMethods.AddLogStrMessage("EndRectDrawRoom end");
    }
    /// <summary>
    /// 标记中心墙线
    /// </summary>
    public void MarkWallCenter()
    {
        ShareMethods.shareMethods.AddLogStrMessage("MarkWallCenter");
        // Only the marking type changes here, and unlike MarkWallInter no ReloadWallMarkingLine
        // call follows.
        wallMarkingLineType = WallMarkingLine.CenterWall;
    }
    /// <summary>
	     /// 标记内墙线
	     /// </summary>
    public void MarkWallInter()
    {
        ShareMethods.shareMethods.AddLogStrMessage("MarkWallInter");
        wallMarkingLineType = WallMarkingLine.InteriorWall;
        // The marking lines are reloaded after the type change, so they are rebuilt with the
        // interior setting.
        ReloadWallMarkingLine();
    }

	public void DeleteRoom()
	{
        ShareMethods.shareMethods.AddLogStrMessage("DeleteRoom start");

        // Version 2 designs delete the Gaia room only when one exists and ProviderType is not 1.
        // With ProviderType 1, a toast says measuring is finished and the room cannot be deleted.
        // A version 2 design with no Gaia room deletes nothing, and any other version deletes a
        // single room.
        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {
            if (AccurateDrawCreateGObj.current.curGaiaRoom != null && ShareMethods.currentProgramData.ProviderType != 1)
            {
                ShareMethods.shareMethods.AddLogStrMessage("DeleteRoom 1");
                AccurateDrawCreateGObj.current.deleteGaiaRoom();
                
            }
            if (ShareMethods.currentProgramData.ProviderType == 1)
            {
                ShareMethods.shareMethods.AddLogStrMessage("DeleteRoom 2");
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("您已完成量尺，无法删除房间", 0);
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("DeleteRoom 3");
            DeleteSingleRoom();
        }
        ShareMethods.shareMethods.AddLogStrMessage("DeleteRoom end");

        // The help message is refreshed on every path, including those that deleted nothing.
        setDrawWallHelpMessage();
	}
	/// <summary>
	/// 当修改2D元素参数的时候回调这个方法
	/// </summary>
	/// <param name="jsonvalue">Jsonvalue.</param>
	public void Modification2DHouseParams(string jsonvalue)
	{
        ShareMethods.shareMethods.AddLogStrMessage("Modification2DHouseParams jsonvalue = " + jsonvalue);

        // LitJson parses the text into a ChangeType: methodType selects the action and paramsAry
        // carries its arguments. For example, "rotation_2DProduct" rotates currentChooseProduct by
        // paramsAry.angle. A methodType that matches no case does nothing.
        ChangeType ct = new ChangeType ();
		ct = JsonMapper.ToObject<ChangeType> (jsonvalue);
		switch (ct.methodType) {
		case "sure_2DProduct":
			ChangeProduct.Instance.Modification2DProductScale (ct.paramsAry,currentChooseProduct,true);
			break;
		case "rotation_2DProduct":
			ChangeProduct.Instance.fnRotateProduct (currentChooseProduct,ct.paramsAry.angle);
			break;
		case "finetuning_2DProduct":
			ChangeProduct.Instance.FurnitureFineTuning (ct.paramsAry.changeType,currentChooseProduct);
			break;
		case "finetuning_2DWall":
			OnClickFineTuning(ct.paramsAry.changeType);   //墙体位移
			break;
		case "delete_2DProduct":
			ChangeProduct.Instance.DeleteFurniture (currentChooseProduct);
			break;
		case "copy_2DProduct":
			// FurnitureCopyTo is a coroutine, so the copy is started here and may finish over
			// later frames.
			StartCoroutine (ChangeProduct.Instance.FurnitureCopyTo (currentChooseProduct));
			break;
		case "mirror_2DProduct":
			ChangeProduct.Instance.FurnitureMirrorImage (ct.paramsAry.MirrorValue, currentChooseProduct);
			break;
		case "copy_2DDoorAndWindow":
			break;
		case "mirror_2DDoorAndWindow":
			// Door and window actions find their target through the name of currentChooseProduct,
			// not the object itself.
			cChangeDoorWin.mirror_DoorAndWindow (ct.paramsAry.MirrorValue,currentChooseProduct.name);
			break;
		case "delete_2DDoorAndWindow":
			cChangeDoorWin.delete_DoorAndWindow (currentChooseProduct.name, true);
			break;
		case "sure_2DDoorAndWindow":
			cChangeDoorWin.sure_doorAndWindow (ct.paramsAry,currentChooseProduct.name);
			break;
		case "separate_WallAndPoint":
			SplitWall(currentChooseWall);
			break;
		case "delete_WallAndPoint":
                ShareMethods.shareMethods.AddLogStrMessage("delete_WallAndPoint!!!!!!");
                
			    DeleteWall (currentChooseWall);
			break;
		case "sure_WallAndPoint":
			// The selected wall is moved using paramsAry.length.
			SetWallLocation(currentChooseWall,ct.paramsAry.length);
			break;
		case "ChangeLightValue":
			// LightValue is cast to float for the environment light call.
			CHouse3D.cHouse3D.ChangeNvironmentLight((float)ct.paramsAry.LightValue);
			break;
		case "delete_Room":
			// Deletion goes through DeleteRoom, so the provider version and type checks still
			// apply.
			DeleteRoom ();
			break;
		case "sure_ChangeRoom":
			ModificationRoomName(ct.paramsAry);
			break;
		}

	}

    /// <summary>
    /// 2D模块开始还是结束旋转产品
    /// </summary>
    /// <param name="isStart">true是开始旋转</param>
    public void isStartOrEndRotateProduct(bool isStart)
    {
        ShareMethods.shareMethods.AddLogStrMessage ("isStartOrEndRotateProduct isStart =" + isStart );
        // Both branches pass currentChooseProduct, so the start and end calls refer to the same
        // product only if the selection does not change between them.
        if (isStart)
        {
            cHouse2D.BeginRotateProduct(currentChooseProduct);
        }
        else
        {
            // isInsertUndoAndRedo is true when rotation ends, unlike the start call.
            cHouse2D.EndRotateProduct(currentChooseProduct,isInsertUndoAndRedo:true);
        }
    }
}
