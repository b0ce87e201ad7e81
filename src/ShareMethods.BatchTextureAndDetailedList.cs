/*
 * Adds the batch fabric-change and decoration-list features to the shared ShareMethods component.
 * GetChangeTextures gathers, for the clicked room, the option titles used by two or more placed
 * items, and it fills changeColorPriceOptionDetailsList and changeColorPriceList.
 * BatchChangeTexture reads those two cached lists, so GetChangeTextures must run first.
 * saveHouselayoutGetDetailedList waits for NumCutImage to save a plan screenshot, then computes
 * wall, floor and ceiling areas and tile counts per live room and stores the result in
 * currentProgramData.DetailedList, which ReturnHouselayoutGetDetailed serializes for the front
 * end. GetShareAIRoomData separately packs each room's screenshots and product IDs.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

public partial class ShareMethods : MonoBehaviour
{
	/// <summary>
	/// Returns one Textures group per option Title that applies to at least two placed instances in
	/// the clicked room. It also refreshes the two cached lists that BatchChangeTexture uses.
	/// Example: sofa A and sofa B both offer a 'Linen' option, so 'Linen' survives with
	/// productCount 2. Two copies of one sofa also count as 2. A title found on only one placed
	/// item is dropped.
	/// </summary>
	List<Textures> GetChangeTextures()
	{
		List<Textures> texturesList = new List<Textures>();
		List<string> productIDList = new List<string>();

        // First pass: the distinct product IDs of non-deleted products in the clicked room. The
        // list acts as a set, so each ID is sent to the lookups only once.
        foreach (RoomProductDto roomProductDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (roomProductDto == null || roomProductDto.DeleteStatus == 1)
                continue;

            if (roomProductDto.RoomDtoGuid != ShareMethods.currentClickRoomGUID)
                continue;

            if (!productIDList.Contains(roomProductDto.productID))
                productIDList.Add(roomProductDto.productID);
        }
		// An empty room gives an empty string here, and that string is passed to both lookups
		// unchanged.
		string productIDListStr = string.Join(",", productIDList.ToArray());

        // The results go into fields rather than locals so that BatchChangeTexture can reuse them
        // without querying again.
        changeColorPriceOptionDetailsList = CSencesController.Instance.fnGetD3ProductPriceOptionDetailByProductIDs(productIDListStr);
        changeColorPriceList = CSencesController.Instance.fnGetProductPriceAndDetails(productIDListStr);

        // titleList mirrors the titles already held in texturesList. A new title creates one
        // Textures entry; a repeated title updates the existing entry.
        List<string> titleList = new List<string>();
        foreach (ProductPriceOptionDetails productPriceOptionDetails in changeColorPriceOptionDetailsList)
        {
            if (!titleList.Contains(productPriceOptionDetails.Title))
            {
                Textures textures = new Textures();
                textures.title = productPriceOptionDetails.Title;
                textures.productIDs = new List<string>();
                // The ID is stored as a string because RoomProductDto.productID is a string and is
                // matched against this list in the second pass.
                textures.productIDs.Add(productPriceOptionDetails.productID.ToString() + string.Empty);
                // titleCount counts option rows carrying this title. productCount starts at 0 and
                // is filled by the second pass over the room.
                textures.titleCount = 1;
                textures.productCount = 0;

                texturesList.Add(textures);
                titleList.Add(productPriceOptionDetails.Title);
            }
            else
            {
                foreach (Textures textures in texturesList)
                {
					if (textures.title == productPriceOptionDetails.Title)
					{
                        // Every row with this title raises titleCount, but productIDs stays
                        // distinct. Two rows for the same product therefore give titleCount 2 and
                        // one ID.
                        textures.titleCount += 1;
                        if (!textures.productIDs.Contains(productPriceOptionDetails.productID.ToString() + string.Empty))
                            textures.productIDs.Add(productPriceOptionDetails.productID.ToString() + string.Empty);
                    }
                }                
            }
        }

        // Second pass over the same filtered room products counts placed instances per title. A
        // product placed twice adds 2 to every title it belongs to.
        foreach (RoomProductDto roomProductDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {

			if (roomProductDto == null || roomProductDto.DeleteStatus == 1)
                continue;

            if (roomProductDto.RoomDtoGuid != ShareMethods.currentClickRoomGUID)
                continue;

            foreach (Textures textures in texturesList)
            {
                if (textures.productIDs.Contains(roomProductDto.productID))
                    textures.productCount += 1;
            }
        }

        // The loop runs backwards so that removing an entry does not shift an unvisited one. Only
        // titles with a productCount of 2 or more remain.
        for (int i = texturesList.Count - 1; i >= 0; i--)
        {
			Textures textures = texturesList[i];
            if (textures.productCount <= 1)
                texturesList.Remove(textures);            
        }
        return texturesList;        
	}    

	/// <summary>
	/// 批量换麻布  先找需要批量换材 的贴图集合 用Title标识
	/// </summary>
	/// <param name="name"></param>
	public void BatchChangeTexture(string name)
	{
        // Depends on changeColorPriceOptionDetailsList and changeColorPriceList having been filled
        // by GetChangeTextures. This method sets beginBatchChangeTexture and opens the loading
        // screen, and it resets neither.
        shareMethods.AddLogStrMessage("BatchChangeTexture name = " + name);
		beginBatchChangeTexture = true;
		//打开加载界面
        CUserInterface.fnSetLoading("1");
		//从CSenceController可以获取到指定的产品列表 有多少张图 根据当前名字获取到对应的图片集合
		//暴露方法, 根据产品的IDS 获取所有的材质
		//将名字相同的材质 放到一个集合中
		List<string> productTextureIDList = new List<string>();
		// Maps a texture ID string to its ProductModelTextures. The empty dictionary created here
		// is replaced by the lookup result below.
		Dictionary<string, ProductModelTextures> textureList = new Dictionary<string, ProductModelTextures>();

		List<string> productPriceIDList = new List<string>();

		// Collects the distinct texture IDs of option rows whose Title equals the chosen name.
		// Rows with a null entry or a non-positive textureID are skipped.
		foreach (ProductPriceOptionDetails productPriceOptionDetails in changeColorPriceOptionDetailsList)
		{
			if (productPriceOptionDetails != null && productPriceOptionDetails.textureID > 0 && 
				!productTextureIDList.Contains(productPriceOptionDetails.textureID + string.Empty) 
				&& productPriceOptionDetails.Title == name)
            {
				productTextureIDList.Add(productPriceOptionDetails.textureID.ToString() + string.Empty);
            }

            if (productPriceOptionDetails != null && productPriceOptionDetails.priceID > 0 && 
				!productPriceIDList.Contains(productPriceOptionDetails.priceID + string.Empty))
            {
                productPriceIDList.Add(productPriceOptionDetails.priceID.ToString() + string.Empty);
			}
		}
		string productTextureIDListStr = string.Join(",", productTextureIDList.ToArray());

		// A single batched lookup fetches every needed texture. It is keyed by texture ID string
		// and is used below both to check that a texture exists and to fetch it.
		textureList = CSencesController.Instance.fnGetProductModelTexturesListProductIDs(productTextureIDListStr);
		shareMethods.AddLogStrMessage("BatchChangeTexture 222");

		// For each option row with the chosen title, every non-deleted placed product with that
		// product ID is updated. No currentClickRoomGUID filter is applied in this loop, so
		// matching products in other rooms change as well.
		foreach (ProductPriceOptionDetails productPriceOptionDetails in changeColorPriceOptionDetailsList)
		{
			if (productPriceOptionDetails != null && productPriceOptionDetails.Title == name)
			{
                foreach (RoomProductDto roomProductDto in ShareMethods.currentProgramData.RoomProductDtoList)
                {
                    if (roomProductDto == null || roomProductDto.DeleteStatus == 1)
                        continue;

					if (roomProductDto.productID == productPriceOptionDetails.productID.ToString())
					{
                        // Resolves the placed product's scene object and the object returned by
                        // CHouse3D_Drag.getXNT. The change is skipped if that object, its
                        // FurnitureInfo3D, its dtoParms, or the texture entry is missing.
                        GameObject fur = GetProduct3DGObj(roomProductDto.gUID);
                        GameObject xnt = CHouse3D_Drag.getXNT(fur);

						if (xnt != null && xnt.GetComponent<FurnitureInfo3D>() != null && 
							 xnt.GetComponent<FurnitureInfo3D>().dtoParms != null && 
							 textureList.ContainsKey(productPriceOptionDetails.textureID + string.Empty) &&
							 textureList[productPriceOptionDetails.textureID + string.Empty] != null)
						{
							// Finds the product's current price record by comparing IDs as
							// strings. Its detail titles are then rebuilt with the chosen title
							// swapped in.
							ProductPriceDto productPriceDto = null;
							//先根据Price的ID 获取到对应的Price 通过遍历来获取 productDetailsTitleStr
							foreach (ProductPriceDto _productPriceDto in changeColorPriceList)
							{
								if (_productPriceDto.ID.ToString() == roomProductDto.productPriceID)
								{
									productPriceDto = _productPriceDto;
									break;
								}
							}

							List<string> productDetailsTitleList = new List<string>();
							if (productPriceDto != null)
							{
								foreach (ProductPriceDetailDto productPriceDetailDto in productPriceDto.details)
								{
									if (productPriceDetailDto != null && !string.IsNullOrEmpty(productPriceDetailDto.title))
                                    {
										// Details with BindType 1 take the chosen name; all other
										// details keep their own title. Details with an empty
										// title are skipped. Example: details 'Oak' (BindType 0)
										// and 'Linen' (BindType 1) with name 'Velvet' give the key
										// 'Oak_Velvet'.
										if (productPriceDetailDto.BindType == 1)
                                        {
											productDetailsTitleList.Add(name);
                                        }
                                        else
                                        {
											productDetailsTitleList.Add(productPriceDetailDto.title);
                                        }
                                    }
								}
							}
							// The '_'-joined key must equal detailsTitleStr exactly, in detail
							// order, on a price of the same product. If no price matches, this
							// product is left entirely unchanged.
							string productDetailsTitleStr = string.Join("_", productDetailsTitleList.ToArray());
							//然后将这个字符串 作为筛选依据 获取新的productPriceID和price
							ProductPriceDto currentProductPriceDto = null;
							foreach (ProductPriceDto _productPriceDto in changeColorPriceList)
							{
								if (productDetailsTitleStr == _productPriceDto.detailsTitleStr &&
									_productPriceDto.productID == productPriceOptionDetails.productID)
								{
									currentProductPriceDto = _productPriceDto;
									break;
								}
							}
							if (currentProductPriceDto != null)
                            {
								// The room DTO takes the new price ID and final price first. The
								// visual update then follows one of the two branches below.
								roomProductDto.productPriceID = currentProductPriceDto.ID.ToString();
								roomProductDto.price = currentProductPriceDto.FinallyPrice;								
								ProductModelTextures productModelTexture = textureList[productPriceOptionDetails.textureID + string.Empty];
                                FurnitureInfo3D fur3D = xnt.GetComponent<FurnitureInfo3D>();
                                // If the chosen texture belongs to a different model, the old
                                // object is destroyed and the new model is downloaded and placed
                                // by callback. Otherwise only the material on the existing object
                                // is swapped.
                                if (roomProductDto.ModelID != productModelTexture.ModelID)
                                {										
									roomProductDto.ModelID = productModelTexture.ModelID;
									roomProductDto.MakeupID = productModelTexture.ID;
                                    // DestroyImmediate removes the old object at once, not at the
                                    // end of the frame.
                                    GameObject.DestroyImmediate(fur);
                                    // The ProductModels object returned by the lookup has its
                                    // makeup list replaced, leaving only the chosen texture.
                                    ProductModels pM = CSencesController.Instance.fnGetProductModels(roomProductDto.ModelID);
                                    pM.ModelMakeUPList.Clear();
                                    pM.ModelMakeUPList.Add(productModelTexture);
									// dtoParms.ModelList is reset so it holds only this model; it
									// is created first if it is null.
									if (fur3D.dtoParms.ModelList != null)
                                    {
                                        fur3D.dtoParms.ModelList.Clear();
                                    }
                                    else
                                    {
                                        fur3D.dtoParms.ModelList = new List<ProductModels>();
                                    }
                                    fur3D.dtoParms.ModelList.Add(pM);

									FurnitureData furnitureData = new FurnitureData();
                                    // coordinate is '_'-separated. Its first two parts are parsed
                                    // and divided by exceptNum to give the 2D location, so the
                                    // downloaded model is placed under the same GUID.
                                    string[] coordinateList = roomProductDto.coordinate.Split('_');
                                    furnitureData.furLocation = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(coordinateList[0]) / exceptNum, DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(coordinateList[1]) / exceptNum);
                                    furnitureData.GUID = roomProductDto.gUID;
                                    DownloadManage.downloadManage.downloadModelAssetCallBackTo(pM, new DownloadManage.DownLoadModelCallBackTo(CHouse3D.cHouse3D.DownLoadModelCallBackTo), furnitureData, fur3D);
                                }
                                else
                                {
									// Same model: only MakeupID changes, and only the first entry
									// of ModelList is updated. The texture is applied by a
									// coroutine started on this component, so it finishes after
									// this method returns.
									roomProductDto.MakeupID = productPriceOptionDetails.textureID.ToString();
                                    //如果有多个model的话 会有问题 但是有多个Model的话 只能用graph来搞定了										
									fur3D.dtoParms.ModelList[0].ModelMakeUPList.Clear();
                                    fur3D.dtoParms.ModelList[0].ModelMakeUPList.Add(productModelTexture);
									base.StartCoroutine(CHouse3D.cHouse3D.DownLoadTexture(fur, productModelTexture, fur3D.dtoParms));
                                }
							}
						}
					}
				}
			}
		}

        shareMethods.AddLogStrMessage("BatchChangeTexture end");
    }

	//获取当前需要的AIRoom数据
    public void GetShareAIRoomData(HouseLayoutSolutionDto houseLayoutSolutionDto)
    {
        // Replaces any existing houseAIRoomData and builds one AIRoomS for every entry in
        // RoomList. No DeleteStatus filter is applied here.
        houseLayoutSolutionDto.houseAIRoomData = new AIRoomData();
        List<AIRoomS> aiRoomSList = new List<AIRoomS>();

        foreach (RoomDto roomDto in houseLayoutSolutionDto.RoomList)
        {
            AIRoomS aiRoomS = new AIRoomS();
            List<AIRoomImage> imageList = new List<AIRoomImage>();
            aiRoomS.GUID = roomDto.gUID;
            aiRoomS.RoomType = roomDto.romeTypeCode;
            aiRoomS.StyleID = roomDto.roomStyleID;
            int tempNumber = 0;
            // Screenshots are matched to the room by RoomGUID. The first match, in
            // solutionTextures order, is marked as main photo "1"; later matches get "0". A room
            // without screenshots gets an empty image list.
            foreach (D3ProductScreenshotRelationshipDto scre in houseLayoutSolutionDto.solutionTextures)
            {
                if (scre.RoomGUID == roomDto.gUID)
                {                    
					tempNumber++;
					AIRoomImage aiRoomImage = new AIRoomImage();
                    aiRoomImage.downLoadUrl = scre.downLoadUrl;
                    aiRoomImage.SmallImageUrl = scre.SmallImageUrl;
                    if (tempNumber == 1)
                        aiRoomImage.isMainPhoto = "1";
                    else
                        aiRoomImage.isMainPhoto = "0";
                    imageList.Add(aiRoomImage);
                }
            }
            List<string> productIDList = new List<string>();
            List<ProductDtos> productDtosList = null;                   
            // Product IDs come from the out list of GetProductAndWuCaiList. They are kept in the
            // order returned, and any duplicates are kept.
            CHouse3D.cHouse3D.GetProductAndWuCaiList(roomDto, out productDtosList);
            foreach (ProductDtos productDtos in productDtosList)
            {
                productIDList.Add(productDtos.productID.ToString());
            }

            aiRoomS.Products = productIDList;
            aiRoomS.Images = imageList;
            aiRoomSList.Add(aiRoomS);
        }
        houseLayoutSolutionDto.houseAIRoomData.AIRoomS = aiRoomSList;
    }

    //获取清单信息 序列化后通过fnGetShopsDataFromU3D交给前台界面
    public IEnumerator ReturnHouselayoutGetDetailed()
    {
        // Waits for saveHouselayoutGetDetailedList, which in turn waits for the screenshot, so the
        // JSON reflects this run. The local DetailedList created here is replaced straight away by
        // the stored one.
        DetailedList DetailedList = new DetailedList();
        yield return StartCoroutine(saveHouselayoutGetDetailedList());
        DetailedList = ShareMethods.currentProgramData.DetailedList;
        // Serialized with default Newtonsoft.Json settings and handed to the front end as a single
        // string.
        string jsonvalue = JsonConvert.SerializeObject(DetailedList);
        CSencesController.Instance.fnGetShopsDataFromU3D(jsonvalue);
    }

    //保存清单信息
    public IEnumerator saveHouselayoutGetDetailedList()
    {
        // Builds a fresh list on every call. The screenshot must finish first because MainImage
        // and MainImageName are copied from currentProgramData.DetailedList, which NumCutImage
        // writes.
        ShareMethods.shareMethods.AddLogStrMessage("saveHouselayoutGetDetailedList begin");
        //房间数据列表

        DetailedList detailedList = new DetailedList();
        detailedList.Rooms = new List<DetailedRoom>();
        yield return StartCoroutine(NumCutImage(true));
        detailedList.MainImage = ShareMethods.currentProgramData.DetailedList.MainImage;
        detailedList.MainImageName = ShareMethods.currentProgramData.DetailedList.MainImageName;

        // The three totals start at zero and are summed over the live rooms only; deleted and null
        // rooms are skipped.
        detailedList.AllCeilArea = 0;
        detailedList.AllWallArea = 0;
        detailedList.AllFloorArea = 0;
        ShareMethods.shareMethods.AddLogStrMessage("saveHouselayoutGetDetailedList begin 111");
        foreach (RoomDto cRoom in ShareMethods.currentProgramData.RoomList)
        {
            if (cRoom == null || cRoom.DeleteStatus == 1)
                continue;
            //单个房间清单
            DetailedRoom DetailedRoom = new DetailedRoom();
			
			//计算墙面积 墙面面积＝墙体表面积-墙面上门洞与窗口面积
            DetailedRoom.RoomTypeCode = cRoom.romeTypeCode;
            double wallMeshAArea = 0;
            // getWallmeshAArea also stores WallmeshAArea on each wall. The sum is then rounded to
            // two decimals through a string round trip, e.g. 23.456 becomes 23.46, and the rounded
            // value is what goes into the totals.
            wallMeshAArea = getWallmeshAArea(cRoom);
            wallMeshAArea = double.Parse(wallMeshAArea.ToString("0.00"));

            DetailedRoom.WallArea = wallMeshAArea;
            detailedList.AllWallArea += wallMeshAArea;
            double roomArea = 0;
            // The floor and ceiling areas both use the floor label area from getroomArea. That
            // area is 0 when the room has no floor object.
            roomArea = getroomArea(cRoom);
            roomArea = double.Parse(roomArea.ToString("0.00"));
            DetailedRoom.CeilArea = roomArea;
            DetailedRoom.FloorArea = roomArea;
            DetailedRoom.FloorData.Area = roomArea;
            DetailedRoom.CeilData.Area = roomArea;
            detailedList.AllCeilArea += roomArea;
            detailedList.AllFloorArea += roomArea;
            //墙面数据列表
            DetailedRoom.WallDataList = getDetaiedListWallDataList(cRoom);
            // Floor tile data is filled only when the floor texture ID is non-null, non-empty and
            // not "0", and FloorTex exists. TexSize is read as 'length_width'; float.Parse throws
            // if either part is missing or malformed.
            if (cRoom.floorTextureID != null && cRoom.floorTextureID.Length > 0 && cRoom.floorTextureID != "0" && cRoom.FloorTex != null)
            {
                //获取产品信息
                Products floorProducts = CSencesController.Instance.fnGetProducts(cRoom.floorTextureID);
                DetailedRoom.FloorData.Specification = cRoom.FloorTex.TexSize;
                DetailedRoom.FloorData.Area = roomArea;
                //计算铺贴片数 瓷砖尺寸/1平米瓷砖片数
                string[] cfloorTexSizeList = DetailedRoom.FloorData.Specification.Split('_');
                float floorLength = float.Parse(cfloorTexSizeList[0]);
                float floorWidth = float.Parse(cfloorTexSizeList[1]);
                if (floorProducts != null)
                {
					DetailedRoom.FloorData.CategoryName = floorProducts.categoryName;
                    DetailedRoom.FloorData.ProductID = int.Parse(floorProducts.ID);
                    // A zero dimension falls back to fixed sizes only for the default floor-tile
                    // and default board sorts. Any other sort keeps its parsed values.
                    if (floorLength == 0 || floorWidth == 0)
                    {
						//这里约定好的
						if (floorProducts.proSort == ProduceSortList.defaultDiZhuanID)
						{
							floorLength = 600;
							floorWidth = 600;
						}
						else if (floorProducts.proSort == ProduceSortList.defaultDiBanID)
						{
							floorLength = 900;
							floorWidth = 125;
						}
                    }
                }

				// Count is the room area divided by one tile's area, truncated. Example: 600×600
				// gives 0.6×0.6 = 0.36, and an area of 10.00 gives 27.77…, stored as 27.
				float inchArea = ((floorLength / 1000) * (floorWidth / 1000));
				float floorTexArea = (float)roomArea / inchArea;
				DetailedRoom.FloorData.Count = (int)floorTexArea; //铺贴数量
            }
            //顶铺贴清单信息
            if (cRoom.ceilingTextureID != null && cRoom.ceilingTextureID.Length > 0 && cRoom.ceilingTextureID != "0" && cRoom.CeilingTex != null)
            {
                //获取产品信息
                Products ceilProducts = CSencesController.Instance.fnGetProducts(cRoom.ceilingTextureID);
                DetailedRoom.CeilData.Specification = cRoom.CeilingTex.TexSize;
                DetailedRoom.CeilData.Area = roomArea;
                string[] cCeilTexSizeList = DetailedRoom.CeilData.Specification.Split('_');
                float ceilLength = float.Parse(cCeilTexSizeList[0]);
                float ceilWidth = float.Parse(cCeilTexSizeList[1]);
                if (ceilProducts != null)
                {
                    DetailedRoom.CeilData.CategoryName = ceilProducts.categoryName;
                    DetailedRoom.CeilData.ProductID = int.Parse(ceilProducts.ID);
                    // For the ceiling, a zero dimension falls back to 300×300 for any product that
                    // is found. Example: 0.3×0.3 = 0.09 per piece, so an area of 10.00 gives 111.
                    if (ceilLength == 0 || ceilWidth == 0)
                    {
                        ceilLength = 300;
                        ceilWidth = 300;
                    }
                }
                float inchArea = ((ceilLength / 1000) * (ceilWidth / 1000));
                float CeilTexArea = (float)roomArea / inchArea;
                DetailedRoom.CeilData.Count = (int)CeilTexArea; //铺贴数量
            }
            else
            {
                // Without a usable ceiling texture, ProductID 0 and a single-space category name
                // are written.
                DetailedRoom.CeilData.ProductID = 0;
                DetailedRoom.CeilData.CategoryName = " ";
            }
            // Floor defaults are written only for a null ID. An empty or "0" floor ID leaves
            // FloorData's product fields at their initial values.
            if (cRoom.floorTextureID == null)
            {
                DetailedRoom.FloorData.ProductID = 0;
                DetailedRoom.FloorData.CategoryName = " ";
            }
            // A null ceiling ID additionally clears Specification and Count, on top of the else
            // branch above.
            if (cRoom.ceilingTextureID == null)
            {
                DetailedRoom.CeilData.Specification = string.Empty;
                DetailedRoom.CeilData.Count = 0;
            }
            detailedList.Rooms.Add(DetailedRoom);
        }
        ShareMethods.shareMethods.AddLogStrMessage("saveHouselayoutGetDetailedList end");
        // The stored list is replaced only at the end. The MainImage values copied earlier
        // therefore came from the NumCutImage run in this call.
        ShareMethods.currentProgramData.DetailedList = detailedList;
    }

    //获取墙面数据列表  门洞口数据列表  窗口数据列表 卷壁瓷砖数据
    private List<DetailedListWallData> getDetaiedListWallDataList(RoomDto cRoom)
    {

        // Returns one DetailedListWallData for each wall in WallGUIDList whose data is found;
        // walls without data are left out. Each entry holds the wall's windows, doors, holes and
        // tile data.
        List<DetailedListWallData> DetailedListWallDataList = new List<DetailedListWallData>();
        float wallTexHadAreaSize = 0;
        foreach (string wallGUID in cRoom.WallGUIDList)
        {
            float wallcTexHadselectArea = 0;
            DetailedListWallData DetailedListWallData = new DetailedListWallData();

            DetailedListDoorWinHole DetailedListWindowDoor = new DetailedListDoorWinHole();
            DetailedListDoorWinHole DetailedListDoorData = new DetailedListDoorWinHole();
            DetailedListDoorWinHole DetailedListHoleData = new DetailedListDoorWinHole();

            float wallWideSize = 0;//墙体长度
            RoomWallDto cWallMeshA = GetWallDataByGUID(wallGUID);

            if (cWallMeshA != null)
            {
                RoomPointDto BeginPoint = null;
                RoomPointDto EndPoint = null;

                // wallWideSize is the planar distance between the wall's end points, or 0 if
                // either point is missing. It is used, times 10, in the Right offsets.
                GetWallBeginAndEndPoint(cWallMeshA, out BeginPoint, out EndPoint);

                if (BeginPoint != null && EndPoint != null)
                {
                    Vector2 BeginPointV2 = new Vector2((float)BeginPoint.x, (float)BeginPoint.y);
                    Vector2 EndPointV2 = new Vector2((float)EndPoint.x, (float)EndPoint.y);
                    wallWideSize = Vector2.Distance(BeginPointV2, EndPointV2);
                }


                #region window 获取窗口数据列表
                if (cWallMeshA != null && cWallMeshA.WallWindowList != null && cWallMeshA.WallWindowList.Count > 0)
                {
                    foreach (RoomWallWindowDto cWindow in cWallMeshA.WallWindowList)
                    {
                        if (cWindow.DeleteStatus == 0)
                        {
                            DetailedListWindowDoor = new DetailedListDoorWinHole();
                            // originalSize is 'length_width_height'. Each part is divided by 1000,
                            // and the opening area is length × height. Example: '900_240_2100'
                            // gives 0.9 × 2.1 = 1.89, which is added to the occupied area.
                            string[] cSizeArray = cWindow.originalSize.Split('_');
                            float d_doorsize_length = float.Parse(cSizeArray[0]) / 1000; //长
                            float d_doorsize_width = float.Parse(cSizeArray[1]) / 1000; //宽
                            float d_doorsize_height = float.Parse(cSizeArray[2]) / 1000; //高
                                                                                         //面积参数换算当参数为毫米时 参数/1000
                            float d_texhalfsize = d_doorsize_length * d_doorsize_height; //宽*高
                            wallTexHadAreaSize += d_texhalfsize; //累加被占用的面积
                            Products WindowDoorSetCategory = CSencesController.Instance.fnGetProducts(cWindow.doorProductID);
                            DetailedListWindowDoor.ProductID = cWindow.doorProductID;
                            DetailedListWindowDoor.CategoryName = WindowDoorSetCategory.categoryName;
                            DetailedListWindowDoor.Specification = cWindow.realSize;
                            // Count is the number of live windows on the whole wall, so every
                            // window entry on the same wall carries the same value.
                            DetailedListWindowDoor.Count = cWallMeshA.WallWindowList.Count(w => w.DeleteStatus == 0);//计算窗口数量

                            //5个参数计算
                            float wdoorUp = (float)ShareMethods.currentProgramData.houseHeight * 100 - d_doorsize_height - (float)cWindow.marginFloor;
                            DetailedListWindowDoor.Up = double.Parse((wdoorUp).ToString("0.00")) * 10;
                            DetailedListWindowDoor.Down = double.Parse((cWindow.marginFloor).ToString("0.00"));
                            double wDistance = (float)cWindow.distanceFromStart * 10 - d_doorsize_length * 10 / 2;
                            DetailedListWindowDoor.Left = double.Parse((wDistance).ToString("0.00"));
                            double wdoorRight = wallWideSize * 10 - DetailedListWindowDoor.Left - d_doorsize_length * 10;
                            DetailedListWindowDoor.Right = double.Parse((wdoorRight).ToString("0.00"));
                            DetailedListWallData.WindowsList.Add(DetailedListWindowDoor);
                        }
                    }
                }
                #endregion

                #region door 获取门洞口数据
                // Doors follow the same parsing, area accumulation and offset formulas as windows,
                // using WallDoorList.
                if (cWallMeshA != null && cWallMeshA.WallDoorList != null && cWallMeshA.WallDoorList.Count > 0)
                {
                    foreach (RoomWallDoorDto cDoor in cWallMeshA.WallDoorList)
                    {
                        if (cDoor.DeleteStatus == 0)
                        {
                            DetailedListDoorData = new DetailedListDoorWinHole();
                            string[] cSizeArray = cDoor.originalSize.Split('_');
                            float d_doorsize_length = float.Parse(cSizeArray[0]) / 1000; //长
                            float d_doorsize_width = float.Parse(cSizeArray[1]) / 1000; //宽
                            float d_doorsize_height = float.Parse(cSizeArray[2]) / 1000; //高
                            float d_texhalfsize = d_doorsize_length * d_doorsize_height; //宽*高
                            wallTexHadAreaSize += d_texhalfsize; //累加被占用的面积
                            Products DoorSetCategory = CSencesController.Instance.fnGetProducts(cDoor.doorProductID);
                            DetailedListDoorData.ProductID = cDoor.doorProductID;
                            DetailedListDoorData.CategoryName = DoorSetCategory.categoryName;
                            DetailedListDoorData.Specification = cDoor.realSize;
                            DetailedListDoorData.Count = cWallMeshA.WallDoorList.Count(d => d.DeleteStatus == 0);//计算窗口数量

                            //5个参数计算
                            float doorUp = (float)ShareMethods.currentProgramData.houseHeight * 100 - d_doorsize_height - (float)cDoor.marginFloor;
                            DetailedListDoorData.Up = double.Parse((doorUp).ToString("0.00")) * 10;
                            DetailedListDoorData.Down = double.Parse((cDoor.marginFloor).ToString("0.00"));
                            double dDistance = (float)cDoor.distanceFromStart * 10 - d_doorsize_length * 10 / 2;
                            DetailedListDoorData.Left = double.Parse((dDistance).ToString("0.00"));
                            double doorRight = wallWideSize * 10 - DetailedListDoorData.Left - d_doorsize_length * 10;
                            DetailedListDoorData.Right = double.Parse((doorRight).ToString("0.00"));
                            DetailedListWallData.DoorsList.Add(DetailedListDoorData);
                        }
                    }
                }
                #endregion
                #region hole 获取门窗数据清单
                // Holes use only the length and height parts of originalSize; the width part is
                // not read.
                if (cWallMeshA != null && cWallMeshA.WallHoleList != null && cWallMeshA.WallHoleList.Count > 0)
                {
                    foreach (RoomWallHoleDto cHole in cWallMeshA.WallHoleList)
                    {
                        if (cHole.DeleteStatus == 0)
                        {
                            DetailedListHoleData = new DetailedListDoorWinHole();
                            string[] cSizeArray = cHole.originalSize.Split('_');
                            float d_doorsize_length = float.Parse(cSizeArray[0]) / 1000; //长
                            float d_doorsize_height = float.Parse(cSizeArray[2]) / 1000; //高
                                                                                         //面积参数换算当参数为毫米时 参数/1000
                            float d_texSize = d_doorsize_length * d_doorsize_height;

                            wallTexHadAreaSize += d_texSize; //累加被占用的面积
                            Products DoorSetCategory = CSencesController.Instance.fnGetProducts(cHole.doorProductID);
                            DetailedListHoleData.ProductID = cHole.doorProductID;
                            DetailedListHoleData.CategoryName = DoorSetCategory.categoryName;
                            DetailedListHoleData.Specification = cHole.realSize;
                            DetailedListHoleData.Count = cWallMeshA.WallHoleList.Count(h => h.DeleteStatus == 0);//计算窗口数量
                                                                                             //5个参数计算

                            float hdoorUp = (float)ShareMethods.currentProgramData.houseHeight * 100 - d_doorsize_height - (float)cHole.marginFloor;
                            DetailedListHoleData.Up = double.Parse((hdoorUp).ToString("0.00")) * 10;
                            DetailedListHoleData.Down = double.Parse((cHole.marginFloor).ToString("0.00"));
                            double hDistance = (float)cHole.distanceFromStart * 10 - d_doorsize_length * 10 / 2;
                            DetailedListHoleData.Left = double.Parse((hDistance).ToString("0.00"));
                            double hdoorRight = wallWideSize * 10 - DetailedListHoleData.Left - d_doorsize_length * 10;
                            DetailedListHoleData.Right = double.Parse((hdoorRight).ToString("0.00"));
                            DetailedListWallData.HolesList.Add(DetailedListHoleData);
                        }
                    }
                }
                #endregion

                //单个墙面面积
                GameObject objA = GetWallGObj(cWallMeshA);
                GameObject objB = null;
                objB = GetSubGameObjectBySubName(objA, "WallMesh_A");
				if (is3D)
				{
					if (objB != null && objB.GetComponent<Renderer>() != null)
					{
						Vector3 aWidthPointMinv3 = objB.GetComponent<Renderer>().bounds.min;
						Vector3 aWidthPointMaxv3 = objB.GetComponent<Renderer>().bounds.max;
						float wStarPoint = Vector2.Distance(new Vector2(aWidthPointMinv3.x, aWidthPointMinv3.z),
							new Vector2(aWidthPointMaxv3.x, aWidthPointMaxv3.z));

						double aWallArea = (wStarPoint) * (float)ShareMethods.currentProgramData.houseHeight - wallTexHadAreaSize;
						cWallMeshA.WallmeshAArea = double.Parse(aWallArea.ToString("0.00"));
					}
				}
				else
				{
					RoomPointDto beginPoint10WW = null;
					RoomPointDto endPoint11WW = null;
					GetWallBeginAndEndPoint(cWallMeshA, out beginPoint10WW, out endPoint11WW);
					if (beginPoint10WW != null && EndPoint != null)
					{
						Vector2 BbeginPointV2 = new Vector2((float)beginPoint10WW.x, (float)beginPoint10WW.y);
						Vector2 BendPointV2 = new Vector2((float)endPoint11WW.x, (float)endPoint11WW.y);
						float wSize = Vector2.Distance(BbeginPointV2, BendPointV2);
						wSize = wSize / 100;
						double aWallArea = (wSize) * (float)ShareMethods.currentProgramData.houseHeight - wallTexHadAreaSize;
						cWallMeshA.WallmeshAArea = double.Parse(aWallArea.ToString("0.00"));
					}
				}
                //瓷砖数据列表
                if (cWallMeshA.WallMeshATex.ProductID != null && cWallMeshA.WallMeshATex.ProductID.Length > 0 && cWallMeshA.WallMeshATex.ProductID != "0")
                {
                    wallcTexHadselectArea += (float)cWallMeshA.WallmeshAArea;//累加墙体面积
                    Products floorSetCategory = CSencesController.Instance.fnGetProducts(cWallMeshA.WallMeshATex.ProductID);
                    DetailedListWallData.Area = double.Parse((wallcTexHadselectArea).ToString("0.00"));
                    DetailedListWallData.ProductID = int.Parse(cWallMeshA.WallMeshATex.ProductID);
                    DetailedListWallData.Specification = cWallMeshA.WallMeshATex.TexSize;
                    DetailedListWallData.CategoryName = floorSetCategory.categoryName;
                    // The tile count uses an '800_800' fallback only when both dimensions are 0.
                    // Example: an area of 8.00 divided by 0.64 gives 12.5, stored as 12.
                    string[] cfloorTexSizeList = cWallMeshA.WallMeshATex.TexSize.Split('_'); //取墙面贴图的尺寸
                    float floorLength = float.Parse(cfloorTexSizeList[0]);
                    float floorWidth = float.Parse(cfloorTexSizeList[1]);
                    if (floorLength == 0 && floorWidth == 0)
                    {
                        floorLength = 800;
                        floorWidth = 800;
                        DetailedListWallData.Specification = "800_800";
                    }

                    float inchArea = ((floorLength / 1000) * (floorWidth / 1000));
                    float floorTexArea = (float)DetailedListWallData.Area / inchArea;
                    DetailedListWallData.Count = (int)floorTexArea; //铺贴数量
                }
                else
                {
                    // With no wall product, the area is still recorded, with ProductID 0 and a
                    // single-space category name.
                    wallcTexHadselectArea += (float)cWallMeshA.WallmeshAArea;//累加墙体面积
                    DetailedListWallData.Area = double.Parse((wallcTexHadselectArea).ToString("0.00"));
                    DetailedListWallData.ProductID = 0;
                    DetailedListWallData.CategoryName = " ";
                }
                DetailedListWallDataList.Add(DetailedListWallData);
            }
        }

        return DetailedListWallDataList;
    }
    //------------------------------------START 获取壁面积---------------------------------------
    //获取壁面积 墙面积－墙体上的门窗洞口面积
    //获取墙体表面积
    //根据墙体生成 
    public float getWallmeshAArea(RoomDto cRoom)
    {
        // Sums, over the room's walls, length × houseHeight minus the area of the live windows,
        // doors and holes. Each wall's result is also stored in WallmeshAArea.
        float wallMeshAArea = 0;
        foreach (string wallGUID in cRoom.WallGUIDList)
        {
            float wallTexHadselectArea = 0;
            RoomWallDto cWallMeshA = GetWallDataByGUID(wallGUID);
            if (cWallMeshA != null)
            {
				if (cWallMeshA!= null && cWallMeshA.WallWindowList != null && cWallMeshA.WallWindowList.Count > 0)
				{
					foreach (RoomWallWindowDto cWindow in cWallMeshA.WallWindowList)
					{
						if (cWindow.DeleteStatus == 0)
						{
							// Length and the third part (height) are divided by 10 and then by
							// 100, which is 1000 in total. Example: '900_240_2100' gives 90/100 ×
							// 210/100 = 1.89.
							string[] cSizeArray = cWindow.originalSize.Split('_');
							float d_doorsize_length = float.Parse(cSizeArray[0]) / 10; //长
							float d_doorsize_width = float.Parse(cSizeArray[2]) / 10; //宽
							float d_texhalfsize = d_doorsize_length / 100 * d_doorsize_width / 100; //宽*高
							wallTexHadselectArea += d_texhalfsize; //累加被占用的面积
						}
					}
				}
				if (cWallMeshA != null && cWallMeshA.WallDoorList != null && cWallMeshA.WallDoorList.Count > 0)
				{
					foreach (RoomWallDoorDto cDoor in cWallMeshA.WallDoorList)
					{
						if (cDoor.DeleteStatus == 0)
						{
							string[] cSizeArray = cDoor.originalSize.Split('_');
							float d_doorsize_length = float.Parse(cSizeArray[0]) / 10; //长
							float d_doorsize_width = float.Parse(cSizeArray[2]) / 10; //宽
							float d_texhalfsize = d_doorsize_length / 100 * d_doorsize_width / 100; //宽*高
							wallTexHadselectArea += d_texhalfsize; //累加被占用的面积
						}
					}
				}
				if (cWallMeshA != null && cWallMeshA.WallHoleList != null && cWallMeshA.WallHoleList.Count > 0)
				{
					foreach (RoomWallHoleDto cHole in cWallMeshA.WallHoleList)
					{
						if (cHole.DeleteStatus == 0)
						{
							string[] cSizeArray = cHole.originalSize.Split('_');
							float d_doorsize_length = float.Parse(cSizeArray[0]) / 10; //长
							float d_doorsize_width = float.Parse(cSizeArray[2]) / 10; //宽
							float d_texhalfsize = d_doorsize_length / 100 * d_doorsize_width / 100; //宽*高
							wallTexHadselectArea += d_texhalfsize; //累加被占用的面积
						}
					}
				}
                // In 3D, the length comes from the 'wallmesh_a' child of the object found by GUID.
                // If that child or its renderer is missing, the wall adds nothing to the total.
                GameObject objA = getWallObjectByGUID(cWallMeshA.gUID);
				if (is3D)
				{
					GameObject wallGameObj = GetWallGObj(cWallMeshA);
					GameObject wallMeshAA = null;
					wallMeshAA = GetSubGameObjectBySubName(objA, "wallmesh_a");
					if (wallMeshAA != null && wallMeshAA.GetComponent<Renderer>() != null)
					{
						Vector3 aWidthPointMinv3 = wallMeshAA.GetComponent<Renderer>().bounds.min;
						Vector3 aWidthPointMaxv3 = wallMeshAA.GetComponent<Renderer>().bounds.max;
						float wStarPoint = Vector2.Distance(new Vector2(aWidthPointMinv3.x, aWidthPointMinv3.z),
							new Vector2(aWidthPointMaxv3.x, aWidthPointMaxv3.z));
						cWallMeshA.WallmeshAArea = wStarPoint * (float)ShareMethods.currentProgramData.houseHeight - wallTexHadselectArea;
						wallMeshAArea += (float)cWallMeshA.WallmeshAArea;
					}
				}
				else
				{
					// In 2D, the end-point distance divided by 100 is used. A wall with a missing
					// end point adds nothing and keeps its previous WallmeshAArea.
					RoomPointDto beginPoint10WW = null;
					RoomPointDto endPoint11WW = null;
					GetWallBeginAndEndPoint(cWallMeshA, out beginPoint10WW, out endPoint11WW);
					if (beginPoint10WW != null && endPoint11WW != null)
					{
						Vector2 BbeginPointV2 = new Vector2((float)beginPoint10WW.x, (float)beginPoint10WW.y);
						Vector2 BendPointV2 = new Vector2((float)endPoint11WW.x, (float)endPoint11WW.y);
						float wSize = Vector2.Distance(BbeginPointV2, BendPointV2);
						wSize = wSize / 100;
						cWallMeshA.WallmeshAArea = wSize * (float)ShareMethods.currentProgramData.houseHeight - wallTexHadselectArea;
						wallMeshAArea += (float)cWallMeshA.WallmeshAArea;
					}
				}
				
            }
        }
        return wallMeshAArea;
    }
    //获取地面积
    public float getroomArea(RoomDto _room)
    {
        // Reads the area from the floor object's AreaLabel text, taking the part before '㎡';
        // '12.5㎡' gives 12.5. Returns 0 when there is no floor object. A missing AreaLabel child
        // or unparsable text throws.
        float _roomArea = 0;
        GameObject go;
        go = GetFloorGObj(_room.gUID);
        if (go != null)
        {
            string area = go.transform.Find("AreaLabel").GetComponent<UILabel>().text.Split('㎡')[0];
            _roomArea = float.Parse(area);
        }
        return _roomArea;
    }
    //---------------------------------end 获取壁面积-----------------------------------------

    public IEnumerator NumCutImage(bool isSaveCutIamge)
    {
		// Frames the whole plan, switches to the 2D camera in 3D mode, numbers the walls and hides
		// products, then reads the screen. The steps at the end undo the camera changes.
		Goto3DSetHouseCenterPoint(null);
        DrawRoomScript.drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList, 2800);
		ShareMethods.shareMethods.AddLogStrMessage("CutImage begin");
        GlobalObject.cameraRoam.GetComponent<Camera>().enabled = false;
		if (is3D)
		{
			GlobalObject.camera3D.gameObject.SetActive(false);
			// targetTexture is cleared so the 2D camera draws to the screen, which ReadPixels
			// captures. It is set back to newRenderTexture2D at the end.
			GlobalObject.camera2D.targetTexture = null;
			GlobalObject.camera2D.GetComponent<Camera>().enabled = true;
			GlobalObject.cameraRoam.SetActive(false);
			GlobalObject.camera2D.gameObject.SetActive(true);
		}
		
		setWallNume();
		// ReadPixels reads the active render target, so it runs only after a WaitForEndOfFrame,
		// once rendering has finished.
		yield return new WaitForEndOfFrame();
		ShareMethods.shareMethods.AddLogStrMessage("CutImage begin 11111");
		Texture2D cutImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		yield return new WaitForEndOfFrame();
		cutImage.ReadPixels(rect, 0, 0);
		cutImage.Apply();
		yield return cutImage;
		//保存
		string guid = System.Guid.NewGuid().ToString();
		cutImage.name = guid;
		string path = ReturnChoosePath(guid + ".png", ShareMethods.currentProgramData.id.ToString());
		string url = path.Replace("/Furnitures/", "/FangAnBrowse/");
		byte[] bts = cutImage.EncodeToPNG();
		CreateAssetsFile(url.Replace("file://", string.Empty), bts, bts.Length);
		// timerShot drops by Time.deltaTime on each 0.1 s wait. The loop ends when the file exists
		// or the budget runs out, and a timeout is not reported.
		float timerShot = 5;
		while (!System.IO.File.Exists(url.Replace("file://", string.Empty)) && timerShot > 0)
		{
			yield return new WaitForSeconds(0.1f);
			timerShot -= Time.deltaTime;
		}
		bts = null;
		//缩小
		Texture2D smallImage = shareMethods.ScaleTexture(cutImage, 608, (int)(rect.height * 608f / rect.width));
		smallImage.name = guid + "_s.png";
		byte[] smallBts = smallImage.EncodeToPNG();
		string smallPath = url.Replace(guid + ".png", guid + "_s.png");
		CreateAssetsFile(smallPath.Replace("file://", string.Empty), smallBts, smallBts.Length);
		timerShot = 5;
		while (!System.IO.File.Exists(smallPath.Replace("file://", string.Empty)) && timerShot > 0)
		{
			yield return new WaitForSeconds(0.1f);
            timerShot -= Time.deltaTime;
		}
		smallBts = null;
		UnityEngine.Object.Destroy(smallImage);
		GlobalObject.cameraRoam.GetComponent<Camera>().enabled = true;
		ShareMethods.shareMethods.AddLogStrMessage("CutImage begin 22222");
		yield return cutImage;
		// The full texture is destroyed only after both PNGs have been encoded and written.
		UnityEngine.Object.Destroy(cutImage);
        cutImage = null;
		
		recoverWallNume(); 
			
		//保存截屏地址到ShareMethods
		if (ShareMethods.currentProgramData.DetailedList == null)
		{
			ShareMethods.currentProgramData.DetailedList = new DetailedList();
		}
		ShareMethods.currentProgramData.DetailedList.MainImage = url;
		ShareMethods.currentProgramData.DetailedList.MainImageName = guid; 
        ShareMethods.shareMethods.AddLogStrMessage("CutImage end");
		if (is3D)
		{
			GlobalObject.camera3D.gameObject.SetActive(true);
			GlobalObject.camera2D.targetTexture = GlobalObject.newRenderTexture2D;
			GlobalObject.camera2D.GetComponent<Camera>().enabled = false;
			GlobalObject.cameraRoam.SetActive(true);
			GlobalObject.camera2D.gameObject.SetActive(true);
		}
		
    }
	//给墙上显示数字编号并隐藏房间里的产品 装修清单截图的时候应用
	public void setWallNume()
	{
		// Covers every room in RoomList without a deletion filter. Walls are numbered from 0 in
		// WallGUIDList order, and walls without data or a scene object consume no number. A wall
		// object lacking a 'Sprite_B' child throws.
		foreach (RoomDto room in currentProgramData.RoomList)
		{

			int wallLableNum = 0;
			foreach (string wallGUID in room.WallGUIDList)
			{
				RoomWallDto wall = GetWallDataByGUID(wallGUID);
				if (wall != null)
				{
					GameObject go = GetWallGObj(wall);
					if (go != null)
					{
                        GameObject bLabel = go.transform.Find("Sprite_B").gameObject;

                        UILabel label = bLabel.GetComponentInChildren<UILabel>();
                        // The label is scaled up 2× so the numbers stand out in the screenshot.
                        label.transform.localScale = new Vector3(2, 2, 2);
						label.text = wallLableNum.ToString();
						wallLableNum += 1;
					}
				}
			}
			//房间里所有产品不显示
			if (room.RoomProductDtoGUIDList != null && room.RoomProductDtoGUIDList.Count > 0)
			{
				// Every listed product object in the room is deactivated. GUIDs with no scene
				// object are skipped.
				foreach (string proGUID in room.RoomProductDtoGUIDList)
				{
					GameObject go = GetProductGObj(proGUID);
					if (go !=null)
					{
						go.SetActive(false);
					}	
				}
			}
		}		
	}
}
