/*
 * Shows the signed-in customer's profile and lets the user edit, save or discard it and switch the
 * license code. The fields are nickname, phone, license code, company name, head image and company
 * logo. Open, every save and every discard request the profile from PCController.
 * CustomerInfoCallBack fills the labels, caches the response through ZFTools and downloads images
 * with the GetTexture coroutine. Leaving edit mode with isSaveChange set sends UpdateCustomerInfo,
 * whose callback refetches the profile; leaving it with the flag cleared only refetches.
 * SaveAndQuit keeps a close-button save pending until the refetched data arrives, and only then
 * does the panel return to PersonHomePanel.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomerDataInfoPanel : UIView
{
    /// <summary>
    /// Local path of a head image picked in this session. While it is empty, CustomerInfoCallBack
    /// downloads the server copy. Open clears it.
    /// </summary>
    private string headImageKey = string.Empty;  //头像链接
    /// <summary>
    /// Local path of a logo picked in this session. It is kept until a save sends it, and while it
    /// is empty the server logo is downloaded.
    /// </summary>
    private string companyImagKey = string.Empty; //企业logo链接
    private string nickName = string.Empty;
    private string companyName = string.Empty;

    public Button closeBtn;
    public Button editorBtn;
    public Button disBtn;
    public Button headBtn;
    public Button vipBtn;
    public Text vipText;
    public GameObject LogoText;
    public GameObject UploadText;
    public Text userNameText;
    public Text shipOnText;
    /// <summary>
    /// Customer id as text. Only CustomerInfoCallBack sets it, and the license-switch confirm
    /// button parses it, so a switch needs a loaded profile first.
    /// </summary>
    string idText;
    public Text nickText;
    public Text teleText;
    public Text licenseText;
    public Button ChangeLicenseBtn;
    public InputField ChangeLicenseField;
    public Button ChangeLicenseConfirm;
    public Button ChangeLicenseCancel;

    public Text cpyNameText;
    public GameObject cpyNameLogo;

    public RawImage headImage;
    public InputField nickInput;
    public InputField companyNameInput;

    public GameObject logoLabel;
    public GameObject cmpLabel;
    public GameObject cmpLabellog;

    public Button logoBtn;
    public RawImage logoImage;

    public GameObject vipImage;
    public GameObject selectHeadPanel;
    public RawImage selectperosnRaw;
    public RawImage selectLogoRaw;
    public Button selectCloseBtn;
    public Button selcetBtn;
    public Button selectSureBtn;

    /// <summary>
    /// Texture the head image has at Init. It is restored when the server profile has no ImageUrl.
    /// </summary>
    Texture2D headDefaulteTex;

    private Text EditorText{ get { return editorBtn.GetComponentInChildren<Text>(); } }
    /// <summary>
    /// Last profile record received. It is handed to PersonHomePanel when leaving this panel.
    /// </summary>
    private GetCustomerInfoData dataInfo;

    public Image StateImage;
    public Sprite EditSprite, SaveSprite;

    //保存变化
    private bool isSaveChange = false;
    private bool editorState;
    /// <summary>
    /// Set when the user chooses to save from the close prompt. CustomerInfoCallBack consumes it to
    /// open PersonHomePanel and close once the post-save refetch arrives.
    /// </summary>
    private bool SaveAndQuit;
    /// <summary>
    /// Setting the value it already has does nothing. On a change it swaps the button label and
    /// sprite and toggles the inputs. When leaving edit mode it then either saves (isSaveChange
    /// true) or refetches the profile to throw away unsaved edits (false).
    /// </summary>
    public bool EditorState
    {
        get { return editorState; }
        set
        {
            if (editorState == value)
                return;
            EditorText.text = value ? "保存" : "编辑";
            StateImage.sprite = value ? SaveSprite : EditSprite;
            EditorGameOrButtonState(value);
            editorState = value;

            // Leaving edit mode without the save flag, as the discard button does, reloads from
            // the server so the inputs and labels return to the stored values.
            if (!value && !isSaveChange)
            {
                PCController.pcController.personGetCustomerInfo(ZFTools.GetCustomerID(), new PCController.personGetCustomerInfoCallback(CustomerInfoCallBack));
            }
            else if (!editorState && isSaveChange)
            {
                // The flag is cleared after the request is sent, so the next exit from edit mode
                // saves only if the edit button sets it again.
                UpdateCustomerInfo();
                isSaveChange = false;
            }

            disBtn.gameObject.SetActive(value);

            if (!value)
            {
                // Outside edit mode the logo placeholder text shows only when no logo texture is
                // loaded.
                LogoText.SetActive(logoImage.texture == null);
                UploadText.SetActive(false);
            }
            else
            {
                LogoText.SetActive(false);
                UploadText.SetActive(true);
            }
        }
    }

    public override void Init()
    {
        // In edit mode, closing asks whether to save and defers to CheckSaveCallback. Otherwise it
        // passes the cached profile to PersonHomePanel and closes.
        closeBtn.onClick.AddListener(() =>
        {
            if (EditorState)
            {
                UIManger.Instance.OpenPanel<PersonAlertPanel>().alertMessage("是否保存修改?", "取消", "确定", CheckSaveCallback);
            }
            else
            {
                UIManger.Instance.OpenPanel<PersonHomePanel>().ReceiveInfoData(dataInfo);
                UIManger.Instance.OpenPanel<PersonHomePanel>().OpenWithRefreshData();
                Close();
            }
        });

        // The edit button both enters and leaves edit mode and sets isSaveChange before toggling.
        // Leaving through it therefore saves, and entering leaves the flag set for the later exit.
        editorBtn.onClick.AddListener(() =>
        {
            if (!isSaveChange)
                isSaveChange = true;   //进入保存状态
            EditorState = !EditorState;
        });
        // Discard: clearing the flag before toggling makes the setter refetch instead of saving.
        disBtn.onClick.AddListener(() =>
        {
            isSaveChange = false;
            EditorState = !EditorState;
        });

        headBtn.onClick.AddListener(() =>
        {
            SelectPicturePanel.Instance.OpenDiaogBack(HeadPictureBack);
        });

        // Unsaved edits are discarded before the VIP panel opens. Its callback reopens this panel,
        // and Open reloads the profile.
        vipBtn.onClick.AddListener(() =>
        {
            if (EditorState)
                disBtn.onClick.Invoke();

            VipPanel.Instance.Open(() =>
            {
                Open();
            });
        });

        logoBtn.onClick.AddListener(() =>
        {
            SelectPicturePanel.Instance.OpenDiaogBack(CompanyPictureBack);
        });

        selectCloseBtn.onClick.AddListener(() =>
        {
            selectHeadPanel.SetActive(false);
        });

        selcetBtn.onClick.AddListener(() =>
        {
        });
        selectSureBtn.onClick.AddListener(() =>
        {
        });

        // Hides the switch button and shows the input field's parent container with focus in the
        // field.
        ChangeLicenseBtn.onClick.AddListener(() =>
        {
            ChangeLicenseBtn.gameObject.SetActive(false);
            ChangeLicenseField.transform.parent.gameObject.SetActive(true);
            ChangeLicenseField.ActivateInputField();
        });
        ChangeLicenseConfirm.onClick.AddListener(() =>
        {
            // An empty code is rejected with a tip and no request is made.
            if (string.IsNullOrEmpty(ChangeLicenseField.text))
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("请输入要切换的授权码");
                return;
            }
            LoadingPanel.loadingPanel.openLoading("正在切换，请稍候...");
            // Sends the current license code, the new code and the customer id. int.Parse relies
            // on idText from a loaded profile, and the loading panel stays open until the callback
            // closes it.
            PCController.pcController.personResetAndAgainBindLicense(licenseText.text, ChangeLicenseField.text, int.Parse(idText), new PCController.personResetAndAgainBindLicenseCallback(personResetAndAgainBindLicenseCallBack));
        });
        ChangeLicenseCancel.onClick.AddListener(() =>
        {
            ChangeLicenseBtn.gameObject.SetActive(true);
            ChangeLicenseField.transform.parent.gameObject.SetActive(false);
        });

        // Starting UI: not editing, with the VIP button, expiry label, logo label, logo image and
        // company logo label hidden.
        selectHeadPanel.SetActive(false);
        EditorGameOrButtonState(false);
        vipBtn.gameObject.SetActive(false);
        shipOnText.gameObject.SetActive(false);
        logoLabel.gameObject.SetActive(false);
        logoImage.gameObject.SetActive(false);
        cmpLabellog.SetActive(false);

        // Cached before any download replaces it. The cast yields null if the texture is not a
        // Texture2D.
        headDefaulteTex = headImage.mainTexture as Texture2D;
    }

    /// <summary>
    /// IsCheck true saves: SaveAndQuit is set, and toggling out of edit mode with the flag set
    /// calls UpdateCustomerInfo. The return to PersonHomePanel then happens in CustomerInfoCallBack
    /// after a successful update and refetch. False discards the edits and leaves at once with the
    /// cached profile.
    /// </summary>
    private void CheckSaveCallback(bool IsCheck)
    {
        if (IsCheck)
        {
            SaveAndQuit = true;
            if (!isSaveChange) 
                isSaveChange = true;   //进入保存状态
            EditorState = !EditorState;
        }
        else
        {
            isSaveChange = false;
            EditorState = !EditorState;
            UIManger.Instance.OpenPanel<PersonHomePanel>().ReceiveInfoData(dataInfo);
            UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
            Close();
        }
    }

    /// <summary>
    /// The logo is applied only when flag is true. Its key waits for the next save.
    /// </summary>
    private void CompanyPictureBack(Texture2D texture, string companyImagePath, bool flag)
    {
        if (flag)
        {
            logoImage.texture = texture;
            companyImagKey = companyImagePath;
        }
    }

    /// <summary>
    /// A picked head image is applied and saved at once. The request also carries the current
    /// nickname and company inputs.
    /// </summary>
    private void HeadPictureBack(Texture2D texture, string headImagePath, bool flag)
    {
        if (flag)
        {
            headImage.texture = texture;
            headImageKey = headImagePath;
            UpdateCustomerInfo();
        }
       
    }

    public override void Open()
    {
        // The VIP image and the button text follow ZFTools.IsVip.
        vipImage.SetActive(ZFTools.IsVip);
        if (ZFTools.IsVip)
            vipText.text = "立即续费";
        else
            vipText.text = "购买会员";

        base.Open();
        // Keys are cleared before the fetch so CustomerInfoCallBack downloads the server images
        // again.
        headImageKey = string.Empty;
        companyImagKey = string.Empty;
        nickName = string.Empty;
        companyName = string.Empty;
        PCController.pcController.personGetCustomerInfo(ZFTools.GetCustomerID(), new PCController.personGetCustomerInfoCallback(CustomerInfoCallBack));
        // Close hides the switch button, so it is shown again here.
        ChangeLicenseBtn.gameObject.SetActive(true);

    }

    /// <summary>
    /// Write-only. It copies head image, nickname, logo URL, phone and membership expiry from the
    /// profile into the locally stored login JSON and writes that back. A null value or no stored
    /// login data leaves it unchanged.
    /// </summary>
    private GetCustomerInfoData SetDeviceAutoLoginData
    {
        set
        {
            if (value == null)
                return;

            string localStr = ZFTools.GetLoginD3UserDataJsonStr();
            if (string.IsNullOrEmpty(localStr))
                return;

            MutilDeviceLoginReponseResultData loginData = JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(localStr);
            loginData.ImageUrl = value.ImageUrl;                                      //头像
            loginData.NickName = value.NickName;                                      //昵称
            loginData.CompanyIpadLogoUrl = value.PersonalCompanyLogoUrl;              //企业Logo
            loginData.PhoneNumber = value.MobilePhoneNumber;                          //手机号码
            loginData.YZAppMemberShipExpiredOn = value.MemberShipExpiredOn;           //vip到期时间
            ZFTools.SetLoginD3UserDataJsonStr(JsonMapper.ToJson(loginData));
        }
    }

    /// <summary>
    /// Ignored unless ZFTools.IsCurrentScene(0) is true and the panel still exists and is active.
    /// On success it stores the raw response, updates the stored login data and fills the panel
    /// from Result[0] only, which must exist. On failure it shows the server error. Either way, a
    /// pending SaveAndQuit then opens PersonHomePanel and closes.
    /// </summary>
    private void CustomerInfoCallBack(bool state, GetCustomerInfoReponseData data)
    {
        if(!ZFTools.IsCurrentScene(0))
            return;
        // this == null uses Unity's destroyed-object comparison, which covers responses arriving
        // after the panel was destroyed.
        if(this == null||gameObject == null || !gameObject.activeSelf)
            return;

        if (data.IsOperationSuccess)
        {
            if (data.Result != null)
            {
                ZFTools.SetCustomerInfoDataJsonStr(JsonMapper.ToJson(data));
                SetDeviceAutoLoginData = data.Result[0];

                // Without a nickname, the name falls back to "daldalio-" plus the customer id; id
                // 42 gives "daldalio-42".
                if(!string.IsNullOrEmpty(data.Result[0].NickName))
                    userNameText.text = data.Result[0].NickName + "  ";
                else
                    userNameText.text = "daldalio-" + data.Result[0].CustomerID + "  ";
                
                if (ZFTools.IsVip)
                {
                    // Written only while the expiry label is active. Init hides it, so this runs
                    // only after it has been made active.
                    if (data.Result[0].MemberShipExpiredOn != null && shipOnText.gameObject.activeSelf)
                    {
                        //去掉 .000Z
                        string vipDate = data.Result[0].MemberShipExpiredOn;
                        try
                        {
                            // Strings longer than 8 characters lose their last 8; a 20-character
                            // value keeps its first 12. Shorter values are shown whole.
                            if (vipDate.Length > 8 )
                                vipDate = vipDate.Substring(0, vipDate.Length - 8);
                        }
                        catch (Exception e)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage(e.Message);
                        }

                        shipOnText.text = "(喜云会员 " + vipDate + "到期)";
                    }
                }
                else
                {
                    shipOnText.text = string.Empty;
                }

                //基本信息
                idText = data.Result[0].CustomerID.ToString();
                // Same nickname fallback as the title. The inputs are then seeded from the labels,
                // so edit mode starts from the server values.
                nickText.text = !string.IsNullOrEmpty(data.Result[0].NickName) ? data.Result[0].NickName : "daldalio-" + data.Result[0].CustomerID;
                teleText.text = data.Result[0].MobilePhoneNumber;
                licenseText.text = data.Result[0].LicenseCode.ToString();
                cpyNameText.text = data.Result[0].CompanyName;
                nickInput.text = nickText.text;
                companyNameInput.text = cpyNameText.text;

                // The server logo is fetched only when no logo was picked this session, so a
                // refetch after saving keeps the picked texture. Without a URL the logo is cleared
                // and the placeholder is shown.
                if (!string.IsNullOrEmpty(data.Result[0].PersonalCompanyLogoUrl)&&gameObject.activeSelf)
                {
                    if (string.IsNullOrEmpty(companyImagKey))
                     {
                         LogoText.SetActive(false);
                        StartCoroutine(GetTexture(data.Result[0].PersonalCompanyLogoUrl, logoImage));
                    }
                }
                else
                {
                    logoImage.texture = null;
                    LogoText.SetActive(true);
                }

                // Same rule for the head image. Without a URL the default texture from Init comes
                // back.
                if (!string.IsNullOrEmpty(data.Result[0].ImageUrl) &&gameObject.activeSelf )
                {
                    if (string.IsNullOrEmpty(headImageKey))
                    {
                        StartCoroutine(GetTexture(data.Result[0].ImageUrl, headImage));
                    }
                }
                else
                {
                    headImage.texture = headDefaulteTex;
                }
                // Updated only when Result is non-null.
                dataInfo = data.Result[0];
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage);
        }
        // Runs after success or failure alike, so after a failed fetch the last cached profile is
        // passed on.
        if (SaveAndQuit)
        {
            SaveAndQuit = false;
            UIManger.Instance.OpenPanel<PersonHomePanel>().ReceiveInfoData(dataInfo);
            UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
            Close();
        }
    }

    IEnumerator GetTexture(string url, RawImage iamge)
    {
        var tranf = iamge.transform.Find("loadingMask");
        if(tranf != null && !tranf.gameObject.activeSelf)
        {
            tranf.gameObject.SetActive(true);
        }
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            var mask = iamge.transform.Find("loadingMask");
            if (mask != null  && mask.gameObject.activeSelf)
            {
                mask.gameObject.SetActive(false);
            }
            iamge.texture = www.texture;
        }
    }


    /// <summary>
    /// On success it closes this panel and the loading panel, sets PCController.IsSwitchCode and
    /// starts a new device auto-login handled by UIManger. On failure it restores the switch button
    /// and shows the server error.
    /// </summary>
    private void personResetAndAgainBindLicenseCallBack(bool state, ResetAndAgainBindLicenseReponseData data)
    {
        if (data.IsOperationSuccess)
        {
            ChangeLicenseField.transform.parent.gameObject.SetActive(false);
            ChangeLicenseBtn.gameObject.SetActive(true);
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("切换成功");
            Close();
            if (LoadingPanel.loadingPanel != null)
            {
                LoadingPanel.loadingPanel.closeLoading();
            }
            PCController.IsSwitchCode = true;
            PCController.pcController.personNewDeviceAutoLogin(new PCController.personDeviceAutoLogin2Callback(UIManger.Instance.myNewDeviceAutoLoginCallback));
        }
        else
        {
            ChangeLicenseField.transform.parent.gameObject.SetActive(false);
            ChangeLicenseBtn.gameObject.SetActive(true);
            if (LoadingPanel.loadingPanel != null)
            {
                LoadingPanel.loadingPanel.closeLoading();
            }
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("切换失败,请确认后重试...错误信息:" + data.ErrorMessage);
        }
    }

    /// <summary>
    /// Opens the picture selection overlay. It shows the head preview when sate is true and the
    /// logo preview when false.
    /// </summary>
    private void ShowSelectPanel(bool sate)
    {
        selectHeadPanel.SetActive(true);
        selectperosnRaw.gameObject.SetActive(sate);
        selectLogoRaw.gameObject.SetActive(!sate);
    }
    /// <summary>
    /// 编辑状态改变
    /// </summary>
    /// <param name="state"></param>
    private void EditorGameOrButtonState(bool state)
    {

        // The nickname input replaces its label in edit mode.
        nickInput.gameObject.SetActive(state);
        nickText.gameObject.SetActive(!state);

        //安装工才可以修改企业名称
        if (ZFTools.PersonIdentity != CustomerIdentity.YeZhu )
        {
            companyNameInput.gameObject.SetActive(state);
            cpyNameText.gameObject.SetActive(!state);
        }
        companyNameInput.gameObject.SetActive(false);
        cpyNameText.gameObject.SetActive(true);

        // The logo picker can be clicked only while editing.
        logoBtn.interactable = state;

        // Entering edit mode reseeds the inputs from the labels, dropping text left over from an
        // earlier edit.
        if (state)
        {
            nickInput.text = nickText.text;
            companyNameInput.text = cpyNameText.text;
        }
    }

    /// <summary>
    /// 更新用户信息
    /// </summary>
    private void UpdateCustomerInfo()
    {
        // Sends the nickname and company name from the inputs. Each picked image adds its local
        // path to the upload list and its file name without extension as the key, so "head.png"
        // becomes "head". With nothing picked, the list is empty and only the text fields are
        // sent.
        UpdateCustomerInfoRequestData updateData = new UpdateCustomerInfoRequestData();
        updateData.CustomerID = ZFTools.GetCustomerID();
        updateData.Nickname = nickInput.text;
        updateData.PersonalCompanyName = companyNameInput.text;

        nickName = nickInput.text;
        companyName = companyNameInput.text;

        List<string> uploadImagePath = new List<string>();
        if (!string.IsNullOrEmpty(headImageKey)) {
            uploadImagePath.Add(headImageKey);
            updateData.PersonalHeadImageKey = System.IO.Path.GetFileNameWithoutExtension(headImageKey);
        }
        if (!string.IsNullOrEmpty(companyImagKey))
        {
            uploadImagePath.Add(companyImagKey);
            updateData.PersonalCompanyLogoKey = System.IO.Path.GetFileNameWithoutExtension(companyImagKey);
        }

        // UpdateCallBack closes this loading panel.
        ZFTools.OpenLoadingPanel("正在上传");
        PCController.pcController.personUpdateCustomerInfo(updateData, uploadImagePath, new PCController.personUpdateCustomerInfoCallback(UpdateCallBack));
    }

    //更新CallBack
    private void UpdateCallBack(bool state, defaultData data)
    {
        // On success it refetches the profile, which also completes a pending SaveAndQuit. On
        // failure it only shows the error.
        ZFTools.CloseLoadingPanel();
        if (data.IsOperationSuccess)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("更新成功");
            //重新拉
            PCController.pcController.personGetCustomerInfo(ZFTools.GetCustomerID(), new PCController.personGetCustomerInfoCallback(CustomerInfoCallBack));
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("更新失败:" + data.ErrorMessage);
        }
    }

    public override void Close()
    {
        // An active panel closes through PanelMoveXEvent's animation and an inactive one closes
        // directly.
        if (gameObject.activeSelf)
            transform.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
        else
            base.Close();
        // Afterwards the license UI is hidden, the logo cleared and downloads stopped. Open shows
        // the switch button again.
        ChangeLicenseField.transform.parent.gameObject.SetActive(false);
        ChangeLicenseBtn.gameObject.SetActive(false);
        logoImage.texture = null;
        StopAllCoroutines();

    }
}
