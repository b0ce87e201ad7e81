using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using HouseLayoutPlayer;
using HouseLayoutServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// Tests that drive the player loop share its state: they run one at a time.
[CollectionDefinition("Player", DisableParallelization = true)]
public class PlayerCollection { }

// The start: the scenes the player builds run their scripts as Unity would.
[Collection("Player")]
public class StartTests
{
    // A fresh player with no stored login (an empty persistent data folder), with the scene loaded through the player's builders.
    static void Load(string scene)
    {
        Player.Reset();
        string data = Path.Combine(Path.GetTempPath(), "houselayout-start-tests");
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Player.EchoLog = false;
        Scenes.Register();
        Player.LoadScene(scene);
    }

    // Frames until the condition holds, with time for replies from other threads (web requests) to arrive.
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

    [Theory]
    [InlineData("Scene_Personal")]
    [InlineData("Scene_HouseLayout")]
    public void EachSceneStartsAndRunsWithoutAScriptException(string scene)
    {
        Load(scene);
        Player.RunFrames(300);

        Assert.True(Player.Exceptions.Count == 0, string.Join("\n", Player.Exceptions.Select(e => e.ToString())));
    }

    [Fact]
    public void WithNoStoredCustomerThePersonalSceneEndsOnTheSignInPanel()
    {
        if (Type.GetType("UIManger, Assembly-CSharp") == null) return; // the sign-in flow joins the program with UIManger
        Load("Scene_Personal");
        GameObject signIn = GameObject.Find("Canvas").transform.Find("SignInPanel").gameObject;
        Player.RunFrame(); // Start closes every panel and asks the server for the device's login

        Assert.True(RunUntil(() => signIn.activeSelf, 20));
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ANewDesignBegunFromTheHomePageReachesTheStartDesignChoice()
    {
        StandInServer server = new StandInServer();
        server.Start(0);
        try
        {
            UnityToService.ServerUrl = server.Url;
            Load("Scene_Personal");
            Player.RunFrame(); // Start closes every panel and asks for the device's login, which is refused
            Assert.True(RunUntil(() => UIManger.Instance.OpenPanel<SignInPanel>().gameObject.activeSelf, 20));
            // Behind the licence check: signed in as SignInPanel's login callback stores it; the designer has a client.
            MutilDeviceLoginReponseResultData login = new MutilDeviceLoginReponseResultData { ID = 30001, NickName = "设计师", LicenseCode = "LIC-1", IdentityType = (int)CustomerIdentity.Factory };
            TestScenes.StoreLogin(login.ID);
            UIManger.Instance.OpenPanel<SignInPanel>().Close();
            UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
            CreateCustomResponseData client = null;
            PCController.pcController.personCreateCustomer(login.ID, new ClientData { GUID = Guid.NewGuid().ToString(), Name = "王先生", PhoneNumber = "13800000000" }, (ok, d) => client = d);
            PersonHomePanel home = UIManger.Instance.OpenPanel<PersonHomePanel>();
            Assert.True(RunUntil(() => home.gameObject.activeSelf && client != null, 20));

            home.designBtn.isOn = true; // the home page's design button
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Scene_HouseLayout", 20));
            Player.RunFrames(30); // the designer starts: its panels close (some slide out) and the default ones open
            Assert.True(SaveSolutionPanel.Instance.gameObject.activeSelf); // the client of the new design is asked for
            SaveSolutionPanel.Instance.oldClientsBtn.onClick.Invoke(); // the client is picked from the designer's list
            GameObject row = UIBaseManger.GetWindow<SelectCutomerPanel>().viewParent.Find("0").gameObject;
            Assert.True(RunUntil(() => row.activeSelf, 20));
            EventTriggerListener.Get(row).onClick(row);
            Assert.Equal("王先生", SaveSolutionPanel.Instance.NameText.text);
            SaveSolutionPanel.Instance.saveBtn.onClick.Invoke();
            Player.RunFrames(30);

            Assert.True(HouseUIManger.Instance.DrawWay.gameObject.activeSelf);
            Assert.False(SaveSolutionPanel.Instance.gameObject.activeSelf);
            Assert.True(Player.Exceptions.Count == 0, string.Join("\n", Player.Exceptions.Select(e => e.ToString())));
        }
        finally
        {
            server.Stop();
            UnityToService.ServerUrl = null;
        }
    }
}
