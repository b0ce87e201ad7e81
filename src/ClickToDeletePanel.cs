/*
 * A yes/no confirmation panel that reports the choice to a caller-supplied Action<bool> and then
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClickToDeletePanel : UIBase
{
    public Action<bool> CallBack;
    public Button cancleBtn;
    public Button delBtn;
    public Text text;
    public override void Init()
    {
        cancleBtn.onClick.AddListener(() =>
        {
            // With no callback set, the button neither reports nor closes the panel.
            if (CallBack != null)
            {
                CallBack(false);
                Close();
            }
        });
        delBtn.onClick.AddListener(() =>
        {
            if (CallBack != null)
            {
                CallBack(true);
                Close();
            }
        });
    }

    /// <summary>
    /// Keeps the message text from any earlier use. SetContent also replaces the text.
    /// </summary>
    public void Open(Action<bool> callback)
    {
        base.Open(string.Empty);
        CallBack = callback;
    }


    public void SetContent(string value, Action<bool> callback)
    {
        base.Open(string.Empty);
        text.text = value;
        CallBack = callback;
    }
}
