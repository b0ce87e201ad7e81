/*
 * Right-side panel for a clicked 3D door or window. Initialized fills the inputs from CType, which
 * is deserialized from JsonValue on each read. It also records the starting thickness text and
 * derives the mirror index from MirrorValue, while Open asks for the product's favourite state.
 * Confirm checks four inputs against limits read from the host and may ask about a thickness
 * change before SureAgain sends "sure". Each command gets the suffix "_3DDoorAndWindow" and goes
 * to fnModifyDoorAndWindow3D.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 3d 点击门窗右侧面板
/// </summary>
public class ClickWinsowAndDoorMessag3DPanel : UIBase
{
    public Button closeBtn;
    public Button sureBtn;
    public Text IDText;
    public InputField widthInput;
    public InputField heightIput;
    public InputField disLandInput;
    public InputField thickInput;
    public Button delBtn;
    public Button mirrorBtn;
    public Button editMatBtn;
    public Button favroiteBtn;
    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;

    /// <summary>
    /// Position in the mirror cycle; only its value modulo 4 is used when mirroring.
    /// </summary>
    public int EnumIndex { get; private set; }
    const string exterion = "_3DDoorAndWindow";
    /// <summary>
    /// Thickness text as shown when the panel opened, compared against the input on confirm.
    /// </summary>
    private string ThickValue;

    /// <summary>
    /// Cached favourite flag; Open writes it directly so loading the server's state does not
    /// trigger the property setter's request.
    /// </summary>
    private bool favrioutSate = false;
    public bool FavrioutState
    {
        get
        {
            return favrioutSate;
        }
        private set
        {
            // Repeated values are ignored. Otherwise the request uses productID, which must parse
            // as an int, and the icon changes only if the callback reports success. The flag
            // itself is updated at once, whatever the outcome.
            if (value == favrioutSate)
            {
                return;
            }

            //更新收藏状态
            ZFTools.SetFavrioutState(int.Parse(CType.paramsAry.productID), value, (n) =>
            {
                if (n)
                {
                    //显示
                    if (ChangeFavrioutSprite != null)
                    {
                        ChangeFavrioutSprite.sprite = value == true ? favrioutSprite : unFavrioutSprite;
                    }

                }
            }, 1);

            
            favrioutSate = value;

        }

    }
    Image favSprtie;
    /// <summary>
    /// Lazily finds the child named "Image" under the favourite button and caches it; it returns
    /// null when there is no favourite button.
    /// </summary>
    public Image ChangeFavrioutSprite
    {
        get
        {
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
        sureBtn.onClick.AddListener(() =>
        {

            // Snapshot taken before validation; SureAgain overwrites its four dimensions from the
            // inputs, so only its other fields come from here.
            ChangeType data = CType;
            // TempValue queries the host on every access, so these two lines make separate calls;
            // index 1 bounds the height and index 0 the width.
            float minHeight = float.Parse(TempValue[1]);
            float minWidth = float.Parse(TempValue[0]);
            //1.规则判断

            if (!ZFTools.JudgeInput(heightIput, 10, minHeight))
            {
                return;
            }
            if (!ZFTools.JudgeInput(widthInput, 10, minWidth))
            {
                return;
            }
            // The distance-from-floor input is bounded by the room height carried in this panel's
            // own data.
            if (!ZFTools.JudgeInput(disLandInput, 0, CType.paramsAry.RoomHeight))
            {
                return;
            }
            if (!ZFTools.JudgeInput(thickInput, 20,2000))
            {
                return;
            }

            // Type code "3" skips the prompt. Otherwise a prompt appears only when the thickness
            // text changed since opening, e.g. opened at 240 and edited to 260, and only the
            // confirming answer sends.
            if (TempValue[2].Equals("3"))
            {
                SureAgain(data);

            }
            else
            {
                if (!ThickValue.Equals(thickInput.text))
                {
                    GlobalAlterPanel.Instance.Open(Tip, "取消", "确定", string.Empty, (n) =>
                    {

                        if (n)
                        {

                         
                            SureAgain(data);
                        }
                    });
                }
                else
                {
                    SureAgain(data);
                }
               
            }

           


           
        });
        delBtn.onClick.AddListener(() =>
        {
            CombineMethod("delete", CType);
            Close();
        });

        mirrorBtn.onClick.AddListener(() =>
        {

            // Increment then wrap, so the index cycles through four MirrorEnum values, e.g. 3
            // becomes 4, which maps to 0.
            EnumIndex += 1;
            int tempIndex = EnumIndex % 4;
            string str = ((MirrorEnum)tempIndex).ToString();
            // Drops the first character of the enum name, reversing the "a" prefix that
            // Initialized adds when parsing.
            string temp = str.Substring(1, str.Length - 1);

            Mirror(temp);
        });
        editMatBtn.onClick.AddListener(()=>
        {
            // Hands off to material editing, then closes other open panes and this panel.
            CUserInterface.userInterface.fnEditMiniModelMaterial();
            UIBaseManger.CloseOpenPane();
            Close();
        });

        favroiteBtn.onClick.AddListener(() =>
        {
            // Toggling through the property, not the field, is what sends the request and updates
            // the icon.
            FavrioutState = !FavrioutState;
        });

    }
    /// <summary>
    /// 确定二次包装
    /// </summary>
    /// <param name="data"></param>
    private void SureAgain(ChangeType data)
    {
        data.paramsAry.height = double.Parse(heightIput.text);
        data.paramsAry.width = double.Parse(widthInput.text);
        // The thickness input is stored in length, matching Initialized, which fills the thickness
        // field from length.
        data.paramsAry.length = double.Parse(thickInput.text);
        data.paramsAry.margin = double.Parse(disLandInput.text);
        CombineMethod("sure", data);
        Close();


    }
    private Coroutine returnDetial;
    public override void Open(string str)
    {
        base.Open(str);
        Initialized();

        returnDetial = ZFTools.GetProductFavrioutState(CType.paramsAry.productID, (snum) =>
        {
            bool isFaverout = false;

            // 0 means favourite and 1 means not. 2 returns without touching the icon or flag, and
            // any other value is treated as not favourite.
            switch (snum)
            {
                case 0:
                    isFaverout = true;
                    break;
                case 1:
                    isFaverout = false;
                    break;
                case 2:
                    return;

            }

            if (ChangeFavrioutSprite != null)
            {
                ChangeFavrioutSprite.sprite = isFaverout == true ? favrioutSprite : unFavrioutSprite;
            }

            favrioutSate = isFaverout;

        });
        // The material edit button is shown only when isMiniVersion is true.
        editMatBtn.gameObject.SetActive(CType.paramsAry.isMiniVersion);

    }

    private void Initialized()
    {
        IsPopup = true;
        UIBaseManger.AddPop(this);
        IDText.text = CType.paramsAry.productID;
        heightIput.text = CType.paramsAry.height.ToString("F0");
        widthInput.text = CType.paramsAry.width.ToString("F0");
        disLandInput.text = CType.paramsAry.margin.ToString("F0");
        thickInput.text = CType.paramsAry.length.ToString("F0");
        ThickValue = thickInput.text;
        // Enum.Parse throws if "a" plus MirrorValue is not a MirrorEnum name.
        EnumIndex = (int)System.Enum.Parse(typeof(MirrorEnum), "a" + CType.paramsAry.MirrorValue);
    }
    #region 事件

    private void Mirror(string value)
    {
        // The mirror message is a new ChangeType carrying only MirrorValue, not the current item's
        // other data.
        ChangeType ct = new ChangeType();
        ct.paramsAry.MirrorValue = value;
        CombineMethod("mirror", ct);

    }
    private void CombineMethod(string method, ChangeType ctype)
    {
        // For example "delete" becomes "delete_3DDoorAndWindow".
        ctype.methodType = string.Format("{0}{1}", method, exterion);
        string MessageValue = JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyDoorAndWindow3D(MessageValue);
    }
    #endregion
    #region 额外属性

    private ChangeType CType
    {
        get
        {
            return JsonMapper.ToObject<ChangeType>(JsonValue);
        }

    }
    //获得房高和墙长
    public string[] TempValue
    {
        get
        {
            // Splits the host's reply on '_'; callers read parts 0, 1 and 2, so a reply with fewer
            // parts throws.
            return CUserInterface.userInterface.fnGetWallLengthAndRoomHeight("1").Split('_');

        }
    }

    private string  Tip
    {
        get
        {
            // Type code "1" picks the door wording; any other code picks the window wording.
            return TempValue[2].Equals("1") ? "厚度指门和把手的整体厚度" : "若您选择的窗户有把手，厚度指窗户和把手的整体厚度";
        }
    }
  
    #endregion
}
