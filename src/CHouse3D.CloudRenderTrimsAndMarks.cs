/*
 * Builds the wall-trim, column-face, column-trim and floor/wall-mark data that CHouse3D adds to a
 * CloudRenderResult. The two wall-trim methods walk one face edge from its points[3] corner to its
 * points[2] corner. For each door, window or hole the trim crosses, they insert a left/right pair
 * of plan points, so the output runs start, pairs, end. The column methods read mesh vertices
 * straight from scene objects. The mark methods find each mark's scene object by a GUID-based
 * name, detach it briefly to read its position, and add a default-model product record.
 * CheckWallInRoom instead decides room membership with downward physics raycasts against floor
 * objects whose names hold the room GUID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using GaiaDrawingEnginee.Attachment;

public partial class CHouse3D : MonoBehaviour
{
	/// <summary>
	/// 获取腰线点的集合
	/// </summary>
	/// <returns>The yao xian point.</returns>
	private List<CloudRenderPointDto> GetYaoXianPoint(RoomWallDto wallDto, Vector3[] v3s, bool isMeshA, float marginFloor)
	{
		// Output order is the corner at v3s[3], then one left/right pair per kept opening, then
		// the corner at v3s[2]. X and Y take the world x and z, and Z is the trim height
		// marginFloor / exceptNum / furnitureScale, the same on every point.
		List<CloudRenderPointDto> list = new List<CloudRenderPointDto>();

		CloudRenderPointDto startPoint = new CloudRenderPointDto();
		startPoint.X = v3s[3].x;
		startPoint.Y = v3s[3].z;
		startPoint.Z = marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
		list.Add(startPoint);
		// Openings are only looked at when the wall has at least one door, window or hole;
		// otherwise the result is just the two corner points.
		if ((wallDto.WallDoorList != null && wallDto.WallDoorList.Count > 0)
		   || (wallDto.WallWindowList != null && wallDto.WallWindowList.Count > 0)
		   || (wallDto.WallHoleList != null && wallDto.WallHoleList.Count > 0))
		{
			// GetDoorWinListByWall fills the list for the chosen face; isMeshA is passed through
			// as the face flag.
			List<MyDoorWinInWall> doorWinList = null;
			if (isMeshA)
			{
				GetDoorWinListByWall(wallDto, out doorWinList, true);
			}
			else
			{
				GetDoorWinListByWall(wallDto, out doorWinList, false);
			}
			// Walks backwards so that Remove on the current item does not shift the items still to
			// be visited. Only openings whose vertical span contains the trim height are kept; the
			// span runs from marginFloor / exceptNum up to that plus the third realSize field.
			for (int i = doorWinList.Count - 1; i >= 0; i--)
			{
				MyDoorWinInWall mdwiw = doorWinList[i];
				float myMarFloor = 0;
				float myWidth = 0;
				if (mdwiw._myDoor != null)
				{
					// realSize is split on '_': field [2] is used here as the opening's vertical
					// extent, and field [0] further down as its width along the wall.
					string[] sizeArray = mdwiw._myDoor.realSize.Split('_');
					myMarFloor = (float)mdwiw._myDoor.marginFloor / ShareMethods.exceptNum;
					myWidth = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[2]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}
				else if (mdwiw._myWin != null)
				{
					string[] sizeArray = mdwiw._myWin.realSize.Split('_');
					myMarFloor = (float)mdwiw._myWin.marginFloor / ShareMethods.exceptNum;
					myWidth = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[2]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}
				else if (mdwiw._myHole != null)
				{
					string[] sizeArray = mdwiw._myHole.realSize.Split('_');
					myMarFloor = (float)mdwiw._myHole.marginFloor / ShareMethods.exceptNum;
					myWidth = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[2]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}

				// Both ends are inclusive, so a trim exactly at an opening's bottom or top still
				// counts as crossing it. For example, a bottom of 0.9 with an extent of 1.2 keeps
				// trims at heights from 0.9 to 2.1.
				if (myMarFloor <= marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale && marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale <= myMarFloor + myWidth)
				{
					continue;
				}
				else
				{
					doorWinList.Remove(mdwiw);
				}
			}

			// margList[0] and margList[1] are the face corners and form the segment that every
			// offset is measured along; the points appended after them leave those two entries
			// unchanged.
			List<Vector3> margList = new List<Vector3>();
			margList.Add(v3s[3]);
			margList.Add(v3s[2]);

			for (int i = 0; i < doorWinList.Count; i++)
			{
				MyDoorWinInWall mdwiw = doorWinList[i];
				float myDistance = 0;
				if (mdwiw._myDoor != null)
				{
					string[] sizeArray = mdwiw._myDoor.realSize.Split('_');
					myDistance = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}
				else if (mdwiw._myWin != null)
				{
					string[] sizeArray = mdwiw._myWin.realSize.Split('_');
					myDistance = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}
				else if (mdwiw._myHole != null)
				{
					string[] sizeArray = mdwiw._myHole.realSize.Split('_');
					myDistance = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}

				// The opening is centred on marginLeft: with marginLeft / exceptNum = 1.5 and a
				// width of 0.8, the pair sits at offsets 1.1 and 1.9 from the start corner.
				float leftWidth = (float)mdwiw.marginLeft / ShareMethods.exceptNum - myDistance / 2;
				float rightWidth = (float)mdwiw.marginLeft / ShareMethods.exceptNum + myDistance / 2;

				// Both points of the pair are measured along margList[0] to margList[1] with the
				// same helper, so left and right share one reference corner.
				Vector3 leftTempPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(margList[0], margList[1], leftWidth);
				margList.Add(leftTempPoint);
				CloudRenderPointDto leftCloudRenderPointDto = new CloudRenderPointDto();
				leftCloudRenderPointDto.X = leftTempPoint.x;
				leftCloudRenderPointDto.Y = leftTempPoint.z;
				leftCloudRenderPointDto.Z = marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
				list.Add(leftCloudRenderPointDto);

				Vector3 rightTempPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(margList[0], margList[1], rightWidth);
				margList.Add(rightTempPoint);
				CloudRenderPointDto rightCloudRenderPointDto = new CloudRenderPointDto();
				rightCloudRenderPointDto.X = rightTempPoint.x;
				rightCloudRenderPointDto.Y = rightTempPoint.z;
				rightCloudRenderPointDto.Z = marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
				list.Add(rightCloudRenderPointDto);
			}


		}
		// The closing corner is always added, so the list holds 2 + 2 × (kept openings) points and
		// never fewer than two.
		CloudRenderPointDto endPoint = new CloudRenderPointDto();
		endPoint.X = v3s[2].x;
		endPoint.Y = v3s[2].z;
		endPoint.Z = marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
		list.Add(endPoint);

		return list;
	}
	/// <summary>
	/// 检查墙体是否在指定房间内
	/// </summary>
	/// <returns>The wall in room.</returns>
	/// <param name="_roomWall">墙体数据</param>
	/// <param name="_room">房间数据</param>
	private bool CheckWallInRoom(RoomWallDto _roomWall, RoomDto _room)
	{
		// Returns true only when the room holds one of the wall's end points and a downward ray at
		// the wall's other end point hits a floor object of this room. A wall touching the room at
		// neither end returns false without any raycast.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckWallInRoom start");

		bool isInRoom = false;
		if (_room.PointGUIDList.Contains(_roomWall.BeginPointGUID) || _room.PointGUIDList.Contains(_roomWall.EndPointGUID))
		{
			RaycastHit[] hit = null;
			// If both end points are in the room, this branch is taken and the ray is cast at the
			// end point.
			if (_room.PointGUIDList.Contains(_roomWall.BeginPointGUID))
			{
				RoomPointDto pointDto = ShareMethods.GetPointDataByGUID(_roomWall.EndPointGUID);
				// Plan x and y are divided by exceptNum and used as world x and z; the ray starts
				// at height 1 and reaches 10000 units down.
				float pointx = (float)pointDto.x / exceptNum;
				float pointy = (float)pointDto.y / exceptNum;
				hit = Physics.RaycastAll(new Vector3(pointx, 1, pointy), Vector3.down, 10000f);
			}
			else if (_room.PointGUIDList.Contains(_roomWall.EndPointGUID))
			{
				RoomPointDto pointDto = ShareMethods.GetPointDataByGUID(_roomWall.BeginPointGUID);
				float pointx = (float)pointDto.x / exceptNum;
				float pointy = (float)pointDto.y / exceptNum;
				hit = Physics.RaycastAll(new Vector3(pointx, 1, pointy), Vector3.down, 10000f);

			}

			// A hit counts only if the object's name contains both "_3DFloor" and the room GUID,
			// so floors of other rooms under the same point are ignored.
			if (hit.Length > 0)
			{
				foreach (RaycastHit rh in hit)
				{
					if (rh.transform.name.Contains("_3DFloor") && rh.transform.name.Contains(_room.gUID))
					{
						isInRoom = true;
						break;
					}
				}
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckWallInRoom end");

		return isInRoom;
	}

	/// <summary>
	/// 设置 temp_gobj_wall_meshs 中所存储的mesh的四个坐标点
	/// </summary>
	private void SetGeQiangMeshPoints(List<CloudRenderPointDto> points, WallMeshInfo wmiA, WallMeshInfo wmiB, bool isMeshA)
	{
		// Appends exactly four plan points to the caller's list, with X and Y taken from world x
		// and z and Z left unset. It takes corners 3 and 2 of one face, then corners 2 and 3 of
		// the other, so the points run around the quad between the two faces in one direction.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetGeQiangMeshPoints start");

		if (isMeshA)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetGeQiangMeshPoints 1");

			CloudRenderPointDto wa_point_1 = new CloudRenderPointDto();
			wa_point_1.X = wmiA.points[3].x;
			wa_point_1.Y = wmiA.points[3].z;
			points.Add(wa_point_1);

			CloudRenderPointDto wa_point_2 = new CloudRenderPointDto();
			wa_point_2.X = wmiA.points[2].x;
			wa_point_2.Y = wmiA.points[2].z;
			points.Add(wa_point_2);

			CloudRenderPointDto wb_point_1 = new CloudRenderPointDto();
			// Corners taken from the other face are pulled 0.001 toward the matching corner of the
			// main face with Vector3.MoveTowards, which never moves past its target. For example,
			// two corners 0.2 apart end up 0.199 apart.
			Vector3 tempVector = Vector3.MoveTowards(wmiB.points[2], wmiA.points[2], 0.001f);
			wb_point_1.X = tempVector.x;
			wb_point_1.Y = tempVector.z;
			points.Add(wb_point_1);

			CloudRenderPointDto wb_point_2 = new CloudRenderPointDto();
			tempVector = Vector3.MoveTowards(wmiB.points[3], wmiA.points[3], 0.001f);
			wb_point_2.X = tempVector.x;
			wb_point_2.Y = tempVector.z;
			points.Add(wb_point_2);

		}
		else
		{
			// For face B the layout mirrors face A, with B's corners first. Here B's points[2] is
			// itself pulled 0.001 toward B's points[3] along its own edge, which does not happen
			// to face A's second corner.
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetGeQiangMeshPoints 2");

			CloudRenderPointDto wa_point_1 = new CloudRenderPointDto();
			wa_point_1.X = wmiB.points[3].x;
			wa_point_1.Y = wmiB.points[3].z;
			points.Add(wa_point_1);

			CloudRenderPointDto wa_point_2 = new CloudRenderPointDto();
			Vector3 tempVector = Vector3.MoveTowards(wmiB.points[2], wmiB.points[3], 0.001f);
			wa_point_2.X = tempVector.x;
			wa_point_2.Y = tempVector.z;
			points.Add(wa_point_2);

			CloudRenderPointDto wb_point_1 = new CloudRenderPointDto();
			tempVector = Vector3.MoveTowards(wmiA.points[2], wmiB.points[2], 0.001f);
			wb_point_1.X = tempVector.x;
			wb_point_1.Y = tempVector.z;
			points.Add(wb_point_1);

			CloudRenderPointDto wb_point_2 = new CloudRenderPointDto();
			tempVector = Vector3.MoveTowards(wmiA.points[3], wmiB.points[3], 0.001f);
			wb_point_2.X = tempVector.x;
			wb_point_2.Y = tempVector.z;
			points.Add(wb_point_2);

		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetGeQiangMeshPoints end");

	}
	/// <summary>
	/// 获取踢脚线点的集合
	/// </summary>
	/// <returns>The wall ti jiao xian point.</returns>
	/// <param name="wallDto">墙信息</param>
	/// <param name="wmi">当前墙体面的vector3集合</param>
	/// <param name="isMeshA">是否是A面</param>
	/// <param name="jiaoXianHeight">踢脚线高度</param>
	private List<CloudRenderPointDto> GetWallTiJiaoXianPoint(RoomWallDto wallDto, WallMeshInfo wmi, bool isMeshA, float jiaoXianHeight)
	{
		// Uses the same start, pairs, end layout as GetYaoXianPoint, but the points carry only X
		// and Y. An opening is kept whenever its bottom is at or below the skirting height,
		// whatever its extent above.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetWallTiJiaoXianPoint start");

		List<CloudRenderPointDto> list = new List<CloudRenderPointDto>();

		CloudRenderPointDto startPoint = new CloudRenderPointDto();
		startPoint.X = wmi.points[3].x;
		startPoint.Y = wmi.points[3].z;
		list.Add(startPoint);
		if ((wallDto.WallDoorList != null && wallDto.WallDoorList.Count > 0)
		   || (wallDto.WallWindowList != null && wallDto.WallWindowList.Count > 0)
		   || (wallDto.WallHoleList != null && wallDto.WallHoleList.Count > 0))
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetWallTiJiaoXianPoint 1");

			List<MyDoorWinInWall> doorWinList = null;
			if (isMeshA)
			{
				GetDoorWinListByWall(wallDto, out doorWinList, true);
			}
			else
			{
				GetDoorWinListByWall(wallDto, out doorWinList, false);
			}
			// The backward walk keeps Remove from skipping entries. For example, with
			// jiaoXianHeight / exceptNum = 0.1, a door at floor level 0 stays and a window at 0.9
			// is removed.
			for (int i = doorWinList.Count - 1; i >= 0; i--)
			{
				MyDoorWinInWall mdwiw = doorWinList[i];
				float myMarFloor = 0;
				if (mdwiw._myDoor != null)
				{
					myMarFloor = (float)mdwiw._myDoor.marginFloor / ShareMethods.exceptNum;
				}
				else if (mdwiw._myWin != null)
				{
					myMarFloor = (float)mdwiw._myWin.marginFloor / ShareMethods.exceptNum;
				}
				else if (mdwiw._myHole != null)
				{
					myMarFloor = (float)mdwiw._myHole.marginFloor / ShareMethods.exceptNum;
				}

				if (myMarFloor > jiaoXianHeight / ShareMethods.exceptNum)
				{
					doorWinList.Remove(mdwiw);
				}
			}

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetWallTiJiaoXianPoint 2");

			// Offsets are taken along the edge from points[3] to points[2] and centred on
			// marginLeft, as in GetYaoXianPoint.
			List<Vector3> margList = new List<Vector3>();
			margList.Add(wmi.points[3]);
			margList.Add(wmi.points[2]);


			for (int i = 0; i < doorWinList.Count; i++)
			{
				MyDoorWinInWall mdwiw = doorWinList[i];

				float myDistance = 0;
				if (mdwiw._myDoor != null)
				{
					string[] sizeArray = mdwiw._myDoor.realSize.Split('_');
					myDistance = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}
				else if (mdwiw._myWin != null)
				{
					string[] sizeArray = mdwiw._myWin.realSize.Split('_');
					myDistance = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}
				else if (mdwiw._myHole != null)
				{
					string[] sizeArray = mdwiw._myHole.realSize.Split('_');
					myDistance = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArray[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
				}

				float leftWidth = (float)mdwiw.marginLeft / ShareMethods.exceptNum - myDistance / 2;
				float rightWidth = (float)mdwiw.marginLeft / ShareMethods.exceptNum + myDistance / 2;

				Vector3 leftTempPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(margList[0], margList[1], leftWidth);
				margList.Add(leftTempPoint);
				CloudRenderPointDto leftCloudRenderPointDto = new CloudRenderPointDto();
				leftCloudRenderPointDto.X = leftTempPoint.x;
				leftCloudRenderPointDto.Y = leftTempPoint.z;
				list.Add(leftCloudRenderPointDto);

				Vector3 rightTempPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(margList[0], margList[1], rightWidth);
				margList.Add(rightTempPoint);
				CloudRenderPointDto rightCloudRenderPointDto = new CloudRenderPointDto();
				rightCloudRenderPointDto.X = rightTempPoint.x;
				rightCloudRenderPointDto.Y = rightTempPoint.z;
				list.Add(rightCloudRenderPointDto);
			}


		}

		// The end corner is added even when no opening is kept, giving a plain two-point line.
		CloudRenderPointDto endPoint = new CloudRenderPointDto();
		endPoint.X = wmi.points[2].x;
		endPoint.Y = wmi.points[2].z;
		list.Add(endPoint);

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetWallTiJiaoXianPoint end");

		return list;
	}

	/// <summary>
	/// 设置条线/柱面的点的集合
	/// </summary>
	private void SetCloudRenderResultLiangOrZhuMianData(CloudRenderResult cloudRender, RoomProductDto _proData, GameObject parentObj, GameObject mianGObj, CloudRenderProType proType, long textureID)
	{
		// Records one beam or column face and appends it to cloudRender.liangOrZhuMians. The
		// record holds the texture size, the face's width and height chosen from realSize by face
		// name and product type, the texture ID, and the mesh vertices in world space. It returns
		// early, adding no record, when either object is null.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultLiangOrZhuMianData start");

		if (parentObj == null || mianGObj == null)
		{
			return;
		}
		CloudRenderLiangOrZhuMianDto lomDto = new CloudRenderLiangOrZhuMianDto();
		lomDto.Width = _proData.liangZhuTexProTexWidth;
		lomDto.Height = _proData.liangZhuTexProTexHeight;

		string[] realSizeArr = _proData.realSize.Split('_');
		float length = 0;
		float width = 0;
		float height = 0;
		// The parse result is not checked. A field that fails to parse, or is skipped after an
		// earlier failure, stays 0, and a realSize without exactly three fields leaves all three
		// at 0.
		if (realSizeArr.Length == 3 && float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height))
		{ }
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultLiangOrZhuMianData 1");
		//计算出 mian 的尺寸
		if (proType == CloudRenderProType.Liang)
		{
			// For a beam, faces 01/02 use length × height, 03/04 use length × width and 05/06 use
			// width × height. A face name outside these six leaves mianWidth and mianHigh unset.
			if (mianGObj.name.ToLower() == "furniture01" || mianGObj.name.ToLower() == "furniture02")
			{
				lomDto.mianWidth = length;
				lomDto.mianHigh = height;
			}
			else if (mianGObj.name.ToLower() == "furniture03" || mianGObj.name.ToLower() == "furniture04")
			{
				lomDto.mianWidth = length;
				lomDto.mianHigh = width;
			}
			else if (mianGObj.name.ToLower() == "furniture05" || mianGObj.name.ToLower() == "furniture06")
			{
				lomDto.mianWidth = width;
				lomDto.mianHigh = height;
			}
		}
		else if (proType == CloudRenderProType.ZhuZi)
		{
			// For a column the pairs differ: 03/04 use width × height and 05/06 use length ×
			// width, while 01/02 stay length × height.
			if (mianGObj.name.ToLower() == "furniture01" || mianGObj.name.ToLower() == "furniture02")
			{
				lomDto.mianWidth = length;
				lomDto.mianHigh = height;
			}
			else if (mianGObj.name.ToLower() == "furniture03" || mianGObj.name.ToLower() == "furniture04")
			{
				lomDto.mianWidth = width;
				lomDto.mianHigh = height;
			}
			else if (mianGObj.name.ToLower() == "furniture05" || mianGObj.name.ToLower() == "furniture06")
			{
				lomDto.mianWidth = length;
				lomDto.mianHigh = width;
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultLiangOrZhuMianData 2");

		lomDto.textureID = textureID;

		// The face is detached while its vertices are read. Afterwards it is attached to
		// parentObj, which becomes its parent whatever the parent was before.
		mianGObj.transform.parent = null;
		MeshFilter myMeshFilter = mianGObj.GetComponent<MeshFilter>();
		Mesh myMesh = myMeshFilter.mesh;


		if (mianGObj.name.ToLower() == "furniture04")
		{//需要将点倒序
			for (int i = myMesh.vertices.Length - 1; i >= 0; i--)
			{
				Vector3 v3 = myMesh.vertices[i];
				// TransformPoint gives world coordinates, and X, Y, Z keep x, y, z as they are
				// here, unlike the wall trims, which map world z to Y.
				Vector3 mv3 = mianGObj.transform.TransformPoint(v3);
				CloudRenderPointDto itemPoint = new CloudRenderPointDto();
				itemPoint.X = mv3.x;
				itemPoint.Y = mv3.y;
				itemPoint.Z = mv3.z;
				lomDto.points.Add(itemPoint);
			}

		}
		else
		{
			for (int i = 0; i < myMesh.vertices.Length; i++)
			{
				Vector3 v3 = myMesh.vertices[i];
				Vector3 mv3 = mianGObj.transform.TransformPoint(v3);
				CloudRenderPointDto itemPoint = new CloudRenderPointDto();
				itemPoint.X = mv3.x;
				itemPoint.Y = mv3.y;
				itemPoint.Z = mv3.z;
				lomDto.points.Add(itemPoint);
			}
		}
		mianGObj.transform.parent = parentObj.transform;

		cloudRender.liangOrZhuMians.Add(lomDto);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultLiangOrZhuMianData end");

	}


	/// <summary>
	/// 设置地标和墙标
	/// </summary>
	private void SetCloudRenderResultFloorMarkAndWallMarkData(CloudRenderResult cloudRender, RoomDto _room)
	{
		// Passing null for _room collects marks from every room. Otherwise floor marks must belong
		// to the room, and wall marks must sit on one of its walls.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultFloorMarkAndWallMarkData start");

		//地标
		List<RoomFloorMark> floorMarks = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRoomFloorMarks();
		foreach (RoomFloorMark item in floorMarks)
		{
			// Only wall-aligned floor marks are exported.
			if (item.RoomFloorMarkType != RoomFloorMarkType.AlignWall)
			{
				continue;
			}

			if (_room != null && item.Room.GUID != _room.gUID)
			{
				continue;
			}


			// A mark whose product data has a nonzero productID is skipped. int.Parse throws if
			// productID is not a plain integer.
			RoomProductDto tempProductData = ShareMethods.GetProductDataByGUID(item.GUID);
			if (tempProductData != null && int.Parse(tempProductData.productID) != 0)
			{
				continue;
			}

			// A null wall mark selects the floor-mark path in the helper.
			addFloorMarkOrWallMarkToCloudRenderData(item, null, cloudRender);
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultFloorMarkAndWallMarkData 1");

		//墙标
		List<WallMark> wallMarks = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWallMarks();
		foreach (WallMark item in wallMarks)
		{
			// Only actual-size wall marks are exported.
			if (item.WallMarkType != WallMarkType.ActualSize)
			{
				continue;
			}
			if (_room != null && !_room.WallGUIDList.Contains(item.Wall.GUID))
			{
				continue;
			}

			RoomProductDto tempProductData = ShareMethods.GetProductDataByGUID(item.GUID);
			if (tempProductData != null && int.Parse(tempProductData.productID) != 0)
			{
				continue;
			}

			addFloorMarkOrWallMarkToCloudRenderData(null, item, cloudRender);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultFloorMarkAndWallMarkData end");

	}
	/// <summary>
	/// 向CloudRender中添加地标或墙标
	/// </summary>
	private void addFloorMarkOrWallMarkToCloudRenderData(RoomFloorMark _floorMark, WallMark _wallMark, CloudRenderResult cloudRender)
	{
		// One of the two marks is expected. The floor mark wins if both are given, and with
		// neither the method returns without adding anything. The scene object name is the GUID
		// plus a fixed suffix.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addFloorMarkOrWallMarkToCloudRenderData start");

		string name = null;
		GaiaDrawingEnginee.Specification3 _spec;
		float markLength;
		float markWidth;
		float markHeight;
		if (_floorMark != null)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addFloorMarkOrWallMarkToCloudRenderData 1");
			name = _floorMark.GUID + "_3DFloorMark";
			_spec = _floorMark.Specification;
			markLength = AccurateDrawCreateGObj.current.floorMarkDefaultLength;
			markWidth = AccurateDrawCreateGObj.current.floorMarkDefaultWidth;
			markHeight = AccurateDrawCreateGObj.current.floorMarkDefaultHeight;
		}
		else if (_wallMark != null)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addFloorMarkOrWallMarkToCloudRenderData 2");
			name = _wallMark.GUID + "_3DWallMark";
			_spec = _wallMark.Specification;
			markLength = AccurateDrawCreateGObj.current.wallMarkDefaultLength;
			markWidth = AccurateDrawCreateGObj.current.wallMarkDefaultWidth;
			markHeight = AccurateDrawCreateGObj.current.wallMarkDefaultHeight;
		} else
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addFloorMarkOrWallMarkToCloudRenderData 3");
			return;
		}

		// GameObject.Find only finds active objects, so an inactive or absent mark object leads to
		// no product.
		GameObject fm_Wm_gObj = GameObject.Find(name);

		GameObject parentObj = null;
		// Detaching keeps the world position, so the localPosition read below equals the world
		// position.
		if (fm_Wm_gObj != null && fm_Wm_gObj.transform.parent!=null)
		{
			parentObj = fm_Wm_gObj.transform.parent.gameObject;
			fm_Wm_gObj.transform.parent = null;
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addFloorMarkOrWallMarkToCloudRenderData 4");
		CloudRenderProductDto croDto = new CloudRenderProductDto();
		croDto.isMiniVersion = false;
		croDto.ProductID = 0;
		croDto.isDefModel = 1;//默认模型
		croDto.Length = _spec.Length;
		croDto.Width = _spec.Width;
		croDto.Height = _spec.Height;

		// A product is added only when the object exists and has a first child; floor marks read
		// their turn from that child.
		if (fm_Wm_gObj != null && fm_Wm_gObj.transform.childCount>0 && fm_Wm_gObj.transform.GetChild(0)!=null)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addFloorMarkOrWallMarkToCloudRenderData 5");

			croDto.Coordinate = new CloudRenderPointDto();//坐标点

			croDto.Coordinate.X = fm_Wm_gObj.transform.localPosition.x;
			croDto.Coordinate.Y = fm_Wm_gObj.transform.localPosition.y;
			croDto.Coordinate.Z = fm_Wm_gObj.transform.localPosition.z;

			croDto.RotateAngle = new CloudRenderRotateAngle();
			if (_floorMark != null)
			{
				croDto.defModelType = 6;//地标 默认模型类型
				croDto.RotateAngle.X = 0;
				// Rotation is stored as 180 minus the Unity y angle, so a child turned 30 degrees
				// gives 150.
				croDto.RotateAngle.Y = -fm_Wm_gObj.transform.GetChild(0).localRotation.eulerAngles.y + 180;
				croDto.RotateAngle.Z = 0;
			}
			else if (_wallMark != null)
			{
				croDto.defModelType = 7;//墙标 默认模型类型

				croDto.RotateAngle.X = 0;
				croDto.RotateAngle.Y = -fm_Wm_gObj.transform.localRotation.eulerAngles.y + 180;
				croDto.RotateAngle.Z = 0;
			}

			// Scale is the mark's size over the default model size, with length on X, height on Y
			// and width on Z, and X is negated. For example, a length twice the default gives X =
			// -2.
			float scaleX = _spec.Length / markLength;
			float scaleY = _spec.Height / markHeight;
			float scaleZ = _spec.Width / markWidth;
			croDto.Scale = new CloudRenderScale();//缩放
			croDto.Scale.X = -scaleX;
			croDto.Scale.Y = scaleY;
			croDto.Scale.Z = scaleZ;

			croDto.standardModelScale = new CloudRenderScale();//标准模型，缩放
			croDto.standardModelScale.X = -scaleX;
			croDto.standardModelScale.Y = scaleY;
			croDto.standardModelScale.Z = scaleZ;

			croDto.u3dIsStandardModel = false;//是否是标准模型
			croDto.TextureID = 0;

			cloudRender.Products.Add(croDto);

			// The earlier parent is restored only inside this branch.
			if (parentObj != null)
			{
				fm_Wm_gObj.transform.parent = parentObj.transform;
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addFloorMarkOrWallMarkToCloudRenderData end");

	}
	/// <summary>
	/// 设置柱子腰线数据
	/// </summary>
	private void SetCloudRenderResultYaoXianOnColumn(CloudRenderResult cloudRender, RoomProductDto _proData)
	{
		// Adds one record to cloudRender.YaoXiansOnColumn for each column trim that is not deleted
		// and whose trim and inner objects both exist under GlobalObject.yaoXianParent. The list
		// is created on first use.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultYaoXianOnColumn start");

		if (_proData.zhuZiYaoXianList == null)
		{
			return;
		}
		if (cloudRender.YaoXiansOnColumn == null)
		{
			cloudRender.YaoXiansOnColumn = new List<CloudRenderYaoXianDto>();
		}

		foreach (YaoXianDto item in _proData.zhuZiYaoXianList)
		{
			if (item.DeleteStatus == 1)
			{
				continue;
			}

			GameObject yaoxianObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, item.GUID);
			if (yaoxianObj == null)
			{
				continue;
			}
			GameObject innerWallObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, item.WallTex.GUID);
			if (innerWallObj == null)
			{
				continue;
			}

			CloudRenderYaoXianDto linDto = new CloudRenderYaoXianDto();

			// Outline and inner points are mesh-local vertices taken at every fourth index.
			linDto.points = GetYaoXianOnColumnPoints(yaoxianObj);
			linDto.SelfTextureID = CSencesController.Instance.fnGetTextureIDByProductID(item.YaoXianTex.ProductID);
			// The trim width goes through the same exceptNum and furnitureScale divisions as the
			// wall trim height; YaoXianLength is fixed at 0.
			linDto.YaoXianWidth = item.Width / ShareMethods.exceptNum / ShareMethods.furnitureScale;
			linDto.YaoXianLength = 0;
			linDto.InnerPoints = GetYaoXianOnColumnPoints(innerWallObj);
			// The inner texture fields are filled only when ProductID is non-empty, is not the
			// text "null" and parses to a nonzero integer; otherwise they keep their defaults.
			if (item.WallTex.ProductID != null && item.WallTex.ProductID != string.Empty && item.WallTex.ProductID.ToLower() != "null" && item.WallTex.ProductID.Length > 0 && int.Parse(item.WallTex.ProductID) != 0)
			{//如果柱面里贴图不为空，就填值，为空就给默认值
				linDto.InnerTextureID = CSencesController.Instance.fnGetTextureIDByProductID(item.WallTex.ProductID);

				double innerWallTextureLength = 0;
				double innerWallTextureWidth = 0;
				double innerWallTextureUVRotate = 0;
				double innerWallTextureUVX = 0;
				double innerWallTextureUVY = 0;

				GetTexDtoData(item.WallTex, out innerWallTextureLength, out innerWallTextureWidth, out innerWallTextureUVRotate, out innerWallTextureUVX, out innerWallTextureUVY);

				linDto.InnerWallTextureLength = innerWallTextureLength;
				linDto.InnerWallTextureWidth = innerWallTextureWidth;
				linDto.InnerWallTextureUVRotate = innerWallTextureUVRotate;
				linDto.InnerWallTextureUVX = innerWallTextureUVX;
				linDto.InnerWallTextureUVY = innerWallTextureUVY;
			}


			// Inner length and width are the column's realSize fields 0 and 1 divided by 1000, so
			// 600_400 gives 0.6 and 0.4. float.Parse throws on a malformed field.
			string[] realSizeArr = _proData.realSize.Split('_');
			float innerLength = float.Parse(realSizeArr[0]);
			float innerWidth = float.Parse(realSizeArr[1]);
			linDto.InnerLength = innerLength / 1000f;
			linDto.InnerWidth = innerWidth / 1000f;
			linDto.InnerHeight = GetYaoXianOnColumnFenQuHeight(innerWallObj); //分区高度


			cloudRender.YaoXiansOnColumn.Add(linDto);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultYaoXianOnColumn end");

	}
	/// <summary>
	/// 获取点的集合
	/// </summary>
	/// <returns>The yao xian on column points.</returns>
	/// <param name="gObj">G object.</param>
	private List<CloudRenderPointDto> GetYaoXianOnColumnPoints(GameObject gObj)
	{
		// Reads the mesh in local space, without TransformPoint, and keeps vertices 0, 4, 8 and so
		// on; a mesh of 12 vertices gives 3 points.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetYaoXianOnColumnPoints start");

		List<CloudRenderPointDto> points = new List<CloudRenderPointDto>();
		for (int i = 0; i < gObj.GetComponent<MeshFilter>().mesh.vertices.Length; i++)
		{
			if (i % 4 == 0)
			{
				CloudRenderPointDto point = new CloudRenderPointDto();
				Vector3 createrVector = gObj.GetComponent<MeshFilter>().mesh.vertices[i];
				point.X = createrVector.x;
				point.Y = createrVector.y;
				point.Z = createrVector.z;
				points.Add(point);
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetYaoXianOnColumnPoints end");

		return points;
	}
	/// <summary>
	/// 获取柱子腰线的分区高度
	/// </summary>
	/// <returns>The yao xian on column fen qu height.</returns>
	double GetYaoXianOnColumnFenQuHeight(GameObject gObj)
    {
		// The height is the local-space distance between the mesh's first two vertices, so the
		// mesh needs at least two; vertices (0,0,0) and (0,0.3,0) give 0.3.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetYaoXianOnColumnFenQuHeight start");

		Vector3 verta = gObj.GetComponent<MeshFilter>().mesh.vertices[0];
		Vector3 vertb = gObj.GetComponent<MeshFilter>().mesh.vertices[1];
		double height = Vector3.Distance(verta, vertb);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetYaoXianOnColumnFenQuHeight end");

		return height;
	}
}
