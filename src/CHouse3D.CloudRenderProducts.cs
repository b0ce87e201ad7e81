/*
 * Exports the products of one room into the Products list of a cloud render result, one entry per
 * exported product. It first builds the room outline, from the live GaiaRoom points when one
 * exists and otherwise from the room's point DTOs. It widens that outline with KuozhanDuoBianXing
 * and flattens it to the XZ plane. It then walks every product of the current program and keeps
 * those listed in the room or whose coordinate passes the test against the widened outline. Each
 * kept product takes one of three paths: a flat four-vertex item path when its model has no
 * positive size, a beam or column path handled by other helpers, or an ordinary furniture path
 * that records position, rotation, scale and texture. Scene objects are taken out of their parents
 * while their transforms are read and are put back afterwards. Any exception thrown inside a
 * product's try block is logged and the loop moves on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GaiaDrawingEnginee;
using DG.Tweening;

public partial class CHouse3D: MonoBehaviour
{
	/// <summary>
	/// Adds entries to cloudRender.Products and returns nothing. _room supplies the outline points,
	/// the product GUID list and the wall GUID list that the tests below use. The products
	/// themselves come from ShareMethods.currentProgramData, not from the room.
	/// </summary>
	void SetCloudRenderResultProductData(CloudRenderResult cloudRender, RoomDto _room)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("SetCloudRenderResultProductData start", false);

		// This helper is used here only to widen the room outline.
		GaiaDrawingEnginee.CadDrawHelp _DrawingHelper2D = new GaiaDrawingEnginee.CadDrawHelp (null, 5);
		List<UnityEngine.Vector3> _verticesPoint = new List<UnityEngine.Vector3> ();
		// A GaiaRoom found by the room GUID takes priority. When none is found, the outline is
		// rebuilt from the room's point DTOs in the else branch.
		GaiaRoom tempGaiaRoom = AccurateDrawShareMathods.current.GetGaiaRoomByRoomGUID (_room.gUID);
		List<UnityEngine.Vector3> kuozhanDuoBianXing = new List<UnityEngine.Vector3> ();
		if (tempGaiaRoom != null) {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("SetCloudRenderResultProductData 1", false);
			List<GaiaPoint> tempPointList = tempGaiaRoom.GetPoints ();
			foreach (GaiaPoint tempGaiaPoint in tempPointList) {
				_verticesPoint.Add (tempGaiaPoint.ToVector3 ());
			}
		} else {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("SetCloudRenderResultProductData 2", false);
			// A point whose lookup returns null or whose DeleteStatus is 1 is skipped. The DTO's y
			// value goes into the Vector3's z, so the outline lies in the XZ plane at height 0.
			foreach(string pointGUID in _room.PointGUIDList)
			{
				RoomPointDto _tempPointData = ShareMethods.GetPointDataByGUID(pointGUID);
				if(_tempPointData == null || _tempPointData.DeleteStatus == 1)
				{
					continue;
				}

				_verticesPoint.Add(new UnityEngine.Vector3((float)(_tempPointData.x),0,(float)(_tempPointData.y)));
			}
		}
		// The widened polygon is later flattened to 2D and tested against product coordinates that
		// are not listed in the room.
		kuozhanDuoBianXing =  _DrawingHelper2D.KuozhanDuoBianXing(_verticesPoint);

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("SetCloudRenderResultProductData 3", false);

		List<UnityEngine.Vector2> kuozhanVerticsPoints = new List<UnityEngine.Vector2>();
		// Each widened vertex becomes a Vector2 (x, z). When the helper returns null or an empty
		// list, this list stays empty, and only products listed in RoomProductDtoGUIDList can be
		// selected.
		if (kuozhanDuoBianXing != null && kuozhanDuoBianXing.Count > 0) {
			foreach (UnityEngine.Vector3 tempVect3 in kuozhanDuoBianXing) {
				kuozhanVerticsPoints.Add (new UnityEngine.Vector2 (tempVect3.x, tempVect3.z));
			}
		}

		// The loop covers every product of the program. A product is exported only if it is not
		// deleted, passes the mode filters and is selected for this room.
		foreach (RoomProductDto _pData in ShareMethods.currentProgramData.RoomProductDtoList) {

			if (_pData == null || _pData.DeleteStatus == 1) {
				continue;
			}
			// In home mode, products with any of the five listed category IDs are left out
			// entirely.
			if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode) {

				if (_pData.categoryID == 7333 || _pData.categoryID == 3305 || _pData.categoryID == 10110 || _pData.categoryID == 7396 || _pData.categoryID == 22390) {
					continue;
				}
			}
			RoomProductDto _roomProData = null;
			// A product listed in the room is taken without any geometry test. For any other
			// product, its coordinate string "x_y" is parsed, so "1.5_2.0" gives xx 1.5 and yy
			// 2.0. The product is taken when TriangleInPolygonOuterOther returns false for that
			// point against the widened outline.
			if (_room.RoomProductDtoGUIDList.Contains (_pData.gUID)) {
				_roomProData = _pData;
			} else { // handle the prodatca in the room polygon
				if (kuozhanVerticsPoints != null && kuozhanVerticsPoints.Count > 0) {
					// These parses run before the per-product try block. A coordinate that lacks
					// two numeric parts separated by '_' throws out of the whole method rather
					// than being logged.
					float xx = float.Parse (_pData.coordinate.Split ('_') [0]);
					float yy = float.Parse (_pData.coordinate.Split ('_') [1]);
					bool isInTri = DrawRoomScript.drawRoomScript.shareMathD.TriangleInPolygonOuterOther (kuozhanVerticsPoints, new UnityEngine.Vector2 (xx, yy));
					if (!isInTri) {
						_roomProData = _pData;
					}
				}
			}
			if (_roomProData == null) {
				continue;
			}

			// This applies only in home mode with a nonzero homeModeWallStatus. A product whose
			// scene object exists but is inactive is skipped there. A product with no scene object
			// at all continues.
			if (homeModeWallStatus != 0 && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode) {
				GameObject gObj = ShareMethods.GetProduct3DGObj (_roomProData.gUID);
				if (gObj != null && gObj.activeSelf == false) {
					continue;
				}
			}

			string gUID = _roomProData.gUID;

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultProductData 1 id =" + _roomProData.id, false);
			// The model is looked up by ModelID. A null model does not stop processing; the
			// product falls to the ordinary-product branch below.
			ProductModels productModel = CSencesController.Instance.fnGetProductModels(_roomProData.ModelID);
			// These two variables are declared per product and outside the try, so the finally
			// block can see which transform was detached and where it belongs.
			Transform detachedObj = null;
			Transform detachedParent = null;
			// A model whose Length, Weight and Height are all zero or below takes the first
			// branch, which exports four mesh corner points. Every other product, including one
			// whose model lookup returned null, takes the else branch.
			try {
				//创造瓶花时候
				if (productModel != null && productModel.Length <= 0 && productModel.Weight <= 0 && productModel.Height <= 0) {
					ShareMethods.shareMethods.AddLogStrMessage ("create pinhua  1 _pData = " + _pData.productID, false);
					//瓶花容器本身不创建瓶花
					if (_roomProData.categoryID == (int)ProductCategoryIDList.Category_KongTiao) {
						// A product in the Category_KongTiao category is not exported in this
						// branch. The continue still runs the finally block, which reattaches any
						// detached object.
						continue;
					}

					// If no scene object exists for this GUID, the DTO is still built, but
					// canAddPinHua stays false and nothing is added.
					GameObject tempPinhuaFurnitureObj = ShareMethods.GetProduct3DGObj (gUID);
					GameObject parentObj1 = null;
					// The object is taken out of its parent so that its local position and
					// rotation, read below, equal world values. The parent is restored at the end
					// of this branch, or when the product is left early.
					if (tempPinhuaFurnitureObj != null && tempPinhuaFurnitureObj.transform.parent != null) { 
						parentObj1 = tempPinhuaFurnitureObj.transform.parent.gameObject;
						tempPinhuaFurnitureObj.transform.parent = null;
						detachedObj = tempPinhuaFurnitureObj.transform;
						detachedParent = parentObj1.transform;
					}

					// The sizes start at zero and are filled from originalSize "L_W_H", so
					// "1200_600_30" gives Length 1200, Width 600 and Height 30. An empty segment
					// leaves that size at zero. A string with fewer than three segments throws,
					// the catch logs it, and the product is not exported.
					CloudRenderProductDto _furnitureData = new CloudRenderProductDto ();

					_furnitureData.isMiniVersion = _roomProData.isMiniVersion;
					//产品的唯一标识
					_furnitureData.gUID = gUID;

					_furnitureData.GuiZaoNiCenterPos = new CloudRenderPointDto ();
					_furnitureData.GuiZaoNiSuCaiMovePos = new CloudRenderPointDto ();
					// ProductID is parsed only when it is non-empty. A non-numeric ID throws, and
					// the product is logged and skipped.
					if (_roomProData.productID != null && _roomProData.productID != string.Empty && _roomProData.productID.Length > 0) {
						_furnitureData.ProductID = long.Parse (_roomProData.productID);
					}
					_furnitureData.Length = 0;
					_furnitureData.Width = 0;
					_furnitureData.Height = 0;
					if (_roomProData.originalSize != null) {
						if (_roomProData.originalSize.Split ('_') [0] != null && _roomProData.originalSize.Split ('_' ) [0].Length >0 ) {
							_furnitureData.Length = double.Parse (_roomProData.originalSize.Split ('_') [0]);
						}
						if (_roomProData.originalSize.Split ('_') [1] != null && _roomProData.originalSize.Split ('_' ) [1].Length >0 ) {
							_furnitureData.Width = double.Parse (_roomProData.originalSize.Split ('_') [1]);
						}
						if (_roomProData.originalSize.Split ('_') [2] != null && _roomProData.originalSize.Split ('_' ) [2].Length >0 ) {
							_furnitureData.Height = double.Parse (_roomProData.originalSize.Split ('_') [2]);
						}
					}
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultProductData 2", false);
					bool canAddPinHua = false;
					if (tempPinhuaFurnitureObj != null) {
						ShareMethods.shareMethods.AddLogStrMessage ("create pinhua  22", false);
						// The first FurnitureInfo3D found in the object or its children decides
						// the path. The two GuiZaoNi sorts take the wall-based path, and anything
						// else takes the raw-vertex path.
						FurnitureInfo3D tempFurniture3DInfo = tempPinhuaFurnitureObj.GetComponentInChildren<FurnitureInfo3D>();

						if(tempFurniture3DInfo != null && (tempFurniture3DInfo.myProSort == ProduceSortList.defaultGuiZaoNiSuCai || tempFurniture3DInfo.myProSort == ProduceSortList.defaultGuiZaoNiChanPin))
						{
							ShareMethods.shareMethods.AddLogStrMessage ("create pinhua  333", false);
							// The wall-based path needs the product's wall. If the wall GUID is
							// null or no wall data is found, the product is skipped, and the
							// finally block reattaches its object.
							RoomWallDto _wallData1 = ShareMethods.GetWallDataByGUID(_roomProData.wallGUID);
							if(_roomProData.wallGUID == null || _wallData1 == null)
							{
								continue;
							}
							ShareMethods.shareMethods.AddLogStrMessage ("create pinhua  444", false);
							_furnitureData.isBooleanDoorWin = ShareMethods.shareMethods.checkGuiZaoNiShangPinPuMan(_wallData1,_roomProData);

							//在墙上的id
							_furnitureData.GuiZaoNiInWallName = _roomProData.wallGUID;

							GameObject _furnitureObj = null;

							// The mesh holder is looked up by name under the object's first child.
							// GuiZaoNiChanPin uses "FurnitureDefault" and GuiZaoNiSuCai uses
							// "Furniture01".
							if(tempFurniture3DInfo.myProSort == ProduceSortList.defaultGuiZaoNiChanPin)
							{
								_furnitureObj = ShareMethods.GetSubGameObjectBySubName((tempPinhuaFurnitureObj.transform.GetChild(0)).gameObject,"FurnitureDefault");
							}
							else
							{
								_furnitureObj = ShareMethods.GetSubGameObjectBySubName((tempPinhuaFurnitureObj.transform.GetChild(0)).gameObject,"Furniture01");
							}

							MeshFilter _furnitureFilter = _furnitureObj.GetComponent<MeshFilter>();
							// The first four vertices are taken from local space to world space,
							// then into GlobalObject.furniturePanel's space. Because j==2 is
							// inserted at index 1, vertices v0,v1,v2,v3 end up stored as [v0, v2,
							// v1, v3]. Points [0] and [1] are therefore v0 and v2.
							if(_furnitureFilter.mesh.vertices.Length >= 4)
							{
								_furnitureData.pinHuaPoints = new List<CloudRenderPointDto>();
								for(int j=0; j<4; j++)
								{
									UnityEngine.Vector3 _v = _furnitureFilter.mesh.vertices[j];
									CloudRenderPointDto _pointData = new CloudRenderPointDto();
									UnityEngine.Vector3 _firstPinHuaPos = _furnitureObj.transform.TransformPoint(_v);
									UnityEngine.Vector3 _firstPinHuaPos2 = GlobalObject.furniturePanel.transform.InverseTransformPoint(_firstPinHuaPos);

									_pointData.X = _firstPinHuaPos2.x;
									_pointData.Y = _firstPinHuaPos2.y;
									_pointData.Z= _firstPinHuaPos2.z;
									if(j==2)
									{
										_furnitureData.pinHuaPoints.Insert(1,_pointData);
									}
									else
									{
										_furnitureData.pinHuaPoints.Add(_pointData);
									}
								}

								ShareMethods.shareMethods.AddLogStrMessage ("create pinhua  555", false);
								//bottomPoint 起始点为中心点 bottomPoint1 第二点 根据这两点计算产品贴墙距离
								UnityEngine.Vector3 bottomPoint = new UnityEngine.Vector3 ((float)_furnitureData.pinHuaPoints [0].X, (float)_furnitureData.pinHuaPoints [0].Y, (float)_furnitureData.pinHuaPoints [0].Z);
								UnityEngine.Vector3 bottomPoint1 = new UnityEngine.Vector3 ((float)_furnitureData.pinHuaPoints [1].X, (float)_furnitureData.pinHuaPoints [1].Y, (float)_furnitureData.pinHuaPoints [1].Z);
								// The midpoint of stored points 0 and 1 becomes GuiZaoNiCenterPos.
								UnityEngine.Vector3 middlePnt = DrawRoomScript.drawRoomScript.shareMathD.getCenterPointOnLine (bottomPoint, bottomPoint1);

								_furnitureData.GuiZaoNiCenterPos.X = middlePnt.x;
								_furnitureData.GuiZaoNiCenterPos.Y = middlePnt.y;
								_furnitureData.GuiZaoNiCenterPos.Z = middlePnt.z;

								UnityEngine.Vector2 guizaoniLinePoint1 = new UnityEngine.Vector2 ((float)_furnitureData.pinHuaPoints [0].X, (float)_furnitureData.pinHuaPoints [0].Z);
								UnityEngine.Vector2 guizaoniLinePoint2 = new UnityEngine.Vector2 ((float)_furnitureData.pinHuaPoints [1].X, (float)_furnitureData.pinHuaPoints [1].Z);

								// getp is called on the same two points with 0.4f, and the code
								// reads indexes 0 to 3 of its result. The midpoints of pairs (0,1)
								// and (2,3) are the two candidates tested below.
								UnityEngine.Vector2[] guizaoniLinePointArr = DrawRoomScript.drawRoomScript.shareMathD.getp (guizaoniLinePoint1,guizaoniLinePoint2,0.4f);

								UnityEngine.Vector2 guizaoniCenter1 = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(guizaoniLinePointArr[0],guizaoniLinePointArr[1]);
								UnityEngine.Vector2 guizaoniCenter2 = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(guizaoniLinePointArr[2],guizaoniLinePointArr[3]);

								// Each candidate is scaled by ShareMethods.exceptNum and tested
								// against the room's walls. The first candidate for which
								// TriangleInPolygonOuter returns false gives the move target. When
								// both tests return true, GuiZaoNiSuCaiMovePos keeps its freshly
								// constructed values.
								if(!ShareMethods.TriangleInPolygonOuter(_room.WallGUIDList,guizaoniCenter1*ShareMethods.exceptNum))
								{
									// MoveTowards shifts the center at most 0.002 units toward the
									// candidate and keeps the center's height. If the candidate is
									// closer than 0.002, the result is the candidate itself.
									UnityEngine.Vector3 tempVector3 = UnityEngine.Vector3.MoveTowards(middlePnt, new UnityEngine.Vector3(guizaoniCenter1.x, middlePnt.y, guizaoniCenter1.y), 0.002f);
									_furnitureData.GuiZaoNiSuCaiMovePos.X = tempVector3.x;
									_furnitureData.GuiZaoNiSuCaiMovePos.Y = tempVector3.y;
									_furnitureData.GuiZaoNiSuCaiMovePos.Z = tempVector3.z;
								}
								else if(!ShareMethods.TriangleInPolygonOuter(_room.WallGUIDList,guizaoniCenter2*ShareMethods.exceptNum))
								{
									UnityEngine.Vector3 tempVector3 = UnityEngine.Vector3.MoveTowards(middlePnt, new UnityEngine.Vector3(guizaoniCenter2.x, middlePnt.y, guizaoniCenter2.y), 0.002f);
									_furnitureData.GuiZaoNiSuCaiMovePos.X = tempVector3.x;
									_furnitureData.GuiZaoNiSuCaiMovePos.Y = tempVector3.y;
									_furnitureData.GuiZaoNiSuCaiMovePos.Z = tempVector3.z;
								}
							}
							ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultProductData 3", false);
							// The surface type comes from the price option name, checked in order.
							// Null or a name containing 平 gives 0, 凹 gives 1, 凸 gives 2, and
							// anything else gives 0. A name containing both 平 and 凹 therefore
							// gives 0.
							if(tempFurniture3DInfo.myProSort == ProduceSortList.defaultGuiZaoNiSuCai)
							{
								_furnitureData.GuiZaoNiSuCaiColor = _roomProData.guiZaoNiSuCaiColor;
								string parentPriceOptionName = CSencesController.Instance.fnGetD3ProductPriceOptionDetailByTextureID(_roomProData.MakeupID);
								if(parentPriceOptionName == null)
								{
									_furnitureData.GuiZaoNiSuCaiType = 0;
								}
								else if(parentPriceOptionName.Contains("平"))
								{
									_furnitureData.GuiZaoNiSuCaiType = 0;
								}
								else if(parentPriceOptionName.Contains("凹"))
								{
									_furnitureData.GuiZaoNiSuCaiType = 1;
								}
								else if(parentPriceOptionName.Contains("凸"))
								{
									_furnitureData.GuiZaoNiSuCaiType = 2;
								}
								else
								{
									_furnitureData.GuiZaoNiSuCaiType = 0;
								}
								_furnitureData.GuiZaoNiSuCaiUVType = CSencesController.Instance.fnGetGuiZaoNiSuCaiDisplayType(_roomProData.productID);
						
							}

							// In this path realSize overrides the sizes taken from originalSize.
							// The originalSize values are kept separately in the GuiZaoNiDef
							// fields. realSize is split without a null check.
							if(_roomProData.realSize.Split('_')[0] != null && _roomProData.realSize.Split('_')[0].Length > 0){
								_furnitureData.Length = double.Parse(_roomProData.realSize.Split('_')[0]);
							}
							if(_roomProData.realSize.Split('_')[1] != null && _roomProData.realSize.Split('_')[1].Length > 0){
								_furnitureData.Width = double.Parse(_roomProData.realSize.Split('_')[1]);
							}
							if(_roomProData.realSize.Split('_')[2] != null && _roomProData.realSize.Split('_')[2].Length > 0){
								_furnitureData.Height = double.Parse(_roomProData.realSize.Split('_')[2]);
							}
							if(_roomProData.originalSize != null){
								if(_roomProData.originalSize.Split('_')[0] != null && _roomProData.originalSize.Split('_')[0].Length > 0){
									_furnitureData.GuiZaoNiDefLength = double.Parse(_roomProData.originalSize.Split('_')[0]);
								}
								if(_roomProData.originalSize.Split('_')[1] != null && _roomProData.originalSize.Split('_')[1].Length > 0){
									_furnitureData.GuiZaoNiDefWidth = double.Parse(_roomProData.originalSize.Split('_')[1]);
								}
								if(_roomProData.originalSize.Split('_')[2] != null && _roomProData.originalSize.Split('_')[2].Length > 0){
									_furnitureData.GuiZaoNiDefHeight = double.Parse(_roomProData.originalSize.Split('_')[2]);
								}
							}
							// The product is only exported when the four points were captured,
							// which requires a mesh with at least four vertices.
							if(_furnitureData.pinHuaPoints != null && _furnitureData.pinHuaPoints.Count > 0)
							{
								ShareMethods.shareMethods.AddLogStrMessage ("create pinhua  666", false);
								canAddPinHua = true;
							}
							// MakeupID must parse as a long here. A missing or non-numeric value
							// throws, and the product is logged and skipped.
							_furnitureData.TextureID = long.Parse(_roomProData.MakeupID);
						}
						else // 不是龟造 的情况下
						{
							// In this path the MeshFilter is read from the object itself, and the
							// vertices stay in mesh-local space, unlike the transformed points
							// above. Position and rotation are read from the detached object, and
							// scale is fixed at 1 on every axis.
							MeshFilter _furnitureFilter = tempPinhuaFurnitureObj.GetComponent<MeshFilter>();
							if(_furnitureFilter.mesh.vertices.Length >= 4)
							{
								_furnitureData.pinHuaPoints = new List<CloudRenderPointDto>();
								for(int j=0; j<4; j++)
								{
									UnityEngine.Vector3 _v = _furnitureFilter.mesh.vertices[j];
									CloudRenderPointDto _pointData = new CloudRenderPointDto();
									_pointData.X = _v.x;
									_pointData.Y = _v.y;
									_pointData.Z = _v.z;

									_furnitureData.pinHuaPoints.Add(_pointData);
								}

							}
							if(_furnitureData.pinHuaPoints != null && _furnitureData.pinHuaPoints.Count > 0){
								canAddPinHua = true;
							}

							_furnitureData.Coordinate = new CloudRenderPointDto();
							_furnitureData.Coordinate.X = tempPinhuaFurnitureObj.transform.localPosition.x;
							_furnitureData.Coordinate.Y = tempPinhuaFurnitureObj.transform.localPosition.y;
							_furnitureData.Coordinate.Z = tempPinhuaFurnitureObj.transform.localPosition.z;

							_furnitureData.RotateAngle = new CloudRenderRotateAngle();
							_furnitureData.RotateAngle.X = tempPinhuaFurnitureObj.transform.localRotation.eulerAngles.x;
							_furnitureData.RotateAngle.Y = tempPinhuaFurnitureObj.transform.localRotation.eulerAngles.y;
							_furnitureData.RotateAngle.Z = tempPinhuaFurnitureObj.transform.localRotation.eulerAngles.z;

							_furnitureData.Scale = new CloudRenderScale();
							_furnitureData.Scale.X = 1;
							_furnitureData.Scale.Y = 1;
							_furnitureData.Scale.Z = 1;

							_furnitureData.TextureID = CSencesController.Instance.fnGetTextureIDByProductID(_roomProData.productID);
						}

						// The DTO is added only when its four points were captured. The object's
						// parent is then restored here. Because the object is no longer
						// parentless, the finally block leaves it alone.
						if(canAddPinHua)
						{
							cloudRender.Products.Add(_furnitureData);
						}

						if(parentObj1 != null)
						{
							tempPinhuaFurnitureObj.transform.parent = parentObj1.transform;
							parentObj1 = null;
						}
					}

				} else{
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultProductData 4 ", false);
					// In the ordinary path, a product with no scene object is skipped.
					GameObject _proObj = ShareMethods.GetProduct3DGObj (gUID);
					if(_proObj == null){
						continue;
					}

					GameObject tempProductParentObj4 = null;
					if (_proObj != null && _proObj.transform.parent != null) { 
						tempProductParentObj4 = _proObj.transform.parent.gameObject;
						_proObj.transform.parent = null;
						detachedObj = _proObj.transform;
						detachedParent = tempProductParentObj4.transform;
					}
					CloudRenderProType _roomType = CloudRenderProType.Furniture;

					// The type defaults to Furniture. The first child of the model whose
					// lower-cased name contains "_xnt" decides the type: its FurnitureInfo3D sort
					// makes it a Liang or a ZhuZi, and any other sort keeps Furniture.
					if (_proObj != null && _proObj.transform.childCount > 0 && _proObj.transform.GetChild (0) != null) {
						GameObject model1 = _proObj.transform.GetChild (0).gameObject;
						GameObject liangzhuGameObj = null;
						if(model1 != null){
							for(int i=0; i<model1.transform.childCount; i++){
								if(model1.transform.GetChild(i).name.ToLower().Contains("_xnt"))
								{
									
									liangzhuGameObj = model1.transform.GetChild(i).gameObject;
									break;
								}
							}
							if(liangzhuGameObj != null){
								FurnitureInfo3D tempFurniture3DDDInfo = liangzhuGameObj.GetComponent<FurnitureInfo3D>();
								if (tempFurniture3DDDInfo.myProSort == ProduceSortList.defaultLiang) { 
									_roomType = CloudRenderProType.Liang;
								} else if (tempFurniture3DDDInfo.myProSort == ProduceSortList.defaultZhuZi) {
									_roomType = CloudRenderProType.ZhuZi;
								} 
							}
						}
					}
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultProductData 5 ", false);
					//添加梁上面的特殊处理
					if (_roomType == CloudRenderProType.Liang || _roomType == CloudRenderProType.ZhuZi) {
						if (_proObj != null && _proObj.transform.childCount > 0 && _proObj.transform.GetChild (0) != null) {
							// The texture ID stays 0 unless liangZhuTexProID is set. Each of the
							// sub-objects furniture01 to furniture06 that exists is exported
							// separately by SetCloudRenderResultLiangOrZhuMianData. This branch
							// adds no entry itself; any entries come from the helpers called here.
							long _tempLiangZhuMian = 0;
							if (_roomProData.liangZhuTexProID != null && _roomProData.liangZhuTexProID.Length > 0) {
								_tempLiangZhuMian = CSencesController.Instance.fnGetTextureIDByProductID (_roomProData.liangZhuTexProID + string.Empty);
							}
							GameObject _subObj = (_proObj.transform.GetChild (0)).gameObject;
							
							GameObject LiangZhuMian01 = ShareMethods.GetSubGameObjectBySubName (_subObj, "furniture01");
							if (LiangZhuMian01 != null) {
								SetCloudRenderResultLiangOrZhuMianData (cloudRender, _roomProData, _subObj, LiangZhuMian01, _roomType, _tempLiangZhuMian);
							}
							GameObject LiangZhuMian02 = ShareMethods.GetSubGameObjectBySubName (_subObj, "furniture02");
							if (LiangZhuMian02 != null) {
								SetCloudRenderResultLiangOrZhuMianData (cloudRender, _roomProData, _subObj, LiangZhuMian02, _roomType, _tempLiangZhuMian);
							}
							GameObject LiangZhuMian03 = ShareMethods.GetSubGameObjectBySubName (_subObj, "furniture03");
							if (LiangZhuMian03 != null) {
								SetCloudRenderResultLiangOrZhuMianData (cloudRender, _roomProData, _subObj, LiangZhuMian03, _roomType, _tempLiangZhuMian);
							}
							GameObject LiangZhuMian04 = ShareMethods.GetSubGameObjectBySubName (_subObj, "furniture04");
							if (LiangZhuMian04 != null) {
								SetCloudRenderResultLiangOrZhuMianData (cloudRender, _roomProData, _subObj, LiangZhuMian04, _roomType, _tempLiangZhuMian);
							}
							GameObject LiangZhuMian05 = ShareMethods.GetSubGameObjectBySubName (_subObj, "furniture05");
							if (LiangZhuMian05 != null) {
								SetCloudRenderResultLiangOrZhuMianData (cloudRender, _roomProData, _subObj, LiangZhuMian05, _roomType, _tempLiangZhuMian);
							}
							GameObject LiangZhuMian06 = ShareMethods.GetSubGameObjectBySubName (_subObj, "furniture06");
							if (LiangZhuMian06 != null) {
								SetCloudRenderResultLiangOrZhuMianData (cloudRender, _roomProData, _subObj, LiangZhuMian06, _roomType, _tempLiangZhuMian);
							}

							///解决，梁上在模型上贴檐线功能
							SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct(cloudRender,_roomProData,_subObj);

							SetCloudRenderResultYaoXianOnColumn(cloudRender,_roomProData);
						}
					} else { //产品
						ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultProductData 6 ", false);
						// An ordinary product gets one DTO. A material change is copied only when
						// it has a non-empty sub-model material name and a nonzero material
						// library ID.
						CloudRenderProductDto _furnitureData = new CloudRenderProductDto ();

						_furnitureData.isMiniVersion = _roomProData.isMiniVersion;
						if (_roomProData.miniModelChangeMat != null && _roomProData.miniModelChangeMat.Count > 0) {
							if (_furnitureData.miniModelChangeMat == null) {
								_furnitureData.miniModelChangeMat = new List<CloudRenderMiniModelChangeMat> ();
							}
							foreach (RoomProductMiniModelChangeMat miniModelChangeMat in _roomProData.miniModelChangeMat) {
								if (!string.IsNullOrEmpty (miniModelChangeMat.subModelMatName) && miniModelChangeMat.matLibraryID != 0) {
									CloudRenderMiniModelChangeMat _renderMiniModelChangeMat = new CloudRenderMiniModelChangeMat ();
									_renderMiniModelChangeMat.subModelMatName = miniModelChangeMat.subModelMatName;
									_renderMiniModelChangeMat.matLibraryID = miniModelChangeMat.matLibraryID;
									_renderMiniModelChangeMat.Width = miniModelChangeMat.sizeWidth;
									_renderMiniModelChangeMat.Height = miniModelChangeMat.sizeHeight;
									_renderMiniModelChangeMat.defWidth = miniModelChangeMat.deffaultSizeWidth;
									_renderMiniModelChangeMat.defHeight = miniModelChangeMat.deffaultSizeHeight;
									_renderMiniModelChangeMat.TextureUVRotate = miniModelChangeMat.TexAngle;
									_renderMiniModelChangeMat.TextureUVXOffset = miniModelChangeMat.texOffsetX;
									_renderMiniModelChangeMat.TextureUVYOffset = miniModelChangeMat.texOffsetY;
									_furnitureData.miniModelChangeMat.Add (_renderMiniModelChangeMat);
								}
							}
						
						}
						//产品的唯一标识
						_furnitureData.gUID = gUID;
						// For categories 22290 and 22300, allSubNames lists the first child's
						// children whose names do not contain "xnt", ignoring case. Children named
						// "door", "xnt_a" and "panel" give "door,panel".
						if (_roomProData.categoryID == 22290 || _roomProData.categoryID == 22300) {
							List<string> allNameList = new List<string> ();
							GameObject _subObj = (_proObj.transform.GetChild (0)).gameObject;
							for (int i = 0; i < _subObj.transform.childCount; i++) {
								GameObject _childObj = (_subObj.transform.GetChild (i)).gameObject;
								if (!_childObj.name.ToLower ().Contains ("xnt")) {
									allNameList.Add (_childObj.name);
								}
							}
							_furnitureData.allSubNames = string.Join (",", allNameList.ToArray ());

						}
						if (_roomProData.productID != null && _roomProData.productID != string.Empty && _roomProData.productID.Length > 0) {
							_furnitureData.ProductID = long.Parse (_roomProData.productID);
						}
						_furnitureData.Length = 0;
						_furnitureData.Width = 0;
						_furnitureData.Height = 0;
						if (_roomProData.originalSize != null) {
							if (_roomProData.originalSize.Split ('_') [0] != null && _roomProData.originalSize.Split ('_' ) [0].Length >0 ) {
								_furnitureData.Length = double.Parse (_roomProData.originalSize.Split ('_') [0]);
							}
							if (_roomProData.originalSize.Split ('_') [1] != null && _roomProData.originalSize.Split ('_' ) [1].Length >0 ) {
								_furnitureData.Width = double.Parse (_roomProData.originalSize.Split ('_') [1]);
							}
							if (_roomProData.originalSize.Split ('_') [2] != null && _roomProData.originalSize.Split ('_' ) [2].Length >0 ) {
								_furnitureData.Height = double.Parse (_roomProData.originalSize.Split ('_') [2]);
							}
						}
						// _haveXy becomes true only when the object has a first child. Without
						// one, no transform is recorded and the DTO is not added at the end.
						bool _haveXy = false;
						if(_proObj != null && _proObj.transform.childCount > 0 && _proObj.transform.GetChild(0) != null){
							_haveXy = true;
							_furnitureData.Coordinate = new CloudRenderPointDto();
							_furnitureData.Coordinate.X = _proObj.transform.localPosition.x;
							_furnitureData.Coordinate.Y = _proObj.transform.localPosition.y;
							_furnitureData.Coordinate.Z = _proObj.transform.localPosition.z;
							
							
							_furnitureData.Scale = new CloudRenderScale();
							_furnitureData.RotateAngle = new CloudRenderRotateAngle();
							_furnitureData.RotateAngle.X = 0;

							// 进行缩放
							string[] originalSize = _roomProData.originalSize.Split('_');
							// Scale is realSize divided by originalSize per axis, where index 0
							// maps to x, index 2 to y and index 1 to z. Sizes of "1000_500_800"
							// original and "1200_500_800" real give xScale 1.2, yScale 1 and
							// zScale 1. yScale stays 1 when either height is zero. A zero original
							// length or width gives an infinite or NaN float rather than an
							// exception.
							string[] resizeSize = _roomProData.realSize.Split('_');
							float xScale = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(resizeSize[0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[0]);
							float yScale = 1;
							if(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(resizeSize[2])!=0 && DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[2])!=0)
							{
								yScale = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(resizeSize[2]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[2]);
							}
							float zScale = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(resizeSize[1]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[1]);

							// A mirrored first child, meaning one with a negative local scale on
							// an axis, flips the sign of that axis's computed scale.
							if(_proObj.transform.GetChild(0).localScale.x < 0)
							{
								xScale = -xScale;
							}
							if(_proObj.transform.GetChild(0).localScale.y < 0)
							{
								yScale = -yScale;
							}
							if(_proObj.transform.GetChild(0).localScale.z < 0)
							{
								zScale = -zScale;
							}

							// A product on a wall (a wallGUID without "_3DFloor") or on a column
							// (an onZhuZiGUID longer than five characters) gets a negated X scale
							// and rotation -(y + 180). A local Y angle of 90 gives -270. Category
							// 7333 takes its scale from the object itself and its angle from the
							// first child plus 180.
							if ((_roomProData.wallGUID != null && _roomProData.wallGUID.Length > 0 && !_roomProData.wallGUID.Contains ("_3DFloor"))
							    || (_roomProData.onZhuZiGUID != null && _roomProData.onZhuZiGUID.Length > 5)) {
								_furnitureData.Scale.X = -xScale;
								_furnitureData.Scale.Y = yScale;
								_furnitureData.Scale.Z = zScale;
								_furnitureData.RotateAngle.Y = -(_proObj.transform.localRotation.eulerAngles.y + 180);
							}else if(_roomProData.categoryID == 7333){ // 窗帘
								
								_furnitureData.Scale.X = -_proObj.transform.localScale.x;
								_furnitureData.Scale.Y = _proObj.transform.localScale.y;
								_furnitureData.Scale.Z = _proObj.transform.localScale.z;
								_furnitureData.RotateAngle.Y = _proObj.transform.GetChild(0).localRotation.eulerAngles.y + 180;
							}else {
								HouseGroupProduct fatherProduct;
								HouseGroupProduct childproduct;
								// For a product inside a group, the first child is unparented so
								// its transform can be read free of the group's parent. The
								// finally block reparents it and restores its saved scale and Y
								// angle, with the X and Z angles set to zero. A Y angle of 30
								// gives RotateAngle.Y 150.
								GroupController.Instance.GetProductInGroupAndLevel1Group(_roomProData.gUID, out fatherProduct, out childproduct);
								if (childproduct != null) {
									GameObject productObject = ((_proObj.transform.GetChild (0)).gameObject).transform.gameObject;
									float oldLocalRateYAngle1 = productObject.transform.localRotation.eulerAngles.y;
									Vector3 oldLocalScale1 = new Vector3(((_proObj.transform.GetChild (0)).gameObject).transform.localScale.x,((_proObj.transform.GetChild (0)).gameObject).transform.localScale.y,((_proObj.transform.GetChild (0)).gameObject).transform.localScale.z);
									
									productObject.transform.parent = null;
									try {

									_furnitureData.Scale.X = -productObject.transform.localScale.x;
									_furnitureData.Scale.Y = productObject.transform.localScale.y;
									_furnitureData.Scale.Z = productObject.transform.localScale.z;
									_furnitureData.standardModelScale = new CloudRenderScale();
									// The standard model scale is the export scale times the
									// model's size divided by the product size. Length pairs with
									// X, Height with Y and Weight with Z. Scale.X -1.2 with Length
									// 100 and ProductLength 50 gives -2.4.
									_furnitureData.standardModelScale.X = _furnitureData.Scale.X * productModel.Length / productModel.ProductLength;
									_furnitureData.standardModelScale.Y = _furnitureData.Scale.Y * productModel.Height / productModel.ProductHeight;
									_furnitureData.standardModelScale.Z = _furnitureData.Scale.Z * productModel.Weight / productModel.ProductWeight;
									if (productModel.U3DFileUrl.ToLower ().Contains ("productcategorystandardmodels")) {
										_furnitureData.u3dIsStandardModel = true;
									} else {
										_furnitureData.u3dIsStandardModel = false;
									}

									_furnitureData.RotateAngle.Y = (-productObject.transform.localRotation.eulerAngles.y + 180);
									} finally {
									productObject.transform.parent = _proObj.transform; 
									productObject.transform.localRotation = Quaternion.Euler (new Vector3 (0, oldLocalRateYAngle1, 0));
									productObject.transform.localScale = oldLocalScale1;
									}
								} else {
									// A product outside any group uses the size ratios computed
									// above. Its angle comes from the first child's local Y
									// rotation, negated and offset by 180.
									_furnitureData.Scale.X = -xScale;
									_furnitureData.Scale.Y = yScale;
									_furnitureData.Scale.Z = zScale;

									_furnitureData.standardModelScale = new CloudRenderScale();
									_furnitureData.standardModelScale.X = _furnitureData.Scale.X * productModel.Length / productModel.ProductLength;
									_furnitureData.standardModelScale.Y = _furnitureData.Scale.Y * productModel.Height / productModel.ProductHeight;
									_furnitureData.standardModelScale.Z = _furnitureData.Scale.Z * productModel.Weight / productModel.ProductWeight;
									
									if (productModel.U3DFileUrl.ToLower ().Contains ("productcategorystandardmodels")) {
										_furnitureData.u3dIsStandardModel = true;
									} else {
										_furnitureData.u3dIsStandardModel = false;
									}
									_furnitureData.RotateAngle.Y = -_proObj.transform.GetChild(0).localRotation.eulerAngles.y + 180;
								}
							
							}
							_furnitureData.RotateAngle.Z = 0;
						}
						ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultProductData 7 ", false);
						// MakeupID sets the texture when it is present. When the resulting
						// TextureID is 0, because MakeupID was absent or was "0", the product's
						// default texture is used instead.
						if (_roomProData.MakeupID != null && _roomProData.MakeupID != null && _roomProData.MakeupID.Length > 0) {
							_furnitureData.TextureID = long.Parse (_roomProData.MakeupID);
						}
						if (_furnitureData.TextureID == 0) {
							_furnitureData.TextureID = CSencesController.Instance.fnGetTextureIDByProductID (_roomProData.productID);
						}
						// This applies to category 10130 with a floor product set. TexSize "W_H"
						// and TexOffset "X_Y" are parsed only when they have exactly two parts and
						// no "Infinity"; otherwise the values stay 0. A TexSize of "0.6_0.6" gives
						// Length 0.6 and Width 0.6.
						if (_roomProData.categoryID == 10130 && _roomProData.ProductFloor.ProductID != null && _roomProData.ProductFloor.ProductID != "0" && _roomProData.ProductFloor.ProductID.Length > 0) {
							if (_furnitureData.ShiGaoXianRegion == null) {
								_furnitureData.ShiGaoXianRegion = new CloudRenderProductFloorDto ();
							}
							_furnitureData.ShiGaoXianRegion.InnerProductTextureID = CSencesController.Instance.fnGetTextureIDByProductID (_roomProData.ProductFloor.ProductID);
							double shigaoTexSizeW = 0F;
							double shigaoTexSizeH = 0F;
							double shigaoTexAngle = 0F;
							double shigaoTexOffsetX1 = 0F;
							double shigaoTexOffsetY1 = 0F;
							if (_roomProData.ProductFloor.TexSize != null && _roomProData.ProductFloor.TexSize.Split ('_').Length == 2 && !_roomProData.ProductFloor.TexSize.Contains ("Infinity")) {
								shigaoTexSizeW = double.Parse (_roomProData.ProductFloor.TexSize.Split ('_') [0]);
								shigaoTexSizeH = double.Parse (_roomProData.ProductFloor.TexSize.Split ('_') [1]);
							}
							if (_roomProData.ProductFloor.TexAngle != 0) {
								shigaoTexAngle = _roomProData.ProductFloor.TexAngle;
							}
							if (_roomProData.ProductFloor.TexOffset != null && _roomProData.ProductFloor.TexOffset.Split ('_').Length == 2 && !_roomProData.ProductFloor.TexOffset.Contains ("Infinity")) {
								shigaoTexOffsetX1 = double.Parse (_roomProData.ProductFloor.TexOffset.Split ('_') [0]);
								shigaoTexOffsetY1 = double.Parse (_roomProData.ProductFloor.TexOffset.Split ('_') [1]);
							}
							_furnitureData.ShiGaoXianRegion.Length = shigaoTexSizeW;
							_furnitureData.ShiGaoXianRegion.Width = shigaoTexSizeH;
							_furnitureData.ShiGaoXianRegion.UVRotate = shigaoTexAngle;
							_furnitureData.ShiGaoXianRegion.TextureUVX = shigaoTexOffsetX1;
							_furnitureData.ShiGaoXianRegion.TextureUVY = shigaoTexOffsetY1;
						}
						
						// The DTO is added only when ModelID is set and a transform was recorded
						// above.
						if (_roomProData.ModelID != null && _haveXy) {
							cloudRender.Products.Add(_furnitureData);
						}
					}
					// On the normal path the parent is restored here. The finally block then sees
					// the object reparented and does nothing.
					if(tempProductParentObj4 != null)
					{
						_proObj.transform.parent = tempProductParentObj4.transform;
						tempProductParentObj4 = null;
					}
				}

			}catch(Exception e){
				// Only the message is logged. The loop continues with the next product, and any
				// entries already added for this product stay in the result.
				ShareMethods.shareMethods.AddLogStrMessage ("SetCloudRenderResultProductData error = " + e.Message, false);
			} finally {
				// This reattaches an object only if it is still parentless. It covers a continue
				// or an exception that left an object detached, and it does not undo a restore
				// already made in the branch.
				if (detachedObj != null && detachedObj.parent == null) {
					detachedObj.parent = detachedParent;
				}
			}
		}

		// The end marker is logged only when no exception escaped the loop, such as one from the
		// coordinate parse above the try.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("SetCloudRenderResultProductData end", false);
	}

}
