/*
 * Resizes placed products and edits or deletes the YaoXian and BoDaXian items tied to walls and
 * products, keeping the RoomProductDto data, the 3D transforms and the 2D plan widgets in step.
 * ModificationSucaiScale starts from a 3D object and Modification2DProductScale from a 2D one.
 * Both store the new size in realSize, set the 3D scale to the ratio of the new size to
 * originalSize, and set the 3D height from the margin. ModificationSucaiScale fills the shared
 * proScaleVec, proDtoPart and proDtoOwn before scaling a ZhuZi and reads them back after. The
 * YaoXian methods change width and margin, or delete, for one item or a whole group across a room,
 * serializing each affected dto into the list they pass to the 3D undo history.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ChangeProduct : MonoBehaviour {

	/// <summary>
	/// Resizes from the 3D side. Any missing link in the chain of 3D object, XNT object,
	/// FurnitureInfo3D and product dto makes it return with nothing changed. When
	/// isClickToModifyTheProductSize is true, the stored floor margin is left alone and the current
	/// selection is not ended.
	/// </summary>
	public void ModificationSucaiScale(Params paramsAry,GameObject _3dObj,bool isClickToModifyTheProductSize = false) {
		ShareMethods.shareMethods.AddLogStrMessage ("ModificationSucaiScale begin");
		if (_3dObj == null) {
			return;
		}
		GameObject xntObj = CHouse3D_Drag.getXNT (_3dObj);
		if (xntObj == null) {
			return;
		}
		FurnitureInfo3D furData = xntObj.GetComponent <FurnitureInfo3D>();
		if (furData == null) {
			return;
		}
		RoomProductDto _roomPro = furData.GetMyProductDto ();
		if (_roomPro == null) {
			return;
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationSucaiScale 1");

		// For a ZhuZi, the three shared collections are cleared and then refilled by reference
		// before the scale changes. The overload called near the end of this method reads them
		// back, so this step has to come first.
		if (furData.myProSort == ProduceSortList.defaultZhuZi && _3dObj != null) {
			if (proScaleVec != null) {
				proScaleVec.Clear ();
			}
			if (proDtoPart != null) {
				proDtoPart.Clear ();
			}
			if (proDtoOwn != null) {
				proDtoOwn.Clear ();
			}
			DownloadAndCreateAssect.downloadAndCreateAssect.MoveProDtoObjWithScaleZhuZi(_roomPro,_3dObj,ref proScaleVec,ref proDtoPart,ref proDtoOwn);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationSucaiScale 2");
		// The undo entry is inserted before any position, scale or size field in this method is
		// changed.
		CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture,null,null,_roomPro,string.Empty,null);
		// Category 3180 only gets a fixed height of 0.003 when the margin is under 10, and
		// otherwise keeps its position. Every other product gets y = margin / furnitureScale /
		// exceptNum; for example, margin 200 with furnitureScale 2 and exceptNum 100 gives y = 1.
		if (_roomPro.categoryID == 3180) {
			ShareMethods.shareMethods.AddLogStrMessage ("ModificationSucaiScale _roomPro.categoryID == 3180");
			if (paramsAry.margin < 10) {
				_3dObj.transform.localPosition = new Vector3(_3dObj.transform.localPosition.x,0.003f,_3dObj.transform.localPosition.z);
			}
		} else {
			_3dObj.transform.localPosition = new Vector3 (_3dObj.transform.localPosition.x, (float)paramsAry.margin / ShareMethods.furnitureScale / ShareMethods.exceptNum, _3dObj.transform.localPosition.z);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationSucaiScale 3");

		// originalSize is read as length_width_height, so it needs at least three
		// underscore-separated parts. Each scale factor is the requested size over the original:
		// length 1200 against an original 800 gives an X scale of 1.5.
		string[] arry_size = _roomPro.originalSize.Split('_');

		float _changeSizeX = (float)paramsAry.length / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(arry_size[0]);
		float _changeSizeZ = (float)paramsAry.width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(arry_size[1]);

		float _originalSizeY = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(arry_size[2]);

		// A zero original height becomes 10 so the Y scale never divides by zero. A zero requested
		// height becomes 1, so it also reaches realSize below as 1.
		if (_originalSizeY == 0) {
			_originalSizeY = 10;
		}
		if (paramsAry.height == 0) {
			paramsAry.height = 1;
		}
		// A negative current scale on an axis means the object is mirrored, so the new factor
		// takes the same sign and the mirroring survives the resize. Products on a wall (a
		// wallGUID without "_3DFloor") and category 7333 scale the root transform; all others
		// scale the first child.
		if (_roomPro.wallGUID != null && _roomPro.wallGUID.Length > 0 && !_roomPro.wallGUID.Contains("_3DFloor")) {
			if ((_3dObj.transform.localScale.x) < 0) {
				_changeSizeX = -_changeSizeX;
			}
			if ((_3dObj.transform.localScale.z) < 0) {
				_changeSizeZ = -_changeSizeZ;
			}
			_3dObj.transform.localScale = new Vector3(_changeSizeX ,(float)paramsAry.height / _originalSizeY,_changeSizeZ);
		}
		else if (_roomPro.categoryID == 7333) {
			if ((_3dObj.transform.localScale.x) < 0) {
				_changeSizeX = -_changeSizeX;
			}
			if ((_3dObj.transform.localScale.z) < 0) {
				_changeSizeZ = -_changeSizeZ;
			}
			_3dObj.transform.localScale = new Vector3(_changeSizeX ,(float)paramsAry.height / _originalSizeY,_changeSizeZ);
		}
		else {
			if (_3dObj.transform.GetChild(0).localScale.x < 0) {
				_changeSizeX = -_changeSizeX;
			}
			if (_3dObj.transform.GetChild(0).localScale.z < 0) {
				_changeSizeZ = -_changeSizeZ;
			}
			_3dObj.transform.GetChild(0).localScale = new Vector3(_changeSizeX ,(float)paramsAry.height / _originalSizeY,_changeSizeZ);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationSucaiScale 4");

		// The 2D counterpart is found by the product GUID and may be absent, in which case only
		// the 3D side and the data change.
		GameObject _2dObj = ShareMethods.GetProductGObj (_roomPro.gUID);
		// realSize is rebuilt from the requested values, and the 2D sizes below are parsed back
		// from this string.
		_roomPro.realSize = paramsAry.length + "_" + paramsAry.width + "_" + paramsAry.height;
		if (!isClickToModifyTheProductSize) {
			_roomPro.HandleSetProMarginFloor (paramsAry.margin / ShareMethods.furnitureScale);
		}


		if (_2dObj != null) {
			ShareMethods.shareMethods.AddLogStrMessage("ModificationSucaiScale _2dObj != null");
			// Plan sizes are the real sizes divided by furnitureScale and truncated toward zero: a
			// length of 1205 with furnitureScale 10 gives a width of 120.
			string[] size = _roomPro.realSize.Split('_');
			int width = (int)(float.Parse(size[0]) / ShareMethods.furnitureScale);
			int height = (int)(float.Parse(size[1]) / ShareMethods.furnitureScale);
			
			// The widget and the box collider get the same size, so the clickable area matches the
			// drawn one.
			if (_2dObj.GetComponent<UITexture>() != null && _2dObj.GetComponent<UITexture>().GetComponent<UIWidget>() != null) {
				_2dObj.GetComponent<UITexture>().GetComponent<UIWidget>().width = width;
				_2dObj.GetComponent<UITexture>().GetComponent<UIWidget>().height = height;
			}
			if (_2dObj.GetComponent<BoxCollider>() != null){
				_2dObj.GetComponent<BoxCollider>().size = new Vector3(width,height,1);
			}
			DrawRoomScript.drawRoomScript.SetSingleFurnitureSize(string.Empty,_2dObj,DrawRoomScript.drawRoomScript.IsLengthShow);
		}
		// A ShiGaoXian product reapplies its floor UVs from ProductFloor.TexSize, wrapped as "1_"
		// + TexSize + "_0".
		if (furData.myProSort == ProduceSortList.defaultShiGaoXian && _3dObj != null) {
			ShareMethods.shareMethods.AddLogStrMessage ("ModificationSucaiScale furData.myProSort == ProduceSortList.defaultShiGaoXian");
			GameObject curFloor = CHouse3D_Drag.getFloor (_3dObj);
			if (curFloor != null && _roomPro.ProductFloor.TexSize != null && _roomPro.ProductFloor.TexSize.Length > 0) {
				ShareMethods.SetUVMeshChange_Size(curFloor,"1_"+_roomPro.ProductFloor.TexSize+"_0",false);
			}
		}
		else if (furData.myProSort == ProduceSortList.defaultLiang || furData.myProSort == ProduceSortList.defaultZhuZi) {
			if (_3dObj != null) {
				GameObject product= _3dObj.transform.GetChild(0).gameObject;
				for (int i = 0; i <  product.transform.childCount; i++) {
					GameObject meshGObj = product.transform.GetChild(i).gameObject;
					if (!meshGObj.name.ToLower().Contains("_xnt") &&
						meshGObj.name.ToLower ().Contains ("furniture")) {
						DownloadAndCreateAssect.downloadAndCreateAssect.setLiangOrZhuZiTexUV (_roomPro,meshGObj);
					}
				}
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationSucaiScale 5");

		// Attached ZhuZi pieces are rebuilt after the new scale is in place. Then the objects
		// recorded in the shared collections before scaling are moved.
		if (furData.myProSort == ProduceSortList.defaultZhuZi && _3dObj != null) {
			GameObject product= _3dObj.transform.GetChild(0).gameObject;
			DownloadAndCreateAssect.downloadAndCreateAssect.CreateTiJiaoXianAndDingXianByRoomProDto(_roomPro,product);
			DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianGObjToZhuZi(_roomPro);
			DownloadAndCreateAssect.downloadAndCreateAssect.MoveProDtoObjWithScaleZhuZi(proScaleVec,proDtoPart,proDtoOwn);
		}

		// ChuangLianID products re-check their 3D QiangShi point against the dto registered under
		// myProGUID.
		if (furData.myProSort == ProduceSortList.defaultChuangLianID) {
			RoomProductDto ranceDto = ShareMethods.GetProductDataByGUID (furData.myProGUID); 
			if (ranceDto != null) {
				ShareMethods.shareMethods.check3DQiangShiPoint (_3dObj, ranceDto);
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationSucaiScale 6");

		// On a normal edit, a current selection tagged Furniture has its collider disabled and its
		// selection closed.
		if (!isClickToModifyTheProductSize) {
			if (DrawWallSizeInfo.current.currentXNT != null && DrawWallSizeInfo.current.currentXNT.GetComponent<BoxCollider>() != null &&
				DrawWallSizeInfo.current.currentXNT.transform.CompareTag("Furniture")) {
				DrawWallSizeInfo.current.currentXNT.GetComponent<BoxCollider>().enabled = false;
				DrawWallSizeInfo.current.OnTapChooseEnd();
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage ("ModificationSucaiScale end");

	}







	/// <summary>
	/// Resizes from the 2D side, where the 2D object's name is the product GUID. It expects _2dObj
	/// to carry a UITexture, a UIWidget and a BoxCollider. The undo entry is optional, so the
	/// caller decides whether this change is recorded.
	/// </summary>
	public void Modification2DProductScale(Params paramsAry,GameObject _2dObj,bool isInsertUndoAndRedo,bool isClickToModifyTheProductSize = false) {
		ShareMethods.shareMethods.AddLogStrMessage ("Modification2DProductScale start");
		if (_2dObj == null) {
			return;
		}
		RoomProductDto _roomPro = ShareMethods.GetProductDataByGUID (_2dObj.name);  
		if (_roomPro == null) {
			return;
		}
		if (isInsertUndoAndRedo) {
			CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo (UndoOrRedoType.ChangeSuCai, null, null, null, _roomPro, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
		}
		ShareMethods.shareMethods.AddLogStrMessage ("Modification2DProductScale 1");

		// The order matters: realSize is written first, and both the 2D pixel sizes and the 3D
		// scale factors below are parsed back from it.
		_roomPro.realSize = paramsAry.length + "_" + paramsAry.width + "_" + paramsAry.height;
		if (!isClickToModifyTheProductSize) {
			_roomPro.HandleSetProMarginFloor (paramsAry.margin / ShareMethods.furnitureScale);
		}
		

		string[] size = _roomPro.realSize.Split ('_');
		int width = (int)(float.Parse (size [0]) / ShareMethods.furnitureScale);
		int height = (int)(float.Parse (size [1]) / ShareMethods.furnitureScale);
		_2dObj.GetComponent <UITexture>().GetComponent<UIWidget>().width = width;
		_2dObj.GetComponent <UITexture>().GetComponent<UIWidget>().height = height;
		_2dObj.GetComponent<BoxCollider>().size = new Vector3 (width, height ,1);

		ShareMethods.shareMethods.AddLogStrMessage ("Modification2DProductScale 2");

		// The 3D counterpart may not exist yet; then only the data and the 2D plan change.
		GameObject _3dObj = ShareMethods.GetProduct3DGObj (_2dObj.name);

		if (_3dObj != null) {
			ShareMethods.shareMethods.AddLogStrMessage ("Modification2DProductScale 3");
			// Category 3180 tests the stored marginFloor, not paramsAry.margin. On a
			// click-to-modify call, marginFloor was not updated above, so the earlier value
			// decides.
			if (_roomPro.categoryID == 3180) {
				if (_roomPro.marginFloor < 10) {
					_3dObj.transform.localPosition = new Vector3(_3dObj.transform.localPosition.x,0.003f,_3dObj.transform.localPosition.z);
				}
			} else {
				_3dObj.transform.localPosition = new Vector3 (_3dObj.transform.localPosition.x, (float)paramsAry.margin / ShareMethods.furnitureScale/ShareMethods.exceptNum, _3dObj.transform.localPosition.z);
			}

			string[] arry_size = _roomPro.originalSize.Split('_');
			
			float _changeSizeX = float.Parse (size [0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(arry_size[0]);
			float _changeSizeZ = float.Parse (size [1]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(arry_size[1]);
			
			float _originalSizeY = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(arry_size[2]);
			if (_originalSizeY == 0) {
				_originalSizeY = 10;
			}
			// This comes after realSize is built, so unlike the 3D variant a zero height is stored
			// as 0 and is only raised to 1 for the Y scale.
			if (paramsAry.height == 0) {
				paramsAry.height = 1;
			}

			ShareMethods.shareMethods.AddLogStrMessage ("Modification2DProductScale 4");

			// The same sign-preserving scale rules apply as in ModificationSucaiScale: products on
			// a wall and category 7333 scale the root transform, and the rest scale the first
			// child.
			if (_roomPro.wallGUID != null && _roomPro.wallGUID.Length > 0 && !_roomPro.wallGUID.Contains("_3DFloor")) {
				if ((_3dObj.transform.localScale.x) < 0) {
					_changeSizeX = -_changeSizeX;
				}
				if ((_3dObj.transform.localScale.z) < 0) {
					_changeSizeZ = -_changeSizeZ;
				}
				_3dObj.transform.localScale = new Vector3(_changeSizeX ,(float)paramsAry.height / _originalSizeY,_changeSizeZ);
			}
			else if (_roomPro.categoryID == 7333) {
				if ((_3dObj.transform.localScale.x) < 0) {
					_changeSizeX = -_changeSizeX;
				}
				if ((_3dObj.transform.localScale.z) < 0) {
					_changeSizeZ = -_changeSizeZ;
				}
				_3dObj.transform.localScale = new Vector3(_changeSizeX ,(float)paramsAry.height / _originalSizeY,_changeSizeZ);
			}
			else {
				if (_3dObj.transform.GetChild(0).localScale.x < 0) {
					_changeSizeX = -_changeSizeX;
				}
				if (_3dObj.transform.GetChild(0).localScale.z < 0) {
					_changeSizeZ = -_changeSizeZ;
				}
				_3dObj.transform.GetChild(0).localScale = new Vector3(_changeSizeX ,(float)paramsAry.height / _originalSizeY,_changeSizeZ);
			}
		}
		// Wall dimension labels and the product's size label are refreshed whether or not a 3D
		// object was found.
		DrawLineTo2D.current.refreshWallSize (Vector2.zero);
		DrawRoomScript.drawRoomScript.SetSingleFurnitureSize(string.Empty,_2dObj,DrawRoomScript.drawRoomScript.IsLengthShow);
		ShareMethods.shareMethods.AddLogStrMessage ("Modification2DProductScale end");
	}


	/// <summary>
	/// Changes a YaoXian's width and floor margin. Under a product tagged Furniture, it sets them
	/// on the dto and rebuilds that product's YaoXian. On a wall, it changes either the single item
	/// or, when isUseAllRoom is 1, the matching item on every wall of the room.
	/// </summary>
	public void ModifyYaoXian(Params paramsAry,GameObject _3dObj, bool insertUndoRedo) {
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyYaoXian start");
		if (_3dObj == null || _3dObj.GetComponent<FurnitureInfo3D>() == null || _3dObj.GetComponent<FurnitureInfo3D>().yaoXianDto == null) {
			return;
		}
		// Edits go to the dto registered under the component's GUID. If no dto is registered, the
		// method does nothing.
		YaoXianDto _yaoXianDto = ShareMethods.shareMethods.getYaoXianDtoByGUID (_3dObj.GetComponent<FurnitureInfo3D>().yaoXianDto.GUID);
		if ( _yaoXianDto == null ) {
			return;
		}

		if (_3dObj.GetComponent<FurnitureInfo3D>().parentWall != null && _3dObj.GetComponent<FurnitureInfo3D>().parentWall.CompareTag("Furniture")) {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyYaoXian 1");


			RoomProductDto _itemPro = ShareMethods.GetProductDataByGUID (_3dObj.GetComponent<FurnitureInfo3D>().parentWall.name);
			if (insertUndoRedo) {
				// This undo entry carries only the owning product dto, which is passed before its
				// YaoXian is changed.
				CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeYaoXian,null,_itemPro,null,null,null);
			}

			_yaoXianDto.Width = paramsAry.width;
			_yaoXianDto.MarginFloor = paramsAry.margin;
			DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianGObjToZhuZi(_itemPro);
		} else {
			List<string> yaoXianDtoList = new List<string>();
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyYaoXian 2");
			bool isInsertReheatAll = true;
			if (paramsAry.isUseAllRoom == 1) {
				isInsertReheatAll = true;
			} else {
				isInsertReheatAll = false;
			}
			
			// A YaoXian whose wall is not found is left unchanged and no undo entry is recorded.
			RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_yaoXianDto.WallGUID);
			if (wallDto == null) {
				return;
			}

			if (isInsertReheatAll) {
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyYaoXian 3");

				GameObject _wallObj = ShareMethods.GetWall3DGObj (wallDto);
				GameObject wallMesh = null;
				if (_wallObj != null) {
					// Any WallMeshName containing "a" picks side A, and everything else picks side
					// B. The room is then resolved from that side's mesh, so a YaoXian is spread
					// only over the room on its own side of the wall.
					if (_yaoXianDto.WallMeshName.Contains("a")) {
						wallMesh = ShareMethods.GetSubGameObjectBySubName (_wallObj, "WallMesh_A");
					} else {
						wallMesh = ShareMethods.GetSubGameObjectBySubName (_wallObj, "WallMesh_B");
					}
				}
				
				RoomDto room = ShareMethods.GetWallMeshInRoom (wallDto, wallMesh);
				if (room != null) {
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyYaoXian 4");

					// Walls marked DeleteStatus 1 are skipped. A wall with no YaoXian gets a new
					// one in the same group at the requested margin. A wall with a live member of
					// the group has that member updated.
					for (int i = 0; i < room.WallGUIDList.Count; i++) {
						RoomWallDto wallDto2 =ShareMethods.GetWallDataByGUID(room.WallGUIDList[i]);
						if (wallDto2.DeleteStatus == 1) {
							continue;
						}
						if (wallDto2.YaoXianList.Count == 0) {
							wallDto2.YaoXianList = new List<YaoXianDto>();
							Products _prod = CSencesController.Instance.fnGetProducts(_yaoXianDto.YaoXianTex.ProductID);
							YaoXianDto _yaoXianDto0 = DownloadAndCreateAssect.downloadAndCreateAssect.NewYaoXianDto(room,wallDto2,_prod,_yaoXianDto.MyGroupGUID,(float)paramsAry.margin);
							// Each dto is serialized before its width or margin is set, so the
							// undo list holds the values from before the change.
							yaoXianDtoList.Add (Newtonsoft.Json.JsonConvert.SerializeObject (_yaoXianDto0));
							_yaoXianDto0.Width = paramsAry.width;
							wallDto2.YaoXianList.Add(_yaoXianDto0);
						} else if (wallDto2.YaoXianList.Count > 0) {
							List<string> yaoXianGuidList = new List<string>();
							YaoXianDto _yaoXianDto0 = null;
							// The scan stops at the first live item in the same group.
							// yaoXianGuidList therefore holds every live GUID on the wall only
							// when no group member was found.
							for (int j = 0; j < wallDto2.YaoXianList.Count; j++) {
								if (wallDto2.YaoXianList[j].DeleteStatus == 1) {
									continue;
								}
								if (wallDto2.YaoXianList[j].MyGroupGUID == _yaoXianDto.MyGroupGUID) {
									_yaoXianDto0 = wallDto2.YaoXianList[j];
									break;
								}
								if (!yaoXianGuidList.Contains(wallDto2.YaoXianList[j].GUID)) {
									yaoXianGuidList.Add(wallDto2.YaoXianList[j].GUID);
								}
							}
							if (_yaoXianDto0 != null) {
								yaoXianDtoList.Add (Newtonsoft.Json.JsonConvert.SerializeObject (_yaoXianDto0));
								_yaoXianDto0.Width = paramsAry.width;
								_yaoXianDto0.MarginFloor = paramsAry.margin;
							} else if (yaoXianGuidList != null && yaoXianGuidList.Count < 2) {
								Products _prod = CSencesController.Instance.fnGetProducts(_yaoXianDto.YaoXianTex.ProductID);
								YaoXianDto _yaoXianDto1 = DownloadAndCreateAssect.downloadAndCreateAssect.NewYaoXianDto(room,wallDto2,_prod,_yaoXianDto.MyGroupGUID,(float)_yaoXianDto.MarginFloor);
								yaoXianDtoList.Add (Newtonsoft.Json.JsonConvert.SerializeObject (_yaoXianDto1));
								_yaoXianDto1.Width = paramsAry.width;
								wallDto2.YaoXianList.Add(_yaoXianDto1);
							}
						}
						// Every visited wall has its YaoXian refreshed and its mesh rebuilt,
						// including walls whose items were not changed.
						DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(wallDto2);
						CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wallDto2);
					}
				}	
			}
			else {
				// Single-item path: the snapshot is taken before the change, and only this YaoXian
				// and its own wall are rebuilt.
				yaoXianDtoList.Add (Newtonsoft.Json.JsonConvert.SerializeObject (_yaoXianDto));
				_yaoXianDto.Width = paramsAry.width;
				_yaoXianDto.MarginFloor = paramsAry.margin;
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyYaoXian 5");
				DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(_yaoXianDto);
				CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wallDto);
			}
			// The undo entry is added after the changes but carries the snapshots taken before
			// them.
			if (insertUndoRedo) {
				CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeYaoXian,null,null,null,null,yaoXianDtoList);
			}
		}
		
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyYaoXian end");
	}

	/// <summary>
	/// Returns "a" or "b" for the side of the wall that faces the room cRoomGUID. Side A wins if
	/// both sides match. "a" is also returned when the wall object is missing or neither side
	/// matches.
	/// </summary>
	public string getWallMeshName(string cRoomGUID,string wallGUID){
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("getWallMeshName start");
		string wallMeshName = "a";
		GameObject wall = ShareMethods.getWallObjectByGUID (wallGUID);
		RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wallGUID);

		RoomDto room_A = null;
		RoomDto room_B = null;

		GameObject wallMesh_A = null, wallMesh_B = null;
		
		if (wall != null) {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("getWallMeshName 1");
			wallMesh_A = ShareMethods.GetSubGameObjectBySubName (wall, "WallMesh_A");
			wallMesh_B = ShareMethods.GetSubGameObjectBySubName (wall, "WallMesh_B");
			// A direct child with exactly the mesh name, when present, replaces the result of the
			// sub-name lookup.
			for (int i = 0; i < wall.transform.childCount; i++) {
				if (wall.transform.GetChild(i).name == "WallMesh_A") {
					wallMesh_A = wall.transform.GetChild(i).gameObject;
					break;
				}
			}
			for (int i = 0; i < wall.transform.childCount; i++) {
				if (wall.transform.GetChild(i).name == "WallMesh_B") {
					wallMesh_B = wall.transform.GetChild(i).gameObject;
					break;
				}
			}

			room_A = ShareMethods.GetWallMeshInRoom (wallDto,wallMesh_A);
			room_B = ShareMethods.GetWallMeshInRoom (wallDto,wallMesh_B);
		}
		
		if (room_A != null && room_A.gUID == cRoomGUID) {
			wallMeshName = "a";
		} else if (room_B != null && room_B.gUID == cRoomGUID) {
			wallMeshName = "b";
		}
		
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("getWallMeshName end");

		return wallMeshName;
	}
	
	/// <summary>
	/// Removes whatever the clicked 3D object stands for, using its name as the YaoXian GUID. If
	/// the name contains that YaoXian's GUID, the YaoXian is deleted. If it instead contains the
	/// GUID of the dto's WallTex, only that wall texture is cleared.
	/// </summary>
	public void ModifyDeleteYaoXian(Params paramsAry, GameObject _3dObj, bool insertUndoRedo) {
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyDeleteYaoXian start");
		if (_3dObj == null) {
			return;
		}
		YaoXianDto yaoXianDto = ShareMethods.shareMethods.getYaoXianDtoByGUID(_3dObj.name);
		if (yaoXianDto == null) {
			return;
		}

		if (_3dObj.name.Contains (yaoXianDto.GUID)) {
			if (_3dObj.GetComponent<FurnitureInfo3D>() != null && _3dObj.GetComponent<FurnitureInfo3D>().parentWall != null && _3dObj.GetComponent<FurnitureInfo3D>().parentWall.CompareTag("Furniture")) {
				
				if (_3dObj.GetComponent<FurnitureInfo3D>().parentWall.CompareTag("Furniture")) {
					
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyDeleteYaoXian 1");
					// On a product, the owner is looked up by the YaoXian's WallGUID, and deletion
					// goes through that product dto.
					RoomProductDto _itemPro = ShareMethods.GetProductDataByGUID (yaoXianDto.WallGUID);
					if (insertUndoRedo) {
						CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeYaoXian,null,_itemPro,null,null,null);
					}
					DownloadAndCreateAssect.downloadAndCreateAssect.DeleteYaoxianByRoomProDto(_itemPro,true,yaoXianDto,true);
				}
			}
			else {
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyDeleteYaoXian 2");
				bool isInsertReheatAll = false;
				// A null paramsAry is treated as a single delete.
				if (paramsAry != null && paramsAry.isUseAllRoom == 1) {
					isInsertReheatAll = true;
				} else {
					isInsertReheatAll = false;
				}
				List<string> yaoXianDtoList = new List<string>();
				if (isInsertReheatAll) {

					// A group delete removes every member sharing MyGroupGUID. If the group lookup
					// returns nothing, the clicked YaoXian is still deleted alone.
					List<YaoXianDto> yaoXiaList = ShareMethods.getGroupYaoXianDto(yaoXianDto.MyGroupGUID);
					if (yaoXiaList != null && yaoXiaList.Count > 0) {
						for (int i = 0; i < yaoXiaList.Count; i++) {
							// Each member is serialized before deletion, so the undo list holds
							// the removed items.
							yaoXianDtoList.Add (Newtonsoft.Json.JsonConvert.SerializeObject (yaoXiaList[i]));
							DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian (yaoXiaList[i],true);
						}
					} else {
						yaoXianDtoList.Add (Newtonsoft.Json.JsonConvert.SerializeObject (yaoXianDto));
						DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian (yaoXianDto,true);
					}
				}
				else {
					yaoXianDtoList.Add (Newtonsoft.Json.JsonConvert.SerializeObject (yaoXianDto));
					DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian (yaoXianDto,true);
				}
				if (insertUndoRedo) {
					CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeYaoXian, null,null,null,null,yaoXianDtoList);
				}
			}
		}
		else if (yaoXianDto.WallTex != null && !string.IsNullOrEmpty(yaoXianDto.WallTex.GUID) && _3dObj.name.Contains(yaoXianDto.WallTex.GUID)) {
			yaoXianDto.WallTex.ProductID = string.Empty;
			yaoXianDto.WallTex.ProductTexURL = string.Empty;
			yaoXianDto.WallTex.TexColor = string.Empty;
			CHouse3D.cHouse3D.setWallDefMat(_3dObj,null);
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModifyDeleteYaoXian end");
	}

	/// <summary>
	/// Deletes a BoDaXian group. The registered dto is marked DeleteStatus 1, and its 3D and 2D
	/// objects are destroyed. Without a 3D object, the selected 2D product is used instead, and
	/// that path never records undo. isUndoRedo set to true suppresses the undo entry on the 3D
	/// path.
	/// </summary>
	public void modifyDeleteBoDaXian(Params paramsAry, GameObject _3dObj, bool isUndoRedo = false) {
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("modifyDeleteBoDaXian start");
		if (_3dObj != null) {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("modifyDeleteBoDaXian 1");
			FurnitureInfo3D furInfo = _3dObj.GetComponent <FurnitureInfo3D>();
			if (furInfo != null && furInfo.boDaXianDto != null) {
				BoDaXianDto boDaXianDto = ShareMethods.GetBoDaXianDtoByGUID (furInfo.boDaXianDto.GUID);
				if (boDaXianDto != null) {
					boDaXianDto.DeleteStatus = 1;
					if (!isUndoRedo) {
						CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeBoDaXian, null, furInfo.boDaXianDto, string.Empty, null, string.Empty);
					}
				}
				// The group objects are found from the component's dto, so they are destroyed even
				// when no registered dto was found to mark as deleted.
				List<GameObject> _3dObjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(furInfo.boDaXianDto,false);
				for (int i = 0; i < _3dObjs.Count; i++) {
					if (_3dObjs[i] == null) {
						continue;
					}
					Destroy (_3dObjs[i]);
				}
				List<GameObject> _2dObjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs2D(furInfo.boDaXianDto,false);
				for (int i = 0; i < _2dObjs.Count; i++) {
					if (_2dObjs[i] == null) {
						continue;
					}
					Destroy (_2dObjs[i]);
				}
			}
		}
		else if (DrawRoomScript.drawRoomScript.currentChooseProduct != null) {
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("modifyDeleteBoDaXian 2");
			FurnitureInfo3D furInfo = DrawRoomScript.drawRoomScript.currentChooseProduct.GetComponent<FurnitureInfo3D>();
			if (furInfo != null && furInfo.boDaXianDto != null) {
				BoDaXianDto boDaXianDto = ShareMethods.GetBoDaXianDtoByGUID (furInfo.boDaXianDto.GUID);
				if (boDaXianDto != null) {
					boDaXianDto.DeleteStatus = 1;
				}
				List<GameObject> _2dObjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs2D(furInfo.boDaXianDto,false);
				for (int i = 0; i < _2dObjs.Count; i++) {
					if (_2dObjs[i] == null) {
						continue;
					}
					Destroy (_2dObjs[i]);
				}
				List<GameObject> _3dObjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(furInfo.boDaXianDto,false);
				for (int i = 0; i < _3dObjs.Count; i++) {
					if (_3dObjs[i] == null) {
						continue;
					}
					Destroy (_3dObjs[i]);
				}
			}
		}
		// Drag, BoDaXian line drawing and the current selection are reset on every call, even when
		// nothing was deleted.
		CHouse3D_Drag.current.isDrag = false;
		DrawWallSizeInfo.current.isBoDaXianDrawLine = false;
		DrawWallSizeInfo.current.currentXNT = null;
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("modifyDeleteBoDaXian end");

	}



}
