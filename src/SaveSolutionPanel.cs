/*
 * A Unity panel that collects a customer and an effect-picture name before a design starts. It is
 * a lazily created singleton, built from a resource prefab and placed under the PC canvas. Open
 * fills in a timestamped name and restores the last chosen client, checking it again with a server
 * search. Picking a client from the selector stores and displays it. Saving serializes the design
 * info, starts the design and hides the panel, while cancelling resets the PCController design
 * flags before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using System;
public class SaveSolutionPanel : MonoBehaviour
{
    private static SaveSolutionPanel instance;
    public Button cancleBtn;
    public Button saveBtn;
    public Button oldClientsBtn;
    public Text NameText;
    public InputField effectInput;
    public static SaveSolutionPanel Instance
    {
        get
        {
            if (instance == null)
            {
                // The first access builds the panel from the prefab; later accesses reuse the
                // cached component until the object is destroyed.
                GameObject o = Instantiate(Resources.Load<GameObject>("PC/3D/SaveSolutionPanel"));
                Transform traCanvas = GameObject.Find("PCCanvas").transform;
                if (traCanvas != null)
                {
                    o.transform.SetParent(traCanvas);
                }
                o.transform.SetSiblingIndex(9);
                RectTransform oRectTransform = o.GetComponent<RectTransform>();
                // Zero insets, then anchors from 0 to 1, leave the offsets at 0, so the panel
                // stretches over the whole canvas.
                oRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
                oRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
                oRectTransform.anchorMin = Vector2.zero;
                oRectTransform.anchorMax = Vector2.one;
                o.transform.localEulerAngles = Vector3.zero;
                o.transform.localScale = Vector3.one;
                instance = o.GetComponent<SaveSolutionPanel>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Null means no client is chosen; SaveClickHandle refuses to start a design in that state.
    /// </summary>
    private ClientsResponseData clientData { get; set; }

    public bool State
    {
        get { return (gameObject.activeSelf); }
    }
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Receives the client picked in SelectCutomerPanel, persists it as the current selection and
    /// shows its name.
    /// </summary>
    void CallBack(ClientsResponseData data)
    {
        clientData = data;
        saveCurClientDataJson();
        NameText.text = data.Name + "";
    }

    public void Init()
    {
        cancleBtn.onClick.AddListener(() =>
        {
            PCController.isNewBuildBtnClick = false;
            PCController.isDesignBtnClick = false;
            if (ShareMethods.curDeviceType == MyDeviceType.Windows)
            {
                PCController.saveStatus = 0;
                PCController.backExitDesign = true;//关闭saveSolution面板，回退退出设计
            }
            CUserInterface.fnBackToIosView();//设计师工作区进行关闭保存
            this.Close();
        });
        oldClientsBtn.onClick.AddListener(() =>
        {
            UIBaseManger.GetWindow<SelectCutomerPanel>().OpenPanel(CallBack);
        });

        saveBtn.onClick.AddListener(SaveClickHandle);
    }
    void SaveClickHandle()
    {
        // Both a stored client and a non-empty displayed name are required, because SearchCallBack
        // can clear the client after the name was shown.
        if (clientData == null || string.IsNullOrEmpty(NameText.text))
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("请先选择或创建客户", 2.5f);
            return;
        }

        PCController.isDesignBtnClick = false;
        DesingInfoData newBeginDesign = new DesingInfoData();
        newBeginDesign.CustomerID = ZFTools.GetCustomerID();
        newBeginDesign.IsCallApiUploadLog = UnityToService.callAPISendLog;
        newBeginDesign.CompanyRangeType= PCController.CurrentRangeType;
        // The serialized DesingInfoData is the only argument BeginDesign receives.
        string FrameOut = JsonConvert.SerializeObject(newBeginDesign);
        ShareMethods.currentProgramData.name = effectInput.text;
        PCController.effectName = effectInput.text;
        CUserInterface.userInterface.BeginDesign(FrameOut);
        Close();
    }


    private void saveCurClientDataJson()
    {
        // The client is stamped with the current customer ID before it is stored, so the saved
        // selection carries that ID.
        clientData.CustomerID = ZFTools.GetCustomerID();
        ZFTools.SetCurSelectClientDataJsonStr(clientData);
       
    }



    /// <summary>
    /// 打开面板并获取客户信息
    /// </summary>
    public void Open()
    {
        SaveSolutionPanel.Instance.gameObject.SetActive(true);
        // The yyMMddHHmm format appends ten digits, from the two-digit year down to the minute.
        effectInput.text = "效果图" + System.DateTime.Now.ToString("yyMMddHHmm");
        // IsSwitchCode acts as a one-shot flag: it forces the prompt once and is then cleared.
        if (PCController.IsSwitchCode)
        {
            NameText.text = "请选择客户";
            PCController.IsSwitchCode = false;
        }
        else
        {
            clientData = ZFTools.GetCurSelectClientDataJsonStr();
            if (clientData != null && !string.IsNullOrEmpty(clientData.Name))
            {
                // The remembered client is only shown after this search confirms it still exists.
                PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), clientData.Name, SearchCallBack, 8, 1);
            }
            else
            {
                NameText.text = "请选择客户";
            }
        }
    }

    void SearchCallBack(bool state, GetCustomerClientsData data)
    {
        // Unity reports a destroyed object as null, and the search reply can arrive after the
        // panel is gone.
        if (this == null)
            return;

        if (data.IsOperationSuccess && ZFTools.IsCurrentScene(1))
        {
            if (data.Result.Items.Count > 0)
            {
                var tmp = false;
                // Matching is by ID, so a client renamed since it was stored still matches and
                // shows its stored name.
                foreach (var item in data.Result.Items)//有可能存在修改后再点击面板，前后客户名字不一致
                {
                    if (item.ID == clientData.ID)
                    {
                        NameText.text = clientData.Name;
                        tmp = true;
                        break;
                    }
                }
                if (!tmp)
                {
                    clientData = null;
                    NameText.text = "请选择客户";
                }
            }
            else
            {
                clientData = null;
                NameText.text = "请选择客户";
            }
        }
        else
        {
            clientData = null;
            NameText.text = "请选择客户";
        }
    }

    /// <summary>
    /// Only deactivates the panel; the singleton instance is kept for the next Open.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
