/*
 * Edits a placed 3D door or window described by the JSON in JsonValue. CType deserializes that
 * JSON anew on each access, and Initialized copies its sizes into the inputs. The buttons build a
 * ChangeType, which CombineMethod tags with a method name and sends as JSON to
 * fnUserModifyWinAndDoor3D. The favourite state is read on Open and toggled through ZFTools, using
 * the product ID from the same JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

public class Click3DHolePanel : UIBase
{
    public Button closeBtn;
    public Button sureBtn;
    public InputField widthInput;
    public InputField heightIput;
    public InputField thickInput;
    public Button favrioutBtn;
    public Button DeleteBtn;
    public Button editMatBtn;
    public Button mirrorBtn;
    public Text text;
    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;
    /// <summary>
    /// Counts mirror clicks; only its value modulo 4 is used.
    /// </summary>
    public int EnumIndex { get; private set;}
    private const string exterion = "_3DDoorAndWindow";
    private Image favSprtie = null;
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
    private bool favrioutSate;
    public bool FavrioutState
    {
        get
        {
            return favrioutSate;
        }
        // Unchanged values are ignored. The field changes at once, while the sprite waits for a
        // successful reply, and the product ID must parse as an int.
        private set
        {
            if (value == favrioutSate)
            {
                return;
            }
            ZFTools.SetFavrioutState(int.Parse(CType.paramsAry.productID), value, (bool n) =>
            {
                if (n)
                {
                    if (ChangeFavrioutSprite != null)
                    {
                        ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
                    }
                }
            });
            favrioutSate = value;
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
            // Height, width and thickness are checked against their bounds before they are parsed,
            // and a failure keeps the panel open.
            if (!ZFTools.JudgeInput(heightIput, 10, 1000000000))
                return;
            if (!ZFTools.JudgeInput(widthInput, 10, 9999999))
                return;
            if (!ZFTools.JudgeInput(thickInput, 20, 20000))
                return;
            // CType returns a fresh object, so these edits change only the copy that is sent, not
            // JsonValue. The thickness input is stored in length.
            ChangeType type = CType;
            type.paramsAry.height = double.Parse(heightIput.text);
            type.paramsAry.width = double.Parse(widthInput.text);
            type.paramsAry.length = double.Parse(thickInput.text);
            CombineMethod("sure", type);
            Close();
        });
        favrioutBtn.onClick.AddListener(() =>
        {
            FavrioutState = !FavrioutState;
        });
        DeleteBtn.onClick.AddListener(() =>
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
        mirrorBtn.onClick.AddListener(() =>
        {
            EnumIndex++;
            // Cycles through four MirrorEnum values and sends the enum name without its first
            // character; the second click, for example, uses value 2.
            int values = EnumIndex % 4;
            string values1 = ((MirrorEnum)values).ToString();
            string value2 = values1.Substring(1, values1.Length - 1);
            Mirror(value2);
        });
    }
    /// <summary>
    /// 镜像
    /// </summary>
    /// <param name="value"></param>
    private void Mirror(string value)
    {
        // Sends a new ChangeType that carries only the mirror value, none of the parameters from
        // JsonValue.
        ChangeType type = new ChangeType();
        type.paramsAry.MirrorValue = value;
        CombineMethod("mirror", type);
    }
    public override void Open(string str)
    {
        base.Open(str);
        Initialized();
        // Result codes: 0 means favourite, 1 means not favourite, 2 leaves the state unchanged,
        // and any other code counts as not favourite. The field is set directly, so no request
        // goes out.
        ZFTools.GetProductFavrioutState(CType.paramsAry.productID, (int n) =>
            {
                bool FavrioutExiste = false;
                switch (n)
                {
                    case 0:
                        FavrioutExiste = true;
                        break;
                    case 1:
                        FavrioutExiste = false;
                        break;
                    case 2:
                        return;
                    default:
                        break;
                }
                if (ChangeFavrioutSprite != null)
                {
                    ChangeFavrioutSprite.sprite = FavrioutExiste ? favrioutSprite : unFavrioutSprite;
                }
                favrioutSate = FavrioutExiste;
            });
        // Material editing is offered only for mini-version models.
        editMatBtn.gameObject.SetActive(CType.paramsAry.isMiniVersion);
    }

    private void Initialized()
    {
        IsPopup = true;
        UIBaseManger.AddPop(this);
        text.text = CType.paramsAry.productID;
        // "F0" rounds to whole numbers, so 2100.6 shows as "2101".
        heightIput.text = CType.paramsAry.height.ToString("F0");
        widthInput.text = CType.paramsAry.width.ToString("F0");
        thickInput.text = CType.paramsAry.length.ToString("F0");
    }
    private void CombineMethod(string method, ChangeType ctype)
    {
        // The method name gets the suffix, so "sure" becomes "sure_3DDoorAndWindow".
        ctype.methodType = string.Format("{0}{1}", method, exterion);
        string json = JsonMapper.ToJson(ctype);
        CSencesController.Instance.fnUserModifyWinAndDoor3D(json);
    }
    ChangeType CType
    {
        get
        {
            return JsonMapper.ToObject<ChangeType>(JsonValue);
        }
    }
}
