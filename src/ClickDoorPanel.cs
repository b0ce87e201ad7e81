/*
 * Drives a popup for editing a 2D door or window. Open fills the width, height, distance and
 * thickness fields from the panel's JSON and asks ZFTools for the product's favorite state. The
 * buttons each re-read that JSON into a ChangeType, edit it, and hand it to CombineMethod, which
 * sends it to the host through CUserInterface. The thickness shown at Open is kept in ThickValue
 * so that confirming can ask before a changed thickness is applied. EnumIndex holds the mirror
 * position that successive mirror clicks advance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ClickDoorPanel : UIBase {
    public Button closeBtn;
    public Button sureBtn;
    public Text titleText;
    public Button favroiteBtn;
    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;
    public InputField widthInput;
    public InputField heightIput;
    public InputField disLandInput;
    public InputField thickInput;
    public Button delBtn;
    /// <summary>
    /// Current mirror position. Open loads it from the product's MirrorValue, and each mirror click
    /// adds one, so it only ever grows and is wrapped with % 4 when used.
    /// </summary>
    public int EnumIndex {
        get;
        private set;
    }

    /// <summary>
    /// Suffix appended to every method name sent to the host, for example "sure" becomes
    /// "sure_2DDoorAndWindow".
    /// </summary>
    private const string exterion = "_2DDoorAndWindow";

   public Button mirrorBtn;
    /// <summary>
    /// Thickness text captured at the end of Open and compared with thickInput on confirm to detect
    /// a user edit.
    /// </summary>
    string ThickValue;


    /// <summary>
    /// Parses JsonValue again on every access, so each read returns a new object. Edits made to one
    /// instance reach the host only if that same instance is passed to CombineMethod.
    /// </summary>
    private ChangeType CType
    {
        get
        {


            return JsonMapper.ToObject<ChangeType>(JsonValue);
        }
    }

    private bool favrioutSate;

    public bool FavrioutState
    {
        get { return favrioutSate; }

        // Returns early when the value is unchanged. The host request is made only when productID
        // parses as an int. The sprite changes only when the callback reports true, but the
        // backing field is updated straight away either way.
        private set
        {
            if (value == favrioutSate)
                return;
            var id = 0;
            if (!string.IsNullOrEmpty(CType.paramsAry.productID) && int.TryParse(CType.paramsAry.productID, out id))
            {
                ZFTools.SetFavrioutState(int.Parse(CType.paramsAry.productID),value, n => {
                    if (n)
                    {
                        if (ChangeFavrioutSprite != null)
                        {
                            ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
                        }
                    }
                    else
                        return;
                }, 1);
            }
            favrioutSate = value;
        }
    }
    private Image favSprtie;
    /// <summary>
    /// Looks up the child named "Image" under the favorite button on first use and caches it.
    /// Returns null when no favorite button is assigned.
    /// </summary>
    public Image ChangeFavrioutSprite
    {
        get
        {
            if (favroiteBtn == null)
                return null;
            if (favSprtie == null)
            {
                favSprtie = favroiteBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }

    /// <summary>
    /// Copies the new mirror value into a freshly parsed ChangeType and sends it as
    /// "mirror_2DDoorAndWindow".
    /// </summary>
    void Mirror(string value)
    {
        var type = CType;
        type.paramsAry.MirrorValue = value;
        CombineMethod("mirror",type);
    }

    public override void Init()
    {
        this.IsPopup = true;
        closeBtn.onClick.AddListener(() => {
            titleText.text = null;
            Close();
        });

        sureBtn.onClick.AddListener(() => {
            var ct = CType;
          
            var dis = (ct.paramsAry.RoomHeight) - (ct.paramsAry.height);
            if (dis <= 0)
            {
                dis = 0;
            }

            // TempValue[0] and [1] are parsed here and used as the upper figures for the height
            // and width checks below. float.Parse throws if the host string has fewer parts or
            // non-numeric text.
            var width = float.Parse(TempValue[0]);
            var height = float.Parse(TempValue[1]);

            if (!ZFTools.JudgeInput(heightIput, 10, height) || !ZFTools.JudgeInput(widthInput, 10, width)
                || !ZFTools.JudgeInput(disLandInput, 0, 9999999) || !ZFTools.JudgeInput(thickInput,20,2000)
                )
            {
                return;
            }
            // A confirmation dialog showing Tip appears only when TempValue[2] is not "3" and the
            // thickness text differs from the value captured at Open. The edit is applied only if
            // the user accepts.
            if (!TempValue[2].Equals("3")) {
                if (!ThickValue.Equals(thickInput.text))
                {
                    GlobalAlterPanel.Instance.Open(Tip,"取消","确定",string.Empty,n => {
                        if (n)
                        {
                            SureAgain(ct);
                        }
                    });
                }
                else
                {
                    SureAgain(ct);
                }
            }
            else
            {
                SureAgain(ct);
            }
           
         
        });

        delBtn.onClick.AddListener(() => {
            CombineMethod("delete",CType );
            Close();
        });

        // Advances the mirror position and wraps it into 0–3. The enum name has its first
        // character removed before sending, matching the "a" prefix that Open adds when parsing
        // MirrorValue back.
        mirrorBtn.onClick.AddListener(() => {
            EnumIndex += 1;
            var index = EnumIndex % 4;
            var enumValue = ((MirrorEnum)index).ToString();
            var value = enumValue.Substring(1, enumValue.Length - 1);
            Mirror(value);
        });

        favroiteBtn.onClick.AddListener(() => {
            FavrioutState = !FavrioutState;
        });
    }

    /// <summary>
    /// Overwrites the parsed values with the four input fields. thickInput goes into length and
    /// disLandInput into margin. It then sends "sure" and closes the panel.
    /// </summary>
    void SureAgain(ChangeType ct)
    {
        ct.paramsAry.height = double.Parse(heightIput.text);
        ct.paramsAry.width = double.Parse(widthInput.text);
        ct.paramsAry.length = double.Parse(thickInput.text);
        ct.paramsAry.margin = double.Parse(disLandInput.text);

        CombineMethod("sure", ct);
        Close();
    }


    /// <summary>
    /// 获取墙的长度和房间高度
    /// </summary>
    public string[] TempValue
    {
        get
        {
            // The host returns a single '_'-separated string. Index 0 and 1 are parsed as numbers,
            // and index 2 is compared against "1" and "3" as a kind code.
            var tempValue = CUserInterface.userInterface.fnGetWallLengthAndRoomHeight("1").Split('_');

            return tempValue;
        }
    }

    public override void Open(string str)
    {

        base.Open(str);
        // Callback code 0 marks the product as a favorite and 1 marks it as not. Code 2 leaves the
        // current state and sprite untouched. Any other code falls through with value false. The
        // backing field is set directly, so no request is sent back.
        returnDetial = ZFTools.GetProductFavrioutState(CType.paramsAry.productID, n => {
            var value = false;
            switch(n)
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

        titleText.text = CType.paramsAry.productID;
        UIBaseManger.AddPop(this);
        EnumIndex = (int)Enum.Parse(typeof(MirrorEnum), "a" + CType.paramsAry.MirrorValue);
        // F0 rounds the stored doubles to whole numbers for display, for example 1200.6 shows as
        // "1201".
        widthInput.text = CType.paramsAry.width.ToString("F0");
        heightIput.text = CType.paramsAry.height.ToString("F0");
        disLandInput.text = CType.paramsAry.margin.ToString("F0");
        thickInput.text = CType.paramsAry.length.ToString("F0");
        ThickValue = thickInput.text;
    }

    void CombineMethod(string method, ChangeType ctype)
    {
       
        
        ctype.methodType = string.Format("{0}{1}", method, exterion);

        var json = JsonMapper.ToJson(ctype);

        CUserInterface.userInterface.fnModifyProduce2D(json);
    }

    private string Tip
    {
        get
        {
            // Picks between two tip texts by whether TempValue[2] is "1".
            return TempValue[2].Equals("1") ? "厚度指门和把手的整体厚度" : "若您选择的窗户有把手，厚度指窗户和把手的整体厚度";
        }
    }
    /// <summary>
    /// Holds the Coroutine returned by the favorite-state lookup started in Open.
    /// </summary>
    private Coroutine returnDetial;
}
