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
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// Shared by the job tests: a fresh player with its own data folder against the server stand-in, the login stored as
// the sign-in callback stores it, frames until a condition holds.
public static class TestScenes
{
    // A fresh player (its PlayerPrefs and files in an empty folder named after the tests) talking to the server.
    public static void Fresh(string folder, StandInServer server)
    {
        Player.Reset();
        FreshStatics();
        string data = Path.Combine(Path.GetTempPath(), "houselayout-" + folder);
        if (Directory.Exists(data)) Directory.Delete(data, true);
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

    // What SignInPanel.LoginNewCallBack stores for a licensed login (of a product model tester where qcTester).
    public static void StoreLogin(int customer, int identity = (int)CustomerIdentity.Factory, bool qcTester = false)
    {
        MutilDeviceLoginReponseResultData login = new MutilDeviceLoginReponseResultData { ID = customer, NickName = "设计师", LicenseCode = "LIC-1", IdentityType = identity, CustomerCurrentRangeType = 1, IsProductModelQCTester = qcTester };
        ZFTools.SetCusotmerID(login.ID);
        ZFTools.SetLoginD3UserDataJsonStr(JsonConvert.SerializeObject(login));
        ZFTools.IsProductModerTester = login.IsProductModelQCTester;
        ZFTools.SetCutomerIdentity(login.IdentityType);
        PCController.SetCurrentRangeType(login);
    }

    // The personal scene as it starts on this device (its licence check refuses the device's login and clears it), then
    // the login stored again and the home page opened, as after a sign-in.
    public static void SignedInAtHome(int customer, bool qcTester = false)
    {
        StoreLogin(customer, qcTester: qcTester);
        Player.LoadScene("Scene_Personal");
        Player.RunFrame();
        RunUntil(() => UIManger.Instance.OpenPanel<SignInPanel>().gameObject.activeSelf);
        StoreLogin(customer, qcTester: qcTester);
        UIManger.Instance.OpenPanel<SignInPanel>().Close();
        UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
    }

    // A new design from the home page for the client picked last time (kept on the server, remembered on this device):
    // the design button, the client prompt confirmed, the designer waiting on the draw-way choice.
    public static void NewDesign(StandInServer server, int customer, bool qcTester = false)
    {
        JObject client = new JObject { ["ID"] = server.Store.NewID(), ["GUID"] = Guid.NewGuid().ToString(), ["CustomerID"] = customer, ["Name"] = "业主钱先生" };
        server.Store.Clients.Add(client);
        SignedInAtHome(customer, qcTester);
        ZFTools.SetCurSelectClientDataJsonStr(client.ToObject<ClientsResponseData>());
        UIManger.Instance.OpenPanel<PersonHomePanel>().designBtn.isOn = true;
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && SaveSolutionPanel.Instance.NameText.text == "业主钱先生");
        SaveSolutionPanel.Instance.saveBtn.onClick.Invoke();
        RunUntil(() => HouseUIManger.Instance.DrawWay != null && HouseUIManger.Instance.DrawWay.State);
    }

    // Frames until the condition holds, with time for replies from other threads (web requests) to arrive.
    public static void RunUntil(Func<bool> condition, int seconds = 20)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out\n" + string.Join("\n", Player.Exceptions));
            Player.RunFrame();
            Thread.Sleep(2);
        }
    }

    public static void NoScriptException()
    {
        Assert.True(Player.Exceptions.Count == 0, string.Join("\n", Player.Exceptions.Select(e => e.ToString())));
    }
}
