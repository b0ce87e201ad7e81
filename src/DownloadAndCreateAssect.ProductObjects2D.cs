/*
 * Builds furniture objects for the 2D plan and the 3D room from room product records, and uses
 * placeholder boxes while assets download. createProductGObj2D and createProductGObj3D build the
 * object at once when the texture or model is already cached. Otherwise they hand off to
 * loading-box routines. CreateProLoadingBoxIn3D places a sized 3D box, registers it in
 * _3DLoadingBoxDic, loadingBoxs and waitingLoadDic, and starts a download whose callback is
 * createProductObjIn3DCallBack. createProductGobjIn2D takes a downloaded texture and swaps every
 * 2D box waiting on that product for the top-view image. waitingLoadDic maps a waiting object name
 * to a product ID, and it is the shared state that ties each box to the download that replaces it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.InteropServices;
public partial class DownloadAndCreateAssect : MonoBehaviour {
	//===========2D创建家具=============
		//二维创建家具小方格
		public void createProductGobjIn2D(UnityEngine.Texture2D tex,UnityEngine.GameObject obj,Products proDto,string downloadURL)
		{
		// Runs when a product's 2D texture is available (tex) or has failed (null). obj and
		// downloadURL are not read. Every name in waitingLoadDic whose value equals proDto.ID is
		// handled, so one download can resolve many boxes.
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn2D staer");
		//texture加载失败显示原本的带问号小方格
		if(tex==null){
				// A null texture ends the wait for every object queued on this product by
				// reporting an error to downloadAssetEnd under the waiting name. Nothing here
				// builds a top view, destroys a box or touches _2DLoadingBoxDic.
				if(proDto!=null){
					//将等待2D加载产品的dictionary复制一份，防止在foreach时临时修改正在foreach的dictionary导致报错
					Dictionary<string,string> _waitingLoadDicCopy=new Dictionary<string, string>(waitingLoadDic);
					foreach(string goname in _waitingLoadDicCopy.Keys){
						if(_waitingLoadDicCopy[goname]==proDto.ID){
							downloadAssetEnd(proDto, null, true, goname);
						}
					}
					_waitingLoadDicCopy=null;
				}
				proDto=null;
				return;
			}
			ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn2D begin");
			//在下载哪一个模型的时候有许多物体正在等待加载这个3D模型
			//所有被遍历将这些全部加载出来
			Dictionary<string,string> _waitingLoadDicCopy2=new Dictionary<string, string>(waitingLoadDic);
			// The loop iterates a copy because it removes entries from waitingLoadDic. A name is
			// handled only when it also has a box in _2DLoadingBoxDic.
			foreach(string goname in _waitingLoadDicCopy2.Keys)
			{
				//从等待加载内查看我的编号
				//获取我CProductDto的编号
				//如果我在等待产品们中是等待这个编号的产品，则构建我自己
				if(_waitingLoadDicCopy2[goname]==proDto.ID&&_2DLoadingBoxDic.ContainsKey(goname)){
				// Removal happens before the null checks below, so when they skip a name, it is no
				// longer waiting while its entries in _2DLoadingBoxDic and loadingBoxs remain.
				waitingLoadDic.Remove(goname);
				UnityEngine.GameObject objBox=_2DLoadingBoxDic[goname];
				//判断对应物体是否存在dto非空
				RoomProductDto croomproDto =ShareMethods.GetProductDataByGUID(goname);
				if(objBox==null||croomproDto==null)
					continue;
					// 合并的产品代码
					UnityEngine.GameObject go=null;
					string flipStatus=croomproDto.FlipStatus;
					// Only records with an empty wallGUID get a 2D top view. For wall-attached
					// records, and for the four sorts excluded below, the box is still destroyed
					// and counted, so nothing replaces it in the plan.
					if(croomproDto.wallGUID==null||croomproDto.wallGUID.Length<=0)
					{
						ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn2D  1 _roomProDto  ="+croomproDto.gUID);
						if(proDto.proSort!=ProduceSortList.defaultDiaoDengID 
						   &&proDto.proSort!=ProduceSortList.defaultDiaoDing
						   &&proDto.proSort!=ProduceSortList.defaultXiDingDengID
						   &&proDto.proSort!=ProduceSortList.defaultLiang){
							 // A new top-view widget is cloned from _2DTopImage under houseParent
							 // and placed where the box was. The z set here by sort is set again
							 // in the depth branch below.
							 go= NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D._2DTopImage);
						     go.tag="Furniture";
						     go.name=croomproDto.gUID;
						     go.transform.localScale=new Vector3(1f,1f,1f);
						     go.transform.localPosition=objBox.transform.localPosition;
						    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn2D  2 _roomProDto  ="+croomproDto.gUID);
						    if(proDto.proSort==ProduceSortList.defaultDiTanID){
						     go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultDiTan2DZNum);
						    }else if(proDto.proSort==ProduceSortList.defaultShiPinID){
							 go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultShiPin2DZNum);	
							}else{
							 go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultJiaJu2DZNum);
							}
						     // A record that passes CheckRoomProductIsPinHua uses its own texture
						     // URL; any other uses the first model's PlanformUrl, so ModelList
						     // must not be empty.
						     string gotexName=string.Empty;
						     if(ShareMethods.shareMethods.CheckRoomProductIsPinHua(croomproDto)){
						        gotexName =croomproDto.ProductDtoTextureURL;
						     }else{
						        gotexName =proDto.ModelList[0].PlanformUrl;
						     }

						    if(go!=null&&go.GetComponent<UITexture>()!=null)
						    go.GetComponent<UITexture>().mainTexture = ShareMethods.searchDownLoadTexture(gotexName);  //给模型贴图
						     // realSize is underscore-separated. Its first two fields, divided by
						     // furnitureScale and truncated to int, give the widget's pixel size
						     // and the collider's footprint. For example, "1200_800_750" with a
						     // furnitureScale of 10 gives 120 by 80.
						     string[] forwardVectorStrList=croomproDto.realSize.Split('_');
						     int forwardX= (int)(float.Parse(forwardVectorStrList[0])/ShareMethods.furnitureScale);
						     int forwardY= (int)(float.Parse(forwardVectorStrList[1])/ShareMethods.furnitureScale);
						     go.GetComponent<UITexture>().GetComponent<UIWidget>().width=forwardX;
						     go.GetComponent<UITexture>().GetComponent<UIWidget>().height=forwardY;
						    BoxCollider bc = go.AddComponent<BoxCollider>(); //添加碰撞
						    bc.size = new Vector3(forwardX,forwardY,1);
						    //根据品类来摆放高低
						    if(proDto.proSort==ProduceSortList.defaultPinHua){
							   go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=9;
						   }
						   else if(proDto.proSort==ProduceSortList.defaultDiTanID){
								go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=10;
								go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultDiTan2DZNum);
						    }else if(proDto.proSort==ProduceSortList.defaultShiPinID){
							  //餐桌和茶几要高，盘子在最上层
							  if(croomproDto.categoryID==3175){
								go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=12;
							  	go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultShiPin2DZNum);
							  }else{
								go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=13;
							  	go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultShiPin2DZNum);
							  }
						   }else{
							  go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=11;
							  go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultJiaJu2DZNum);
						   }
						 	
						   // Rotation is the record's angle about z. For a grouped product, the
						   // group branch sets it again as a local angle under the group node.
						   go.transform.localRotation=Quaternion.Euler(new Vector3(0,0,(float)croomproDto.angle));
						   // 查看该物体是否在群组内，如果是需要对齐进行调整
	                        HouseGroupProduct GroupProduct;
	                        HouseGroupProduct Level1GroupProduct;
	                        // Both outputs must be non-null for regrouping. Otherwise the object
	                        // keeps its plan position under houseParent.
	                        GroupController.Instance.GetProductInGroupAndLevel1Group(croomproDto.gUID, out GroupProduct, out Level1GroupProduct);
	                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn2D  3 _roomProDto  =" + croomproDto.gUID);
						 
						   if (GroupProduct != null && Level1GroupProduct != null)
	                        {
	                            // The group's 2D node is created on first use, so the first member
	                            // that loads builds it and later members reuse it.
	                            if (GroupController.Instance.getGroupNodeObjIn2D(GroupProduct.GUID) == null)
	                            {
	                                GroupController.Instance.addGroupParentObjIn2D(GroupProduct);
	                            }
	                            UnityEngine.GameObject groupWallParent = GroupController.Instance.getGroupNodeObjIn2D(GroupProduct.GUID);
	                            go.transform.parent = groupWallParent.transform;
	                            // Inside a group, the record's coordinate is read as x_y relative
	                            // to the group node. It replaces the box position, and z is
	                            // default2DZNum for every sort.
	                            string[] tempOri = croomproDto.coordinate.Split('_');
	                            go.transform.localPosition = new Vector3(float.Parse(tempOri[0]), float.Parse(tempOri[1]), ShareMethods.default2DZNum);
	                            go.transform.localScale = new Vector3(1, 1, 1);
	                            go.transform.localEulerAngles = new Vector3(0, 0, (float)croomproDto.angle);
	                            //查找最外层的群组对应的物体的位置，并将群组对应的物体加入房间列表
	                            UnityEngine.GameObject outGroupNode = GroupController.Instance.getGroupNodeObjIn2D(Level1GroupProduct.GUID);
	                            if (outGroupNode != null)
	                            {
	                                Vector2 outPos = new Vector2(outGroupNode.transform.localPosition.x, outGroupNode.transform.localPosition.y);
	                                RoomDto currentInRoomDto = null;
	                                // Null rooms and rooms with DeleteStatus 1 are skipped. The
	                                // first room for which TriangleInPolygonOuterOther returns
	                                // false is taken; if no room does, no room fields change.
	                                foreach (RoomDto eachRoom in ShareMethods.currentProgramData.RoomList)
	                                {
	                                    if (eachRoom == null || eachRoom.DeleteStatus == 1)
	                                        continue;

	                                    bool isInRoom = ShareMethods.TriangleInPolygonOuterOther(eachRoom.WallGUIDList, outPos);
	                                    if (isInRoom == false)
	                                    {
	                                        currentInRoomDto = eachRoom;
	                                        break;
	                                    }
	                                }

	                                if (currentInRoomDto != null)
	                                {
	                                    // The record, its group and the outermost group all get
	                                    // the room's gUID. The product gUID is added to the room's
	                                    // list at most once, and the list is created if it is
	                                    // null.
	                                    if (currentInRoomDto.RoomProductDtoGUIDList == null)
	                                    {
	                                        currentInRoomDto.RoomProductDtoGUIDList = new List<string>();
	                                    }
	                                    croomproDto.RoomDtoGuid = currentInRoomDto.gUID;
	                                    GroupProduct.RoomDtoGUID = currentInRoomDto.gUID;
	                                    Level1GroupProduct.RoomDtoGUID = currentInRoomDto.gUID;
	                                    if (!currentInRoomDto.RoomProductDtoGUIDList.Contains(croomproDto.gUID))
	                                    {
	                                        currentInRoomDto.RoomProductDtoGUIDList.Add(croomproDto.gUID);
	                                    }
	                                }
	                            }
	                        }
							ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn2D 4 _roomProDto  ="+croomproDto.gUID);
						   //家具镜像图片处理
						   ChangeProduct.Instance.MirrorOverturn(croomproDto.FlipStatus,go,false,false);
						   // furniture stays null for the 2D object, whereas createProductGObj3D
						   // sets it to the instantiated model.
						   FurnitureInfo3D compentInfo=go.AddComponent<FurnitureInfo3D>();
						   compentInfo.myType=FurnitureType.Product;
						   compentInfo.myProGUID=croomproDto.gUID;
						   compentInfo.myProSort=proDto.proSort;
						   compentInfo.furniture=null;
						   compentInfo.dtoParms=proDto;
						   DrawRoomScript.drawRoomScript.SetSingleFurnitureSize(null,go,DrawRoomScript.drawRoomScript.IsLengthShow);
						}
					}
					//销毁物体
					UnityEngine.GameObject.Destroy(objBox);
					ShareMethods.my2DProductTheCurrentLoad++;
					CSencesController.Instance.fnreutrnDownLoadNum2D(ShareMethods.my2DProductTheCurrentLoad);
				
					_2DLoadingBoxDic.Remove(goname);
					if(loadingBoxs.ContainsKey(goname))
				    loadingBoxs.Remove(goname);
				}
			}
			_waitingLoadDicCopy2=null;
			proDto=null; 
			ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn2D end");
		
		// 根据当前情况，决定自动组合按钮的启用或禁用
		ShareMethods.CheckZuHeBtnShowOrHidden();
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn2D end");
	}
		
		// 二维页面创建产品
	public UnityEngine.GameObject createProductGObj2D(RoomProductDto _roomProDto)
	{
     // Builds or reactivates the 2D top view for one room product and returns it. It returns null
     // when the record is wall-attached or the texture is not cached yet; in the second case a 2D
     // loading box is queued instead. The product definition must be found by productID, because
     // proSort is read without a check.
     ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGObj2D start");		
	 UnityEngine.GameObject go=null;
     string flipStatus=_roomProDto.FlipStatus;
     // coordinate holds x_y in plan units and is used directly as the local position, unlike
     // createProductGobjIn2D, which copies the box position.
     string[] coorStrList=_roomProDto.coordinate.Split('_');
     Products proDto=CSencesController.Instance.fnGetProducts(_roomProDto.productID);
		if(_roomProDto.wallGUID==null||_roomProDto.wallGUID.Length<=0)
		{
			string textureURL=null;
			// Here PinHua is decided by the product's sort, while createProductGobjIn2D asks
			// CheckRoomProductIsPinHua about the record.
			if(proDto.proSort==ProduceSortList.defaultPinHua){
				textureURL=_roomProDto.ProductDtoTextureURL;
			}else{
				textureURL=proDto.ModelList[0].PlanformUrl;
			}
			// An immediate build needs the texture to be in textureAssetDic already. Otherwise the
			// else branch hands the record to CreateProLoadingBoxIn2D.
			if(ShareMethods.shareMethods.textureAssetDic.ContainsKey(textureURL)){
			// An existing Furniture object with this gUID is reused and reactivated rather than
			// duplicated. A new one is cloned from _2DTopImage only when none exists.
			go= ShareMethods.GetProductGObj(_roomProDto.gUID,"Furniture");
			if(go==null){
			 go= NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D._2DTopImage);
			}else{
			 go.SetActive(true);
			}
		     go.tag="Furniture";
		     go.name=_roomProDto.gUID;
		     go.transform.localScale=new Vector3(1f,1f,1f);
		     if(proDto.proSort==ProduceSortList.defaultDiTanID){
			 go.transform.localPosition=new Vector3(float.Parse(coorStrList[0]),float.Parse(coorStrList[1]),ShareMethods.defaultDiTan2DZNum);
		     }else if(proDto.proSort==ProduceSortList.defaultShiPinID){
			 go.transform.localPosition=new Vector3(float.Parse(coorStrList[0]),float.Parse(coorStrList[1]),ShareMethods.defaultShiPin2DZNum);
			 }else{
			 go.transform.localPosition=new Vector3(float.Parse(coorStrList[0]),float.Parse(coorStrList[1]),ShareMethods.defaultJiaJu2DZNum);
			 }
		    if(go!=null&&go.GetComponent<UITexture>()!=null)
		     go.GetComponent<UITexture>().mainTexture = ShareMethods.searchDownLoadTexture(textureURL);  //给模型贴图
		     ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGObj2D 1");
		     // Sizing follows the same realSize rule as createProductGobjIn2D: the first two
		     // fields divided by furnitureScale, truncated to int.
		     string[] forwardVectorStrList=_roomProDto.realSize.Split('_');
		     int forwardX= (int)(float.Parse(forwardVectorStrList[0])/ShareMethods.furnitureScale);
		     int forwardY= (int)(float.Parse(forwardVectorStrList[1])/ShareMethods.furnitureScale);
			 go.GetComponent<UITexture>().GetComponent<UIWidget>().width=forwardX;
			 go.GetComponent<UITexture>().GetComponent<UIWidget>().height=forwardY;
		      BoxCollider bc = go.AddComponent<BoxCollider>(); //添加碰撞
		       bc.size = new Vector3(forwardX,forwardY,1);
		    //根据品类来摆放高低
		   if(proDto.proSort==ProduceSortList.defaultPinHua){
			   go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=9;
		   }
		   else if(proDto.proSort==ProduceSortList.defaultDiTanID){
			  go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=10;
		      go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultDiTan2DZNum);
		
		   }else if(proDto.proSort==ProduceSortList.defaultShiPinID){
			  //餐桌和茶几要高，盘子在最上层
		    if(proDto.CategoryID==(int)ProductCategoryIDList.Category_YINGSI){
				go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=12;
			}else{
				go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=13;
			}
		      go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultShiPin2DZNum);
		   }else{
			  go.GetComponent<UITexture>().GetComponent<UIWidget>().depth=11;
			  go.transform.localPosition=new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,ShareMethods.defaultJiaJu2DZNum);
		   }
		   go.transform.localRotation=Quaternion.Euler(new Vector3(0,0,(float)_roomProDto.angle));
		   //家具镜像图片处理
		   ChangeProduct.Instance.MirrorOverturn(_roomProDto.FlipStatus,go,false,false);
		 
		   FurnitureInfo3D compentInfo=go.AddComponent<FurnitureInfo3D>();
			   compentInfo.myType=FurnitureType.Product;
			   compentInfo.myProGUID=_roomProDto.gUID;
			   compentInfo.myProSort=proDto.proSort;
			   compentInfo.furniture=null;
			   compentInfo.dtoParms=proDto;
			   DrawRoomScript.drawRoomScript.SetSingleFurnitureSize(null,go,DrawRoomScript.drawRoomScript.IsLengthShow);
			}else{
				//当load完一个texture回调时销毁所有相同的物体
			CreateProLoadingBoxIn2D(_roomProDto, proDto, true);
			}
		}
	 ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGObj2D end");
     // go stays null on the queued and wall-attached paths, so callers must check the result.
     return go;
	}
	
	//=========== 三维房间创建家具=============
		//销售类创建产品
		public UnityEngine.GameObject createProductGObj3D(RoomProductDto _roomProDto,Products proDto)
		{
	    // Instantiates the cached 3D model for one room product when its file is in
	    // loaderObjectDic, and returns it. Otherwise it starts CreateProLoadingBox as a coroutine
	    // and returns null. ChangeGroupDownloadProIDs receives the product ID before the cache
	    // check.
	    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGObj3D start");
		//模型动态下载
			ChangeGroupDownloadProIDs(proDto.ID);
	        UnityEngine.GameObject go = null;
			// Only the first model's U3DFileUrl keys the cache, so ModelList must not be empty
			// here.
			string pUrl=proDto.ModelList[0].U3DFileUrl;//获得模型文件的URL
				
			//创建产品
		   if(ShareMethods.shareMethods.loaderObjectDic.ContainsKey(pUrl))   //判断资源loaderObjectDic中是否存储有新模型的键值
				{	
				// The cached object is a template. Each placement gets its own Instantiate copy,
				// and FurnitureInfo3D is read from the clone's children, so the template must
				// carry one.
				go=Instantiate(ShareMethods.shareMethods.loaderObjectDic[pUrl]) as UnityEngine.GameObject;//加载模型
				ShareMethods.setModeTag(go);
					ShareMethods.ModificationObjCollider(go, proDto.isMiniVersion);
				 FurnitureInfo3D compentInfo=go.GetComponentInChildren<FurnitureInfo3D>();
				 string[] _3DCoordinateStrList=_roomProDto.coordinate.Split('_');
				 compentInfo.myType=FurnitureType.Product;
				 compentInfo.myProGUID=_roomProDto.gUID;
			     compentInfo.myProSort=proDto.proSort;
				 compentInfo.furniture=go;
				 compentInfo.dtoParms=proDto;
				 // A wallGUID longer than five characters links parentWall to that wall's
				 // GameObject. Shorter values leave parentWall unset.
				 if(_roomProDto.wallGUID!=null&&_roomProDto.wallGUID.Length>5)
				 {
					 RoomWallDto roomWallDto= ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
				     compentInfo.parentWall=ShareMethods.GetWallGObj(roomWallDto);
				 }
				 // The "_3D" suffix matches the name CreateProLoadingBoxIn3D gives the placeholder
				 // box for the same record.
				 go.name=_roomProDto.gUID+"_3D";
				 // Height is marginFloor divided by exceptNum, the same conversion
				 // CreateProLoadingBoxIn3D uses. x and z keep the template's values at this point.
				 go.transform.localPosition=new Vector3(go.transform.localPosition.x,(float)_roomProDto.marginFloor/ShareMethods.exceptNum,go.transform.localPosition.z);
				 ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGObj3D 1");
				 go.transform.parent=GlobalObject.furniturePanel.transform;
				 
				 string[] originalSizeStrList=_roomProDto.originalSize.Split('_');
				 string[] realSizeStrList=_roomProDto.realSize.Split('_');
				
				// Each ratio is realSize over originalSize for one field. A second or third
				// original field written as "0" keeps ratio 1. The third field's ratio goes into y
				// and the second into z, so realSize "1600_800_900" over "2000_1000_900" gives
				// (0.8, 1, 0.8).
				float roomProSizeX= float.Parse(realSizeStrList[0])/float.Parse(originalSizeStrList[0]);
				float roomProSizeZ= 1f;
			    if(originalSizeStrList[2] != "0")
				 roomProSizeZ=float.Parse(realSizeStrList[2])/float.Parse(originalSizeStrList[2]);
				float roomProSizeY=1f;
				if(originalSizeStrList[1]!="0")
				 roomProSizeY=float.Parse(realSizeStrList[1])/float.Parse(originalSizeStrList[1]);
				// Wall-attached records (non-empty wallGUID without "_3DFloor") scale the root.
				// Category 7333 keeps unit scale. Everything else scales only the first child,
				// leaving the root at unit scale.
				if(_roomProDto.wallGUID!=null&&_roomProDto.wallGUID.Length>0&&_roomProDto.wallGUID.Contains("_3DFloor")==false){
				
				  go.transform.localScale=new Vector3(roomProSizeX,roomProSizeZ,roomProSizeY);
				}else if(_roomProDto.categoryID==7333){
				
				    //地板的放缩由大小决定
				 go.transform.localScale=new Vector3(1f,1f,1f);
				}
				else{
				
				 go.transform.GetChild(0).localScale=new Vector3(roomProSizeX,roomProSizeZ,roomProSizeY);
				}
				 Set3DGObjPointAndRotation(proDto,_roomProDto,go);
					// Mini-version products get their texture set directly. Others fetch it in a
					// coroutine on CHouse3D_DragObject.current.
					if (proDto.isMiniVersion)
					{
						CHouse3D_DragObject.current.SetMiniVersion3DProTexture(go, proDto);
					}
					else
					{
						StartCoroutine(CHouse3D_DragObject.current.DownLoadTexture(go, proDto));
					}
					ChangeProduct.Instance.FurnitureMirrorImage(_roomProDto.FlipStatus, go, true, false);
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGObj3D 2");
				// A model or makeup switch starts only when the product has makeups and the
				// record's ModelID or MakeupID differs from the first model and its first makeup.
				// productPriceID must parse as an int.
				if(proDto.ModelList!=null&&proDto.ModelList.Count>0&&proDto.ModelList[0].ModelMakeUPList!=null
				  &&proDto.ModelList[0].ModelMakeUPList.Count>0  )
				{
					if(_roomProDto.ModelID!=proDto.ModelList[0].ID||_roomProDto.MakeupID!=proDto.ModelList[0].ModelMakeUPList[0].ID)
					{
						StartCoroutine(ChangeProduct.Instance.ChangeProductModelAndMakeUp(_roomProDto.ModelID,_roomProDto.MakeupID, int.Parse(_roomProDto.productPriceID), go));
					}
					
				}
			    // DownloadComplete is recorded only while ShareMethods.is3D is true.
			    if(go!=null&&ShareMethods.is3D&&proDto!=null)
				{
					CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
				}
				
				}else{
				//产品资源尚未下载，加载防止用小方格代替
				StartCoroutine(CreateProLoadingBox(_roomProDto, proDto));
				}
		 ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGObj3D end");
		 return go;
	   }
	//创建产品的加载框
	public void CreateProLoadingBoxIn3D(RoomProductDto cProductDto,Products proDto)
	{
	    // Places a placeholder box for a product whose model is not cached and starts its
	    // download. Nothing happens if _3DLoadingBoxDic already holds a box for this gUID, so
	    // repeated calls add no box and no download. coordinate holds x_z in plan units, divided
	    // by exceptNum for world space.
	    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn3D start");
		UnityEngine.GameObject objBox = null;	
		float oPosX= float.Parse(cProductDto.coordinate.Split('_')[0]);
		float oPosZ= float.Parse(cProductDto.coordinate.Split('_')[1]);
		if(_3DLoadingBoxDic.ContainsKey(cProductDto.gUID)==false){	
			//查看摆放高度判断是否在地面
			 if(proDto.proSort==ProduceSortList.defaultShiPinID&&cProductDto.marginFloor==0){
			   HouseGroupProduct GroupProduct;
               HouseGroupProduct Level1GroupProduct;
               GroupController.Instance.GetProductInGroupAndLevel1Group(cProductDto.gUID, out GroupProduct, out Level1GroupProduct);
			   if(Level1GroupProduct==null && proDto.proSort==ProduceSortList.defaultShiPinID){//非群组中的饰品
				  if(cProductDto.marginFloor==0 || cProductDto.marginFloor>250){
						ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn3D 1");
						Vector3 orthPoint=new Vector3(oPosX/ShareMethods.exceptNum,2f,oPosZ/ShareMethods.exceptNum);
						 Ray ray=new Ray(orthPoint,Vector3.down);
						// Every qualifying hit overwrites marginFloor, so the last one in the
						// array wins. RaycastAll does not return hits sorted by distance.
						RaycastHit[] _3DPoint = Physics.RaycastAll(orthPoint, Vector3.down, 1000);
                        foreach (RaycastHit ha in _3DPoint)
                        {
							 //判断是否是家具
							 if(ha.transform.GetComponent<FurnitureInfo3D>()!=null 
							   &&ha.transform.GetComponent<FurnitureInfo3D>().myProGUID!=null){
								 FurnitureInfo3D furnitureInfo3d=ha.transform.GetComponent<FurnitureInfo3D>();
								 // A hit is skipped when it is the product itself (its gUID
								 // contains the hit's GUID), has no record, or has one of the
								 // listed categories.
								 if(cProductDto.gUID.Contains(furnitureInfo3d.myProGUID)==false 
								    &&  furnitureInfo3d.GetMyProductDto() != null
								     &&furnitureInfo3d.GetMyProductDto().categoryID != 7333
                                			&& furnitureInfo3d.GetMyProductDto().categoryID != 3305
                                			&& furnitureInfo3d.GetMyProductDto().categoryID != 3310
								    &&furnitureInfo3d.GetMyProductDto().categoryID != 7050
                                			&& furnitureInfo3d.GetMyProductDto().categoryID != 7050
                                			&& furnitureInfo3d.GetMyProductDto().categoryID != 7110
								    &&furnitureInfo3d.GetMyProductDto().categoryID != 7115
									&&furnitureInfo3d.GetMyProductDto().categoryID != 7120
                                			&& furnitureInfo3d.GetMyProductDto().categoryID != 7125
                                			&& furnitureInfo3d.GetMyProductDto().categoryID != 7130
								   &&furnitureInfo3d.GetMyProductDto().categoryID != 7396
								 ){
									cProductDto.setProMarginFloor(ha.point.y*ShareMethods.exceptNum);
								 } 
							 }

                        }
				  	}
				} 
			}
			// These sorts use ga2DBox, sized from the first model's Length, Weight and Height
			// divided by 1000: 900, 120 and 2100 give 0.9 by 0.12 by 2.1. The box is tilted to x
			// -90, and doors, floor windows and wall holes are moved to world y 0.
			if(proDto.proSort==ProduceSortList.defaultMenID||proDto.proSort==ProduceSortList.defaultChuangID
               ||proDto.proSort==ProduceSortList.defaultLuoDiChuangID||proDto.proSort==ProduceSortList.defaultWallHole
               ||proDto.proSort==ProduceSortList.defultYangTai){
				if(CHouse2D.cHouse2D.ga2DBox){
				 ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn3D 2");
				float boxLength=(float)proDto.ModelList[0].Length/1000f;
				float boxWidth=(float)proDto.ModelList[0].Weight/1000f;
				float boxHight=(float)proDto.ModelList[0].Height/1000f;
				Vector3 boxScale=new Vector3(boxLength,boxWidth,boxHight);
				Vector3 objPoint=new Vector3(oPosX/ShareMethods.exceptNum, (float)cProductDto.marginFloor/ShareMethods.exceptNum, oPosZ/ShareMethods.exceptNum);
				UnityEngine.GameObject chatObj=Instantiate(CHouse2D.cHouse2D.ga2DBox, objPoint, CHouse2D.cHouse2D.ga2DBox.transform.rotation);  
				chatObj.transform.localScale=boxScale;
				var vect1=CHouse2D.cHouse2D.ga2DBox.transform.localEulerAngles;
				chatObj.transform.localEulerAngles=new Vector3(-90,chatObj.transform.localEulerAngles.y,chatObj.transform.localEulerAngles.z);
					if(proDto.proSort==ProduceSortList.defaultMenID||proDto.proSort==ProduceSortList.defaultLuoDiChuangID
                       ||proDto.proSort==ProduceSortList.defaultWallHole){
						chatObj.transform.position=new Vector3(chatObj.transform.position.x,
						                                       0,chatObj.transform.position.z);
					}
				objBox=chatObj;
				}
			    
			}else{
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn3D 3");
			    // PinHua records get an unscaled gaLoadingBox at the product position. Other
			    // products need a non-empty ModelList and get a box scaled from the model like the
			    // branch above, with no rotation change.
			    if(ShareMethods.shareMethods.CheckRoomProductIsPinHua(cProductDto)){
				    if(CHouse2D.cHouse2D.gaLoadingBox){
				    float boxLength=1f;
				    float boxWidth=1f;
				    float boxHight=0.1f;
				    Vector3 boxScale=new Vector3(boxLength,boxWidth,boxHight);
				    Vector3 objPoint=new Vector3(oPosX/ShareMethods.exceptNum, (float)cProductDto.marginFloor/ShareMethods.exceptNum, oPosZ/ShareMethods.exceptNum);
						GameObject chatObj=Instantiate(CHouse2D.cHouse2D.gaLoadingBox, objPoint, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);
					objBox=chatObj;
				   }
			    }else if(CHouse2D.cHouse2D.gaLoadingBox && proDto.ModelList != null && proDto.ModelList.Count > 0){
				  float boxLength=(float)proDto.ModelList[0].Length/1000f;
			      float boxWidth=(float)proDto.ModelList[0].Weight/1000f;
			      float boxHight=(float)proDto.ModelList[0].Height/1000f;
			      Vector3 boxScale=new Vector3(boxLength,boxWidth,boxHight);
			      Vector3 objPoint=new Vector3(oPosX/ShareMethods.exceptNum, (float)cProductDto.marginFloor/ShareMethods.exceptNum, oPosZ/ShareMethods.exceptNum);
				  GameObject chatObj=Instantiate(CHouse2D.cHouse2D.gaLoadingBox, objPoint, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);
				  chatObj.transform.localScale=boxScale;
				  objBox=chatObj;
				}
			} 
			 
			
			// objBox stays null when the needed template is missing or ModelList is empty, and
			// then no bookkeeping or download happens.
			if(objBox!=null)
			{
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn3D 3");
				// _3DLoadingBoxDic is keyed by the bare gUID, while waitingLoadDic uses gUID plus
				// "_3D". The download receives that suffixed key as its waiting name.
				objBox.name=cProductDto.gUID+"_3D";
                if (!_3DLoadingBoxDic.ContainsKey(cProductDto.gUID))
                {
                    _3DLoadingBoxDic.Add(cProductDto.gUID, objBox);
                }
                BoxCollider bc = objBox.AddComponent<BoxCollider>();   //添加碰撞
                bc.size = objBox.transform.localScale;
				
				if(loadingBoxs.ContainsKey(cProductDto.gUID)==false)
				{
					loadingBoxs.Add(cProductDto.gUID,"product");
				}
                if (!waitingLoadDic.ContainsKey(cProductDto.gUID + "_3D"))
                {
                    waitingLoadDic.Add(cProductDto.gUID + "_3D", cProductDto.productID);
                }
				// The download is started after all bookkeeping, so the entries already exist
				// whenever createProductObjIn3DCallBack runs.
				DownloadManage.downloadManage.downLoadProductDtoAsset(proDto,0,createProductObjIn3DCallBack,cProductDto,cProductDto.gUID + "_3D");
				
			}
		}
		 ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn3D end");
	}
	 //当产品3D模型加载完成后触发的结束事件
	 public void createProductObjIn3DCallBack(Products proDto,RoomProductDto _croomProDto,bool isError,string waitingGUID){
		// An error goes straight to downloadAssetEnd with the text before the first underscore, so
		// "abc_3D" becomes "abc", and a null waitingGUID gives an empty name. Success starts
		// createProductGobjIn3D as a coroutine with the same arguments.
		if(isError)
		{
			string GOname=string.Empty;
			if(waitingGUID!=null){
				GOname=waitingGUID.Split('_')[0];
			}
			downloadAssetEnd(proDto,null, isError, GOname);
		}else
		{
			StartCoroutine(createProductGobjIn3D(proDto, _croomProDto, isError, waitingGUID));
		}
	}
} 
