/*
 * Popup panel that edits one placed product, described by a ChangeType parsed from the JSON given
 * to Open. Init attaches the listeners, and Open fills the ID, size and margin fields, the
 * favourite icon and the mirror index from that JSON. Each action becomes a ChangeType whose
 * methodType names it; that object is serialized with LitJson and passed to
 * CUserInterface.userInterface.fnModifyProduce3D. The confirm button sets its methodType itself,
 * and most other actions go through CombineMethod.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HouseChick3DFurrMessagePanel : UIBase
{
    public Button closeBtn, sureBtn;
    public Toggle lockPercentTog;
    public InputField lengthInput, widthInput, thickInput, disLandBtn;
    public Button upBtn, downBtn, leftBtn, rightBtn, fullBtn, favrioutBtn, delBtn, rotateBtn, editMatBtn, mirrorBtn;
    private GameObject orderPanel, movePanel;
    public Toggle orderToggle, AssortTog;
    public AssortPanelCtl assortPanelCtl;
    public GameObject BtnPar;
    /// <summary>
    /// Length-to-width ratio taken from the stored sizes in Open; for example, 2000 / 500 gives 4.
    /// While the lock toggle is on, editing either size rewrites the other through this ratio.
    /// </summary>
    double percent;
    public Sprite unFavrioutSprite, favrioutSprite;
    public Text ID;
    Image favSprtie;
    /// <summary>
    /// Finds the favourite button's child named "Image" on first use and caches it. It is null when
    /// the button is unassigned, so callers check it before setting a sprite.
    /// </summary>
    public Image ChangeFavrioutSprite
    {
        get
        {
            if (favrioutBtn == null)
            {
                return null;
            }
            if (favSprtie == null)
            {
                favSprtie = favrioutBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }
    bool favrioutSate;
    public bool FavrioutState
    {
        get
        {
            return favrioutSate;
        }
        // Assigning the current value sends nothing. Otherwise the request goes out for the
        // product ID, which must parse as an int. The field changes right away, while the icon
        // changes only when the callback reports success.
        private set
        {
            if (value == favrioutSate)
            {
                return;
            }
            ZFTools.SetFavrioutState(int.Parse(CType.paramsAry.productID), value, delegate (bool n) {
                if (n)
                {
                    if (ChangeFavrioutSprite != null)
                    {
                        ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
                    }
                }
                else
                {
                    return;
                }
            }, 1);
            favrioutSate = value;
        }
    }
    public override void Init()
    {
        IsPopup = true;
        orderPanel = transform.Find("center/orderPanel").gameObject;
        movePanel = transform.Find("center/movePanel").gameObject;
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
        // A failing JudgeInput check stops the handler before anything is sent. The parsed values
        // go into a fresh copy taken from CType, and the fixed methodType is set here rather than
        // through CombineMethod.
        sureBtn.onClick.AddListener(() =>
        {
            if (!ZFTools.JudgeInput(lengthInput, 10, 100000000))
            {
                return;
            }
            if (!ZFTools.JudgeInput(widthInput, 10, 9999999))
            {
                return;
            }
            if (!ZFTools.JudgeInput(thickInput, 10, 100000000))
            {
                return;
            }
            if (!ZFTools.JudgeInput(disLandBtn, 0, 999999))
            {
                return;
            }
            ChangeType chDto = CType;
            chDto.paramsAry.length = double.Parse(lengthInput.text);
            chDto.paramsAry.width = double.Parse(widthInput.text);
            chDto.paramsAry.height = double.Parse(thickInput.text);
            chDto.paramsAry.margin = double.Parse(disLandBtn.text);
            chDto.methodType = "sure_3DZaoxingding";
            string json = LitJson.JsonMapper.ToJson(chDto);
            CUserInterface.userInterface.fnModifyProduce3D(json);
            Close();
        });
        upBtn.onClick.AddListener(() =>
        {
            FineTurning("up");
        });
        downBtn.onClick.AddListener(() =>
        {
            FineTurning("down");
        });
        leftBtn.onClick.AddListener(() =>
        {
            FineTurning("left");
        });
        rightBtn.onClick.AddListener(() =>
        {
            FineTurning("right");
        });
        // With the lock on, a valid length sets width to length / percent, rounded by F0; with a
        // ratio of 4, length 1000 gives width 250. This length range is narrower than the confirm
        // button's.
        lengthInput.onEndEdit.AddListener(a =>
        {
            if (ZFTools.JudgeInput(lengthInput, 10, 9999999) && lockPercentTog.isOn)
            {
                widthInput.text = (double.Parse(lengthInput.text) / percent).ToString("F0");
            }
        });
        // This is the inverse of the length handler: with a ratio of 4, width 600 gives length
        // 2400.
        widthInput.onEndEdit.AddListener(a =>
        {
            if (ZFTools.JudgeInput(widthInput, 10, 9999999) && lockPercentTog.isOn)
            {
                lengthInput.text = ((double.Parse(widthInput.text)) * percent).ToString("F0");
            }
        });
        fullBtn.onClick.AddListener(() =>
        {
            ChangeType chDto = CType;
            chDto.paramsAry.isBeFullOf = 1;
            CombineMethod("Full", chDto);
        });
        delBtn.onClick.AddListener(() =>
        {
            CombineMethod("delete", CType);
            Close();
        });
        editMatBtn.onClick.AddListener(() =>
        {
            CUserInterface.userInterface.fnEditMiniModelMaterial();
            UIBaseManger.CloseOpenPane();
            Close();
        });
        rotateBtn.onClick.AddListener(() =>
        {
            CombineMethod("Angle", CType);
        });
        favrioutBtn.onClick.AddListener(() =>
        {
            FavrioutState = !FavrioutState;
        });
        orderPanel.SetActive(true);
        movePanel.SetActive(false);
        // Only a true value acts. Open invokes this listener with true, so each opening starts on
        // the order panel.
        orderToggle.onValueChanged.AddListener(n =>
        {
            if (n)
            {
                orderPanel.SetActive(true);
                movePanel.SetActive(false);
                orderToggle.isOn = true;
            }
        });
        AssortTog.onValueChanged.AddListener(n =>
        {
            BtnPar.SetActive(!n);
        });
        // Steps EnumIndex by one and sends the MirrorEnum name at EnumIndex % 4 without its first
        // character, which Open restores as "a" before parsing. From 0, presses send indexes 1, 2,
        // 3 and then 0.
        mirrorBtn.onClick.AddListener(() =>
        {
            EnumIndex++;
            int index = EnumIndex % 4;
            string enumName = ((MirrorEnum)index).ToString();
            string enumV = enumName.Substring(1, enumName.Length - 1);
            Mirror(enumV);
        });
        assortPanelCtl.Init();
    }
    public int EnumIndex { get; private set; }
    void Mirror(string value)
    {
        ChangeType ctype = new ChangeType();
        ctype.paramsAry.MirrorValue = value;
        CombineMethod("mirror",ctype);
    }
    public override void Open(string str)
    {
        base.Open(str);
        // The ratio lock is reset to off on every opening, and EnumIndex falls back to 0 unless
        // the product already has a mirror value.
        lockPercentTog.isOn = false;
        EnumIndex = 0;
        if (!string.IsNullOrEmpty(CType.paramsAry.MirrorValue))
        {
            EnumIndex = (int)Enum.Parse(typeof(MirrorEnum), "a" + CType.paramsAry.MirrorValue);
        }
        // Code 0 sets the state to true, 2 leaves the icon and field unchanged, and 1 or any other
        // code sets it to false. The field is written directly, so no request is sent back.
        ZFTools.GetProductFavrioutState(CType.paramsAry.productID, delegate (int n)
        {
            bool value = false;
            switch (n)
            {
                case 0:
                    value = true;
                    break;
                case 1:
                    value = false;
                    break;
                case 2:
                    return;
                default:
                    break;
            }
            if (ChangeFavrioutSprite != null)
            {
                ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
            }
            favrioutSate = value;
        });
        ID.text = CType.paramsAry.productID;
        lengthInput.text = CType.paramsAry.length.ToString("F0");
        widthInput.text = CType.paramsAry.width.ToString("F0");
        thickInput.text = CType.paramsAry.height.ToString("F0");
        disLandBtn.text = CType.paramsAry.margin.ToString("F0");
        percent = CType.paramsAry.length / CType.paramsAry.width;
        orderToggle.onValueChanged.Invoke(true);
        editMatBtn.gameObject.SetActive(CType.paramsAry.isMiniVersion);
        assortPanelCtl.ProductID = int.Parse(CType.paramsAry.productID);
    }
    void FineTurning(string dir)
    {
        ChangeType chDto = CType;
        chDto.paramsAry.changeType = dir;
        CombineMethod("finetuning", chDto);
    }
    const string exterion = "_3DZaoxingding";
    /// <summary>
    /// The suffix follows paramsAry.changeType, not the action. An empty value gives method +
    /// "_3DZaoxingding", for example "Full_3DZaoxingding". Any other value gives the
    /// "_3DZaoXingDing" spelling, as in FineTurning's "finetuning_3DZaoXingDing".
    /// </summary>
    void CombineMethod(string method, ChangeType ctype)
    {
        if (string.IsNullOrEmpty(ctype.paramsAry.changeType))
        {
            ctype.methodType = string.Format("{0}{1}", method, exterion);
        }
        else
        {
            ctype.methodType = string.Format("{0}{1}", method, "_3DZaoXingDing");
        }
        string key = LitJson.JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyProduce3D(key);
    }
    /// <summary>
    /// Parses JsonValue on every read, so each access yields a new ChangeType; edits to one copy do
    /// not reach JsonValue or later reads.
    /// </summary>
    ChangeType CType
    {
        get
        {
            return LitJson.JsonMapper.ToObject<ChangeType>(JsonValue);
        }
    }
    public override void Close()
    {
        assortPanelCtl.Close();
        base.Close();
    }
}
