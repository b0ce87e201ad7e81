using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using HouseLayoutPlayer;
using HouseLayoutServer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// The rules the panels rest on: a catalogue tile's drag places its product through CUserInterface's drag calls, and the
// members-only prompt offers the purchase but grants nothing.
[Collection("Player")]
public class PanelTests : IDisposable
{
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();

    // The player's scene, signed in the way SignInPanel's login callback stores it (in Scene_Personal once the licence
    // check has refused the device's login), against the server stand-in.
    void Load(string scene)
    {
        Player.Reset();
        string data = Path.Combine(Path.GetTempPath(), "houselayout-panel-tests");
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Player.EchoLog = false;
        server.Start(0);
        UnityToService.ServerUrl = server.Url;
        Scenes.Register();
        Player.LoadScene(scene);
        if (scene == "Scene_Personal")
        {
            Player.RunFrame();
            Assert.True(RunUntil(() => UIManger.Instance.OpenPanel<SignInPanel>().gameObject.activeSelf, 20));
        }
        MutilDeviceLoginReponseResultData login = new MutilDeviceLoginReponseResultData { ID = Customer, NickName = "设计师", LicenseCode = "LIC-1" };
        ZFTools.SetCusotmerID(login.ID);
        ZFTools.SetLoginD3UserDataJsonStr(JsonConvert.SerializeObject(login));
        Player.RunFrames(30);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.Reset();
    }

    // Frames until the condition holds, with time for replies from other threads to arrive.
    static bool RunUntil(Func<bool> condition, int seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Player.RunFrame();
            Thread.Sleep(2);
        }
        return true;
    }

    static PointerEventData At(float x, float y)
    {
        return new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
    }

    [Fact]
    public void DraggingACatalogueTileIntoThePlanPlacesItsProduct()
    {
        Load("Scene_HouseLayout");
        // The designer reads the local catalogue that DrawRoomScript names when it opens from the home page (not as a first scene).
        CUserInterface.userInterface.fnSetDataBase(PCDatabase.pcDBPath);
        // The catalogue page as LeftMenuManger stores it before it makes the tiles.
        GetProductDetailsResponseData page = null;
        PCController.pcController.personGetProducts(new GetProductsRequestData { CustomerID = Customer, PageIndex = 1, PageSize = 10, ToPrice = 999999 }, (ok, d) => page = d);
        Assert.True(RunUntil(() => page != null, 30));
        Assert.True(PCDatabase.pcDatabase.insertProductByServiceResponseDatas(page.Result.Products, false));
        ServiceResponseProductData sofa = page.Result.Products.Find(p => p.ID == 1001);
        // A room to drop it in: furniture lands only on a room's floor (the one-click rectangle, centred on the screen).
        CUserInterface.userInterface.fnCreateOneRoomByType("1");
        Player.RunFrames(2);
        DragProductItem tile = new GameObject("1001").AddComponent<DragProductItem>();
        tile.ID = sofa.ID;
        tile.canShow = true;
        int ended = 0;
        tile.OnDragEnd += id => ended = id;

        tile.OnBeginDrag(At(100, 100));
        tile.OnDrag(At(700, 500));
        tile.OnDrag(At(960, 540));
        tile.OnEndDrag(At(960, 540));

        Assert.Equal(1001, ended);
        Assert.True(RunUntil(() => ShareMethods.currentProgramData.RoomProductDtoList.Exists(p => p != null && p.productID == "1001" && p.DeleteStatus == 0), 60));
    }

    [Fact]
    public void TheMembersOnlyPromptOffersThePurchaseAndGrantsNothing()
    {
        Load("Scene_Personal");
        bool closed = false;
        VipPanel.Instance.Open(() => closed = true);
        Assert.True(VipPanel.Instance.gameObject.activeSelf);

        VipPanel.Instance.buyBtn.onClick.Invoke();
        PayOrderPanel pay = PayOrderPanel.Instance;
        Assert.True(pay.gameObject.activeSelf);
        Assert.True(RunUntil(() => pay.openBtn.gameObject.activeSelf, 30)); // the offer's picture has come
        pay.openBtn.onClick.Invoke();
        Assert.True(RunUntil(() => pay.QcGame.activeSelf, 30)); // the pay code is shown and polled
        Stopwatch polling = Stopwatch.StartNew();
        RunUntil(() => polling.Elapsed.TotalSeconds > 4, 10);

        Assert.False(ZFTools.IsVip);
        Assert.False(closed);
        pay.giveUpBtn.onClick.Invoke();
        Assert.True(closed);
        Assert.False(ZFTools.IsVip);
    }
}
