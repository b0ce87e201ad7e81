/*
 * Top toolbar for the 2D plan editor, whose layout depends on the current OpenType. OpenWithType
 * records the mode and clears undo history when the mode changes; for DrawWall it also hides
 * products and gives walls and floors their drawing look. setUIByOpenType then chooses which
 * buttons show. In the facsimile flow, AccomplishFasmile reads the typed reference length and
 * switches to DrawWall, while the return button leaves the flow. Close restores the normal look,
 * resets the mode to Normal and clears undo history, and undo/redo availability arrives as JSON
 * through userUndoRedoDisplayStatus.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MobileTopBtnPanel : MobileUIBase
{
    /// <summary>
    /// Toolbar modes; only Fasmile and DrawWall get their own button layout in setUIByOpenType, and
    /// the others only set the facsimile toggles.
    /// </summary>
    public enum OpenType
    {
        Normal,
        Fasmile,
        DrawWall,
        Tape,
        Nothing,
        Edit,
        TuTu
    }

    public Button CloseBtn;
    public Button ReturnBtn;
    public Button AccomplishBtn;
    public Text AccomplishBtnText;
    public Button HideFasmile;
    public Button ShowFasmile;

    public GameObject UndoAndRedo;
    public Button UndoBtn;
    public Button RedoBtn;
    public Image UndoImage;
    public Image RedoImage;

    public Button HelpBtn;

    public GameObject BigShow;
    public GameObject BigShowpoint1;
    public GameObject BigShowpoint2;
    public GameObject SimAnc;

    public GameObject MobileFasGuid;
    /// <summary>
    /// Set while the timed facsimile guide runs; FixedUpdate clears it once the skip button is
    /// revealed.
    /// </summary>
    public bool InFasGuide = false;
    public Button skipBtn;

    [HideInInspector]
    public bool openWithFasmile;

    [HideInInspector]
    public OpenType CurrentOpenType = OpenType.Normal;
    /// <summary>
    /// Alpha of the undo/redo icons: about 0.71 when available and about 0.31 when not.
    /// </summary>
    private Color enableColor = new Color(1, 1, 1, 180f/255);
    private Color disableColor = new Color(1, 1, 1, 80f / 255);

    // true means canUndo, false means cant
    private bool canUndo;

    // true means canRedo, false means cant
    private bool canRedo;

    /// <summary>
    /// passedTime, fpsByDeltatime and countTime form a seconds counter used only by the facsimile
    /// guide timer.
    /// </summary>
    private float passedTime;
    private float fpsByDeltatime = 1.0f;
    private int countTime = 0;
    /// <summary>
    /// Setting either property updates the button's interactable state and icon alpha along with
    /// the flag, so assign through the property rather than the field to keep them in step.
    /// </summary>
    public bool CanUnDo
    {
        get { return canUndo; }
        set {
            UndoBtn.interactable = value;
            UndoImage.color = value ? enableColor : disableColor;
            canUndo = value; }
    }

    public bool CanReDo
    {
        get { return canRedo; }
        set {
            RedoBtn.interactable = value;
            RedoImage.color = value ? enableColor : disableColor;
            canRedo = value; }
    }

    /// <summary>
    /// Counts whole seconds while the guide runs. Each time passedTime reaches 1 it is reset to 0
    /// rather than reduced, so any overshoot is dropped. On the 14th count the skip button appears,
    /// the timer stops and the count resets.
    /// </summary>
    public void FixedUpdate()
    {
        if (InFasGuide)
        {
            passedTime += Time.deltaTime;
            if (passedTime >= fpsByDeltatime)
            {
                ++countTime;
                passedTime = 0;
            }

            if(countTime >= 14)
            {
                skipBtn.gameObject.SetActive(true);
                InFasGuide = false;
                countTime = 0;
            }
        }
    }

    public override void Open()
    {
        base.Open();
    }
    
    public void OpenWithType(OpenType openType)
    {
        // Switching to a different mode clears undo history; reopening the same mode keeps it.
        if (CurrentOpenType != openType)
        {
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        }

        CurrentOpenType = openType;
        openWithFasmile = CurrentOpenType == OpenType.Fasmile;
        // Entering DrawWall hides products and calls SetFloor(true), which also darkens walls.
        // BoDaXianParent_2D is hidden only when it has children, and Close shows it again.
        if(CurrentOpenType == OpenType.DrawWall)
        {
            ShareMethods.SetProduct(false);
            SetFloor(true);
            if(GlobalObject.BoDaXianParent_2D.transform.childCount > 0)
            {
                GlobalObject.BoDaXianParent_2D.SetActive(false);
            }
        }
        setUIByOpenType();
        Open();
    }

    public void setUIByOpenType()
    {
        // Facsimile show/hide toggles appear only when the plan has a diagram download URL, and
        // their state mirrors whether the facsimile texture is visible; Fasmile mode then hides
        // both.
        if(ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl != null)
        {
            if (GlobalObject.facsimileTexture.activeSelf)
            {
                HideFasmile.gameObject.SetActive(true);
                ShowFasmile.gameObject.SetActive(false);
            }
            else
            {
                HideFasmile.gameObject.SetActive(false);
                ShowFasmile.gameObject.SetActive(true);
            }
        }
        else
        {
            HideFasmile.gameObject.SetActive(false);
            ShowFasmile.gameObject.SetActive(false);
        }

        switch (CurrentOpenType)
        {
            case OpenType.Fasmile:
                // Guide progress is stored as a count. The values 0, 1 and 2 each show the guide
                // and advance the count by one, so the guide appears on at most three facsimile
                // entries. At 1 the skip button waits for the FixedUpdate timer, and at 0 and 2 it
                // shows at once. From 3 on nothing is shown.
                int num = ZFTools.getMobileFasGuidStringStatus();
                if (num < 3)
                {
                    ZFTools.setMobileFasGuidStringStatus(num + 1);
                    if(num == 1)
                    {
                        InFasGuide = true;
                    }
                    else
                    {
                        skipBtn.gameObject.SetActive(true);
                    }
                    MobileFasGuid.SetActive(true);
                }
                CloseBtn.gameObject.SetActive(false);
                ReturnBtn.gameObject.SetActive(true);
                AccomplishBtn.gameObject.SetActive(false);

                UndoAndRedo.SetActive(false);

                HelpBtn.gameObject.SetActive(false);

                HideFasmile.gameObject.SetActive(false);
                ShowFasmile.gameObject.SetActive(false);
                break;

            case OpenType.DrawWall:
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.setUndoRedoStatus();
                CloseBtn.gameObject.SetActive(true);
                ReturnBtn.gameObject.SetActive(false);
                AccomplishBtn.gameObject.SetActive(true);

                UndoAndRedo.SetActive(true);

                HelpBtn.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Toggles the Button components themselves rather than interactable, and covers the tip
    /// panel's reset-anchor button as well.
    /// </summary>
    public void SetUIenable(bool value)
    {
        CloseBtn.enabled = value;
        ReturnBtn.enabled = value;
        AccomplishBtn.enabled = value;
        UndoBtn.enabled = value;
        RedoBtn.enabled = value;
        HelpBtn.enabled = value;
        MobileUIManager.GetWindow<MobileTipPanel>().ResetAnchorBtn.enabled = value;
    }


    /// <summary>
    /// true gives walls a translucent dark grey (47/255 per channel, alpha 150/255), and false
    /// gives opaque grey 133/255. Both the default and facsimile colours are set, but only
    /// defaultWallColor is applied to existing non-deleted walls that have a GameObject.
    /// </summary>
    public void setWall(bool value)
    {
        Color color;
        if (value)
        {
            color = new Color(47f / 255f, 47f / 255f, 47f / 255f, 150f / 255f);
            DrawRoomScript.drawRoomScript.defaultWallColor = color;
            DrawRoomScript.drawRoomScript.facsimileWallColor = color;
        }
        else
        {
            DrawRoomScript.drawRoomScript.defaultWallColor = new Color(133f / 255f, 133f / 255f, 133f / 255f, 1);
            DrawRoomScript.drawRoomScript.facsimileWallColor = new Color(133f / 255f, 133f / 255f, 133f / 255f, 1);
        }

        foreach (RoomWallDto temp in ShareMethods.currentProgramData.WallList)
        {
            if (temp.IsNullOrDeleted()) continue;
            GameObject Wall_go = ShareMethods.GetWallGObj(temp);
            if (Wall_go != null)
            {
                Wall_go.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
            }
        }
    }

    /// <summary>
    /// Walls are recoloured first, through setWall with the same flag. Rooms that are null or have
    /// DeleteStatus 1 are skipped, and so are floors without a renderer or material.
    /// </summary>
    public void SetFloor(bool value)
    {
        setWall(value);

        foreach (RoomDto floor in ShareMethods.currentProgramData.RoomList)
        {
            if (floor == null || floor.DeleteStatus == 1) continue;
            GameObject temp = ShareMethods.GetFloorGObj(floor.gUID);
            if (temp != null && temp.GetComponent<Renderer>() != null && temp.GetComponent<Renderer>().material != null)
            {
                // Drawing look: faint black at alpha 30/255, with colliders off and child objects
                // hidden.
                if (value)
                {
                    temp.GetComponent<Renderer>().material.shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
                    temp.GetComponent<Renderer>().material.color = new Color32(0, 0, 0, 30);
                    if (temp.GetComponent<MeshCollider>() != null)
                    {
                        temp.GetComponent<MeshCollider>().enabled = false;
                    }
                    for (int i = 0; i < temp.transform.childCount; i++)
                    {
                        if (temp.transform.GetChild(i) != null)
                        {
                            temp.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Only Normal mode restores an opaque white Diffuse, or a half-transparent
                    // white when the facsimile texture is visible; any other mode keeps the faint
                    // black. Colliders and children come back in every case.
                    if(CurrentOpenType == OpenType.Normal)
                    {
                        if (GlobalObject.facsimileTexture.activeSelf)
                        {
                            temp.GetComponent<Renderer>().material.shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
                            temp.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                        }
                        else
                        {
                            temp.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
                            temp.GetComponent<Renderer>().material.color = Color.white;
                        }
                    }
                    else
                    {
                        temp.GetComponent<Renderer>().material.shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
                        temp.GetComponent<Renderer>().material.color = new Color32(0, 0, 0, 30);
                    }
                    

                    if (temp.GetComponent<MeshCollider>() != null)
                    {
                        temp.GetComponent<MeshCollider>().enabled = true;
                    }
                    for (int i = 0; i < temp.transform.childCount; i++)
                    {
                        if(temp.transform.GetChild(i) != null && temp.transform.GetChild(i).gameObject != null)
                        {
                            temp.transform.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    public override void Init()
    {
        CloseBtn.onClick.AddListener(() =>
        {
            var MobileTipPanelBtn = MobileUIManager.GetWindow<MobileTipPanel>();
            MobileTipPanelBtn.CloseAllTips();
            Close();
        });

        // Return acts only in Fasmile mode; in any other mode the tap does nothing.
        ReturnBtn.onClick.AddListener(() =>
        {
            if (CurrentOpenType == OpenType.Fasmile)
            {
                returnBtnActionByFasmile();
            }
        });

        AccomplishBtn.onClick.AddListener(() =>
        {
            Close();
        });

        HideFasmile.onClick.AddListener(() =>
        {
            // Hiding or showing the facsimile swaps which toggle is visible and reports the same
            // hide/show string to the native side.
            CUserInterface.userInterface.fnShowHideFloor("hide");
            HideFasmile.gameObject.SetActive(false);
            ShowFasmile.gameObject.SetActive(true);
            CSencesController.Instance.fnChangeShowLinMoDiTuStatusToMobile("hide");
        });

        ShowFasmile.onClick.AddListener(() =>
        {
            CUserInterface.userInterface.fnShowHideFloor("show");
            HideFasmile.gameObject.SetActive(true);
            ShowFasmile.gameObject.SetActive(false);
            CSencesController.Instance.fnChangeShowLinMoDiTuStatusToMobile("show");
        });

        UndoBtn.onClick.AddListener(() =>
        {
            undoAndRedoClick(true);
        });

        RedoBtn.onClick.AddListener(() =>
        {
            undoAndRedoClick(false);
        });

        HelpBtn.onClick.AddListener(() =>
        {
            CSencesController.Instance.fnMobileShowHelpView(ForUITypeEnum.D2FreeDesignerInterface);
        });

        skipBtn.onClick.AddListener(() =>
        {
            MobileFasGuid.SetActive(false);
            skipBtn.gameObject.SetActive(false);
        });
    }

    //直接写在这里 临摹门窗宽度确定框
    public IEnumerator AccomplishFasmile()
    {
        // Waits 0.1 s, then reads the length typed into the UILabel on the first child of
        // quavirioObj.
        yield return new WaitForSeconds(0.1f);
        GameObject FasInput = GlobalObject.quavirioObj.transform.GetChild(0).gameObject;
        string InputStr = GlobalObject.quavirioObj.transform.GetChild(0).GetComponent<UILabel>().text;
        // An empty entry or exactly "0" is rejected. On iOS or Android the loading indicator is
        // cleared with "0", a toast is shown, and the mode stays Fasmile.
        if (string.IsNullOrEmpty(InputStr) || (InputStr == "0"))
        {
            if (ShareMethods.curDeviceType == MyDeviceType.IosCS
                || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                CUserInterface.fnSetLoading("0");
            }
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请正确输入的长度", 0);
        }
        else
        {
            // Resetting the label to "0" means a later confirmation without new input fails the
            // check above.
            FasInput.GetComponent<UILabel>().text = "0";
            MobileUIManager.GetWindow<MobileFacsimilePanel>().Close();

            if (MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.activeSelf)
            {
                MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.SetActive(false);
            }

            MobileUIManager.GetWindow<MobileTipPanel>().openFascimileTip();
            MobileUIManager.GetWindow<MobileTipPanel>().SliderHandOver = false;

            if (InputNumberPanel.Instance.gameObject.activeSelf)
            {
                InputNumberPanel.Instance.Close(false);
            }

            // The raw string, not a parsed number, is passed on to set the facsimile scale.
            DrawRoomScript.drawRoomScript.facsimileChooseProportion(InputStr, 0);

            // Assigns DrawWall directly instead of calling OpenWithType, so undo history is kept
            // and the product and floor changes made there do not happen here.
            CurrentOpenType = OpenType.DrawWall;
            setUIByOpenType();
        }
    }

    private void undoAndRedoClick(bool isUndo)
    {
        if (isUndo)
        {
            CUserInterface.userInterface.fnUndoOrRedoOperation_Undo();
        }
        else
        {
            CUserInterface.userInterface.fnUndoOrRedoOperation_Redo();
        }
    }

    public void BigShowCtl(bool value)
    {
        BigShow.SetActive(value);
        // While the magnifier view is shown, the magnifier background is hidden, and so is the
        // mode's exit button: Return in Fasmile, Close otherwise.
        DrawRoomScript.drawRoomScript.magnifierObj.transform.Find ("magnifybg").gameObject.SetActive(!value);
        if (CurrentOpenType == OpenType.Fasmile)
        {
            ReturnBtn.gameObject.SetActive(!value);
        }
        else
        {
            CloseBtn.gameObject.SetActive(!value);
        }
    }

    private void returnBtnActionByFasmile()
    {
        // Resets the house, background and house-parent anchors to the origin and unit scale
        // before exiting facsimile and reopening MobileDrawWay.
        CurrentOpenType = OpenType.Normal;

        GlobalObject.houseAnchor.transform.localPosition = Vector3.zero;
        GlobalObject.houseAnchor.transform.localScale = Vector3.one;
        DrawRoomScript.drawRoomScript.BGanchor.transform.localPosition = Vector3.zero;
        DrawRoomScript.drawRoomScript.BGanchor.transform.localScale = Vector3.one;
        DrawRoomScript.drawRoomScript.houseAnParent.localPosition = Vector3.zero;
        DrawRoomScript.drawRoomScript.houseAnParent.localScale = Vector3.one;

        MobileUIManager.GetWindow<MobileTipPanel>().CloseAllTips();
        MobileUIManager.GetWindow<MobileFacsimilePanel>().ConfirmBtn.gameObject.SetActive(false);
        MobileUIManager.GetWindow<MobileTipPanel>().SliderHandOver = false;
        DrawRoomScript.drawRoomScript.ExitFacsimile();

        MobileUIManager.GetWindow<MobileFacsimilePanel>().Close();
        MobileUIManager.GetWindow<MobileDrawWay>().Open();
        // Calls base.Close directly, so this panel's Close steps, such as clearing undo history
        // and restoring walls and floors, do not run on this path.
        base.Close();
    }

    public override void Close()
    {
        // Order matters here. EndDrawRoom runs only while still in DrawWall, and the mode must
        // already be Normal before SetFloor(false), which picks the floor look from
        // CurrentOpenType.
        MobileUIManager.GetWindow<MobileTipPanel>().SetMoveAnchor(true);
        MobileUIManager.GetWindow<MobileTipPanel>().CloseAllTips();
        if (CurrentOpenType == OpenType.DrawWall)
        {
            DrawRoomScript.drawRoomScript.EndDrawRoom();
        }
        CurrentOpenType = OpenType.Normal;
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.setUndoRedoStatus();
        CUserInterface.fnDrawWallEnd(string.Empty);
        setWall(false);
        ShareMethods.SetProduct(true);
        SetFloor(false);
        if (!GlobalObject.BoDaXianParent_2D.activeSelf)
        {
            GlobalObject.BoDaXianParent_2D.SetActive(true);
        }

        CSencesController.Instance.fnTwoClickCloseIOSUI("2");

        base.Close();
    }

    public void userUndoRedoDisplayStatus(string str)
    {
        // Expects JSON with canUndo and canRedo booleans; assigning through the properties updates
        // the buttons too.
        UndoRedoDisplayStatusData getMessageData = JsonMapper.ToObject<UndoRedoDisplayStatusData>(str);
        CanUnDo = getMessageData.canUndo;
        CanReDo = getMessageData.canRedo;
    }

    public OpenType getOpenType()
    {
        return CurrentOpenType;
    }
}
