using System;
using System.IO;
using HouseLayoutPlayer;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The PC host: a CUserInterface fn*ToIOS event on Windows reaches the designer panel or call made for it.
[Collection("Player")]
public class UnityToPCTests : IDisposable
{
    public UnityToPCTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "houselayout-topc-" + Guid.NewGuid().ToString("N")));
        Player.Reset();
        Player.EchoLog = false;
        Scenes.Register();
        Player.LoadScene("Scene_HouseLayout");
        Player.RunFrames(5);
    }

    public void Dispose()
    {
        Player.Reset();
    }

    [Fact]
    public void ADrawnWallOpensTheWallEndPopupWithItsLengthAndAngle()
    {
        ChangeType wall = new ChangeType();
        wall.paramsAry.length = 3600;
        wall.paramsAry.angle = 90;
        CUserInterface.fnDrawDrawWallComplete2DtoIOS(JsonMapper.ToJson(wall));

        ClickSingleWallEndPanel panel = UIBaseManger.GetWindow<ClickSingleWallEndPanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("3600", panel.lengthInput.text);
        Assert.Equal("90", panel.angleInput.text);
    }

    [Fact]
    public void TheSaveDataOfThe3DMenuOpensTheEditSavePanel()
    {
        // An office account saves from the 3D menu, as RightBottom3DPanel's save button sets it.
        ZFTools.SetCutomerIdentity((int)CustomerIdentity.Office);
        PCController.saveStatus = 1;
        HouseLayoutSolutionDto solution = new HouseLayoutSolutionDto { id = 12, gUID = Guid.NewGuid().ToString(), name = "王先生的客厅" };
        CUserInterface.fnUserHouseSaveToDataBasetoIOS(JsonConvert.SerializeObject(solution));

        SaveWithEditPanel panel = UIBaseManger.GetWindow<SaveWithEditPanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("王先生的客厅", panel.NameField.text);
    }

    [Fact]
    public void AToastOfTheSceneShowsInTheGlobalTip()
    {
        PromptData prompt = new PromptData { message = "视角保存完成", arrowDirection = "none" };
        CUserInterface.fnNewAlertCommonToasttoIOS(JsonMapper.ToJson(prompt));

        Assert.True(AlertGlobalTipPanel.Instance.Tip.activeSelf);
        Assert.Equal("视角保存完成", AlertGlobalTipPanel.Instance.text.text);
    }
}
