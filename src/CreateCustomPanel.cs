/*
 * A Unity form panel that builds a customer from a name, a phone number and a dropdown category,
 * and sends it through PCController. On success it either refreshes the home panel's customer list
 * or returns the new record to the opener's callback. The caller uses Open(callback, fromItem) to
 * set the mode flag and callback. Close then empties the inputs and resets both.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CreateCustomPanel : UIView
{
    public Button closeBtn;     //关闭按钮
    public Button ConfirmBtn;   //确认按钮
    public Dropdown CustomerTypeList;   //客户类型列表
    public InputField NameInput;        //称谓输入框
    public InputField PhoneInput;       //电话号码输入框
    Action<ClientsResponseData> CallBack;
    /// <summary>
    /// Static, so every instance shares it; it chooses both the close path and the success path.
    /// </summary>
    public static bool fromSingleItem;  //从快速下单面板打开
    ClientsResponseData returnData;

    public void Open(Action<ClientsResponseData> callback,bool fromItem)
    {
        Open();
        fromSingleItem = fromItem;
        CallBack = callback;
    }
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            if (!fromSingleItem) UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
            Close();
        });

        ConfirmBtn.onClick.AddListener(ClickCallBack);
    }
    /// <summary>
    /// 确认按钮回调
    /// </summary>
    void ClickCallBack()
    {
        if (string.IsNullOrEmpty(NameInput.text))
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("客户称谓不能为空", 2.5f);
            return;
        }
        // This blocks repeat submissions until CreateCallBack turns it back on after either
        // outcome.
        ConfirmBtn.interactable = false;
        //添加客户
        ClientData data = new ClientData();
        data.GUID = Guid.NewGuid().ToString().ToLower().Trim();
        data.Name = NameInput.text;
        // Stores the dropdown's visible caption text, not its index.
        data.Category = CustomerTypeList.captionText.text;
        data.PhoneNumber = PhoneInput.text;
        //截取返回值
        returnData = SetData(data);
        // returnData is built before the request so that CreateCallBack only has to add the
        // server's ID.
        PCController.pcController.personCreateCustomer(ZFTools.GetCustomerID(),data, CreateCallBack);
    }
    private ClientsResponseData SetData(ClientData clien)
    {
        return new ClientsResponseData()
        {
            CustomerID = ZFTools.GetCustomerID(),
            GUID = clien.GUID,
            Name = clien.Name,
            PhoneNumber = clien.PhoneNumber,
            Category = clien.Category
        };
    }
    void CreateCallBack(bool state,CreateCustomResponseData data)
    {
        if (data.IsOperationSuccess)
        {
            NameInput.text = null;
            PhoneInput.text = null;
            CustomerTypeList.value = 0;
            ZFTools.AlertTips("创建成功,正在刷新客户列表...", 1f);
            // Home mode clicks the customer-management button to reload the list; quick-order mode
            // passes returnData, with ID set from data.Result, to the callback.
            if (!fromSingleItem) UIManger.Instance.OpenPanel<PersonHomePanel>().customMgrBtn.onClick.Invoke();
            else
            {
                if (CallBack != null)
                {
                    returnData.ID = data.Result;
                    CallBack(returnData);
                }
            }
            // Reinitialises the sibling MyCustomPanel if it is showing.
            if (transform.parent.transform.Find("MyCustomPanel").gameObject.activeSelf)
            {
                transform.parent.transform.Find("MyCustomPanel").gameObject.GetComponent<SingleSelectCustomerPanel>().Initialize();
            }
            Close();
        }
        else
        {
            ZFTools.AlertTips(data.ErrorMessage, 1f);
        }
        ConfirmBtn.interactable = true;
    }
    public override void Close()
    {
        // An active panel closes through its slide animation, an inactive one through base Close;
        // either way the fields reset at once.
        if (gameObject.activeSelf)
        {
            transform.GetComponent<PanelMoveYEvent>().CloseWithAnmi();
        }
        else base.Close();
        NameInput.text = null;
        PhoneInput.text = null;
        CustomerTypeList.value = 0;
        fromSingleItem = false;
        CallBack = null;
    }
}
