/*
 * Moves a furniture item, door, window or wall hole across the 2D plan as the pointer drags it,
 * then writes the new placement into the product, room and undo data. Callers run the steps in
 * order: OnBeingDrag picks the object and records the grab offset, OnUpDateDrag moves it and
 * highlights the wall under the pointer, and OnEndDrag commits the result. A product inside a
 * top-level group moves its group node instead, and bedding tied to a bed through BeddingGUID
 * follows the bed. The group, bedding, offset and undo flag gathered at the start are kept in
 * fields and read at the end, so only one drag can be in progress at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragFurnitureOrDoorWin : MonoBehaviour {

	/// <summary>
	/// Set by every drag update and cleared at drag end, so an undo step is recorded only when the
	/// object moved between press and release; a press and release with no update records nothing.
	/// </summary>
	bool addUndoAndRedo = false;
	/// <summary>
	/// Wall object currently tinted with the highlight colour, kept so its normal or facsimile
	/// colour can be restored when another wall is hit or the drag ends.
	/// </summary>
	GameObject gaWallTemp;
	/// <summary>
	/// Copied from FurnitureInfo3D when the drag starts; 0 is handled as an ordinary product, and
	/// values 1 to 3 are reparented under the house anchor.
	/// </summary>
	public int myType;
	public string myProGUID;
	/// <summary>
	/// Filled at drag start when the dragged product's data names a BeddingGUID; the 2D bedding
	/// object then copies the bed's world position on each update and is placed and cleared at drag
	/// end.
	/// </summary>
	bool isBeddingInBed = false;
	RoomProductDto cBeddingInBedDto;
	GameObject cBeddingInBedObj3D;
	GameObject cBeddingInBedObj2D;
	//开始通过组 移动
	HouseGroupProduct currentClickGroup;
	/// <summary>
	/// Top-level group holding the pressed product; when set, the group node is dragged and the
	/// group branch of EndDragFurniture runs.
	/// </summary>
	HouseGroupProduct currentClickHouseLeve1Group;
	/// <summary>
	/// 2D node of that group, which replaces currentObj as the object being moved.
	/// </summary>
	GameObject groupParentNode;
	//结束通过组 移动
	bool isOnRoom=false;
	private CHouse2D cHouse2D;
	/// <summary>
	/// The object the pointer pressed, kept even when currentObj is swapped for a group node, so
	/// the lines drawn during updates follow the pressed item.
	/// </summary>
	GameObject currentsingleObj;
	RoomDto cSetLightRoom;

	/// <summary>
	/// Set by Awake, so it holds whichever instance woke last; other code reaches the drag handler
	/// through it.
	/// </summary>
	public static DragFurnitureOrDoorWin current = null;
	private void Awake() {
		current = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Requires an object named HouseAnchor carrying CHouse2D; if Find returns null,
		// GetComponent throws a NullReferenceException.
		cHouse2D = GameObject.Find("HouseAnchor").GetComponent<CHouse2D>();
	}

	/// <summary>
	/// Object being moved; null means no drag is active, which makes OnUpDateDrag and OnEndDrag
	/// return at once.
	/// </summary>
	GameObject currentObj = null;
	public void OnBeingDrag(GameObject _currentObj) {
		// Objects without FurnitureInfo3D cannot start a drag.
		if (_currentObj == null || _currentObj.GetComponent<FurnitureInfo3D>() == null) {
			return;
		}
		FurnitureInfo3D cFurnitureInfo3D = _currentObj.GetComponent<FurnitureInfo3D> ();
		// In fast load mode only products (type 0) may be dragged, and only when their room GUID
		// and the clicked room GUID contain one another; a product whose RoomDtoGuid is null is
		// refused.
		if(FastLoadShowRoom.current.isFastLoad){
			if(cFurnitureInfo3D.myType != 0){
				return;
			}
			RoomProductDto cRoomProductDto = cFurnitureInfo3D.GetMyProductDto();
			if(cRoomProductDto.RoomDtoGuid == null || (!ShareMethods.currentClickRoomGUID.Contains(cRoomProductDto.RoomDtoGuid)
				&& !cRoomProductDto.RoomDtoGuid.Contains(ShareMethods.currentClickRoomGUID))){
            return;
			}
		}
		currentObj = _currentObj;
		currentsingleObj = _currentObj;
        myProGUID = cFurnitureInfo3D.myProGUID;
        myType = cFurnitureInfo3D.myType;
		BeingDragFurniture ();
	}

	public void OnUpDateDrag(){
		if (currentObj == null) {
			return;
		}
		UpDateDragFurniture ();
	}
	public void OnEndDrag(){
		if (currentObj == null) {
			return;
		}
		EndDragFurniture ();
	}


	void BeingDragFurniture()
	{
		if(ShareMethods.curDeviceType == MyDeviceType.iPad)
		{
			if(!CHouse3D.cHouse3D.isSetCloudLight){
				if(!FastLoadShowRoom.current.isFastLoad){
					CSencesController.Instance.fnTwoClickCloseIOSUI("2");
				}
			} 
		}
		ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing begin");
		if(currentObj == null){
			return;
		}
		// Door, window and hole objects go under the house anchor so their localPosition shares
		// the anchor-local space of the hit points used while dragging.
		if (myType == 1 || myType == 2 || myType == 3) {
			currentObj.transform.parent = GlobalObject.houseAnchor.transform;
		}

		currentClickGroup = null;
		currentClickHouseLeve1Group = null;
		// Looks up the groups by object name; if a top-level group exists, its 2D node becomes the
		// moved object.
		GroupController.Instance.GetProductInGroupAndLevel1Group (currentObj.name, out currentClickGroup, out currentClickHouseLeve1Group);
		if (currentClickHouseLeve1Group != null) {
			groupParentNode = GroupController.Instance.getGroupNodeObjIn2D (currentClickHouseLeve1Group.GUID);
			currentObj = groupParentNode;
		}
		ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing begin 111");
		// Grab offset: oldVs first takes the anchor-local hit point, then the object's local
		// position is subtracted, so updates place the object at hit point minus offset and it
		// does not jump to the pointer. Example: hit (120, 80), object at (100, 60) gives oldVs
		// (20, 20); a later hit at (150, 90) puts the object at (130, 70). If the ray misses,
		// oldVs keeps its previous value.
		Ray ray = UICamera.mainCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit = new RaycastHit ();
		if (Physics.Raycast (ray, out hit)) {
			oldVs = GlobalObject.houseAnchor.transform.InverseTransformPoint (hit.point);
		}
		// With isSetCloudLight set the object's position is not subtracted, so updates place it at
		// the pointer's displacement since the press, measured from the anchor origin.
		if (!CHouse3D.cHouse3D.isSetCloudLight) {
			if(currentObj != null){
				oldVs -= currentObj.transform.localPosition;
			}
		}
		ShareMethods.isMoveProduct =true;
		ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing begin 222");
		RoomProductDto cDragDtoData = ShareMethods.GetProductDataByGUID (myProGUID);
		// Bedding state from any earlier drag is cleared before it is looked up again.
		isBeddingInBed = false;
		cBeddingInBedDto = null;
		cBeddingInBedObj3D = null;
		cBeddingInBedObj2D = null;
		if (cDragDtoData != null && !string.IsNullOrEmpty (cDragDtoData.BeddingGUID)) {
			isBeddingInBed = true;
			cBeddingInBedDto = ShareMethods.GetProductDataByGUID (cDragDtoData.BeddingGUID);
			cBeddingInBedObj3D = ShareMethods.GetProduct3DGObj (cDragDtoData.BeddingGUID);
			cBeddingInBedObj2D = ShareMethods.GetProductGObj (cDragDtoData.BeddingGUID);
		}
		// For products, the positions of items resting on it are recorded before the move (true)
		// and recorded again at drag end (false).
		if(myType == 0){
			if(currentObj != null){
				GameObject pro3D = ShareMethods.GetProduct3DGObj(currentObj.name);
				CHouse2D_API.RecordOnProductsRelativePos(pro3D,true);
				CHouse2D_API.recordOnProductsRelativePosInDrag2D(ShareMethods.GetProductDataByGUID(myProGUID),true);
			}
		}
		
		 DrawLineTo2D.current.isGroupAndShowDeleteBtn = true;
		ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing begin begin");
	}
	void EndDragFurniture()
	{
		// With more than one touch, the method returns before anything is committed or cleared.
		if(FingerGestures.Touches.Count > 1){
			return;
		}
		//开始通过组 移动
		if (currentClickHouseLeve1Group != null && groupParentNode != null) {
			ShareMethods.shareMethods.AddLogStrMessage("drag2d productGroup fnPressDoing end");
			if (addUndoAndRedo) {
				CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo (UndoOrRedoType.MoveGroup, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, currentClickHouseLeve1Group, null, null);
			}
			addUndoAndRedo = false;
			// Stored as "x_y" from the 2D node's local position, for example "130_70"; it is split
			// again below to place the 3D node.
			currentClickHouseLeve1Group.coordinate = groupParentNode.transform.localPosition.x + "_" + groupParentNode.transform.localPosition.y;
			Vector2 cDragPoint = new Vector2 (groupParentNode.transform.localPosition.x, groupParentNode.transform.localPosition.y);

            
            // Outside fast load, the group takes the first room not marked deleted for which
            // TriangleInPolygonOuter returns false for the group point; if no room matches,
            // RoomDtoGUID keeps its old value. Each sub-product that has data is then given that
            // room.
            if (!FastLoadShowRoom.current.isFastLoad) {
                for (int i = 0; i < ShareMethods.currentProgramData.RoomList.Count; i++) {
                    RoomDto cRoomDto = ShareMethods.currentProgramData.RoomList[i];
                    if (cRoomDto != null && cRoomDto.DeleteStatus != 1) {
		        if (!ShareMethods.TriangleInPolygonOuter(cRoomDto.WallGUIDList, cDragPoint)) {
		                currentClickHouseLeve1Group.RoomDtoGUID = cRoomDto.gUID;
		                break;
		        }
                    }
                }

                List<string> cAllSubProduct = GroupController.Instance.GetGroupAllSubProduct (currentClickHouseLeve1Group);
                if (cAllSubProduct != null && cAllSubProduct.Count > 0) {
                    for (int i = 0; i < cAllSubProduct.Count; i++) {
                        if (ShareMethods.GetProductDataByGUID (cAllSubProduct [i]) != null) {
                            RoomProductDto cS3dtodo = ShareMethods.GetProductDataByGUID (cAllSubProduct [i]);
                            cS3dtodo.RoomDtoGuid = currentClickHouseLeve1Group.RoomDtoGUID;
                            CHouse2D.cHouse2D.SetProductInRoomByGUID (cS3dtodo.gUID, cS3dtodo.RoomDtoGuid);
                            //开始测 距离 移动测距
                            if (ShareMethods.shareMethods.isMeasuringDistance) {
                                GameObject moveObj = ShareMethods.GetProductGObj (cAllSubProduct [i]);
                                ShareMethods.shareMethods.distanceLineController.refreshMoveObjBiaoChi (moveObj);
                            }
                            //结束测距
                        }
                    }
                }
            }
			if (GroupController.Instance.getGroupNodeObjIn3D (currentClickHouseLeve1Group.GUID) != null) {
				string[] cArray = currentClickHouseLeve1Group.coordinate.Split ('_');
				GameObject cGroupNodeObj3D = GroupController.Instance.getGroupNodeObjIn3D (currentClickHouseLeve1Group.GUID);
				if (cArray.Length > 1) {
					// The 3D node's x and z come from the 2D x and y divided by exceptNum, with
					// height 0; a coordinate with fewer than two parts leaves the 3D node where it
					// was.
					cGroupNodeObj3D.transform.localPosition = new Vector3 (float.Parse (cArray [0]) / ShareMethods.exceptNum, 0.0f, float.Parse (cArray [1]) / ShareMethods.exceptNum);
				}
			}
			ShareMethods.shareMethods.setHouseAroundMainPro (currentClickHouseLeve1Group);

		} else {
		//结束通过组 移动
			ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing end");
			// Puts the highlighted wall back to its normal or facsimile colour.
			if (gaWallTemp != null) {
				if (DrawRoomScript.drawRoomScript.facsimileState) {
					ShareMethods.Change2DWallGObjColor (gaWallTemp, DrawRoomScript.drawRoomScript.facsimileWallColor);
				} else {
					ShareMethods.Change2DWallGObjColor (gaWallTemp, DrawRoomScript.drawRoomScript.defaultWallColor);
				}
			}
			RoomProductDto cThisDragToRecord = null;
			// For a product, the undo entry carries its data, every non-deleted product stacked on
			// it (gathered recursively into a fresh list) and the bedding data.
			if (addUndoAndRedo) {
				if (myType == 0) {
					RoomProductDto cThisDragDto = ShareMethods.GetProductDataByGUID (myProGUID);
					cThisDragToRecord = cThisDragDto;
					onCurrentProducts = new List<RoomProductDto> ();
					getOnCurrentProducts (cThisDragDto);
					CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo (UndoOrRedoType.MoveFurniture, null, null, null, cThisDragDto, null, null, null, null, null, null, null, null, null, null, onCurrentProducts, null, null, null, cBeddingInBedDto, null, null, null);
				} else {
					RoomWallDoorDto cDoorToRecord;
					RoomWallWindowDto cWindowToRecord;
					RoomWallHoleDto cHoleToRecord;
					// The GUID is searched as a door, a window and a hole; the first match gives
					// the wall, which is passed to CreateDoorWinEndChangeGuiZaoNi before the undo
					// entry is added.
					cDoorToRecord = ShareMethods.searchDoorFromData (myProGUID, false);
					cWindowToRecord = ShareMethods.searchWindowFromData (myProGUID, false);
					cHoleToRecord = ShareMethods.searchHoleFromData (myProGUID, false);

                    RoomWallDto cWallDto = null;
                    if (cDoorToRecord != null) {
                        cWallDto = ShareMethods.GetWallDataByGUID(cDoorToRecord.wallGUID);
                    } else if (cWindowToRecord != null) {
                        cWallDto = ShareMethods.GetWallDataByGUID(cWindowToRecord.wallGUID);
                    } else if (cHoleToRecord != null) {
                        cWallDto = ShareMethods.GetWallDataByGUID(cHoleToRecord.wallGUID);
                    }
		    if (cWallDto != null) {
		        ShareMethods.shareMethods.CreateDoorWinEndChangeGuiZaoNi(cWallDto);
		    }
		    CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo (UndoOrRedoType.MoveDoorOrWin, null, null, null, null, cDoorToRecord, cWindowToRecord, cHoleToRecord, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
				}

			}
			addUndoAndRedo = false;
			FurnitureInfo3D cFurnitureInfo3D = currentObj.GetComponent<FurnitureInfo3D>();
			RoomProductDto cRoomProductDtoData = ShareMethods.GetProductDataByGUID(cFurnitureInfo3D.myProGUID);
			// Products passing CheckRoomProductIsPinHua get their coordinate, 3D position and room
			// written here, and skip the per-type handling below.
			if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(cRoomProductDtoData))
			{
				ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing is Pinhua begin");
				cRoomProductDtoData.coordinate = currentObj.transform.localPosition.x + "_" + currentObj.transform.localPosition.y;
				GameObject rootmObj = ShareMethods.GetProduct3DGObj(cFurnitureInfo3D.myProGUID);
				if (rootmObj != null)
				{
					float realXsize = float.Parse(cRoomProductDtoData.realSize.Split('_')[0]);
					float realYsize = float.Parse(cRoomProductDtoData.realSize.Split('_')[1]);
					rootmObj.transform.localPosition = new Vector3(currentObj.transform.localPosition.x / ShareMethods.exceptNum, 0.0f, currentObj.transform.localPosition.y / ShareMethods.exceptNum);
				}
				string roomGUID = ShareMethods.GetLoactionInRoomInside(new Vector2(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y));
				// If no room contains the point, the product keeps its previous room.
				if (roomGUID != null)
				{
					cRoomProductDtoData.RoomDtoGuid = roomGUID;
				}
				ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing is Pinhua end");
			}
			else
			{
				// The last argument of CheckDoorOrWinAdsorptionWall is 0 for a door, 1 for a
				// window and 2 for a hole.
				switch (myType)
				{
					case FurnitureType.Product:
						ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing MoveProductEnd");
						cHouse2D.MoveProductEnd(currentObj);
						break;
					case FurnitureType.WallDoor:
						ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing CheckDoorOrWinAdsorptionWall 00");
						cHouse2D.CheckDoorOrWinAdsorptionWall(currentObj, 0);
						break;
					case FurnitureType.WallWindow:
						ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing CheckDoorOrWinAdsorptionWall 11");
						cHouse2D.CheckDoorOrWinAdsorptionWall(currentObj, 1);
						break;
					case FurnitureType.WallHole:
						ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing CheckDoorOrWinAdsorptionWall 22");
						cHouse2D.CheckDoorOrWinAdsorptionWall(currentObj, 2);
						break;
				}
            }

            if (myType == 0) {
                ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing myType==0");
                RoomProductDto cS2dtodo3 = ShareMethods.GetProductDataByGUID(myProGUID);
                
                if (cS2dtodo3 != null) {
                    CHouse2D_API.recordOnProductsRelativePosInDrag2D(cS2dtodo3,false);

                    //开始 测距 抱枕与沙发矩离
                    if (ShareMethods.shareMethods.isMeasuringDistance) {
                        GameObject moveObj = ShareMethods.GetProductGObj(myProGUID);
                        ShareMethods.shareMethods.distanceLineController.refreshMoveObjBiaoChi(moveObj);
                    }
                    //结束测距

                    GameObject pro3D = ShareMethods.GetProduct3DGObj(myProGUID);
                    if (pro3D != null) {
                        CHouse2D_API.RecordOnProductsRelativePos(pro3D,false);
                    }
                    // For items of sort defaultShiPinID, realSize "a_b" puts a into cScaleZ3 and b
                    // into cScaleX3; with fewer than two parts both stay 0. If the item no longer
                    // overlaps anything, it is removed from the product named by UpProductGUID,
                    // unless that product is still among those it overlaps.
                    if (currentObj.GetComponent<FurnitureInfo3D>() != null && currentObj.GetComponent<FurnitureInfo3D>().myProSort == ProduceSortList.defaultShiPinID) {
                        string[] cD2Array3 = cS2dtodo3.realSize.Split('_');
                        float cScaleZ3 = 0;
                        float cScaleX3 = 0;
                        if(cD2Array3.Length > 1){
                            cScaleZ3 = float.Parse(cD2Array3[0]);
                            cScaleX3 = float.Parse(cD2Array3[1]);
                        }
                        RoomProductDto cProductInOn;
                        List<RoomProductDto> cProductInOnOtherList;
                        bool isOverLap = CHouse2D.cHouse2D.isOverLapProduct(currentObj, cScaleZ3, cScaleX3, out cProductInOn, out cProductInOnOtherList);
                        if (!isOverLap) {
                            RoomProductDto cDownProduct = ShareMethods.GetProductDataByGUID(cS2dtodo3.UpProductGUID);
                            if (cDownProduct != null &&
                                !cProductInOnOtherList.Contains(cDownProduct)) {
                                cDownProduct.delProToOnProductGUIDList(cS2dtodo3);
                            }
                        }
                    }
                }
                ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing myType==0 end");
            }
			// Bedding gets the same end handling as a product, and its 3D copy keeps its own
			// height while x and z follow the 2D position.
			if (isBeddingInBed && cBeddingInBedObj2D != null) {
				ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing isBeddingInBed&&cBeddingInBedObj2D!=null");
				cHouse2D.MoveProductEnd (cBeddingInBedObj2D);
				cBeddingInBedDto.coordinate = cBeddingInBedObj2D.transform.localPosition.x + "_" + cBeddingInBedObj2D.transform.localPosition.y;
				if(cBeddingInBedObj3D != null){
					cBeddingInBedObj3D.transform.localPosition = 
						new Vector3 (cBeddingInBedObj2D.transform.localPosition.x / ShareMethods.exceptNum, cBeddingInBedObj3D.transform.localPosition.y, cBeddingInBedObj2D.transform.localPosition.y / ShareMethods.exceptNum);
				}
				string roomGUID = ShareMethods.GetLoactionInRoomInside (new Vector2 (cBeddingInBedObj2D.transform.localPosition.x, cBeddingInBedObj2D.transform.localPosition.y));
				if (roomGUID != null) {
					cBeddingInBedDto.RoomDtoGuid = roomGUID;
				}
				// The bedding state is cleared here, after it has been placed, and at the start of
				// each drag. A later drag collects it again from BeddingGUID.
				isBeddingInBed = false;
				cBeddingInBedObj2D = null;
				cBeddingInBedDto = null;
				cBeddingInBedObj3D = null;
				ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing isBeddingInBed&&cBeddingInBedObj2D!=null end");
			} else{
				// Items of sort defaultShiPinID without bedding are added to _2DModifyPro by GUID.
				if (currentObj.GetComponent<FurnitureInfo3D>().myProSort == ProduceSortList.defaultShiPinID) {
					ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing shipin add _2DModifyPro");
					ShareMethods.shareMethods._2DModifyPro.Add (myProGUID);
				}
			}
		}
		ShareMethods.isMoveProduct = false;
		ShareMethods.shareMethods.AddLogStrMessage("drag2d product fnPressDoing end end");
		DrawLineTo2D.current.isGroupAndShowDeleteBtn = true;
		// Clearing currentObj ends the drag, so later update and end calls do nothing until
		// OnBeingDrag runs again.
		currentObj = null;
	}

	private Vector3 oldVs = new Vector3 ();
	void UpDateDragFurniture()
	{
		// Any update counts as a move, which enables the undo record at drag end.
		addUndoAndRedo = true;
		DrawLineTo2D.current.isGroupAndShowDeleteBtn = false;
		Ray ray = UICamera.mainCamera.ScreenPointToRay (Input.mousePosition);
		// Takes the first hit tagged Wall within distance 10. Colliders whose name contains BOX,
		// Sprite_A or Sprite_B tint their parent, others tint themselves, and the wall tinted
		// before is restored first. If no wall is hit, the previous highlight stays.
		RaycastHit[] hits = Physics.RaycastAll (ray, 10);
		for (int i = 0; i < hits.Length; i++) {
			if (hits [i].collider.CompareTag ("Wall")) {
				if (hits [i].collider.name.Contains ("BOX") || hits [i].collider.name.Contains ("Sprite_A") || hits [i].collider.name.Contains ("Sprite_B")) {
					if (gaWallTemp != null) {
						if (DrawRoomScript.drawRoomScript.facsimileState) {
							ShareMethods.Change2DWallGObjColor (gaWallTemp, DrawRoomScript.drawRoomScript.facsimileWallColor);
						} else {
							ShareMethods.Change2DWallGObjColor (gaWallTemp, DrawRoomScript.drawRoomScript.defaultWallColor);
						}
					}
					gaWallTemp = hits [i].collider.transform.parent.gameObject;
					ShareMethods.Change2DWallGObjColor (gaWallTemp, ShareMethods.shareMethods.WallGreen);
				} else {
					if (gaWallTemp != null) {
						if (DrawRoomScript.drawRoomScript.facsimileState) {
							ShareMethods.Change2DWallGObjColor (gaWallTemp, DrawRoomScript.drawRoomScript.facsimileWallColor);
						} else {
							ShareMethods.Change2DWallGObjColor (gaWallTemp, DrawRoomScript.drawRoomScript.defaultWallColor);
						}
					}
					gaWallTemp = hits [i].collider.gameObject;
					ShareMethods.Change2DWallGObjColor (gaWallTemp, ShareMethods.shareMethods.WallGreen);
				}
				break;
			}
		}
		Vector3 dragPoint = new Vector3 ();
		Ray ray2 = UICamera.mainCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit2 = new RaycastHit ();
		// If this ray misses, dragPoint stays zero and the object moves to minus the grab offset.
		if (Physics.Raycast (ray2, out hit2)) {
			dragPoint = GlobalObject.houseAnchor.transform.InverseTransformPoint (hit2.point);
		}
		dragPoint -= oldVs;
		// Only x and y follow the pointer; z is kept so the object's depth order in the plan is
		// unchanged.
		currentObj.transform.localPosition = new Vector3 (dragPoint.x, dragPoint.y, currentObj.transform.localPosition.z);

		if (isBeddingInBed && cBeddingInBedObj2D != null) {
			// Bedding copies the world position, so it follows the bed whatever its parent is.
			cBeddingInBedObj2D.transform.position = currentObj.transform.position;
		}
		// Passes the pressed item rather than the group node.
		DrawLineTo2D.current.fnSetCurrenXNT (currentsingleObj);
	}


	/// <summary>
	/// Shared across the recursive calls below; it is replaced with a new list before each undo
	/// record.
	/// </summary>
	List<RoomProductDto> onCurrentProducts = new List<RoomProductDto> ();
	/// <summary>
	/// Walks OnProductGUIDList depth first, adding each non-deleted product once; the Contains
	/// check stops repeats and cycles. A product without a 2D object adds nothing below it.
	/// Example: a sofa listing cushion A, where A lists B, yields [A, B].
	/// </summary>
	public void getOnCurrentProducts(RoomProductDto cDragDtoData){
		if (cDragDtoData != null) {
			GameObject cDragObj3D = ShareMethods.GetProductGObj (cDragDtoData.gUID);
			if (cDragObj3D != null) {
				if (cDragDtoData != null && cDragDtoData.OnProductGUIDList != null) {
					for (int i = 0; i < cDragDtoData.OnProductGUIDList.Count; i++) {
						RoomProductDto onSubData = ShareMethods.GetProductDataByGUID (cDragDtoData.OnProductGUIDList [i]);
						if (onSubData != null && onSubData.DeleteStatus == 0) {
							if (!onCurrentProducts.Contains(onSubData)) {
								onCurrentProducts.Add (onSubData);
								getOnCurrentProducts (onSubData);
							}
						}
					}
				}
			}
		}
	}


}
