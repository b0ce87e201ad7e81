/*
 * Page-jump dialog. Open stores the page limit and a callback, and the input is validated on every
 * change. The callback receives the entered page, or -1 when the dialog is closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class JumpPanel : UIView
{
    public Action<int> callback;
    public Button closeBtn;
    public InputField mInput;
    public Button jumpBtn;
    public Transform mTrans;

    int maxCount;
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
            if (callback != null)
                callback(-1);
        });

        jumpBtn.onClick.AddListener(() =>
        {
            Close();
            // An empty field closes the dialog without calling back.
            if (string.IsNullOrEmpty(mInput.text))
                return;
            if (callback != null)
                callback(int.Parse(mInput.text));
        });

        // Clears the input on non-numbers, on values of zero or less, and on values above
        // maxCount, with a tip in that last case. With maxCount 12, typing 1 and then 3 gives 13,
        // which is cleared.
        mInput.onValueChanged.AddListener((n) =>
        {
            int num = 0;
            if (int.TryParse(n, out num))
            {
                if (num > maxCount)
                {
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("输入的页码超出范围");
                    mInput.text = string.Empty;
                }
                if (num <= 0)
                    mInput.text = string.Empty;
            }
            else
            {
                mInput.text = string.Empty;
            }
        });
    }

    public void Open(Action<int> callback, int maxCount)
    {
        base.Open();
        // The field is emptied before the new limit is stored. Empty text fails TryParse and stays
        // empty, whatever the limit.
        mInput.text = string.Empty;
        this.maxCount = maxCount;
        this.callback = callback;
    }

    public void SetPosition(Vector3 pos)
    {
        // z is forced to 0.
        mTrans.position = new Vector3(pos.x, pos.y, 0);
    }

}
