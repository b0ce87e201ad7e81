/*
 * Popup for a clicked line element. It reads "id_height" from the panel's JSON value, shows the ID
 * and height, and sends either "Delete" or the new height text to CUserInterface. Favourite state
 * is loaded on Open and toggled through the same service as the furniture panel, keyed by the
 * parsed ID.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 线的界面
/// </summary>
public class HouseClickTiJiaoXian3DPanel : UIBase {

    public Button closeBtn;//关闭窗口
    public Text text;
    public Button sureBtn;
    public InputField heightInput;
    public Button delBtn;//删除
    public Button favroiteBtn;//收藏
    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;

    /// <summary>
    /// Parsed from the first part of the JSON value in Initialized, and used as the favourite key.
    /// </summary>
    private int id;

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
        // The cached flag flips at once; the icon only changes when the service reports success.
        private set {
            if (value == favrioutSate)
                return;
            ZFTools.SetFavrioutState(id, value, (bool n) => {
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
            CombineMethod("Delete");
            Close();
        });//删除
        sureBtn.onClick.AddListener(() => {
            // Height must be 0 to 9999999. The raw text itself is what gets sent as the command.
            if (!ZFTools.JudgeInput(heightInput, 0, 9999999.0)) return;
            CombineMethod(heightInput.text);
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
        // Code 0 marks the element as favourite, and 1 or any other code marks it as not
        // favourite. Code 2 leaves the state and the icon unchanged.
        ZFTools.GetProductFavrioutState(id.ToString(), (int n) => {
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
        // Expects at least two underscore-separated parts with a numeric first part; otherwise the
        // index or int.Parse throws.
        string[] strStr = JsonValue.Split('_');
        text.text = strStr[0];
        id = int.Parse(strStr[0]);
        heightInput.text = strStr[1];
    }

    private void CombineMethod(string method) {
        CUserInterface.userInterface.fnChangeTiJiaoXianAndDingXian(method);
    }

}
