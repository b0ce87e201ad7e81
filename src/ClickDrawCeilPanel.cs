/*
 * Runs the ceiling-partition drawing mode. A toggle starts or stops drawing on the host. Complete
 * finishes the partition, while close exits drawing and discards it, asking first when UnityToPC
 * reports that tips should be shown. Both paths end in BackToPanel, which restores the main menus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClickDrawCeilPanel : UIBase
{
    public Button closeBtn;
    public Toggle drawToggle;
    public Button completeBtn;
    private bool drawState = false;
    public bool DrawState
    {
        get { return drawState; }
        // Setting this from code changes the toggle, which fires its onValueChanged listener and
        // so also notifies the host. The equality check stops the nested call from repeating the
        // work.
        set
        {
            if (drawState == value)
                return;
            drawToggle.isOn = value;
            drawState = value;
        }
    }
    public override void Init()
    {
        closeBtn.onClick.AddListener(() => {
            // The exit request is sent before the tips check, so it goes out even if the user then
            // cancels the dialog.
            CUserInterface.userInterface.fnExitCeilingDrawRequest();
            if (!UnityToPC.unityToPC.IsShowTips)
            {
                CUserInterface.userInterface.fnExitCeilingPartitionDelete();
                CUserInterface.userInterface.fnCompleteDrawCeilingPartition();
                BackToPanel();
            }
            else
            {
                UIBaseManger.GetWindow<DrawMessageTipsPanel>().Open("返回之后您本次画的吊顶区域就会删除", CallBack);
            }
        });

        drawToggle.onValueChanged.AddListener(n => {
            DrawState = n;
            // bool.ToString gives "True" or "False". It is lower-cased so the host receives "true"
            // or "false".
            CUserInterface.userInterface.fnBeginOrEndDrawCeilingPartition(n.ToString().ToLower());
        });

        completeBtn.onClick.AddListener(() => {
            CUserInterface.userInterface.fnCompleteDrawCeilingPartition();
            BackToPanel();
        });
    }
    /// <summary>
    /// Runs only when the tip dialog is accepted. It then deletes the drawn partition and returns,
    /// exactly like the close path without tips.
    /// </summary>
    void CallBack(bool state)
    {
        if (state)
        {
            CUserInterface.userInterface.fnExitCeilingPartitionDelete();
            CUserInterface.userInterface.fnCompleteDrawCeilingPartition();
            BackToPanel();
        }
    }
    /// <summary>
    /// Reopens the left menu and the top panel, closes every popup registered with UIBaseManger,
    /// and finally closes this panel.
    /// </summary>
    private void BackToPanel()
    {
        UIBaseManger.GetWindow<LeftMenuManger>().Open(string.Empty);
        UIBaseManger.GetWindow<TopOpratePanel>().Open(string.Empty);
        UIBaseManger.ClosePopPanel();
        Close();
    }
}
