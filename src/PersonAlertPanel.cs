using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home page's question dialog: a message with a left (cancel) and a right (confirm) button;
/// an empty left text shows the right button alone. The callback gets true for the right button.
/// </summary>
public class PersonAlertPanel : UIView
{
    public Text contentText;
    public Button leftBtn;
    public Button rightBtn;
    public Text leftText;
    public Text rightText;
    Action<bool> callBack;

    public override void Init()
    {
        leftBtn.onClick.AddListener(() => Answer(false));
        rightBtn.onClick.AddListener(() => Answer(true));
    }

    public void alertMessage(string content, string left, string right, Action<bool> callBack)
    {
        this.callBack = callBack;
        contentText.text = content;
        leftText.text = left;
        leftBtn.gameObject.SetActive(!string.IsNullOrEmpty(left));
        rightText.text = right;
        Open();
        transform.SetAsLastSibling();
    }

    void Answer(bool state)
    {
        Action<bool> back = callBack;
        callBack = null;
        Close();
        if (back != null)
        {
            back(state);
        }
    }
}
