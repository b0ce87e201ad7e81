/*
 * Drives the hover overlay of a product entry and its favourite and quality-check buttons. Pointer
 * enter shows the tip, the favourite button and, when showTestBtn is set, the pass/fail buttons,
 * and hides MutMat and the logo; pointer exit reverses this. The favourite button flips
 * FavrioutState, whose setter sends the change through ZFTools. The pass and fail buttons confirm
 * in a dialog, then submit the record ID to PCController, and the callbacks show the result and
 * refresh the model-test list.
 */
using GaiaDrawingEnginee;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using LitJson;

public class ShowProductTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject Tip;
    public Button Fav;
    public Button testPassBtn;
    public Button testNotPassBtn;
    public bool showTestBtn = false;
    public GameObject MutMat;
    public GameObject Logo;
    public Sprite favrioutSprite;
    public Sprite unFavrioutSprite;
    public bool ShowFavBtn = true;
    [HideInInspector]
    public int ID;
    private bool favrioutSate;

    private bool isMulit = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        Tip.SetActive(true);
        if (ShowFavBtn)
        {
            Fav.gameObject.SetActive(true);
        }
        if (showTestBtn)
        {
            testPassBtn.gameObject.SetActive(true);
            testNotPassBtn.gameObject.SetActive(true);
        }
        
        // Enter hides MutMat, so activeSelf cannot show on later hovers whether it should come
        // back. isMulit latches true the first time MutMat is seen active, and exit restores it
        // from that flag.
        if (isMulit)
        {
            MutMat.SetActive(false);
        }
        else if (MutMat.activeSelf)
        {
            isMulit = true;
            MutMat.SetActive(false);
        }

        // The logo is hidden only when its "logo" child's RawImage has a texture; exit uses the
        // same test before showing it again.
        if (Logo.transform.Find("logo").GetComponent<RawImage>().texture != null)
        {
            Logo.SetActive(false);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // waitClose runs as a coroutine owned by this component, so deactivating Tip on the next
        // line does not stop it.
        StartCoroutine(Tip.GetComponent<MouseEnterOrExit>().waitClose());
        Tip.SetActive(false);
        Fav.gameObject.SetActive(false);
        testPassBtn.gameObject.SetActive(false);
        testNotPassBtn.gameObject.SetActive(false);
        if (isMulit)
        {
            MutMat.SetActive(true);
        }
        if (Logo != null && Logo.transform.Find("logo") != null 
            && Logo.transform.Find("logo").GetComponent<RawImage>() != null 
            && Logo.transform.Find("logo").GetComponent<RawImage>().texture != null)
        {
            Logo.SetActive(true);
        }
    }

    public void Start()
    {
        // Clicking flips FavrioutState through its private setter, which makes the ZFTools
        // request.
        Fav.onClick.AddListener(() => { FavrioutState = !FavrioutState; });
        testPassBtn.onClick.AddListener(() => { testPass(); });
        testNotPassBtn.onClick.AddListener(() => { testNotPass(); });
    }
    private void testPass()
    {
        GlobalAlterPanel.Instance.Open("确定完成检测？", "取消", "确定", string.Empty, n =>
        {
            if (n)
            {
                // The record ID is the name of the first child under "recordID"; int.Parse throws
                // if that name is not an integer.
                PCController.pcController.personProductModelQCTestSuccess(int.Parse(this.transform.Find("recordID").GetChild(0).name),
                    ProductModelQCTestSuccessCallback);
            }
        });
    }

    private void testNotPass()
    {
        NotPassCommitPanel.Instance.Open((n, str) =>
        {
            if (n)
            {
                PCController.pcController.personProductModelQCTestFailed(int.Parse(this.transform.Find("recordID").GetChild(0).name), str,
                    ProductModelQCTestFailedCallback);
            }
        });

    }

    /// <summary>
    /// Success needs both the call result and IsOperationSuccess; the model-test list in
    /// LeftMenuManger is then refreshed. The failed-test callback below follows the same pattern.
    /// </summary>
    private void ProductModelQCTestSuccessCallback(bool IsSuccess,
        ProductModelQCTestSuccessResponseData data)
    {
        if (IsSuccess && data.IsOperationSuccess)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("质检通过成功！");
            UIBaseManger.GetWindow<LeftMenuManger>().RefreshModelTest();
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("质检通过失败，请重新尝试！");
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("质检通过失败 : " + data.ErrorMessage);
        }
    }

    private void ProductModelQCTestFailedCallback(bool IsSuccess,
        ProductModelQCTestFailedResponseData data)
    {
        if (IsSuccess && data.IsOperationSuccess)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("质检否决成功！");
            UIBaseManger.GetWindow<LeftMenuManger>().RefreshModelTest();
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("提交失败，请重新尝试！");
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("质检否决失败 : " + data.ErrorMessage);
        }
    }

    public bool FavrioutState
    {
        get
        {
            return favrioutSate;
        }
        private set
        {
            // Setting the current value returns early, so no request is sent.
            if (value == favrioutSate)
                return;
            // favrioutSate is stored right away, whatever the result; the sprite changes only when
            // the callback reports success.
            ZFTools.SetFavrioutState(ID, value, isSucc =>
             {
                 if (isSucc)
                     Fav.transform.GetComponent<Image>().sprite = value ? favrioutSprite : unFavrioutSprite;
             });
            favrioutSate = value;
        }
    }

    /// <summary>
    /// Sets the sprite and the stored state directly, bypassing the setter, so no request is sent.
    /// </summary>
    public void SetFavSprite(bool isFav)
    {
        Fav.transform.GetComponent<Image>().sprite = isFav ? favrioutSprite : unFavrioutSprite;
        favrioutSate = isFav;
    }
}
