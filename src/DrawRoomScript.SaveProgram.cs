/*
 * Turns the live house plan in ShareMethods.currentProgramData into save JSON and hands it to the
 * host side, and resets editor state after a save. SaveProgramDataToJson is a coroutine with these
 * steps: it prunes local screenshot entries and may wait for a screenshot coroutine. It then
 * copies the non-deleted rooms, walls, openings, points and products into a separate
 * HouseLayoutSolutionDto and fills in areas measured from scene renderers. Next it strips deleted
 * and placeholder entries, waits for the product-list coroutine, then serializes the copy and
 * routes it to a manual save, a deco-entry save or an auto save. A house without walls skips all
 * of that and sends a small SaveDataBaseDto instead. SaveProgramDataSuccess clears the undo record
 * flags, snapshots the screenshot list and, on the first pass for a ProviderVersion 2 plan, may
 * add an entrance door.
 */
using System;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using Newtonsoft.Json;

using DG.Tweening;

public partial class DrawRoomScript : MonoBehaviour
{

    #region 保存工程

    /// <summary>
    /// Must be run through StartCoroutine because it yields on other coroutines. isEnterDeco
    /// chooses the deco-entry handler over the normal save handler. isPCAutoSave selects the PC
    /// screenshot coroutine, sends the JSON to AutoSave.autoSave and suppresses the failure toast.
    /// isMobileAutoSave is read only in the no-wall branch, where it sets AutoClickSave.
    /// </summary>
    public IEnumerator SaveProgramDataToJson(bool isEnterDeco, bool isPCAutoSave = false, bool isMobileAutoSave = false)
    {
		mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CallerStartTime);
		
		// The plan is serialized here, before any step below changes it, so the begin and end
		// diagnosis logs both carry the plan as it was on entry.
		string callingJson = JsonMapper.ToJson(ShareMethods.currentProgramData);
		string callingParams = string.Empty;
		string targetFunc = "SaveProgramDataToJson";
		string targetOS = "U3DEngine";
		bool isSuccess = true;
		string errorMessage = string.Empty;
		string errorType = string.Empty;
		ShareMethods.shareMethods.AddDiagnosisBeginLog (callingJson, callingParams, targetFunc, targetOS);
		ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson begin isEnterDeco = " + isEnterDeco + " isPCAutoSave = " + isPCAutoSave, true);

		// Everything up to the matching else runs only when the house has walls; otherwise the
		// host is told the house is empty.
		if (ShareMethods.CurrentHouseIsHaveWall ())
		{
			ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson HaveWall", true);
			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.StartTime, "HaveWall");
            // The loading overlay is shown on every device type except OnlyQtWindows and Windows.
            // The failure path below hides it again with "0".
            if (ShareMethods.curDeviceType != MyDeviceType.OnlyQtWindows&&ShareMethods.curDeviceType!=MyDeviceType.Windows)
            {
                CUserInterface.fnSetLoading("1");
            }
			// Iterates backwards so that removing an entry does not skip the one after it. A null
			// list gives a start index of -1, so the loop is skipped. The URL match ignores case
			// because of ToLower, and it edits the live plan, not a copy.
			for (int i = (ShareMethods.currentProgramData.solutionTextures == null ? 0 : ShareMethods.currentProgramData.solutionTextures.Count) - 1; i >= 0; i--) 
			{
				D3ProductScreenshotRelationshipDto d3Texture = ShareMethods.currentProgramData.solutionTextures [i];
				if (d3Texture != null) 
				{
					if (!string.IsNullOrEmpty (d3Texture.downLoadUrl) && d3Texture.downLoadUrl.ToLower ().StartsWith ("file:///var/"))
					{
						ShareMethods.currentProgramData.solutionTextures.Remove (d3Texture);
					}
				}
			}

			// A new screenshot is taken when the list is empty or null, or when it holds exactly
			// one entry whose URL is empty or that is a Type > 0 render below 100 progress. For
			// example, one entry with Type 1 and CloudRenderProgress 40 triggers a capture, while
			// two entries of any kind never do.
			bool cutImage = false;
			if (ShareMethods.currentProgramData.solutionTextures == null || ShareMethods.currentProgramData.solutionTextures.Count == 0) 
			{
				cutImage = true;
			} 
			else 
			{
				if (ShareMethods.currentProgramData.solutionTextures.Count == 1)
				{
					if (ShareMethods.currentProgramData.solutionTextures[0] != null && !string.IsNullOrEmpty (ShareMethods.currentProgramData.solutionTextures[0].downLoadUrl))
					{
						
						if (ShareMethods.currentProgramData.solutionTextures [0].Type > 0 && ShareMethods.currentProgramData.solutionTextures [0].CloudRenderProgress < 100) 
						{
							cutImage = true;
						}
					}
					else
					{
						cutImage = true;
					}
				}
				// Screenshot entries that point at a room GUID no longer found in the plan get an
				// empty RoomGUID. This happens only when the list is non-empty.
				foreach (D3ProductScreenshotRelationshipDto d3Texture in ShareMethods.currentProgramData.solutionTextures) 
				{
					if (d3Texture != null) 
					{
                        if (!string.IsNullOrEmpty(d3Texture.RoomGUID))
                        {
						    RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID (d3Texture.RoomGUID);
						    if (roomDto == null) 
						    {
							    d3Texture.RoomGUID = string.Empty;
						    }
                        }
                    }
				}
			}


            if (cutImage)
            {
                ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson begin cutimage b", false);
                // The PC auto save uses its own capture coroutine; every other save captures with
                // CutImage(true, false). Either way, the save waits here until the capture
                // finishes.
                if (isPCAutoSave)
                {
                    yield return StartCoroutine(CHouse3D.cHouse3D.CutImage_PCAutoSave());
                }
                else
                {
                    yield return StartCoroutine(CHouse3D.cHouse3D.CutImage(true, isPCAutoSave));
                }
            }
			
			// The GUID is assigned on the live plan before the copy is made, so the saved JSON and
			// later saves of this session share the same GUID.
			if (string.IsNullOrEmpty (ShareMethods.currentProgramData.gUID))
			{
				ShareMethods.currentProgramData.gUID = Guid.NewGuid().ToString();
			}

			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckOne, "图片处理完成");


            #region 数据克隆

			ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 图片处理完成", true);

			ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 1 创建returnProgramData对象, 便于承载当前数据改动", false);
			// A Newtonsoft serialize/deserialize round trip gives returnProgramData objects
			// separate from the live plan. The edits below therefore land on the copy, except
			// where a step touches currentProgramData directly.
			string tempJsonStr = JsonConvert.SerializeObject (ShareMethods.currentProgramData);
			HouseLayoutSolutionDto returnProgramData = JsonConvert.DeserializeObject<HouseLayoutSolutionDto> (tempJsonStr);
			returnProgramData.texturechangecolors = ShareMethods.shareMethods.GetCurTextureChangeColorsData();
			// These lists are emptied and refilled below with Clone() copies of only the live
			// entries whose DeleteStatus is 0, so deleted entries never reach the copy.
			returnProgramData.roomProSubTexs = new List<RoomProductSubTexture> ();
			returnProgramData.RoomList = new List<RoomDto> ();
			returnProgramData.WallList = new List<RoomWallDto> ();
			returnProgramData.PointList = new List<RoomPointDto> ();
			returnProgramData.RoomProductDtoList = new List<RoomProductDto> ();
            returnProgramData.DisplayType = ShareMethods.currentProgramData.DisplayType;
			// Any exception in this block fails the save: its message goes to errorMessage, and the
			// partly filled plan is not handed on below.
			try
			{
				foreach (RoomProductSubTexture roomProSubTex in ShareMethods.currentProgramData.roomProSubTexs) 
				{
					if (roomProSubTex != null && roomProSubTex.DeleteStatus == 0) 
					{
						// Sub-textures whose name contains "_xnt" in any case are left out of the
						// save. A null subName throws here, which fails the whole save through the
						// catch below.
						if (!roomProSubTex.subName.ToLower ().Contains ("_xnt")) 
						{
							returnProgramData.roomProSubTexs.Add (roomProSubTex.Clone ());
						}
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 2 克隆房间到对象", false);

				foreach (RoomDto roomdto in ShareMethods.currentProgramData.RoomList) 
				{
					if (roomdto != null && roomdto.DeleteStatus == 0) 
					{
						returnProgramData.RoomList.Add (roomdto.Clone ());
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 3 克隆墙,及墙上门窗垭口", false);
				foreach (RoomWallDto roomwalldto in ShareMethods.currentProgramData.WallList) 
				{
					if (roomwalldto != null && roomwalldto.DeleteStatus == 0) 
					{
						RoomWallDto roomWallDto = roomwalldto.Clone ();

						// The door, window and hole lists are rebuilt only when the source list
						// has entries. Null and DeleteStatus 1 items are skipped. When the source
						// list is empty, the cloned wall keeps whatever list Clone gave it.
						if (roomwalldto.WallDoorList.Count > 0) 
						{
							roomWallDto.WallDoorList = new List<RoomWallDoorDto> ();
							foreach (RoomWallDoorDto doorDto in roomwalldto.WallDoorList) 
							{
								if (doorDto == null || doorDto.DeleteStatus == 1) 
								{
									continue;
								}
								roomWallDto.WallDoorList.Add (doorDto.Clone ());
							}
						}

						if (roomwalldto.WallWindowList.Count > 0) 
						{
							roomWallDto.WallWindowList = new List<RoomWallWindowDto> ();
							foreach (RoomWallWindowDto windowDto in roomwalldto.WallWindowList) 
							{
								if (windowDto == null || windowDto.DeleteStatus == 1) 
								{
									continue;
								}
								roomWallDto.WallWindowList.Add (windowDto.Clone ());
							}
						}

						if (roomwalldto.WallHoleList.Count > 0) 
						{
							roomWallDto.WallHoleList = new List<RoomWallHoleDto> ();
							foreach (RoomWallHoleDto wallHoleDto in roomwalldto.WallHoleList) 
							{
								if (wallHoleDto == null || wallHoleDto.DeleteStatus == 1) 
								{
									continue;
								}
								roomWallDto.WallHoleList.Add (wallHoleDto.Clone ());
							}
						}

						returnProgramData.WallList.Add (roomWallDto);
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 4 克隆点信息", false);
				foreach (RoomPointDto roompointdto in ShareMethods.currentProgramData.PointList) 
				{
					if (roompointdto != null && roompointdto.DeleteStatus == 0) 
					{
						returnProgramData.PointList.Add (roompointdto.Clone ());
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 5 克隆产品信息", false);
				foreach (RoomProductDto roomProductDto in ShareMethods.currentProgramData.RoomProductDtoList) 
				{
					if (roomProductDto != null && roomProductDto.DeleteStatus == 0) 
					{
						returnProgramData.RoomProductDtoList.Add (roomProductDto.Clone ());
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 7 循环地板天花板的面积", false);
				// Sums the floor areas into HouseAllArea. Rooms with no floor object add nothing
				// and keep their copied area values.
				double maxArea = 0;
                Dictionary<string, RoomDto> guidRoomDic = new Dictionary<string, RoomDto>();
				foreach (RoomDto roomDto in returnProgramData.RoomList) 
				{
                    if (roomDto == null || roomDto.DeleteStatus == 1)
                    {
                        continue;
                    }

                    // guidRoomDic maps room GUID to the copied room, for looking up room height
                    // per wall below. With duplicate GUIDs, the first room wins.
                    if (!guidRoomDic.ContainsKey(roomDto.gUID))
                    {
                        guidRoomDic.Add(roomDto.gUID, roomDto);
                    }

				    GameObject floor = ShareMethods.GetFloorGObj (roomDto.gUID);
				    if (floor != null) 
				    {
					    // Reads the area from the floor's label text up to the ㎡ sign; for
					    // example, "12.5㎡" gives "12.5", so both ceiling and floor area become
					    // 12.5.
					    string temp = floor.transform.Find ("AreaLabel").GetComponent<UILabel> ().text.Split ('㎡') [0];
					    roomDto.ceilingMaterialArea = shareMathD.StringToFloat (temp);
					    roomDto.floorMaterialArea = shareMathD.StringToFloat (temp);
					    maxArea += roomDto.floorMaterialArea;
				    }
				}
				returnProgramData.HouseAllArea = maxArea;

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 8 循环所有墙壁，踢脚线，顶线的面积", false);

				foreach (RoomWallDto roomwalldto in returnProgramData.WallList) 
				{
					if (roomwalldto == null || roomwalldto.DeleteStatus == 1) 
					{
						continue;
					}

                    RoomDto roomDto = null;
                    // roomDto stays null when the wall has no room, or its room was deleted or
                    // not copied. returnRoomHeight then receives null.
                    if (roomwalldto.RoomDtoGuid != null && guidRoomDic.ContainsKey(roomwalldto.RoomDtoGuid))
                    {
                        roomDto = guidRoomDic[roomwalldto.RoomDtoGuid];
                    }

					// Walls without a scene object keep the areas they had in the copied data; the
					// area steps below need that object.
					GameObject myWallGObj = ShareMethods.getWallObjectByGUID (roomwalldto.gUID);
					if (myWallGObj == null) 
					{
						continue;
					}

					GameObject wallobjA = null;
					if (myWallGObj.transform.Find ("WallMesh_A") != null) 
					{
						wallobjA = myWallGObj.transform.Find ("WallMesh_A").gameObject;
					}

					if (wallobjA != null && wallobjA.GetComponent<Renderer> () != null) 
					{
						Vector3 wallobjAMin = wallobjA.GetComponent<Renderer> ().bounds.min;
						Vector3 wallobjAMax = wallobjA.GetComponent<Renderer> ().bounds.max;
						// Length is the diagonal of the renderer's bounding box on the XZ plane.
						// For example, min (0,0,0) and max (3,2.8,4) give 5, and with a room
						// height of 2.8 WallmeshAArea becomes 14.
						float wallAdistance = Vector2.Distance (new Vector2 (wallobjAMin.x, wallobjAMin.z), new Vector2 (wallobjAMax.x, wallobjAMax.z));

						roomwalldto.WallmeshAArea = wallAdistance * ShareMethods.returnRoomHeight(roomDto);

					}

					GameObject tijiaoxianDingxianAObj = null;
					GameObject dingxianDingxianAObj = null;
					ShareMethods.GetWallTiJiaoXianAndDingXian (roomwalldto.gUID, "a", out tijiaoxianDingxianAObj, out dingxianDingxianAObj);
					if (tijiaoxianDingxianAObj != null && tijiaoxianDingxianAObj.GetComponent<Renderer> () != null) 
					{
						Vector3 tijiaoxianDingxianAMin = tijiaoxianDingxianAObj.GetComponent<Renderer> ().bounds.min;
						Vector3 tijiaoxianDingxianAMax = tijiaoxianDingxianAObj.GetComponent<Renderer> ().bounds.max;
						float tijiaoxianDingxianAdistance = Vector2.Distance (new Vector2 (tijiaoxianDingxianAMin.x, tijiaoxianDingxianAMin.z), new Vector2 (tijiaoxianDingxianAMax.x, tijiaoxianDingxianAMax.z));

						// Skirting and top-line areas are footprint length times a fixed 0.1f; a
						// length of 4 gives 0.4.
						roomwalldto.WallMeshATiJiaoXianArea = tijiaoxianDingxianAdistance * 0.1f;

					}
					if (dingxianDingxianAObj != null && dingxianDingxianAObj.GetComponent<Renderer> () != null) 
					{
						Vector3 dingxianDingxianAMin = dingxianDingxianAObj.GetComponent<Renderer> ().bounds.min;
						Vector3 dingxianDingxianAMax = dingxianDingxianAObj.GetComponent<Renderer> ().bounds.max;
						float dingxianDingxianAdistance = Vector2.Distance (new Vector2 (dingxianDingxianAMin.x, dingxianDingxianAMin.z), new Vector2 (dingxianDingxianAMax.x, dingxianDingxianAMax.z));

						roomwalldto.WallMeshADingXianArea = dingxianDingxianAdistance * 0.1f;
					}

					// Side B repeats the side A measurements with WallMesh_B and the "b" line
					// objects.
					GameObject wallobjb = null;
					if (myWallGObj.transform.Find ("WallMesh_B") != null) 
					{
						wallobjb = myWallGObj.transform.Find ("WallMesh_B").gameObject;
					}
					if (wallobjb != null && wallobjb.GetComponent<Renderer> () != null) 
					{
						Vector3 wallobjBMin = wallobjb.GetComponent<Renderer> ().bounds.min;
						Vector3 wallobjBMax = wallobjb.GetComponent<Renderer> ().bounds.max;
						float wallBdistance = Vector2.Distance (new Vector2 (wallobjBMin.x, wallobjBMin.z), new Vector2 (wallobjBMax.x, wallobjBMax.z));

						roomwalldto.WallmeshBArea = wallBdistance * ShareMethods.returnRoomHeight(roomDto);

					}

					GameObject tijiaoxianDingxianBObj = null;
					GameObject dingxianDingxianBObj = null;
					ShareMethods.GetWallTiJiaoXianAndDingXian (roomwalldto.gUID, "b", out tijiaoxianDingxianBObj, out dingxianDingxianBObj);
					if (tijiaoxianDingxianBObj != null && tijiaoxianDingxianBObj.GetComponent<Renderer> () != null) 
					{
						Vector3 tijiaoxianDingxianBMin = tijiaoxianDingxianBObj.GetComponent<Renderer> ().bounds.min;
						Vector3 tijiaoxianDingxianBMax = tijiaoxianDingxianBObj.GetComponent<Renderer> ().bounds.max;
						float tijiaoxianDingxianBdistance = Vector2.Distance (new Vector2 (tijiaoxianDingxianBMin.x, tijiaoxianDingxianBMin.z), new Vector2 (tijiaoxianDingxianBMax.x, tijiaoxianDingxianBMax.z));

						roomwalldto.WallMeshBTiJiaoXianArea = tijiaoxianDingxianBdistance * 0.1f;
					}
					if (dingxianDingxianBObj != null && dingxianDingxianBObj.GetComponent<Renderer> () != null) 
					{
						Vector3 dingxianDingxianBMin = dingxianDingxianBObj.GetComponent<Renderer> ().bounds.min;
						Vector3 dingxianDingxianBMax = dingxianDingxianBObj.GetComponent<Renderer> ().bounds.max;
						float dingxianDingxianBdistance = Vector2.Distance (new Vector2 (dingxianDingxianBMin.x, dingxianDingxianBMin.z), new Vector2 (dingxianDingxianBMax.x, dingxianDingxianBMax.z));

						roomwalldto.WallMeshBDingXianArea = dingxianDingxianBdistance * 0.1f;
					}
				}
				mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckTwo, "clone 数据完成");

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson clone 数据完成", true);
				}
				catch(Exception e)
				{
					mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckTwo, "clone 数据error : " + e.Message);

					ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson clone 数据error : " + e.Message, true);
					errorMessage = e.Message;
				}
            #endregion

            #region 清洗数据
			ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 6  物才包括拨打线,腰线, 柱子饰品等和产品列表", false);
			// An exception in this block is only logged. errorMessage stays empty, so the save
			// carries on with whatever cleaning was done before the throw.
			try
			{
				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 9 过滤掉删除的墙面及门窗垭口", false);

				List<RoomWallDto> deleteWalls = new List<RoomWallDto> ();
				// Items to drop are gathered first and removed after each loop, because removing
				// from a list inside its own foreach throws InvalidOperationException.
				foreach (RoomWallDto roomWall in returnProgramData.WallList) 
				{
					if (roomWall.DeleteStatus == 1) 
					{
						deleteWalls.Add (roomWall);
						continue;
					} 
					else 
					{
						List<RoomWallWindowDto> deleteRoomWallWindows = new List<RoomWallWindowDto> ();
						List<RoomWallDoorDto> deleteRoomDoorWindows = new List<RoomWallDoorDto> ();
						List<RoomWallHoleDto> deleteRoomHoleWindows = new List<RoomWallHoleDto> ();
						foreach (RoomWallWindowDto wallWindow in roomWall.WallWindowList) 
						{
							if (wallWindow.DeleteStatus == 1) 
							{
								deleteRoomWallWindows.Add (wallWindow);
							}
						}
						foreach (RoomWallWindowDto remove_o in deleteRoomWallWindows) 
						{
							roomWall.WallWindowList.Remove (remove_o);
						}

						foreach (RoomWallDoorDto doorWindow in roomWall.WallDoorList) 
						{
							if (doorWindow.DeleteStatus == 1) 
							{
								deleteRoomDoorWindows.Add (doorWindow);
							}
						}
						foreach (RoomWallDoorDto remove_o in deleteRoomDoorWindows) 
						{
							roomWall.WallDoorList.Remove (remove_o);
						}

						foreach (RoomWallHoleDto holeWindow in roomWall.WallHoleList) 
						{
							if (holeWindow.DeleteStatus == 1) 
							{
								deleteRoomHoleWindows.Add (holeWindow);
							}
						}
						foreach (RoomWallHoleDto remove_o in deleteRoomHoleWindows) 
						{
							roomWall.WallHoleList.Remove (remove_o);
						}
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 10 收集自定义图片", false);

                List<HouseUsedCustomImage> deleteImageList = new List<HouseUsedCustomImage>();
				// Unlike the steps around it, this pass edits the live plan's HouseUsedCustomImage
				// list, dropping images whose State is 1.
				foreach (HouseUsedCustomImage image in ShareMethods.currentProgramData.HouseUsedCustomImage) 
				{
					if (image.State == 1) 
					{
						deleteImageList.Add (image);
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 11 删除自定义图片", false);

				foreach (HouseUsedCustomImage delete in deleteImageList) 
				{
					ShareMethods.currentProgramData.HouseUsedCustomImage.Remove (delete);
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 12 删除墙", false);

				foreach (RoomWallDto delete in deleteWalls) 
				{
					returnProgramData.WallList.Remove (delete);
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 13 收集点信息", false);
                List<RoomPointDto> deletePoints = new List<RoomPointDto>();
				foreach (RoomPointDto roomPoint in returnProgramData.PointList) 
				{
					if (roomPoint.DeleteStatus == 1) 
					{
						deletePoints.Add (roomPoint);
					}
				}
				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 14 删除点", false);
				foreach (RoomPointDto delete in deletePoints) 
				{
					returnProgramData.PointList.Remove (delete);
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 15 收集家具信息", false);
				List<RoomProductDto> deleteProducts = new List<RoomProductDto> ();
				foreach (RoomProductDto roomProduct in returnProgramData.RoomProductDtoList) 
				{
					if (roomProduct.DeleteStatus == 1) 
					{
						deleteProducts.Add (roomProduct);
					}
				}
				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 16 删除家具信息", false);
				foreach (RoomProductDto delete in deleteProducts) 
				{
					returnProgramData.RoomProductDtoList.Remove (delete);
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 17 收集房间信息", false);
				List<RoomDto> deleteRooms = new List<RoomDto> ();
				foreach (RoomDto roomdto in returnProgramData.RoomList) 
				{
					if (roomdto.DeleteStatus == 1) 
					{
						deleteRooms.Add (roomdto);
					}
				}
				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 18 删除房间信息", false);
				foreach (RoomDto delete in deleteRooms) 
				{
					returnProgramData.RoomList.Remove (delete);
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 19 收集二维里的cube", false);
				List<string> deleteProductListCube = new List<string> ();
				// Collects the keys of 2D and 3D loading boxes that still have a "Cube" child,
				// without duplicates. These keys are then taken out of the saved product GUID
				// lists.
				foreach (string _2DKey in DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Keys) 
				{
					GameObject _2DGObj = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic [_2DKey];
					if (_2DGObj != null && _2DGObj.transform.Find ("Cube") != null && !deleteProductListCube.Contains (_2DKey)) 
					{
						deleteProductListCube.Add (_2DKey);
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 20 收集三维里的cube", false);
				foreach (string _3DKey in DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Keys) 
				{
					GameObject _3DGObj = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic [_3DKey];
					if (_3DGObj != null && _3DGObj.transform.Find ("Cube") != null && !deleteProductListCube.Contains (_3DKey)) 
					{
						deleteProductListCube.Add (_3DKey);
					}
				}
				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 21 从房间产品清单里面删除这些cube", false);
				// A key is removed from the first room that lists it. If no room lists it, the key
				// is checked against group GUIDs instead.
				foreach (string deleteGUID in deleteProductListCube) 
				{
					bool find = false;
					foreach (RoomDto roomDto in returnProgramData.RoomList) 
					{
						if (roomDto.RoomProductDtoGUIDList.Contains (deleteGUID)) 
						{
							find = true;
							if (roomDto.RoomProductDtoGUIDList.Contains (deleteGUID)) 
							{
								roomDto.RoomProductDtoGUIDList.Remove (deleteGUID);
							}
							break;
						}
					}

					if (find == false) 
					{
						foreach (HouseGroupProduct _tempHouseGroupProduct in returnProgramData.groupProductList) 
						{
							if (_tempHouseGroupProduct != null) 
							{
								// This is a substring match: a key containing a group's GUID
								// counts as that group. All of the group's sub-products are then
								// removed from the group's own room only.
								if (deleteGUID.Contains (_tempHouseGroupProduct.GUID)) 
								{
									List<string> _tempDeleteGuidStrings = GroupController.Instance.GetGroupAllSubProduct (_tempHouseGroupProduct);
									foreach (RoomDto roomDto in returnProgramData.RoomList) 
									{
										if (roomDto.gUID == _tempHouseGroupProduct.RoomDtoGUID) 
										{
											foreach (string _tempDeleteGuid in _tempDeleteGuidStrings) 
											{
												if (roomDto.RoomProductDtoGUIDList.Contains (_tempDeleteGuid)) 
												{
													roomDto.RoomProductDtoGUIDList.Remove (_tempDeleteGuid);
												}
											}
											break;
										}
									}
								}
							}
						}
					}
				}

                ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson 22 设置房间中使用的产品ID (该方法原始作用是保存时设置速搭数据)", false);
				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson deleteGroups", false);
                List<HouseGroupProduct> deleteGroups = new List<HouseGroupProduct>();
				foreach (HouseGroupProduct group in returnProgramData.groupProductList) 
				{
					if (group != null && group.DeleteStatus == 1) 
					{
						deleteGroups.Add (group);
					}
				}
				foreach (HouseGroupProduct deleteGroup in deleteGroups) 
				{
					returnProgramData.groupProductList.Remove (deleteGroup);
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson deleteArounds", false);
                List<HouseProAround> deleteAroundsProducts = new List<HouseProAround>();
				foreach (HouseProAround around in returnProgramData.proAroundList) 
				{
					if (around.DeleteStatus == 1) 
					{
						deleteAroundsProducts.Add (around);
					}
				}
				foreach (HouseProAround deleteAround in deleteAroundsProducts) 
				{
					returnProgramData.proAroundList.Remove (deleteAround);
				}

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson deletebodaxian", false);
				// For every kept line, each point's ParentGUID is set to the line's GUID. Deleted
				// lines are removed after their room's list has been walked.
				foreach (RoomDto roomdto in returnProgramData.RoomList) 
				{
                    List<BoDaXianDto> listDeleteBoDaXian = new List<BoDaXianDto>();
					if (roomdto.BoDaXianList != null && roomdto.BoDaXianList.Count > 0) 
					{
						
						foreach (BoDaXianDto boDaXianDto in roomdto.BoDaXianList) 
						{
							if (boDaXianDto.DeleteStatus == 1)
							{
								listDeleteBoDaXian.Add (boDaXianDto);
							}
							else
							{
								foreach (BoDaXianPointDto boDaXianPointDto in boDaXianDto.BoDaXianPoints) 
								{
									boDaXianPointDto.ParentGUID = boDaXianDto.GUID;
								}
							}
						}
					}

					if (listDeleteBoDaXian.Count > 0) 
					{
						foreach (BoDaXianDto deleteBoDaXian in listDeleteBoDaXian) 
						{
							roomdto.BoDaXianList.Remove (deleteBoDaXian);
						}
					}
				}

				mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckThree, "清洗数据完成");

				ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson  清洗数据完成", true);
				}catch(Exception e)
				{
					mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckThree, "清洗数据error : " + e.Message);

					ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson  清洗数据error : " + e.Message, true);
				}
			#endregion
            List<ProductDtos> pros = new List<ProductDtos>();
            
            // The detection marker is reset before the product-list coroutine, which fills pros
            // from the cleaned copy; the save waits for it to finish.
            CHouse3D.cHouse3D.alreadydetectionwall = string.Empty;
            yield return StartCoroutine(CHouse3D.cHouse3D.GetProductAndWuCaiList_save (returnProgramData, pros));

            returnProgramData.ProductsList = pros;

            // The drawing engine's text form is stored alongside the plan in the same JSON.
            returnProgramData.GaiaHouseSolutionDataString = AccurateDrawCreateGObj.current.drawingEnginee.ToString();
            string jsonvalue = JsonConvert.SerializeObject (returnProgramData);
			// Plain text replacement over the whole JSON: each occurrence of these sequences
			// becomes 0. For example, a value written as -Infinity.0 becomes 0.
			jsonvalue = jsonvalue.Replace ("NaN.0", "0");
			jsonvalue = jsonvalue.Replace ("-Infinity.0", "0");

			// A non-empty errorMessage can come only from the copy block. Even on failure, the
			// JSON built above is still logged below.
			if (!string.IsNullOrEmpty (errorMessage))
			{
				// A failed copy is not handed on. What waits for the save is released and told.
				AutoSave.autoSaving = false;
				if (!isPCAutoSave)
				{
					CSencesController.Instance.fnNewAlertCommonToast3DToIOS ("保存失败", 0);
					CUserInterface.fnSetLoading ("0");
					if (ShareMethods.CheckPlatformIsPC ())
					{
						UIBaseManger.GetWindow<TopOpratePanel> ().setSaveBtnStatus (true);
					}
				}
			}
			else if (!isPCAutoSave) 
			{
                // Manual saves go to the deco-entry handler or the normal save handler, depending
                // on isEnterDeco.
                if (isEnterDeco)
				{
					CSencesController.Instance.fnEnterDecoSaveProgramData (jsonvalue);
				}
				else
				{
					CSencesController.Instance.fnUserChickEventSaveProgramData (jsonvalue);
				}
			} 
			else 
			{
				// PC auto saves hand the JSON to AutoSave instead of the scene controller, and no
				// toast or loading change is made here.
				AutoSave.autoSave (jsonvalue);
			}
			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.EndTime, "返回保存数据完成 ：" + jsonvalue);

			ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson  返回保存数据完成 ：" + jsonvalue, true);
			returnProgramData = null;

			// Waits one frame before the closing logs.
			yield return 0;
			ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson end", false);

			// errorMessage is set only by a failed copy above, which makes isSuccess false here.
			if (!string.IsNullOrEmpty (errorMessage)) 
			{
				isSuccess = false;
			}

			string outputParams = string.Empty;
			// The end diagnosis pairs the entry snapshot in callingJson with the JSON produced,
			// plus the success flag and error text.
			ShareMethods.shareMethods.AddDiagnosisEndLog (callingJson, callingParams, targetFunc, targetOS, jsonvalue, outputParams, isSuccess, errorMessage, errorType);
		}
		else 
		{
			// The checkpoints are logged back to back so the log sequence is complete even though
			// none of the save steps ran.
			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.StartTime, "NOT NORMALL 房间没有墙的保存");
			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckOne);
			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckTwo);
			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CheckThree);
			mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.EndTime);

			yield return 0;
            // Only the display type and the success-message flag are sent; no plan JSON is
            // produced in this branch.
            SaveDataBaseDto dto = new SaveDataBaseDto(ShareMethods.currentProgramData.DisplayType, ShareMethods.currentProgramData.IsShowSaveSucMsg);
			if (isMobileAutoSave) 
			{
				dto.AutoClickSave = 1;
			}

			CSencesController.Instance.fnUserHouseNull (dto.toJsonStr ());
			// isSuccess stays true here, while errorMessage carries the no-wall reason into the
			// end diagnosis log.
			errorMessage = "NOT NORMALL 房间没有墙的保存";
			ShareMethods.shareMethods.AddDiagnosisEndLog (callingJson, callingParams, targetFunc, targetOS, string.Empty, string.Empty, isSuccess, errorMessage, errorType);
			ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson  房间没有墙的保存", true);
		}

		// Runs after either branch, closing the caller log that was opened at entry.
		mySendLogController.createU3DSaveProgramDataToJsonLog(sendLogCheckNum.CallerEndTime);

		ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataToJson  end", false);
	}

	/// <summary>
	/// Clears both undo record flags, keeps a copy of the current screenshot list, and on the first
	/// pass for a ProviderVersion 2 plan of ProviderType 2 with no rooms in the drawing engine,
	/// creates an entrance door.
	/// </summary>
	public void SaveProgramDataSuccess()
	{
		ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataSuccess  start", true);
        CHouse2D_UndoAndRedo.isRecordHave2D = false;
		CHous3D_UndoAndRedo.isRecordHave3D = false;

		// The new list holds the same entries as solutionTextures at this moment; later adds or
		// removes on the live list do not change this snapshot.
		origenSenolutionTextures = new List<D3ProductScreenshotRelationshipDto> (ShareMethods.currentProgramData.solutionTextures);

        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {
            // isFirstPreservation counts the passes for ProviderVersion 2 plans, so the
            // entrance-door check runs only on the first pass, when the count is 0.
            if (isFirstPreservation == 0)
            {
                List<GaiaDrawingEnginee.GaiaRoom> gRooms = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRooms();
                if (ShareMethods.currentProgramData.ProviderVersion == 2 && ShareMethods.currentProgramData.ProviderType == 2)
                {
				    if (gRooms.Count == 0)
				    {
					    AccurateDrawRoom.current.createEntranceDoor ();

				    }
                }
            }

		    isFirstPreservation++;
        }

		ShareMethods.shareMethods.AddLogStrMessage ("SaveProgramDataSuccess  end", true);
	}

    #endregion
}
