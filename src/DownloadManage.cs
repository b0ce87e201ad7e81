/*
 * Queues asset downloads for products, textures, models, panoramas and custom images, runs only a
 * limited number at once, and hands the results back to the callers' delegates. Each public
 * request method builds one user-info dictionary per URL. All URLs of one request share a single
 * status dictionary, where 0 means pending, 1 available and 2 failed. addDownloadURL queues a URL
 * the first time it is asked for, and parks a repeat request for the same URL in dontDownloadList.
 * FixedUpdate starts queued downloads through evnorenDownload, settles parked entries from the
 * asset caches and dispatches one ready callback per tick; the download end callback and
 * checkProductDownloadEnd decide when a request's whole URL set is done and move it to
 * callbackList. FixedUpdate also waits for every queue to be empty, then closes loading screens
 * and finishes scene, AI room and batch loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class DownloadManage : MonoBehaviour {
	/// <summary>
	/// Set to this component in Awake, so other code reaches the manager through it; FixedUpdate
	/// also calls addDownloadTimerStr through it.
	/// </summary>
	[HideInInspector]
	public static DownloadManage downloadManage;
	/// <summary>
	/// Wrappers built by addDownloadURL, holding "URLStr" (the address actually loaded, either
	/// remote or a local file path), "UserInfo" and "ErrorNum"; FixedUpdate starts them in order
	/// from index 0, at most one per tick.
	/// </summary>
	[HideInInspector]
	public List<Dictionary<string, object>> waitingLoadList = new List<Dictionary<string, object>>();	
	/// <summary>
	/// Wrappers whose download coroutine is running; FixedUpdate adds to it only while its count is
	/// below PlatformDefaultValue.maxLoadingNum, and myDownloadByDownloadDicEndCallBack removes the
	/// wrapper when that coroutine reports back.
	/// </summary>
	[HideInInspector]
	public List<Dictionary<string, object>> loadingList = new List<Dictionary<string, object>>();
	/// <summary>
	/// Wrappers for URLs that another request had already queued or started. They are never
	/// downloaded themselves: their status comes from the other download's result or from the
	/// caches, and each is removed once its own request's URL set is finished.
	/// </summary>
	[HideInInspector]
	public List<Dictionary<string, object>> dontDownloadList = new List<Dictionary<string, object>>();
	/// <summary>
	/// User-info dictionaries whose request has every needed URL resolved; checkProductDownloadEnd
	/// fills it and FixedUpdate drains it one entry per tick through callbackFun.
	/// </summary>
	public List<Dictionary<string, object>> callbackList = new List<Dictionary<string, object>>();
	/// <summary>
	/// Ids already counted by ShowLoadProgress, so an id reported twice raises the percentage only
	/// once; emptied whenever TotalProduct is set.
	/// </summary>
	public List<string> loadProduct = new List<string>();
	/// <summary>
	/// Extra condition for the end-of-scene-load block in FixedUpdate; while this is false, that
	/// block waits even with all four lists empty.
	/// </summary>
	public bool FasDownloadAccomplish = true;
	/// <summary>
	/// While true, addDownloadURL queues nothing and FixedUpdate neither starts downloads, settles
	/// parked entries nor runs callbacks; the end-of-scene-load block sets it back to false.
	/// </summary>
	public bool isCancelGo3D;
	/// <summary>
	/// Runs the download coroutine for each started wrapper, and supplies the byte total and timer
	/// text written into the completion logs.
	/// </summary>
	public EvnorenDownload evnorenDownload;
	/// <summary>
	/// Timing lines collected through addDownloadTimerStr, such as the end-of-load time that
	/// FixedUpdate appends.
	/// </summary>
	private List<string> downloadTimerStrs = new List<string>();
	
	/// <summary>
	/// Called once per finished downLoadProductDtoAsset request. isError is false and both DTOs are
	/// passed when the request succeeds. isError is true, with a null RoomProductDto, when the
	/// dispatched entry lacks keys or its own URL ended in failure.
	/// </summary>
	public delegate void downLoadProductDtoAssetCallback(Products proDto, RoomProductDto roomProDto, bool isError, string waitingGUID);
	/// <summary>
	/// Receives the texture from textureAssetDic on success and a null texture otherwise; the last
	/// argument is the cache-key URL, not the local path that was loaded.
	/// </summary>
	public delegate void DownLoadTextureCallBack(Texture2D tex, GameObject obj, Products proLocal, string downloadURL);
	/// <summary>
	/// Receives the cached panorama texture and its target object, or two nulls on failure.
	/// </summary>
	public delegate void DownLoadPanoramaCallBack(Texture2D tex, GameObject obj);
	public delegate void DownLoadCustomTextureCallBack(Texture2D tex, GameObject obj);
	/// <summary>
	/// Receives the ProductModels twice, as proDto and as modelData, together with the instantiated
	/// and positioned furniture object.
	/// </summary>
	public delegate void DownLoadModelCallBackTo(ProductModels proDto, GameObject obj, FurnitureData furD, FurnitureInfo3D furInfo3D, ProductModels modelData);
	/// <summary>
	/// Receives the product, the target object and the sub-texture on success, or three nulls on
	/// failure.
	/// </summary>
	public delegate void DownloadGuiZaoNiSuCaiCallBack(Products proDto, GameObject obj, RoomProductSubTexture subTex);

	public void addDownloadTimerStr(string str){
		downloadTimerStrs.Add(str);
	}
	private void writeDownloadTimerStrToPath(){
	}
	/// <summary>
	/// Setting the list starts a new progress run: loadProduct is emptied and progress is pushed
	/// once with an empty id. An empty id always passes the display check, so a non-empty list
	/// shows 1 percent at once.
	/// </summary>
	public List<string> TotalProduct
	{
		get { return totalProduct; }
		set { 
			totalProduct = value;
			loadProduct.Clear();
			ShowLoadProgress(string.Empty);
		}
	}
	/// <summary>
	/// Backing list, created empty in Awake and read through TotalProduct.
	/// </summary>
	public List<string> totalProduct;
	/// <summary>
	/// Counts productID if it belongs to TotalProduct and was not counted yet, then computes loaded
	/// / total * 100, raised to at least 1. Example: 2 of 3 ids counted gives 66.67, which F0
	/// formats as "67"; 0 of 40 gives 0, which is shown as "1".
	/// </summary>
	private void ShowLoadProgress(string productID)
	{
		// An empty TotalProduct means no progress run is active, so nothing is counted or shown.
		if (TotalProduct.Count <= 0)
		{
			return;
		}  
		// An id outside TotalProduct, or the empty id, leaves the count unchanged but still
		// refreshes the display.
		if (TotalProduct.Contains(productID) && !loadProduct.Contains(productID))
		{
			loadProduct.Add(productID);
		}
		float i = (float)loadProduct.Count / TotalProduct.Count * 100f;
		if (i < 1) i = 1;

		// The value reaches the UI only during a 2D/3D scene load, during an AI room load, or for
		// the reset call with an empty id; other calls update the count without showing it.
		if (DrawRoomScript.drawRoomScript.load2DOrGo3DScene 
		    || AIRoomManager.current.beginLoadAIRoom || string.IsNullOrEmpty (productID)) {
			string ii = string.Format("{0:F0}", i);
			CUserInterface.fnShowProgress (ii);
		}
	}

	/// <summary>
	/// The static instance and totalProduct exist from Awake on, before Start methods run on
	/// objects loaded with this one.
	/// </summary>
	void Awake () {
		totalProduct = new List<string>();
		downloadManage = this;
	}

	public void beginSaveTimer(){
		evnorenDownload.beginSaveTimer ();
	}

	/// <summary>
	/// End callback for one started wrapper. It marks this URL 1 on success or 2 on failure in its
	/// request's status dictionary. It then does the same for every parked duplicate whose status
	/// dictionary holds that URL. Each affected request is rechecked for completion, so its
	/// callback can be queued.
	/// </summary>
	void myDownloadByDownloadDicEndCallBack(Dictionary<string, object> downloadDic, bool isSuccess){
		Dictionary<string, object> dicInfo = downloadDic["UserInfo"] as Dictionary<string, object> ;
		string urlStr = dicInfo["UrlStr"] as string;
		// 1 marks the file as available and 2 as failed; checkProductDownloadEnd treats both as
		// resolved and only 0 as pending.
		int typeInt = 1;
		if (!isSuccess) {
			typeInt = 2;
		}
		// Entries from downloadButtonImageUrl carry no status dictionary, so for them only the
		// cleanup at the end runs.
		if (dicInfo.ContainsKey("DownloadStatus")){
			Dictionary<string, int> dToS = dicInfo["DownloadStatus"] as Dictionary<string, int>;
			if (dToS.ContainsKey(urlStr)){
				dToS[urlStr] = typeInt;
			}
			checkProductDownloadEnd(dicInfo);
		}

		// Iterates a copy, because checkProductDownloadEnd can remove finished entries from
		// dontDownloadList during the loop; enumerating the live list would then throw.
		List<Dictionary<string, object>> dontDownloadListCopy = new List<Dictionary<string, object>>(dontDownloadList);
		foreach(Dictionary<string, object> singleDic in dontDownloadListCopy)
		{
			Dictionary<string, object> curDicInfo = singleDic["UserInfo"] as Dictionary<string, object> ;
			if (curDicInfo.ContainsKey("DownloadStatus")){
				Dictionary<string, int> dToS = curDicInfo["DownloadStatus"] as Dictionary<string, int>;
				if (dToS.ContainsKey(urlStr)){
					dToS[urlStr] = typeInt;
				}
				checkProductDownloadEnd(curDicInfo);
			}
		}

		// Removing the URL from the shared set means a later request for it is queued for download
		// again instead of being parked.
		ShareMethods.downloadedURL.Remove(urlStr);
		loadingList.Remove(downloadDic);
	}

	/// <summary>
	/// Runs every fixed tick as the scheduler. It starts at most one queued download, settles
	/// parked duplicates, dispatches at most one ready callback, then tests each kind of bulk load
	/// for completion. Because settling comes before dispatch, a callback queued by settling can
	/// run in the same tick.
	/// </summary>
	private void FixedUpdate() {
		if (!isCancelGo3D)
		{
			// Three conditions must hold: work is waiting, ShareMethods reports isWriteTxtEnd, and
			// fewer downloads are running than maxLoadingNum. Even with several free slots, only
			// one wrapper starts per tick.
			if (waitingLoadList.Count > 0 && ShareMethods.shareMethods.isWriteTxtEnd && loadingList.Count < PlatformDefaultValue.maxLoadingNum){
				try {
					// A null wrapper is still removed from the head so it cannot block the queue,
					// but nothing is started for it.
					Dictionary<string, object> downloadDic = waitingLoadList[0];
					if (downloadDic != null){
						loadingList.Add(downloadDic);
					}

					waitingLoadList.RemoveAt(0);
					
					if (downloadDic != null){
						// The coroutine reports through myDownloadByDownloadDicEndCallBack, which
						// resolves this URL's status and frees the slot in loadingList.
						StartCoroutine(evnorenDownload.downloadByDownloadDic(downloadDic, myDownloadByDownloadDicEndCallBack));
					}
				} catch (Exception e) {
					// Errors while starting are only logged; the scheduler carries on at the next
					// tick.
					ShareMethods.shareMethods.AddLogStrMessage("download catch error = " + e.Message);
				}
			} 

			// Parked duplicates are re-evaluated every tick. Once the asset appears in a cache,
			// the URL is marked 1. It is marked as failed only when nothing is waiting or loading
			// anymore and it is still not cached, since no running download can provide it then.
			if (dontDownloadList.Count > 0){
				List<Dictionary<string, object>> dontDownloadListCopy = new List<Dictionary<string, object>>(dontDownloadList);
				foreach(Dictionary<string, object> downloadDic in dontDownloadListCopy)
				{
					Dictionary<string, object> dicInfo = downloadDic["UserInfo"] as Dictionary<string, object> ;
					// FunctionType and DownloadStatus are read without ContainsKey; every request
					// method that parks entries (isAddDontDownload true) sets both.
					string purpose = dicInfo["FunctionType"] as string;

					// Shader assets are looked up in ShareMethods.loadedMaterial, all other types
					// in loaderObjectDic or textureAssetDic.
					if (purpose == "downloadShaderAsset"){
						string urlStr = dicInfo["UrlStr"] as string;
						if (ShareMethods.loadedMaterial.ContainsKey(urlStr)){
							Dictionary<string, int> dToS = dicInfo["DownloadStatus"] as Dictionary<string, int>;
							if (dToS.ContainsKey(urlStr)){
								dToS[urlStr] = 1;
							}
						} else {
							if (waitingLoadList.Count == 0 && loadingList.Count == 0 && !ShareMethods.loadedMaterial.ContainsKey(urlStr)){
								Dictionary<string, int> dToS = dicInfo["DownloadStatus"] as Dictionary<string, int>;
								if (dToS.ContainsKey(urlStr)){
									dToS[urlStr] = 2;
								}
							}
						}
					} else {
						string urlStr = dicInfo["UrlStr"] as string;
						if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(urlStr) || ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr)){
							Dictionary<string, int> dToS = dicInfo["DownloadStatus"] as Dictionary<string, int>;
							if (dToS.ContainsKey(urlStr)){
								dToS[urlStr] = 1;
							}
						} else {
							if (waitingLoadList.Count == 0 && loadingList.Count == 0 && !ShareMethods.shareMethods.loaderObjectDic.ContainsKey(urlStr) && !ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr)){
								Dictionary<string, int> dToS = dicInfo["DownloadStatus"] as Dictionary<string, int>;
								bool isDisplay = true;
								// An entry flagged isDisplay false is marked 1 instead of 2 when
								// missing, so a file that is not displayed is treated as resolved
								// rather than failed.
								if (dicInfo.ContainsKey("isDisplay")) {
									object tGO = dicInfo ["isDisplay"];
									isDisplay = bool.Parse (tGO.ToString ());
								}
								if (dToS.ContainsKey(urlStr)){
									if (isDisplay){
										dToS[urlStr] = 2;
									} else {
										dToS[urlStr] = 1;
									}
								}
							} 
						}
					}
					// Called for every parked entry on every tick, whether or not its status
					// changed. A request that is found finished has its parked entry removed in
					// the same call, so it is not evaluated again.
					checkProductDownloadEnd(dicInfo);
				}
			}

			// Only the first ready entry runs per tick, which spreads callback work such as
			// instantiating models over several ticks.
			if (callbackList.Count > 0){
				Dictionary<string, object> userInfoDic = callbackList[0];
				callbackFun(userInfoDic);
				callbackList.Remove(userInfoDic);
			}
		}

		// End-of-scene-load check. While a 2D/3D load runs and DownloadAndCreateAssect has no
		// waiting items or loading boxes, autosave is paused on every tick. Once this manager's
		// four lists are also empty and FasDownloadAccomplish is true, the scene is finalized once
		// and autosave is switched back on.
		if (DrawRoomScript.drawRoomScript != null 
		    && DrawRoomScript.drawRoomScript.load2DOrGo3DScene
		    && DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Count == 0
		    && DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Count == 0
		    && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Count == 0
		    ){
			AutoSave.beginAutoSaveTime = false;
			if (dontDownloadList.Count == 0 && waitingLoadList.Count == 0 && loadingList.Count == 0 && callbackList.Count == 0 && FasDownloadAccomplish){
				if (AIRoomManager.current.beginLoadAIRoom) {
					AIRoomManager.current.beginLoadAIRoom = false;
				}
				// 新建当前房间需要到全高  退出或者切换需要保存上一个室外的高度设置
				if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && ShareMethods.is3D) {
					CHouse3D.cHouse3D.showCeilingObject (false, true);
					CHouse3D.cHouse3D.HomeModeWallHeight("full");
				}

				// 发送MS 登录过的情况下 跳转到自由视角 关闭提示层
				if (MobileGuid.IsMobileGuid) {
					MobileGuid.IsMobileGuid = false;
					GlobalObject.camera3D.GetComponent<TBOrbit> ().idealPitch = 15f;
					GlobalObject.camera3D.GetComponent<TBOrbit> ().IdealDistance = 5f;
					GlobalObject.camera3DTarget.transform.localPosition = new Vector3 (0f, 1f, 0f);
					CUserInterface.fnEndMobileGuide ();
                }
                // Placeholder loading boxes are destroyed before the load flags are cleared, so no
                // box outlives the loading layer.
                destroyLoadingBoxGObj();
				// Clearing load2DOrGo3DScene stops this block from running again on later ticks;
				// ShowLoadProgress's display check also reads this flag.
				DrawRoomScript.drawRoomScript.load2DOrGo3DScene = false;
				DrawRoomScript.drawRoomScript.beginLoad = false;
				DrawRoomScript.drawRoomScript.setDontRenderRoom(false);
				isCancelGo3D = false;

				if (ShareMethods.is3D){
					// 检测全部webLayout是否下载完成
					CSencesController.Instance.CheckHouseLayoutDownloadStatus();
					CSencesController.Instance.fnfinishLoad3D();
				}
				
				if (CHouse3D.cHouse3D.isCloseSetLightGo3D){
					CHouse3D.cHouse3D.isCloseSetLightGo3D = false;
					CSencesController.Instance.fnCloseSetLightEnd();
				}
				if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode){
					CSencesController.Instance.fnEnterHomeEnd();
				}

				CHouse3D.cHouse3D.RefulshWall(false);

				DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs.Clear();

				ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
				// 去除loading界面
				CUserInterface.fnSetLoading("0");
				AutoSave.beginAutoSaveTime = true;
				// Runs once per finished scene load: releases assets nothing references anymore
				// and forces a garbage collection.
				Resources.UnloadUnusedAssets();
				System.GC.Collect ();

				if (DrawRoomScript.drawRoomScript != null){
					// The same byte total and timer text are written to three separate timing
					// logs.
					DrawRoomScript.drawRoomScript.mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CallerEndTime, "allDownloadByte = " + evnorenDownload.allDownloadByteLength + evnorenDownload.returnDownloadTimerSecondStr());
					DrawRoomScript.drawRoomScript.mySendLogController.createU3DSingleRoomGo3DTimeLog(sendLogCheckNum.CallerEndTime, "allDownloadByte = " + evnorenDownload.allDownloadByteLength + evnorenDownload.returnDownloadTimerSecondStr());	
					DrawRoomScript.drawRoomScript.mySendLogController.createU3DBirdEyeViewTimeLog(sendLogCheckNum.CallerEndTime, "allDownloadByte = " + evnorenDownload.allDownloadByteLength + evnorenDownload.returnDownloadTimerSecondStr());	
				}
				downloadManage.addDownloadTimerStr("end 2D3D timer = " + ShareMethods.GetCurTime(null));
				writeDownloadTimerStrToPath();
				DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram = false;
				CHous3D_UndoAndRedo.Instance.setUndoRedoStatus();
            }
		}

		// A batch texture change is finished once all four lists are empty; clearing the flag
		// means the loading layer is removed only once.
		if (ShareMethods.shareMethods != null 
		    && ShareMethods.shareMethods.beginBatchChangeTexture 
		    && dontDownloadList.Count == 0 && waitingLoadList.Count == 0 
		    && loadingList.Count == 0  && callbackList.Count == 0
		    ){
			ShareMethods.shareMethods.beginBatchChangeTexture = false;
			// 去除loading界面
			CUserInterface.fnSetLoading("0");
		}

		// loading end callback
		if (ShareMethods.shareMethods != null && AIRoomManager.current.beginLoadAIRoom){
			// An AI room load ends when all four lists and both loading-box dictionaries are
			// empty. Until then, each tick reports the total and current counts joined by an
			// underscore, for example "30_12".
			if (dontDownloadList.Count == 0 && waitingLoadList.Count == 0 && loadingList.Count == 0  && callbackList.Count == 0
			    && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Count == 0
			    && DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Count == 0){
				AIRoomManager.current.beginLoadAIRoom = false;
                CUserInterface.fnSetLoading("0");

                if (AIRoomManager.current.isAIroomCreate) {
                    AIRoomManager.current.returnUnuserdProductsJson();
                }

				// Only in 3D: setShiPinHeightOrBedding is applied to each entry of
				// willDownloadedShiPin, together with its key.
				if (ShareMethods.is3D && ShareMethods.shareMethods.willDownloadedShiPin != null && ShareMethods.shareMethods.willDownloadedShiPin.Count > 0){
					foreach (string furKey in ShareMethods.shareMethods.willDownloadedShiPin.Keys){
						DownloadAndCreateAssect.downloadAndCreateAssect.setShiPinHeightOrBedding(ShareMethods.shareMethods.willDownloadedShiPin[furKey], furKey);	
					}
				}
                CSencesController.Instance.fnreturnAiRoomComplete();
                ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
            } else {
				CSencesController.Instance.fnreturnAiRoomCurLoadingNum(AIRoomManager.current.allLoadNum + "_" + AIRoomManager.current.curLoadNum);
			}
		}

		// 极速浏览点击浏览图的结束回调
		if (ShareMethods.shareMethods != null && ShareMethods.shareMethods.isBeginLoadSuDa){
			// Uses the same emptiness test as the batch change; on completion it selects the
			// current product through FastLoadShowRoom, in 2D or in 3D depending on
			// ShareMethods.is3D.
			if (dontDownloadList.Count == 0 && waitingLoadList.Count == 0 && loadingList.Count == 0  && callbackList.Count == 0){
				ShareMethods.shareMethods.isBeginLoadSuDa = false;
                CSencesController.Instance.fnQuickCopyShowroomLoadComplete();
                if (!ShareMethods.is3D){
					FastLoadShowRoom.current.CurrentChoose2DProduct();
				} else {
					FastLoadShowRoom.current.CurrentChoose3DProduct();
				}
                // 去除loading界面
                CUserInterface.fnSetLoading("0");
				ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
			}
		}
		// 检测3d是否存在配置组合
		if (DownloadAndCreateAssect.downloadAndCreateAssect != null 
		    && DownloadAndCreateAssect.downloadAndCreateAssect.isCreat3DZuHe
		    && dontDownloadList.Count == 0 && waitingLoadList.Count == 0 && loadingList.Count == 0  
		    && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Count == 0 
		    && callbackList.Count == 0
		){
			// 去除loading界面
			CUserInterface.fnSetLoading("0");

			// Uses the 3D loading boxes only, not the 2D ones, as part of its completion test.
			DownloadAndCreateAssect.downloadAndCreateAssect.isCreat3DZuHe = false;
			ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
		}

		// During a texture quality change with all lists empty, downloadEndTimer counts ticks. The
		// flag clears as soon as waitingSetTexGObjs is empty. If objects are still waiting when
		// the count passes 50, the list is cleared and the counter reset to 0, so the flag clears
		// on the next tick. Example: at count 51 with objects left, the list is emptied.
		if (CHouse3D.cHouse3D != null && CHouse3D.cHouse3D.changeTextureQuality
		    && dontDownloadList.Count == 0 && waitingLoadList.Count == 0 && loadingList.Count == 0 && callbackList.Count == 0){
			downloadEndTimer ++ ;
            if (CHouse3D.cHouse3D.waitingSetTexGObjs.Count == 0) {
				CHouse3D.cHouse3D.changeTextureQuality = false;
				// 去除loading界面
				CUserInterface.fnSetLoading("0");
            } else if (downloadEndTimer > 50){
                downloadEndTimer = 0;
                CHouse3D.cHouse3D.waitingSetTexGObjs.Clear();
            }
        }
	}
	/// <summary>
	/// Tick counter for the texture-quality wait above; it is reset only when it passes 50.
	/// </summary>
	private int downloadEndTimer;
	// 执行到指定链接的回调函数
	void callbackFun(Dictionary<string, object> userInfoDic) {
		bool isEndCallBack = false;
		if (userInfoDic != null && !isCancelGo3D){
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("callbackFun 1");

			Dictionary<string, int> dToS = userInfoDic["DownloadStatus"] as Dictionary<string, int>;
			string urlStr = userInfoDic["UrlStr"] as string;
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("callbackFun url = " + urlStr);

			// 如果相同链接的 有完成判定标志位 这次不执行回调
			bool isOtherWillUseCallBack = false;
			// The flag ends up true only when this entry's own URL has status 2 and the entry's
			// isDisplay is true; failures of other URLs in the same request leave it false.
			// Entries without an isDisplay key (downloadModelAssetCallBackTo,
			// downloadPanoramaAsset, downloadCustomTestureAsset2, downloadLinMoTestureAsset) never
			// set it. The "isCallBack" key is skipped because it is the once-only flag, not a URL.
			foreach (string url in dToS.Keys)
			{
				if (url == "isCallBack"){
					continue;
				}
				if (dToS[url] == 2 && userInfoDic.ContainsKey("isDisplay")) {
					object tGO = userInfoDic ["isDisplay"];
					bool isDisplay = bool.Parse (tGO.ToString ());
					if (isDisplay) {
						if (url == urlStr) {
							isOtherWillUseCallBack = true;
							continue;
						}
					}
				}
			}
			
			if (userInfoDic.ContainsKey("FunctionType")){
				string functionType = userInfoDic["FunctionType"] as string;
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage("callbackFun functionType = " + functionType);

				switch (functionType) {
				case "downLoadProductDtoAsset":
					// The cast yields null if the stored delegate is of another type, and then no
					// callback is made for this entry.
					downLoadProductDtoAssetCallback callback = userInfoDic["DownloadCallBack"] as downLoadProductDtoAssetCallback;

					if (callback != null){
						if (userInfoDic.ContainsKey("ProDto") && userInfoDic.ContainsKey("RoomProDto") && userInfoDic.ContainsKey("WaitingGUID") 
						    && !isOtherWillUseCallBack){
							
							ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downLoadProductDtoAsset end downLoadProductDtoAsset");

							Products proDto = userInfoDic["ProDto"] as Products;
							RoomProductDto roomProDto = userInfoDic["RoomProDto"] as RoomProductDto;
							string waitingGUID = userInfoDic["WaitingGUID"] as string;
							callback(proDto, roomProDto, false, waitingGUID);
							if (AIRoomManager.current.beginLoadAIRoom && proDto != null){
								// During an AI room load, each successful product advances the
								// room's downloaded count.
								AIRoomManager.current.setDownloadedProNum(proDto.ID);
							}
							isEndCallBack = true;
							// Progress is counted by the room product's gUID when there is one,
							// otherwise by the product ID.
							if (roomProDto != null){
								ShowLoadProgress(roomProDto.gUID);
							} else {
								ShowLoadProgress(proDto.ID);
							}
						} else {
							// Failure path: passes whatever ProDto and WaitingGUID exist, with
							// isError true and no room product.
							string waitingGUID = null;
							Products proDto = null;
							if (userInfoDic.ContainsKey("WaitingGUID")) {
								waitingGUID = userInfoDic["WaitingGUID"] as string;
							}
							if (userInfoDic.ContainsKey("ProDto")) {
								proDto = userInfoDic["ProDto"] as Products;
							}
							callback(proDto, null, true, waitingGUID);
						}
					}
					break;

				case "downloadTestureAsset2":
					DownLoadTextureCallBack callback2 = userInfoDic["DownloadCallBack"] as DownLoadTextureCallBack;
					if (callback2 != null){
						// Stays true unless the texture is found in textureAssetDic. If the
						// texture is cached but isDisplay is false, no delegate call happens at
						// all.
						bool noDealCallback = true;
						if (userInfoDic.ContainsKey("ProDto") && userInfoDic.ContainsKey("TextureGObj")
						    && userInfoDic.ContainsKey("isDisplay")
						    && !isOtherWillUseCallBack
						    ){

							ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downloadTestureAsset2 end downloadTestureAsset2");

							
							Products proDto = userInfoDic["ProDto"] as Products;
							GameObject texGobj = userInfoDic["TextureGObj"] as GameObject;

							// 如果从本地加载不报错则执行回调
							if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr)){
								bool isDisplay = true;
								if (userInfoDic.ContainsKey("isDisplay")) {
									object tGO = userInfoDic ["isDisplay"];
									isDisplay = bool.Parse (tGO.ToString ());
								}
								if (isDisplay){
									callback2(ShareMethods.shareMethods.textureAssetDic[urlStr], texGobj, proDto, urlStr);	
									isEndCallBack = true;
								}
								noDealCallback = false;
							}

							if (texGobj != null){
								// Progress for textures is counted by the target object's name.
								ShowLoadProgress(texGobj.name);
							}
						}

						// Missing keys, a failed own URL, or a texture not in the cache all lead
						// to a call with a null texture but with the stored object, product and
						// URL.
						if (noDealCallback){
							Products proDto = null;
							if (userInfoDic.ContainsKey("ProDto")){
								proDto = userInfoDic["ProDto"] as Products;
							}
							GameObject texGobj = null;
							if (userInfoDic.ContainsKey("TextureGObj")){
								texGobj = userInfoDic["TextureGObj"] as GameObject;
							}
							callback2(null, texGobj, proDto, urlStr);	
						}
					}
					break;

				case "downloadLinMoTestureAsset":
					DownLoadTextureCallBack callback3 = userInfoDic["DownloadCallBack"] as DownLoadTextureCallBack;
					if (callback3 != null){
						if (userInfoDic.ContainsKey("TextureGObj") 
						    && ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr)
						    && !isOtherWillUseCallBack
						    ){
							GameObject obj = userInfoDic ["TextureGObj"] as GameObject;
							// The product argument is always null for this type.
							callback3(ShareMethods.shareMethods.textureAssetDic[urlStr], obj, null, urlStr);
						} else {
							callback3(null, null, null, urlStr);	
						}
					}
					break;
				case "downloadModelAssetCallBackTo":
					DownLoadModelCallBackTo callback4 = userInfoDic["DownloadCallBack"] as DownLoadModelCallBackTo;
					if (callback4 != null){
						if (userInfoDic.ContainsKey("ProDto") && userInfoDic.ContainsKey("FurData") && userInfoDic.ContainsKey("FurInfo3D")
						    && ShareMethods.shareMethods.loaderObjectDic.ContainsKey(urlStr)
						    && !isOtherWillUseCallBack
						    ){

							ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downloadModelAssetCallBackTo end downloadModelAssetCallBackTo");

							ProductModels proDto = userInfoDic["ProDto"] as ProductModels;
							FurnitureData furData = userInfoDic["FurData"] as FurnitureData;
							FurnitureInfo3D furInfo3D = userInfoDic["FurInfo3D"] as FurnitureInfo3D;
							// The cached asset is instantiated anew for each callback, so repeated
							// requests for one model each get their own object.
							UnityEngine.Object assetFurnitureNormal = ShareMethods.shareMethods.loaderObjectDic[urlStr];
							GameObject furnitureObj = GameObject.Instantiate(assetFurnitureNormal) as GameObject;
							ShareMethods.setModeTag(furnitureObj);
							// furLocation.x becomes world x and furLocation.y becomes world z, at
							// height 0.
							furnitureObj.transform.position = new Vector3(furData.furLocation.x, 
							                                              0f, furData.furLocation.y);
							// For example, GUID "abc" gives the name "abc_3D".
							furnitureObj.name = furData.GUID + "_3D";
							bool isMiniVersion = false;
							if (furInfo3D != null && furInfo3D.dtoParms != null) {
								isMiniVersion = furInfo3D.dtoParms.isMiniVersion;
							}
							ShareMethods.ModificationObjCollider(furnitureObj, isMiniVersion);
							callback4(proDto, furnitureObj, furData, furInfo3D, proDto);
							isEndCallBack = true;
						} else {
							// Failure path: all five arguments are null.
							callback4(null, null, null, null, null);
						}
					}
					break;
				case "downloadPanoramaAsset":
					DownLoadPanoramaCallBack callback5 = userInfoDic["DownloadCallBack"] as DownLoadPanoramaCallBack;
					if (callback5 != null){
						if (userInfoDic.ContainsKey("PanoramaGObj") && ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr)
						    && !isOtherWillUseCallBack
						    ){

							ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downloadPanoramaAsset end downloadPanoramaAsset");

							GameObject panoObj = userInfoDic["PanoramaGObj"] as GameObject;
							callback5(ShareMethods.shareMethods.textureAssetDic[urlStr], panoObj);	
						} else {
							callback5(null, null);	
						}
					}
					break;
				case "downloadCustomTestureAsset2":
					DownLoadCustomTextureCallBack callback6 = userInfoDic["DownloadCallBack"] as DownLoadCustomTextureCallBack;
						
					if (callback6 != null){
						ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downloadCustomTestureAsset2 end downloadCustomTestureAsset2");

						if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr) 
						    && userInfoDic.ContainsKey("CustomGObj")
						    && !isOtherWillUseCallBack
						    ){
							GameObject customTextureGObj = userInfoDic["CustomGObj"] as GameObject;
							callback6(ShareMethods.shareMethods.textureAssetDic[urlStr], customTextureGObj);	
						} else {
							callback6(null, null);
						}
					}
					break;
				case "DownloadGuiZaoNiSuCai":
					DownloadGuiZaoNiSuCaiCallBack callback7 = userInfoDic["DownloadCallBack"] as DownloadGuiZaoNiSuCaiCallBack;
						
					if (callback7 != null){
						if (userInfoDic.ContainsKey("SubTex") && userInfoDic.ContainsKey("SubObj")
						    && !isOtherWillUseCallBack
						    ){

							ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownloadGuiZaoNiSuCai end DownloadGuiZaoNiSuCai");

							GameObject texObj = userInfoDic["SubObj"] as GameObject;
							RoomProductSubTexture texInfo = userInfoDic["SubTex"] as RoomProductSubTexture;
							// ProDto is read without ContainsKey; DownloadGuiZaoNiSuCai adds it to
							// every entry it builds.
							Products proLocal = userInfoDic["ProDto"] as Products;
							callback7(proLocal, texObj, texInfo);

						} else {
							callback7(null, null, null);
						}
					}
					break;
				}
			}
		}

		// 提前调用 避免完成后的发送方法有所偏差
		if (isEndCallBack && DrawRoomScript.drawRoomScript != null 
		    && ShareMethods.shareMethods != null && DownloadAndCreateAssect.downloadAndCreateAssect != null 
		    && !DrawRoomScript.drawRoomScript.load2DOrGo3DScene
		    && !AIRoomManager.current.beginLoadAIRoom
		    && !ShareMethods.shareMethods.isBeginLoadSuDa
		    && !DownloadAndCreateAssect.downloadAndCreateAssect.isCreat3DZuHe
		    ){
			// A single successful callback refreshes the batch texture button only when no bulk
			// load is running; the bulk loads refresh it themselves when FixedUpdate sees them
			// finish.
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("callbackFun SetBatchChangeTexturesBtnStatus ");
			ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("callbackFun end");
	}

	/// <summary>
	/// Entry point for every queued request. url is what gets loaded (a remote address or a local
	/// file path), while userInfoDic["UrlStr"] is the cache and duplicate key. The first request
	/// for a key is queued and the key is recorded in ShareMethods.downloadedURL until the end
	/// callback removes it. Later requests for that key are parked in dontDownloadList when
	/// isAddDontDownload is true, and dropped otherwise.
	/// </summary>
	public void addDownloadURL (string url, Dictionary<string, object> userInfoDic, bool isAddDontDownload){
		ShareMethods.shareMethods.AddLogStrMessage("addDownloadURL start");

		if (!isCancelGo3D){
			// 已经附加下载过的不允许加入下载队列 避免同一个模型下载 解包路径 因异步操作崩溃

			string urlStr = userInfoDic["UrlStr"] as string;
			if (!ShareMethods.downloadedURL.Contains(urlStr)){
				ShareMethods.downloadedURL.Add(urlStr);
				Dictionary<string, object> dicNew = new Dictionary<string, object>();
				dicNew.Add ("URLStr", url);
				dicNew.Add ("UserInfo", userInfoDic);
				dicNew.Add ("ErrorNum", "0");
				waitingLoadList.Add(dicNew);
			} else {
				if (isAddDontDownload){
					// 添加到队列   目的在于对应模型索引的正确连接 能够关联对应的展示方法
					Dictionary<string, object> dicNew = new Dictionary<string, object>();
					dicNew.Add ("URLStr", url);
					dicNew.Add ("UserInfo", userInfoDic);
					// Parked wrappers get no ErrorNum, since they are never started.
					dontDownloadList.Add(dicNew);
				}
			}
		}

		ShareMethods.shareMethods.AddLogStrMessage("addDownloadURL end");
	}

	// 回调之前检测链接status
	private void checkProductDownloadEnd(Dictionary<string, object> userInfoDic){
		if (userInfoDic != null){
			Dictionary<string, int> dToS = userInfoDic["DownloadStatus"] as Dictionary<string, int>;
			string realURLStr = userInfoDic["UrlStr"] as string;
			bool finishStatus = true;
			foreach (string url in dToS.Keys)
			{
				if (url == "isCallBack"){
					continue;
				}
				if (dToS[url] == 0){
					bool isCheckURLStatus = true;
					if (userInfoDic.ContainsKey("AllFileDisplayStatus")){
						Dictionary<string, bool> curAllFileDisplayDic = userInfoDic["AllFileDisplayStatus"] as Dictionary<string, bool>;
						if (curAllFileDisplayDic.ContainsKey(url)){
							isCheckURLStatus = curAllFileDisplayDic[url];
						}
					}
					if (isCheckURLStatus){
						finishStatus = false;
					}
				}
			}

			// The finished request's own parked entry is removed from dontDownloadList, matched by
			// reference to this user-info dictionary and only the first match, so FixedUpdate
			// stops re-evaluating it.
			if (finishStatus && dontDownloadList.Count > 0){
				List<Dictionary<string, object>> dontDownloadListCopy = new List<Dictionary<string, object>>(dontDownloadList);
				foreach (Dictionary<string, object> curDic in dontDownloadListCopy) {
					Dictionary<string, object> curUserInfoDic = curDic["UserInfo"] as Dictionary<string, object>;
					if (curUserInfoDic == userInfoDic){
						dontDownloadList.Remove(curDic);
						break;
					}
				} 
			}
			
			// All per-URL entries of one request share one status dictionary, so they share
			// isCallBack. The first entry to find the set finished flips it to 0 and queues the
			// callback; later checks see 0 and queue nothing. Requests built without this key skip
			// the guard and queue on every finished check.
			if (dToS.ContainsKey("isCallBack")){
				if (dToS["isCallBack"] == 1 && finishStatus){
					dToS["isCallBack"] = 0;
				} else {
					finishStatus = false;	
				}
			}
			if (finishStatus && userInfoDic.ContainsKey("FunctionType")){
				ShareMethods.shareMethods.AddLogStrMessage("downLoadProductDtoAsset end");

				string functionType = userInfoDic["FunctionType"] as string;
				// Only types whose delegate has the matching type are queued; any other
				// FunctionType, such as downloadButtonImageUrl, ends here.
				switch (functionType) {
				case "downLoadProductDtoAsset":
					DownloadManage.downLoadProductDtoAssetCallback callback = userInfoDic["DownloadCallBack"] as DownloadManage.downLoadProductDtoAssetCallback;
					if (callback != null){
						callbackList.Add(userInfoDic);
					}
					break;

				case "downloadTestureAsset2":
				case "downloadLinMoTestureAsset":
					DownloadManage.DownLoadTextureCallBack callback2 = userInfoDic["DownloadCallBack"] as DownloadManage.DownLoadTextureCallBack;
					if (callback2 != null){
						callbackList.Add(userInfoDic);	
					}
					break;
				case "downloadModelAssetCallBackTo":
					DownLoadModelCallBackTo callback4 = userInfoDic["DownloadCallBack"] as DownLoadModelCallBackTo;
					if (callback4 != null){
						callbackList.Add(userInfoDic);
					}
					break;
				case "downloadPanoramaAsset":
					DownloadManage.DownLoadPanoramaCallBack callback5 = userInfoDic["DownloadCallBack"] as DownloadManage.DownLoadPanoramaCallBack;
					if (callback5 != null){
						callbackList.Add(userInfoDic);
					}
					break;
				case "downloadCustomTestureAsset2":
					DownloadManage.DownLoadCustomTextureCallBack callback6 = userInfoDic["DownloadCallBack"] as DownloadManage.DownLoadCustomTextureCallBack;
					if (callback6 != null){
						callbackList.Add(userInfoDic);
					}
					break;
				case "DownloadGuiZaoNiSuCai":
					DownloadManage.DownloadGuiZaoNiSuCaiCallBack callback7 = userInfoDic["DownloadCallBack"] as DownloadManage.DownloadGuiZaoNiSuCaiCallBack;
					if (callback7 != null){
						callbackList.Add(userInfoDic);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Gathers every file the product's model at countindex needs and marks each as cached (1) or
	/// pending (0) in one status dictionary. If anything is pending, each URL is queued with its
	/// own user-info, and all of them share that dictionary. If nothing is pending, the callback
	/// runs at once, synchronously, with isError false.
	/// </summary>
	public void downLoadProductDtoAsset(Products proDto, int countindex, downLoadProductDtoAssetCallback mCallBack, RoomProductDto roomProDto, string waitingGUID) {
		// 如果缩略图仍然不存在 修改为请求像素缩略图
		ShareMethods.shareMethods.checkProFileURLInUsedPro(proDto, countindex);

		Dictionary<string, bool> dicAllFileDisplayStatus = new Dictionary<string, bool>();
		Dictionary<string, int> dExample = new Dictionary<string, int>();
		List<string> urlList = new List<string>();

		string realURLStr = string.Empty;

		List<string> _3DDownloadURL = new List<string>();
		if (proDto.ModelList != null && proDto.ModelList.Count > 0)
		{
			// PlanformUrl is added only if it is longer than 5 characters, not yet in
			// textureAssetDic, and the category is not marked isOnlyCreateIn3D; its expected size
			// is 0, so any local copy is accepted.
			if (!string.IsNullOrEmpty(proDto.ModelList[countindex].PlanformUrl) && proDto.ModelList[countindex].PlanformUrl.Length > 5 
			    && !ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.ModelList[countindex].PlanformUrl)
			    && !ShareMethods.shareMethods.isOnlyCreateIn3D(proDto.CategoryID)
			    ){
				if (!urlList.Contains(proDto.ModelList[countindex].PlanformUrl)){
					urlList.Add(proDto.ModelList[countindex].PlanformUrl);	
					dExample.Add(proDto.ModelList[countindex].PlanformUrl, 0);
				}
				_3DDownloadURL.Add(proDto.ModelList[countindex].PlanformUrl);
			}

			// The U3DFileUrl keeps its expected size from U3DFileResourceSize and becomes
			// realURLStr, the only URL typed "1".
			if (proDto.ModelList[countindex].U3DFileUrl != null && proDto.ModelList[countindex].U3DFileUrl != string.Empty && proDto.ModelList[countindex].U3DFileUrl.Length > 5){
				if (!urlList.Contains(proDto.ModelList[countindex].U3DFileUrl)){
					urlList.Add(proDto.ModelList[countindex].U3DFileUrl);
					dExample.Add(proDto.ModelList[countindex].U3DFileUrl, proDto.ModelList[countindex].U3DFileResourceSize);	
				}

				realURLStr = proDto.ModelList[countindex].U3DFileUrl;

				if (proDto.ModelList[countindex].ModelMakeUPList != null && proDto.ModelList[countindex].ModelMakeUPList.Count > 0){
					foreach (ProductModelTextures modelTextures in proDto.ModelList[countindex].ModelMakeUPList)
					{
						_3DDownloadURL.Add(modelTextures.ImageU3DUrl);
						if (!urlList.Contains(modelTextures.ImageU3DUrl)){
							urlList.Add(modelTextures.ImageU3DUrl);
							dExample.Add(modelTextures.ImageU3DUrl, modelTextures.ImageU3DFileResourceSize);
						}
						if(modelTextures.ImageU3DUrl == modelTextures.smallImageU3DUrl) {
							dicAllFileDisplayStatus.Add(modelTextures.ImageU3DUrl, true);
						} else {
							dicAllFileDisplayStatus.Add(modelTextures.ImageU3DUrl, true);
						}
					}
				}
			}
		}
		
		if (proDto.FloorTexturedownloadURL != null && proDto.FloorTexturedownloadURL.Length > 5){
			if (!urlList.Contains(proDto.FloorTexturedownloadURL)){
				urlList.Add(proDto.FloorTexturedownloadURL);
				dExample.Add(proDto.FloorTexturedownloadURL, proDto.FloorTextureResourceSize);
			}
			_3DDownloadURL.Add(proDto.FloorTexturedownloadURL);
		}

		// The room product's texture URL is added when CheckRoomProductIsPinHua accepts the room
		// product; its expected size is 0.
		if (roomProDto != null && ShareMethods.shareMethods.CheckRoomProductIsPinHua (roomProDto)) {
			if (!urlList.Contains(roomProDto.ProductDtoTextureURL)){
				urlList.Add(roomProDto.ProductDtoTextureURL);
				dExample.Add(roomProDto.ProductDtoTextureURL, 0);
			}
			_3DDownloadURL.Add(roomProDto.ProductDtoTextureURL);
		}
		
		bool isDownFile = false;
		// 统计当前物件的下载链接数组
		Dictionary<string, int> dicProductFileNum = new Dictionary<string, int>();
		// Starts at 1, which lets the request fire its callback once; see checkProductDownloadEnd.
		dicProductFileNum.Add("isCallBack", 1);
		
		Dictionary<string, string> dicImageUrlTypeInThisProduct = new Dictionary<string, string>();
		// Each URL gets status 1 if it is already in loaderObjectDic or textureAssetDic, otherwise
		// status 0 and isDownFile is set. realURLStr is typed "1" and every other URL "2"; each
		// other URL in urlList was also added to _3DDownloadURL, so each one gets a type.
		foreach(string urlStr in urlList)
		{
			if (urlStr != null && urlStr.Length > 0){
				if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(urlStr) || ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr)){
					if (!dicProductFileNum.ContainsKey(urlStr)){
						dicProductFileNum.Add(urlStr, 1);
					}
				} else {
					isDownFile = true;
					if (!dicProductFileNum.ContainsKey(urlStr)){
						dicProductFileNum.Add(urlStr, 0);
					}
				}

				if (realURLStr != string.Empty && urlStr == realURLStr){
					if (!dicImageUrlTypeInThisProduct.ContainsKey(urlStr)){
						dicImageUrlTypeInThisProduct.Add(urlStr, "1");
					}
					continue;
				} else {
					if (_3DDownloadURL != null && _3DDownloadURL.Count > 0 && _3DDownloadURL.Contains(urlStr) && !dicImageUrlTypeInThisProduct.ContainsKey(urlStr)){
						dicImageUrlTypeInThisProduct.Add(urlStr, "2");
					}
				}
			}
		}

        if (isDownFile){
			// When anything is pending, every URL, including the cached ones, is handed to
			// addDownloadURL with its own user-info sharing dicProductFileNum and
			// dicAllFileDisplayStatus.
			foreach(string urlStr in urlList)
			{
				if (urlStr != null && urlStr.Length > 0){

					string replaceURLPath = ShareMethods.ReturnChoosePath(urlStr, proDto.ID);
					FileInfo t = new FileInfo(replaceURLPath.Replace ("file://", string.Empty));
					string wwwLoaderURL = null;
					long wwwLocalLength = 0;
					// A local copy is used when it exists and either the expected size is 0 or its
					// length matches that size. Example: expected 2048 with a 1024-byte file loads
					// the remote URL; expected 0 with the same file loads the local path.
					if (t.Exists){
						wwwLocalLength = t.Length;
						if (dExample[urlStr] > 0 && t.Length != dExample[urlStr]){
							wwwLoaderURL = urlStr;
						} else {
							wwwLoaderURL = replaceURLPath;
						}
					} else {
						wwwLoaderURL = urlStr;
					}
					
					Dictionary<string, object> dicNew = new Dictionary<string, object>();
					dicNew.Add ("UrlType", dicImageUrlTypeInThisProduct[urlStr]);
					dicNew.Add ("DownloadStatus", dicProductFileNum);
					dicNew.Add ("AllFileDisplayStatus", dicAllFileDisplayStatus);
					dicNew.Add ("DownloadCallBack", mCallBack);
					dicNew.Add ("UrlStr", urlStr);
					dicNew.Add ("ProDto", proDto);
					dicNew.Add ("RoomProDto", roomProDto);
					dicNew.Add ("WaitingGUID", waitingGUID);
					dicNew.Add ("FunctionType", "downLoadProductDtoAsset");
					dicNew.Add ("ResourceSize", dExample[urlStr]);
                    if (dicAllFileDisplayStatus.ContainsKey (urlStr)) {
						dicNew.Add ("isDisplay", dicAllFileDisplayStatus [urlStr]);
					} else {
						dicNew.Add ("isDisplay", true);
					}
                    ShareMethods.shareMethods.AddLogStrMessage("proDto = " + proDto.ID + " downLoadProductDtoAsset wwwLoaderURL= " + wwwLoaderURL + " localResourceSize = " + wwwLocalLength + " resourceSize = " + dExample[urlStr]);
                    // With isAddDontDownload true, a URL already being fetched for another request
                    // is parked and resolved from that request's outcome.
                    addDownloadURL(wwwLoaderURL, dicNew, true);
                }
            }
        }else{
			mCallBack(proDto, roomProDto, false, waitingGUID);
		}
	}

	/// <summary>
	/// Follows the same pattern as downLoadProductDtoAsset for every texture of every model, plus
	/// changeImageURL. The small image and small wrapper URLs are flagged false in
	/// AllFileDisplayStatus, so leaving them pending does not hold the request back. Image, wrapper
	/// and changeImageURL are flagged true. Every URL is typed "2".
	/// </summary>
	public void DownloadGuiZaoNiSuCai (Products proDto, string changeImageURL, DownloadGuiZaoNiSuCaiCallBack mCallBack
	                                   , GameObject obj, RoomProductSubTexture subTex, bool isChangedTex)
	{
		Dictionary<string, bool> dicAllFileDisplayStatus = new Dictionary<string, bool>();
		Dictionary<string, int> dExample = new Dictionary<string, int>();
		List<string> urlList = new List<string>();
		
		if (proDto != null && proDto.ModelList != null && proDto.ModelList.Count > 0)
		{
			foreach (ProductModels pModel in proDto.ModelList)
			{
				// Each model's ModelMakeUPList is iterated without a null check, so it must be set
				// here.
				foreach (ProductModelTextures pTextures in pModel.ModelMakeUPList){
					if (pTextures.NormalU3DUrl != null && pTextures.NormalU3DUrl.Length > 5
					    && !urlList.Contains(pTextures.NormalU3DUrl)) {
						urlList.Add (pTextures.NormalU3DUrl);
						dExample.Add (pTextures.NormalU3DUrl, pTextures.NormalU3DFileSizeByte);
					}
					
					if (!urlList.Contains(pTextures.ImageTextureUrl)){
						urlList.Add(pTextures.ImageTextureUrl);
						dExample.Add(pTextures.ImageTextureUrl, pTextures.ImageTextureFileSizeByte);
					}

					if (!urlList.Contains(pTextures.SmallImageTextureUrl)){
						urlList.Add(pTextures.SmallImageTextureUrl);
						dExample.Add(pTextures.SmallImageTextureUrl, pTextures.SmallImageTextureFileSizeByte);
					}

					if (!urlList.Contains(pTextures.WrapperUrl)){
						urlList.Add(pTextures.WrapperUrl);
						dExample.Add(pTextures.WrapperUrl, pTextures.WrapperFileSizeByte);
					}

					if (!urlList.Contains(pTextures.SmallWrapperUrl)){
						urlList.Add(pTextures.SmallWrapperUrl);
						dExample.Add(pTextures.SmallWrapperUrl, pTextures.SmallWrapperFileSizeByte);
					}

					if (!dicAllFileDisplayStatus.ContainsKey(pTextures.ImageTextureUrl)) {
						dicAllFileDisplayStatus.Add(pTextures.ImageTextureUrl, true);
					}

					if (!dicAllFileDisplayStatus.ContainsKey(pTextures.SmallImageTextureUrl)) {
						dicAllFileDisplayStatus.Add(pTextures.SmallImageTextureUrl, false);
					}

					if (!dicAllFileDisplayStatus.ContainsKey(pTextures.WrapperUrl)) {
						dicAllFileDisplayStatus.Add(pTextures.WrapperUrl, true);
					}

					if (!dicAllFileDisplayStatus.ContainsKey(pTextures.SmallWrapperUrl)) {
						dicAllFileDisplayStatus.Add(pTextures.SmallWrapperUrl, false);
					}
				}
			}
		}

		// changeImageURL has an expected size of 0, so any local copy of it is accepted.
		if (changeImageURL != null){
			if (!urlList.Contains (changeImageURL)) {
				urlList.Add (changeImageURL);
				dExample.Add (changeImageURL, 0);
			}
		}

		if (changeImageURL != null){
			if (!dicAllFileDisplayStatus.ContainsKey(changeImageURL)){
				dicAllFileDisplayStatus.Add (changeImageURL, true);	
			}
		}
		
		bool isDownFile = false;
		// 统计当前物件的下载链接数组
		Dictionary<string, int> dicProductFileNum = new Dictionary<string, int>();
		dicProductFileNum.Add("isCallBack", 1);
		
		Dictionary<string, string> dicImageUrlTypeInThisProduct = new Dictionary<string, string>();

		foreach(string urlStr in urlList)
		{
			if (urlStr != null && urlStr.Length > 0){
				if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(urlStr) || ShareMethods.shareMethods.textureAssetDic.ContainsKey(urlStr)){
					if (!dicProductFileNum.ContainsKey(urlStr)){
						dicProductFileNum.Add(urlStr, 1);
					}
				} else {
					isDownFile = true;
					if (!dicProductFileNum.ContainsKey(urlStr)){
						dicProductFileNum.Add(urlStr, 0);
					}
				}
				if (!dicImageUrlTypeInThisProduct.ContainsKey(urlStr)){
					dicImageUrlTypeInThisProduct.Add(urlStr, "2");
				}
			}
		}
		
		if (isDownFile){
			foreach(string urlStr in urlList)
			{
				if (urlStr != null && urlStr.Length > 0){

					string replaceURLPath = null;
					// For a changed texture, the local path is built without a product id and
					// redirected to the Others folder, with a different rewrite in the macOS
					// editor.
					if (isChangedTex && urlStr == changeImageURL){
						// 防止领取的素材没解压完 导入完成显示半透明
						replaceURLPath = ShareMethods.ReturnChoosePath(urlStr, null);
						if (Application.platform == RuntimePlatform.OSXEditor){
							replaceURLPath = replaceURLPath.Replace("AssetBundles/", "AssetBundles/Others/");
						} else {
							replaceURLPath = replaceURLPath.Replace("/APP/Furnitures/", "/APP/Others/");
						}
					} else {
						replaceURLPath = ShareMethods.ReturnChoosePath(urlStr, proDto.ID);
					}
					FileInfo t = new FileInfo(replaceURLPath.Replace ("file://", string.Empty));
					string wwwLoaderURL = null;
					long wwwLocalLength = 0;
					if (t.Exists){
						wwwLocalLength = t.Length;
						if (dExample[urlStr] > 0 && t.Length != dExample[urlStr]){		
							if (urlStr.Contains("var/mobile")){
								wwwLoaderURL = "file://" + urlStr;
							} else {
								wwwLoaderURL = urlStr;
							}
						} else {
							wwwLoaderURL = replaceURLPath;
						}
					} else {
						if (urlStr.Contains("var/mobile")){
							wwwLoaderURL = "file://" + urlStr;
						} else {
							wwwLoaderURL = urlStr;
						}
					}
					
					Dictionary<string, object> dicNew = new Dictionary<string, object>();
					dicNew.Add ("UrlType", dicImageUrlTypeInThisProduct[urlStr]);
					dicNew.Add ("DownloadStatus", dicProductFileNum);
					dicNew.Add ("AllFileDisplayStatus", dicAllFileDisplayStatus);
					dicNew.Add ("DownloadCallBack", mCallBack);
					dicNew.Add ("UrlStr", urlStr);
					dicNew.Add ("localURLStr", replaceURLPath);
					dicNew.Add ("ProDto", proDto);
					dicNew.Add ("SubTex", subTex);
					dicNew.Add ("SubObj", obj);
					dicNew.Add ("FunctionType", "DownloadGuiZaoNiSuCai");
					dicNew.Add ("ResourceSize", dExample[urlStr]);
					if (dicAllFileDisplayStatus.ContainsKey (urlStr)) {
						dicNew.Add ("isDisplay", dicAllFileDisplayStatus [urlStr]);
					} else {
						dicNew.Add ("isDisplay", true);
					}
                    addDownloadURL(wwwLoaderURL, dicNew, true);					
				}
			}
		}else{
			// Everything is cached, so the callback runs at once with the stored object and
			// sub-texture.
			mCallBack(proDto, obj, subTex);
		}
	}

    /// <summary>
    /// Queues one texture URL, plus NormalU3DUrl when that is longer than 5 characters; both share
    /// one status dictionary that has no isCallBack key. A url of 5 characters or fewer returns
    /// with no callback. If nothing needs downloading, the callback runs at once with the cached
    /// texture.
    /// </summary>
    public void downloadTestureAsset2 (string url, int resourceSize, string smallUrl, int smallUrlResourceSize
	                                   , string NormalU3DUrl, int NormalU3DFileSizeByte
	                                   , DownLoadTextureCallBack mCallBack, GameObject obj, Products proLocal)
	{
		if (url == null || url.Length <= 5) {
			return;
		}
		ShareMethods.shareMethods.AddLogStrMessage("downloadTestureAsset2 = " + url);

		List<string> urlList = new List<string> ();
		urlList.Add (url);

		if (NormalU3DUrl != null && NormalU3DUrl.Length > 5) {
			urlList.Add(NormalU3DUrl);	
		}
        
		// Registers the product's floor texture URL in its _3DUsedPro record; usedProDto stays
		// null when no record exists for the product id.
		if (proLocal != null && !string.IsNullOrEmpty(proLocal.ID)) {
			ShareMethods.shareMethods.checkProFileURLInUsedPro(proLocal, 0);

			UsedProDto usedProDto = null;
			if (ShareMethods.shareMethods._3DUsedPro.ContainsKey(proLocal.ID)) {
				usedProDto = ShareMethods.shareMethods._3DUsedPro[proLocal.ID];
			}
			if (proLocal.FloorTexturedownloadURL != null && proLocal.FloorTexturedownloadURL.Length > 5) {
				ShareMethods.shareMethods.addFileURLToUsedProDto(usedProDto, proLocal.FloorTexturedownloadURL);
			}
		}
		bool isDownFile = false;
		Dictionary<string, int> dicImageFileNum = new Dictionary<string, int> ();
		Dictionary<string, string> dicImageUrlTypeInThisProduct = new Dictionary<string, string> ();
		Dictionary<string, bool> dicIsDisplay = new Dictionary<string, bool> ();
		Dictionary<string, int> dicCurrentFileResourceSize = new Dictionary<string, int>();
		if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(url) || ShareMethods.shareMethods.textureAssetDic.ContainsKey(url)){
			dicImageFileNum.Add(url, 1);
		} else {
			isDownFile = true;
			dicImageFileNum.Add(url, 0);
		}
		dicCurrentFileResourceSize.Add(url, resourceSize);

		if (NormalU3DUrl != null && NormalU3DUrl.Length > 5) {
			if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(NormalU3DUrl) || ShareMethods.shareMethods.textureAssetDic.ContainsKey(NormalU3DUrl)){
				dicImageFileNum.Add(NormalU3DUrl, 1);
			} else {
				isDownFile = true;
				dicImageFileNum.Add(NormalU3DUrl, 0);
			}
			dicCurrentFileResourceSize.Add(NormalU3DUrl, NormalU3DFileSizeByte);
			dicImageUrlTypeInThisProduct.Add(NormalU3DUrl, "2");
		}

		dicImageUrlTypeInThisProduct.Add(url, "2");

		// url is flagged as displayed only when smallUrl is null; otherwise AllFileDisplayStatus
		// stays empty and every pending URL holds the request back. In both cases each entry gets
		// isDisplay true.
		if (smallUrl == null){
			dicIsDisplay.Add(url, true);	
		}

		if (isDownFile) {
			foreach (string urlStr in urlList) {
				string replaceURLPath = string.Empty;
				if (proLocal == null) {
					replaceURLPath = ShareMethods.ReturnChoosePath (urlStr, string.Empty);
				} else {
					replaceURLPath = ShareMethods.ReturnChoosePath (urlStr, proLocal.ID);
				}
				// Expected sizes are logged for .unity3d files only.
				if (urlStr.ToLower().Contains(".unity3d")){
					ShareMethods.shareMethods.AddLogStrMessage ("downloadTestureAsset2 resourceSize = " + dicCurrentFileResourceSize [urlStr]);
				}
				FileInfo t = new FileInfo (replaceURLPath.Replace ("file://", string.Empty));
				string wwwLoaderURL = null;
				if (t.Exists) {
					if (t.Exists){
						// The local copy is used unless its length differs from a positive
						// expected size.
						if (dicCurrentFileResourceSize[urlStr] > 0 && t.Length != dicCurrentFileResourceSize[urlStr]) {
							if (urlStr.ToLower().Contains(".unity3d")){
								ShareMethods.shareMethods.AddLogStrMessage ("downloadTestureAsset2 error size t.Length = " + t.Length);
							}
							wwwLoaderURL = urlStr;
						} else {
							wwwLoaderURL = replaceURLPath;
						}
					} else {
						wwwLoaderURL = urlStr;
					}
				} else {
					if (urlStr.Contains("var/mobile")){
						wwwLoaderURL = "file://" + urlStr;
					} else {
						wwwLoaderURL = urlStr;
					}
				}
				
				Dictionary<string, object> dicNew = new Dictionary<string, object> ();
				dicNew.Add ("UrlType", dicImageUrlTypeInThisProduct [urlStr]);
				dicNew.Add ("DownloadStatus", dicImageFileNum);
				dicNew.Add ("AllFileDisplayStatus", dicIsDisplay);
				dicNew.Add ("DownloadCallBack", mCallBack);
				dicNew.Add ("UrlStr", urlStr);
				dicNew.Add ("ProDto", proLocal);
				dicNew.Add ("TextureGObj", obj);
				dicNew.Add ("FunctionType", "downloadTestureAsset2");
								dicNew.Add ("ResourceSize", dicCurrentFileResourceSize[urlStr]);
				if (dicIsDisplay.ContainsKey(urlStr)) {
					dicNew.Add("isDisplay", dicIsDisplay [urlStr]);
						
				} else {
					dicNew.Add("isDisplay", true);
				}
				addDownloadURL (wwwLoaderURL, dicNew, true);
            }
		} else if (mCallBack != null) {
			// Reads url from textureAssetDic only, so the already-cached case requires the texture
			// to be there.
			mCallBack(ShareMethods.shareMethods.textureAssetDic[url], obj, proLocal, url);	
		}
	}

	/// <summary>
	/// Loads one model bundle. If it is not cached, it is queued, and callbackFun creates the
	/// instance in the same way when the download ends. If it is cached, an instance is created,
	/// placed and named here at once.
	/// </summary>
	public void downloadModelAssetCallBackTo(ProductModels proDto, DownLoadModelCallBackTo mCallBack, FurnitureData furData, FurnitureInfo3D furInfo3D)
	{
		string url = proDto.U3DFileUrl;
		if (url == null || url.Length <= 5) {
			return;
		}
		ShareMethods.shareMethods.AddLogStrMessage("downloadModelAssetCallBackTo = " + url);

		bool isDownFile = false;
		
		Dictionary<string, int> dicImageFileNum = new Dictionary<string, int>();
		Dictionary<string, string> dicImageUrlTypeInThisProduct = new Dictionary<string, string>();
		if(ShareMethods.shareMethods.loaderObjectDic.ContainsKey(url) || ShareMethods.shareMethods.textureAssetDic.ContainsKey(url)){
			dicImageFileNum.Add(url, 1);
		} else {
			isDownFile = true;
			dicImageFileNum.Add(url, 0);
		}
		dicImageUrlTypeInThisProduct.Add(url, "1");


		if (isDownFile){
			// The local path is keyed by furInfo3D.dtoParms.ID, so furInfo3D and its dtoParms must
			// be set whenever a download is needed.
			string replaceURLPath = ShareMethods.ReturnChoosePath(proDto.U3DFileUrl, furInfo3D.dtoParms.ID);
			string wwwLoaderURL = string.Empty;
			FileInfo t = new FileInfo(replaceURLPath.Replace ("file://", string.Empty));
			if (t.Exists){
				if (proDto.U3DFileResourceSize > 0 && t.Length != proDto.U3DFileResourceSize){
					wwwLoaderURL = url;
				} else {
					wwwLoaderURL = replaceURLPath;
				}
			} else {
				wwwLoaderURL = url;
			}
			
			Dictionary<string, object> dicNew = new Dictionary<string, object>();
			dicNew.Add ("UrlType", dicImageUrlTypeInThisProduct[url]);
			dicNew.Add ("DownloadStatus", dicImageFileNum);
			dicNew.Add ("DownloadCallBack", mCallBack);
			dicNew.Add ("UrlStr", url);
			dicNew.Add ("ProDto", proDto);
			dicNew.Add ("FurData", furData);
			dicNew.Add ("FurInfo3D", furInfo3D);
			dicNew.Add ("FunctionType", "downloadModelAssetCallBackTo");
			dicNew.Add ("ResourceSize", proDto.U3DFileResourceSize);
			addDownloadURL(wwwLoaderURL, dicNew, true);
		} else {
			
			UnityEngine.Object assetObject = ShareMethods.shareMethods.loaderObjectDic[url];
			//模型初始化出场位置正交相机得通过位置矫正模型位置
			GameObject furnitureObj = GameObject.Instantiate(assetObject) as GameObject;
			ShareMethods.setModeTag(furnitureObj);
			// Same placement, naming and collider setup as the downloadModelAssetCallBackTo case
			// in callbackFun, so both paths produce alike objects.
			furnitureObj.transform.position = new Vector3(furData.furLocation.x, 0f, furData.furLocation.y);
			furnitureObj.name = furData.GUID + "_3D";
			bool isMiniVersion = false;
			if (furInfo3D != null && furInfo3D.dtoParms != null) {
				isMiniVersion = furInfo3D.dtoParms.isMiniVersion;	
			}
			ShareMethods.ModificationObjCollider(furnitureObj, isMiniVersion);
			
			if (mCallBack != null) {
				mCallBack(proDto, furnitureObj, furData, furInfo3D, proDto);
			}
		}
	}
	
	/// <summary>
	/// Always queues with status 0, whatever the caches hold; the local panorama stored under
	/// FangAnID is used whenever that file exists, with no size check.
	/// </summary>
	public void downloadPanoramaAsset (string url, DownLoadPanoramaCallBack mCallBack, GameObject obj, string FangAnID)
	{
		ShareMethods.shareMethods.AddLogStrMessage("downloadPanoramaAsset = " + url);
		
		Dictionary<string, int> dicImageFileNum = new Dictionary<string, int>();
		Dictionary<string, string> dicImageUrlTypeInThisProduct = new Dictionary<string, string>();
		
		dicImageFileNum.Add(url, 0);
		dicImageUrlTypeInThisProduct.Add(url, "2");

		string replaceURLPath = ShareMethods.ReturnPanoramaChoosePath(url, FangAnID);
		string wwwLoaderURL = string.Empty;
		FileInfo t = new FileInfo (replaceURLPath.Replace ("file://", string.Empty));
		if (t.Exists) {
			wwwLoaderURL = replaceURLPath;
		} else {
			wwwLoaderURL = url;
		}
		
		Dictionary<string, object> dicNew = new Dictionary<string, object>();
		dicNew.Add ("UrlType", dicImageUrlTypeInThisProduct[url]);
		dicNew.Add ("DownloadStatus", dicImageFileNum);
		dicNew.Add ("DownloadCallBack", mCallBack);
		dicNew.Add ("UrlStr", url);
		dicNew.Add ("FangAnID", FangAnID);
		dicNew.Add ("PanoramaGObj", obj);
		dicNew.Add ("FunctionType", "downloadPanoramaAsset");
		dicNew.Add ("ResourceSize", 0);
		
		addDownloadURL(wwwLoaderURL, dicNew, true);
	}

	/// <summary>
	/// Custom images are checked only in textureAssetDic. A local file is preferred; when it is
	/// missing, an http or https URL is fetched remotely, and any other URL is still loaded from
	/// the local path.
	/// </summary>
	public void downloadCustomTestureAsset2 (string url, DownLoadCustomTextureCallBack mCallBack, GameObject obj){
		ShareMethods.shareMethods.AddLogStrMessage("downloadCustomTestureAsset2 = " + url);
		if (url == null) {
			return;
		}
		bool isDownFile = false;
		
		Dictionary<string, int> dicImageFileNum = new Dictionary<string, int>();
		Dictionary<string, string> dicImageUrlTypeInThisProduct = new Dictionary<string, string>();
		
		if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(url)){
			dicImageFileNum.Add(url, 1);
		} else {
			isDownFile = true;
			dicImageFileNum.Add(url, 0);
		}
		dicImageUrlTypeInThisProduct.Add(url, "2");
		
		if (isDownFile){
			string replaceURLPath = ShareMethods.ReturnChoosePath(url, string.Empty);
			// Custom images are stored under /CustomerImages/ rather than the /Furnitures/ folder
			// that ReturnChoosePath gives.
			replaceURLPath = replaceURLPath.Replace("/Furnitures/", "/CustomerImages/");
			string wwwLoaderURL = string.Empty;
			FileInfo t = new FileInfo (replaceURLPath.Replace ("file://", string.Empty));
			if (t.Exists) {
				wwwLoaderURL = replaceURLPath;
			} else if (url.ToLower ().StartsWith ("http")) {
				wwwLoaderURL = url;
			} else {
				wwwLoaderURL = replaceURLPath;
			}
			
			Dictionary<string, object> dicNew = new Dictionary<string, object>();
			dicNew.Add ("UrlType", dicImageUrlTypeInThisProduct[url]);
			dicNew.Add ("DownloadStatus", dicImageFileNum);
			dicNew.Add ("DownloadCallBack", mCallBack);
			dicNew.Add ("UrlStr", url);
			dicNew.Add ("CustomGObj", obj);
			dicNew.Add ("FunctionType", "downloadCustomTestureAsset2");
			dicNew.Add ("ResourceSize", 0);
			addDownloadURL(wwwLoaderURL, dicNew, true);
            
		} else {
			mCallBack(ShareMethods.shareMethods.textureAssetDic[url], obj);
		}
	}
	
	/// <summary>
	/// Queues url as given, with no local-file lookup; if it is already cached, the callback runs
	/// at once with a null product.
	/// </summary>
	public void downloadLinMoTestureAsset (string url, DownLoadTextureCallBack mCallBack, GameObject obj){
		if (url == null || url.Length <= 5) {
			return;
		}
		ShareMethods.shareMethods.AddLogStrMessage("downloadLinMoTestureAsset = " + url);
		
		bool isDownFile = false;

		Dictionary<string, int> dicImageFileNum = new Dictionary<string, int>();
		Dictionary<string, string> dicImageUrlTypeInThisProduct = new Dictionary<string, string>();
		
		if(ShareMethods.shareMethods.loaderObjectDic.ContainsKey(url)|| ShareMethods.shareMethods.textureAssetDic.ContainsKey(url)){
			dicImageFileNum.Add(url, 1);
		} else {
			isDownFile = true;
			dicImageFileNum.Add(url, 0);
		}
		dicImageUrlTypeInThisProduct.Add(url, "2");

		
		if (isDownFile) {
			
			Dictionary<string, object> dicNew = new Dictionary<string, object>();
			dicNew.Add ("UrlType", dicImageUrlTypeInThisProduct[url]);
			dicNew.Add ("DownloadStatus", dicImageFileNum);
			dicNew.Add ("DownloadCallBack", mCallBack);
			dicNew.Add ("UrlStr", url);
			dicNew.Add ("ProDto", null);
			dicNew.Add ("TextureGObj", obj);
			dicNew.Add ("FunctionType", "downloadLinMoTestureAsset");
			dicNew.Add ("ResourceSize", 0);
			addDownloadURL(url, dicNew, true);
		} else if (mCallBack != null) {
			mCallBack(ShareMethods.shareMethods.textureAssetDic[url], obj, null, url);	
		}
	}

	/// <summary>
	/// Fetches the file only when no local copy exists, with no status dictionary or callback.
	/// isAddDontDownload is false, so a request for a URL already being fetched is dropped. For
	/// these entries, myDownloadByDownloadDicEndCallBack only does its cleanup.
	/// </summary>
	public void downloadButtonImageUrl (string urlStr, Products proLocal){
		if (urlStr == null || urlStr.Length <= 5) {
			return;
		}
		if (proLocal == null){
			return;
		}
		string replaceURLPath = ShareMethods.ReturnChoosePath(urlStr, proLocal.ID);
		FileInfo t = new FileInfo (replaceURLPath.Replace ("file://", string.Empty));
		if (!t.Exists){
			ShareMethods.shareMethods.AddLogStrMessage("downloadButtonImageUrl = " + urlStr + " proLocal = " + proLocal.ID);
			
			Dictionary<string, object> dicNew = new Dictionary<string, object>();
			dicNew.Add ("UrlStr", urlStr);
			dicNew.Add ("ProDto", proLocal);
			dicNew.Add ("FunctionType", "downloadButtonImageUrl");
			dicNew.Add ("ResourceSize", 0);
			addDownloadURL(urlStr, dicNew, false);
		}
	}

	//清除场景时删除正在加载的url
	public void clearSceneDeleteWaitingLoad(){
            // Stops every coroutine started by this component, which includes each download
            // FixedUpdate started, then empties all four lists and destroys the loading boxes.
            ShareMethods.shareMethods.AddLogStrMessage("clearSceneDeleteWaitingLoad begin");
            StopAllCoroutines();
        waitingLoadList.Clear();
		dontDownloadList.Clear();
		destroyLoadingBoxGObj();

		callbackList.Clear();
		loadingList.Clear();
		
		ShareMethods.shareMethods.AddLogStrMessage("clearSceneDeleteWaitingLoad end");
	}

	/// <summary>
	/// Destroys each non-null placeholder in DownloadAndCreateAssect's 2D and 3D loading-box
	/// dictionaries, then clears both; used by the scene-load completion in FixedUpdate and by
	/// clearSceneDeleteWaitingLoad.
	/// </summary>
	private void destroyLoadingBoxGObj(){
		ShareMethods.shareMethods.AddLogStrMessage("clearSceneDeleteWaitingLoad _2DLoadingBoxDic");
		if (DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic != null && DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Keys.Count > 0){
			foreach (string key in DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Keys){
				GameObject _2DLoadingBoxGObj = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic[key];
				if (_2DLoadingBoxGObj != null){
					// Destroy takes effect after the current update loop, so the dictionary is
					// cleared while the objects may still exist for the rest of this frame.
					Destroy(_2DLoadingBoxGObj);
				}
			}
			DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Clear();
		}

		ShareMethods.shareMethods.AddLogStrMessage("clearSceneDeleteWaitingLoad _3DLoadingBoxDic");
		if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic != null && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Keys.Count > 0){	
			foreach (string key in DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Keys){
				GameObject _3DLoadingBoxGObj = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[key];
				if (_3DLoadingBoxGObj != null){
					Destroy(_3DLoadingBoxGObj);
				}
			}
			DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Clear();
		}
		ShareMethods.shareMethods.AddLogStrMessage("destroyLoadingBoxGObj end");
	}
}
