using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class PCController
{
    /// <summary>
    /// Uploads the design JSON with the extra files and the pictures that are still local files.
    /// On success the designer is told the save is done, and a save made while leaving returns to
    /// the personal scene.
    /// </summary>
    public void saveHouseLayoutSolution(HouseLayoutSolutionDto dto, ClientsResponseData client, List<string> files)
    {
        List<string> uploads = files == null ? new List<string>() : new List<string>(files);
        if (dto.solutionTextures != null)
        {
            foreach (D3ProductScreenshotRelationshipDto texture in dto.solutionTextures)
            {
                if (texture == null)
                    continue;
                uploads.Add(texture.downLoadUrl);
                uploads.Add(texture.SmallImageUrl);
            }
        }
        var data = new
        {
            CustomerID = CustomerID,
            Client = client,
            SolutionRangeType = CurrentRangeType,
            SolutionJson = JsonConvert.SerializeObject(dto)
        };
        Post<JObject>("SaveHouseLayoutSolution", data, (ok, reply) => saveHouseLayoutSolutionEnd(ok, reply, dto), string.Empty, uploads);
    }

    private void saveHouseLayoutSolutionEnd(bool ok, JObject reply, HouseLayoutSolutionDto dto)
    {
        if (LoadingPanel.loadingPanel != null)
            LoadingPanel.loadingPanel.closeLoading();
        bool inDesigner = ZFTools.IsCurrentScene(1) && UIBaseManger.Instance != null;
        if (inDesigner)
            UIBaseManger.GetWindow<TopOpratePanel>().setSaveBtnStatus(true);
        saveStatus = 0;
        if (!ok || !(bool)reply["IsOperationSuccess"])
        {
            backExitDesign = false;
            showAlertMessage("保存失败：" + (string)reply["ErrorMessage"], 3f);
            return;
        }
        JToken result = reply["Result"];
        if (ShareMethods.currentProgramData != null && ShareMethods.currentProgramData.gUID == dto.gUID && result != null)
            ShareMethods.currentProgramData.id = (int)result["SolutionID"];
        showAlertMessage("保存成功", 2f);
        if (!inDesigner)
            return;
        CUserInterface.userInterface.fnSaveProgramDataSuccess();
        // The dialog the save was sent from closes (a failed save leaves it open to try again).
        foreach (UIBase dialog in new UIBase[] { UIBaseManger.GetWindow<SaveClientSolutionPanel>(), UIBaseManger.GetWindow<SaveWithEditPanel>() })
            if (dialog.gameObject.activeSelf)
                dialog.Close();
        if (backExitDesign)
            CUserInterface.userInterface.fnClearCurrentProgramData("QuitUnity");
    }
}
