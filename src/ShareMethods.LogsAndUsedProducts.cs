/*
 * Groups logging, layout snapshots, light and sun lookups, and cleanup of product resources. Text
 * log lines go to logStrList, capped at 21 lines, unless diagnosis mode is on; in that mode every
 * message becomes a LogInfoObject in logInfoList instead. writeLogStrToTxt and
 * exceptionWriteAllLog append to a GUID-named file, and writeLogStrToTxt also serializes
 * currentProgramData to a temporary file. Products are reference-counted in _3DUsedPro:
 * createProToUsed must run before checkProFileURLInUsedPro can record a product's download URLs.
 * Once a product's usedNum drops to 0, clearAll3DDontUsedPro removes those URLs from
 * textureAssetDic, loaderObjectDic and downloadedURL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using UnityEngine;
using Newtonsoft.Json;

public partial class ShareMethods : MonoBehaviour {

	// 设置户型上2D点的显隐，如果户型图上的房间为空，点击左侧房间则将点全部显示
	public static void showOrHidden2DRoomPoint(bool isShow) {
		shareMethods.AddDiagnosisLogStrMessage("showOrHidden2DRoomPoint");
		// Only points that are non-null and not marked deleted (DeleteStatus 1) are visited; each
		// one's GameObject is passed to setPointSelectedStatus with false.
		foreach (RoomPointDto roomPointItem in currentProgramData.PointList) {
			if (roomPointItem != null && roomPointItem.DeleteStatus != 1) {
				GameObject pointGObj = GetPointGObj(roomPointItem);
				DrawHouseImage.current.setPointSelectedStatus(pointGObj, false);
			}
		}
	}

    /// <summary>
    /// 判断套装按钮显示隐藏逻辑
    /// </summary>
    public static void CheckZuHeBtnShowOrHidden()
    {
        shareMethods.AddLogStrMessage("CheckZuHeBtnShowOrHidden begin");
        bool showTaoZSortSet = true;
        // This early test counts every entry, deleted ones included; the loop below recounts only
        // the live entries.
        if (ShareMethods.currentProgramData.RoomProductDtoList.Count <= 1) //家居摆放总数量<=1,就隐藏套装按钮
        {
            showTaoZSortSet = false;
        }
        else
        {
            // The category list is fetched once, before the loop, and holds IDs as strings.
            List<string> cateGoryWallIdList = CSencesController.Instance.fnGetCategoryIDsByProperties("墙壁");
            int allProductNum = 0;  //家居摆放总数量
            int noWallProductNum = 0; //非墙壁、墙饰、开关类摆放数量
            foreach (RoomProductDto productOne in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (productOne.DeleteStatus != 1)
                {
                    allProductNum++;
                    // categoryID + string.Empty turns the numeric ID into text so it can be
                    // matched against the string list from fnGetCategoryIDsByProperties.
                    if (cateGoryWallIdList.Contains(productOne.categoryID + string.Empty)
                        || productOne.categoryID == 3305
                        || productOne.categoryID == 7333
                        || productOne.categoryID == 10110
                        || productOne.categoryID == 7396)
                    {//如果是墙壁、墙饰类，开关，则不计数
                        continue;
                    }
                    else
                    {
                        noWallProductNum++;
                    }
                }
            }
            // Example: three live products, two of them matching the wall list or the fixed IDs,
            // give allProductNum 3 and noWallProductNum 1, so the button is hidden. With two
            // non-matching products it would be shown.
            if (allProductNum <= 1 || noWallProductNum <= 1)//总数量<=1或非墙壁、墙饰、开关类数量<=1就隐藏套装按钮
                showTaoZSortSet = false;
        }
        CSencesController.Instance.fnSetZuHeBtnShowOrHidden(showTaoZSortSet);
        shareMethods.AddLogStrMessage("CheckZuHeBtnShowOrHidden end");
    }

	// 写入所有的户型数据
	public void writeCurHouseLayoutData() {
		shareMethods.AddDiagnosisLogStrMessage("writeCurHouseLayoutData");
        if (ShareMethods.currentProgramData != null) {
            // Only raises the isWriteData flag, and only when a program is loaded; this method
            // writes nothing itself.
            isWriteData = true;
        }
	}
	// 写入所有的户型数据
	public IEnumerator writeCurHouseLayoutDataJsonStr() {
		shareMethods.AddDiagnosisLogStrMessage("writeCurHouseLayoutDataJsonStr");
		// The drawing engine's string form is copied into the program data first, so the JSON
		// below includes the current drawing.
		ShareMethods.currentProgramData.GaiaHouseSolutionDataString = AccurateDrawCreateGObj.current.drawingEnginee.ToString();
		string jsonvalue = JsonConvert.SerializeObject(ShareMethods.currentProgramData);
		// The serialized string is yielded as the coroutine's value, which puts off the file write
		// until the coroutine is resumed.
		yield return jsonvalue;
		// The default path is under persistentDataPath; Android and Windows each replace it with
		// their own temporary.txt location.
		string path = Application.persistentDataPath + "/APP" +"/temporary.txt";
		if(ShareMethods.curDeviceType  == MyDeviceType.Android){
			path = CSencesController.strAndroidPath + "temporary.txt";
		}
		if(ShareMethods.curDeviceType == MyDeviceType.Windows){
			path = ZFTools.GetTemporaryTxtPath();
		}
		// Nothing is written while the solution library is open or a facsimile is in progress.
		if(!ShareMethods.isOpenSolutionLibrary && !DrawRoomScript.drawRoomScript.facsimileStart ){
			CreateU3dLogFile(path,jsonvalue, 0);
		}
	}

	/// <summary>
	/// 删除本地的日志文件
	/// </summary>
	public void DeleteLogFile(){
		shareMethods.AddDiagnosisLogStrMessage("DeleteLogFile");
		string newPath = Application.persistentDataPath + "/APP"+ "/U3DOperationLog.txt";
		FileInfo fileInfo = new FileInfo(newPath);
		// A missing log file is simply skipped.
		if (fileInfo.Exists){
			fileInfo.Delete();
		}
	}

	// 设置诊断相关属性
	public void SetDiagnosis(bool isOpen, string folderName){
		shareMethods.AddDiagnosisLogStrMessage("SetDiagnosis");
		// isOpenDiagnosisLog decides whether AddLogStrMessage feeds logInfoList or logStrList; the
		// folder name is used by getWriteLogFilePath.
		isOpenDiagnosisLog = isOpen;
		diagnosisFolderName = folderName;
	}

	// 添加日志字符串信息
	public void AddLogStrMessage(string messageStr, bool callDebugLogMessage = false) {
        try {
            if (callDebugLogMessage) {
                // Frame 0 is this method, so frame 1 is the caller whose name is sent with the
                // message. Any failure here is reported through the same debug channel rather than
                // thrown.
                MethodBase targetMethod = (new System.Diagnostics.StackTrace()).GetFrame(1).GetMethod();
                string callFunction = targetMethod.Name;
                CUserInterface.callDebugLogMessage(callFunction, messageStr);
            }
        } catch (Exception e) {
            CUserInterface.callDebugLogMessage("AddLogStrMessage", e.Message);
        }

		if (isSaveLog) {
			if (isOpenDiagnosisLog) {
				AddDiagnosisLogStrMessage(messageStr);
			} else {
                string curLogInfo = messageStr + " \r\n";
                // This keeps a rolling buffer: when the count is already 21, the oldest line is
                // dropped before adding, so the list grows from 0 and then stays at 21 lines.
                if (logStrList.Count > 20 && !isOpenDiagnosisLog) {
                    logStrList.RemoveAt(0);
                }

                logStrList.Add(curLogInfo);
            }
		}
	}

	/// <summary>
    /// 添加诊断日志开始Function
	/// </summary>
	/// <param name="CallingJson">Calling Json.</param>
	/// <param name="CallingParams">Calling Params.</param>
	/// <param name="TargetFunName">Target Fun Name.</param>
	/// <param name="TargetOS">Target OS.</param>
	public void AddDiagnosisBeginLog(string CallingJson,
									string CallingParams,
									string TargetFunName,
									string TargetOS){
		// A begin record stores the calling time and leaves CompletedTime at DateTime.MinValue, so
		// it can be told apart from the matching end record.
		bool isOpenLog = isOpenDiagnosisLog;
		if(isOpenLog){
			string callingFileName = string.Empty;
			string callingFuncName = string.Empty;
			// Skipping one frame makes frame 0 the caller of this method. The file name is only
			// present when debug symbols exist; otherwise it stays empty.
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(1,true);
			if (stackTrace != null) {
				System.Diagnostics.StackFrame oneStackFrame = stackTrace.GetFrame(0);
				if(oneStackFrame != null){
					if (oneStackFrame.GetFileName()!=null) {
						callingFileName = oneStackFrame.GetFileName().ToString();
					}

					if (oneStackFrame.GetMethod()!=null) {
						callingFuncName = oneStackFrame.GetMethod().ToString();
					}
				}
			}
			AddDiagnosisLogStrMessage(callingFileName, 
			                          callingFuncName,
			                          GetCurOSName(), 
			                          DateTime.Now,
									  CallingJson,
			                          CallingParams,
									  TargetFunName,
			                          TargetOS,
			                          string.Empty,
			                          string.Empty,
			                          true,
			                          string.Empty,
			                          string.Empty,
			                          DateTime.MinValue);
		}

	}


	/// <summary>
	/// 添加诊断日志结束Function
	/// </summary>
	/// <param name="CallingJson">Calling Json.</param>
	/// <param name="CallingParams">Calling Params.</param>
	/// <param name="TargetFunName">Target Fun Name.</param>
	/// <param name="TargetOS">Target OS.</param>
	/// <param name="OutputJson">Output Json.</param>
	/// <param name="OutputParams">Output Params.</param>
	/// <param name="IsSuccess">If set to <c>true</c> is success.</param>
	/// <param name="ErrorMessage">Error Message.</param>
	/// <param name="ErrorType">Error Type.</param> 
	public void AddDiagnosisEndLog( string CallingJson,
									string CallingParams,
									string TargetFunName,
									string TargetOS,
									string OutputJson,
									string OutputParams,
									bool IsSuccess,
									string ErrorMessage,
									string ErrorType){
		bool isOpenLog = isOpenDiagnosisLog;
		if(isOpenLog){
			string callingFileName = string.Empty;
			string callingFuncName = string.Empty;
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(1,true);
			if (stackTrace != null) {
				System.Diagnostics.StackFrame oneStackFrame = stackTrace.GetFrame(0);
				if(oneStackFrame != null){
					if (oneStackFrame.GetFileName()!=null) {
						callingFileName = oneStackFrame.GetFileName().ToString();
					}

					if (oneStackFrame.GetMethod()!=null) {
						callingFuncName = oneStackFrame.GetMethod().ToString();
					}
				}
			}
			// An end record mirrors the begin record: CallingTime is DateTime.MinValue and
			// CompletedTime is now.
			AddDiagnosisLogStrMessage(callingFileName, 
			                          callingFuncName,
			                          GetCurOSName(), 
			                          DateTime.MinValue,
									  CallingJson,
			                          CallingParams, 
			                          TargetFunName,
			                          TargetOS,
			                          OutputJson,
			                          OutputParams,
			                          IsSuccess,
			                          ErrorMessage,
			                          ErrorType,
									  DateTime.Now);
		}

	}

	public void AddDiagnosisLogStrMessage(string messageStr, bool callDebugLogMessage = false) {
		// Everything below, including the debug forwarding, happens only in diagnosis mode.
		if (isOpenDiagnosisLog) {
            try {
                if (callDebugLogMessage) {
                    MethodBase targetMethod = (new System.Diagnostics.StackTrace()).GetFrame(1).GetMethod();
                    string callFunction = targetMethod.Name;
                    // Calls coming from AddLogStrMessage are not forwarded to the debug channel
                    // here.
                    if (!callFunction.Contains("AddLogStrMessage"))
                        CUserInterface.callDebugLogMessage(callFunction, messageStr);
                }
            } catch (Exception e) {
                CUserInterface.callDebugLogMessage("AddDiagnosisLogStrMessage", e.Message);
            }

            string callingFileName = string.Empty;
			string callingFuncName = string.Empty;
			// The recorded caller is the direct caller. For messages routed through
			// AddLogStrMessage, that is AddLogStrMessage itself rather than the original code.
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(1,true);
			if (stackTrace != null) {
				System.Diagnostics.StackFrame oneStackFrame = stackTrace.GetFrame(0);
				if(oneStackFrame != null){
					if (oneStackFrame.GetFileName()!=null) {
						callingFileName = oneStackFrame.GetFileName().ToString();
					}

					if (oneStackFrame.GetMethod()!=null) {
						callingFuncName = oneStackFrame.GetMethod().ToString();
					}
				}
			}

			LogInfoObject localLogInfo = new LogInfoObject();
			localLogInfo.CallingFileName = callingFileName;
			localLogInfo.CallingFuncName = callingFuncName;
			localLogInfo.CallingOS = GetCurOSName();
			localLogInfo.CallingTime = DateTime.Now;
			localLogInfo.CallingJson = messageStr;
			localLogInfo.CallingParams = string.Empty;
			localLogInfo.TargetFunName = string.Empty;
			localLogInfo.TargetOS = string.Empty;
			localLogInfo.OutputJson = string.Empty;
			localLogInfo.OutputParams = string.Empty;
			localLogInfo.IsSuccess = true;
			localLogInfo.ErrorMessage = string.Empty;
			localLogInfo.ErrorType = string.Empty;
			// CallingTime and CompletedTime are both set to now, marking a single-point message
			// rather than a begin/end pair.
			localLogInfo.CompletedTime = DateTime.Now;
			// The list is created on first use here.
			if(logInfoList == null){
				logInfoList = new List<LogInfoObject>();
			}
			logInfoList.Add(localLogInfo);
		}
	}

	/// <summary>
	/// 添加诊断日志信息
	/// </summary>
	public void AddDiagnosisLogStrMessage(string CallingFileName,
	                                      string CallingFuncName,
	                                      string CallingOS,
	                                      DateTime CallingTime,
	                                      string CallingJson,
	                                      string CallingParams,
	                                      string TargetFunName,
	                                      string TargetOS,
	                                      string OutputJson,
	                                      string OutputParams,
	                                      bool IsSuccess,
	                                      string ErrorMessage,
	                                      string ErrorType,
	                                      DateTime CompletedTime){
		bool isOpenLog = isOpenDiagnosisLog;
		if(isOpenLog){
			LogInfoObject localLogInfo = new LogInfoObject();
			localLogInfo.CallingFileName = CallingFileName;
			localLogInfo.CallingFuncName = CallingFuncName;
			localLogInfo.CallingOS = CallingOS;
			localLogInfo.CallingTime = CallingTime;
			localLogInfo.CallingJson = CallingJson;
			localLogInfo.CallingParams = CallingParams;
			localLogInfo.TargetFunName = TargetFunName;
			localLogInfo.TargetOS = TargetOS;
			localLogInfo.OutputJson = OutputJson;
			localLogInfo.OutputParams = OutputParams;
			localLogInfo.IsSuccess = IsSuccess;
			localLogInfo.ErrorMessage = ErrorMessage;
			localLogInfo.ErrorType = ErrorType;
			localLogInfo.CompletedTime = CompletedTime;
			// The list must already exist: unlike the single-message overload, this one does not
			// create it.
			logInfoList.Add(localLogInfo);
		}
	}
	
	/// <summary>
	/// 添加内存信息日志
	/// </summary>
	public void AddCurMemoryLogStrMessage() {
		shareMethods.AddDiagnosisLogStrMessage("AddCurMemoryLogStrMessage");
		if (isSaveLog) {
			// fnGetMemoryToIOS is called before useMemoryInPadValue is read into the line.
			CUserInterface.fnGetMemoryToIOS();

			string logstr =  "---------------Cur Memory = " +   ShareMethods.useMemoryInPadValue +
				"M timer = " + DateTime.Now.ToString() + " \r\n";
			if(isOpenDiagnosisLog){
				AddDiagnosisLogStrMessage(logstr);
			}else{
                // Unlike AddLogStrMessage, this branch adds without trimming, so memory lines can
                // push logStrList past 21 entries.
                logStrList.Add(logstr);
            }
		}
	}

	// 指定获取当前日志文件的全程路径
	public  string getWriteLogFilePath() {
		shareMethods.AddDiagnosisLogStrMessage("getWriteLogFilePath");
		// The GUID file name is kept in the field, so later calls return the same file until
		// writeLogStrToTxt rotates it.
		if (string.IsNullOrEmpty(diagnosisFileName)) {
			diagnosisFileName =  System.Guid.NewGuid().ToString() + ".txt";
		}
		
		if (string.IsNullOrEmpty(diagnosisFolderName)) {
			diagnosisFolderName = "LogFile";
		}

		// With no folder set, the path is, for example, persistentDataPath +
		// "/APP/LogFile/<guid>.txt".
		string newPath = Application.persistentDataPath + "/APP"+ "/" + diagnosisFolderName + "/" + diagnosisFileName;
		return newPath;
	}


    // 写日志 log
    private IEnumerator writeLogStrToTxt(string logStr) {
		shareMethods.AddDiagnosisLogStrMessage("writeLogStrToTxt");

        // isWriteTxtEnd stays false for the whole coroutine, including the frames spent waiting
        // and in clearMyMemory.
        isWriteTxtEnd = false;
        string path = getWriteLogFilePath();
        string[] paths = path.Split(new char[] { '/' });
        // Removing the last '/'-separated segment leaves the folder, e.g.
        // ".../APP/LogFile/abc.txt" gives ".../APP/LogFile/".
        string urls = path.Replace(paths[paths.Length - 1], string.Empty);

        if (!Directory.Exists(urls)) {
            Directory.CreateDirectory(urls);
        }

        FileInfo t = new FileInfo(path);
        long localFileSize = 0;
        if (!t.Exists) {
            StreamWriter sw = t.CreateText();
            sw.WriteLine(logStr);
            sw.Close();
            sw.Dispose();

        } else {
            try {
                StreamWriter sw = t.AppendText();
                // In the append branch the size is read before the new text is written.
                localFileSize = t.Length;
                sw.WriteLine(logStr);
                sw.Close();
                sw.Dispose();
            } catch {
            }
        }
        yield return new WaitForEndOfFrame();

		if (t.Exists) {
			localFileSize = t.Length;
		}
        // Past 10,000,000 bytes a fresh GUID name is assigned, so the next write starts a new file
        // and the old one keeps its content.
        if (localFileSize > 10000000) {
            diagnosisFileName = System.Guid.NewGuid().ToString() + ".txt";
        }

		// The drawing string is refreshed only when the engine exists; otherwise the last stored
		// value is serialized.
		if(AccurateDrawCreateGObj.current != null && AccurateDrawCreateGObj.current.drawingEnginee != null){
			ShareMethods.currentProgramData.GaiaHouseSolutionDataString = AccurateDrawCreateGObj.current.drawingEnginee.ToString();
		}
		string jsonvalue = JsonConvert.SerializeObject(ShareMethods.currentProgramData);
		string temporaryPath = Application.persistentDataPath + "/APP" +"/temporary.txt";
		if(ShareMethods.curDeviceType  == MyDeviceType.Android){
			temporaryPath = CSencesController.strAndroidPath + "temporary.txt";
		}
		if(ShareMethods.curDeviceType == MyDeviceType.Windows){
			temporaryPath = ZFTools.GetTemporaryTxtPath();
		}

		// Same path rules and skip conditions as writeCurHouseLayoutDataJsonStr, plus a null check
		// on DrawRoomScript.drawRoomScript.
		if(!ShareMethods.isOpenSolutionLibrary){
			if (DrawRoomScript.drawRoomScript != null && !DrawRoomScript.drawRoomScript.facsimileStart) {
				CreateU3dLogFile(temporaryPath, jsonvalue,0);
			}
		}
        yield return 0;
		// Memory cleanup finishes before the end flag is set, so isWriteTxtEnd true means both the
		// write and the cleanup are done.
		yield return StartCoroutine( clearMyMemory());
        isWriteTxtEnd = true;
    }


	/// <summary>
	/// 重新写入文本日志
	/// </summary>
	public void exceptionWriteAllLog() {
		shareMethods.AddDiagnosisLogStrMessage("exceptionWriteAllLog");
		isWriteTxtEnd = false;
		// Each buffered line already ends in " \r\n", so joining with an empty separator keeps one
		// entry per line. The buffer is emptied before the write.
		string logStr = string.Join(string.Empty,logStrList.ToArray());
		logStrList.Clear();
		string path = getWriteLogFilePath();
		string[] paths = path.Split(new char[] { '/' });
		string urls = path.Replace(paths[paths.Length - 1], string.Empty);
		
		if (!Directory.Exists(urls)) {
			Directory.CreateDirectory(urls);
		}
		
		StreamWriter sw;
		FileInfo t = new FileInfo(path);
		// Unlike writeLogStrToTxt, this runs synchronously with no size rotation and no
		// program-data snapshot.
		if (!t.Exists) {
			sw = t.CreateText();
			
		} else {
			sw = t.AppendText();
		}
		sw.WriteLine(logStr);
		sw.Close();
		sw.Dispose();

		isWriteTxtEnd = true;

	}

    /// <summary>
    /// 获取指定房间的阳光设置
    /// </summary>
    /// <returns></returns>
    public static SunDto getSunDtoByRoom(string guid) {
		SunDto resultSunDto = null;
		// In HomeMode a single sun setting covers the whole program, and guid is ignored.
		if(DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode){
			resultSunDto = currentProgramData.sunDto;
		}else{
			// A null or empty guid, or no matching live room, returns null.
			if(!string.IsNullOrEmpty(guid)){
				foreach(RoomDto roomItem in ShareMethods.currentProgramData.RoomList){
					if(roomItem != null && roomItem.DeleteStatus != 1 && roomItem.gUID == guid){
						resultSunDto = roomItem.sunDto;
						break;
					}
				}
			}
		}
		return resultSunDto;
	}
	
	/// <summary>
	/// 获取指定名字的灯的dto
	/// </summary>
	/// <returns>The light by name.</returns>
	/// <param name="name">Name.</param>
	public static LightDto getLightByName(RoomDto curRoom,string name) {
		shareMethods.AddDiagnosisLogStrMessage("getLightByName");
		LightDto resultLightDto = null;
		 
		if(DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode){
			foreach (LightDto lightItem in currentProgramData.addLightList) {
				// name is matched against each light's GUID, not a display name.
				if (lightItem.GUID == name) {
					resultLightDto = lightItem;
					break;
				}
			}
		}else{
			if(curRoom != null){
				foreach (LightDto lightItem in curRoom.addLightList) {
					if (lightItem.GUID == name) {
						resultLightDto = lightItem;
						break;
					}
				}
			}
		}
		
		return resultLightDto;
    }
	
	/// <summary>
	/// 获取指定guid的灯的gobj
	/// </summary>
	/// <returns>The light gobj by name.</returns>
	/// <param name="name">Name.</param>
	public static GameObject getLightGObjByname(string name) {
		shareMethods.AddDiagnosisLogStrMessage("getLightGObjByname");
		GameObject resultGObj = null;
		// The loop does not stop at a hit, so with duplicate child names the last matching child
		// is returned.
		for(int i=0;i<GlobalObject.lightsParent.transform.childCount;i++){
			GameObject childItemGObj = GlobalObject.lightsParent.transform.GetChild(i).gameObject;
			if(childItemGObj.name == name){
				resultGObj = childItemGObj;
			}
		}
		return resultGObj;
	}
	
	
	public  static  Vector2 to3DPoint(Vector2 pos) {
		// Returns the input unchanged.
		return pos;
	}

	/// <summary>
	/// 给家具添加URL
	/// </summary>
	/// <param name="usedProDto"></param>
	/// <param name="urlStr"></param>
	public void addFileURLToUsedProDto(UsedProDto usedProDto,string urlStr){
		shareMethods.AddDiagnosisLogStrMessage("addFileURLToUsedProDto");
		if(usedProDto != null){
			if(urlStr != null){
				// Null DTO or null URL does nothing, and each URL is stored once, so repeated
				// calls for the same file are harmless.
				if(!usedProDto.fileURLs.Contains(urlStr)){
					usedProDto.fileURLs.Add(urlStr);
				}
			}
		}
	}


	/// <summary>
	/// 创建直接使用DTO
	/// </summary>
	/// <param name="productID"></param>
	public void createProToUsed(string productID) {
		shareMethods.AddDiagnosisLogStrMessage("createProToUsed");
		UsedProDto  noweObj = null;
		// The first call for an ID creates and registers the entry; later calls reuse it, and
		// every call adds one to usedNum.
		if (shareMethods._3DUsedPro.ContainsKey(productID)) {
            noweObj = shareMethods._3DUsedPro[productID];
		} else {
            noweObj = new UsedProDto();
            shareMethods._3DUsedPro.Add(productID, noweObj);
		}
        noweObj.usedNum++;
        noweObj.productID = productID;
	}

	/// <summary>
	/// 检查urlList
	/// </summary>
	/// <param name="proDto"></param>
	public void  checkProFileURLInUsedPro(Products proDto, int countindex){
		shareMethods.AddLogStrMessage("checkProFileURLInUsedPro productID = " + (proDto != null ? proDto.ID : null));

		// A null product or an empty ID ends the method before any URL is collected.
		if(proDto == null || proDto.ID == null || proDto.ID.Length <= 0){
			shareMethods.AddLogStrMessage("checkProFileURLInUsedPro productID is null");
			return;
		}
		
		UsedProDto  localUsedProDto = null;
		// Without a prior createProToUsed, localUsedProDto stays null and every
		// addFileURLToUsedProDto call below does nothing.
		if (shareMethods._3DUsedPro.ContainsKey(proDto.ID)) {
            localUsedProDto = _3DUsedPro[proDto.ID];
		}
		// Only the model at countindex is used, and its URL must be longer than 5 characters to
		// count as a file address.
		if(proDto.ModelList != null && proDto.ModelList.Count>0
		   && proDto.ModelList[countindex].U3DFileUrl != null && proDto.ModelList[countindex].U3DFileUrl != string.Empty && proDto.ModelList[countindex].U3DFileUrl.Length > 5 ){
			addFileURLToUsedProDto(localUsedProDto,proDto.ModelList[countindex].U3DFileUrl);
			//有材质需要添加到可回收列表
			if (proDto.ModelList[countindex].ModelMakeUPList != null 
			    && proDto.ModelList[countindex].ModelMakeUPList.Count>0) {
				foreach (ProductModelTextures 	proDlist in proDto.ModelList[countindex].ModelMakeUPList) {
					addFileURLToUsedProDto(localUsedProDto,proDlist.ImageU3DUrl);
				}
			}
		}
		shareMethods.AddLogStrMessage("checkProFileURLInUsedPro 11");
		//地板贴图
		if (proDto.FloorTexturedownloadURL != null && proDto.FloorTexturedownloadURL.Length > 5) {
			addFileURLToUsedProDto(localUsedProDto,proDto.FloorTexturedownloadURL);
			
		}
		
		//品画
		if (proDto.proSort == ProduceSortList.defaultPinHua) {//如果产品默认添加到场景中的模型没有添加到场景中

			// The price-option image is recorded only when the product has no models at all.
			if(proDto.ModelList == null || (proDto.ModelList != null && proDto.ModelList.Count == 0)){
				List<ProductPriceOptionDetails> localPriceOptions = CSencesController.Instance.fnGetPinHuaPriceOptions(proDto.ID);

				ProductPriceOptionDetails  defaultPriceOpt = CSencesController.Instance.fnGetPinHuaDefaultPriceOption(localPriceOptions);
				if(defaultPriceOpt != null){
					addFileURLToUsedProDto(localUsedProDto,defaultPriceOpt.ImageU3DUrl);
				}
			}
		}

		shareMethods.AddLogStrMessage("checkProFileURLInUsedPro end");
	}
	
	public void addProToUsed(string proID){
		shareMethods.AddLogStrMessage("addProToUsed proID = " + proID);
		UsedProDto  localUsedProDto = null;
		if (shareMethods._3DUsedPro.ContainsKey(proID)) {
			localUsedProDto = shareMethods._3DUsedPro[proID];
		}
		// Only entries that already exist with usedNum above 0 are bumped, so a count at 0 is not
		// revived here; createProToUsed does that.
		if(localUsedProDto != null && localUsedProDto.usedNum > 0){
			localUsedProDto.usedNum++;
		}

		shareMethods.AddLogStrMessage("addProToUsed end");
	}
	
	public void removeProToUsed(string proID){
		shareMethods.AddLogStrMessage("removeProToUsed proID = " + proID);
		UsedProDto  localUsedProDto = null;
		if (shareMethods._3DUsedPro.ContainsKey(proID)) {
			localUsedProDto = shareMethods._3DUsedPro[proID];
		}
		// Floors at 0: a count of 1 becomes 0 and a further call leaves it at 0. At 0 the entry
		// becomes eligible for clearAll3DDontUsedPro.
		if(localUsedProDto != null && localUsedProDto.usedNum > 0){
			localUsedProDto.usedNum--;
        }
        shareMethods.AddLogStrMessage("removeProToUsed end");
    }

    /// <summary>
    /// 清理2D没有用的产品
    /// </summary>
    public void clearAll2DDontUsedPro() {
		shareMethods.AddDiagnosisLogStrMessage("clearAll2DDontUsedPro");
		//productID and productGuidList
		Dictionary<string,List<string>>  map2DData = new Dictionary<string, List<string>>();
		 
		List<string>  isCheckProIDList = new List<string>();

		foreach( RoomProductDto productItem in currentProgramData.RoomProductDtoList){
			if (productItem.productID != null && productItem.productID != string.Empty 
				&& productItem.productID != "0") {
				bool commitAddCheckPro = true;
				// A productID is dropped for good once any row with that ID has DeleteStatus 0.
				// Example: rows A(deleted), A(0), B(deleted) leave only B in map2DData, because
				// A's first GUID is removed when its live row appears.
				if(productItem.DeleteStatus == 0 || isCheckProIDList.Contains(productItem.productID)){
					commitAddCheckPro =  false;
				}
				if(commitAddCheckPro){  //没有被验证过的，验证
					if(map2DData.ContainsKey(productItem.productID)){
						map2DData[productItem.productID].Add(productItem.gUID);
					}else{
						List<string>  guidList = new List<string>();
						guidList.Add(productItem.gUID);
						map2DData.Add(productItem.productID,guidList);
					}
				}else{  //已经被验证过，则不回收
					if(!isCheckProIDList.Contains(productItem.productID)){
						isCheckProIDList.Add(productItem.productID);
					}
					if(map2DData.ContainsKey(productItem.productID)){
						map2DData.Remove(productItem.productID); 
					}
				}
			}
		}
		
		//清理贴图资源 clearNoUsedTexture  textureAssetDic

		shareMethods.AddDiagnosisLogStrMessage("clearAll2DDontUsedPro 11");
		List<string> productIDList = new List<string>();
		foreach(string productID in map2DData.Keys){
			productIDList.Add(productID);
			List<string> usingProList = map2DData[productID];
			foreach(string guid in usingProList){
				// Each collected GUID's GameObject has its UITexture cleared before being
				// destroyed.
				GameObject curGameObject = GetProductGObj(guid, null);
				if (curGameObject != null) {
					if (curGameObject.GetComponent<UITexture>() != null) {
						curGameObject.GetComponent<UITexture>().mainTexture = null;
					}

					UnityEngine.GameObject.Destroy(curGameObject);
				}
			}
		}

		//清理无用的产品贴图资源
		shareMethods.AddDiagnosisLogStrMessage("clearAll2DDontUsedPro 22");
		// The IDs are passed as one comma-separated string to fetch their overlooking image paths.
		String proIDs = System.String.Join(",", productIDList.ToArray());

		List<string>  proOverlookingPath = CSencesController.Instance.fnGetD3ProductDtoOverlookingImgPathByIDs(proIDs);
		foreach(string localpath in proOverlookingPath) {
			// Each cached texture is dropped from textureAssetDic and downloadedURL, so it would
			// be downloaded again if needed.
			if(textureAssetDic.ContainsKey(localpath)){
				Texture2D destroyTxt = textureAssetDic[localpath];
				textureAssetDic[localpath] = null;
				destroyTxt = null;
				textureAssetDic.Remove(localpath);
                downloadedURL.Remove(localpath);
			}
		}

		map2DData = null;
		isCheckProIDList = null;
	}
	
	/// <summary>
	/// 清理3d里面没有使用的资源
	/// </summary>
	public void clearAll3DDontUsedPro(){
		shareMethods.AddLogStrMessage("clearAll3DDontUsedPro");
		//清除textureAssetDic中没有使用的texture资源
		if(_3DUsedPro != null && _3DUsedPro.Keys.Count > 0 ){
			foreach(string key in _3DUsedPro.Keys){
				UsedProDto localDto = _3DUsedPro[key];
				// Only products with usedNum 0 and at least one recorded URL are cleared; each URL
				// is removed from textureAssetDic and downloadedURL.
				if(localDto.usedNum == 0 && localDto.fileURLs != null && localDto.fileURLs.Count > 0){
					foreach(string  localDownUrl in  localDto.fileURLs){
						if(textureAssetDic.ContainsKey(localDownUrl)){
							Texture2D destroyTxt = textureAssetDic[localDownUrl];
							textureAssetDic[localDownUrl] = null;
							destroyTxt = null;
							textureAssetDic.Remove(localDownUrl);

							downloadedURL.Remove(localDownUrl);
						}
					}
				}
			}
			
			shareMethods.AddLogStrMessage("clearAll3DDontUsedPro 111");

			//清除loaderObjectDic中没有使用的object资源
			foreach(string key in _3DUsedPro.Keys){
				UsedProDto localDto = _3DUsedPro[key];
				if(localDto.usedNum == 0 && localDto.fileURLs != null && localDto.fileURLs.Count > 0){
					foreach(string  localDownUrl in  localDto.fileURLs){
						if(loaderObjectDic.ContainsKey(localDownUrl)){
							UnityEngine.Object destroyTxt = loaderObjectDic[localDownUrl];
							loaderObjectDic[localDownUrl] = null;
							destroyTxt = null;
							loaderObjectDic.Remove(localDownUrl);
							downloadedURL.Remove(localDownUrl);
						}
					}
				}
			}
		}
		shareMethods.AddLogStrMessage("clearAll3DDontUsedPro end");
	}
	
	public void clearAllminiDontUsedTex(List<string> keys,GameObject minimodel,bool isDelete){
		// tempDic maps a texture key to true while it is a candidate for destruction; it is set to
		// false once some live renderer is found using it.
		Dictionary<string,bool> tempDic = new Dictionary<string, bool>();
		shareMethods.AddLogStrMessage("clearAllminiDontUsedTex 11");
		//清除textureAssetDic中没有使用的texture资源


			List<Renderer> temprenderers = new List<Renderer>();
			List<string> miniProTextures = new List<string>();
			foreach(RoomProductDto productItem in currentProgramData.RoomProductDtoList){

				// Only live products that are mini versions are examined.
				if(productItem == null || productItem.DeleteStatus == 1 || !productItem.isMiniVersion){
					
                    continue ;

				}

				foreach(RoomProductMiniModelChangeMat muModelItem in productItem.miniModelChangeMat ){
					if(muModelItem == null || string.IsNullOrEmpty(muModelItem.DiffuseUrl)){
						continue;
					}
					miniProTextures.Add(muModelItem.DiffuseUrl);
				}



				GameObject innerMiniProGObj = GetProduct3DGObj(productItem.gUID);
				if(innerMiniProGObj != null){
					List<Renderer> prorenders = innerMiniProGObj.transform.GetComponentsInChildren<Renderer>().ToList();

					// When deleting the product whose GUID appears in the minimodel name, each
					// material texture is looked up back to its textureAssetDic key. Textures from
					// this product's own mini diffuse URLs are marked for destruction and
					// unassigned from the material.
					if(isDelete && minimodel.name.Contains(productItem.gUID)){
						foreach(Renderer item in prorenders){
							List<Material> matetrials = item.materials.ToList();
							foreach(Material mat  in matetrials ){
								if(mat.mainTexture != null){
									
									// FirstOrDefault gives a null key when no cached texture
									// matches, which the IsNullOrEmpty test below skips.
									string mainTextureKey = shareMethods.textureAssetDic.FirstOrDefault(q => q.Value == mat.mainTexture).Key;
									
									if(!string.IsNullOrEmpty(mainTextureKey)){
										if(!tempDic.Keys.Contains(mainTextureKey)){
											if(miniProTextures.Contains(mainTextureKey)){
												tempDic.Add(mainTextureKey,true);
												mat.mainTexture = null;
                                            }
										}
									}
								}
							}
						}

					}else{
						// Otherwise, for the matching product, each URL in keys that is not among
						// the product's model textures becomes a candidate. The four URL fields
						// gathered below make up that product's list.
						if( minimodel.name.Contains(productItem.gUID) && keys != null){
							List<ProductModelTextures> ProAllmodels = CSencesController.Instance.fnGetProAllModelTextures(productItem.productID);
							List<string> ProAllModelTextrues = new List<string>();
							
							foreach(ProductModelTextures productModelTextures in  ProAllmodels){

								if(!string.IsNullOrEmpty(productModelTextures.ImageU3DUrl) && !ProAllModelTextrues.Contains(productModelTextures.ImageU3DUrl)){
									ProAllModelTextrues.Add(productModelTextures.ImageU3DUrl);

								}
								if(!string.IsNullOrEmpty(productModelTextures.ImageTextureUrl) && !ProAllModelTextrues.Contains(productModelTextures.ImageTextureUrl)){
									ProAllModelTextrues.Add(productModelTextures.ImageTextureUrl);
								}
								if(!string.IsNullOrEmpty(productModelTextures.SmallImageTextureUrl) && !ProAllModelTextrues.Contains(productModelTextures.SmallImageTextureUrl)){
									ProAllModelTextrues.Add(productModelTextures.SmallImageTextureUrl);
								}
								if(!string.IsNullOrEmpty(productModelTextures.smallImageU3DUrl) && !ProAllModelTextrues.Contains(productModelTextures.smallImageU3DUrl)){
									ProAllModelTextrues.Add(productModelTextures.smallImageU3DUrl);
								}
							}
							foreach(string maturl in keys){
								if(!string.IsNullOrEmpty(maturl) && !tempDic.Keys.Contains(maturl) 
									&& !ProAllModelTextrues.Contains(maturl)
								){
								tempDic.Add(maturl,true); }
							}
						}
						// Renderers from this branch are kept for the check after the loop; the
						// deleted product's renderers are not.
						temprenderers.AddRange(prorenders);
					}

				}
				miniProTextures.Clear();

			}
		shareMethods.AddLogStrMessage("clearAllminiDontUsedTex 22");
			// Any candidate still used by a gathered renderer is flipped to false and kept.
			if(tempDic.Keys.Count > 0){
				foreach(Renderer item in temprenderers){
					List<Material> matetrials = item.materials.ToList();
					foreach(Material mat  in matetrials ){
						if(mat.mainTexture != null){
							
							string mainTextureKey = shareMethods.textureAssetDic.FirstOrDefault(q => q.Value == mat.mainTexture).Key;
							
							if(!string.IsNullOrEmpty(mainTextureKey)){
								
								if(tempDic.ContainsKey(mainTextureKey)){
									tempDic[mainTextureKey] = false;
								}
							}
						}
					}
					
				}
				
				
				shareMethods.AddLogStrMessage("clearAllminiDontUsedTex 33");
				// Only keys still true are destroyed immediately and removed from textureAssetDic.
				foreach(string key in tempDic.Keys){
					
					if(!string.IsNullOrEmpty(key)){
						if(tempDic[key]){
							if(shareMethods.textureAssetDic.ContainsKey(key)){
								UnityEngine.Object.DestroyImmediate(shareMethods.textureAssetDic[key]);
								shareMethods.textureAssetDic.Remove(key);
							}
						}
					}
				}

				shareMethods.AddLogStrMessage("clearAllminiDontUsedTex 44");
				// Unused assets are unloaded and a garbage collection is forced only when some
				// candidate was found.
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
        }
        shareMethods.AddLogStrMessage("clearAllminiDontUsedTex end");
    }
}
