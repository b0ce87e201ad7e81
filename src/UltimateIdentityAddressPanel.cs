/*
 * Dealer step of identity setup: when opened with the chosen identity it tries to fill the address
 * from the device's public IP. Confirming submits the identity type and then the address, and
 * opens the home panel only when both succeed. The close button returns to the identity chooser.
 */
using System;
using System.Collections;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

public class UltimateIdentityAddressPanel:UIView{
    private Button closeBtn, sureBtn, locationBtn;
    private InputField addressInput;
    private const string preFix = "BG/";
    private CustomerIdentity identity;
    /// <summary>
    /// Placeholder Text of the address input, or null before Init has found the input.
    /// </summary>
    private Text HoleTxt
    {
        get
        {
            if (addressInput == null)
                return null;
            return addressInput.placeholder.GetComponent<Text>();
        }
    }

    /// <summary>
    /// Sets the placeholder hint; does nothing when the placeholder is unavailable.
    /// </summary>
    private string HoldTxtInfo
    {
        set
        {
            if (HoleTxt != null)
                HoleTxt.text = value;
        }
    }

    public override void Init()
    {
        base.Init();
        closeBtn = transform.Find(preFix + "closeBtn").GetComponent<Button>();
        sureBtn = transform.Find(preFix + "sureBtn").GetComponent<Button>();
        locationBtn = transform.Find(preFix + "localBtn").GetComponent<Button>();
        addressInput = transform.Find(preFix + "addressInput").GetComponent<InputField>();
        closeBtn.onClick.AddListener(() =>
        {
            Close();
            UIManger.Instance.OpenPanel<UltimateIdentityPanel>().Open();
        });
        sureBtn.onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(addressInput.text))
            {
                ZFTools.AlertTips("代理区域不能为空",1.5f);
                return;
            }
            // Stops a running location lookup so it cannot overwrite the address being submitted.
            StopAllCoroutines();
            // The address is sent only after the identity type succeeds; either failure shows the
            // server message and keeps the panel open.
            PCController.pcController.personIdentityType((int)identity, (n, data) =>
            {
                if (n && data.IsOperationSuccess)
                {
                    PCController.pcController.personIdentityAddress(addressInput.text, (state, TempData) =>
                    {
                        if (state && TempData.IsOperationSuccess)
                        {
                            UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
                            Close();
                        }else{
                            ZFTools.AlertTips(TempData.ErrorMessage,1.5f);
                        }

                    });
                }else{
                    ZFTools.AlertTips(data.ErrorMessage,1.5f);
                }
            });
        });
        locationBtn.onClick.AddListener(()=>
        {
            if(ZFTools.IsConnectInternet())
            {
                HoldTxtInfo = "奋力获取中...";
                // Started by name so FailLocate can stop it with the same string.
                StartCoroutine("GetLocalPos");
            }else{
                ZFTools.AlertTips("请检查网络",1);
            }
        });
    }

    public void Open(CustomerIdentity tity)
    {
        Open();
        identity = tity;
        StartCoroutine("GetLocalPos");
        HoldTxtInfo = "奋力获取中...";
    }

    /// <summary>
    /// Checks the connection, gets a public IP from GetURL, queries an IP geolocation API with it
    /// and writes province plus city into the input. A missing IP, a request error or an unparsable
    /// response each end in FailLocate.
    /// </summary>
    IEnumerator GetLocalPos()
    {
        if(!ZFTools.IsConnectInternet())
        {
            ZFTools.AlertTips("请检查网络", 1);
            HoldTxtInfo = "请输入或点击右侧按钮...";
            yield break;
        }
        const string key = "YOUR_AMAP_KEY";
        string url = string.Format("https://restapi.amap.com/v3/ip?key={0}&ip={1}", key, GetURL());
        if(string.IsNullOrEmpty(GetURL()))
        {
            FailLocate();
            yield break;
        }
        var www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    var rsp = LitJson.JsonMapper.ToObject<DataResult>(www.text);
                    // Province and city are joined with no separator.
                    addressInput.text = string.Format("{0}{1}", rsp.province, rsp.city);
                }
                catch
                {
                    FailLocate();
                    yield break;
                }
            }
            else
            {
                FailLocate();
            }
        }
    }

    private string GetURL()
    {
        using (WebClient wc = new WebClient())
        {
            try
            {
                wc.Credentials = System.Net.CredentialCache.DefaultCredentials;
                byte[] retByData = wc.DownloadData("http://pv.sohu.com/cityjson?ie=utf-8");
                string sData = System.Text.Encoding.UTF8.GetString(retByData);
                wc.Dispose();
                System.Text.RegularExpressions.Match result = System.Text.RegularExpressions.Regex.Match(sData, @"\d{2,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}");
                return result.Value;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Shows the failure tip, restores the placeholder hint and stops a running lookup.
    /// </summary>
    private void FailLocate()
    {
        ZFTools.AlertTips("定位失败，请手动获取",1.5f);
        HoldTxtInfo = "请输入或点击右侧按钮...";
        StopCoroutine("GetLocalPos");
    }
}
