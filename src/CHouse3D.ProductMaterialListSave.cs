/*
 * Builds, for every live room of a saved layout, a shopping list of products and surface materials
 * and appends it to allPros. A first pass walks the layout's products, sub-textures, walls,
 * openings and rooms to gather product ids and price ids, and decides for each wall which room
 * lies on its A face and its B face. Those ids are then resolved in one batch each through
 * CSencesController into a catalogue dictionary and a price dictionary. A second pass builds a
 * room-local list of ProductDtos lines, counting plain products and accumulating areas for
 * materials, then derives counts from area, copies catalogue attributes, and writes the room's
 * product ids into roomDto.Products. All the work runs before the coroutine's single yield, and
 * the class field alreadydetectionwall is shared state that is reset for each room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine.EventSystems;

public partial class CHouse3D : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// 保存里获取产品和299未计算产品
	/// </summary>
	/// <returns>The product and wu cai list save.</returns>
	/// <param name="returnProgramData">Return program data.</param>
	public IEnumerator GetProductAndWuCaiList_save(HouseLayoutSolutionDto returnProgramData,List<ProductDtos> allPros)
	{
		// Records an id both in the given list and in the layout-wide houseLayoutProIDs, ignoring
		// null, empty and "0" ids and never adding a duplicate to either list. The second pass
		// calls it again with each room's roomProIDs, so houseLayoutProIDs keeps growing there as
		// well.
		Action<List<string>,string> _add = (list,id) =>{
			if(!string.IsNullOrEmpty(id) && id != "0"){
				if (!list.Contains(id)){
					list.Add (id);
				}
				// houseLayoutProIDs belongs to returnProgramData and is only appended to here,
				// never cleared, so ids already in it from earlier use stay.
				if (!(returnProgramData.houseLayoutProIDs.Contains (id))) {
					returnProgramData.houseLayoutProIDs.Add (id);
				}
			}
		};
		// Same filter and duplicate check as _add, but it touches only the given list, so price
		// ids never reach houseLayoutProIDs.
		Action<List<string>,string> _addPriceID = (list,id) =>{
			if(!string.IsNullOrEmpty(id) && id != "0"){
				if (!list.Contains(id)){
					list.Add (id);
				}
			}
		};
		// productIDs feeds the catalogue lookup and productPriceIDs the price lookup below. A room
		// product's own productID is not put in productIDs in this pass; its line is priced from
		// roomPro.price or from the price-id lookup.
		List<string> productIDs = new List<string>();
		List<string> productPriceIDs = new List<string>();

		// Points are keyed by gUID and the first entry wins on a duplicate key. Null points are
		// skipped, but deleted ones are kept here; the room-outline loop later filters
		// DeleteStatus itself.
		Dictionary<string,RoomPointDto> roomPointDefDic = new Dictionary<string, RoomPointDto>();
		foreach (RoomPointDto roomPoint  in returnProgramData.PointList) {
			if (roomPoint == null) {
				continue;
			}
			if (!roomPointDefDic.ContainsKey (roomPoint.gUID)) {
				roomPointDefDic.Add (roomPoint.gUID, roomPoint);
			}
		}
		// Only products whose DeleteStatus is not 1 enter this map, so when a room's
		// RoomProductDtoGUIDList names a deleted product, the second pass finds no entry and skips
		// it.
		Dictionary<string,RoomProductDto> roomProductDefDic = new Dictionary<string, RoomProductDto>();
		foreach (RoomProductDto roomPro  in returnProgramData.RoomProductDtoList) {
			if (roomPro == null || roomPro.DeleteStatus == 1) {
				continue;
			}
			if (!roomProductDefDic.ContainsKey (roomPro.gUID)) {
				roomProductDefDic.Add (roomPro.gUID, roomPro);
			}
			// A price id is collected for every live product, whatever its category.
			_addPriceID.Invoke(productPriceIDs,roomPro.productPriceID);
			// For category 10130 the id comes from the nested ProductFloor, which later gets an
			// area line built from realSize.
			if(roomPro.categoryID == 10130){
				if (roomPro.ProductFloor != null) {
					_add.Invoke(productIDs,roomPro.ProductFloor.ProductID);
				}
			}
			// These three ids go in unconditionally, and _add drops empty or "0" values. Entries
			// of zhuZiYaoXianList are used only when DeleteStatus is exactly 0.
			_add.Invoke(productIDs, roomPro.liangZhuTexProID);
			_add.Invoke(productIDs, roomPro.zhuZiDingXianID);
			_add.Invoke(productIDs, roomPro.zhuZiTiJiaoXianID);
			if (roomPro.zhuZiYaoXianList != null && roomPro.zhuZiYaoXianList.Count > 0) {
				foreach (YaoXianDto yaoXian in roomPro.zhuZiYaoXianList) {
					if (yaoXian != null && yaoXian.DeleteStatus == 0) {
						if (yaoXian.YaoXianTex != null) {
							_add.Invoke(productIDs, yaoXian.YaoXianTex.ProductID);
						}
						if (yaoXian.WallTex != null) {
							_add.Invoke(productIDs, yaoXian.WallTex.ProductID);
						}
					}
				}
			}
		}
		// These sub-textures are read from returnProgramData, and any whose subName contains
		// "_xnt" in any letter case is left out. The second pass reads roomProSubTexs from
		// ShareMethods.currentProgramData instead.
		foreach (RoomProductSubTexture subPro  in returnProgramData.roomProSubTexs) {
			if (subPro == null || subPro.DeleteStatus == 1 || subPro.subName.ToLower ().Contains ("_xnt")) {
				continue;
			}
			_add.Invoke(productIDs, subPro.productID);
		}
		// Live walls keyed by gUID; this map is handed to the ShareMethods ray tests and resolves
		// each room's WallGUIDList later.
		Dictionary<string,RoomWallDto> roomWallDefDic = new Dictionary<string, RoomWallDto>();
		foreach (RoomWallDto roomWall  in returnProgramData.WallList) {
			if (roomWall == null || roomWall.DeleteStatus == 1) {
				continue;
			}
			if (!roomWallDefDic.ContainsKey (roomWall.gUID)) {
				roomWallDefDic.Add (roomWall.gUID, roomWall);
			}
		}
		// Each wall gUID maps to the room found on its A face and on its B face. The second pass
		// uses these maps to decide which face's textures and lines belong to the room being
		// listed.
		Dictionary<string,RoomDto> roomWallMeshAInRoom = new Dictionary<string, RoomDto>();
		Dictionary<string,RoomDto> roomWallMeshBInRoom = new Dictionary<string, RoomDto>();
		// Walls are walked a second time because the ray tests need roomWallDefDic to be complete
		// first.
		foreach (RoomWallDto roomWall  in returnProgramData.WallList) {
			if (roomWall == null || roomWall.DeleteStatus == 1) {
				continue;
			}
			RoomDto roomWallMeshARoom = null;
			RoomDto roomWallMeshBRoom = null;
			RoomPointDto roomWallBeginPoint = null;
			if (!string.IsNullOrEmpty (roomWall.BeginPointGUID) && roomPointDefDic.ContainsKey (roomWall.BeginPointGUID)) {
				roomWallBeginPoint = roomPointDefDic [roomWall.BeginPointGUID];
			}
			RoomPointDto roomWallEndPoint = null;
			if (!string.IsNullOrEmpty (roomWall.EndPointGUID) && roomPointDefDic.ContainsKey (roomWall.EndPointGUID)) {
				roomWallEndPoint = roomPointDefDic [roomWall.EndPointGUID];
			}
			if (roomWallBeginPoint != null && roomWallEndPoint != null) {
				// getp is called with the two end points and 30f. The midpoint of its elements 0
				// and 1 and the midpoint of elements 3 and 2 become the probe points anPointA and
				// anPointB.
				Vector2[] qiang = DrawRoomScript.drawRoomScript.shareMathD.getp (new Vector2 ((float)roomWallBeginPoint.x, (float)roomWallBeginPoint.y), new Vector2 ((float)roomWallEndPoint.x, (float)roomWallEndPoint.y), 30f);
				Vector2 anPointA = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint (qiang [0], qiang [1]);
				Vector2 anPointB = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint (qiang [3], qiang [2]);
				// Rooms are tried in RoomList order, skipping null and deleted ones. The loop
				// stops as soon as both faces have a room. Note the pairing: anPointA selects the
				// B-face room and anPointB selects the A-face room.
				foreach (RoomDto roomLoop  in returnProgramData.RoomList) {
					if (roomLoop == null || roomLoop.DeleteStatus == 1) {
						continue;
					}
					// Each face keeps its first match, taken when either ray test accepts the
					// point against that room's walls; later rooms cannot replace it.
					if (roomWallMeshBRoom == null) {
						if (ShareMethods.GuidelinesRay_X (roomLoop.WallGUIDList, anPointA, roomPointDefDic, roomWallDefDic) || ShareMethods.GuidelinesRay_Y (roomLoop.WallGUIDList, anPointA, roomPointDefDic, roomWallDefDic)) {
							roomWallMeshBRoom = roomLoop;
						}
					}
					if (roomWallMeshARoom == null) {
						if (ShareMethods.GuidelinesRay_X (roomLoop.WallGUIDList, anPointB, roomPointDefDic, roomWallDefDic) || ShareMethods.GuidelinesRay_Y (roomLoop.WallGUIDList, anPointB, roomPointDefDic, roomWallDefDic)) {
							roomWallMeshARoom = roomLoop;
						}
					}
					if (roomWallMeshBRoom != null && roomWallMeshARoom != null) {
						break;
					}
				}
			}
			// A face is recorded only when a room was found and its gUID is longer than 5
			// characters. A wall with a missing end point or no matching room gets no entry, so
			// neither hasA nor hasB can become true for it later.
			if (!roomWallMeshAInRoom.ContainsKey (roomWall.gUID) && roomWallMeshARoom != null && roomWallMeshARoom.gUID.Length > 5) {
				roomWallMeshAInRoom.Add (roomWall.gUID, roomWallMeshARoom);
			}
			if (!roomWallMeshBInRoom.ContainsKey (roomWall.gUID) && roomWallMeshBRoom != null && roomWallMeshBRoom.gUID.Length > 5) {
				roomWallMeshBInRoom.Add (roomWall.gUID, roomWallMeshBRoom);
			}

			// Doors, windows and holes marked isGaiaDefault are left out of the catalogue lookup.
			// The second pass still records their ids in the room's list but makes no shopping
			// line for them.
			if (roomWall.WallDoorList != null && roomWall.WallDoorList.Count > 0) {
				foreach (RoomWallDoorDto roomWallDoor  in roomWall.WallDoorList) {
					if (roomWallDoor == null || roomWallDoor.DeleteStatus == 1 || roomWallDoor.isGaiaDefault) {
						continue;
					}
					_add.Invoke(productIDs, roomWallDoor.doorProductID);
				}
			}
			if (roomWall.WallWindowList != null && roomWall.WallWindowList.Count > 0) {
				foreach (RoomWallWindowDto roomWallWindow  in roomWall.WallWindowList) {
					if (roomWallWindow == null || roomWallWindow.DeleteStatus == 1 || roomWallWindow.isGaiaDefault) {
						continue;
					}
					_add.Invoke(productIDs, roomWallWindow.doorProductID);
				}
			}
			if (roomWall.WallHoleList != null && roomWall.WallHoleList.Count > 0) {
				foreach (RoomWallHoleDto roomWallHole  in roomWall.WallHoleList) {
					if (roomWallHole == null || roomWallHole.DeleteStatus == 1 || roomWallHole.isGaiaDefault) {
						continue;
					}
					_add.Invoke(productIDs, roomWallHole.doorProductID);
				}
			}
			// The texture, TiJiaoXian and DingXian ids of both faces are collected whichever room
			// each face belongs to.
			_add.Invoke(productIDs, roomWall.WallmeshATextureID);
			_add.Invoke(productIDs, roomWall.WallMeshATiJiaoXianID);
			_add.Invoke(productIDs, roomWall.WallMeshADingXianID);
			_add.Invoke(productIDs, roomWall.WallmeshBTextureID);
			_add.Invoke(productIDs, roomWall.WallMeshBTiJiaoXianID);
			_add.Invoke(productIDs, roomWall.WallMeshBDingXianID);
			// Unlike the zhuZiYaoXianList entries above, wall YaoXianList entries are not filtered
			// by DeleteStatus in this pass; only null entries are skipped.
			if (roomWall.YaoXianList != null && roomWall.YaoXianList.Count > 0) {
				foreach(YaoXianDto yaoXian  in roomWall.YaoXianList){
					if (yaoXian == null) {
						continue;
					}
					if (yaoXian.YaoXianTex != null) {
						_add.Invoke(productIDs, yaoXian.YaoXianTex.ProductID);
					}
					if (yaoXian.WallTex != null) {
						_add.Invoke(productIDs, yaoXian.WallTex.ProductID);
					}
				}
			}
		}
		// Like the other loops, this one skips null and deleted rooms.
		foreach (RoomDto roomDto  in returnProgramData.RoomList) {
			if (roomDto == null || roomDto.DeleteStatus == 1) {
				continue;
			}
			// Floor and ceiling texture ids are taken from the id fields, and each live BoDaXian
			// adds both of its texture ids.
			_add.Invoke(productIDs,roomDto.floorTextureID);
			_add.Invoke(productIDs,roomDto.ceilingTextureID);
			if (roomDto.BoDaXianList != null && roomDto.BoDaXianList.Count > 0) {
				foreach (BoDaXianDto boDaXian  in roomDto.BoDaXianList) {
					if (boDaXian == null || boDaXian.DeleteStatus == 1) {
						continue;
					}
					if (boDaXian.BoDaXianTex != null) {
						_add.Invoke(productIDs, boDaXian.BoDaXianTex.ProductID);
					}
					if (boDaXian.FloorTex != null) {
						_add.Invoke(productIDs, boDaXian.FloorTex.ProductID);
					}
				}
			}
		}
		// Both dictionaries start empty and are replaced through the out parameter only when there
		// is something to look up, so every ContainsKey check below fails when no ids were
		// collected. Each call receives a single comma-joined string such as "101,205,318".
		Dictionary<int,Products> dbProductDic = new Dictionary<int, Products>();
		if (productIDs != null && productIDs.Count > 0) {
			CSencesController.Instance.GetProductInfoByProducts(string.Join(",",productIDs.ToArray()),out dbProductDic);
		}
		// Keys are integer price ids. A value found here replaces roomPro.price on main product
		// lines.
		Dictionary<int,float> proPriceDic = new Dictionary<int, float>();
		if (productPriceIDs != null && productPriceIDs.Count > 0) {
			CSencesController.Instance.fnGetProductPricesByPriceIDs(string.Join(",",productPriceIDs.ToArray()),out proPriceDic);
		}
		//构建每个房间的产品列表与其中的产品构件
		foreach (RoomDto roomDto  in returnProgramData.RoomList) {
			// In the second pass each live room gets its own tempAllPros, so a product used in two
			// rooms yields two separate lines, each carrying its RoomGUID.
			if (roomDto == null || roomDto.DeleteStatus == 1) {
				continue;
			}
			// roomProIDs collects every product id shown in this room and ends up as
			// roomDto.Products.
			List<string> roomProIDs = new List<string>();
			// Outline points follow PointGUIDList order, and unknown or deleted points are
			// dropped. This polygon gives the floor and ceiling areas at the end of the room.
			List<Vector2> pointList = new List<Vector2>();
			foreach (string roomPointGUID  in roomDto.PointGUIDList) {
				RoomPointDto roomPoint = null;
				if (roomPointDefDic.ContainsKey (roomPointGUID)) {
					roomPoint = roomPointDefDic [roomPointGUID];
				}
				if (roomPoint != null && roomPoint.DeleteStatus != 1) {
					pointList.Add (new Vector2 ((float)roomPoint.x, (float)roomPoint.y));
				}
			}
			List<ProductDtos> tempAllPros = new List<ProductDtos>();
			// alreadydetectionwall is a class field cleared here for each room. Each wall's gUID
			// is appended to it after the wall is handled, so a wall listed twice in one room has
			// its openings counted only once.
			alreadydetectionwall = string.Empty;
			foreach(string roomProDtoGUID in roomDto.RoomProductDtoGUIDList){
				RoomProductDto roomPro = null;
				if (roomProductDefDic.ContainsKey (roomProDtoGUID)) {
					roomPro = roomProductDefDic [roomProDtoGUID];
				}
				if (roomPro == null || roomPro.DeleteStatus == 1 || roomPro.productID == null) {
					continue;
				}
				// Products with a null productID were skipped just above. _add still drops an
				// empty or "0" id.
				_add.Invoke (roomProIDs, roomPro.productID);
				// Sub-textures here come from ShareMethods.currentProgramData and are matched to
				// this product by roomProductGUID. Category 22270 entries without a
				// GuiZaoNiTuAnImageURL are skipped. This loop only adds their ids to roomProIDs
				// and makes no shopping line for them.
				foreach (RoomProductSubTexture subPro  in ShareMethods.currentProgramData.roomProSubTexs) {
					if (subPro == null || subPro.DeleteStatus == 1) {
						continue;
					}
					if (subPro.categoryID == 22270 && string.IsNullOrEmpty (subPro.GuiZaoNiTuAnImageURL)) {
						continue;
					}
					if (subPro.roomProductGUID == roomPro.gUID) {
						_add.Invoke (roomProIDs, subPro.productID);
					}
				}
				// The column and liangZhu ids are listed in the room before their lines are made.
				_add.Invoke (roomProIDs, roomPro.zhuZiDingXianID);
				_add.Invoke (roomProIDs, roomPro.zhuZiTiJiaoXianID);
				_add.Invoke (roomProIDs, roomPro.liangZhuTexProID);
				if (!string.IsNullOrEmpty (roomPro.zhuZiTiJiaoXianID)) {
					int num_zzTj = 0;
					// A line is added only when the id parses to a non-zero int and
					// ProductsListContainsIsHave returns true. There is no else branch, so a
					// repeat of the same id in the room changes neither count nor amount. The new
					// line is a material (isWucai 1) with area 0 and catalogue price and name when
					// the id is known.
					if(!string.IsNullOrEmpty(roomPro.zhuZiTiJiaoXianID) && int.TryParse(roomPro.zhuZiTiJiaoXianID, out num_zzTj) && int.Parse(roomPro.zhuZiTiJiaoXianID)!=0 && ProductsListContainsIsHave(tempAllPros,roomPro.zhuZiTiJiaoXianID)){
						ProductDtos newProduct_zzTj = new ProductDtos();
						newProduct_zzTj.RoomGUID = roomDto.gUID;
						newProduct_zzTj.productID = num_zzTj;
						newProduct_zzTj.wallpaintRGB = string.Empty;
						newProduct_zzTj.area = 0;
						if(dbProductDic.ContainsKey(num_zzTj)){
							Products dbProduct = dbProductDic [num_zzTj];
							newProduct_zzTj.price = dbProduct.DefaultFinallyPrice;
							newProduct_zzTj.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct_zzTj.IfShowPrice = dbProduct.CanSell;
							newProduct_zzTj.imagepath = dbProduct.SmallImageURL;
							newProduct_zzTj.name = dbProduct.Name;
							newProduct_zzTj.amount = dbProduct.DefaultFinallyPrice;
						}
						newProduct_zzTj.isWucai = 1;
						newProduct_zzTj.count = 1;
						tempAllPros.Add (newProduct_zzTj);
					}
				}
				// Same handling as the zhuZiTiJiaoXianID line above.
				if(!string.IsNullOrEmpty(roomPro.zhuZiDingXianID)){
					int num_zzDx = 0;
					if(!string.IsNullOrEmpty(roomPro.zhuZiDingXianID) && int.TryParse(roomPro.zhuZiDingXianID, out num_zzDx) && int.Parse(roomPro.zhuZiDingXianID)!=0 && ProductsListContainsIsHave(tempAllPros,roomPro.zhuZiDingXianID)){
						ProductDtos newProduct_zzDx = new ProductDtos();
						newProduct_zzDx.RoomGUID = roomDto.gUID;
						newProduct_zzDx.productID = num_zzDx;
						newProduct_zzDx.wallpaintRGB = string.Empty;
						newProduct_zzDx.area = 0;
						if(dbProductDic.ContainsKey(num_zzDx)){
							Products dbProduct = dbProductDic [num_zzDx];
							newProduct_zzDx.price = dbProduct.DefaultFinallyPrice;
							newProduct_zzDx.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct_zzDx.IfShowPrice = dbProduct.CanSell;
							newProduct_zzDx.imagepath = dbProduct.SmallImageURL;
							newProduct_zzDx.name = dbProduct.Name;
							newProduct_zzDx.amount = dbProduct.DefaultFinallyPrice;
						}
						newProduct_zzDx.isWucai = 1;
						newProduct_zzDx.count = 1;
						tempAllPros.Add (newProduct_zzDx);
					}
				}
				// Only entries with DeleteStatus 0 are used. The YaoXianTex line is created even
				// when its id is missing from the catalogue, leaving its fields at their defaults,
				// while the WallTex line below also needs a catalogue entry.
				if (roomPro.zhuZiYaoXianList != null && roomPro.zhuZiYaoXianList.Count > 0) {
					foreach (YaoXianDto yaoXian  in roomPro.zhuZiYaoXianList) {
						if (yaoXian != null && yaoXian.DeleteStatus == 0) {
							if (yaoXian.YaoXianTex != null) {
								_add.Invoke (roomProIDs, yaoXian.YaoXianTex.ProductID);
								int num_zzYaoXian_YaoXianTex = 0;
								if (int.TryParse (yaoXian.YaoXianTex.ProductID, out num_zzYaoXian_YaoXianTex) && ProductsListContainsIsHave (tempAllPros, yaoXian.YaoXianTex.ProductID)) {
									ProductDtos newProduct_zzYaoXian_YaoXianTex = new ProductDtos ();
									newProduct_zzYaoXian_YaoXianTex.RoomGUID = roomDto.gUID;
									newProduct_zzYaoXian_YaoXianTex.productID = num_zzYaoXian_YaoXianTex;
									newProduct_zzYaoXian_YaoXianTex.wallpaintRGB = string.Empty;
									newProduct_zzYaoXian_YaoXianTex.area = 0;
									if (dbProductDic.ContainsKey (num_zzYaoXian_YaoXianTex)) {
										Products dbProduct = dbProductDic [num_zzYaoXian_YaoXianTex];
										newProduct_zzYaoXian_YaoXianTex.price = dbProduct.DefaultFinallyPrice;
										newProduct_zzYaoXian_YaoXianTex.productPriceID = dbProduct.DefaultPriceID + string.Empty;
										newProduct_zzYaoXian_YaoXianTex.IfShowPrice = dbProduct.CanSell;
										newProduct_zzYaoXian_YaoXianTex.imagepath = dbProduct.SmallImageURL;
										newProduct_zzYaoXian_YaoXianTex.name = dbProduct.Name;
										newProduct_zzYaoXian_YaoXianTex.amount = dbProduct.DefaultFinallyPrice;
									}
									newProduct_zzYaoXian_YaoXianTex.isWucai = 1;
									newProduct_zzYaoXian_YaoXianTex.count = 1;
									tempAllPros.Add (newProduct_zzYaoXian_YaoXianTex);
								}
							}
							if (yaoXian.WallTex != null) {
								_add.Invoke (roomProIDs, yaoXian.WallTex.ProductID);
								//增加购物清单逻辑
								int num_zzYaoXian_WallTex = 0;
								// The WallTex line also copies AreaSizeSquareMeters, but its area
								// stays 0, so the final count step leaves its count at 1.
								if(!string.IsNullOrEmpty(yaoXian.WallTex.ProductID) && int.TryParse(yaoXian.WallTex.ProductID, out num_zzYaoXian_WallTex) && int.Parse(yaoXian.WallTex.ProductID)!=0 && dbProductDic.ContainsKey(int.Parse(yaoXian.WallTex.ProductID)) && ProductsListContainsIsHave(tempAllPros,yaoXian.WallTex.ProductID)){
									ProductDtos newProduct_zzYaoXian_WallTex = new ProductDtos();
									newProduct_zzYaoXian_WallTex.RoomGUID = roomDto.gUID;
									newProduct_zzYaoXian_WallTex.productID = num_zzYaoXian_WallTex;
									newProduct_zzYaoXian_WallTex.wallpaintRGB = string.Empty;
									newProduct_zzYaoXian_WallTex.area = 0;
									if(dbProductDic.ContainsKey(num_zzYaoXian_WallTex)){
										Products dbProduct = dbProductDic [num_zzYaoXian_WallTex];
										newProduct_zzYaoXian_WallTex.price = dbProduct.DefaultFinallyPrice;
										newProduct_zzYaoXian_WallTex.productPriceID = dbProduct.DefaultPriceID + string.Empty;
										newProduct_zzYaoXian_WallTex.IfShowPrice = dbProduct.CanSell;
										newProduct_zzYaoXian_WallTex.imagepath = dbProduct.SmallImageURL;
										newProduct_zzYaoXian_WallTex.name = dbProduct.Name;
										newProduct_zzYaoXian_WallTex.amount = dbProduct.DefaultFinallyPrice;
										newProduct_zzYaoXian_WallTex.AreaSizeSquareMeters = dbProduct.AreaSizeSquareMeters;
									}
									newProduct_zzYaoXian_WallTex.isWucai = 1;
									newProduct_zzYaoXian_WallTex.count = 1;
									tempAllPros.Add (newProduct_zzYaoXian_WallTex);
								}
							}
						}
					}
				}
				// The main product is checked with its price id as well as its product id, and the
				// repeat lookup passes the same price id. isWucai 0 marks it as a counted product
				// rather than an area material.
				if (ProductsListContainsIsHave(tempAllPros,roomPro.productID,roomPro.productPriceID)) {
					int tempNum = 0;
					// A productID that does not parse gets no line but stays in roomProIDs.
					if (int.TryParse (roomPro.productID, out tempNum)) {
						ProductDtos newProduct = new ProductDtos ();
						newProduct.RoomGUID = roomDto.gUID;
						newProduct.productID = tempNum;
						newProduct.price = roomPro.price;
						newProduct.count = 1;
						newProduct.productPriceID = roomPro.productPriceID;
						newProduct.amount = roomPro.price;
						newProduct.isWucai = 0;
						int tempPriceIDNum = 0;
						// The price id must parse and be present in proPriceDic to replace
						// roomPro.price. Otherwise the saved price and amount stand.
						if (!string.IsNullOrEmpty (roomPro.productPriceID) && int.TryParse(roomPro.productPriceID,out tempPriceIDNum) && proPriceDic.ContainsKey (tempPriceIDNum)) {
							newProduct.price = proPriceDic [tempPriceIDNum];
							newProduct.amount = newProduct.price;
						}
						tempAllPros.Add (newProduct);
					}
				} else {
					// Each repeat raises count by one and adds one unit price. A product priced
					// 100 placed three times ends at count 3 and amount 300.
					ProductDtos tempProduct = GetProductsData (tempAllPros, roomPro.productID, false, roomPro.productPriceID);
					if (tempProduct != null) {
						tempProduct.count++;
						tempProduct.amount += tempProduct.price;
					}
				}
				// For category 10130 the area is realSize field 0 times field 2. For example,
				// "600_20_800" gives 600 × 800 = 480,000. A realSize without exactly three numeric
				// fields leaves the area at 0.
				if (roomPro.categoryID == 10130) {
					if (roomPro.ProductFloor != null && roomPro.ProductFloor.ProductID != null && roomPro.ProductFloor.ProductID != "0"
						&& roomPro.ProductFloor.ProductID.Length > 0) {
						//tile计算逻辑
						string[] strs = roomPro.realSize.Split('_');
						float tempWidth = 0;
						float tempThickness = 0;
						float tempArea = 0;
						if (strs.Length == 3 && float.TryParse(strs [0], out tempWidth) && float.TryParse(strs [2], out tempThickness)) {
							tempArea = tempWidth * tempThickness;
						}
						// This line is created only when the id parses and is in dbProductDic.
						// Repeats add their area to the existing line, so several pieces sum into
						// one area before the count is derived.
						if (ProductsListContainsIsHave (tempAllPros, roomPro.ProductFloor.ProductID)) {
							int tempNum = 0;
							if (int.TryParse (roomPro.ProductFloor.ProductID, out tempNum) && dbProductDic.ContainsKey (tempNum)) {
								Products dbProduct = dbProductDic [tempNum];
								ProductDtos newProduct = new ProductDtos ();
								newProduct.RoomGUID = roomDto.gUID;
								newProduct.productID = tempNum;
								newProduct.wallpaintRGB = string.Empty;
								newProduct.area = 0;
								newProduct.area = tempArea;
								newProduct.price = dbProduct.DefaultFinallyPrice;
								newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
								newProduct.IfShowPrice = dbProduct.CanSell;
								newProduct.imagepath = dbProduct.SmallImageURL;
								newProduct.name = dbProduct.Name;
								newProduct.isWucai = 1;
								newProduct.count = 1;
								newProduct.amount = dbProduct.DefaultFinallyPrice;
								newProduct.AreaSizeSquareMeters = dbProduct.AreaSizeSquareMeters;
								tempAllPros.Add (newProduct);
							}
						} else {
							ProductDtos tempProduct = GetProductsData (tempAllPros, roomPro.ProductFloor.ProductID);
							if (tempProduct != null) {
								tempProduct.area += tempArea;
							}
						}
					}
				}
				// The liangZhu area is the surface of a box with sides Depth, Width and Height:
				// 2(DW + DH + WH). For "400_300_2800" this is 120,000 + 1,120,000 + 840,000 =
				// 2,080,000, doubled to 4,160,000. With AreaSizeSquareMeters 1 the final count is
				// ceil(4.16) = 5.
				if (roomPro.liangZhuTexProID != null && roomPro.liangZhuTexProID != "0" && roomPro.liangZhuTexProID.Length > 0) {
					//增加梁柱的购物清单列表逻辑
					string[] temp = roomPro.realSize.Split('_');
					float Depth = 0;
					float Width = 0;
					float Height = 0;
					float tempArea = 0;
					if (temp.Length == 3 && float.TryParse (temp [0], out Depth) && float.TryParse (temp [1], out Width) && float.TryParse (temp [2], out Height)) {
						tempArea = (Depth * Width + Depth * Height + Width * Height) * 2;
					}
					// Unlike the ProductFloor line, this one is created even without a catalogue
					// entry. In that case price and AreaSizeSquareMeters stay at their defaults,
					// so no count is derived from the area.
					if (ProductsListContainsIsHave (tempAllPros, roomPro.liangZhuTexProID)) {
						int tempNum = 0;
						if (int.TryParse (roomPro.liangZhuTexProID, out tempNum)) {
							ProductDtos newProduct = new ProductDtos ();
							newProduct.RoomGUID = roomDto.gUID;
							newProduct.productID = tempNum;
							newProduct.wallpaintRGB = string.Empty;
							newProduct.area = 0;
							newProduct.area = tempArea;
							if (dbProductDic.ContainsKey (tempNum)) {
								Products dbProduct = dbProductDic [tempNum];
								newProduct.price = dbProduct.DefaultFinallyPrice;
								newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
								newProduct.IfShowPrice = dbProduct.CanSell;
								newProduct.imagepath = dbProduct.SmallImageURL;
								newProduct.name = dbProduct.Name;
								newProduct.amount = dbProduct.DefaultFinallyPrice;
								newProduct.AreaSizeSquareMeters = dbProduct.AreaSizeSquareMeters;
							}
							newProduct.isWucai = 1;
							newProduct.count = 1;
							tempAllPros.Add (newProduct);
						}
					} else {
						ProductDtos tempProduct = GetProductsData (tempAllPros, roomPro.liangZhuTexProID);
						if (tempProduct != null) {
							tempProduct.area += tempArea;
						}
					}
				}
			}
			// The room's walls are taken in WallGUIDList order, skipping unknown and deleted
			// gUIDs.
			foreach (string roomWallGUID  in roomDto.WallGUIDList) {
				RoomWallDto roomWall = null;
				if (roomWallDefDic.ContainsKey (roomWallGUID)) {
					roomWall = roomWallDefDic [roomWallGUID];
				}
				if (roomWall == null || roomWall.DeleteStatus == 1) {
					continue;
				}
				// These are the face-to-room maps built in the first pass.
				RoomDto wallMeshARoom = null;
				if (roomWallMeshAInRoom.ContainsKey (roomWall.gUID)) {
					wallMeshARoom = roomWallMeshAInRoom [roomWall.gUID];
				}
				RoomDto wallMeshBRoom = null;
				if (roomWallMeshBInRoom.ContainsKey (roomWall.gUID)) {
					wallMeshBRoom = roomWallMeshBInRoom [roomWall.gUID];
				}
				bool hasA = false;
				bool hasB = false;
				// hasA holds only when the A face was mapped to this very room, and the B test
				// below works the same way. A wall between two rooms therefore lists its A-face
				// items in one room and its B-face items in the other.
				if (wallMeshARoom != null && wallMeshARoom.gUID.Length > 5 && wallMeshARoom.gUID == roomDto.gUID) {
					hasA = true;
					if (roomWall.WallMeshATex != null) {
						_add.Invoke (roomProIDs, roomWall.WallMeshATex.ProductID);
					}
					_add.Invoke (roomProIDs, roomWall.WallMeshATiJiaoXianID);
					_add.Invoke (roomProIDs, roomWall.WallMeshADingXianID);
					// Lines whose WallMeshName is exactly "a" contribute ids here, while the area
					// steps below use a lower-cased Contains test on the name.
					foreach (YaoXianDto yaoXian  in roomWall.YaoXianList) {
						if (yaoXian.WallMeshName == "a") {
							if (yaoXian.WallTex != null) {
								_add.Invoke (roomProIDs, yaoXian.WallTex.ProductID);
							}
							if (yaoXian.YaoXianTex != null) {
								_add.Invoke (roomProIDs, yaoXian.YaoXianTex.ProductID);
							}	
						}	
					}
				}
				if (wallMeshBRoom != null && wallMeshBRoom.gUID.Length > 5 && wallMeshBRoom.gUID == roomDto.gUID) {
					hasB = true;
					if (roomWall.WallMeshBTex != null) {
						_add.Invoke (roomProIDs, roomWall.WallMeshBTex.ProductID);
					}
					_add.Invoke (roomProIDs, roomWall.WallMeshBTiJiaoXianID);
					_add.Invoke (roomProIDs, roomWall.WallMeshBDingXianID);
					foreach (YaoXianDto yaoXian  in roomWall.YaoXianList) {
						if (yaoXian.WallMeshName == "b") {
							if (yaoXian.WallTex != null) {
								_add.Invoke (roomProIDs, yaoXian.WallTex.ProductID);
							}
							if (yaoXian.YaoXianTex != null) {
								_add.Invoke (roomProIDs, yaoXian.YaoXianTex.ProductID);
							}	
						}	
					}
				}
				// The scan below looks at the wall's live lines on the room's face. It keeps the
				// lowest MarginFloor in temp_highest_MF with its GUID in temp_highest_yaoxianid,
				// and a second value in temp_highest_MF_2 with its GUID in yaoxianId. Both values
				// stay 0 when there are no such lines.
				float temp_highest_MF = 0f;
				float temp_highest_MF_2 = 0f;
				bool isHave = false;
				string yaoxianId = string.Empty;
				string temp_highest_yaoxianid = string.Empty;
				// Because this is an if/else-if, when both faces belong to this room only A-face
				// lines are scanned. The B-face area assignment later then compares its lines
				// against these A-face GUIDs.
				if (hasA) {
					if(roomWall.YaoXianList != null && roomWall.YaoXianList.Count > 0){
						foreach (YaoXianDto yaoXian  in roomWall.YaoXianList) {
							if (yaoXian == null || yaoXian.DeleteStatus == 1) {
								continue;
							}
							// The A-face scan skips any line whose lower-cased WallMeshName
							// contains "b".
							if (yaoXian.WallMeshName.ToLower ().Contains ("b")) {
								continue;
							}
							// The first live line seeds the lowest value and its GUID.
							if (!isHave) {
								temp_highest_MF = (float)yaoXian.MarginFloor;
								temp_highest_yaoxianid = yaoXian.GUID;
								isHave = true;
							} else {
								// Trace with MarginFloor 900 then 2400: MF becomes 900, and since
								// 2400 is not lower, MF_2 becomes 2400. With 2400 then 900, MF
								// starts at 2400, and 900 is lower, so MF_2 takes 2400 and MF
								// becomes 900. MF always ends at the minimum. With three or more
								// lines, MF_2 is whatever the last update set: 900, 300, 2400 ends
								// with MF_2 = 2400.
								if (temp_highest_MF > yaoXian.MarginFloor) {
									temp_highest_MF_2 = temp_highest_MF;
									temp_highest_MF = (float)yaoXian.MarginFloor;
									yaoxianId = temp_highest_yaoxianid;
									temp_highest_yaoxianid = yaoXian.GUID;
								} else {
									temp_highest_MF_2 = (float)yaoXian.MarginFloor;
									yaoxianId = yaoXian.GUID;
								}
							}
						}
					}	
				}else if (hasB) {
					// The B-face scan mirrors the A-face one, skipping lines whose lower-cased
					// name contains "a".
					if (roomWall.YaoXianList != null && roomWall.YaoXianList.Count > 0) {
						foreach(YaoXianDto yaoXian  in roomWall.YaoXianList){
							if (yaoXian == null || yaoXian.DeleteStatus == 1) {
								continue;
							}
							if (yaoXian.WallMeshName.ToLower().Contains("a")) {
								continue;
							}
							if (!isHave) {
								temp_highest_MF = (float)yaoXian.MarginFloor;
								temp_highest_yaoxianid = yaoXian.GUID;
								isHave = true;
							} else {
								if (temp_highest_MF > yaoXian.MarginFloor) {
									temp_highest_MF_2 = temp_highest_MF;
									temp_highest_MF = (float)yaoXian.MarginFloor;
									yaoxianId = temp_highest_yaoxianid;
									temp_highest_yaoxianid = yaoXian.GUID;
								} else {
									temp_highest_MF_2 = (float)yaoXian.MarginFloor;
									yaoxianId = yaoXian.GUID;
								}
							}
						}
					}
				}
				RoomPointDto beginPoint = null;
				RoomPointDto endPoint = null;
				if (!string.IsNullOrEmpty (roomWall.BeginPointGUID) && roomPointDefDic.ContainsKey (roomWall.BeginPointGUID)) {
					beginPoint = roomPointDefDic [roomWall.BeginPointGUID];
				}
				if (!string.IsNullOrEmpty (roomWall.EndPointGUID) && roomPointDefDic.ContainsKey (roomWall.EndPointGUID)) {
					endPoint = roomPointDefDic [roomWall.EndPointGUID];
				}
				// tempWallMeshArea is the full face, htempWallMeshArea is the band above MF_2, and
				// tempWallMeshArea_y is the band between MF and MF_2, or above MF when there is no
				// second value. All three stay 0 when either end point is missing.
				double tempWallMeshArea = 0;
				double tempWallMeshArea_y = 0;
				double htempWallMeshArea = 0;
				if (beginPoint != null && endPoint != null) {
					Vector2 tempBeigneP = new Vector2 ((float)beginPoint.x, (float)beginPoint.y);
					Vector2 tempEndP = new Vector2 ((float)endPoint.x, (float)endPoint.y);
					// The plan distance between the end points is multiplied by Scale, and the
					// height is returnRoomHeight times exceptNum times Scale.
					float tempLenth = Vector2.Distance (tempBeigneP, tempEndP) * (float)(returnProgramData.Scale);
					float tempHeight = (float)(ShareMethods.returnRoomHeight (roomDto) * ShareMethods.exceptNum * returnProgramData.Scale);
					tempWallMeshArea = tempLenth * tempHeight;
					//计算面积
					if (temp_highest_MF_2 > 0) {
						// Example: length 4000, height 2800, MF 900, MF_2 2400. The full face is
						// 11,200,000. The top band is 4000 × 400 = 1,600,000. The middle band is
						// 4000 × 1900 − 1,600,000 = 6,000,000, which equals 4000 × 1500.
						htempWallMeshArea = tempLenth * (tempHeight - temp_highest_MF_2);
						tempWallMeshArea_y = tempLenth * (tempHeight - temp_highest_MF)- htempWallMeshArea;
					} else if (temp_highest_MF > 0) {
						// With a single line, the whole band from that line to the top is charged
						// to it.
						tempWallMeshArea_y = tempLenth * (tempHeight - temp_highest_MF);
					}
				}
				// Opening areas are split three ways: the remainder goes against the full face,
				// the part between the lines goes against the middle band, and the part above MF_2
				// goes against the top band.
				double tempWallDoor_Area = 0;
				double tempWallDoor_Area_y = 0;
				double tempWallDoor_Area_top = 0;
				// Contains is a substring test on the "_"-joined gUIDs. A wall already handled in
				// this room skips all three opening loops, leaving the opening totals at 0 and
				// adding no further lines.
				if (!alreadydetectionwall.Contains (roomWall.gUID)) {
					if (roomWall.WallDoorList != null && roomWall.WallDoorList.Count > 0) {
						foreach (RoomWallDoorDto roomWallDoor  in roomWall.WallDoorList) {
							if (roomWallDoor == null || roomWallDoor.DeleteStatus == 1) {
								continue;
							}
							// Opening ids are listed even when isGaiaDefault is set; only
							// non-default openings get a shopping line below.
							_add.Invoke (roomProIDs, roomWallDoor.doorProductID);
							// Fields 0 and 2 of realSize are taken as width and height, and any
							// other layout skips the area split for that opening.
							string[] strs = roomWallDoor.realSize.Split ('_');
							float tempWidth = 0;
							float tempHeight = 0;
							if (strs.Length == 3 && float.TryParse (strs [0], out tempWidth) && float.TryParse (strs [2], out tempHeight)) {
								float needdeal = 0f;
								float needdeal_y = 0f;
								float finalResult_tempArea = 0f;

								// Only the height reaching above MF_2 is charged to the top band.
								if (temp_highest_MF_2 > 0f && (roomWallDoor.marginFloor + tempHeight) > temp_highest_MF_2) {
									needdeal = (float)roomWallDoor.marginFloor + tempHeight - temp_highest_MF_2;
									if (needdeal > 0) {
										tempWallDoor_Area_top += tempWidth * (needdeal);
									} else {
										needdeal = 0f;
									}
								}
								// Example with MF 900 and MF_2 2400: a door at marginFloor 0, 900
								// wide and 2100 high does not reach 2400, so needdeal stays 0.
								// needdeal_y is 2100 − 900 = 1200, which adds 1,080,000 to
								// tempWallDoor_Area_y.
								if (temp_highest_MF > 0f && (roomWallDoor.marginFloor + tempHeight) > temp_highest_MF) {
									needdeal_y = (float)roomWallDoor.marginFloor + tempHeight - temp_highest_MF - needdeal;
									if (needdeal_y > 0) {
										tempWallDoor_Area_y += tempWidth * (needdeal_y);
									} else {
										needdeal_y = 0f;
									}
								}
								// The height left after both bands is charged to the full face. In
								// the door example that is 900, adding 810,000 to
								// tempWallDoor_Area.
								finalResult_tempArea = tempHeight - needdeal_y - needdeal;
								tempWallDoor_Area += tempWidth * finalResult_tempArea;
							}
							// Openings become counted lines with isWucai 0. Price is 0 and the
							// price id is "0" unless the catalogue knows the product. A repeat
							// adds one count and one unit price.
							if (!roomWallDoor.isGaiaDefault) {
								if (ProductsListContainsIsHave (tempAllPros, roomWallDoor.doorProductID)) {
									int tempNum = 0;
									if (int.TryParse (roomWallDoor.doorProductID, out tempNum)) {
										ProductDtos newProduct = new ProductDtos ();
										newProduct.RoomGUID = roomDto.gUID;
										newProduct.productID = tempNum;
										newProduct.price = 0;
										newProduct.count = 1;
										newProduct.productPriceID = "0";
										newProduct.amount = 0;
										newProduct.isWucai = 0;
										if (dbProductDic.ContainsKey (newProduct.productID)) {
											Products db_product = dbProductDic [newProduct.productID];
											newProduct.price = db_product.DefaultFinallyPrice;
											newProduct.productPriceID = db_product.DefaultPriceID + string.Empty;
											newProduct.amount = db_product.DefaultFinallyPrice;
										}
										tempAllPros.Add (newProduct);
									}
								} else {
									ProductDtos tempProduct = GetProductsData (tempAllPros, roomWallDoor.doorProductID);
									if (tempProduct != null) {
										tempProduct.count++;
										tempProduct.amount += tempProduct.price;
									}
								}
							}
						}
					}
					// Windows follow the same rules as doors and add to the same three totals.
					if (roomWall.WallWindowList != null && roomWall.WallWindowList.Count > 0) {
						foreach (RoomWallWindowDto roomWallWindow  in roomWall.WallWindowList) {
							if (roomWallWindow == null || roomWallWindow.DeleteStatus == 1) {
								continue;
							}
							_add.Invoke (roomProIDs, roomWallWindow.doorProductID);
							string[] strs = roomWallWindow.realSize.Split ('_');
							float tempWidth = 0;
							float tempHeight = 0;
							if (strs.Length == 3 && float.TryParse (strs [0], out tempWidth) && float.TryParse (strs [2], out tempHeight)) {
								float needdeal = 0f;
								float needdeal_y = 0f;
								float finalResult_tempArea = 0f;
								if (temp_highest_MF_2 > 0f && (roomWallWindow.marginFloor + tempHeight) > temp_highest_MF_2) {
									needdeal = (float)roomWallWindow.marginFloor + tempHeight - temp_highest_MF_2;
									if (needdeal > 0) {
										tempWallDoor_Area_top += tempWidth * (needdeal);
									} else {
										needdeal = 0f;
									}
								}
								if (temp_highest_MF > 0f && (roomWallWindow.marginFloor + tempHeight) > temp_highest_MF) {
									needdeal_y = (float)roomWallWindow.marginFloor + tempHeight - temp_highest_MF - needdeal;
									if (needdeal_y > 0) {
										tempWallDoor_Area_y += tempWidth * (needdeal_y);
									} else {
										needdeal_y = 0f;
									}
								}
								finalResult_tempArea = tempHeight - needdeal_y - needdeal;
								tempWallDoor_Area += tempWidth * finalResult_tempArea;
							}
							if (!roomWallWindow.isGaiaDefault) {
								if (ProductsListContainsIsHave (tempAllPros, roomWallWindow.doorProductID)) {
									int tempNum = 0;
									if (int.TryParse (roomWallWindow.doorProductID, out tempNum)) {
										ProductDtos newProduct = new ProductDtos ();
										newProduct.RoomGUID = roomDto.gUID;
										newProduct.productID = tempNum;
										newProduct.price = 0;
										newProduct.count = 1;
										newProduct.productPriceID = "0";
										newProduct.amount = 0;
										newProduct.isWucai = 0;
										if (dbProductDic.ContainsKey (newProduct.productID)) {
											Products db_product = dbProductDic [newProduct.productID];
											newProduct.price = db_product.DefaultFinallyPrice;
											newProduct.productPriceID = db_product.DefaultPriceID + string.Empty;
											newProduct.amount = db_product.DefaultFinallyPrice;
										}
										tempAllPros.Add (newProduct);
									}
								} else {
									ProductDtos tempProduct = GetProductsData (tempAllPros, roomWallWindow.doorProductID);
									if (tempProduct != null) {
										tempProduct.count++;
										tempProduct.amount += tempProduct.price;
									}
								}
							}
						}
					}
					// Holes follow the same rules again and share the same totals.
					if (roomWall.WallHoleList != null && roomWall.WallHoleList.Count > 0) {
						foreach (RoomWallHoleDto roomWallHole  in roomWall.WallHoleList) {
							if (roomWallHole == null || roomWallHole.DeleteStatus == 1) {
								continue;
							}
							_add.Invoke (roomProIDs, roomWallHole.doorProductID);
							string[] strs = roomWallHole.realSize.Split ('_');
							float tempWidth = 0;
							float tempHeight = 0;
							if (strs.Length == 3 && float.TryParse (strs [0], out tempWidth) && float.TryParse (strs [2], out tempHeight)) {
								float needdeal = 0f;
								float needdeal_y = 0f;
								float finalResult_tempArea = 0f;
								if (temp_highest_MF_2 > 0f && (roomWallHole.marginFloor + tempHeight) > temp_highest_MF_2) {
									needdeal = (float)roomWallHole.marginFloor + tempHeight - temp_highest_MF_2;
									if (needdeal > 0) {
										tempWallDoor_Area_top += tempWidth * (needdeal);
									} else {
										needdeal = 0f;
									}
								}
								if (temp_highest_MF > 0f && (roomWallHole.marginFloor + tempHeight) > temp_highest_MF) {
									needdeal_y = (float)roomWallHole.marginFloor + tempHeight - temp_highest_MF - needdeal;
									if (needdeal_y > 0) {
										tempWallDoor_Area_y += tempWidth * (needdeal_y);
									} else {
										needdeal_y = 0f;
									}
								}
								finalResult_tempArea = tempHeight - needdeal_y - needdeal;
								tempWallDoor_Area += tempWidth * finalResult_tempArea;
							}
							if (!roomWallHole.isGaiaDefault) {
								if (ProductsListContainsIsHave (tempAllPros, roomWallHole.doorProductID)) {
									int tempNum = 0;
									if (int.TryParse (roomWallHole.doorProductID, out tempNum)) {
										ProductDtos newProduct = new ProductDtos ();
										newProduct.RoomGUID = roomDto.gUID;
										newProduct.productID = tempNum;
										newProduct.price = 0;
										newProduct.count = 1;
										newProduct.productPriceID = "0";
										newProduct.amount = 0;
										newProduct.isWucai = 0;
										if (dbProductDic.ContainsKey (newProduct.productID)) {
											Products db_product = dbProductDic [newProduct.productID];
											newProduct.price = db_product.DefaultFinallyPrice;
											newProduct.productPriceID = db_product.DefaultPriceID + string.Empty;
											newProduct.amount = db_product.DefaultFinallyPrice;
										}
										tempAllPros.Add (newProduct);
									}
								} else {
									ProductDtos tempProduct = GetProductsData (tempAllPros, roomWallHole.doorProductID);
									if (tempProduct != null) {
										tempProduct.count++;
										tempProduct.amount += tempProduct.price;
									}
								}
							}
						}
					}
				}
				// The full face loses only the remainder parts of openings and is not floored. The
				// two bands lose their own parts and are floored at 0. With the door example,
				// 11,200,000 − 810,000 = 10,390,000 and 6,000,000 − 1,080,000 = 4,920,000.
				tempWallMeshArea -= tempWallDoor_Area;
				tempWallMeshArea_y -= tempWallDoor_Area_y;
				if(tempWallMeshArea_y < 0){
					tempWallMeshArea_y = 0;
				}
				htempWallMeshArea -= tempWallDoor_Area_top;
				if(htempWallMeshArea < 0){
					htempWallMeshArea = 0;
				}
				if (hasA) {
					//WallMeshA
					if (!string.IsNullOrEmpty (roomWall.WallmeshATextureID) && roomWall.WallmeshATextureID != "0") {
						// The face texture line carries the face area. A repeat of the same
						// texture in this room, on this wall or another, adds its area to the
						// existing line, so the count is later derived from the sum.
						int tempNum = 0;
						if (int.TryParse (roomWall.WallmeshATextureID, out tempNum)) {
							if (ProductsListContainsIsHave (tempAllPros, roomWall.WallmeshATextureID)) {
								ProductDtos newProduct = new ProductDtos ();
								newProduct.RoomGUID = wallMeshARoom.gUID;
								newProduct.productID = tempNum;
								newProduct.wallpaintRGB = string.Empty;
								newProduct.area = tempWallMeshArea;
								if (dbProductDic != null) {
									if (dbProductDic.ContainsKey (tempNum)) {
										Products dbProduct = dbProductDic [tempNum];
										newProduct.price = dbProduct.DefaultFinallyPrice;
										newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
										newProduct.IfShowPrice = dbProduct.CanSell;
										newProduct.imagepath = dbProduct.SmallImageURL;
										newProduct.name = dbProduct.Name;
										newProduct.amount = dbProduct.DefaultFinallyPrice;
										newProduct.AreaSizeSquareMeters = dbProduct.AreaSizeSquareMeters;
									}
								}
								newProduct.isWucai = 1;
								newProduct.count = 1;
								tempAllPros.Add (newProduct);
							} else {
								ProductDtos tempProduct = GetProductsData (tempAllPros, roomWall.WallmeshATextureID);
								if (tempProduct != null) {
									tempProduct.area += tempWallMeshArea;
								}
							}
						}
					}
					// For each A-face line, a YaoXianTex line with area 0 may be made, followed by
					// a WallTex line. The WallTex line gets the middle band if it belongs to the
					// lowest line, the top band if it belongs to the yaoxianId line, and 0
					// otherwise.
					if (roomWall.YaoXianList != null && roomWall.YaoXianList.Count > 0) {
						foreach (YaoXianDto yaoXian  in roomWall.YaoXianList) {
							if (yaoXian == null || yaoXian.DeleteStatus == 1) {
								continue;
							}
							if (yaoXian.WallMeshName.ToLower ().Contains ("b")) {
								continue;
							}
							int tempNum_YaoXian = 0;
							// A line without a trim texture still has its WallTex listed; a trim id that
							// does not parse skips the whole line, including its WallTex.
							bool hasTrim = yaoXian.YaoXianTex != null && !string.IsNullOrEmpty (yaoXian.YaoXianTex.ProductID);
							if (hasTrim && !int.TryParse (yaoXian.YaoXianTex.ProductID, out tempNum_YaoXian)) {
								continue;
							}
							// A trim line is only ever created, never counted up, and its area is
							// 0.
							if (hasTrim && ProductsListContainsIsHave (tempAllPros, yaoXian.YaoXianTex.ProductID)) {
								ProductDtos newProduct = new ProductDtos ();
								newProduct.RoomGUID = wallMeshARoom.gUID;
								newProduct.productID = tempNum_YaoXian;
								newProduct.wallpaintRGB = string.Empty;
								newProduct.area = 0;
								if (dbProductDic.ContainsKey (tempNum_YaoXian)) {
									Products dbProduct = dbProductDic [tempNum_YaoXian];
									newProduct.price = dbProduct.DefaultFinallyPrice;
									newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
									newProduct.IfShowPrice = dbProduct.CanSell;
									newProduct.imagepath = dbProduct.SmallImageURL;
									newProduct.name = dbProduct.Name;
									newProduct.amount = dbProduct.DefaultFinallyPrice;
								}
								newProduct.isWucai = 1;
								newProduct.count = 1;
								tempAllPros.Add (newProduct);
							}
							int tempNum_YaoXianTex = 0;
							// The WallTex id must parse to a non-zero value and be in
							// dbProductDic. When the id is a repeat, the band area is added to the
							// existing line only if this line is one of the two selected ones.
							if (yaoXian.WallTex != null && !string.IsNullOrEmpty (yaoXian.WallTex.ProductID) && int.TryParse (yaoXian.WallTex.ProductID, out tempNum_YaoXianTex) && int.Parse (yaoXian.WallTex.ProductID) != 0 && dbProductDic.ContainsKey (int.Parse (yaoXian.WallTex.ProductID))) {
								//购物清单
								if (ProductsListContainsIsHave (tempAllPros, yaoXian.WallTex.ProductID)) {
									ProductDtos newProduct = new ProductDtos ();
									newProduct.RoomGUID = wallMeshARoom.gUID;
									newProduct.productID = tempNum_YaoXianTex;
									newProduct.wallpaintRGB = string.Empty;
									newProduct.area = 0;
									// Continuing the example, the WallTex of the 900 line gets
									// 4,920,000, and the WallTex of the 2400 line gets 1,600,000,
									// because no opening reaches 2400 and the top band is
									// unchanged.
									if (yaoXian.GUID == temp_highest_yaoxianid) {
										newProduct.area = tempWallMeshArea_y;
									} else if (yaoXian.GUID == yaoxianId) {
										newProduct.area = htempWallMeshArea;
									}
									if (dbProductDic.ContainsKey (tempNum_YaoXianTex)) {
										Products dbProduct = dbProductDic [tempNum_YaoXianTex];
										newProduct.price = dbProduct.DefaultFinallyPrice;
										newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
										newProduct.IfShowPrice = dbProduct.CanSell;
										newProduct.imagepath = dbProduct.SmallImageURL;
										newProduct.name = dbProduct.Name;
										newProduct.amount = dbProduct.DefaultFinallyPrice;
										newProduct.AreaSizeSquareMeters = dbProduct.AreaSizeSquareMeters;
									}
									newProduct.isWucai = 1;
									newProduct.count = 1;
									tempAllPros.Add (newProduct);
								} else {
									ProductDtos tempProduct = GetProductsData (tempAllPros, yaoXian.WallTex.ProductID);
									if (yaoXian.GUID == temp_highest_yaoxianid && tempProduct != null) {
										tempProduct.area += tempWallMeshArea_y;
									} else if (yaoXian.GUID == yaoxianId && tempProduct != null) {
										tempProduct.area += htempWallMeshArea;

									}
								}
							}
						}
					}
					// The face's TiJiaoXian and DingXian each get at most one line per id in the
					// room, and repeats change nothing.
					int tempNum_TiJiaoXian = 0;
					if (!string.IsNullOrEmpty (roomWall.WallMeshATiJiaoXianID) && int.TryParse (roomWall.WallMeshATiJiaoXianID, out tempNum_TiJiaoXian) && int.Parse (roomWall.WallMeshATiJiaoXianID) != 0 && ProductsListContainsIsHave (tempAllPros, roomWall.WallMeshATiJiaoXianID)) {
						ProductDtos newProduct_TJX = new ProductDtos ();
						newProduct_TJX.RoomGUID = wallMeshARoom.gUID;
						newProduct_TJX.productID = tempNum_TiJiaoXian;
						newProduct_TJX.wallpaintRGB = string.Empty;
						newProduct_TJX.area = 0;
						if (dbProductDic.ContainsKey (tempNum_TiJiaoXian)) {
							Products dbProduct = dbProductDic [tempNum_TiJiaoXian];
							newProduct_TJX.price = dbProduct.DefaultFinallyPrice;
							newProduct_TJX.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct_TJX.IfShowPrice = dbProduct.CanSell;
							newProduct_TJX.imagepath = dbProduct.SmallImageURL;
							newProduct_TJX.name = dbProduct.Name;
							newProduct_TJX.amount = dbProduct.DefaultFinallyPrice;
						}
						newProduct_TJX.isWucai = 1;
						newProduct_TJX.count = 1;
						tempAllPros.Add (newProduct_TJX);
					}
					int tempNum_DingXian = 0;
					if (!string.IsNullOrEmpty (roomWall.WallMeshADingXianID) && int.TryParse (roomWall.WallMeshADingXianID, out tempNum_DingXian) && int.Parse (roomWall.WallMeshADingXianID) != 0 && ProductsListContainsIsHave (tempAllPros, roomWall.WallMeshADingXianID)) {
						ProductDtos newProduct_DingXian = new ProductDtos ();
						newProduct_DingXian.RoomGUID = wallMeshARoom.gUID;
						newProduct_DingXian.productID = tempNum_DingXian;
						newProduct_DingXian.wallpaintRGB = string.Empty;
						newProduct_DingXian.area = 0;
						if (dbProductDic.ContainsKey (tempNum_DingXian)) {
							Products dbProduct = dbProductDic [tempNum_DingXian];
							newProduct_DingXian.price = dbProduct.DefaultFinallyPrice;
							newProduct_DingXian.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct_DingXian.IfShowPrice = dbProduct.CanSell;
							newProduct_DingXian.imagepath = dbProduct.SmallImageURL;
							newProduct_DingXian.name = dbProduct.Name;
							newProduct_DingXian.amount = dbProduct.DefaultFinallyPrice;
						}
						newProduct_DingXian.isWucai = 1;
						newProduct_DingXian.count = 1;
						tempAllPros.Add (newProduct_DingXian);
					}
				}
				// The B face mirrors the A face, using the B ids and wallMeshBRoom.
				if (hasB) {
					if (!string.IsNullOrEmpty (roomWall.WallmeshBTextureID) && roomWall.WallmeshBTextureID != "0") {
						int tempNum = 0;
						if (int.TryParse (roomWall.WallmeshBTextureID, out tempNum)) {
							if (ProductsListContainsIsHave (tempAllPros, roomWall.WallmeshBTextureID)) {
								ProductDtos newProduct = new ProductDtos ();
								newProduct.RoomGUID = wallMeshBRoom.gUID;
								newProduct.productID = tempNum;
								newProduct.wallpaintRGB = string.Empty;
								newProduct.area = tempWallMeshArea;
								if (dbProductDic.ContainsKey (tempNum)) {
									Products dbProduct = dbProductDic [tempNum];
									newProduct.price = dbProduct.DefaultFinallyPrice;
									newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
									newProduct.IfShowPrice = dbProduct.CanSell;
									newProduct.imagepath = dbProduct.SmallImageURL;
									newProduct.name = dbProduct.Name;
									newProduct.amount = dbProduct.DefaultFinallyPrice;
									newProduct.AreaSizeSquareMeters = dbProduct.AreaSizeSquareMeters;
								}
								newProduct.isWucai = 1;
								newProduct.count = 1;
								tempAllPros.Add (newProduct);
							} else {
								ProductDtos tempProduct = GetProductsData (tempAllPros, roomWall.WallmeshBTextureID);
								if (tempProduct != null) {
									tempProduct.area += tempWallMeshArea;
								}
							}
						}
					}
					if (roomWall.YaoXianList != null && roomWall.YaoXianList.Count > 0) {
						foreach (YaoXianDto yaoXian  in roomWall.YaoXianList) {
							if (yaoXian == null || yaoXian.DeleteStatus == 1) {
								continue;
							}
							if (yaoXian.WallMeshName.ToLower ().Contains ("a")) {
								continue;
							}
							int tempNum_YaoXian = 0;
							bool hasTrim = yaoXian.YaoXianTex != null && !string.IsNullOrEmpty (yaoXian.YaoXianTex.ProductID);
							if (hasTrim && !int.TryParse (yaoXian.YaoXianTex.ProductID, out tempNum_YaoXian)) {
								continue;
							}
							if (hasTrim && ProductsListContainsIsHave (tempAllPros, yaoXian.YaoXianTex.ProductID)) {
								ProductDtos newProduct = new ProductDtos ();
								newProduct.RoomGUID = wallMeshBRoom.gUID;
								newProduct.productID = tempNum_YaoXian;
								newProduct.wallpaintRGB = string.Empty;
								newProduct.area = 0;
								newProduct.isWucai = 1;
								newProduct.count = 1;
								if (dbProductDic.ContainsKey (tempNum_YaoXian)) {
									Products dbProduct = dbProductDic [tempNum_YaoXian];
									newProduct.price = dbProduct.DefaultFinallyPrice;
									newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
									newProduct.IfShowPrice = dbProduct.CanSell;
									newProduct.imagepath = dbProduct.SmallImageURL;
									newProduct.name = dbProduct.Name;
									newProduct.amount = dbProduct.DefaultFinallyPrice;
								}
								tempAllPros.Add (newProduct);
							}
							int tempNum_YaoXianTex = 0;
							// The B-side test checks that WallTex exists before reading
							// WallTex.ProductID, like the A side.
							if (yaoXian.WallTex != null && yaoXian.WallTex.ProductID != null && yaoXian.WallTex.ProductID.Length > 0 && int.TryParse (yaoXian.WallTex.ProductID, out tempNum_YaoXianTex) && int.Parse (yaoXian.WallTex.ProductID) != 0 && dbProductDic.ContainsKey (int.Parse (yaoXian.WallTex.ProductID))) {
								//购物清单
								if (ProductsListContainsIsHave (tempAllPros, yaoXian.WallTex.ProductID)) {
									ProductDtos newProduct = new ProductDtos ();
									newProduct.RoomGUID = wallMeshBRoom.gUID;
									newProduct.productID = tempNum_YaoXianTex;
									newProduct.wallpaintRGB = string.Empty;
									// The band choice is the same as on the A face. Setting
									// isWucai and count before the catalogue fields gives the same
									// line as the A-side order.
									if (yaoXian.GUID == temp_highest_yaoxianid) {
										newProduct.area = tempWallMeshArea_y;
									} else if (yaoXian.GUID == yaoxianId) {
										
										newProduct.area = htempWallMeshArea;
									}
									newProduct.isWucai = 1;
									newProduct.count = 1;
									if (dbProductDic.ContainsKey (tempNum_YaoXianTex)) {
										Products dbProduct = dbProductDic [tempNum_YaoXianTex];
										newProduct.price = dbProduct.DefaultFinallyPrice;
										newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
										newProduct.IfShowPrice = dbProduct.CanSell;
										newProduct.imagepath = dbProduct.SmallImageURL;
										newProduct.name = dbProduct.Name;
										newProduct.amount = dbProduct.DefaultFinallyPrice;
										newProduct.AreaSizeSquareMeters = dbProduct.AreaSizeSquareMeters;
									}
									tempAllPros.Add (newProduct);
								} else {
									ProductDtos tempProduct = GetProductsData (tempAllPros, yaoXian.WallTex.ProductID);
									if (yaoXian.GUID == temp_highest_yaoxianid && tempProduct != null) {
										tempProduct.area += tempWallMeshArea_y;

									} else if (yaoXian.GUID == yaoxianId && tempProduct != null) {
										tempProduct.area += htempWallMeshArea;

									}
								}
							}
						}
					}
					// As on the A face, these lines are only created, never counted up.
					int tempNum_TiJiaoXian = 0;
					if (!string.IsNullOrEmpty (roomWall.WallMeshBTiJiaoXianID) && int.TryParse (roomWall.WallMeshBTiJiaoXianID, out tempNum_TiJiaoXian) && int.Parse (roomWall.WallMeshBTiJiaoXianID) != 0 && ProductsListContainsIsHave (tempAllPros, roomWall.WallMeshBTiJiaoXianID)) {
						ProductDtos newProduct_TJX = new ProductDtos ();
						newProduct_TJX.RoomGUID = wallMeshBRoom.gUID;
						newProduct_TJX.productID = tempNum_TiJiaoXian;
						newProduct_TJX.wallpaintRGB = string.Empty;
						newProduct_TJX.area = 0;
						newProduct_TJX.isWucai = 1;
						newProduct_TJX.count = 1;
						if (dbProductDic.ContainsKey (tempNum_TiJiaoXian)) {
							Products dbProduct = dbProductDic [tempNum_TiJiaoXian];
							newProduct_TJX.price = dbProduct.DefaultFinallyPrice;
							newProduct_TJX.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct_TJX.IfShowPrice = dbProduct.CanSell;
							newProduct_TJX.imagepath = dbProduct.SmallImageURL;
							newProduct_TJX.name = dbProduct.Name;
							newProduct_TJX.amount = dbProduct.DefaultFinallyPrice;
						}
						tempAllPros.Add (newProduct_TJX);
					}
					int tempNum_DingXian = 0;
					if (!string.IsNullOrEmpty (roomWall.WallMeshBDingXianID) && int.TryParse (roomWall.WallMeshBDingXianID, out tempNum_DingXian) && int.Parse (roomWall.WallMeshBDingXianID) != 0 && ProductsListContainsIsHave (tempAllPros, roomWall.WallMeshBDingXianID)) {
						ProductDtos newProduct_DingXian = new ProductDtos ();
						newProduct_DingXian.RoomGUID = wallMeshBRoom.gUID;
						newProduct_DingXian.productID = tempNum_DingXian;
						newProduct_DingXian.wallpaintRGB = string.Empty;
						newProduct_DingXian.area = 0;
						newProduct_DingXian.isWucai = 1;
						newProduct_DingXian.count = 1;
						if (dbProductDic.ContainsKey (tempNum_DingXian)) {
							Products dbProduct = dbProductDic [tempNum_DingXian];
							newProduct_DingXian.price = dbProduct.DefaultFinallyPrice;
							newProduct_DingXian.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct_DingXian.IfShowPrice = dbProduct.CanSell;
							newProduct_DingXian.imagepath = dbProduct.SmallImageURL;
							newProduct_DingXian.name = dbProduct.Name;
							newProduct_DingXian.amount = dbProduct.DefaultFinallyPrice;
						}
						tempAllPros.Add (newProduct_DingXian);
					}
				}
				// Marks the wall as handled, so a second appearance in this room skips its
				// openings.
				alreadydetectionwall += "_" + roomWall.gUID;
			}
			//地面淘
			foreach (RoomProductSubTexture subPro  in ShareMethods.currentProgramData.roomProSubTexs) {
				// Room-level sub-textures are again read from ShareMethods.currentProgramData,
				// matched by roomGUID and excluding "_xnt" names. They become counted lines priced
				// from the catalogue, with isWucai left at its default, and their ids are not
				// added to roomProIDs here.
				if (subPro == null || subPro.DeleteStatus == 1 || subPro.subName.ToLower ().Contains ("_xnt")) {
					continue;
				}
				if (subPro.roomGUID == roomDto.gUID) {
					if (ProductsListContainsIsHave (tempAllPros, subPro.productID)) {
						int tempNum = 0;
						if (int.TryParse (subPro.productID, out tempNum)) {
							ProductDtos newProduct = new ProductDtos ();
							newProduct.RoomGUID = roomDto.gUID;
							newProduct.productID = tempNum;
							newProduct.price = 0;
							newProduct.count = 1;
							newProduct.productPriceID = "0";
							newProduct.amount = 0;
							if (dbProductDic.ContainsKey (newProduct.productID)) {
								Products db_product = dbProductDic [newProduct.productID];
								newProduct.price = db_product.DefaultFinallyPrice;
								newProduct.productPriceID = db_product.DefaultPriceID + string.Empty;
								newProduct.amount = db_product.DefaultFinallyPrice;
							}
							tempAllPros.Add (newProduct);
						}
					} else {
						ProductDtos tempProduct = GetProductsData (tempAllPros, subPro.productID);
						if (tempProduct != null) {
							tempProduct.count++;
							tempProduct.amount += tempProduct.price;
						}
					}
				}
			}
			// Each live BoDaXian adds up to two counted lines, one per texture, and repeats raise
			// count and amount by one unit price.
			if (roomDto.BoDaXianList != null && roomDto.BoDaXianList.Count > 0) {
				foreach(BoDaXianDto boDaXian  in roomDto.BoDaXianList){
					if (boDaXian == null || boDaXian.DeleteStatus == 1) {
						continue;
					}
					if (boDaXian.BoDaXianTex != null && !string.IsNullOrEmpty (boDaXian.BoDaXianTex.ProductID)) {
						_add.Invoke (roomProIDs, boDaXian.BoDaXianTex.ProductID);
						if (ProductsListContainsIsHave (tempAllPros, boDaXian.BoDaXianTex.ProductID)) {
							int tempNum = 0;
							if (int.TryParse (boDaXian.BoDaXianTex.ProductID, out tempNum)) {
								ProductDtos newProduct = new ProductDtos ();
								newProduct.RoomGUID = roomDto.gUID;
								newProduct.productID = tempNum;
								newProduct.price = 0;
								newProduct.count = 1;
								newProduct.productPriceID = "0";
								newProduct.amount = 0;
								if (dbProductDic.ContainsKey (newProduct.productID)) {
									Products db_product = dbProductDic [newProduct.productID];
									newProduct.price = db_product.DefaultFinallyPrice;
									newProduct.productPriceID = db_product.DefaultPriceID + string.Empty;
									newProduct.amount = db_product.DefaultFinallyPrice;
								}
								tempAllPros.Add (newProduct);
							}
						} else {
							ProductDtos tempProduct = GetProductsData (tempAllPros, boDaXian.BoDaXianTex.ProductID);
							if (tempProduct != null) {
								tempProduct.count++;
								tempProduct.amount += tempProduct.price;
							}
						}
					}
					if(boDaXian.FloorTex != null && !string.IsNullOrEmpty(boDaXian.FloorTex.ProductID)){
						_add.Invoke (roomProIDs, boDaXian.FloorTex.ProductID);
						if (ProductsListContainsIsHave (tempAllPros, boDaXian.FloorTex.ProductID)) {
							int tempNum = 0;
							if (int.TryParse (boDaXian.FloorTex.ProductID, out tempNum)) {
								ProductDtos newProduct = new ProductDtos ();
								newProduct.RoomGUID = roomDto.gUID;
								newProduct.productID = tempNum;
								newProduct.price = 0;
								newProduct.count = 1;
								newProduct.productPriceID = "0";
								newProduct.amount = 0;
								if (dbProductDic.ContainsKey (newProduct.productID)) {
									Products db_product = dbProductDic [newProduct.productID];
									newProduct.price = db_product.DefaultFinallyPrice;
									newProduct.productPriceID = db_product.DefaultPriceID + string.Empty;
									newProduct.amount = db_product.DefaultFinallyPrice;
								}
								tempAllPros.Add (newProduct);
							}
						} else {
							ProductDtos tempProduct = GetProductsData (tempAllPros, boDaXian.FloorTex.ProductID);
							if (tempProduct != null) {
								tempProduct.count++;
								tempProduct.amount += tempProduct.price;
							}
						}
					}
				}
			}
			// floorTextureID decides whether a line is made and keys that line, while the id put
			// in roomProIDs is read from FloorTex.ProductID.
			if (!string.IsNullOrEmpty (roomDto.floorTextureID) && roomDto.floorTextureID != "0") {
				_add.Invoke (roomProIDs, roomDto.FloorTex.ProductID);
				if (ProductsListContainsIsHave (tempAllPros, roomDto.floorTextureID)) {
					int tempNum = 0;
					if (int.TryParse (roomDto.floorTextureID, out tempNum)) {
						ProductDtos newProduct = new ProductDtos ();
						newProduct.RoomGUID = roomDto.gUID;
						newProduct.productID = tempNum;
						newProduct.wallpaintRGB = string.Empty;
						// The area is PolygonAreas of the room outline divided twice by exceptNum.
						// If a line with this id already exists in the room, for example from a
						// wall texture, the outline area is added to that line.
						newProduct.area = DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas (pointList.ToArray ()) / ShareMethods.exceptNum / ShareMethods.exceptNum;
						if (dbProductDic.ContainsKey (newProduct.productID)) {
							Products dbProduct = dbProductDic [newProduct.productID];
							newProduct.IfShowPrice = dbProduct.CanSell;
							newProduct.imagepath = dbProduct.SmallImageURL;
							newProduct.name = dbProduct.Name;
							newProduct.price = dbProduct.DefaultFinallyPrice;
							newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct.amount = dbProduct.DefaultFinallyPrice;
						}
						newProduct.isWucai = 1;
						newProduct.count = 1;
						tempAllPros.Add (newProduct);
					}
				} else {
					ProductDtos tempProduct = GetProductsData (tempAllPros, roomDto.floorTextureID);
					if (tempProduct != null) {
						tempProduct.area += DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas (pointList.ToArray ()) / ShareMethods.exceptNum / ShareMethods.exceptNum;
					}
				}
			}
			// The ceiling mirrors the floor, using the same outline area.
			if (!string.IsNullOrEmpty (roomDto.ceilingTextureID) && roomDto.ceilingTextureID != "0") {
				_add.Invoke (roomProIDs, roomDto.CeilingTex.ProductID);
				if (ProductsListContainsIsHave (tempAllPros, roomDto.ceilingTextureID)) {
					int tempNum = 0;
					if (int.TryParse (roomDto.ceilingTextureID, out tempNum)) {
						ProductDtos newProduct = new ProductDtos ();
						newProduct.RoomGUID = roomDto.gUID;
						newProduct.productID = tempNum;
						newProduct.wallpaintRGB = string.Empty;
						newProduct.area = DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas (pointList.ToArray ()) / ShareMethods.exceptNum / ShareMethods.exceptNum;
						if (dbProductDic.ContainsKey (newProduct.productID)) {
							Products dbProduct = dbProductDic [newProduct.productID];
							newProduct.IfShowPrice = dbProduct.CanSell;
							newProduct.imagepath = dbProduct.SmallImageURL;
							newProduct.name = dbProduct.Name;
							newProduct.price = dbProduct.DefaultFinallyPrice;
							newProduct.productPriceID = dbProduct.DefaultPriceID + string.Empty;
							newProduct.amount = dbProduct.DefaultFinallyPrice;
						}
						newProduct.isWucai = 1;
						newProduct.count = 1;
						tempAllPros.Add (newProduct);
					}
				} else {
					ProductDtos tempProduct = GetProductsData (tempAllPros, roomDto.ceilingTextureID);
					if (tempProduct != null) {
						tempProduct.area += DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas (pointList.ToArray ()) / ShareMethods.exceptNum / ShareMethods.exceptNum;
					}
				}
			}
			// Only lines that have both an area and a catalogue AreaSizeSquareMeters get a
			// recomputed count: ceil(area / 1,000,000 / AreaSizeSquareMeters). For example, area
			// 12,500,000 with size 2 gives ceil(6.25) = 7. amount is recalculated from the new
			// count.
			if (tempAllPros.Count > 0) {
				// This runs after every line of the room exists, so summed areas become counts in
				// one step. Lines without AreaSizeSquareMeters keep the count and amount they
				// accumulated.
				foreach (ProductDtos products  in tempAllPros) {
					if (products.AreaSizeSquareMeters > 0 && products.area > 0) {
						products.count = (int)Mathf.Ceil ((float)(products.area / 1000000 / products.AreaSizeSquareMeters));
						products.amount = products.price * products.count;
					}
				}
				//加属性
				foreach (ProductDtos productd  in tempAllPros) {
					// Name, image and IfShowPrice are copied from the catalogue for every line,
					// overwriting earlier values. CrossedPrice is set only here.
					if (dbProductDic.ContainsKey (productd.productID)) {
						Products dbProduct = dbProductDic [productd.productID];
						productd.IfShowPrice = dbProduct.CanSell;
						productd.imagepath = dbProduct.SmallImageURL;
						productd.name = dbProduct.Name;
						productd.CrossedPrice = dbProduct.DefaultCrossedPrice;
					} else {
						// A product missing from the catalogue gets IfShowPrice false but keeps
						// whatever price it was given.
						productd.IfShowPrice = false;
					}
				}
			}
			// allPros is the caller's list; it is only appended to, room by room in RoomList
			// order.
			if (tempAllPros.Count > 0) {
				allPros.AddRange (tempAllPros);
			}
			// Products is overwritten for every live room, and a room with no ids gets an empty
			// string.
			if (roomProIDs.Count > 0) {
				//当前房间产品IDs
				roomDto.Products = string.Join(",", roomProIDs.ToArray ());
			} else {
				roomDto.Products = string.Empty;
			}
		}
		// The only yield comes after all rooms are done, so the whole computation runs inside the
		// first MoveNext.
		yield return 0;
	}
}
