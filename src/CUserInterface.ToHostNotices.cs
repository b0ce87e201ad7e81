/*
 * Sends scene events and UI state from Unity to the host application. Each notifier first logs
 * through callHostAPIAddLog with a host-side name and payload, and writes a diagnosis entry
 * through ShareMethods.shareMethods.AddDiagnosisLogStrMessage. It then dispatches on the platform
 * checks. On PC, some notifiers call a matching UnityToPC.unityToPC method and others leave the
 * branch empty. Inside the CheckPlatformIsiOS branch, isIOSandAndroid chooses between a direct
 * call to the underscore-named static method and UnityCallAndroid with that same name string.
 * Payloads are plain strings: JSON, GUIDs, "0"/"1" flags, or string.Empty when there is nothing to
 * send.
 */
using UnityEngine;

public partial class CUserInterface:MonoBehaviour
{   
    /// <summary>
    /// Sends a notice with no payload under the name _FristLeftDragProDontToiOS. The PC branch is
    /// empty, so on PC the call ends after the two log entries.
    /// </summary>
    public static void fnFristLeftDragProDontToiOS()
    {
        // The host log call comes before any dispatch, so the call is recorded even when no
        // platform branch sends anything.
        callHostAPIAddLog("_FristLeftDragProDontToiOS",string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFristLeftDragProDontToiOS", false);
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            // isIOSandAndroid picks the transport. True calls the static method of the same name
            // directly. False passes the name and payload to UnityCallAndroid. The notifiers below
            // repeat this same split.
            if (ShareMethods.isIOSandAndroid())
            {
                _FristLeftDragProDontToiOS();
            }
            else
            {
                // The name string here is the same as the direct call's name, and string.Empty
                // stands in for a payload this notice does not have.
                UnityCallAndroid("_FristLeftDragProDontToiOS", string.Empty);
            }
        }
    }

    //第一次创建
    public static void fnFristCreateRoomDontToiOS()
    {
        // Same shape as the left-drag notice. It logs, then dispatches _FristCreateRoomDontToiOS
        // to the mobile host only, with no PC counterpart.
        callHostAPIAddLog("_FristCreateRoomDontToiOS", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFristCreateRoomDontToiOS", false);
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _FristCreateRoomDontToiOS();
            }
            else
            {
                UnityCallAndroid("_FristCreateRoomDontToiOS", string.Empty);
            }
        }
    }

    //户型拖拽提示。
    public static void fnLeftDragPro3DDontToIOS()
    {
        // Another notice with no payload. Only the name differs from the two above, and PC again
        // receives nothing.
        callHostAPIAddLog("_LeftDragPro3DDontToIOS", string.Empty);
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLeftDragPro3DDontToIOS", false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _LeftDragPro3DDontToIOS();
            }
            else
            {
                UnityCallAndroid("_LeftDragPro3DDontToIOS", string.Empty);
            }
        }
    }

    //UnityView显示，告诉iOS，常见menu列表是否显示
    public static void fnInformCurrentHaveSomeRoom()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnInformCurrentHaveSomeRoom", false);
        // CSencesController builds the payload before the host log call. So the logged value and
        // the value sent to PC or the mobile host are the same string. Unlike most notifiers here,
        // the diagnosis entry is written before the payload exists.
        string value = CSencesController.Instance.fnInformCurrentHaveSomeRoom();
        callHostAPIAddLog("_InformCurrentHaveSomeRoom", value);
        if (ShareMethods.CheckPlatformIsPC())
        {
            // PC receives this notice through UnityToPC with the same value, unlike most
            // payload-carrying notices in the upper part of the file.
            UnityToPC.unityToPC._UserInformCurrentHaveSomeRoom(value);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _InformCurrentHaveSomeRoom(value);
            }
            else
            {
                UnityCallAndroid("_InformCurrentHaveSomeRoom",value);
            }
        }
    }

    //unity给iOS 选中物体文章的渲染
    public static void fnRenderingAllArticle()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnRenderingAllArticle",false);
        // The payload comes from the scene controller. PC gets only the logs.
        string value = CSencesController.Instance.fnRenderingAllArticle();
        callHostAPIAddLog("_RenderingAllArticle", value);
        if (ShareMethods.CheckPlatformIsPC())
        {

        }else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _RenderingAllArticle(value);
            }
            else
            {
                UnityCallAndroid("_RenderingAllArticle", value);
            }
        }
    }

    //unity给iOS 选中物体总价格的渲染
    public void fnRenderingAllArticleTotalPrice()
    {
        // This is an instance method, unlike the static notifiers around it, so callers need a
        // CUserInterface instance. Its payload comes from
        // CSencesController.Instance.fnRenderingAllArticle, the same call fnRenderingAllArticle
        // uses.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnRenderingAllArticleTotalPrice",false);
        string value = CSencesController.Instance.fnRenderingAllArticle();
        callHostAPIAddLog("_RenderingAllArticleTotalPrice", value);
        if (ShareMethods.CheckPlatformIsPC())
        {

        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _RenderingAllArticleTotalPrice(value);
            }
            else
            {
                UnityCallAndroid("_RenderingAllArticleTotalPrice",value);
            }
        }
    }

    //设置loading 为YES显示UI ，为NO 注销
    public static void fnSetLoading(string value)
    {
        // No check is made on value, so any string is forwarded unchanged to PC and the mobile
        // host as well as to the logs.
        callHostAPIAddLog("_SetLoadingView",value);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetLoading value =" + value,false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            // PC gets the loading state through UnityToPC._UserSetLoadingView with the same raw
            // string.
            UnityToPC.unityToPC._UserSetLoadingView(value);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _SetLoadingView(value);
            }
            else
            {
                UnityCallAndroid("_SetLoadingView",value);
            }
        }
    }

    //注销boda弦受到unity长传的信息
    public static void fnCreateBoDaXianMessageToiOS()
    {
        // There is no payload. PC is notified through a parameterless UnityToPC method, and the
        // UnityCallAndroid path receives string.Empty.
        callHostAPIAddLog("_CreateBoDaXianMessageToiOS", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCreateBoDaXianMessageToiOS",false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserCreateBoDaXianMessageToiOS();
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _CreateBoDaXianMessageToiOS();
            }
            else
            {
                UnityCallAndroid("_CreateBoDaXianMessageToiOS", string.Empty);
            }
        }
    }

    //瓷砖视图消息Unity
    public static void fnCiZhuanViewMessageToiOS(string jsonvalue)
    {
        // jsonvalue is forwarded without parsing to every target. The diagnosis line embeds the
        // whole string, so large payloads produce large log entries.
        callHostAPIAddLog("_CiZhuanViewMessageToiOS", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCiZhuanViewMessageToiOS json =" + jsonvalue, false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserCiZhuanViewMessageToiOS(jsonvalue);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _CiZhuanViewMessageToiOS(jsonvalue);
            }
            else
            {
                UnityCallAndroid("_CiZhuanViewMessageToiOS",jsonvalue);
            }
        }
    }

    //波打弦状态Unity给iOS信息
    public static void fnBoDaXianMessageToiOS(string jsonvalue)
    {
        // Same pattern as the view message above with a different host name. PC is notified
        // through _UserBoDaXianMessageToiOS.
        callHostAPIAddLog("_BoDaXianMessageToiOS", jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnBoDaXianMessageToiOS json =" + jsonvalue,false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserBoDaXianMessageToiOS(jsonvalue);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _BoDaXianMessageToiOS(jsonvalue);
            }
            else
            {
                UnityCallAndroid("_BoDaXianMessageToiOS",jsonvalue);
            }
        }
    }

    //手势绘制完成
    public static void fnHandBoDaXianCompleteToiOS(string value)
    {
        // The host-side name is _HandBoDaXianComplete, without the method's ToiOS suffix. Search
        // for that string when tracing this call in host logs.
        callHostAPIAddLog("_HandBoDaXianComplete", value);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnHandBoDaXianCompleteToiOS json =" + value,false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserHandBoDaXianComplete(value);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _HandBoDaXianComplete(value);
            }
            else
            {
                UnityCallAndroid("_HandBoDaXianComplete",value);
            }
        }
    }

    /// <summary>
    /// Forwards a value string to PC and the mobile host under the name _CurrentAroundData. There
    /// is no parsing or validation.
    /// </summary>
    public static void fnCurrentAroundDataToiOS(string value)
    {
        callHostAPIAddLog("_CurrentAroundData", value);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCurrentAroundDataToiOS json =" + value,false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserCurrentAroundData(value);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _CurrentAroundData(value);
            }
            else
            {
                UnityCallAndroid("_CurrentAroundData",value);
            }
        }
    }

	/// <summary>
	/// Same flow as the around-data notifier. The PC entry point here is
	/// UnityToPC.__UserCurrentGroupData, with a double underscore prefix.
	/// </summary>
	public static void fnCurrentGroupDataToiOS(string value)
	{
        callHostAPIAddLog("_CurrentGroupData", value);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCurrentGroupDataToiOS json =" + value,false);
		if(ShareMethods.CheckPlatformIsPC()){
			UnityToPC.unityToPC.__UserCurrentGroupData(value);

		}else if (ShareMethods.CheckPlatformIsiOS()) {
            if (ShareMethods.isIOSandAndroid())
            {
                _CurrentGroupData(value);
            }
            else
            {
                UnityCallAndroid("_CurrentGroupData",value);
            }
		}
	}


    //拆分物体 提示
	public static void fnSplitGroupAlertToiOS()
    {
        // The split-group alert carries no payload. Both PC and the mobile host receive it.
        callHostAPIAddLog("_SplitGroupAlert", string.Empty);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSplitGroupAlertToiOS",false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserSplitGroupAlert();
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _SplitGroupAlert();
            }
            else
            {
                UnityCallAndroid("_SplitGroupAlert", string.Empty);
            }
        }
    }

    //家具对齐提示，只记录日志
    public static void fnFurnitureAlignAlertToiOS()
    {
        // There is no diagnosis entry and no platform dispatch here. This is the one notifier in
        // the file whose logged name is the C# method name rather than an underscore host name.
        callHostAPIAddLog("fnFurnitureAlignAlertToiOS", string.Empty);

    }


    //画墙帮助消息
    public static void fnSetDrawWallHelpMessageToiOS(string str)
    {
        callHostAPIAddLog("_SetDrawWallHelpMessage", str);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFurnitureAlignAlertToiOS", false);

        // PC gets nothing, and str goes only to the mobile host.
        if (ShareMethods.CheckPlatformIsPC())
        {
            
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _SetDrawWallHelpMessage(str);
            }
            else
            {
                UnityCallAndroid("_SetDrawWallHelpMessage",str);
            }
        }
    }
    

    //组合按钮 隐藏和显示。
    public static void fnSetZuHeBtnShowOrHiddenToiOS(bool isShow)
    {

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetZuHeBtnShowOrHiddenToiOS isshow =" + isShow,false);
        // The bool is encoded as a string flag. For example, isShow=true sends "1" and
        // isShow=false keeps the default "0" for every target.
        string value = "0";
        if (isShow){
            value = "1";
        }
        callHostAPIAddLog("_SetZuHeBtnShowOrHidden", value);
        // The PC branch runs before the mobile-UI check, so PC still receives the flag whatever
        // isUnityMobileUI holds.
        if (ShareMethods.CheckPlatformIsPC()){
            UnityToPC.unityToPC._UserSetZuHeBtnShowOrHidden(value);
        }
        else
        {
            // When isUnityMobileUI is true, the method returns after the two log calls. The native
            // host then never sees the flag.
            if (DrawRoomScript.drawRoomScript.isUnityMobileUI)//开启移动端界面。剩下的不在执行。
                return;
            // The nesting differs from the other notifiers: the iOS check sits inside a plain
            // else, after the mobile-UI early return.
            if (ShareMethods.CheckPlatformIsiOS())
            {
                if (ShareMethods.isIOSandAndroid())
                {
                    _SetZuHeBtnShowOrHidden(value);
                }
                else
                {
                    UnityCallAndroid("_SetZuHeBtnShowOrHidden",value);
                }
            }
        }
    }

    //设置云渲染的状态。
    public static void fnSetCloudRenderBtnStatusToiOS(bool isRender)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSetCloudRenderBtnStatusToiOS isRender =" + isRender,false);
        // Uses the same encoding as the combine-button flag: isRender true sends "1" and false
        // sends "0". There is no mobile-UI shortcut here, so the native host is always tried
        // outside PC.
        string value = "0";
        if (isRender){
            value = "1";
        }
        callHostAPIAddLog("_SetCloudRenderBtnStatus", value);
        if (ShareMethods.CheckPlatformIsPC()){
            UnityToPC.unityToPC._UserSetCloudRenderBtnStatus(value);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _SetCloudRenderBtnStatus(value);
            }
            else
            {
                UnityCallAndroid("_SetCloudRenderBtnStatus", value);
            }
        }
    }

    //返回全景图操作
    public static void fnReturnPanoramas(string str)
    {
        // str goes to the mobile host only. PC gets the log entries alone.
        callHostAPIAddLog("_ReturnPanoramas", str);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnReturnPanoramas str =" + str,false);
        if (ShareMethods.CheckPlatformIsPC())
        {
            
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _ReturnPanoramas(str);
            }
            else
            {
                UnityCallAndroid("_ReturnPanoramas",str);
            }
        }
    }

    //当前打开户型的guid
    public static void fnCurrentHouseLayoutGUIDToIOS(string guid)
    {
        // The guid is forwarded as given, with no format or null check. PC receives it through
        // _UserCurrentHouseLayoutGUID.
        callHostAPIAddLog("_CurrentHouseLayoutGUID", guid);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCurrentHouseLayoutGUIDToIOS guid =" + guid,false);

        if (ShareMethods.CheckPlatformIsPC())
        {
            UnityToPC.unityToPC._UserCurrentHouseLayoutGUID(guid);
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _CurrentHouseLayoutGUID(guid);
            }
            else
            {
                UnityCallAndroid("_CurrentHouseLayoutGUID",guid);
            }
        }
    }

    //延时加载删除等待提示。
    public static void fnDeleteLoadingBoxMessageToIOS() {
        // Takes no parameters. Both PC and the mobile host are notified, PC through a
        // parameterless UnityToPC call.
        callHostAPIAddLog("_DeleteLoadingBoxMessage", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDeleteLoadingBoxMessageToIOS", false);

        if (ShareMethods.CheckPlatformIsPC()) {
            UnityToPC.unityToPC._UserDeleteLoadingBoxMessage();
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _DeleteLoadingBoxMessage();
            }
            else
            {
                UnityCallAndroid("_DeleteLoadingBoxMessage", string.Empty);
            }
        }
    }


    //双层吊顶隔断 Unity传递给手机
    public static void fnDoubleCeilingPartitionToiOS() {
        // There is no payload, and both PC and the mobile host get the notice, as with the
        // loading-box removal above.
        callHostAPIAddLog("_DoubleCeilingPartition", string.Empty);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDoubleCeilingPartitionToiOS", false);

        if (ShareMethods.CheckPlatformIsPC()) {
            UnityToPC.unityToPC._UserDoubleCeilingPartition();
        }
        else if (ShareMethods.CheckPlatformIsiOS())
        {
            if (ShareMethods.isIOSandAndroid())
            {
                _DoubleCeilingPartition();
            }
            else
            {
                UnityCallAndroid("_DoubleCeilingPartition",string.Empty);
            }
        }
    }



	//双层升高下降
	public static void fnDoubleCeilingPartitionModifyToiOS(string jsonvalue)
    {
		// jsonvalue is forwarded unchanged to PC and to the mobile host.
		callHostAPIAddLog("_DoubleCeilingPartitionModify", jsonvalue);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDoubleCeilingPartitionModifyToiOS json =" + jsonvalue,false);
		if (ShareMethods.CheckPlatformIsPC()) {
			UnityToPC.unityToPC._UserDoubleCeilingPartitionModify(jsonvalue);
		}else if(ShareMethods.CheckPlatformIsiOS()){
			if(ShareMethods.isIOSandAndroid()){
				_DoubleCeilingPartitionModify(jsonvalue);
			}else{
				UnityCallAndroid("_DoubleCeilingPartitionModify",jsonvalue);
			}

		}
	}


	//绘制石膏板结束。
	public static void fnDrawCeilingPartitionEndToiOS(){
		// There is no payload. PC is told through _UserDrawCeilingPartitionEnd, and mobile through
		// _DrawCeilingPartitionEnd.
		callHostAPIAddLog("_DrawCeilingPartitionEnd", string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDrawCeilingPartitionEndToiOS", false);
		if (ShareMethods.CheckPlatformIsPC()) {
            UnityToPC.unityToPC._UserDrawCeilingPartitionEnd();
		}else if(ShareMethods.CheckPlatformIsiOS()){
            if(ShareMethods.isIOSandAndroid()){
				_DrawCeilingPartitionEnd();
            }else {
				UnityCallAndroid("_DrawCeilingPartitionEnd",string.Empty);
            }
		}
	}


	//返回绘制石膏板结束的数据 。
	public static void fnExitCeilingDrawFeedbackInformationToiOS(string jsonvalue) {
		// The host log records string.Empty, while jsonvalue is still sent to PC and mobile. The
		// full payload appears only in the diagnosis entry.
		callHostAPIAddLog("_ExitCeilingDrawFeedbackInformation", string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnExitCeilingDrawFeedbackInformationToiOS jsonvalue =" + jsonvalue,false);

		if (ShareMethods.CheckPlatformIsPC()) {
            UnityToPC.unityToPC._UserExitCeilingDrawFeedbackInformation(jsonvalue);
		}else if(ShareMethods.CheckPlatformIsiOS()){
			if(ShareMethods.isIOSandAndroid()){
				_ExitCeilingDrawFeedbackInformation(jsonvalue);
			}else{
				UnityCallAndroid("_ExitCeilingDrawFeedbackInformation",jsonvalue);
			}
        }
	}

	//隐藏Unity绘制石膏板材
	public static void fnCloseCeilingDrawViewToiOS(){
		// The PC branch is empty, so only the mobile host is told to close the view.
		callHostAPIAddLog("_CloseCeilingDrawView", string.Empty);

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCloseCeilingDrawViewToiOS", false);
		if (ShareMethods.CheckPlatformIsPC()) {

        }else if(ShareMethods.CheckPlatformIsiOS()){
			if (ShareMethods.isIOSandAndroid()) {
				_CloseCeilingDrawView();
			}else{
				UnityCallAndroid("_CloseCeilingDrawView",string.Empty);
			}
		}
	}



	//检测快拷物体是否在房间里
	public static void fnCheckQuickCopyIsInRoomToIOS(string jsonvalue){

		// As with the exit feedback above, the host log gets string.Empty and jsonvalue appears
		// only in the diagnosis entry. PC receives nothing.
		callHostAPIAddLog("_CheckQuickCopyIsInRoom", string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCheckQuickCopyIsInRoomToIOS jsonvalue =" + jsonvalue,false);

		if (ShareMethods.CheckPlatformIsPC()) {
			
		}else if(ShareMethods.CheckPlatformIsiOS()){
			if (ShareMethods.isIOSandAndroid()) {
				_CheckQuickCopyIsInRoom(jsonvalue);
			}else{
				UnityCallAndroid("_CheckQuickCopyIsInRoom",jsonvalue);
			}
		}
	}

    
	//快速操作物体放置到家装场景中的渲染进度
		public static void fnQuickCopyShowroomLoadCompleteToIOS() {
			// This notice is mobile-only and has no payload. PC gets only the logs.
			callHostAPIAddLog("_QuickCopyShowroomLoadComplete", string.Empty);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnQuickCopyShowroomLoadCompleteToIOS", false);

			if (ShareMethods.CheckPlatformIsPC()) {
			
			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_QuickCopyShowroomLoadComplete();
				}else{
					UnityCallAndroid("_QuickCopyShowroomLoadComplete",string.Empty);
				}
			}
		}

		//快拷物体加载
		public static void fnQuickCopyShowroomLoadAllCompleteToIOS(string jsonvalue) {
			// Here the payload is included in the host log too, but it is sent to the mobile host
			// only.
			callHostAPIAddLog("_QuickCopyShowroomLoadAllComplete", jsonvalue);

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnQuickCopyShowroomLoadAllCompleteToIOS json =" + jsonvalue,false);

			if (ShareMethods.CheckPlatformIsPC()) {
			
			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_QuickCopyShowroomLoadAllComplete(jsonvalue);
				}else{
					UnityCallAndroid("_QuickCopyShowroomLoadAllComplete",jsonvalue);
				}

			}
		}


		//第一次下面进入家装结束 UI
		public static void fnEnterHomeEndToiOS(){
			// This notice is mobile-only and has no payload.
			callHostAPIAddLog("_EnterHomeEnd", string.Empty);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEnterHomeEndToiOS", false);
			if (ShareMethods.CheckPlatformIsPC()) {
			
			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_EnterHomeEnd();
				}else{
					UnityCallAndroid("_EnterHomeEnd",string.Empty);
				}
			}
		}


		//关闭布光UI
		public static void fnCloseSetLightEndToiOS(){
			// This notice is mobile-only and has no payload. The PC branch is empty.
			callHostAPIAddLog("_CloseSetLightEnd", string.Empty);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCloseSetLightEndToiOS", false);
			if (ShareMethods.CheckPlatformIsPC()) {

			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_CloseSetLightEnd();
				}else{
					UnityCallAndroid("_CloseSetLightEnd",string.Empty);
				}
			}
		}



		//光源 Light  Unity给Ios
		public static void fnClickLightToiOS(string jsonvalue){
			// jsonvalue reaches PC through _UserClickLight and the mobile host through
			// _ClickLight.
			callHostAPIAddLog("_ClickLight", jsonvalue);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnClickLightToiOS json =" + jsonvalue,false);
			if (ShareMethods.CheckPlatformIsPC()) {
				UnityToPC.unityToPC._UserClickLight(jsonvalue);
			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_ClickLight(jsonvalue);
				}else{
					UnityCallAndroid("_ClickLight",jsonvalue);
				}

			}
		}


		//阳光开关打开或者关闭状态
		public static void fnClickSunToiOS(string jsonvalue){
			// Unlike the light notice, PC gets nothing here. Only the mobile host receives
			// jsonvalue.
			callHostAPIAddLog("_ClickSun", jsonvalue);

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnClickSunToiOS json =" + jsonvalue,false);
			if (ShareMethods.CheckPlatformIsPC()) {
				
			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_ClickSun(jsonvalue);
				}else{
					UnityCallAndroid("_ClickSun",jsonvalue);
				}

			}
		}


		//缩放房间结束
		public static void fnfinishScaleRoomToIOS(){
			// This notice is mobile-only and has no payload. The lowercase name _finishScaleRoom
			// is used for the log, the direct call and UnityCallAndroid.
			callHostAPIAddLog("_finishScaleRoom", string.Empty);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnfinishScaleRoomToIOS", false);
			if (ShareMethods.CheckPlatformIsPC()) {

			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_finishScaleRoom();
				}else{
					UnityCallAndroid("_finishScaleRoom",string.Empty);
				}

			}
		}


		//保存加载完成
		public static void fnfinishLoad3DToIOS(){
			// This notice is mobile-only and has no payload, in the same lowercase naming style as
			// the scale-room notice.
			callHostAPIAddLog("_finishLoad3D", string.Empty);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnfinishLoad3DToIOS", false);
			if (ShareMethods.CheckPlatformIsPC()) {

			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_finishLoad3D();
				}else{
					UnityCallAndroid("_finishLoad3D",string.Empty);
				}
			}
		}

		//修改地面标尺宽度
		public static void fnChangeFloorMarkOrWallMarkSizetoIOS(string jsonvalue){
			// The host name _ChangeFloorOrWallMark differs from the method name. jsonvalue goes to
			// the mobile host only.
			callHostAPIAddLog("_ChangeFloorOrWallMark", jsonvalue);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnChangeFloorMarkOrWallMarkSizetoIOS json =" + jsonvalue,false);
			if (ShareMethods.CheckPlatformIsPC()) {

			}else if(ShareMethods.CheckPlatformIsiOS()){
				if (ShareMethods.isIOSandAndroid()) {
					_ChangeFloorOrWallMark(jsonvalue);
				}else{
					UnityCallAndroid("_ChangeFloorOrWallMark",jsonvalue);
				}

			}
		} 

		/// <summary>
		/// 撤销重做状态
		/// </summary>
		public static void fnUndoOrRedoDisplayStatustoIOS(string jsonvalue){
			// PC gets the undo/redo status through _UserUndoRedoDisplayStatus before any of the
			// mobile routing below.
			callHostAPIAddLog("_UndoRedoDisplayStatus", jsonvalue);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUndoOrRedoDisplayStatustoIOS json =" + jsonvalue,false);
			if (ShareMethods.CheckPlatformIsPC()) {
				UnityToPC.unityToPC._UserUndoRedoDisplayStatus(jsonvalue);
			}else if(ShareMethods.CheckPlatformIsiOS()){

                // Before the native host is tried, a device of type IOS or Android with the
                // MobileTopBtnPanel window open in any mode other than TuTu gets the status in
                // that Unity panel, and the method returns. For example, an IOS device with no
                // panel, or with the panel opened as TuTu, falls through to the host calls below.
                if ((ShareMethods.curDeviceType == MyDeviceType.IOS || ShareMethods.curDeviceType == MyDeviceType.Android))
                {
                    // GetWindow is looked up three times. The null test must stay first, because
                    // && then keeps the later two calls from running on a missing window.
                    if(MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() != MobileTopBtnPanel.OpenType.TuTu)
                    {
                        MobileUIManager.GetWindow<MobileTopBtnPanel>().userUndoRedoDisplayStatus(jsonvalue);
                        return;
                    }

                }

                // This line is reached when curDeviceType is neither IOS nor Android, or when the
                // panel is absent or opened as TuTu.
                if (ShareMethods.isIOSandAndroid())
                {
                    _UndoRedoDisplayStatus(jsonvalue);
                }
                else
                {
                    UnityCallAndroid("_UndoRedoDisplayStatus", jsonvalue);
                }

            }
		} 


		/// <summary>
		/// 撤销重做状态
		/// </summary>
	public static void fn3DUndoOrRedoDisplayStatustoIOS(string jsonvalue){
		// The 3D variant has no panel shortcut. PC receives it through
		// _3DUserUndoRedoDisplayStatus, and mobile through _3DUndoRedoDisplayStatus.
		callHostAPIAddLog("_3DUndoRedoDisplayStatus", jsonvalue);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fn3DUndoOrRedoDisplayStatustoIOS json =" + jsonvalue,false);
		if (ShareMethods.CheckPlatformIsPC()) {
			UnityToPC.unityToPC._3DUserUndoRedoDisplayStatus(jsonvalue);
		}else if(ShareMethods.CheckPlatformIsiOS()){
			if (ShareMethods.isIOSandAndroid()) {
				_3DUndoRedoDisplayStatus(jsonvalue);
			}else{
				UnityCallAndroid("_3DUndoRedoDisplayStatus",jsonvalue);
			}

		}
	} 



	//进入装修提示
	public static void fnShowEnterDecoAlertToIOS(){
		// This notice is mobile-only and has no payload. PC gets only the two log entries.
		callHostAPIAddLog("_ShowEnterDecoAlert", string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnShowEnterDecoAlertToIOS", false);

		if (ShareMethods.CheckPlatformIsPC()) {
			
		}else if(ShareMethods.CheckPlatformIsiOS()){
			if (ShareMethods.isIOSandAndroid()) {
				_ShowEnterDecoAlert();
			}else{
				UnityCallAndroid("_ShowEnterDecoAlert",string.Empty);
			}
		}

	}

	/// <summary>
	/// 点击标尺线传递给IOS。
	/// </summary>
	public static void fnTapMarginLinetoIOS(string strJSON){
		// The host name is _ChangeMarginNum, not the method name. strJSON goes to the mobile host
		// only.
		callHostAPIAddLog("_ChangeMarginNum", strJSON);

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnTapMarginLinetoIOS json =" + strJSON,false);
		if (ShareMethods.CheckPlatformIsPC()) {
			
		}else if(ShareMethods.CheckPlatformIsiOS()){
			if (ShareMethods.isIOSandAndroid()) {
				_ChangeMarginNum(strJSON);
			}else{
				UnityCallAndroid("_ChangeMarginNum",strJSON);
			}

		}
	}
				
}
