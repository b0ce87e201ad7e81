using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Save the current design?" asked when the window closes or a design is left with unsaved
/// changes. Save stores the design, don't-save discards it, cancel stays. With IsExitPCApp set
/// the program quits after the answer (after the save has finished).
/// </summary>
public class NewBuildPanel : UIBase
{
    public Text contentText;
    public Button saveBtn;
    public Button noSaveBtn;
    public Button cancelBtn;

    public bool IsExitPCApp
    {
        get; set;
    }

    public override void Init()
    {
        saveBtn.onClick.AddListener(() =>
        {
            bool quit = IsExitPCApp;
            Close();
            UIBaseManger.GetWindow<TopOpratePanel>().saveBtnAction();
            if (quit)
            {
                UIBaseManger.Instance.StartCoroutine(QuitAfterSave());
            }
        });
        noSaveBtn.onClick.AddListener(() =>
        {
            bool quit = IsExitPCApp;
            Close();
            if (quit)
            {
                Quit();
            }
            else
            {
                PCController.saveStatus = 0;
                PCController.backExitDesign = true;
                CUserInterface.userInterface.fnClearCurrentProgramData("QuitUnity");
            }
        });
        cancelBtn.onClick.AddListener(() =>
        {
            Close();
        });
    }

    public void SetContent(string str)
    {
        Open(string.Empty);
        contentText.text = str;
        transform.SetAsLastSibling();
    }

    public override void Close()
    {
        IsExitPCApp = false;
        base.Close();
    }

    /// <summary>
    /// The save buttons are disabled while a save runs and enabled again when it ends.
    /// </summary>
    IEnumerator QuitAfterSave()
    {
        yield return null;
        TopOpratePanel top = UIBaseManger.GetWindow<TopOpratePanel>();
        while (top != null && !top.planeSaveBtn.interactable)
        {
            yield return null;
        }
        Quit();
    }

    static void Quit()
    {
        UIBaseManger.Instance.ExitSystem = true;
        Application.Quit();
    }
}
