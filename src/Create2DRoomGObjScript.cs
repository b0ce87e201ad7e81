/*
 * Builds the 2D plan from ShareMethods.currentProgramData. create2DAllPointAndWall can create
 * point objects for the live points before it reloads every wall. create2DAllDoorWinHole makes two
 * passes over WallList. The first pass collects each distinct product ID used by non-default
 * doors, windows and holes, by the four wall mesh IDs and by each YaoXian entry's two textures,
 * then fetches them all in one fnGetProductsByIDs call. The second pass draws the attachments:
 * default ones directly, others as 2D loading boxes after a button image download. Mesh and
 * YaoXian products only get their button images downloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// All members are static, and no instance state of the MonoBehaviour is used.
/// </summary>
public class Create2DRoomGObjScript : MonoBehaviour {
    /// <summary>
    /// With the default false, only the walls are reloaded and no point objects are created.
    /// </summary>
    public static void create2DAllPointAndWall(bool isCreatePoint = false)
    {
		if (isCreatePoint)
		{
			foreach (RoomPointDto yaoDian in ShareMethods.currentProgramData.PointList)
			{
				// Points that are null or have DeleteStatus 1 are skipped. Each point is placed at
				// its x and y with z = 0.
				if (yaoDian==null || yaoDian.DeleteStatus == 1)
				{
					continue;
				}
				DrawHouseImage.current.CreatePointGObj(yaoDian, new Vector3((float)yaoDian.x, (float)yaoDian.y, 0), true);
			}
		}

        // The whole WallList is passed unfiltered, deleted walls included.
        DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
    }

    public static void create2DAllDoorWinHole()
    {
        // Despite its name, this list holds the gUIDs of doors, windows and holes that have
        // already been drawn, not wall gUIDs.
        List<string> wallGUIDs = new List<string>();               //墙GUID
        // This list holds every product ID gathered in the first pass, not only door IDs. The
        // Contains checks keep each ID in it once.
        List<string> doorDefaultProductIDs = new List<string>();   //商品ID         

        //获取家具信息
        for (int i = 0; i < ShareMethods.currentProgramData.WallList.Count; i++)
        {
            RoomWallDto wall = ShareMethods.currentProgramData.WallList[i];
            // Null or deleted walls are skipped in both passes, so their attachments are neither
            // fetched nor drawn.
            if (wall.IsNullOrDeleted())
            {
                continue;
            }

            //获取门			
			if (wall.WallDoorList!=null && wall.WallDoorList.Count > 0)
			{
				for (int j = 0; j < wall.WallDoorList.Count; j++)
				{
					if (wall.WallDoorList[j]==null || wall.WallDoorList[j].DeleteStatus == 1)
					{
						continue;
					}

					// Default items need no product data, because the second pass builds them
					// without a lookup. Only non-default ones add an ID here.
					if (!wall.WallDoorList[j].isGaiaDefault)
					{
						if (!string.IsNullOrEmpty(wall.WallDoorList[j].doorProductID) && !doorDefaultProductIDs.Contains(wall.WallDoorList[j].doorProductID))
						{
							doorDefaultProductIDs.Add(wall.WallDoorList[j].doorProductID);
						}
					}
				}
			}

			//获取窗户
			if (wall.WallWindowList!=null && wall.WallWindowList.Count > 0)
			{
				for (int j = 0; j < wall.WallWindowList.Count; j++)
				{
					if (wall.WallWindowList[j]==null || wall.WallWindowList[j].DeleteStatus == 1)
					{
						continue;
					}

					if (!wall.WallWindowList[j].isGaiaDefault)
					{
						// Windows and holes store their product ID in doorProductID too.
						if (!string.IsNullOrEmpty(wall.WallWindowList[j].doorProductID) && !doorDefaultProductIDs.Contains(wall.WallWindowList[j].doorProductID))
						{
							doorDefaultProductIDs.Add(wall.WallWindowList[j].doorProductID);
						}
					}
				}
			}

			//获取墙洞
			if (wall.WallHoleList!=null && wall.WallHoleList.Count > 0)
			{
				for (int j = 0; j < wall.WallHoleList.Count; j++)
				{
					if (wall.WallHoleList[j]==null || wall.WallHoleList[j].DeleteStatus == 1)
					{
						continue;
					}
					
					if (!wall.WallHoleList[j].isGaiaDefault)
					{
						if (!string.IsNullOrEmpty(wall.WallHoleList[j].doorProductID) && !doorDefaultProductIDs.Contains(wall.WallHoleList[j].doorProductID))
						{
							doorDefaultProductIDs.Add(wall.WallHoleList[j].doorProductID);
						}
						
					}
				}
			}

            //获取锚点
            if (wall.WallMeshADingXianID != null && wall.WallMeshADingXianID.Length > 0
                && !string.IsNullOrEmpty(wall.WallMeshADingXianID) && !doorDefaultProductIDs.Contains(wall.WallMeshADingXianID))
            {
                doorDefaultProductIDs.Add(wall.WallMeshADingXianID);
            }
            if (wall.WallMeshBDingXianID != null && wall.WallMeshBDingXianID.Length > 0
                && !string.IsNullOrEmpty(wall.WallMeshBDingXianID) && !doorDefaultProductIDs.Contains(wall.WallMeshBDingXianID))
            {
                doorDefaultProductIDs.Add(wall.WallMeshBDingXianID);
            }
            if (wall.WallMeshATiJiaoXianID != null && wall.WallMeshATiJiaoXianID.Length > 0
                && !string.IsNullOrEmpty(wall.WallMeshATiJiaoXianID) && !doorDefaultProductIDs.Contains(wall.WallMeshATiJiaoXianID))
            {
                doorDefaultProductIDs.Add(wall.WallMeshATiJiaoXianID);
            }
            if (wall.WallMeshBTiJiaoXianID != null && wall.WallMeshBTiJiaoXianID.Length > 0
                && !string.IsNullOrEmpty(wall.WallMeshBTiJiaoXianID) && !doorDefaultProductIDs.Contains(wall.WallMeshBTiJiaoXianID))
            {
                doorDefaultProductIDs.Add(wall.WallMeshBTiJiaoXianID);
            }

            //获取腰线
            if (wall.YaoXianList != null && wall.YaoXianList.Count > 0)
            {
                for (int j = 0; j < wall.YaoXianList.Count; j++)
                {
                    if (wall.YaoXianList[j]==null || wall.YaoXianList[j].DeleteStatus == 1)
                    {
                        continue;
                    }

                    //腰线产品
                    if (!string.IsNullOrEmpty(wall.YaoXianList[j].YaoXianTex.ProductID) && !doorDefaultProductIDs.Contains(wall.YaoXianList[j].YaoXianTex.ProductID))
                    {
                        doorDefaultProductIDs.Add(wall.YaoXianList[j].YaoXianTex.ProductID);
                    }

                    //墙纸
                    if (!string.IsNullOrEmpty(wall.YaoXianList[j].WallTex.ProductID) && !doorDefaultProductIDs.Contains(wall.YaoXianList[j].WallTex.ProductID))
                    {
                        doorDefaultProductIDs.Add(wall.YaoXianList[j].WallTex.ProductID);
                    }
                }
            }
        }

        //批量请求商品数据
		Dictionary<string , Products> productDtoDic = CSencesController.Instance.fnGetProductsByIDs(doorDefaultProductIDs);
		
        //渲染门窗
        for (int i = 0; i < ShareMethods.currentProgramData.WallList.Count; i++)
        {
            RoomWallDto wall = ShareMethods.currentProgramData.WallList[i];
            if (wall.IsNullOrDeleted())
            {
                continue;
            }

			// gWall can be null here. It is still passed on to create2DDoubleFaceAttachments for
			// default items below.
			GaiaWall gWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wall.gUID);

			if (gWall != null)
			{
				var dAts = gWall.GetDoubleFaceAttachments();

	       		// When ProviderType is 1 and the drawing-engine wall has double-face attachments,
	       		// door, window and hole data is generated from that wall. This happens only if all
	       		// three lists exist and are empty; a null list blocks it.
	       		if (dAts.Count > 0 && ShareMethods.currentProgramData.ProviderType == 1)
	            {
	                if (wall.WallDoorList!=null && wall.WallDoorList.Count == 0 
						&& wall.WallWindowList!=null && wall.WallWindowList.Count == 0 
						&& wall.WallHoleList!=null && wall.WallHoleList.Count == 0)
	                {
	                    AccurateDrawShareMathods.current.CreateRoomWallDoorWinHoleByGaiaData(gWall);
	                }
	            }
			}


            if (wall.WallDoorList != null && wall.WallDoorList.Count > 0)
            {
                //渲染门
                for (int j = 0; j < wall.WallDoorList.Count; j++)
                {
					// An attachment whose gUID was drawn on an earlier wall is skipped. For
					// example, if walls A and B both list door gUID "d1", it is drawn only for A,
					// the first wall in WallList order.
					if (wall.WallDoorList[j] == null || wall.WallDoorList[j].DeleteStatus == 1 || wallGUIDs.Contains(wall.WallDoorList[j].gUID))
					{
						continue;
					}

					wallGUIDs.Add (wall.WallDoorList [j].gUID);

                    //是默认的话直接new
					if (wall.WallDoorList [j].isGaiaDefault)
                    {
						// With basicsProviderType 2, a default door is built from the
						// DoubleFaceAttachment matching its gUID. Otherwise it comes from the
						// scanning data, with zero vectors.
						if (ShareMethods.currentProgramData.basicsProviderType == 2)
						{
							ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject //设置门1 _wall" + wall.gUID, false);
							DoubleFaceAttachment dAt = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID (wall.WallDoorList [j].gUID);                            
							AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(dAt, gWall);
						}
						else
						{
							DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWin2DGObjByScaningData(wall, wall.WallDoorList [j], null, null, Vector2.zero, Vector2.zero);
						}
                    }
                    else //否则调用下载
                    {
						ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject //设置门2 _wall" + wall.gUID, false);
                        Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.WallDoorList[j].doorProductID);
                        if (proDto != null)
                        {
                            // isMiniVersion is copied from the product onto the door before the
                            // button image download and the 2D loading box are started.
                            wall.WallDoorList[j].isMiniVersion = proDto.isMiniVersion;
                            DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
                            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(wall.WallDoorList[j], null, null, proDto);
                        }
                    }
                }
            }

            if (wall.WallWindowList != null && wall.WallWindowList.Count > 0)
            {
                //渲染窗户
                for (int j = 0; j < wall.WallWindowList.Count; j++)
                {
					if (wall.WallWindowList[j] == null || wall.WallWindowList[j].DeleteStatus == 1 || wallGUIDs.Contains(wall.WallWindowList[j].gUID))
					{
						continue;
					}

                    wallGUIDs.Add(wall.WallWindowList[j].gUID);

                    //是默认的话直接new
					if (wall.WallWindowList [j].isGaiaDefault)
                    {
                        // Same split as for doors. The window goes in the second argument slot,
                        // and the slots run door, window, hole.
                        if (ShareMethods.currentProgramData.basicsProviderType == 2)
						{
							ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject //设置窗1 _wall" + wall.gUID, false);
                            DoubleFaceAttachment dAt = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(wall.WallWindowList[j].gUID);
                            AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(dAt, gWall);
                        }
                        else
                        {
							DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWin2DGObjByScaningData(wall, null, wall.WallWindowList[j], null, Vector2.zero, Vector2.zero);
                        }
                    }
                    else //否则调用下载
                    {
						ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject //设置窗2 _wall" + wall.gUID, false);
                        Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.WallWindowList[j].doorProductID);
                        if (proDto != null)
                        {
                            wall.WallWindowList[j].isMiniVersion = proDto.isMiniVersion;
                            DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
                            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, wall.WallWindowList[j], null, proDto);
                        }
                    }
                }
            }
    
			if (wall.WallHoleList!=null && wall.WallHoleList.Count > 0)
			{
				//渲染墙洞
				for (int j = 0; j < wall.WallHoleList.Count; j++)
				{
					if (wall.WallHoleList[j] == null || wall.WallHoleList[j].DeleteStatus == 1 || wallGUIDs.Contains(wall.WallHoleList[j].gUID))
					{
						continue;
					}

                    wallGUIDs.Add(wall.WallHoleList[j].gUID);

                    //是默认的话直接new
					if (wall.WallHoleList [j].isGaiaDefault)
					{
						ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject //设置墙洞1 _wall" + wall.gUID, false);
                        DoubleFaceAttachment dAt = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(wall.WallHoleList[j].gUID);
                        AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(dAt, gWall);
				    }
				    else //否则调用下载
				    {
						ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject //设置墙洞2 _wall" + wall.gUID, false);
                        Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.WallHoleList[j].doorProductID);
                        if (proDto != null)
                        {
                            wall.WallHoleList[j].isMiniVersion = proDto.isMiniVersion;
                            DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
                            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, null, wall.WallHoleList[j], proDto);
                        }
                    }
                }
            }

			//锚点
			if (wall.WallMeshADingXianID!=null&&wall.WallMeshADingXianID.Length>0)
			{
                Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.WallMeshADingXianID);
				if (proDto!=null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
				}
			}
			if (wall.WallMeshBDingXianID!=null&&wall.WallMeshBDingXianID.Length>0)
			{
                Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.WallMeshBDingXianID);
				if (proDto!=null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
				}
			}
			if (wall.WallMeshATiJiaoXianID!=null&&wall.WallMeshATiJiaoXianID.Length>0)
			{
                Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.WallMeshATiJiaoXianID);
				if (proDto!=null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
				}
			}
			if (wall.WallMeshBTiJiaoXianID!=null&&wall.WallMeshBTiJiaoXianID.Length>0)
			{
                Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.WallMeshBTiJiaoXianID);
				if (proDto!=null)
				{
					DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
				}
			}

            //腰线
            if (wall.YaoXianList != null && wall.YaoXianList.Count > 0)
            {
                for (int j = 0; j < wall.YaoXianList.Count; j++)
                {
                    if(wall.YaoXianList[j]==null||wall.YaoXianList[j].DeleteStatus==1)
                    {
                        continue;
                    }

                    //腰线
					Products proDto = ProductsDicExtensions.GetProductDto(productDtoDic, wall.YaoXianList[j].YaoXianTex.ProductID);
					if (proDto!=null)
					{
						DownloadManage.downloadManage.downloadButtonImageUrl(proDto.ButtonImageUrl, proDto);
					}

                    //墙纸
					Products proDto1 = ProductsDicExtensions.GetProductDto(productDtoDic, wall.YaoXianList[j].WallTex.ProductID);
					if (proDto1!=null)
					{
						DownloadManage.downloadManage.downloadButtonImageUrl(proDto1.ButtonImageUrl, proDto1);
					}
                }
            }
        }
    }




}
