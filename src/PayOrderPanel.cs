/*
 * Shows a membership payment popup, created on first use from a Resources prefab and kept across
 * scene loads as a singleton. Open requests the fee configurations and shows the first entry's
 * title image; once that image loads, openBtn requests a payment QR code for that entry.
 * QCCallBackNew shows the code and registers UpdateStatus with Updater, which polls
 * ProcessQueryUrl about once a second. A status 1 reply switches polling to ProcessManualQueryUrl,
 * where a further status 1 stores the new expiry and closes the panel. Running poll coroutines are
 * kept in Coroutines so that a new QR request can stop them, and giveUpBtn unregisters both
 * pollers, runs the caller's callback and hides the panel. The multi-entry path, which uses pooled
 * MemberNode items, is marked Obsolete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;

public class PayOrderPanel : MonoBehaviour
{
    /// <summary>
    /// Poll coroutines that have been started. UpdateStatus adds one per tick, so the list grows
    /// while polling and is only stopped and cleared by the next QR callback.
    /// </summary>
    public List<IEnumerator> Coroutines = new List<IEnumerator>();
    /// <summary>
    /// Pool of entry items, used only by the Obsolete multi-entry path.
    /// </summary>
    private List<MemberNode> _listNode = new List<MemberNode>();
    /// <summary>
    /// Set by Open, run once by the giveUp handler, and cleared by Close.
    /// </summary>
    private Action CloseCallBack;
    private static PayOrderPanel instance;
    public Button closeBtn;
    public GameObject memberPrefab;
    public Transform memberParent;
    public GameObject QcGame;
    public Image QCImage;
    public GameObject closePanel;
    public Image ShowImage;
    public Button openBtn;
    public Button closeTipBtn;
    public Button giveUpBtn;
    public Button compleBtn;
    public Text contentText;

    /// <summary>
    /// Fee entries from the last successful configuration request. openBtn reads Result[0], and it
    /// is only revealed after a title image loads, which starts only when at least one entry
    /// exists.
    /// </summary>
    private List<GetUpgradeFeeConfsReponseData> Result
    {
        get; set;
    }

    /// <summary>
    /// Holds the QR code URL plus the automatic and manual status query URLs. Both pollers read it,
    /// so they must not run before a QR callback has set it.
    /// </summary>
    private MemberShipGetQCUrlReponseData QCResult
    {
        get;
        set;
    }
    /// <summary>
    /// Last status returned by a successful poll. Null means no status has arrived yet, which
    /// decides the branch taken by compleBtn and whether ShowText writes anything.
    /// </summary>
    private QCReponseData qcReponseData;

    public static PayOrderPanel Instance
    {
        get
        {
            if (instance == null)
            {
                // Instantiated only when no live instance exists; Unity's null check also
                // recreates the panel if the previous one was destroyed.
                GameObject go = Instantiate(Resources.Load<GameObject>("PC/3D/PayOrderPanel"));

                instance = go.GetComponent<PayOrderPanel>();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    private void Awake()
    {
        closeBtn.onClick.AddListener(() =>
        {
            // With no entry selected (_tempIndex -1) or no poll started yet (tempUrl empty),
            // closing is the same as giving up. Otherwise a confirmation panel shows the latest
            // status text.
            if (_tempIndex <= -1 || string.IsNullOrEmpty(tempUrl))
            {
                giveUpBtn.onClick.Invoke();
                contentText.text = string.Empty;
            }
            else
            {
                ShowText();
                closePanel.SetActive(true);
            }
        });
        closePanel.SetActive(false);

        giveUpBtn.onClick.AddListener(() =>
        {
            // Both pollers are unregistered before StopAllCoroutines, so no new poll coroutine can
            // start between the two steps.
            Updater.Instance.RemoveFun(UpdateStatus);
            Updater.Instance.RemoveFun(UpdateSecondStatus);
            StopAllCoroutines();
            if (CloseCallBack != null)
            {
                CloseCallBack();
            }
            Close();
        });

        // Starts one query of the manual status URL. It then closes through the give-up path,
        // directly when no status has arrived, or after a tip via CallBack(false) when one has.
        compleBtn.onClick.AddListener(() =>
        {
            if (_tempIndex != -1)
            {

                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有完成付款，已退出", 1.5f);
            }
            Coroutines.Add(LoadUrl(QCResult.ProcessManualQueryUrl));
            StartCoroutine(Coroutines[Coroutines.Count - 1]);

            if (qcReponseData == null)
            {
                giveUpBtn.onClick.Invoke();
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有完成付款，已退出", 1.5f);
                CallBack(false);
            }


        });

        openBtn.onClick.AddListener(() =>
        {
            // Marks the first entry as selected, which makes closeBtn show the confirmation panel
            // instead of closing at once.
            _tempIndex = 0;
            // The licence code comes from the stored login JSON and is sent with the customer ID
            // and the entry's period type.
            var D3UserData = ZFTools.GetLoginD3UserDataJsonStr();
            MutilDeviceLoginReponseResultData resultD3UserData =
                JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(D3UserData);
            PCController.pcController.personMemberShipQCUrl(
                ZFTools.GetCustomerID(), resultD3UserData.LicenseCode,
                Result[0].PeriodType
                , QCCallBackNew);
        });

        closeTipBtn.onClick.AddListener(() =>
        {
            closePanel.SetActive(false);
        });
    }

    /// <summary>
    /// Only a false state does anything, and it closes the panel the same way as giving up.
    /// </summary>
    private void CallBack(bool state)
    {
        if (!state)
        {
            giveUpBtn.onClick.Invoke();
        }
    }

    private void ShowText()
    {
        if (qcReponseData != null)
        {
            contentText.text = qcReponseData.StatusDescription;
        }
    }

    /// <summary>
    /// Resets the view to its waiting state. openBtn stays hidden until LoadTitleImage succeeds for
    /// the fee entry that the request returns.
    /// </summary>
    public void Open(Action callback)
    {
        CloseCallBack = callback;
        closePanel.SetActive(false);
        QcGame.SetActive(false);
        gameObject.SetActive(true);
        ShowImage.gameObject.SetActive(true);
        openBtn.gameObject.SetActive(false);
        contentText.text = string.Empty;
        PCController.pcController.personGetFeeConfs(ZFTools.GetCustomerID(), GetFeeConfsCallBackNew);
    }

    /// <summary>
    /// On success, the list is stored and only the first entry's image is loaded; an empty list
    /// leaves openBtn hidden. On failure, the server message is shown for 2.5 seconds.
    /// </summary>
    private void GetFeeConfsCallBackNew(bool state, GetUpgradeFeeConfsReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            Result = data.Result;
            if (data.Result.Count >= 1)
            {
                StartCoroutine(LoadTitleImage(data.Result[0].TitleImageUrl, ShowImage));
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }


    [Obsolete("多个的")]
    private void GetFeeConfsCallBack(bool state, GetUpgradeFeeConfsReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            Result = data.Result;
            // CreatePool names each pooled item by its index, which OpenButtonClick later parses
            // back to find the entry.
            if (CreatePool(data.Result.Count))
            {
                for (int i = 0; i < data.Result.Count; i++)
                {
                    _listNode[i].item.SetActive(true);
                    _listNode[i].image.gameObject.SetActive(true);
                    _listNode[i].button.gameObject.SetActive(true);
                    _listNode[i].qcImage.gameObject.SetActive(false);
                    StartCoroutine(LoadTitleImage(data.Result[i].TitleImageUrl, _listNode[i].image));
                    EventTriggerListener.Get(_listNode[i].button.gameObject).onClick = OpenButtonClick;
                }
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }

    /// <summary>
    /// Waits for RoomStyleAndType's sprite loader to finish, then fills the given image.
    /// </summary>
    IEnumerator Load(string url, Image image)
    {
        yield return StartCoroutine(RoomStyleAndType.Instance.LoasSprite(url, image));
    }

    /// <summary>
    /// The clicked button's parent is the pooled item whose name is its index. A name that does not
    /// parse as a number is ignored.
    /// </summary>
    private void OpenButtonClick(GameObject go)
    {
        int index;
        if (int.TryParse(go.transform.parent.name, out index))
        {
            _tempIndex = index;
            var D3UserData = ZFTools.GetLoginD3UserDataJsonStr();
            MutilDeviceLoginReponseResultData resultD3UserData =
                JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(D3UserData);
            PCController.pcController.personMemberShipQCUrl(ZFTools.GetCustomerID(), resultD3UserData.LicenseCode,
                Result[index].PeriodType, QCCallBack);
        }
    }

    private void QCCallBackNew(bool state, MemberShipGetQCUrlReponseResultData data)
    {
        // Stops polls left over from an earlier QR request, and removes the first poller before
        // re-adding it, so repeated requests do not stack callbacks.
        foreach (var item in Coroutines)
        {
            StopCoroutine(item);
        }
        Coroutines.Clear();
        Updater.Instance.RemoveFun(UpdateStatus);
        if (data.IsOperationSuccess)
        {
            QCResult = data.Result;
            QcGame.SetActive(true);
            QcGame.transform.GetComponentInChildren<Text>().text = "请使用支付宝或微信进行扫码够买";
            ShowImage.gameObject.SetActive(false);
            openBtn.gameObject.SetActive(false);
            StartCoroutine(Load(data.Result.QCUrl, QCImage));
            // Polling begins only after QCResult has been set above, because UpdateStatus reads
            // its URLs.
            Updater.Instance.AddFun(UpdateStatus);
        }
        else
        {
            ZFTools.AlertTips(data.ErrorMessage);
        }
    }


    [Obsolete("多个显示的")]
    private void QCCallBack(bool state, MemberShipGetQCUrlReponseResultData data)
    {
        foreach (var item in Coroutines)
        {
            StopCoroutine(item);
        }
        Coroutines.Clear();
        Updater.Instance.RemoveFun(UpdateStatus);
        if (data.IsOperationSuccess)
        {
            QCResult = data.Result;
            // The selected entry swaps its title image and button for the QR image, and every
            // other entry is restored to its title view.
            for (int i = 0; i < _listNode.Count; i++)
            {
                if (i == _tempIndex)
                {
                    _url = data.Result.ProcessQueryUrl;
                    _listNode[i].button.gameObject.SetActive(false);
                    _listNode[i].image.gameObject.SetActive(false);
                    _listNode[i].qcImage.gameObject.SetActive(true);
                    StartCoroutine(Load(data.Result.QCUrl, _listNode[i].qcImage));
                }
                else
                {
                    _listNode[i].image.gameObject.SetActive(true);
                    _listNode[i].qcImage.gameObject.SetActive(false);
                    _listNode[i].button.gameObject.SetActive(true);
                }


            }
            Updater.Instance.AddFun(UpdateStatus);
        }
        else
        {
            ZFTools.AlertTips(data.ErrorMessage);
        }
    }

    /// <summary>
    /// Seconds accumulated since the last poll. Both pollers share it, and each successful response
    /// resets it to 0.
    /// </summary>
    private float _elpise = 0;
    /// <summary>
    /// -1 means no entry is selected; ResetInfo and a completed payment both return it to -1.
    /// </summary>
    private int _tempIndex = -1;
    private string _url = string.Empty;
    /// <summary>
    /// URL of the most recently started poll. It tells RefreshStatus which stage a status 1 reply
    /// belongs to, and tells closeBtn whether polling has begun.
    /// </summary>
    private string tempUrl = string.Empty;
    public class MemberNode
    {
        public GameObject item;
        public Button button;
        public Image image;
        public Image qcImage;
        public Image mask;
    }

    /// <summary>
    /// Updater passes the frame time. With 0.4-second frames the sum reaches 0.4, 0.8, then 1.2,
    /// which exceeds 1, so a poll starts and the sum resets.
    /// </summary>
    private void UpdateStatus(float timer)
    {
        _elpise += timer;
        if (_elpise > 1)
        {
            _elpise = 0;
            tempUrl = QCResult.ProcessQueryUrl;
            Coroutines.Add(LoadUrl(QCResult.ProcessQueryUrl));
            StartCoroutine(Coroutines[Coroutines.Count - 1]);
        }
    }

    private void UpdateSecondStatus(float timer)
    {
        _elpise += timer;
        if (_elpise > 1)
        {
            _elpise = 0;
            tempUrl = QCResult.ProcessManualQueryUrl;
            Coroutines.Add(LoadUrl(QCResult.ProcessManualQueryUrl));
            StartCoroutine(Coroutines[Coroutines.Count - 1]);
        }
    }

    /// <summary>
    /// A failed request is dropped without a message; the next tick starts a fresh one.
    /// </summary>
    private IEnumerator LoadUrl(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            _elpise = 0;
            RefreshStatus(JsonMapper.ToObject<QCReponseResultData>(www.text));
        }
    }

    /// <summary>
    /// Replies that are unsuccessful or have no JsonResult are ignored. Status 0 and 5 only show
    /// tips, and other codes do nothing.
    /// </summary>
    private void RefreshStatus(QCReponseResultData data)
    {
        if (data.IsSuccess)
        {
            if (data.JsonResult == null)
            {
                return;
            }
            qcReponseData = data.JsonResult;
            switch (data.JsonResult.Status)
            {
                case 0:
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("扫码完成", 2.5f);
                    break;
                case 1:

                    // A status 1 from the automatic query moves polling to the manual query URL. A
                    // status 1 from the manual query stores the expiry and clears the selection,
                    // so closeBtn takes its give-up branch and unregisters the second poller and
                    // closes.
                    if (tempUrl.Equals(QCResult.ProcessQueryUrl))
                    {
                        Updater.Instance.RemoveFun(UpdateStatus);
                        _elpise = 0;
                        Updater.Instance.AddFun(UpdateSecondStatus);
                    }
                    else
                    {
                        _elpise = 0;
                        Updater.Instance.RemoveFun(UpdateSecondStatus);
                        string msg = string.Format("付款完成,会员到期时间:{0}", data.JsonResult.TransResult.MemberShipExpriedOn);
                        AlertGlobalTipPanel.Instance.ShowTipsMessgae(msg, 2f);
                        qcReponseData = null;
                        tempUrl = string.Empty;
                        _tempIndex = -1;
                        ZFTools.SetYZAppMemberShipState(data.JsonResult.TransResult.MemberShipExpriedOn, false);
                        closeBtn.onClick.Invoke();
                    }
                    break;
                case 5:
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("请求有错误", 2.5f);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Grows the pool but never shrinks it, then hides every item so the caller can show only the
    /// first count items. With 2 items pooled and a count of 4, items "2" and "3" are created.
    /// Returns false when no prefab is assigned.
    /// </summary>
    private bool CreatePool(int count)
    {
        if (memberPrefab == null)
        {
            return false;
        }
        if (_listNode == null)
        {
            _listNode = new List<MemberNode>();
        }
        for (int i = _listNode.Count; i < count; i++)
        {
            GameObject item = Instantiate(memberPrefab);
            item.name = i.ToString();
            item.transform.SetParent(memberParent);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            MemberNode node = new MemberNode();
            node.item = item;
            node.button = item.transform.Find("Button").GetComponent<Button>();
            node.image = item.transform.Find("Image").GetComponent<Image>();
            node.qcImage = item.transform.Find("QC").GetComponent<Image>();
            node.mask = node.image.transform.Find("Mask").GetComponent<Image>();
            _listNode.Add(node);
        }
        for (int i = 0; i < _listNode.Count; i++)
        {
            _listNode[i].item.SetActive(false);
        }
        return true;
    }

    /// <summary>
    /// Pollers are unregistered by the giveUp handler before it calls this method.
    /// </summary>
    public void Close()
    {
        ResetInfo();
        CloseCallBack = null;
        QcGame.SetActive(false);
        ShowImage.sprite = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clearing the selection and URL makes the next closeBtn click close at once.
    /// </summary>
    private void ResetInfo()
    {
        tempUrl = string.Empty;
        _tempIndex = -1;
        if (qcReponseData != null)
        {
            qcReponseData = null;
        }
        if (qcReponseData != null)
        {
            qcReponseData = null;
        }
    }

    IEnumerator LoadTitleImage(string url, Image image)
    {

        // A child named Mask serves as a loading cover. It is shown during the download and hidden
        // once the download succeeds.
        var tr = image.transform.Find("Mask");
        if (tr != null)
        {
            tr.gameObject.SetActive(true);
        }
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            tr = image.transform.Find("Mask");
            if (tr != null)
            {
                tr.gameObject.SetActive(false);
            }
            Texture2D tex = www.texture;
            // The sprite covers the whole texture with a centred pivot, and openBtn appears only
            // once an image has been assigned.
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            if (image != null)
            {
                image.sprite = sp;
                openBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(www.error, 2.5f);
        }
    }
}
