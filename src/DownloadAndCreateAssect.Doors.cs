/*
 * Places doors on walls, either as new doors or as replacements for default doors, and shows a
 * placeholder box for each until its assets arrive. CreateDoorData checks the hit object and
 * builds the door data through DragEndCreateData. It then runs the CreateDoorLoadingBox coroutine
 * in 3D or calls CreateDoorWinLoadingBoxIn2D in 2D. Both place a box at a point distanceFromStart
 * along the wall and register it under the door gUID in the shared dictionaries (loadingBoxs,
 * _2DLoadingBoxDic, _3DLoadingBoxDic, waitingLoadDic and the DTO dictionaries), and only then
 * start a download. CreateDoorGobj later takes those entries by GUID, builds the 2D plan object
 * and the 3D model, and rebuilds the wall meshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
	/// <summary>
	/// 放置门(也应用于替换门)
	/// </summary>
	/// <param name="proDto"></param>
	/// <param name="is3D"></param>
	/// <param name="curHitObj"></param>
	/// <param name="curHitPoint"></param>
	/// <param name="checkAdd"> 用于检测是否能够添加</param>
	public void CreateDoorData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, bool checkAdd = true)
	{
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData start ", false);
		
		// Set only in FreedomModel mode when the hit object is tagged Furniture. It is reused
		// later to detect a replacement and is passed to DragEndCreateData.
		FurnitureInfo3D furInfo = null ;

		//检测拖动物体是否可以添加
		if (curHitObj == null)
		{
			// With checkAdd false, a null hit object is not rejected and falls through, so new
			// door data is built with a null hit object, because isReplace stays false.
			if (checkAdd)
			{
				ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData return", false);
				CSencesController.Instance.fnDragProDontAdd(true);//ios不能添加
				return;
			}
		} else {
			// In FreedomModel mode a drop is accepted only on a door-tagged object or on furniture
			// whose sort is defaultMenID. Both cases count as replacements further down.
			if ( ShareMethods.currentProgramData.basicsProviderType == (int)BasicsProviderType.FreedomModel ) {
				ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData 1 ", false);
				if (curHitObj.CompareTag ("Furniture")) {
					furInfo =  curHitObj.transform.gameObject.GetComponent<FurnitureInfo3D> () ;
				}
				//用于检测是否能够添加
				if (checkAdd)
				{
					// Passing false to fnDragProDontAdd marks the drop as allowed and passing true
					// marks it as refused. Every refusing branch also returns.
					if (curHitObj.CompareTag("2DDefaultDoorTag") || curHitObj.CompareTag("Door") || curHitObj.CompareTag("3DDefaultDoorTag"))
					{
						CSencesController.Instance.fnDragProDontAdd(false);//ios可以添加
					}
					else if (furInfo != null && furInfo.myProSort == ProduceSortList.defaultMenID)
					{
						CSencesController.Instance.fnDragProDontAdd(false);//ios可以添加
					}
					else
					{
						CSencesController.Instance.fnDragProDontAdd(true);//ios不能添加
						return;
					}
				}
				
			} else {
				ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData 2 ", false);
				//用于检测是否能够添加
				if (checkAdd) {

					// Outside FreedomModel mode a wall hit is accepted only when its GUID is
					// listed by some room that exists and is not deleted.
					if (curHitObj.CompareTag ("Wall")) {
						string wallGUID = null ;
						//查询墙体对象
						if (is3D) {
							if (curHitObj.transform.parent != null) {
								wallGUID = curHitObj.transform.parent.name;		//unity 原生的 (GameObject)
							}
						} else {
							wallGUID = curHitObj.name;		//2D Box
						}

						if ( wallGUID == null ) {
							CSencesController.Instance.fnDragProDontAdd(true);//ios不能添加
							return ;
						} else {
							ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData wallGUID" , false);
							bool isRoomWall = false ;
							// Rooms that are null or have DeleteStatus 1 are skipped, and the loop
							// stops at the first room whose WallGUIDList contains the GUID.
							foreach( RoomDto curRoom in ShareMethods.currentProgramData.RoomList ) {
								if( curRoom == null || curRoom.DeleteStatus == 1 ) {
									continue ;
								}
								if( curRoom.WallGUIDList != null && curRoom.WallGUIDList.Count > 0 && curRoom.WallGUIDList.Contains( wallGUID ) ) {
									isRoomWall = true ;
									break ;
								}
							}
							if ( !isRoomWall ) {
								ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData !isRoomWall" , false);
								CSencesController.Instance.fnDragProDontAdd(true);//ios不能添加
								return ;
							}

							CSencesController.Instance.fnDragProDontAdd(false);	//ios可以添加
						}
					} else if (curHitObj.CompareTag ("2DDefaultDoorTag") || curHitObj.CompareTag ("3DDefaultDoorTag")) {
						CSencesController.Instance.fnDragProDontAdd(false);//ios可以添加
					} else {
						CSencesController.Instance.fnDragProDontAdd(true);//ios不能添加
						return ;
					}
				}
			}

		}

		// A null product, a null model list or an empty model list stops here, because
		// ModelList[0] is read later when the sizes are read.
		if (proDto == null || proDto.ModelList == null || proDto.ModelList.Count <= 0) {
			return;
		}

		// Past this point the product has at least one model, so ModelList[0] can be read.
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData begin proDto id = " + proDto.ID , false);

		bool isReplace = false ;

		RoomWallDoorDto _doorData = null ;
		//替换门逻辑
		if( ShareMethods.currentProgramData.basicsProviderType == (int)BasicsProviderType.FreedomModel && curHitObj != null ) {
			if (curHitObj.CompareTag ("2DDefaultDoorTag") || curHitObj.CompareTag ("Door") || curHitObj.CompareTag ("3DDefaultDoorTag")||
			    ( furInfo != null && furInfo.myProSort == ProduceSortList.defaultMenID ) ) {
				isReplace = true ;
			}
		} else if ( curHitObj != null ) {
			if (curHitObj.CompareTag ("2DDefaultDoorTag") || curHitObj.CompareTag ("3DDefaultDoorTag")) {
				isReplace = true ;
			}
		}
		if ( isReplace ) {
			// A null result from either builder shows a toast and returns, so no box is created.
			_doorData = DragEndCreateData.CreateDoorData_Replace(proDto , is3D , curHitObj , curHitPoint , furInfo) ;
			if( _doorData == null ) {
				CSencesController.Instance.fnNewAlertCommonToast3DToIOS( "替换门数据失败,请重新尝试", 0 ) ;
				return ;	
			}
		} else {
			_doorData = DragEndCreateData.CreateDoorData_NewData(proDto , is3D , curHitObj , curHitPoint , furInfo) ;
			if( _doorData == null ) {
				CSencesController.Instance.fnNewAlertCommonToast3DToIOS( "创建门数据失败,请重新尝试", 0 ) ;
				return ;	
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData end" , false );

		// The 3D path runs as a coroutine because CreateDoorLoadingBox waits a frame before adding
		// its collider. The 2D path runs at once.
		if (is3D) {
			StartCoroutine (this.CreateDoorLoadingBox (_doorData, proDto));
		} else {
			CreateDoorWinLoadingBoxIn2D (_doorData , null , null , proDto );
		}

		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorData end " , false );
	}

	/// <summary>
	/// 3D创建DoorGobj
	/// </summary>
	/// <param name="_doorData"></param>
	/// <param name="proDto"></param>
	/// <returns></returns>
	public IEnumerator CreateDoorLoadingBox(RoomWallDoorDto _doorData, Products proDto)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorLoadingBox start ", false );
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorLoadingBox begin", false );

		// A null product is looked up by the door's doorProductID, so callers may pass only the
		// door data.
		if ( proDto == null ) {
			proDto = CSencesController.Instance.fnGetProducts( _doorData.doorProductID , null , null ) ;
		}

		GameObject gaBox2D = null;
		GameObject gaBox3D = null;
		Vector3 vcScreen = Vector3.zero;
		RoomWallDto _wall = null;
		float distanceFromStart = 0f;
		// The front wall is preferred. A GUID of five characters or fewer counts as absent, and
		// the back wall then supplies its own distance. If neither wall qualifies, _wall stays
		// null and the distance is 0.
		if (_doorData.wallGUID != null && _doorData.wallGUID.Length > 5) {
			_wall = ShareMethods.GetWallDataByGUID (_doorData.wallGUID);
			distanceFromStart = (float)_doorData.distanceFromStart;
		} else if ( _doorData.backWallGUID != null && _doorData.backWallGUID.Length > 5 ) {
			_wall = ShareMethods.GetWallDataByGUID (_doorData.backWallGUID);
			distanceFromStart = (float)_doorData.backWallDistanceFromStart;
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorLoadingBox 1 " , false );

		//================================= loadingBox ==================
		RoomPointDto bP;
		RoomPointDto eP;
		ShareMethods.GetWallBeginAndEndPoint (_wall, out bP, out eP);
		Vector2 bPV2 = new Vector2 ((float)bP.x, (float)bP.y);
		Vector2 ePV2 = new Vector2 ((float)eP.x, (float)eP.y);
		// MoveTowards walks distanceFromStart from the begin point toward the end point and clamps
		// at the end. For example, begin (0,0) and end (300,0) give (120,0) for 120 and (300,0)
		// for 500.
		Vector2 newPoint = Vector2.MoveTowards (bPV2, ePV2, distanceFromStart);
		gaBox2D = NGUITools.AddChild (DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox); //新建 新节点
		//设置层级
		Model3DLayer.set2DGObjLayer (gaBox2D.transform.GetChild (0).gameObject);
		//人工矫正朝向
		gaBox2D.transform.eulerAngles = new Vector3 (-90, -90, -90);
		// The box footprint is the first model's Length and Weight divided by furnitureScale and
		// truncated to int. For example, 905 with a scale of 10 gives 90.
		int width = (int)(proDto.ModelList [0].Length / ShareMethods.furnitureScale);
		int height = (int)(proDto.ModelList [0].Weight / ShareMethods.furnitureScale);
		gaBox2D.transform.localScale = new Vector3 (width, 5, height);
		gaBox2D.transform.localPosition = new Vector3 (newPoint.x, newPoint.y, ShareMethods.default2DZNum);
		// The box is named after the door GUID, the same key used for every dictionary entry
		// below.
		gaBox2D.name = _doorData.gUID;

		// Waits one frame before the collider is added to the new box.
		yield return 0;

		BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider> ();
		gaBox2DBox.size = new Vector3 (1f, 1f, 1f);
		// Only the first registration of a GUID is kept. Later calls leave the existing entry
		// untouched.
		if ( !loadingBoxs.ContainsKey( _doorData.gUID ) ) {
			loadingBoxs.Add (_doorData.gUID , "door");
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorLoadingBox 2 " , false );

		bool Is2DYes = true;
		if (_wall != null) {
			GameObject wallObj = ShareMethods.getWallObjectByGUID (_wall.gUID);
			if ( wallObj != null ) {
				// Assigning transform.parent keeps the world position, so the local position is
				// set again after reparenting. This puts the box at the computed point in the
				// wall's local space.
				gaBox2D.transform.parent = ShareMethods.GetWallGObj (_wall).transform;
			}
		}
		gaBox2D.transform.localPosition = new Vector3 (newPoint.x, newPoint.y, ShareMethods.default2DZNum);

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorLoadingBox 3 " , false );

		if (Is2DYes) {
			Vector2 doorPosition = new Vector2 (gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y);
			// Creates the matching 3D box at the 2D box's local position and returns it through
			// gaBox3D, under the same name.
			CHouse2D.cHouse2D.fnStartLoadBoxIn3D (proDto,
			                                    doorPosition , gaBox2D, out gaBox3D,
			                                    gaBox2D.name, 0f, 0, 0, 0);
			BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider> ();
			gaBox3DBox.size = new Vector3 (1f, 1f, 1f);

			// These four entries are what CreateDoorGobj looks up by GUID, so they must exist
			// before the download is started below.
			if (!_2DLoadingBoxDic.ContainsKey (_doorData.gUID)) {
				_2DLoadingBoxDic.Add (_doorData.gUID, gaBox2D);
			}
			if (!_3DLoadingBoxDic.ContainsKey (_doorData.gUID)) {
				_3DLoadingBoxDic.Add (_doorData.gUID, gaBox3D);
			}
			if (!waitingLoadDic.ContainsKey (_doorData.gUID)) {
				waitingLoadDic.Add (_doorData.gUID, _doorData.doorProductID);
			}
			if (!_doorDtoDic.ContainsKey (_doorData.gUID)) {
				_doorDtoDic.Add (_doorData.gUID, _doorData);
			}
			ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorLoadingBox end", false);
			// The download is started last, with downloadAssetEnd as the callback and the door
			// GUID passed along.
			DownloadManage.downloadManage.downLoadProductDtoAsset (proDto, 0, downloadAssetEnd, null, _doorData.gUID);
		} else {
			_wall.WallDoorList.Remove (_doorData);
			Destroy (gaBox2D);
			yield return 0;
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorLoadingBox end " , false );
	}

	/// <summary>
	/// 离散属性 (gaBox2D 提供位置)
	/// </summary>
	/// <param name="proDto"></param>
	/// <param name="waitingGUID"></param>
	private IEnumerator CreateDoorGobj(Products proDto , string waitingGUID) {
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj start " , false );
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorGobj begin", false);

		// Works from a copy of waitingLoadDic, because the live dictionary is changed inside the
		// branch.
		Dictionary<string,string> temp = new Dictionary<string,string>(waitingLoadDic);
		Dictionary<string, RoomWallDto> _reloadWalls = new Dictionary<string,RoomWallDto>();
		string key = waitingGUID;
		// Runs only when the GUID is waiting and its stored product ID equals proDto.ID. Otherwise
		// nothing is built and no wall is reloaded.
		if (temp.ContainsKey(waitingGUID) && temp[key] == proDto.ID) {
			// Removing the key first means a repeated call for the same GUID finds nothing and
			// does no work.
			waitingLoadDic.Remove (key);
			RoomWallDoorDto doorDto = null;
			if (_doorDtoDic.ContainsKey (key)) {
				doorDto = _doorDtoDic [key];
			}
			if (doorDto != null) {
				GameObject gaBox2D = null;
				if (_2DLoadingBoxDic.ContainsKey (key)) {
					gaBox2D = _2DLoadingBoxDic [key];
					gaBox2D.AfterDownloaded();
				}
				GameObject gaBox3D = null;
				if (_3DLoadingBoxDic.ContainsKey ( key )) {
					gaBox3D = _3DLoadingBoxDic [key];
					gaBox3D.AfterDownloaded();
				}
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj key = " + key , false );
				// Uses the same front-then-back wall preference, with the same five-character
				// threshold, as the box creation.
				string switchlWallGUID = null;
				if (doorDto.wallGUID != null && doorDto.wallGUID.Length > 5) {
					switchlWallGUID = doorDto.wallGUID;
				} else if (doorDto.backWallGUID != null && doorDto.backWallGUID.Length > 5) {
					switchlWallGUID = doorDto.backWallGUID;
				}
				RoomWallDto _wall = ShareMethods.GetWallDataByGUID (switchlWallGUID);
				RoomPointDto bP;
				RoomPointDto eP;
				ShareMethods.GetWallBeginAndEndPoint (_wall, out bP, out eP);
				Vector2 bPV2 = new Vector2 ((float)bP.x, (float)bP.y);
				Vector2 ePV2 = new Vector2 ((float)eP.x, (float)eP.y);
				// The wall angle from begin to end drives both the 2D rotation in the Original
				// version and the 3D Y rotation below.
				float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine (bPV2, ePV2);

				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj 1 " , false );

				// Collects the wall so its door and window mesh is rebuilt once, after the final
				// yield.
				if (!_reloadWalls.ContainsKey (switchlWallGUID)) {
					_reloadWalls.Add (_wall.gUID, _wall);
				}
				
				// realSize is an underscore-separated list whose parts are parsed as numbers. For
				// example, "800_240_2000" gives 800 and 240 for the plan image.
				string[] realSize = doorDto.realSize.Split (new char[] { '_' });
				
								
				//创建新节点
				GameObject go = Set2DPlanDoorWindowHoleTopImage (null, proDto.CategoryID, (int)Convert.ToDouble (realSize [0]), (int)Convert.ToDouble (realSize [1]));

				go.name = doorDto.gUID;

				go.transform.localScale = new Vector3 (1, 1, 1);
				
				
				realSize = doorDto.realSize.Split (new char[] { '_' });
				string[] originSize = doorDto.originalSize.Split (new char[] { '_' });
				go.tag = "Door";
								
				// In the Original version the plan object copies the box position, is rotated by
				// the wall angle plus 180, joins the box's parent and is moved to z -10. In other
				// versions its rotation is zero and its height is shifted by category.
				if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersionType.Original && gaBox2D != null) {
					go.transform.localPosition = gaBox2D.transform.localPosition;
					go.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, angle + 180));
					//加入墙体列表
					go.transform.parent = gaBox2D.transform.parent;
					go.transform.localPosition = new Vector3(go.transform.localPosition.x , go.transform.localPosition.y , -10 );
				} else if (gaBox2D != null) {
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj 3 " , false );
					go.transform.localPosition = gaBox2D.transform.localPosition;
					go.transform.parent = gaBox2D.transform.parent;
					go.transform.localPosition = new Vector3(go.transform.localPosition.x , go.transform.localPosition.y , -10 );
					//前墙体是直接填充的 所以墙高无象限限制 后墙体(helpMesh)填充的 按新本程基本准则 Y象限为正
					go.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));

					// Integer arithmetic: a realSize[1] of 245 gives 24, and the later deltHeight
					// / 2 adds 12.
					int deltHeight = (int)Convert.ToDouble (realSize [1]) / 10;
					if (go.CompareTag ("Hole")) {
						go.transform.localPosition = new Vector3(go.transform.localPosition.x , go.transform.localPosition.y + deltHeight / 2 , -10 );
					}

					// Window categories are shifted only when a "ChuangHu" child exists. Handle
					// and double doors take the same shift minus 10.
					if (proDto.CategoryID == (int)ProductEnum.SkylightWindow || proDto.CategoryID == (int)ProductEnum.Window)
					{
						Transform chuangHu = go.transform.Find ("ChuangHu");
						if (chuangHu != null)
						{
							go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + deltHeight/2, -10);
						}
					}
					else if (proDto.CategoryID == (int)ProductEnum.FloorWindow)
					{
						go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + deltHeight/2, -10);
					}
					else if (proDto.CategoryID == (int)ProductEnum.PiaoChuang)
					{
						go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + deltHeight/2, -10);
					}
					else if (proDto.CategoryID == (int)ProductEnum.HandleInDoor)
					{
						go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + deltHeight/2 - 10f, -10);
					}
					else if (proDto.CategoryID == (int)ProductEnum.DoubleDoor)
					{
						go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + deltHeight/2 - 10f, -10);
					}
				}
				
				
				// The 3D door is built only when the model URL is already in loaderObjectDic and a
				// 3D box exists. Otherwise the plan object gets no FurnitureInfo3D and the
				// placeholders are not cleared here.
				string _modelUrl = proDto.ModelList [0].U3DFileUrl;

				if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey (_modelUrl) && gaBox3D != null) {
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj 4 " , false );
					// Instantiates a fresh copy of the cached loaded model, so each door gets its
					// own object.
					GameObject _doorGobj = Instantiate (ShareMethods.shareMethods.loaderObjectDic [_modelUrl]) as GameObject;
					ShareMethods.setModeTag (_doorGobj);
					ShareMethods.ModificationObjCollider (_doorGobj, proDto.isMiniVersion);

					// Both the 3D and the 2D object carry the same GUID, sort, product and parent
					// wall, and both point furniture at the 3D object. Either one therefore leads
					// to the model.
					FurnitureInfo3D _doorInfo3D = _doorGobj.GetComponentInChildren<FurnitureInfo3D> ();
					_doorInfo3D.myType = (int)DrawRoomScript.ObjType.Door;
					_doorInfo3D.myProGUID = doorDto.gUID;
					_doorInfo3D.myProSort = proDto.proSort;
					_doorInfo3D.furniture = _doorGobj;
					_doorInfo3D.dtoParms = proDto;
					_doorInfo3D.parentWall = ShareMethods.GetWallGObj (_wall);

					FurnitureInfo3D _doorInfo2D = go.AddComponent<FurnitureInfo3D> ();
					_doorInfo2D.myType = (int)DrawRoomScript.ObjType.Door;
					_doorInfo2D.myProGUID = doorDto.gUID;
					_doorInfo2D.myProSort = proDto.proSort;
					_doorInfo2D.furniture = _doorGobj;
					_doorInfo2D.dtoParms = proDto;
					_doorInfo2D.parentWall = _doorInfo3D.parentWall;
					//2021-9-1 新增 方便后续通过2DGobj找到对应container的子对象

					_doorGobj.transform.localPosition = gaBox3D.transform.localPosition;
					// The "_3D" suffix keeps the model's name apart from the plan object, which is
					// named with the bare GUID.
					_doorGobj.name = doorDto.gUID + "_3D";
					// Parents the model under the first 3D wall parent whose name contains the
					// wall GUID. This is a substring match, not an equality test.
					foreach (GameObject go2 in CHouse3D.all3DWallParent) {
						if (go2 != null && go2.name.Contains (switchlWallGUID)) {
							_doorGobj.transform.parent = go2.transform;
							break;
						}
					}

					// Keeps x and z from the 3D box and sets the height to marginFloor divided by
					// exceptNum.
					float marginFloor = (float)doorDto.marginFloor;
					_doorGobj.transform.localPosition = new Vector3(_doorGobj.transform.localPosition.x , marginFloor / ShareMethods.exceptNum , _doorGobj.transform.localPosition.z );
					_doorGobj.transform.localEulerAngles = new Vector3 (0, -angle, 0);
					//镜像处理
					int x=1,y=1;
					// GetFlipStatus supplies the multipliers x and y used below for the width and
					// depth scales.
					ChangeDoorWin.changeDoorWin.GetFlipStatus (doorDto.FlipStatus, out x, out y);
					// Scale is real size over original size per axis. For example, realSize
					// "800_240_2000" with originalSize "1000_240_2000" and x=1 gives an x scale of
					// 0.8 and a y scale of 1. The z scale is the y multiplier.
					_doorGobj.transform.localScale = new Vector3 (float.Parse (realSize [0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat (originSize [0]) * x, float.Parse (realSize [2]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat (originSize [2]), 1 * y);

					// In DragModel the door is pushed along its local forward axis by realSize[1]
					// / exceptNum / Scale / 2. The direction is backward when the wall GUID
					// matches switchlWallGUID and forward otherwise.
					if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersionType.DragModel) {
					
						if (_wall.gUID == switchlWallGUID) {
							float distance = float.Parse (realSize [1]) / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale / 2f;
							_doorGobj.transform.position += _doorGobj.transform.TransformDirection( Vector3.forward * -distance);
						} else if (switchlWallGUID != null) {
							float distance = float.Parse (realSize [1]) / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale / 2f;
							_doorGobj.transform.position += _doorGobj.transform.TransformDirection( Vector3.forward * distance);
						} else {
							float distance = float.Parse (realSize [1]) / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale / 2f;
							_doorGobj.transform.position += _doorGobj.transform.TransformDirection( Vector3.forward * -distance);
						}

						if (ShareMethods.currentProgramData.basicsProviderType == (int)BasicsProviderType.FreedomModel) {
							GameObject mObj = ShareMethods.GetSubGameObjectBySubName (_doorGobj.transform.GetChild (0).gameObject, "Furniture_XNT");
						}
					}
					
					if (_doorGobj != null) {
						MakeWallHoleMesh (_doorGobj);
					}
					
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj 5 " , false );
									
					// Mini-version products get their textures set directly. Others load theirs in
					// a coroutine.
					if (proDto.isMiniVersion) {
						CHouse3D_DragObject.current.SetMiniVersion3DProTexture(_doorGobj, proDto);
					} else {
						//赋值贴图
						StartCoroutine (CHouse3D.cHouse3D.DownLoadTexture (_doorGobj, proDto));
					}
					
					if (ShareMethods.is3D && proDto != null) {
						CSencesController.Instance.fnSetModelLoadStatus (proDto.ID, SourcesLoadStatus.DownloadComplete);//下载模型完成
					}
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj Destroy key = " + key , false );
					_2DLoadingBoxDic.Destroy(key);
					_3DLoadingBoxDic.Destroy(key);
					loadingBoxs.Destroy(key);

					// Called once the 3D door exists and the placeholders have been cleared.
					ShareMethods.shareMethods.CreateDoorWinEndChangeGuiZaoNi (_wall);
				}
				//这里重置一下尺寸线
				DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
				// 这里管理门窗的镜像
				ChangeDoorWin.changeDoorWin.mirror_DoorAndWindow (doorDto.FlipStatus, doorDto.gUID, true, true);
				CHouse3D.cHouse3D.ShowModelMeshList();
			}
			// Waits one frame before the door data is dropped from _doorDtoDic.
			yield return 0;
			_doorDtoDic.Remove (key);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateDoorGobj 6 " , false );
		yield return 0;

		// After one more frame, each collected wall has its door and window mesh rebuilt. The set
		// is empty when the GUID did not match.
		foreach (string key2 in _reloadWalls.Keys) {
			RoomWallDto _wall = _reloadWalls [key2];
			CHouse3D.cHouse3D.CreateWinAndDoorWallMesh (_wall);
		}

		_reloadWalls = null;
		temp = null;
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorGobj end", false);
	}

	#region 窗
	/// <summary>
	/// 窗
	/// </summary>
	/// <param name="_doorData">Door data.</param>
	/// <param name="_WinData">_Window data.</param>
	/// <param name="_holeData">_Hole data.</param>
	/// <param name="proDto">Pro Dto.</param>
	public void CreateDoorWinLoadingBoxIn2D(RoomWallDoorDto _doorData, RoomWallWindowDto _WinData, RoomWallHoleDto _holeData, Products proDto) {
		// Handles a door, window or hole. Door data takes priority, then window data, and
		// otherwise the hole data is used.
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D begin", false);
		if (proDto == null) {
			return;
		}
		// If no wall GUID is longer than five characters, _wallGUID stays empty and the method
		// returns as soon as the wall lookup gives null.
		string _wallGUID = string.Empty;
		float _distanceFromStart = 0f;
		string strGUID = string.Empty;
		string proID = string.Empty;

		if (_doorData != null) {
			ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D _doorData = " + _doorData.doorProductID, false);
			if (_doorData.wallGUID != null && _doorData.wallGUID.Length > 5) {
				_wallGUID = _doorData.wallGUID;
				_distanceFromStart = (float)_doorData.distanceFromStart;
			} else if ( _doorData.backWallGUID != null && _doorData.backWallGUID.Length > 5 ) {
				_wallGUID = _doorData.backWallGUID;
				_distanceFromStart = (float)_doorData.backWallDistanceFromStart;
			}
			strGUID = _doorData.gUID;
			proID = _doorData.doorProductID;
			// loadingBoxs records the kind, "door", "window" or "hole", under the object GUID.
			if (!loadingBoxs.ContainsKey (strGUID)) {
				loadingBoxs.Add (strGUID, "door");
			}
		} else if (_WinData != null) {
			ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D _WinData = " + _WinData.doorProductID, false);
			if (_WinData.wallGUID != null && _WinData.wallGUID.Length > 5) {
				_wallGUID = _WinData.wallGUID;
				_distanceFromStart = (float)_WinData.distanceFromStart;
			} else if (_WinData.backWallGUID != null && _WinData.backWallGUID.Length > 5) {
				_wallGUID = _WinData.backWallGUID;
				_distanceFromStart = (float)_WinData.backWallDistanceFromStart;
			}
			strGUID = _WinData.gUID;
			proID = _WinData.doorProductID;
			if (!loadingBoxs.ContainsKey (strGUID)) {
				loadingBoxs.Add (strGUID, "window");
			}
		} else {
			ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D _holeData = " + _holeData.doorProductID, false);
			if (_holeData.wallGUID != null && _holeData.wallGUID.Length > 5) {
				_wallGUID = _holeData.wallGUID;
				_distanceFromStart = (float)_holeData.distanceFromStart;
			} else if (_holeData.backWallGUID != null && _holeData.backWallGUID.Length > 5) {
				_wallGUID = _holeData.backWallGUID;
				_distanceFromStart = (float)_holeData.backWallDistanceFromStart;
			}
			strGUID = _holeData.gUID;
			proID = _holeData.doorProductID;
			if (!loadingBoxs.ContainsKey (strGUID)) {
				loadingBoxs.Add (strGUID, "hole");
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D get wall point", false);
		GameObject gaBox2D = null;
		Vector3 vcScreen = Vector3.zero;

		RoomWallDto _wall = ShareMethods.GetWallDataByGUID (_wallGUID);
		// A missing wall, wall object or endpoint ends the method before any box is created.
		if (_wall == null) {
			return ;
		}
		//================================= loadingBox ==================
		GameObject wallMeshGo = ShareMethods.GetWallGObj (_wall);
		if ( wallMeshGo == null ) {
			return ;
		}
		RoomPointDto bP;
		RoomPointDto eP;
		ShareMethods.GetWallBeginAndEndPoint (_wall, out bP, out eP);
		if ( bP == null || eP == null ) {
			return ;
		}
		Vector2 bPV2 = new Vector2 ((float)bP.x, (float)bP.y);
		Vector2 ePV2 = new Vector2 ((float)eP.x, (float)eP.y);
		Vector2 newPoint = Vector2.MoveTowards (bPV2, ePV2, _distanceFromStart);
		ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D create box2D", false);

		gaBox2D = NGUITools.AddChild (DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox); //新建 新节点
		Model3DLayer.set2DGObjLayer (gaBox2D.transform.GetChild (0).gameObject);
		bool Is2DYes = true;


		// Both provider versions build the same box. With no models, width and height stay 0 and
		// the box is scaled to zero on those axes.
		if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersionType.DragModel) {
			gaBox2D.transform.localPosition = new Vector3 (newPoint.x, newPoint.y, ShareMethods.default2DZNum);
			gaBox2D.transform.eulerAngles = new Vector3 (-90, -90, -90);
			int width = 0;
			if (proDto.ModelList != null && proDto.ModelList.Count > 0)
			{
				width = (int)(proDto.ModelList [0].Length / ShareMethods.furnitureScale);
			}
			int height = 0;
			if (proDto.ModelList != null && proDto.ModelList.Count > 0)
			{
				height = (int)(proDto.ModelList [0].Weight / ShareMethods.furnitureScale);
			}
			gaBox2D.transform.localScale = new Vector3 (width, 5, height);

			gaBox2D.name = strGUID;
			BoxCollider _box = gaBox2D.AddComponent<BoxCollider> ();
			_box.size = new Vector3 (1f, 1f, 1f);


		}else
		{
			gaBox2D.transform.eulerAngles = new Vector3 (-90, -90, -90);
			int width = 0;
			if (proDto.ModelList != null && proDto.ModelList.Count > 0)
			{
				width = (int)(proDto.ModelList [0].Length / ShareMethods.furnitureScale);
			}
			int height = 0;
			if (proDto.ModelList != null && proDto.ModelList.Count > 0)
			{
				height = (int)(proDto.ModelList [0].Weight / ShareMethods.furnitureScale);
			}
			gaBox2D.transform.localScale = new Vector3 (width, 5, height);
			gaBox2D.transform.localPosition = new Vector3 (newPoint.x, newPoint.y, ShareMethods.default2DZNum);
			gaBox2D.name = strGUID;
			BoxCollider _box = gaBox2D.AddComponent<BoxCollider> ();
			_box.size = new Vector3 (1f, 1f, 1f);
			gaBox2D.transform.localPosition = new Vector3 (newPoint.x, newPoint.y, ShareMethods.default2DZNum);
		}

		// Parenting after positioning keeps the world position that was set under houseParent.
		gaBox2D.transform.parent = wallMeshGo.transform;
		// Counts every 2D product that has been given a loading box.
		ShareMethods.my2DProductAmount ++;
		if ( Is2DYes ) {
			ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D Is2DYes" , false );
			if (!_2DLoadingBoxDic.ContainsKey (strGUID)) {
				_2DLoadingBoxDic.Add (strGUID, gaBox2D);
			}
			if (!waitingLoadDic.ContainsKey (strGUID)) {
				waitingLoadDic.Add (strGUID, proID);
			}
			// Only the dictionary matching the branch taken above receives the data.
			if( _doorData != null && !_doorDtoDic.ContainsKey (strGUID) ) {
				_doorDtoDic.Add (strGUID, _doorData);
			} else if( _WinData != null && !_winDtoDic.ContainsKey (strGUID) ) {
				_winDtoDic.Add (strGUID, _WinData);
			} else if( _holeData != null && !_holeDtoDic.ContainsKey (strGUID) ) {
				_holeDtoDic.Add (strGUID, _holeData);
			}

			// DragModel doors are raised by half the box height, using integer division. For
			// example, a box height of 91 gives 45.
			if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderVersionType.DragModel) {
				if( _doorData != null ) {
					int value = (int)(proDto.ModelList[0].Weight / ShareMethods.furnitureScale) / 2 ;
					// Assigning a Vector2 to localPosition sets z to 0, which replaces
					// default2DZNum.
					gaBox2D.transform.localPosition = new Vector2 (gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y + value);
				}
			}
			// The plan image is downloaded with createDoorWinIn2D as the callback, along with the
			// box and the product. With no model, no download starts and the box stays in place.
			if (proDto.ModelList != null && proDto.ModelList.Count > 0)
			{
				DownloadManage.downloadManage.downloadTestureAsset2(proDto.ModelList[0].PlanformUrl,
				                0,
				                null,
				                0,
				                null,
				                0,
				                createDoorWinIn2D, gaBox2D , proDto );
			}
		} else {
			ShareMethods.shareMethods.AddLogStrMessage ("CreateDoorWinLoadingBoxIn2D Is3DYes" , false );
			if (_doorData != null && _wall.WallDoorList.Contains (_doorData)) {
				_wall.WallDoorList.Remove (_doorData);
			} else if (_WinData != null && _wall.WallWindowList.Contains (_WinData)) {
				_wall.WallWindowList.Remove (_WinData);
			} else if (_holeData != null && _wall.WallHoleList.Contains (_holeData)) {
				_wall.WallHoleList.Remove (_holeData);
			}
			ShareMethods.my2DProductTheCurrentLoad ++;
			Destroy (gaBox2D);
		}
	}	

	#endregion

}
