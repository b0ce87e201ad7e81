/*
 * One selectable option button in a price option list. Its child objects named "Image" and "Text"
 * are looked up by name on first use and cached. Setting SelectState shows or hides the "Image"
 * child as the selection mask. Clicks pass this GameObject to CallBack, so the owner can tell
 * which node was pressed. CallBack is read at click time, so it may be assigned after Start.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PriceOptionButtonNode : MonoBehaviour {
    public Action<GameObject> CallBack;
    #region 数据对象
    /// <summary>
    /// 数据对象
    /// </summary>
    public ServiceResponseProductPriceOptionDetailData priceOptionDetailData { get; set; }
    #endregion
    #region Private Handle
    private Button button;
    private GameObject mask;
    private Text contextText;
    bool selectState;
    private Image contentImage;

    private GameObject Mask {
        get {
            if (mask == null) {
                mask = transform.Find("Image").gameObject;
            }
            return mask;
        }
    }

    private Text ContentText  {
        get {
            if (contextText == null) {
                contextText = transform.Find("Text").GetComponent<Text>();
            }
            return contextText;
        }
    }
    #endregion

    #region 是否选中
    /// <summary>
    /// The setter switches the mask first, so the visible state and the stored flag always change
    /// together.
    /// </summary>
    public bool SelectState {
        get {
            return selectState;
        }

        set {
            Mask.SetActive(value);
            selectState = value;
        }
    }
    #endregion

    #region 设置方案图片
    /// <summary>
    /// The Image on this same GameObject, used to show the option's picture.
    /// </summary>
    public Image ContentImage {
        get {
            if (contentImage == null) {
                contentImage = transform.GetComponent<Image>();
            }
            return contentImage;
        }
    }
    #endregion

    #region 显示标题
    public string ContextTitle {
        get {
            return ContentText.text;
        }

        set {
            ContentText.text = value;
        }
    }
    #endregion

    #region Unity API
    void Start () {
        button = GetComponent<Button>();
        // The listener is added in Start, so clicks before Start runs are not forwarded.
        button.onClick.AddListener(() =>
        {
            if (CallBack != null)
            {
                CallBack(gameObject);
            }
        });
    }
    #endregion
}
