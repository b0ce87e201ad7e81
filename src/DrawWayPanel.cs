using SFB;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// How a new design starts: draw walls from scratch, search the community database for a house
/// type, or trace a picked floor-plan image. JsonValue ("True"/"False") says whether the house-type
/// search is offered; ShowState keeps the last answer for panels that reopen this one.
/// </summary>
public class DrawWayPanel : MonoBehaviour, UIInterface
{
    public static bool ShowState;
    public Button closeBtn;
    public Button designBtn;
    public Button houseTypeBtn;
    public Button facsimileBtn;

    public string JsonValue
    {
        get; set;
    }

    public bool State
    {
        get { return gameObject.activeSelf; }
    }

    public void Initialize()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
            CUserInterface.fnBackToIosView();
        });
        designBtn.onClick.AddListener(() =>
        {
            Close();
            UIBaseManger.GetWindow<TopOpratePanel>().drawWallBtn.isOn = true;
        });
        houseTypeBtn.onClick.AddListener(() =>
        {
            // The search needs the network; offline this panel stays open.
            if (!ZFTools.IsConnectInternet())
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请检查网络", 0);
                return;
            }
            Close();
            HouseUIManger.Instance.HouseTypeSearch.Open();
        });
        facsimileBtn.onClick.AddListener(() =>
        {
            ExtensionFilter[] filters = new[] { new ExtensionFilter("Image Files", "png", "jpg", "jpeg") };
            StandaloneFileBrowser.OpenFilePanelAsync("打开文件", string.Empty, filters, false, paths =>
            {
                if (paths == null || paths.Length == 0 || string.IsNullOrEmpty(paths[0]))
                {
                    return;
                }
                Close();
                UIBaseManger.GetWindow<TopOpratePanel>().fascimlie = true;
                CUserInterface.userInterface.facsimileImageFilePath(paths[0].Replace("\\", "/"));
            });
        });
        gameObject.SetActive(false);
    }

    public void Open()
    {
        bool show;
        if (bool.TryParse(JsonValue, out show))
        {
            ShowState = show;
        }
        houseTypeBtn.gameObject.SetActive(ShowState);
        ShareMethods.shareMethods.isPauseUnity = true;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void Close()
    {
        ShareMethods.shareMethods.isPauseUnity = false;
        gameObject.SetActive(false);
    }
}
