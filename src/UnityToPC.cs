/*
 * Takes string messages, either JSON or short codes, from the scene and turns each into a panel
 * opened through UIBaseManger.GetWindow, a TopOpratePanel setting, or a field that other panels
 * read later (RenderResultJson, GroupsData, OntapRoomJson, ReturnData, IsShowTips). Some messages
 * call back into CUserInterface, for example to clear the program or to answer the smart-room
 * question. Messages with no PC panel go to Keep, which only logs them. OpenSavePanel,
 * OpenProductPanel, ShowPlanBar and OpenFacsimile hold the routing that several messages share.
 */
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The host of the PC build: every CUserInterface fn*ToIOS call comes here and does what the
/// native app does on iOS, with the designer's own panels.
/// </summary>
public class UnityToPC : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and null until an instance has awoken.
    /// </summary>
    public static UnityToPC unityToPC;

    /// <summary>
    /// Set by the top bar's save button, whose loading panel waits for the save data.
    /// </summary>
    public static bool isSaveData;

    /// <summary>
    /// The scene JSON of the last cloud render request (RenderImagePanel sends it).
    /// </summary>
    public string RenderResultJson;

    /// <summary>
    /// Which panel asked for the picture library: 0 PictureLibraryPanel, 1 GenerateKrPanoNavUrlPanel.
    /// </summary>
    public int OpenEffectPictureLibraryType;

    /// <summary>
    /// The FavoritesGroup JSON of the selected group, read by ClickFurnitureGroupPanel.
    /// </summary>
    public string GroupsData;

    /// <summary>
    /// True while the ceiling being drawn has areas that leaving would delete.
    /// </summary>
    public bool IsShowTips;

    /// <summary>
    /// Replaced by each _UserReturnRoomStyleAndTypeID message, parsed with LitJson.
    /// </summary>
    public OntapRoomJson OntapRoomJson;
    /// <summary>
    /// Replaced by each _UserReturnUnuserdProducts message just before the used-products panel
    /// opens.
    /// </summary>
    public returnUnuserdProducts ReturnData;

    /// <summary>
    /// No check here, so a later instance takes over the static reference.
    /// </summary>
    void Awake()
    {
        unityToPC = this;
    }

    #region 保存
    //保存户型数据
    public void _UserHouseSaveToDataBase(string json)
    {
        OpenSavePanel(json, false);
    }

    //另存为新户型
    public void _UserReturnSaveAsNewHouse(string json)
    {
        // Same routing as a plain save, except that newPlan is true: a save-as never saves
        // silently and never opens SaveWithEditPanel.
        OpenSavePanel(json, true);
    }

    /// <summary>
    /// The top bar saves a plan already on the server at once, under its loading panel. Otherwise
    /// the homeowner saves with YeZhuSolutionPanel; others with SaveWithEditPanel from the 3D menu
    /// (saveStatus 1) and with SaveClientSolutionPanel from the top bar or for a new plan.
    /// </summary>
    private void OpenSavePanel(string json, bool newPlan)
    {
        // isSaveData is read and cleared at once, so the top bar's flag applies only to the next
        // save message that arrives.
        bool topBar = isSaveData;
        isSaveData = false;
        HouseLayoutSolutionDto dto = JsonConvert.DeserializeObject<HouseLayoutSolutionDto>(json);
        // An id above 0 marks a plan the server already has. Example: top bar, plain save, id 0
        // skips this, closes the loading panel, and for a non-homeowner with saveStatus 1 opens
        // SaveWithEditPanel.
        if (topBar && !newPlan && dto.id > 0)
        {
            // Passes the currently selected client's data; the caller supplies no callback here.
            PCController.pcController.saveHouseLayoutSolution(dto, ZFTools.GetCurSelectClientDataJsonStr(), null);
            return;
        }
        // The top bar's loading and disabled save buttons give way to the panel, whose save opens
        // the loading again.
        if (topBar)
        {
            ZFTools.CloseLoadingPanel();
            UIBaseManger.GetWindow<TopOpratePanel>().setSaveBtnStatus(true);
        }
        // Identity is checked first, so a homeowner gets YeZhuSolutionPanel even for a save-as.
        if (ZFTools.PersonIdentity == CustomerIdentity.YeZhu)
        {
            UIBaseManger.GetWindow<YeZhuSolutionPanel>().Open(json);
        }
        else if (!newPlan && PCController.saveStatus == 1)
        {
            UIBaseManger.GetWindow<SaveWithEditPanel>().Open(json);
        }
        else
        {
            UIBaseManger.GetWindow<SaveClientSolutionPanel>().Open(json);
        }
    }

    //修改记录：0 无修改直接退出，其他先问是否保存
    public void _ModifyRecordMessageIOS(string type)
    {
        if (type == "0")
        {
            // Only "0" quits at once; any other value, including null, asks first. The "QuitUnity"
            // tag comes back in _UserClearCurrentProgramDataEnd, which then loads the scene.
            CUserInterface.userInterface.fnClearCurrentProgramData("QuitUnity");
        }
        else
        {
            UIBaseManger.GetWindow<NewBuildPanel>().IsExitPCApp = false;
            UIBaseManger.GetWindow<NewBuildPanel>().SetContent("是否保存当前方案？");
        }
    }

    //清理方案完成
    public void _UserClearCurrentProgramDataEnd(string message)
    {
        if (message == "QuitUnity")
        {
            // The tag sent to fnClearCurrentProgramData is echoed back here; any other tag only
            // closes the loading panel.
            UIBaseManger.GetWindow<LeftMenuManger>().LoadScene();
        }
        else
        {
            ZFTools.CloseLoadingPanel();
        }
    }

    //退出设计
    public void __BackToIosView()
    {
        // Takes the same path as _ModifyRecordMessageIOS with "0": clear the program, then load
        // the scene.
        CUserInterface.userInterface.fnClearCurrentProgramData("QuitUnity");
    }
    #endregion

    #region 2D
    //双击家具
    public void _UserHouseChickMessage2D(string json)
    {
        OpenProductPanel(json, false);
    }

    //双击处重叠多个家具：PC 取最上面的一个
    public void _UserHouseDoubleClickProsMessage2D(string json)
    {
        // JArray.Parse throws on JSON that is not an array. An empty array selects nothing, and
        // only the first entry is used.
        JArray list = JArray.Parse(json);
        if (list.Count > 0)
        {
            // A missing RoomProGUID casts to null, which is passed on as it is.
            CUserInterface.userInterface.fnSelectDoubleClickFurGUIDToU3D((string)list[0]["RoomProGUID"]);
        }
    }

    //双击墙或门窗洞
    public void _UserWindowAndDoorChickMessage2D(string json)
    {
        // Only the exact value "ClickWall" opens the wall panel; any other or missing methodType
        // opens the door panel.
        if ((string)JObject.Parse(json)["methodType"] == "ClickWall")
        {
            UIBaseManger.GetWindow<ClickWindowAndDoor>().Open(json);
        }
        else
        {
            UIBaseManger.GetWindow<ClickDoorPanel>().Open(json);
        }
    }

    //双击房间
    public void _UserRoomChickMessage2D(string json)
    {
        UIBaseManger.GetWindow<RoomChickMessage2DPanel>().Open(json);
    }

    //精确画墙完成
    public void _UserDrawSingleWallEnd(string json)
    {
        UIBaseManger.GetWindow<ClickSingleWallEndPanel>().Open(json);
    }

    //画完矩形房间：设置房间功能和风格
    public void _UserDrawRectRoomEnd(string json)
    {
        UIBaseManger.GetWindow<SaveRoomPanel>().Open(json);
    }

    //画点闭合出新房间
    public void _UserDrawPointAddedNewRoom()
    {
        // An empty string tells SaveRoomPanel that no room JSON came with the message.
        UIBaseManger.GetWindow<SaveRoomPanel>().Open(string.Empty);
    }

    public void _UserLongpressDeleteWall()
    {
        // The second argument tags which deletion the shared panel is confirming.
        UIBaseManger.GetWindow<DeleteMessagePanel>().OpenSetContent("是否删除该墙体?", "2dWall");
    }

    public void _UserLongpressDeleteRoom()
    {
        UIBaseManger.GetWindow<DeleteMessagePanel>().OpenSetContent("是否删除该房间?", "2dRoom");
    }

    public void _UserSplitGroupAlert()
    {
        UIBaseManger.GetWindow<DeleteMessagePanel>().OpenSetContent("是否拆分该组合?", "zuhe");
    }

    //撤销重做按钮状态
    public void _UserUndoRedoDisplayStatus(string json)
    {
        // The 2D flags and the 3D flags are kept apart on TopOpratePanel, and both flags of a pair
        // are overwritten by each message.
        UndoRedoDisplayStatusData data = JsonMapper.ToObject<UndoRedoDisplayStatusData>(json);
        UIBaseManger.GetWindow<TopOpratePanel>().CanUnDo = data.canUndo;
        UIBaseManger.GetWindow<TopOpratePanel>().CanReDo = data.canRedo;
    }

    public void _3DUserUndoRedoDisplayStatus(string json)
    {
        UndoRedoDisplayStatusData data = JsonMapper.ToObject<UndoRedoDisplayStatusData>(json);
        UIBaseManger.GetWindow<TopOpratePanel>()._3DCanUnDo = data.canUndo;
        UIBaseManger.GetWindow<TopOpratePanel>()._3DCanReDo = data.canRedo;
    }

    //套装按钮："1" 显示
    public void _UserSetZuHeBtnShowOrHidden(string value)
    {
        // Any value other than "1", including null, hides the button.
        UIBaseManger.GetWindow<TopOpratePanel>().CombineState = value == "1";
    }

    //新建户型的信息
    public void _DesignHouseLayoutInfoToPC(string json)
    {
        Keep("_DesignHouseLayoutInfoToPC", json);
    }

    public void _UserCurrentHouseLayoutGUID(string guid)
    {
        Keep("_UserCurrentHouseLayoutGUID", guid);
    }

    public void _UserInformCurrentHaveSomeRoom(string value)
    {
        Keep("_UserInformCurrentHaveSomeRoom", value);
    }

    public void _UserDragProDontAddLocal(string dontAdd)
    {
        Keep("_UserDragProDontAddLocal", dontAdd);
    }

    public void _UserCurrentAroundData(string json)
    {
        Keep("_UserCurrentAroundData", json);
    }

    //当前选中的组合，收藏组合时用
    public void __UserCurrentGroupData(string json)
    {
        // Kept raw without parsing; ClickFurnitureGroupPanel reads it.
        GroupsData = json;
    }

    //关闭弹出的面板
    public void _UserTwoClickCloseToIOSUI(string typeName)
    {
        // typeName is not used: whatever popup is open gets closed.
        UIBaseManger.ClosePopPanel();
    }
    #endregion

    #region 2D 3D 切换
    public void _ClickMapGoto3D()
    {
        TopOpratePanel top = UIBaseManger.GetWindow<TopOpratePanel>();
        // Acts only while GoandReturnState is false; ShowPlanBar acts only while it is true.
        if (!top.GoandReturnState)
        {
            top.goto3DReloadView();
        }
    }

    public void _ClickMapGoto2D()
    {
        ShowPlanBar();
    }

    //取消进入3D，已回到2D
    public void _return2D3DCancleFinsih()
    {
        ShowPlanBar();
    }

    /// <summary>
    /// Puts the top bar back to the plan, as its return button does, without asking the scene to
    /// leave 3D again.
    /// </summary>
    private void ShowPlanBar()
    {
        TopOpratePanel top = UIBaseManger.GetWindow<TopOpratePanel>();
        if (!top.GoandReturnState)
        {
            return;
        }
        // The view reloads first; the label, the To3dSprite image, the 2D menu and the camera
        // scale are then reset to the plan side.
        top.goto3DReloadView();
        top.selectEnterText.text = "进入3D";
        top.GoAndReturenImage.sprite = top.To3dSprite;
        UIBaseManger.GetWindow<LeftMenuManger>().change2D3DViewReloadMenu(false);
        top.SetCameraScale();
    }

    //是否有墙：有墙进入3D，否则提示
    public void _UserReturnCurrentHouseIsHaveWall(string json)
    {
        // Parsed with Newtonsoft. Without walls only a 1.5-second tip appears; with walls the
        // GoandReturnState setter does the switching.
        IsGoto3D data = JsonConvert.DeserializeObject<IsGoto3D>(json);
        if (data.IsHaveWall)
        {
            UIBaseManger.GetWindow<TopOpratePanel>().GoandReturnState = true;
        }
        else
        {
            ZFTools.AlertTips("请先绘制户型", 1.5f);
        }
    }
    #endregion

    #region 3D 双击
    public void _UserHouseChickEvent3D(string json)
    {
        OpenProductPanel(json, true);
    }

    /// <summary>
    /// A DoubleClickProduct opens the group panel for a grouped product, the chair panel for a chair
    /// around a table, else the product panel; a bare RoomProductDto (a material) opens the 3D
    /// product panel.
    /// </summary>
    private void OpenProductPanel(string json, bool is3D)
    {
        JObject data = JObject.Parse(json);
        // A missing RoomProduct, or one set to JSON null, goes to the 3D panel even for a 2D
        // double-click.
        if (data["RoomProduct"] == null || data["RoomProduct"].Type == JTokenType.Null)
        {
            UIBaseManger.GetWindow<HouseChick3DEventPanel>().Open(json);
        }
        else if ((int?)data["isGroup"] == 1)
        {
            UIBaseManger.GetWindow<ClickFurnitureGroupPanel>().Open(json);
        }
        else if ((int?)data["Type"] == 2)
        {
            // Is3D is set before Open so that the panel already sees it while opening.
            UIBaseManger.GetWindow<PutChairGroupPanel>().Is3D = is3D;
            UIBaseManger.GetWindow<PutChairGroupPanel>().Open(json);
        }
        else if (is3D)
        {
            UIBaseManger.GetWindow<HouseChick3DEventPanel>().Open(json);
        }
        else
        {
            UIBaseManger.GetWindow<HouseClickMessagePanel>().Open(json);
        }
    }

    public void _UserWindowAndDoorChickMessage3D(string json)
    {
        UIBaseManger.GetWindow<ClickWinsowAndDoorMessag3DPanel>().Open(json);
    }

    public void _UserHouseChickHoleMessage3D(string json)
    {
        UIBaseManger.GetWindow<Click3DHolePanel>().Open(json);
    }

    //造型顶
    public void _UserHouseChickFurrMessage(string json)
    {
        UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>().Open(json);
    }

    //造型墙
    public void _UserHouseChickSculptureMessage3D(string json)
    {
        UIBaseManger.GetWindow<HouseChickScuplature3DPanel>().Open(json);
    }

    //墙饰
    public void _UserHouseChickWallDecorMessage3D(string json)
    {
        UIBaseManger.GetWindow<HouseChickWallDecorMessagePanel>().Open(json);
    }

    //腰线
    public void _UserYaoXianMessageToiOS(string json)
    {
        UIBaseManger.GetWindow<HouseClickYaoXian3DPanel>().Open(json);
    }

    //踢脚线、顶线："产品ID_高度_类型或GUID"
    public void _UserHouseChickTiJiaoXianAndDingXian(string value)
    {
        UIBaseManger.GetWindow<HouseClickTiJiaoXian3DPanel>().Open(value);
    }

    //硅藻泥商品和素材
    public void _UserHouseClickGuiZaoni3D(string json)
    {
        UIBaseManger.GetWindow<HouseClickGuiZaoNi3Dpanel>().Open(json);
    }

    //地砖规格："尺寸_0_产品ID"
    public void _UserCiZhuanViewMessageToiOS(string value)
    {
        UIBaseManger.GetWindow<CiZhuanViewMessagePanel>().Open(value);
    }

    //双击加载中的模型
    public void _UserDeleteLoadingBoxMessage()
    {
        UIBaseManger.GetWindow<DeleteLoadingBoxPanel>().Open(string.Empty);
    }

    public void _UserDoubleClickPinHua(string json)
    {
        Keep("_UserDoubleClickPinHua", json);
    }

    public void _UserHouseChickCeilingLightMessage3D(string json)
    {
        Keep("_UserHouseChickCeilingLightMessage3D", json);
    }

    //双击灯光：渲染的灯光设置开着时在其右侧打开该灯的设置；否则 203 球光，201/202/204 面光，其余点光
    public void _UserClickLight(string json)
    {
        // A missing lightType gives null and falls through to ClickLightPanel.
        string lightType = (string)JObject.Parse(json)["clickLight"]["lightType"];
        RenderImageLightSettingPanel setting = UIBaseManger.GetWindow<RenderImageLightSettingPanel>();
        // An open light-setting panel takes priority over every light type.
        if (setting.gameObject.activeSelf)
        {
            setting.OpenLightSetting((string)JObject.Parse(json)["clickLight"]["GUID"]);
        }
        else if (lightType == "203")
        {
            UIBaseManger.GetWindow<ClickMianGuangQiuPanel>().Open(json);
        }
        else if (lightType == "201" || lightType == "202" || lightType == "204")
        {
            UIBaseManger.GetWindow<ClickMianGuangPanel>().Open(json);
        }
        else
        {
            UIBaseManger.GetWindow<ClickLightPanel>().Open(json);
        }
    }

    //测量
    public void _UserFnMeasureMentData(string json)
    {
        // Reached through HouseUIManger rather than UIBaseManger.
        HouseUIManger.Instance.MeaasurePanel.Open(json);
    }
    #endregion

    #region 吊顶
    //双击天花：画吊顶区域
    public void _UserDoubleCeilingPartition()
    {
        // The left menu and top bar close so the drawing panel stands alone.
        UIBaseManger.GetWindow<LeftMenuManger>().Close();
        UIBaseManger.GetWindow<TopOpratePanel>().Close();
        UIBaseManger.GetWindow<ClickDrawCeilPanel>().Open(string.Empty);
    }

    public void _UserDrawCeilingPartitionEnd()
    {
        ClickDrawCeilPanel panel = UIBaseManger.GetWindow<ClickDrawCeilPanel>();
        // Ignored when the drawing panel is closed.
        if (panel.gameObject.activeSelf)
        {
            panel.DrawState = false;
        }
    }

    //退出画吊顶前：是否已画了区域（"1"/"true"）
    public void _UserExitCeilingDrawFeedbackInformation(string value)
    {
        // Null becomes empty; whitespace and quotes are trimmed and the text is lowercased.
        // Example: " \"TRUE\"" gives "true", so IsShowTips becomes true.
        string v = value == null ? string.Empty : value.Trim().Trim('"').ToLower();
        IsShowTips = v == "1" || v == "true";
    }

    public void _UserDoubleCeilingPartitionModify(string json)
    {
        Keep("_UserDoubleCeilingPartitionModify", json);
    }
    #endregion

    #region 波打线
    //波打线产品已放入：手动绘制
    public void _UserCreateBoDaXianMessageToiOS()
    {
        // Hand drawing always starts; the drawing panel and the hidden bars appear only in 3D.
        CUserInterface.userInterface.CreateBoDaXianByStr("Hand");
        if (ShareMethods.is3D)
        {
            UIBaseManger.GetWindow<LeftMenuManger>().Close();
            UIBaseManger.GetWindow<TopOpratePanel>().Close();
            UIBaseManger.GetWindow<ClickShowBoDaXianPanel>().Open(string.Empty);
        }
    }

    //"1" 绘制完成，"0" 继续
    public void _UserHandBoDaXianComplete(string value)
    {
        ClickShowBoDaXianPanel panel = UIBaseManger.GetWindow<ClickShowBoDaXianPanel>();
        // "0" or any other value keeps drawing. "1" with the panel closed changes nothing.
        if (value == "1" && panel.gameObject.activeSelf)
        {
            UIBaseManger.GetWindow<LeftMenuManger>().Open(string.Empty);
            UIBaseManger.GetWindow<TopOpratePanel>().Open(string.Empty);
            panel.Close();
        }
    }

    public void _UserBoDaXianMessageToiOS(string value)
    {
        Keep("_UserBoDaXianMessageToiOS", value);
    }
    #endregion

    #region 写真
    //写真图片已载入
    public void _UserLoadFacsimileImageEnd()
    {
        OpenFacsimile();
    }

    //实际尺寸确认：上传并识别
    public void _UserFacsimileRealScaleEnd(string json)
    {
        FacsimilePanel panel = UIBaseManger.GetWindow<FacsimilePanel>();
        // Opens the panel when the load-end message did not, because Unity cannot start a
        // coroutine on an inactive object.
        if (!panel.gameObject.activeSelf)
        {
            OpenFacsimile();
        }
        panel.StartCoroutine(panel.UploadImage(json));
    }

    /// <summary>
    /// FacsimilePanel stands alone until the scan is accepted or cleared (it then reopens the others).
    /// </summary>
    private void OpenFacsimile()
    {
        // Every other panel closes before the flag is set and the facsimile panel opens.
        UIBaseManger.Instance.CloseAll();
        UIBaseManger.GetWindow<TopOpratePanel>().fascimlie = true;
        UIBaseManger.GetWindow<FacsimilePanel>().Open(string.Empty);
    }
    #endregion

    #region 效果图 渲染
    //效果图库数据
    public void _UserOpenEffectPictureLibrary(string json)
    {
        // The requesting panel sets OpenEffectPictureLibraryType beforehand; any value other than
        // 1 goes to PictureLibraryPanel.
        if (OpenEffectPictureLibraryType == 1)
        {
            UIBaseManger.GetWindow<GenerateKrPanoNavUrlPanel>().createGObjByData(json);
        }
        else
        {
            UIBaseManger.GetWindow<PictureLibraryPanel>().createGObjByData(json);
        }
    }

    public void _UserCaptureEffectPictureEnd()
    {
        ZFTools.AlertTips("截图已保存到图库", 1.5f);
    }

    //新效果图：打开着的图库重新载入
    public void _UserCreateEffectPictureEndAddDB(string json)
    {
        PictureLibraryPanel panel = UIBaseManger.GetWindow<PictureLibraryPanel>();
        if (panel.gameObject.activeSelf)
        {
            // Opening it again reloads the library; a closed library is left alone.
            panel.Open(string.Empty);
        }
    }

    public void _UserCreateCloudRenderResultEnd(string json)
    {
        // Kept raw and replaced by each new result.
        RenderResultJson = json;
    }

    //"1" 可以云渲染
    public void _UserSetCloudRenderBtnStatus(string value)
    {
        // Any value other than "1" disables the button.
        UIBaseManger.GetWindow<TopOpratePanel>().worldRenderBtn.interactable = value == "1";
    }

    //机位列表
    public void _returnRenderCameraListToiOS(string json)
    {
        RenderImagePanel panel = UIBaseManger.GetWindow<RenderImagePanel>();
        if (panel.gameObject.activeSelf)
        {
            // The JSON is not used; an open RenderImagePanel refreshes its own list.
            panel.RefreshRenderCamera();
        }
    }

    public void _UserPanoImgDisplayEnd()
    {
        Keep("_UserPanoImgDisplayEnd", string.Empty);
    }

    //小模型换材质结束
    public void _UserMiniModelMaterialComplete()
    {
        UIBaseManger.GetWindow<SetCameraScalePanel>().Open(string.Empty);
    }

    //打印数据：报价单
    public void _UserFnGetPrintData(string json)
    {
        // JsonValue must be set before Open, which passes null.
        QuotationOrderPanel.Instance.JsonValue = json;
        QuotationOrderPanel.Instance.Open(null);
    }
    #endregion

    #region 智能样板间
    public void _UserReturnRoomStyleAndTypeID(string json)
    {
        OntapRoomJson = JsonMapper.ToObject<OntapRoomJson>(json);
    }

    //已用和未用的产品；可取消使用样板间
    public void _UserReturnUnuserdProducts(string json)
    {
        ReturnData = JsonMapper.ToObject<returnUnuserdProducts>(json);
        // The left menu shows AIRoomPanel with its used-products view, then the cancel panel
        // opens.
        UIBaseManger.GetWindow<LeftMenuManger>().OpenSinglePanel<AIRoomPanel>().ShowUsedPanel();
        AiRoomCancelPanel.Instance.Open();
    }

    //不能放样板间："0" 缺门窗，"2" 没放在地面上，"3" 没有数据
    public void _UserReturnIsApplyNoopsuchePut(string num)
    {
        // Other codes, such as "1", show nothing.
        switch (num)
        {
            case "0":
                ZFTools.AlertTips("房间需要有门，并有窗户或门洞，才能使用智能样板间");
                break;
            case "2":
                ZFTools.AlertTips("请把智能样板间拖到房间的地面上");
                break;
            case "3":
                ZFTools.AlertTips("该智能样板间暂无数据");
                break;
        }
    }

    //是否继续："1" 替换家具，"2" 改房间类型，"3" 两者
    public void _UserReturniOSAiRoomHaveDataIsContinue(string num)
    {
        // This message covers "1" and any other value.
        string message = "当前房间已有家具，是否替换为智能样板间？";
        if (num == "2")
        {
            message = "智能样板间与当前房间类型不同，使用后将改变房间类型，是否继续？";
        }
        else if (num == "3")
        {
            message = "当前房间已有家具且类型不同，是否替换为智能样板间并改变房间类型？";
        }
        GlobalAlterPanel.Instance.Open(message, "取消", "确定", string.Empty, result =>
        {
            // A true result sends "1" and a false one "0".
            CUserInterface.userInterface.fnAiRoomIsContinue(result ? "1" : "0");
        });
    }

    public void _UserReturnAiRoomComplete()
    {
        ZFTools.CloseLoadingPanel();
    }
    #endregion

    #region 提示 加载
    public void _newAlertCommonToast(string json)
    {
        PromptData data = JsonConvert.DeserializeObject<PromptData>(json);
        // Only the message field of the JSON is shown.
        ZFTools.AlertTips(data.message);
    }

    //"1" 显示加载，"0" 关闭
    public void _UserSetLoadingView(string value)
    {
        // Only "1" shows the loading panel; any other value closes it.
        if (value == "1")
        {
            ZFTools.OpenLoadingPanel("正在加载，请稍候...");
        }
        else
        {
            ZFTools.CloseLoadingPanel();
        }
    }

    public void ShowProgress(string value)
    {
        // The raw value is passed on without parsing.
        LoadingPanel.loadingPanel.ShowProgress(value);
    }

    /// <summary>
    /// An event that only the native app shows: the designer's log keeps it.
    /// </summary>
    private void Keep(string name, string value)
    {
        // Only a log line with the message name and value; nothing else changes.
        Debug.Log("UnityToPC." + name + " " + value);
    }
    #endregion
}
