/*
 * Deletes the products attached to a product of one category, and places and scales a product's 3D
 * object from its stored data. setShiPinHeightOrBedding reads the "_"-separated coordinate,
 * realSize and originalSize strings. It places the 3D object at coordinate over exceptNum. For
 * category 3175 it casts a ray down to find a bed, snaps to that bed's "bed_point" child and links
 * both records. It then scales the model by realSize divided by originalSize on each axis.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
	/// <summary>
	/// 删除放置在该柱子上的所有产品
	/// </summary>
	/// <param name="_proData">柱子产品数据</param>
	public void DeleteZhuZiWithProDto(RoomProductDto _proData, bool isInsertUndoAndRedo, bool Is3D)
	{
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteZhuZiWithProDto", false);
		// Nothing happens for a null product or for any category other than 22160. Each entry
		// whose onZhuZiGUID equals this gUID goes to DeleteFurniture with the same undo and 3D
		// flags.
		if (_proData != null) {
            if (_proData.categoryID == 22160)
			{
				foreach (RoomProductDto _pd in ShareMethods.currentProgramData.RoomProductDtoList) {
					if (_pd != null) {
						if (_pd.onZhuZiGUID == _proData.gUID) {
							ChangeProduct.Instance.DeleteFurniture(ShareMethods.GetProduct3DGObj(_pd.gUID), isInsertUndoAndRedo, Is3D);
						}
					}
				}
			}
		}
		
	}

    public  void setShiPinHeightOrBedding(Products proDto, String cProductGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding begin proDto = "+ proDto.ID +"  cProductGUID = "+ cProductGUID, false);
        RoomProductDto p = ShareMethods.GetProductDataByGUID(cProductGUID);
        // The method stops early in four cases: the GUID has no record, the record has
        // DeleteStatus 1, the product is inside a group or is a group itself, or IsChangeHeight is
        // set.
        if (p == null || p.DeleteStatus == 1) {
            return;
        }
        HouseGroupProduct groupsProduct = null;//检查是否在组合中
        HouseGroupProduct parentGroup = null;//检查是否为组合
        if (p != null) {
            GroupController.Instance.GetProductInGroupAndLevel1Group(p.gUID, out groupsProduct, out parentGroup);
        }
        if (groupsProduct != null || parentGroup != null) {
            return;
        }
        if (p.IsChangeHeight) {
            return;
        }

        // The GUID is dropped from _2DModifyPro only after the record has passed every early exit.
        ShareMethods.shareMethods._2DModifyPro.Remove(cProductGUID);

        String[] scoordinate = p.coordinate.Split('_');
        String[] realSizeNum = p.realSize.Split('_');
        // realSize and originalSize are read as "x_y" or "x_y_z", and only index 2 is optional.
        // The code assumes at least two parts, so a string with fewer parts fails in float.Parse
        // or on the array index.
        String[] originalSizeNum = p.originalSize.Split('_'); //根据模型参数计算缩放比例
        float realSizeX = float.Parse(realSizeNum[0]); float realSizeY = float.Parse(realSizeNum[1]);
        GameObject _Furniture = ShareMethods.GetProduct3DGObj(cProductGUID);
        GameObject _Product = ShareMethods.GetProductGObj(cProductGUID, null);
        Vector3 beddingRootPos = new Vector3(0, 0, 0);
        bool isBeddingInBed = false;

        // The stored x maps to Unity x and the stored y maps to Unity z, while marginFloor becomes
        // the height. For example, coordinate "1500_2000" with marginFloor 300 gives (1500, 300,
        // 2000), each divided by exceptNum.
        Vector3 pos3d = new Vector3(float.Parse(scoordinate[0]) / ShareMethods.exceptNum, (float)p.marginFloor / ShareMethods.exceptNum, float.Parse(scoordinate[1]) / ShareMethods.exceptNum);
        if (_Furniture != null && _Product != null) {
            _Furniture.transform.localPosition = pos3d;
            ///计算碰撞  如果是床品,则吸附到床上
            if (proDto.CategoryID == 3175) {//判断是否床品类
                ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding proDto.categoryID==3175", false);
                RaycastHit[] bedHit;
                // The ray starts at the unsnapped position and looks 10000 units straight down, so
                // only objects below the bedding's centre can be found.
                bedHit = Physics.RaycastAll(pos3d, Vector3.down, 10000f);
                if (bedHit.Length > 0) {
                    for (int tongYiN = 0; tongYiN < bedHit.Length; tongYiN++) {
                        if (bedHit[tongYiN].transform.CompareTag("Furniture")) {
                            // The product GUID is the part before the first "_" in the name of the
                            // hit collider's grandparent. The bed_point search then runs on the
                            // collider's parent.
                            string[] guidStr = bedHit[tongYiN].transform.parent.parent.name.Split('_');
                            string cProPackGUID = guidStr[0];
                            RoomProductDto cHitProduct = ShareMethods.GetProductDataByGUID(cProPackGUID);
                            if (cHitProduct != null && (cHitProduct.categoryID == (int)ProductCategoryIDList.Category_BED || cHitProduct.categoryID == 22400)) {
                                // A bed already linked to this bedding is skipped, and the search
                                // moves on to later hits.
                                if (cHitProduct.BeddingGUID != p.gUID) { //检查允许放置   
                                    ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding cHitProduct.categoryID == 1010", false);

                                    GameObject furObj = bedHit[tongYiN].transform.parent.gameObject;

                                    // Only the first child whose lower-cased name contains
                                    // "bed_point" is used, and its world position becomes the snap
                                    // target.
                                    for (int i = 0; i < furObj.transform.childCount; i++) {
                                        if (furObj.transform.GetChild(i).name.ToLower().Contains("bed_point"))               //床品种放置点
                                        {
                                            beddingRootPos = furObj.transform.GetChild(i).position;
                                            isBeddingInBed = true;

                                            // A bed's BeddingGUID is treated as set only when it
                                            // is longer than 5 characters. The old bedding's 3D
                                            // and 2D objects are destroyed and its record is
                                            // marked DeleteStatus 1, so each bed holds one
                                            // bedding.
                                            if (cHitProduct.BeddingGUID != null && cHitProduct.BeddingGUID.Length > 5) {   //删除放在床上原来的床品
                                                GameObject oldBeddingObj = ShareMethods.GetProduct3DGObj(cHitProduct.BeddingGUID);
                                                if (oldBeddingObj != null) {
                                                    GameObject.Destroy(oldBeddingObj);
                                                }
                                                GameObject oldBeddingObj2d = ShareMethods.GetProductGObj(cHitProduct.BeddingGUID, null);
                                                if (oldBeddingObj2d != null) {
                                                    GameObject.Destroy(oldBeddingObj2d);
                                                }
                                                RoomProductDto oldBeddingpd = ShareMethods.GetProductDataByGUID(cHitProduct.BeddingGUID);
                                                if (oldBeddingpd != null) {
                                                    oldBeddingpd.DeleteStatus = 1;
                                                }
                                            }

                                            cHitProduct.BeddingGUID = p.gUID;        //更新床产品床品GUID
                                            p.BeddingGUID = cHitProduct.gUID;        //更新床品床GUID                                             
                                            // This margin uses the height before the snap, and the
                                            // isBeddingInBed branch below overwrites it.
                                            p.setProMarginFloor(_Furniture.transform.localPosition.y * ShareMethods.exceptNum);

                                            String[] vRealSize = cHitProduct.realSize.Split('_');
                                            realSizeX = float.Parse(vRealSize[0]);
                                            realSizeY = float.Parse(vRealSize[1]);
                                            // The bed's width and depth replace the bedding's own,
                                            // and the bedding keeps its own third value. For
                                            // example, a bed of "1800_2000_450" and bedding of
                                            // "1500_1900_300" give "1800_2000_300".
                                            p.realSize = vRealSize[0] + "_" + vRealSize[1] + (realSizeNum.Length > 2 ? "_" + realSizeNum[2] : "");


                                            // The 2D size is the bed's size divided by
                                            // furnitureScale and truncated to int. The widget and
                                            // the collider get the same values, so the clickable
                                            // area matches the drawn area.
                                            int _width = (int)(float.Parse(vRealSize[0]) / ShareMethods.furnitureScale);
                                            int _height = (int)(float.Parse(vRealSize[1]) / ShareMethods.furnitureScale);
                                            _Product.GetComponent<UITexture>().GetComponent<UIWidget>().width = _width;  //调整床品大小为 床品网格面镂空
                                            _Product.GetComponent<UITexture>().GetComponent<UIWidget>().height = _height;
                                            _Product.GetComponent<BoxCollider>().size = new Vector3(_width, _height, 1);
                                            break;

                                        }
                                    }
                                    // The search ends at the first bed that passes the checks,
                                    // even when that bed has no bed_point child. In that case
                                    // isBeddingInBed stays false.
                                    break;
                                }
                            }
                        }
                    }
                }
            } else {
                ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding proDto.categoryID!=3175", false);
                // Surface snapping through onDragMoveUpdateSetAdsorbentMesh runs only for products
                // with a marginFloor of 0. The first child must also hold a Furniture_XNT with a
                // FurnitureInfo3D.
                if (p.marginFloor == 0 && _Furniture.transform.GetChild(0) != null && _Furniture.transform.GetChild(0).Find("Furniture_XNT") != null && _Furniture.transform.GetChild(0).Find("Furniture_XNT").GetComponent<FurnitureInfo3D>() != null) {
                    CHouse3D_Drag.current.onDragMoveUpdateSetAdsorbentMesh(_Furniture.transform.GetChild(0).Find("Furniture_XNT").GetComponent<FurnitureInfo3D>(), _Furniture, true);
                }
            }
            ///计算碰撞 如果是床品,则吸附到床上 完成
            if (isBeddingInBed) {
                ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding isBeddingInBed", false);
                _Furniture.transform.position = beddingRootPos;
                // The 2D position is rebuilt from the snapped 3D position, with 3D x becoming 2D x
                // and 3D z becoming 2D y, both times exceptNum. The 2D z is kept.
                _Product.transform.localPosition = new Vector3(_Furniture.transform.localPosition.x * ShareMethods.exceptNum, _Furniture.transform.localPosition.z * ShareMethods.exceptNum, _Product.transform.localPosition.z); //调整位置
                p.setProMarginFloor(ShareMethods.exceptNum * _Furniture.transform.localPosition.y);
                // The stored coordinate is refreshed from the 2D position, so later reloads place
                // the bedding at the bed point.
                p.coordinate = _Product.transform.localPosition.x + "_" + _Product.transform.localPosition.y; //更新坐标
            } else {
                ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding !isBeddingInBed", false);
                if (proDto.proSort == ProduceSortList.defaultDiTanID) {
                    // Products sorted as defaultDiTanID always sit at a fixed height of 0.003,
                    // whatever marginFloor says.
                    _Furniture.transform.localPosition = new Vector3(_Furniture.transform.localPosition.x, 0.003f, _Furniture.transform.localPosition.z); //调整高度
                } else {
                    _Furniture.transform.localPosition = new Vector3(_Furniture.transform.localPosition.x, (float)p.marginFloor / ShareMethods.exceptNum, _Furniture.transform.localPosition.z); //调整高度
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding set scale", false);
            // For a realSize of "1800_2000_500" and an originalSize of "1500_2000_400", s is 1.2,
            // s1 is 1.0 and s2 is 1.25. Bedding on a bed takes the bed's x and y here.
            float s = realSizeX / float.Parse(originalSizeNum[0]);
            float s2 = 1;
            // The height scale stays 1 when either string lacks a third part or when the original
            // height string is "0".
            if (realSizeNum.Length == 3 && originalSizeNum.Length == 3 && originalSizeNum[2] != "0") {
                s2 = float.Parse(realSizeNum[2]) / float.Parse(originalSizeNum[2]);
            }
            float s1 = realSizeY / float.Parse(originalSizeNum[1]);
            // Wall-mounted products (a non-empty wallGUID without "_3DFloor") and category 7333
            // scale the root object. All others scale only the first child, so the root's own
            // scale is left as it is.
            if (p.wallGUID != null && p.wallGUID.Length > 0 && !p.wallGUID.Contains("_3DFloor")) {
                _Furniture.transform.localScale = new Vector3(s, s2, s1);
            } else if (p.categoryID == 7333) {         
                _Furniture.transform.localScale = new Vector3(s, s2, s1);
            } else {
                _Furniture.transform.GetChild(0).localScale = new Vector3(s, s2, s1);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("setShiPinHeightOrBedding end", false);
    }
}
