/*
 * Drives the top toolbar of the floor-plan editor by turning button and toggle clicks into calls
 * on CUserInterface, CSencesController and UIBaseManger windows, and mirroring the resulting state
 * back onto the controls. Init wires every listener once, and Start re-syncs the two drawing
 * toggles one frame later. Paired flags such as the lock, floor-plan and 2D/3D states are kept in
 * private fields behind setters that update the engine and the button image and label together.
 * Switching to 3D happens in two steps: GoandReturnState(true) asks the engine to go 3D, and
 * goto3DReloadView later commits the state and swaps the view objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//左边最上排功能按钮
public class TopOpratePanel : UIBase
{
    /// <summary>
    /// Invoked from the Is3DState setter with the new value before the backing field is updated, so
    /// handlers reading Is3DState still see the old state.
    /// </summary>
    public Action<bool> StateChangeHandle;

    public Toggle drawRoomBtn;
    public Toggle drawWallBtn;
    public GameObject DrawGroup;
    public Button lastBtn;
    public Button nextBtn;

    public Button planeSaveBtn;
    public Button planeLockBtn;
    public Toggle planedisBtn;

    public Button planeCombineBtn;

    public Button worldSaveBtn;
    public Button worldLockBtn;
    public Button worldRenderBtn;
    public Button worldPhotoBtn;

    public Button _3dLastBtn;
    public Button _3dNextBtn;

    public GameObject planGame;
    public GameObject worldGame;
    public GameObject birdGame;
    public Button planAndWorldBtn;

    public Button captureBtn;
    public Button libraryBtn;

    public Button setwallBtn;
    public GameObject selectwallpanel;
    private bool ShowWallMode=false;
    public Button fullwallBtn;
    public Button halfwallBtn;
    public Button nonewallBtn;

    public Button renderBtn;

    public Button ShowFasBtn;
    public Text ShowFasText;
    public Text selectEnterText;
    public Text select2DLockText;
    public Text select3DLockText;

    /// <summary>
    /// Equals 120/255 on each channel, the gray used by ChangeToggleState for an unselected
    /// toggle's label.
    /// </summary>
    Color TextGray = new Color(0.47058824f, 0.47058824f, 0.47058824f);


    public Sprite LockedSprite;
    public Sprite UnLockSprite;
    public Sprite ShowFas;
    public Sprite HideFas;
    public Sprite To3dSprite;
    public Sprite To2dSprite;



    private bool is3DState = false;
    public bool Is3DState
    {
        get { return is3DState; }
        // Only this class can set it; the handler fires on every assignment, even when the value
        // does not change.
        private set
        {
            if (StateChangeHandle != null)
            {
                StateChangeHandle(value);
            }
            is3DState = value;
        }
    }

    private bool canUndo = false;
    public bool CanUnDo
    {
        get { return canUndo; }
        // No equality check, so each assignment pushes interactable onto the button again.
        set
        {
            lastBtn.interactable = value;
            canUndo = value;
        }
    }
    private bool canRedo = false;
    public bool CanReDo
    {
        get { return canRedo; }
        set
        {
            nextBtn.interactable = value;
            canRedo = value;
        }
    }

    private bool _3DcanUndo = false;
    public bool _3DCanUnDo
    {
        get { return _3DcanUndo; }
        set
        {
            _3dLastBtn.interactable = value;
            _3DcanUndo = value;
        }
    }

    private bool _3DcanRedo = false;
    public bool _3DCanReDo
    {
        get { return _3DcanRedo; }
        set
        {
            _3dNextBtn.interactable = value;
            _3DcanRedo = value;
        }
    }

    private bool combineState = false;
    public bool CombineState
    {
        get { return combineState; }
        set
        {
            planeCombineBtn.interactable = value;
            combineState = value;
        }
    }

    private bool planeLockState = false;
    public bool PlaneLockState
    {
        get
        {
            return planeLockState;
        }
        set
        {
            // Skipping equal values avoids sending a redundant lock command to the engine and
            // re-setting the sprites.
            if (value == planeLockState)
                return;
            // The engine receives "true" or "false" in lower case here, while the 3D lock below
            // sends bool.ToString() unchanged.
            CUserInterface.userInterface.fnLockWallAndPoint(value.ToString().ToLower());
            planeLockState = value;
            PlaneLockImage.sprite = value ? LockedSprite : UnLockSprite;
            PlaneLockText.text = value ? "已锁定" : "锁定";
            // The drawing tools are hidden while the plan is locked and shown again when it is
            // unlocked.
            DrawGroup.SetActive(!value);
        }
    }

    private Image planeLockImage;
    /// <summary>
    /// Looked up once on first access from the lock button's child named "Image" and then cached,
    /// so that child must exist before first use.
    /// </summary>
    public Image PlaneLockImage
    {
        get
        {
            if (planeLockImage == null)
            {
                planeLockImage = planeLockBtn.transform.Find("Image").GetComponent<Image>();
            }
            return planeLockImage;
        }
    }
    private Text planeLockText;
    public Text PlaneLockText
    {
        get
        {
            if (planeLockText == null)
            {
                planeLockText = planeLockBtn.transform.Find("Text").GetComponent<Text>();
            }
            return planeLockText;
        }
    }

    private bool worldLockState = false;
    public bool WorldLockState
    {
        get
        {
            return worldLockState;
        }
        set
        {
            if (value == worldLockState)
                return;
            // Sends "True" or "False" as bool.ToString produces them.
            CUserInterface.userInterface.fnLock3D(value.ToString());
            worldLockState = value;
            WorldLockImage.sprite = value ? LockedSprite : UnLockSprite;
            WorldLockText.text = value ? "已锁定" : "锁定";
        }
    }

    private Image worldLockImage;
    public Image WorldLockImage
    {
        get
        {
            if (worldLockImage == null)
            {
                worldLockImage = worldLockBtn.transform.Find("Image").GetComponent<Image>();
            }
            return worldLockImage;
        }
    }
    private Text worldLockText;
    public Text WorldLockText
    {
        get
        {
            if (worldLockText == null)
            {
                worldLockText = worldLockBtn.transform.Find("Text").GetComponent<Text>();
            }
            return worldLockText;
        }
    }


    private bool showFasState = false;
    public bool ShowFasState
    {
        get
        {
            return showFasState;
        }
        set
        {
            if (value == showFasState)
                return;
            // The engine takes the floor-plan visibility as the word "open" or "close".
            string isOpen = value ? "open" : "close";
            CUserInterface.userInterface.fnSetfacsimile3D(isOpen);
            showFasState = value;
            ShowFasStateImage.sprite = value ? ShowFas : HideFas;
            ShowFasStateText.text = value ? "显示底图" : "隐藏底图";
        }
    }

    private Image showFasStateImage;
    public Image ShowFasStateImage
    {
        get
        {
            if (showFasStateImage == null)
            {
                showFasStateImage = ShowFasBtn.transform.Find("Image").GetComponent<Image>();
            }
            return showFasStateImage;
        }
    }
    private Text showFasStateText;
    public Text ShowFasStateText
    {
        get
        {
            if (showFasStateText == null)
            {
                showFasStateText = ShowFasBtn.transform.Find("Text").GetComponent<Text>();
            }
            return showFasStateText;
        }
    }

    private bool goandReturnState = false;
    public bool GoandReturnState
    {
        get
        {
            return goandReturnState;
        }
        set
        {
            // Ignoring the current value keeps a double click from sending the go or return
            // command twice.
            if (value == goandReturnState) return;
            if (value)
            {
                // Lets the loading screen started by the 3D switch offer a cancel option; this is
                // skipped if no loading panel exists yet.
                if (LoadingPanel.loadingPanel != null)
                {
                    LoadingPanel.loadingPanel.cancelType = LoadingCancelType.ShowCancle;
                }
                CUserInterface.userInterface.fnGo3D();
                // Writes the field directly instead of using PlaneLockState, so no unlock command
                // is sent and the lock sprite and label are not updated.
                planeLockState = false;
                // Turning the toggle off fires its listener, which ends distance measuring if it
                // was running; a Toggle raises onValueChanged only when the value actually
                // changes.
                planedisBtn.isOn = false;
                SetCameraScale();
            }
            else
            {
                CUserInterface.userInterface.fnCommonFromIOS("Return_3D");
                Is3DState = value;
                planGame.SetActive(!value);
                worldGame.SetActive(value);
                birdGame.SetActive(value);
                goandReturnState = value;
                UIBaseManger.GetWindow<LeftMenuManger>().change2D3DViewReloadMenu(false);
                // Going through the setter sends the unlock command only if the 3D view was
                // locked.
                WorldLockState = false;
                SetCameraScale();
                selectEnterText.text = "进入3D";
                GoAndReturenImage.sprite = To3dSprite;
            }
        }
    }
    /// <summary>
    /// Commits the 2D-to-3D switch. tp is the opposite of the current state, so when called from 2D
    /// it is true. Home mode shows the bird view rather than the world view, closes the left menu
    /// and right-bottom panels, and shows the floor-plan button only when a floor-plan image name
    /// is set and its load did not fail. In other modes the world view is shown.
    /// </summary>
    public void goto3DReloadView()
    {

        bool tp = !GoandReturnState;
        Is3DState = tp;
        selectEnterText.text = "进入2D";
        GoAndReturenImage.sprite = To2dSprite;
        // In home mode worldGame is left as it was; only the plan and bird views are toggled.
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            planGame.SetActive(!tp);
            birdGame.SetActive(tp);
            UIBaseManger.GetWindow<LeftMenuManger>().Close();
            UIBaseManger.GetWindow<RightBottomPanel>().Close();
            if (!string.IsNullOrEmpty(ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.facsimileImagename) && !DrawRoomScript.drawRoomScript.FailedLoadFas)
            {

                ShowFasBtn.gameObject.SetActive(true);
            }
            else
            {

                ShowFasBtn.gameObject.SetActive(false);
            }

        }
        else
        {
            planGame.SetActive(!tp);
            worldGame.SetActive(tp);
        }

        goandReturnState = tp;
        UIBaseManger.GetWindow<LeftMenuManger>().change2D3DViewReloadMenu(true);
    }


    /// <summary>
    /// Seeds the zoom panel from the current camera. In 3D it uses the orbit camera's ideal
    /// distance, clamped between 1 and 20. In 2D it uses the plan's current scale within the
    /// platform's minimum and maximum. The branch follows ShareMethods.is3D, not Is3DState.
    /// </summary>
    public void SetCameraScale()
    {
        if (ShareMethods.is3D)
        {
            float scale = GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().IdealDistance;
            UIBaseManger.GetWindow<SetCameraScalePanel>().SetInitValue(scale, 1, 20);
        }
        else
        {
            float scale = DrawRoomScript.drawRoomScript.curScaleSize;
            UIBaseManger.GetWindow<SetCameraScalePanel>().SetInitValue(scale, PlatformDefaultValue.minScaleSize, PlatformDefaultValue.maxScaleSize);
        }
    }

    public bool isCanGoTo3D { get; set; }

    private Image goAndReturenImage;
    public Image GoAndReturenImage
    {
        get
        {
            if (goAndReturenImage == null)
            {
                goAndReturenImage = planAndWorldBtn.transform.Find("Image").GetComponent<Image>();
            }
            return goAndReturenImage;
        }
    }

    public bool fascimlie;

    /// <summary>
    /// 绘制的时候选中按钮
    /// </summary>
    public void DrawSpriteChange()
    {
        // Setting isOn raises each toggle's listener when the value changes, so this sync can
        // itself send draw-mode commands to the engine.
        drawRoomBtn.isOn = DrawRoomScript.drawRoomScript.isDrawRectRoom;
        drawWallBtn.isOn = DrawRoomScript.drawRoomScript.isDrawRoom;
    }

    public override void Init()
    {
        drawRoomBtn.onValueChanged.AddListener(a =>
        {
            // Turning off the room toggle while a rectangle room is being drawn cancels drawing.
            // Turning it on starts room drawing and switches the wall toggle off, so at most one
            // draw toggle is on.
            if (drawRoomBtn.isOn == false && DrawRoomScript.drawRoomScript.isDrawRectRoom == true)
            {
                CUserInterface.userInterface.fnFullScreenBack();
            }
            else if (drawRoomBtn.isOn == true)
            {
                CUserInterface.userInterface.fnCommonFromIOS("DrawRoom");
                // This assignment fires the wall toggle's listener, which cancels wall drawing if
                // it is in progress.
                drawWallBtn.isOn = false;
            }
            ClearPopUI();
            ChangeToggleState(drawRoomBtn);
        });

        drawWallBtn.onValueChanged.AddListener(a =>
        {

            if (drawWallBtn.isOn == false && DrawRoomScript.drawRoomScript.isDrawRoom == true)
            {
                CUserInterface.userInterface.fnFullScreenBack();
            }
            else if (drawWallBtn.isOn == true)
            {
                CUserInterface.userInterface.fnCommonFromIOS("DrawHouse");
                drawRoomBtn.isOn = false;
            }
            ChangeToggleState(drawWallBtn);
            ClearPopUI();
        });

        lastBtn.onClick.AddListener(() =>
        {
            CUserInterface.userInterface.fnUndoOrRedoOperation_Undo();
            // Toggles are not re-synced while walls are being drawn. Otherwise an undo can change
            // the drawing flags, and the toggles are updated to match.
            if (!DrawRoomScript.drawRoomScript.isDrawRoom)//墙体绘制中按钮跳转
            {
                DrawSpriteChange();//状态会发生改变，状态按钮也发生变化
            }
            ClearPopUI();
        });
        nextBtn.onClick.AddListener(() =>
        {
            CUserInterface.userInterface.fnUndoOrRedoOperation_Redo();
            if (!DrawRoomScript.drawRoomScript.isDrawRoom)
            {
                DrawSpriteChange();
            }
            ClearPopUI();
        });

        planeCombineBtn.onClick.AddListener(() =>
        {
            // Turning the distance toggle off runs its listener, which ends measuring before the
            // combine panel opens.
            if (ShareMethods.shareMethods.isMeasuringDistance)
            {
                planedisBtn.isOn = false;
            }
            CSencesController.Instance.fnOpenOrCloseAddGroup("0");
            ClearPopUI();
            UIBaseManger.GetWindow<LeftMenuManger>().CloseActivityPanel();
            UIBaseManger.GetWindow<CombinePanel>().Open(string.Empty);
        });


        planeSaveBtn.onClick.AddListener(() =>
        {
            saveBtnAction();
        });

        planeLockBtn.onClick.AddListener(() =>
        {
            PlaneLockState = !PlaneLockState;
            ClearPopUI();
        });

        _3dLastBtn.onClick.AddListener(() =>
        {
            UIBaseManger.ClosePopPanel();
            CSencesController.Instance.fnUndoOrRedoOperation3D(UndoOrRedoStatus.UndoStatus);
        });
        _3dNextBtn.onClick.AddListener(() =>
        {
            UIBaseManger.ClosePopPanel();
            CSencesController.Instance.fnUndoOrRedoOperation3D(UndoOrRedoStatus.RedoStatus);
        });

        worldLockBtn.onClick.AddListener(() =>
        {
            WorldLockState = !WorldLockState;
            ClearPopUI();
        });
        worldSaveBtn.onClick.AddListener(() =>
        {
            saveBtnAction();
        });

        worldRenderBtn.onClick.AddListener(() =>
        {
            // Rendering needs a network connection and VIP status; without VIP the VIP panel opens
            // with an empty callback, and offline a tip is shown for 2.5 seconds.
            if (ZFTools.IsConnectInternet())
            {
                if (ZFTools.IsVip)
                {
                    UIBaseManger.GetWindow<RenderImagePanel>().Open("Normal");
                }
                else
                {
                    VipPanel.Instance.Open(() =>
                    {
                    });
                }
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有检查到网络，请检查网络", 2.5f);
            }
        });

        worldPhotoBtn.onClick.AddListener(() =>
        {
            UIBaseManger.GetWindow<PictureLibraryPanel>().Open(string.Empty);
        });

        planedisBtn.onValueChanged.AddListener(n =>
        {
            if (n == true)
            {
                CUserInterface.userInterface.fnStartProductDistance();
            }
            else
            {
                CUserInterface.userInterface.fnEndProductDistance();
            }
            ChangeToggleState(planedisBtn);
        });
        planAndWorldBtn.onClick.AddListener(() =>
        {
            // Reads the field rather than the property, so while a 3D switch is pending (field
            // still false) another click asks for 3D again.
            GoandReturnState = !goandReturnState;
            ClearPopUI();
            UIBaseManger.GetWindow<LeftMenuManger>().CloseActivityPanel();
            UIBaseManger.GetWindow<LeftMenuManger>().Open(string.Empty);
            UIBaseManger.GetWindow<RightBottomPanel>().Open(string.Empty);
        });
        captureBtn.onClick.AddListener(() =>
        {
            ZFTools.HideAlert();
            CUserInterface.userInterface.fnProCaptureEffectPicture(string.Empty);
        });
        libraryBtn.onClick.AddListener(() =>
        {
            UIBaseManger.GetWindow<PictureLibraryPanel>().Open(string.Empty);
        });
        setwallBtn.onClick.AddListener(() =>
        {
            // The wall-height picker opens and closes on each click; choosing full, half or none
            // below closes it and sends that word to the engine.
            ShowWallMode = !ShowWallMode;
            selectwallpanel.SetActive(ShowWallMode);
        });
        renderBtn.onClick.AddListener(() =>
        {
            if (ZFTools.IsConnectInternet())
            {
                if (ZFTools.IsVip)
                {
                    UIBaseManger.ClosePopPanel();
                    // Same network and VIP check as the world render button, but the render panel
                    // is opened in "BirdView" mode and open pop panels are closed first.
                    UIBaseManger.GetWindow<RenderImagePanel>().Open("BirdView");
                }
                else
                {
                    VipPanel.Instance.Open(() =>
                    {
                    });
                }
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有检查到网络，请检查网络", 2.5f);
            }
        });

        ShowFasBtn.onClick.AddListener(() =>
        {
            ShowFasState = !ShowFasState;
        });
        fullwallBtn.onClick.AddListener(() =>
        {
            ShowWallMode = false;
            selectwallpanel.SetActive(ShowWallMode);
            CUserInterface.userInterface.fnHomeModeWallHeight("full");
        });
        halfwallBtn.onClick.AddListener(() =>
        {
            ShowWallMode = false;
            selectwallpanel.SetActive(ShowWallMode);
            CUserInterface.userInterface.fnHomeModeWallHeight("half");
        });
        nonewallBtn.onClick.AddListener(() =>
        {
            ShowWallMode = false;
            selectwallpanel.SetActive(ShowWallMode);
            CUserInterface.userInterface.fnHomeModeWallHeight("none");
        });


    }
    /// <summary>
    /// Selected toggles get a white image and label. Unselected ones get the green image tint and
    /// the gray label. It needs children named "Image" and "Text".
    /// </summary>
    void ChangeToggleState(Toggle toggle)
    {
        toggle.transform.Find("Image").GetComponent<Image>().color = toggle.isOn ? Color.white : PCController.textGreenColor;
        toggle.transform.Find("Text").GetComponent<Text>().color = toggle.isOn ? Color.white : TextGray;
    }
    /// <summary>
    /// Used by both save buttons. It resets the auto-save timer, disables both buttons until
    /// setSaveBtnStatus(true) is called, shows the loading panel, sets saveStatus to 0 and
    /// isSaveData so the save callback can handle the result, then sends a SaveDataBaseDto(0, 1) as
    /// JSON to the engine.
    /// </summary>
    public void saveBtnAction()
    {
        AutoSave.autoSaveCurTimer = 0;
        setSaveBtnStatus(false);
        LoadingPanel.loadingPanel.openLoading();
        PCController.saveStatus = 0; // 回调的时候判断是3d还是2d保存
        UnityToPC.isSaveData = true;
        SaveDataBaseDto isSave = new SaveDataBaseDto(0, 1);
        CUserInterface.userInterface.fnModifySaveDataBase(isSave.toJsonStr());
        ClearPopUI();
    }
    public void setSaveBtnStatus(bool isEnable)
    {
        planeSaveBtn.GetComponent<Button>().interactable = isEnable;
        worldSaveBtn.GetComponent<Button>().interactable = isEnable;
    }

    /// <summary>
    /// The toggle sync is deferred to the end of the first frame, after the other Start and Update
    /// calls of that frame, so it reads the drawing flags once they are set.
    /// </summary>
    protected override void Start()
    {
        StartCoroutine(Wait());
    }
    System.Collections.IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        DrawSpriteChange();//状态会发生改变，状态按钮也发生变化

    }

    /// <summary>
    /// Called after most toolbar actions so that a stale pop-up does not stay over the changed
    /// view.
    /// </summary>
    private void ClearPopUI()
    {
        UIBaseManger.ClosePopPanel();
    }
}
