using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using HouseLayoutPlayer;
using UnityEngine;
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
}
