/*
 * Copies a serialized set of furniture groups, textures and wall trims from another room into a
 * chosen target room, in both the 2D plan and the 3D view. Callers first set the target room GUID
 * and drop point with setRoomAndPos. LoadQuickCopy then saves the whole house data as JSON, clears
 * the target room, gives the incoming groups, products and boDaXian new GUIDs, merges them into
 * ShareMethods.currentProgramData and starts the 2D and 3D loaders.
 * QuickCopyShowroomChangeComplete later snaps 3D-only products onto walls, moves boDaXian points
 * relative to the placed group node and reports loaded and dropped products as JSON. CancelSuDa
 * instead restores the saved JSON and reloads the room. The calls share state through fields:
 * rayRoom, endPos, roomGroupDto, groupMaxDto, LoadedGroups, OldRoomGUID, oldHouseJson, and
 * isFastLoad, which gates completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

/// <summary>
/// Each instance registers itself in the static current field during Awake, so other scripts reach
/// the loader through FastLoadShowRoom.current rather than through a scene search.
/// </summary>
public class FastLoadShowRoom : MonoBehaviour {
	
	/// <summary>
	/// Holds whichever instance ran Awake last and stays null until one has.
	/// </summary>
	public static FastLoadShowRoom current = null;
	
	/// <summary>
	/// GUID of the target room. Later filters test it with rayRoom.Contains(productRoomGuid), so a
	/// product matches when its room GUID is any substring of this value, not only an exact match.
	/// </summary>
	private string rayRoom;
	
	/// <summary>
	/// Drop point for the copied content. LoadQuickCopy writes it into the top group's coordinate
	/// as "x_y"; for example (120.5, -30) becomes "120.5_-30".
	/// </summary>
	private Vector2 endPos = new Vector2();
	
	/// <summary>
	/// Parsed payload of the current load. It stays alive after LoadQuickCopy because
	/// QuickCopyShowroomChangeComplete reads its groupProList, RoomGroupProductDtoList and boDaXian
	/// lists again.
	/// </summary>
	private RoomGroupDto roomGroupDto;
	
	/// <summary>
	/// The payload group with the smallest Level. Its Products string decides which object is
	/// selected after loading, and its GUID locates the 2D group node whose transform places
	/// 3D-only products and boDaXian points.
	/// </summary>
	private HouseGroupProduct groupMaxDto;
	
	/// <summary>
	/// RoomDtoGuid of the first payload product, read before products are moved to the target room.
	/// It identifies the source room in the completion JSON, and it keeps its previous value when a
	/// payload has no products.
	/// </summary>
	private string OldRoomGUID;
	
	/// <summary>
	/// Raised by LoadQuickCopy and lowered at the start of QuickCopyShowroomChangeComplete.
	/// Completion returns at once unless it is raised, so its work runs once per load.
	/// </summary>
	public bool isFastLoad = false;

	// Use this for initialization
	void Awake () {
		// Static registration used by every external caller of this loader.
		current = this;
	}
	
	void Start () {
		
	}
	
	/// <summary>
	/// Only stores the values; nothing is checked here. LoadQuickCopy falls back to the first room
	/// when this GUID matches no room, and it must run after this call for endPos to reach the
	/// dropped group.
	/// </summary>
	public void setRoomAndPos(string _rayRoom,Vector2 _endPos){
		rayRoom = _rayRoom;
		endPos = _endPos;
	}
	
	/// <summary>
	/// GUIDs of payload groups whose Level is not 1. They are collected before
	/// ChangeCurDataGroupAroundGUID runs, so the list keeps the GUIDs as they arrived, not the
	/// regenerated ones, and completion reports them comma-joined as LoadedGroup.
	/// </summary>
	private List<string> LoadedGroups = new List<string>();
	
	/*
	 * 加载快 速复制其他房间的组  1
	*/
	public void LoadQuickCopy(string jsonvalue)
	{
		
		// Progress markers written through AddLogStrMessage appear all through the loader and only
		// trace which stage was reached.
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopy start");
		// An empty house ends the call before isFastLoad is raised, so a later
		// QuickCopyShowroomChangeComplete does nothing.
		if(ShareMethods.currentProgramData.RoomList.Count == 0) return;
		
		// Fills the shared wall category list through the out parameter the first time it is
		// needed.
		if(DrawRoomScript.drawRoomScript.wallCategorys.Count == 0) CSencesController.Instance.fnWallCategorys(out DrawRoomScript.drawRoomScript.wallCategorys);
		
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopy start 11");
		
		// Cleared on every load so the completion report lists only groups from this payload.
		LoadedGroups.Clear();
		
		isFastLoad = true;
		
		// A rayRoom that finds no room is replaced by the first room's GUID, so every later lookup
		// by rayRoom in this class finds a room.
		RoomDto curRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
		
		
		if(curRoom == null)
		{
			curRoom = ShareMethods.currentProgramData.RoomList[0];
			rayRoom = curRoom.gUID;
		}
		
		// Makes the target room the current clicked room for the rest of the program.
		ShareMethods.currentClickRoomGUID = curRoom.gUID;
		
		//生成一个老的Json变量，如果取消或是删除组
		//则将老的变量重新写到当前变量中，然后重新加载一遍。注意重新加载资源不要重新下载了
		oldHouseJson = null;
		// The snapshot is serialized before ClearChooseRoomAllProduct and before the merge, so
		// restoring it in CancelSuDa brings back both the cleared content and the state without
		// the copied groups.
		oldHouseJson = JsonMapper.ToJson(ShareMethods.currentProgramData);
		
		// Clearing happens before the payload is merged. Otherwise the clear would also delete the
		// incoming groups, because it selects groups by RoomDtoGUID and products by the room's
		// GUID list.
		ClearChooseRoomAllProduct(curRoom);
		
		roomGroupDto = JsonMapper.ToObject<RoomGroupDto>(jsonvalue);
		
		if(roomGroupDto.groupProList.Count > 0)
		{
			// Read from the first product before the loop further down sets every product's
			// RoomDtoGuid to the target room.
			OldRoomGUID = roomGroupDto.groupProList[0].RoomDtoGuid;
		}
		
		foreach(HouseGroupProduct item in roomGroupDto.groupList)
		{
			// Level-1 groups are left out of the report.
			if(item.Level != 1){
				LoadedGroups.Add(item.GUID);
			}
		}
		
		// New GUIDs let the same payload be loaded more than once, or into several rooms, without
		// clashing with objects already in currentProgramData. This must run before the AddRange
		// calls below.
		ChangeCurDataGroupAroundGUID(roomGroupDto);
		
		// Minimum search seeded at 1000. A group is chosen only when its Level is strictly lower,
		// so ties keep the first one: with Levels 2, 1, 1 the first Level-1 group wins. When
		// groupList is empty, groupMaxDto keeps whatever it held before.
		int maxLevel = 1000;
		foreach(HouseGroupProduct item in roomGroupDto.groupList)
		{
			// Every copied group, not only the top one, is moved to the target room.
			item.RoomDtoGUID = curRoom.gUID;
			if(maxLevel > item.Level)
			{
				groupMaxDto = item;
				maxLevel = item.Level;
			}
		}
		
		foreach(RoomProductDto p in roomGroupDto.groupProList)
		{
			// Products are moved to the target room, and the Contains check keeps the room's GUID
			// list free of duplicates.
			p.RoomDtoGuid  = curRoom.gUID;
			
			if(!curRoom.RoomProductDtoGUIDList.Contains(p.gUID))
			{
				curRoom.RoomProductDtoGUIDList.Add(p.gUID);
			}
		}

		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopy one");

		// Only the top group gets the drop point. Sub-groups and products keep their stored
		// positions relative to it.
		groupMaxDto.coordinate = endPos.x + "_" + endPos.y;
		
		// The groups and products are appended after renaming, so the house never holds the
		// payload's original GUIDs.
		ShareMethods.currentProgramData.groupProductList.AddRange(roomGroupDto.groupList);
		
		ShareMethods.currentProgramData.RoomProductDtoList.AddRange(roomGroupDto.groupProList);
		
		// The copied ceiling texture replaces the blank one left by ClearChooseRoomAllProduct only
		// when it has a non-empty ProductID. Otherwise the room keeps the blank texture and a null
		// ceilingTextureID.
		if(roomGroupDto.CeilingTex != null && roomGroupDto.CeilingTex.ProductID != null && roomGroupDto.CeilingTex.ProductID != string.Empty && roomGroupDto.CeilingTex.ProductID.Length > 0)
		{
			curRoom.CeilingTex = roomGroupDto.CeilingTex;
			curRoom.ceilingTextureID = roomGroupDto.CeilingTex.ProductID;
		}
		
		// Same rule for the floor texture and floorTextureID.
		if(roomGroupDto.FloorTex != null && roomGroupDto.FloorTex.ProductID != null && roomGroupDto.FloorTex.ProductID != string.Empty && roomGroupDto.FloorTex.ProductID.Length > 0)
		{
			curRoom.FloorTex = roomGroupDto.FloorTex;
			curRoom.floorTextureID = roomGroupDto.FloorTex.ProductID;
		}

		// Custom images on the target room's floor or ceiling are keyed "<roomGUID>_3DFloor" and
		// "<roomGUID>_3DCeil". State 1 marks them as gone, and every loop over
		// HouseUsedCustomImage here skips State 1.
		foreach(HouseUsedCustomImage item in ShareMethods.currentProgramData.HouseUsedCustomImage)
		{
			if(item.State == 1)
			{
				continue;
			}
			if(item.WallGUID == (curRoom.gUID + "_3DFloor"))
			{
				item.State = 1;
			}
			else if(item.WallGUID == (curRoom.gUID + "_3DCeil"))
			{
				item.State = 1;
			}
		}
		
		// Each treatment below is the first list entry whose Default flag is 0. If no entry
		// qualifies, the variable stays null and that treatment is not applied to any wall.
		RoomGroupWallDto roomGroupWallDto = null;
		RoomGroupYaoXianDto roomGroupYaoXianDto = null;
		RoomGroupTiJiaoXianDto roomGroupTiJiaoXianDto = null;
		RoomGroupDingXianDto roomGroupDingXianDto = null;
		
		foreach(RoomGroupWallDto item in roomGroupDto.RoomGroupWallDtoList)
		{
			if(item.DefaultWall == 0)
			{
				roomGroupWallDto = item;
				break;
			}
		}
		
		foreach(RoomGroupYaoXianDto item in roomGroupDto.RoomGroupYaoXianDtoList)
		{
			if(item.DefaultYaoXian == 0)
			{
				roomGroupYaoXianDto = item;
				break;
			}
		}
		
		foreach(RoomGroupTiJiaoXianDto item in roomGroupDto.RoomGroupTiJiaoXianDtoList)
		{
			if(item.DefaultTiJiaoXian == 0)
			{
				roomGroupTiJiaoXianDto = item;
				break;
			}
		}
		
		foreach(RoomGroupDingXianDto item in roomGroupDto.RoomGroupDingXianDtoList)
		{
			if(item.DefaultDingXian == 0)
			{
				roomGroupDingXianDto = item;
				break;
			}
		}

		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopy two");
		// Get2DWallMeshInRoom gives the room on each side of a wall. Only a side whose room is the
		// target gets the copied treatments, so a wall shared with a neighbour changes on one face
		// only. The Length > 5 test passes over rooms with short or empty GUIDs.
		foreach(string wallGUID in curRoom.WallGUIDList)
		{
			RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
			
			RoomDto ARoom = null;
			RoomDto BRoom = null;
			ShareMethods.Get2DWallMeshInRoom(wall, out ARoom, out BRoom);
			
			if(ARoom != null)
			{
				if(ARoom.gUID.Length > 5 && ARoom.gUID == curRoom.gUID)
				{
					if(roomGroupWallDto != null)
					{
						// Side A takes the copied wall texture and its ProductID as the texture
						// ID.
						wall.WallMeshATex = roomGroupWallDto.wallTex;
						wall.WallmeshATextureID = roomGroupWallDto.wallTex.ProductID;
					}
					
					foreach(HouseUsedCustomImage item in ShareMethods.currentProgramData.HouseUsedCustomImage)
					{
						if(item.State == 1)
						{
							continue;
						}
						// Custom images on side A are found by a lower-cased WallMeshName
						// containing "a". They are marked gone and their 2D object under
						// furniturePanel is destroyed.
						if(item.WallGUID == wallGUID && item.WallMeshName.ToLower().Contains("a"))
						{
							item.State = 1;
							
							GameObject subGameObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.furniturePanel,item.gUID);
							
							if(subGameObj != null)
							{
								GameObject.Destroy(subGameObj);
							}
						}
					}
					
			        if(roomGroupYaoXianDto != null)
			        {
			          // The payload's single yaoxian is cloned for each matching wall side with
			          // new GUIDs, so each side owns a separate entry bound to this wall and mesh
			          // "a".
			          YaoXianDto yaoxian = roomGroupYaoXianDto.yaoXianDto.Clone();
			          string yaoxianGUID = System.Guid.NewGuid().ToString();
			          yaoxian.GUID = yaoxianGUID;
			          string texGUID = System.Guid.NewGuid().ToString();
			          yaoxian.WallTex.GUID = texGUID;
			          string yaoxianTexGUID = System.Guid.NewGuid().ToString();
			          yaoxian.YaoXianTex.GUID = texGUID;
			          yaoxian.WallGUID = wall.gUID;
			          yaoxian.WallMeshName = "a";
			          wall.YaoXianList.Add(yaoxian);
			        }

			        if(roomGroupTiJiaoXianDto != null)
			        {
			          // Side A takes the copied tiJiaoXian and dingXian IDs and heights. Nothing
			          // is built here; LoadQuickCopyOtherObject3D builds them from this data.
			          wall.WallMeshATiJiaoXianID = roomGroupTiJiaoXianDto.WallMeshTiJiaoXianID;
			          wall.WallMeshATiJiaoXianHeight = roomGroupTiJiaoXianDto.WallMeshTiJiaoXianHeight;
			        }
			        if(roomGroupDingXianDto != null)
			        {
			          wall.WallMeshADingXianID = roomGroupDingXianDto.WallMeshDingXianID;
			          wall.WallMeshADingXianHeight = roomGroupDingXianDto.WallMeshDingXianHeight;
			        }
				}
			}
			
			if(BRoom != null)
			{
				// Mirror of side A for side B. A wall whose two sides both face the target room
				// gets both treatments.
				if(BRoom.gUID.Length > 5 && BRoom.gUID == curRoom.gUID)
				{
					if(roomGroupWallDto != null)
					{
						wall.WallMeshBTex = roomGroupWallDto.wallTex;
						wall.WallmeshBTextureID = roomGroupWallDto.wallTex.ProductID;
					}
					
					foreach(HouseUsedCustomImage item in ShareMethods.currentProgramData.HouseUsedCustomImage)
					{
						if(item.State == 1)
						{
							continue;
						}
						// Same lower-cased name test with "b" for custom images on side B.
						if(item.WallGUID == wallGUID && item.WallMeshName.ToLower().Contains("b"))
						{
							item.State = 1;
							
							GameObject subGameObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.furniturePanel,item.gUID);
							
							if(subGameObj != null)
							{
								GameObject.Destroy(subGameObj);
							}
						}
					}
					
			        if(roomGroupYaoXianDto != null)
			        {
			          // Separate clone for side B, with mesh name "b".
			          YaoXianDto yaoxian = roomGroupYaoXianDto.yaoXianDto.Clone();
			          string yaoxianGUID = System.Guid.NewGuid().ToString();
			          yaoxian.GUID = yaoxianGUID;
			          string texGUID = System.Guid.NewGuid().ToString();
			          yaoxian.WallTex.GUID = texGUID;
			          string yaoxianTexGUID = System.Guid.NewGuid().ToString();
			          yaoxian.YaoXianTex.GUID = texGUID;
			          yaoxian.WallGUID = wall.gUID;
			          yaoxian.WallMeshName = "b";
			          wall.YaoXianList.Add(yaoxian);
			        }

					if(roomGroupTiJiaoXianDto != null)
					{
			          wall.WallMeshBTiJiaoXianID = roomGroupTiJiaoXianDto.WallMeshTiJiaoXianID;
			          wall.WallMeshBTiJiaoXianHeight = roomGroupTiJiaoXianDto.WallMeshTiJiaoXianHeight;
					}
			        if(roomGroupDingXianDto != null)
			        {
			          wall.WallMeshBDingXianID = roomGroupDingXianDto.WallMeshDingXianID;
			          wall.WallMeshBDingXianHeight = roomGroupDingXianDto.WallMeshDingXianHeight;
			        }
				}
			}
		}
		
		//添加波打线
		foreach(RoomGroupBoDaXianDto item in roomGroupDto.RoomGroupBoDaXianDtoList)
		{
			// The renamed boDaXian entries are attached to the target room and appended to its
			// list.
			item.boDaXian.RoomGUID = curRoom.gUID;
			curRoom.BoDaXianList.Add(item.boDaXian);
		}
		
		// Passes true to add the room's product counts, matching the false call at the start of
		// ClearChooseRoomAllProduct.
		ShareMethods.shareMethods.createOrRemoveProductNumByRoom(curRoom,true);
		
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopy three");

		if(ShareMethods.is3D)
		{
			// Load3DQuickCopyShowRoom begins with yield return 0, so its body runs a frame later,
			// after the synchronous 2D build and writeCurHouseLayoutData below have finished.
			StartCoroutine(Load3DQuickCopyShowRoom(false,true));
			Load2DQuickCopyShowRoom(true);
		}
		else
		{
			// In 2D mode the other rooms are covered by a dark translucent overlay, which
			// completion or restore removes later.
			CreateOcclusionCullingRoom(curRoom);
			Load2DQuickCopyShowRoom(true);
		}
		
		// The merged layout is written out before any asset has finished loading.
		ShareMethods.shareMethods.writeCurHouseLayoutData();
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopy end");
	}
	
	/*
	 * 当前选择房间的删除操作 2
	*/
	public void ClearChooseRoomAllProduct(RoomDto room)
	{
		// A null room is ignored, so CancelSuDa can call this without checking.
		if(room == null)
		{
			return;
		}
		
		// Product counts are removed while the room's data still lists its old content.
		ShareMethods.shareMethods.createOrRemoveProductNumByRoom(room,false);
		
		ShareMethods.shareMethods.AddLogStrMessage("ClearChooseRoomAllProduct start");

		
		// The room gets blank ceiling and floor textures with null IDs. LoadQuickCopy replaces
		// them only when the payload has textures.
		room.CeilingTex = new MyTextureDto();
		room.FloorTex = new MyTextureDto();
		
		room.ceilingTextureID = null;
		room.floorTextureID = null;
		
		// The plan floor object's texture is dropped, its material rebuilt from the now blank room
		// data, and its mesh refreshed to the room's floor width and height.
		GameObject floor3D = ShareMethods.GetFloorGObj(room.gUID);
		floor3D.GetComponent<Renderer>().material.mainTexture = null;
		ChangeFloorMaterial.changeFloorMaterial(floor3D,room);
		
		float width,height;
		ChangeFloorMaterial.getFloorWidthAndHeight(room,out width,out height);
		ShareMethods.Refresh2DFloorMesh(floor3D,width,height);

		GameObject Ceil3D = null;
		GameObject Floor3D = null;
		// The 3D floor and ceiling are reset the same way when they exist; the ceiling becomes a
		// white, untextured material.
		ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(room.gUID,out Ceil3D,out Floor3D);
		if(Floor3D != null)
		{
			Floor3D.GetComponent<Renderer>().material.mainTexture = null;
			ChangeFloorMaterial.changeFloorMaterial(Floor3D,room);
			ShareMethods.Refresh3DFloorMesh(Floor3D,width, height,true);
		}
		if(Ceil3D != null)
		{
			ChangeFloorMaterial.changeFloorMaterial(Ceil3D,false);
			Ceil3D.GetComponent<Renderer>().material.color = Color.white;
			Ceil3D.GetComponent<Renderer>().material.mainTexture = null;
		}
		
		//波打线
		foreach(BoDaXianDto item in room.BoDaXianList)
		{
			
			// For each boDaXian, the 3D and then the 2D objects are destroyed, with their textures
			// dropped first. The entry is only marked DeleteStatus 1 and stays in BoDaXianList.
			List<GameObject> groupSubObjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(item,false);

			for(int j = 0; j < groupSubObjs.Count; j++)
			{
				if(groupSubObjs[j] == null)
				{
					continue;
				}
				if(groupSubObjs[j].GetComponent<Renderer>() != null)
				{
					groupSubObjs[j].GetComponent<Renderer>().material.mainTexture = null;
				}
				GameObject.Destroy(groupSubObjs[j]);
			}
			
			List<GameObject> groupSubObjs3 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs2D(item,false);
			
			for(int j = 0; j < groupSubObjs3.Count; j++)
			{
				if(groupSubObjs3[j] == null)
				{
					continue;
				}
				
				if(groupSubObjs3[j].GetComponent<Renderer>() != null)
				{
					groupSubObjs3[j].GetComponent<Renderer>().material.mainTexture = null;
				}
				GameObject.Destroy(groupSubObjs3[j]);
			}
			item.DeleteStatus = 1;
		}
		
		// Products listed on the room lose their 2D and 3D objects and are marked deleted. Their
		// GUIDs stay in RoomProductDtoGUIDList.
		foreach(string GUID in room.RoomProductDtoGUIDList)
		{
			RoomProductDto product = ShareMethods.GetProductDataByGUID(GUID);
			
			GameObject product2D = ShareMethods.GetProductGObj(GUID);
			GameObject product3D = ShareMethods.GetProduct3DGObj(GUID);
			
			if(product2D != null)
			{
				if(product2D.GetComponent<UITexture>() != null)
				{
					product2D.GetComponent<UITexture>().mainTexture = null;
				}
				
				// DestroyImmediate removes the object within this call, unlike Destroy, which
				// waits until the end of the frame.
				GameObject.DestroyImmediate(product2D);
			}
			
			if(product3D != null)
			{
				if(product3D.transform.childCount > 0)
				{
					// Only children of the model's first child have their textures dropped, and
					// children whose lower-cased name contains "xnt" keep theirs.
					for(int j = 0; j < product3D.transform.GetChild(0).childCount;j++)
					{
						GameObject child = product3D.transform.GetChild(0).GetChild(j).gameObject;
						
						if(!child.name.ToLower().Contains("xnt") && child.GetComponent<Renderer>() != null)
						{
							child.GetComponent<Renderer>().material.mainTexture = null;
						}
					}
				}
				GameObject.DestroyImmediate(product3D);
			}
			
			if(product != null)
			{
				product.DeleteStatus = 1;
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage("ClearChooseRoomAllProduct one");

		// Every group assigned to the room is soft-deleted together with its sub-groups, its
		// products' scene objects and its 2D and 3D group nodes.
		foreach(HouseGroupProduct item in ShareMethods.currentProgramData.groupProductList)
		{

			if(item == null)
			{
			    continue;
			}
			
			if(item.RoomDtoGUID != room.gUID)
			{
			    continue;
			}
			
			item.DeleteStatus = 1;
			
			List<HouseGroupProduct> subGroups = GroupController.Instance.GetGroupSubGroups(item);
			foreach(HouseGroupProduct subGroup in subGroups)
			{
				if(subGroup != null)
				{
					subGroup.DeleteStatus = 1;
				}
			}
			
			List<string> subProductGUID = GroupController.Instance.GetGroupAllSubProduct(item);
			
			for(int i = 0; i < subProductGUID.Count; i++)
			{
				RoomProductDto product = ShareMethods.GetProductDataByGUID(subProductGUID[i]);
				if(product == null)
				{
					continue;
				}
				GameObject product2DGUID = ShareMethods.GetProductGObj(subProductGUID[i]);
				GameObject product3DGUID = ShareMethods.GetProduct3DGObj(subProductGUID[i]);
				
				if(product2DGUID != null)
				{
					GameObject.Destroy(product2DGUID);
				}
				if(product3DGUID != null)
				{
					GameObject.Destroy(product3DGUID);
				}
				
				if(product != null)
				{
					product.DeleteStatus = 1;
					
					// A product of category 3175 with a bedding link clears the partner's
					// BeddingGUID, so the surviving partner does not point at a deleted product.
					if(product.categoryID == 3175 && product.BeddingGUID!=null && product.BeddingGUID.Length > 5)
					{
						RoomProductDto bedddingPro= ShareMethods.GetProductDataByGUID(product.BeddingGUID);
						
						if(bedddingPro != null)
						{
							bedddingPro.BeddingGUID = null;
						}
					}
				}
			}
			
			GameObject groupObj = GroupController.Instance.getGroupNodeObjIn2D(item.GUID);
			
			if(groupObj != null)
			{
				GameObject.Destroy(groupObj);
			}
			
			if(GroupController.Instance.getGroupNodeObjIn3D(item.GUID) != null)
			{
				GameObject groupObjIn3D = GroupController.Instance.getGroupNodeObjIn3D(item.GUID);
				
				// setCurrentXNTNull is called before the 3D group node is destroyed, each time
				// such a node exists.
				DrawWallSizeInfo.current.setCurrentXNTNull();
				if(groupObjIn3D != null)
				{
					GameObject.Destroy(groupObjIn3D);
				}
			}
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("ClearChooseRoomAllProduct two");

		// Side-by-side reset of every wall face that faces this room: texture data cleared,
		// tiJiaoXian and dingXian IDs emptied with zero heights, yaoxian on that side deleted, and
		// the 3D mesh shown with the "UnityCore/maopiqiang" resource texture.
		foreach(string WallGUID in room.WallGUIDList)
		{
			RoomWallDto wall = ShareMethods.GetWallDataByGUID(WallGUID);
			
			if(wall == null)
			{
				continue;
			}
			
			// The height passed to Refresh3DWallMesh comes from the room the wall records as its
			// own, which may differ from the room being cleared.
			RoomDto curRoomDtoText = ShareMethods.GetRoomDtoDataByGUID(wall.RoomDtoGuid);
			
			RoomDto ARoom = null;
			RoomDto BRoom = null;
			ShareMethods.Get2DWallMeshInRoom(wall, out ARoom, out BRoom);
			
			GameObject wallObj = ShareMethods.getWallObjectByGUID(WallGUID);
			GameObject aMash = ShareMethods.GetSubGameObjectBySubName(wallObj,"WallMesh_A");
			GameObject bMash = ShareMethods.GetSubGameObjectBySubName(wallObj,"WallMesh_B");
			if(ARoom != null)
			{
				if(ARoom.gUID.Length > 5 && ARoom.gUID == room.gUID)
				{
					wall.WallMeshATex = new MyTextureDto();
					wall.WallmeshATextureID = string.Empty;
					
			        wall.WallMeshATiJiaoXianID = string.Empty;
			        wall.WallMeshATiJiaoXianHeight = 0;
			        wall.WallMeshADingXianID = string.Empty;
			        wall.WallMeshADingXianHeight = 0;
			        
			        foreach(YaoXianDto yaoXian in wall.YaoXianList)
			        {
			        	if(yaoXian.DeleteStatus == 1)
			        	{
			        		continue;
			        	}
			        	// This test is case-sensitive, unlike the lower-cased name checks used for
			        	// custom images.
			        	if(yaoXian.WallMeshName.Contains("a"))
				        {
				            DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(yaoXian,true);
				        }
			        }
			        
			        if(aMash != null)
			        {
			        	aMash.GetComponent<Renderer>().material.mainTexture = null;
						aMash.GetComponent<Renderer>().material.mainTexture = Resources.Load("UnityCore/maopiqiang") as Texture;
						ShareMethods.Refresh3DWallMesh(aMash,aMash.GetComponent<Renderer>().material.mainTexture,ShareMethods.returnRoomHeight(curRoomDtoText),true);
						
						GameObject tiao = null;
						GameObject ding = null;
						
						// The tiJiaoXian and dingXian objects on side "a" are removed one at a
						// time, setting curTiJiaoXianAndDingXian just before each
						// DeleteTiJiaoXianAndDingXian call.
						ShareMethods.GetWallTiJiaoXianAndDingXian(wall.gUID,"a",out tiao, out ding);
						
						if(tiao != null)
						{
							CHouse3D.cHouse3D.curTiJiaoXianAndDingXian = tiao;
							CHouse3D.cHouse3D.DeleteTiJiaoXianAndDingXian(false);
						}
						if(ding != null)
						{
							CHouse3D.cHouse3D.curTiJiaoXianAndDingXian = ding;
							CHouse3D.cHouse3D.DeleteTiJiaoXianAndDingXian(false);
						}
			        }
				}
			}
			
			if(BRoom != null)
			{
				if(BRoom.gUID.Length > 5 && BRoom.gUID == room.gUID)
				{
					wall.WallMeshBTex = new MyTextureDto();
					wall.WallmeshBTextureID = string.Empty;

			        wall.WallMeshBTiJiaoXianID = string.Empty;
			        wall.WallMeshBTiJiaoXianHeight = 0;
			        wall.WallMeshBDingXianID = string.Empty;
			        wall.WallMeshBDingXianHeight = 0;
			        
			        foreach(YaoXianDto yaoXian in wall.YaoXianList)
			        {
			        	if(yaoXian.DeleteStatus == 1)
			        	{
			        		continue;
			        	}
			        	if(yaoXian.WallMeshName.Contains("b"))
				        {
				            DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(yaoXian,true);
				        }
			        }
			        
			        if(bMash != null)
			        {
			        	bMash.GetComponent<Renderer>().material.mainTexture = null;
						bMash.GetComponent<Renderer>().material.mainTexture = Resources.Load("UnityCore/maopiqiang") as Texture;
						ShareMethods.Refresh3DWallMesh(bMash,bMash.GetComponent<Renderer>().material.mainTexture,ShareMethods.returnRoomHeight(curRoomDtoText),true);
						
						GameObject tiao = null;
						GameObject ding = null;
						
						ShareMethods.GetWallTiJiaoXianAndDingXian(wall.gUID,"b",out tiao, out ding);
						
						if(tiao != null)
						{
							CHouse3D.cHouse3D.curTiJiaoXianAndDingXian = tiao;
							CHouse3D.cHouse3D.DeleteTiJiaoXianAndDingXian(false);
						}
						if(ding != null)
						{
							CHouse3D.cHouse3D.curTiJiaoXianAndDingXian = ding;
							CHouse3D.cHouse3D.DeleteTiJiaoXianAndDingXian(false);
						}
			        }
				}
			}  
		}
		
		// Scene objects left without data after the clear are swept in both views.
		ShareMethods.shareMethods.clearAll2DDontUsedPro();
		ShareMethods.shareMethods.clearAll3DDontUsedPro();
		
		ShareMethods.shareMethods.AddLogStrMessage("ClearChooseRoomAllProduct end");
	}
	
	/// <summary>
	/// JSON of the whole currentProgramData taken at the start of LoadQuickCopy. It is null until a
	/// load has run, and CancelSuDa rebuilds the house data from it.
	/// </summary>
	private string oldHouseJson; 

	private RoomDto CancelSuDaqian;
	
	
	/*
	 * 创建遮罩的房间方块
	*/
	public void CreateOcclusionCullingRoom(RoomDto room)
	{
		ShareMethods.shareMethods.AddLogStrMessage("CreateOcclusionCullingRoom start");
		// The overlay container "RoomOcclusionCulling" under houseAnchor is reused when present,
		// so repeated calls add clones to the same parent.
		GameObject OcclusionCullingRoom = ShareMethods.GetSubGameObjectBySubName(GlobalObject.houseAnchor,"RoomOcclusionCulling");
		
		
		if(OcclusionCullingRoom == null)
		{
			OcclusionCullingRoom = new GameObject();
			OcclusionCullingRoom.transform.parent = GlobalObject.houseAnchor.transform;
			
			OcclusionCullingRoom.transform.localScale = new Vector3(1,1,1);
			OcclusionCullingRoom.transform.localPosition = new Vector3(0,0,0);
			
			OcclusionCullingRoom.name = "RoomOcclusionCulling";
		}
		
		// Every live room other than the target gets a copy of its floor object.
		foreach(RoomDto curRoomDto in ShareMethods.currentProgramData.RoomList)
		{
			if(curRoomDto.DeleteStatus == 1)
			{
				continue;
			}
			
			if(curRoomDto.gUID == room.gUID)
			{
				continue;
			}
			
			GameObject floorObj = ShareMethods.GetFloorGObj(curRoomDto.gUID);
			
			if(floorObj != null)
			{
				//给每一个房间一个方块
				GameObject floor2D = GameObject.Instantiate(floorObj);
				
				if(floor2D != null)
				{
					floor2D.name = floor2D.name + "-Culling";
					floor2D.transform.parent = OcclusionCullingRoom.transform;

					for (int i = 0; i < floor2D.transform.childCount; i++) {
						GameObject tx = floor2D.transform.GetChild(i).gameObject;
						tx.SetActive(false);
									}
					floor2D.transform.localScale = new Vector3(1,1,1);

					// The copy drops the original floor's tag, and its local position under the
					// container is reset to (0,0,-45).
					floor2D.tag = "Untagged";
					floor2D.GetComponent<Renderer>().material.mainTexture = null;
					floor2D.transform.localPosition = new Vector3(0,0,-45);
					
					// A transparent shader with black at alpha 0.5 turns each copy into a
					// half-dark cover over that room.
					floor2D.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
					floor2D.GetComponent<Renderer>().material.color = new Color(0,0,0,0.5f);
					
				}
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage("CreateOcclusionCullingRoom end");
	}
	
	/*
	 * 只创建2D下户型的组 3
	*/
	public void Load2DQuickCopyShowRoom(bool isSuccess)
	{
		
		ShareMethods.shareMethods.AddLogStrMessage("Load2DQuickCopyShowRoom start");
		// Group levels in 2D are set before any product box is created.
		GroupController.Instance.setGroupLevel2D();
		
		if(ShareMethods.currentProgramData.RoomProductDtoList.Count > 0)
		{
			foreach(RoomProductDto curRoomGroupDto in ShareMethods.currentProgramData.RoomProductDtoList)
			{
				if(curRoomGroupDto == null)
				{
					continue;
				}
				
				// Products with a RoomDtoGuid not found inside rayRoom are skipped; products with
				// a null RoomDtoGuid pass this filter.
				if(curRoomGroupDto.RoomDtoGuid != null && !rayRoom.Contains(curRoomGroupDto.RoomDtoGuid)){
					continue;
				}
			
				
				if(curRoomGroupDto.DeleteStatus == 1)
				{
					continue;
				}
				
				// A wallGUID naming a floor or ceiling is cleared, so such products are no longer
				// tied to a wall.
				if(curRoomGroupDto.wallGUID != null && curRoomGroupDto.wallGUID.Length > 5)
				{
					if((curRoomGroupDto.wallGUID.Contains("Floor") || curRoomGroupDto.wallGUID.Contains("Ceil")))
					{
						curRoomGroupDto.wallGUID = string.Empty;
					}
				}

				// A product that already has a 2D object is left alone. This lets the method run
				// again from LoadQuickCopyOtherObject3D without duplicating 2D objects.
				GameObject rObj = ShareMethods.GetProductGObj(curRoomGroupDto.gUID);
				
				if(rObj != null)
				{
					continue;
				}
				Products product = CSencesController.Instance.fnGetProducts(curRoomGroupDto.productID);

				if(product != null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(product.ButtonImageUrl,product);
					
					// Categories that exist only in 3D get a button image download but no 2D
					// loading box.
					if(!ShareMethods.shareMethods.isOnlyCreateIn3D(curRoomGroupDto.categoryID))
					{
						DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn2D(curRoomGroupDto, product);
					}
				}
				
				if(curRoomGroupDto.RoomDtoGuid != null && curRoomGroupDto.RoomDtoGuid != string.Empty)
				{
					RoomDto curRoomDto = ShareMethods.GetRoomDtoDataByGUID(curRoomGroupDto.RoomDtoGuid);
					
					if(curRoomDto != null)
					{
						// Registers the product in its room in the 2D view when that room still
						// exists.
						CHouse2D.cHouse2D.SetProductInRoomByGUID(curRoomGroupDto.gUID,curRoomDto.gUID);
					}
				}
			}
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("Load2DQuickCopyShowRoom one");

		// Only a successful run outside 3D raises isBeginLoadSuDa. In 3D, Load3DQuickCopyShowRoom
		// raises it instead.
		if(isSuccess && !ShareMethods.is3D)
		{
			ShareMethods.shareMethods.isBeginLoadSuDa = true;
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("Load2DQuickCopyShowRoom end");
		
	}
	
	/*
	 * 加载好产品后，选中组进行操作 4
	*/
	public void CurrentChoose2DProduct()
	{
		// The first product of the top group that has a 2D object becomes the tapped and chosen
		// object.
		if(groupMaxDto.Products != null && groupMaxDto.Products.Length > 0)
		{
			string[] proGUIDs = groupMaxDto.Products.Split(',');
			
			foreach(string item in proGUIDs)
			{
				GameObject pro = ShareMethods.GetProductGObj(item);
				
				if(pro != null)
				{
					DrawRoomScript.drawRoomScript.ontapGObj = pro;
					DrawRoomScript.drawRoomScript.currentChooseProduct = pro;
					
					break;
				}
			}
		}
		else
		{
			// Without top-group products, the first live group in the room whose first product has
			// a 2D object is chosen. Later groups are tried when that lookup gives null.
			RoomDto curRoom =  ShareMethods.GetRoomDtoDataByGUID(rayRoom);
			
			foreach(HouseGroupProduct curItem in ShareMethods.currentProgramData.groupProductList)
			{
				if(curItem == null || curItem.DeleteStatus == 1)
				{
				    continue;
				}
				
				if(curItem.RoomDtoGUID == curRoom.gUID)
				{
					string[] proGUIDs = curItem.Products.Split(',');
					
					if(proGUIDs.Length > 0)
					{
						//如果是加载单个组，那么这个产品有可能是通用组
						DrawRoomScript.drawRoomScript.ontapGObj = ShareMethods.GetProductGObj(proGUIDs[0]);
					    DrawRoomScript.drawRoomScript.currentChooseProduct = ShareMethods.GetProductGObj(proGUIDs[0]);
					    
						if(DrawRoomScript.drawRoomScript.currentChooseProduct != null)
						{
							break;
						}
					}
				}
			}
		}
	}
	
	/*
	 * 加载好产品后，选中组进行操作 5
	*/
	public void CurrentChoose3DProduct()
	{
		// Same choice as CurrentChoose2DProduct, using 3D objects and CHouse3D's current product.
		if(groupMaxDto.Products != null && groupMaxDto.Products.Length > 0)
		{
			string[] proGUIDs = groupMaxDto.Products.Split(',');
			
			foreach(string item in proGUIDs)
			{
				GameObject pro3D = ShareMethods.GetProduct3DGObj(item);
				
				if(pro3D != null)
				{
					CHouse3D.cHouse3D.currentChooseProduct = pro3D;
					break;
				}
			}
		}
		else
		{
			// Fallback to the room's first live group whose first product has a 3D object.
			RoomDto curRoom =  ShareMethods.GetRoomDtoDataByGUID(rayRoom);
			
			foreach(HouseGroupProduct curItem in ShareMethods.currentProgramData.groupProductList)
			{
				if(curItem == null || curItem.DeleteStatus == 1)
				{
				    continue;
				}
				
				if(curItem.RoomDtoGUID == curRoom.gUID)
				{
					string[] proGUIDs = curItem.Products.Split(',');
					
					if(proGUIDs.Length > 0)
					{
						CHouse3D.cHouse3D.currentChooseProduct = ShareMethods.GetProduct3DGObj(proGUIDs[0]);
						if(CHouse3D.cHouse3D.currentChooseProduct != null)
						{
							break;
						}
					}
				}
			}
		}
	}
	
	
	
	/*
	 * 创建户型的墙地面3D 饰品产品等  6
	*/
	public IEnumerator Load3DQuickCopyShowRoom(bool isCreateOther,bool beginLoadSuDa)
	{
		// Waits one frame before building, so work queued by the caller in the same frame runs
		// first.
		yield return 0;
		
		ShareMethods.shareMethods.AddLogStrMessage("Load3DQuickCopyShowRoom start");
		
		RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
		
		foreach(HouseGroupProduct item in ShareMethods.currentProgramData.groupProductList)
		{
			if(item == null)
			{
				continue;
			}
			
			// Split on a non-null string always gives at least one element. For each group in the
			// room, all its product GUIDs are added once to the room list, and the products are
			// moved to the room.
			if(item.RoomDtoGUID.Contains(currentRoom.gUID) &&  item.Products != null && item.Products.Split(',').Length > 0)
			{
				string[] proGUIDs = item.Products.Split(',');
				
				foreach(string pItem in proGUIDs)
				{
					if(!currentRoom.RoomProductDtoGUIDList.Contains(pItem))
					{
						currentRoom.RoomProductDtoGUIDList.Add(pItem);
					}
					
					RoomProductDto pItem1 = ShareMethods.GetProductDataByGUID(pItem);
					
					if(pItem1 != null)
					{
						pItem1.RoomDtoGuid = currentRoom.gUID;
					}
				}
			}
			
		}

		ShareMethods.shareMethods.AddLogStrMessage("Load3DQuickCopyShowRoom one");
		
		// Group levels in 3D are set before products are attached to group nodes.
		GroupController.Instance.setGroupLevel3D();

		ShareMethods.shareMethods.AddLogStrMessage("Load3DQuickCopyShowRoom two");
		foreach(RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
		{
			if(item == null)
			{
				continue;
			}
			
			if(item.DeleteStatus == 1)
			{
				continue;
			}
			
			bool blackHas = false;
			
			
			// In the first pass isCreateOther is false, so 3D-only categories wait.
			// QuickCopyShowroomChangeComplete first snaps them to walls, then the second pass
			// through LoadQuickCopyOtherObject3D passes true and creates them.
			if(!isCreateOther)
			{
				blackHas = ShareMethods.shareMethods.isOnlyCreateIn3D(item.categoryID);
			}
			
		    if(blackHas)
		    {
		      continue;
		    }
		   
		    if(item.RoomDtoGuid != null && item.RoomDtoGuid.Contains(currentRoom.gUID))
		    {
		    	RoomProductDto roomGroupDto = item;
		    	
		    	//如果3D下已经创建过了，那么就调整位置和父节点，不用生成
		    	if(ShareMethods.GetProduct3DGObj(roomGroupDto.gUID) != null)
				{
					GameObject pro3DObj = ShareMethods.GetProduct3DGObj(roomGroupDto.gUID);
					
					HouseGroupProduct tempGroup = null;
					HouseGroupProduct groupDto = null;
					
					GroupController.Instance.GetProductInGroupAndLevel1Group(roomGroupDto.gUID,out tempGroup,out groupDto);
					
					
					if(tempGroup != null)
					{
						//为了避免已经创建过了组，不再重复创建一次
						if(GroupController.Instance.getGroupNodeObjIn3D(tempGroup.GUID) == null)
						{
							GroupController.Instance.addGroupParentNodeIn3D(tempGroup);
						}
						GameObject groupParentObj = GroupController.Instance.getGroupNodeObjIn3D(tempGroup.GUID);
				        pro3DObj.transform.parent = groupParentObj.transform;
						string[] coordinates = roomGroupDto.coordinate.Split('_');
						// The stored 2D coordinate "x_y" becomes 3D x and z, and marginFloor
						// becomes y, each divided by exceptNum. If exceptNum were 100, "300_-150"
						// with marginFloor 80 would give (3, 0.8, -1.5).
						pro3DObj.transform.localPosition =  new Vector3(float.Parse(coordinates[0])/ShareMethods.exceptNum,(float)roomGroupDto.marginFloor/ShareMethods.exceptNum,float.Parse(coordinates[1])/ShareMethods.exceptNum);
					}

					continue;
				}
		    	
		        Products product = null;
		        
		        //根据产品ID获取产品
		        product = CSencesController.Instance.fnGetProducts(roomGroupDto.productID);
		        if(product == null)
		        {
		        	continue;
		        }
				
					//判断产品姿势模型纹理是不是与数据相同，如果不同，那么手动更正
					if(product.ModelList.Count > 0)
					{
						// When the catalog's first model differs from the stored ModelID, the
						// stored model with its single stored makeup is put in its place. When
						// only the makeup differs and MakeupID parses to a non-zero integer, the
						// makeup list is replaced.
						if(product.ModelList[0].ID != roomGroupDto.ModelID)
						{
							ProductModels modelPro = CSencesController.Instance.fnGetProductModels(roomGroupDto.ModelID);
							modelPro.ModelMakeUPList = new List<ProductModelTextures>();
							modelPro.ModelMakeUPList.Add(CSencesController.Instance.fnGetProductModelTextures(roomGroupDto.MakeupID));
							product.ModelList[0] = modelPro;
						}
						else if(product.ModelList[0].ModelMakeUPList.Count > 0 && product.ModelList[0].ModelMakeUPList[0].ID != roomGroupDto.MakeupID && int.Parse(roomGroupDto.MakeupID) != 0)
						{
							product.ModelList[0].ModelMakeUPList.Clear();
							product.ModelList[0].ModelMakeUPList.Add(CSencesController.Instance.fnGetProductModelTextures(roomGroupDto.MakeupID));
						}
					}

			        if(product.proSort == ProduceSortList.defaultShiPinID)
			        {
			            // Products of the shiPin sort are queued once per GUID.
			            // LoadQuickCopyOtherObject3D later passes each queued entry to
			            // setShiPinHeightOrBedding.
			            if(!ShareMethods.shareMethods.willDownloadedShiPin.ContainsKey(roomGroupDto.gUID))
			            {
			              ShareMethods.shareMethods.willDownloadedShiPin.Add(roomGroupDto.gUID,product);
			            }
			        }
			        
			        // Creates the 3D loading box, which loads the model for this product.
			        DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(roomGroupDto,product);
			}
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("Load3DQuickCopyShowRoom three");
		
		// After the boxes are queued, the same selection rule as CurrentChoose3DProduct picks the
		// object chosen in 3D.
		if(groupMaxDto.Products != null && groupMaxDto.Products.Length > 0)
		{
			string[] proGUIDs = groupMaxDto.Products.Split(',');
			
			foreach(string item in proGUIDs)
			{
				GameObject pro3D = ShareMethods.GetProduct3DGObj(item);
				
				if(pro3D != null)
				{
					CHouse3D.cHouse3D.currentChooseProduct = pro3D;
					break;
				}
			}
		}
		else
		{
			RoomDto curRoom =  ShareMethods.GetRoomDtoDataByGUID(rayRoom);
			
			foreach(HouseGroupProduct curItem in ShareMethods.currentProgramData.groupProductList)
			{
				if(curItem == null || curItem.DeleteStatus == 1)
				{
				    continue;
				}
				
				if(curItem.RoomDtoGUID == curRoom.gUID)
				{
					if(curItem.Products != null && curItem.Products.Length > 0)
					{
						string[] proGUIDs = curItem.Products.Split(',');
						
						if(proGUIDs.Length > 0)
						{
							GameObject pro3D = ShareMethods.GetProduct3DGObj(proGUIDs[0]);
							if(pro3D != null)
							{
								CHouse3D.cHouse3D.currentChooseProduct = pro3D;
								break;
							}
						}
					}
				}
			}
		}
		
		if(beginLoadSuDa)
		{
			//增加另一个协程是为了快速加载完成后，延后加载3D户型中的这俩个东西
			ShareMethods.shareMethods.isBeginLoadSuDa = true;
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("Load3DQuickCopyShowRoom end");
	}
	
	
	/*
	 *  7
	*/
	public void QuickCopyShowroomChangeComplete()
	{
		
		// Returns unless LoadQuickCopy raised isFastLoad, so stray calls leave the data untouched.
		if(!isFastLoad)
		{
			return;
		}
		// Loading indicator "1" is shown for the rest of completion.
		CUserInterface.fnSetLoading("1");
		ShareMethods.shareMethods.AddLogStrMessage("QuickCopyShowroomChangeComplete start");

		
		isFastLoad = false;
		RoomDto curRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
		
		// The 2D node of the top group carries the final placement. Without it, no 3D-only product
		// or boDaXian point can be moved, and such products end up dropped.
		GameObject overGroup2D = GroupController.Instance.getGroupNodeObjIn2D(groupMaxDto.GUID);

		List<string> loadedProduct = new List<string>();
		List<string> noLoadProduct = new List<string>();
		// Products that are not 3D-only are reported as loaded at once. 3D-only products are
		// placed from their offset inside the group, then snapped to a wall or dropped.
		foreach(RoomProductDto item in roomGroupDto.groupProList)
		{
			if(ShareMethods.shareMethods.isOnlyCreateIn3D(item.categoryID))
			{
				
				RoomGroupProductDto groupProductDto = null;
				
				// The offset entry is matched by GUID. ChangeCurDataGroupAroundGUID renamed both
				// lists together, so the pair still matches.
				foreach(RoomGroupProductDto rItem in roomGroupDto.RoomGroupProductDtoList)
				{
					if(rItem.GUID == item.gUID)
					{
						groupProductDto = rItem;
						break;
					}
				}
				
				if(groupProductDto != null && overGroup2D != null)
				{
					
					ShareMethods.shareMethods.AddLogStrMessage("QuickCopyShowroomChangeComplete 11111");
					// The offset in group space is converted to world space and then into
					// houseAnchor's local space. The group's z rotation is added to the angle, so
					// a group turned 90 degrees turns its products 90 degrees more.
					Vector3 worldProVector = overGroup2D .transform.TransformPoint(new Vector3((float)groupProductDto.x,(float)groupProductDto.y,0));

					worldProVector = GlobalObject.houseAnchor.transform.InverseTransformPoint(worldProVector);
					
					item.coordinate = worldProVector.x + "_" + worldProVector.y;
					item.angle += overGroup2D.transform.localEulerAngles.z;
					
					// realSize "w_h" scaled by furnitureScale gives the rotated footprint. The
					// midpoints of edges 0-1 and 2-3, plus a point at distance 10000 computed from
					// them, form the probe segment tested against walls.
					string[] pRealSize = item.realSize.Split('_');
					float pWidth = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(pRealSize[0]);
					float pHeight = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(pRealSize[1]);
					List<Vector2> fourPoints = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(pWidth/ShareMethods.furnitureScale,pHeight/ShareMethods.furnitureScale,new Vector2(worldProVector.x,worldProVector.y),Mathf.Deg2Rad * (float)item.angle);
					
					Vector2 proMargin1 = (fourPoints[0] + fourPoints[1])/2;
					Vector2 proMargin2 = (fourPoints[2] + fourPoints[3])/2;
					
					Vector2 segmentPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(proMargin1,proMargin2,10000);
					
					bool hasCross = false;
					
					Products cur2DProduct = CSencesController.Instance.fnGetProducts(item.productID);
					
					// Products of these sorts keep their group-derived position, are reported as
					// loaded and are never wall-snapped.
					if(cur2DProduct.proSort == ProduceSortList.defaultTianHuaBanID || cur2DProduct.proSort == ProduceSortList.defaultXiDingDengID || cur2DProduct.proSort == ProduceSortList.defaultDiaoDengID || 
					cur2DProduct.proSort == ProduceSortList.defaultDiaoDing || cur2DProduct.proSort == ProduceSortList.defaultZhengQiang || cur2DProduct.proSort == ProduceSortList.defaultLiang)
					{
						loadedProduct.Add(item.productID);
						continue;
					}
					
					if(curRoom != null)
					{
						foreach(string wallGUID in curRoom.WallGUIDList)
						{
							ShareMethods.shareMethods.AddLogStrMessage("QuickCopyShowroomChangeComplete 22222");
							RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
							
							if(wall != null)
							{
								RoomPointDto beginPoint = null;
								RoomPointDto endPoint = null;
								
								ShareMethods.GetWallBeginAndEndPoint(wall,out beginPoint,out endPoint);
								
								if(beginPoint != null && endPoint != null)
								{
									Vector2 beginVector = new Vector2((float)beginPoint.x,(float)beginPoint.y);
								    Vector2 endVector = new Vector2((float)endPoint.x,(float)endPoint.y);
									
								    RoomDto ARoom = null;
								    RoomDto BRoom = null;
								    ShareMethods.Get2DWallMeshInRoom(wall, out ARoom, out BRoom);
								    
									// getp gives the wall's four outline points offset by
									// thickness. Indices 2 and 3 are used when side A faces the
									// room, 0 and 1 when side B does; if both do, B's pair wins
									// because it is assigned second.
									Vector2[] wallVector = DrawRoomScript.drawRoomScript.shareMathD.getp(beginVector,endVector,(float)wall.thickness);
								    Vector2 wallA = new Vector2();
								    Vector2 wallB = new Vector2();
								    if(ARoom != null && ARoom.gUID == curRoom.gUID)
								    {
										wallA = wallVector[2];
										wallB = wallVector[3];
								    }
								    if(BRoom != null && BRoom.gUID == curRoom.gUID)
								    {
										wallA = wallVector[0];
										wallB = wallVector[1];
								    }
								    
									// The first wall face the probe segment crosses takes the
									// product. The crossing point becomes its coordinate, the wall
									// line's angle becomes its angle, and the wall GUID is
									// recorded.
									if(DrawRoomScript.drawRoomScript.shareMathD.CheckLineIntersection(proMargin2,segmentPoint,wallA,wallB))
									{
										Vector2 crossPoint = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(proMargin2,segmentPoint,wallA,wallB);
										
										item.wallGUID = wall.gUID;
										item.coordinate = crossPoint.x + "_" + crossPoint.y;
										item.angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(wallA,wallB);
										
										hasCross = true;
										
										loadedProduct.Add(item.productID);
										break;
									}
								}
							}
						}
					}
					
					// A product that hits no wall is soft-deleted and reported as not loaded. The
					// second 3D pass skips it because of DeleteStatus.
					if(!hasCross)
					{
						item.DeleteStatus = 1;
						noLoadProduct.Add(item.productID);
					}
				}
			}
			else
			{
				loadedProduct.Add(item.productID);
			}
		}

		ShareMethods.shareMethods.AddLogStrMessage("QuickCopyShowroomChangeComplete one");
		//波打线
		foreach(RoomGroupBoDaXianDto item in roomGroupDto.RoomGroupBoDaXianDtoList)
		{
			foreach(BoDaXianPointDto boPoint in item.boDaXian.BoDaXianPoints)
			{
				foreach(RoomGroupBoDaXianPointDto boPoint1 in item.RoomGroupBoDaXianPointDtoList)
				{
					if(overGroup2D != null && boPoint.GUID == boPoint1.GUID)
					{
						Vector3 worldProVector = overGroup2D .transform.TransformPoint(new Vector3((float)boPoint1.x,(float)boPoint1.y,0));
						
						worldProVector = GlobalObject.BoDaXianParent_2D.transform.InverseTransformPoint(worldProVector);
						
						boPoint.X = worldProVector.x;
						boPoint.Y = worldProVector.y;
						break;
					}
				}
			}
		}
		
		if(ShareMethods.is3D)
		{
			// In 3D, the remaining room content is built by coroutine and interface state "3" is
			// sent. In 2D, the overlay is removed, state "2" is sent and the view switches to 3D.
			StartCoroutine(LoadQuickCopyOtherObject3D());
			CSencesController.Instance.fnTwoClickCloseIOSUI("3");
		}
		else
		{
			GameObject occlusion = ShareMethods.GetSubGameObjectBySubName(GlobalObject.houseAnchor,"RoomOcclusionCulling");
			
			if(occlusion != null)
			{
				GameObject.Destroy(occlusion);
			}
			CSencesController.Instance.fnTwoClickCloseIOSUI("2");
			DrawRoomScript.drawRoomScript.Goto3DClickDown();
		}
		
		
		QuickCopyShowRoomDto Dtos = new QuickCopyShowRoomDto();
		
		// The lists are joined with commas and no trailing comma; {"p1","p2"} gives "p1,p2".
		// String concatenation treats a null starting field as empty. The product lists hold
		// productID values, which can repeat; the group list holds GUIDs.
		for(int i = 0;i < loadedProduct.Count;i++)
		{
			if(loadedProduct.Count - 1 == i)
			{
				Dtos.LoadedProduct = Dtos.LoadedProduct + loadedProduct[i];
			}
			else
			{
				Dtos.LoadedProduct = Dtos.LoadedProduct + loadedProduct[i] + ",";
			}
		}
		
		for(int i = 0;i < noLoadProduct.Count;i++)
		{
			if(noLoadProduct.Count - 1 == i)
			{
				Dtos.NoLoadedProduct = Dtos.NoLoadedProduct + noLoadProduct[i];
			}
			else
			{
				Dtos.NoLoadedProduct = Dtos.NoLoadedProduct + noLoadProduct[i] + ",";
			}
		}
		
		for(int i = 0;i < LoadedGroups.Count;i++)
		{
			if(LoadedGroups.Count - 1 == i)
			{
				Dtos.LoadedGroup = Dtos.LoadedGroup + LoadedGroups[i];
			}
			else
			{
				Dtos.LoadedGroup = Dtos.LoadedGroup + LoadedGroups[i] + ",";
			}
		}
		
		// Target and source room GUIDs complete the report sent to
		// fnQuickCopyShowroomLoadAllComplete.
		Dtos.RoomGUID = curRoom.gUID;
		Dtos.OldRoomGUID = OldRoomGUID;
		string jsondatastring  = JsonMapper.ToJson(Dtos);
		
		CSencesController.Instance.fnQuickCopyShowroomLoadAllComplete(jsondatastring);
		
		// The data is written again because completion changed product positions, wall links and
		// deletion flags.
		ShareMethods.shareMethods.writeCurHouseLayoutData();
		
		DrawLineTo2D.current.isGroupAndShowDeleteBtn = true;
		ShareMethods.shareMethods.AddLogStrMessage("QuickCopyShowroomChangeComplete end");
	}
	
	/*
	*  8
	*/
	private void LoadQuickCopyOtherObject2D()
	{
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopyOtherObject2D start");
		// Every live wall of the target room is processed from its own data: button images and 2D
		// loading boxes for doors, windows and holes that are not deleted, plus button images for
		// its trims and yaoxian.
		RoomDto curRoom =  ShareMethods.GetRoomDtoDataByGUID(rayRoom);
		//墙体上开的洞和一些连带的材质必须使用自己的数据生成
		foreach(string wallGUID in curRoom.WallGUIDList)
		{
			
			RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
			if(wall.DeleteStatus == 1)
			{
				continue;
			}
			
			//带空洞的产品 //门 窗 洞
			//门
			if(wall.WallDoorList != null && wall.WallDoorList.Count > 0)
			{
				for(int j = 0; j < wall.WallDoorList.Count; j++)
				{
					//洞被删掉了，洞中的门就不创建了	
					if(wall.WallDoorList[j].DeleteStatus == 1)
					{
						continue;
					}
					
					Products proWallDoor = CSencesController.Instance.fnGetProducts(wall.WallDoorList[j].doorProductID);
					DownloadManage.downloadManage.downloadButtonImageUrl(proWallDoor.ButtonImageUrl,proWallDoor);
					DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(wall.WallDoorList[j],null,null,proWallDoor);
				}
			}
			//窗
			if(wall.WallWindowList != null && wall.WallWindowList.Count > 0)
			{
				for(int j = 0; j < wall.WallWindowList.Count; j++)
				{
					//洞被删掉了，洞中的门就不创建了	
					if(wall.WallWindowList[j].DeleteStatus == 1)
					{
						continue;
					}
					
					Products proWallWin = CSencesController.Instance.fnGetProducts(wall.WallWindowList[j].doorProductID);
					DownloadManage.downloadManage.downloadButtonImageUrl(proWallWin.ButtonImageUrl,proWallWin);
					DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null,wall.WallWindowList[j],null,proWallWin);
				}
			}
			//洞
			if(wall.WallHoleList != null && wall.WallHoleList.Count > 0)
			{
				for(int j = 0; j < wall.WallHoleList.Count; j++)
				{
					//洞被删掉了，洞中的门就不创建了	
					if(wall.WallHoleList[j].DeleteStatus == 1)
					{
						continue;
					}
					
					Products proWallHole = CSencesController.Instance.fnGetProducts(wall.WallHoleList[j].doorProductID);
					DownloadManage.downloadManage.downloadButtonImageUrl(proWallHole.ButtonImageUrl,proWallHole);
					DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null,null,wall.WallHoleList[j],proWallHole);
				}
			}
			
			// Trim products are looked up by ID and only their button images are fetched; missing
			// catalog entries are skipped.
			if(wall.WallMeshADingXianID != null && wall.WallMeshADingXianID.Length > 0)
			{
				Products productWallMeshADingXianID = CSencesController.Instance.fnGetProducts(wall.WallMeshADingXianID);
				if(productWallMeshADingXianID != null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(productWallMeshADingXianID.ButtonImageUrl,productWallMeshADingXianID);
				}
			}
			
			if(wall.WallMeshBDingXianID != null && wall.WallMeshBDingXianID.Length > 0)
			{
				Products productWallMeshBDingXianID = CSencesController.Instance.fnGetProducts(wall.WallMeshBDingXianID);
				if(productWallMeshBDingXianID != null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(productWallMeshBDingXianID.ButtonImageUrl,productWallMeshBDingXianID);
				}
			}
			
			if(wall.WallMeshATiJiaoXianID != null && wall.WallMeshATiJiaoXianID.Length > 0)
			{
				Products productWallMeshATiJiaoXianID = CSencesController.Instance.fnGetProducts(wall.WallMeshATiJiaoXianID);
				if(productWallMeshATiJiaoXianID != null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(productWallMeshATiJiaoXianID.ButtonImageUrl,productWallMeshATiJiaoXianID);
				}
			}
			
			if(wall.WallMeshBTiJiaoXianID != null && wall.WallMeshBTiJiaoXianID.Length > 0)
			{
				Products productWallMeshBTiJiaoXianID = CSencesController.Instance.fnGetProducts(wall.WallMeshBTiJiaoXianID);
				if(productWallMeshBTiJiaoXianID != null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(productWallMeshBTiJiaoXianID.ButtonImageUrl,productWallMeshBTiJiaoXianID);
				}
			}
			
			if(wall.YaoXianList != null && wall.YaoXianList.Count > 0)
			{
				for(int i = 0; i < wall.YaoXianList.Count;i++)
				{
					//洞被删掉了，腰线不创建了
					if(wall.YaoXianList[i].DeleteStatus == 1)
					{
						continue;
					}
					
					Products productYaoXianTex = CSencesController.Instance.fnGetProducts(wall.YaoXianList[i].YaoXianTex.ProductID);
					DownloadManage.downloadManage.downloadButtonImageUrl(productYaoXianTex.ButtonImageUrl,productYaoXianTex);
					Products productYaoXianWallTex = CSencesController.Instance.fnGetProducts(wall.YaoXianList[i].WallTex.ProductID);
					
					if(productYaoXianTex != null)
					{
						DownloadManage.downloadManage.downloadButtonImageUrl(productYaoXianWallTex.ButtonImageUrl,productYaoXianWallTex);
					}
				}
			}
		}
		
		// The floor loading box is created only when the floor product has a texture download URL.
		Products productFloor = CSencesController.Instance.fnGetProducts(curRoom.floorTextureID);
		
		if(productFloor.FloorTexturedownloadURL != null && productFloor.FloorTexturedownloadURL.Length > 0)
		{
			DownloadManage.downloadManage.downloadButtonImageUrl(productFloor.ButtonImageUrl,productFloor);
			DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBoxIn2D(curRoom);
		}
		
		//波打线
		if(curRoom.BoDaXianList != null && curRoom.BoDaXianList.Count > 0)
		{
			foreach(BoDaXianDto boDaXianDto in curRoom.BoDaXianList)
			{
				
				if(boDaXianDto.DeleteStatus == 1)
				{
					continue;
				}
				
				Products productBoDaXianTex = CSencesController.Instance.fnGetProducts(boDaXianDto.BoDaXianTex.ProductID);
				DownloadManage.downloadManage.downloadButtonImageUrl(productBoDaXianTex.ButtonImageUrl,productBoDaXianTex);
				
				Products productBoDaXianFloorTex = CSencesController.Instance.fnGetProducts(boDaXianDto.FloorTex.ProductID);
				//下不下载无所谓，这个地面是用的背景地面图片
				if(productBoDaXianFloorTex != null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(productBoDaXianFloorTex.ButtonImageUrl,productBoDaXianFloorTex);
				}
				
				//产生的2D波打线
				DownloadAndCreateAssect.downloadAndCreateAssect.CreateBoDaXianObj(boDaXianDto,false,false,false);
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopyOtherObject2D end");
	}
	
	/*
	*  9
	*/
	private IEnumerator LoadQuickCopyOtherObject3D()
	{
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopyOtherObject3D start");
		RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
		
		// Second 3D pass with isCreateOther true, which creates the 3D-only products placed by
		// completion. Its isBeginLoadSuDa flag is raised once that pass ends.
		StartCoroutine(Load3DQuickCopyShowRoom(true,true));
		
		//第二次加载产品的时候避免2D产品重新创建，以及产品坐标和角度变化导致UI变化
		Load2DQuickCopyShowRoom(false);

		// Only live walls of the room are handed to the texture coroutine.
		List<RoomWallDto> setTexWall = new List<RoomWallDto>();
		foreach(string wallGUID in currentRoom.WallGUIDList)
		{
			RoomWallDto curWall = ShareMethods.GetWallDataByGUID(wallGUID);
			
			if(curWall != null && curWall.DeleteStatus == 0)
			{
				setTexWall.Add(curWall);
			}
		}
		
		//创建完这个墙壁以后，要把墙壁的纹理赋值一下,因为克隆的时候为了性能，所以用的默认材质
		yield return StartCoroutine(DrawRoomScript.drawRoomScript.SetAllWallTexture(setTexWall));
		yield return StartCoroutine(DrawRoomScript.drawRoomScript.SetAllCeilAndFloorTexture());//设置3D墙地纹理
		
		// Door, window and hole coroutines start without waiting, so they load side by side while
		// the loop moves on.
		List<RoomWallDto> cAllWalls = ShareMethods.shareMethods.getCurrentRoomAllWallData(currentRoom);
		
		if(cAllWalls!=null)
		{

			for(int i = 0; i < cAllWalls.Count; i++)
			{
				
				if(cAllWalls[i].WallDoorList != null && cAllWalls[i].WallDoorList.Count > 0)
				{
					for(int j = 0; j < cAllWalls[i].WallDoorList.Count; j++)
					{
						
						RoomWallDoorDto currentWallDoor = cAllWalls[i].WallDoorList[j];
						if(currentWallDoor.DeleteStatus == 1)
						{
							continue;
						}
						
						Products proHoles = CSencesController.Instance.fnGetProducts(currentWallDoor.doorProductID);
						
						
						StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(currentWallDoor,null, proHoles ));
					}
				}
				
				if(cAllWalls[i].WallWindowList != null && cAllWalls[i].WallWindowList.Count > 0)
				{
					for(int j = 0; j < cAllWalls[i].WallWindowList.Count; j++)
					{
						RoomWallWindowDto currentWallWindow = cAllWalls[i].WallWindowList[j];
						if(currentWallWindow.DeleteStatus == 1)
						{
							continue;
						}
										
						Products proWindows = CSencesController.Instance.fnGetProducts(currentWallWindow.doorProductID);
						StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(null,currentWallWindow, proWindows ));
					}
				}
				
				ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopyOtherObject3D one_" + i);
				
				if(cAllWalls[i].WallHoleList != null && cAllWalls[i].WallHoleList.Count > 0)
				{
					for(int j = 0; j < cAllWalls[i].WallHoleList.Count; j++)
					{
						RoomWallHoleDto currentWallHole = cAllWalls[i].WallHoleList[j];
						if(currentWallHole.DeleteStatus == 1)
						{
							continue;
						}
										
						Products proHoles = CSencesController.Instance.fnGetProducts(currentWallHole.doorProductID);

						StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateHoleLoadingBoxIn3D(currentWallHole,proHoles ));
					}
				}
				
				// Custom images on this wall that are still active are created one after another,
				// each waiting for the previous one.
				foreach(HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
				{
					if(parms.State == 1)
					{
						continue;
					}
					
					if(parms.WallGUID == cAllWalls[i].gUID && parms.gUID != null && parms.gUID.Length > 5)
					{
						yield return StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(parms,true,false));
					}
				}
				
				GameObject wallParent = ShareMethods.GetWall3DGObj(cAllWalls[i]);
		        
		        // TiJiaoXian, dingXian and yaoxian are rebuilt from the wall data that
		        // LoadQuickCopy filled in.
		        CHouse3D.cHouse3D.CreateTiJiaoXianAndDingXianByData(cAllWalls[i],wallParent);
				DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(cAllWalls[i],true);
			}
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopyOtherObject3D two");
		ShareMethods.shareMethods.AddLogStrMessage("Go3D HouseUsedCustomImage");
				
		// Also covers images keyed to the room's floor and ceiling, since those keys contain the
		// room GUID. After a load they are State 1 and skipped; after a cancel the restored data
		// can bring them back.
		foreach(HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
		{
			if(parms.State == 1)
			{
				continue;
			}
			if(parms.WallGUID.Contains(currentRoom.gUID))
			{
				yield return StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(parms,true,false));
			}
		}
		
		// The room's boDaXian are built in 3D after the wall content.
		DrawRoomScript.drawRoomScript.createCurrentRoomBoDaXian(currentRoom,true,false);
		
		// Every queued shiPin product gets its height or bedding link set again once the room's
		// products are loaded.
		if(ShareMethods.shareMethods.willDownloadedShiPin != null && ShareMethods.shareMethods.willDownloadedShiPin.Count > 0)
		{
			ShareMethods.shareMethods.AddLogStrMessage("进入3D完成 房间内产品下载完成后，饰品全部刷新下高度");
			foreach(string item in ShareMethods.shareMethods.willDownloadedShiPin.Keys)
			{
				DownloadAndCreateAssect.downloadAndCreateAssect.setShiPinHeightOrBedding(ShareMethods.shareMethods.willDownloadedShiPin[item],item);
			}
			
			ShareMethods.shareMethods.AddLogStrMessage("进入3D完成 房间内产品下载完成后，饰品全部刷新下高度 end");
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("LoadQuickCopyOtherObject3D end");
	}
	
	/*
	 * 创建单个组，为了从外界进入的组创建用
	*/
	public void CreateUseSingleGroup(string jsonvalue)
	{
		// Loads a single group from outside; the download and creation are handed to
		// groupDownloadCreateQuickObj.
		DownloadAndCreateAssect.downloadAndCreateAssect.groupDownloadCreateQuickObj(jsonvalue);
	}
	
	
	/*
	 * 变换主键，在多个组重复加载的时候用
	*/
	private void ChangeCurDataGroupAroundGUID(RoomGroupDto roomGroupDto)
	{
		// Each group gets a new GUID. Products' GroupGUID, other groups' ParentGUID, and any
		// occurrence inside their key strings are rewritten before the group itself is renamed.
		foreach(HouseGroupProduct item in roomGroupDto.groupList)
		{
			string groupGUID = System.Guid.NewGuid().ToString();
			foreach(RoomProductDto item1 in roomGroupDto.groupProList)
			{
				if(item1.GroupGUID == item.GUID)
				{
					item1.GroupGUID = groupGUID;
				}
			}
			
			foreach(HouseGroupProduct item1 in roomGroupDto.groupList)
			{
				if(item1.ParentGUID == item.GUID)
				{
					item1.ParentGUID = groupGUID;
				}
				
				if(item1.key.Contains(item.GUID))
				{
					// Replace swaps every occurrence of the old GUID in the key, so a key holding
					// several ancestor GUIDs keeps the rest unchanged.
					item1.key = item1.key.Replace(item.GUID,groupGUID);
				}
			}
			item.GUID = groupGUID;
		}
		
		// Each product gets a new GUID, and every reference inside the payload is rewritten:
		// UpProductGUID, the on-product list, BeddingGUID, the offset entry and the groups'
		// Products strings. References outside the payload are not touched.
		foreach(RoomProductDto item in roomGroupDto.groupProList)
		{
			string proGUID = System.Guid.NewGuid().ToString();
			
			foreach(RoomProductDto item1 in roomGroupDto.groupProList)
			{
				if(item1.UpProductGUID != null && item1.UpProductGUID == item.gUID)
				{
				    item1.UpProductGUID = proGUID;
				}
				item1.replaceOnProductGUIDList(item.gUID,proGUID);
				
				// Any BeddingGUID containing the old GUID is replaced whole, not by substring.
				if(item1.BeddingGUID != null && item1.BeddingGUID.Contains(item.gUID))
				{
				    item1.BeddingGUID = proGUID;
				}
			}
			
			foreach(RoomGroupProductDto item1 in roomGroupDto.RoomGroupProductDtoList)
			{
				if(item1.GUID == item.gUID)
				{
					item1.GUID = proGUID;
				}
			}
			
			foreach(HouseGroupProduct item1 in roomGroupDto.groupList)
			{
				if(item1.Products != null && item1.Products.Length > 0 && item1.Products.Contains(item.gUID))
				{
				    // Substring replace in the comma list: with p1 renamed to n1, "p1,p2" becomes
				    // "n1,p2".
				    item1.Products = item1.Products.Replace(item.gUID,proGUID);
				}
			}
			
			item.gUID = proGUID;
		}

		//波打线
		foreach(RoomGroupBoDaXianDto item in roomGroupDto.RoomGroupBoDaXianDtoList)
		{
			// Each boDaXian and its floor texture get new GUIDs. Each point's GUID is renamed
			// together with its matching offset entry and with the begin and end references of its
			// boDaXian walls.
			string boDaXianGUID = System.Guid.NewGuid().ToString();
			item.boDaXian.GUID = boDaXianGUID;
			
			string boDaXianTX = System.Guid.NewGuid().ToString();
			item.boDaXian.FloorTex.GUID = boDaXianTX;
			
			foreach(BoDaXianPointDto item1 in item.boDaXian.BoDaXianPoints)
			{
				string pGUID = System.Guid.NewGuid().ToString();
				
				foreach(RoomGroupBoDaXianPointDto item2 in item.RoomGroupBoDaXianPointDtoList)
				{
					if(item1.GUID == item2.GUID)
					{
						item2.GUID = pGUID;
						break;
					}
				}
				
				
				for(int i = 0; i < item.boDaXian.BoDaXianWalls.Count; i++)
				{
					if(item.boDaXian.BoDaXianWalls[i].BeginPointGUID == item1.GUID)
					{
						item.boDaXian.BoDaXianWalls[i].BeginPointGUID = pGUID;
					}
					
					if(item.boDaXian.BoDaXianWalls[i].EndPointGUID == item1.GUID)
					{
						item.boDaXian.BoDaXianWalls[i].EndPointGUID = pGUID;
					}
				}
				
				item1.GUID = pGUID;
			}
		}
	}
	
	/*
	 * 取消漫游，那么就把之前的改动全部删除掉
	*/
	public void CancelSuDa()
	{
		// Lowered first so any delayed suDa loading does not start during the rollback.
		ShareMethods.shareMethods.isBeginLoadSuDa = false;

		RoomDto curRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
				
		if(curRoom != null)
		{
			
			// Pending downloads are dropped and every coroutine started through this component
			// stops, including both 3D loaders, before the clear.
			DownloadManage.downloadManage.clearSceneDeleteWaitingLoad();
			StopAllCoroutines();//当前的协程全部停止，队列需要清空
			// The clear runs on the merged data, so scene objects of the copied content are
			// removed while their records still exist.
			ClearChooseRoomAllProduct(curRoom); //全部产品清理
			
			ShareMethods.shareMethods.cancelURL();//取消URL的加载
			
			ShareMethods.currentProgramData = null;
			
			// The house data is rebuilt from the snapshot taken at the start of LoadQuickCopy,
			// which replaces every earlier reference into the data.
			ShareMethods.currentProgramData = JsonMapper.ToObject<HouseLayoutSolutionDto>(oldHouseJson); 
			
			// The room is looked up again because curRoom belongs to the discarded data.
			curRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
			RestoreRoomClearFrontProduct(curRoom);
		}
		
		// The controller is told the cancel finished even when rayRoom matched no room.
		CSencesController.Instance.fnQuickCopyCancleComplete();
	}
	
	/*
	 *恢复之前清除的东西
	*/
	public void RestoreRoomClearFrontProduct(RoomDto room)
	{
		
		// In 3D, the restored room is rebuilt by both coroutines, the first with isCreateOther
		// false and beginLoadSuDa false.
		if(ShareMethods.is3D)
		{
			StartCoroutine(Load3DQuickCopyShowRoom(false,false));
			//增加另一个协程是为了快速加载完成后，延后加载3D户型中的这俩个东西
			StartCoroutine(LoadQuickCopyOtherObject3D());
		}

		// Plan floor textures are restored for every floor.
		StartCoroutine(DrawRoomScript.drawRoomScript.SetAll2DFloorTexture());

		if(ShareMethods.currentProgramData.RoomProductDtoList.Count > 0)
		{
			foreach(RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
			{
				
				// Unlike Load2DQuickCopyShowRoom, products with a null RoomDtoGuid are skipped
				// here.
				if(item.RoomDtoGuid == null || !rayRoom.Contains(item.RoomDtoGuid)){
					continue;
				}
				
				if(item.DeleteStatus == 1)
				{
					continue;
				}
				
				if(item.wallGUID != null && item.wallGUID.Length > 5)
				{
					if((item.wallGUID.Contains("Floor") || item.wallGUID.Contains("Ceil")))
					{
						item.wallGUID = string.Empty;
					}
				}
				
				GameObject rObj = ShareMethods.GetProductGObj(item.gUID);
				
				// Objects that survived the clear are kept as they are.
				if(rObj != null)
				{
					continue;
				}
				
				Products product = null;

				product = CSencesController.Instance.fnGetProducts(item.productID);
				DownloadManage.downloadManage.downloadButtonImageUrl(product.ButtonImageUrl,product);
				
				// Same rule as the 2D loader: 3D-only categories get no 2D loading box.
				if(!ShareMethods.shareMethods.isOnlyCreateIn3D(item.categoryID))
				{
					DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn2D(item, product);
				}
				
				if(item.RoomDtoGuid != null && item.RoomDtoGuid != string.Empty)
				{
					RoomDto curRoomDto = ShareMethods.GetRoomDtoDataByGUID(item.RoomDtoGuid);
					if(curRoomDto != null)
					{
						CHouse2D.cHouse2D.SetProductInRoomByGUID(item.gUID,curRoomDto.gUID);
					}
				}
			}
			
			// The view-specific cancel message is sent only when the restored house has products.
			if(ShareMethods.is3D)
			{
				CSencesController.Instance.fnreturnCancleSingleRoom("3");
			}
			else
			{
				CSencesController.Instance.fnreturnCancleSingleRoom("2");
			}
		}
		//删除遮罩
		GameObject occlusion = ShareMethods.GetSubGameObjectBySubName(GlobalObject.houseAnchor,"RoomOcclusionCulling");
		
		if(occlusion != null)
		{
			GameObject.Destroy(occlusion);
		}
	}
}
