using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The rules the local state rests on: the catalogue the designer reads, the stored sign-in, the autosaved design.
[Collection("Player")]
public class LocalTests
{
    [Fact]
    public void AProductFromAServerReplyIsReadBackByTheDesignerLookups()
    {
        int id = 900000 + new System.Random().Next(90000);
        // The category list as UIManger.CategorySuccessCallBack stores it, then a product detail reply.
        PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(JsonConvert.DeserializeObject<ProductCategoryABCsReposneData>(
            "{'IsOperationSuccess':true,'Result':[{'ID':" + id + ",'Value':'双人床','Type':'B','ParentID':null,'Sort':1}]}").Result);
        GetProductDetailsResponseData reply = JsonConvert.DeserializeObject<GetProductDetailsResponseData>(("{'IsOperationSuccess':true,'Result':{'RecordCount':1,'Products':[{"
            + "'ID':#,'CategoryID':#,'Name':'现代双人床','DefaultPriceID':#1,'CanSell':true,'ModelLength':2000,"
            + "'Models':[{'ID':#2,'Length':2000,'Width':1800,'Height':1000,'U3DFileUrl':'http://127.0.0.1:5080/m.unity3d','U3DFileSizeByte':123,"
            + "'Textures':[{'ID':#3,'Width':600,'Height':600,'ImageU3DUrl':'http://127.0.0.1:5080/t.jpg','ImageU3DFileSizeByte':55}],"
            + "'SubGroups':[{'ID':#4,'Code':'Frame','ShaderUrl':'lvzhi.unity3d'}]}],"
            + "'Prices':[{'ID':#1,'FinallyPrice':5699}],'PriceOptionDetails':[{'ID':#5,'BindType':1,'TextureID':#3,'Title':'原木色'}],"
            + "'PriceDetails':[{'ID':#6,'PriceID':#1,'PriceOptionDetailID':#5,'PriceOptoinDetailTitle':'原木色'}]}]}}").Replace("#", id.ToString()));

        Assert.True(PCDatabase.pcDatabase.insertProductByServiceResponseDatas(reply.Result.Products, false));

        // The path DrawRoomScript hands to CSencesController.fnSetDataBase on PC.
        CDataBaseLocal database = new CDataBaseLocal();
        database.OpenDB("URI=file:" + PCDatabase.pcDBPath);
        try
        {
            Products product = database.fnGetReleaseData(id.ToString());
            Assert.Equal("现代双人床", product.Name);
            Assert.Equal(ProduceSortList.defaultBedID, product.proSort);
            Assert.Equal("http://127.0.0.1:5080/m.unity3d", product.ModelList[0].U3DFileUrl);
            Assert.Equal(123, product.ModelList[0].U3DFileResourceSize);
            Assert.Equal("http://127.0.0.1:5080/t.jpg", product.FloorTexturedownloadURL);
            Assert.Equal("Frame", product.ModelList[0].ModelMakeUPList[0].TextureList[0].Code);
            Assert.Equal(ProduceSortList.defaultBedID, database.fnGetProductSort(id.ToString()));
            Assert.Equal("原木色", database.fnGetProductPriceAndDetailsByProductIDs(id.ToString())[0].detailsTitleStr);
        }
        finally
        {
            database.CloseDB();
        }
    }

    [Fact]
    public void TheSignedInStateSurvivesARestart()
    {
        Player.Reset();
        MutilDeviceLoginReponseResultData login = new MutilDeviceLoginReponseResultData { ID = 4242, NickName = "业主", LicenseCode = "LIC-1", IdentityType = (int)CustomerIdentity.Factory };
        // What SignInPanel's login callback stores.
        ZFTools.SetCusotmerID(login.ID);
        ZFTools.SetLoginD3UserDataJsonStr(JsonConvert.SerializeObject(login));
        ZFTools.SetCutomerIdentity(login.IdentityType);

        Player.Reset(); // a new start: PlayerPrefs are read again from their file

        Assert.Equal(4242, ZFTools.GetCustomerID());
        Assert.Equal("LIC-1", JsonConvert.DeserializeObject<MutilDeviceLoginReponseResultData>(ZFTools.GetLoginD3UserDataJsonStr()).LicenseCode);
        Assert.Equal(CustomerIdentity.Factory, ZFTools.PersonIdentity);
        Assert.False(ZFTools.IsVip);
    }

    [Fact]
    public void TheAutosavedDesignIsWrittenAndFoundForRestore()
    {
        Player.Reset();
        new GameObject("PCController").AddComponent<PCController>();
        string json = "{\"id\":12,\"name\":\"客厅\",\"ProviderVersion\":2,\"RoomList\":[]}";
        AutoSave.autoSaving = true;

        AutoSave.autoSave(json);

        Assert.False(AutoSave.autoSaving);
        Assert.Equal(json, File.ReadAllText(ZFTools.GetTemporaryTxtPath()));
        // The restore that UIManger offers at start reads the same file.
        IEnumerator restore = PCController.pcController.OpenTemporary();
        while (restore.MoveNext()) { }
        PlayU3DData design = JsonConvert.DeserializeObject<PlayU3DData>(PCController.curHouseLayoutJson);
        Assert.True(design.IsRestore);
        Assert.Equal(12, design.houseLayoutSolutionID);
        Assert.Equal(json, design.houseLayoutSolutionData);
    }
}
