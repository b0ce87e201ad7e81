/*
 * Edits the product described by the JSON in JsonValue, read through DCPType. Each control fills
 * in a ChangeType. CombineMethod then sets methodType to the operation name plus a 3D or 2D suffix
 * chosen by Is3D, serializes the object and passes it to the host's 3D or 2D modify call. Open
 * shows the panel as a popup, loads the product's flip state, name and around radian, and fetches
 * its favourite state. The slider sends the radian on every change.
 */
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PutChairGroupPanel : UIBase {
    public Button closeBtn;
    public Text titleText;
    public Toggle rotationTog;
    public Slider arroundSlider;
    public Button copyBtn;
    public Button favroiteBtn;
    public Button delBtn;
    public Button mirrorBtn;
    public Button upBtn;
    public Button downBtn;
    public Button leftBtn;
    public Button rightBtn;

    public GameObject rotatePanel;
    public GameObject finePanel;

    public int EnumIndex { get; private set; }

    /// <summary>
    /// Suffixes appended to the operation name; "copy" in 3D becomes "copy_3DProduct".
    /// </summary>
    private const string exterion = "_3DProduct";
    private const string exterion2d = "_2DProduct";

    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;
    public bool Is3D { get; set; }

    UnityEngine.UI.Image favSprtie;

    /// <summary>
    /// Finds the favourite button's "Image" child on first use and caches it; returns null when no
    /// button is assigned.
    /// </summary>
    public UnityEngine.UI.Image ChangeFavrioutSprite {
        get {
            if (favroiteBtn == null)
                return null;
            if (favSprtie == null) {
                favSprtie = favroiteBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }

    bool favrioutSate;
    public bool FavrioutState {
        get {
            return favrioutSate;
        }
        // A same-value set does nothing. Otherwise the new state is sent for the current product,
        // and the sprite changes only if the call succeeds, although the field is updated at once.
        private set {
            if (value == favrioutSate) {
                return;
            }
            ZFTools.SetFavrioutState(int.Parse(DCPType.RoomProduct.productID), value, (bool issuccess) => {
                if (issuccess) {
                    if (ChangeFavrioutSprite != null) { ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite; }
                }
            }, 1);
            favrioutSate = value;
        }
    }
    public override void Init() {
        closeBtn.onClick.AddListener(() => {
            Close();
        });
        upBtn.onClick.AddListener(() => {
            FineTurning("up");
        });
        downBtn.onClick.AddListener(() => {
            FineTurning("down");
        });
        leftBtn.onClick.AddListener(() => {
            FineTurning("left");
        });
        rightBtn.onClick.AddListener(() => {
            FineTurning("right");
        });
        arroundSlider.onValueChanged.AddListener((float value) => {
            // Sends the slider's current value as a string; Unity also raises this when
            // Initialized assigns a different value.
            double aroundRadian = arroundSlider.value;
            CUserInterface.userInterface.fnChangeAroundRadian(aroundRadian.ToString());
        });
        delBtn.onClick.AddListener(() => {
            // The delete request is sent before the panel closes.
            CombineMethod("delete", new ChangeType());
            Close();
        });
        copyBtn.onClick.AddListener(() => {
            CombineMethod("copy", new ChangeType());
        });
        mirrorBtn.onClick.AddListener(() => {
            // Each click steps EnumIndex and cycles through four flip positions with modulo 4. The
            // MirrorEnum member names carry a one-character prefix, matching "a" + FlipStatus in
            // Initialized, and Substring strips it before sending.
            EnumIndex++;
            int index = EnumIndex % 4;
            string en = ((MirrorEnum)index).ToString();
            string value = en.Substring(1, en.Length - 1);
            Mirror(value);
        });
        rotationTog.onValueChanged.AddListener((n) => {
            // Only switching the toggle on acts: it asks the host for the current around data and
            // shows the rotate panel instead of the fine-tuning panel.
            if (n) {
                CUserInterface.userInterface.fnGetCurrentAroundData(string.Empty);
                rotatePanel.SetActive(true);
                finePanel.SetActive(false);
                rotationTog.isOn = true;
            }
        });
        rotatePanel.SetActive(true);
        finePanel.SetActive(false);
    }
    void FineTurning(string dir) {
        ChangeType type = new ChangeType();
        type.paramsAry.changeType = dir;
        CombineMethod("finetuning", type);
    }
    void Mirror(string value) {
        ChangeType type = new ChangeType();
        type.paramsAry.MirrorValue = value;
        CombineMethod("mirror", type);
    }
    public override void Open(string str) {
        base.Open(str);
        Initialized();
        ZFTools.GetProductFavrioutState(DCPType.RoomProduct.productID, (int getState) => {
            bool isFavrioutState = false;
            // State 0 means favourite and 1 means not favourite; 2 returns early and leaves the
            // sprite and field untouched.
            switch (getState) {
                case 0:
                    isFavrioutState = true;
                    break;
                case 1:
                    isFavrioutState = false;
                    break;
                case 2:
                    return;
            }
            if (ChangeFavrioutSprite != null) { ChangeFavrioutSprite.sprite = isFavrioutState ? favrioutSprite : unFavrioutSprite; }
            // The field is set directly, so the private setter does not send the state back to the
            // server.
            favrioutSate = isFavrioutState;
        });
        // Invoking the listener directly runs the rotate-panel setup even if the toggle is already
        // on.
        rotationTog.onValueChanged.Invoke(true);
    }
    void Initialized() {
        IsPopup = true;
        UIBaseManger.AddPop(this);
        // EnumIndex starts from the member named "a" followed by the product's flip status;
        // Enum.Parse throws if no such member exists.
        EnumIndex = (int)Enum.Parse(typeof(MirrorEnum), "a" + DCPType.RoomProduct.FlipStatus);
        Products tempProducts = CSencesController.Instance.fnGetProducts(DCPType.RoomProduct.productID);
        titleText.text = tempProducts.Name;
        arroundSlider.value = (float)DCPType.AroundRadian;
    }
    void CombineMethod(string method, ChangeType ctype) {
        ctype.methodType = string.Format("{0}{1}", method, (Is3D) ? exterion : exterion2d);
        string json = JsonMapper.ToJson(ctype);
        if (Is3D) {
            CUserInterface.userInterface.fnModifyProduce3D(json);
        } else {
            CUserInterface.userInterface.fnModifyProduce2D(json);
        }
    }
    /// <summary>
    /// Parses JsonValue again on every read, so Initialized parses it several times.
    /// </summary>
    private DoubleClickProduct DCPType {
        get {
            return JsonMapper.ToObject<DoubleClickProduct>(JsonValue);
        }
    }
}
