/*
 * Popup panel for a product whose ChangeType comes from the JSON given to Open; it handles width
 * and height edits, mirroring, fill, delete, favourite and material actions. Open loads the
 * fields, the favourite icon and EnumIndex through Initialized. Each command is serialized with
 * LitJson and passed to CUserInterface.userInterface.fnModifyProduce3D via CombineMethod. The
 * mirror button and the confirm button share EnumIndex, so the mirror value sent on confirm
 * reflects the presses made since opening.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
// 模块描述: 雕塑类客厅三维

public class HouseChickScuplature3DPanel : UIBase
{
    public Button closeBtn, sureBtn;
    public InputField widthInput,heightIput;
    public Toggle orderToggle, AssortTog;
    public AssortPanelCtl assortPanelCtl;

    public Button fullWallBtn,delBtn,favrioutBtn,editMatBtn,mirrorBtn;
    public Sprite unFavrioutSprite, favrioutSprite;
    public Text ID;
    public int EnumIndex { get; private set; }
    Image favSprtie;
    /// <summary>
    /// Caches the favourite button's "Image" child on first use; it is null when there is no
    /// button.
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
        // No request is sent when the value is unchanged. The field flips as soon as the request
        // is issued, and the icon follows only on a successful callback.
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
        closeBtn.onClick.AddListener(()=>
        {
            Close();
        });
        // Height is checked against a wider upper bound than width, and either failure returns
        // before anything is sent. The mirror value is rebuilt from EnumIndex % 4 without its
        // first character, so the confirm command carries the current mirror state.
        sureBtn.onClick.AddListener(()=> 
        {
            if (!ZFTools.JudgeInput(heightIput, 10, 1000000000))
            {
                return;
            }
            if (!ZFTools.JudgeInput(widthInput, 10, 9999999))
            {
                return;
            }
            ChangeType chDto = CType;
            chDto.paramsAry.height = double.Parse(heightIput.text);
            chDto.paramsAry.width = double.Parse(widthInput.text);
            int index = EnumIndex % 4;
            string enumName = ((MirrorEnum)index).ToString();
            string enumV = enumName.Substring(1, enumName.Length - 1);
            chDto.paramsAry.MirrorValue = enumV;
            CombineMethod("sure", chDto);
            Close();
        });
        fullWallBtn.onClick.AddListener(()=>
        {
            CombineMethod("full", CType);
        });
        delBtn.onClick.AddListener(()=> 
        {
            CombineMethod("delete", CType);
            Close();
        });
        favrioutBtn.onClick.AddListener(()=> 
        {
            FavrioutState = !FavrioutState; 
        });
        editMatBtn.onClick.AddListener(() =>
        {
            CUserInterface.userInterface.fnEditMiniModelMaterial();
            UIBaseManger.CloseOpenPane();
            Close();
        });
        // Steps by two, so the index stays on its parity: EnumIndex 1 becomes 3, then 5, which
        // sends index 1 again. From an even start it alternates between 0 and 2.
        mirrorBtn.onClick.AddListener(()=> 
        {
            EnumIndex += 2;
            int index = EnumIndex % 4;
            string enumName = ((MirrorEnum)index).ToString();
            string enumV = enumName.Substring(1, enumName.Length - 1);
            Mirror(enumV);
        });
        assortPanelCtl.Init();
    }
    /// <summary>
    /// Sends only the mirror value on a new ChangeType, not on a copy of CType.
    /// </summary>
    void Mirror(string value)
    {
        ChangeType ctype = new ChangeType();
        ctype.paramsAry.MirrorValue = value;
        CombineMethod("mirror", ctype);
    }
    public override void Open(string str)
    {
        base.Open(str);
        Initialized();
        orderToggle.isOn = true;
        editMatBtn.gameObject.SetActive(CType.paramsAry.isMiniVersion);
        assortPanelCtl.ProductID = int.Parse(CType.paramsAry.productID);
    }
    void Initialized()
    {
        UIBaseManger.AddPop(this);
        // Code 0 sets true, 2 returns without a change, and any other code sets false. The field
        // is written directly, so nothing is sent back.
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
        // EnumIndex is read from the mirror value when one exists. Otherwise it returns to its
        // initial value.
        if (!string.IsNullOrEmpty(CType.paramsAry.MirrorValue))
        {
            EnumIndex = (int)Enum.Parse(typeof(MirrorEnum), "a" + CType.paramsAry.MirrorValue);
        }
        else
        {
            EnumIndex = 0;
        }
        heightIput.text = CType.paramsAry.height.ToString("F0");
        widthInput.text = CType.paramsAry.width.ToString("F0");
        ID.text = CType.paramsAry.productID;
    }
    const string exterion = "_3DZaoxingQiang";
    /// <summary>
    /// "sure" gets the fixed "sure_3DZaoxingqiang" with a lowercase q. Every other action becomes
    /// method + "_3DZaoxingQiang", for example "mirror_3DZaoxingQiang".
    /// </summary>
    void CombineMethod(string method, ChangeType ctype)
    {
        if (method.Equals("sure"))
        {
            ctype.methodType = "sure_3DZaoxingqiang";
        }
        else
        {
            ctype.methodType = string.Format("{0}{1}", method, exterion);
        }
        string key = LitJson.JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyProduce3D(key);
    }
    /// <summary>
    /// Re-parses JsonValue on each read, so changes to a returned copy do not persist.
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
