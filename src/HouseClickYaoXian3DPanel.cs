/*
 * Popup for a clicked waistline. The panel's JSON value is read as a ChangeType, whose width,
 * floor distance and whole-room flag fill the inputs. Confirm writes the edited values into a
 * freshly parsed ChangeType and sends it as "modifyYaoXian"; delete sends "deleteYaoXian". Both go
 * through the 3D modify call. Favourite state works as in the other click panels, keyed by the
 * product ID in the JSON.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 腰线界面
/// </summary>
public class HouseClickYaoXian3DPanel : UIBase {

    public Button closeBtn;//关闭窗口
    public Text text;
    public Button sureBtn;
    public InputField widthInput;
    public InputField disLandInput;
    public Toggle toggle;
    private int isFull;
    public Button delBtn;
    public Button favroiteBtn;
    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;
    private Image favSprtie;
    private bool favrioutSate;
    public Image ChangeFavrioutSprite {
        get {
            if (favroiteBtn == null) return null;
            if (favSprtie == null) {
                favSprtie = favroiteBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }

    /// <summary>
    /// 收藏状态
    /// </summary>
    public bool FavrioutState {
        get { return favrioutSate; }
        private set {
            if (value == favrioutSate)
                return;
            // The product ID must be numeric for int.Parse.
            ZFTools.SetFavrioutState(int.Parse(CType.paramsAry.productID), value, (bool n) => {
                if (n) {
                    if (ChangeFavrioutSprite != null)
                        ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
                }
            }, 1);

            favrioutSate = value;
        }
    }
    public override void Init() {
        closeBtn.onClick.AddListener(() => { this.Close(); });
        delBtn.onClick.AddListener(() => {
            CombineMethod("deleteYaoXian", CType);
            Close();
        });//删除
        sureBtn.onClick.AddListener(() => {
            // Width must be 20 to 100. Floor distance must be 0 up to the room height carried in
            // the same JSON.
            if (!ZFTools.JudgeInput(widthInput, 20, 100) || !ZFTools.JudgeInput(disLandInput, 0, CType.paramsAry.RoomHeight)) return;
            // CType returns a new parsed object, so the edits are made on this local copy and only
            // take effect by being sent.
            ChangeType type = CType;
            type.paramsAry.width = double.Parse(widthInput.text);
            type.paramsAry.margin = double.Parse(disLandInput.text);
            // The whole-room toggle is sent as 1 or 0, and Initialized reads it back with the same
            // encoding.
            type.paramsAry.isUseAllRoom = toggle.isOn ? 1 : 0;
            CombineMethod("modifyYaoXian", type);
            Close();
        });
        favroiteBtn.onClick.AddListener(() => {
            FavrioutState = !FavrioutState;
        });
    }
    /// <summary>
    /// 显示数据(id_height)
    /// </summary>
    /// <param name="str"></param>
    public override void Open(string str) {
        base.Open(str);
        Initialized();
        // Code 0 marks the waistline as favourite, and 1 or any other code marks it as not
        // favourite. Code 2 leaves the state and the icon unchanged.
        ZFTools.GetProductFavrioutState(CType.paramsAry.productID, (int n) => {
            bool state = false;
            switch (n) {
                case 0: state = true; break;
                case 1: state = false; break;
                case 2: return;
                default: break;
            }
            if (ChangeFavrioutSprite != null)
                ChangeFavrioutSprite.sprite = state ? favrioutSprite : unFavrioutSprite;
            favrioutSate = state;
        });
    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void Initialized() {
        this.IsPopup = true;
        UIBaseManger.AddPop(this);
        text.text = CType.paramsAry.productID;
        widthInput.text = CType.paramsAry.width.ToString("F0");
        disLandInput.text = CType.paramsAry.margin.ToString("F0");
        toggle.isOn = CType.paramsAry.isUseAllRoom == 1;
    }

    private void CombineMethod(string method, ChangeType ctype) {
        // Unlike the 2D furniture panel, the method name is sent without a suffix.
        ctype.methodType = method;
        string ctypeStr = LitJson.JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyProduce3D(ctypeStr);
    }
    ChangeType CType {
        // Parses JsonValue on every read, so each access yields a new object.
        get { return LitJson.JsonMapper.ToObject<ChangeType>(JsonValue); }
    }

}
