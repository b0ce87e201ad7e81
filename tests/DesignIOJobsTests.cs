using System;
using System.IO;
using System.Linq;
using HouseLayoutPlayer;
using HouseLayoutServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

// Starting, opening, resuming, saving and leaving a design (J11-J15, J32, J33) through the player's scenes, the panels'
// buttons and CUserInterface calls as the PC host makes them, against the server stand-in.
[Collection("Player")]
public class DesignIOJobsTests : IDisposable
{
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();

    public DesignIOJobsTests()
    {
        Fresh("designio-tests", server);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.Reset();
    }

    static void Click(GameObject go) { EventTriggerListener.Get(go).OnPointerClick(new PointerEventData(EventSystem.current)); }

    [Fact]
    public void J11_ANewDesignAsksForItsClientAndOpensTheDrawWayForTheOneCreated()
    {
        SignedInAtHome(Customer);
        UIManger.Instance.OpenPanel<PersonHomePanel>().designBtn.isOn = true;
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1);
        SaveSolutionPanel save = SaveSolutionPanel.Instance;
        RunUntil(() => save.gameObject.activeSelf);
        Player.RunFrames(2); // shown
        Assert.Equal("请选择客户", save.NameText.text);

        save.saveBtn.onClick.Invoke(); // no client yet: refused
        Assert.Equal("请先选择或创建客户", AlertGlobalTipPanel.Instance.text.text);
        Assert.True(save.gameObject.activeSelf);

        save.oldClientsBtn.onClick.Invoke();
        SelectCutomerPanel select = UIBaseManger.GetWindow<SelectCutomerPanel>();
        Player.RunFrames(10); // the list slides in
        select.addBtn.onClick.Invoke();
        Player.RunFrames(10);
        CreateDesignCustomerPanel create = UIBaseManger.GetWindow<CreateDesignCustomerPanel>();
        create.NameInput.text = "业主赵先生";
        create.PhoneInput.text = "13700137000";
        create.ConfirmBtn.onClick.Invoke();
        Transform row = select.viewParent.Find("0");
        RunUntil(() => select.gameObject.activeSelf && row.gameObject.activeSelf && row.Find("Name").GetComponent<Text>().text == "业主赵先生");
        Click(row.gameObject);
        save.effectInput.text = "赵宅效果图";
        save.saveBtn.onClick.Invoke();

        JObject client = server.Store.Clients.Single();
        Assert.Equal("业主赵先生", save.NameText.text);
        Assert.Equal((string)client["GUID"], ZFTools.GetCurSelectClientDataJsonStr().GUID);
        Assert.False(save.gameObject.activeSelf);
        Assert.True(HouseUIManger.Instance.DrawWay.gameObject.activeSelf);
        Assert.Equal("赵宅效果图", ShareMethods.currentProgramData.name);
        NoScriptException();
    }
}
