/*
 * Drives a phone-number sign-in form: the user enters an 11-digit phone number, requests a
 * verification code, types the code and a license value, then logs in. Field listeners keep the
 * code button and login button enabled only when the inputs meet the required shape, and a
 * coroutine counts down the resend delay once per second. A successful login stores the customer
 * ID and serialized user data through ZFTools, then requests customer info and the log-enabled
 * flag. The log-enabled callback reads the stored data back to open the next panel and load
 * category data. Failed logins either clear just the code or reset the whole form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 登录
/// </summary>
public class SignInPanel : UIView
{

    public Text LogInTitle;
    public InputField PhoneNumberField;
    public InputField TestField;
    public InputField LicensField;

    public Button TestBtn;
    public Text TestBtnText;
    /// <summary>
    /// Serves as both the idle label of the code button and the sign that no countdown is running;
    /// the phone listener re-enables the button only while the label equals this text.
    /// </summary>
    string GetTestStr = "获取验证码";

    public Button LogInBtn;
    public Button AgreenmentBtn;
    /// <summary>
    /// Phone number captured when a code was last requested; CoolDown compares the current field
    /// against it to detect that the user switched numbers.
    /// </summary>
    string LastGetPhoneNumber;


    public override void Init()
    {
        LicensField.gameObject.SetActive(true);
        LogInTitle.text = "欢迎登录喜云工厂版";

        // At exactly 11 characters the code button is enabled unless a countdown label is showing;
        // any other length disables both the code button and the code field, so a code cannot be
        // typed for an incomplete number.
        PhoneNumberField.onValueChanged.AddListener((string a) => {
            CheckCanLogIn();
            if (PhoneNumberField.text.Length == 11)
            {
                if (TestBtnText.text == GetTestStr)
                {
                    TestBtn.interactable = true;
                }
            }
            else
            {
                TestBtn.interactable = false;
                TestField.interactable = false;
            }
        });
        TestField.onValueChanged.AddListener((string a) => {
            CheckCanLogIn();
        });
        LicensField.onValueChanged.AddListener((string a) => {
            CheckCanLogIn();
        });
        TestBtn.onClick.AddListener(delegate ()
        {
            // Recorded before the countdown starts so that the first CoolDown tick already has a
            // number to compare against.
            LastGetPhoneNumber = PhoneNumberField.text;

            TestBtn.interactable = false;
            TestField.interactable = true;
            // The UI is locked and the 60-second countdown started before the request goes out, so
            // repeated clicks cannot send duplicate requests.
            StartCoroutine(CoolDown(60));
    
            PCController.pcController.personDeviceSendVerifyCode(PhoneNumberField.text, SendCodeType.CALVOVIK_SendPhoneCode,AppIDType.CALVOVIK,VerifyNewCallBack);
        });

        AgreenmentBtn.onClick.AddListener(delegate ()
        {
            try
            {
                // If the browser cannot be launched, a tip is shown instead of letting the
                // exception escape the click handler.
                Process.Start("http://www.vendor-site.example/app/XYagreement.htm");
            }
            catch (System.Exception)
            {
                ZFTools.AlertTips("浏览器打开失败,请前往官网查看", 1);
            }
        });

        LogInBtn.onClick.AddListener(() =>
        {
            PCController.pcController.personMultiDeviceAutoLogin(1,PhoneNumberField.text, TestField.text, AppIDType.CALVOVIK,LicensField.text, LoginNewCallBack);
        });
    }

    void VerifyNewCallBack(bool state, DeviceSendPhoneVerifyCodeReposneData data)
    {
        // On failure the server message is shown; on success the code is auto-filled only for test
        // accounts, and other users must type the code they receive.
        if (!state || !data.IsOperationSuccess)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
        else
        {
            //测试账号
            if (data.Result.IsFake)
            {
                //这里自动填好验证码
                TestField.text = data.Result.VerificationCode;
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("测试账号,验证码自动输入", 2.5f);
            }
        }
    }

    void LoginNewCallBack(bool isSuccess, MutilDeviceLoginReponseData resultData)
    {
        if (isSuccess == true)
        {
            if (resultData.IsOperationSuccess == true)
            {
                ZFTools.SetCusotmerID(resultData.Result.ID);
                ZFTools.SetLoginD3UserDataJsonStr(JsonConvert.SerializeObject(resultData.Result));
                // The login data is stored before the log-enabled request below, because that
                // request's callback reads it back from ZFTools rather than receiving it directly.
                PCController.pcController.personGetCustomerInfo(ZFTools.GetCustomerID(), CustomerInfoCallBack);
                ZFTools.IsProductModerTester = resultData.Result.IsProductModelQCTester;
                PCController.SetCurrentRangeType(resultData.Result);
                PCController.pcController.callAPIGetIsLogEnabled(myCallAPIGetIsLogEnabledCallback);

            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(resultData.ErrorMessage, 2.5f);
                ResetInfo();
            }
        }
        else
        {
            // Only the code-not-found error keeps the phone and license fields through
            // LoginFailedReset; every other failure clears the whole form with ResetInfo.
            if (resultData.ErrorMessage == "未找到验证码")
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("验证码输入有误请重新输入", 2.5f);
                LoginFailedReset();
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(resultData.ErrorMessage, 2.5f);
                ResetInfo();
            }
        }
    }

    void CustomerInfoCallBack(bool state, GetCustomerInfoReponseData data)
    {
        if (data.IsOperationSuccess && data.Result != null)
        {
            // The whole response object is stored as JSON, not just its Result.
            ZFTools.SetCustomerInfoDataJsonStr(JsonMapper.ToJson(data));
        }
    }

    //异步 初始化用户数据
    void myCallAPIGetIsLogEnabledCallback()
    {
        // Nothing happens unless scene index 0 is current.
        if (ZFTools.IsCurrentScene(0))
        {
            var loginData = ZFTools.GetLoginD3UserDataJsonStr();
            MutilDeviceLoginReponseResultData multiDeviceLoginReponseData = JsonConvert.DeserializeObject<MutilDeviceLoginReponseResultData>(loginData);
            var homeP = UIManger.Instance.OpenPanel<PersonHomePanel>();
            homeP.ReceivePersonInfo(multiDeviceLoginReponseData);
            PCController.pcController.personProductCategoryABCs(multiDeviceLoginReponseData.ID, 0, string.Empty, CategorySuccessCallBack);
            PCController.pcController.GetClientMenuData();
            PCController.pcController.personGetCategory(getCategoryConfigCallback);
            // Closing also runs ResetInfo, so the form is emptied after the follow-up requests
            // have been issued.
            Close();
            // A user with no IdentityType is sent to the identity panel; otherwise the home panel
            // is opened.
            if (!multiDeviceLoginReponseData.IdentityType.HasValue)
            {
                UIManger.Instance.OpenPanel<UltimateIdentityPanel>().Open();
            }
            else
            {
                UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
            }
        }
    }

    void getCategoryConfigCallback(bool isSuceess, CategoryConfigResponseData data)
    {

        // Category properties are saved only when the action result text equals "Success".
        if (data.ActionResult.Result == "Success")
        {
            PCDatabase.pcDatabase.insertCategoryProperties(data.CategoryConfig);
        }

    }

    void CategorySuccessCallBack(bool state, ProductCategoryABCsReposneData data)
    {
        if (data.IsOperationSuccess)
        {

            // An empty result list is not written to the database.
            if (data.Result.Count > 0)
            {
                PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(data.Result);
            }
        }
        else
        {
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3f);
        }
    }

    //检查输入情况
    public void CheckCanLogIn()
    {
        int num = PhoneNumberField.text.Length;
        // Login is allowed only with an 11-character phone number and non-empty code and license
        // fields.
        if (num == 11 && !string.IsNullOrEmpty(TestField.text) && !string.IsNullOrEmpty(LicensField.text))
        {
            LogInBtn.interactable = true;
        }
        else
        {
            LogInBtn.interactable = false;
        }
    }

    /// <summary>
    /// With timer 60 the label reads "(60S)", then after each one-second wait it drops by one, so
    /// after 60 waits it reaches 0 and the button is restored. If the field is changed to a
    /// different 11-digit number, the loop ends early and the entered code is cleared.
    /// </summary>
    IEnumerator CoolDown(int timer)
    {
        while (timer > 0)
        {
            TestBtnText.text = string.Format("({0}S)", timer.ToString());
            yield return new WaitForSeconds(1);
            timer--;

            if(LastGetPhoneNumber!=null)
            {
                if(PhoneNumberField.text.Length==11)
                {
                    if (PhoneNumberField.text != LastGetPhoneNumber)
                    {
                        TestBtnText.text = GetTestStr;
                        TestBtn.interactable = true;
                        TestField.text = null;
                        timer = 0;
                    }
                }
            }

            if (timer <= 0)
            {
                TestBtnText.text = GetTestStr;
                TestBtn.interactable = true;

            }
        }



    }

    public override void Close()
    {
        // Also resets the form, so reopening the panel shows empty fields and no countdown.
        base.Close();
        ResetInfo();
    }
    public void LoginFailedReset()
    {
        // The code is cleared but the field stays editable so the user can retype it without
        // requesting a new one.
        TestField.text = null;
        TestField.interactable = true;

        LogInBtn.interactable = false;
    }
    public void ResetInfo()
    {
        // Stopping the countdown first keeps it from overwriting the label and button state
        // restored below.
        StopAllCoroutines();

        PhoneNumberField.text = null;
        TestField.text = null;
        LicensField.text = null;
        TestBtnText.text = GetTestStr;
        TestBtn.interactable = false;
        TestField.interactable = false;

        LogInBtn.interactable = false;
    }
}
