/*
 * Builds the product list of one room for the print and shopping outputs: placed furniture with
 * their floor and liangZhu textures, doors, windows and holes, wallpaper, bands, skirting and top
 * lines on the wall faces that belong to the room, sub-textures, bodaxian, floor and ceiling, with
 * repeats of a product merged onto its existing line. Product data is fetched in batches: price
 * IDs, then floor and liangZhu product IDs, then every wall and bodaxian ID. Each batch is
 * gathered in a pass of its own, and that pass must run before the pass that reads the result.
 * Area-based lines add up area across walls and items, and a final step turns that area into
 * package counts before one last batched lookup refreshes the display fields. The
 * alreadydetectionwall field, which the request methods also use, is cleared at the start and
 * records the walls already handled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public partial class CHouse3D : MonoBehaviour
{
	/// <summary>
	/// 获取产品和文本
	/// </summary>
	/// <param name="_room">单个房间</param>
	public void GetProductAndWuCaiList(RoomDto _room, out List<ProductDtos> pros)
	{
		// pros is always assigned, so a null room returns an empty list.
		pros = new List<ProductDtos>();
		if (_room != null)
		{
			// alreadydetectionwall is read and extended by the wall pass below. Clearing it here
			// means each room call deducts openings and counts doors and windows afresh, even for
			// a wall that a room handled earlier shares with this one.
			alreadydetectionwall = string.Empty;
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList begin", false);

			///获取产品的实际样式
			List<string> productsPriceIDs = new List<string>();
			// First pass: gather distinct price IDs so that current prices come back in one
			// batched call rather than one call per item.
			foreach (string str in _room.RoomProductDtoGUIDList)
			{
				// The same lookup by GUID is repeated in all three product passes, each with the
				// same skip rule. That way the price IDs and special IDs gathered in the first two
				// passes match exactly the items the main pass lists.
				RoomProductDto roomProdDto = ShareMethods.GetProductDataByGUID(str);
				if (roomProdDto == null || roomProdDto.DeleteStatus == 1 || roomProdDto.productID == null)
				{
					continue;
				}

				// A null productPriceID is added once like any other value, and string.Join writes
				// it as an empty entry in the batch string.
				if (!productsPriceIDs.Contains(roomProdDto.productPriceID))
				{
					productsPriceIDs.Add(roomProdDto.productPriceID);
				}
			}
			// prices stays empty when no item has a price ID, and the main pass then keeps each
			// item's stored price.
			Dictionary<int, float> prices = new Dictionary<int, float>();
			if (productsPriceIDs != null && productsPriceIDs.Count > 0)
			{
				// Keys of prices are numeric price IDs. The main pass matches them by int.Parse of
				// each item's productPriceID.
				CSencesController.Instance.fnGetProductPricesByPriceIDs(string.Join(",", productsPriceIDs.ToArray()), out prices);
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList fnGetProductPricesByPriceIDs end", false);


			// This dictionary is replaced by the out parameter of the batch lookup below. Only
			// what that call returns is read by the floor and liangZhu branches of the main pass.
			Dictionary<int, Products> projectProducts = new Dictionary<int, Products>();

			///计算地板和厚板的当前商品ID
			List<string> sepcProsIDs = new List<string>();
			// Second pass: gather the product IDs of floor-style and liangZhu textures, again
			// distinct, so their product data comes back in one call before the main pass uses it.
			foreach (string str in _room.RoomProductDtoGUIDList)
			{
				RoomProductDto roomProdDto = ShareMethods.GetProductDataByGUID(str);
				if (roomProdDto == null || roomProdDto.DeleteStatus == 1 || roomProdDto.productID == null)
				{
					continue;
				}

				// This test and the liangZhu one below use the same conditions as the main pass.
				// As a result, every special ID that pass looks up in projectProducts has already
				// been requested here.
				if (roomProdDto.categoryID == 10130 && roomProdDto.ProductFloor.ProductID != null &&
				roomProdDto.ProductFloor.ProductID != "0" && roomProdDto.ProductFloor.ProductID.Length > 0 &&
				!sepcProsIDs.Contains(roomProdDto.ProductFloor.ProductID))
				{
					sepcProsIDs.Add(roomProdDto.ProductFloor.ProductID);
				}

				if (roomProdDto.liangZhuTexProID != null && roomProdDto.liangZhuTexProID != "0" &&
				roomProdDto.liangZhuTexProID.Length > 0 && !sepcProsIDs.Contains(roomProdDto.liangZhuTexProID))
				{
					sepcProsIDs.Add(roomProdDto.liangZhuTexProID);
				}
			}

			///获取地板和厚板的最新属性
			CSencesController.Instance.GetProductInfoByProducts(string.Join(",", sepcProsIDs.ToArray()), out projectProducts);


			///计算产品
			foreach (string str in _room.RoomProductDtoGUIDList)
			{
				RoomProductDto roomProdDto = ShareMethods.GetProductDataByGUID(str);
				// An item that is deleted or has no productID is left out entirely, and so is any
				// floor or liangZhu texture it carries.
				if (roomProdDto == null || roomProdDto.DeleteStatus == 1 || roomProdDto.productID == null)
				{
					continue;
				}

				// A true result leads to a new line in pros, a false one to an update of the line
				// already there. The same pattern is used for every later category, so one product
				// ID shared by several sources ends up as a single merged line.
				if (ProductsListContainsIsHave(pros, roomProdDto.productID, roomProdDto.productPriceID, false) == true)
				{
					// A new furniture line starts with one unit, and its amount equals its price.
					// isWucai 0 sets it apart from the texture and finish lines, which use 1.
					ProductDtos productsData = new ProductDtos();
					productsData.RoomGUID = _room.gUID;
					// int.Parse throws on a productID that is set but not numeric. Null was
					// already excluded above.
					productsData.productID = int.Parse(roomProdDto.productID);
					productsData.price = roomProdDto.price;
					productsData.count = 1;
					productsData.productPriceID = roomProdDto.productPriceID;
					productsData.amount = roomProdDto.price;
					productsData.isWucai = 0;
					// The price fetched for the current productPriceID overrides the price stored
					// on the placed item. int.Parse throws if productPriceID is set but not
					// numeric.
					if (roomProdDto.productPriceID != null && prices.ContainsKey(int.Parse(roomProdDto.productPriceID)))
					{
						productsData.price = prices[int.Parse(roomProdDto.productPriceID)];
						productsData.amount = productsData.price;
					}
					// Lines are appended in visiting order: furniture, with floor and liangZhu
					// texture lines in between as they come up, then openings and wall finishes,
					// sub-textures, bodaxian, floor and ceiling.
					pros.Add(productsData);
				}
				else
				{
					// A repeat of a furniture item adds one unit at the price already fixed on
					// that line, so count and amount stay consistent.
					ProductDtos productsData = GetProductsData(pros, roomProdDto.productID, false, roomProdDto.productPriceID);
					productsData.count++;
					productsData.amount += productsData.price;
				}


				///地板saber和地板的面积的处理
				if (roomProdDto.categoryID == 10130 && roomProdDto.ProductFloor.ProductID != null &&
					roomProdDto.ProductFloor.ProductID != "0" && roomProdDto.ProductFloor.ProductID.Length > 0)
				{
					// realSize is read as length_width_height. Only length (index 0) and height
					// (index 2) feed this area; a string without exactly three parts, or with
					// either number unparsable, leaves the area at 0, but the line is still added
					// or kept.
					string[] floorSizeLengWidHeiArr = roomProdDto.realSize.Split(new char[] { '_' });
					float floorSizeLeng = 0;
					float floorSizeHeight = 0;
					float jiaoxianArea = 0;
					if (floorSizeLengWidHeiArr.Length == 3 &&
						float.TryParse(floorSizeLengWidHeiArr[0], out floorSizeLeng) &&
						float.TryParse(floorSizeLengWidHeiArr[2], out floorSizeHeight))
					{
						// Example: realSize 1200_80_2400 gives 1200 × 2400 = 2,880,000. The middle
						// part only counts toward the three-part check and is never parsed.
						jiaoxianArea = floorSizeLeng * floorSizeHeight;
					}

					// A floor product that is not yet listed gets a line only if the batch lookup
					// returned it. Otherwise this item adds nothing for its floor texture.
					if (ProductsListContainsIsHave(pros, roomProdDto.ProductFloor.ProductID, null, false) == true)
					{
						int tempSuanID = 0;
						if (int.TryParse(roomProdDto.ProductFloor.ProductID, out tempSuanID) && projectProducts.ContainsKey(tempSuanID))
						{
							Products pro = projectProducts[tempSuanID];
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(roomProdDto.ProductFloor.ProductID);
							productsData.wallpaintRGB = string.Empty;
							productsData.area = 0;
							productsData.area = jiaoxianArea;
							// Price and price ID come from the product's defaults, not from the
							// placed item. Count starts at 1, and the area-to-count step at the
							// end replaces it using AreaSizeSquareMeters.
							productsData.price = pro.DefaultFinallyPrice;
							productsData.productPriceID = pro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = pro.CanSell;
							productsData.imagepath = pro.SmallImageURL;
							productsData.name = pro.Name;
							// isWucai 1 marks texture and finish lines. Furniture lines and door,
							// window and hole lines set 0.
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = pro.DefaultFinallyPrice;
							productsData.AreaSizeSquareMeters = pro.AreaSizeSquareMeters;
							pros.Add(productsData);
						}
					}
					else
					{
						// A floor product already listed only gains area here and its count is
						// untouched. Two items sharing a floor texture are therefore priced on
						// their summed area: 2,880,000 + 1,200,000 = 4,080,000, which is 4.08 m²,
						// and with 1 m² packages that rounds up to 5.
						ProductDtos productsData = GetProductsData(pros, roomProdDto.ProductFloor.ProductID, false);
						productsData.area += jiaoxianArea;
					}
				}


				///厚板saber和厚板实际的面积处理
				if (roomProdDto.liangZhuTexProID != null && roomProdDto.liangZhuTexProID != "0" && roomProdDto.liangZhuTexProID.Length > 0)
				{
					string[] liangzhuSizeLengWidHeiArr = roomProdDto.realSize.Split(new char[] { '_' });
					float liangZhuSizeLeng = 0;
					float liangZhuSizeWei = 0;
					float liangZhuSizeHei = 0;
					float jiaoxianArea = 0;
					if (liangzhuSizeLengWidHeiArr.Length == 3 &&
						float.TryParse(liangzhuSizeLengWidHeiArr[0], out liangZhuSizeLeng) &&
						float.TryParse(liangzhuSizeLengWidHeiArr[1], out liangZhuSizeWei) &&
						float.TryParse(liangzhuSizeLengWidHeiArr[2], out liangZhuSizeHei))
					{
						// Full surface of a box: 2·(L·W + L·H + W·H). For 100_200_300 that is
						// 2·(20000 + 30000 + 60000) = 220000, in the same units as realSize.
						jiaoxianArea = ((liangZhuSizeLeng * liangZhuSizeWei) + (liangZhuSizeLeng * liangZhuSizeHei) + (liangZhuSizeWei * liangZhuSizeHei)) * 2;
					}

					// The liangZhu texture follows the same rules as the floor texture above. A
					// new line needs the product in projectProducts, and a repeat only adds its
					// surface area.
					if (ProductsListContainsIsHave(pros, roomProdDto.liangZhuTexProID, null, false) == true)
					{
						int tempSuanID = 0;
						if (int.TryParse(roomProdDto.liangZhuTexProID, out tempSuanID) && projectProducts.ContainsKey(tempSuanID))
						{
							Products pro = projectProducts[tempSuanID];
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(roomProdDto.liangZhuTexProID);
							productsData.wallpaintRGB = string.Empty;
							productsData.area = 0;
							productsData.area = jiaoxianArea;
							productsData.price = pro.DefaultFinallyPrice;
							productsData.productPriceID = pro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = pro.CanSell;
							productsData.imagepath = pro.SmallImageURL;
							productsData.name = pro.Name;
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = pro.DefaultFinallyPrice;
							productsData.AreaSizeSquareMeters = pro.AreaSizeSquareMeters;
							pros.Add(productsData);
						}
					}
					else
					{
						ProductDtos productsData = GetProductsData(pros, roomProdDto.liangZhuTexProID, false);
						productsData.area += jiaoxianArea;
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList product end", false);


			///计算墙壁的
			List<string> textureIDs = new List<string>();
			// Third gathering pass. It collects every product ID that the wall, opening, band and
			// bodaxian sections may read from textureProducts, so one batched lookup serves all of
			// them.
			foreach (string gui in _room.WallGUIDList)
			{
				RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(gui);
				if (wallDto == null || wallDto.DeleteStatus == 1)
				{
					continue;
				}

				if (wallDto.WallDoorList != null && wallDto.WallDoorList.Count > 0)
				{
					foreach (RoomWallDoorDto doorWallDto in wallDto.WallDoorList)
					{
						// isGaiaDefault openings are not listed as products. Their area is still
						// taken off the wall further down.
						if (doorWallDto == null || doorWallDto.DeleteStatus == 1 || doorWallDto.isGaiaDefault)
						{
							continue;
						}

						// Doors, windows and holes all carry their product in doorProductID, and
						// each ID is added once.
						if (!textureIDs.Contains(doorWallDto.doorProductID))
						{
							textureIDs.Add(doorWallDto.doorProductID);
						}
					}
				}

				if (wallDto.WallWindowList != null && wallDto.WallWindowList.Count > 0)
				{
					foreach (RoomWallWindowDto windowDto in wallDto.WallWindowList)
					{
						if (windowDto == null || windowDto.DeleteStatus == 1 || windowDto.isGaiaDefault)
						{
							continue;
						}

						if (!textureIDs.Contains(windowDto.doorProductID))
						{
							textureIDs.Add(windowDto.doorProductID);
						}
					}
				}

				if (wallDto.WallHoleList != null && wallDto.WallHoleList.Count > 0)
				{
					foreach (RoomWallHoleDto windowDto in wallDto.WallHoleList)
					{
						if (windowDto == null || windowDto.DeleteStatus == 1 || windowDto.isGaiaDefault)
						{
							continue;
						}

						if (!textureIDs.Contains(windowDto.doorProductID))
						{
							textureIDs.Add(windowDto.doorProductID);
						}
					}
				}

				RoomDto AwallRoom = null;
				RoomDto BwallRoom = null;
				// Get2DWallMeshInRoom gives the room on each side of the wall. A side's IDs are
				// gathered only when that side's room is this one.
				ShareMethods.Get2DWallMeshInRoom(wallDto, out AwallRoom, out BwallRoom);

				// The gUID length test rejects a side whose room has an empty or very short gUID
				// before the comparison is made.
				if (AwallRoom != null && AwallRoom.gUID.Length > 5 && AwallRoom.gUID == _room.gUID)
				{
					//墙纸
					if (wallDto.WallmeshATextureID != null && wallDto.WallmeshATextureID.Length > 0 && wallDto.WallmeshATextureID != "0")
					{
						if (!textureIDs.Contains(wallDto.WallmeshATextureID))
						{
							textureIDs.Add(wallDto.WallmeshATextureID);
						}
					}
					//提脚线
					if (wallDto.WallMeshATiJiaoXianID != null && wallDto.WallMeshATiJiaoXianID.Length > 0 && int.Parse(wallDto.WallMeshATiJiaoXianID) != 0)
					{
						if (!textureIDs.Contains(wallDto.WallMeshATiJiaoXianID))
						{
							textureIDs.Add(wallDto.WallMeshATiJiaoXianID);
						}
					}
					//顶线
					if (wallDto.WallMeshADingXianID != null && wallDto.WallMeshADingXianID.Length > 0 && int.Parse(wallDto.WallMeshADingXianID) != 0)
					{
						if (!textureIDs.Contains(wallDto.WallMeshADingXianID))
						{
							textureIDs.Add(wallDto.WallMeshADingXianID);
						}
					}
					//腰线
					if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
					{
						// Band trims and band wall textures are gathered here without checking
						// DeleteStatus or the band's mesh side, so the lookup can cover more IDs
						// than the wall pass later reads.
						foreach (YaoXianDto ydto in wallDto.YaoXianList)
						{
							if (ydto == null)
							{
								continue;
							}
							if (ydto.YaoXianTex != null && string.IsNullOrEmpty(ydto.YaoXianTex.ProductID) == false)
							{
								if (!textureIDs.Contains(ydto.YaoXianTex.ProductID))
								{
									textureIDs.Add(ydto.YaoXianTex.ProductID);
								}
							}

							if (ydto.WallTex != null && string.IsNullOrEmpty(ydto.WallTex.ProductID) == false)
							{
								if (!textureIDs.Contains(ydto.WallTex.ProductID))
								{
									textureIDs.Add(ydto.WallTex.ProductID);
								}
							}
						}
					}
				}

				// The B side mirrors the A side. When both faces belong to this room, both sets of
				// IDs are gathered.
				if (BwallRoom != null && BwallRoom.gUID.Length > 5 && BwallRoom.gUID == _room.gUID)
				{
					//墙纸
					if (wallDto.WallmeshBTextureID != null && wallDto.WallmeshBTextureID.Length > 0 && wallDto.WallmeshBTextureID != "0" &&
						ProductsListContainsIsHave(pros, wallDto.WallmeshBTextureID, null, false))
					{
						if (!textureIDs.Contains(wallDto.WallmeshBTextureID))
						{
							textureIDs.Add(wallDto.WallmeshBTextureID);
						}
					}
					//提脚线
					if (wallDto.WallMeshBTiJiaoXianID != null && wallDto.WallMeshBTiJiaoXianID.Length > 0 && int.Parse(wallDto.WallMeshBTiJiaoXianID) != 0)
					{
						if (!textureIDs.Contains(wallDto.WallMeshBTiJiaoXianID))
						{
							textureIDs.Add(wallDto.WallMeshBTiJiaoXianID);
						}
					}
					//顶线
					if (wallDto.WallMeshBDingXianID != null && wallDto.WallMeshBDingXianID.Length > 0 && int.Parse(wallDto.WallMeshBDingXianID) != 0)
					{
						if (!textureIDs.Contains(wallDto.WallMeshBDingXianID))
						{
							textureIDs.Add(wallDto.WallMeshBDingXianID);
						}
					}
					//腰线
					if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
					{
						foreach (YaoXianDto ydto in wallDto.YaoXianList)
						{
							if (ydto == null)
							{
								continue;
							}
							if (ydto.YaoXianTex != null && string.IsNullOrEmpty(ydto.YaoXianTex.ProductID) == false)
							{
								if (!textureIDs.Contains(ydto.YaoXianTex.ProductID))
								{
									textureIDs.Add(ydto.YaoXianTex.ProductID);
								}
							}

							if (ydto.WallTex != null && string.IsNullOrEmpty(ydto.WallTex.ProductID) == false)
							{
								if (!textureIDs.Contains(ydto.WallTex.ProductID))
								{
									textureIDs.Add(ydto.WallTex.ProductID);
								}
							}
						}
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList room wall id end", false);


			///计算波打线的
			if (_room.BoDaXianList != null && _room.BoDaXianList.Count > 0)
			{
				// Both the bodaxian strip texture and its floor texture are gathered. Deleted
				// entries are skipped here and again in the listing pass.
				foreach (BoDaXianDto boDto in _room.BoDaXianList)
				{
					if (boDto == null || boDto.DeleteStatus == 1)
					{
						continue;
					}

					if (boDto.BoDaXianTex.ProductID != null && boDto.BoDaXianTex.ProductID.Length > 0)
					{
						if (!textureIDs.Contains(boDto.BoDaXianTex.ProductID))
						{
							textureIDs.Add(boDto.BoDaXianTex.ProductID);
						}
					}

					if (boDto.FloorTex.ProductID != null && boDto.FloorTex.ProductID.Length > 0)
					{
						if (!textureIDs.Contains(boDto.FloorTex.ProductID))
						{
							textureIDs.Add(boDto.FloorTex.ProductID);
						}
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList bodaxian id end", false);


			// When nothing was gathered, the dictionary stays empty. Every section that reads it
			// then either skips the item or falls back to a zero price.
			Dictionary<int, Products> textureProducts = new Dictionary<int, Products>();
			if (textureIDs != null && textureIDs.Count > 0)
			{
				CSencesController.Instance.GetProductInfoByProducts(string.Join(",", textureIDs.ToArray()), out textureProducts);
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList GetProductInfoByProducts", false);


			///数据处理
			foreach (string gui in _room.WallGUIDList)
			{
				// The wall pass walks the same WallGUIDList again, now with textureProducts
				// filled, to compute face areas and write lines.
				RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(gui);
				if (wallDto == null || wallDto.DeleteStatus == 1)
				{
					continue;
				}

				RoomDto AwallRoom = null;
				RoomDto BwallRoom = null;
				ShareMethods.Get2DWallMeshInRoom(wallDto, out AwallRoom, out BwallRoom);

				bool isAwmeshInroom = false;
				bool isBwmeshInroom = false;
				// A wall can face this room on its A side, its B side, or both. Only the matching
				// side's wallpaper, bands and trims are counted.
				if (AwallRoom != null && AwallRoom.gUID.Length > 5 && AwallRoom.gUID == _room.gUID)
				{
					isAwmeshInroom = true;
				}
				if (BwallRoom != null && BwallRoom.gUID.Length > 5 && BwallRoom.gUID == _room.gUID)
				{
					isBwmeshInroom = true;
				}

				///获取当前腰线的最低的一高度。
				///因为如果墙上有腰线的话，墙纸的面积就会减小。
				float yaoxiFloorMin = 0;
				// yaoxianFGUIDMin and yaoxianFGUIDMax record which bands hold the two heights, so
				// that the listing can give each band's wall texture the matching area.
				float yaoxiFloorMax = 0;
				// yaoxiFirst records that a lowest band has been taken. The first band found seeds
				// yaoxiFloorMin, and later bands fill yaoxiFloorMax.
				bool yaoxiFirst = false;
				string yaoxianFGUIDMax = string.Empty;
				string yaoxianFGUIDMin = string.Empty;
				// When both faces belong to this room, only this A branch runs. The heights of the
				// A-side bands are then also used for the B-face areas below.
				if (isAwmeshInroom)
				{
					if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
					{
						foreach (YaoXianDto yaoXianDto in wallDto.YaoXianList)
						{
							if (yaoXianDto == null || yaoXianDto.DeleteStatus == 1)
							{
								continue;
							}

							// Bands whose mesh name contains "b" belong to the other side and are
							// skipped here. The B branch below skips names containing "a".
							if (yaoXianDto.WallMeshName.ToLower().Contains("b"))
							{
								continue;
							}

							if (!yaoxiFirst)
							{
								yaoxiFloorMin = (float)yaoXianDto.MarginFloor;
								yaoxianFGUIDMin = yaoXianDto.GUID;
								yaoxiFirst = true;
							}
							else
							{
								// A band lower than the current minimum pushes the old minimum
								// into the max slot, and any other band becomes the max. Bands at
								// 2000 then 900, or at 900 then 2000, both end with min 900 and
								// max 2000. With three or more bands, the max slot holds whichever
								// band was placed there last.
								if (yaoxiFloorMin > yaoXianDto.MarginFloor)
								{
									yaoxiFloorMax = yaoxiFloorMin;
									yaoxiFloorMin = (float)yaoXianDto.MarginFloor;
									yaoxianFGUIDMax = yaoxianFGUIDMin;
									yaoxianFGUIDMin = yaoXianDto.GUID;
								}
								else
								{
									yaoxiFloorMax = (float)yaoXianDto.MarginFloor;
									yaoxianFGUIDMax = yaoXianDto.GUID;
								}
							}
						}
					}
				}
				else if (isBwmeshInroom)
				{
					// The B branch keeps the same rules but skips bands whose mesh name contains
					// "a".
					if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
					{
						foreach (YaoXianDto yaoXianDto in wallDto.YaoXianList)
						{
							if (yaoXianDto == null || yaoXianDto.DeleteStatus == 1)
							{
								continue;
							}

							if (yaoXianDto.WallMeshName.ToLower().Contains("a"))
							{
								continue;
							}

							if (!yaoxiFirst)
							{
								yaoxiFloorMin = (float)yaoXianDto.MarginFloor;
								yaoxianFGUIDMin = yaoXianDto.GUID;
								yaoxiFirst = true;
							}
							else
							{
								if (yaoxiFloorMin > yaoXianDto.MarginFloor)
								{
									yaoxiFloorMax = yaoxiFloorMin;
									yaoxiFloorMin = (float)yaoXianDto.MarginFloor;
									yaoxianFGUIDMax = yaoxianFGUIDMin;
									yaoxianFGUIDMin = yaoXianDto.GUID;
								}
								else
								{
									yaoxiFloorMax = (float)yaoXianDto.MarginFloor;
									yaoxianFGUIDMax = yaoXianDto.GUID;
								}
							}
						}
					}
				}

				///墙面的面积
				RoomPointDto beginPoin;
				RoomPointDto endPoin;
				// The wall's length comes from the begin and end points returned by
				// GetWallBeginAndEndPoint, so it is the same for both faces.
				ShareMethods.GetWallBeginAndEndPoint(wallDto, out beginPoin, out endPoin);
				Vector2 ppe1 = new Vector2((float)beginPoin.x, (float)beginPoin.y);
				Vector2 ppe2 = new Vector2((float)endPoin.x, (float)endPoin.y);
				// Wall length comes from the 2D endpoints scaled by Scale. Height is the room
				// height times exceptNum and Scale, which gives it the same units as the lengths.
				float wallWidthLeng = Vector2.Distance(ppe1, ppe2) * (float)ShareMethods.currentProgramData.Scale;
				float wallHeight = (float)(ShareMethods.returnRoomHeight(_room) * ShareMethods.exceptNum * ShareMethods.currentProgramData.Scale);
				// widWallArea starts as the full face, length times height, before the openings
				// and band areas come off it.
				double widWallArea = wallWidthLeng * wallHeight;

				double yaoXianArea = 0;
				double yaoxiAreaMax = 0;
				//如果有2个腰线，那么重叠的面积就要加上。
				if (yaoxiFloorMax > 0)
				{
					// Example with two bands: on a 4000 by 2800 wall with bands at 900 and 2000,
					// yaoxiAreaMax = 4000 × 800 = 3,200,000, and yaoXianArea = 4000 × 1900 −
					// 3,200,000 = 4,400,000, which is the strip between the two bands.
					yaoxiAreaMax = wallWidthLeng * (wallHeight - yaoxiFloorMax);
					yaoXianArea = wallWidthLeng * (wallHeight - yaoxiFloorMin) - yaoxiAreaMax;
				}
				else if (yaoxiFloorMin > 0)
				{
					// With one band, everything above it counts as band area. A single band with
					// MarginFloor 0 leaves both band areas at 0, so the whole face stays with the
					// wallpaper.
					yaoXianArea = wallWidthLeng * (wallHeight - yaoxiFloorMin);
				}


				///除去门和窗的面积，剩下的墙纸面积
				double windowDoorArea = 0;
				// windowDoorYaoxiArea and windowDoorYaoxiBigArea collect the parts of openings
				// that lie between the bands and above the upper band. Those parts come off the
				// band areas instead of the wallpaper.
				double windowDoorYaoxiArea = 0;
				double windowDoorYaoxiBigArea = 0;
				// alreadydetectionwall is cleared at the start and gains "_" + gUID after each
				// wall. A wall seen again skips the opening deductions and door or window
				// counting. The test is a substring match on that joined string.
				if (!alreadydetectionwall.Contains(wallDto.gUID))
				{
					// Each opening's realSize is split into length, width and height. Length and
					// height give its face, which is then divided by height into the part above
					// the upper band, the part between the bands, and the part below the lowest
					// band.
					if (wallDto.WallDoorList != null && wallDto.WallDoorList.Count > 0)
					{
						foreach (RoomWallDoorDto dto in wallDto.WallDoorList)
						{
							if (dto == null || dto.DeleteStatus == 1)
							{
								continue;
							}
							string[] realSize = dto.realSize.Split(new char[] { '_' });
							float realSizeLeng = 0;
							float realSizeHeight = 0;
							if (realSize.Length == 3 &&
								float.TryParse(realSize[0], out realSizeLeng) &&
								float.TryParse(realSize[2], out realSizeHeight))
							{
								// Example: a door 900 long and 2100 high at marginFloor 0, with
								// bands at 900 and 2000. tempBigH is 100, so 90,000 comes off the
								// upper band. tempXiaoH is 2100 − 900 − 100 = 1100, so 990,000
								// comes off the lower band. itemSq is 900, so 810,000 comes off
								// the wallpaper, 1,890,000 in all.
								float tempBigH = 0;
								float tempXiaoH = 0;
								float itemSq = 0;
								//超过2个腰线的时候，相当于最高的那个腰线的上面，需要计算上2块

								if (yaoxiFloorMax > 0 && dto.marginFloor + realSizeHeight > yaoxiFloorMax)
								{
									// tempBigH is later subtracted from the middle part as well,
									// so no height of the opening is deducted twice.
									tempBigH = (float)dto.marginFloor + realSizeHeight - yaoxiFloorMax;
									if (tempBigH > 0)
									{
										windowDoorYaoxiBigArea += realSizeLeng * tempBigH;
									}
									else
									{
										tempBigH = 0;
									}
								}

								if (yaoxiFloorMin > 0 && dto.marginFloor + realSizeHeight > yaoxiFloorMin)
								{
									tempXiaoH = (float)dto.marginFloor + realSizeHeight - yaoxiFloorMin - tempBigH;
									if (tempXiaoH > 0)
									{
										windowDoorYaoxiArea += realSizeLeng * tempXiaoH;
									}
									else
									{
										tempXiaoH = 0;
									}
								}

								// Only the portion below the lowest band comes off the plain
								// wallpaper area. The other portions come off the band areas.
								itemSq = realSizeHeight - tempXiaoH - tempBigH;
								windowDoorArea += realSizeLeng * itemSq;
							}

							// Opening area is deducted whether or not the opening is default. Only
							// non-default ones become product lines.
							if (!dto.isGaiaDefault)
							{
								// A non-default door that is already listed gains one unit at that
								// line's fixed price. A new one takes the product's default price
								// when textureProducts has it.
								if (ProductsListContainsIsHave(pros, dto.doorProductID, null, false) == true)
								{
									ProductDtos tempProductsData = new ProductDtos();
									tempProductsData.RoomGUID = _room.gUID;
									tempProductsData.productID = int.Parse(dto.doorProductID);
									tempProductsData.price = 0;
									tempProductsData.count = 1;
									// Price defaults to 0 and productPriceID to "0" when the
									// product is not in textureProducts.
									tempProductsData.productPriceID = "0";
									tempProductsData.amount = 0;
									tempProductsData.isWucai = 0;
									if (textureProducts.ContainsKey(tempProductsData.productID))
									{
										Products pro = textureProducts[tempProductsData.productID];
										tempProductsData.price = pro.DefaultFinallyPrice;
										tempProductsData.productPriceID = pro.DefaultPriceID + string.Empty;
										tempProductsData.amount = pro.DefaultFinallyPrice;
									}
									pros.Add(tempProductsData);
								}
								else
								{
									ProductDtos productsData = GetProductsData(pros, dto.doorProductID, false);
									productsData.count += 1;
									productsData.amount += productsData.price;
								}
							}
						}
					}

					// Windows follow the same height split and the same listing rules as doors.
					if (wallDto.WallWindowList != null && wallDto.WallWindowList.Count > 0)
					{
						foreach (RoomWallWindowDto dto in wallDto.WallWindowList)
						{
							if (dto == null || dto.DeleteStatus == 1)
							{
								continue;
							}
							string[] realSize = dto.realSize.Split(new char[] { '_' });
							float realSizeLeng = 0;
							float realSizeHeight = 0;
							if (realSize.Length == 3 &&
								float.TryParse(realSize[0], out realSizeLeng) &&
								float.TryParse(realSize[2], out realSizeHeight))
							{
								//如果窗户超过腰线，则扣掉这一块
								float tempBigH = 0;
								float tempXiaoH = 0;
								float itemSq = 0;
								if (yaoxiFloorMax > 0 && dto.marginFloor + realSizeHeight > yaoxiFloorMax)
								{
									tempBigH = (float)dto.marginFloor + realSizeHeight - yaoxiFloorMax;
									if (tempBigH > 0)
									{
										windowDoorYaoxiBigArea += realSizeLeng * tempBigH;
									}
									else
									{
										tempBigH = 0;
									}
								}

								if (yaoxiFloorMin > 0 && dto.marginFloor + realSizeHeight > yaoxiFloorMin)
								{
									tempXiaoH = (float)dto.marginFloor + realSizeHeight - yaoxiFloorMin - tempBigH;
									if (tempXiaoH > 0)
									{
										windowDoorYaoxiArea += realSizeLeng * tempXiaoH;
									}
									else
									{
										tempXiaoH = 0;
									}
								}

								itemSq = realSizeHeight - tempXiaoH - tempBigH;
								windowDoorArea += realSizeLeng * itemSq;
							}

							if (!dto.isGaiaDefault)
							{
								if (ProductsListContainsIsHave(pros, dto.doorProductID, null, false) == true)
								{
									ProductDtos tempProductsData = new ProductDtos();
									tempProductsData.RoomGUID = _room.gUID;
									tempProductsData.productID = int.Parse(dto.doorProductID);
									tempProductsData.price = 0;
									tempProductsData.count = 1;
									tempProductsData.productPriceID = "0";
									tempProductsData.amount = 0;
									tempProductsData.isWucai = 0;
									if (textureProducts.ContainsKey(tempProductsData.productID))
									{
										Products pro = textureProducts[tempProductsData.productID];
										tempProductsData.price = pro.DefaultFinallyPrice;
										tempProductsData.productPriceID = pro.DefaultPriceID + string.Empty;
										tempProductsData.amount = pro.DefaultFinallyPrice;
									}
									pros.Add(tempProductsData);
								}
								else
								{
									ProductDtos productsData = GetProductsData(pros, dto.doorProductID, false);
									productsData.count += 1;
									productsData.amount += productsData.price;
								}
							}
						}
					}

					// Holes follow the same rules again. A non-default hole is listed by its
					// doorProductID, just like a door or window.
					if (wallDto.WallHoleList != null && wallDto.WallHoleList.Count > 0)
					{
						foreach (RoomWallHoleDto dto in wallDto.WallHoleList)
						{
							if (dto == null || dto.DeleteStatus == 1)
							{
								continue;
							}
							string[] realSize = dto.realSize.Split(new char[] { '_' });
							float realSizeLeng = 0;
							float realSizeHeight = 0;
							if (realSize.Length == 3 &&
								float.TryParse(realSize[0], out realSizeLeng) &&
								float.TryParse(realSize[2], out realSizeHeight))
							{
								//如果挖洞超过腰线，则扣掉这一块
								float tempBigH = 0;
								float tempXiaoH = 0;
								float itemSq = 0;
								if (yaoxiFloorMax > 0 && dto.marginFloor + realSizeHeight > yaoxiFloorMax)
								{
									tempBigH = (float)dto.marginFloor + realSizeHeight - yaoxiFloorMax;
									if (tempBigH > 0)
									{
										windowDoorYaoxiBigArea += realSizeLeng * tempBigH;
									}
									else
									{
										tempBigH = 0;
									}
								}

								if (yaoxiFloorMin > 0 && dto.marginFloor + realSizeHeight > yaoxiFloorMin)
								{
									tempXiaoH = (float)dto.marginFloor + realSizeHeight - yaoxiFloorMin - tempBigH;
									if (tempXiaoH > 0)
									{
										windowDoorYaoxiArea += realSizeLeng * tempXiaoH;
									}
									else
									{
										tempXiaoH = 0;
									}
								}

								itemSq = realSizeHeight - tempXiaoH - tempBigH;
								windowDoorArea += realSizeLeng * itemSq;
							}

							if (!dto.isGaiaDefault)
							{
								if (ProductsListContainsIsHave(pros, dto.doorProductID, null, false) == true)
								{
									ProductDtos tempProductsData = new ProductDtos();
									tempProductsData.RoomGUID = _room.gUID;
									tempProductsData.productID = int.Parse(dto.doorProductID);
									tempProductsData.price = 0;
									tempProductsData.count = 1;
									tempProductsData.productPriceID = "0";
									tempProductsData.amount = 0;
									tempProductsData.isWucai = 0;
									if (textureProducts.ContainsKey(tempProductsData.productID))
									{
										Products pro = textureProducts[tempProductsData.productID];
										tempProductsData.price = pro.DefaultFinallyPrice;
										tempProductsData.productPriceID = pro.DefaultPriceID + string.Empty;
										tempProductsData.amount = pro.DefaultFinallyPrice;
									}
									pros.Add(tempProductsData);
								}
								else
								{
									ProductDtos productsData = GetProductsData(pros, dto.doorProductID, false);
									productsData.count += 1;
									productsData.amount += productsData.price;
								}
							}
						}
					}
				}

				// widWallArea is not clamped at zero, while the two band areas are.
				widWallArea -= windowDoorArea + yaoXianArea + yaoxiAreaMax;
				// Each band area then loses the parts of openings that reach into it. Continuing
				// the door example: widWallArea = 11,200,000 − (810,000 + 4,400,000 + 3,200,000) =
				// 2,790,000, yaoXianArea = 4,400,000 − 990,000 = 3,410,000, and yaoxiAreaMax =
				// 3,200,000 − 90,000 = 3,110,000.
				yaoXianArea -= windowDoorYaoxiArea;
				if (yaoXianArea < 0)
				{
					yaoXianArea = 0;
				}

				yaoxiAreaMax = yaoxiAreaMax - windowDoorYaoxiBigArea;
				if (yaoxiAreaMax < 0)
				{
					yaoxiAreaMax = 0;
				}


				// The A-face listing writes the wallpaper, then the band trims and band wall
				// textures, then the skirting and top line. Each one uses the usual choice between
				// a new line and merging into an existing one.
				if (isAwmeshInroom)
				{
					//墙纸的面积
					if (wallDto.WallmeshATextureID != null && wallDto.WallmeshATextureID.Length > 0 && wallDto.WallmeshATextureID != "0" &&
						textureProducts != null && textureProducts.Count > 0 && textureProducts.ContainsKey(int.Parse(wallDto.WallmeshATextureID)))
					{
						// The wallpaper line is written only if its product came back from the
						// batch lookup. Otherwise the A face lists no wallpaper.
						Products tempPro = textureProducts[int.Parse(wallDto.WallmeshATextureID)];
						if (ProductsListContainsIsHave(pros, wallDto.WallmeshATextureID, null, false) == true)
						{
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(wallDto.WallmeshATextureID);
							productsData.wallpaintRGB = string.Empty;
							// The wallpaper gets the wall area below the lowest band, less the
							// openings there. Band areas are added separately to each band's WallTex
							// product.
							productsData.area = widWallArea;
							// Price, price ID and package size come from the product's defaults.
							// Count 1 and this amount are replaced by the area-to-count step when
							// both area and package size are above 0.
							productsData.price = tempPro.DefaultFinallyPrice;
							productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = tempPro.CanSell;
							productsData.imagepath = tempPro.SmallImageURL;
							productsData.name = tempPro.Name;
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = tempPro.DefaultFinallyPrice;
							productsData.AreaSizeSquareMeters = tempPro.AreaSizeSquareMeters;
							pros.Add(productsData);
						}
						else
						{
							// A wallpaper shared by several wall faces in this room collects their
							// areas on one line, and the area-to-count step later turns the total
							// into packages.
							ProductDtos productsData = GetProductsData(pros, wallDto.WallmeshATextureID, false);
							productsData.area += widWallArea;
						}
					}


					if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
					{
						foreach (YaoXianDto yaoXianDto in wallDto.YaoXianList)
						{
							if (yaoXianDto == null || yaoXianDto.DeleteStatus == 1)
							{
								continue;
							}

							if (yaoXianDto.WallMeshName.ToLower().Contains("b"))
							{
								continue;
							}

							// int.Parse throws when YaoXianTex.ProductID is set but not numeric. A band
							// without a trim texture lists no trim, but its WallTex area below still counts.
							bool hasTrim = yaoXianDto.YaoXianTex != null && !string.IsNullOrEmpty(yaoXianDto.YaoXianTex.ProductID);
							// When the trim's product is missing from textureProducts, the whole
							// band is skipped, including its WallTex area.
							if (hasTrim && !textureProducts.ContainsKey(int.Parse(yaoXianDto.YaoXianTex.ProductID)))
							{
								continue;
							}

							// tempPro is null for a band without a trim. It is only read inside
							// the hasTrim branches until it is reassigned for the WallTex below.
							Products tempPro = hasTrim ? textureProducts[int.Parse(yaoXianDto.YaoXianTex.ProductID)] : null;
							//腰线的面积和商品
							if (hasTrim && ProductsListContainsIsHave(pros, yaoXianDto.YaoXianTex.ProductID, null, false) == true)
							{
								ProductDtos productsData = new ProductDtos();
								productsData.RoomGUID = _room.gUID;
								productsData.productID = int.Parse(yaoXianDto.YaoXianTex.ProductID);
								productsData.wallpaintRGB = string.Empty;
								// Band trims are listed with area 0, so the area-to-count step
								// leaves their count as it is.
								productsData.area = 0;
								productsData.price = tempPro.DefaultFinallyPrice;
								productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
								productsData.IfShowPrice = tempPro.CanSell;
								productsData.imagepath = tempPro.SmallImageURL;
								productsData.name = tempPro.Name;
								productsData.isWucai = 1;
								productsData.count = 1;
								productsData.amount = tempPro.DefaultFinallyPrice;
								pros.Add(productsData);
							}
							else if (hasTrim)
							{
								ProductDtos productsData = GetProductsData(pros, yaoXianDto.YaoXianTex.ProductID, false);
								productsData.area = productsData.area;
							}

							//加入腰线面积
							if (yaoXianDto.WallTex.ProductID != null && yaoXianDto.WallTex.ProductID.Length > 0 && int.Parse(yaoXianDto.WallTex.ProductID) != 0
								 && textureProducts.ContainsKey(int.Parse(yaoXianDto.WallTex.ProductID)))
							{
								// The band's wall texture gets the area of the band it sits on.
								// The lowest band gets yaoXianArea and the band in the max slot
								// gets yaoxiAreaMax. Any other band gets 0 on a new line and adds
								// nothing to an existing one.
								tempPro = textureProducts[int.Parse(yaoXianDto.WallTex.ProductID)];

								//可能大家公用的当前样式
								if (ProductsListContainsIsHave(pros, yaoXianDto.WallTex.ProductID, null, false) == true)
								{
									ProductDtos productsData = new ProductDtos();
									productsData.RoomGUID = _room.gUID;
									productsData.productID = int.Parse(yaoXianDto.WallTex.ProductID);
									productsData.wallpaintRGB = string.Empty;
									productsData.area = 0;
									//处理腰线在上下边情况选择面积
									if (yaoXianDto.GUID == yaoxianFGUIDMin)
									{
										productsData.area = yaoXianArea;
									}
									else if (yaoXianDto.GUID == yaoxianFGUIDMax)
									{
										productsData.area = yaoxiAreaMax;
									}
									productsData.price = tempPro.DefaultFinallyPrice;
									productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
									productsData.IfShowPrice = tempPro.CanSell;
									productsData.imagepath = tempPro.SmallImageURL;
									productsData.name = tempPro.Name;
									productsData.isWucai = 1;
									productsData.count = 1;
									productsData.amount = tempPro.DefaultFinallyPrice;
									productsData.AreaSizeSquareMeters = tempPro.AreaSizeSquareMeters;
									pros.Add(productsData);
								}
								else
								{
									ProductDtos productsData = GetProductsData(pros, yaoXianDto.WallTex.ProductID, false);
									//处理腰线在上下边情况选择面积
									if (yaoXianDto.GUID == yaoxianFGUIDMin)
									{
										productsData.area += yaoXianArea;
									}
									else if (yaoXianDto.GUID == yaoxianFGUIDMax)
									{
										productsData.area += yaoxiAreaMax;
									}
								}
							}
						}
					}
					//A墙的提角线
					if (wallDto.WallMeshATiJiaoXianID != null && wallDto.WallMeshATiJiaoXianID.Length > 0 &&
						int.Parse(wallDto.WallMeshATiJiaoXianID) != 0 && textureProducts.ContainsKey(int.Parse(wallDto.WallMeshATiJiaoXianID)))
					{
						// Skirting and top line are listed with area 0 and no package size, so
						// each stays at count 1. A later wall using the same product leaves that
						// line unchanged.
						Products tempPro = textureProducts[int.Parse(wallDto.WallMeshATiJiaoXianID)];
						if (ProductsListContainsIsHave(pros, wallDto.WallMeshATiJiaoXianID, null, false) == true)
						{
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(wallDto.WallMeshATiJiaoXianID);
							productsData.wallpaintRGB = string.Empty;
							productsData.area = 0;
							productsData.price = tempPro.DefaultFinallyPrice;
							productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = tempPro.CanSell;
							productsData.imagepath = tempPro.SmallImageURL;
							productsData.name = tempPro.Name;
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = tempPro.DefaultFinallyPrice;
							pros.Add(productsData);
						}
						else
						{
							ProductDtos productsData = GetProductsData(pros, wallDto.WallMeshATiJiaoXianID, false);
							productsData.area = productsData.area;
						}
					}
					//A墙的顶线
					if (wallDto.WallMeshADingXianID != null && wallDto.WallMeshADingXianID.Length > 0 &&
						int.Parse(wallDto.WallMeshADingXianID) != 0 && textureProducts.ContainsKey(int.Parse(wallDto.WallMeshADingXianID)))
					{
						Products tempPro = textureProducts[int.Parse(wallDto.WallMeshADingXianID)];
						if (ProductsListContainsIsHave(pros, wallDto.WallMeshADingXianID, null, false) == true)
						{
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(wallDto.WallMeshADingXianID);
							productsData.wallpaintRGB = string.Empty;
							productsData.area = 0;
							productsData.price = tempPro.DefaultFinallyPrice;
							productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = tempPro.CanSell;
							productsData.imagepath = tempPro.SmallImageURL;
							productsData.name = tempPro.Name;
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = tempPro.DefaultFinallyPrice;
							pros.Add(productsData);
						}
						else
						{
							ProductDtos productsData = GetProductsData(pros, wallDto.WallMeshADingXianID, false);
							productsData.area = productsData.area;
						}
					}
				}

				// The B face repeats the A rules with the B IDs. When both faces belong to this
				// room, widWallArea and the band areas computed above are added to both wallpaper
				// lines.
				if (isBwmeshInroom)
				{
					//墙纸的面积
					if (wallDto.WallmeshBTextureID != null && wallDto.WallmeshBTextureID.Length > 0 && wallDto.WallmeshBTextureID != "0" &&
						textureProducts != null && textureProducts.Count > 0 && textureProducts.ContainsKey(int.Parse(wallDto.WallmeshBTextureID)))
					{
						Products tempPro = textureProducts[int.Parse(wallDto.WallmeshBTextureID)];
						if (ProductsListContainsIsHave(pros, wallDto.WallmeshBTextureID, null, false) == true)
						{
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(wallDto.WallmeshBTextureID);
							productsData.wallpaintRGB = string.Empty;
							productsData.area = widWallArea;
							productsData.price = tempPro.DefaultFinallyPrice;
							productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = tempPro.CanSell;
							productsData.imagepath = tempPro.SmallImageURL;
							productsData.name = tempPro.Name;
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = tempPro.DefaultFinallyPrice;
							productsData.AreaSizeSquareMeters = tempPro.AreaSizeSquareMeters;
							pros.Add(productsData);
						}
						else
						{
							ProductDtos productsData = GetProductsData(pros, wallDto.WallmeshBTextureID, false);
							productsData.area += widWallArea;
						}
					}


					if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
					{
						foreach (YaoXianDto yaoXianDto in wallDto.YaoXianList)
						{
							if (yaoXianDto == null || yaoXianDto.DeleteStatus == 1)
							{
								continue;
							}

							if (yaoXianDto.WallMeshName.ToLower().Contains("a"))
							{
								continue;
							}

							bool hasTrim = yaoXianDto.YaoXianTex != null && !string.IsNullOrEmpty(yaoXianDto.YaoXianTex.ProductID);
							if (hasTrim && !textureProducts.ContainsKey(int.Parse(yaoXianDto.YaoXianTex.ProductID)))
							{
								continue;
							}

							Products tempPro = hasTrim ? textureProducts[int.Parse(yaoXianDto.YaoXianTex.ProductID)] : null;
							//腰线的面积和商品
							if (hasTrim && ProductsListContainsIsHave(pros, yaoXianDto.YaoXianTex.ProductID, null, false) == true)
							{
								ProductDtos productsData = new ProductDtos();
								productsData.RoomGUID = _room.gUID;
								productsData.productID = int.Parse(yaoXianDto.YaoXianTex.ProductID);
								productsData.wallpaintRGB = string.Empty;
								productsData.area = 0;
								productsData.price = tempPro.DefaultFinallyPrice;
								productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
								productsData.IfShowPrice = tempPro.CanSell;
								productsData.imagepath = tempPro.SmallImageURL;
								productsData.name = tempPro.Name;
								productsData.isWucai = 1;
								productsData.count = 1;
								productsData.amount = tempPro.DefaultFinallyPrice;
								pros.Add(productsData);
							}
							else if (hasTrim)
							{
								ProductDtos productsData = GetProductsData(pros, yaoXianDto.YaoXianTex.ProductID, false);
								productsData.area = productsData.area;
							}

							//加入腰线面积
							if (yaoXianDto.WallTex.ProductID != null && yaoXianDto.WallTex.ProductID.Length > 0 && int.Parse(yaoXianDto.WallTex.ProductID) != 0
								 && textureProducts.ContainsKey(int.Parse(yaoXianDto.WallTex.ProductID)))
							{
								tempPro = textureProducts[int.Parse(yaoXianDto.WallTex.ProductID)];

								//可能大家公用的当前样式
								if (ProductsListContainsIsHave(pros, yaoXianDto.WallTex.ProductID, null, false) == true)
								{
									ProductDtos productsData = new ProductDtos();
									productsData.RoomGUID = _room.gUID;
									productsData.productID = int.Parse(yaoXianDto.WallTex.ProductID);
									productsData.wallpaintRGB = string.Empty;
									//处理腰线在上下边情况选择面积
									if (yaoXianDto.GUID == yaoxianFGUIDMin)
									{
										productsData.area = yaoXianArea;
									}
									else if (yaoXianDto.GUID == yaoxianFGUIDMax)
									{
										productsData.area = yaoxiAreaMax;
									}
									productsData.price = tempPro.DefaultFinallyPrice;
									productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
									productsData.IfShowPrice = tempPro.CanSell;
									productsData.imagepath = tempPro.SmallImageURL;
									productsData.name = tempPro.Name;
									productsData.isWucai = 1;
									productsData.count = 1;
									productsData.amount = tempPro.DefaultFinallyPrice;
									productsData.AreaSizeSquareMeters = tempPro.AreaSizeSquareMeters;
									pros.Add(productsData);
								}
								else
								{
									ProductDtos productsData = GetProductsData(pros, yaoXianDto.WallTex.ProductID, false);
									//处理腰线在上下边情况选择面积
									if (yaoXianDto.GUID == yaoxianFGUIDMin)
									{
										productsData.area += yaoXianArea;
									}
									else if (yaoXianDto.GUID == yaoxianFGUIDMax)
									{
										productsData.area += yaoxiAreaMax;
									}
								}
							}
						}
					}
					//B墙的提角线
					if (wallDto.WallMeshBTiJiaoXianID != null && wallDto.WallMeshBTiJiaoXianID.Length > 0 &&
						int.Parse(wallDto.WallMeshBTiJiaoXianID) != 0 && textureProducts.ContainsKey(int.Parse(wallDto.WallMeshBTiJiaoXianID)))
					{
						Products tempPro = textureProducts[int.Parse(wallDto.WallMeshBTiJiaoXianID)];
						if (ProductsListContainsIsHave(pros, wallDto.WallMeshBTiJiaoXianID, null, false) == true)
						{
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(wallDto.WallMeshBTiJiaoXianID);
							productsData.wallpaintRGB = string.Empty;
							productsData.area = 0;
							productsData.price = tempPro.DefaultFinallyPrice;
							productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = tempPro.CanSell;
							productsData.imagepath = tempPro.SmallImageURL;
							productsData.name = tempPro.Name;
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = tempPro.DefaultFinallyPrice;
							pros.Add(productsData);
						}
						else
						{
							ProductDtos productsData = GetProductsData(pros, wallDto.WallMeshBTiJiaoXianID, false);
							productsData.area = productsData.area;
						}
					}
					//B墙的顶线
					if (wallDto.WallMeshBDingXianID != null && wallDto.WallMeshBDingXianID.Length > 0 &&
						int.Parse(wallDto.WallMeshBDingXianID) != 0 && textureProducts.ContainsKey(int.Parse(wallDto.WallMeshBDingXianID)))
					{
						Products tempPro = textureProducts[int.Parse(wallDto.WallMeshBDingXianID)];
						if (ProductsListContainsIsHave(pros, wallDto.WallMeshBDingXianID, null, false) == true)
						{
							ProductDtos productsData = new ProductDtos();
							productsData.RoomGUID = _room.gUID;
							productsData.productID = int.Parse(wallDto.WallMeshBDingXianID);
							productsData.wallpaintRGB = string.Empty;
							productsData.area = 0;
							productsData.price = tempPro.DefaultFinallyPrice;
							productsData.productPriceID = tempPro.DefaultPriceID + string.Empty;
							productsData.IfShowPrice = tempPro.CanSell;
							productsData.imagepath = tempPro.SmallImageURL;
							productsData.name = tempPro.Name;
							productsData.isWucai = 1;
							productsData.count = 1;
							productsData.amount = tempPro.DefaultFinallyPrice;
							pros.Add(productsData);
						}
						else
						{
							ProductDtos productsData = GetProductsData(pros, wallDto.WallMeshBDingXianID, false);
							productsData.area = productsData.area;
						}
					}
				}

				// Mark the wall as done, so a later pass over the same wall in this call skips its
				// openings.
				alreadydetectionwall += "_" + wallDto.gUID;
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList room wall end", false);

			//房间产品的子贴图，跳过下脚条
			foreach (RoomProductSubTexture subTexture in ShareMethods.currentProgramData.roomProSubTexs)
			{
				// Sub-textures whose name contains "_xnt" are excluded. The list is program-wide,
				// so roomGUID picks out this room's entries.
				if (subTexture == null || subTexture.DeleteStatus == 1 ||
					subTexture.subName.ToLower().Contains("_xnt"))//下脚条
				{
					continue;
				}

				// Only entries belonging to this room are listed. Each one counts as one unit and
				// carries no area.
				if (subTexture.roomGUID == _room.gUID)
				{
					if (ProductsListContainsIsHave(pros, subTexture.productID, null, false) == true)
					{
						ProductDtos tempProductsData = new ProductDtos();
						tempProductsData.RoomGUID = _room.gUID;
						tempProductsData.productID = int.Parse(subTexture.productID);
						tempProductsData.price = 0;
						tempProductsData.count = 1;
						tempProductsData.productPriceID = "0";
						tempProductsData.amount = 0;
						// textureProducts holds only IDs gathered from walls, openings, bands and
						// bodaxian. A sub-texture therefore gets a price here only when its
						// product ID was also gathered there; otherwise it keeps price 0 and price
						// ID "0".
						if (textureProducts.ContainsKey(tempProductsData.productID))
						{
							Products pro = textureProducts[tempProductsData.productID];
							tempProductsData.price = pro.DefaultFinallyPrice;
							tempProductsData.productPriceID = pro.DefaultPriceID + string.Empty;
							tempProductsData.amount = pro.DefaultFinallyPrice;
						}
						pros.Add(tempProductsData);
					}
					else
					{
						ProductDtos productsData = GetProductsData(pros, subTexture.productID, false);
						productsData.count += 1;
						productsData.amount += productsData.price;
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList roomProSubTexs end", false);


			//波打线的
			if (_room.BoDaXianList != null && _room.BoDaXianList.Count > 0)
			{
				// Bodaxian entries are listed one unit per strip, with no area. A product that
				// already has a line gains one unit and its price on that line.
				foreach (BoDaXianDto dto in _room.BoDaXianList)
				{
					if (dto == null || dto.DeleteStatus == 1)
					{
						continue;
					}
					//波打线
					if (dto.BoDaXianTex.ProductID != null && dto.BoDaXianTex.ProductID.Length > 0)
					{
						if (ProductsListContainsIsHave(pros, dto.BoDaXianTex.ProductID, null, false) == true)
						{
							ProductDtos tempProductsData = new ProductDtos();
							tempProductsData.RoomGUID = _room.gUID;
							tempProductsData.productID = int.Parse(dto.BoDaXianTex.ProductID);
							tempProductsData.price = 0;
							tempProductsData.count = 1;
							tempProductsData.productPriceID = "0";
							tempProductsData.amount = 0;
							if (textureProducts.ContainsKey(tempProductsData.productID))
							{
								Products pro = textureProducts[tempProductsData.productID];
								tempProductsData.price = pro.DefaultFinallyPrice;
								tempProductsData.productPriceID = pro.DefaultPriceID + string.Empty;
								tempProductsData.amount = pro.DefaultFinallyPrice;
							}
							pros.Add(tempProductsData);
						}
						else
						{
							ProductDtos productsData = GetProductsData(pros, dto.BoDaXianTex.ProductID, false);
							productsData.count += 1;
							productsData.amount += productsData.price;
						}
					}

					//波打线的地板
					if (dto.FloorTex.ProductID != null && dto.FloorTex.ProductID.Length > 0)
					{
						// The bodaxian floor texture uses the same one-unit rule as the strip.
						if (ProductsListContainsIsHave(pros, dto.FloorTex.ProductID, null, false) == true)
						{
							ProductDtos tempProductsData = new ProductDtos();
							tempProductsData.RoomGUID = _room.gUID;
							tempProductsData.productID = int.Parse(dto.FloorTex.ProductID);
							tempProductsData.price = 0;
							tempProductsData.count = 1;
							tempProductsData.productPriceID = "0";
							tempProductsData.amount = 0;
							if (textureProducts.ContainsKey(tempProductsData.productID))
							{
								Products pro = textureProducts[tempProductsData.productID];
								tempProductsData.price = pro.DefaultFinallyPrice;
								tempProductsData.productPriceID = pro.DefaultPriceID + string.Empty;
								tempProductsData.amount = pro.DefaultFinallyPrice;
							}
							pros.Add(tempProductsData);
						}
						else
						{
							ProductDtos productsData = GetProductsData(pros, dto.FloorTex.ProductID, false);
							productsData.count += 1;
							productsData.amount += productsData.price;
						}
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList bodaxian wucai end", false);


			//地板的
			if (_room.floorTextureID != null && _room.floorTextureID.Length > 0 && int.Parse(_room.floorTextureID) > 0)
			{
				// The floor line's area is the room polygon area. Its price and display fields
				// come from a direct lookup, and AreaSizeSquareMeters is not set on it, unlike on
				// the wallpaper lines.
				if (ProductsListContainsIsHave(pros, _room.floorTextureID, null, false) == true)
				{
					ProductDtos productsData = new ProductDtos();
					productsData.RoomGUID = _room.gUID;
					productsData.productID = int.Parse(_room.floorTextureID);
					productsData.wallpaintRGB = string.Empty;
					productsData.area = 0;
					// The polygon area is divided by exceptNum twice because area scales with the
					// square of length.
					productsData.area += DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(ShareMethods.ReturnRoomPointDto(_room.PointGUIDList).ToArray()) / ShareMethods.exceptNum / ShareMethods.exceptNum;
					// fnGetProducts is called directly here, not through textureProducts, because
					// the floor and ceiling IDs are not gathered into textureIDs.
					Products pro = CSencesController.Instance.fnGetProducts(_room.floorTextureID, null, null);
					productsData.IfShowPrice = pro.CanSell;
					productsData.imagepath = pro.SmallImageURL;
					productsData.name = pro.Name;
					productsData.isWucai = 1;
					productsData.price = pro.DefaultFinallyPrice;
					productsData.productPriceID = pro.DefaultPriceID + string.Empty;
					productsData.count = 1;
					productsData.amount = pro.DefaultFinallyPrice;
					pros.Add(productsData);
				}
				else
				{
					// A floor product that is already listed, for example through a bodaxian floor
					// texture, gains the room's floor area.
					ProductDtos productsData = GetProductsData(pros, _room.floorTextureID, false);
					productsData.area += DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(ShareMethods.ReturnRoomPointDto(_room.PointGUIDList).ToArray()) / ShareMethods.exceptNum / ShareMethods.exceptNum;
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList floor end", false);


			//天花板的
			if (_room.ceilingTextureID != null && _room.ceilingTextureID.Length > 0 && int.Parse(_room.ceilingTextureID) > 0)
			{
				//天花板的墙纸
				if (ProductsListContainsIsHave(pros, _room.ceilingTextureID, null, false) == true)
				{
					// The ceiling is listed only when its product has no line yet. If the same
					// product was listed earlier in this call, the ceiling adds nothing to that
					// line.
					ProductDtos productsData = new ProductDtos();
					productsData.RoomGUID = _room.gUID;
					productsData.productID = int.Parse(_room.ceilingTextureID);
					productsData.wallpaintRGB = string.Empty;
					productsData.area = 0;
					// The area uses the same polygon formula as the floor, so the floor and
					// ceiling of one room get equal areas.
					productsData.area += DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(ShareMethods.ReturnRoomPointDto(_room.PointGUIDList).ToArray()) / ShareMethods.exceptNum / ShareMethods.exceptNum;
					Products pro = CSencesController.Instance.fnGetProducts(_room.ceilingTextureID, null, null);
					productsData.IfShowPrice = pro.CanSell;
					productsData.imagepath = pro.SmallImageURL;
					productsData.name = pro.Name;
					productsData.isWucai = 1;
					productsData.price = pro.DefaultFinallyPrice;
					productsData.productPriceID = pro.DefaultPriceID + string.Empty;
					productsData.count = 1;
					productsData.amount = pro.DefaultFinallyPrice;
					pros.Add(productsData);
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList ceiling end", false);


			///根据area获取count
			if (pros.Count > 0)
			{
				foreach (ProductDtos productsData in pros)
				{
					if (productsData.AreaSizeSquareMeters > 0 && productsData.area > 0)
					{
						// area is held in mm² and AreaSizeSquareMeters in m² per package, and the
						// result is rounded up. Example: 12,500,000 mm² is 12.5 m²; with 2 m²
						// packages that gives 6.25, which rounds up to 7. Lines with a zero area
						// or a zero package size keep their existing count. amount follows the new count.
						productsData.count = (int)Mathf.Ceil((float)(productsData.area / (1000 * 1000) / productsData.AreaSizeSquareMeters));
						// amount is recomputed as price × count, replacing the per-unit sums built
						// up earlier. With the 7 packages in the example above at a price of 30,
						// it becomes 210.
						productsData.amount = productsData.price * productsData.count;
					}
				}
			}


			///获取当前产品是不是显示价格信息
			if (pros.Count > 0)
			{
				// Product IDs are collected once each, so a product that appears on several lines
				// is requested only once.
				Dictionary<int, Products> productsInfo = new Dictionary<int, Products>();
				List<string> productsIDs = new List<string>();
				foreach (ProductDtos productsData in pros)
				{
					if (!productsIDs.Contains(productsData.productID + string.Empty))
					{
						productsIDs.Add(productsData.productID + string.Empty);
					}
				}
				// A final batched lookup over every listed product refreshes the display fields
				// and the crossed price. A product missing from the result is shown without a
				// price.
				CSencesController.Instance.GetProductInfoByProducts(string.Join(",", productsIDs.ToArray()), out productsInfo);
				// For every line the lookup returns, the IfShowPrice, image and name values set by
				// earlier sections are overwritten here.
				foreach (ProductDtos productsData in pros)
				{
					if (productsInfo.ContainsKey(productsData.productID))
					{
						Products pro = productsInfo[productsData.productID];
						productsData.IfShowPrice = pro.CanSell;
						productsData.imagepath = pro.SmallImageURL;
						productsData.name = pro.Name;
						// CrossedPrice is assigned nowhere else in this method.
						productsData.CrossedPrice = pro.DefaultCrossedPrice;
					}
					else
					{
						productsData.IfShowPrice = false;
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductAndWuCaiList end", false);
		}
	}
}
