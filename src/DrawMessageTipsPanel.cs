/*
 * Tip popup that reports the user's choice to a callback: close reports true and continue reports
 * false. Close clears the callback afterwards.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DrawMessageTipsPanel : UIBase
{
    UnityAction<bool> callBack;

    public Text text;
    public Button closeBtn, continueBtn;


    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            if (callBack != null)
            {
                callBack(true);
            }
            Close();

        });
        continueBtn.onClick.AddListener(() =>
        {
            if (callBack != null)
            {
                callBack(false);
            }
            Close();
        });
    }
    /// <summary>
    /// 面板内容
    /// </summary>
    /// <param name="tips"></param>
    /// <param name="action"></param>
    public void Open(string tips, UnityAction<bool> action)
    {
        // Passes the current JsonValue unchanged; only the text and the callback come from the
        // arguments.
        base.Open(JsonValue);
        text.text = tips;
        callBack = action;
    }

    public override void Close()
    {
        base.Close();
        // Cleared after base.Close, so each callback fires at most once per Open.
        callBack = null;
    }

}
