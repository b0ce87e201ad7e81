/*
 * Implements a popup form that gathers a new customer's name, phone number and category, sends it
 * through PCController, and returns to SelectCutomerPanel on success. Open and Close animate the
 * panel vertically with DOTween. The confirm button is disabled while a request is outstanding,
 * and CreateCallBack re-enables it. Both closing paths clear the inputs and reset the dropdown.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CreateDesignCustomerPanel : UIBase
{
    public Button closeBtn;
    public Button ConfirmBtn;
    public Dropdown CustomerTypeList;
    public InputField NameInput;
    public InputField PhoneInput;

    public override void Open(string str)
    {
        base.Open(str);
        // The panel starts flattened and 200 units up, so the two 0.3-second tweens below slide it
        // down and grow it into place together.
        transform.localScale = new Vector3(1, 0, 1);
        transform.localPosition = new Vector3(0, 200, 0);
        transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutQuad);
        transform.DOScaleY(1, 0.3f);
        transform.GetComponent<Image>().color = new Color(0, 0, 0, 0);
    }

    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            UIBaseManger.GetWindow<SelectCutomerPanel>().Open(string.Empty);
            Close();
        });
        ConfirmBtn.onClick.AddListener(ClickCallBack);
    }

    private void ClickCallBack()
    {
        if (string.IsNullOrEmpty(NameInput.text))
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("客户称谓不能为空", 2.5f);
            return;
        }

        // This blocks repeat submissions until CreateCallBack turns the button back on.
        ConfirmBtn.interactable = false;

        ClientData responseData = new ClientData();
        responseData.GUID = System.Guid.NewGuid().ToString().ToLower().Trim(); 
        responseData.Name = NameInput.text;
        // The category is the dropdown's displayed caption text, not its index.
        responseData.Category = CustomerTypeList.captionText.text;
        responseData.PhoneNumber = PhoneInput.text;

        PCController.pcController.personCreateCustomer(ZFTools.GetCustomerID(),responseData,  CreateCallBack);
    }


    ClientsResponseData SetData(string guid, string name, string phoneNumber)
    {
        ClientsResponseData data = new ClientsResponseData();
        data.GUID = guid;
        data.Name = name;
        data.PhoneNumber = phoneNumber;
        return data;
    }

    private void CreateCallBack(bool state, CreateCustomResponseData data)
    {
        if(data.IsOperationSuccess)
        {
            NameInput.text = null;
            PhoneInput.text = null;
            CustomerTypeList.value = 0;
            ZFTools.AlertTips("创建成功", 1);
            UIBaseManger.GetWindow<SelectCutomerPanel>().Open(string.Empty);
            Close();
        }
        else
        {
            ZFTools.AlertTips(data.ErrorMessage, 1);
        }

        // The button is re-enabled after both success and failure, so the user can retry after an
        // error.
        ConfirmBtn.interactable = true;
    }

    public override void Close()
    {
        NameInput.text = null;
        PhoneInput.text = null;
        CustomerTypeList.value = 0;
        // An inactive panel skips the exit animation and closes at once.
        if (gameObject.activeSelf)
        {
            transform.DOLocalMoveY(200, 0.3f).SetEase(Ease.OutQuad);
            Tweener tweener = transform.DOScaleY(0, 0.3f);

            // Scale and position are restored after the tween, and only then does base.Close run.
            tweener.OnComplete(() => {
                transform.localScale = Vector3.one;
                transform.localPosition = new Vector3(0, 0, 0);
                base.Close();
            });
        }
        else
        {
            base.Close();
        }
    }

}
