/*
 * Connects the Unity scene and the host app in both directions. Instance methods are entry points
 * the host calls: each records the call with callUnityAPIAddLog, sometimes adds a diagnostic log,
 * and passes its string argument unchanged to the matching method on CSencesController.Instance.
 * Static methods send notifications outward: each records the call with callHostAPIAddLog, then
 * picks a route by platform. In PC mode some of them deliver to UnityToPC.unityToPC and the rest
 * only log. Under the CheckPlatformIsiOS branch, isIOSandAndroid chooses between a direct call to
 * the same-named underscore method and UnityCallAndroid with that name as text. No state is kept
 * here, so the order of calls is set by the host and by CSencesController.
 */
using UnityEngine;
public partial class CUserInterface : MonoBehaviour {
	#region 指南类
	//向ios传递已绘制墙体状态方法
	public static void fnHelpTypetoIOS(string strJSON){
		// The host log runs before any platform check, so the notification is recorded even when
		// the PC branch below delivers nothing.
		callHostAPIAddLog("_returnJingZhunGuide",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnHelpTypetoIOS json ="+strJSON);
		// In PC mode this notification goes no further than the two logs above.
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			// The Android route sits inside the CheckPlatformIsiOS branch, so Android delivery
			// happens only when that check is true and isIOSandAndroid is false. Both routes use
			// the same name, "_returnJingZhunGuide", which keeps the direct call and the
			// string-named call aimed at one host entry.
			if (ShareMethods.isIOSandAndroid ()) {
				_returnJingZhunGuide(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnJingZhunGuide",strJSON);
			}
		}
	}
	/// <summary>
	/// Host entry point with no payload: it logs with string.Empty and asks the scene controller to
	/// skip the guide.
	/// </summary>
	public void fnSkipHelp(){
		callUnityAPIAddLog("fnSkipHelp",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSkipHelp");
		CSencesController.Instance.fnSkipHelpToU3d();
	}
	/// <summary>
	/// Same routing as fnHelpTypetoIOS, but for the free-draw guide. The JSON is passed through
	/// without being parsed.
	/// </summary>
	public static void fnFreeDrawHelpType(string strJSON){
		callHostAPIAddLog("_returnFreeDrawGuide",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnFreeDrawHelpType json="+strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnFreeDrawGuide(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnFreeDrawGuide",strJSON);
			}
		}
	}
	/// <summary>
	/// Takes no payload, so the host log and the Android call both carry string.Empty.
	/// </summary>
	public static void fnReturnJingZhunDrawSecondDoorPointToiOS(){
		callHostAPIAddLog("_returnJingZhunDrawSecondDoorPoint",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnReturnJingZhunDrawSecondDoorPointToiOS");
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ 
			if (ShareMethods.isIOSandAndroid ()) {
				_returnJingZhunDrawSecondDoorPoint();
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnJingZhunDrawSecondDoorPoint",string.Empty);
			}
		}
	}
	/// <summary>
	/// Like the second-door-point notice above, this takes no payload and has no PC delivery.
	/// </summary>
	public static void fnReturnJingZhunDrawSecondDoorToiOS(){
		callHostAPIAddLog("_returnJingZhunDrawSecondDoor",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnReturnJingZhunDrawSecondDoorToiOS");
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnJingZhunDrawSecondDoor();
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnJingZhunDrawSecondDoor",string.Empty);
			}
		}
	}

	/// <summary>
	/// The diagnostic log concatenates the bool directly, so it shows "True" or "False", while the
	/// host receives the lowercase text built below.
	/// </summary>
	public static void fnDragMarkDontAddToiOS(bool dontAdd){
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnDragMarkDontAddToiOS bool ="+dontAdd);

		// Starts at "true" and changes only when dontAdd is false. For example, dontAdd=false
		// gives "false" and dontAdd=true keeps "true".
		string str = "true";
		if (dontAdd == false) {
			str = "false";
		}
		// Only the string form crosses to the host, because every route in this file carries text.
		callHostAPIAddLog("_DragMarkDontAddLocal",str);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_DragMarkDontAddLocal(str);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_DragMarkDontAddLocal",str);
			}
		}
	}
	#endregion

	#region 导航类
	///产品bar条修改部分
	public void fnChangeProduct(string productID)
	{
		callUnityAPIAddLog("fnChangeProduct",productID);
	}
	public void fnDeleteFloorTopWallPaperWithProduct(){
		callUnityAPIAddLog("fnDeleteFloorTopWallPaperWithProduct",string.Empty);
	}
	//删除商品
	public void fnDeleteProductFromCClient(){
		callUnityAPIAddLog("fnDeleteProductFromCClient",string.Empty);
		// Takes no argument. Which product gets deleted is decided inside CSencesController.
		CSencesController.Instance.fnDeleteProductFromCClientToU3D();
	}
	//单品翻转
	public void fnMirrorProductFromCClient(string cValue){
		callUnityAPIAddLog("fnMirrorProductFromCClient",cValue);
		// cValue is passed on as raw text. Its meaning and format are handled by
		// CSencesController.
		CSencesController.Instance.fnMirrorProductFromCClientToU3D(cValue);
	}
	//旋转产品
	public void fnRotationProductFromCClient(string cValue){
		callUnityAPIAddLog("fnRotationProductFromCClient",cValue);
		// Same pass-through as the mirror call: the rotation value stays a string until the scene
		// controller reads it.
		CSencesController.Instance.fnRotationProductFromCClientToU3D(cValue);
	}
	#endregion

	public void fncancelReturn2DEmpty3DResource(){
		callUnityAPIAddLog("fncancelReturn2DEmpty3DResource",string.Empty);
		// Host entry point with no payload that passes the cancel request on to the scene
		// controller.
		CSencesController.Instance.fncancelReturn2DEmpty3DResourceToU3D();
	}

	//放大 缩小功能
	public void fnCancelSuDa(){
		callUnityAPIAddLog("fnCancelSuDa",string.Empty);
		// Only records the call and forwards it. Nothing here changes zoom state.
		CSencesController.Instance.fnCancelSuDaToU3D();
	}

	//IOS回调接口
	//如果是3D转2D，回传2D数据个数
	public static void fnreturnDownloadNum2DToiOS(string strJSON){
		// Unlike most outbound calls here, this one writes no diagnostic log, only the host log.
		callHostAPIAddLog("_returnDownloadNum2D",strJSON);
		// The PC branch is empty, so the 2D count reaches only the mobile routes.
		if (ShareMethods.CheckPlatformIsPC ()){ 
			//PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ 
			//iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnDownloadNum2D(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnDownloadNum2D",strJSON);
			}
		}
	}

	//如果是2D转3D，回传3D数据个数
	public static void fnreturnDownloadNum3DToiOS(string strJSON){
		// The 3D-count counterpart of fnreturnDownloadNum2DToiOS, with the same routing and only
		// the host log.
		callHostAPIAddLog("_returnDownloadNum3D",strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnDownloadNum3D(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnDownloadNum3D",strJSON);
			}
		}
	}

	//iOS回调接口
	//3D转2D退出
	public static void fnreturnCancleSingleRoomToiOS(string strJSON){
		// Sends the exit notice without a diagnostic log. In PC mode it is only recorded.
		callHostAPIAddLog("_returnCancleSingleRoom",strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnCancleSingleRoom(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnCancleSingleRoom",strJSON);
			}
		}
	}
	//快速复制3D回退2D的退出接口
	public static void fnQuickCopyCancleCompleteToIos(){
		// Takes no payload, so it sends string.Empty on Android and calls the direct method with
		// no arguments.
		callHostAPIAddLog("_QuickCopyCancleComplete",string.Empty);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_QuickCopyCancleComplete();
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_QuickCopyCancleComplete",string.Empty);
			}
		}
	}

	//鼠标拖动无物理贴图
	public void fnNoopsychePut(string num){
		// num stays a string and goes to the scene controller unchanged.
		callUnityAPIAddLog("fnNoopsychePut",num);
		CSencesController.Instance.fnNoopsychePutToU3D(num);
	}

	//IOS回调接口
	//如果是2D转3D，回调3D风格，与对应空间的ID
	//返回从2D跳转到3D，选择了的风格与ID
	public static void _returnRoomStyleAndTypeID3DTOIOS(string json){
		// The host log uses the target name "_returnRoomStyleAndTypeID", not this method's own
		// name, which matches the other outbound methods.
		callHostAPIAddLog("_returnRoomStyleAndTypeID",json);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			// Unlike most outbound calls, PC mode delivers this one, so the editor-side handler
			// also receives the style and ID JSON.
			UnityToPC.unityToPC._UserReturnRoomStyleAndTypeID(json);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnRoomStyleAndTypeID(json);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnRoomStyleAndTypeID",json);
			}
		}
	}

	//判断是否允许无物理贴图
	public static void fnIsApplyNoopsuchePut3DtoIOS(string num){
		// num is forwarded as text. The log label is the host entry name, not this method's name.
		callHostAPIAddLog("_returnIsApplyNoopsuchePut",num);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			// PC mode also receives this result through UnityToPC.
			UnityToPC.unityToPC._UserReturnIsApplyNoopsuchePut(num);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnIsApplyNoopsuchePut(num);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnIsApplyNoopsuchePut",num);
			}
		}
	}

	//不支持无物理贴图，提示替换贴图
	public static void fnShowNoopsuchePutUnAddProductID3DtoIOS(string num){
		// No PC delivery. On mobile, num goes to the host unchanged.
		callHostAPIAddLog("_ShowNoopsuchePutUnAddProductID",num);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_ShowNoopsuchePutUnAddProductID(num);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_ShowNoopsuchePutUnAddProductID",num);
			}
		}
	}

	//临意多拍
	public void fnReturnIszhinengbaifang(){
		// Host entry point with no payload, forwarded as is.
		callUnityAPIAddLog("fnReturnIszhinengbaifang",string.Empty);
		CSencesController.Instance.fnReturnIszhinengbaifangToU3D();
	}

	//返回禁用相机的接口
	public void fnPaiZhao(){
		// Records the call and passes it on to the scene controller's camera handling.
		callUnityAPIAddLog("fnPaiZhao",string.Empty);
		CSencesController.Instance.fnPaiZhaoTo3D();
	}

	//根据是否有硬装数据进入游戏添加接口
	public void fnRenturnHardOutfitData(){
		// Takes no argument, so deciding whether hard-outfit data exists is left to
		// CSencesController.
		callUnityAPIAddLog("fnRenturnHardOutfitData",string.Empty);
		CSencesController.Instance.fnRenturnHardOutfitDataTo3D();
	}

	//关闭门窗孔编辑界面
	//墙体窗口编辑中，关闭编辑显示
	public void fnCloseDoorWinHoleEditView(){
		// Logged twice, once through the API log and once as a diagnostic, before closing the
		// editing view through the scene controller.
		callUnityAPIAddLog("fnCloseDoorWinHoleEditView",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCloseDoorWinHoleEditView");
		CSencesController.Instance.fnCloseDoorWinHoleEditViewTo3D();
	}

	//对当前选择门窗的高度、宽度更改
	public void fnCurChangeDoorWinHoleSizeType(string json){
		// The size JSON is logged in full and forwarded unparsed. Width and height are read by
		// CSencesController.
		callUnityAPIAddLog("fnCurChangeDoorWinHoleSizeType",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnCurChangeDoorWinHoleSizeType json ="+json);
		CSencesController.Instance.fnCurChangeDoorWinHoleSizeTypeTo3D(json);
	}

	//导出cad数据
	//获取需要导出cad的数据
	public void fnExportCadGetHouseData(){
		// This call only triggers gathering. The data comes back later through
		// _returnExportCadHouseData3DToIOS.
		callUnityAPIAddLog("fnExportCadGetHouseData",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnExportCadGetHouseData");
		CSencesController.Instance.fnExportCadGetHouseDataTO3D();
	}

	//画中画
	//设置IOS小屏的显示范围
	public void fnSendPopViewRect(string json){
		// The rectangle JSON for the small picture-in-picture view is forwarded unchanged.
		callUnityAPIAddLog("fnSendPopViewRect",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnSendPopViewRect json="+json);
		CSencesController.Instance.fnSendPopViewRectTO3D(json);
	}

	//导出CAD
	//返回需要导出cad的数据
	public static void _returnExportCadHouseData3DToIOS(string json){
		// Carries the CAD export data requested by fnExportCadGetHouseData back to the host. In PC
		// mode it is only logged.
		callHostAPIAddLog("_returnExportCadHouseData",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("_returnExportCadHouseData3DToIOS json="+json);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnExportCadHouseData(json);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnExportCadHouseData",json);
			}
		}
	}
		
	//获取墙体是否左右横向一致
	public static void _curIsSettingRoomAllWalls3DToIOS(string json){
		// Passes the wall-consistency JSON outward. The PC branch does nothing.
		callHostAPIAddLog("_curIsSettingRoomAllWalls",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("_curIsSettingRoomAllWalls3DToIOS json="+json);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_curIsSettingRoomAllWalls(json);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_curIsSettingRoomAllWalls",json);
			}
		}
	}

	//选择花费减少
	public static void _ShowDeleteZhuangXiuDingWeiAlertView3DToIOS(string json){
		// Asks the host to show an alert with this JSON. Nothing is delivered in PC mode.
		callHostAPIAddLog("_ShowDeleteZhuangXiuDingWeiAlertView",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("_ShowDeleteZhuangXiuDingWeiAlertView3DToIOS json="+json);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_ShowDeleteZhuangXiuDingWeiAlertView(json);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_ShowDeleteZhuangXiuDingWeiAlertView",json);
			}
		}
	}
	/// <summary>
	/// Passes the room-click JSON to the host on mobile. PC only logs it.
	/// </summary>
	public static void fnreturnJingZhunClickRoomByValuetoIOS(string strJSON){
		callHostAPIAddLog("_returnJingZhunClickRoomByValue",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnreturnJingZhunClickRoomByValuetoIOS strJSON="+strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnJingZhunClickRoomByValue(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnJingZhunClickRoomByValue",strJSON);
			}
		}
	}
	//修改房间属性
	public void fnModifyRoomProperties(string json){
		// Room properties are logged in full and then handed unparsed to the scene controller.
		callUnityAPIAddLog("fnModifyRoomProperties",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModifyRoomProperties strJSON="+json);
		CSencesController.Instance.fnModifyRoomPropertiesTO3D(json);
	}
	//删除当前画中墙面
	public static void fnLongpressDeleteWalltoIOS() {
		// Has no payload, so the host log carries string.Empty.
		callHostAPIAddLog("_LongpressDeleteWall",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLongpressDeleteWalltoIOS");
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			// PC mode delivers this through UnityToPC with no arguments.
			UnityToPC.unityToPC._UserLongpressDeleteWall();
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			// When isIOSandAndroid is false, the Android call below sends a single space instead
			// of the string.Empty used by the other no-payload calls in this file.
			if (ShareMethods.isIOSandAndroid ()) {
				_LongpressDeleteWall();
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_LongpressDeleteWall"," ");
			}
		}
	}
	//删除当前画中房间
	public static void fnLongpressDeleteRoomtoIOS() {
		// Same shape as fnLongpressDeleteWalltoIOS, including PC delivery and the single-space
		// Android payload.
		callHostAPIAddLog("_LongpressDeleteRoom",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnLongpressDeleteRoomtoIOS");
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			UnityToPC.unityToPC._UserLongpressDeleteRoom();
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_LongpressDeleteRoom();
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_LongpressDeleteRoom"," ");
			}
		}
	}
	
	/// <summary>
	/// Unlike the other entry points, this one forwards to fnUserModify2dWall, not to a "...To3D"
	/// method.
	/// </summary>
	public void fnModify2DWall(string json)
	{
		callUnityAPIAddLog("fnModify2DWall",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnModify2DWall json"+json);
		CSencesController.Instance.fnUserModify2dWall(json);
	}

	//入户门提示信息
	public static void fnJingZhunRuHuMenToastToIOS(string json){
		// Toast JSON for the entrance door. PC mode only logs it.
		callHostAPIAddLog("_JingZhunRuHuMenToast",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnJingZhunRuHuMenToastToIOS json"+json);

		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_JingZhunRuHuMenToast(json);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_JingZhunRuHuMenToast",json);
			}
		}
	}

	//墙面绘制低标提示
	public static void fnJingZhunQiangBiaoDiBiaoToastToIOS(string json){
		// Toast JSON for the wall-marker warning, with routing the same as the entrance-door
		// toast.
		callHostAPIAddLog("_JingZhunQiangBiaoDiBiaoToast",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnJingZhunQiangBiaoDiBiaoToastToIOS json"+json);

		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_JingZhunQiangBiaoDiBiaoToast(json);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_JingZhunQiangBiaoDiBiaoToast",json);
			}
		}
	}

	//直接展示提示
	public static void fnNewAlertCommonToasttoIOS(string json){
		callHostAPIAddLog("_newAlertCommonToast",json);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnNewAlertCommonToasttoIOS json"+json);

		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			// PC mode shows this generic toast through UnityToPC, so editor users see it too.
			UnityToPC.unityToPC._newAlertCommonToast (json);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_newAlertCommonToast(json);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_newAlertCommonToast",json);
			}
		}
	}
	//返回未使用硬装Id,C端拎出
	public static void _returnUnuserdProducts3DTOIOS(string id){
		// Writes no diagnostic log. The id is passed as text on every route.
		callHostAPIAddLog("_returnUnuserdProducts",id);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			// PC delivery, unlike the mobile routes, goes through the "_User"-prefixed UnityToPC
			// method.
			UnityToPC.unityToPC._UserReturnUnuserdProducts(id);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnUnuserdProducts(id);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnUnuserdProducts",id);
			}
		}
	}
	//如果是2D转3D,判断2D是否有AIRoom数据，C端需调用此接口确定是否是续绘,builder ,sceneCenter
	public static void _returniOSAiRoomHaveDataIsContinue3DTOIOS(string num){
		// num is sent as text on every route, PC included. The host uses this reply to decide
		// whether drawing continues.
		callHostAPIAddLog("_returniOSAiRoomHaveDataIsContinue",num);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("_returniOSAiRoomHaveDataIsContinue3DTOIOS json" + num);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			UnityToPC.unityToPC._UserReturniOSAiRoomHaveDataIsContinue(num);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returniOSAiRoomHaveDataIsContinue(num);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returniOSAiRoomHaveDataIsContinue",num);
			}
		}
	}

	//AIRoom加载完成（builder,sceneCenter）
	public static void fnreturnAiRoomCompleteToiOS(){
		callHostAPIAddLog("_returnAiRoomComplete",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnreturnCancleSingleRoomToiOS");
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			// PC mode receives the load-complete notice through UnityToPC with no arguments.
			UnityToPC.unityToPC._UserReturnAiRoomComplete();
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnAiRoomComplete();
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnAiRoomComplete",string.Empty);
			}
		}
	}

	//回调当前加载AIRoom数（慢加载给C端刷新）
	public static void fnreturnAiRoomCurLoadingNumToiOS(string str){
		// Sends the current AIRoom load count as text for the host to refresh. PC mode only logs
		// it.
		callHostAPIAddLog("_returnAiRoomCurLoadingNum",str);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnreturnCancleSingleRoomToiOS");
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnAiRoomCurLoadingNum(str);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnAiRoomCurLoadingNum",str);
			}
		}
	}

	//ShareScene获取go下的AIRoom的方法
	public void fnGetShareAIRoomData(){
		// Takes no argument. The scene controller gathers the AIRoom data itself.
		callUnityAPIAddLog("fnGetShareAIRoomData",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetShareAIRoomData");
		CSencesController.Instance.fnGetShareAIRoomDataIOSTOU3D();
	}

	//拖动时，调代码方法
	public void fnAIRoomDragUpDate(string coordinate){
		// Called repeatedly during a drag, and each call writes both logs. coordinate is forwarded
		// as raw text.
		callUnityAPIAddLog("fnAIRoomDragUpDate",coordinate);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAIRoomDragUpDate json ="+coordinate);
		CSencesController.Instance.fnAIRoomDragUpdateIOSTOU3D(coordinate);
	}

	//放下AIRoom，重新生成编号，就绪，返回给ios，供IOS使用
	public void fnAIRoomDragEnd(string AIRoomID){
		// Passes the dropped room's ID to the scene controller, which handles renumbering.
		callUnityAPIAddLog("fnAIRoomDragEnd",AIRoomID);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAIRoomDragEnd json ="+AIRoomID);
		CSencesController.Instance.fnAIRoomDragEndIOSTOU3D(AIRoomID);
	}

	//续绘，或者使用已优化数据,Houses（builder,sceneCenter）
	public void fnAiRoomIsContinue(string num){
		// num tells the scene controller whether to continue drawing or use the optimized data. It
		// stays a string here.
		callUnityAPIAddLog("fnAiRoomIsContinue",num);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnAiRoomIsContinue json ="+num);
		CSencesController.Instance.fnAiRoomIsContinueIOSTOU3D(num);
	}

	#region 产品比例尺
	//双击产品，创建产品比例尺所需
	public void fnStartProductDistance(){
		// Starts the product ruler. fnEndProductDistance closes it.
		callUnityAPIAddLog("fnStartProductDistance",string.Empty);
		CSencesController.Instance.fnCreateBiaoChi3D();
	}

	//关闭产品比例尺所需
	public void fnEndProductDistance(){
		callUnityAPIAddLog("fnEndProductDistance",string.Empty);
		// Closes the product ruler by forwarding to CSencesController.
		CSencesController.Instance.fnCancelDisplayBiaoChiTOU3D();
	}
	#endregion

	//打印3d图片
	public void fnGetPrintData(){
		// Only starts gathering. The print data comes back through fnreturnPrintDataToiOSToIOS.
		callUnityAPIAddLog("fnGetPrintData",string.Empty);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnGetPrintData");
		CSencesController.Instance.fnGetPrintDataTOU3D();
	}

	public void fnSetHDRIDAndBrightness(string jsonStr){
		// This method and the five render-camera methods below write neither log and forward their
		// argument directly.
		CSencesController.Instance.fnSetHDRIDAndBrightnessToU3D(jsonStr);
	}

	public void fnUpdateRenderCameraMainImage(string jsonStr){
		CSencesController.Instance.fnUpdateRenderCameraMainImageToU3D(jsonStr);
	}

	public void fnGetRenderCameraList(string type){
		CSencesController.Instance.fnGetRenderCameraListToU3D(type);
	}

	public void fnSaveRenderCamera(string type){
		CSencesController.Instance.fnSaveRenderCameraToU3D(type);
	}

	public void fnDeleteRenderCamera(string jsonstr){
		CSencesController.Instance.fnDeleteRenderCameraToU3D(jsonstr);
	}

	public void fnLoadRenderCamera(string jsonstr){
		CSencesController.Instance.fnLoadRenderCameraToU3D(jsonstr);
	}

	#region 打印
	//iOS 回调接口
	//返回打印数据
	public static void fnreturnPrintDataToiOSToIOS(string jsonvalue){
		// Returns the data requested by fnGetPrintData. PC mode also receives it.
		callHostAPIAddLog("_returnPrintDataToiOS",jsonvalue);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnreturnPrintDataToiOSToIOS jsonvalue="+jsonvalue);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			UnityToPC.unityToPC._UserFnGetPrintData(jsonvalue);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnPrintDataToiOS (jsonvalue);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnPrintDataToiOS",jsonvalue);
			}
		}
	}


	public static void fnReturnRenderCameraListToIOS(string jsonvalue){
		// Returns the list requested by fnGetRenderCameraList. The PC handler on UnityToPC has the
		// same name as the host entry.
		callHostAPIAddLog("_returnRenderCameraListToiOS",jsonvalue);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("_returnRenderCameraListToiOS jsonvalue="+jsonvalue);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			UnityToPC.unityToPC._returnRenderCameraListToiOS(jsonvalue);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnRenderCameraListToiOS (jsonvalue);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnRenderCameraListToiOS",jsonvalue);
			}
		}
	}
	#endregion

	#region 硅藻泥软装
	//点point进入绘制状态
	//point:{@"type":@"2",@"title":@"墙体壁纸",@"isSelect":@"false",@"indexInArray":@"0"};
	public static void fnUserChickEventGuiZaoNiSuCai3DtoIOS(string strJSON){
		// Sends the material-point JSON, whose fields are shown in the example above, to the host.
		callHostAPIAddLog("_ClickGuiZaoNiSuCai",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventGuiZaoNiSuCai3DtoIOS jsonvalue="+strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			// In PC mode this and fnUserChickEventGuiZaoNiShangPin3DtoIOS go to the same UnityToPC
			// handler, so on PC only the JSON tells the two events apart.
			UnityToPC.unityToPC._UserHouseClickGuiZaoni3D(strJSON);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_ClickGuiZaoNiSuCai(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_ClickGuiZaoNiSuCai",strJSON);
			}
		}
	}
	//回传商品数据
	public static void fnUserChickEventGuiZaoNiShangPin3DtoIOS(string strJSON){
		// Product data follows the same routes as the material-point click, including the shared
		// PC handler.
		callHostAPIAddLog("_ClickGuiZaoNiShangPin",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventGuiZaoNiShangPin3DtoIOS jsonvalue="+strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
			UnityToPC.unityToPC._UserHouseClickGuiZaoni3D(strJSON);
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_ClickGuiZaoNiShangPin(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_ClickGuiZaoNiShangPin",strJSON);
			}
		}
	}
	//查看材料详情
	public static void fnUserChickEventGuiZaoNiCaiZhi3DToiOS(string strJSON){
		// Asks the host to show material details. PC mode only logs the JSON.
		callHostAPIAddLog("_ClickGuiZaoNiCaiZhi",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnUserChickEventGuiZaoNiCaiZhi3DToiOS jsonvalue="+strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_ClickGuiZaoNiCaiZhi(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_ClickGuiZaoNiCaiZhi",strJSON);
			}
		}
	}


	//C端回位
	public static void fnReturnGuiZaoNiWH3DtoIOS(string strJSON){
		// Sends the JSON for the host's reset-position step. Nothing is delivered in PC mode.
		callHostAPIAddLog("_returnGuiZaoNiWH",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnReturnGuiZaoNiWH3DtoIOS jsonvalue="+strJSON);
		if (ShareMethods.CheckPlatformIsPC ()){ //PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ //iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_returnGuiZaoNiWH(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_returnGuiZaoNiWH",strJSON);
			}
		}
	}
	#endregion

	//3DtoIOS回调接口
	//艺术品点击回调编辑
	public static void fnEditSculptureClickToiOS(string strJSON){
		// Sends the sculpture-click JSON to the host on mobile. The PC branch is empty.
		callHostAPIAddLog("_EditSculptureClickToiOS",strJSON);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnEditSculptureClickToiOS jsonvalue="+strJSON);

		if (ShareMethods.CheckPlatformIsPC ()){ 
			//PC编辑器模式
		}
		else if (ShareMethods.CheckPlatformIsiOS ()){ 
			//iOS硬件模式
			if (ShareMethods.isIOSandAndroid ()) {
				_EditSculptureClickToiOS(strJSON);
			} else {
				//调用安卓回传的。
				UnityCallAndroid ("_EditSculptureClickToiOS",strJSON);
			}
		}
	}
}
