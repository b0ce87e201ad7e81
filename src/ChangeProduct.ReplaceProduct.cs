/*
 * Swaps a furniture item already placed in the plan for another product. replaceProduct looks the
 * product up locally and checks it with DragEndCreateLoadingBox.CheckProDataIsCreate. If that
 * check is true, it starts the replaceProductCreateGObj coroutine straight away. If not, it asks
 * the service for the product details, and the success callback stores them in PCDatabase and then
 * starts the same coroutine. The coroutine removes the old 3D and 2D objects and rewrites the
 * item's RoomProductDto in place. It then builds loading boxes, registers them in the
 * DownloadAndCreateAssect dictionaries and starts the asset download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

public partial class ChangeProduct : MonoBehaviour
{
	public void replaceProduct(int productID , GameObject currentChooseProduct)
	{
		// A productID of zero or below, or a null target, returns at once and changes nothing.
		if (productID > 0 && currentChooseProduct != null)
		{
			ShareMethods.shareMethods.AddLogStrMessage("replaceProduct start productID =" + productID, false);

			Products proDto = CSencesController.Instance.fnGetProducts((productID).ToString()) ;

			bool _isCreate = DragEndCreateLoadingBox.CheckProDataIsCreate(proDto);
			ShareMethods.shareMethods.AddLogStrMessage("replaceProduct isCreate =" + _isCreate, false);
			if (_isCreate)
			{
				 StartCoroutine(replaceProductCreateGObj(proDto, currentChooseProduct));
			}
			else{

                // Switches the loading indicator on. Both service callbacks below set it back to
                // "0".
                CUserInterface.fnSetLoading("1");

				List<string> productIDs = new List<string>();
                productIDs.Add(productID.ToString());

                // The GameObject cannot travel through the request, so its name goes as the user
                // info string. GetProductModelsSuccessCallback gets it back as userInfoStr and
                // finds the object again with ShareMethods.GetProduct3DGObj.
                UnityToService.unityToService.GetProductDetailsService(productIDs, ZFTools.GetCustomerID(), GetProductModelsSuccessCallback, GetProductModelsFailCallback ,currentChooseProduct.name );
			}
		}
	}
	
	//获取新类型模型参数成功

	void GetProductModelsSuccessCallback(string str, string userInfoStr = "")
	{
		GetProductDetailsResponseData deSerialclsService = JsonConvert.DeserializeObject<GetProductDetailsResponseData>(str);

		//获取新类型模型参数成功
		if(deSerialclsService.IsOperationSuccess)
		{
			// Only the first returned product's model list is used. It stays null when Products is
			// null or empty, and that case goes to the error toast.
			List<ServiceResponseProductModelData> proModelDataList =  null ;

			if(deSerialclsService.Result.Products != null &&deSerialclsService.Result.Products.Count >0)
			{
				proModelDataList = deSerialclsService.Result.Products[0].Models;
			}

			if(proModelDataList != null)
			{
				// The response is written to the local database first, and the fnGetProducts
				// lookup that follows then reads it by the same product ID.
				PCDatabase.pcDatabase.insertProductByServiceResponseDatas(deSerialclsService.Result.Products , false);


				Products proDto = CSencesController.Instance.fnGetProducts((deSerialclsService.Result.Products[0].ID).ToString()) ;

				GameObject currentChooseProduct = ShareMethods.GetProduct3DGObj(userInfoStr);

				StartCoroutine(replaceProductCreateGObj(proDto, currentChooseProduct));
			}
			else{
				replaceProductGetDataError();
			}
		}
		else //没有成功，给提示
		{
			replaceProductGetDataError();
		}
		
		// This runs after every branch, so the loading indicator is cleared whether the data was
		// usable or not.
		CUserInterface.fnSetLoading("0");
	}

    void GetProductModelsFailCallback(string str, string userInfoStr = "")
    {
        replaceProductGetDataError();
        CUserInterface.fnSetLoading("0");
	}

    void replaceProductGetDataError()
    {
		// The toast text says the model data could not be fetched and asks the user to try again.
		CSencesController.Instance.fnNewAlertCommonToast3DToIOS("获取模型数据失败,请重新尝试.", 0);
	}
	
	/// <summary>
	/// 替换家具
	/// </summary>
	IEnumerator replaceProductCreateGObj(Products proDto , GameObject currentChooseProduct)
	{
		//替换家具
		GameObject gaXNT = CHouse3D_Drag.getXNT(currentChooseProduct);
		
		// getXNT returns the object that carries FurnitureInfo3D. Without it, or without at least
		// one model, the coroutine ends and nothing is destroyed.
		if( gaXNT!= null && gaXNT.GetComponent<FurnitureInfo3D>() != null && proDto.ModelList!= null && proDto.ModelList.Count>0)
		{
			FurnitureInfo3D furinfo3DData = gaXNT.GetComponent<FurnitureInfo3D>();
			
			RoomProductDto _roomPro = furinfo3DData.GetMyProductDto();

			// The existing DTO is reused, so the item keeps its gUID, coordinate and marginFloor.
			// Only the product fields below change.
			if(_roomPro != null)
			{
				GameObject.DestroyImmediate (currentChooseProduct);
				
				// The 2D counterpart is found by the same gUID, and both objects are destroyed
				// before new ones with that gUID are built.
				GameObject _2DGObj =	ShareMethods.GetProductGObj(_roomPro.gUID);

				if (_2DGObj != null)
				{
					GameObject.DestroyImmediate (_2DGObj);
				}
				
				//等待一帧
				yield return new WaitForEndOfFrame();
				
				// Only the first model and its first makeup are used. MakeupID stays "0" when the
				// model has no makeups.
				string modelID = (proDto.ModelList[0].ID ).ToString();
				string MakeUpID = "0";
				
				if(proDto.ModelList[0].ModelMakeUPList.Count>0)
				{
					MakeUpID = (proDto.ModelList[0].ModelMakeUPList[0].ID ).ToString();
				}
				
				//替换该家具DTO
				_roomPro.ModelID = modelID;
				_roomPro.MakeupID = MakeUpID;
				
				_roomPro.productID = proDto.ID;
				_roomPro.isUserCreate = proDto.CanUseIn3D;
				_roomPro.productPriceID = proDto.DefaultPriceID + string.Empty;
	            _roomPro.categoryID = proDto.CategoryID;
				_roomPro.price = proDto.DefaultFinallyPrice ;
				// Builds a "Length_Weight_Height" string, for example "200_90_80". originalSize
				// and realSize both get it, so any earlier custom size is replaced.
				_roomPro.originalSize = proDto.ModelList[0].Length+"_"+proDto.ModelList[0].Weight+"_"+proDto.ModelList[0].Height ;
				_roomPro.realSize = proDto.ModelList[0].Length+"_"+proDto.ModelList[0].Weight+"_"+proDto.ModelList[0].Height;
				_roomPro.isMiniVersion = proDto.isMiniVersion;

				// The coordinate has the form "x_y". For example, "120.5_-40" gives _2DX = 120.5
				// and _2DY = -40.
				float _2DX = float.Parse ( _roomPro.coordinate.Split ('_')[0] );
				float _2DY = float.Parse ( _roomPro.coordinate.Split ('_')[1] );
				
				//2D下新增家具对象，实现该对象的包围盒注册等
				GameObject gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent,CHouse2D.cHouse2D.ga2DBox);

				Model3DLayer.set2DGObjLayer (gaBox2D.transform.GetChild (0).gameObject);
				
				// The Z depth depends on proSort: one value for defaultDiTanID, one for
				// defaultShiPinID, and defaultJiaJu2DZNum for everything else.
				if( proDto.proSort == ProduceSortList.defaultDiTanID)
				{
					gaBox2D.transform.localPosition = new Vector3(_2DX, _2DY, ShareMethods.defaultDiTan2DZNum);
				}   
				else if( proDto.proSort == ProduceSortList.defaultShiPinID )
				{
					gaBox2D.transform.localPosition = new Vector3(_2DX, _2DY, ShareMethods.defaultShiPin2DZNum);
				}
				else{
					gaBox2D.transform.localPosition = new Vector3(_2DX, _2DY, ShareMethods.defaultJiaJu2DZNum);
				}

				gaBox2D.transform.eulerAngles = new Vector3(-90, -90, -90);
				// The model length and width are divided by furnitureScale and truncated to int.
				// For example, a length of 205 with a scale of 10 gives 20, which becomes the
				// box's x scale. The y scale is fixed at 5.
				int width = (int)(proDto.ModelLength / ShareMethods.furnitureScale);
				int height = (int)(proDto.ModelWidth / ShareMethods.furnitureScale);

				gaBox2D.transform.localScale = new Vector3(width, 5, height);
				// Naming the box with the gUID lets later lookups by gUID, such as
				// ShareMethods.GetProductGObj, find it.
				gaBox2D.name = _roomPro.gUID;
				
				BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
				gaBox2DBox.size = new Vector3(1, 1, 1);
				
				// The ContainsKey guards keep Dictionary.Add from throwing on a gUID that is
				// already registered. waitingLoadDic is filled only when the 2D box is newly
				// registered.
				if(!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(_roomPro.gUID))
				{
					DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(_roomPro.gUID,"product");
				}				
				
				if(!DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(_roomPro.gUID))
				{
					DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Add(_roomPro.gUID,gaBox2D);
					
					if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey (_roomPro.gUID)) {
						DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add (_roomPro.gUID, _roomPro.productID);
					}
				}
				
				
				if(ShareMethods.is3D)
				{
					GameObject gaBox = null;
					
					Vector2 _vect = new Vector2(gaBox2D.transform.localPosition.x , gaBox2D.transform.localPosition.y);
					
					// The 3D box is placed from the 2D box's x and y and comes back through the
					// out parameter gaBox.
					CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto ,_vect, null ,out gaBox ,  gaBox2D.name , (float)_roomPro.marginFloor , proDto.ModelLength , proDto.ModelWidth, proDto.ModelHeight);
					
					BoxCollider gaBox3DBox= gaBox.AddComponent<BoxCollider>();
					gaBox3DBox.size = new Vector3(1, 1, 1);
					
					if(!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(_roomPro.gUID))
					{
						DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(_roomPro.gUID , gaBox);
					}
				}
				
				
				//等待一帧
				yield return new WaitForEndOfFrame();
				
				// The download starts one more frame later, tagged with the gUID. downloadAssetEnd
				// receives the result.
				DownloadManage.downloadManage.downLoadProductDtoAsset(proDto , 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd ,null, _roomPro.gUID);
			}
		}
	}
}
