/*
 * Handles leaving a hand-drawn line mode: the close button asks for confirmation with a warning,
 * and on confirm cancels the drawing, reopens the left menu and top panel, then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickShowBoDaXianPanel : UIBase
{
    public Button closeBtn;




    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            // Closing is not immediate. DrawMessageTipsPanel reports the user's choice to
            // CallBack.
            UIBaseManger.GetWindow<DrawMessageTipsPanel>().Open("返回之后您未完成的波打线就会删除", CallBack);
        });
    }

    void CallBack(bool state)
    {
        // A declined prompt leaves everything as it is and keeps this panel open.
        if (state)
        {


            CSencesController.Instance.fnCancelHandBoDaXian();

            UIBaseManger.GetWindow<LeftMenuManger>().Open("");
            UIBaseManger.GetWindow<TopOpratePanel>().Open("");
            Close();
        }
    }
}
