/*
 * Builds the 3D scene for one room as a coroutine. It gathers the room's own walls plus any other
 * walls lying inside its floor polygon, then builds those walls, the floor and ceiling, and their
 * textures. Next it batch-fetches product, model and texture data and assigns program products to
 * the room by coordinate, moving existing 3D objects or queuing new ones. Finally it creates the
 * doors, windows, holes, custom images and wall decorations for the gathered walls. State is
 * shared through ShareMethods.currentProgramData, DownloadManage.TotalProduct,
 * willDownloadedShiPin and Go3DIsCreateDoorWin. Unless it is building a relation room, it then
 * recurses once for each neighbour room that shares a wall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;

using Dest.Math;
using System;
using DG.Tweening;
using UnityEngine.UI;
public partial class DrawRoomScript : MonoBehaviour
{
	/// <summary>
	/// 进入三维场景
	/// </summary>
	/// <param name="isUseMemoryJudge">是否使用内存判断</param>
	/// <param name="currentRoom">当前房间</param>
	/// <param name="cAllWalls">当前全部墙体数据</param>
	///	<param name="isRelationRoom">施工图进入三位会生成相邻房间，但它不是当前房间</param>

	public IEnumerator Go3DByAsynchronous(
		bool isUseMemoryJudge,
		RoomDto currentRoom,
		List<RoomWallDto> cAllWalls,
		bool isRelationRoom = false,
		bool addTotalProduct = true
		)
	{
		// Hides the 3D drag arrow before the scene is rebuilt; this is skipped when no arrow
		// instance exists.
		if (ShareMethods.shareMethods.my3DDragArrow != null)
		{
			ShareMethods.shareMethods.my3DDragArrow.openOrCloseDragArrow(false, null, null, null, null);
		}

		// The timer string and the CheckOne, CheckTwo, CheckThree and EndTime log calls mark the
		// phases of this method, so the time spent in each phase can be read from the logs.
		DownloadManage.downloadManage.addDownloadTimerStr("begin go3D timer = " + ShareMethods.GetCurTime());
		mySendLogController.createU3DSingleRoomGo3DTimeLog(sendLogCheckNum.CheckOne, "isRelationRoom = " + isRelationRoom);

		// The 3D lock flag is cleared at the start of every call, including the recursive calls
		// made for neighbour rooms.
		CSencesController.Instance.IsLock3D = false;

		ShareMethods.shareMethods.AddLogStrMessage("Go3DByAsynchronous begin");
		Go3DScript.Go3DSetDefault(isRelationRoom);

		// These lookups by GUID are used to resolve wall endpoints and are passed on to the door,
		// window and hole creation calls.
		Dictionary<string, RoomDto> _roomDic = ShareMethods.currentProgramData.getRoomDic();
		Dictionary<string, RoomPointDto> _pointDic = ShareMethods.currentProgramData.getPointDic();
		// Accumulates the walls to build. It stays empty when isNewDrawHouseCode is false or
		// currentRoom is null, and the texture pass and the door, window and hole loop then have
		// no walls to work on.
		List<RoomWallDto> _createWalls = new List<RoomWallDto>();

		//添加地板天花
		if (ShareMethods.isNewDrawHouseCode)
		{
			RoomDto _room = currentRoom;
			if (_room != null)
			{		
				List<Vector2> tempV2s = new List<Vector2>();
				List<string> addedPoint = new List<string>();
				// The room's own walls come first. Unknown or deleted GUIDs are skipped, as are
				// walls already in the list.
				foreach (string tWallGuid in _room.WallGUIDList)
				{
					RoomWallDto _wallData = ShareMethods.GetWallDataByGUID(tWallGuid);
					if (_wallData == null || _wallData.DeleteStatus == 1)
					{
						continue;
					}
					if (_createWalls.Contains(_wallData))
					{
						continue;
					}
					_createWalls.Add(_wallData);
				}
				// Polygon vertices are taken in PointGUIDList order, once per GUID, and only from
				// points related to more than one other point. For example, the four corners of a
				// rectangle, each linked to two neighbours, give a 4-vertex polygon; a stub
				// endpoint with one relation is left out.
				foreach (string tPointGuid in _room.PointGUIDList)
				{
					RoomPointDto _point = ShareMethods.GetPointDataByGUID(tPointGuid);
					if (_point == null || _point.DeleteStatus == 1)
					{
						continue;
					}
					if (_point != null && !addedPoint.Contains(_point.gUID) && _point.GetAllRelationPointGUIDs().Count > 1)
					{
						addedPoint.Add(_point.gUID);
						tempV2s.Add(_point.MyV2());
					}
				}

				// The polygon is filled first and its edges are then recomputed, so the
				// containment tests below use edges that match these vertices.
				Polygon2 _polygon = new Polygon2(tempV2s.Count);
				for (int Index = 0; Index < tempV2s.Count; Index++)
				{
					_polygon[Index] = tempV2s[Index];
				}
				_polygon.UpdateEdges();
				// Scans every wall in the program for walls not listed on the room that still lie
				// within it. It skips walls the room owns, walls with both endpoints among the
				// room's points, and walls whose endpoints cannot be resolved.
				foreach (RoomWallDto tWallData in ShareMethods.currentProgramData.WallList)
				{
					if (tWallData == null || tWallData.DeleteStatus == 1)
					{
						continue;
					}
					if (_room.WallGUIDList.Contains(tWallData.gUID))
					{
						continue;
					}
					if (_room.PointGUIDList.Contains(tWallData.BeginPointGUID) &&
						_room.PointGUIDList.Contains(tWallData.EndPointGUID))
					{
						continue;
					}

					RoomPointDto _wallBeginPoint = null, _wallEndPoint = null;
					if (!string.IsNullOrEmpty(tWallData.BeginPointGUID) &&
						_pointDic.ContainsKey(tWallData.BeginPointGUID))
					{
						_wallBeginPoint = _pointDic[tWallData.BeginPointGUID];
					}
					if (!string.IsNullOrEmpty(tWallData.EndPointGUID) &&
						_pointDic.ContainsKey(tWallData.EndPointGUID))
					{
						_wallEndPoint = _pointDic[tWallData.EndPointGUID];
					}

					if (_wallBeginPoint == null || _wallEndPoint == null)
					{
						continue;
					}

					// A wall counts as inside the room in three cases: one endpoint is a room
					// point and the other lies in the polygon, or both endpoints lie in the
					// polygon. For example, a wall from a room corner to an interior point is
					// kept, while one from a corner to a point outside is dropped.
					bool _walInThis = false;
					if (_room.PointGUIDList.Contains(_wallBeginPoint.gUID) &&
						ShareMethods.contPoint2Polygon2(tempV2s, _wallEndPoint.MyV2(), _polygon))
					{
						_walInThis = true;
					}
					else if (_room.PointGUIDList.Contains(_wallEndPoint.gUID) &&
						ShareMethods.contPoint2Polygon2(tempV2s, _wallBeginPoint.MyV2(), _polygon))
					{
						_walInThis = true;
					}
					else if (ShareMethods.contPoint2Polygon2(tempV2s, _wallEndPoint.MyV2(), _polygon) &&
							ShareMethods.contPoint2Polygon2(tempV2s, _wallBeginPoint.MyV2(), _polygon))
					{
						_walInThis = true;
					}

					if (_walInThis)
					{
						if (_createWalls.Contains(tWallData))
						{
							continue;
						}
						_createWalls.Add(tWallData);
					}
				}

				// The walls are built before the floor, the ceiling and any texture pass.
				Go3DScript.Go3DCreateWall(_createWalls);
		
				// The floor flag defaults to true. It becomes false only when floorTextureID
				// resolves to a product whose proSort is defaultDiZhuanID; a null or empty ID
				// keeps it true.
				bool _isDiBan = true;
				if (_room.floorTextureID != null && _room.floorTextureID.Length > 0)
				{
					Products _pro = CSencesController.Instance.fnGetProducts(_room.floorTextureID);
					if (_pro != null && _pro.proSort == ProduceSortList.defaultDiZhuanID)
					{
						_isDiBan = false;
					}
				}
				cHouse3D.Create3DCeilAndFloor(_room, _isDiBan, _pointDic);
				// Waits for the ceiling and floor textures to be applied before the ceiling
				// partitions are refreshed.
				yield return SetChoose3DCeilingFloorTexture(_room);
				// A null partition list is treated as empty. The ceiling open-draw state is
				// changed only when at least one partition exists.
				foreach(var v in _room.CeilingPartitionList ?? new List<CeilingPartitionDto>())
                {
					DrawCeilingPartition.current.RefreshCeilingPartitionMesh(v);
                }
				if (_room.CeilingPartitionList != null && _room.CeilingPartitionList.Count>0)
				{
					DrawCeilingPartition.current.setCeilingOpenDrawState(false, true, false);
				}
			
			}
		}

		ShareMethods.shareMethods.AddLogStrMessage("Go3D setTexWall");
		// The first texture pass runs without product data and executes even when _createWalls is
		// empty.
		yield return SetAllWallTexture(_createWalls);

		ShareMethods.shareMethods.AddLogStrMessage("Go3D  如果选中一个房间 则只加载当前房间的产品");

		// Group levels are set before GetProductInGroupAndLevel1Group is called in the placement
		// loop below.
		GroupController.Instance.setGroupLevel3D();

		// Collects three de-duplicated ID lists from every non-deleted product in the program, not
		// only this room's. This lets one batch lookup per kind serve every placement below.
		List<string> _proIDs = new List<string>();
		List<string> _proModelIDs = new List<string>();
		List<string> _proTextureIDs = new List<string>();
		foreach (RoomProductDto tPro in ShareMethods.currentProgramData.RoomProductDtoList)
		{
			if (tPro == null || tPro.DeleteStatus == 1)
			{
				continue;
			}
			if (!string.IsNullOrEmpty(tPro.productID) && !_proIDs.Contains(tPro.productID))
			{
				_proIDs.Add(tPro.productID);
			}
			if (!string.IsNullOrEmpty(tPro.ModelID) && !_proModelIDs.Contains(tPro.ModelID))
			{
				_proModelIDs.Add(tPro.ModelID);
			}
			if (!string.IsNullOrEmpty(tPro.MakeupID) && !_proTextureIDs.Contains(tPro.MakeupID))
			{
				_proTextureIDs.Add(tPro.MakeupID);
			}
		}

		// Adds the product IDs of doors, windows and holes on the gathered walls to _proIDs. Items
		// marked isGaiaDefault are skipped here, because they are later built by
		// create3DDoubleFaceAttachment without product data.
		if (_createWalls != null)
		{
			for (int wIndex = 0; wIndex < _createWalls.Count; wIndex++)
			{
				var wallData = _createWalls[wIndex];
				if (wallData == null || wallData.DeleteStatus == 1)
				{
					continue;
				}
				if (wallData.WallDoorList != null && wallData.WallDoorList.Count > 0)
				{
					for (int tDoorIndex = 0; tDoorIndex < wallData.WallDoorList.Count; tDoorIndex++)
					{
						RoomWallDoorDto createDoor = wallData.WallDoorList[tDoorIndex];
						if (createDoor == null || createDoor.DeleteStatus == 1)
						{
							continue;
						}
						if (createDoor.isGaiaDefault)
						{
							continue;
						}
						if (!string.IsNullOrEmpty(createDoor.doorProductID) && !_proIDs.Contains(createDoor.doorProductID))
						{
							_proIDs.Add(createDoor.doorProductID);
						}
					}
				}
				if (wallData.WallWindowList != null && wallData.WallWindowList.Count > 0)
				{
					for (int twinIndex = 0; twinIndex < wallData.WallWindowList.Count; twinIndex++)
					{
						RoomWallWindowDto createWin = wallData.WallWindowList[twinIndex];
						if (createWin == null || createWin.DeleteStatus == 1)
						{
							continue;
						}
						if (createWin.isGaiaDefault)
						{
							continue;
						}

						if (!string.IsNullOrEmpty(createWin.doorProductID) && !_proIDs.Contains(createWin.doorProductID))
						{
							_proIDs.Add(createWin.doorProductID);
						}
					}
				}
				if (wallData.WallHoleList != null && wallData.WallHoleList.Count > 0)
				{
					for (int tholeIndex = 0; tholeIndex < wallData.WallHoleList.Count; tholeIndex++)
					{
						RoomWallHoleDto createHole = wallData.WallHoleList[tholeIndex];
						if (createHole == null || createHole.DeleteStatus == 1)
						{
							continue;
						}
						if (createHole.isGaiaDefault)
						{
							continue;
						}
						if (!string.IsNullOrEmpty(createHole.doorProductID) && !_proIDs.Contains(createHole.doorProductID))
						{
							_proIDs.Add(createHole.doorProductID);
						}
					}
				}
			}
		}

		// Batch lookups. The texture lookup takes the IDs joined by commas, so ["12","15"] becomes
		// "12,15". Every later use checks ContainsKey, so an ID that was not returned just leaves
		// its item unbuilt.
		Dictionary<string, Products> proDic = CSencesController.Instance.fnGetProductsByIDs(_proIDs);
		Dictionary<string, ProductModels> proModelDic = CSencesController.Instance.fnGetProductModelsByIDs(_proModelIDs);
		Dictionary<string, ProductModelTextures> proTextureDic = CSencesController.Instance.fnGetProductModelTexturesListProductIDs(string.Join(",", _proTextureIDs.ToArray()));

		// TotalProduct is cleared here. When addTotalProduct is true, it is then replaced by the
		// list built below; door and window product IDs are appended to it further down.
		DownloadManage.downloadManage.TotalProduct.Clear();

		List<string> guids = new List<string>();
		foreach (RoomProductDto tProduct in ShareMethods.currentProgramData.RoomProductDtoList)
		{

			if (tProduct == null || tProduct.DeleteStatus == 1)
			{
				continue;
			}

			// 判断是否在房间中存在
			if (ShareMethods.GetProduct3DGObj(tProduct.gUID) == null)
			{
				if (!string.IsNullOrEmpty(tProduct.productID) && proDic.ContainsKey(tProduct.productID))
				{
					if (!guids.Contains(tProduct.productID))
						guids.Add(tProduct.gUID);
				}
			}
		}
		if (addTotalProduct)
		{
			DownloadManage.downloadManage.TotalProduct = guids;
		}

		mySendLogController.createU3DSingleRoomGo3DTimeLog(sendLogCheckNum.CheckTwo, null);

		Dictionary<string, List<RoomProductDto>> guiZaoNiShangPinList =
		new Dictionary<string, List<RoomProductDto>>();
		Dictionary<string, Products> guiZaoNiShangPinProList = new Dictionary<string, Products>();
		foreach (RoomProductDto tRoomProduct in ShareMethods.currentProgramData.RoomProductDtoList)
		{
			if (tRoomProduct == null || tRoomProduct.DeleteStatus == 1)
			{
				continue;
			}
			// coordinate is an "x_y" string. For example, "350_120" splits to 350 and 120, which
			// become the plan position (350,120) and later the X and Z of the 3D position.
			string[] _tS = tRoomProduct.coordinate.Split('_');
			string _currentRoomDtoGUID = string.Empty;
			// The room is resolved in one of three ways. A grouped product uses its level-1
			// group's coordinate, and the result is written onto both group entries. An ungrouped
			// product already on currentRoom keeps that room. Any other product is located by its
			// own coordinate.
			HouseGroupProduct _curHouseGroupProduct = null, _curLevel1HouseGroupProduct = null;
			GroupController.Instance.GetProductInGroupAndLevel1Group(tRoomProduct.gUID, out _curHouseGroupProduct,
			 out _curLevel1HouseGroupProduct);
			if (_curHouseGroupProduct != null && _curLevel1HouseGroupProduct != null)
			{//拼组中的产品 根据一级组的坐标来检测房间 
				string[] _sourceLevel1Coor = _curLevel1HouseGroupProduct.coordinate.Split('_');
				Vector2 _v2InRoom = new Vector2(float.Parse(_sourceLevel1Coor[0]), float.Parse(_sourceLevel1Coor[1]));
				_currentRoomDtoGUID = ShareMethods.GetLoactionInRoomInside_dilitech(_v2InRoom);

				_curLevel1HouseGroupProduct.RoomDtoGUID = _currentRoomDtoGUID;
				_curHouseGroupProduct.RoomDtoGUID = _currentRoomDtoGUID;
			}
			else if (tRoomProduct.RoomDtoGuid == currentRoom.gUID)
			{
				_currentRoomDtoGUID = tRoomProduct.RoomDtoGuid;
			}
			else
			{
				Vector2 _v2InRoom = new Vector2(float.Parse(_tS[0]), float.Parse(_tS[1]));
				_currentRoomDtoGUID = ShareMethods.GetLoactionInRoomInside_dilitech(_v2InRoom);
			}
			// Only products that resolve to currentRoom are processed further; all others are left
			// untouched.
			if (_currentRoomDtoGUID == currentRoom.gUID)//增加判断 来检查产品是否在房间内 如果在，重设房间dto
			{
				bool _setRoomDto = true;
				string _oldRoomDtoGUID = tRoomProduct.RoomDtoGuid;
				// When the product moves here from another existing room, its GUID is removed from
				// that room's list and added to this one, so the product stays listed under a
				// single room. A product already on this room only has its list entry ensured.
				if (tRoomProduct.RoomDtoGuid == _currentRoomDtoGUID)
				{
					_setRoomDto = false;
				}
				tRoomProduct.RoomDtoGuid = _currentRoomDtoGUID;
				if (!currentRoom.RoomProductDtoGUIDList.Contains(tRoomProduct.gUID))
				{
					currentRoom.RoomProductDtoGUIDList.Add(tRoomProduct.gUID);
				}
				if (_setRoomDto &&
					!string.IsNullOrEmpty(_oldRoomDtoGUID) && _roomDic.ContainsKey(_oldRoomDtoGUID) &&
					_oldRoomDtoGUID != currentRoom.gUID)
				{
					var rItem = _roomDic[_oldRoomDtoGUID];
					if (rItem.RoomProductDtoGUIDList != null &&
						rItem.RoomProductDtoGUIDList.Contains(tRoomProduct.gUID))
					{
						rItem.RoomProductDtoGUIDList.Remove(tRoomProduct.gUID);
					}
				}

				if (!ShareMethods.shareMethods.CheckRoomProductIsPinHua(tRoomProduct))
				{
					ShareMethods.shareMethods.addProToUsed(tRoomProduct.productID);
				}

				// Category IDs are held as strings in wallCategorys and modelingWallCategorys. A
				// wall product is marked deleted only when its wallGUID resolves, including
				// deleted walls, to a wall with DeleteStatus 1. An empty or unknown wallGUID keeps
				// the product.
				bool _willDelete = false;
				if (wallCategorys.Contains(tRoomProduct.categoryID.ToString())||modelingWallCategorys.Contains(tRoomProduct.categoryID.ToString()))
				{//如果为墙面产品，但所依赖的墙体已经被删除，则该产品删除
					if (!string.IsNullOrEmpty(tRoomProduct.wallGUID))
					{
						RoomWallDto _wallData = ShareMethods.GetWallDataByGUIDContainDelete(tRoomProduct.wallGUID);
						if (_wallData != null && _wallData.DeleteStatus == 1)
						{
							_willDelete = true;
						}
					}
				}
				if (_willDelete)
				{
					tRoomProduct.DeleteStatus = 1;
				}
				// A product that already has a 3D object is repositioned rather than recreated.
				if (ShareMethods.GetProduct3DGObj(tRoomProduct.gUID) != null)
				{
					GameObject _oldobj = ShareMethods.GetProduct3DGObj(tRoomProduct.gUID);
					if (_curHouseGroupProduct != null)
					{//是组合
						// The group's 3D node is created if it is missing. Setting
						// Transform.parent keeps the world transform and so changes the local
						// values; the saved local scale and rotation are restored afterwards to
						// undo that.
						GameObject _groudP = GroupController.Instance.getGroupNodeObjIn3D(_curHouseGroupProduct.GUID);
						if (_groudP == null)
						{
							_groudP = GroupController.Instance.addGroupParentNodeIn3D(_curHouseGroupProduct);
						}
						var _scale = _oldobj.transform.localScale;
						var _rota = _oldobj.transform.localRotation;
						_oldobj.transform.parent = _groudP.transform;
						// Plan units are divided by exceptNum for X and Z, and marginFloor becomes
						// Y. For example, "350_120" with marginFloor 0 gives (350/exceptNum, 0,
						// 120/exceptNum).
						_oldobj.transform.localPosition = new Vector3(float.Parse(_tS[0]) / ShareMethods.exceptNum, (float)tRoomProduct.marginFloor / ShareMethods.exceptNum, float.Parse(_tS[1]) / ShareMethods.exceptNum);
						_oldobj.transform.localScale = _scale;
						_oldobj.transform.localRotation = _rota;
						Model3DLayer.setModel3DDefaultLayer(_oldobj, tRoomProduct.isMiniVersion, true);
						ChangeProduct.Instance.MirrorOverturn(tRoomProduct.FlipStatus, _oldobj, true, false);
					}
					else
					{
						float x_f = float.Parse(tRoomProduct.coordinate.Split('_')[0]);
						float y_f = float.Parse(tRoomProduct.coordinate.Split('_')[1]);
						_oldobj.transform.localPosition = new Vector3(x_f / ShareMethods.exceptNum, (float)tRoomProduct.marginFloor / ShareMethods.exceptNum, y_f / ShareMethods.exceptNum);
					}

					// Existing objects whose product is of the defaultShiPinID sort are queued
					// once, keyed by the placement GUID.
					if (!ShareMethods.shareMethods.willDownloadedShiPin.ContainsKey(tRoomProduct.gUID) &&
						!string.IsNullOrEmpty(tRoomProduct.productID) && proDic.ContainsKey(tRoomProduct.productID) && !_willDelete)
					{
						Products pp = proDic[tRoomProduct.productID];
						if (pp.proSort == ProduceSortList.defaultShiPinID)
						{
							ShareMethods.shareMethods.willDownloadedShiPin.Add(tRoomProduct.gUID, pp);
						}
					}

					// DeleteStatus was already set above; the stale object is also destroyed at
					// once.
					if (_willDelete && _oldobj != null)
					{
						GameObject.DestroyImmediate(_oldobj);
					}
				}
				else
				{
					// A new placement is created only when its product was fetched and it is not
					// being deleted.
					if (!string.IsNullOrEmpty(tRoomProduct.productID) && proDic.ContainsKey(tRoomProduct.productID) && !_willDelete)
					{
						// Serializing and deserializing produces a separate object graph,
						// including the nested ModelList and ModelMakeUPList that the swaps below
						// change.
						Products p = JsonConvert.DeserializeObject<Products>(JsonConvert.SerializeObject(proDic[tRoomProduct.productID]));
						if (p.ModelList.Count > 0)
						{
							// A ModelID of "0" keeps the product's first model. Any other ModelID
							// replaces ModelList[0] on this placement's copy of the proDic entry,
							// so a later placement of the product starts from its own models.
							if (p.ModelList[0].ID != tRoomProduct.ModelID && tRoomProduct.ModelID != "0")
							{
								if (!string.IsNullOrEmpty(tRoomProduct.ModelID) && proModelDic.ContainsKey(tRoomProduct.ModelID))
								{
									// The replacement model is detached the same way. If MakeupID
									// is null or "0", the model's first makeup is recorded on the
									// placement and the model keeps its own list. Otherwise, a
									// fetched MakeupID replaces the model's list with that single
									// texture.
									ProductModels _m = JsonConvert.DeserializeObject<ProductModels>(JsonConvert.SerializeObject(proModelDic[tRoomProduct.ModelID]));
									bool _setTex = true;
									if (tRoomProduct.MakeupID == null || tRoomProduct.MakeupID == "0")
									{
										if (_m.ModelMakeUPList.Count > 0)
										{
											_setTex = false;
											tRoomProduct.MakeupID = _m.ModelMakeUPList[0].ID;
										}
									}
									if (_setTex && !string.IsNullOrEmpty(tRoomProduct.MakeupID) && proTextureDic.ContainsKey(tRoomProduct.MakeupID))
									{
										_m.ModelMakeUPList = new List<ProductModelTextures>();
										_m.ModelMakeUPList.Add(proTextureDic[tRoomProduct.MakeupID]);
									}
									p.ModelList[0] = _m;
								}
							}
							else
							{
								// For the default model, the makeup list is swapped only when it
								// is non-empty, its first entry differs from MakeupID, and
								// MakeupID is neither "0" nor empty and was fetched.
								if (p.ModelList[0].ModelMakeUPList.Count > 0 &&
									p.ModelList[0].ModelMakeUPList[0].ID != tRoomProduct.MakeupID &&
									tRoomProduct.MakeupID != "0"
									 && !string.IsNullOrEmpty(tRoomProduct.MakeupID)
									 && proTextureDic.ContainsKey(tRoomProduct.MakeupID)
									)
								{
									p.ModelList[0].ModelMakeUPList.Clear();
									p.ModelList[0].ModelMakeUPList.Add(proTextureDic[tRoomProduct.MakeupID]);
								}
							}
						}
						if (p.proSort == ProduceSortList.defaultShiPinID &&
							!string.IsNullOrEmpty(tRoomProduct.gUID) &&
							!ShareMethods.shareMethods.willDownloadedShiPin.ContainsKey(tRoomProduct.gUID))
						{
							ShareMethods.shareMethods.willDownloadedShiPin.Add(tRoomProduct.gUID, p);
						}
						// Products of the defaultGuiZaoNiChanPin sort are grouped by product ID so
						// they can be created together after the loop, and each placement is also
						// added to allWallGuiZaoNiChanPin. Any other product gets its own loading
						// box right away.
						if (p.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
						{
							if (!string.IsNullOrEmpty(p.ID) && guiZaoNiShangPinList.ContainsKey(p.ID))
							{
								guiZaoNiShangPinList[p.ID].Add(tRoomProduct);
							}
							else
							{
								List<RoomProductDto> _d = new List<RoomProductDto>();
								_d.Add(tRoomProduct);
								guiZaoNiShangPinList.Add(p.ID, _d);
							}
							if (!string.IsNullOrEmpty(p.ID) && !guiZaoNiShangPinProList.ContainsKey(p.ID))
							{
								guiZaoNiShangPinProList.Add(p.ID, p);
							}
							DownloadAndCreateAssect.downloadAndCreateAssect.allWallGuiZaoNiChanPin.Add(tRoomProduct);
						}
						else
						{
							DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(tRoomProduct, p);
						}
					}
				}
			}
		}
		// One CreateGuiZaoNiProLoadingBox call is made per product ID, carrying every placement of
		// that product.
		foreach (string id in guiZaoNiShangPinList.Keys)
		{
			List<RoomProductDto> _rpL = guiZaoNiShangPinList[id];
			Products _p = guiZaoNiShangPinProList[id];
			DownloadAndCreateAssect.downloadAndCreateAssect.CreateGuiZaoNiProLoadingBox(_rpL, _p, true);
		}

		ShareMethods.shareMethods.AddLogStrMessage("Go3D  create 3D door win");
		// From here on, the walls processed are the ones gathered above, whatever value was passed
		// in cAllWalls.
		cAllWalls = _createWalls;
		if (cAllWalls != null)
		{
			for (int i = 0; i < cAllWalls.Count; i++)
			{
				RoomWallDto _w = cAllWalls[i];
				if (_w == null || _w.DeleteStatus == 1)
				{
					continue;
				}

				// Endpoints are resolved per wall and may be null. They are passed to
				// Set3DDoorWinHoleTransform so that existing openings are placed along the wall.
				RoomPointDto _wallBeginPoint = null, _wallEndPoint = null;
				if (!string.IsNullOrEmpty(_w.BeginPointGUID) &&
					_pointDic.ContainsKey(_w.BeginPointGUID))
				{
					_wallBeginPoint = _pointDic[_w.BeginPointGUID];
				}
				if (!string.IsNullOrEmpty(_w.EndPointGUID) &&
					_pointDic.ContainsKey(_w.EndPointGUID))
				{
					_wallEndPoint = _pointDic[_w.EndPointGUID];
				}

				if (cAllWalls[i].WallDoorList != null && cAllWalls[i].WallDoorList.Count > 0)
				{
					for (int tDoorIndex = 0; tDoorIndex < cAllWalls[i].WallDoorList.Count; tDoorIndex++)
					{
						RoomWallDoorDto cCreateDoor = cAllWalls[i].WallDoorList[tDoorIndex];

						if (cCreateDoor == null || cCreateDoor.DeleteStatus == 1)
						{
							continue;
						}

						// Every door, window and hole GUID is recorded before any creation is
						// attempted. Later passes, such as the recursion into a neighbour room
						// that shares this wall, then skip it.
						if (Go3DIsCreateDoorWin.Contains(cCreateDoor.gUID))
						{
							continue;
						}
						Go3DIsCreateDoorWin.Add(cCreateDoor.gUID);

						// Default openings are built directly. Others need their product in
						// proDic: an existing object is moved, and otherwise the loop waits for
						// CreateDoorWinBoxIn3D to finish.
						if (cCreateDoor.isGaiaDefault)
						{
							AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(cCreateDoor, null, null);
						}
						else
							if (!string.IsNullOrEmpty(cCreateDoor.doorProductID) && proDic.ContainsKey(cCreateDoor.doorProductID))
						{
							ShareMethods.shareMethods.addProToUsed(cCreateDoor.doorProductID);
							Products cD3ProDto = proDic[cCreateDoor.doorProductID];
							// Door and window product IDs are appended to TotalProduct; hole
							// product IDs are not.
							DownloadManage.downloadManage.TotalProduct.Add(cD3ProDto.ID);

							GameObject _has3DObj = ShareMethods.GetWinAndDoor3DGObj(cCreateDoor.gUID);
							if (_has3DObj != null)
							{
								Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(_has3DObj, cCreateDoor,
									(int)ProductPointEnum.门, _wallBeginPoint, _wallEndPoint, cD3ProDto);
							}
							else
							{
								yield return DownloadAndCreateAssect.downloadAndCreateAssect
												.CreateDoorWinBoxIn3D(cCreateDoor, null, cD3ProDto, _pointDic);		
							}
						}
					}
				}
				if (cAllWalls[i].WallWindowList != null && cAllWalls[i].WallWindowList.Count > 0)
				{
					for (int tDoorIndex = 0; tDoorIndex < cAllWalls[i].WallWindowList.Count; tDoorIndex++)
					{
						RoomWallWindowDto cCreateWin = cAllWalls[i].WallWindowList[tDoorIndex];

						if (cCreateWin == null || cCreateWin.DeleteStatus == 1)
						{
							continue;
						}

						if (Go3DIsCreateDoorWin.Contains(cCreateWin.gUID))
						{
							continue;
						}
						Go3DIsCreateDoorWin.Add(cCreateWin.gUID);

						if (cCreateWin.isGaiaDefault)
						{
							AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(null, cCreateWin, null);
						}
						else
							if (!string.IsNullOrEmpty(cCreateWin.doorProductID) && proDic.ContainsKey(cCreateWin.doorProductID))
						{
							ShareMethods.shareMethods.addProToUsed(cCreateWin.doorProductID);
							Products cD3ProDto = proDic[cCreateWin.doorProductID];

							DownloadManage.downloadManage.TotalProduct.Add(cD3ProDto.ID);

							GameObject _has3DObj = ShareMethods.GetWinAndDoor3DGObj(cCreateWin.gUID);
							if (_has3DObj != null)
							{
								Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(_has3DObj, cCreateWin,
								   (int)ProductPointEnum.窗, _wallBeginPoint, _wallEndPoint, cD3ProDto);
							}
							else
							{
								yield return DownloadAndCreateAssect.downloadAndCreateAssect
												.CreateDoorWinBoxIn3D(null, cCreateWin, cD3ProDto, _pointDic);
							}
						}
					}
				}
				if (cAllWalls[i].WallHoleList != null && cAllWalls[i].WallHoleList.Count > 0)
				{
					for (int tDoorIndex = 0; tDoorIndex < cAllWalls[i].WallHoleList.Count; tDoorIndex++)
					{
						RoomWallHoleDto cCreateHole = cAllWalls[i].WallHoleList[tDoorIndex];

						if (cCreateHole == null || cCreateHole.DeleteStatus == 1)
						{
							continue;
						}

						if (Go3DIsCreateDoorWin.Contains(cCreateHole.gUID))
						{
							continue;
						}
						Go3DIsCreateDoorWin.Add(cCreateHole.gUID);

						if (cCreateHole.isGaiaDefault)
						{
							AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(null, null, cCreateHole);
						}
						else
							if (!string.IsNullOrEmpty(cCreateHole.doorProductID) && proDic.ContainsKey(cCreateHole.doorProductID))
						{
							ShareMethods.shareMethods.addProToUsed(cCreateHole.doorProductID);
							Products cD3ProDto = proDic[cCreateHole.doorProductID];

							GameObject _has3DObj = ShareMethods.GetWinAndDoor3DGObj(cCreateHole.gUID);
							if (_has3DObj != null)
							{
								Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(_has3DObj, cCreateHole,
									(int)ProductPointEnum.洞口, _wallBeginPoint, _wallEndPoint, cD3ProDto);
							}
							else
							{
								// Holes use their own loading-box coroutine, which takes no second
								// opening argument.
								yield return DownloadAndCreateAssect.downloadAndCreateAssect
												.CreateHoleLoadingBoxIn3D(cCreateHole, cD3ProDto, _pointDic);
							}
						}
					}
				}

				// Custom images on this wall are created one at a time, and only those with State
				// other than 1 and a gUID longer than five characters.
				foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
				{
					if (parms == null || parms.State == 1)
					{
						continue;
					}
					if (parms.WallGUID == cAllWalls[i].gUID)
					{
						if (parms.gUID != null && parms.gUID.Length > 5)
						{
							yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(parms, true, false);
						}
					}
				}

				//创建墙面线条 以及文字描述
				DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(cAllWalls[i], true);
			}
			// A second texture pass runs after the openings exist, this time with the fetched
			// product data.
			yield return SetAllWallTexture(cAllWalls, proDic);
		}

		mySendLogController.createU3DSingleRoomGo3DTimeLog(sendLogCheckNum.CheckThree, null);

		ShareMethods.shareMethods.AddLogStrMessage("Go3D HouseUsedCustomImage");
		
		// 此处会有重复创建的可能性
		foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
		{
			// This pass selects images whose WallGUID string contains the current room's GUID, and
			// applies no length check on gUID.
			if (parms == null || parms.State == 1)
			{
				continue;
			}
			if (parms.WallGUID.Contains(currentRoom.gUID))
			{
				yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(parms, true, false);
			}
		}

		ShareMethods.shareMethods.AddLogStrMessage("Go3D createCurrentRoomBoDaXian");
		// The BoDaXian call is made for the current room only, wrapped in a one-element list.
		List<RoomDto> _rooms = new List<RoomDto>();
		_rooms.Add(currentRoom);
		Go3DScript.Go3DCreateBoDaXian(_rooms);

		// isLoadHouseFromData is cleared only after the room's content has been requested.
		isLoadHouseFromData = false;

		Go3DScript.Go3DSetShiPinHeight();

		// Relation rooms are built only from the main call. For each live wall, the first other
		// live room listing that wall is found. If the wall's createRelationRoom returns true,
		// that room is added to dontRenderRoom once and built with isRelationRoom true. Because
		// addTotalProduct is also true in that call, the neighbour's call replaces TotalProduct
		// with its own list.
		if (!isRelationRoom)
		{
			//进入三维后 根据墙体创建墙体关联的房间
			foreach (string wallGUID in currentRoom.WallGUIDList)
			{
				RoomWallDto _roomWall = ShareMethods.GetWallDataByGUID(wallGUID);
				if (_roomWall == null || _roomWall.DeleteStatus == 1)
				{
					continue;
				}
				bool wallRelationTwoRoom = false;
				RoomDto relationRoom = null;
				foreach (RoomDto _r in ShareMethods.currentProgramData.RoomList)
				{
					if (_r == null || _r.DeleteStatus == 1 || _r.gUID == currentRoom.gUID)
					{
						continue;
					}
					if (_r.WallGUIDList.Contains(wallGUID))
					{
						wallRelationTwoRoom = true;
						relationRoom = _r;
						break;
					}
				}
				if (wallRelationTwoRoom)
				{
					bool createRelationRoom = _roomWall.createRelationRoom();
					if (createRelationRoom)
					{
						if (!dontRenderRoom.Contains(relationRoom))
						{
							dontRenderRoom.Add(relationRoom);
						}
						yield return Go3DByAsynchronous(false, relationRoom, null, true, true);
					}
				}
			}
			// load2DOrGo3DScene is set only after every neighbour room has finished, and never by
			// the relation calls themselves.
			load2DOrGo3DScene = true;
		}
		mySendLogController.createU3DSingleRoomGo3DTimeLog(sendLogCheckNum.EndTime, null);
		ShareMethods.shareMethods.AddLogStrMessage("进入3D完成");
	}
}
