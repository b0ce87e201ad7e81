using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells that a feature is for members and offers the membership purchase (PayOrderPanel). It
/// grants nothing itself: membership comes only from a completed payment. The callback runs when
/// the purchase panel or this one is closed.
/// </summary>
public class VipPanel : MonoBehaviour
{
    static VipPanel instance;
    public Text tipText;
    public Button buyBtn;
    public Button closeBtn;
    Action closeCallBack;

    public static VipPanel Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("PC/3D/VipPanel"));
                instance = go.GetComponent<VipPanel>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        buyBtn.onClick.AddListener(() =>
        {
            Action back = closeCallBack;
            closeCallBack = null;
            gameObject.SetActive(false);
            PayOrderPanel.Instance.Open(back);
        });
        closeBtn.onClick.AddListener(() =>
        {
            Action back = closeCallBack;
            closeCallBack = null;
            gameObject.SetActive(false);
            if (back != null)
            {
                back();
            }
        });
    }

    public void Open(Action callBack)
    {
        closeCallBack = callBack;
        tipText.text = "该功能为会员专享，开通会员后即可使用";
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }
}
