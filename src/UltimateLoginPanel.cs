/*
 * Phone login: the number is validated, an SMS code is requested with a 60-second button cooldown,
 * and phone, code and invite code are submitted. On success the ID and login JSON are stored, and
 * after the log-enabled check that JSON is read back to fetch categories and menu, this panel
 * closes and home opens. A missing identity type also opens the identity chooser; failures show
 * the server message and reset the form.
 */
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UltimateLoginPanel : UIView {
    public InputField phoneInput;// 手机号
    public InputField checkInput;// 验证码
    public InputField inviteInput;// 邀请码
    public Button veriCodeBtn;   // 验证码
    public Button loginBtn;      // 登陆注册
    public Text veriCodeTxt;
    public Text versionText;
    private bool coolState;
    /// <summary>
    /// Button label restored after the cooldown and on reset.
    /// </summary>
    private string oldText = "获取验证码";

    public override void Init()
    {
        phoneInput.onEndEdit.AddListener(OnCheckPhoneNumber);
        veriCodeBtn.onClick.AddListener(() =>
        {
            // An invalid number sends nothing and starts no cooldown.
            if (!Validateion)
                return;
            // The cooldown starts before the request, so the button stays disabled for 60 seconds
            // even if sending fails.
            StartCoroutine(CoolDown(60, veriCodeTxt));
            veriCodeBtn.interactable = false;
            PCController.pcController.personDeviceSendVerifyCode(phoneInput.text, SendCodeType.CALVOVIK_SendPhoneCode, AppIDType.CALVOVIK, VerifyNewCallBack);
        });
        loginBtn.onClick.AddListener(() =>
        {
            // No local validation here; the fields are sent as they are.
            PCController.pcController.personMultiDeviceAutoLogin(1, phoneInput.text, checkInput.text, AppIDType.CALVOVIK, inviteInput.text, LoginNewCallBack);
        });

        versionText.text = "蓝桥工厂版  " + ZFTools.Verison;
    }

    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Relies on LoginNewCallBack having saved the login JSON; Close here also clears the form and
    /// stops coroutines through ResetInfo.
    /// </summary>
    private void myCallAPIGetIsLogEnabledCallback()
    {
        string jsonStr = ZFTools.GetLoginD3UserDataJsonStr();
        MutilDeviceLoginReponseResultData data = JsonConvert.DeserializeObject<MutilDeviceLoginReponseResultData>(jsonStr);
        PCController.pcController.personProductCategoryABCs(data.ID, 0, string.Empty, CategorySuccessCallBack);
        PCController.pcController.personGetCategory(getCategoryConfigCallback);
        //获取菜单
        PCController.pcController.GetClientMenuData();

        Close();
        
            if (!data.IdentityType.HasValue)
                UIManger.Instance.OpenPanel<UltimateIdentityPanel>().Open();
        
        UIManger.Instance.OpenPanel<PersonHomePanel>().ReceivePersonInfo(data);
        UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
    }

    #region 自动登录
    private void LoginNewCallBack(bool isSuccess,MutilDeviceLoginReponseData resultData)
    {
        // Failure alerts the server message, clears the inputs and cancels the cooldown.
        if (!isSuccess || !resultData.IsOperationSuccess)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(resultData.ErrorMessage, 2.5f);
            ResetInfo();
        }
        else
        {

            //存储客户ID
            ZFTools.SetCusotmerID(resultData.Result.ID);

            //保存设备D3回调的数据
            ZFTools.SetLoginD3UserDataJsonStr(JsonConvert.SerializeObject(resultData.Result));

            //获取用户权限
            PCController.SetCurrentRangeType(resultData.Result);

            PCController.pcController.callAPIGetIsLogEnabled(myCallAPIGetIsLogEnabledCallback);
        }
    }
    private void getCategoryConfigCallback(bool isSuceess, CategoryConfigResponseData data)
    {
        if (data.ActionResult != null && data.ActionResult.Result == "Success")
            PCDatabase.pcDatabase.insertCategoryProperties(data.CategoryConfig);
    }

    private void CategorySuccessCallBack(bool state, ProductCategoryABCsReposneData data)
    {
        if (data.IsOperationSuccess && data.Result.Count > 0)
        {
            //插入没有存储的新分类数据
            PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(data.Result);
        }

    }
    #endregion



    /// <summary>
    /// 板板新的验证码回调
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    private void VerifyNewCallBack(bool state, DeviceSendPhoneVerifyCodeReposneData data)
    {
        if (!state || !data.IsOperationSuccess)
        {
            ZFTools.AlertTips(data.ErrorMessage,1);
        }
        else if(data.Result.IsFake)
        {
            checkInput.text = data.Result.VerificationCode;
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("测试账号,验证码自动输入",2.5f);
        }
    }
    /// <summary>
    /// 废弃的旗舰版验证码回调
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    [System.Obsolete("废弃的旗舰版发送验证码回调")]
    private void VerifyCallBack(bool state, SendPhoneReponseResultData data)
    {
        if (!state || !data.IsOperationSuccess)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }

   

    #region 验证方法
    /// <summary>
    /// Runs when editing ends; only shows a tip and does not block login.
    /// </summary>
    private void OnCheckPhoneNumber(string value)
    {
        bool isValidate = Validateion;
        if (!isValidate)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("手机号码格式不对，请重新输入", 2.5f);
            return;
        }
    }

    private bool Validateion
    {
        get
        {
            // Fewer than two characters fail without calling ZFTools.ValidateionPhone.
            if(phoneInput.text.Length < 2)
                return false;
            return ZFTools.ValidateionPhone(phoneInput.text);
        }
    }

    /// <summary>
    /// With timer 60 the label shows "60S", then counts down once a second; when it reaches 0 the
    /// label returns to oldText and the button is enabled again.
    /// </summary>
    private IEnumerator CoolDown(int timer, Text text)
    {
        while (timer > 0)
        {
            text.text = timer.ToString() + "S";
            yield return new WaitForSeconds(1);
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
    #endregion

    public override void Close()
    {
        base.Close();
        ResetInfo();
    }

    /// <summary>
    /// StopAllCoroutines also ends a running cooldown, so the button and label are restored here.
    /// </summary>
    private void ResetInfo()
    {
        phoneInput.text = string.Empty;
        checkInput.text = string.Empty ;
        inviteInput.text = string.Empty ;
        StopAllCoroutines();
        veriCodeBtn.interactable = true;
        veriCodeTxt.text = oldText;
    }
}
