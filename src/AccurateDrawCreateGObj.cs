/*
 * Connects a drawing engine's room model to Unity scene objects. One component, reachable through
 * the static current, holds the Inspector-assigned prefabs, materials, textures and default sizes,
 * creates or wakes the engine, and records which model GUIDs already have 2D and 3D objects. The
 * engine reports undo/redo availability through a callback; the status is cached and, for provider
 * type 2, forwarded as JSON to CSencesController. Undo and redo run as coroutines: they clear
 * every scene object, step the engine, re-render all rooms, rebuild suggested closing points, then
 * release the shared undo/redo busy flag. ClearAllAndRenderRoom destroys walls, points,
 * attachments, marks and floors by GUID and clears their render flags, so a later render recreates
 * them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.ActionResults;
using GaiaDrawingEnginee.Attachment;
using UnityEngine.UI;
public partial class AccurateDrawCreateGObj : MonoBehaviour
{
    [HideInInspector]
    public GaiaDrawingEnginee.DeclareAot declareAOT = new GaiaDrawingEnginee.DeclareAot();
    /// <summary>
    /// Assigned in Start and replaced by weakupDrawingEnginee. Every undo, redo, room lookup and
    /// suggestion query in this class goes through whichever instance is current, so replacing it
    /// also discards the undo history held by the previous one.
    /// </summary>
    [HideInInspector]
    public GaiaDrawingEnginee.DrawingEnginee drawingEnginee;
    /// <summary>
    /// Last status pushed by the engine through RedoUndoChanged. It stays null until the first
    /// callback, which is why canUndo and canRedo guard against null.
    /// </summary>
    IReDoUndoStatus  ObjRedoUndoStatus;
    /// <summary>
    /// Root under which 2D objects are found by GUID name. ClearAllAndRenderRoom locates walls,
    /// points, marks and attachments beneath it, and a wall's doors, holes and windows are
    /// reparented to the wall's parent before the wall is destroyed.
    /// </summary>
    public GameObject accurateDraw2DParent;

    /// <summary>
    /// Prefabs, materials and textures below are set in the Inspector and read through this
    /// instance or the static current.
    /// </summary>
    public GameObject LinePrefab;
    public GameObject MyToCLinePrefab;

    public GameObject AccurateDrawDoorPrefab;
    public GameObject AccurateDrawWinPiaoChuangPrefab;
    public GameObject AccurateDrawWinLuoDiPrefab;
    public GameObject AccurateDrawWinPingKaiPrefab;
    public GameObject AccurateDrawWinLPrefab;
    public GameObject AccurateDrawHolePrefab;
    public GameObject FloorMark_2DPrefab;
    public GameObject WallMark_2DPrefab;

    public GameObject BeiZhuAnchorPrefab;
    public GameObject BeiZhuLinePrefab;
    public GameObject BeiZhuLabelPrefab;

    /// <summary>
    /// Both are deactivated through current at the end of every ClearAllAndRenderRoom call, so they
    /// stay hidden after a teardown until other code activates them again.
    /// </summary>
    public GameObject RightSanJiaoPrefab;
    public GameObject LeftSanJiaoPrefab;

    public GameObject RighLwintSanJiaoPrefab;
    public GameObject LeftLwinSanJiaoPrefab;

    public GameObject LeftMoveSanJiaoPrefab;

    public Material my3DMarkLineGreen;
    public Material my3DMarkLinebai;

    public Material ArcWall2DMat;

    public GameObject MarkingLine1;
    public GameObject MarkingLine2;
    public GameObject MarkingLine3;
    public GameObject MarkingLine4;



    public GameObject DoorMarkingLine1;
    public GameObject DoorMarkingLine2;

    public GameObject Marking3DLineLeft;
    public GameObject Marking3DLineRight;
    public GameObject Marking3DLineUp;
    public GameObject Marking3DLineDown;


    public GameObject my3DWallMarkPrefab;
    public GameObject my3DFloorMarkPrefab;
    public GameObject my3DBeamPrefab;
    public GameObject my3DDoorPrefab;
    public GameObject my3DWindowPrefab;
    public GameObject my3DPassPrefab;


    public GameObject my3DwinPiaoChuangPrefab;
    public GameObject my3DwinluiodiChuangPrefab;
    public GameObject my3DwinPingkaiChuangPrefab;
    public GameObject my3DwinL1PiaoChuangPrefab;
    public GameObject my3DwinL2PiaoChuangPrefab;
    public GameObject my3DwinL3PiaoChuangPrefab;


    public GameObject my3DWallMarkBiGuaLuPrefab;
    public GameObject my3DWallMarkDianBiaoXiangPrefab;
    public GameObject my3DWallMarkKaiGuanPrefab;
    public GameObject my3DWallMarkNuanQiPianPrefab;
    public GameObject my3DWallMarkRanQiBiaoPrefab;
    public GameObject my3DWallMarkRuoDianXiangPrefab;
    public GameObject my3DWallMarkSanKongPrefab;
    public GameObject my3DWallMarkShuiBiaoPrefab;
    public GameObject my3DWallMarkWangKouPrefab;
    public GameObject my3DWallMarkWuKongPrefab;
    public GameObject my3DWallMarkYouXianPrefab;
    public GameObject my3DWallMarkKongTiaoPrefab;

    public GameObject biHePoint1;
    public GameObject biHePoint2;
    public GameObject biHeBtn;

    public GameObject biHePoint11;
    public GameObject biHePoint22;
    public GameObject biHeBtn1;

    
    public GameObject biHePoint3;
    public GameObject biHeBtn3;

    public Texture2D xiashuiwei;
    public Texture2D matongwei;
    public Texture2D dilou;
    public Texture2D shangshuiwei;
    public Texture2D zhuzi3D;
    public Texture2D ranqiguan;
    public Texture2D bigualu;
    public Texture2D kaiguan;
    public Texture2D kongtiaokong;
    public Texture2D nuanqipian;
    public Texture2D qiangdianxiang;
    public Texture2D ranqibiao;
    public Texture2D ruodianxiang;
    public Texture2D sankong;
    public Texture2D shuibiao;
    public Texture2D wangkou;
    public Texture2D wukong;
    public Texture2D youxian;




    // default 墙面材料长宽高赋值

    public int floorMarkDefaultLength;
    public int floorMarkDefaultWidth;
    public int floorMarkDefaultHeight;

    /// <summary>
    /// Inspector-editable default sizes; only the wall-mark width is a float. The per-kind
    /// wall-mark sizes further down are fixed by their initializers instead.
    /// </summary>
    public int wallMarkDefaultLength;
    public float wallMarkDefaultWidth;
    public int wallMarkDefaultHeight;

    public int wallMarkNuanQiPianLength;
    public int wallMarkNuanQiPianWidth;
    public int wallMarkNuanQiPianHeight;

    public int Lwin1Length;
    public int Lwin1Width;
    public int Lwin1Height;
    public int Lwin2Length;
    public int Lwin2Width;
    public int Lwin2Height;
    public int Lwin3Length;
    public int Lwin3Width;
    public int Lwin3Height;
    public int my3DDoorLength;
    public int my3DDoorWidth;
    public int my3DDoorHeight;

    public int my3DwinPingkaiChuangLength;
    public int my3DwinPingkaiChuangWidth;
    public int my3DwinPingkaiChuangHeight;

    public int my3DwinLuoDiChuangLength;
    public int my3DwinLuoDiChuangWidth;
    public int my3DwinLuoDiChuangHeight;
    public int my3DwinPiaoChuangLength;
    public int my3DwinPiaoChuangWidth;
    public int my3DwinPiaoChuangHeight;


    [HideInInspector]
    public UnityEngine.Vector2 biheBtnPos1 = new Vector2();
    [HideInInspector]
    public UnityEngine.Vector2 biheBtnPos2 = new Vector2();
    [HideInInspector]
    public UnityEngine.Vector2 biheBtnPos3 = new Vector2();

    /// <summary>
    /// Static access point set in Awake. If more than one instance exists, the one that wakes last
    /// is the one every caller reaches.
    /// </summary>
    [HideInInspector]
    public static AccurateDrawCreateGObj current;
    void Awake()
    {
        // Awake runs before this object's Start, so current is already usable when the engine is
        // created.
        current = this;
    }

    [HideInInspector] public string cur3DDisplayRoom;

    /// <summary>
    /// Empty helper object created in Start and given a fixed name so it can be found in the
    /// hierarchy.
    /// </summary>
    GameObject drawWallMarkTempGObj;


    [HideInInspector] public GameObject cur3DDragMarkObj;

    [HideInInspector] public GameObject cur2DDragObj;
    [HideInInspector] public GameObject curTapObj;

    [HideInInspector] public GaiaRoom curGaiaRoom;
    [HideInInspector] public RoomFloorMark curfloorMark;
    [HideInInspector] public DoubleFaceAttachment curDoubleFaceAttachment;
    [HideInInspector] public GaiaWall curGaiaWall;
    [HideInInspector] public WallMark curWallMark;
    [HideInInspector] public Beam curBeam;
    [HideInInspector] public int _2DDragTag;

    /// <summary>
    /// GUIDs whose 2D objects currently exist under accurateDraw2DParent; the second list tracks 3D
    /// objects. The lists are used as sets: adding checks Contains first, so each GUID appears at
    /// most once and a single Remove fully clears it.
    /// </summary>
    List<string> mHasRenderGUID = new List<string>();
    List<string> mHasRenderGUID_3D = new List<string>();
    List<GameObject> closingGObjs = new List<GameObject>();

    /// <summary>
    /// Fixed default dimensions for each wall-mark kind, set by the initializers and not editable
    /// in the Inspector.
    /// </summary>
    [HideInInspector]
    int wallMarkKaiGuanLength = 9;
    [HideInInspector]
    int wallMarkKaiGuanWidth = 2;
    [HideInInspector]
    int wallMarkKaiGuanHeight = 9;


    [HideInInspector]
    int wallMarkWangKouLength = 9;
    [HideInInspector]
    int wallMarkWangKouWidth = 1;
    [HideInInspector]
    int wallMarkWangKouHeight = 9;


    [HideInInspector]
    int wallMarkShuiBiaoLength = 16;
    [HideInInspector]
    int wallMarkShuiBiaoWidth = 9;
    [HideInInspector]
    int wallMarkShuiBiaoHeight = 10;


    [HideInInspector]
    int wallMarkDianXiangLength = 40;
    [HideInInspector]
    int wallMarkDianXiangWidth = 1;
    [HideInInspector]
    int wallMarkDianXiangHeight = 30;

    [HideInInspector]
    int wallMarkRanQiBiaoLength = 18;
    [HideInInspector]
    int wallMarkRanQiBiaoWidth = 13;
    [HideInInspector]
    int wallMarkRanQiBiaoHeight = 24;


    [HideInInspector]
    int wallMarkDianBioXiangLength = 42;
    [HideInInspector]
    int wallMarkDianBioXiangWidth = 2;
    [HideInInspector]
    int wallMarkDianBioXiangHeight = 24;


    [HideInInspector]
    int wallMarkBiGuaLuLength = 40;
    [HideInInspector]
    int wallMarkBiGuaLuWidth = 31;
    [HideInInspector]
    int wallMarkBiGuaLuHeight = 71;


    [HideInInspector]
    int wallMarkDianShiLength = 9;
    [HideInInspector]
    int wallMarkDianShiWidth = 2;
    [HideInInspector]
    int wallMarkDianShiHeight = 9;

    [HideInInspector]
    int wallMarkKongTiaoLength = 20;
    [HideInInspector]
    int wallMarkKongTiaoWidth = 1;
    [HideInInspector]
    int wallMarkKongTiaoHeight = 20;

    /// <summary>
    /// Fixed window dimensions, public for other scripts but hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public int my3DwinLength = 67;
    [HideInInspector]
    public int my3DwinWidth = 10;
    [HideInInspector]
    public int my3DwinHeight = 99;

    [HideInInspector]
    public TapMarkLineData curTapMarkingLineData;
    public int default3DMarkLineSize = 20;
    /// <summary>
    /// Read by the undo coroutine. When it is true and undoing leaves no history and no rooms under
    /// provider type 2, the entrance door is created again.
    /// </summary>
    [HideInInspector]
    public bool isCreateEnterDoor;

    public GameObject weizhi;
    GaiaDrawingEnginee.Attachment.Comment curDrangCommentData;

    // Use this for initialization
    void Start()
    {

        // The engine is created with three callbacks: a file logger, a console logger and
        // RedoUndoChanged. Every later undo/redo status therefore flows back into
        // ObjRedoUndoStatus without polling.
        drawWallMarkTempGObj = new GameObject();
        drawWallMarkTempGObj.name = "drawWallMarkTempGObj";
        // 打开网站 先进行 数据默认初始化
        drawingEnginee = DrawingEnginee.CreateInstance(writeLogStr, printLogStr,RedoUndoChanged);
    }

    /// <summary>
    /// Restores an engine from serialized XML with the same callbacks as Start. The new instance
    /// replaces the old one, so any state held only by the previous engine is lost.
    /// </summary>
    public void weakupDrawingEnginee(string xmlStr)
    {
        drawingEnginee = DrawingEnginee.Wakeup(xmlStr, writeLogStr, printLogStr, RedoUndoChanged);
    }


    /// <summary>
    /// Only acts when ProviderVersion is 2. It rewrites the stored solution string so every
    /// occurrence of guid becomes newGUID; if the engine reports failure, the stored string is left
    /// unchanged.
    /// </summary>
    public void ChangeGaiaGUID(string guid, string newGUID)
    {
        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {

            string GaiaHouseSolutionDataString = ShareMethods.currentProgramData.GaiaHouseSolutionDataString;
            // ReplaceGUID is called statically on the serialized string, not on the live engine,
            // so objects already loaded in drawingEnginee keep the old GUID.
            GaiaDrawingEnginee.ActionResults.ReplaceGUIDActionResult result = DrawingEnginee.ReplaceGUID(GaiaHouseSolutionDataString, guid, newGUID);
            if (result.IsSuccess)
            {
                
                ShareMethods.currentProgramData.GaiaHouseSolutionDataString = result.NewDataContextXmlString;

            }
        }
    }

    /// <summary>
    /// Idempotent: calling SetHasRender("a") twice leaves one entry, and one RemoveHasRender("a")
    /// then makes GetHasRender("a") false. Lookups scan the list, so cost grows with the number of
    /// rendered objects.
    /// </summary>
    public void SetHasRender(string guid)
    {
        if (!mHasRenderGUID.Contains(guid))
        {
            mHasRenderGUID.Add(guid);
        }
    }
    public void RemoveHasRender(string guid)
    {
        mHasRenderGUID.Remove(guid);
    }
    public bool GetHasRender(string guid)
    {
        return mHasRenderGUID.Contains(guid);
    }

    //--------HasRender3D
    public void SetHasRender3D(string guid)
    {
        // Same set-like rule as the 2D list, kept separately so a GUID can be marked as rendered
        // in 2D without being rendered in 3D.
        if (!mHasRenderGUID_3D.Contains(guid))
        {
            mHasRenderGUID_3D.Add(guid);
        }
    }
    public void RemoveHasRender3D(string guid)
    {
        mHasRenderGUID_3D.Remove(guid);
    }
    public bool GetHasRender3D(string guid)
    {
        return mHasRenderGUID_3D.Contains(guid);
    }


    /// <summary>
    /// Writes only inside the Unity editor on Windows or macOS; player builds ignore the message.
    /// Entries go to MyLog.txt under Application.dataPath.
    /// </summary>
    void writeLogStr(string str)
    {

        if ((Application.platform == RuntimePlatform.WindowsEditor) || (Application.platform == RuntimePlatform.OSXEditor))
        {

            string path = Application.dataPath + "/MyLog.txt"; StreamWriter sw;
            FileInfo t = new FileInfo(path);
            // AppendText creates the file when it is missing and appends otherwise, so both
            // branches produce the same writer.
            if (!t.Exists)
            {
                sw = t.AppendText();
            }
            else
            {
                sw = t.AppendText();
            }
            // WriteLine adds its own line break after the appended "\n", so each entry is followed
            // by an empty line.
            sw.WriteLine(str + "\n");

            // The file is closed after every message, so no writer stays open between calls.
            sw.Close();
            sw.Dispose();

        }
    }

    public void printLogStr(string str)
    {
        ShareMethods.shareMethods.DiLiDebugLog("printLogStr=" + str);
    }

    /// <summary>
    /// False until the engine has reported a status; afterwards it mirrors the last reported
    /// CanUnDo.
    /// </summary>
    public bool canUndo
    {
        get
        {
			if (ObjRedoUndoStatus == null)
				return false;
            return ObjRedoUndoStatus.CanUnDo;
        }
    }
    public bool canRedo{
        get
        {
            if(ObjRedoUndoStatus == null)
            	return false;
            return ObjRedoUndoStatus.CanReDo;
        }
    }
    /// <summary>
    /// Engine callback: it caches the status first so that canUndo and canRedo read the new values
    /// when setUndoRedoStatus builds its message.
    /// </summary>
    void RedoUndoChanged(IReDoUndoStatus status)
    {
        ObjRedoUndoStatus = status;
		setUndoRedoStatus();
    }
	public void setUndoRedoStatus()
	{
        // Only provider type 2 receives the status; other providers get nothing from this method.
        if (ShareMethods.currentProgramData.ProviderType == 2)
        {
            UndoRedoDisplayStatusData statusData = new UndoRedoDisplayStatusData();
            statusData.canUndo = canUndo;
            statusData.canRedo = canRedo;
            // LitJson serializes the two flags, for example a fresh engine with nothing reported
            // yet yields canUndo false and canRedo false.
            string text = LitJson.JsonMapper.ToJson(statusData);
            CSencesController.Instance.fnUndoOrRedoDisplayStatus(text);
        }
    }

    /// <summary>
    /// Nothing runs when canUndo is false except the end-of-frame wait and the flag reset, so the
    /// busy flag is always released.
    /// </summary>
    public IEnumerator accurateDrawRoomUndoAction(bool drawRoom = false)
    {
        if (canUndo)
        {
            // Waits for the full clear before touching the engine, so no scene object from the old
            // state survives to collide with re-rendered ones.
            yield return StartCoroutine(Clear2DAnd3DAllGObj());

            // An exception from Undo is logged and swallowed; rendering still proceeds from
            // whatever state the engine is left in.
            try 
            {
                drawingEnginee.Undo();
            } catch (System.Exception e)
            {
                ShareMethods.shareMethods.AddLogStrMessage("accurateDrawRoomUndoAction catch error = " + e.Message);
            }
            // Restores the caller's drawing mode before rendering, since the render and suggestion
            // steps below run in that mode.
            DrawRoomScript.drawRoomScript.isDrawRoom = drawRoom;

            // Rebuilds every room from the engine result, which relies on the clear above having
            // emptied the render flags.
            RenderAllRoom();
            // getCurRoom can be null after an undo, for example when the last room's creation was
            // undone. The else branch handles that case.
            if ((getCurRoom() != null))
            {
                GaiaDrawingEnginee.ActionResults.AddPointToLineActionResult result = drawingEnginee.GetSuggestionClosingPoints(getCurRoom());


                if (result.IsSuccess)
                {
                    // Clears the wall-display state before new suggestion points are drawn.
                    AccurateDrawShareMathods.current.SetWallDisplay.Clear();

                    this.createSuggestionClisingPoints(result.SuggestionClosingPoints);
                }
            }
            else if (canUndo == false && ShareMethods.currentProgramData.ProviderType == 2
                  && isCreateEnterDoor == true && drawingEnginee.Result.DataContext.GetRooms() != null
                   && drawingEnginee.Result.DataContext.GetRooms().Count == 0)
            {
                // Reached only when undo has emptied the history and no rooms remain under
                // provider type 2 with isCreateEnterDoor set. The entrance door is created again
                // so the empty plan still shows it.
                AccurateDrawRoom.current.createEntranceDoor();
                
            }
            // Reset after every successful undo step, whichever branch ran.
            AccurateDrawShareMathods.current.isForceSetwalllength = false;
        }

        yield return new WaitForEndOfFrame();

        // Released one frame later so input handled in the same frame still sees the operation as
        // in progress.
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.isBeginUndoOrRedo = false;
    }

    /// <summary>
    /// Mirrors the undo coroutine. When nothing can be undone yet, the entrance door created for
    /// the empty plan is removed before the first recorded step is redone.
    /// </summary>
    public IEnumerator accurateDrawRoomRedoAction(bool drawRoom = false)
    {
        if (canRedo)
        {
            if (canUndo == false && ShareMethods.currentProgramData.ProviderType == 2)
            {
                AccurateDrawRoom.current.clearEntranceDoor();
            }

            // The entrance-door removal runs before the clear, then all objects are removed before
            // Redo changes the model.
            yield return StartCoroutine(Clear2DAnd3DAllGObj());

            try
			{
				drawingEnginee.Redo();
            } catch (System.Exception e)
            {
                ShareMethods.shareMethods.AddLogStrMessage("accurateDrawRoomRedoAction catch error = " + e.Message);
            }

            DrawRoomScript.drawRoomScript.isDrawRoom = drawRoom;
            RenderAllRoom();
            // Suggestions are requested for the current room even when getCurRoom returns null;
            // only a successful result draws closing points.
            GaiaDrawingEnginee.ActionResults.AddPointToLineActionResult result = drawingEnginee.GetSuggestionClosingPoints(getCurRoom());
            if (result.IsSuccess)
            {
                this.createSuggestionClisingPoints(result.SuggestionClosingPoints);
            }

        }

        yield return new WaitForEndOfFrame();

        // Same deferred release of the busy flag as the undo coroutine, reached whether or not a
        // redo happened.
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.isBeginUndoOrRedo = false;
    }

    /// <summary>
    /// Reads the engine's current room from its latest result; the value may be null.
    /// </summary>
    public GaiaRoom getCurRoom()
    {
        GaiaDrawingEnginee.DrawingResult result = drawingEnginee.Result;
        return result.CurrentRoom;

    }

    /// <param name="Create">是否创建了新的房间</param>
    public void ClearAllAndRenderRoom(bool Create)
    {
        // When Create is true the room floor objects are kept and everything is re-rendered at the
        // end. When it is false, floors are destroyed and nothing is rendered here.
        ShareMethods.shareMethods.AddLogStrMessage("ClearAllAndRenderRoom Create = " + Create);
        List<GaiaRoom> _rooms = drawingEnginee.Result.DataContext.GetRooms();
        // Null room entries are skipped; every other room has its DTO rebuilt before its walls are
        // looked up.
        foreach (GaiaRoom _room in _rooms)
        {
            if (_room == null)
            {
                continue;
            }
            ShareMethods.shareMethods.AddLogStrMessage("ClearAllAndRenderRoom _room = " + _room.GUID);
            // The DTO must exist before the wall loop, because GetWallDataByGUID reads door, hole
            // and window lists from it.
            ShareMethods.shareMethods.CreateRoomDtoByGaiaRoom(_room);

            // 渲染 墙体
            List<GaiaWall> _walls = _room.GetWalls();
            foreach (GaiaWall wall in _walls)
            {
                // Wall objects and their wall marks are destroyed only when the wall's GUID is
                // flagged as rendered; marks of an unrendered wall are left as they are.
                if (GetHasRender(wall.GUID))
                {

                    // The wall object can be null even when flagged. In that case only the wall
                    // marks below are cleared and the wall's flags stay set.
                    GameObject wallGObj = ShareMethods.GetSubGameObjectBySubName(accurateDraw2DParent, wall.GUID);




                    // 渲染 垭口
                    if (wallGObj != null)
                    {
                        RoomWallDto roomWall = ShareMethods.GetWallDataByGUID(wall.GUID);

                        if (roomWall != null)
                        {
                            // Each door, hole and window found as a child by its GUID is moved to
                            // the wall's parent. Without this, DestroyImmediate on the wall would
                            // destroy them along with it.
                            foreach (RoomWallDoorDto cur in roomWall.WallDoorList)
                            {
                                if (cur != null)
                                {
                                    if (wallGObj.transform.Find(cur.gUID) != null)
                                    {
                                        GameObject cGObj = wallGObj.transform.Find(cur.gUID).gameObject;
                                        cGObj.transform.parent = wallGObj.transform.parent;
                                    }
                                }
                            }


                            foreach (RoomWallHoleDto cur in roomWall.WallHoleList)
                            {
                                if (cur != null)
                                {
                                    if (wallGObj.transform.Find(cur.gUID) != null)
                                    {
                                        GameObject cGObj = wallGObj.transform.Find(cur.gUID).gameObject;


                                        cGObj.transform.parent = wallGObj.transform.parent;
                                    }
                                }
                            }

                            // 渲染 窗户

                            foreach (RoomWallWindowDto cur in roomWall.WallWindowList)
                            {
                                if (cur != null)
                                {
                                    if (wallGObj.transform.Find(cur.gUID) != null)
                                    {
                                        GameObject cGObj = wallGObj.transform.Find(cur.gUID).gameObject;
                                        cGObj.transform.parent = wallGObj.transform.parent;
                                    }
                                }
                            }

                        }



                        // Both the 2D and 3D flags are cleared for the wall, so the next render
                        // treats it as new in both views.
                        DestroyImmediate(wallGObj); this.RemoveHasRender(wall.GUID);
                        RemoveHasRender3D(wall.GUID);

                    }

                    // 墙体材料

                    List<WallMark> rWallMarks = wall.GetRoomWallMarks();
                    // Each mark loses its 2D child under the root and its 3D object, found
                    // globally by GUID plus "_3DWallMark", and both flags are cleared even if no
                    // object was found.
                    if (rWallMarks.Count > 0)
                    {
                        foreach (WallMark mark in rWallMarks)
                        {
                            GameObject MarkGObj = ShareMethods.GetSubGameObjectBySubName(accurateDraw2DParent, mark.GUID);
                            if (MarkGObj != null)
                            {
                                DestroyImmediate(MarkGObj);
                            }
                            this.RemoveHasRender(mark.GUID);


                            GameObject my3DMarkObj = GameObject.Find(mark.GUID + "_3DWallMark");
                            if (my3DMarkObj != null)
                            {
                                DestroyImmediate(my3DMarkObj);
                            }
                            RemoveHasRender3D(mark.GUID);
                        }
                    }


                }




                // 墙体 点
                if (wall.StartingPoint != null && GetHasRender(wall.StartingPoint.GUID))
                {
                    // Start and end points are handled independently; a point shared by two walls
                    // is destroyed on the first visit and skipped on the second because its flag
                    // is already cleared.
                    GameObject pointGObj = ShareMethods.GetSubGameObjectBySubName(accurateDraw2DParent, wall.StartingPoint.GUID);

                    DestroyImmediate(pointGObj);
                    RemoveHasRender(wall.StartingPoint.GUID);
                }
                if (wall.EndingPoint != null && GetHasRender(wall.EndingPoint.GUID))
                {
                    GameObject pointGObj = ShareMethods.GetSubGameObjectBySubName(accurateDraw2DParent, wall.EndingPoint.GUID);

                    DestroyImmediate(pointGObj);
                    RemoveHasRender(wall.EndingPoint.GUID);
                }



                // 测量线
                List<DoubleFaceAttachment> doubleFaceAttachments = wall.GetDoubleFaceAttachments();

                // Each double-face attachment's 2D object is destroyed and its flag removed; no 3D
                // flag is touched for these.
                if (doubleFaceAttachments != null && doubleFaceAttachments.Count > 0)
                {
                    foreach (DoubleFaceAttachment cur in doubleFaceAttachments)
                    {
                        GameObject ToCGObj = ShareMethods.GetSubGameObjectBySubName(accurateDraw2DParent, cur.GUID);
                        if (ToCGObj != null)
                        {
                            DestroyImmediate(ToCGObj);
                        }
                        this.RemoveHasRender(cur.GUID);
                    }
                }


            }



            // 整个 房间 地面
            ShareMethods.shareMethods.AddLogStrMessage("ClearAllAndRenderRoom floorGObj");
            // Floor objects are only removed when no new room was created, so a creation pass
            // keeps the existing floors.
            if (Create == false)
            {

                GameObject floorGObj = ShareMethods.GetFloorGObj(_room.GUID);
                if (floorGObj != null)
                {
                    DestroyImmediate(floorGObj);
                }




            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("ClearAllAndRenderRoom floorMarks");
        //地面材料
        List<RoomFloorMark> floorMarks = drawingEnginee.Result.DataContext.GetRoomFloorMarks();
        // Floor marks come from the whole data context, not per room, so every floor mark is
        // removed in 2D and 3D, including marks in rooms whose walls were not flagged.
        foreach (RoomFloorMark mFloorMark in floorMarks)
        {
            if (mFloorMark == null)
            {
                continue;
            }
            GameObject floorMarkGObj = ShareMethods.GetSubGameObjectBySubName(accurateDraw2DParent, mFloorMark.GUID);
            if (floorMarkGObj != null)
            {
                DestroyImmediate(floorMarkGObj);
            }
            RemoveHasRender(mFloorMark.GUID);

            // 3D floor marks are found by name across the whole scene, using the GUID plus
            // "_3DFloorMark".
            GameObject my3DfloorMarkObj = GameObject.Find(mFloorMark.GUID + "_3DFloorMark");
            if (my3DfloorMarkObj != null)
            {
                DestroyImmediate(my3DfloorMarkObj);
            }
            RemoveHasRender3D(mFloorMark.GUID);
        }





        // Re-rendering happens only after every room and floor mark has been cleared, so rendered
        // GUIDs start from empty flags.
        if (Create == true)
        {
            ShareMethods.shareMethods.AddLogStrMessage("ClearAllAndRenderRoom RenderAllRoom");
            this.RenderAllRoom();
        }

        // Runs for both values of Create, hiding the two SanJiao objects after every teardown.
        current.LeftSanJiaoPrefab.SetActive(false);
        current.RightSanJiaoPrefab.SetActive(false);

    }


    /// <summary>
    /// Public wall-position state, settable from outside; no method in this class reads or writes
    /// it.
    /// </summary>
    public bool isSetWallPos = false;
    public Vector3 SetWallPosV3;
}
