using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The phone's scale step of tracing: the user lays the ruler along a known length on the image;
/// ConfirmBtn, shown once the ruler has been moved, takes the typed length as the image's scale.
/// </summary>
public class MobileFacsimilePanel : MobileUIBase
{
    public Button ConfirmBtn;

    public override void Init()
    {
        ConfirmBtn.onClick.AddListener(() =>
        {
            MobileTopBtnPanel top = MobileUIManager.GetWindow<MobileTopBtnPanel>();
            top.StartCoroutine(top.AccomplishFasmile());
        });
        ConfirmBtn.gameObject.SetActive(false);
    }

    public override void Open()
    {
        ConfirmBtn.gameObject.SetActive(false);
        base.Open();
    }

    public override void Close()
    {
        ConfirmBtn.gameObject.SetActive(false);
        base.Close();
    }
}
