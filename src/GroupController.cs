/*
 * Maintains nested furniture groups. Each group is a HouseGroupProduct record in
 * ShareMethods.currentProgramData.groupProductList. The record stores its own products as a
 * comma-joined GUID string and its ancestry in key. Each live group also has a named empty
 * GameObject under houseAnchor in 2D and under furniturePanel in 3D. Editing commands change these
 * records, move product objects under the nodes and usually push an undo entry before changing
 * state, while the builders turn stored records back into node trees, parents before children.
 * Nodes are found only by name in allGroupParentNodesIn2D and allGroupParentNodesIn3D, so each
 * node must be registered there and named with its group GUID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Newtonsoft.Json;

public partial class GroupController : MonoBehaviour
{
	
	/// <summary>
	/// Singleton set in Awake. setGroupLevel2D and setGroupLevel3D reach the node helpers through
	/// this field rather than this, so it must be assigned before they run; a later Awake
	/// overwrites it.
	/// </summary>
	public static GroupController Instance;
	
	void Awake(){
		Instance = this;
	}
	
	////ok　：打开或者关闭创建领组状态
	public void openOrCloseAddGroup(string value)
	{
		ShareMethods.shareMethods.AddLogStrMessage("fnOpenOrCloseAddGroup value = " + value);
		// "0" sets isAddProductGroup to true, drops the 2D highlight and hides the group delete
		// button. Any other value sets the flag to false and only restores tints. Both branches
		// forget currentGroupInRoomGUID and empty currentGroupObjs.
		if (value == "0")//关闭领组状态
		{
			ShareMethods.shareMethods.isAddProductGroup = true;
			ShareMethods.shareMethods.currentGroupInRoomGUID = string.Empty;
			for (int i = 0; i < ShareMethods.shareMethods.currentGroupObjs.Count; i++)
			{
			    var groupObj = ShareMethods.shareMethods.currentGroupObjs[i];
			    // Entries may be destroyed objects or may lack a UITexture. Such entries are
			    // skipped, and the rest still get their tint reset to white.
			    if (groupObj != null && groupObj.GetComponent<UITexture>() != null)
			    {
			        groupObj.GetComponent<UITexture>().color = Color.white;
			    }
			}
			if(DrawLineTo2D.current.currentDrawLine2DProductObj != null)
			{
				// The highlighted group's tint is cleared before the reference is dropped;
				// otherwise it would stay coloured with nothing pointing at it.
				DrawLineTo2D.current.setGroupObjsColor(DrawLineTo2D.current.currentDrawLine2DProductObj, Color.white);
				DrawLineTo2D.current.currentDrawLine2DProductObj = null;
			}
			if (GlobalObject.groupDeleteBtn.activeSelf)
			{
				GlobalObject.groupDeleteBtn.SetActive(false);
			}
			// The selection list is shared and reused, so it is emptied in place rather than
			// replaced.
			ShareMethods.shareMethods.currentGroupObjs.Clear();
		}
		else//开启领组状态
		{
			ShareMethods.shareMethods.isAddProductGroup = false;
			ShareMethods.shareMethods.currentGroupInRoomGUID = string.Empty;
			if(ShareMethods.shareMethods.currentGroupObjs != null && ShareMethods.shareMethods.currentGroupObjs.Count > 0)
			{
				for (int i = 0; i < ShareMethods.shareMethods.currentGroupObjs.Count; i++)
				{
					var groupObj = ShareMethods.shareMethods.currentGroupObjs[i];
				    if (groupObj == null || groupObj.GetComponent<UITexture>() == null)
				    {
				        continue;
				    }
				    groupObj.GetComponent<UITexture>().color = Color.white;
				}
			}
			// Runs even when the list was empty, which leaves the selection cleared in every case.
			ShareMethods.shareMethods.currentGroupObjs.Clear();
		}

	}
	
	//ok : 确定创建领组，这是生成数据部分
	public void confirmCreateGroup(string jsonvalue, bool insertUndoRedo = false, HouseGroupProduct curHouseGropu = null)
	{
		// Confirming always leaves group-picking mode and clears the room filter first, even when
		// nothing is selected.
		ShareMethods.shareMethods.currentGroupInRoomGUID = string.Empty;
		ShareMethods.shareMethods.isAddProductGroup = false;
		if(ShareMethods.shareMethods.currentGroupObjs != null && ShareMethods.shareMethods.currentGroupObjs.Count > 0)
		{
			ShareMethods.shareMethods.AddLogStrMessage("confirmCreateGroup 1");
			Vector2 minPoint = new Vector2();
			Vector2 maxPoint = new Vector2();
			Vector2 leftBottomPoint = new Vector2();
			// getMinAndMaxPointInGroup measures the selection's bounds. Only the left-bottom
			// corner is used afterwards, as the new group's anchor coordinate.
			getMinAndMaxPointInGroup(ShareMethods.shareMethods.currentGroupObjs,null, out minPoint, out maxPoint, out leftBottomPoint);
			// cGUIDList holds every selected object name once, including members of existing
			// groups, and it is what the undo entry records.
			List<string> cGUIDList = new List<string>();
			// Loose products that join the new group directly. addDownGroupList holds each
			// existing level-1 group once, and addUpGroupList is its GUID list, used only for the
			// Contains test.
			List<string> addUpProductGUIDList = new List<string>();
			List<HouseGroupProduct> addDownGroupList = new List<HouseGroupProduct>();
			List<string> addUpGroupList = new List<string>();
			for (int i = 0; i < ShareMethods.shareMethods.currentGroupObjs.Count; i++)
			{
                GameObject curGroupObj = ShareMethods.shareMethods.currentGroupObjs[i];
			    if (curGroupObj == null)
			    {
			        continue;
			    }
			    string curGroupObjName = curGroupObj.name;
			    if (!cGUIDList.Contains(curGroupObjName))
			    {
			        cGUIDList.Add(curGroupObjName);
			    }
			    //判断是否是领组，如果是领组
			    HouseGroupProduct levelGroup = null;
			    HouseGroupProduct level1Group = null;
				// A selected object that already sits in a group pulls in its whole level-1 group,
				// not itself. Nesting therefore always happens at the top of existing trees.
				this.GetProductInGroupAndLevel1Group(curGroupObjName, out levelGroup, out level1Group);
				if(level1Group != null)//增加group
				{
					// Several selected members of one tree map to the same level-1 group, and the
					// GUID check keeps that group from being nested twice.
					if(!addUpGroupList.Contains(level1Group.GUID))
					{
						addUpGroupList.Add(level1Group.GUID);
						addDownGroupList.Add(level1Group);
					}
				}
				else
				{
					if(!addUpProductGUIDList.Contains(curGroupObjName))
					{
						addUpProductGUIDList.Add(curGroupObjName);
					}
					// A loose product whose UpProductGUID names a supporting product is removed
					// from that product's on-product list before it joins the group.
					RoomProductDto productData = ShareMethods.GetProductDataByGUID(curGroupObjName);
					if(productData != null && !string.IsNullOrEmpty(productData.UpProductGUID))
					{
						RoomProductDto onProductData = ShareMethods.GetProductDataByGUID(productData.UpProductGUID);
					    if (onProductData != null)
					    {
					        onProductData.delProToOnProductGUIDList(productData);
					    }
					}
				}
			}
			ShareMethods.shareMethods.AddLogStrMessage("confirmCreateGroup 2");
			// A group is made only when at least two units take part, with each existing group
			// counting as one unit. Two loose products, two groups, or one product plus one group
			// all create a group. One product alone or one group alone creates nothing, though
			// tints are still reset below.
			if((addUpProductGUIDList.Count == 0 && addDownGroupList.Count > 1) || addUpProductGUIDList.Count > 1 || (addUpProductGUIDList.Count == 1 && addDownGroupList.Count > 0))
			{
				// The coordinate string is "x_y_0" built from the left-bottom point, for example
				// (-150.5, 30) gives "-150.5_30_0". When curHouseGropu is given, addGroup reuses
				// that record instead of making a fresh one.
				HouseGroupProduct newGroup = this.addGroup(addUpProductGUIDList, addDownGroupList, (leftBottomPoint.x + "_" + leftBottomPoint.y + "_" + 0), curHouseGropu);	//数据中插入子组
				if(insertUndoRedo)
				{
					//增加upAndRedo
					List<HouseGroupProduct> undoRedoGroupList = new List<HouseGroupProduct>();
					undoRedoGroupList.Add(newGroup);
					// The undo entry gets the new group and the names of all selected objects.
					CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.AddGroup, undoRedoGroupList, null,cGUIDList);
				}
			}
		}

		ShareMethods.shareMethods.AddLogStrMessage("confirmCreateGroup 3");
		if(ShareMethods.shareMethods.currentGroupObjs != null)
		{
			// This cleanup runs whether or not a group was made, so the selection highlight never
			// outlives the command.
			for (int i = 0; i < ShareMethods.shareMethods.currentGroupObjs.Count; i++)
			{
				if(ShareMethods.shareMethods.currentGroupObjs[i] != null)
				{
				    var groupObj = ShareMethods.shareMethods.currentGroupObjs[i];
				    if (groupObj != null && groupObj.GetComponent<UITexture>() != null)
				    {
				        groupObj.GetComponent<UITexture>().color = Color.white;
				    }
				}
			}
			ShareMethods.shareMethods.currentGroupObjs.Clear();
		}
		ShareMethods.shareMethods.AddLogStrMessage("confirmCreateGroup 4");
	}
	
	//ok拆组
	public void splitGroup(bool insertUndoRedo = true)
	{
		// Splitting works on the object highlighted in 2D. With no highlight, or when that object
		// is in no group, nothing changes.
		if(DrawLineTo2D.current.currentDrawLine2DProductObj == null)
		{
			return;
		}
		HouseGroupProduct curLevelGroup = null;
		HouseGroupProduct level1Group = null;
		// Whatever member is highlighted, the group that is dissolved is its level-1 group, not
		// its immediate group.
		GetProductInGroupAndLevel1Group(DrawLineTo2D.current.currentDrawLine2DProductObj.name, out curLevelGroup, out level1Group);
		GameObject curDrawLine2DProductObj = DrawLineTo2D.current.currentDrawLine2DProductObj;
		if(level1Group == null)
		{
			return;
		}

		if(curDrawLine2DProductObj != null)
		{
			DrawLineTo2D.current.currentDrawLine2DProductObj = null;
			DrawLineTo2D.current.setGroupObjsColor(curDrawLine2DProductObj, Color.white);
		}
		// Sub-groups are gathered before deleteGroup rewrites their keys and levels, so the undo
		// entry sees the tree as it was.
		List<HouseGroupProduct> delSubGroups = GetGroupSubGroups(level1Group);
		if(insertUndoRedo)
		{
			//insertUndoAndRedo
			CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.SplitGroup, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, level1Group, null, delSubGroups);
		}

		// deleteGroup marks only the level-1 record deleted and promotes its descendants one
		// level; their records stay live.
		this.deleteGroup(level1Group);
		GameObject group2D = getGroupNodeObjIn2D(level1Group.GUID);
		if(group2D == null)
		{
			return;
		}
		// Children are walked from the last index down because re-parenting removes each one from
		// group2D's child list. Counting up would skip every other child.
		for (int i = group2D.transform.childCount - 1 ; i >= 0; i--)
		{
			GameObject pro2D = group2D.transform.GetChild(i).gameObject;
			// Assigning parent keeps the world position, so the localPosition read below is
			// relative to houseAnchor and can be stored as a top-level coordinate.
			pro2D.transform.parent = GlobalObject.houseAnchor.transform;

            RoomProductDto pro2DDto = ShareMethods.GetProductDataByGUID(pro2D.name);
            if (pro2DDto != null)
            {
                pro2DDto.GroupGUID = string.Empty;
                // The product's floor height was relative to the group. Adding the group's
                // marginFloor makes it absolute, for example group 30 plus product 45 gives 75.
                pro2DDto.setProMarginFloor(pro2DDto.marginFloor + level1Group.marginFloor);

                pro2DDto.coordinate = pro2D.transform.localPosition.x + "_" + pro2D.transform.localPosition.y;
                pro2DDto.angle = pro2D.transform.localEulerAngles.z;

                // After re-parenting, the sign of the local scale carries any flip inherited from
                // the group. The signs map to FlipStatus as: x>0,y>0 "00"; x>0,y<0 "01"; x<0,y<0
                // "11"; x<0,y>0 "10". A zero component matches none of these and keeps the old
                // status.
                if (pro2D.transform.localScale.x > 0 && pro2D.transform.localScale.y > 0)
                {
                    pro2DDto.FlipStatus = "00";
                }
                if (pro2D.transform.localScale.x > 0 && pro2D.transform.localScale.y < 0)
                {
                    pro2DDto.FlipStatus = "01";
                }
                if (pro2D.transform.localScale.x < 0 && pro2D.transform.localScale.y < 0)
                {
                    pro2DDto.FlipStatus = "11";
                }
                if (pro2D.transform.localScale.x < 0 && pro2D.transform.localScale.y > 0)
                {
                    pro2DDto.FlipStatus = "10";
                }
                // Scale is reset to unit and the flip is re-applied through MirrorOverturn, so the
                // object's mirroring now comes only from its stored FlipStatus.
                pro2D.transform.localScale = new Vector3(1, 1, 1);
                ChangeProduct.Instance.MirrorOverturn(pro2DDto.FlipStatus, pro2D, false, false);

                GameObject pro3D = ShareMethods.GetProduct3DGObj(pro2DDto.gUID);
                if (pro3D != null)
                {
                    pro3D.transform.parent = GlobalObject.furniturePanel.transform;
                    bool canSet = true;
                    // A product whose wallGUID is over five characters and contains neither
                    // "Floor" nor "Ceil" keeps its 3D transform unchanged. All others get unit
                    // scale, zero rotation and their flip re-applied.
                    if (!string.IsNullOrEmpty(pro2DDto.wallGUID) && pro2DDto.wallGUID.Length > 5 && !pro2DDto.wallGUID.Contains("Floor") && !pro2DDto.wallGUID.Contains("Ceil"))
                    {
                        canSet = false;
                    }
                    if (canSet)
                    {
                        pro3D.transform.localScale = new Vector3(1, 1, 1);
                        pro3D.transform.localEulerAngles = new Vector3(0, 0, 0);
                        if (pro3D.transform.childCount > 0)
                        {
                            // The first child carries the visible turn. A 2D angle a becomes a Y
                            // rotation of 180 - a, so 30° gives 150° and 90° stays 90°.
                            pro3D.transform.GetChild(0).localEulerAngles = new Vector3(0, -(float) pro2DDto.angle + 180, 0);
                        }
                        ChangeProduct.Instance.MirrorOverturn(pro2DDto.FlipStatus, pro3D, true, false);
                    }
                }
            }
		    else if (this.GetHouseGroupProductByGUID(pro2D.name) != null)
            {
                var pro2DGroup = this.GetHouseGroupProductByGUID(pro2D.name);
                if (pro2DGroup != null)
                {
                    pro2DGroup.coordinate = pro2D.transform.localPosition.x + "_" + pro2D.transform.localPosition.y;
                    pro2DGroup.marginFloor = pro2DGroup.marginFloor + level1Group.marginFloor;
                    pro2DGroup.angel = pro2D.transform.localEulerAngles.z;
                    if (pro2D.transform.localScale.x > 0 && pro2D.transform.localScale.y > 0)
                    {
                        pro2DGroup.FlipStatus = "00";
                    }
                    if (pro2D.transform.localScale.x > 0 && pro2D.transform.localScale.y < 0)
                    {
                        pro2DGroup.FlipStatus = "01";
                    }
                    if (pro2D.transform.localScale.x < 0 && pro2D.transform.localScale.y < 0)
                    {
                        pro2DGroup.FlipStatus = "11";
                    }
                    if (pro2D.transform.localScale.x < 0 && pro2D.transform.localScale.y > 0)
                    {
                        pro2DGroup.FlipStatus = "10";
                    }
                    pro2D.transform.localScale = new Vector3(1, 1, 1);
                    ChangeProduct.Instance.MirrorOverturn(pro2DGroup.FlipStatus, pro2D, false,true);

                    GameObject group3D = this.getGroupNodeObjIn3D(pro2DGroup.GUID);
                    if (group3D != null)
                    {
                        group3D.transform.parent = GlobalObject.furniturePanel.transform;

                    }
                }
            }
		}
		// The emptied 2D node is hidden, not destroyed. It stays in allGroupParentNodesIn2D, so
		// getGroupNodeObjIn2D can still return it.
		group2D.SetActive(false);
		if (GlobalObject.groupDeleteBtn.activeSelf)
		{
			GlobalObject.groupDeleteBtn.SetActive(false);
		}
	}

	//ok复制领组
    public IEnumerator copyGroup(HouseGroupProduct cHouseGroup, HouseGroupProduct cHouseLeve1Group, bool is3D, string lastCopyGUID, Vector2 lastCopyV2)
	{
        // The first yield defers the copy by one frame. The loading indicator is shown for the
        // whole copy and is hidden at the end even when either group argument is null.
        Debug.Log("copyGroup timer 1= " + ShareMethods.GetCurTime("HH:mm:ss:fff"));
        yield return 0;
        CUserInterface.fnSetLoading("1");
        if (cHouseGroup != null && cHouseLeve1Group != null)
		{
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 4");
            // Only the level-1 group is copied, whatever member was picked. The clone gets a fresh
            // GUID and new copies of every product, so it shares no GUID with the source.
            var _newHouseGroup = cHouseLeve1Group.Clone();
            _newHouseGroup.GUID = Guid.NewGuid().ToString();
            // Maps each source group GUID to its clone's GUID. The pass below uses it to rewrite
            // ParentGUID and key on every clone.
            Dictionary<string,string> oldGroupForCloneGUID = new Dictionary<string,string>();

            List<HouseGroupProduct> cCloneGroups = new List<HouseGroupProduct>();
            //克隆产品
            RoomDto copyProRoom = ShareMethods.GetRoomDtoDataByGUID(cHouseLeve1Group.RoomDtoGUID);
            List<string> newGroupPros = new List<string>();
            if (_newHouseGroup.Products != null)
            {
                // Each product clone gets a new GUID and points at the new group. It also drops
                // its bedding pairing, its stacked-on list and the product it sat on, so the copy
                // keeps no links to the originals.
                string[] oldGroupPro = _newHouseGroup.Products.Split(',');
                for (int i = 0; i < oldGroupPro.Length; i++)
                {
                    RoomProductDto oldPro = ShareMethods.GetProductDataByGUID(oldGroupPro[i]);
                    if (oldPro != null)
                    {
                        RoomProductDto addNewProduct = oldPro.Clone();
                        addNewProduct.gUID = System.Guid.NewGuid().ToString();
                        addNewProduct.GroupGUID = _newHouseGroup.GUID;
                        addNewProduct.BeddingGUID = string.Empty;
                        addNewProduct.clearOnProductGUIDList();
                        addNewProduct.UpProductGUID = string.Empty;
                        // When the source group's room exists, the clones are added to that room's
                        // product list.
                        if (copyProRoom != null && !copyProRoom.RoomProductDtoGUIDList.Contains(addNewProduct.gUID)) copyProRoom.RoomProductDtoGUIDList.Add(addNewProduct.gUID);
                        
                        ShareMethods.currentProgramData.RoomProductDtoList.Add(addNewProduct);
                        newGroupPros.Add(addNewProduct.gUID);
                    }
                }

                _newHouseGroup.Products = string.Join(",", newGroupPros.ToArray());
            }
            ShareMethods.currentProgramData.groupProductList.Add(_newHouseGroup);
            cCloneGroups.Add(_newHouseGroup);
            oldGroupForCloneGUID.Add(cHouseLeve1Group.GUID, _newHouseGroup.GUID);
            // Sub-groups are read from the source tree in ascending Level and cloned the same way
            // as the top group.
            List<HouseGroupProduct> _newGroupSubGroups = this.GetGroupSubGroups(cHouseLeve1Group);
            if (_newGroupSubGroups != null && _newGroupSubGroups.Count > 0)
            {
                ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 5");
                for (int i = 0; i < _newGroupSubGroups.Count; i++)
                {
                    var newSubGroup = _newGroupSubGroups[i].Clone();
                    newSubGroup.GUID = Guid.NewGuid().ToString();

                    List<string> newSubGrouppros = new List<string>();
                    // A sub-group with no products is still cloned, with an empty product string.
                    if (_newGroupSubGroups[i].Products != null && _newGroupSubGroups[i].Products != string.Empty)
                    {
                        string[] oldGroupSubPro = _newGroupSubGroups[i].Products.Split(',');
                        for (int j = 0; j < oldGroupSubPro.Length; j++)
                        {
                            RoomProductDto oldPro = ShareMethods.GetProductDataByGUID(oldGroupSubPro[j]);
                            if (oldPro != null)
                            {
                                RoomProductDto addNewProduct = oldPro.Clone();
                                addNewProduct.gUID = System.Guid.NewGuid().ToString();
                                addNewProduct.GroupGUID = newSubGroup.GUID;
                                addNewProduct.BeddingGUID = string.Empty;
                                addNewProduct.clearOnProductGUIDList();
                                addNewProduct.UpProductGUID = string.Empty;
                                if (copyProRoom != null && !copyProRoom.RoomProductDtoGUIDList.Contains(addNewProduct.gUID)) copyProRoom.RoomProductDtoGUIDList.Add(addNewProduct.gUID);
                                ShareMethods.currentProgramData.RoomProductDtoList.Add(addNewProduct);
                                newSubGrouppros.Add(addNewProduct.gUID);
                                ShareMethods.shareMethods.addProToUsed(addNewProduct.productID);
                            }
                        }
                    }
                    oldGroupForCloneGUID.Add(_newGroupSubGroups[i].GUID, newSubGroup.GUID);
                    newSubGroup.Products = string.Join(",", newSubGrouppros.ToArray());
                    cCloneGroups.Add(newSubGroup);
                    ShareMethods.currentProgramData.groupProductList.Add(newSubGroup);
                }
            }
            
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 6");
            // Links are rewritten only after every clone exists. If source A has child B (key
            // "_A_", ParentGUID A) and they clone to A2 and B2, B2's key becomes "_A2_" and its
            // ParentGUID A2. A deeper key "_A_B_" becomes "_A2_B2_" once both map entries are
            // applied.
            foreach (string key in oldGroupForCloneGUID.Keys)
            {
                for (int i = 0; i < cCloneGroups.Count; i++)
                {
                    if (cCloneGroups[i].ParentGUID == key)
                    {
                        cCloneGroups[i].ParentGUID = oldGroupForCloneGUID[key];
                    }

                    if (cCloneGroups[i].key.Contains(key))
                    {
                        cCloneGroups[i].key = cCloneGroups[i].key.Replace(key, oldGroupForCloneGUID[key]);
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 7");

            // realSize is "width_height_depth". Width and height are truncated to whole units, so
            // "81.7_40.2_0" gives 81 and 40.
            string[] realSize2D = _newHouseGroup.realSize.Split('_');
            int width = (int) float.Parse(realSize2D[0]);
            int height = (int) float.Parse(realSize2D[1]);
            Vector2 newLocation = new Vector2();
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 8");
            // Repeated copies step to the right of the previous copy: with lastCopyV2 at (180,
            // 200) and width 80, the next copy lands at (260, 200). Without a previous copy, the
            // step starts from the source group's coordinate.
            if (lastCopyGUID != null)
            {
                newLocation = new Vector2(lastCopyV2.x + width, lastCopyV2.y);
            }
            else
            {
                string[] oldCoordinate = cHouseLeve1Group.coordinate.Split('_');
                newLocation = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oldCoordinate[0]) + width,
                    DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oldCoordinate[1]));
            }

            if (copyProRoom != null)
            {
                // When TriangleInPolygonOuter returns true for the proposed point against the
                // room's walls, the point moves back one width and down one height. It is then
                // pushed right of the nearest wall on its left.
                if (ShareMethods.TriangleInPolygonOuter(copyProRoom.WallGUIDList, newLocation))
                {
                    newLocation = new Vector2(newLocation.x - width, newLocation.y - height);

                    // The search segment runs from the location to a point 10 units to its left.
                    // Among live walls with both end points present, the crossing with the largest
                    // x that is still left of the location is kept.
                    Vector2 bigPoint = new Vector2(newLocation.x - 10, newLocation.y);
                    bool first = true;
                    float maxDis = 0;
                    foreach (string wallGUID in copyProRoom.WallGUIDList)
                    {
                        Vector2 wallPoint = Vector2.zero;
                        RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGUID);
                        if (wallData == null || wallData.DeleteStatus == 1)
                        {
                            continue;
                        }
                        RoomPointDto beginData = ShareMethods.GetPointDataByGUID(wallData.BeginPointGUID);
                        RoomPointDto endData = ShareMethods.GetPointDataByGUID(wallData.EndPointGUID);
                        if (beginData == null || endData == null)
                        {
                            continue;
                        }
                        Vector2 beginPoint = new Vector2((float) beginData.x, (float) beginData.y);
                        Vector2 endPoint = new Vector2((float) endData.x, (float) endData.y);
                        bool result = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(
                            newLocation, bigPoint,
                            beginPoint, endPoint,
                            out wallPoint);
                        if (result && wallPoint.x < newLocation.x)
                        {
                            if (first)
                            {
                                first = false;
                                maxDis = wallPoint.x;
                            }
                            else
                            {
                                if (maxDis < wallPoint.x)
                                {
                                    maxDis = wallPoint.x;
                                }
                            }
                        }
                    }

                    // The copy is placed half a width plus a 10-unit margin right of that wall;
                    // width / 2 is integer division, so 81 gives 40. If no crossing was found,
                    // maxDis stays 0 and x becomes width / 2 + 10.
                    newLocation = new Vector2(maxDis + width / 2 + 10, newLocation.y);

                    // If the point still tests true, it moves up one height. It is then pulled
                    // below the nearest crossing above it, the smallest crossing y greater than
                    // its own.
                    if (ShareMethods.TriangleInPolygonOuter(copyProRoom.WallGUIDList, newLocation))
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 9");
                        newLocation = new Vector2(newLocation.x, newLocation.y + height);
                        bigPoint = new Vector2(newLocation.x, newLocation.y + 10);
                        first = true;
                        maxDis = 0;
                        foreach (string wallGUID in copyProRoom.WallGUIDList)
                        {
                            Vector2 wallPoint = Vector2.zero;
                            RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGUID);
                            if (wallData == null || wallData.DeleteStatus == 1)
                            {
                                continue;
                            }
                            RoomPointDto beginData = ShareMethods.GetPointDataByGUID(wallData.BeginPointGUID);
                            RoomPointDto endData = ShareMethods.GetPointDataByGUID(wallData.EndPointGUID);
                            if (beginData == null || endData == null)
                            {
                                continue;
                            }
                            Vector2 beginPoint = new Vector2((float) beginData.x, (float) beginData.y);
                            Vector2 endPoint = new Vector2((float) endData.x, (float) endData.y);
                            bool result = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(
                                newLocation, bigPoint,
                                beginPoint, endPoint,
                                out wallPoint);
                            if (result && wallPoint.y > newLocation.y)
                            {
                                if (first)
                                {
                                    first = false;
                                    maxDis = wallPoint.y;
                                }
                                else
                                {
                                    if (maxDis > wallPoint.y)
                                    {
                                        maxDis = wallPoint.y;
                                    }
                                }
                            }
                        }

                        // The copy sits half a height plus 10 below that crossing, so a crossing
                        // at y 500 with height 60 gives y 460.
                        newLocation = new Vector2(newLocation.x, maxDis - height / 2 - 10);

                    }
                }
            }
            
            // Remembered so that the next copy steps on from this one.
            ChangeProduct.Instance.lastCopyGUID = _newHouseGroup.GUID;
            ChangeProduct.Instance.lastCopyV2 = new Vector2(newLocation.x, newLocation.y);
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 8 aa");
            _newHouseGroup.coordinate = newLocation.x + "_" + newLocation.y + "_" + 0;

            // The 3D path records its undo inside create3DGroupByData. The 2D path records
            // CopyGroup here, after its nodes are built.
            if (is3D)
            {
                yield return this.create3DGroupByData(_newHouseGroup);
            }
            else
            {
                yield return this.create2DGroupByData(_newHouseGroup);
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.CopyGroup, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                    null, _newHouseGroup);
            }

            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 10");
		}
        CUserInterface.fnSetLoading("0");

    }

	//删除group,3D和2D都调用这个方法
	public void delGroup(HouseGroupProduct cHouseGroup, HouseGroupProduct cHouseLeve1Group, bool is3D, bool isInsertUndoAndRedo)
	{
		// Any 2D highlight and the delete button are cleared before anything is removed.
		if(DrawLineTo2D.current.currentDrawLine2DProductObj != null)
		{
			DrawLineTo2D.current.setGroupObjsColor(DrawLineTo2D.current.currentDrawLine2DProductObj, Color.white);
			DrawLineTo2D.current.currentDrawLine2DProductObj = null;
		}
		if (GlobalObject.groupDeleteBtn.activeSelf)
		{
			GlobalObject.groupDeleteBtn.SetActive(false);
		}
		ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin cHouseLeve1Group!=null");
		GameObject cHouseLeve1Group3d = null;
		// The 2D node is only hidden, so it stays findable by GUID. The 3D node is destroyed,
		// after setCurrentXNTNull clears DrawWallSizeInfo's current reference.
		GameObject cHouseLeve1Group2d = this.getGroupNodeObjIn2D(cHouseLeve1Group.GUID);
		if(cHouseLeve1Group2d != null)
		{
			cHouseLeve1Group2d.SetActive(false);
		}
		if(this.getGroupNodeObjIn3D(cHouseLeve1Group.GUID) != null)
		{
			cHouseLeve1Group3d = this.getGroupNodeObjIn3D(cHouseLeve1Group.GUID);
			DrawWallSizeInfo.current.setCurrentXNTNull();
			Destroy(cHouseLeve1Group3d);
		}

		// The undo entry is captured before any status changes, so it still holds the live group.
		if(isInsertUndoAndRedo)
		{
			//增加增加完整领组信息到undoRedo
			if(is3D)
			{
				List<HouseGroupProduct> undoRedoGroupList = new List<HouseGroupProduct>();
				undoRedoGroupList.Add(cHouseLeve1Group);
				//增加upAndRedo
				CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeGroup, null, undoRedoGroupList, null, null,null);
			}
			else
			{
				//增加upAndRedo
				CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.DeleteGroup, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				                                                            null, cHouseLeve1Group);
			}
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteFurniture 1");
		// The level-1 group and each live descendant group are marked deleted, but their records
		// stay in the list.
		cHouseLeve1Group.DeleteStatus = 1;
		List<HouseGroupProduct> subGroups = GetGroupSubGroups(cHouseLeve1Group);
		foreach (HouseGroupProduct subGroup in subGroups)
		{
			if (subGroup != null)
			{
				subGroup.DeleteStatus = 1;
			}
		}
		// Products come from the whole tree. Each one has its default light removed and its
		// distance lines cleared through deleteBiaoChi. Its 2D object is hidden, its 3D object
		// destroyed, and its record flagged with its product ID released through removeProToUsed.
		List<string> products = GetGroupAllSubProduct(cHouseLeve1Group);
		for (int i = 0; i < products.Count; i++)
		{
			RoomProductDto product = ShareMethods.GetProductDataByGUID(products[i]);
			if(product == null)
			{
				continue;
			}
			ShareMethods.shareMethods.deleteDefaultLightByProGUID(product.gUID);
			GameObject product2D = ShareMethods.GetProductGObj(products[i]);
			GameObject product3D = ShareMethods.GetProduct3DGObj(products[i]);
			ShareMethods.shareMethods.distanceLineController.deleteBiaoChi(product.gUID, true);
			if (product2D != null)
			{
				product2D.SetActive(false);
			}
			if (product3D != null)
			{
				Destroy(product3D);
			}
			if (product != null)
			{
				product.DeleteStatus = 1;
				ShareMethods.shareMethods.removeProToUsed(product.productID);
				// For categoryID 3175 with a BeddingGUID longer than five characters, the paired
				// product's BeddingGUID is cleared so it no longer points at the deleted one.
				if (product.categoryID == 3175 && product.BeddingGUID != null && product.BeddingGUID.Length > 5)
				{
					RoomProductDto beddingGroup = ShareMethods.GetProductDataByGUID(product.BeddingGUID);
					if (beddingGroup != null)
					{
						beddingGroup.BeddingGUID = null;
					}
				}
			}
		}

		if(DrawLineTo2D.current.currentDrawLine2DProductObj != null)
		{
			DrawLineTo2D.current.currentDrawLine2DProductObj = null;
		}
		if (GlobalObject.groupDeleteBtn.activeSelf)
		{
			GlobalObject.groupDeleteBtn.SetActive(false);
		}
	}
	
	//ok:旋转group
	public void rotateGroup (float angle, HouseGroupProduct cHouseGroup, HouseGroupProduct cHouseLeve1Group, bool is3D, bool isInsertUndoAndRedo)
	{
		// The undo snapshot is taken before the rotation is applied.
		if(isInsertUndoAndRedo)
		{
			List<HouseGroupProduct> undoRedoGroupList = new List<HouseGroupProduct>();
			undoRedoGroupList.Add(cHouseLeve1Group);
			if(is3D)
			{
				CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeGroup, null, undoRedoGroupList, null, null, null);
			}
			else
			{
				//增加upAndRedo
				CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.RotationGroup, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, cHouseLeve1Group);
			}
		}
		
		ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct cHouseLeve1Group!=null");
		// The angle is absolute, not added to the current one. The stored angel is read back from
		// localEulerAngles, which Unity normalises to 0–360, so -90 is stored as 270.
		GameObject cHouseLeve1Group2d = this.getGroupNodeObjIn2D(cHouseLeve1Group.GUID);
		if(cHouseLeve1Group2d != null)
		{
			cHouseLeve1Group2d.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
			cHouseLeve1Group.angel =cHouseLeve1Group2d.transform.localEulerAngles.z;
		}
		GameObject cHouseLeve1Group3d = this.getGroupNodeObjIn3D(cHouseLeve1Group.GUID);
		if(cHouseLeve1Group3d != null)
		{
			// The 3D node turns by the negated angle about Y, the same convention that
			// addGroupParentNodeIn3D and create3DGroupObj use.
			cHouseLeve1Group3d.transform.localEulerAngles = new Vector3(0,-angle,0);
		}
		// After turning, the surrounding-product data and realSize are recomputed from the new 2D
		// bounds.
		ShareMethods.shareMethods.setHouseAroundMainPro(cHouseLeve1Group);
		setGroupRealSize(cHouseLeve1Group, false);
	}
	
	//ok:镜面操作
	public void mirrorGroup (string MirrorType, HouseGroupProduct cHouseGroup, HouseGroupProduct cHouseLeve1Group, bool is3D, bool isInsertUndoAndRedo)
	{
		ShareMethods.shareMethods.AddLogStrMessage("FurnitureMirrorImage 此产品是组合");
		// The group must already have a 2D node, since that node goes to MirrorOverturn unchecked.
		// The 3D node is mirrored only if it exists.
		GameObject cHouseLeve1Group2d = this.getGroupNodeObjIn2D(cHouseLeve1Group.GUID);
		ChangeProduct.Instance.MirrorOverturn(MirrorType, cHouseLeve1Group2d, false, true);
		if(this.getGroupNodeObjIn3D(cHouseLeve1Group.GUID) != null)
		{
			GameObject cHouseLeve1Group3d = this.getGroupNodeObjIn3D(cHouseLeve1Group.GUID);
			ChangeProduct.Instance.MirrorOverturn(MirrorType, cHouseLeve1Group3d, true, true);
		}

		// Unlike rotateGroup, the undo entry here is inserted after the visuals changed but before
		// FlipStatus is overwritten.
		if(isInsertUndoAndRedo)
		{
			List<HouseGroupProduct> undoRedoGroupList = new List<HouseGroupProduct>();
			undoRedoGroupList.Add(cHouseLeve1Group);
			if(is3D)
			{
				CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeGroup, null, undoRedoGroupList, null, null, null);
			}
			else
			{
				//增加upAndRedo
				CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.MirrorGroup, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, cHouseLeve1Group);
			}
		}

		// MirrorType is stored unchanged as the group's FlipStatus, then surroundings and size are
		// recomputed.
		cHouseLeve1Group.FlipStatus = MirrorType;
		ShareMethods.shareMethods.setHouseAroundMainPro(cHouseLeve1Group);
		setGroupRealSize(cHouseLeve1Group, true);
	}
	
	//ok:返回群组数据
	public void returnHostFavoritesGroupData (string proName)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapFavoritesGroupData strat ");
		HouseGroupProduct cHouseGroup = null;
		HouseGroupProduct cHouseLeve1Group = null;
		// proName must belong to a group. The payload is built from that group's level-1 group.
		GetProductInGroupAndLevel1Group(proName, out cHouseGroup, out cHouseLeve1Group);
		FavoritesGroup fg = new FavoritesGroup();
		// List order is sub-groups by ascending Level, then the level-1 group last.
		fg.groupList = GetGroupSubGroups(cHouseLeve1Group);
		fg.groupList.Add(cHouseLeve1Group);
		// Every product of the whole tree is looked up once. A GUID with no record adds a null
		// entry.
		List<string> products = GetGroupAllSubProduct(cHouseLeve1Group);
		foreach (string product in products)
		{
			fg.groupProList.Add(ShareMethods.GetProductDataByGUID(product));
		}
		// The payload is serialized with Newtonsoft.Json and passed to
		// CSencesController.fnCurrentGroupData.
		string jsonvalue = JsonConvert.SerializeObject(fg);
		CSencesController.Instance.fnCurrentGroupData(jsonvalue);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapFavoritesGroupData 1 jsonvalue =" + jsonvalue);

	}
	
	//ok保存收藏夹成功
	public void favoritesGroupSuccess (string jsonvalue)
	{
		// The reply is parsed with LitJson into a HouseGroupProduct, and only its
		// FavoriteGroupGUID is used.
		HouseGroupProduct groupTexts = JsonMapper.ToObject<HouseGroupProduct>(jsonvalue);
		HouseGroupProduct cHouseGroup = null;
		HouseGroupProduct cHouseLeve1Group = null;
		// In 3D with a chosen product, it works from CHouse3D's selection; otherwise it uses
		// DrawRoomScript's 2D selection. With neither, nothing changes.
		if(ShareMethods.is3D && CHouse3D.cHouse3D.currentChooseProduct != null)
		{
			GetProductInGroupAndLevel1Group(CHouse3D.cHouse3D.currentChooseProduct.name, out cHouseGroup, out cHouseLeve1Group);
			if(cHouseLeve1Group != null)
			{
				// A reply whose FavoriteGroupGUID is anything other than the empty string links
				// the level-1 group to that id.
				if (((jsonvalue != null && jsonvalue != string.Empty && groupTexts != null && groupTexts.FavoriteGroupGUID != string.Empty)))
				{
					cHouseLeve1Group.FavoriteGroupGUID = groupTexts.FavoriteGroupGUID;
				}
				else
				{
					// Otherwise the link is removed from every group that shares the level-1
					// group's current favourite id, that group included.
					string favoriteGroupGUID = cHouseLeve1Group.FavoriteGroupGUID;
					for (int i = 0; i < ShareMethods.currentProgramData.groupProductList.Count; i++)
					{
						HouseGroupProduct t = ShareMethods.currentProgramData.groupProductList[i];
						if (t.FavoriteGroupGUID == favoriteGroupGUID)
						{
							t.FavoriteGroupGUID = null;
						}
					}
				}
			}
		}
		else if(DrawRoomScript.drawRoomScript.currentChooseProduct != null)
		{
			GetProductInGroupAndLevel1Group(DrawRoomScript.drawRoomScript.currentChooseProduct.name, out cHouseGroup, out cHouseLeve1Group);
			if(cHouseLeve1Group != null)
			{
				if ((jsonvalue != null && jsonvalue != string.Empty && groupTexts != null && groupTexts.FavoriteGroupGUID != string.Empty))
				{
					cHouseLeve1Group.FavoriteGroupGUID = groupTexts.FavoriteGroupGUID;
				}
				else
				{
					string favoriteGroupGUID = cHouseLeve1Group.FavoriteGroupGUID;
					for (int i = 0; i < ShareMethods.currentProgramData.groupProductList.Count; i++)
					{
						HouseGroupProduct t = ShareMethods.currentProgramData.groupProductList[i];
						if (t.FavoriteGroupGUID == favoriteGroupGUID)
						{
							t.FavoriteGroupGUID = null;
						}
					}
				}
			}
		}
	}
	
	//获取产品所在的group以及其所属的1级group
	public void GetProductInGroupAndLevel1Group(string objGUID, out HouseGroupProduct groupData, out HouseGroupProduct level1Group)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductInGroupAndLevel1Group");
		groupData = null;
		level1Group = null;
		// A name containing "_3D" is cut at its first underscore, so "p1_3D" becomes "p1". Other
		// names are used whole.
		string proGUID = objGUID;
		if(objGUID.Contains("_3D"))
		{
			proGUID = objGUID.Split('_')[0];
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductInGroupAndLevel1Group proGUID = " + proGUID);
		foreach (HouseGroupProduct hg in ShareMethods.currentProgramData.groupProductList)
		{
			if (hg == null || hg.DeleteStatus == 1)
				continue;
			
			// The match is a substring test on the comma-joined list, so the first live group
			// whose string contains the GUID wins.
			if (hg.Products != null && hg.Products != string.Empty && hg.Products.Contains(proGUID))
			{
				groupData = hg;
				// A level-1 group has key "_" and is its own top. Otherwise key lists ancestors
				// from the top, each after "_". "_A_B_" splits into "", "A", "B", "", so index 1
				// is the top group A.
				if(hg.key == "_")
				{
					level1Group = groupData;
				}
				else
				{
					string[] keyArray = hg.key.Split('_');
					level1Group = GetHouseGroupProductByGUID(keyArray[1]);
				}
				break;
			}
		}
		// Both outputs become null when the top group is not found among live records, even if the
		// immediate group was found.
		if(level1Group == null || groupData == null)
		{
			level1Group = null;
			groupData = null;
		}
	}

	//hs3d:groupProductList启用字典,更快速查询
	public Dictionary<string, HouseGroupProduct> groupProductListToDic()
	{
		// Live groups keyed by GUID. If two live records share a GUID, the first one in the list
		// is kept.
		Dictionary<string, HouseGroupProduct> dic = new Dictionary<string, HouseGroupProduct>();
		foreach (HouseGroupProduct hg in ShareMethods.currentProgramData.groupProductList)
		{
			if (hg == null || hg.DeleteStatus == 1)
				continue;
			if (!dic.ContainsKey(hg.GUID))
			{
				dic.Add(hg.GUID, hg);
			}
		}
		return dic;
	}
	//根据GUID获取HouseGroupProduct对象
	public HouseGroupProduct GetHouseGroupProductByGUID(string guid)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetHouseGroupProductByGUID");
		// A linear scan that skips deleted records, so the GUID of a deleted group yields null.
		HouseGroupProduct groupProduct = null;
		foreach (HouseGroupProduct hg in ShareMethods.currentProgramData.groupProductList)
		{
			if (hg == null || hg.DeleteStatus == 1)
				continue;
			
			if (hg.GUID == guid)
			{
				groupProduct = hg;
				break;
			}
		}
		return groupProduct;
	}

	/// 添加一个组
	public HouseGroupProduct addGroup(List<string> selectedProGUID, List<HouseGroupProduct> selectedGroup, string coordinate,
	                          HouseGroupProduct curHouseGropu = null)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroup start");
		HouseGroupProduct newGroup = null;
		// When curHouseGropu is passed, it is reused with its own GUID; otherwise a record with a
		// new GUID is made.
		if (curHouseGropu == null)
		{
			newGroup = new HouseGroupProduct();
			newGroup.GUID = Guid.NewGuid().ToString();
		}
		else
		{
			newGroup = curHouseGropu;
		}
		newGroup.DeleteStatus = 0;
		newGroup.HouseLayoutGUID = ShareMethods.currentProgramData.gUID;
		if (selectedProGUID != null && selectedProGUID.Count > 0)
		{
			// Loose products are stored in order. Each record then points at the new group and has
			// its stacked-on list cleared.
			newGroup.Products = string.Join(",", selectedProGUID.ToArray());

			for (int i = 0; i < selectedProGUID.Count; i++)
			{
				RoomProductDto pro = ShareMethods.GetProductDataByGUID(selectedProGUID[i]);
				if (pro != null)
				{
					pro.GroupGUID = newGroup.GUID;
					if (pro.OnProductGUIDList != null) pro.clearOnProductGUIDList();
				}
			}
		}
		// A new group is always top-level: no parent, Level 1, key "_", zero angle and no flip.
		newGroup.ParentGUID = null;
		newGroup.Level = 1;
		newGroup.key = "_";
		newGroup.angel = 0;
		newGroup.coordinate = coordinate;
		newGroup.FlipStatus = "00";
		if (selectedGroup != null && selectedGroup.Count > 0)
		{
			foreach (HouseGroupProduct group in selectedGroup)
			{
				// Each selected group becomes a child. Its Level goes up by one, its ParentGUID is
				// set, and the new GUID is prefixed onto its key and the keys of all its
				// descendants.
				ChangeGroupAllSubKeyAndLevel(group, newGroup.GUID);
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroup 111");
		// The 2D node is built before the new record joins the list. It only looks up the selected
		// groups, which are already listed.
		GameObject parentNode2D = addGroupParentNodeIn2D(newGroup, selectedGroup, coordinate);
		ShareMethods.currentProgramData.groupProductList.Add(newGroup);
		// The 3D node is created afterwards, and only the direct products' 3D objects are moved
		// under it here.
		GameObject parentNode3D = addGroupParentNodeIn3D (newGroup);
		
		if(parentNode3D != null)
		{
			List<string> subProduct = GetGroupSubProduct (newGroup);
			for (int i = 0; i < subProduct.Count; i++)
			{
				GameObject p3DObj = ShareMethods.GetProduct3DGObj (subProduct [i]);
				if (p3DObj != null)
				{
					p3DObj.transform.parent = parentNode3D.transform;
				}
			}
		}

		// realSize is measured from 2D bounds once all members sit under the new node.
		setGroupRealSize(newGroup, false);
		string roomDtoGUID = string.Empty;
		// The room comes from the first product only when Products holds a comma, meaning two or
		// more products. With one product or none, it comes from the first sub-group, or stays
		// empty.
		if(newGroup.Products != null && newGroup.Products != string.Empty && newGroup.Products.Contains(","))
		{
			string[] proGUIDS = newGroup.Products.Split(',');
			RoomProductDto roomPro = ShareMethods.GetProductDataByGUID(proGUIDS[0]);
			roomDtoGUID = roomPro.RoomDtoGuid;
		}
		else
		{
			List<HouseGroupProduct> subGroups = this.GetGroupSubGroups(newGroup);
			if(subGroups != null && subGroups.Count > 0)
			{
				roomDtoGUID = subGroups[0].RoomDtoGUID;
			}
		}
		newGroup.RoomDtoGUID = roomDtoGUID;
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroup end");
		return newGroup;
	}
	
	//ok计算组具体状态
	public void setGroupRealSize(HouseGroupProduct cGroup, bool isRotate)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setGroupRealSize");
		if(cGroup != null)
		{
			// Nothing is measured for a null group or one without a 2D node.
			GameObject parentObj = this.getGroupNodeObjIn2D(cGroup.GUID);
			if(parentObj != null)
			{
				//获取整个组所有产品
				List<string> products = GetGroupAllSubProduct(cGroup);
				List<GameObject> productGos = new List<GameObject>();
				for(int i = 0; i < products.Count; i ++)
				{
					GameObject product2D = ShareMethods.GetProductGObj(products[i]);
					if(product2D != null && !productGos.Contains(product2D))
					{
						productGos.Add(product2D);
					}
				}
				Vector2 minPoint = new Vector2();
				Vector2 maxPoint = new Vector2();
				Vector2 leftBottomPoint = new Vector2();
				// Product objects from the whole tree are measured once each. The corners are
				// converted with InverseTransformPoint into houseAnchor space, so the size uses
				// the same units as stored coordinates.
				getMinAndMaxPointInGroup(productGos, null, out minPoint, out maxPoint, out leftBottomPoint);
				Vector3 minPoint_ = GlobalObject.houseAnchor.transform.InverseTransformPoint(minPoint);
				Vector3 maxPoint_ = GlobalObject.houseAnchor.transform.InverseTransformPoint(maxPoint);
				Vector3 leftBottomPoint_ = GlobalObject.houseAnchor.transform.InverseTransformPoint(leftBottomPoint);

				float offsetX = Mathf.Abs(minPoint_.x - maxPoint_.x);
				float offsetY = Mathf.Abs(minPoint_.y - maxPoint_.y);
				// For example, local corners (10,20) and (110,70) give "100_50_0". The third field
				// is always 0.
				cGroup.realSize = offsetX + "_" + offsetY + "_" + 0;
			}
		}
	}

	//ok
	public GameObject addGroupParentNodeIn2D(HouseGroupProduct newGroup, List<HouseGroupProduct> selectGroup, string coordinate)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroupParentNodeIn2D start");
		GameObject newImageObj = new GameObject();
		newImageObj.transform.parent = GlobalObject.houseAnchor.transform;

		// The coordinate is applied as a world position here, unlike addGroupParentObjIn2D, which
		// treats it as local. z is then forced to default2DZNum in local space, and the coordinate
		// is rewritten in local terms as "x_y_z".
		float cX = float.Parse(coordinate.Split('_')[0]);
		float cY = float.Parse(coordinate.Split('_')[1]);
		newImageObj.transform.position = new Vector3(cX,cY,0);
		newImageObj.transform.localPosition = new Vector3(newImageObj.transform.localPosition.x, newImageObj.transform.localPosition.y,
		                                                  ShareMethods.default2DZNum);
		newImageObj.transform.localEulerAngles = new Vector3(0,0,0);
		newImageObj.transform.localScale = new Vector3(1, 1, 1);
		newImageObj.name = newGroup.GUID;

		newGroup.coordinate = newImageObj.transform.localPosition.x + "_" + newImageObj.transform.localPosition.y + "_" + newImageObj.transform.localPosition.z;
		// Only direct products are moved. Re-parenting keeps world positions, so each product's
		// coordinate is rewritten relative to the new node.
		List<string> selectedProo = GetGroupSubProduct(newGroup);
		if(selectedProo != null && selectedProo.Count > 0)
		{
			for (int i = 0; i < selectedProo.Count; i++)
			{
				GameObject selectedPro = ShareMethods.GetProductGObj(selectedProo[i]);
				RoomProductDto product = ShareMethods.GetProductDataByGUID(selectedProo[i]);
				if (selectedPro != null)
				{
					selectedPro.transform.parent = newImageObj.transform;
					product.coordinate = selectedPro.transform.localPosition.x + "_" + selectedPro.transform.localPosition.y + "_" + selectedPro.transform.localPosition.z;
				}
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroupParentNodeIn2D 111");
		if(selectGroup != null && selectGroup.Count > 0)
		{
			for (int i = 0; i < selectGroup.Count; i++)
			{
				// Each selected group must have a 2D node and a live record. Its node moves under
				// the new node and its coordinate is rewritten relative to it.
				GameObject subGroup = this.getGroupNodeObjIn2D(selectGroup[i].GUID);
				HouseGroupProduct subGroupProduct = this.GetHouseGroupProductByGUID(selectGroup[i].GUID);
				subGroup.transform.parent = newImageObj.transform;
				subGroupProduct.coordinate = subGroup.transform.localPosition.x + "_" + subGroup.transform.localPosition.y + "_" + subGroup.transform.localPosition.z;
			}
		}
		// Registered so that getGroupNodeObjIn2D can find it by name.
		ShareMethods.shareMethods.allGroupParentNodesIn2D.Add(newImageObj);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroupParentNodeIn2D end");
		return newImageObj;
	}
	
	//ok添加组顶级父节点
	public GameObject addGroupParentObjIn2D(HouseGroupProduct newGroup)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroupParentObjIn2D start");
		// Returns the existing node when one is found and creates a node only otherwise, so
		// repeated calls make no duplicates.
		GameObject parentNode2D = this.getGroupNodeObjIn2D(newGroup.GUID);
		if(parentNode2D == null)
		{
			parentNode2D = new GameObject();
			parentNode2D.transform.parent = GlobalObject.houseAnchor.transform;
			string coordinate = newGroup.coordinate;
			float cX = float.Parse(coordinate.Split('_')[0]);
			float cY = float.Parse(coordinate.Split('_')[1]);
			// Here the coordinate is local to houseAnchor.
			parentNode2D.transform.localPosition = new Vector3(cX, cY, ShareMethods.default2DZNum);
			parentNode2D.transform.localEulerAngles = new Vector3(0, 0, (float)newGroup.angel);
			// FlipStatus maps to scale as "00" (1,1), "01" (1,-1), "11" (-1,-1), "10" (-1,1), and
			// any other value gives (1,1). This is the reverse of the scale-sign mapping in
			// splitGroup.
			int nx = 1,ny =1;
			if(newGroup.FlipStatus == "01")
			{
				nx = 1;
				ny = -1;
			}
			else if(newGroup.FlipStatus == "00")
			{
				nx = 1;
				ny = 1;
			}
			else if(newGroup.FlipStatus == "11")
			{
				nx = -1;
				ny = -1;
			}
			else if(newGroup.FlipStatus == "10")
			{
				nx = -1;
				ny = 1; 
			}
			parentNode2D.name = newGroup.GUID;
			parentNode2D.transform.localScale = new Vector3(nx, ny, 1);
			ShareMethods.shareMethods.allGroupParentNodesIn2D.Add(parentNode2D);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroupParentObjIn2D end");
		return parentNode2D;
	}
	
	//ok添加3D顶级group
	public GameObject addGroupParentNodeIn3D(HouseGroupProduct newGroup)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addGroupParentNodeIn3D");
		GameObject parentNode3D = this.getGroupNodeObjIn3D(newGroup.GUID);
		if(parentNode3D == null)
		{
			parentNode3D = new GameObject();
			parentNode3D.transform.parent = GlobalObject.furniturePanel.transform;
			string coordinate = newGroup.coordinate;
			float cX = float.Parse(coordinate.Split('_')[0]);
			float cY = float.Parse(coordinate.Split('_')[1]);
			// 2D x and y become 3D x and z and marginFloor becomes the height, all divided by
			// exceptNum. Coordinate "200_300" with marginFloor 50 becomes (200, 50, 300) /
			// exceptNum.
			parentNode3D.transform.localPosition = new Vector3(cX / ShareMethods.exceptNum,
				(float)newGroup.marginFloor / ShareMethods.exceptNum, cY / ShareMethods.exceptNum);
			// The Y rotation is the negated 2D angle. Scale stays at unit here, with no flip
			// applied.
			parentNode3D.transform.localEulerAngles = new Vector3(0, -(float)newGroup.angel, 0);
			parentNode3D.transform.localScale = new Vector3(1, 1, 1);
			parentNode3D.name = newGroup.GUID;
			ShareMethods.shareMethods.allGroupParentNodesIn3D.Add(parentNode3D);
		}
		return parentNode3D;
	}
	
	//通过guid获取节点对象
	public GameObject getGroupNodeObjIn2D(string cGUID)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getGroupNodeObjIn2D start");
		GameObject gObj = null;
		if(ShareMethods.shareMethods.allGroupParentNodesIn2D != null && ShareMethods.shareMethods.allGroupParentNodesIn2D.Count > 0)
		{
			// A linear scan by name in which the last match wins, since the loop does not stop.
			// Null or destroyed entries are skipped, and hidden nodes are still returned.
			for (int i = 0; i < ShareMethods.shareMethods.allGroupParentNodesIn2D.Count; i++)
			{
				if (ShareMethods.shareMethods.allGroupParentNodesIn2D[i] != null && ShareMethods.shareMethods.allGroupParentNodesIn2D[i].name == cGUID)
				{
					gObj = ShareMethods.shareMethods.allGroupParentNodesIn2D[i];
				}
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getGroupNodeObjIn2D end");
		return gObj;
	}
	
	//通过guid获取节点对象3D
	public GameObject getGroupNodeObjIn3D(string cGUID)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getGroupNodeObjIn3D");
		GameObject gObj = null;
		// Same as the 2D lookup, but allGroupParentNodesIn3D must not be null, as it is read
		// without a check.
		for (int i = 0; i < ShareMethods.shareMethods.allGroupParentNodesIn3D.Count; i++)
		{
			if (ShareMethods.shareMethods.allGroupParentNodesIn3D[i] != null && ShareMethods.shareMethods.allGroupParentNodesIn3D[i].name == cGUID)
			{
				gObj = ShareMethods.shareMethods.allGroupParentNodesIn3D[i];
			}
		}
		return gObj;
	}

    //调整group及其下级所有group
    public void ChangeGroupAllSubKeyAndLevel(HouseGroupProduct groupObj, string addKey)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeGroupAllSubKeyAndLevel");
		if (groupObj == null)
			return;
		// A non-null addKey nests the group under addKey with a step of +1. A null addKey promotes
		// its descendants with a step of -1.
		int delect = 1;
		if (addKey != null)
		{
			delect = 1;
		}
		else
		{
			delect = -1;
		}
		groupObj.Level = groupObj.Level + delect;
		if (delect == 1)
		{
			groupObj.ParentGUID = addKey;
			// Nesting group B (key "_") under N gives key "_N_", with its Level going from 1 to 2.
			groupObj.key = "_" + addKey + groupObj.key;
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeGroupAllSubKeyAndLevel 111");
		foreach (HouseGroupProduct hg in ShareMethods.currentProgramData.groupProductList)
		{
			// Descendants are found by their key containing this GUID, deleted ones included; the
			// group itself is excluded.
			if (hg != null && hg.key.Contains(groupObj.GUID) && hg.GUID != groupObj.GUID)
			{
				hg.Level = hg.Level + delect;
				if (delect == 1)
				{
					// Nesting prefixes "_N" onto each descendant's key, so C's "_B_" becomes
					// "_N_B_". Descendants keep their ParentGUID.
					hg.key = "_" + addKey + hg.key;
				}
				else
				{
					if (hg.ParentGUID == groupObj.GUID)
					{
						hg.ParentGUID = null;
					}
					// On promotion, direct children lose ParentGUID and "_" + GUID is removed from
					// each key. Removing N turns "_N_" into "_" and "_N_B_" into "_B_". The
					// promoted group keeps its own key.
					hg.key = hg.key.Replace("_" + groupObj.GUID,string.Empty);
				}
			}
		}
	}

	//ok删除组
	public void deleteGroup(HouseGroupProduct groupObj)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("deleteGroup");
		if (groupObj == null)
			return;
		// Children are promoted first and the group is marked deleted afterwards.
		ChangeGroupAllSubKeyAndLevel(groupObj, null);
		groupObj.DeleteStatus = 1;
		foreach (HouseProAround hpa in ShareMethods.currentProgramData.proAroundList)
		{
			if (hpa.DeleteStatus == 1)
				continue;
			// Only the first live HouseProAround whose SubProGUIDs equals the Products string
			// exactly is marked. The comparison depends on GUID order.
			if (groupObj.Products == hpa.SubProGUIDs)
			{
				hpa.DeleteStatus = 1;
				break;
			}
		}
	}

	//ok：获取该group下所有产品,包括子group下的产品
	public List<string> GetGroupAllSubProduct(HouseGroupProduct groupObj)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetGroupAllSubProduct");
		//products all sub product
		List<string> products = new List<string>();
		if (groupObj != null)
		{
			// Split always returns at least one element, so this test only guards against null. An
			// empty Products adds "" to the list, since direct entries are not filtered for empty
			// values.
			if (groupObj.Products != null && groupObj.Products.Split(',').Length > 0)
			{
				string[] pros = groupObj.Products.Split(',');
				foreach (string p in pros)
				{
					if(!products.Contains(p))
					{
						products.Add(p);
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetGroupAllSubProduct 11");
			foreach (HouseGroupProduct down in ShareMethods.currentProgramData.groupProductList)
			{
				// Descendant groups are those whose key contains the GUID and whose Level is
				// higher, deleted ones included. Empty entries are skipped and duplicates dropped,
				// keeping first-seen order.
				if (down != null && down.key.Contains(groupObj.GUID) && down.GUID != groupObj.GUID && down.Level > groupObj.Level &&
				    down.Products != null && down.Products.Split(',').Length > 0)
				{
					string[] downPros = down.Products.Split(',');
					foreach (string p in downPros)
					{
						if (p != null && p != string.Empty && !products.Contains(p))
						{
							products.Add(p);
						}
					}
				}
			}
		}
		return products;
	}
	
	//ok:通过groupObj获取其下所有产品guid
	public List<string> GetGroupSubProduct(HouseGroupProduct groupObj)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetGroupSubProduct");
		//products all sub product
		List<string> products = new List<string>();

		// Direct products only. groupObj must not be null.
		if (groupObj.Products != null && groupObj.Products.Split(',').Length > 0)
		{
			string[] pros = groupObj.Products.Split(',');
			foreach (string p in pros)
			{
				if(!products.Contains(p))
				{
					products.Add(p);
				}
			}
		}

		return products;
	}
	
	//ok:获取该group下所有下级group
	public List<HouseGroupProduct> GetGroupSubGroups(HouseGroupProduct group)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetGroupSubGroups");
		List<HouseGroupProduct> subGroup = new List<HouseGroupProduct>();
		foreach (HouseGroupProduct hg in ShareMethods.currentProgramData.groupProductList)
		{
			// Collects live descendants at any depth, not only direct children. The group itself
			// is excluded because its own key never holds its own GUID. group must not be null.
			if (hg != null && hg.DeleteStatus == 0 && hg.key.Contains (group.GUID))
			{
				subGroup.Add (hg);
			}
		}
		int key = 0;
		// Sorts the list by Level, smallest first, so parents come before children when nodes are
		// built.
		for (int i = 0; i < subGroup.Count - 1; i++) { 
			key = i;
			for (int j = i + 1; j < subGroup.Count; j++) {
				// For example, levels [3, 2, 1] come out as [1, 2, 3].
				if (subGroup [j].Level < subGroup [key].Level) {
					key = j;
				}
			}
			HouseGroupProduct tt = subGroup [key];
			subGroup [key] = subGroup [i];
			subGroup [i] = tt;
		}
		return subGroup;
	}

    //ok：2D:从data转换到mesh
	public IEnumerator create2DGroupByData(HouseGroupProduct _newHouseGroup, bool createPro = true, bool insertUndoRedo = false)
	{
        ShareMethods.shareMethods.AddLogStrMessage("create2DGroupByData begin _newHouseGroup = " + _newHouseGroup.GUID);
        // The top node is built directly under houseAnchor, with its products unless createPro is
        // false.
        GameObject parentNode2D = GlobalObject.houseAnchor;
        yield return this.create2DGroupObj(_newHouseGroup, parentNode2D, createPro);
		List<HouseGroupProduct> _addGroupSubGroups = this.GetGroupSubGroups(_newHouseGroup);
		if (_addGroupSubGroups != null && _addGroupSubGroups.Count > 0)
		{
			// All sub-group nodes are created and nested in level order first, so each ParentGUID
			// has a node before the sub-groups are filled.
			this.createGroupAndSubGroupsNodeObjIn2D(_addGroupSubGroups);
			for (int i = 0; i < _addGroupSubGroups.Count; i++)
			{
				if (_addGroupSubGroups[i].GUID != _newHouseGroup.GUID)
				{
					HouseGroupProduct _subGroupDto = _addGroupSubGroups[i];
					Transform _subParentNode = GlobalObject.houseAnchor.transform;
					// Falls back to houseAnchor when the parent group has no 2D node.
					if (!string.IsNullOrEmpty(_subGroupDto.ParentGUID) && this.getGroupNodeObjIn2D(_subGroupDto.ParentGUID) != null)
					{
						_subParentNode = this.getGroupNodeObjIn2D(_subGroupDto.ParentGUID).transform;
					}
					yield return this.create2DGroupObj(_subGroupDto, _subParentNode.gameObject, createPro);
				}
			}
		}
		// The DragAddFavGroup undo entry is recorded only on request, after the whole tree is
		// built.
		if (insertUndoRedo)
		{
			List<HouseGroupProduct> undoRedoGroupList = new List<HouseGroupProduct>();
			undoRedoGroupList.Add(_newHouseGroup);
			CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.DragAddFavGroup, undoRedoGroupList, null, null);
		}
		yield return 0;
	}
	
	//ok：2D:从data转换到mesh
	public IEnumerator create2DGroupObj(HouseGroupProduct _newHouseGroup, GameObject parentNode, bool createPro = true)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("create2DGroupObj strat");
        // Reuses the node found by GUID. A new node is registered at once but only gets its name
        // at the end, so lookups by GUID miss it until then.
        GameObject addNewNode2D = this.getGroupNodeObjIn2D(_newHouseGroup.GUID);
        string[] coordiante = _newHouseGroup.coordinate.Split('_');
        if (addNewNode2D == null)
        {
            addNewNode2D = new GameObject();
            ShareMethods.shareMethods.allGroupParentNodesIn2D.Add(addNewNode2D);
        }

        addNewNode2D.transform.parent = parentNode.transform;
        // Products that already have a 2D object stay where they are. Missing ones are created,
        // placed at their stored coordinate relative to the node, rotated, flipped and assigned
        // the group's room.
        if (_newHouseGroup.Products != null && createPro)
	    {
            string[] addGroupProObjs = _newHouseGroup.Products.Split(',');
            for (int i = 0; i < addGroupProObjs.Length; i++)
            {
                RoomProductDto productData = ShareMethods.GetProductDataByGUID(addGroupProObjs[i]);
                if (productData != null)
                {
                    if (ShareMethods.GetProductGObj(productData.gUID) != null)
                    {
                        continue;
                    }
                    GameObject proObj = DownloadAndCreateAssect.downloadAndCreateAssect.createProductGObj2D(productData);
                    if (proObj != null)
                    {
                        proObj.transform.parent = addNewNode2D.transform;
                        string[] pCoordiante = productData.coordinate.Split('_');
                        proObj.transform.localPosition = new Vector3(float.Parse(pCoordiante[0]), float.Parse(pCoordiante[1]),
                            ShareMethods.default2DZNum);
                        proObj.transform.localScale = new Vector3(1, 1, 1);
                        proObj.transform.localEulerAngles = new Vector3(0, 0, (float) productData.angle);
                        ChangeProduct.Instance.MirrorOverturn(productData.FlipStatus, proObj, false, false);
                        //设置产品所属房间
                        CHouse2D.cHouse2D.SetProductInRoomByGUID(proObj.name, _newHouseGroup.RoomDtoGUID);
                    }
                }
            }
        }
        // The node is placed from the group's coordinate and angle. Scale is reset to unit before
        // MirrorOverturn so the flip is applied from scratch.
        addNewNode2D.transform.localPosition = new Vector3(float.Parse(_newHouseGroup.coordinate.Split('_')[0]), float.Parse(_newHouseGroup.coordinate.Split('_')[1]), ShareMethods.default2DZNum);
		addNewNode2D.transform.localEulerAngles = new Vector3(0,0,(float)_newHouseGroup.angel);
		addNewNode2D.transform.localScale = new Vector3(1, 1, 1);
       
		ChangeProduct.Instance.MirrorOverturn(_newHouseGroup.FlipStatus, addNewNode2D, false, true);
		addNewNode2D.name = _newHouseGroup.GUID;
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("create2DGroupObj end");
		yield return 0;
	}

    //ok：3D:设置group的层级（从平面图的group，数据转换成3dGroup）
    public void setGroupLevel3D()
	{
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setGroupLevel3D start ");
        if (ShareMethods.currentProgramData.groupProductList != null && ShareMethods.currentProgramData.groupProductList.Count > 0)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setGroupLevel3D 创建3d组，并将产品放进组里 ");
			for (int i = 0; i < ShareMethods.currentProgramData.groupProductList.Count; i++)
			{
				HouseGroupProduct groupData = ShareMethods.currentProgramData.groupProductList[i];
				if (groupData == null || groupData.DeleteStatus == 1)
					continue;
				// Each live group gets a 3D node. A missing parent node is created on demand, so
				// the list order does not matter.
				if (Instance.getGroupNodeObjIn3D(groupData.GUID) == null)
				{
					Instance.addGroupParentNodeIn3D(groupData);
				}
				GameObject parentNode = Instance.getGroupNodeObjIn3D(groupData.GUID);
				// A ParentGUID longer than five characters is treated as a parent reference.
				if (groupData.ParentGUID != null && groupData.ParentGUID != string.Empty && groupData.ParentGUID.Length > 5)
				{
					if (Instance.getGroupNodeObjIn3D(groupData.ParentGUID) == null)
					{
						HouseGroupProduct parentGroupData = Instance.GetHouseGroupProductByGUID(groupData.ParentGUID);
						if (parentGroupData != null)
						{
							Instance.addGroupParentNodeIn3D(parentGroupData);
						}
					}
					GameObject parentNodeParent = Instance.getGroupNodeObjIn3D(groupData.ParentGUID);
					if (parentNodeParent != null)
					{
						parentNode.transform.parent = parentNodeParent.transform;
				    }
				}
				// The transform is rewritten from the record after parenting, so the values are
				// relative to the parent node.
				string[] coordinate = groupData.coordinate.Split('_');
				parentNode.transform.localPosition = new Vector3(float.Parse(coordinate[0]) / ShareMethods.exceptNum,
				                                                 (float) groupData.marginFloor / ShareMethods.exceptNum, float.Parse(coordinate[1]) / ShareMethods.exceptNum);

				parentNode.transform.localEulerAngles = new Vector3(0, -(float) groupData.angel, 0);
				parentNode.transform.localScale = new Vector3(1, 1, 1);
				ChangeProduct.Instance.MirrorOverturn(groupData.FlipStatus, parentNode, true, true);
			}
		}
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setGroupLevel3D end ");
    }
    
	///// new  ok : 2D:设置每个group的父级以及属性
	public void setGroupLevel2D()
	{
        ShareMethods.shareMethods.AddLogStrMessage("setGroupLevel2D begin");

        if (ShareMethods.currentProgramData.groupProductList != null && ShareMethods.currentProgramData.groupProductList.Count > 0)
		{
            ShareMethods.shareMethods.AddLogStrMessage("setGroupLevel2D begin 11111");

            // The first pass gives each live group a node directly under houseAnchor, with its own
            // coordinate and angle. Nesting waits for the second pass, when all nodes exist.
            for (int i = 0; i < ShareMethods.currentProgramData.groupProductList.Count; i++)
			{
				HouseGroupProduct groupData = ShareMethods.currentProgramData.groupProductList[i];
				if (groupData == null || groupData.DeleteStatus == 1)
					continue;
				GameObject parentNode = Instance.getGroupNodeObjIn2D(groupData.GUID);
				if(parentNode == null)
				{
					parentNode = Instance.addGroupParentObjIn2D(groupData);
				}
				if(parentNode == null)
				{
					continue;
				}
				parentNode.transform.parent = GlobalObject.houseAnchor.transform;
                string[] coordinate = groupData.coordinate.Split('_');
                float _x = 0, _y = 0;
                if (coordinate.Length >= 2)
                {
                    _x = float.Parse(coordinate[0]);
                    _y = float.Parse(coordinate[1]);
                }
				parentNode.transform.localPosition = new Vector3(_x, _y, ShareMethods.default2DZNum);
				parentNode.transform.localEulerAngles = new Vector3(0, 0, (float)groupData.angel);

                //find house around
                foreach (var houseAround in ShareMethods.currentProgramData.proAroundList)
                {
                    // For each HouseProAround whose SubProGUIDs equals this group's Products, a
                    // "MainProCenterPoint" marker is placed at MainProX/MainProY in houseAnchor
                    // space. It is then parented to the group node and keeps that spot.
                    if (groupData.Products != null && groupData.Products.Length > 0 && houseAround.SubProGUIDs == groupData.Products)
                    {
                        GameObject mainProGo = new GameObject();
                        mainProGo.name = "MainProCenterPoint";
                        mainProGo.transform.parent = GlobalObject.houseAnchor.transform;
                        mainProGo.transform.localPosition = new Vector3((float) houseAround.MainProX, (float) houseAround.MainProY, 0);
                        mainProGo.transform.localScale = new Vector3(1, 1, 1);
                        mainProGo.transform.parent = parentNode.transform;
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("setGroupLevel2D begin 22222");

            for (int i = 0; i < ShareMethods.currentProgramData.groupProductList.Count; i++)
            {
                HouseGroupProduct groupData = ShareMethods.currentProgramData.groupProductList[i];
                if (groupData == null || groupData.DeleteStatus == 1)
                    continue;
                GameObject parentNode = Instance.getGroupNodeObjIn2D(groupData.GUID);
                if (parentNode == null)
                {
                    continue;
                }

                // Re-parenting keeps the world position, so the local position, flip scale and
                // angle are set again from the record.
                if (!string.IsNullOrEmpty(groupData.ParentGUID) && groupData.ParentGUID.Length > 5)
                {
                    GameObject parentNodeParent = Instance.getGroupNodeObjIn2D(groupData.ParentGUID);
                    if (parentNodeParent != null)
                    {
                        parentNode.transform.parent = parentNodeParent.transform;
                        string[] coordinate = groupData.coordinate.Split('_');
                        float _x = 0, _y = 0;
                        if (coordinate.Length >= 2)
                        {
                            _x = float.Parse(coordinate[0]);
                            _y = float.Parse(coordinate[1]);
                        }
                        parentNode.transform.localPosition = new Vector3(_x, _y, ShareMethods.default2DZNum);

                        int nx = 1, ny = 1;
                        if (groupData.FlipStatus == "01")
                        {
                            nx = 1;
                            ny = -1;
                        }
                        else if (groupData.FlipStatus == "00")
                        {
                            nx = 1;
                            ny = 1;
                        }
                        else if (groupData.FlipStatus == "11")
                        {
                            nx = -1;
                            ny = -1;
                        }
                        else if (groupData.FlipStatus == "10")
                        {
                            nx = -1;
                            ny = 1;
                        }
                        parentNode.transform.localScale = new Vector3(nx, ny, 1);
                        parentNode.transform.localEulerAngles = new Vector3(0, 0, (float) groupData.angel);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("setGroupLevel2D end");
    }

    //ok：3D:从data转换到mesh
    public IEnumerator create3DGroupByData (HouseGroupProduct _newHouseGroup, bool isUndoRedo = false)
	{

		// The 2D node tree is built first, without product objects.
		yield return this.create2DGroupByData(_newHouseGroup,false);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("create3DGroupByData");
		yield return this.create3DGroupObj(_newHouseGroup, GlobalObject.furniturePanel);
		List<HouseGroupProduct> _addGroupSubGroups = this.GetGroupSubGroups(_newHouseGroup);
		if (_addGroupSubGroups != null && _addGroupSubGroups.Count > 0)
		{
			this.createGroupAndSubGroupsNodeObjIn3D(_addGroupSubGroups);
			//hs3d:改为字典,查询废时优化
			Dictionary<string,HouseGroupProduct> dic = groupProductListToDic();
			for (int i = 0; i < _addGroupSubGroups.Count; i++)
			{
				if (_addGroupSubGroups[i].GUID != _newHouseGroup.GUID && dic.ContainsKey(_addGroupSubGroups[i].GUID))
				{
					HouseGroupProduct _subGroupDto = dic[_addGroupSubGroups[i].GUID];
				    // Sub-groups without a ParentGUID are skipped. If the parent has no 3D node,
				    // create3DGroupObj only registers an empty node.
				    if (_subGroupDto != null && _subGroupDto.ParentGUID != null)
				    {
				        GameObject subGroup3d = this.getGroupNodeObjIn3D(_subGroupDto.ParentGUID);
				        yield return this.create3DGroupObj(_subGroupDto, subGroup3d);
				    }
				}
			}
		}
        if (!isUndoRedo)
        {
            // The undo entry holds the sub-group list and the top group as LitJson JSON.
            // isUndoRedo suppresses it.
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddGroup, null, _addGroupSubGroups, JsonMapper.ToJson(_newHouseGroup), null,null);
        }
		yield return 0;
	}
	
	//ok：3D:从data转换到mesh
	public IEnumerator create3DGroupObj(HouseGroupProduct _newHouseGroup, GameObject parentNode)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("create3DGroupObj");
		GameObject addNewGroup3d = this.getGroupNodeObjIn3D(_newHouseGroup.GUID);
		string[] coordiante = _newHouseGroup.coordinate.Split('_');
		// Reuses the node found by GUID, or registers a new one.
		if (addNewGroup3d == null)
		{
			addNewGroup3d = new GameObject();
			ShareMethods.shareMethods.allGroupParentNodesIn3D.Add(addNewGroup3d);
		}
		// With a null parentNode, the node stays unnamed and unplaced and no products are created.
		if(parentNode != null)
		{
			addNewGroup3d.transform.parent = parentNode.transform;
			addNewGroup3d.transform.localPosition = new Vector3(float.Parse(coordiante[0]) / ShareMethods.exceptNum,
			                                                    (float)_newHouseGroup.marginFloor / ShareMethods.exceptNum, float.Parse(coordiante[1]) / ShareMethods.exceptNum);
			
			addNewGroup3d.transform.localEulerAngles = new Vector3(0, -(float)_newHouseGroup.angel, 0);
			addNewGroup3d.transform.localScale = new Vector3(1, 1, 1);
			ChangeProduct.Instance.MirrorOverturn(_newHouseGroup.FlipStatus, addNewGroup3d, true, true);
			addNewGroup3d.name = _newHouseGroup.GUID;
			// Only direct products are built here; the caller builds sub-groups.
			if (!string.IsNullOrEmpty(_newHouseGroup.Products))
			{
				string[] addGroupProObjs = _newHouseGroup.Products.Split(',');
				CreateGroup3DPros(addGroupProObjs, addNewGroup3d, _newHouseGroup);
			}
		}
		yield return 0;
	}

	/// <summary>
	/// For each record found, the 3D object is built at once when its model path is already in
	/// loaderObjectDic. Otherwise the product goes to GroupCreateProLoadingBox.
	/// </summary>
	private static void CreateGroup3DPros(string[] addGroupProObjs, GameObject parentNode, HouseGroupProduct _newHouseGroup)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateGroup3DPros");
		for (int i = 0; i < addGroupProObjs.Length; i++)
		{
			RoomProductDto productData = ShareMethods.GetProductDataByGUID(addGroupProObjs[i]);
			if (productData == null)
			{
				continue;
			}
			string[] coordiante = productData.coordinate.Split('_');

			//如果没有3d资源加入缓存
			Products productstr = CSencesController.Instance.fnGetProducts(productData.productID, productData.ModelID, productData.MakeupID);
			string productPath = null;
			// The path comes from the texture URL when CheckRoomProductIsPinHua returns true, and
			// from the first model's U3DFileUrl otherwise.
			if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(productData))
			{
				productPath = ShareMethods.ReturnChoosePath(productData.ProductDtoTextureURL, productstr.ID);
			}
			else
			{
				productPath = ShareMethods.ReturnChoosePath(productstr.ModelList[0].U3DFileUrl, productstr.ID);
			}
			if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(productPath))
			{
				GameObject proObj = DownloadAndCreateAssect.downloadAndCreateAssect.createProductGObj3D(productData, productstr);
				if (proObj != null)
				{
					//--并父级, 大小,镜面属性
					proObj.transform.parent = parentNode.transform;
					// Uses the same mapping as the group nodes: 2D x and y go to 3D x and z, and
					// marginFloor is the height, each divided by exceptNum.
					proObj.transform.localPosition = new Vector3(float.Parse(coordiante[0]) / ShareMethods.exceptNum,
						(float)productData.marginFloor / ShareMethods.exceptNum, float.Parse(coordiante[1]) / ShareMethods.exceptNum);
					proObj.transform.localEulerAngles = new Vector3(0, 0, 0);
					string[] oldsize = productData.originalSize.Split('_');
					string[] nowsize = productData.realSize.Split('_');
					// Scale is realSize over originalSize per axis, with a zero original in fields
					// 1 or 2 giving 1. Field 2 drives Unity y and field 1 drives Unity z. Original
					// "100_50_80" and real "200_50_40" give (2, 0.5, 1).
					float sx = float.Parse(nowsize[0]) / float.Parse(oldsize[0]);
					float sz = 1;
					if (oldsize[2] != "0")
					{
						sz = float.Parse(nowsize[2]) / float.Parse(oldsize[2]);
					}
					float sy = 1;
					if (oldsize[1] != "0")
					{
						sy = float.Parse(nowsize[1]) / float.Parse(oldsize[1]);
					}
					proObj.transform.localScale = new Vector3(sx, sz, sy);
					// The stored flip is applied with FurnitureMirrorImage after scaling.
					ChangeProduct.Instance.FurnitureMirrorImage(productData.FlipStatus, proObj, true, false);
				}
			}
			else
			{
				DownloadAndCreateAssect.downloadAndCreateAssect.GroupCreateProLoadingBox(productData, productstr);
			}
		}
	}

	//ok : 组里面添加子group,data数据必须是按照level，从小到大；即1，2，3
	public void createGroupAndSubGroupsNodeObjIn2D(List<HouseGroupProduct> addGroup)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createGroupAndSubGroupsNodeObjIn2D");
		// The first pass makes sure every group has a node. The second nests each one under its
		// parent, which relies on the list being in level order.
		for (int i = 0; i < addGroup.Count; i++)
		{
			addGroupParentObjIn2D(addGroup[i]);
		}
		for (int i = 0; i < addGroup.Count; i++)
		{
			HouseGroupProduct subGroup = addGroup[i];
			if (!string.IsNullOrEmpty(subGroup.ParentGUID) && subGroup.ParentGUID.Length > 5)
			{
				GameObject parentNode = this.getGroupNodeObjIn2D(subGroup.GUID);
				if (parentNode == null)
				{
					// If the group still has no node, one is made from its live record.
					HouseGroupProduct parentGroupData = this.GetHouseGroupProductByGUID(subGroup.GUID);
					parentNode = addGroupParentObjIn2D(parentGroupData);
				}
				GameObject parentNodeParent = this.getGroupNodeObjIn2D(subGroup.ParentGUID);
				if (parentNodeParent == null)
				{
					HouseGroupProduct parentNodeParentData = this.GetHouseGroupProductByGUID(subGroup.ParentGUID);
					parentNodeParent = addGroupParentObjIn2D(parentNodeParentData);
				}
				if (parentNodeParent != null && parentNode != null)
				{
					parentNode.transform.parent = parentNodeParent.transform;
					string[] coordinate = subGroup.coordinate.Split('_');
		            float _x = 0, _y = 0;
		            // Blank coordinate fields are read as 0.
		            if (coordinate.Length >= 2)
		            {
						if (coordinate[0] != null && coordinate[0] != string.Empty)
			            {
		                    _x = float.Parse(coordinate[0]);
						}
						if (coordinate[1] != null && coordinate[1] != string.Empty)
						{
		                    _y = float.Parse(coordinate[1]);
						}
		            }
		            parentNode.transform.localPosition = new Vector3(_x, _y, ShareMethods.default2DZNum);
					// Scale is reset to unit before MirrorOverturn, so the stored flip is applied
					// once, from scratch.
					parentNode.transform.localScale = new Vector3(1,1,1);
					parentNode.transform.localEulerAngles = new Vector3(0,0,(float)subGroup.angel);
					ChangeProduct.Instance.MirrorOverturn(subGroup.FlipStatus, parentNode, false, true);
				}
			}
		}
	}
	
	//ok : 3D:组里面添加子group,data数据必须是按照level，从小到大；即1，2，3
	public void createGroupAndSubGroupsNodeObjIn3D(List<HouseGroupProduct> addGroup)
	{
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createGroupAndSubGroupsNodeObjIn3D");
        // Same two passes as the 2D version, with positions divided by exceptNum and marginFloor
        // used as the height.
        for (int i = 0; i < addGroup.Count; i++)
		{
			addGroupParentNodeIn3D(addGroup[i]);
		}
		for (int i = 0; i < addGroup.Count; i++)
		{
			HouseGroupProduct subGroup = addGroup[i];
			if (!string.IsNullOrEmpty(subGroup.ParentGUID) && subGroup.ParentGUID.Length > 5)
			{
				GameObject parentNode = this.getGroupNodeObjIn3D(subGroup.GUID);
				if (parentNode == null)
				{
					parentNode = addGroupParentNodeIn3D(subGroup);
				}
			
				GameObject parentNodeParent = this.getGroupNodeObjIn3D(subGroup.ParentGUID);
				if (parentNodeParent == null)
				{
					HouseGroupProduct parentNodeParentData = this.GetHouseGroupProductByGUID(subGroup.ParentGUID);
					parentNodeParent = addGroupParentNodeIn3D(parentNodeParentData);
				}

				if (parentNodeParent != null && parentNode != null)
				{
					// Re-parenting keeps the world position, so the local transform is rewritten
					// from the record afterwards.
					parentNode.transform.parent = parentNodeParent.transform;
					string[] coordinate = subGroup.coordinate.Split('_');
					parentNode.transform.localPosition = new Vector3(float.Parse(coordinate[0])/ShareMethods.exceptNum,
						(float) subGroup.marginFloor/ShareMethods.exceptNum,float.Parse(coordinate[1])/ShareMethods.exceptNum);
					parentNode.transform.localScale = new Vector3(1, 1, 1);
					parentNode.transform.localEulerAngles = new Vector3(0, -(float) subGroup.angel, 0);
					ChangeProduct.Instance.MirrorOverturn(subGroup.FlipStatus, parentNode, true, true);
				}
			}
		}
	}
}
