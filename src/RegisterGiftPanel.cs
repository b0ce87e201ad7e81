/*
 * Shows a registration gift popup as a singleton that is created on first use from a Resources
 * prefab. The prefab's first child holds this component. Callers set the static giftType and then
 * call Open with a close callback, and Open fills the two labels with the reward amounts for that
 * type. The get button asks the server to grant the pack and then destroys the whole canvas. The
 * close button marks the pack as read, runs the close callback and also destroys the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterGiftPanel : MonoBehaviour
{
    System.Action CloseCallBack;
    private static RegisterGiftPanel instance;

    public Button GetButton;
    public Button CloseButton;
	public Text VIPText;
	public Text RenderText;

    /// <summary>
    /// Read only by SetGiftType. RegFrom_PUB_Promote selects the smaller reward, and any other
    /// value selects the larger one.
    /// </summary>
    public static MutilDeviceLoginReponseResultData.CustomerRegisterFromSourceType giftType;
    public static RegisterGiftPanel Instance
    {
        get
        {
            // Unity's overloaded == treats a destroyed component as null, so after a button
            // destroys the canvas the next access builds a fresh one.
            if (instance == null)
            {
                GameObject obj = Instantiate(Resources.Load<GameObject>("PC/3D/RegisterGiftCanvas"));
                instance = obj.transform.GetChild(0).GetComponent<RegisterGiftPanel>();
                DontDestroyOnLoad(instance);
            }
            return instance;

        }
    }

    public void Awake()
    {
        GetButton.onClick.AddListener(() =>
        {
            PCController.pcController.personGetRegisterCylelixGiftPack(ZFTools.GetCustomerID(), personGetRegisterCylelixGiftPackCallBack);
            // The canvas is destroyed right after the request is sent, so the reply callback runs
            // after this panel is gone; that callback only uses the global tip panel, the
            // controller and UIManger.
            Destroy(gameObject.transform.parent.gameObject);
        });

        CloseButton.onClick.AddListener(() =>
        {
            PCController.pcController.personSetIsReadRegisterCylelixGiftPack(ZFTools.GetCustomerID(), personSetIsReadRegisterCylelixGiftPackCallBack);
            if (CloseCallBack != null)
            {
                CloseCallBack();
            }
            Destroy(gameObject.transform.parent.gameObject);
        });
    }

    public void Open(System.Action callback){
        // Stored only here, and read when the close button is clicked; the get button never calls
        // it.
        this.CloseCallBack = callback;
       SetGiftType();
    }

    //设置动态UI图层
    public void setLevel(int num)
    {
        if (this != null)
        {
            // The Canvas sits on the parent object created from the prefab, not on this child, so
            // the sorting order is set there.
            transform.parent.GetComponent<Canvas>().sortingOrder = num;
        }
    }

    void personGetRegisterCylelixGiftPackCallBack(bool isSuccess, GetRegisterCylelixGiftPackResultData data)
    {
        // On success it shows a tip and then runs the automatic device login with UIManger's
        // callback. On failure it shows the server's error message for 2.5 seconds.
        if (data.IsOperationSuccess)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("领取成功 !", 2.5f);

            PCController.pcController.personNewDeviceAutoLogin(UIManger.Instance.myNewDeviceAutoLoginCallback);

        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("领取失败 !  ErrorMessage:" + data.ErrorMessage, 2.5f);
        }
    }
    void personSetIsReadRegisterCylelixGiftPackCallBack(bool isSuccess, SetIsReadRegisterCylelixGiftPackResultData data)
    {
        if (data.IsOperationSuccess)
        {
            
        }
        else
        {
		
        }
    }
    //设置赠送类型
    public void SetGiftType(){
        if (giftType == MutilDeviceLoginReponseResultData.CustomerRegisterFromSourceType.RegFrom_PUB_Promote)
        {
            VIPText.text = "1日会员";
            RenderText.text = "10渲染币";
        }
        else
        {
            VIPText.text = "3日会员";
            RenderText.text = "30渲染币";
        }
    }
}
