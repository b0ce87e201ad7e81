using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using HouseLayoutPlayer;
using HouseLayoutServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// Tests that drive the player loop share its state: they run one at a time.
[CollectionDefinition("Player", DisableParallelization = true)]
public class PlayerCollection { }

// Shared by the job tests: a fresh player with its own data folder against the server stand-in, the login stored as
// the sign-in callback stores it, frames until a condition holds.
public static class TestScenes
{
    // A fresh player (its PlayerPrefs and files in an empty folder named after the tests, one a test run: runs in other
    // worktrees share the temp folder) talking to the server.
    public static void Fresh(string folder, StandInServer server)
    {
        Player.Reset();
        FreshStatics();
        string data = Path.Combine(Path.GetTempPath(), "houselayout-" + folder + "-" + Process.GetCurrentProcess().Id);
        // The previous test's background work may still be writing its last file: the delete is tried again shortly.
        for (int i = 0; Directory.Exists(data); i++)
        {
            try { Directory.Delete(data, true); }
            catch (IOException) { if (i >= 5) throw; Thread.Sleep(100); }
        }
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Player.EchoLog = false;
        if (server != null)
        {
            server.Start(0);
            UnityToService.ServerUrl = server.Url;
        }
        Scenes.Register();
    }

    // The project's static fields as a new run has them: cleared, then set by their classes' initializers (twice, for
    // initializers that read another class's fields). The compiler's lambda caches stay.
    public static void FreshStatics()
    {
        Type[] types = typeof(ShareMethods).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<")).ToArray();
        foreach (Type t in types)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        for (int pass = 0; pass < 2; pass++)
            foreach (Type t in types)
                if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
    }

    // The login a sign-in reply carries (of a product model tester where qcTester; identity null: not chosen yet), and
    // (StoreLogin) what SignInPanel.LoginNewCallBack stores of it.
    public static MutilDeviceLoginReponseResultData Login(int customer, int? identity = (int)CustomerIdentity.Factory, bool qcTester = false)
    {
        return new MutilDeviceLoginReponseResultData { ID = customer, NickName = "设计师", LicenseCode = "LIC-1", IdentityType = identity, CustomerCurrentRangeType = 1, CustomerSupportRangeTypes = new[] { 0, 1 }, IsProductModelQCTester = qcTester };
    }

    public static void StoreLogin(int customer, int? identity = (int)CustomerIdentity.Factory, bool qcTester = false)
    {
        MutilDeviceLoginReponseResultData login = Login(customer, identity, qcTester);
        ZFTools.SetCusotmerID(login.ID);
        ZFTools.SetLoginD3UserDataJsonStr(JsonConvert.SerializeObject(login));
        ZFTools.IsProductModerTester = login.IsProductModelQCTester;
        ZFTools.SetCutomerIdentity(login.IdentityType);
        PCController.SetCurrentRangeType(login);
    }

    // What the sign-in callback of the script given calls after storing the login: the log-enabled call, whose callback
    // (the script's own) fetches the base data and opens the home page or the identity choice.
    public static void LogEnabledCall(MonoBehaviour signedInBy)
    {
        MethodInfo callback = signedInBy.GetType().GetMethod("myCallAPIGetIsLogEnabledCallback", BindingFlags.Instance | BindingFlags.NonPublic);
        PCController.pcController.callAPIGetIsLogEnabled((Action)Delegate.CreateDelegate(typeof(Action), signedInBy, callback));
    }

    // The personal scene as it starts on this device: the stored login is tried, the licence check refuses the device's
    // login and clears it, and the sign-in panel opens.
    public static void StartPersonal()
    {
        Player.LoadScene("Scene_Personal");
        Player.RunFrame(); // Start closes every panel and asks for the device's login
        RunUntil(() => UIManger.Instance.OpenPanel<SignInPanel>().gameObject.activeSelf);
    }

    // The personal scene started with a stored login, then the login stored again and the home page opened, as after
    // a sign-in.
    public static void SignedInAtHome(int customer, bool qcTester = false)
    {
        StoreLogin(customer, qcTester: qcTester);
        StartPersonal();
        StoreLogin(customer, qcTester: qcTester);
        UIManger.Instance.OpenPanel<SignInPanel>().Close();
        UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
    }

    // The local catalogue as the home page and the catalogue menu store it: categories, their marks, one page of products.
    public static void StoreCatalogue(int customer)
    {
        bool categories = false, marks = false;
        GetProductDetailsResponseData page = null;
        PCController.pcController.personProductCategoryABCs(customer, 0, string.Empty, (ok, d) => { PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(d.Result); categories = true; });
        PCController.pcController.personGetCategory((ok, d) => { PCDatabase.pcDatabase.insertCategoryProperties(d.CategoryConfig); marks = true; });
        PCController.pcController.personGetProducts(new GetProductsRequestData { CustomerID = customer, PageIndex = 1, PageSize = 20, ToPrice = 999999 }, (ok, d) => page = d);
        RunUntil(() => categories && marks && page != null);
        Assert.True(PCDatabase.pcDatabase.insertProductByServiceResponseDatas(page.Result.Products, false));
    }

    // A new design from the home page for the client picked last time (kept on the server, remembered on this device):
    // the design button, the client prompt confirmed, the designer waiting on the draw-way choice. With catalogue, the
    // local catalogue is kept as the sign-in keeps it, before the designer reads the local database.
    public static void NewDesign(StandInServer server, int customer, bool qcTester = false, bool catalogue = false)
    {
        JObject client = new JObject { ["ID"] = server.Store.NewID(), ["GUID"] = Guid.NewGuid().ToString(), ["CustomerID"] = customer, ["Name"] = "业主钱先生" };
        server.Store.Clients.Add(client);
        SignedInAtHome(customer, qcTester);
        if (catalogue) StoreCatalogue(customer);
        ZFTools.SetCurSelectClientDataJsonStr(client.ToObject<ClientsResponseData>());
        UIManger.Instance.OpenPanel<PersonHomePanel>().designBtn.isOn = true;
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && SaveSolutionPanel.Instance.NameText.text == "业主钱先生");
        SaveSolutionPanel.Instance.saveBtn.onClick.Invoke();
        RunUntil(() => HouseUIManger.Instance.DrawWay != null && HouseUIManger.Instance.DrawWay.State);
    }

    // Left clicks at a screen point (two: a double click): the mouse moves there, then goes down and comes up.
    public static void Click(float x, float y, int clicks = 1)
    {
        Player.SetMousePosition(new Vector2(x, y));
        Player.RunFrame();
        for (int i = 0; i < clicks; i++)
        {
            Player.SetMouseButton(0, true);
            Player.RunFrame();
            Player.SetMouseButton(0, false);
            Player.RunFrame();
        }
        Player.RunFrames(clicks);
    }

    // A left-button drag from a screen point to another, moved in steps over frames.
    public static void Drag(float x, float y, float toX, float toY)
    {
        Player.SetMousePosition(new Vector2(x, y));
        Player.RunFrame();
        Player.SetMouseButton(0, true);
        Player.RunFrame();
        for (int i = 1; i <= 8; i++)
        {
            Player.SetMousePosition(Vector2.Lerp(new Vector2(x, y), new Vector2(toX, toY), i / 8f));
            Player.RunFrame();
        }
        Player.SetMouseButton(0, false);
        Player.RunFrames(2);
    }

    // A room's corners in the plan (cm), as "x,y x,y ...".
    public static string Corners(RoomDto room)
    {
        return string.Join(" ", room.PointGUIDList.Select(g => ShareMethods.GetPointDataByGUID(g)).Select(p => Math.Round(p.x) + "," + Math.Round(p.y)));
    }

    // The length a wall's label in the plan shows (mm).
    public static string WallLabel(string wallGUID)
    {
        return ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(wallGUID)).transform.Find("Sprite_B").GetComponentInChildren<UILabel>().text;
    }

    public static PointerEventData At(float x, float y)
    {
        return new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
    }

    // A catalogue tile of the product, as the left menu makes it, dragged from the menu over the screen points given and
    // dropped at the last.
    public static void DragTile(int product, params Vector2[] path)
    {
        DragProductItem tile = new GameObject(product.ToString()).AddComponent<DragProductItem>();
        tile.ID = product;
        tile.canShow = true;
        tile.OnBeginDrag(At(100, 100));
        foreach (Vector2 p in path) tile.OnDrag(At(p.x, p.y));
        tile.OnEndDrag(At(path[path.Length - 1].x, path[path.Length - 1].y));
    }

    // Frames until the condition holds, with time for replies from other threads (web requests) to arrive.
    public static void RunUntil(Func<bool> condition, int seconds = 20)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out\n" + string.Join("\n", Player.Exceptions) + "\n" + string.Join("\n", Player.Logs.Skip(Math.Max(0, Player.Logs.Count - 12)).Select(l => l.Value)));
            Player.RunFrame();
            Thread.Sleep(2);
        }
    }

    // Frames until the scene of that build index has loaded and started (its first frames shown).
    public static void Loaded(int buildIndex)
    {
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == buildIndex);
        Player.RunFrames(2);
    }

    public static void NoScriptException()
    {
        Assert.True(Player.Exceptions.Count == 0, string.Join("\n", Player.Exceptions.Select(e => e.ToString())));
    }
}
