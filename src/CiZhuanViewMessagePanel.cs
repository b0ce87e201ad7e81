/*
 * Edits a placed tile product. Initialized reads the size and product ID from JsonValue, and the
 * buttons send underscore-separated commands to CUserInterface.CiZhuanGuiGe whose first field is 0
 * for a move, 1 for a resize and 2 for a rotation. The text field holds the product ID, and the
 * favourite button reads and writes that product's favourite state through ZFTools. Open fills the
 * panel, asks for the favourite state and forces the rotation panel to show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;

public class CiZhuanViewMessagePanel : UIBase
{
    public Button closeBtn;
    public Text text;
    public Button sureBtn;
    public DragRotationProduct dragRotation;
    public Toggle rotationTog;
    public Button upBtn;
    public Button downBtn;
    public Button leftBtn;
    public Button rightBtn;
    public Button minusNinetyBtn;
    public Button zeroBtn;
    public Button hEightdegressBtn;
    public Button nineDegressBtn;
    public InputField lengthInput;
    public InputField widthInput;
    public GameObject TitleText;
    public GameObject rotationPanel;
    public GameObject funPanel;
    public Button favroiteBtn;
    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;
    private const string exterion = "_3DProduct";
    /// <summary>
    /// Local copy of the favourite state. Open writes it directly from the server answer, while the
    /// setter sends a change request.
    /// </summary>
    private bool favrioutSate=false;
    private Coroutine returnDetial;

    public bool FavrioutState
    {
        get
        {
            return favrioutSate;
        }
        // Unchanged values and panels without a product ID are ignored. The field changes at once,
        // but the sprite updates only when the request reports success; text.text must parse as an
        // int.
        private set
        {
            if (value == favrioutSate)
            {
                return;
            }
            if (string.IsNullOrEmpty(text.text))
            {
                return;
            }
            ZFTools.SetFavrioutState(int.Parse(text.text), value, (bool n) =>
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
    private Image favSprtie = null;
    /// <summary>
    /// Finds the "Image" child of the favourite button once and caches it; returns null when no
    /// button is assigned.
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
            text.text = string.Empty;
            Close();
        });
        sureBtn.onClick.AddListener(() =>
        {
            // Both inputs are checked with ZFTools.JudgeInput against their bounds before they are
            // parsed, and either failure keeps the panel open.
            if (!ZFTools.JudgeInput(lengthInput, 25, 10000000))
                return;
            if (!ZFTools.JudgeInput(widthInput, 25, 1000000))
                return;
            // Resize command: length 600 and width 300 become "1_600_300".
            string temp = string.Format("{0}_{1}_{2}", 1, double.Parse(lengthInput.text), double.Parse(widthInput.text));
            CiZhuanValueChange(temp);
            text.text = string.Empty;
            Close();
        });
        // Replaces the inspector reference with the first DragRotationProduct among the children,
        // so dragged angles go through RotationHandle.
        dragRotation = GetComponentInChildren<DragRotationProduct>();
        if (dragRotation != null)
        {
            dragRotation.RotationAngleHandle += RotationHandle;
        }
        upBtn.onClick.AddListener(() =>
        {
            // Move commands take the form "0_a_b": up and down change the second field by ±0.5,
            // and left and right change the third.
            string temp = string.Format("{0}_{1}_{2}", 0, 0.5f, 0);
            CiZhuanValueChange(temp);
        });
        downBtn.onClick.AddListener(() =>
        {
            string temp = string.Format("{0}_{1}_{2}", 0, -0.5f, 0);
            CiZhuanValueChange(temp);
        });
        leftBtn.onClick.AddListener(() =>
        {
            string temp = string.Format("{0}_{1}_{2}", 0, 0, 0.5f);
            CiZhuanValueChange(temp);
        });
        rightBtn.onClick.AddListener(() =>
        {
            string temp = string.Format("{0}_{1}_{2}", 0, 0, -0.5f);
            CiZhuanValueChange(temp);
        });
        minusNinetyBtn.onClick.AddListener(() =>
        {
            RotationHandle(-90);
        });
        zeroBtn.onClick.AddListener(() =>
        {
            RotationHandle(0);
        });
        hEightdegressBtn.onClick.AddListener(() =>
        {
            RotationHandle(180);
        });
        nineDegressBtn.onClick.AddListener(() =>
        {
            RotationHandle(90);
        });
        rotationTog.onValueChanged.AddListener((bool n) =>
        {
            if (n)
            {
                rotationPanel.SetActive(true);
                funPanel.SetActive(false);
                rotationTog.isOn = true;
            }
        });
        favroiteBtn.onClick.AddListener(() =>
        {
            FavrioutState = !FavrioutState;
        });
        rotationPanel.SetActive(true);
        funPanel.SetActive(false);
    }
    public override void Open(string str)
    {
        base.Open(str);
        Initialized();
        if (!string.IsNullOrEmpty(text.text))
        {
            favroiteBtn.gameObject.SetActive(true);
            // Result codes: 0 means favourite, 1 means not favourite, 2 leaves the current state
            // untouched, and any other code counts as not favourite. The field is written
            // directly, so no change request is sent.
            returnDetial = ZFTools.GetProductFavrioutState(text.text, (int n) =>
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
        }
        else
        {
            favroiteBtn.gameObject.SetActive(false);
        }
        // The listener is invoked directly so the rotation panel shows even when the toggle is
        // already on and would raise no change event.
        rotationTog.onValueChanged.Invoke(true);
    }
    private void Initialized()
    {
        IsPopup = true;
        UIBaseManger.AddPop(this);
        // JsonValue is split on '_'. With four or more parts, [0] and [1] are length and width and
        // [3] is the product ID; with exactly two, only the size is known; any other count clears
        // the fields.
        string[] fu = JsonValue.Split('_');
        if (fu.Length >= 4)
        {
            text.text = fu[3];
            lengthInput.text = fu[0];
            widthInput.text = fu[1];
            Products products = CSencesController.Instance.fnGetProducts(fu[3]);
            if (products != null)
            {
                // Category 2330 hides the size inputs and their title.
                lengthInput.gameObject.SetActive(products.CategoryID != 2330);
                widthInput.gameObject.SetActive(products.CategoryID != 2330);
                TitleText.SetActive(products.CategoryID != 2330);
            }
        }
        else if (fu.Length == 2)
        {
            text.text = string.Empty;
            lengthInput.text = fu[0];
            widthInput.text = fu[1];
            lengthInput.gameObject.SetActive(true);
            widthInput.gameObject.SetActive(true);
            TitleText.SetActive(true);
        }
        else
        {
            text.text = string.Empty;
            lengthInput.text = string.Empty;
            widthInput.text = string.Empty;
        }
    }
    private void RotationHandle(float angle)
    {
        // Rotation command: -90 becomes "2_-90".
        string temp = string.Format("{0}_{1}", 2, angle);
        CiZhuanValueChange(temp);
    }
    private void CiZhuanValueChange(string temp)
    {
        CUserInterface.userInterface.CiZhuanGuiGe(temp);
    }
}
