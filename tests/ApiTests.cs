using System;
using System.Collections.Generic;
using HouseLayoutServer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The rules the server API layer rests on: every call answers with an object, userInfoStr comes back as given, and
// the licence and membership checks refuse; through PCController and UnityToService against the server stand-in.
[Collection("Player")]
public class ApiTests : IDisposable
{
    const string Phone = "13800138000";
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();

    public ApiTests()
    {
        Player.Reset();
        Player.RealTime = true;
        server.Start(0);
        UnityToService.ServerUrl = server.Url;
        new GameObject("PCController").AddComponent<PCController>();
        new GameObject("UnityToService").AddComponent<UnityToService>();
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.RealTime = false;
        Player.Reset();
    }

    // Starts a call and runs frames until its callback has come.
    static T Reply<T>(Action<Action<bool, T>> call, out bool ok) where T : class
    {
        T reply = null;
        bool done = false, success = false;
        call((s, data) => { success = s; reply = data; done = true; });
        Assert.True(Player.RunUntil(() => done, 300));
        ok = success;
        return reply;
    }

    static string Download(string url)
    {
        WWW www = new WWW(url);
        Assert.True(Player.RunUntil(() => www.isDone, 300));
        Assert.True(string.IsNullOrEmpty(www.error), www.error);
        return www.text;
    }

    static string VerifyCode()
    {
        bool ok;
        DeviceSendPhoneVerifyCodeReposneData code = Reply<DeviceSendPhoneVerifyCodeReposneData>(
            cb => PCController.pcController.personDeviceSendVerifyCode(Phone, SendCodeType.CALVOVIK_SendPhoneCode, AppIDType.CALVOVIK, cb), out ok);
        Assert.True(code.IsOperationSuccess && code.Result.IsFake);
        return code.Result.VerificationCode;
    }

    [Fact]
    public void WithTheServerDownACallStillAnswersWithAFailedReply()
    {
        server.Stop();
        bool ok;
        CheckVersionReposneData data = Reply<CheckVersionReposneData>(PCController.pcController.checkVersion, out ok);

        Assert.False(ok);
        Assert.NotNull(data);
        Assert.False(data.IsOperationSuccess);
        Assert.False(string.IsNullOrEmpty(data.ErrorMessage));
    }

    [Fact]
    public void AProductPageComesBackTaggedWithItsPageAndMenu()
    {
        GetProductsRequestData request = new GetProductsRequestData { CustomerID = Customer, PageIndex = 2, PageSize = 1, ClientMenuID = 101, ToPrice = 999999 };
        bool ok;
        GetProductDetailsResponseData data = Reply<GetProductDetailsResponseData>(cb => PCController.pcController.personGetProducts(request, cb), out ok);

        Assert.True(ok && data.IsOperationSuccess);
        Assert.Equal("2_101", data.userInfoStr);
        Assert.Equal(2, data.Result.RecordCount);
        Assert.Single(data.Result.Products);
    }

    [Fact]
    public void UnityToServiceHandsTheCallersUserInfoBack()
    {
        string json = null, userInfo = null;
        UnityToService.unityToService.GetProductDetailsService(new List<string> { "1001" }, Customer,
            (s, info) => { json = s; userInfo = info; }, (s, info) => { json = s; userInfo = "failed"; }, "Sofa_3D");
        Assert.True(Player.RunUntil(() => json != null, 300));

        Assert.Equal("Sofa_3D", userInfo);
        Assert.Equal(1001, JsonConvert.DeserializeObject<GetProductDetailsResponseData>(json).Result.Products[0].ID);
    }

    [Fact]
    public void ASignInThatCarriesALicenceCodeIsRefused()
    {
        bool ok;
        string code = VerifyCode();
        MutilDeviceLoginReponseData data = Reply<MutilDeviceLoginReponseData>(
            cb => PCController.pcController.personMultiDeviceAutoLogin(1, Phone, code, AppIDType.CALVOVIK, "LIC-2024-0001", (s, d) => cb(s, d)), out ok);

        Assert.True(ok);
        Assert.False(data.IsOperationSuccess);
        Assert.NotEqual("未找到验证码", data.ErrorMessage);
        Assert.Null(data.Result);
    }

    [Fact]
    public void AWrongVerificationCodeIsAnsweredAsNotFound()
    {
        bool ok;
        string code = VerifyCode();
        string wrong = code == "000000" ? "111111" : "000000";
        MutilDeviceLoginReponseData data = Reply<MutilDeviceLoginReponseData>(
            cb => PCController.pcController.personMultiDeviceAutoLogin(1, Phone, wrong, AppIDType.CALVOVIK, "LIC-2024-0001", (s, d) => cb(s, d)), out ok);

        Assert.Equal("未找到验证码", data.ErrorMessage);
    }

    [Fact]
    public void ARegisteredDeviceWithNoLicenceCannotLogIn()
    {
        ZFTools.SetDeviceID();
        bool ok;
        string code = VerifyCode();
        defaultAddData registered = Reply<defaultAddData>(
            cb => PCController.pcController.personDeviceRegister(AppIDType.YZAapp, Phone, code, string.Empty, cb), out ok);
        Assert.True(registered.IsOperationSuccess);

        MutilDeviceLoginReponseData login = Reply<MutilDeviceLoginReponseData>(
            cb => PCController.pcController.personNewDeviceAutoLogin((s, d) => cb(s, d)), out ok);

        Assert.False(login.IsOperationSuccess);
        Assert.False(string.IsNullOrEmpty(login.ErrorMessage));
    }

    [Fact]
    public void ALicenceRebindIsRefused()
    {
        ZFTools.SetCusotmerID(Customer);
        bool ok;
        ResetAndAgainBindLicenseReponseData data = Reply<ResetAndAgainBindLicenseReponseData>(
            cb => PCController.pcController.personResetAndAgainBindLicense("LIC-OLD", "LIC-NEW", Customer, (s, d) => cb(s, d)), out ok);

        Assert.True(ok);
        Assert.False(data.IsOperationSuccess);
    }

    [Fact]
    public void AMembershipPaymentNeverCompletes()
    {
        bool ok;
        MemberShipGetQCUrlReponseResultData order = Reply<MemberShipGetQCUrlReponseResultData>(
            cb => PCController.pcController.personMemberShipQCUrl(Customer, null, 1, cb), out ok);
        Assert.True(order.IsOperationSuccess);

        foreach (string url in new[] { order.Result.ProcessQueryUrl, order.Result.ProcessManualQueryUrl, order.Result.ProcessManualQueryUrl })
        {
            QCReponseResultData status = LitJson.JsonMapper.ToObject<QCReponseResultData>(Download(url));
            Assert.True(status.IsSuccess);
            Assert.NotEqual(1, status.JsonResult.Status);
        }
    }

    [Fact]
    public void AClientSavedIsListedByALaterCall()
    {
        ZFTools.SetCusotmerID(Customer);
        bool ok;
        CreateCustomResponseData created = Reply<CreateCustomResponseData>(
            cb => PCController.pcController.personCreateCustomer(Customer, new ClientData { Name = "业主王先生", PhoneNumber = "13900139000" }, cb), out ok);
        Assert.True(created.IsOperationSuccess);

        GetCustomerClientsData clients = Reply<GetCustomerClientsData>(
            cb => PCController.pcController.personalGetCustomerClients(Customer, "王", cb, 8, 1), out ok);

        Assert.Equal(1, clients.Result.RecordCount);
        Assert.Equal(created.Result, clients.Result.Items[0].ID);
        Assert.Equal("业主王先生", clients.Result.Items[0].Name);
    }

    [Fact]
    public void TheMenuIsFetchedIntoTheFileTheDesignerBuildsItFrom()
    {
        System.IO.File.Delete(PCController.clientMenuPath);
        PCController.pcController.GetClientMenuData();
        Assert.True(Player.RunUntil(() => System.IO.File.Exists(PCController.clientMenuPath), 300));

        GetClientMeunMateResponseData menu = LitJson.JsonMapper.ToObject<GetClientMeunMateResponseData>(System.IO.File.ReadAllText(PCController.clientMenuPath));
        Assert.Contains(menu.Result, m => m.SubMenus.Exists(s => s.ID == 101));
    }

    [Fact]
    public void ADownloadedModelDecryptsWithTheDesignersKey()
    {
        bool ok;
        GetProductDetailsResponseData data = Reply<GetProductDetailsResponseData>(
            cb => PCController.pcController.GetProductDetailController(new List<string> { "1002" }, cb), out ok);
        ServiceResponseProductModelData model = data.Result.Products[0].Models[0];
        WWW www = new WWW(model.U3DFileUrl);
        Assert.True(Player.RunUntil(() => www.isDone, 300));

        Assert.Equal(model.U3DFileSizeByte, www.bytes.Length);
        Assert.NotNull(AESEncryption.AESDecrypt(www.bytes, new MathD().key_3D));
    }
}
