/*
 * Drives the 2D floor-plan editor scene. It keeps a static instance for other scripts, and on
 * desktop scene loads it either opens the save panel or loads the current layout JSON. Each frame
 * it tracks mouse buttons, and it either moves a follower object to the pointer while a room is
 * drawn or marks the point under the cursor. Update also polls a pending-download dictionary; once
 * it is empty, it ends the house-loading state and tells the host to hide its loading indicator. A
 * scanning path builds a house layout from a scan DTO, saves a square screenshot and the layout
 * JSON, then reports over TCP or, in local test mode, moves on to the next JSON file.
 */
using System;
using System.IO;
using System.Timers;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// Created and initialised in Start, so it is only usable from Start onward; Update uses it to
    /// compute the angle of a hovered wall.
    /// </summary>
    [HideInInspector]
    public MathD shareMathD;

    public GameObject mianGuang_Heng;                       // 预制体面光-横光
    public GameObject mianGuang_Shu;                        // 预制体面光-竖光    
    public GameObject mianGuang_Qiu;                        // 预制体面光
    public GameObject SheDeng;                              // 预制体射灯
    public GameObject wallSelectAlertAnimationPrefab;       // 预制勾股定理墙长计算
    public GameObject pointPrefab;                          // 墙体点
    public GameObject wallPrefab;                           // 墙体
    public GameObject houseParent;                          // house 父物体    
    public GameObject BGanchor;                             // 背景图像
    public GameObject floorPrefab;                          // 预制地板
    public GameObject biaoChiPrefab;                        //  卷尺资源    
    public GameObject biaoChi;                              //  场景中的卷尺物体              
    public GameObject floors;
    public GameObject horizontalLine;                       // 水平辅助对齐线
    public GameObject verticalLine;                         // 垂直辅助对齐线
    /// <summary>
    /// Assigned in Awake, so scripts that read it before this component's Awake runs see null; the
    /// scanning coroutine also reports its progress through this reference.
    /// </summary>
    public static DrawRoomScript drawRoomScript;

    [HideInInspector]
    public RoomPointDto _lastPoint;

    /// <summary>
    /// True only during the frame in which the left button is released, because Update rewrites it
    /// on every frame.
    /// </summary>
    [HideInInspector]
    public bool isMouseLeftBtnClick;
    /// <summary>
    /// Same one-frame rule as the left-button flag; the release also cancels the wall centre-line
    /// tap and refreshes the top panel's draw sprite.
    /// </summary>
    [HideInInspector]
    public bool isMouseRightBtnClick;
    Vector3 mouseLastPoint = new Vector3(0, 0, 0);                    // 鼠标按下时的所在面板坐标点
    /// <summary>
    /// While a room is drawn, Update moves this object to the pointer's world position every frame
    /// before running the overlap and alignment check.
    /// </summary>
    public GameObject followMouseGObj;

    /// <summary>
    /// Reset to false at the start of every drawing frame, so only the check that follows in that
    /// frame can leave it set.
    /// </summary>
    [HideInInspector]
    public bool isOverlapPoint;
    /// <summary>
    /// Cleared to null together with the flag above on each drawing frame; stale points from
    /// earlier frames are never kept.
    /// </summary>
    [HideInInspector]
    public RoomPointDto overlapPoint;

    [HideInInspector]
    public bool isMovePointOrWall;
    /// <summary>
    /// Either this flag or the rectangle flag sends Update into the pointer-following branch
    /// instead of the hover-highlight raycast.
    /// </summary>
    [HideInInspector]
    public bool isDrawRoom;
    [HideInInspector]
    public bool isAddClosePoints;
    [HideInInspector]
    public bool isDrawRectRoom;

    // 缓存一下HouseAnchor 工厂类
    public CHouse3D cHouse3D;

    /// <summary>
    /// Reset each drawing frame alongside the overlap state.
    /// </summary>
    [HideInInspector]
    public bool isAdsorbsWall;
    [HideInInspector]
    public GameObject adsorbsWallObj;

    [HideInInspector]
    public bool isDragCameraLocation;

    float scaleChangeNum = 0;

    GameObject localPointGObj;

    [HideInInspector]
    public List<RoomPointDto> closePoints = new List<RoomPointDto>();

    // 缓存一下缩放比例
    [HideInInspector]
    public float curScaleSize = 1;

    public bool isPinch;
    bool isMove;

    // 记录测试时的产品拖动产品
    public int recordProductNumber;
    public int recordRoomNumber;

    // 缓存一下选中的墙体，地面，房间，产品
    public GameObject currentChooseWall;
    public GameObject currentChooseFloor;
    public GameObject currentChooseRoom;
    public GameObject currentChooseProduct;
    public GameObject currentChoosePoint;

    CHouse2D cHouse2D;

    [HideInInspector]
    public bool lockWallAndPoint = false;                  // 锁死墙体和点

    public CHouse3D_Set3DCameraTarget cHouse3D_Set3DCam;

    [HideInInspector]
    public string UserCompanyRange;

    Coroutine go3DCoroutine;
    Coroutine readJsonCoroutine;

    [HideInInspector]
    public bool IsAreaShow;

    [HideInInspector]
    public GameObject gaOrigenPoint;

    [HideInInspector]
    public List<RoomPointDto> drawRoomFourPointList = new List<RoomPointDto>();

    [HideInInspector]
    public Vector2 drawRoomBeginPoint = new Vector2();

    [HideInInspector]
    public bool facsimileStart = false;     // 是否打开扫描图还原

    ChangeDoorWin cChangeDoorWin;

    // 增加一个加载标志位置
    [HideInInspector]
    public bool beginLoad = false;
    [HideInInspector]
    public bool isLoadHouseFromData = false;
    /// <summary>
    /// When set, finishing a load calls the host's fnLoadHouseEnd and, in 3D, also sends loading
    /// "0".
    /// </summary>
    [HideInInspector]
    public bool load2DOrGo3DScene = false;              // 缓存一下2D切换到3D场景的标识

    public bool isBeiZhuLabelTag = false;

    [HideInInspector]
    public string HouseOwnerRequestID;

    [HideInInspector]
    public bool isFineTuningWallAndPoint = false;       // 是否在调整状态

    [HideInInspector]
    public List<D3ProductScreenshotRelationshipDto> origenSenolutionTextures;

    [HideInInspector]
    public bool isBeginFacsimileScanning;

    public Transform houseAnParent;

    [HideInInspector]
    public bool isAccurateDrawRoom;                     //精准画房间

    [HideInInspector]
    public AppMode AppCurrentMode;                      //判断当前状态

    [HideInInspector]
    public bool facsimileState;

    [HideInInspector]
    public bool isDoubleDrag;

    [HideInInspector]
    public bool isBeginDrag;

    [HideInInspector]
    public bool isDragWall;

    [HideInInspector]
    public bool isDragFurniture;

    [HideInInspector]
    public bool userFingerDownV2;

    /// <summary>
    /// When true, OnLevelWasLoaded skips the whole desktop flow for scene 1.
    /// </summary>
    [HideInInspector]
    public bool isUnityMobileUI;

    [HideInInspector]
    public bool isLinmoDrag = false;    // 临摸方式

    [HideInInspector]
    public bool FailedLoadFas = false;

    [HideInInspector]
    public Vector2 fingerDownV2 = Vector2.zero;

    void Awake()
    {
        // Last enabled instance wins; any other copy of this component overwrites the static
        // reference when it awakes.
        drawRoomScript = this;
    }

    List<string> Go3DIsCreateDoorWin = new List<string>();

    List<RoomDto> dontRenderRoom = new List<RoomDto>();

    /// <summary>
    /// Written from OnGUI on every GUI event, so it holds the scroll state of the most recent event
    /// processed.
    /// </summary>
    bool isMouseScrollWhell = false;

    /// <summary>
    /// On phones, the pointer follower only moves while this is true and at most one touch is down.
    /// </summary>
    bool isFingerDown = false;

    /// <summary>
    /// Switches the end of the scanning coroutine from sending a TCP reply to starting the next
    /// local JSON file.
    /// </summary>
    bool isTestLocalHouseJson = false;
    List<FileInfo> testLocalHouseJsons;
    /// <summary>
    /// Index into testLocalHouseJsons; testLocalHouseJson stops once it reaches the list count.
    /// </summary>
    int curTestLocalHouseJsonNum = 0;

	/// <summary>
	/// Test product-creation mode: while set, the middle button drags the product, and the right
	/// button or the Y key ends the mode with a release event.
	/// </summary>
	bool isCreate = false;

    int testmirror_2DDoor;

    /// <summary>
    /// Set by readScanningData and cleared to null near the end of readScanningDataByDto.
    /// </summary>
    ExportUnityDataDto curExportUnityDataDto;

    public int isFirstPreservation;

    List<TransformationHouseLayoutData> transformationGUIDs = new List<TransformationHouseLayoutData>();

    /// <summary>
    /// Runs after a scene loads; the loading panel is closed for every level, but the desktop
    /// design flow only runs for level 1.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {

        if(LoadingPanel.loadingPanel != null)
        {
            LoadingPanel.loadingPanel.closeLoading();
        }

        // 加载场景完成回调
        if(level == 1)
        {
            if(!isUnityMobileUI)
            {
                // Only Windows and macOS players and editors take this path; other platforms do
                // nothing further here.
                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
                {

                    // A design-button start opens the save panel and points the interface at the
                    // local database; otherwise the stored layout JSON is loaded, with cancel set
                    // to go back to 2D.
                    if (PCController.isDesignBtnClick)
                    {
                        SaveSolutionPanel.Instance.Open();
                        CUserInterface.userInterface.fnSetDataBase(PCDatabase.pcDBPath);
                    }
                    else
                    {

                        LoadingPanel.loadingPanel.cancelType = LoadingCancelType.BackTo2D;
                        CUserInterface.fnSetLoading("1");
                        CUserInterface.userInterface.fnSaveLogSet("true");
                        // Loading is shown and logging switched on before the coroutine starts, so
                        // the indicator is already up when the JSON is read.
                        StartCoroutine(PCLoadScene());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the loading panel for one second, then passes the range type, customer ID and
    /// log-upload flag to BeginDesign as a JSON string.
    /// </summary>
    IEnumerator WaitToLoadPanel()
    {
        ZFTools.OpenLoadingPanel("正在加载");
        yield return new WaitForSeconds(1);
        ZFTools.CloseLoadingPanel();


        DesingInfoData desingInfoData = new DesingInfoData
        {
            CompanyRangeType = PCController.CurrentRangeType,
            CustomerID = ZFTools.GetCustomerID(),
            IsCallApiUploadLog = UnityToService.callAPISendLog
        };
        var str = JsonConvert.SerializeObject(desingInfoData);
        CUserInterface.userInterface.BeginDesign(str);
    }

    IEnumerator PCLoadScene()
    {
        // Waiting to the end of the frame lets the newly loaded scene finish its first frame; the
        // database is set before the JSON load, which may need it.
        yield return new WaitForEndOfFrame();
        // 设置本地数据库
        CUserInterface.userInterface.fnSetDataBase(PCDatabase.pcDBPath);

        // 加载JSON
        CUserInterface.userInterface.fnLoadProgectList(PCController.curHouseLayoutJson);
    }

    void OnEnable()
    {
        Application.targetFrameRate = 60;
        // The second assignment overrides the first, so 144 is the rate in effect while this
        // component is enabled.
        Application.targetFrameRate = 144;
        // Both counters are reset only when the shared instance exists; OnDisable resets them
        // again and drops the rate back to 60.
        if(ShareMethods.shareMethods != null)
        {
            ShareMethods.shareMethods.downto45 = 0;
            ShareMethods.shareMethods.downto30 = 0;
        }
    }


    void OnDisable()
    {
        Application.targetFrameRate = 60;
        ShareMethods.shareMethods.downto45 = 0;
        ShareMethods.shareMethods.downto30 = 0;
    }

    void Start()
    {
        // Both colours are set to the same grey, 133/255 ≈ 0.52 on each channel, which matches the
        // field initialisers.
        facsimileWallColor = new Color(133 / 255.0f, 133 / 255.0f, 133 / 255.0f, 1);
        defaultWallColor2D = new Color(133 / 255.0f, 133 / 255.0f, 133 / 255.0f, 1);

        // Every listed prompt status is set to 1 on each scene start.
        ZFTools.setShowWallSelectAlertStringStatus(1);
        ZFTools.setMobileAnchorFirstResetStatus(1);
        ZFTools.setMobileAnchorFirstDrawEndStatus(1);
        ZFTools.setMobileAnchorFirstSetStatus(1);
        ZFTools.setMobileGuidStringStatus(1);
        ZFTools.setMobileMatStringStatus(1);
        ZFTools.setMobileFasSetAnchorTipStringStatus(1);
        ZFTools.setMobileFasGuidStringStatus(1);

        shareMathD = new MathD();
        shareMathD.startMathD();
        IsUserCntrol = true;
        // An empty helper object is parented to houseParent at local origin with unit scale, so
        // its local space matches the house.
        localPointGObj = new GameObject();
        localPointGObj.name = "LocalPoint";
        localPointGObj.transform.parent = houseParent.transform;
        localPointGObj.transform.localPosition = new Vector3(0, 0, 0);
        localPointGObj.transform.localScale = new Vector3(1, 1, 1);

        // Both lookups expect objects named HouseAnchor and Initial to exist in the scene.
        cHouse2D = GameObject.Find("HouseAnchor").GetComponent<CHouse2D>();

        cChangeDoorWin = GameObject.Find("Initial").GetComponent<ChangeDoorWin>();

        // Runs after the two lookups above, so those references are already set when the wall
        // centres are marked.
        MarkWallCenter();

        GameObject obj = GameObject.Find("HouseAnchor");
        // GetComponents returns an array, so with no recognizers the loop simply runs zero times.
        if(obj != null && obj.GetComponents<TapRecognizer>() != null)
        {
            var tapRecognizers = obj.GetComponents<TapRecognizer>();
            foreach (var tapRecognizer in tapRecognizers)
            {
                // Two taps on HouseAnchor count as one gesture only if they are at most 0.3
                // seconds apart; this applies to every TapRecognizer on the object.
                tapRecognizer.MaxDelayBetweenTaps = 0.3f;
            }
        }
    }

    /// <summary>
    /// Sets both the provider version and the basics provider type of the current program data to
    /// 1.
    /// </summary>
    public void changeVersionTo1()
    {
        ShareMethods.currentProgramData.ProviderVersion = 1;
        ShareMethods.currentProgramData.basicsProviderType = 1;
    }

    void OnGUI()
    {

        // The two debug buttons exist only in development builds.
        if (UnityEngine.Debug.isDebugBuild)
        {
            if (GUI.Button(new Rect(150, 10, 150, 50), "open debug UI"))
            {
                CUserInterface.userInterface.fnOpenOrCloseDebugTestUI("Open");
            }
            if (GUI.Button(new Rect(150, 70, 150, 50), "close debug UI"))
            {
                CUserInterface.userInterface.fnOpenOrCloseDebugTestUI("Close");
            }
        }

        Event curEvent = Event.current;
        if(curEvent!=null)
        {
            isMouseScrollWhell = curEvent.isScrollWheel;
        }

    }

    // Update is called once per frame
    void Update()
    {

        if (beginLoad)
        {
            // Once nothing is left waiting to download, the load is treated as finished.
            if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Keys == null || DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Keys.Count <= 0)
            {
                ShareMethods.currentProgramData.CrashGUID = null;

                beginLoad = false;
                isLoadHouseFromData = false;
                if (load2DOrGo3DScene)
                {
                    // 调用iOS关闭加载中提示文字
                    ShareMethods.shareMethods.AddLogStrMessage("加载完成回调iOS方法 fnLoadHouseEnd");
                    CSencesController.Instance.fnLoadHouseEnd();

                    if (ShareMethods.is3D)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("加载完成回调iOS方法 ShareMethods.is3D fnSetLoading");
                        CUserInterface.fnSetLoading("0");
                    }
                }

                // Phones always get loading "0" when a load finishes, whether or not the 2D/3D
                // flag was set.
                if (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android)
                {
                    CUserInterface.fnSetLoading("0");
                }
            }
        }

        //2D 画图逻辑

        if (Input.GetMouseButtonUp(0))
        {
            isMouseLeftBtnClick = true;
        }
        else
        {
            isMouseLeftBtnClick = false;
        }

        if (Input.GetMouseButtonUp(1))
        {
            isMouseRightBtnClick = true;
            WallCenterLineDrawScript.current.OnTapCancel();
            UIBaseManger.GetWindow<TopOpratePanel>().DrawSpriteChange();
        }
        else
        {
            isMouseRightBtnClick = false;
        }

        if (isCreate)
        {
            if (Input.GetMouseButton(2))
            {
                // Middle-button drag moves the test product with the current mouse position.
                DragProductToU3D.dragProductToU3D.moveDrag(Input.mousePosition, false);
            }
            // 按下鼠标右键 模拟释放
            if (Input.GetMouseButton(1))
            {
                isCreate = false;
                // The release message has the form "id_x_y"; with id "0" and a cursor at (512,
                // 300) it reads "0_512_300".
                CSencesController.Instance.fnUserReleaseEvent2D(_2DTestProID + "_" + Input.mousePosition.x + "_" + Input.mousePosition.y);

            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                isCreate = false;
                CSencesController.Instance.fnUserReleaseEvent2D(_2DTestProID + "_" + Input.mousePosition.x + "_" + Input.mousePosition.y);

            }
        }



        #region 2D 画图
        // The ray comes from the UI camera, while drawing converts the pointer with the 2D camera.
        Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        #region 重要！ 判断是否在画墙

        if (isDrawRoom || isDrawRectRoom)
        {
            // Overlap and wall-snap state is cleared before the check below rebuilds it for this
            // frame.
            isOverlapPoint = false;
            overlapPoint = null;
            isAdsorbsWall = false;

            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
            {
                // On phones the follower only moves while a finger is down, at most one touch is
                // active and a dot is being dragged.
                if (isFingerDown && Input.touchCount <= 1)
                {
                    if (IsDragDot)
                    {
                        Vector3 mousePos = Input.mousePosition;
                        Vector3 mousePos2DLogic = GlobalObject.camera2D.ScreenToWorldPoint(mousePos);
                        followMouseGObj.transform.position = mousePos2DLogic;

                        CheckPointOverlapAndHorizontalAndVertical();
                    }
                }
            } else if (ShareMethods.curDeviceType == MyDeviceType.Windows || ShareMethods.curDeviceType == MyDeviceType.iPad)
            {

                    // On Windows and iPad no finger or drag flag is needed; any frame with at most
                    // one touch moves the follower.
                    if (Input.touchCount <= 1)
                    {
                        Vector3 mousePos = Input.mousePosition;
                        Vector3 mousePos2DLogic = GlobalObject.camera2D.ScreenToWorldPoint(mousePos);
                        followMouseGObj.transform.position = mousePos2DLogic;

                        CheckPointOverlapAndHorizontalAndVertical();
                    }
            }

        }
        else
        {
            // This unbraced if governs the whole raycast statement below, and the trailing else
            // belongs to the raycast, so while dragging walls or points, or on iOS, neither the
            // highlight nor the hide runs.
            if (!ShareMethods.isDragWallandPoint && !ShareMethods.CheckPlatformIsiOS())
            
            
            if (Physics.Raycast(ray, out hit))//避免射线射到手柄
            {

                if (hit.collider != null)
                {
                    Vector3 disabledSelectPointTransform = new Vector3();
                    if (hit.collider.CompareTag ("Wall"))
                    {

                        // The hit is converted into the local space of the lines container before
                        // the wall's end points are looked up by its GUID name.
                        disabledSelectPointTransform = GlobalObject.lines.transform.InverseTransformPoint(hit.point);

                        RoomWallDto wallData = ShareMethods.GetWallDataByGUID(hit.collider.name);

                        Vector2 beginPt = new Vector2();
                        Vector2 endPt = new Vector2();

                        if (wallData != null)
                        {
                            RoomPointDto aPt;
                            RoomPointDto bPt;

                            // If no begin point is found, both points stay at the origin for the
                            // angle calculation.
                            ShareMethods.GetWallBeginAndEndPoint(wallData, out aPt, out bPt);

                            if (aPt != null)
                            {
                                beginPt = new Vector2((float)aPt.x, (float)aPt.y);
                                endPt = new Vector2((float)bPt.x, (float)bPt.y);
                            }
                        }

                        float angle = shareMathD.anglefromLine(beginPt, endPt);

                        // Moving the point marker to 10000 on each axis puts it out of view, so
                        // hovering a wall hides it.
                        GlobalObject.point_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
                    }
                    else if (hit.collider.CompareTag ("Point"))
                    {

                        disabledSelectPointTransform = GlobalObject.points.transform.InverseTransformPoint(hit.point);

                        // The marker is placed at the hit point in the points container's space
                        // with z set to -8.
                        GlobalObject.point_choosestate.transform.localPosition = new Vector3(disabledSelectPointTransform.x, disabledSelectPointTransform.y, -8);
                    }
                    else
                    {
                        GlobalObject.point_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
                    }
                     
                                      } else  {
                                          
                                           GlobalObject.point_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
                                      }
                    }
        

        
        #endregion

        }


        #endregion


    }

    // ios 用
    public void readScanningData(ExportUnityDataDto dto)
    {
        // Only stores the DTO; the scanning coroutine clears it when it ends.
        curExportUnityDataDto = dto;
    }

    /// <summary>
    /// Processes one local test file; the scanning coroutine calls this again when it ends, so the
    /// files run one after another.
    /// </summary>
    void testLocalHouseJson()
    {
        if (curTestLocalHouseJsonNum >= testLocalHouseJsons.Count)
            return;
        FileInfo testLocalHouseFile = testLocalHouseJsons[curTestLocalHouseJsonNum];


        tcpStatusStr = curTestLocalHouseJsonNum + "/" + testLocalHouseJsons.Count + " path = " + testLocalHouseFile.FullName;
        // Output paths come from the input name; for "room-result.json" the image is
        // "room-result-unity.jpg" and the layout is "room-result-unity.json".
        string imagePath = testLocalHouseFile.FullName.Replace("-result.json", "-result-unity.jpg");
        string houseJsonPath = testLocalHouseFile.FullName.Replace("-result.json", "-result-unity.json");

        // The whole file is read into a string and both streams are closed before deserialising.
        FileStream fs = new FileStream(testLocalHouseFile.FullName, FileMode.Open, FileAccess.Read);
        StreamReader reader = new StreamReader(fs);
        string s = reader.ReadToEnd();
        reader.Close();
        fs.Close();
        reader = null;
        fs = null;
        ScanningDtoV2 dto = JsonConvert.DeserializeObject<ScanningDtoV2>(s);
        StartCoroutine(readScanningDataByDto(dto, imagePath, houseJsonPath));
        // The index advances after the coroutine starts, so the next call takes the following
        // file.
        curTestLocalHouseJsonNum++;
    }


    /// <summary>
    /// 用Ins中生成的扫描json来生成3d户型json
    /// </summary>
    /// <param name="scaningDto"></param>
    /// <returns></returns>
    public IEnumerator readScanningDataByDto(ScanningDtoV2 scaningDto, string unityImagePath, string jsonPath)
    {

        drawRoomScript.readScanningStatusStr = "begin Read Scanning";

        // Program data is reset to fixed defaults (scale 10, height 2.8, provider type and version
        // 1) before the house is built from the scan.
        ShareMethods.currentProgramData.Scale = 10;
        ShareMethods.currentProgramData.amount = 0;
        ShareMethods.currentProgramData.HouseLayoutSolutionArea = 0;
        ShareMethods.currentProgramData.lightvalue = 0;
        ShareMethods.currentProgramData.houseHeight = 2.8f;
        ShareMethods.currentProgramData.ProviderType = 1;
        ShareMethods.currentProgramData.basicsProviderType = 1;
        ShareMethods.currentProgramData.ProviderVersion = 1;

        yield return new WaitForEndOfFrame();
        drawRoomScript.readScanningStatusStr = "create house";
        bool isError = false;
        string errorMessage = string.Empty;
        // Any exception while building the house is swallowed and turned into an error message, so
        // the coroutine still cleans up and reports.
        try
        {
            CreateHouselayoutSolutionByScanningJson(scaningDto);
        }
        catch (Exception)
        {
            isError = true;
            errorMessage = "unity create HouseLayoutSolution error";
        }
        yield return new WaitForEndOfFrame();

        if (!isError)
        {
            drawRoomScript.readScanningStatusStr = "cut image unityImagePath = " + unityImagePath;
            // The capture is a square as tall as the screen and centred horizontally; on a
            // 1920×1080 screen it starts at x = (1920 − 1080) / 2 = 420 and is 1080 wide.
            Texture2D cutImage = new Texture2D(Screen.height, Screen.height, TextureFormat.RGB24, false);
            Rect rect = new Rect((Screen.width - Screen.height) / 2, 0, Screen.height, Screen.height);
            // ReadPixels copies the current render target, so it waits for the end of the frame
            // when rendering is complete.
            yield return new WaitForEndOfFrame();
            cutImage.ReadPixels(rect, 0, 0);
            cutImage.Apply();
            yield return cutImage;
            drawRoomScript.readScanningStatusStr = "cut image cutImage end";
            byte[] bts = cutImage.EncodeToJPG();
            // Create truncates an older file at the same path, so only the new JPG is left.
            FileStream sw = new FileStream(unityImagePath, FileMode.Create);
            sw.Write(bts, 0, bts.Length);
            sw.Close();
            sw.Dispose();
            yield return new WaitForEndOfFrame();
            drawRoomScript.readScanningStatusStr = "cut image write file end";
            drawRoomScript.readScanningStatusStr = "create house Json";
            // The layout is serialised with LitJson from the current program data and written to
            // the JSON path.
            string returnJson = LitJson.JsonMapper.ToJson(ShareMethods.currentProgramData);
            ShareMethods.CreateU3dLogFile(jsonPath, returnJson);
            yield return new WaitForEndOfFrame();
        }


        // Scanning data is cleared and a short pause passes before the DTO reference is dropped
        // and the result is reported.
        yield return StartCoroutine(clearScanningData());
        yield return new WaitForSeconds(0.1f);
        curExportUnityDataDto = null;
        drawRoomScript.readScanningStatusStr = "end Read Scanning";
        // In local test mode no TCP reply is sent; otherwise the reply carries success or the
        // stored error message.
        if (!isTestLocalHouseJson)
        {
            if (isError)
            {
                tcpScriptV2._tcpSendMessage(false, errorMessage);
            }
            else
            {
                tcpScriptV2._tcpSendMessage(true, string.Empty);

            }
        }

        yield return new WaitForEndOfFrame();
        // Unused assets are unloaded and a garbage collection is forced after each scan, before
        // the next test file is started.
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
        GC.Collect();
        if (isTestLocalHouseJson)
        {
            testLocalHouseJson();
        }


    }

    // 手机上用的测试定时器
    static System.Timers.Timer objTimer;

    [HideInInspector]
    public bool beginReadScanning;

    /// <summary>
    /// Receives the success or failure reply at the end of each non-test scan.
    /// </summary>
    public TCPScriptV2 tcpScriptV2;


    // 扫描图宽高
    float facsimileImgWidth;
    float facsimileImgHeight;

    RoomPointDto _curMoveWallLastBeginPoint;
    RoomPointDto _curMoveWallLastEndPoint;


    public int currentRoomChooseNumber = 0;

    [HideInInspector]
    public List<string> wallCategorys = new List<string>();
    [HideInInspector]
    public List<string> floorShiPinCategorys = new List<string>();
    [HideInInspector]
    public List<string> aroundTableCategorys = new List<string>();
    [HideInInspector]
    public List<string> modelingWallCategorys = new List<string>();

    float t1;
    float t2;
    Vector2 LastTapgesture;


    bool curIsLongPress = false;
    bool isSetFirstPoint;

    int curDragType = 0;

    float facsimileAngle;

    /// <summary>
    /// On phones, pointer following during drawing also requires this flag.
    /// </summary>
    [HideInInspector]
    public  bool IsDragDot  = false;
    [HideInInspector]
    public bool dragDotInLine = false; //拖动后的境况

    [HideInInspector]
    public GameObject dragDotGObj;                  //覆盖生成的cube

    [HideInInspector]
    public List<AthenaWall> dragDotInLineDtos = new List<AthenaWall>();  

    public GameObject magnifierObj;                // 放大镜obj
    public Camera magnifyCamera;                  // 放大镜camera

    public GameObject MagnifyPoint1;            // 放大镜下的捏合点1
    public GameObject MagnifyPoint2;            // 放大镜下的捏合点2

    [HideInInspector]
    public SendLogController mySendLogController = new SendLogController();




    WallMarkingLine wallMarkingLineType = WallMarkingLine.CenterWall;

    Vector2 fingerTwoFirstPoint = Vector2.zero;
    Vector2 fingerTwoSecondPoint = Vector2.zero;

    // 创建产品的2D测试的产品ID
    string _2DTestProID = "0";

    [HideInInspector]
    public bool IsLengthShow = true;
    public bool IsUserCntrol = true;

    [HideInInspector]
    public string tcpInputStr = string.Empty;
    [HideInInspector]
    public string tcpRetrunStr = string.Empty;
    /// <summary>
    /// Progress label that the scanning coroutine updates at each stage, ending with "end Read
    /// Scanning".
    /// </summary>
    [HideInInspector]
    public string readScanningStatusStr = string.Empty;
    /// <summary>
    /// In local test mode this shows the current index, the file count and the file path.
    /// </summary>
    [HideInInspector]
    public string tcpStatusStr = string.Empty;


    // 类里变量定义       
    [HideInInspector]
    public Color facsimileWallColor = new Color(133 / 255.0f, 133 / 255.0f, 133 / 255.0f, 1);

    /// <summary>
    /// Start reassigns the facsimile and 2D colours but not this one; all three hold the same grey.
    /// </summary>
    [HideInInspector]
    public Color defaultWallColor = new Color(133 / 255.0f, 133 / 255.0f, 133 / 255.0f, 1);
    [HideInInspector]
    public Color defaultWallColor2D = new Color(133 / 255.0f, 133 / 255.0f, 133 / 255.0f, 1);
    private List<RoomPointDto> _CheckPointOverlapRelationPoints = new List<RoomPointDto>();
    private List<RoomPointDto> _CheckPointOverlapOtherPoints = new List<RoomPointDto>(); //点吸附的时候的其他点
    //CheckPointOverlapAndHorizontalAndVertical方法 横竖直线的类型如果是点吸附的话。记录的与此点横竖的所有其他点

    [HideInInspector]
    public List<RoomPointDto> rightAnglePoints = new List<RoomPointDto>();//直角按钮确定的角度

    bool moveWallCreatBeginPoint = true;

    bool moveWallCreatEndPoint = true;

    Dictionary<string, Dictionary<string, string>> oldWallTex = new Dictionary<string, Dictionary<string, string>>();
    List<string> oldWallTexkeyStr = new List<string>();

    Dictionary<string, float> customImageDic = new Dictionary<string, float>();

    [HideInInspector]
    public GameObject ontapGObj;

    public float numScale = 1.5f;

}
