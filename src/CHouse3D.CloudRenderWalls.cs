/*
 * Builds the wall part of a cloud-render result for one room by appending wall, fill-wall,
 * skirting/crown-line and border records to the passed CloudRenderResult.
 * SetCloudRenderResultWallData makes two passes. First it takes the room's own walls and adds each
 * face whose mesh lies in this room. Then it takes the live walls that no room lists and adds both
 * faces, two fill walls, line data and borders for each. AddCloudRenderResultWall turns one face
 * into a CloudRenderWallDto with its geometry, height, waist lines, texture or custom image, and
 * openings. All methods read shared state: homeModeWallStatus, the app mode,
 * ShareMethods.currentProgramData and scene objects looked up by GUID; cloudRender.Walls must
 * already be non-null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;
using GaiaDrawingEnginee;
using UnityEngine.UI;

public partial class CHouse3D : MonoBehaviour
{
	//墙体拆分
	private void SetCloudRenderResultWallData(CloudRenderResult cloudRender, RoomDto _room)
	{
		//1--添加包含在当前房间内的墙体渲染数据
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultWallData start");
		// A wall listed by the room is skipped silently unless both its data record and its scene
		// object are found.
		foreach (string s in _room.WallGUIDList) {
			RoomWallDto rwdto = ShareMethods.GetWallDataByGUID (s);
			GameObject wallGObj = ShareMethods.getWallObjectByGUID (s);
			if (rwdto != null && wallGObj != null) {
				// The two child meshes are the wall's faces. GetWallMeshInRoom reports the room
				// each face lies in, so a wall shared by two rooms gives this room only the face
				// that points into it.
				GameObject roomWallA = ShareMethods.GetSubGameObjectBySubName (wallGObj, "wallmesh_a");
				GameObject roomWallB = ShareMethods.GetSubGameObjectBySubName (wallGObj, "wallmesh_b");

				RoomDto roomOfWallMeshAObj = ShareMethods.GetWallMeshInRoom (rwdto, roomWallA);
				RoomDto roomOfWallMeshBObj = ShareMethods.GetWallMeshInRoom (rwdto, roomWallB);

				// The two checks are independent. If both faces resolve to this room, the wall is
				// added twice, once as type 1 (face A) and once as type 2 (face B).
				if (roomOfWallMeshAObj != null && roomOfWallMeshAObj.gUID == _room.gUID) {
					AddCloudRenderResultWall (cloudRender, _room, rwdto, wallGObj, 1);
				}

				if (roomOfWallMeshBObj != null && roomOfWallMeshBObj.gUID == _room.gUID) {
					AddCloudRenderResultWall (cloudRender, _room, rwdto, wallGObj, 2);
				}
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultWallData 1");
		//2--添加不包含在当前房间内的墙体渲染数据
		//1)循环所有墙体
		//2)判断当前墙体不在当前房间WallGUIDList内
		//3)判断当前墙体不属于其他房间
		//4)满足条件时添加墙体及填充墙渲染数据
		foreach (RoomWallDto roomWallDto in ShareMethods.currentProgramData.WallList) {
			// Null or deleted walls are ignored in this second pass as well.
			if (roomWallDto ==null || roomWallDto.DeleteStatus == (int)state.Delete) {
				continue;
			}
			// Walls in this room's list were already handled by the first loop.
			if (_room.WallGUIDList.Contains (roomWallDto.gUID) == false) {
				// Stays true unless some other live room lists this wall. The current room is
				// excluded from the search because its list was already checked.
				bool IfMarkBeyond = true;

				foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList) {
					if (roomDto==null || roomDto.DeleteStatus == (int)state.Delete) {
						continue;
					}
					if (roomDto.gUID == _room.gUID) {
						continue;
					}

					if (roomDto.WallGUIDList.Contains(roomWallDto.gUID)) {
						IfMarkBeyond = false;
						break;
					}
				}

				// In Home mode with homeModeWallStatus 2, a loose wall is skipped entirely when
				// its object is hidden or flattened to a local Y scale of 0.01 or less.
				if (homeModeWallStatus == 2 && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode) {
					GameObject roomWall = ShareMethods.GetWall3DGObjByWallGUID (roomWallDto.gUID);
					if (roomWall.activeSelf == false || roomWall.transform.localScale.y <= 0.01f) {
						continue;
					}
				}

				// Only walls owned by no room are emitted here, and only when both end points
				// exist and are in the Normal state. Both faces are added because no room claims
				// either side.
				if (IfMarkBeyond) {
					RoomPointDto beginPoint = ShareMethods.GetPointDataByGUID (roomWallDto.BeginPointGUID);
					RoomPointDto endPoint = ShareMethods.GetPointDataByGUID (roomWallDto.EndPointGUID);
					if (beginPoint != null && endPoint != null && beginPoint.DeleteStatus == (int)state.Normal && endPoint.DeleteStatus == (int)state.Normal) {
						GameObject wallGObj = ShareMethods.getWallObjectByGUID (roomWallDto.gUID);
						if (roomWallDto != null && wallGObj != null) {
							AddCloudRenderResultWall (cloudRender, _room, roomWallDto, wallGObj, 1);
							AddCloudRenderResultWall (cloudRender, _room, roomWallDto, wallGObj, 2);
						}

						// The fill walls, lines and border all need both face meshes and their
						// WallMeshInfo. If either is missing, the faces added just above stay in
						// the result and the rest is skipped.
						GameObject roomWallA = ShareMethods.GetSubGameObjectBySubName (wallGObj, "wallmesh_a");
						GameObject roomWallB = ShareMethods.GetSubGameObjectBySubName (wallGObj, "wallmesh_b");

						//当前墙体填充
						if (null == roomWallA || null == roomWallB) {
							continue;
						}
						WallMeshInfo _wallMeshInfoA = roomWallA.GetComponent<WallMeshInfo>();
						WallMeshInfo _wallMeshInfoB = roomWallB.GetComponent<WallMeshInfo>();
						if (null == _wallMeshInfoA || null == _wallMeshInfoB) {
							continue;
						}
						// These add the two fill walls that join the faces across the wall
						// thickness: type 2 joins A point 0 to B point 1, and type 1 joins B point
						// 0 to A point 1.
						AddCloudRenderResultFillWall (cloudRender, _wallMeshInfoA, _wallMeshInfoB, 2);
						AddCloudRenderResultFillWall (cloudRender, _wallMeshInfoA, _wallMeshInfoB, 1);
						addCloudrenderResultFillWallTiJiaoXianDingXian (cloudRender, roomWallDto);
						addCloudrenderResultFillWallBorder (cloudRender, roomWallDto);
					}
				}
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultWallData end");
	}
	#region 边框
	/// <summary>
	/// Collects at most one skirting entry and one crown-line entry for a loose wall. When faces A
	/// and B both carry a valid product id, B's id and height overwrite A's, because B is read
	/// second.
	/// </summary>
	private void addCloudrenderResultFillWallTiJiaoXianDingXian(CloudRenderResult cloudRender, RoomWallDto _roomWall){
		//tiJiaoXian

		//dingXian
		bool ifHaveTiJiaoXian = false;
		int tiJiaoXianProductID = 0;
		double tiJiaoXianHeight = 0;

		bool ifHaveDingXian = false;
		int dingXianProductID = 0;
		double dingXianHeight = 0;

		//取墙体踢脚线数据
		if (!string.IsNullOrEmpty (_roomWall.WallMeshATiJiaoXianID) && int.TryParse (_roomWall.WallMeshATiJiaoXianID, out tiJiaoXianProductID) && tiJiaoXianProductID > 0) {
			ifHaveTiJiaoXian = true;
			tiJiaoXianHeight = _roomWall.WallMeshATiJiaoXianHeight/ShareMethods.exceptNum;
		}

		int tiJiaoXianBProductID = 0;
		// Face B is checked after A, so a valid B id replaces both A's product id and A's height.
		if (!string.IsNullOrEmpty (_roomWall.WallMeshBTiJiaoXianID) && int.TryParse (_roomWall.WallMeshBTiJiaoXianID, out tiJiaoXianBProductID) && tiJiaoXianBProductID > 0) {
			tiJiaoXianProductID = tiJiaoXianBProductID;
			ifHaveTiJiaoXian = true;
			tiJiaoXianHeight = _roomWall.WallMeshBTiJiaoXianHeight/ShareMethods.exceptNum;
		}

		//取墙体顶线数据
		if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && homeModeWallStatus > 0) {
			//home模式缩小状态不渲染顶线
			ifHaveDingXian = false;
		} else {
			if (!string.IsNullOrEmpty (_roomWall.WallMeshADingXianID) && int.TryParse (_roomWall.WallMeshADingXianID, out dingXianProductID) && dingXianProductID > 0) {
				ifHaveDingXian = true;
				dingXianHeight = _roomWall.WallMeshADingXianHeight/ShareMethods.exceptNum;
			}

			int dingXianBProductID = 0;
			if (!string.IsNullOrEmpty (_roomWall.WallMeshBDingXianID) && int.TryParse (_roomWall.WallMeshBDingXianID, out dingXianBProductID) && dingXianBProductID > 0) {
				dingXianProductID = dingXianBProductID;
				ifHaveDingXian = true;
				dingXianHeight = _roomWall.WallMeshBDingXianHeight/ShareMethods.exceptNum;
			}
		}


		// The list is created on first use and shared by every wall that adds to it.
		if (null == cloudRender.zhuZiTiJiaoXianAndDingXians) {
			cloudRender.zhuZiTiJiaoXianAndDingXians = new List<CloudRenderTiJiaoXianAndDingXianDto> ();
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct 1");

		if (ifHaveTiJiaoXian) {
			// The skirting geometry is read from a child of GlobalObject.lines named after the
			// wall GUID. Vertex x and y become X and Z, and Y is fixed at the floor (0).
			GameObject _gobj = ShareMethods.GetSubGameObjectBySubName (GlobalObject.lines, _roomWall.gUID);
			if (_gobj != null && _gobj.GetComponent<MeshFilter> () != null) {
				MeshFilter _mf = _gobj.GetComponent<MeshFilter> ();
				CloudRenderTiJiaoXianAndDingXianDto _tTiJiaoXian = new CloudRenderTiJiaoXianAndDingXianDto ();
				_tTiJiaoXian.TiJiaoXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID (tiJiaoXianProductID.ToString ());
				_tTiJiaoXian.TiJiaoXianHeight = tiJiaoXianHeight;
				_tTiJiaoXian.TiJiaoXianPoints = new List<CloudRenderPointDto> ();
				foreach (var t in _mf.mesh.vertices) {
					CloudRenderPointDto _p = new CloudRenderPointDto ();
					_p.X = t.x/ShareMethods.exceptNum;
					_p.Y = 0;
					_p.Z = t.y/ShareMethods.exceptNum;
					_tTiJiaoXian.TiJiaoXianPoints.Add (_p);
				}

				cloudRender.zhuZiTiJiaoXianAndDingXians.Add (_tTiJiaoXian);
			}
		}

		if (ifHaveDingXian) {
			// Uses the same line mesh as the skirting, but raises each point to room height minus
			// half the crown height. For example, room height 2.8 with crown height 0.1 gives Y
			// 2.75.
			GameObject _gobj = ShareMethods.GetSubGameObjectBySubName (GlobalObject.lines, _roomWall.gUID);
			if (_gobj != null && _gobj.GetComponent<MeshFilter> () != null) {
				MeshFilter _mf = _gobj.GetComponent<MeshFilter> ();
				CloudRenderTiJiaoXianAndDingXianDto _tDingXian = new CloudRenderTiJiaoXianAndDingXianDto ();
				_tDingXian.DingXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID (dingXianProductID.ToString ());
				_tDingXian.DingXianHeight = dingXianHeight;
				_tDingXian.DingXianPoints = new List<CloudRenderPointDto> ();
				foreach (var t in _mf.mesh.vertices) {
					CloudRenderPointDto _p = new CloudRenderPointDto ();
					_p.X = t.x/ShareMethods.exceptNum;
					_p.Y = ShareMethods.returnRoomHeight (null) - dingXianHeight / 2;
					_p.Z = t.y/ShareMethods.exceptNum;

					_tDingXian.DingXianPoints.Add (_p);
				}

				cloudRender.zhuZiTiJiaoXianAndDingXians.Add (_tDingXian);
			}
		}
	}

	/// <summary>
	/// Emits the wall's border polylines from its consolidation mesh. The border list is created
	/// first, so it exists even when the wall object is not found.
	/// </summary>
	private void addCloudrenderResultFillWallBorder(CloudRenderResult cloudRender, RoomWallDto _roomWall){
		if (null == cloudRender.wallBorders) {
			cloudRender.wallBorders = new List<CloudRenderWallBorderDto> ();
		}

		GameObject _roomWallGobj = ShareMethods.getWallObjectByGUID (_roomWall.gUID);

		if (_roomWallGobj == null) {
			return;
		}


		//边框 Home模式 缩到最小时填充墙不渲染边框


		if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && homeModeWallStatus == 2) {
			GameObject roomWallA = ShareMethods.GetSubGameObjectBySubName (_roomWallGobj, "wallmesh_a");
			GameObject roomWallB = ShareMethods.GetSubGameObjectBySubName (_roomWallGobj, "wallmesh_b");
			if (roomWallA != null && roomWallA.activeSelf == false && roomWallB != null && roomWallB.activeSelf == false) {
				if (_roomWallGobj.transform.localScale.y >= 1f) {
					return;
				}
			}
		}


		// Each inner list of borderV3 becomes one border record. Only Y is multiplied by the
		// object's local Y scale, so y 2.8 at scale 0.5 is reported as 1.4.
		GameObject _consolidationMeshGobj = ShareMethods.GetSubGameObjectBySubName (_roomWallGobj, "ConsolidationMesh");

		ConsolidationMeshScript _consolidationMeshScript = _consolidationMeshGobj.GetComponent<ConsolidationMeshScript> ();
		if (_consolidationMeshScript != null) {
			foreach (var list in _consolidationMeshScript.borderV3) {
				CloudRenderWallBorderDto _t = new CloudRenderWallBorderDto ();
				_t.wallGUID = _roomWall.gUID;
				_t.isCreated = (int)state.Normal;
				_t.points = new List<CloudRenderPointDto> ();

				foreach (var t in list) {
					CloudRenderPointDto _point = new CloudRenderPointDto ();
					_point.X = t.x;
					_point.Y = t.y * _roomWallGobj.transform.localScale.y;
					_point.Z = t.z;

					_t.points.Add (_point);
				}

				cloudRender.wallBorders.Add (_t);
			}
		}
	}
	#endregion
	//填充墙体
	private void AddCloudRenderResultFillWall(CloudRenderResult cloudRender, WallMeshInfo wmiA, WallMeshInfo wmiB,int addType)
	{
		// Records one fill wall, with begin and end points taken from the X/Z of the face meshes'
		// points. The mesh Z value is stored in the Begin/End Y fields.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultFillWall start");
		// For both types, the height is the distance between A's points 1 and 2. Only the choice
		// of endpoints changes between type 1 and type 2.
		CloudRenderWallDto _roomF3DWall = new CloudRenderWallDto ();
		//获取填充墙面起始坐标
		if (addType == 1) {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultFillWall 1");
			_roomF3DWall.BeginX = wmiB.points [0].x;
			_roomF3DWall.BeginY = wmiB.points [0].z;
			_roomF3DWall.EndX = wmiA.points [1].x;
			_roomF3DWall.EndY = wmiA.points [1].z;
			_roomF3DWall.WallLength = Vector3.Distance (wmiB.points [0], wmiA.points [1]);
			_roomF3DWall.WallHigh = Vector3.Distance (wmiA.points [1], wmiA.points [2]);
		} else {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultFillWall 2");
			_roomF3DWall.BeginX = wmiA.points [0].x;
			_roomF3DWall.BeginY = wmiA.points [0].z;
			_roomF3DWall.EndX = wmiB.points [1].x;
			_roomF3DWall.EndY = wmiB.points [1].z;
			_roomF3DWall.WallLength = Vector3.Distance (wmiA.points [0], wmiB.points [1]);
			_roomF3DWall.WallHigh = Vector3.Distance (wmiA.points [1], wmiA.points [2]);
		}

		// A fill wall gets no texture and empty opening and waist-line lists. It is appended
		// directly, so cloudRender.Walls must exist.
		_roomF3DWall.WallTextureID = longZeroNum;
		_roomF3DWall.Doors = new List<CloudRenderProductDto> ();
		_roomF3DWall.Windows = new List<CloudRenderProductDto> ();
		_roomF3DWall.Holes = new List<CloudRenderProductDto> ();
		_roomF3DWall.YaoXians = new List<CloudRenderYaoXianDto> ();
		cloudRender.Walls.Add (_roomF3DWall);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultFillWall end");
	}

	//墙体数据可能包含在2个房间里，addWallMeshType决定使用A面还是B面
	private void AddCloudRenderResultWall(CloudRenderResult cloudRender, RoomDto _room, RoomWallDto _roomWall, GameObject _roomWallGobj ,int addWallMeshType)
	{
		// Builds and appends one wall-face record. addWallMeshType 1 uses face A's room, 2 uses
		// face B's room, and any other value passes both.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultWall start");

		GameObject roomWallA = ShareMethods.GetSubGameObjectBySubName (_roomWallGobj, "wallmesh_a");
		GameObject roomWallB = ShareMethods.GetSubGameObjectBySubName (_roomWallGobj, "wallmesh_b");

		// When ProviderVersion is 1, both face objects are required. Otherwise only face A is
		// required, and roomWallB may be null when it is passed on below.
		if (ShareMethods.currentProgramData.ProviderVersion == 1) {
			if (roomWallA == null || roomWallB == null) {
				return;
			}
		} else {
			if (roomWallA == null) {
				return;
			}
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultWall 1");

		RoomDto roomOfWallMeshAObj = ShareMethods.GetWallMeshInRoom (_roomWall, roomWallA);

		RoomDto roomOfWallMeshBObj = ShareMethods.GetWallMeshInRoom (_roomWall, roomWallB);



		CloudRenderWallDto _roomF3DWall = new CloudRenderWallDto ();

		_roomF3DWall.wallGUID = _roomWall.gUID;

		WallMeshInfo _wallMeshInfo = null;
		long _wallTextureIDNew = 0;
		bool ifUseWallMeshA = true;
		// The helper call returns three things through out parameters: the face's mesh info, the
		// wall texture product id, and which face was actually used.
		if (addWallMeshType == 1) {
			GetWallMeshInfoAndTiJiaoXianDingXianData (roomOfWallMeshAObj, null,
				_room, _roomWall,
				_roomF3DWall,
				roomWallA, roomWallB,
				out _wallMeshInfo, out _wallTextureIDNew, out ifUseWallMeshA);

		} else if (addWallMeshType == 2) {
			GetWallMeshInfoAndTiJiaoXianDingXianData (null, roomOfWallMeshBObj,
				_room, _roomWall,
				_roomF3DWall,
				roomWallA, roomWallB,
				out _wallMeshInfo, out _wallTextureIDNew, out ifUseWallMeshA);
		} else {
			GetWallMeshInfoAndTiJiaoXianDingXianData (roomOfWallMeshAObj, roomOfWallMeshBObj,
				_room, _roomWall,
				_roomF3DWall,
				roomWallA, roomWallB,
				out _wallMeshInfo, out _wallTextureIDNew, out ifUseWallMeshA);
		}


		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultWall 2");

		GaiaDrawingEnginee.GaiaWall gw = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID (_roomWall.gUID);
		bool ifDrawThisWall = true;

		// For an arc wall, the sample points come from the GaiaWall with y and z swapped and each
		// value divided by exceptNum. Its height is the room height, scaled by the object's local
		// Y in Home mode.
		if (null != gw && gw.isArcWall) {
			_roomF3DWall.isArcWall = true;
			_roomF3DWall.arcPointList = new List<CloudRenderPointDto> ();
			foreach (var item in gw.unityArcPoints) {
				CloudRenderPointDto p = new CloudRenderPointDto ();
				p.X = item.x/ShareMethods.exceptNum;
				p.Y = item.z/ShareMethods.exceptNum;
				p.Z = item.y/ShareMethods.exceptNum;
				_roomF3DWall.arcPointList.Add (p);
			}

			_roomF3DWall.WallHigh = ShareMethods.returnRoomHeight (_room);

			if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode) {
				_roomF3DWall.WallHigh = _roomF3DWall.WallHigh * _roomWallGobj.transform.localScale.y;
			}

		} else {
			// A straight wall without mesh info is dropped and never added to the result.
			if (null == _wallMeshInfo) {
				return;
			}
			// Mesh points 3 to 2 give the wall's start and end in plan, and their distance gives
			// the length. Points 1 to 2 give the height.
			_roomF3DWall.BeginX = _wallMeshInfo.points [3].x;
			_roomF3DWall.BeginY = _wallMeshInfo.points [3].z;
			_roomF3DWall.EndX = _wallMeshInfo.points [2].x;
			_roomF3DWall.EndY = _wallMeshInfo.points [2].z;
			_roomF3DWall.WallLength = Vector3.Distance (_wallMeshInfo.points [3], _wallMeshInfo.points [2]);

			if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode) {
				// In Home mode the height is scaled by local Y; 2.8 at scale 0.3 gives 0.84. At
				// status 2, a hidden face gets height 0.001 and no waist lines. At status 1, any
				// scale below 1 skips the waist lines but keeps the scaled height.
				_roomF3DWall.WallHigh = Vector3.Distance (_wallMeshInfo.points [1], _wallMeshInfo.points [2]) * _roomWallGobj.transform.localScale.y;
				if (homeModeWallStatus == 2) {
					if (addWallMeshType == 1 && roomWallA != null && roomWallA.activeSelf == false) {
						ifDrawThisWall = false;
						_roomF3DWall.WallHigh = 0.001f;
					}
					if (addWallMeshType == 2 && roomWallB != null && roomWallB.activeSelf == false) {
						ifDrawThisWall = false;
						_roomF3DWall.WallHigh = 0.001f;
					}
				} else if (homeModeWallStatus == 1) {
					if (_roomWallGobj.transform.localScale.y < 1f) {
						ifDrawThisWall = false;
					}
				}
			} else {
				_roomF3DWall.WallHigh = Vector3.Distance (_wallMeshInfo.points [1], _wallMeshInfo.points [2]);
			}
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultWall 3");



		// Waist-line processing can lower WallHigh to the lowest waist-line floor margin, so it
		// runs after the height has been set.
		if (ifDrawThisWall) {
			SetCloudrenderResultYaoXianData (cloudRender, _roomF3DWall, _roomWall, ifUseWallMeshA);
		}

		// The default texture is longZeroNum. A positive product id is mapped to a texture id, and
		// the UV data comes from the texture record of the face that was used.
		_roomF3DWall.WallTextureID = longZeroNum;
		if (_wallTextureIDNew > 0) {
			_roomF3DWall.WallTextureID = CSencesController.Instance.fnGetTextureIDByProductID (_wallTextureIDNew.ToString ());
			MyTextureDto curTextureDto=null;
			if (_roomWall.WallMeshATex != null && ifUseWallMeshA) {
				curTextureDto = _roomWall.WallMeshATex;
			} else if (_roomWall.WallMeshBTex != null && !ifUseWallMeshA) {
				curTextureDto = _roomWall.WallMeshBTex;
			}
			if (curTextureDto != null) {
				double width=0,height=0,rotate=0,offsetX=0,offsetY=0;
				GetTexDtoData (curTextureDto, out width, out height, out rotate,out offsetX, out offsetY);
				_roomF3DWall.Width = width;
				_roomF3DWall.Height = height;
				_roomF3DWall.TextureUVRotate = rotate;
				_roomF3DWall.TextureUVXOffset = offsetX;
				_roomF3DWall.TextureUVYOffset = offsetY;
			}
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultWall 4");


		_roomF3DWall.WallCustomType = 0;
		// A custom image whose WallGUID matches this wall and whose state is not Delete is applied
		// here. A JuZhong image is added as a separate item. Any other image replaces the wall
		// texture, and since the loop does not stop, the last matching image wins.
		foreach (HouseUsedCustomImage huci in ShareMethods.currentProgramData.HouseUsedCustomImage) {
			if (huci.State == (int)state.Delete) {
				continue;
			}
			if (huci.WallGUID == _roomWall.gUID) {
				if (huci.ShowType == CustomImageType.JuZhong) {
					AddCustomImageToCloud (cloudRender,huci);
				} else {
					UserCustomImage _uci = CSencesController.Instance.fnGetUserCustomImageLocal (huci.ImageGUID);
					// long.Parse throws on a non-numeric id. A PingPu image sets WallCustomType 1,
					// a ZhengPu image sets 0, and any other type leaves the previous value.
					if (_uci.ID != null && long.Parse(_uci.ID) != 0) {
						_roomF3DWall.WallTextureID = longZeroNum;
						_roomF3DWall.WallCustomizedImageID = long.Parse(_uci.ID);
						_roomF3DWall.Width = huci.Width;
						_roomF3DWall.Height = huci.Height;
						switch (huci.ShowType) {
						case CustomImageType.PingPu:
							_roomF3DWall.WallCustomType = 1;
							break;
						case CustomImageType.ZhengPu:
							_roomF3DWall.WallCustomType = 0;
							break;
						}

						MyTextureDto curTextureDto=null;
						if (_roomWall.WallMeshATex != null && ifUseWallMeshA) {
							curTextureDto = _roomWall.WallMeshATex;
						} else if (_roomWall.WallMeshBTex != null && !ifUseWallMeshA) {
							curTextureDto = _roomWall.WallMeshBTex;
						}

						// When the used face has a texture record, its parsed size and UV values
						// overwrite the custom image's own Width and Height.
						if (curTextureDto != null) {
							double width=0,height=0,rotate=0,offsetX=0,offsetY=0;
							GetTexDtoData (curTextureDto, out width, out height, out rotate,out offsetX, out offsetY);
							_roomF3DWall.Width = width;
							_roomF3DWall.Height = height;
							_roomF3DWall.TextureUVRotate = rotate;
							_roomF3DWall.TextureUVXOffset = offsetX;
							_roomF3DWall.TextureUVYOffset = offsetY;
						}
					}
				}
			}
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultWall 5");
		// Each opening list is newly created and then filled by its helper for this wall and room.
		// The record is appended even when the face was hidden with height 0.001.
		_roomF3DWall.Doors = new List<CloudRenderProductDto> ();
		GetWallDoorList (_roomWall, _roomF3DWall.Doors, _room);
		_roomF3DWall.Windows = new List<CloudRenderProductDto> ();
		GetWallWindowList (_roomWall, _roomF3DWall.Windows, _room);
		_roomF3DWall.Holes = new List<CloudRenderProductDto> ();
		GetWallHoleList (_roomWall, _roomF3DWall.Holes, _room);


		cloudRender.Walls.Add (_roomF3DWall);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCloudRenderResultWall 6");
	}

	/// <summary>
	/// Parses the texture size and offset strings in "a_b" form, for example "800_600" giving 800
	/// and 600. Anything null, not split into exactly two parts, or containing "Infinity" leaves
	/// zeros. A non-numeric part makes double.Parse throw.
	/// </summary>
	private void GetTexDtoData(MyTextureDto _texDto,out double width,out double height, out double rotate, out double offsetX, out double offsetY)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetTexDtoData start");
		width=0;height=0;rotate=0;offsetX=0;offsetY=0;

		if (_texDto.TexSize != null && _texDto.TexSize.Split ('_').Length==2 && !_texDto.TexSize.Contains("Infinity"))
		{
			width = double.Parse(_texDto.TexSize.Split('_')[0]);
			height = double.Parse(_texDto.TexSize.Split('_')[1]);
		}
		// The angle is copied as is; a zero angle simply leaves the default 0.
		if (_texDto.TexAngle != 0)
		{
			rotate = _texDto.TexAngle;
		}
		if (_texDto.TexOffset != null && _texDto.TexOffset.Split ('_').Length==2 && !_texDto.TexOffset.Contains("Infinity"))
		{
			offsetX = double.Parse(_texDto.TexOffset.Split('_')[0]);
			offsetY = double.Parse(_texDto.TexOffset.Split('_')[1]);
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetTexDtoData end");
	}

	/// <summary>
	/// Adds the waist lines of one face to the wall record and clamps the wall height to the lowest
	/// waist-line floor margin.
	/// </summary>
	private void SetCloudrenderResultYaoXianData(CloudRenderResult cloudRender, CloudRenderWallDto _cloudW, RoomWallDto _roomWall,bool isMeshA)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudrenderResultYaoXianData start");
		foreach (YaoXianDto yaoxianDto in _roomWall.YaoXianList) {
			if (yaoxianDto == null || yaoxianDto.DeleteStatus == (int)state.Delete)
				continue;
			// The face filter is case-insensitive. For face A, lines whose WallMeshName contains
			// "b" are skipped; for face B, lines whose name contains "a" are skipped.
			if ((isMeshA && yaoxianDto.WallMeshName.ToLower ().Contains ("b")) ||
				((!isMeshA) && yaoxianDto.WallMeshName.ToLower ().Contains ("a")))
				continue;

			//现阶段不考虑腰线其他应用场景
			if (_cloudW.WallHigh > yaoxianDto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale) {
				//下边距小于墙体高度，下方则渲染
				_cloudW.WallHigh = yaoxianDto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
			}


			// The band geometry comes from a child of GlobalObject.yaoXianParent named after the
			// waist line's GUID; a missing child skips this line.
			GameObject _gobj = ShareMethods.GetSubGameObjectBySubName (GlobalObject.yaoXianParent, yaoxianDto.GUID);
			if (_gobj == null) {
				continue;
			}
			MeshFilter _mf = _gobj.GetComponent<MeshFilter> ();
			CloudRenderYaoXianDto _yaoxian = new CloudRenderYaoXianDto ();
			_yaoxian.points = GetYaoXianPoint (_roomWall, _mf.mesh.vertices, isMeshA, (float)(yaoxianDto.MarginFloor+_yaoxian.YaoXianWidth/2));

			_yaoxian.SelfTextureID = CSencesController.Instance.fnGetTextureIDByProductID (yaoxianDto.YaoXianTex.ProductID);
			// The width is converted the same way as the margin. The length is the wall length
			// plus half the width.
			_yaoxian.YaoXianWidth = yaoxianDto.Width/ShareMethods.exceptNum / ShareMethods.furnitureScale;
			_yaoxian.YaoXianLength = _cloudW.WallLength + (_yaoxian.YaoXianWidth / 2);

			_yaoxian.InnerPoints = new List<CloudRenderPointDto> ();

			//内部赋值
			GameObject _gobj1 = ShareMethods.GetSubGameObjectBySubName (GlobalObject.yaoXianParent, yaoxianDto.WallTex.GUID);

			if (_gobj1 == null) {
				continue;
			}
			MeshFilter _mf1 = _gobj1.GetComponent<MeshFilter> ();
			if (_mf1 == null) {
				continue;
			}
			//计算长宽高
			CloudRenderPointDto _PP1 = new CloudRenderPointDto ();
			// The two inner points come from vertices 3 and 2 of the inner band mesh. Mesh x, z
			// and y map to X, Y and Z, and Z is lowered by half the waist-line width.
			_PP1.X = _mf1.mesh.vertices [3].x;
			_PP1.Y = _mf1.mesh.vertices [3].z;
			_PP1.Z = _mf1.mesh.vertices [3].y - _yaoxian.YaoXianWidth / 2;

			_yaoxian.InnerPoints.Add (_PP1);

			CloudRenderPointDto _PP2 = new CloudRenderPointDto ();
			_PP2.X = _mf1.mesh.vertices [2].x;
			_PP2.Y = _mf1.mesh.vertices [2].z;
			_PP2.Z = _mf1.mesh.vertices [2].y - _yaoxian.YaoXianWidth / 2;

			_yaoxian.InnerPoints.Add (_PP2);

			// The inner texture is set only for a non-empty product id that is not the text "null"
			// and does not parse to 0. int.Parse throws on any other non-numeric text.
			if (yaoxianDto.WallTex.ProductID != null && yaoxianDto.WallTex.ProductID != string.Empty && 
				yaoxianDto.WallTex.ProductID.ToLower() != "null" && yaoxianDto.WallTex.ProductID.Length > 0 
				&& int.Parse(yaoxianDto.WallTex.ProductID) != 0) {
				_yaoxian.InnerTextureID = CSencesController.Instance.fnGetTextureIDByProductID (yaoxianDto.WallTex.ProductID);

				double width=0,height=0,rotate=0,offsetX=0,offsetY=0;
				GetTexDtoData (yaoxianDto.WallTex, out width, out height, out rotate,out offsetX, out offsetY);
				_yaoxian.InnerWallTextureLength = width;
				_yaoxian.InnerWallTextureWidth = height;
				_yaoxian.InnerWallTextureUVRotate = rotate;
				_yaoxian.InnerWallTextureUVX = offsetX;
				_yaoxian.InnerWallTextureUVY = offsetY;
			}
			// Custom images in the "yaoxianfenqu" category whose WallGUID contains the inner
			// band's GUID (compared without case) are applied here. A non-JuZhong image overrides
			// the inner texture size and sets WallCustomType.
			foreach (HouseUsedCustomImage huci in ShareMethods.currentProgramData.HouseUsedCustomImage) {
				if (huci.State == (int)state.Delete) {
					continue;
				}
				if (huci.BelongCategory == "yaoxianfenqu" && huci.WallGUID.ToLower().Contains(yaoxianDto.WallTex.GUID.ToLower())) {
					if (huci.ShowType == CustomImageType.JuZhong) {
						AddCustomImageToCloud (cloudRender,huci);
					} else {
						UserCustomImage _uci = CSencesController.Instance.fnGetUserCustomImageLocal (huci.ImageGUID);
						if (_uci.ID != null && long.Parse(_uci.ID) != 0) {
							_yaoxian.WallCustomType = 0;
							_yaoxian.WallCustomizedImageID = long.Parse(_uci.ID);
							_yaoxian.InnerWallTextureLength = huci.Width;
							_yaoxian.InnerWallTextureWidth = huci.Height;
							switch (huci.ShowType) {
							case CustomImageType.PingPu:
								_yaoxian.WallCustomType = 1;
								break;
							case CustomImageType.ZhengPu:
								_yaoxian.WallCustomType = 0;
								break;
							}
						}
					}
				}
			}

			//内部赋值
			RoomDto _room = ShareMethods.GetRoomDtoDataByGUID (_roomWall.RoomDtoGuid);
			// The inner band spans the full wall length. Its width is the distance between
			// vertices 2 and 1 of the inner mesh.
			_yaoxian.InnerLength = _cloudW.WallLength;
			_yaoxian.InnerWidth = Vector3.Distance (_mf1.mesh.vertices [2], _mf1.mesh.vertices [1]);
			//--赋值
			if (null == _cloudW.YaoXians) {
				_cloudW.YaoXians = new List<CloudRenderYaoXianDto> ();
			}
			_cloudW.YaoXians.Add (_yaoxian);
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudrenderResultYaoXianData end");
	}
}
