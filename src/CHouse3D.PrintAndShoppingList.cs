/*
 * Builds two JSON strings from the currently loaded program data: a print inventory of room images
 * and each room's products, and a shopping list that sorts priced products into two lists. Both
 * methods clear alreadydetectionwall, walk ShareMethods.currentProgramData.RoomList, skip rooms
 * whose DeleteStatus is 1, and collect each room's products through GetProductAndWuCaiList. The
 * shopping list then looks up product info, show-price flags and price option titles in batches,
 * passing comma-joined ID lists. When a product is missing from the batch result, it falls back to
 * fnGetProducts for that one product. Both results are serialized with LitJson's JsonMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class CHouse3D : MonoBehaviour
{
	#region 打印信息
	/// <summary>
	/// Returns a PrintData as JSON, holding the room images, the products of every room not marked
	/// deleted, the house's name, GUID and description, and the selected room.
	/// </summary>
	public string RequestPrintInventoryData() {
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestPrintInventoryData start  ",false);

		alreadydetectionwall = String.Empty;

		PrintData printData = new PrintData();
		var tmpPrintImageUrls = ShareMethods.currentProgramData.solutionTextures;
		foreach (var itemImage in tmpPrintImageUrls)
		{
			// Skips textures whose download URL is null or shorter than six characters; for
			// example, a five-character URL is dropped.
			if (itemImage.downLoadUrl == null || itemImage.downLoadUrl.Length < 6) {
				continue;
			}

			RoomImage roomImage = new RoomImage();
			roomImage.imagepath = itemImage.downLoadUrl;
			roomImage.SmallImageUrl = itemImage.SmallImageUrl;
			roomImage.RoomGUID = itemImage.RoomGUID;
			roomImage.Type = itemImage.Type;
			printData.RoomImages.Add(roomImage);
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestPrintInventoryData 1  ",false);
			
		var tmpRooms = ShareMethods.currentProgramData.RoomList;
		for (int i = 0; i < tmpRooms.Count; i++)
		{
			RoomDto item = tmpRooms[i];

			//去掉已经删除的房间
			if (item.DeleteStatus == 1)
			{
				continue;
			}

			RoomData roomData = new RoomData();
			roomData.Name = item.name;
            roomData.GUID = item.gUID;
		
		    List<ProductDtos> ProductsList = null;

		    // GetProductAndWuCaiList supplies the room's product list through the out parameter,
		    // and it is stored on the RoomData unchanged.
		    GetProductAndWuCaiList(item, out ProductsList);

		    roomData.ProductsList = ProductsList;
		    
		    printData.RoomList.Add(roomData);
                
		}

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestPrintInventoryData 2  ",false);

		printData.HouseIntroduction = ShareMethods.currentProgramData.Description;
		printData.HouseName = ShareMethods.currentProgramData.name;
		printData.HouseGUID = ShareMethods.currentProgramData.gUID;

		if (DrawRoomScript.drawRoomScript.currentChooseFloor != null)
		{
		    // The selected room is the chosen floor object's name up to its first underscore, so
		    // "abc_2" gives "abc"; a name with no underscore is used whole.
		    printData.SelectedRoom = DrawRoomScript.drawRoomScript.currentChooseFloor.name.Split('_')[0];
		}

	    string strPrintData = JsonMapper.ToJson(printData);

		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestPrintInventoryData end  ", false);

		return strPrintData;
	}

	#endregion

	#region 购物清单
	/// <summary>
	/// Returns a BuyProductsData as JSON, with priced products split into onlineList and lineList
	/// by their show-price flag.
	/// </summary>
	public string RequestBuyProductsData()
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestBuyProductsData start  ", false);

		alreadydetectionwall = String.Empty;

		BuyProductsData buyProducts = new BuyProductsData();
        
		List<ProductDtos> PrintProList = new List<ProductDtos>();

		var tmpRooms = ShareMethods.currentProgramData.RoomList;
		for(int i=0;i<tmpRooms.Count;i++){
			RoomDto item = tmpRooms[i];
			//去掉已经删除的房间
			if (item.DeleteStatus == 1)
			{
				continue;
			}
			
			List<ProductDtos> ProductsList = null;
			GetProductAndWuCaiList(item, out ProductsList);
			
			// Products from all kept rooms go into one flat list, so a product used in two rooms
			// gives two entries.
			PrintProList.AddRange(ProductsList);

		}	
		
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestBuyProductsData 1  ", false);

        List<string> ProductIDList = new List<string>();
        List<string> PriceIDList = new List<string>();
        // Only entries with IfShowPrice true contribute IDs, and repeated products add their ID
        // again.
        foreach (var currentProgramDatum in PrintProList)
        {
            //取显示价格属性
            if (currentProgramDatum.IfShowPrice == false)
            {
                continue;
            }
            ProductIDList.Add(currentProgramDatum.productID + "");
            // Option titles are fetched for each entry's own price ID as well.
            if (!string.IsNullOrEmpty(currentProgramDatum.productPriceID))
            {
                PriceIDList.Add(currentProgramDatum.productPriceID);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestBuyProductsData 2  ", false);


        Dictionary<int, Products> proInfoDic;
        // The product IDs go to the batch lookup as one string such as "12,15,12", and the result
        // comes back as a dictionary keyed by the integer ID.
        CSencesController.Instance.GetProductInfoByProducts(String.Join(",", ProductIDList.ToArray()), out proInfoDic);

        foreach (var proId in ProductIDList)
        {
            Products proInfo = null;
            // Products the batch lookup did not return are fetched one at a time instead.
            if (proInfoDic.ContainsKey(int.Parse(proId)))
            {
                proInfo = proInfoDic[int.Parse(proId)];
                
            }
            else
            {
                proInfo = CSencesController.Instance.fnGetProducts(proId, null, null);
            }

            // Products with no default price, or that cannot be found, add no default price ID.
            if (proInfo == null || proInfo.DefaultPriceID <= 0)
                continue;

            // PriceIDList ends up holding each entry's own price ID plus each found product's
            // positive default price ID, so it can contain repeats.
            PriceIDList.Add(proInfo.DefaultPriceID + "");
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestBuyProductsData 3  ", false);


        Dictionary<int, int> ifShowPriceDic;
        CSencesController.Instance.GetProductIfShowPriceByProducts(String.Join(",", ProductIDList.ToArray()), out ifShowPriceDic);
        

        Dictionary<int, List<string>> priceIDSpecIDDic = null;
        // Option titles are requested only when there is at least one price ID; otherwise the
        // dictionary stays null, which the lookup below checks for.
        if (PriceIDList.Count > 0)
        {
            CSencesController.Instance.GetProductPriceOptionTitleByPriceIDs(string.Join(",", PriceIDList.ToArray()), out priceIDSpecIDDic);
        }

        // The three result lists are created here if the new BuyProductsData left them null;
        // CompanyList is not filled anywhere below.
        if (buyProducts.CompanyList == null)
        {
            buyProducts.CompanyList = new List<BuyProduct>();
        }

        if (buyProducts.lineList == null)
        {
            buyProducts.lineList = new List<BuyProduct>();
        }

        if (buyProducts.onlineList == null)
        {
            buyProducts.onlineList = new List<BuyProduct>();
        }
        LogHelper.LogLevel = 5;

        LogHelper.I(this.GetType().ToString(), "RequestBuyProductsData 4");
        // A second pass over the same entries with the same IfShowPrice filter turns each one into
        // a BuyProduct, skipping any whose product info cannot be found.
        foreach (var currentProgramDatum in PrintProList)
        {
            if (currentProgramDatum.IfShowPrice == false)
            {
                continue;
            }
            Products pr;
            if (proInfoDic.ContainsKey(currentProgramDatum.productID))
            {
                pr = proInfoDic[currentProgramDatum.productID];
            }
            else
            {
                LogHelper.I(this.GetType().ToString(), "proInfoDic does not contain any values 4");
                pr = CSencesController.Instance.fnGetProducts(currentProgramDatum.productID.ToString(), null, null);
            }
            if (pr == null)
                continue;

            BuyProduct buyPro = new BuyProduct();

            buyPro.productID = currentProgramDatum.productID + "";
            buyPro.imageurl = pr.SmallImageURL;
            buyPro.title = pr.Name;

            // The entry keeps the product's own productPriceID, and its option list is looked up by
            // that ID. An empty or non-numeric ID gives no option list.
            buyPro.priceID = currentProgramDatum.productPriceID;
            buyPro.count = currentProgramDatum.count;
            buyPro.price = currentProgramDatum.price;

            int selPriceID;
            // An entry with priceID "34" gets the option list stored under key 34, if there is
            // one.
            if (priceIDSpecIDDic != null && int.TryParse(buyPro.priceID, out selPriceID) && priceIDSpecIDDic.ContainsKey(selPriceID))
            {
                buyPro.priceOption = priceIDSpecIDDic[selPriceID];
            }

            // A flag of 1 puts the entry in onlineList; any other flag, or no flag for that
            // product, puts it in lineList.
            if (ifShowPriceDic.ContainsKey(currentProgramDatum.productID))
            {
                if (ifShowPriceDic[currentProgramDatum.productID] == 1)
                {
                    buyProducts.onlineList.Add(buyPro);
                }
                else
                {
                    buyProducts.lineList.Add(buyPro);
                }
            }
            else
            {
                buyProducts.lineList.Add(buyPro);
            }
        }

       

        var jsonStr = JsonMapper.ToJson(buyProducts);
		
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RequestBuyProductsData end  ", false);
		return  jsonStr;
	}
	#endregion
}
