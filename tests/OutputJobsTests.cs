using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using HouseLayoutServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestScenes;

// The output jobs of the designer (J28-J31): pictures, cloud render, panorama tour and quotation, through the player's
// designer scene and its panels' buttons, against the server stand-in. Membership is never paid here and render coins are
// never sold, so a render is never made: the jobs that need a finished render run as far as they get without one.
[Collection("Player")]
public class OutputJobsTests : IDisposable
{
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();
    readonly ClientsResponseData client = new ClientsResponseData { GUID = Guid.NewGuid().ToString(), Name = "业主王先生", PhoneNumber = "13900139000", CustomerID = Customer };

    // The designer of a new design for a client of the account: the login stored as the sign-in callback stores it, the
    // client created as CreateDesignCustomerPanel creates it and kept as the design's client, as SaveSolutionPanel keeps it.
    public OutputJobsTests()
    {
        Fresh("output-tests", server);
        StoreLogin(Customer);
        Player.LoadScene("Scene_HouseLayout");
        Player.RunFrames(30);
        CreateCustomResponseData created = null;
        PCController.pcController.personCreateCustomer(Customer, new ClientData { GUID = client.GUID, Name = client.Name, PhoneNumber = client.PhoneNumber }, (ok, d) => created = d);
        RunUntil(() => created != null);
        client.ID = created.Result;
        ZFTools.SetCurSelectClientDataJsonStr(client);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.Reset();
    }

    static TopOpratePanel Top { get { return UIBaseManger.GetWindow<TopOpratePanel>(); } }

    static RightBottomPanel Menu { get { return UIBaseManger.GetWindow<RightBottomPanel>(); } }

    // The 3D menu, opened by the bottom-right menu toggle (a frame for its Start).
    static RightBottom3DPanel Menu3D
    {
        get
        {
            Menu.menuTog.isOn = true;
            Player.RunFrame();
            return Menu.transform.Find("RightBottom3DPanel").GetComponent<RightBottom3DPanel>();
        }
    }

    // A one-click room (with the catalogue's sofa dragged in from its tile), seen in 3D.
    static void RoomIn3D(bool sofa = false)
    {
        if (sofa) StoreCatalogue(Customer);
        CUserInterface.userInterface.fnCreateOneRoomByType("1");
        Player.RunFrames(2);
        if (sofa)
        {
            DragTile(1001, new Vector2(960, 540));
            RunUntil(() => ShareMethods.currentProgramData.RoomProductDtoList.Exists(p => p != null && p.productID == "1001" && p.DeleteStatus == 0), 60);
        }
        Top.planAndWorldBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.is3D && !LoadingPanel.loadingPanel.BG.gameObject.activeSelf);
    }

    [Fact]
    public void J28_ACaptureIsSavedAsPicturesListedInTheLibraryViewedThereAndDeleted()
    {
        RoomIn3D();
        Top.captureBtn.onClick.Invoke();
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "截图已保存到图库");

        D3ProductScreenshotRelationshipDto shot = ShareMethods.currentProgramData.solutionTextures.Single();
        Assert.Equal(ShareMethods.currentProgramData.gUID, shot.houseGUID);
        Assert.Equal(shot.gUID + ".png", ShareMethods.currentProgramData.MainImageFullName); // the plan had no picture yet
        Texture2D big = new Texture2D(2, 2), small = new Texture2D(2, 2);
        Assert.True(big.LoadImage(File.ReadAllBytes(shot.downLoadUrl)) && small.LoadImage(File.ReadAllBytes(shot.SmallImageUrl)));
        Assert.Equal(new[] { Screen.width, Screen.height, 608 }, new[] { big.width, big.height, small.width });
        Assert.True(GameObject.Find("PCCanvas").activeSelf); // hidden only while the screen was read

        Assert.False(Menu.transform.Find("RightBottom3DPanel").gameObject.activeSelf); // folded until its toggle opens it
        Menu3D.libraryBtn.onClick.Invoke(); // which folds it again
        Assert.False(Menu.menuTog.isOn);
        PictureLibraryPanel library = UIBaseManger.GetWindow<PictureLibraryPanel>();
        PictureLibraryNode node = library.pictureParent.Cast<Transform>().Single().GetComponent<PictureLibraryNode>();
        Assert.Equal(shot.gUID, node.guid);
        RunUntil(() => node.ImageShow.sprite != null); // its thumbnail has loaded
        node.button.onClick.Invoke();
        PictureDetailPanel detail = UIBaseManger.GetWindow<PictureDetailPanel>();
        RunUntil(() => detail.showImage.texture != null);
        Assert.Equal(Screen.width, detail.showImage.texture.width);
        Assert.Equal("1/1", detail.indexText.text);

        detail.deleteBtn.onClick.Invoke();
        Assert.Empty(ShareMethods.currentProgramData.solutionTextures);
        Assert.Equal(0, library.pictureParent.childCount);
        Assert.False(detail.gameObject.activeSelf);
        NoScriptException();
    }

    [Fact]
    public void J29_WithoutMembershipEachRenderButtonOffersMembershipAndNothingIsRendered()
    {
        RoomIn3D();
        RenderImagePanel render = UIBaseManger.GetWindow<RenderImagePanel>();
        foreach (UnityEngine.UI.Button button in new[] { Top.worldRenderBtn, Top.renderBtn, Menu3D.renderBtn })
        {
            VipPanel.Instance.gameObject.SetActive(false);
            button.onClick.Invoke();
            Assert.True(VipPanel.Instance.gameObject.activeSelf);
            Assert.False(render.gameObject.activeSelf);
        }
        Player.RunFrames(30);
        Assert.Empty(server.Store.RenderTasks);
        Assert.Empty(server.Store.CoinLedger);
        NoScriptException();
    }

    // Membership stored the way PayOrderPanel stores a completed payment (the stand-in never completes one): the render
    // panel opens and takes its balance and resolutions from the server, and the render needs the coins of its resolution.
    [Fact]
    public void J29_BehindTheMembershipARenderCostingMoreCoinsThanTheBalanceIsRefused()
    {
        RoomIn3D();
        ZFTools.SetYZAppMemberShipState(DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"), false);
        Top.worldRenderBtn.onClick.Invoke();
        RenderImagePanel render = UIBaseManger.GetWindow<RenderImagePanel>();
        Assert.True(render.gameObject.activeSelf);
        RunUntil(() => render.ResolutionTrans.childCount == 4); // the configured resolutions
        Assert.Equal(11, render.imageResolutionID); // the first one is chosen
        Assert.Equal(2, render.Coin);
        render.CameraHeightSlider.value = 1.2f; // the render camera's height, on the 3D camera's target
        Player.RunFrame();
        Assert.Equal(1.2f, GameObject.Find("Camera3DTarget").transform.position.y, 2);

        render.BeginRenderBtn.onClick.Invoke();

        Assert.Equal("渲染币不足，请充值或重新选择渲染类型", AlertGlobalTipPanel.Instance.text.text);
        Player.RunFrames(30);
        Assert.Empty(server.Store.RenderTasks);
        Assert.Empty(render.renderTaskIDs);
        NoScriptException();
    }

    // The members-only prompt of a render offers the purchase: its pay code is shown and polled, but a payment never
    // completes, so nothing is granted; giving up closes it.
    [Fact]
    public void TheMembersOnlyPromptOffersThePurchaseAndGrantsNothing()
    {
        RoomIn3D();
        Top.worldRenderBtn.onClick.Invoke();
        VipPanel.Instance.buyBtn.onClick.Invoke();
        PayOrderPanel pay = PayOrderPanel.Instance;
        Assert.True(pay.gameObject.activeSelf);
        RunUntil(() => pay.openBtn.gameObject.activeSelf); // the offer's picture has come
        pay.openBtn.onClick.Invoke();
        RunUntil(() => pay.QcGame.activeSelf && server.Store.PaymentOrders.Count == 1); // the order's pay code, then polled
        Stopwatch polling = Stopwatch.StartNew();
        RunUntil(() => polling.Elapsed.TotalSeconds > 4);

        Assert.False(ZFTools.IsVip);
        pay.giveUpBtn.onClick.Invoke();
        Assert.False(pay.gameObject.activeSelf);
        Assert.False(VipPanel.Instance.gameObject.activeSelf);
        Assert.False(ZFTools.IsVip);
        Assert.False(UIBaseManger.GetWindow<RenderImagePanel>().gameObject.activeSelf);
        NoScriptException();
    }

    // A tour is made of finished panoramas, and only a cloud render makes one: a screenshot does not count.
    [Fact]
    public void J30_WithoutAFinishedPanoramaTheTourAsksForOneAndIsNotMade()
    {
        RoomIn3D();
        Top.captureBtn.onClick.Invoke();
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "截图已保存到图库");

        Menu3D.GeneratePanoBtn.onClick.Invoke();

        Assert.True(GlobalAlterPanel.Instance.gameObject.activeSelf);
        Assert.StartsWith("请先在3D模式渲染全景图", GlobalAlterPanel.Instance.contentText.text);
        Assert.False(UIBaseManger.GetWindow<GenerateKrPanoNavUrlPanel>().gameObject.activeSelf);
        Player.RunFrames(30);
        Assert.Empty(server.Store.RenderTasks);
        NoScriptException();
    }

    [Fact]
    public void J31_TheQuotationOfTheFurnishedPlanReachesTheServerAndIsExportedByMailAndAsPdf()
    {
        RoomIn3D(sofa: true);
        Menu3D.quotaionBtn.onClick.Invoke();
        QuotationOrderPanel quote = QuotationOrderPanel.Instance;
        RunUntil(() => quote.gameObject.activeSelf && quote.amountText.text.Length > 0); // with the sale prices
        Assert.Equal("<color=red>￥3999.00</color>", quote.amountText.text);
        Assert.Equal(client.Name, quote.clientName.text);

        quote.geneQuoSheetBtn.onClick.Invoke();
        RunUntil(() => GlobalAlterPanel.Instance.gameObject.activeSelf && GlobalAlterPanel.Instance.contentText.text == "报价单生成成功");
        JObject order = server.Store.Quotations.Single();
        Assert.Equal(client.GUID, (string)order["Client"]["GUID"]);
        JToken line = order["Details"].Single();
        Assert.Equal(new[] { 1001, 7001, 1 }, new[] { (int)line["ProductID"], (int)line["PriceID"], (int)line["ProductCount"] });
        Assert.Equal(3999.0, (double)order["FinalTotalAmount"]);
        Assert.Contains("/files/uploads/", (string)order["CoverImageUrl"]); // the plan's picture went with it

        quote.exportExcel.onClick.Invoke();
        quote.emailInput.text = "wang@example.com";
        quote.sureExportBtn.onClick.Invoke();
        RunUntil(() => GlobalAlterPanel.Instance.contentText.text == "已发送到您的邮箱");
        Assert.Equal((string)order["GUID"], (string)server.Store.Exports.Single()["GUID"]);

        string pdf = Path.Combine(Application.persistentDataPath, "quotation.pdf"); // in the test's own data folder
        SFB.StandaloneFileBrowser.QueuePath(pdf); // the path the save dialog returns
        quote.exportPdf.onClick.Invoke();
        RunUntil(() => File.Exists(pdf));
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(pdf), 0, 4));
        NoScriptException();
    }

    [Fact]
    public void J31_DiscountAndDepositSetTheTotalsAndAMailExportNeedsTheSheetGeneratedSinceAndAValidAddress()
    {
        RoomIn3D(sofa: true);
        Menu3D.quotaionBtn.onClick.Invoke();
        QuotationOrderPanel quote = QuotationOrderPanel.Instance;
        RunUntil(() => quote.gameObject.activeSelf && quote.amountText.text.Length > 0);
        quote.disBtn.onClick.Invoke();
        quote.disInput.text = "0.8";
        quote.savaeDisBtn.onClick.Invoke();
        quote.DepositInputText.text = "40";
        quote.DepositInputText.onEndEdit.Invoke("40");
        Assert.Equal("<color=red>￥3199.20</color>", quote.amountText.text);
        Assert.Equal("<color=red>￥1279.68</color>", quote.depositText.text);
        Assert.Equal("60", quote.BalancePerText.text);

        quote.exportExcel.onClick.Invoke(); // not generated yet
        Assert.Equal("请先生成报价单在导出", GlobalAlterPanel.Instance.contentText.text);
        Assert.False(quote.exportGame.activeSelf);
        quote.geneQuoSheetBtn.onClick.Invoke();
        RunUntil(() => GlobalAlterPanel.Instance.contentText.text == "报价单生成成功");
        JObject order = server.Store.Quotations.Single();
        Assert.Equal(new[] { 0.8, 40, 3199.2 }, new[] { (double)order["PriceDiscount"], (double)order["DepositPercent"], Math.Round((double)order["FinalTotalAmount"], 2) });
        quote.exportExcel.onClick.Invoke();
        quote.emailInput.text = "wang@example";
        quote.sureExportBtn.onClick.Invoke();
        Assert.Equal("请输入正确的邮箱地址", AlertGlobalTipPanel.Instance.text.text);

        quote.DepositInputText.onEndEdit.Invoke("50"); // changed since: to be generated again
        quote.exportExcel.onClick.Invoke();
        Assert.Equal("请先生成报价单在导出", GlobalAlterPanel.Instance.contentText.text);
        Player.RunFrames(30);
        Assert.Empty(server.Store.Exports);

        // The sheet's draft keeps its discount when the panel is closed and then destroyed as the program ends.
        string draft = Directory.GetFiles(ZFTools.GeneralPath, "*.txt").Single(f => File.ReadAllText(f).Contains("\"disCount\""));
        quote.closeBtn.onClick.Invoke();
        UnityEngine.Object.DestroyImmediate(quote.gameObject);
        Assert.Contains("\"disCount\":\"0.8\"", File.ReadAllText(draft));
        NoScriptException();
    }
}
