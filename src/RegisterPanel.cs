/*
 * Drives the phone registration screen, whose phone, SMS code and invite code inputs are looked up
 * and wired in Init. Requesting a code validates the number, starts a 60 second countdown on the
 * button and asks the server to send the code; for fake test numbers the reply fills the code in.
 * Register sends all three fields, and on success chains an automatic device login. That login
 * stores the customer ID and user JSON, then checks the log flag, loads category data, opens the
 * personal home panel and may show the identity panel and the register gift. Failures show a tip,
 * and both ResetInfo and Close clear the inputs and stop the countdown.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RegisterPanel : UIView
{
    private static string centerPoint = "CenterPoint/";

    /// <summary>
    /// Child path under the center point that holds the code input and its send button.
    /// </summary>
    private static string checkPoint = centerPoint + "CheckImage/";

    private InputField phoneInput;

    private InputField checkInput;

    private Button veriCodeBtn;

    private InputField inviteInput;

    private Button registerBtn;

    private Button closeBtn;

    private Text veriCodeTxt;

    private Text versionText;

    float timer = 0;

    float allTimer = 60f;

    bool coolState = false;

    /// <summary>
    /// Restored as the button label when the countdown ends or the panel resets.
    /// </summary>
    string oldText = "获取验证码";

    public override void Init()
    {
        versionText = transform.Find("VersionText").GetComponent<Text>();
        versionText.text = "星图  " + ZFTools.Verison; 
        //手机输入框
        phoneInput = transform.Find(centerPoint + "PhoneInput").GetComponent<InputField>();
        phoneInput.onEndEdit.AddListener((n) =>
        {
            // Only changes the placeholder text and does not block any later action.
            CheckNumber(n);
        });

        //验证码输入框
        checkInput = transform.Find(checkPoint + "CheckInput").GetComponent<InputField>();
        veriCodeBtn = transform.Find(checkPoint + "VeriCodeBtn").GetComponent<Button>();
        veriCodeTxt = veriCodeBtn.GetComponentInChildren<Text>();
        veriCodeBtn.onClick.AddListener(() =>
        {
            // Rejects the click before any countdown starts or any request is sent.
            if (!Validateion)
            {
                ShowMeesgage("请输入正确的手机号");
                return;
            }
            // The countdown re-enables the button after 60 seconds, and ResetInfo can stop it
            // early. A failed send leaves the countdown running.
            StartCoroutine(CoolDown(60, veriCodeTxt));
            veriCodeBtn.interactable = false;

            PCController.pcController.personDeviceSendVerifyCode(phoneInput.text, SendCodeType.YZAPP_PlayerRegister, AppIDType.YZAapp, CallBackNewVeriCode);
        });

        //邀请码
        inviteInput = transform.Find(centerPoint + "InviteInput").GetComponent<InputField>();

        //底部按钮
        registerBtn = transform.Find("Bottom/RegisterBtn").GetComponent<Button>();

        //顶部按钮
        closeBtn = transform.Find("Top/CloseBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(() =>
        {
            Close();
            UIManger.Instance.OpenPanel<HomePanel>().Open();
        });

        registerBtn.onClick.AddListener(() =>
        {
            // The invite code is sent even when it is empty.
            PCController.pcController.personDeviceRegister(AppIDType.YZAapp, phoneInput.text, checkInput.text, inviteInput.text, LoginNewCallBack);
            // The loading panel stays open until LoginNewCallBack closes it on failure, or
            // myNewDeviceAutoLoginCallback closes it after the login reply.
            ZFTools.OpenLoadingPanel("注册中");
        });

    }

    /// <summary>
    /// A false transport state or a false operation flag both count as failure, and in that case
    /// every input is cleared. On success the next step is the automatic device login.
    /// </summary>
    private void LoginNewCallBack(bool state,defaultAddData data){
        if (!data.IsOperationSuccess || !state)
        {
            ShowMeesgage(data.ErrorMessage+"注册失败");
            ZFTools.CloseLoadingPanel();
            ResetInfo();
        }
        else
        {
            PCController.pcController.personNewDeviceAutoLogin(myNewDeviceAutoLoginCallback);
            ShowMeesgage("注册成功",1.5f);
            // The login reply closes this second loading panel in both of its branches.
            ZFTools.OpenLoadingPanel("登录中");

        }
    }

    /// <summary>
    /// Reads back the user JSON that myNewDeviceAutoLoginCallback stored, so it must run after that
    /// callback.
    /// </summary>
    private void myCallAPIGetIsLogEnabledCallback()
    {
        string str = ZFTools.GetLoginD3UserDataJsonStr();
        MutilDeviceLoginReponseResultData data = JsonConvert.DeserializeObject<MutilDeviceLoginReponseResultData>(str);

        // Category config and product categories are requested without waiting; their callbacks
        // write to PCDatabase after this panel has already closed.
        PCController.pcController.personGetCategory(getCategoryConfigCallback);
        PCController.pcController.personProductCategoryABCs(data.ID, 0, string.Empty, CategorySuccessCallBack);
        PCController.pcController.GetClientMenuData();
        Close();
        UIManger.Instance.OpenPanel<PersonHomePanel>().ReceivePersonInfo(data);


            // A user with no identity type also gets the identity panel with login state 1. The
            // gift pack call receives 0 here and 2 otherwise, and its first argument is true while
            // the pack is still unread.
            if (data.IdentityType == null)
            {
                UIManger.Instance.OpenPanel<CustomerIdentityPanel>().SetLogingState(1);
                UIManger.Instance.OpenPanel<CustomerIdentityPanel>().Open();

                UIManger.Instance.openCylelixGiftPack(!data.IsReadRegisterCylelixGiftPack, data.RegisterfromSource, 0);
            }
            else
            {
                UIManger.Instance.openCylelixGiftPack(!data.IsReadRegisterCylelixGiftPack, data.RegisterfromSource, 2);
             
            }
        
    }

    private void myNewDeviceAutoLoginCallback(bool isSuccess, MutilDeviceLoginReponseData data)
    {
        if (data.IsOperationSuccess)
        {

            // The ID and the serialized result are saved before the log check, because its
            // callback reads them back.
            ZFTools.SetCusotmerID(data.Result.ID);
            ZFTools.SetLoginD3UserDataJsonStr(Newtonsoft.Json.JsonConvert.SerializeObject(data.Result));
            PCController.SetCurrentRangeType(data.Result);
            PCController.pcController.callAPIGetIsLogEnabled(myCallAPIGetIsLogEnabledCallback);
          

        }
        else
        {
            ShowMeesgage(data.ErrorMessage+"登录失败");
            Close();
            UIManger.Instance.OpenPanel<SignInPanel>().Open();
        }

        // Runs on both branches, so the loading panel never stays open after the login reply.
        ZFTools.CloseLoadingPanel();
    }


    private void getCategoryConfigCallback(bool isSuceess, CategoryConfigResponseData data)
    {
        // Only the exact string "Success" stores the config; any other result is silently ignored.
        if (data.ActionResult.Result == "Success")
        {
            PCDatabase.pcDatabase.insertCategoryProperties(data.CategoryConfig);

        }
    }


    private void CategorySuccessCallBack(bool state, ProductCategoryABCsReposneData data)
    {
        if (data.IsOperationSuccess)
        {
            // An empty list skips the database insert.
            if (data.Result.Count > 0)
            {
                PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(data.Result);
            }
        }
        else
        {
			AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }

	/// <summary>
	/// Reply to the code request. For a fake result, meaning a test account, the returned code is
	/// placed straight into the input.
	/// </summary>
	void CallBackNewVeriCode(bool state, DeviceSendPhoneVerifyCodeReposneData data){
		if (!state || !data.IsOperationSuccess) {
			AlertGlobalTipPanel.Instance.ShowTipsMessgae (data.ErrorMessage, 2.5f);
		}
        else if(data.Result.IsFake){
            checkInput.text = data.Result.VerificationCode;
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("测试账号,验证码自动输入", 2.5f);
        } 
	}

	[Obsolete("废弃的个人版发送验证码回调")]
    void CallBackVeriCode(bool state, PersonVerifyCodeResponseData data)
    {
        if (!state || !data.IsOperationSuccess)
        {
            ShowMeesgage(data.ErrorMessage);
        }
    }


    public override void Close()
    {
        // The base close runs first, then the inputs and the countdown are reset.
        base.Close();
        ResetInfo();
    }

    private void ResetInfo()
    {
        phoneInput.text = string.Empty;
        checkInput.text = string.Empty;
        inviteInput.text = string.Empty;
        // Stops CoolDown, so the button is re-enabled and relabelled here rather than by the
        // coroutine.
        StopAllCoroutines();
        veriCodeBtn.interactable = true;
        allTimer = 60f;
        timer = 0;
        veriCodeTxt.text = oldText;
    }

    /// <summary>
    /// Every message is shown for 2.5 seconds, whatever timer is passed.
    /// </summary>
    private void ShowMeesgage(string msg, float timer = 3)
    {
		AlertGlobalTipPanel.Instance.ShowTipsMessgae(msg, 2.5f);
    }

    /// <summary>
    /// Traced from 60: the label shows "60S", one second passes and the count drops to 59, and so
    /// on. After the wait that follows "1S", the count reaches 0, so the original label comes back
    /// and the button is re-enabled.
    /// </summary>
    IEnumerator CoolDown(int timer, Text text)
    {
        while (timer > 0)
        {
            text.text = string.Format("{0}S", timer.ToString());
            yield return new WaitForSeconds(1f);
            timer--;
            coolState = true;
            if (timer <= 0)
            {
                coolState = false;
                text.text = oldText;
                veriCodeBtn.interactable = true;
            }
        }
    }

    private bool Validateion
    {
        get
        {
            // Input shorter than 2 characters is rejected before the format check in
            // ZFTools.ValidateionPhone.
            if (phoneInput.text.Length < 2)
            {
                return false;
            }
            return ZFTools.ValidateionPhone(phoneInput.text);
        }
    }

    private void CheckNumber(string msg)
    {
        // An invalid number only replaces the placeholder text, which InputField shows while the
        // field is empty; the typed text is left as it is.
        if (msg.Length < 2 || string.IsNullOrEmpty(msg)||!ZFTools.ValidateionPhone(msg))
        {
            Text placholder = phoneInput.placeholder.GetComponent<Text>();
            placholder.text = "手机号码格式不对";
        }
    }
}
