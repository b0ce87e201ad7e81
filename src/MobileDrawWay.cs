/*
 * Window that offers ways to start a floor plan. Design opens the house-type selection. The
 * house-type button opens the search panel only when online. The facsimile button opens the native
 * image picker. Close returns to the iOS view.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileDrawWay : MobileUIBase
{
    public Button closeBtn;
    public Button houseTypeBtn;
    public Button desingBtn;
    public Button FacsimileBtn;
    public GameObject label_new;

    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Shows the house-type button only when RoomType is true. The new-tag label is hidden first
    /// and shown again only when isOpenNewTag is exactly 1.
    /// </summary>
    public void OpenWithRoomType(bool RoomType,int isOpenNewTag)
    {
        if(label_new!= null)
        {
            label_new.SetActive(false);
            if (isOpenNewTag == 1)
            {
                label_new.SetActive(true);
            }
        }

        houseTypeBtn.gameObject.SetActive(RoomType);
        base.Open();
    }

    public override void Init()
    {
        desingBtn.onClick.AddListener(() =>
        {
            MobileUIManager.GetWindow<MobileSelectHouseType>().Open();
            Close();
        });

        closeBtn.onClick.AddListener(() =>
        {
            CUserInterface.fnBackToIosView();
            Close();
        });

        houseTypeBtn.onClick.AddListener(HouseTypeCallBack);

        FacsimileBtn.onClick.AddListener(() =>
        {
            CUserInterface.fnShowImagePicker();
        });
    }

    private void HouseTypeCallBack()
    {
        if(ZFTools.IsConnectInternet())
        {
            MobileUIManager.GetWindow<MobileSearchTypePanel>().Open();
            // Invoking localBtn's click right after opening selects that tab as if it had been
            // tapped; when offline this window stays open.
            MobileUIManager.GetWindow<MobileSearchTypePanel>().localBtn.onClick.Invoke();
            Close();
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请检查网络", 0);
        }

    }

    public override void Close()
    {
        base.Close();
    }
}
