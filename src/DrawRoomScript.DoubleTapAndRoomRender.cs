/*
 * Handles a second tap on furniture in the 2D plan, a double click on a room, clearing of wall
 * selection highlights, and per-room visibility of the 3D scene. doubleTapFurniture reads the
 * objects collected under the tap in DrawLineTo2D.current.allTapGObjs. It then either sends
 * CSencesController a JSON list of candidate products or a JSON description of one product or its
 * level-1 group. TwoClickRoom sends the chosen room's parameters as JSON. UnselectedRoom, which
 * doubleTapFurniture calls first, resets wall and wall-point colours. Set3DGObjRendered walks
 * walls, floors, BoDaXian, ceilings and furniture to show only the given room's objects, or
 * everything when the room is null, using isSingleWall, setDingXianAndTiJiaoXianRender and
 * setYaoXianRender.
 */
using UnityEngine;
using System.Collections.Generic;
using GaiaDrawingEnginee;
using LitJson;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// 二次点击家具   
    /// </summary>
    /// <param name="tapFurGObj">Tap fur GAME Object.</param>
    /// <param name="isDisplayList">If set to <c>true</c> is display list.</param>
	public void doubleTapFurniture(GameObject tapFurGObj,bool isDisplayList)
	{
        // A null tap returns before anything is logged or selected.
        if(tapFurGObj == null)
		{
			return;
		}
        ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture begin", false);
		// The tapped object and the last tap position are handed to DrawLineTo2D before any data
		// checks, so this happens even when a later guard returns.
		DrawLineTo2D.current.setCurDrawLine2DObj (tapFurGObj,DrawLineTo2D.current.lastTapPos);
		// currentChooseProduct is set before the component and DTO checks, so it stays pointed at
		// the tapped object even if the method returns below.
		currentChooseProduct = tapFurGObj;
		FurnitureInfo3D furnitureInfo3DScript = tapFurGObj.GetComponent<FurnitureInfo3D> ();
		if(furnitureInfo3DScript == null)
		{
			return;
		}
		RoomProductDto roomProductDto = furnitureInfo3DScript.GetMyProductDto ();
		if(roomProductDto == null)
		{
			return;
		}
		// Wall highlights are cleared and currentRoomChooseNumber is reset to 0 before either kind
		// of event is sent.
		UnselectedRoom ();

		bool isShowList = false;

		// A picker list is considered only when the caller asks for it and more than two objects
		// lie under the tap; three or more objects are needed to enter this block.
		if(isDisplayList && DrawLineTo2D.current.allTapGObjs.Count > 2)
		{
            isShowList = true;

			string fatherGUID = null;
			
			int isGroupProductNum = 0;
			int productNum = 0;

			// This first pass counts furniture that has product data (productNum) and, of those,
			// the ones in the same level-1 group as the first grouped product found
			// (isGroupProductNum).
			foreach(GameObject fObj in DrawLineTo2D.current.allTapGObjs)
			{
				if(fObj != null && fObj.CompareTag("Furniture"))
				{
					RoomProductDto findProRoomProductDto = ShareMethods.GetProductDataByGUID(fObj.name);
					
					if(findProRoomProductDto == null)
					{
						continue;
					}
					
					productNum ++;
					
					HouseGroupProduct cHouseGroupProductLv2 = null;
					HouseGroupProduct cHouseGroupProductLv1 = null;
					
					GroupController.Instance.GetProductInGroupAndLevel1Group(findProRoomProductDto.gUID,out cHouseGroupProductLv2,out cHouseGroupProductLv1);
					
					if(cHouseGroupProductLv1 != null)	
					{
						// fatherGUID is the level-1 group of the first grouped product. Later
						// products count only if they share it, so ungrouped products or products
						// of another group make the two counts differ.
						if(fatherGUID == null)
						{
							fatherGUID  = cHouseGroupProductLv1.GUID;
							isGroupProductNum ++;
						}else
						{
							if(fatherGUID == cHouseGroupProductLv1.GUID)
							{
								isGroupProductNum ++;
							}
						}
					}
				}
			}
			
			// Example: three tapped furniture objects all in group G give 3 == 3, and the list is
			// dropped in favour of the single-product path. If one of them is ungrouped, the
			// counts are 3 and 2 and the list is shown. With no furniture at all, both counts are
			// 0, so there is no list either.
			if(productNum == isGroupProductNum)
			{
				isShowList = false;
			}
        }

		if(isShowList)
		{
            ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture showList", false);
            // productIDAry collects distinct product IDs. tongJiGroupAry records the level-1
            // groups already represented, so each group contributes only the ID of the first of
            // its products met.
            List<string> productIDAry = new List<string>();
			List<string> tongJiGroupAry = new List<string>();
			
			foreach(GameObject fObj in DrawLineTo2D.current.allTapGObjs)
			{
				if(fObj != null && fObj.CompareTag("Furniture"))
				{
					RoomProductDto findProRoomProductDto = ShareMethods.GetProductDataByGUID(fObj.name);
					
					if(findProRoomProductDto != null)
					{
						// The duplicate-ID check runs before the group check, so a product whose
						// ID is already listed does not register its group.
						if(!productIDAry.Contains(findProRoomProductDto.productID))
						{
							bool isAdd = true;
							
							HouseGroupProduct cHouseGroupProductLv2 = null;
							HouseGroupProduct cHouseGroupProductLv1 = null;
							
							GroupController.Instance.GetProductInGroupAndLevel1Group(findProRoomProductDto.gUID,out cHouseGroupProductLv2,out cHouseGroupProductLv1);
							
							if(cHouseGroupProductLv1 != null)	
							{
								if(tongJiGroupAry.Contains(cHouseGroupProductLv1.GUID))
								{
									isAdd = false;
								}else
								{
									tongJiGroupAry.Add(cHouseGroupProductLv1.GUID);
								}
							}
							
							if(isAdd)
								productIDAry.Add(findProRoomProductDto.productID);
						}
					}
				}
			}
            Dictionary<int, Products> outData = new Dictionary<int, Products>();
            ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture GetProductInfoByProducts", false);
            // productIDAry is never null here. When it is empty the lookup is skipped and outData
            // stays an empty dictionary, so the event below carries an empty list.
            if (productIDAry != null && productIDAry.Count > 0)
			{
				// IDs are joined with commas, e.g. "12,34". outData is keyed by the integer
				// product ID.
				CSencesController.Instance.GetProductInfoByProducts(string.Join(",",productIDAry.ToArray()),out outData);
			}
            ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture GetProductInfoByProducts 111", false);
            List<DoubleClickRoomProData> doubleClickRoomProDataAry = new List<DoubleClickRoomProData>();

			if(DrawLineTo2D.current.allTapGObjs != null && DrawLineTo2D.current.allTapGObjs.Count > 0)
			{
				// This third pass emits one entry per tapped furniture object, not per distinct
				// ID. Two objects of the same product both appear, each with its own RoomProGUID.
				// A grouped product whose ID was filtered out above appears only if another object
				// shares that ID.
				foreach(GameObject fObj in DrawLineTo2D.current.allTapGObjs)
				{
					if(fObj != null && fObj.CompareTag("Furniture"))
					{
						RoomProductDto findProRoomProductDto = ShareMethods.GetProductDataByGUID(fObj.name);
						
						if(findProRoomProductDto == null)
						{
							continue;
						}

                        // productID must be a decimal integer string; Int32.Parse throws
                        // otherwise.
                        int productID = System.Int32.Parse(findProRoomProductDto.productID);

                        if (outData != null && outData.ContainsKey(productID))
						{
							Products findProducts = outData[productID];
							DoubleClickRoomProData cDoubleClickRoomProData = new DoubleClickRoomProData();
							cDoubleClickRoomProData.RoomProGUID = findProRoomProductDto.gUID;
							cDoubleClickRoomProData.proData = findProducts;
							doubleClickRoomProDataAry.Add(cDoubleClickRoomProData);
						}
					}
				}
			}
            ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture fnDoubleClickPros", false);

            // The list is serialized with LitJson and handed to fnDoubleClickPros as one JSON
            // array.
            string doubleClickJson = JsonMapper.ToJson (doubleClickRoomProDataAry);

			CSencesController.Instance.fnDoubleClickPros (doubleClickJson);
		}else
		{
            ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture ! showList", false);
            HouseGroupProduct cHouseGroupLeve2 = null;
			HouseGroupProduct cHouseGroupLeve1 = null;

			// Single path: the tapped product's level-1 group decides between the group event and
			// the product event.
			GroupController.Instance.GetProductInGroupAndLevel1Group(roomProductDto.gUID,out cHouseGroupLeve2,out cHouseGroupLeve1);
			
			DoubleClickProduct mDoubleClickProduct = new DoubleClickProduct();

			mDoubleClickProduct.RoomProduct = roomProductDto.Clone();
			mDoubleClickProduct.HouseLayoutSolutionGuid = ShareMethods.currentProgramData.gUID;
			
			DrawLineTo2D.current.refreshWallSize(Vector2.zero);
			
			// A grouped product reports its level-1 group: isGroup is 1 and FlipStatus is copied
			// from the group.
			if(cHouseGroupLeve1 != null)
			{
                ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture ! showList cHouseGroupLeve1!=null", false);
                mDoubleClickProduct.FlipStatus = cHouseGroupLeve1.FlipStatus;
				mDoubleClickProduct.isGroup = 1;

				// isFavoriteGroup is the string "1" only when the group has a FavoriteGroupGUID
				// and PCDatabase returns a non-empty value for it. Otherwise it is "0" and
				// FavoriteGroupGUID is left unset.
				if(cHouseGroupLeve1.FavoriteGroupGUID != null && cHouseGroupLeve1.FavoriteGroupGUID != string.Empty)
				{
					//判断这个组是否为收藏组;
					if(!string.IsNullOrEmpty(PCDatabase.pcDatabase.GetFavrioutGroupGUID(cHouseGroupLeve1.FavoriteGroupGUID)))
					{
						mDoubleClickProduct.FavoriteGroupGUID = cHouseGroupLeve1.FavoriteGroupGUID;
						mDoubleClickProduct.isFavoriteGroup = "1";
					}else
					{
						mDoubleClickProduct.isFavoriteGroup = "0";
					}
				}else
				{
					mDoubleClickProduct.isFavoriteGroup = "0";
				}


				//设置最后一次选择的组：
				Vector2 groupGOLocalPos = Vector2.zero;
				
				// The group's 2D node position becomes the last-copy position, or (0,0) when no
				// node is found for the group GUID.
				GameObject groupGameObj = GroupController.Instance.getGroupNodeObjIn2D(cHouseGroupLeve1.GUID);
				
				if(groupGameObj != null)
				{
					groupGOLocalPos = new Vector2(	groupGameObj.transform.localPosition.x,groupGameObj.transform.localPosition.y);
				}
				
				ChangeProduct.Instance.setLastCopyGUIDAndV2(cHouseGroupLeve1.GUID,groupGOLocalPos);
				//设置最后一次选择的组：

				double aroundrad = 0;
				
				// Type priority: 1 when isproAroundProdut holds, else 2 with AroundRadian when
				// isAroundProductByData holds, else 0. aroundrad is reported only for type 2.
				if(ShareMethods.shareMethods.isproAroundProdut(roomProductDto))
				{
					mDoubleClickProduct.Type = 1;
				}else if(ShareMethods.shareMethods.isAroundProductByData(roomProductDto,out aroundrad))
				{
					mDoubleClickProduct.AroundRadian = aroundrad;
					mDoubleClickProduct.Type = 2;
				}else
				{
					mDoubleClickProduct.Type = 0;
				}
				
				if(mDoubleClickProduct != null)
				{
					// The grouped case still carries the tapped product in RoomProduct, alongside
					// the group fields.
					string doubleClickJson = JsonMapper.ToJson (mDoubleClickProduct);
					CSencesController.Instance.fnUserChickEvent2D(doubleClickJson);
				}
			}else
			{
                ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture ! showList cHouseGroupLeve1 == null", false);
                // Ungrouped products get only type 1 or 0; the around-radian check is not made on
                // this path.
                if (ShareMethods.shareMethods.isproAroundProdut(roomProductDto))
				{
					mDoubleClickProduct.Type = 1;
				}else
				{
					mDoubleClickProduct.Type = 0;
				}
				
				//判断是否为拼画；
				if(ShareMethods.shareMethods.CheckRoomProductIsPinHua(roomProductDto))
				{
					if(roomProductDto != null)
					{
						// canDelete is written onto the stored product DTO itself, so the value
						// stays on that DTO after the event.
						roomProductDto.canDelete = ShareMethods.shareMethods.getTapProCanDelete(furnitureInfo3DScript.myProSort);
						
						string jsonValue = JsonMapper.ToJson (roomProductDto);
						CSencesController.Instance.fnUserClickPinHuaEvent2D(jsonValue);
					}
				}else
				{
					if(mDoubleClickProduct != null)
					{
						//设置最后一次选择的产品：
						Vector2 productLocalPos = Vector2.zero;
						
						// The product's 2D object is found by myProGUID; its local position
						// becomes the last-copy position, or (0,0) if the object is missing.
						GameObject productGO = ShareMethods.GetProductGObj(furnitureInfo3DScript.myProGUID);
						
						if(productGO != null)
						{
							productLocalPos = new Vector2(	productGO.transform.localPosition.x,productGO.transform.localPosition.y);
						}
						
						ChangeProduct.Instance.setLastCopyGUIDAndV2(furnitureInfo3DScript.myProGUID,productLocalPos);
						//设置最后一次选择的产品：
						
						mDoubleClickProduct.canDelete = ShareMethods.shareMethods.getTapProCanDelete(furnitureInfo3DScript.myProSort);
						
						string jsonValue = JsonMapper.ToJson (mDoubleClickProduct);
						// Plain products use the same 2D click event as groups, but with isGroup
						// left at its default.
						CSencesController.Instance.fnUserChickEvent2D(jsonValue);
					}
				}
			}
		}
        // Early returns above skip this end log line, so a missing begin/end pair in the log
        // points to one of the guards.
        ShareMethods.shareMethods.AddLogStrMessage("doubleTapFurniture end", false);
    }

	//双击房间
	public void TwoClickRoom()
	{
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickRoom start ",false);

        // A double click is ignored while isDrawRoom is set.
        if (isDrawRoom)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickRoom 1 ", false);
            return;
        }
		
		// currentChooseRoom must be set, and its name is used as the room GUID. Nothing is sent
		// when no room data matches.
		RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID (currentChooseRoom.name);
		
		if(currentRoom != null)
		{
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickRoom 2 ", false);
            ChangeType stype = new ChangeType ();
			// methodType and paramsAry form the JSON shape read by fnUserChickRoomEvent2D.
			stype.methodType = "ChickRoom";
			stype.paramsAry.RoomName = currentRoom.name;
			// roomStyleID and romeTypeCode go through Convert.ToInt32, which throws on non-numeric
			// text.
			stype.paramsAry.roomStyleID = System.Convert.ToInt32 (currentRoom.roomStyleID);
			stype.paramsAry.UserCompanyRange = UserCompanyRange;
			stype.paramsAry.romeTypeCode = System.Convert.ToInt32(currentRoom.romeTypeCode);

			// The reported height is the room height times exceptNum times furnitureScale. For
			// example, a height of 3 with factors 10 and 0.5 gives 15.
			stype.paramsAry.RoomHeight = ShareMethods.returnRoomHeight(currentRoom) * ShareMethods.exceptNum * ShareMethods.furnitureScale;

			string stringvalue = JsonMapper.ToJson (stype);
			
			CSencesController.Instance.fnUserChickRoomEvent2D (stringvalue);

            // The full JSON is logged after the event is sent, for diagnosis.
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickRoom stringvalue = " + stringvalue, false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickRoom end ", false);
    }

    //判断是否有选择房间和墙壁 -- 取消选中功能
    public void UnselectedRoom()
    {
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("UnselectedRoom start ", false);

		// The room selection count is cleared even if no wall is touched below.
		currentRoomChooseNumber = 0;

		// Every room in RoomList is walked without checking the room's own DeleteStatus. A wall
		// listed by two rooms is reset twice, which leaves the same result.
		for(int i = 0 ; i < ShareMethods.currentProgramData.RoomList.Count;i ++)
		{
			if(ShareMethods.currentProgramData.RoomList[i].WallGUIDList != null && ShareMethods.currentProgramData.RoomList[i].WallGUIDList.Count > 0)
			{
				foreach(string wallGUID in ShareMethods.currentProgramData.RoomList[i].WallGUIDList)
				{
					RoomWallDto cRoomWallDto = ShareMethods.GetWallDataByGUID(wallGUID);
					
					if(cRoomWallDto == null)
					{
						continue;
					}
					
					// Deleted walls are skipped, so their objects keep whatever colour they had.
					if(cRoomWallDto.DeleteStatus == 1)
					{
						continue;
					}
					
					GameObject findWallGObj = ShareMethods.GetWallGObj(cRoomWallDto);
					
					if(findWallGObj != null)
					{
						ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("UnselectedRoom _wall 1 " + cRoomWallDto.gUID, false);

                        // In facsimileState only the colour is reset: on the UITexture for
                        // ProviderVersion 2, otherwise on the Renderer material. Sizes and labels
                        // are left alone.
                        if (facsimileState)
						{
							if(ShareMethods.currentProgramData.ProviderVersion == 2)
							{
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("UnselectedRoom _wall 2", false);
                                findWallGObj.GetComponent<UITexture>().color = defaultWallColor;
							}else
							{
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("UnselectedRoom _wall 3", false);
                                findWallGObj.GetComponent<Renderer>().material.color = defaultWallColor;
							}
						}
						else
						{
							// For ProviderVersion 2 outside facsimileState, the wall gets the
							// default colour, then the size and label resets below.
							if(ShareMethods.currentProgramData.ProviderVersion == 2)
							{
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("UnselectedRoom _wall 4 ", false);
                                findWallGObj.GetComponent<UITexture>().color = defaultWallColor;
								GaiaWall cGWall3D = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wallGUID);
								// When ProviderType is 2 and the matching GaiaWall is not
								// isSetted, the default colour is replaced by (1, 0.4, 0), i.e.
								// 102/255 green.
								if(ShareMethods.currentProgramData.ProviderType == 2 && cGWall3D != null && !cGWall3D.isSetted)
								{
									findWallGObj.GetComponent<UITexture>().color = new Color(255f/255f,102/255f,0f);
								}
								
								RoomWallDto cWallDto = ShareMethods.GetWallDataByGUID(wallGUID);
								
								
								// The checks for the room's last and second-to-last wall only
								// write diagnostic lines; the size and label reset below runs for
								// every wall either way.
								if(ShareMethods.currentProgramData.RoomList[i].WallGUIDList.Count - 1 >= 0 && cWallDto.gUID == ShareMethods.currentProgramData.RoomList[i].WallGUIDList[ShareMethods.currentProgramData.RoomList[i].WallGUIDList.Count - 1])
								{
                                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("UnselectedRoom _wall 5 ", false);
                                    //最后一块墙，不需要恢复面积；
                                }else if( ShareMethods.currentProgramData.RoomList[i].WallGUIDList.Count - 2 >= 0 && cWallDto.gUID == ShareMethods.currentProgramData.RoomList[i].WallGUIDList[ShareMethods.currentProgramData.RoomList[i].WallGUIDList.Count - 2])
								{
                                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("UnselectedRoom _wall 6 ", false);
								}
								
								// The 2D wall strip is reset to height 8.
								findWallGObj.GetComponent<UITexture>().GetComponent<UIWidget>().height = 8;
								
								// Each version-2 wall object is expected to have a child named
								// "Sprite_B" holding a UILabel; Find and the property access fail
								// without it.
								GameObject cLabelObj = findWallGObj.transform.Find("Sprite_B").gameObject;
								
								UILabel childLabel = cLabelObj.GetComponentInChildren<UILabel>();
								
								childLabel.transform.localScale = new Vector3(numScale,numScale,numScale);
								// The length label is rescaled to numScale and moved to y = 10,
								// keeping its x.
								childLabel.transform.localPosition = new Vector3(childLabel.transform.localPosition.x, 10, 0f);
							}else
							{
								//当前单击墙体不恢复
								if(currentChooseWall == null || 	! currentChooseWall.name.Equals(findWallGObj.name))
								{
									findWallGObj.GetComponent<Renderer>().material.color = defaultWallColor;
								}
							}
						}
						
						// Both end points are reset to white only when both point objects are
						// found.
						GameObject startPointObj = AccurateDrawShareMathods.current.get2DWallPoint(cRoomWallDto.BeginPointGUID);
						GameObject endPointObj = AccurateDrawShareMathods.current.get2DWallPoint(cRoomWallDto.EndPointGUID);
						
						if(startPointObj != null && endPointObj != null)
						{
							startPointObj.GetComponent<UISprite>().color = Color.white;
							endPointObj.GetComponent<UISprite>().color = Color.white;
						}
					}
				}
			}
		}

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("UnselectedRoom end ", false);
    }

	//--设置3D物体是否渲染
	private void Set3DGObjRendered(RoomDto currentRoom)
	{
        //遍历墙：
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered start ", false);
        // Each wall first has all children and grandchildren activated and renderers enabled, so
        // walls hidden by an earlier call come back before the room filter applies layers.
        foreach (GameObject wallObjParent in CHouse3D.all3DWallParent)
		{
			if(wallObjParent != null)
			{
				RoomWallDto cRoomWallDto = ShareMethods.GetWallDataByGUID(wallObjParent.name);
				
				if(cRoomWallDto == null)
				{
					continue;
				}
				if (cRoomWallDto.DeleteStatus == 1)
				{
					continue;
				}
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层1 = " + wallObjParent.name, false);
                for (int k1 = 0; k1 < wallObjParent.transform.childCount; k1 ++)
				{
					Transform childWallTransform = wallObjParent.transform.GetChild(k1);
					
					if(childWallTransform.GetComponent<Renderer>() != null)
					{
						childWallTransform.GetComponent<Renderer>().enabled = true;
					}
					
					childWallTransform.gameObject.SetActive(true);

                    for (int k2 =0 ; k2 < childWallTransform.childCount; k2 ++)
					{
						childWallTransform.GetChild(k2).gameObject.SetActive(true);
					}
				}
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层2 = ", false);

                // With isActive true the lines are only activated, and the third argument has no
                // effect.
                setDingXianAndTiJiaoXianRender(true,wallObjParent,false);
				//设置钉线和踢脚线隐藏和显示；
				setYaoXianRender(wallObjParent,false);

                // Walls fall into four cases: in the current room, single and partly outside it,
                // single and fully inside it, or shared with another room. With no room, every
                // wall gets the default layer and its colliders back.
                if (currentRoom != null)
				{
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层3 = ", false);
					if(currentRoom.WallGUIDList.Contains(wallObjParent.name))
					{
						//墙属于当前选择房间：
						for (int k = 0; k < wallObjParent.transform.childCount; k++)
						{
							GameObject childWallObj = wallObjParent.transform.GetChild(k).gameObject;
							
							// Walls of the current room keep colliders enabled so they can still
							// be hit.
							if(childWallObj.GetComponent<MeshCollider>() != null)
							{
								childWallObj.GetComponent<MeshCollider>().enabled = true;
							}
							
							Model3DLayer.setModel3DDefaultLayer(childWallObj,false,true);
						}

						setDingXianAndTiJiaoXianRender(false,wallObjParent,false);

						//设置钉线和踢脚线隐藏和显示；
						setYaoXianRender(wallObjParent,false);
						//设置钉线和踢脚线隐藏和显示；
						
						//墙属于当前选择房间：
					}else
					{
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层4 = ", false);
                        //墙单墙使用逻辑：
                        bool isSingle = isSingleWall(currentRoom.gUID,wallObjParent.name);
						if(isSingle)
						{
							//说明属于单墙；需要判断墙的头和尾是否在房间内；
							RoomWallDto cRoomWallDto3D =  ShareMethods.GetWallDataByGUID(wallObjParent.name);
							
							if(cRoomWallDto3D != null)
							{
								RoomPointDto sPoint = ShareMethods.GetPointDataByGUID(cRoomWallDto3D.BeginPointGUID);
								RoomPointDto ePoint = ShareMethods.GetPointDataByGUID(cRoomWallDto3D.EndPointGUID);
								
								if(sPoint != null && ePoint != null)
								{
                                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层 5= ", false);
                                    // Both wall end points are tested against the current room's
                                    // wall outline.
                                    bool isContainsSPoint = ShareMethods.TriangleInPolygonOuter(currentRoom.WallGUIDList,new Vector2((float)sPoint.x,(float)sPoint.y));
									
									bool isContainsEPoint = ShareMethods.TriangleInPolygonOuter(currentRoom.WallGUIDList,new Vector2((float)ePoint.x,(float)ePoint.y));

									// If either end lies outside the room, the wall keeps the
									// default layer but loses its colliders.
									if(!isContainsSPoint || !isContainsEPoint)
									{
										//单墙不完全包含在房间内；墙不显示;
										for (int k = 0; k < wallObjParent.transform.childCount; k++)
										{
											GameObject childWallObj = wallObjParent.transform.GetChild(k).gameObject;
											
											if(childWallObj.GetComponent<MeshCollider>() != null)
											{
												childWallObj.GetComponent<MeshCollider>().enabled = false;
											}
											
											Model3DLayer.setModel3DDefaultLayer(childWallObj,false,true);
										}

										setDingXianAndTiJiaoXianRender(false,wallObjParent,false);
										
										//设置钉线和踢脚线隐藏和显示；
										setYaoXianRender(wallObjParent,false);
									}else
									{
                                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层 6= ", false);
                                        //单墙完全包含在房间内；需要隐藏之前的墙可以继续使用；
                                        for (int k = 0; k < wallObjParent.transform.childCount; k++)
										{
											GameObject childWallObj = wallObjParent.transform.GetChild(k).gameObject;
											
											if(childWallObj.GetComponent<MeshCollider>() != null)
											{//设置碰撞属性
												childWallObj.GetComponent<MeshCollider>().enabled = false;
											}
											//设置渲染属性
											Model3DLayer.setModel3DLayerToNotRender(childWallObj,true);
										}

										//3D吊顶线；
										setDingXianAndTiJiaoXianRender(false,wallObjParent,true);

										//设置钉线和踢脚线隐藏和显示；
										setYaoXianRender(wallObjParent,true);
									}
								}
							}
						}else
						{
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层 7= ", false);
                            //墙不到该房间内，而且不为单墙；
                            for (int k = 0; k < wallObjParent.transform.childCount; k++)
							{
								GameObject childWallObj = wallObjParent.transform.GetChild(k).gameObject;
								
								if(childWallObj.GetComponent<MeshCollider>() != null)
								{
									childWallObj.GetComponent<MeshCollider>().enabled = false;
								}
								
								Model3DLayer.setModel3DLayerToNotRender(childWallObj,true);
							}

							setDingXianAndTiJiaoXianRender(false,wallObjParent,true);
							
							//设置钉线和踢脚线隐藏和显示；
							setYaoXianRender(wallObjParent,true);
						}
					}
				} else
				{
                    //不显示房间；
                    for (int k = 0; k < wallObjParent.transform.childCount; k++)
					{
						GameObject childWallObj = wallObjParent.transform.GetChild(k).gameObject;
						
						if(childWallObj.GetComponent<MeshCollider>() != null)
						{
							childWallObj.GetComponent<MeshCollider>().enabled = true;
						}
						
						Model3DLayer.setModel3DDefaultLayer(childWallObj,false,true);
					}

					setDingXianAndTiJiaoXianRender(false,wallObjParent,false);
					
					//设置钉线和踢脚线隐藏和显示；
					setYaoXianRender(wallObjParent,false);
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置墙壁层 8 = ", false);
				}
			}
		}
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置地板层 = ", false);
        //遍历地砖：
        foreach (GameObject floorObjParent in CHouse3D.all3DFloorParent)
		{
			if(floorObjParent != null)
			{
				if(currentRoom != null)
				{
					// Floors and ceilings are matched to the room by their object name containing
					// the room GUID, a substring test.
					if(floorObjParent.name.Contains(currentRoom.gUID))
					{
						Model3DLayer.setModel3DDefaultLayer(floorObjParent,false,false);
					}else
					{
						Model3DLayer.setModel3DLayerToNotRender(floorObjParent,false);
					}
				}else
				{
					Model3DLayer.setModel3DDefaultLayer(floorObjParent,false,false);
				}
			}
		}
		//遍历地砖：

		//遍历波打线
		foreach(RoomDto tRoomDto in ShareMethods.currentProgramData.RoomList)
		{
			if(tRoomDto.DeleteStatus == 1)
			{
				continue;
			}

			if(currentRoom != null)
			{
				if(tRoomDto.gUID != currentRoom.gUID)
				{
					foreach(BoDaXianDto tBoDaXianDto in tRoomDto.BoDaXianList)
					{
						// Null entries in the returned group are skipped.
						List<GameObject> tBoDaXianObjAry = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(tBoDaXianDto,false);

						foreach(GameObject t in tBoDaXianObjAry)
						{
							if(t == null)
							{
								continue;
							}

							Model3DLayer.setModel3DLayerToNotRender(t,false);
						}
					}
				}else
				{
					foreach(BoDaXianDto tBoDaXianDto in tRoomDto.BoDaXianList)
					{
						List<GameObject> tBoDaXianObjAry = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(tBoDaXianDto,false);
						
						foreach(GameObject t in tBoDaXianObjAry)
						{
							if(t == null)
							{
								continue;
							}
							
							Model3DLayer.setModel3DDefaultLayer(t,false,false);
						}
					}
				}
			}else
			{
				foreach(BoDaXianDto tBoDaXianDto in tRoomDto.BoDaXianList)
				{
					List<GameObject> tBoDaXianObjAry = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(tBoDaXianDto,false);
					
					foreach(GameObject t in tBoDaXianObjAry)
					{
						if(t == null)
						{
							continue;
						}
						
						Model3DLayer.setModel3DDefaultLayer(t,false,false);
					}
				}
			}
		}
		//遍历波打线

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置房顶层 = ", false);
        //遍历顶
        foreach (GameObject floorObjParent in CHouse3D.all3DCeilingParent)
		{
			if (floorObjParent != null)
			{
				if(currentRoom != null)
				{
					if(floorObjParent.name.Contains(currentRoom.gUID))
					{
						Model3DLayer.setModel3DDefaultLayer(floorObjParent,false,false);
					}else
					{
						Model3DLayer.setModel3DLayerToNotRender(floorObjParent,false);
					}
				}else
				{
					Model3DLayer.setModel3DDefaultLayer(floorObjParent,false,false);
				}
			}
		}
		//遍历顶

		//--遍历家具
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered 设置家具层 = ", false);
        // Furniture entries that are null, report deletion through CheckMyProDeleteStatus, or have
        // no furniture object are left untouched.
        foreach (FurnitureInfo3D topAndLeftSaveDto in CHouse3D.FurnitureInfoList)
		{
			if (topAndLeftSaveDto == null)
			{
				continue;
			}

			if (topAndLeftSaveDto.CheckMyProDeleteStatus())
			{
				continue;
			}

			if (topAndLeftSaveDto.furniture != null)
			{
				if(currentRoom != null)
				{
					if(topAndLeftSaveDto.myType == FurnitureType.Product)
					{
						RoomProductDto cRoomProductDto = topAndLeftSaveDto.GetMyProductDto();
						
						if(cRoomProductDto != null)
						{
							// Deleted DTOs (DeleteStatus not 0) are skipped without any layer
							// change.
							if (cRoomProductDto.DeleteStatus != 0)
							{
								continue; 
							}

							// A product belongs to the room when its RoomDtoGuid contains the room
							// GUID, a substring test.
							if(cRoomProductDto.RoomDtoGuid != null && cRoomProductDto.RoomDtoGuid.Contains(currentRoom.gUID))
							{
								Model3DLayer.setModel3DDefaultLayer(topAndLeftSaveDto.furniture,cRoomProductDto.isMiniVersion,true);
							}else
							{
								Model3DLayer.setModel3DLayerToNotRender(topAndLeftSaveDto.furniture,true);
							}
						}
					}else if(topAndLeftSaveDto.myType == FurnitureType.WallDoor)
					{
						// Doors, windows and holes belong to the room when their wallGUID is in
						// the room's wall list. If the room lookup fails they are all hidden.
						RoomDto targetRoomDto = ShareMethods.GetRoomDtoDataByGUID(currentRoom.gUID);
						
						RoomWallDoorDto cRoomWallDoorDto = topAndLeftSaveDto.GetMyDoorDto(false);

						if (cRoomWallDoorDto != null)
						{
							if (cRoomWallDoorDto.DeleteStatus != 0)
							{
								continue;
							}
							
							if(cRoomWallDoorDto != null && cRoomWallDoorDto.wallGUID != null && targetRoomDto != null && targetRoomDto.WallGUIDList.Contains(cRoomWallDoorDto.wallGUID))
							{
								Model3DLayer.setModel3DDefaultLayer(topAndLeftSaveDto.furniture,cRoomWallDoorDto.isMiniVersion,true);
							}else
							{
								Model3DLayer.setModel3DLayerToNotRender(topAndLeftSaveDto.furniture,true);
							}
						}
					}else if(topAndLeftSaveDto.myType == FurnitureType.WallWindow)
					{
						RoomDto targetRoomDto = ShareMethods.GetRoomDtoDataByGUID(currentRoom.gUID);
						
						RoomWallWindowDto cRoomWallWindowDto = topAndLeftSaveDto.GetMyWinDto(false);
						
						if(cRoomWallWindowDto != null)
						{
							if (cRoomWallWindowDto.DeleteStatus != 0)
							{
								continue;
							}

                            if (cRoomWallWindowDto.wallGUID != null && targetRoomDto != null && targetRoomDto.WallGUIDList.Contains(cRoomWallWindowDto.wallGUID))
							{
								Model3DLayer.setModel3DDefaultLayer(topAndLeftSaveDto.furniture,cRoomWallWindowDto.isMiniVersion,true);
							}else
							{
								Model3DLayer.setModel3DLayerToNotRender(topAndLeftSaveDto.furniture,true);
							}
						}
					}else if(topAndLeftSaveDto.myType == FurnitureType.WallHole)
					{
						RoomDto targetRoomDto = ShareMethods.GetRoomDtoDataByGUID(currentRoom.gUID);
						
						RoomWallHoleDto cRoomWallHoleDto = topAndLeftSaveDto.GetMyHoleDto(false);
						
						if(cRoomWallHoleDto != null)
						{
							if (cRoomWallHoleDto.DeleteStatus != 0)
							{
								continue;
							}

                            if (cRoomWallHoleDto.wallGUID != null && targetRoomDto != null && targetRoomDto.WallGUIDList.Contains(cRoomWallHoleDto.wallGUID))
							{
								Model3DLayer.setModel3DDefaultLayer(topAndLeftSaveDto.furniture,cRoomWallHoleDto.isMiniVersion,true);
							}else
							{
								Model3DLayer.setModel3DLayerToNotRender(topAndLeftSaveDto.furniture,true);
							}
						}
					}
				}else
				{
					//恢复正常层级
					//判断是否为最小版
					
					bool isMiniVersion = false;
					
					// With no room, each item returns to the default layer using its DTO's
					// isMiniVersion, or false when the DTO is missing.
					if(topAndLeftSaveDto.myType == FurnitureType.Product)
					{
						RoomProductDto cRoomProductDto = topAndLeftSaveDto.GetMyProductDto();
						
						if(cRoomProductDto != null)
						{
							isMiniVersion = cRoomProductDto.isMiniVersion;
						}
					}else if(topAndLeftSaveDto.myType == FurnitureType.WallDoor)
					{
						RoomWallDoorDto cRoomWallDoorDto = topAndLeftSaveDto.GetMyDoorDto(false);
						
						if(cRoomWallDoorDto != null)
						{
							isMiniVersion = cRoomWallDoorDto.isMiniVersion;
						}
					}else if(topAndLeftSaveDto.myType == FurnitureType.WallWindow)
					{
						RoomWallWindowDto cRoomWallWindowDto = topAndLeftSaveDto.GetMyWinDto(false);
						
						if(cRoomWallWindowDto != null)
						{
							isMiniVersion = cRoomWallWindowDto.isMiniVersion;
						}
					}else if(topAndLeftSaveDto.myType == FurnitureType.WallHole)
					{
						RoomWallHoleDto cRoomWallHoleDto = topAndLeftSaveDto.GetMyHoleDto(false);
						
						if(cRoomWallHoleDto != null)
						{
							isMiniVersion = cRoomWallHoleDto.isMiniVersion;
						}
					}
					Model3DLayer.setModel3DDefaultLayer(topAndLeftSaveDto.furniture,isMiniVersion,true);
				}
			}
		}
		//--遍历家具

		CHouse3D.cHouse3D.RefulshWall (false);

        // Layers are final only after RefulshWall has run just above.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Set3DGObjRendered end = ", false);
    }

	//判断该墙壁是单墙
	private bool isSingleWall(string cRoomGUID,string wallGUID)
	{
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isSingleWall ", false);
		
		// Returns false at the first other room listing the wall, deleted rooms included. Returns
		// true when none does, including for an empty RoomList.
		for(int i = 0 ; i < ShareMethods.currentProgramData.RoomList.Count; i ++)
		{
			if(ShareMethods.currentProgramData.RoomList[i].gUID != cRoomGUID)
			{
				if(ShareMethods.currentProgramData.RoomList[i].WallGUIDList.Contains(wallGUID))
				{
					return false;
				}
			}
		}
		return true;
	}

	//设置吊线和踢脚线渲染
	private void setDingXianAndTiJiaoXianRender(bool isActive,GameObject cWallObj,bool isDontRender)
	{
		ShareMethods.shareMethods.AddLogStrMessage ("setDingXianAndTiJiaoXianRender begin",false) ;
		GameObject aDingXianObj = null;
		GameObject aTiJiaoXianObj = null;
		// The "a" and "B" side lines are looked up by the wall object's name, which is the wall
		// GUID. Either may be missing, and each is null-checked.
		ShareMethods.GetWallTiJiaoXianAndDingXian(cWallObj.name,"a",out aDingXianObj,out aTiJiaoXianObj);

		GameObject bDingXianObj = null;
		GameObject bTiJiaoXianObj = null;
		ShareMethods.GetWallTiJiaoXianAndDingXian(cWallObj.name,"B",out bDingXianObj,out bTiJiaoXianObj);

		// When activating, objects are only set active and their layers are untouched. When not
		// activating, each found object is moved to the not-render or default layer without
		// changing its active state.
		if(isActive)
		{
			ShareMethods.shareMethods.AddLogStrMessage ("setDingXianAndTiJiaoXianRender begin isActive",false) ;
			if(aDingXianObj != null)
			{
				aDingXianObj.SetActive(true);
			}

			if(aTiJiaoXianObj != null)
			{
				aTiJiaoXianObj.SetActive(true);
			}

			if(bDingXianObj != null)
			{
				bDingXianObj.SetActive(true);
			}

			if(bTiJiaoXianObj != null)
			{
				bTiJiaoXianObj.SetActive(true);
			}
		}else
		{
			ShareMethods.shareMethods.AddLogStrMessage ("setDingXianAndTiJiaoXianRender begin !!isActive",false) ;
			if(aDingXianObj != null)
			{
				if(isDontRender)
				{
					Model3DLayer.setModel3DLayerToNotRender(aDingXianObj,false);
				}else
				{
					Model3DLayer.setModel3DDefaultLayer(aDingXianObj,false,false);
				}
			}
			
			if(aTiJiaoXianObj != null)
			{
				if(isDontRender)
				{
					Model3DLayer.setModel3DLayerToNotRender(aTiJiaoXianObj,false);
				}else
				{
					Model3DLayer.setModel3DDefaultLayer(aTiJiaoXianObj,false,false);
				}
			}
			
			if(bDingXianObj != null)
			{
				if(isDontRender)
				{
					Model3DLayer.setModel3DLayerToNotRender(bDingXianObj,false);
				}else
				{
					Model3DLayer.setModel3DDefaultLayer(bDingXianObj,false,false);
				}
			}
			
			if(bTiJiaoXianObj != null)
			{
				if(isDontRender)
				{
					Model3DLayer.setModel3DLayerToNotRender(bTiJiaoXianObj,false);
				}else
				{
					Model3DLayer.setModel3DDefaultLayer(bTiJiaoXianObj,false,false);
				}
			}
		}
        ShareMethods.shareMethods.AddLogStrMessage("setDingXianAndTiJiaoXianRender end", false);
    }

	//默认设置腰线渲染属性；
	private void setYaoXianRender(GameObject wallObj,bool isDontRender)
	{
		// The wall object's name is its GUID. Walls without data or YaoXian entries do nothing.
		RoomWallDto cWallDto = ShareMethods.GetWallDataByGUID(wallObj.name);
		
		if(cWallDto != null)
		{
			if(cWallDto.YaoXianList != null && cWallDto.YaoXianList.Count > 0)
			{
				for(int b = 0 ; b < cWallDto.YaoXianList.Count ; b ++)
				{
					// Deleted YaoXian entries are skipped, so they keep their current layer.
					if(cWallDto.YaoXianList[b].DeleteStatus == 1)
					{
						continue;
					}
					
					GameObject tempYaoXianObj = ShareMethods.GetProduct3DGObj(cWallDto.YaoXianList[b].GUID);
					// Every live YaoXian entry is expected to have a WallTex, since its GUID is
					// read directly.
					GameObject tempYaoXianTexObj = ShareMethods.GetProduct3DGObj(cWallDto.YaoXianList[b].WallTex.GUID);
					
					// Only active objects change layer, so a hidden YaoXian or texture stays as it
					// is.
					if(tempYaoXianObj != null && tempYaoXianObj.activeSelf)
					{
						if(isDontRender)
						{
							Model3DLayer.setModel3DLayerToNotRender(tempYaoXianObj,false);
						}else
						{
							Model3DLayer.setModel3DDefaultLayer(tempYaoXianObj,false,false);
						}
					}
					
					if(tempYaoXianTexObj != null && tempYaoXianTexObj.activeSelf)
					{
						if(isDontRender)
						{
							Model3DLayer.setModel3DLayerToNotRender(tempYaoXianTexObj,false);
						}else
						{
							Model3DLayer.setModel3DDefaultLayer(tempYaoXianTexObj,false,false);
						}
					}
				}
			}
		}
	}
}
