/*
 * Confirmation popup: delete asks the scene controller to remove the loading box and closes, while
 * close only closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteLoadingBoxPanel : UIBase {

    public Button delBtn, closeBtn;
    public override void Init()
    {
        IsPopup = true;
       delBtn.onClick.AddListener(() =>
        {
            CSencesController.Instance.DeleteLoadingBoxToU3d();
            Close();
        });
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
    }

}
