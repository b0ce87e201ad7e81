/*
 * Popup panel for a product read as a RoomProductDto from the JSON given to Open. Open fills the
 * size fields, the ID, the mirror index and a local floor margin, then asks for the favourite
 * state. Commands are built on new ChangeType objects rather than copies of the product,
 * serialized with LitJson and sent to CUserInterface.userInterface.fnModifyProduce3D through
 * CombineMethod. The up and down nudges also move the local margin, which the confirm button later
 * sends scaled by ten.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
// 模块描述: 装饰墙素材

public class HouseChickWallDecorMessagePanel:UIBase
{
    public Button closeBtn;
    public Text text;
    public Button sureBtn;
    public Button upBtn, downBtn, leftBtn, rightBtn;
    public InputField lengthInput, widthInput, thickInput;
    public Toggle MoveTog;
    public AssortPanelCtl assortPanelCtl;

    public Button delBtn, mirrorBtn, editMatBtn, favroiteBtn;
    public Sprite unFavrioutSprite, favrioutSprite;
    public int EnumIndex { get; private set; }
    const string exterion = "_3DWallShi";
    /// <summary>
    /// Local copy of the product's marginFloor. It moves 5 per up or down nudge and is sent times
    /// 10 on confirm.
    /// </summary>
    double marginFloor;
    bool favrioutSate;
    Image favSprtie;
    Coroutine returnDetial;
    public bool FavrioutState
    {
        get 
        {
            return favrioutSate;
        }
        // Unchanged values send nothing. Otherwise the field flips immediately, and the icon
        // changes only on a successful callback.
        private set
        {
            if (value == favrioutSate)
            {
                return;
            }
            ZFTools.SetFavrioutState(int.Parse(DCPType.productID), value, delegate (bool n) {
                if (n)
                {
                   if(ChangeFavrioutSprite!=null)
                    {
                        ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
                    }
                }
                else {
                    return;
                }
            }, 1);
            favrioutSate = value;
        }
    }
    public Image ChangeFavrioutSprite 
    {

        get {
            if (favroiteBtn == null)
            {
                return null;
            }
            if (favSprtie == null)
            {
                favSprtie = favroiteBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });

        // The fields are crossed: the length field feeds height, the width field feeds length, and
        // the thickness feeds width. With realSize "1200_30_2400" loaded by Initialized, confirm
        // sends height 2400, length 1200 and width 30. Thickness has no range check, and an
        // unparsable value just returns.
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
            double thick;
            if (!double.TryParse(thickInput.text, out thick))
            {
                return;
            }
            ChangeType chDto = new ChangeType();
            chDto.paramsAry.height = double.Parse(lengthInput.text);
            chDto.paramsAry.length = double.Parse(widthInput.text);
            chDto.paramsAry.width = thick;
            // The margin is the local value times ten: marginFloor 20 becomes 30 after two up
            // presses and is sent as 300.
            chDto.paramsAry.margin = marginFloor * 10;
            // The mirror value comes from EnumIndex, so presses of the mirror button are part of
            // this command.
            chDto.paramsAry.MirrorValue = ((MirrorEnum)(EnumIndex % 4)).ToString().Substring(1);
            CombineMethod("sure", chDto);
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
        delBtn.onClick.AddListener(() =>
        {
            CombineMethod("delete", new ChangeType());
            Close();
        });
        mirrorBtn.onClick.AddListener(() =>
        {
            EnumIndex++;
            int index = EnumIndex % 4;
            string enumName = ((MirrorEnum)index).ToString();
            string enumV = enumName.Substring(1, enumName.Length - 1);
            Mirror(enumV);
        });
        editMatBtn.onClick.AddListener(() =>
        {
            CUserInterface.userInterface.fnEditMiniModelMaterial();
            UIBaseManger.CloseOpenPane();
            Close();
        });
        favroiteBtn.onClick.AddListener(()=> 
        {
            FavrioutState = !FavrioutState;
        });
        if (assortPanelCtl != null )
        {
            assortPanelCtl.Init();
        }
    }
    /// <summary>
    /// Only up and down change marginFloor, by 5 each, before the nudge is sent; left and right
    /// leave it as it is. The new margin is sent only when confirm is pressed.
    /// </summary>
    void FineTurning(string dir)
    {
        ChangeType chDto = new ChangeType();
        chDto.paramsAry.changeType = dir;
        if (dir == "down")
        {
            marginFloor -= 5;
        }
        else if (dir == "up")
        {
            marginFloor += 5;
        }

        CombineMethod("finetuning", chDto);
    }

    void Mirror(string value)
    {
        ChangeType ctype = new ChangeType();
        ctype.paramsAry.MirrorValue = value;
        CombineMethod("mirror", ctype);
    }
    /// <summary>
    /// Only "sure" uses the "_3DProductSucai" suffix; every other action gets "_3DWallShi", for
    /// example "delete_3DWallShi".
    /// </summary>
    void CombineMethod(string method, ChangeType ctype)
    {
        if (method.Equals("sure"))
        {
            ctype.methodType = method + "_3DProductSucai";
        }
        else
        {
            ctype.methodType = string.Format("{0}{1}", method, exterion);
        }
        string key = LitJson.JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyProduce3D(key);
    }
    public override void Open(string str)
    {
        base.Open(str);
        Initialized();
        // Code 0 sets true, 2 returns with no change, and any other code sets false. The field is
        // written without sending a request.
        returnDetial = ZFTools.GetProductFavrioutState(DCPType.productID,delegate (int n) 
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
            if (ChangeFavrioutSprite!=null)
            {
                ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
            }
            favrioutSate = value;
        });
        marginFloor = DCPType.marginFloor;
        editMatBtn.gameObject.SetActive(DCPType.isMiniVersion);
        assortPanelCtl.ProductID = int.Parse(DCPType.productID);
        MoveTog.isOn = true;
    }
    void Initialized()
    {
        IsPopup = true;
        UIBaseManger.AddPop(this);
        text.text = DCPType.productID;
        // realSize needs at least three '_'-separated parts, taken in order as the width,
        // thickness and length field text; fewer parts make the indexing throw.
        string[] sizeAry = DCPType.realSize.Split('_');
        widthInput.text = sizeAry[0];
        thickInput.text = sizeAry[1];
        lengthInput.text = sizeAry[2];
        // FlipStatus must name a MirrorEnum member once "a" is prepended, or Enum.Parse throws.
        EnumIndex = (int)Enum.Parse(typeof(MirrorEnum), "a" + DCPType.FlipStatus);
    }
    /// <summary>
    /// Re-parses JsonValue on each read, so every access gives a new RoomProductDto.
    /// </summary>
    RoomProductDto DCPType
    {
        get
        {
            return LitJson.JsonMapper.ToObject<RoomProductDto>(JsonValue);
        }
    }
    public override void Close()
    { 
        assortPanelCtl.Close();
        base.Close();
    }
}
