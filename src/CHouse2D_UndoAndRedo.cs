/*
 * Keeps a bounded history of 2D floor-plan edits and replays it. The Insert methods clone the
 * affected DTOs into a My2DUndoAndRedoData record, and UndoOrRedoOperation moves a cursor over the
 * list while Undo or Redo route each record by its type to a handler. Entries before
 * curUndoAndRedoNum are applied, and entries from it onward can be redone; inserting after an undo
 * discards that redo tail. Many handlers swap the live value with the recorded one, so one record
 * serves both directions and is rewritten on every replay. Records leaving the list pass through
 * DeleteProGObj, and setUndoRedoStatus reports the cursor to the host.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
/// <summary>
/// Scene component that owns the history list and the cursor over it. Other scripts reach it
/// through the static cHouse2D_UndoAndRedo field and call an Insert method after each edit, or
/// UndoOrRedoOperation when the user presses undo or redo.
/// </summary>
public class CHouse2D_UndoAndRedo : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has woken. If several instances
    /// exist, the last one to wake is the one other scripts reach.
    /// </summary>
    public static CHouse2D_UndoAndRedo cHouse2D_UndoAndRedo = null;
    //当前撤销和重做的次序（用于记录是否可以再次撤销和重做）
    public int curUndoAndRedoNum;

    //保存撤销和重做数据的集合
    public List<My2DUndoAndRedoData> _my2DUndoAndRedoList = new List<My2DUndoAndRedoData>();
    //最大记录个数
    public int maxUndoAndRedoNum = 20;
    /// <summary>
    /// Resolved once in Awake and then used by the add, delete and mirror handlers for doors,
    /// windows and wall openings, which delegate to it by GUID.
    /// </summary>
    private ChangeDoorWin cChangeDoorWin;
    /// <summary>
    /// Static backing field for isRecordHave2D, shared by every instance of this class.
    /// </summary>
    static bool chouse2D_isRecordHave2D;
    /// <summary>
    /// Every Insert method sets this to true. Each true assignment calls
    /// CSencesController.fnSolutionIsChangedToHost, even when the flag was already true, so the
    /// host hears of every recorded edit. Assigning false only clears the flag and sends nothing.
    /// </summary>
    public static bool isRecordHave2D
    {
        set
        {
            chouse2D_isRecordHave2D = value;
            if (chouse2D_isRecordHave2D)//如果有记录，说明方案有改变
            {
                CSencesController.Instance.fnSolutionIsChangedToHost();
            }
        }
        get
        {
            return chouse2D_isRecordHave2D;
        }
    }

    /// <summary>
    /// Busy flag. While it is true, UndoOrRedoOperation ignores new requests in both branches. It
    /// is raised before the accurate-draw coroutines start and before the FreeDraw handlers run;
    /// inside this class only UndoOrRedoFreeDrawAddFirstPoint lowers it again.
    /// </summary>
    [HideInInspector]
    public bool isBeginUndoOrRedo = false;

    /// <summary>
    /// Registers the singleton and caches ChangeDoorWin. GameObject.Find only finds active objects,
    /// so an active object named Initial carrying a ChangeDoorWin component must exist when this
    /// wakes, or the GetComponent call has no object to run on.
    /// </summary>
    void Awake()
    {
        cHouse2D_UndoAndRedo = this;
        cChangeDoorWin = GameObject.Find("Initial").GetComponent<ChangeDoorWin>();
    }
    /// <summary>
    /// Matches 3D wall parents by substring of their object name and stops at the first hit. Only
    /// one wall object changes, even when several names contain the GUID; when none matches,
    /// nothing changes.
    /// </summary>
    private void Set3DWallActive(string guid, bool isActve)
    {
        foreach (GameObject obj in CHouse3D.all3DWallParent)
        {
            if (obj.name.Contains(guid))
            {
                obj.SetActive(isActve);
                break;
            }
        }
    }
    /// <summary>
    /// 清除记录
    /// </summary>
    public void ClearUndoAndRedo()
    {
        // Every record is purged before the list is emptied, so furniture whose deletion was kept
        // alive only by history is dropped from the 3D furniture list and hidden.
        foreach (My2DUndoAndRedoData vData in _my2DUndoAndRedoList)
        {
            //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
            DeleteProGObj(vData);
        }
        _my2DUndoAndRedoList.Clear();
        // The list is empty here, so the cursor becomes 0 and neither undo nor redo has anything
        // to act on.
        curUndoAndRedoNum = _my2DUndoAndRedoList.Count;
    }
    /// <summary>
    /// 画房子V3.0insert撤销重做
    /// </summary>
    /// <param name="type"></param>
    /// <param name="changePoints"></param>
    /// <param name="changeWalls"></param>
    public void drawHouseV3InsertUndoAndRedo(UndoOrRedoType type,
      List<RoomPointDto> changePoints,
      List<RoomWallDto> changeWalls, string athenaJson, string lastPointGUID)
    {
        // Only the seven DrawRoomV3 types are accepted. Any other type returns at once, before the
        // layout is written, before the plan is flagged as changed and before the redo tail is
        // cut.
        if (type != UndoOrRedoType.DrawRoomV3_addStartPointSplitWall
            && type != UndoOrRedoType.DrawRoomV3_addPoint
        && type != UndoOrRedoType.DrawRoomV3_changeWallSize
        && type != UndoOrRedoType.DrawRoomV3_closeRoom
        && type != UndoOrRedoType.DrawRoomV3_deletePoint
        && type != UndoOrRedoType.DrawRoomV3_deleteWall
        && type != UndoOrRedoType.DrawRoomV3_splitWall)
        {
            return;//如果指定的类型没有找到，则直接跳过，不添加该记录
        }
        ShareMethods.shareMethods.AddLogStrMessage("drawHouseV3InsertUndoAndRedo type = " + type, false);
        // Every Insert method writes the current layout through ShareMethods first, then marks the
        // plan changed, and only then builds the record.
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        isRecordHave2D = true;

        //把记录清除掉（在当前已经撤销了几次的情况下）
        if (curUndoAndRedoNum < _my2DUndoAndRedoList.Count)
        {
            // Worked case: five records and cursor 3 after two undos. The loop visits i = 4 and
            // then i = 3, purging and removing both, so the new record lands at index 3 and the
            // cursor ends at 4. Walking from the end keeps the lower indices valid while removing.
            for (int i = _my2DUndoAndRedoList.Count - 1; i >= curUndoAndRedoNum; i--)
            {
                //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
                DeleteProGObj(_my2DUndoAndRedoList[i]);

                _my2DUndoAndRedoList.RemoveAt(i);
            }
        }

        // A fresh record. For this type only the point and wall lists, the last drawn point GUID
        // and the layout JSON are filled; every other field stays at its default.
        My2DUndoAndRedoData _data = new My2DUndoAndRedoData();
        _data.type = type;
        // A null or empty list leaves addPoints null rather than empty, so the handlers must treat
        // null as meaning none.
        if (changePoints != null
           && changePoints.Count > 0)
        {
            if (_data.addPoints == null)
            {
                _data.addPoints = new List<RoomPointDto>();
            }

            foreach (RoomPointDto _pointDto in changePoints)
            {
                // Each DTO is cloned, so later edits to the live point objects do not leak into
                // the record.
                RoomPointDto value = _pointDto.Clone();
                _data.addPoints.Add(value);
            }
        }
        if (changeWalls != null
            && changeWalls.Count > 0)
        {
            if (_data.addWalls == null)
            {
                _data.addWalls = new List<RoomWallDto>();
            }

            foreach (RoomWallDto _wallDto in changeWalls)
            {
                RoomWallDto value = _wallDto.Clone();
                _data.addWalls.Add(value);
            }
        }
        // Lets UndoDrawHouseV2 reselect the point the user was drawing from when drawing mode was
        // active; null means no point is reselected.
        _data.drawRoomLastPointGUID = lastPointGUID;
        // The Athena layout JSON that an undo of this record loads. UndoDrawHouseV2 and
        // RedoDrawHouseV2 each overwrite it with the layout that was live before they ran, so the
        // record alternates between the two states.
        _data.athenaJsonStr = athenaJson;
        //将当前记录保存在集合中
        _my2DUndoAndRedoList.Add(_data);

        //如果记录条数超上上限则删除掉第一条记录
        if (_my2DUndoAndRedoList.Count > maxUndoAndRedoNum)
        {
            //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
            DeleteProGObj(_my2DUndoAndRedoList[0]);
            // With the default limit of 20, appending a 21st record purges and removes index 0, so
            // after any insert the list holds at most maxUndoAndRedoNum entries.
            _my2DUndoAndRedoList.RemoveAt(0);
        }

        // The cursor now sits past the newest entry: everything is undoable and nothing is
        // redoable.
        curUndoAndRedoNum = _my2DUndoAndRedoList.Count;

        // Sends the fresh canUndo and canRedo flags to the host so the buttons match the list.
        setUndoRedoStatus();
        ShareMethods.shareMethods.AddLogStrMessage("drawHouseV2InsertUndoAndRedo type = " + type + " end", false);
    }

    /// <summary>
    /// Each DrawRoomV3 handler replays the stored layout JSON through the shared V2 undo or redo
    /// path with isDrawRoomV3 set, then clears whatever selection marker that kind of edit can
    /// leave behind.
    /// </summary>
    void UndoOrRedoDrawRoomV3addStartPointSplitWall(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data, true);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data, true);
        }
        // Wall selection markers are cleared after both directions, because the split-wall edit
        // works on a selected wall.
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
    }
    /// <summary>
    /// Adding a point clears no selection marker afterwards; only the layout swap runs.
    /// </summary>
    void UndoOrRedoDrawRoomV3addPoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data, true);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data, true);
        }
    }
    /// <summary>
    /// Changing a wall size clears wall selection markers after the swap.
    /// </summary>
    void UndoOrRedoDrawRoomV3changeWallSize(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data, true);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data, true);
        }
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
    }
    /// <summary>
    /// Closing a room clears no selection marker; only the layout swap runs.
    /// </summary>
    void UndoOrRedoDrawRoomV3closeRoom(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data, true);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data, true);
        }
    }
    /// <summary>
    /// Deleting a point clears point selection markers rather than wall ones.
    /// </summary>
    void UndoOrRedoDrawRoomV3deletePoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data, true);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data, true);
        }
        // Runs after both undo and redo, so no point stays highlighted on the rebuilt layout.
        DrawRoomScript.drawRoomScript.clearPointSelectedStatusGObj();
    }
    /// <summary>
    /// Deleting a wall clears wall selection markers after the swap.
    /// </summary>
    void UndoOrRedoDrawRoomV3deleteWall(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data, true);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data, true);
        }
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
    }
    /// <summary>
    /// Splitting a wall clears wall selection markers after the swap.
    /// </summary>
    void UndoOrRedoDrawRoomV3splitWall(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data, true);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data, true);
        }
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
    }

    /// <summary>
    /// 撤销或恢复对象生成的药处理的GameObject对象从场景中移除
    /// </summary>
    /// <param name="_data"></param>
    void DeleteProGObj(My2DUndoAndRedoData _data)
    {
        // DeleteRoom records can carry many products, so the whole delProducts list is checked.
        if (_data.type == UndoOrRedoType.DeleteRoom)
        {
            if (_data.delProducts != null && _data.delProducts.Count > 0)
            {
                // GUIDs are gathered first so that each live product is tested with a single
                // Contains call.
                List<string> proGuids = new List<string>();
                foreach (RoomProductDto proDto in _data.delProducts)
                {
                    proGuids.Add(proDto.gUID);
                }
                foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
                {
                    // Only products that are still deleted are purged; a product restored since
                    // then keeps its 3D entry.
                    if (proGuids.Contains(proDto.gUID) && proDto.DeleteStatus == 1)
                    {
                        // Null slots in the furniture list are skipped rather than treated as a
                        // match.
                        foreach (FurnitureInfo3D fur in CHouse3D.FurnitureInfoList)
                        {
                            if (fur == null)
                                continue;

                            if (fur.myProGUID == proDto.gUID)
                            {
                                // The break right after Remove is required: continuing a foreach
                                // over a list it has just changed would throw.
                                CHouse3D.FurnitureInfoList.Remove(fur);
                                break;
                            }
                        }

                        // Both the 3D and the 2D object are hidden, each only when it exists.
                        GameObject pro3DObj = ShareMethods.GetProduct3DGObj(proDto.gUID);
                        if (pro3DObj != null)
                            pro3DObj.SetActive(false);


                        GameObject pro2DObj = ShareMethods.GetProductGObj(proDto.gUID);
                        if (pro2DObj != null)
                            pro2DObj.SetActive(false);

                    }
                }
            }
        }
        else if (_data.type == UndoOrRedoType.DeleteFurniture)
        {
            // The same purge for a single product, keyed on the record's productDto GUID.
            foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_data.productDto.gUID == proDto.gUID && proDto.DeleteStatus == 1)
                {
                    foreach (FurnitureInfo3D fur in CHouse3D.FurnitureInfoList)
                    {
                        if (fur == null)
                            continue;

                        if (fur.myProGUID == proDto.gUID)
                        {
                            CHouse3D.FurnitureInfoList.Remove(fur);
                            break;
                        }
                    }

                    GameObject pro3DObj = ShareMethods.GetProduct3DGObj(_data.productDto.gUID);
                    if (pro3DObj != null)
                        pro3DObj.SetActive(false);


                    GameObject pro2DObj = ShareMethods.GetProductGObj(_data.productDto.gUID);
                    if (pro2DObj != null)
                        pro2DObj.SetActive(false);

                }
            }
        }
        else if (_data.type == UndoOrRedoType.AddFurniture)
        {
            // When the product is deleted at discard time, for example after this addition was
            // undone, no remaining record can restore it through this entry, so it is purged in
            // the same way.
            foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_data.productDto.gUID == proDto.gUID && proDto.DeleteStatus == 1)
                {
                    foreach (FurnitureInfo3D fur in CHouse3D.FurnitureInfoList)
                    {
                        if (fur == null)
                            continue;

                        if (fur.myProGUID == proDto.gUID)
                        {
                            CHouse3D.FurnitureInfoList.Remove(fur);
                            break;
                        }
                    }
                    GameObject pro3DObj = ShareMethods.GetProduct3DGObj(_data.productDto.gUID);
                    if (pro3DObj != null)
                        pro3DObj.SetActive(false);


                    GameObject pro2DObj = ShareMethods.GetProductGObj(_data.productDto.gUID);
                    if (pro2DObj != null)
                        pro2DObj.SetActive(false);

                }
            }
        }
        // Refreshes the ZuHe button after any purge, whatever the record type.
        ShareMethods.CheckZuHeBtnShowOrHidden();
    }

    /// <summary>
    /// 插入FreeDraw撤销和重做
    /// </summary>
    /// <param name="type"></param>
    public void InsertFreeDrawUndoAndRedo(UndoOrRedoType type, Vector3 firstPoint, Vector3 secondPoint, RoomWallDto wallDto)
    {
        ShareMethods.shareMethods.AddLogStrMessage("InsertFreeDrawUndoAndRedo type = " + type, false);
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        isRecordHave2D = true;

        //把记录清除掉（在当前已经撤销了几次的情况下）
        if (curUndoAndRedoNum < _my2DUndoAndRedoList.Count)
        {
            for (int i = _my2DUndoAndRedoList.Count - 1; i >= curUndoAndRedoNum; i--)
            {
                //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
                DeleteProGObj(_my2DUndoAndRedoList[i]);

                _my2DUndoAndRedoList.RemoveAt(i);
            }
        }

        My2DUndoAndRedoData _data = new My2DUndoAndRedoData();
        _data.type = type;
        // Vector3 is a value type, so this is a plain copy of the coordinates.
        _data.firstPoint = new Vector3(firstPoint.x, firstPoint.y, firstPoint.z);
        _data.secondPoint = new Vector3(secondPoint.x, secondPoint.y, secondPoint.z);

        if (wallDto != null)
        {
            // Cloned so that edits to the live wall after this call do not change the record.
            _data.wallDto = wallDto.Clone();
        }


        //将当前记录保存在集合中
        _my2DUndoAndRedoList.Add(_data);

        //如果记录条数超上上限则删除掉第一条记录
        if (_my2DUndoAndRedoList.Count > maxUndoAndRedoNum)
        {
            //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
            DeleteProGObj(_my2DUndoAndRedoList[0]);
            _my2DUndoAndRedoList.RemoveAt(0);
        }

        curUndoAndRedoNum = _my2DUndoAndRedoList.Count;

        setUndoRedoStatus();
        ShareMethods.shareMethods.AddLogStrMessage("InsertUndoAndRedo type = " + type + "   end", false);
    }

    /// <summary>
    /// 画房子V2.insert撤销重做
    /// </summary>
    /// <param name="type"></param>
    /// <param name="changePoints"></param>
    /// <param name="changeWalls"></param>
    public void drawHouseV2InsertUndoAndRedo(UndoOrRedoType type,
       List<RoomPointDto> changePoints,
       List<RoomWallDto> changeWalls, string athenaJson, string lastPointGUID = null)
    {
        ShareMethods.shareMethods.AddLogStrMessage("drawHouseV2InsertUndoAndRedo type = " + type, false);
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        // Marks the plan as changed, which also notifies the host.
        isRecordHave2D = true;

        //把记录清除掉（在当前已经撤销了几次的情况下）
        if (curUndoAndRedoNum < _my2DUndoAndRedoList.Count)
        {
            for (int i = _my2DUndoAndRedoList.Count - 1; i >= curUndoAndRedoNum; i--)
            {
                //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
                DeleteProGObj(_my2DUndoAndRedoList[i]);

                _my2DUndoAndRedoList.RemoveAt(i);
            }
        }

        My2DUndoAndRedoData _data = new My2DUndoAndRedoData();
        _data.type = type;
        // As in the V3 insert, a null or empty list leaves the record field null.
        if (changePoints != null
           && changePoints.Count > 0)
        {
            if (_data.addPoints == null)
            {
                _data.addPoints = new List<RoomPointDto>();
            }

            foreach (RoomPointDto _pointDto in changePoints)
            {
                RoomPointDto value = _pointDto.Clone();
                _data.addPoints.Add(value);
            }
        }
        if (changeWalls != null
            && changeWalls.Count > 0)
        {
            if (_data.addWalls == null)
            {
                _data.addWalls = new List<RoomWallDto>();
            }

            foreach (RoomWallDto _wallDto in changeWalls)
            {
                RoomWallDto value = _wallDto.Clone();
                _data.addWalls.Add(value);
            }
        }
        // Stored as given, including null; UndoDrawHouseV2 only reselects a point when this is
        // non-null and still resolves.
        _data.drawRoomLastPointGUID = lastPointGUID;
        _data.athenaJsonStr = athenaJson;
        //将当前记录保存在集合中
        _my2DUndoAndRedoList.Add(_data);

        //如果记录条数超上上限则删除掉第一条记录
        if (_my2DUndoAndRedoList.Count > maxUndoAndRedoNum)
        {
            //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
            DeleteProGObj(_my2DUndoAndRedoList[0]);
            _my2DUndoAndRedoList.RemoveAt(0);
        }

        curUndoAndRedoNum = _my2DUndoAndRedoList.Count;

        setUndoRedoStatus();
        ShareMethods.shareMethods.AddLogStrMessage("drawHouseV2InsertUndoAndRedo type = " + type + " end", false);
    }

    /// <summary>
    /// 插入撤销和重做
    /// </summary>
    /// <param name="type"></param>
    public void InsertUndoAndRedo(UndoOrRedoType type,
       RoomPointDto lastPointDto = null,
       RoomWallDto wallDto = null,
       RoomDto roomDto = null,
       RoomProductDto productDto = null,
       RoomWallDoorDto doorDto = null,
       RoomWallWindowDto winDto = null,
       RoomWallHoleDto holeDto = null,
       List<RoomPointDto> addPoints = null,
       List<RoomPointDto> delPoints = null,
       List<RoomWallDto> addWalls = null,
       List<RoomWallDto> delWalls = null,
       List<RoomProductDto> delProducts = null,
       RoomPointDto currentPointDto = null,
       RoomWallDto currentWallDto = null,
       List<RoomProductDto> onCurrentProducts = null,
       List<RoomDto> currentRooms = null,
       List<GameObject> delPointGObjs = null,
       List<GameObject> delWallGObjs = null,
       RoomProductDto beddingProDto = null,
       HouseGroupProduct cGroupPro = null,
       HouseProAround cAroundPro = null,
       List<HouseGroupProduct> cGroupList = null)
    {
        ShareMethods.shareMethods.AddLogStrMessage("InsertUndoAndRedo type = " + type, false);
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        isRecordHave2D = true;

        //把记录清除掉（在当前已经撤销了几次的情况下）
        if (curUndoAndRedoNum < _my2DUndoAndRedoList.Count)
        {
            for (int i = _my2DUndoAndRedoList.Count - 1; i >= curUndoAndRedoNum; i--)
            {
                //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
                DeleteProGObj(_my2DUndoAndRedoList[i]);

                _my2DUndoAndRedoList.RemoveAt(i);
            }
        }

        My2DUndoAndRedoData _data = new My2DUndoAndRedoData();
        _data.type = type;
        if (lastPointDto != null)
        {
            // lastPointDto is stored as the record's pointDto, the field the point handlers read.
            _data.pointDto = lastPointDto.Clone();
        }
        if (currentPointDto != null)
        {
            // Stored by reference, not cloned. If the caller passes the live point, later edits to
            // it show up in the record.
            _data.currentPointDto = currentPointDto;
        }
        if (currentWallDto != null)
        {
            // Also stored by reference. UndoDeletePoint rewrites BeginPointGUID or EndPointGUID
            // through this field, so when the caller passes the live wall, that rewiring lands on
            // the live wall.
            _data.currentWallDto = currentWallDto;
        }

        if (wallDto != null)
        {
            // The wall GUID is logged before cloning.
            ShareMethods.shareMethods.AddLogStrMessage("InsertUndoAndRedo wallDto = " + wallDto.gUID, false);
            _data.wallDto = wallDto.Clone();
        }

        if (roomDto != null)
        {
            _data.roomDto = roomDto.Clone();
        }

        if (productDto != null)
        {
            // The product clone carries the coordinate, flip state and angle that the furniture
            // handlers later swap with the live values.
            _data.productDto = productDto.Clone();
        }

        if (doorDto != null)
        {
            // Only the first non-null of doorDto, winDto and holeDto is acted on by the door and
            // window handlers, so one record describes one opening.
            _data.doorDto = doorDto.Clone();
        }

        if (winDto != null)
        {
            _data.winDto = winDto.Clone();
        }

        if (holeDto != null)
        {
            _data.holeDto = holeDto.Clone();
        }

        if (beddingProDto != null)
        {
            // beddingDto is the bedding that moved or turned with the product; the furniture
            // dispatch replays it after or alongside the main product.
            _data.beddingDto = beddingProDto.Clone();
        }

        if (addPoints != null
           && addPoints.Count > 0)
        {
            if (_data.addPoints == null)
            {
                _data.addPoints = new List<RoomPointDto>();
            }

            foreach (RoomPointDto _pointDto in addPoints)
            {
                RoomPointDto value = _pointDto.Clone();
                _data.addPoints.Add(value);
            }
        }
        if (delPoints != null
            && delPoints.Count > 0)
        {
            if (_data.delPoints == null)
            {
                _data.delPoints = new List<RoomPointDto>();
            }

            foreach (RoomPointDto _pointDto in delPoints)
            {
                RoomPointDto value = _pointDto.Clone();
                _data.delPoints.Add(value);
            }
        }
        if (delPointGObjs != null
            && delPointGObjs.Count > 0)
        {
            if (_data.delPointGObjs == null)
            {
                _data.delPointGObjs = new List<GameObject>();
            }
            // GameObject references are kept as given, not copied, so an object destroyed later
            // compares equal to null in the record.
            _data.delPointGObjs.AddRange(delPointGObjs);
        }
        if (delWallGObjs != null
            && delWallGObjs.Count > 0)
        {
            if (_data.delWallGObjs == null)
            {
                _data.delWallGObjs = new List<GameObject>();
            }
            _data.delWallGObjs.AddRange(delWallGObjs);
        }

        if (addWalls != null
            && addWalls.Count > 0)
        {
            if (_data.addWalls == null)
            {
                _data.addWalls = new List<RoomWallDto>();
            }

            foreach (RoomWallDto _wallDto in addWalls)
            {
                RoomWallDto value = _wallDto.Clone();
                _data.addWalls.Add(value);
            }
        }
        if (delWalls != null
            && delWalls.Count > 0)
        {
            if (_data.delWalls == null)
            {
                _data.delWalls = new List<RoomWallDto>();
            }

            foreach (RoomWallDto _wallDto in delWalls)
            {
                RoomWallDto value = _wallDto.Clone();
                _data.delWalls.Add(value);
            }
        }

        // Deleted products are cloned so DeleteProGObj and UndoDeleteRoom can look them up by GUID
        // later.
        if (delProducts != null
            && delProducts.Count > 0)
        {
            if (_data.delProducts == null)
            {
                _data.delProducts = new List<RoomProductDto>();
            }

            foreach (RoomProductDto _proDto in delProducts)
            {
                RoomProductDto value = _proDto.Clone();
                _data.delProducts.Add(value);
            }
        }
        // Products resting on the main product; the move and rotate cases replay each of them
        // through UndoOrRedoChangeFurniture.
        if (onCurrentProducts != null
            && onCurrentProducts.Count > 0)
        {
            if (_data.onCurrentProducts == null)
            {
                _data.onCurrentProducts = new List<RoomProductDto>();
            }

            foreach (RoomProductDto _proDto in onCurrentProducts)
            {
                RoomProductDto value = _proDto.Clone();
                _data.onCurrentProducts.Add(value);
            }
        }

        if (currentRooms != null
            && currentRooms.Count > 0)
        {
            if (_data.currentRooms == null)
            {
                _data.currentRooms = new List<RoomDto>();
            }

            foreach (RoomDto _proDto in currentRooms)
            {
                RoomDto value = _proDto.Clone();
                _data.currentRooms.Add(value);
            }
        }
        // Cloned group state; the move, mirror, rotate, copy, delete and split group handlers read
        // its GUID and swap fields on it.
        if (cGroupPro != null)
        {
            _data.houseGroupPro = cGroupPro.Clone();
        }

        if (cAroundPro != null)
        {
            _data.houseProAround = cAroundPro.Clone();
        }
        // Group lists are used by room deletion for groups to revive or delete, and by split for
        // subgroups to re-parent.
        if (cGroupList != null
            && cGroupList.Count > 0)
        {
            if (_data.houseGroupProList == null)
            {
                _data.houseGroupProList = new List<HouseGroupProduct>();
            }

            foreach (HouseGroupProduct _proDto in cGroupList)
            {
                HouseGroupProduct value = _proDto.Clone();
                _data.houseGroupProList.Add(value);
            }
        }

        //将当前记录保存在集合中
        _my2DUndoAndRedoList.Add(_data);

        //如果记录条数超上上限则删除掉第一条记录
        if (_my2DUndoAndRedoList.Count > maxUndoAndRedoNum)
        {
            //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
            DeleteProGObj(_my2DUndoAndRedoList[0]);
            _my2DUndoAndRedoList.RemoveAt(0);
        }

        curUndoAndRedoNum = _my2DUndoAndRedoList.Count;

        setUndoRedoStatus();
        ShareMethods.shareMethods.AddLogStrMessage("InsertUndoAndRedo type = " + type + "   end", false);
    }

    /// <summary>
    /// 插入撤销和重做 V2.2 Group拆分能力
    /// </summary>
    /// <param name="type"></param>
    public void InsertUndoAndRedo(UndoOrRedoType type,
       List<HouseGroupProduct> groupDtos,
       List<RoomProductDto> roomProductDtos, List<string> proGUIDList = null)
    {
        ShareMethods.shareMethods.AddLogStrMessage("InsertUndoAndRedo type = " + type, false);
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        isRecordHave2D = true;

        //把记录清除掉（在当前已经撤销了几次的情况下）
        if (curUndoAndRedoNum < _my2DUndoAndRedoList.Count)
        {
            for (int i = _my2DUndoAndRedoList.Count - 1; i >= curUndoAndRedoNum; i--)
            {
                //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
                DeleteProGObj(_my2DUndoAndRedoList[i]);

                _my2DUndoAndRedoList.RemoveAt(i);
            }
        }

        My2DUndoAndRedoData _data = new My2DUndoAndRedoData();
        _data.type = type;

        // Both lists are created even when no input is given, so the handlers see an empty list
        // rather than null.
        List<string> groupDtosJsonStrs = new List<string>();
        List<string> roomProductJsonStrs = new List<string>();

        if (groupDtos != null && groupDtos.Count > 0)
        {
            foreach (HouseGroupProduct _proDto in groupDtos)
            {
                if (_proDto != null)
                {
                    // Serialized with Newtonsoft here but read back with LitJson.JsonMapper in the
                    // group handlers, so HouseGroupProduct and RoomProductDto fields must map the
                    // same way under both libraries.
                    string jsonStr = JsonConvert.SerializeObject(_proDto);
                    groupDtosJsonStrs.Add(jsonStr);
                }
            }
        }
        if (roomProductDtos != null && roomProductDtos.Count > 0)
        {
            foreach (RoomProductDto _proDto in roomProductDtos)
            {
                if (_proDto != null)
                {
                    string jsonStr = JsonConvert.SerializeObject(_proDto);
                    roomProductJsonStrs.Add(jsonStr);
                }
            }
        }
        _data.groupDtosJson = groupDtosJsonStrs;
        _data.proDtoJsonList = roomProductJsonStrs;
        if (proGUIDList != null)
        {
            // Copied, so later changes to the caller's list do not reach the record.
            _data.proGUIDList = new List<string>(proGUIDList);
        }

        //将当前记录保存在集合中
        _my2DUndoAndRedoList.Add(_data);

        //如果记录条数超上上限则删除掉第一条记录
        if (_my2DUndoAndRedoList.Count > maxUndoAndRedoNum)
        {
            //撤销或恢复对象生成的药处理的GameObject对象从场景中移除
            DeleteProGObj(_my2DUndoAndRedoList[0]);
            _my2DUndoAndRedoList.RemoveAt(0);
        }

        // Cursor past the newest entry, as in every insert method.
        curUndoAndRedoNum = _my2DUndoAndRedoList.Count;

        setUndoRedoStatus();
        ShareMethods.shareMethods.AddLogStrMessage("InsertUndoAndRedo type = " + type + "   end", false);
    }

    /// <summary>
    /// 显示与隐藏撤销和重做图标
    /// </summary>
    public void setUndoRedoStatus()
    {
        UndoRedoDisplayStatusData undoRedoDisplayStatusData = new UndoRedoDisplayStatusData();
        if (curUndoAndRedoNum > 0)
        {
            undoRedoDisplayStatusData.canUndo = true;
        }
        else
        {
            undoRedoDisplayStatusData.canUndo = false;
        }

        if (curUndoAndRedoNum < _my2DUndoAndRedoList.Count)
        {
            undoRedoDisplayStatusData.canRedo = true;
        }
        else
        {
            undoRedoDisplayStatusData.canRedo = false;
        }

        // The flags travel to the host as LitJson text through fnUndoOrRedoDisplayStatus.
        string fRetValue = LitJson.JsonMapper.ToJson(undoRedoDisplayStatusData);
        CSencesController.Instance.fnUndoOrRedoDisplayStatus(fRetValue);
    }

    /// <summary>
    /// 撤销与恢复操作
    /// </summary>
    /// <param name="status"></param>
    public void UndoOrRedoOperation(UndoOrRedoStatus status)
    {
        if (ShareMethods.currentProgramData.ProviderVersion == 2
   && ShareMethods.currentProgramData.ProviderType == 2)
        {
            // While a previous undo or redo is still flagged as running, the request is dropped
            // without feedback.
            if (!isBeginUndoOrRedo)
            {
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    // Raised before the coroutine starts. Nothing in this branch lowers it again,
                    // and setUndoRedoStatus is not called here.
                    isBeginUndoOrRedo = true;
                    StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomUndoAction());
                }
                else if (status == UndoOrRedoStatus.RedoStatus)
                {
                    isBeginUndoOrRedo = true;
                    StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomRedoAction());
                }
            }
        }
        else
        {
            if (!isBeginUndoOrRedo)
            {
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    //撤销
                    if (curUndoAndRedoNum > 0)
                    {
                        // Undo replays the newest applied record at index cursor - 1. Example:
                        // with cursor 4, index 3 is replayed and the cursor drops to 3.
                        My2DUndoAndRedoData _data = _my2DUndoAndRedoList[curUndoAndRedoNum - 1];

                        //撤销
                        Undo(_data);

                        //向下移动计数器
                        curUndoAndRedoNum--;
                        // Dimension lines are rebuilt after every undo, whatever the record type.
                        DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
                    }
                }
                else if (status == UndoOrRedoStatus.RedoStatus)
                {
                    //重做
                    if (curUndoAndRedoNum < _my2DUndoAndRedoList.Count)
                    {
                        // Redo replays the first unapplied record at the cursor index itself.
                        // Example: with cursor 3 of 5, index 3 is replayed and the cursor rises to
                        // 4.
                        My2DUndoAndRedoData _data = _my2DUndoAndRedoList[curUndoAndRedoNum];
                        //重做
                        Redo(_data);

                        //向上移动计数器
                        curUndoAndRedoNum++;
                        DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
                    }
                }
            }
            // Runs even when nothing was replayed, for example when the cursor was already at one
            // end or the busy flag was set.
            setUndoRedoStatus();
        }
    }

    /// <summary>
    /// 撤销操作
    /// </summary>
    void Undo(My2DUndoAndRedoData _data)
    {
        switch (_data.type)
        {
            case UndoOrRedoType.BiHeRoom:
                UndoOrRedoBiHeRoom(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomPoint:
                UndoOrRedoDrawRoomPoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRectRoom:
                UndoOrRedoDrawRectRoom(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DeleteRoom:
                UndoOrRedoDeleteRoom(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.AddFloor:
                // Only the room DTO is passed; see UndoOrRedoAddFloor for how it is used.
                UndoOrRedoAddFloor(_data.roomDto);
                break;
            case UndoOrRedoType.AddFurniture:
                UndoOrRedoAddFurniture(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.AddDoorOrWin:
                UndoOrRedoAddDoorOrWin(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.ReplaceDoorWin:
                UndoOrRedoReplaceDoorOrWin(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.MoveDoorOrWin:
                UndoOrRedoMoveDoorOrWin(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.MoveFurniture:
                // Undo restores the main product first, then each product recorded as standing on
                // it, then the bedding, each through UndoOrRedoChangeFurniture with the same
                // record.
                UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.productDto, _data.type, _data);
                if (_data.onCurrentProducts != null && _data.onCurrentProducts.Count > 0)
                {
                    for (int i = 0; i < _data.onCurrentProducts.Count; i++)
                    {
                        UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.onCurrentProducts[i], _data.type, _data);
                    }
                }
                if (_data.beddingDto != null)
                {
                    UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.beddingDto, _data.type, _data);
                }
                break;
            case UndoOrRedoType.RotationFurniture:
                // For rotation the order is main product, then bedding, then the products standing
                // on it.
                UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.productDto, _data.type, _data);
                if (_data.beddingDto != null)
                {
                    UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.beddingDto, _data.type, _data);
                }
                if (_data.onCurrentProducts != null && _data.onCurrentProducts.Count > 0)
                {
                    for (int i = 0; i < _data.onCurrentProducts.Count; i++)
                    {
                        UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.onCurrentProducts[i], _data.type, _data);
                    }
                }
                break;
            case UndoOrRedoType.MirrorFurniture:
                // Mirroring touches only the main product; riders and bedding are not replayed.
                UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.productDto, _data.type, _data);
                break;
            case UndoOrRedoType.DeleteFurniture:
                // Furniture deletion reads only productDto from the record.
                UndoOrRedoDeleteFurniture(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.ChangeThickness:
                UndoOrRedoWallThickness(_data);
                break;
            case UndoOrRedoType.SplitWall:
                UndoOrRedoSplitWall(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DeleteWall:
                UndoOrRedoDeleteWall(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.MoveWall:
                UndoOrRedoMoveWall(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.MovePoint:
                UndoOrRedoMovePoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.MirrorDoorOrWin:
                // Mirroring swaps the recorded and live flip state, so undo and redo share this
                // call.
                UndoOrRedoSMirrorDoorWin(_data);
                break;
            case UndoOrRedoType.DeleteDoorOrWin:
                UndoOrRedoDeleteDoorWin(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.ChangeDoorOrWin:
                // Size changes swap recorded and live size, so undo and redo share this call.
                UndoOrRedoChangeSizeWinAndDoorHole(_data);
                break;
            case UndoOrRedoType.DeletePoint:
                UndoOrRedoDeletePoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.AddGroup:
                UndoOrRedoAddGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DragAddFavGroup:
                UndoOrRedoDragAddFavGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.MoveGroup:
                UndoOrRedoMoveGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.MirrorGroup:
                UndoOrRedoMirrorGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DeleteGroup:
                UndoOrRedoDeleteGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.CopyGroup:
                UndoOrRedoCopyGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.RotationGroup:
                UndoOrRedoRotateGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.SplitGroup:
                UndoOrRedoSplitGroup(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.CreateAround:
                UndoOrRedoCreateAround(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.ModifyAround:

                break;

            case UndoOrRedoType.ModifyAroundAngle:
                UndoOrRedoModifyAroundAngle(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.ChangeSuCai:
                UndoOrRedoChangeProductSize(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawAddFirstPoint:
                // FreeDraw replays raise the busy flag before their handler runs; see
                // isBeginUndoOrRedo for which handler lowers it.
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawAddFirstPoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawAddSecondPoint:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawAddSecondPoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawAddPoint:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawAddPoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawBiHe:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawBiHe(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawChangeWallLength:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawChangeWallLength(UndoOrRedoStatus.UndoStatus, _data);
                break;
            // The DrawRoomV3 types go through their own handlers, which all share the V2 layout
            // swap.
            case UndoOrRedoType.DrawRoomV3_addStartPointSplitWall:
                UndoOrRedoDrawRoomV3addStartPointSplitWall(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_addPoint:
                UndoOrRedoDrawRoomV3addPoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_changeWallSize:
                UndoOrRedoDrawRoomV3changeWallSize(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_closeRoom:
                UndoOrRedoDrawRoomV3closeRoom(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_deletePoint:
                UndoOrRedoDrawRoomV3deletePoint(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_deleteWall:
                UndoOrRedoDrawRoomV3deleteWall(UndoOrRedoStatus.UndoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_splitWall:
                UndoOrRedoDrawRoomV3splitWall(UndoOrRedoStatus.UndoStatus, _data);
                break;
        }
    }



    /// <summary>
    /// 重做操作
    /// </summary>
    void Redo(My2DUndoAndRedoData _data)
    {
        switch (_data.type)
        {
            case UndoOrRedoType.BiHeRoom:
                UndoOrRedoBiHeRoom(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomPoint:
                UndoOrRedoDrawRoomPoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRectRoom:
                UndoOrRedoDrawRectRoom(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DeleteRoom:
                UndoOrRedoDeleteRoom(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.AddFloor:
                // The same status-free call as in Undo.
                UndoOrRedoAddFloor(_data.roomDto);
                break;
            case UndoOrRedoType.AddFurniture:
                UndoOrRedoAddFurniture(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.AddDoorOrWin:
                UndoOrRedoAddDoorOrWin(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.ReplaceDoorWin:
                UndoOrRedoReplaceDoorOrWin(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.MoveDoorOrWin:
                UndoOrRedoMoveDoorOrWin(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.MoveFurniture:
                if (_data.onCurrentProducts != null && _data.onCurrentProducts.Count > 0)
                {
                    UndoOrRedoChangeFurniture(UndoOrRedoStatus.UndoStatus, _data.productDto, _data.type, _data);
                    for (int i = 0; i < _data.onCurrentProducts.Count; i++)
                    {
                        UndoOrRedoChangeFurniture(UndoOrRedoStatus.RedoStatus, _data.onCurrentProducts[i], _data.type, _data);
                    }
                }
                else
                {
                    UndoOrRedoChangeFurniture(UndoOrRedoStatus.RedoStatus, _data.productDto, _data.type, _data);
                }
                // Bedding is replayed after the product it rests on.
                if (_data.beddingDto != null)
                {
                    UndoOrRedoChangeFurniture(UndoOrRedoStatus.RedoStatus, _data.beddingDto, _data.type, _data);
                }
                break;
            case UndoOrRedoType.RotationFurniture:
                // Rotation replays main product, then bedding, then riders, the same order as its
                // undo.
                UndoOrRedoChangeFurniture(UndoOrRedoStatus.RedoStatus, _data.productDto, _data.type, _data);
                if (_data.beddingDto != null)
                {
                    UndoOrRedoChangeFurniture(UndoOrRedoStatus.RedoStatus, _data.beddingDto, _data.type, _data);
                }
                if (_data.onCurrentProducts != null && _data.onCurrentProducts.Count > 0)
                {
                    for (int i = 0; i < _data.onCurrentProducts.Count; i++)
                    {
                        UndoOrRedoChangeFurniture(UndoOrRedoStatus.RedoStatus, _data.onCurrentProducts[i], _data.type, _data);
                    }
                }
                break;
            case UndoOrRedoType.MirrorFurniture:
                UndoOrRedoChangeFurniture(UndoOrRedoStatus.RedoStatus, _data.productDto, _data.type, _data);
                break;
            case UndoOrRedoType.DeleteFurniture:
                UndoOrRedoDeleteFurniture(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.ChangeThickness:
                // Thickness is a swap, so redo runs the same call as undo.
                UndoOrRedoWallThickness(_data);
                break;
            case UndoOrRedoType.SplitWall:
                UndoOrRedoSplitWall(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DeleteWall:
                UndoOrRedoDeleteWall(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.MoveWall:
                UndoOrRedoMoveWall(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.MovePoint:
                UndoOrRedoMovePoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.MirrorDoorOrWin:
                UndoOrRedoSMirrorDoorWin(_data);
                break;
            case UndoOrRedoType.DeleteDoorOrWin:
                UndoOrRedoDeleteDoorWin(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.ChangeDoorOrWin:
                UndoOrRedoChangeSizeWinAndDoorHole(_data);
                break;
            case UndoOrRedoType.DeletePoint:
                UndoOrRedoDeletePoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.AddGroup:
                UndoOrRedoAddGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DragAddFavGroup:
                UndoOrRedoDragAddFavGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.MoveGroup:
                UndoOrRedoMoveGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.MirrorGroup:
                UndoOrRedoMirrorGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DeleteGroup:
                UndoOrRedoDeleteGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.CopyGroup:
                UndoOrRedoCopyGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.RotationGroup:
                UndoOrRedoRotateGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.SplitGroup:
                UndoOrRedoSplitGroup(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.CreateAround:
                UndoOrRedoCreateAround(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.ModifyAround:

                break;
            case UndoOrRedoType.ModifyAroundAngle:
                UndoOrRedoModifyAroundAngle(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.ChangeSuCai:
                UndoOrRedoChangeProductSize(UndoOrRedoStatus.RedoStatus, _data);
                break;
            // As in Undo, each FreeDraw case raises the busy flag before its handler.
            case UndoOrRedoType.FreeDrawAddFirstPoint:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawAddFirstPoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawAddSecondPoint:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawAddSecondPoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawAddPoint:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawAddPoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawBiHe:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawBiHe(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.FreeDrawChangeWallLength:
                isBeginUndoOrRedo = true;
                UndoOrRedoFreeDrawChangeWallLength(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_addStartPointSplitWall:
                UndoOrRedoDrawRoomV3addStartPointSplitWall(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_addPoint:
                UndoOrRedoDrawRoomV3addPoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_changeWallSize:
                UndoOrRedoDrawRoomV3changeWallSize(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_closeRoom:
                UndoOrRedoDrawRoomV3closeRoom(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_deletePoint:
                UndoOrRedoDrawRoomV3deletePoint(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_deleteWall:
                UndoOrRedoDrawRoomV3deleteWall(UndoOrRedoStatus.RedoStatus, _data);
                break;
            case UndoOrRedoType.DrawRoomV3_splitWall:
                UndoOrRedoDrawRoomV3splitWall(UndoOrRedoStatus.RedoStatus, _data);
                break;
        }
    }

    #region BiHeRoom撤销和重做
    /// <summary>
    /// Closing a room is replayed by swapping the whole Athena layout through the V2 undo and redo
    /// paths, so no room-specific state is touched here.
    /// </summary>
    void UndoOrRedoBiHeRoom(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data);
        }
    }
    /// <summary>
    /// Unselects the room, removes each given wall through DrawRoomScript.DeleteWall, and marks the
    /// given point deleted and hides its object. GetPointDataByGUID has to find the point, because
    /// its result is used directly.
    /// </summary>
    void UndoBiHeRoom(RoomPointDto pointDto, List<RoomWallDto> wallDtos)
    {
        DrawRoomScript.drawRoomScript.UnselectedRoom();
        if (wallDtos != null)
        {
            foreach (RoomWallDto wallDto in wallDtos)
            {
                DrawRoomScript.drawRoomScript.DeleteWall(ShareMethods.GetWallGObj(wallDto), false, true);
            }
        }
        if (pointDto != null)
        {

            RoomPointDto value = ShareMethods.GetPointDataByGUID(pointDto.gUID);
            value.DeleteStatus = 1;
            GameObject pointObj = ShareMethods.GetPointGObj(value);
            if (pointObj != null)
            {
                pointObj.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Revives each wall through UndoDeleteWall, which also revives its endpoints, the 3D wall and
    /// attached items, then revives and shows the given point.
    /// </summary>
    void RedoBiHeRoom(RoomPointDto pointDto, List<RoomWallDto> wallDtos)
    {
        if (wallDtos != null)
        {
            foreach (RoomWallDto wallDto in wallDtos)
            {
                UndoDeleteWall(wallDto);
            }
        }
        if (pointDto != null)
        {
            RoomPointDto value = ShareMethods.GetPointDataByGUID(pointDto.gUID);
            value.DeleteStatus = 0;
            GameObject pointObj = ShareMethods.GetPointGObj(value);
            if (pointObj != null)
            {
                pointObj.SetActive(true);
            }
        }
    }
    #endregion

    #region FreeDrawRoom的撤销与恢复
    /// <summary>
    /// Undo clears the first point and destroys its marker; redo recreates the marker at the
    /// recorded position. Both directions put DrawRoomScript back into drawing mode, and this
    /// handler lowers isBeginUndoOrRedo when it is done.
    /// </summary>
    void UndoOrRedoFreeDrawAddFirstPoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            DrawRoomScript.drawRoomScript.isDrawRoom = true;
            FreeDrawRoom.current.haveFirstPoint = false;
            Destroy(FreeDrawRoom.current.firstPointGObj);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            DrawRoomScript.drawRoomScript.isDrawRoom = true;
            // The recorded firstPoint is the position captured at insert time.
            FreeDrawRoom.current.createFiretOrSecondPoint(_data.firstPoint, true, false);
        }
        // Runs for both directions, so the busy flag raised by Undo or Redo is lowered for this
        // type.
        isBeginUndoOrRedo = false;
    }

    /// <summary>
    /// Undo drops the second point, starts the accurate-draw undo coroutine and redraws the first
    /// point. Redo restores haveSecondPoint and starts the redo coroutine. The busy flag raised
    /// before this call is left as it is here.
    /// </summary>
    void UndoOrRedoFreeDrawAddSecondPoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            FreeDrawRoom.current.haveSecondPoint = false;
            // StartCoroutine returns once the coroutine reaches its first yield, so the first
            // point below is redrawn while the coroutine may still be running.
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomUndoAction(true));
            FreeDrawRoom.current.createFiretOrSecondPoint(_data.firstPoint, true, false);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            DrawRoomScript.drawRoomScript.isDrawRoom = true;
            FreeDrawRoom.current.haveSecondPoint = true;
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomRedoAction(true));
        }
    }

    /// <summary>
    /// Adding a later point is handed entirely to the accurate-draw coroutines, with true passed in
    /// both directions.
    /// </summary>
    void UndoOrRedoFreeDrawAddPoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomUndoAction(true));
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomRedoAction(true));
        }
    }

    /// <summary>
    /// Closing a FreeDraw room hands off to the coroutines; undo passes true and redo uses the
    /// default argument.
    /// </summary>
    void UndoOrRedoFreeDrawBiHe(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomUndoAction(true));
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomRedoAction());
        }
    }

    /// <summary>
    /// Wall length changes use the coroutines with their default arguments in both directions.
    /// </summary>
    void UndoOrRedoFreeDrawChangeWallLength(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomUndoAction());
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            StartCoroutine(AccurateDrawCreateGObj.current.accurateDrawRoomRedoAction());
        }
    }
    #endregion

    #region DrawRoomPoint撤销与重做
    /// <summary>
    /// Point drawing is replayed through the V2 layout swap, not through UndoDrawRoomPoint.
    /// </summary>
    void UndoOrRedoDrawRoomPoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data);
        }
    }
    /// <summary>
    /// Tells the drawing state about the point first. With a wall, that wall is deleted; without
    /// one, the point itself is marked deleted and hidden and the drawing state is then cleared
    /// with undoDrawPoint(null).
    /// </summary>
    void UndoDrawRoomPoint(RoomPointDto pointDto, RoomWallDto wallDto)
    {
        DrawRoomScript.drawRoomScript.undoDrawPoint(pointDto);
        if (wallDto != null)
        {
            DrawRoomScript.drawRoomScript.DeleteWall(ShareMethods.GetWallGObj(wallDto), false, true);
        }
        else
        {
            //更改状态为删除
            RoomPointDto value = ShareMethods.GetPointDataByGUID(pointDto.gUID);
            value.DeleteStatus = 1;
            GameObject pointObj = ShareMethods.GetPointGObj(value);
            if (pointObj != null)
            {
                pointObj.SetActive(false);
            }
            DrawRoomScript.drawRoomScript.undoDrawPoint(null);
        }
    }

    /// <summary>
    /// Passes the point to the drawing state and, when a wall is given, revives it with
    /// UndoDeleteWall.
    /// </summary>
    void RedoDrawRoomPoint(RoomPointDto pointDto, RoomWallDto wallDto)
    {
        DrawRoomScript.drawRoomScript.undoDrawPoint(pointDto);
        if (wallDto != null)
        {
            UndoDeleteWall(wallDto);
        }
    }
    #endregion

    #region DrawRectRoom撤销与重做
    /// <summary>
    /// Rectangle drawing is replayed through the V2 layout swap.
    /// </summary>
    void UndoOrRedoDrawRectRoom(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data);
        }
    }
    /// <summary>
    /// Shared undo for layout edits. It ends any drawing mode, loads the record's Athena JSON,
    /// rebuilds DTOs, wall objects and the door, window and opening models, then stores the
    /// previously live JSON back into the record so the next replay of this record, as redo,
    /// restores it.
    /// </summary>
    void UndoDrawHouseV2(My2DUndoAndRedoData _data, bool isDrawRoomV3 = false)
    {
        ShareMethods.shareMethods.AddLogStrMessage("UndoDrawHouseV2 begin", false);
        // Remembers whether point drawing was active so it can be resumed on the rebuilt layout.
        bool bIsDrawRoom = false;
        DrawRoomScript.drawRoomScript.UnselectedRoom();
        if (DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            bIsDrawRoom = true;
            DrawRoomScript.drawRoomScript.EndDrawRoom();
        }
        if (DrawRoomScript.drawRoomScript.isDrawRectRoom)
        {
            DrawRoomScript.drawRoomScript.EndRectDrawRoom();
        }
        // Drops the current wall selection and its related-wall highlighting before the layout
        // changes under it.
        if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
        {
            WallCenterLineDrawScript.current.clearSelectWallRelationWallStatus(DrawRoomScript.drawRoomScript.currentChooseWall);
            DrawRoomScript.drawRoomScript.clearCurChooseWall();
        }

        ShareMethods.shareMethods.AddLogStrMessage("UndoDrawHouseV2 2222", false);
        // The live layout is captured before the swap and written into the record at the end.
        string pStr = DrawHouseV2SenseController.Instance.AthenaJsonStr;
        DrawHouseV2SenseController.Instance.SetAthenaHouseLayoutSolutionByJson(_data.athenaJsonStr);
        // Room DTOs are rebuilt from the loaded layout before the old objects are removed and the
        // walls redrawn, so ReloadAllWall reads the new WallList.
        DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);

        DrawHouseV2SenseController.Instance.DeleteObj();

        ShareMethods.showOrHidden2DRoomPoint(false);
        DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);

        // First pass: the distinct product IDs of live, non-default doors, windows and openings on
        // live walls, so product data comes from one fnGetProductsByIDs call instead of one call
        // per opening.
        List<string> doorAndWinPros = new List<string>();
        for (int q = 0; q < ShareMethods.currentProgramData.WallList.Count; q++)
        {
            RoomWallDto curWallDto = ShareMethods.currentProgramData.WallList[q];
            if (curWallDto.IsNullOrDeleted())
            {
                continue;
            }
            if (curWallDto.WallDoorList != null && curWallDto.WallDoorList.Count > 0)
            {
                for (int i = 0; i < curWallDto.WallDoorList.Count; i++)
                {
                    if (curWallDto.WallDoorList[i] == null || curWallDto.WallDoorList[i].DeleteStatus == 1)
                        continue;

                    // Example: two walls that each host a door with product ID P add P only once.
                    // Openings flagged isGaiaDefault or with an empty product ID are never looked
                    // up.
                    if (curWallDto.WallDoorList[i].isGaiaDefault == false
                        && string.IsNullOrEmpty(curWallDto.WallDoorList[i].doorProductID) == false
                        && doorAndWinPros.Contains(curWallDto.WallDoorList[i].doorProductID) == false)
                    {
                        doorAndWinPros.Add(curWallDto.WallDoorList[i].doorProductID);
                    }
                }
            }
            if (curWallDto.WallWindowList != null && curWallDto.WallWindowList.Count > 0)
            {
                for (int i = 0; i < curWallDto.WallWindowList.Count; i++)
                {
                    if (curWallDto.WallWindowList[i] == null || curWallDto.WallWindowList[i].DeleteStatus == 1)
                        continue;

                    if (curWallDto.WallWindowList[i].isGaiaDefault == false
                        && string.IsNullOrEmpty(curWallDto.WallWindowList[i].doorProductID) == false
                        && doorAndWinPros.Contains(curWallDto.WallWindowList[i].doorProductID) == false)
                    {
                        doorAndWinPros.Add(curWallDto.WallWindowList[i].doorProductID);
                    }
                }
            }
            if (curWallDto.WallHoleList != null && curWallDto.WallHoleList.Count > 0)
            {
                for (int i = 0; i < curWallDto.WallHoleList.Count; i++)
                {
                    if (curWallDto.WallHoleList[i] == null || curWallDto.WallHoleList[i].DeleteStatus == 1)
                        continue;

                    if (curWallDto.WallHoleList[i].isGaiaDefault == false
                        && string.IsNullOrEmpty(curWallDto.WallHoleList[i].doorProductID) == false
                        && doorAndWinPros.Contains(curWallDto.WallHoleList[i].doorProductID) == false)
                    {
                        doorAndWinPros.Add(curWallDto.WallHoleList[i].doorProductID);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("UndoDrawHouseV2 3333", false);
        Dictionary<string, Products> proDic = CSencesController.Instance.fnGetProductsByIDs(doorAndWinPros);
        // Second pass: each opening GUID is handled once, even when the same opening is listed on
        // two walls.
        List<string> doorAndWinGuidList = new List<string>();
        for (int q = 0; q < ShareMethods.currentProgramData.WallList.Count; q++)
        {
            RoomWallDto curWallDto = ShareMethods.currentProgramData.WallList[q];
            if (curWallDto.IsNullOrDeleted())
            {
                continue;
            }
            GameObject wallGObj = ShareMethods.GetWallGObj(curWallDto);
            if (curWallDto.WallDoorList != null && curWallDto.WallDoorList.Count > 0)
            {
                for (int i = 0; i < curWallDto.WallDoorList.Count; i++)
                {
                    if (curWallDto.WallDoorList[i] == null || curWallDto.WallDoorList[i].DeleteStatus == 1
                        || doorAndWinGuidList.Contains(curWallDto.WallDoorList[i].gUID))
                        continue;
                    doorAndWinGuidList.Add(curWallDto.WallDoorList[i].gUID);
                    // When the wall object has no child named after the opening, there is no 2D
                    // model yet, so a loading box is created from the product data; otherwise the
                    // existing model is moved to its new place on the wall.
                    if (ShareMethods.GetSubGameObjectBySubName(wallGObj, curWallDto.WallDoorList[i].gUID) == null)
                    {
                        //加载
                        Products temp = proDic.GetProductDto(curWallDto.WallDoorList[i].doorProductID);
                        // Openings whose product was not returned, which includes the default
                        // ones, get no loading box here.
                        if (temp != null)
                        {
                            DownloadManage.downloadManage.downloadButtonImageUrl(temp.ButtonImageUrl, temp);
                            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(curWallDto.WallDoorList[i], null, null, temp);
                        }
                    }
                    else
                    {
                        ShareMethods.RefreshDoorAndWinLocationTo2D(curWallDto, curWallDto.WallDoorList[i], null, null);
                    }
                }
            }
            if (curWallDto.WallWindowList != null && curWallDto.WallWindowList.Count > 0)
            {
                for (int i = 0; i < curWallDto.WallWindowList.Count; i++)
                {
                    if (curWallDto.WallWindowList[i] == null || curWallDto.WallWindowList[i].DeleteStatus == 1
                        || doorAndWinGuidList.Contains(curWallDto.WallWindowList[i].gUID))
                        continue;
                    doorAndWinGuidList.Add(curWallDto.WallWindowList[i].gUID);
                    if (ShareMethods.GetSubGameObjectBySubName(wallGObj, curWallDto.WallWindowList[i].gUID) == null)
                    {
                        //加载
                        Products temp = proDic.GetProductDto(curWallDto.WallWindowList[i].doorProductID);
                        if (temp != null)
                        {
                            DownloadManage.downloadManage.downloadButtonImageUrl(temp.ButtonImageUrl, temp);
                            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, curWallDto.WallWindowList[i], null, temp);
                        }
                    }
                    else
                    {
                        ShareMethods.RefreshDoorAndWinLocationTo2D(curWallDto, null, curWallDto.WallWindowList[i], null);
                    }

                }
            }
            if (curWallDto.WallHoleList != null && curWallDto.WallHoleList.Count > 0)
            {
                for (int i = 0; i < curWallDto.WallHoleList.Count; i++)
                {
                    if (curWallDto.WallHoleList[i] == null || curWallDto.WallHoleList[i].DeleteStatus == 1
                        || doorAndWinGuidList.Contains(curWallDto.WallHoleList[i].gUID))
                        continue;
                    doorAndWinGuidList.Add(curWallDto.WallHoleList[i].gUID);
                    if (ShareMethods.GetSubGameObjectBySubName(wallGObj, curWallDto.WallHoleList[i].gUID) == null)
                    {
                        //加载
                        Products temp = proDic.GetProductDto(curWallDto.WallHoleList[i].doorProductID);
                        if (temp != null)
                        {
                            DownloadManage.downloadManage.downloadButtonImageUrl(temp.ButtonImageUrl, temp);
                            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, null, curWallDto.WallHoleList[i], temp);
                        }
                    }
                    else
                    {
                        ShareMethods.RefreshDoorAndWinLocationTo2D(curWallDto, null, null, curWallDto.WallHoleList[i]);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("UndoDrawHouseV2 44444", false);
        // Dimension lines follow the rebuilt walls.
        DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();

        // The record now holds the layout that was live before this undo, so replaying it as redo
        // swaps the layouts back.
        _data.athenaJsonStr = pStr;
        DrawRoomScript.drawRoomScript.clearPointSelectedStatusGObj();
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
        // Resumes point drawing and, when the record names a last drawn point, reselects that
        // point as the drawing origin.
        if (bIsDrawRoom)
        {
            DrawRoomScript.drawRoomScript.BeginDrawRoom(false);
            if (_data.drawRoomLastPointGUID != null)
            {
                AthenaPoint ATLastPoint = AthenaPoint.getAthenaPointByGUID(_data.drawRoomLastPointGUID);
                if (ATLastPoint != null)
                {
                    DORBERIX.DrawRoom.RecordLastPoint(ATLastPoint);

                    if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                    {
                        // The previous origin loses its selected look before the new one is
                        // chosen.
                        DrawHouseImage.current.setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, false);
                    }

                    DrawRoomScript.drawRoomScript.gaOrigenPoint = ShareMethods.GetPointGObj(ATLastPoint);
                    if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                    {
                        DrawHouseImage.current.setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, true);
                    }
                    // Drops the last entry of AlertMeshVertices when there is one; RedoDrawHouseV2
                    // appends one in the opposite direction.
                    if (DrawHouseImage.current.AlertMeshVertices.Count > 0)
                    {
                        DrawHouseImage.current.AlertMeshVertices.RemoveAt(DrawHouseImage.current.AlertMeshVertices.Count - 1);
                    }
                }
                else
                {
                    // A recorded GUID that no longer resolves to a point clears all alert vertices
                    // instead.
                    DrawHouseImage.current.AlertMeshVertices.Clear();
                }
            }
            // On iOS and Android the anchor button is reset, but only when no live point is tagged
            // as dragging and the top panel is open in DrawWall mode.
            if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                bool showUI = true;
                for (int b = ShareMethods.currentProgramData.PointList.Count - 1; b >= 0; b--)
                {
                    RoomPointDto curPointDto = ShareMethods.currentProgramData.PointList[b];
                    if (curPointDto.IsNullOrDeleted())
                    {
                        continue;
                    }

                    GameObject pointGObj = ShareMethods.GetPointGObj(curPointDto);
                    // The tag test is a substring match, so any tag containing DragingPoint
                    // counts.
                    if (pointGObj.tag.Contains("DragingPoint"))
                    {
                        showUI = false;
                    }
                }
                if (showUI)
                {
                    if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null
                        && MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() == MobileTopBtnPanel.OpenType.DrawWall)
                    {
                        if (MobileUIManager.GetWindow<MobileTipPanel>() != null)
                        {
                            MobileUIManager.GetWindow<MobileTipPanel>().ResetAnchorBtnAction();
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("UndoDrawHouseV2 55555", false);
    }
    /// <summary>
    /// The same layout swap as UndoDrawHouseV2 in the other direction. Openings are not re-fetched,
    /// and the drawing origin is found by comparing point lists rather than by a stored GUID.
    /// </summary>
    void RedoDrawHouseV2(My2DUndoAndRedoData _data, bool isDrawRoomV3 = false)
    {
        ShareMethods.shareMethods.AddLogStrMessage("RedoDrawHouseV2 11111", false);
        bool bIsDrawRoom = false;
        DrawRoomScript.drawRoomScript.UnselectedRoom();
        if (DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            bIsDrawRoom = true;
            DrawRoomScript.drawRoomScript.EndDrawRoom();
        }
        if (DrawRoomScript.drawRoomScript.isDrawRectRoom)
        {
            DrawRoomScript.drawRoomScript.EndRectDrawRoom();
        }
        if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
        {
            WallCenterLineDrawScript.current.clearSelectWallRelationWallStatus(DrawRoomScript.drawRoomScript.currentChooseWall);
            DrawRoomScript.drawRoomScript.clearCurChooseWall();
        }

        string pStr = DrawHouseV2SenseController.Instance.AthenaJsonStr;
        // The point list before the swap, kept to find which point the redo brought back.
        List<AthenaPoint> oldPoints = DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points;
        DrawHouseV2SenseController.Instance.SetAthenaHouseLayoutSolutionByJson(_data.athenaJsonStr);
        List<AthenaPoint> newPoints = DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points;

        DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
        DrawHouseV2SenseController.Instance.DeleteObj();
        ShareMethods.showOrHidden2DRoomPoint(false);
        DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
        DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();

        // The record takes the layout that was live before this redo, ready for the next undo.
        _data.athenaJsonStr = pStr;
        DrawRoomScript.drawRoomScript.clearPointSelectedStatusGObj();
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
        ShareMethods.shareMethods.AddLogStrMessage("RedoDrawHouseV2 22222", false);
        if (bIsDrawRoom)
        {
            DrawRoomScript.drawRoomScript.BeginDrawRoom(false);
            AthenaPoint lastAlertPoint = new AthenaPoint();

            foreach (AthenaPoint value in newPoints)
            {
                // The last point in the new list that the old list does not contain becomes the
                // drawing origin; Contains uses AthenaPoint's equality.
                if (!oldPoints.Contains(value))
                {
                    lastAlertPoint = value;
                }
            }

            if (lastAlertPoint != null)
            {
                // The origin is appended to AlertMeshVertices, the counterpart of the removal in
                // UndoDrawHouseV2.
                DrawHouseImage.current.AlertMeshVertices.Add(lastAlertPoint.toVector3());

                DORBERIX.DrawRoom.RecordLastPoint(lastAlertPoint);

                if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                {
                    DrawHouseImage.current.setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, false);
                }

                DrawRoomScript.drawRoomScript.gaOrigenPoint = ShareMethods.GetPointGObj(lastAlertPoint);
                if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                {
                    DrawHouseImage.current.setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, true);
                }
            }

            if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                bool showUI = true;
                for (int b = ShareMethods.currentProgramData.PointList.Count - 1; b >= 0; b--)
                {
                    RoomPointDto curPointDto = ShareMethods.currentProgramData.PointList[b];
                    if (curPointDto.IsNullOrDeleted())
                    {
                        continue;
                    }

                    GameObject pointGObj = ShareMethods.GetPointGObj(curPointDto);
                    if (pointGObj.tag.Contains("DragingPoint"))
                    {
                        // A dragging point blocks the UI only if it has exactly two related points
                        // and lies on their line; a point with another number of related points
                        // keeps blocking.
                        bool isLine = true;
                        List<string> allGuids = curPointDto.GetAllRelationPointGUIDs();
                        if (allGuids.Count == 2)
                        {
                            RoomPointDto firstPoint = ShareMethods.GetPointDataByGUID(allGuids[0]);
                            RoomPointDto secondPoint = ShareMethods.GetPointDataByGUID(allGuids[1]);
                            if (firstPoint != null && secondPoint != null)
                            {
                                // Example: related points (0,0) and (100,0) with the point at
                                // (50,0) are collinear and keep blocking; at (50,10) the point is
                                // retagged Point and stops blocking.
                                if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(firstPoint.MyV2(), secondPoint.MyV2(), curPointDto.MyV2()))
                                {
                                    isLine = false;
                                    pointGObj.tag = "Point";
                                }
                            }
                        }
                        if (isLine)
                        {
                            showUI = false;
                        }
                    }
                }
                if (showUI)
                {
                    if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null
                        && MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() == MobileTopBtnPanel.OpenType.DrawWall)
                    {
                        if (MobileUIManager.GetWindow<MobileTipPanel>() != null)
                        {
                            MobileUIManager.GetWindow<MobileTipPanel>().ResetAnchorBtnAction();
                        }
                    }
                }

            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("RedoDrawHouseV2 33333", false);
    }
    /// <summary>
    /// Direct-DTO undo for a rectangle. Points and walls that were added are marked deleted and
    /// hidden, those that were deleted are revived and shown, with the 3D walls following, then
    /// rooms are recomputed by CycleAllLine and the dimension lines redrawn.
    /// </summary>
    void UndoDrawRectRoom(
        List<RoomPointDto> addPoints,
        List<RoomPointDto> delPoints,
        List<RoomWallDto> addWalls,
        List<RoomWallDto> delWalls)
    {
        //更改状态为删除
        if (addPoints != null && addPoints.Count > 0)
        {
            List<string> rmoveGuids = new List<string>();
            foreach (RoomPointDto pointDto in addPoints)
            {
                rmoveGuids.Add(pointDto.gUID);
                if (ShareMethods.GetPointGObj(pointDto) != null)
                {
                    GameObject pointObj = ShareMethods.GetPointGObj(pointDto);
                    if (pointObj != null)
                    {
                        pointObj.SetActive(false);
                    }
                }
            }
            foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
            {
                // Already-deleted entries are skipped, so only live entries with the recorded
                // GUIDs flip to deleted.
                if (pointDto.DeleteStatus == 1)
                    continue;

                if (rmoveGuids.Contains(pointDto.gUID))
                {
                    pointDto.DeleteStatus = 1;
                }
            }
        }

        //更改状态为显示
        if (delPoints != null && delPoints.Count > 0)
        {
            List<string> showGuids = new List<string>();
            foreach (RoomPointDto pointDto in delPoints)
            {
                showGuids.Add(pointDto.gUID);
                GameObject pointObj = ShareMethods.GetPointGObj(pointDto);
                if (pointObj != null)
                {
                    pointObj.SetActive(true);
                }
            }
            // Revival does not check the current status, so an entry that is already live is set
            // live again.
            foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
            {
                if (showGuids.Contains(pointDto.gUID))
                {
                    pointDto.DeleteStatus = 0;
                }
            }
        }

        //更改状态为删除
        if (addWalls != null && addWalls.Count > 0)
        {
            List<string> rmoveGuids = new List<string>();
            foreach (RoomWallDto wallDto in addWalls)
            {
                rmoveGuids.Add(wallDto.gUID);
                GameObject wallObj = ShareMethods.GetWallGObj(wallDto);
                if (wallObj != null)
                {
                    wallObj.SetActive(false);
                }
            }
            foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
            {
                if (wallDto.DeleteStatus == 1)
                    continue;

                if (rmoveGuids.Contains(wallDto.gUID))
                {
                    wallDto.DeleteStatus = 1;
                    // 3D walls are hidden by GUID substring through Set3DWallActive, one object
                    // per wall.
                    Set3DWallActive(wallDto.gUID, false);
                }
            }
        }

        //更改状态为显示
        if (delWalls != null && delWalls.Count > 0)
        {
            List<string> showGuids = new List<string>();
            foreach (RoomWallDto wallDto in delWalls)
            {
                showGuids.Add(wallDto.gUID);
                GameObject wallObj = ShareMethods.GetWallGObj(wallDto);
                if (wallObj != null)
                {
                    wallObj.SetActive(true);
                }
            }
            foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
            {
                if (showGuids.Contains(wallDto.gUID))
                {
                    wallDto.DeleteStatus = 0;
                    Set3DWallActive(wallDto.gUID, true);
                }
            }
        }

        List<RoomDto> rooms;
        // Rooms are recomputed from all walls; the returned list is not used further here.
        DrawHouseImage.current.CycleAllLine(ShareMethods.currentProgramData.WallList, true, true, out rooms);
        DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
    }
    /// <summary>
    /// Inverse of UndoDrawRectRoom: added points and walls are revived and shown, deleted ones are
    /// marked deleted and hidden, then rooms and dimension lines are rebuilt in the same way.
    /// </summary>
    void RedoDrawRectRoom(List<RoomPointDto> addPoints,
       List<RoomPointDto> delPoints,
       List<RoomWallDto> addWalls,
       List<RoomWallDto> delWalls)
    {
        //恢复变为显示
        if (addPoints != null && addPoints.Count > 0)
        {
            List<string> showGuids = new List<string>();
            foreach (RoomPointDto pointDto in addPoints)
            {
                showGuids.Add(pointDto.gUID);
                GameObject pointObj = ShareMethods.GetPointGObj(pointDto);
                if (pointObj != null)
                {
                    pointObj.SetActive(true);
                }
            }
            foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
            {
                if (showGuids.Contains(pointDto.gUID))
                {
                    pointDto.DeleteStatus = 0;
                }
            }
        }

        //恢复变为隐藏
        if (delPoints != null && delPoints.Count > 0)
        {
            List<string> rmoveGuids = new List<string>();
            foreach (RoomPointDto pointDto in delPoints)
            {
                rmoveGuids.Add(pointDto.gUID);
                GameObject pointObj = ShareMethods.GetPointGObj(pointDto);
                if (pointObj != null)
                {
                    pointObj.SetActive(false);
                }
            }
            foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
            {
                if (pointDto.DeleteStatus == 1)
                    continue;
                if (rmoveGuids.Contains(pointDto.gUID))
                {
                    pointDto.DeleteStatus = 1;
                }
            }
        }

        //恢复变为显示
        if (addWalls != null && addWalls.Count > 0)
        {
            List<string> showGuids = new List<string>();
            foreach (RoomWallDto wallDto in addWalls)
            {
                showGuids.Add(wallDto.gUID);
                GameObject wallObj = ShareMethods.GetWallGObj(wallDto);
                if (wallObj != null)
                {
                    wallObj.SetActive(true);
                }
            }
            foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
            {
                if (showGuids.Contains(wallDto.gUID))
                {
                    wallDto.DeleteStatus = 0;
                    Set3DWallActive(wallDto.gUID, true);
                }
            }
        }

        //恢复变为删除
        if (delWalls != null && delWalls.Count > 0)
        {
            List<string> rmoveGuids = new List<string>();
            foreach (RoomWallDto wallDto in delWalls)
            {
                rmoveGuids.Add(wallDto.gUID);
                GameObject wallObj = ShareMethods.GetWallGObj(wallDto);
                if (wallObj != null)
                {
                    wallObj.SetActive(false);
                }
            }
            foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
            {
                if (wallDto.DeleteStatus == 1)
                    continue;

                if (rmoveGuids.Contains(wallDto.gUID))
                {
                    wallDto.DeleteStatus = 1;
                    Set3DWallActive(wallDto.gUID, false);
                }
            }
        }

        List<RoomDto> rooms;
        DrawHouseImage.current.CycleAllLine(ShareMethods.currentProgramData.WallList, true, true, out rooms);
        DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
    }
    #endregion

    #region DeleteRoom的撤销与重做
    /// <summary>
    /// Room deletion is replayed on the DTOs directly, using the point, wall and product lists
    /// captured at insert time, rather than through the layout JSON swap.
    /// </summary>
    void UndoOrRedoDeleteRoom(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDeleteRoom(_data, _data.delPoints, _data.delWalls, _data.delProducts);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDeleteRoom(_data, _data.delPoints, _data.delWalls, _data.delProducts);
        }
    }
    /// <summary>
    /// Revives in a fixed order: free-standing products, groups with their sub products, walls with
    /// everything attached, then the BoDaXian entries, and finally rebuilds the Athena rooms from
    /// the DTOs.
    /// </summary>
    void UndoDeleteRoom(My2DUndoAndRedoData _data, List<RoomPointDto> delPoints,
         List<RoomWallDto> delWalls,
         List<RoomProductDto> delPros)
    {
        //更改状态为恢复
        if (delPros != null && delPros.Count > 0)
        {
            List<string> showGuids = new List<string>();
            foreach (RoomProductDto proDto in delPros)
            {
                showGuids.Add(proDto.gUID);
            }
            foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (proDto == null)
                    continue;
                if (showGuids.Contains(proDto.gUID))
                {
                    // Only products without a wallGUID are revived here. Products with one come
                    // back in UndoDeleteWall below, whose loop reactivates only their 3D objects.
                    if (proDto.wallGUID == null || proDto.wallGUID.Length == 0)
                    {
                        proDto.DeleteStatus = 0;
                        GameObject pro3DObj = ShareMethods.GetProduct3DGObj(proDto.gUID);
                        if (pro3DObj != null)
                            pro3DObj.SetActive(true);

                        GameObject pro2DObj = ShareMethods.GetProductGObj(proDto.gUID);
                        if (pro2DObj != null)
                            pro2DObj.SetActive(true);
                    }
                }
            }
        }

        if (_data.houseGroupProList != null && _data.houseGroupProList.Count > 0)
        {
            List<string> showGuids = new List<string>();
            foreach (HouseGroupProduct proDto in _data.houseGroupProList)
            {
                showGuids.Add(proDto.GUID);
            }
            foreach (HouseGroupProduct proDto in ShareMethods.currentProgramData.groupProductList)
            {
                if (showGuids.Contains(proDto.GUID))
                {
                    proDto.DeleteStatus = 0;
                    // A group's sub products are revived along with it, each only when its DTO
                    // still exists.
                    List<string> subPros = GroupController.Instance.GetGroupSubProduct(proDto);
                    if (subPros != null && subPros.Count > 0)
                    {
                        for (int i = 0; i < subPros.Count; i++)
                        {
                            RoomProductDto subProDto = ShareMethods.GetProductDataByGUID(subPros[i]);
                            if (subProDto != null)
                            {
                                subProDto.DeleteStatus = 0;
                            }
                        }
                    }
                    GameObject groupNode2D = GroupController.Instance.getGroupNodeObjIn2D(proDto.GUID);
                    GameObject groupNode3D = GroupController.Instance.getGroupNodeObjIn3D(proDto.GUID);
                    if (groupNode2D != null)
                    {
                        groupNode2D.SetActive(true);
                    }
                    if (groupNode3D != null)
                    {
                        groupNode3D.SetActive(true);
                    }
                }
            }
        }

        // delWalls has to be non-null for this loop. Each wall's endpoints, 3D wall, attached
        // products and trims come back through UndoDeleteWall.
        foreach (RoomWallDto wallDto in delWalls)
        {
            UndoDeleteWall(wallDto);
        }

        if (_data.roomDto != null
            && _data.roomDto.BoDaXianList.Count > 0)
        {
            foreach (BoDaXianDto boDaXianDto in _data.roomDto.BoDaXianList)
            {
                List<GameObject> boDaXianObjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(boDaXianDto);
                for (int i = 0; i < boDaXianObjs.Count; i++)
                {
                    if (boDaXianObjs[i] == null)
                        continue;

                    boDaXianObjs[i].SetActive(true);
                }
                // The centre of a BoDaXian entry decides which room adopts it: the first live room
                // for which TriangleInPolygonOuterOther returns false at that centre, scaled by
                // ShareMethods.exceptNum, receives it and becomes the record's new room clone.
                List<Vector2> vs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointsVec(boDaXianDto.BoDaXianPoints);
                if (vs != null && vs.Count > 0)
                {
                    Vector2 vCenter = ShareMethods.shareMethods.getCenterByPoints(vs);
                    foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
                    {
                        if (roomDto.DeleteStatus == 1)
                            continue;

                        if (!ShareMethods.TriangleInPolygonOuterOther(roomDto.WallGUIDList, new Vector2(vCenter.x * ShareMethods.exceptNum, vCenter.y * ShareMethods.exceptNum)))
                        {
                            boDaXianDto.RoomGUID = roomDto.gUID;
                            boDaXianDto.DeleteStatus = 0;
                            roomDto.BoDaXianList.Add(boDaXianDto);
                            // The record's room is refreshed from the adopting room, so a later
                            // replay works on the current room state.
                            _data.roomDto = roomDto.Clone();
                            break;
                        }
                    }
                }
            }
        }
        ShareMethods.CheckZuHeBtnShowOrHidden();
        // Rebuilds the Athena rooms from the DTOs so the V2 layout agrees with the revived room.
        DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();
    }
    /// <summary>
    /// Deletes again: points are hidden, walls marked deleted and redrawn, products removed through
    /// ChangeProduct, groups and their sub products marked deleted and hidden, BoDaXian objects
    /// hidden, and the Athena rooms rebuilt.
    /// </summary>
    void RedoDeleteRoom(My2DUndoAndRedoData _data, List<RoomPointDto> delPoints,
         List<RoomWallDto> delWalls,
         List<RoomProductDto> delPros)
    {
        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteRoom begin", false);
        //变为隐藏
        if (delPoints != null && delPoints.Count > 0)
        {
            List<string> rmoveGuids = new List<string>();
            foreach (RoomPointDto pointDto in delPoints)
            {
                rmoveGuids.Add(pointDto.gUID);
                GameObject pointObj = ShareMethods.GetPointGObj(pointDto);
                if (pointObj != null)
                {
                    pointObj.SetActive(false);
                }
            }
            foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
            {
                // Already-deleted points are skipped, so only live ones flip.
                if (pointDto.DeleteStatus == 1)
                    continue;

                if (rmoveGuids.Contains(pointDto.gUID))
                {
                    pointDto.DeleteStatus = 1;
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteRoom delWalls", false);
        //变为隐藏
        if (delWalls != null && delWalls.Count > 0)
        {
            List<string> rmoveGuids = new List<string>();
            foreach (RoomWallDto wallDto in delWalls)
            {
                rmoveGuids.Add(wallDto.gUID);
            }
            foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
            {
                if (wallDto.DeleteStatus == 1)
                    continue;

                if (rmoveGuids.Contains(wallDto.gUID))
                {
                    wallDto.DeleteStatus = 1;
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteRoom ReloadAllWall", false);
        // Only the walls in the room's list are redrawn after being marked deleted.
        DrawHouseImage.current.ReloadAllWall(true, true, delWalls);
        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteRoom delPros", false);
        //变为隐藏
        if (delPros != null && delPros.Count > 0)
        {
            List<string> rmoveGuids = new List<string>();
            foreach (RoomProductDto proDto in delPros)
            {
                rmoveGuids.Add(proDto.gUID);
            }
            foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                // Products are matched by GUID regardless of their current status.
                if (rmoveGuids.Contains(proDto.gUID))
                {
                    proDto.DeleteStatus = 1;
                    GameObject pro2DObj = ShareMethods.GetProductGObj(proDto.gUID);
                    if (pro2DObj != null)
                        ChangeProduct.Instance.DeleteFurniture(pro2DObj, false, false);
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteRoom houseGroupProList", false);

        //删除组合
        if (_data.houseGroupProList != null && _data.houseGroupProList.Count > 0)
        {
            List<string> showGuids = new List<string>();
            foreach (HouseGroupProduct proDto in _data.houseGroupProList)
            {
                showGuids.Add(proDto.GUID);
            }
            foreach (HouseGroupProduct proDto in ShareMethods.currentProgramData.groupProductList)
            {
                if (showGuids.Contains(proDto.GUID))
                {
                    proDto.DeleteStatus = 1;
                    // Sub products of each deleted group are marked deleted too, each only when
                    // its DTO still exists.
                    List<string> subPros = GroupController.Instance.GetGroupSubProduct(proDto);
                    if (subPros != null && subPros.Count > 0)
                    {
                        for (int i = 0; i < subPros.Count; i++)
                        {

                            RoomProductDto subProDto = ShareMethods.GetProductDataByGUID(subPros[i]);
                            if (subProDto != null)
                            {
                                subProDto.DeleteStatus = 1;
                            }
                        }
                    }
                    GameObject groupNode2D = GroupController.Instance.getGroupNodeObjIn2D(proDto.GUID);
                    GameObject groupNode3D = GroupController.Instance.getGroupNodeObjIn3D(proDto.GUID);
                    if (groupNode2D != null)
                    {
                        groupNode2D.SetActive(false);
                    }
                    if (groupNode3D != null)
                    {
                        groupNode3D.SetActive(false);
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteRoom roomDto", false);

        if (_data.roomDto != null && _data.roomDto.BoDaXianList.Count > 0)
        {
            foreach (BoDaXianDto boDaXianDto in _data.roomDto.BoDaXianList)
            {
                // The BoDaXian entries are marked deleted on the record's room clone, and their
                // objects are hidden.
                boDaXianDto.DeleteStatus = 1;
                List<GameObject> boDaXianObjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(boDaXianDto, false);
                for (int i = 0; i < boDaXianObjs.Count; i++)
                {

                    if (boDaXianObjs[i] == null)
                        continue;

                    boDaXianObjs[i].SetActive(false);
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteRoom end", false);
        ShareMethods.CheckZuHeBtnShowOrHidden();
        // Brings the Athena rooms in line with the DTOs after the deletion.
        DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();
    }
    #endregion

    #region AddFloor撤销与重做
    /// <summary>
    /// Called for both undo and redo with the recorded room. The recorded texture ID is looked up
    /// as a product, and the live room's texture ID is then copied into the record. When no product
    /// was found and the live room exists, the live texture is cleared and the floor material is
    /// rebuilt on the floor object.
    /// </summary>
    void UndoOrRedoAddFloor(RoomDto room)
    {
        Products pro = null;
        if (room.floorTextureID != null && room.floorTextureID.Length > 0)
        {
            pro = CSencesController.Instance.fnGetProducts(room.floorTextureID, null);
        }
        RoomDto Currentroom = null;
        foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
        {
            // Deleted rooms in the live list are skipped, so a deleted room never matches.
            if (roomDto.DeleteStatus == 1)
                continue;
            if (roomDto.gUID == room.gUID)
            {
                room.floorTextureID = roomDto.floorTextureID;
                Currentroom = roomDto;
                break;
            }
        }
        GameObject floorObj = ShareMethods.GetFloorGObj(room.gUID);
        if (pro == null && Currentroom != null)
        {
            Currentroom.floorTextureID = null;
            ChangeFloorMaterial.changeFloorMaterial(floorObj, Currentroom);
        }
    }

    #endregion

    #region AddFurniture撤销与重做
    /// <summary>
    /// Reads the added product and the bedding it replaced, if any, from the record.
    /// </summary>
    void UndoOrRedoAddFurniture(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        RoomProductDto _proDto = _data.productDto;
        RoomProductDto lastBed = _data.lastBeddingDto;
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoAddFurniture(_proDto, lastBed);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoAddFurniture(_proDto, lastBed);
        }
    }

    /// <summary>
    /// Marks the added product deleted, removes its 2D object through ChangeProduct and cancels its
    /// pending 2D and 3D loading boxes and queued load. For category 3175 with a BeddingGUID longer
    /// than five characters, the linked product's link is cleared, and when the record has a
    /// previous bedding the link points back at it and that bedding is shown again.
    /// </summary>
    void UndoAddFurniture(RoomProductDto _proDto, RoomProductDto lastBeding)
    {
        if (_proDto != null)
        {
            foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_proDto.gUID == proDto.gUID)
                {
                    proDto.DeleteStatus = 1;
                    if (_proDto.categoryID == 3175 && _proDto.BeddingGUID != null && _proDto.BeddingGUID.Length > 5)
                    {
                        RoomProductDto beddingDto = ShareMethods.GetProductDataByGUID(_proDto.BeddingGUID);
                        if (beddingDto != null)
                        {
                            beddingDto.BeddingGUID = null;
                        }

                        if (lastBeding != null)
                        {
                            beddingDto.BeddingGUID = lastBeding.gUID;
                            GameObject proObj2D = ShareMethods.GetProductGObj(lastBeding.gUID);
                            proObj2D.SetActive(true);
                            GameObject proObj3D = ShareMethods.GetProduct3DGObj(lastBeding.gUID);
                            if (proObj3D != null)
                            {
                                proObj3D.SetActive(true);
                            }
                        }
                    }

                    GameObject proObj = ShareMethods.GetProductGObj(proDto.gUID);
                    if (proObj != null)
                    {
                        ChangeProduct.Instance.DeleteFurniture(proObj, false, false);
                        // Pending loads are cancelled only when the product's 2D object exists.
                        DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Destroy(_proDto.gUID);
                        DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Destroy(_proDto.gUID);
                        DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Destroy(_proDto.gUID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Revives the product and shows both of its objects, then, for category 3175 with a
    /// BeddingGUID longer than five characters, links the bedding back to it and hides the previous
    /// bedding's objects.
    /// </summary>
    void RedoAddFurniture(RoomProductDto _proDto, RoomProductDto lastBeding)
    {
        if (_proDto != null)
        {
            foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_proDto.gUID == proDto.gUID)
                {
                    proDto.DeleteStatus = 0;
                    GameObject proObj3D = ShareMethods.GetProduct3DGObj(proDto.gUID);
                    if (proObj3D != null)
                    {
                        proObj3D.SetActive(true);
                    }
                    GameObject proObj = ShareMethods.GetProductGObj(proDto.gUID);
                    if (proObj != null)
                    {
                        proObj.SetActive(true);
                    }
                    if (_proDto.categoryID == 3175 && _proDto.BeddingGUID != null && _proDto.BeddingGUID.Length > 5)
                    {
                        RoomProductDto beddingDto = ShareMethods.GetProductDataByGUID(_proDto.BeddingGUID);
                        if (beddingDto != null)
                        {
                            beddingDto.BeddingGUID = _proDto.gUID;
                        }

                        if (lastBeding != null)
                        {
                            GameObject proObj2D = ShareMethods.GetProductGObj(lastBeding.gUID);
                            proObj2D.SetActive(false);
                            GameObject lastBedObj3D = ShareMethods.GetProduct3DGObj(lastBeding.gUID);
                            if (lastBedObj3D != null)
                            {
                                lastBedObj3D.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region AddDoorOrWin撤销与重做
    /// <summary>
    /// Handles exactly one opening: the first non-null of the record's door, window and opening
    /// DTOs.
    /// </summary>
    void UndoOrRedoReplaceDoorOrWin(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoReplaceDoorOrWin(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoReplaceDoorOrWin(_data);
        }
    }

    /// <summary>
    /// Swaps the replaced opening with the recorded one. The live entry is cloned, its name,
    /// product ID, default flag and original size are overwritten from the record, the old 2D and
    /// 3D models are destroyed and the new one built, and the clone goes into the record. Position
    /// fields are not swapped.
    /// </summary>
    void UndoReplaceDoorOrWin(My2DUndoAndRedoData _data)
    {
        if (_data.doorDto != null)
        {
            RoomWallDto wall = null;
            // The host wall is found by wallGUID, falling back to backWallGUID only when wallGUID
            // is null.
            if (_data.doorDto.wallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.doorDto.wallGUID);
            }
            else if (_data.doorDto.backWallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.doorDto.backWallGUID);
            }
            if (wall != null)
            {
                RoomWallDoorDto theDoor = null;
                RoomWallDoorDto sameDoor = null;
                foreach (RoomWallDoorDto _door in wall.WallDoorList)
                {
                    if (_door.gUID == _data.doorDto.gUID)
                    {
                        theDoor = _door.Clone();
                        sameDoor = _door;
                        break;
                    }
                }
                // sameDoor is the list entry found above, so the door has to be on this wall's
                // WallDoorList for these assignments.
                sameDoor.name = _data.doorDto.name;
                sameDoor.doorProductID = _data.doorDto.doorProductID;
                sameDoor.isGaiaDefault = _data.doorDto.isGaiaDefault;
                sameDoor.originalSize = _data.doorDto.originalSize;
                // 3D models, and the 2D models of non-default openings, are named with the GUID
                // plus _3D.
                string stopGUID = _data.doorDto.gUID + "_3D";
                // The old model is located by the old default flag: default openings live under
                // the accurate-draw 2D parent and are found by their bare GUID.
                if (theDoor.isGaiaDefault)
                {
                    GameObject _2dDoor = ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, _data.doorDto.gUID);
                    Destroy(_2dDoor);
                }
                else
                {
                    GameObject _2dDoor = ShareMethods.GetWinAndDoor2DGObj(stopGUID);
                    Destroy(_2dDoor);
                }

                GameObject obj3D = GameObject.Find(stopGUID);
                Destroy(obj3D);

                // The new model is chosen by the new flag: a default opening is rebuilt from its
                // double-face attachment on the Gaia wall, any other gets a loading box for its
                // product.
                if (sameDoor.isGaiaDefault)
                {
                    DoubleFaceAttachment doorDoubleFaceAttachment = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(sameDoor.gUID);
                    if (doorDoubleFaceAttachment != null)
                    {
                        GaiaWall curGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wall.gUID);
                        AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(doorDoubleFaceAttachment, curGaiaWall);
                    }

                }
                else
                {
                    Products pros = CSencesController.Instance.fnGetProducts(_data.doorDto.doorProductID, null);
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(sameDoor, null, null, pros);
                }

                // The record now holds the door that was replaced, so the next replay swaps back.
                _data.doorDto = theDoor;//替换门
            }
        }
        else if (_data.winDto != null)
        {
            RoomWallDto wall = null;
            if (_data.winDto.wallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.winDto.wallGUID);
            }
            else if (_data.winDto.backWallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.winDto.backWallGUID);
            }
            if (wall != null)
            {
                RoomWallWindowDto theWindow = null;
                RoomWallWindowDto sameWindow = null;
                foreach (RoomWallWindowDto _win in wall.WallWindowList)
                {
                    if (_win.gUID == _data.winDto.gUID)
                    {
                        theWindow = _win.Clone();
                        sameWindow = _win;
                        break;
                    }
                }
                sameWindow.name = _data.winDto.name;
                sameWindow.doorProductID = _data.winDto.doorProductID;
                sameWindow.isGaiaDefault = _data.winDto.isGaiaDefault;
                sameWindow.originalSize = _data.winDto.originalSize;

                string stopGUID = _data.winDto.gUID + "_3D";
                // Windows pick the old 2D model by the old default flag in one expression, with
                // the same two lookups as doors.
                GameObject _2dDoor = theWindow.isGaiaDefault ? ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, _data.winDto.gUID) : ShareMethods.GetWinAndDoor2DGObj(stopGUID);
                Destroy(_2dDoor);
                GameObject obj3D = GameObject.Find(stopGUID);
                Destroy(obj3D);

                if (sameWindow.isGaiaDefault)
                {
                    DoubleFaceAttachment doorDoubleFaceAttachment = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(sameWindow.gUID);
                    if (doorDoubleFaceAttachment != null)
                    {
                        GaiaWall curGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wall.gUID);
                        AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(doorDoubleFaceAttachment, curGaiaWall);
                    }
                }
                else
                {

                    //窗户，在界面重新加窗户模型
                    Products pros = CSencesController.Instance.fnGetProducts(_data.winDto.doorProductID, null);
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, sameWindow, null, pros);
                }

                // The record now holds the window that was replaced.
                _data.winDto = theWindow;
            }
        }
        else if (_data.holeDto != null)
        {
            RoomWallDto wall = null;
            if (_data.holeDto.wallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.holeDto.wallGUID);
            }
            else if (_data.holeDto.backWallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.holeDto.backWallGUID);
            }
            if (wall != null)
            {
                RoomWallHoleDto theHole = null;
                RoomWallHoleDto sameHole = null;
                foreach (RoomWallHoleDto _hole in wall.WallHoleList)
                {
                    if (_hole.gUID == _data.holeDto.gUID)
                    {
                        theHole = _hole.Clone();
                        sameHole = _hole;
                        break;
                    }
                }
                sameHole.name = _data.holeDto.name;
                sameHole.doorProductID = _data.holeDto.doorProductID;
                sameHole.isGaiaDefault = _data.holeDto.isGaiaDefault;
                sameHole.originalSize = _data.holeDto.originalSize;

                string stopGUID = _data.holeDto.gUID + "_3D";
                // Openings use the same old-flag lookup as windows.
                GameObject _2dDoor = theHole.isGaiaDefault ? ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, _data.holeDto.gUID) : ShareMethods.GetWinAndDoor2DGObj(stopGUID);
                Destroy(_2dDoor);
                GameObject obj3D = GameObject.Find(stopGUID);
                Destroy(obj3D);


                if (sameHole.isGaiaDefault)
                {
                    DoubleFaceAttachment doorDoubleFaceAttachment = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(sameHole.gUID);
                    if (doorDoubleFaceAttachment != null)
                    {
                        GaiaWall curGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wall.gUID);
                        AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(doorDoubleFaceAttachment, curGaiaWall);
                    }
                }
                else
                {
                    //洞口，在界面重新加窗户模型
                    Products pros = CSencesController.Instance.fnGetProducts(_data.holeDto.doorProductID, null);
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, null, sameHole, pros);
                }
                // The record now holds the opening that was replaced.
                _data.holeDto = theHole;
            }
        }
    }


    /// <summary>
    /// The redo matches the undo swap step for step.
    /// </summary>
    void RedoReplaceDoorOrWin(My2DUndoAndRedoData _data)
    {
        if (_data.doorDto != null)
        {
            RoomWallDto wall = null;
            if (_data.doorDto.wallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.doorDto.wallGUID);
            }
            else if (_data.doorDto.backWallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.doorDto.backWallGUID);
            }
            if (wall != null)
            {
                RoomWallDoorDto theDoor = null;
                RoomWallDoorDto sameDoor = null;
                foreach (RoomWallDoorDto _door in wall.WallDoorList)
                {
                    if (_door.gUID == _data.doorDto.gUID)
                    {
                        theDoor = _door.Clone();
                        sameDoor = _door;
                        break;
                    }
                }
                sameDoor.name = _data.doorDto.name;
                sameDoor.doorProductID = _data.doorDto.doorProductID;
                sameDoor.isGaiaDefault = _data.doorDto.isGaiaDefault;
                sameDoor.originalSize = _data.doorDto.originalSize;

                string stopGUID = _data.doorDto.gUID + "_3D";
                if (theDoor.isGaiaDefault)
                {
                    GameObject _2dDoor = ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, _data.doorDto.gUID);
                    Destroy(_2dDoor);
                }
                else
                {
                    GameObject _2dDoor = ShareMethods.GetWinAndDoor2DGObj(stopGUID);
                    Destroy(_2dDoor);
                }

                GameObject obj3D = GameObject.Find(stopGUID);
                Destroy(obj3D);

                if (sameDoor.isGaiaDefault)
                {
                    DoubleFaceAttachment doorDoubleFaceAttachment = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(sameDoor.gUID);
                    if (doorDoubleFaceAttachment != null)
                    {
                        GaiaWall curGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wall.gUID);
                        AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(doorDoubleFaceAttachment, curGaiaWall);
                    }
                }
                else
                {

                    Products pros = CSencesController.Instance.fnGetProducts(_data.doorDto.doorProductID, null);
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(sameDoor, null, null, pros);
                }
                // The record takes the live door's previous state, exactly as in the undo swap.
                _data.doorDto = theDoor;
            }
        }
        else if (_data.winDto != null)
        {
            RoomWallDto wall = null;
            if (_data.winDto.wallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.winDto.wallGUID);
            }
            else if (_data.winDto.backWallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.winDto.backWallGUID);
            }
            if (wall != null)
            {
                RoomWallWindowDto theWindow = null;
                RoomWallWindowDto sameWindow = null;
                foreach (RoomWallWindowDto _win in wall.WallWindowList)
                {
                    if (_win.gUID == _data.winDto.gUID)
                    {
                        theWindow = _win.Clone();
                        sameWindow = _win;
                        break;
                    }
                }
                sameWindow.name = _data.winDto.name;
                sameWindow.doorProductID = _data.winDto.doorProductID;
                sameWindow.isGaiaDefault = _data.winDto.isGaiaDefault;
                sameWindow.originalSize = _data.winDto.originalSize;

                string stopGUID = _data.winDto.gUID + "_3D";

                if (theWindow.isGaiaDefault)
                {
                    GameObject _2dDoor = ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, _data.winDto.gUID);
                    Destroy(_2dDoor);
                }
                else
                {
                    GameObject _2dDoor = ShareMethods.GetWinAndDoor2DGObj(stopGUID);
                    Destroy(_2dDoor);
                }

                GameObject obj3D = GameObject.Find(stopGUID);
                Destroy(obj3D);

                if (sameWindow.isGaiaDefault)
                {
                    DoubleFaceAttachment doorDoubleFaceAttachment = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(sameWindow.gUID);
                    if (doorDoubleFaceAttachment != null)
                    {
                        GaiaWall curGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wall.gUID);
                        AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(doorDoubleFaceAttachment, curGaiaWall);
                    }
                }
                else
                {
                    Products pros = CSencesController.Instance.fnGetProducts(_data.winDto.doorProductID, null);
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, sameWindow, null, pros);
                }

                _data.winDto = theWindow;
            }
        }
        else if (_data.holeDto != null)
        {
            RoomWallDto wall = null;
            if (_data.holeDto.wallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.holeDto.wallGUID);
            }
            else if (_data.holeDto.backWallGUID != null)
            {
                wall = ShareMethods.GetWallDataByGUID(_data.holeDto.backWallGUID);
            }
            if (wall != null)
            {
                RoomWallHoleDto theHole = null;
                RoomWallHoleDto sameHole = null;
                foreach (RoomWallHoleDto _hole in wall.WallHoleList)
                {
                    if (_hole.gUID == _data.holeDto.gUID)
                    {
                        theHole = _hole.Clone();
                        sameHole = _hole;
                        break;
                    }
                }
                sameHole.name = _data.holeDto.name;
                sameHole.doorProductID = _data.holeDto.doorProductID;
                sameHole.isGaiaDefault = _data.holeDto.isGaiaDefault;
                sameHole.originalSize = _data.holeDto.originalSize;

                string stopGUID = _data.holeDto.gUID + "_3D";
                GameObject _2dDoor = theHole.isGaiaDefault ? ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, _data.holeDto.gUID) : ShareMethods.GetWinAndDoor2DGObj(stopGUID);
                Destroy(_2dDoor);
                GameObject obj3D = GameObject.Find(stopGUID);
                Destroy(obj3D);

                if (sameHole.isGaiaDefault)
                {
                    DoubleFaceAttachment doorDoubleFaceAttachment = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(sameHole.gUID);
                    if (doorDoubleFaceAttachment != null)
                    {
                        GaiaWall curGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wall.gUID);
                        AccurateDrawCreateGObj.current.create2DDoubleFaceAttachments(doorDoubleFaceAttachment, curGaiaWall);
                    }
                }
                else
                {
                    Products pros = CSencesController.Instance.fnGetProducts(_data.holeDto.doorProductID, null);
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinLoadingBoxIn2D(null, null, sameHole, pros);
                }
                _data.holeDto = theHole;
            }
        }
    }

    /// <summary>
    /// Adding a door, window or opening is undone by deletion and redone by revival, with the
    /// record untouched.
    /// </summary>
    void UndoOrRedoAddDoorOrWin(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoAddDoorOrWin(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoAddDoorOrWin(_data);
        }
    }
    /// <summary>
    /// Deletes the added opening through ChangeDoorWin by its bare GUID and drops any queued load
    /// waiting for that GUID.
    /// </summary>
    void UndoAddDoorOrWin(My2DUndoAndRedoData _data)
    {
        string door3DGUID = string.Empty;
        if (_data.doorDto != null)
        {
            door3DGUID = _data.doorDto.gUID;
        }
        else if (_data.winDto != null)
        {
            door3DGUID = _data.winDto.gUID;
        }
        else if (_data.holeDto != null)
        {
            door3DGUID = _data.holeDto.gUID;
        }

        cChangeDoorWin.delete_DoorAndWindow(door3DGUID);
        if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(door3DGUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Remove(door3DGUID);
        }
    }

    /// <summary>
    /// Revives the opening in its wall, shows its object named GUID_3D and rebuilds that wall's
    /// mesh so the cut-out returns.
    /// </summary>
    void RedoAddDoorOrWin(My2DUndoAndRedoData _data)
    {
        RoomWallDto wall = null;
        if (_data.doorDto != null)
        {
            RoomWallDoorDto doorDto = null;
            ShareMethods.GetDoorInWall(_data.doorDto.gUID, out wall, out doorDto);
            if (doorDto != null)
            {
                doorDto.DeleteStatus = 0;
                GameObject obj1 = ShareMethods.GetWinAndDoor2DGObj(_data.doorDto.gUID + "_3D");
                if (obj1 != null)
                {
                    obj1.SetActive(true);
                }
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
            }
        }
        else if (_data.winDto != null)
        {
            RoomWallWindowDto winDto = null;
            ShareMethods.GetWindowInWall(_data.winDto.gUID, out wall, out winDto);
            if (winDto != null)
            {
                winDto.DeleteStatus = 0;
                GameObject win1 = ShareMethods.GetWinAndDoor2DGObj(_data.winDto.gUID + "_3D");
                if (win1 != null)
                {
                    win1.SetActive(true);
                }

                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
            }
        }
        else if (_data.holeDto != null)
        {
            RoomWallHoleDto holeDto = null;
            ShareMethods.GetHoleInWall(_data.holeDto.gUID, out wall, out holeDto);
            if (holeDto != null)
            {
                holeDto.DeleteStatus = 0;
                GameObject win1 = ShareMethods.GetWinAndDoor2DGObj(_data.holeDto.gUID + "_3D");
                if (win1 != null)
                {
                    win1.SetActive(true);
                }

                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
            }
        }
    }
    #endregion

    #region MoveDoorOrWin撤销与重做
    /// <summary>
    /// The same routine serves undo and redo. theWall is the wall currently hosting the opening and
    /// wall is the one named in the record. Distance, floor margin and wall GUID are swapped
    /// between the record and the live DTO, the opening changes lists when the walls differ, and
    /// its 2D and 3D objects are reparented and placed.
    /// </summary>
    void UndoOrRedoMoveDoorOrWin(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        RoomWallDto theWall = null;
        RoomWallDto wall = null;
        GameObject win2dObj = null;
        GameObject win3dObj = null;
        RoomWallDoorDto door = null;
        RoomWallWindowDto win = null;
        RoomWallHoleDto hole = null;
        if (_data.doorDto != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin doorDto", false);
            RoomWallDoorDto doorDto = null;
            // Returns before any change when the opening or its current wall cannot be found.
            ShareMethods.GetDoorInWall(_data.doorDto.gUID, out theWall, out doorDto);
            if (doorDto == null || theWall == null)
            {
                return;
            }
            door = doorDto;
            // Example: record at 50 on wall A, live at 120 on wall B. Afterwards the live door
            // sits at 50 on A and the record holds 120 on B, ready for the reverse replay.
            double disStart = _data.doorDto.distanceFromStart;
            double marginFloor = _data.doorDto.marginFloor;
            wall = ShareMethods.GetWallDataByGUID(_data.doorDto.wallGUID);
            _data.doorDto.distanceFromStart = doorDto.distanceFromStart;
            _data.doorDto.marginFloor = doorDto.marginFloor;
            _data.doorDto.wallGUID = theWall.gUID;
            doorDto.distanceFromStart = disStart;
            doorDto.marginFloor = marginFloor;
            Vector2 vector = Vector2.zero;
            if (wall != null)
            {
                // The 2D position along the target wall comes from the swapped distance; without a
                // recorded wall it stays at zero.
                vector = ShareMethods.GetDisStartPointLocation(wall.gUID, doorDto.distanceFromStart);
                doorDto.wallGUID = wall.gUID;
            }
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin doorDto 1", false);
            RoomPointDto beginPoint = null;
            RoomPointDto endPoint = null;
            // Returns without rebuilding wall meshes when the target wall's endpoints are not
            // found; the DTO fields are already swapped by then.
            ShareMethods.GetWallBeginAndEndPoint(wall, out beginPoint, out endPoint);
            if (beginPoint == null || endPoint == null)
            {
                return;
            }

            Vector2 beginV2 = new Vector2((float)beginPoint.x, (float)beginPoint.y);
            Vector2 endV2 = new Vector2((float)endPoint.x, (float)endPoint.y);

            // The wall direction from begin to end point; the 2D model is rotated by this angle
            // plus 180 degrees.
            float angleZ = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(beginV2, endV2);
            // Moving between walls updates both WallDoorList collections, and the Contains checks
            // keep the entry from being added twice or removed when absent.
            if (theWall.gUID != wall.gUID)
            {
                if (theWall.WallDoorList.Contains(doorDto))
                {
                    theWall.WallDoorList.Remove(doorDto);
                }
                if (!wall.WallDoorList.Contains(doorDto))
                {
                    wall.WallDoorList.Add(doorDto);
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin doorDto 2", false);
            GameObject wallGObj = ShareMethods.GetWallGObj(wall);
            GameObject win2dObjTemp = ShareMethods.GetWinAndDoor2DGObj(doorDto.gUID);
            win2dObj = win2dObjTemp;
            if (win2dObj != null)
            {
                if (wallGObj != null)
                {
                    win2dObj.transform.parent = wallGObj.transform;
                }
                // 2D placement: local x and y from the position on the wall, local z from
                // marginFloor.
                win2dObj.transform.localPosition = new Vector3(vector.x, vector.y, (float)doorDto.marginFloor);
                win2dObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angleZ + 180));
            }

            GameObject win3dObjTemp = ShareMethods.GetWinAndDoor3DGObj(doorDto.gUID);
            win3dObj = win3dObjTemp;
            if (win3dObj != null)
            {
                GameObject wallObj = ShareMethods.GetWall3DGObj(wall);
                win3dObj.transform.parent = wallObj.transform;
                // 3D placement: the same position divided by ShareMethods.exceptNum, with
                // marginFloor as height on the y axis and the 2D y on z.
                win3dObj.transform.localPosition = new Vector3(vector.x / ShareMethods.exceptNum, (float)doorDto.marginFloor / ShareMethods.exceptNum, vector.y / ShareMethods.exceptNum);
            }
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin doorDto end", false);
        }
        else if (_data.winDto != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin winDto 1", false);
            RoomWallWindowDto windowDto = null;
            ShareMethods.GetWindowInWall(_data.winDto.gUID, out theWall, out windowDto);
            if (windowDto == null || theWall == null)
            {
                return;
            }
            double disStart = _data.winDto.distanceFromStart;
            double marginFloor = _data.winDto.marginFloor;
            wall = ShareMethods.GetWallDataByGUID(_data.winDto.wallGUID);
            // Windows follow the same swap, list move and placement as doors.
            win = windowDto;
            _data.winDto.distanceFromStart = windowDto.distanceFromStart;
            _data.winDto.marginFloor = windowDto.marginFloor;
            _data.winDto.wallGUID = theWall.gUID;
            windowDto.distanceFromStart = disStart;
            windowDto.marginFloor = marginFloor;
            Vector2 vector = Vector2.zero;
            if (wall != null)
            {
                vector = ShareMethods.GetDisStartPointLocation(wall.gUID, windowDto.distanceFromStart);
                windowDto.wallGUID = wall.gUID;
            }
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin winDto 2", false);
            RoomPointDto beginPoint = null;
            RoomPointDto endPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(wall, out beginPoint, out endPoint);
            if (beginPoint == null || endPoint == null)
            {
                return;
            }
            Vector2 beginV2 = new Vector2((float)beginPoint.x, (float)beginPoint.y);
            Vector2 endV2 = new Vector2((float)endPoint.x, (float)endPoint.y);
            float angleZ = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(beginV2, endV2);
            if (theWall.gUID != wall.gUID)
            {
                if (theWall.WallWindowList.Contains(windowDto))
                {
                    theWall.WallWindowList.Remove(windowDto);
                }
                if (!wall.WallWindowList.Contains(windowDto))
                {
                    wall.WallWindowList.Add(windowDto);
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin winDto 3", false);
            GameObject wallGObj = ShareMethods.GetWallGObj(wall);
            GameObject win2dObjTemp = ShareMethods.GetWinAndDoor2DGObj(windowDto.gUID);
            win2dObj = win2dObjTemp;
            if (win2dObj != null)
            {
                if (wallGObj != null)
                {
                    win2dObj.transform.parent = wallGObj.transform;
                }
                win2dObj.transform.localPosition = new Vector3(vector.x, vector.y, (float)windowDto.marginFloor);
                win2dObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angleZ + 180));
            }

            GameObject win3dObjTemp = ShareMethods.GetWinAndDoor3DGObj(windowDto.gUID);
            win3dObj = win3dObjTemp;
            if (win3dObj != null)
            {
                GameObject wallObj = ShareMethods.GetWall3DGObj(wall);

                win3dObj.transform.parent = wallObj.transform;
                win3dObj.transform.localPosition = new Vector3(vector.x / ShareMethods.exceptNum, (float)windowDto.marginFloor / ShareMethods.exceptNum, vector.y / ShareMethods.exceptNum);
            }
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin winDto end", false);
        }
        else if (_data.holeDto != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin holeDto 1", false);
            RoomWallHoleDto holeDto = null;
            ShareMethods.GetHoleInWall(_data.holeDto.gUID, out theWall, out holeDto);
            if (holeDto == null || theWall == null)
            {
                return;
            }
            double disStart = _data.holeDto.distanceFromStart;
            double marginFloor = _data.holeDto.marginFloor;
            wall = ShareMethods.GetWallDataByGUID(_data.holeDto.wallGUID);
            // Openings follow the same swap, list move and placement as doors.
            hole = holeDto;
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin holeDto 2", false);

            _data.holeDto.distanceFromStart = holeDto.distanceFromStart;
            _data.holeDto.marginFloor = holeDto.marginFloor;
            _data.holeDto.wallGUID = theWall.gUID;
            holeDto.distanceFromStart = disStart;
            holeDto.marginFloor = marginFloor;
            Vector2 vector = Vector2.zero;
            if (wall != null)
            {
                holeDto.wallGUID = wall.gUID;
                vector = ShareMethods.GetDisStartPointLocation(wall.gUID, holeDto.distanceFromStart);
            }
            RoomPointDto beginPoint = null;
            RoomPointDto endPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(wall, out beginPoint, out endPoint);
            if (beginPoint == null || endPoint == null)
            {
                return;
            }

            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin holeDto 3", false);
            Vector2 beginV2 = new Vector2((float)beginPoint.x, (float)beginPoint.y);
            Vector2 endV2 = new Vector2((float)endPoint.x, (float)endPoint.y);
            float angleZ = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(beginV2, endV2);
            if (theWall.gUID != wall.gUID)
            {
                if (theWall.WallHoleList.Contains(holeDto))
                {
                    theWall.WallHoleList.Remove(holeDto);
                }
                if (!wall.WallHoleList.Contains(holeDto))
                {
                    wall.WallHoleList.Add(holeDto);
                }
            }

            GameObject wallGObj = ShareMethods.GetWallGObj(wall);
            GameObject win2dObjTemp = ShareMethods.GetWinAndDoor2DGObj(holeDto.gUID);
            win2dObj = win2dObjTemp;
            if (win2dObj != null)
            {
                if (wallGObj != null)
                {
                    win2dObj.transform.parent = wallGObj.transform;
                }
                win2dObj.transform.localPosition = new Vector3(vector.x, vector.y, (float)holeDto.marginFloor);
                win2dObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angleZ + 180));
            }
            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin holeDto 4", false);
            GameObject win3dObjTemp = ShareMethods.GetWinAndDoor3DGObj(holeDto.gUID);
            win3dObj = win3dObjTemp;
            if (win3dObj != null)
            {
                GameObject wallObj = ShareMethods.GetWall3DGObj(wall);
                win3dObj.transform.parent = wallObj.transform;
                win3dObj.transform.localPosition = new Vector3(vector.x / ShareMethods.exceptNum, (float)holeDto.marginFloor / ShareMethods.exceptNum, vector.y / ShareMethods.exceptNum);
            }

            ShareMethods.shareMethods.AddLogStrMessage("UndoOrRedoMoveDoorOrWin holeDto end", false);
        }

        // Turns off DrawLineTo2D's wall size display before the meshes are rebuilt.
        DrawLineTo2D.current.showWallSize = false;
        // The wall mesh is rebuilt for the wall the opening came from. When the wall changes, the
        // new host wall is rebuilt too.
        CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(theWall);
        if (wall != null && wall != theWall)
        {
            CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
        }
    }
    #endregion

    #region ChangeProduct家具撤销与重做(移动,旋转,镜像)
    //roomProductDto字符的意思是该家具上次所在的位置
    void UndoOrRedoChangeFurniture(UndoOrRedoStatus status, RoomProductDto productDto, UndoOrRedoType dataType, My2DUndoAndRedoData _data)
    {
        // Replays a move, rotation or mirror for one product. The record's coordinate, flip state
        // and angle are applied, and the live values are written back into the passed DTO so the
        // next replay reverses it. Returns at once when the product's 2D object is missing.
        GameObject proObj = ShareMethods.GetProductGObj(productDto.gUID);
        if (proObj == null)
        {
            return;
        }

        // coordinate is read as x_y; for example 120_-35 places the object at x 120, y -35,
        // keeping its current z.
        string[] postion = productDto.coordinate.Split(new char[] { '_' });
        string FlipStatus = productDto.FlipStatus;
        double angle = productDto.angle;

        // tempAngel receives the live angle before the swap, and the rotation undo uses it.
        double tempAngel = 0;

        //移动床垫，撤销和重做
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            // Undo brings back the bedding this record replaced, marks it live and makes the
            // product named by productDto.BeddingGUID link back to it.
            if (_data.lastBeddingDto != null)
            {
                GameObject proObj2D = ShareMethods.GetProductGObj(_data.lastBeddingDto.gUID);
                if (proObj2D != null)
                {
                    proObj2D.SetActive(true);
                }

                GameObject proObj3D = ShareMethods.GetProduct3DGObj(_data.lastBeddingDto.gUID);
                if (proObj3D != null)
                {
                    proObj3D.SetActive(true);
                }
                RoomProductDto beddingProDto = ShareMethods.GetProductDataByGUID(_data.lastBeddingDto.gUID);
                if (beddingProDto != null)
                {
                    beddingProDto.DeleteStatus = 0;
                    RoomProductDto curBed = ShareMethods.GetProductDataByGUID(_data.productDto.BeddingGUID);
                    curBed.BeddingGUID = beddingProDto.gUID;
                }
            }
        }
        else
        {
            // Redo hides that bedding again, marks it deleted and relinks the product named by
            // productDto.BeddingGUID to this record's product.
            if (_data.lastBeddingDto != null)
            {
                GameObject proObj2D = ShareMethods.GetProductGObj(_data.lastBeddingDto.gUID);
                if (proObj2D != null)
                {
                    proObj2D.SetActive(false);
                }

                GameObject proObj3D = ShareMethods.GetProduct3DGObj(_data.lastBeddingDto.gUID);
                if (proObj3D != null)
                {
                    proObj3D.SetActive(false);
                }
                RoomProductDto beddingProDto = ShareMethods.GetProductDataByGUID(_data.lastBeddingDto.gUID);
                if (beddingProDto != null)
                {
                    beddingProDto.DeleteStatus = 1;
                    RoomProductDto curBed = ShareMethods.GetProductDataByGUID(_data.productDto.BeddingGUID);
                    curBed.BeddingGUID = _data.productDto.gUID;//这里执行了重做操作，需要把当前ID赋值给被替换的床垫
                }
            }
        }

        foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            // Deleted entries are skipped; a deleted product leaves the passed DTO unchanged but
            // is still moved below.
            if (proDto.DeleteStatus == 1)
                continue;

            if (proDto.gUID == productDto.gUID)
            {
                tempAngel = proDto.angle;
                productDto.coordinate = proDto.coordinate;
                productDto.FlipStatus = proDto.FlipStatus;
                productDto.angle = proDto.angle;

                break;
            }
        }

        proObj.transform.localPosition = new Vector3(float.Parse(postion[0]), float.Parse(postion[1]), proObj.transform.localPosition.z);
        // While distance measuring is on, MoveProductEnd runs once here and once more below, twice
        // in total.
        if (ShareMethods.shareMethods.isMeasuringDistance)
        {
            CHouse2D.cHouse2D.MoveProductEnd(proObj, false);
        }
        CHouse2D.cHouse2D.MoveProductEnd(proObj, false);

        FurnitureInfo3D fur = proObj.GetComponent<FurnitureInfo3D>();
        if (fur == null)
        {
            return;
        }
        RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(fur.myProGUID);
        if (_proDto == null)
        {
            return;
        }

        // The live coordinate is rewritten from the transform as x_y.
        _proDto.coordinate = proObj.transform.localPosition.x + "_" + proObj.transform.localPosition.y;
        GameObject proObj3DModel = ShareMethods.GetProduct3DGObj(fur.myProGUID);
        if (proObj3DModel != null)
        {
            // The 3D model is placed at the 2D position divided by ShareMethods.exceptNum, lifted
            // by the DTO's marginFloor on y.
            proObj3DModel.transform.localPosition = new Vector3(proObj.transform.localPosition.x / ShareMethods.exceptNum, (float)productDto.marginFloor / ShareMethods.exceptNum, proObj.transform.localPosition.y / ShareMethods.exceptNum);
            // The room is reassigned only when the point lies inside one; otherwise the old
            // RoomDtoGuid stays.
            string roomGUID = ShareMethods.GetLoactionInRoomInside(new Vector2(proObj.transform.localPosition.x, proObj.transform.localPosition.y));
            if (roomGUID != null)
            {
                _proDto.RoomDtoGuid = roomGUID;
            }
        }

        // Rotation only: undo reverses by the live angle through UndoRotateProduct, and redo
        // rotates to the recorded angle through ChangeProduct.
        if (dataType == UndoOrRedoType.RotationFurniture)
        {
            if (status == UndoOrRedoStatus.UndoStatus)
            {
                UndoRotateProduct(proObj, tempAngel);
            }
            else
            {
                ChangeProduct.Instance.fnRotateProduct(proObj, angle, false, false);
            }
        }
        // The mirror state is applied for every type, using the flip state read from the record
        // before the swap.
        ChangeProduct.Instance.FurnitureMirrorImage(FlipStatus, proObj, false, false);
    }


    //做撤销
    void UndoRotateProduct(GameObject proObj, double angle)
    {
        if (proObj == null)
        {
            return;
        }

        FurnitureInfo3D fur = proObj.GetComponent<FurnitureInfo3D>();
        if (fur == null)
        {
            return;
        }

        RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(fur.myProGUID);
        if (_proDto == null)
        {
            return;
        }
        proObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, proObj.transform.rotation.eulerAngles.z - (float)angle));
        _proDto.angle = proObj.transform.localEulerAngles.z;
        GameObject objGameObj = ShareMethods.GetProduct3DGObj(_proDto.gUID);
        if (objGameObj != null)
        {
            objGameObj.transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0, objGameObj.transform.GetChild(0).rotation.eulerAngles.y + (float)angle, 0));
        }
    }
    #endregion

    #region DeleteFurniture撤销与重做
    /// <summary>
    /// Reads only productDto from the record in both directions.
    /// </summary>
    void UndoOrRedoDeleteFurniture(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDeleteFurniture(_data.productDto);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDeleteFurniture(_data.productDto);
        }
    }

    /// <summary>
    /// Revives the product and shows both objects, relinks category 3175 bedding through its
    /// BeddingGUID, and reports the product ID as used again.
    /// </summary>
    void UndoDeleteFurniture(RoomProductDto _proData)
    {
        foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (proDto == null)
                continue;

            if (_proData != null && _proData.gUID == proDto.gUID)
            {
                proDto.DeleteStatus = 0;

                GameObject proObj3D = ShareMethods.GetProduct3DGObj(proDto.gUID);
                if (proObj3D != null)
                {
                    proObj3D.SetActive(true);
                }

                GameObject proObj = ShareMethods.GetProductGObj(proDto.gUID);
                if (proObj != null)
                {
                    proObj.SetActive(true);
                }

                if (_proData.categoryID == 3175
                    && _proData.BeddingGUID != null
                    && _proData.BeddingGUID.Length > 5)
                {
                    RoomProductDto beddingDto = ShareMethods.GetProductDataByGUID(_proData.BeddingGUID);
                    if (beddingDto != null)
                    {
                        beddingDto.BeddingGUID = _proData.gUID;
                    }
                }
                ShareMethods.shareMethods.addProToUsed(_proData.productID);
            }
        }
    }

    /// <summary>
    /// Marks the product deleted and removes its 2D object through ChangeProduct, as the original
    /// deletion did.
    /// </summary>
    void RedoDeleteFurniture(RoomProductDto _proData)
    {
        foreach (RoomProductDto proDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (_proData.gUID == proDto.gUID)
            {
                proDto.DeleteStatus = 1;

                GameObject proObj = ShareMethods.GetProductGObj(proDto.gUID);
                if (proObj != null)
                {
                    ChangeProduct.Instance.DeleteFurniture(proObj, false, false);
                }
            }
        }
    }
    #endregion

    #region 移动和删除墙体，并将对应墙体上的门窗，家具等删除

    /// <summary>
    /// Wall moves are replayed through the V2 layout swap, then wall selection markers are cleared.
    /// </summary>
    void UndoOrRedoMoveWall(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            RedoDrawHouseV2(_data);
        }
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
    }

    //墙体移动
    public void MoveWall_Undo(GameObject curMoverWallGObj, Vector3 moveDistance, List<RoomDto> cRooms)
    {
        ShareMethods.shareMethods.AddLogStrMessage("MoveWall_Undo begin", false);
        DrawRoomScript.drawRoomScript.RemoveFollowMouseGObjAndLine();
        if (curMoverWallGObj == null)
        {
            return;
        }

        RoomWallDto curMoverWall = null;
        // The object's name is passed as the GUID to look up.
        curMoverWall = ShareMethods.GetWallDataByGUID_UndoAndRedo(curMoverWallGObj.name);

        //保存受影响的线
        List<RoomWallDto> otherWalls = new List<RoomWallDto>();

        if (curMoverWall != null)
        {
            RoomPointDto beginPoint = null;
            RoomPointDto endPoint = null;
            ShareMethods.GetWallBeginAndEndPoint_UndoAndRedo(curMoverWall, out beginPoint, out endPoint);

            #region 判断起点是否离线太近
            bool canMove = true;
            // Example: a begin point at (0,0) moved by (15,0) lands at (15,0); a wall from it that
            // ends at (30,0) is 15 away, within 20, so nothing moves.
            float deleteWallLength = 20;

            if (beginPoint != null)
            {
                float _newX = (float)beginPoint.x + moveDistance.x;
                float _newY = (float)beginPoint.y + moveDistance.y;
                List<RoomWallDto> beginOneWallList = null;
                List<RoomWallDto> beginTwoWallList = null;
                // Walls that start at the point are checked against their end points, and walls
                // that end at it against their begin points.
                ShareMethods.GetWallsByPoint(beginPoint, out beginOneWallList, out beginTwoWallList);
                otherWalls.AddRange(beginOneWallList);
                otherWalls.AddRange(beginTwoWallList);
                foreach (RoomWallDto fromOnePoint in beginOneWallList)
                {
                    RoomPointDto secondFromOnePoint = ShareMethods.GetPointDataByGUID(fromOnePoint.EndPointGUID);
                    float firstDis = Vector2.Distance(new Vector2(_newX, _newY), new Vector2((float)secondFromOnePoint.x, (float)secondFromOnePoint.y));
                    if (Mathf.Abs(firstDis) <= deleteWallLength)
                    {
                        canMove = false;
                        break;
                    }
                }
                if (canMove)
                {
                    foreach (RoomWallDto twoFromOnePoint in beginTwoWallList)
                    {
                        RoomPointDto firstFromToPoint = ShareMethods.GetPointDataByGUID(twoFromOnePoint.BeginPointGUID);
                        float firstDis = Vector2.Distance(new Vector2(_newX, _newY), new Vector2((float)firstFromToPoint.x, (float)firstFromToPoint.y));
                        if (Mathf.Abs(firstDis) <= deleteWallLength)
                        {
                            canMove = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                // A missing begin point blocks the move outright.
                canMove = false;
            }
            #endregion

            #region 判断终点是否离线太近
            if (endPoint != null)
            {
                // The end point's walls are gathered only while the move is still allowed, so a
                // rejected begin point leaves them out of the redraw list.
                if (canMove)
                {
                    float _newX = (float)endPoint.x + moveDistance.x;
                    float _newY = (float)endPoint.y + moveDistance.y;
                    List<RoomWallDto> endOneWallList = null;
                    List<RoomWallDto> endTwoWallList = null;
                    ShareMethods.GetWallsByPoint(endPoint, out endOneWallList, out endTwoWallList);
                    otherWalls.AddRange(endOneWallList);
                    otherWalls.AddRange(endTwoWallList);
                    foreach (RoomWallDto fromOnePoint in endOneWallList)
                    {
                        RoomPointDto secondFromOnePoint = ShareMethods.GetPointDataByGUID(fromOnePoint.EndPointGUID);
                        float firstDis = Vector2.Distance(new Vector2(_newX, _newY), new Vector2((float)secondFromOnePoint.x, (float)secondFromOnePoint.y));
                        if (Mathf.Abs(firstDis) <= deleteWallLength)
                        {
                            canMove = false;
                            break;
                        }
                    }
                    if (canMove)
                    {
                        foreach (RoomWallDto twoFromOnePoint in endTwoWallList)
                        {
                            RoomPointDto firstFromToPoint = ShareMethods.GetPointDataByGUID(twoFromOnePoint.BeginPointGUID);
                            float firstDis = Vector2.Distance(new Vector2(_newX, _newY), new Vector2((float)firstFromToPoint.x, (float)firstFromToPoint.y));
                            if (Mathf.Abs(firstDis) <= deleteWallLength)
                            {
                                canMove = false;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                canMove = false;
            }

            #endregion

            if (canMove && beginPoint != null && endPoint != null)
            {
                GameObject beginObj = ShareMethods.GetPointGObj(beginPoint);
                beginPoint.x += moveDistance.x;
                beginPoint.y += moveDistance.y;
                if (beginObj != null)
                {
                    // Point objects sit at z -15 in the 2D view.
                    beginObj.transform.localPosition = new Vector3((float)beginPoint.x, (float)beginPoint.y, -15f);
                }

                GameObject endObj = ShareMethods.GetPointGObj(endPoint);
                endPoint.x += moveDistance.x;
                endPoint.y += moveDistance.y;
                if (endObj != null)
                {
                    endObj.transform.localPosition = new Vector3((float)endPoint.x, (float)endPoint.y, -15f);
                }

            }

            ShareMethods.shareMethods.AddLogStrMessage("MoveWall_Undo RefreshDoorAndWinLocationTo2D", false);
            ShareMethods.RefreshDoorAndWinLocationTo2D(curMoverWall, null, null, null);
            ShareMethods.shareMethods.AddLogStrMessage("MoveWall_Undo ReloadAllWall", false);
            // Redraws only the walls collected from the endpoints.
            DrawHouseImage.current.ReloadAllWall(true, true, otherWalls);
            ShareMethods.shareMethods.AddLogStrMessage("MoveWall_Undo end", false);
        }

    }

    /// <summary>
    /// 检查线重叠情况
    /// </summary>
    void CheckWallOverlap_UndoAndRedo(GameObject curMoverWallGObj, List<RoomDto> currentRooms)
    {
        RoomWallDto curMoverWall = ShareMethods.GetWallDataByGUID_UndoAndRedo(curMoverWallGObj.name);
        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        ShareMethods.GetWallBeginAndEndPoint_UndoAndRedo(curMoverWall, out beginPoint, out endPoint);

        List<string> curWallGUIDList = new List<string>();
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            if (room.WallGUIDList.Contains(curMoverWallGObj.name))
            {

                foreach (string wallGUID in room.WallGUIDList)
                {
                    if (!curWallGUIDList.Contains(wallGUID))
                    {
                        curWallGUIDList.Add(wallGUID);
                    }
                }


            }
        }

        List<string> uuList = new List<string>();
        for (int i = 0; i < ShareMethods.currentProgramData.RoomList.Count; i++)
        {
            if (beginPoint != null
                && ShareMethods.currentProgramData.RoomList[i].DeleteStatus == 0
                && ShareMethods.currentProgramData.RoomList[i].PointGUIDList.Contains(beginPoint.gUID))
            {
                uuList.Add(ShareMethods.currentProgramData.RoomList[i].gUID);
            }
        }

        List<string> rmList = new List<string>();
        for (int i = 0; i < currentRooms.Count; i++)
        {
            rmList.Add(currentRooms[i].gUID);
        }

        string moveFailRoomGui = string.Empty;
        // Both lists must be non-empty; with no current rooms or no room holding the point,
        // nothing is stripped.
        if (rmList != null && rmList.Count > 0 && uuList != null && uuList.Count > 0)
        {
            foreach (string gui in uuList)
            {
                if (!rmList.Contains(gui))
                {
                    moveFailRoomGui = gui;
                }
            }
        }
        if (moveFailRoomGui != string.Empty)
        {
            RoomDto errRoom = ShareMethods.GetRoomDtoDataByGUID(moveFailRoomGui);
            if (errRoom.PointGUIDList.Contains(beginPoint.gUID))
            {
                errRoom.PointGUIDList.Remove(beginPoint.gUID);
            }
            if (errRoom.PointGUIDList.Contains(endPoint.gUID))
            {
                errRoom.PointGUIDList.Remove(endPoint.gUID);
            }
        }
    }
    #endregion
    #region 移动点/转折点，并将对应墙体上的门窗，家具等删除

    /// <summary>
    /// Point moves are replayed through the V2 layout swap, then point selection markers are
    /// cleared.
    /// </summary>
    void UndoOrRedoMovePoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data);
        }
        DrawRoomScript.drawRoomScript.clearPointSelectedStatusGObj();
    }
    #endregion

    #region 修改墙厚
    /// <summary>
    /// The same call serves undo and redo. Example: a recorded thickness of 24 is passed as 240,
    /// and the record then takes the live wall's thickness so the next replay restores it.
    /// ChangeWallThickness receives only the number, not the wall GUID.
    /// </summary>
    void UndoOrRedoWallThickness(My2DUndoAndRedoData _data)
    {
        float thicknessNum = (float)_data.wallDto.thickness * 10;
        foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
        {
            if (wallDto.DeleteStatus == 1)
                continue;
            if (wallDto.gUID == _data.wallDto.gUID)
            {
                //再记录一次墙体
                _data.wallDto.thickness = wallDto.thickness;
                break;
            }
        }

        DrawRoomScript.drawRoomScript.ChangeWallThickness(thicknessNum, false);
    }
    #endregion

    #region 删除墙体
    /// <summary>
    /// Wall deletion is replayed through the V2 layout swap, then wall selection markers are
    /// cleared.
    /// </summary>
    void UndoOrRedoDeleteWall(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data);
        }
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
    }

    /// <summary>
    /// Revives a wall DTO by GUID and shows its 2D object. When both endpoints resolve, it also
    /// revives them, the 3D wall, the rooms through CycleAllLine, dimension lines, products
    /// attached to the wall (3D objects only), the TiJiaoXian and DingXian objects on sides a and
    /// b, and the wall's YaoXian entries.
    /// </summary>
    void UndoDeleteWall(RoomWallDto _wall)
    {
        ShareMethods.shareMethods.AddLogStrMessage("UndoDeleteWall begin", false);
        RoomWallDto wallDto = null;
        foreach (RoomWallDto tempWallDto in ShareMethods.currentProgramData.WallList)
        {
            if (tempWallDto.gUID == _wall.gUID)
            {
                tempWallDto.DeleteStatus = 0;
                GameObject wallObj = ShareMethods.GetWallGObj(tempWallDto);
                if (wallObj != null)
                {
                    wallObj.SetActive(true);
                }
                wallDto = tempWallDto;
                break;
            }
        }

        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        ShareMethods.GetWallBeginAndEndPoint_UndoAndRedo(wallDto, out beginPoint, out endPoint);

        if (beginPoint != null && endPoint != null)
        {
            GameObject pointObj = ShareMethods.GetPointGObj(beginPoint);
            if (pointObj != null)
            {
                pointObj.SetActive(true);
            }
            beginPoint.DeleteStatus = 0;
            GameObject endObj = ShareMethods.GetPointGObj(endPoint);
            if (endObj != null)
            {
                endObj.SetActive(true);
            }
            endPoint.DeleteStatus = 0;

            //显示对应3D墙体
            Set3DWallActive(wallDto.gUID, true);

            List<RoomDto> tempRooms = null;
            DrawHouseImage.current.CycleAllLine(ShareMethods.currentProgramData.WallList, true, true, out tempRooms);
            DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();

            foreach (RoomProductDto _proDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_proDto == null)
                    continue;

                // Uses Contains rather than equality, so a product whose wallGUID string includes
                // this GUID as part of it also matches.
                if (_proDto.wallGUID != null && _proDto.wallGUID.Contains(wallDto.gUID))
                {
                    _proDto.DeleteStatus = 0;
                    if (ShareMethods.GetProduct3DGObj(_proDto.gUID) != null)
                    {
                        GameObject proObj = ShareMethods.GetProduct3DGObj(_proDto.gUID);
                        if (proObj != null)
                        {
                            proObj.SetActive(true);
                        }
                    }
                }
            }

            GameObject obj = null;
            GameObject dimensions = null;
            // Sides a and b are looked up separately, each giving a line object and its dimension
            // object.
            ShareMethods.GetWallTiJiaoXianAndDingXian(wallDto.gUID, "a", out obj, out dimensions);
            if (obj != null)
            {
                obj.SetActive(true);
            }
            if (dimensions != null)
            {
                dimensions.SetActive(true);
            }

            ShareMethods.GetWallTiJiaoXianAndDingXian(wallDto.gUID, "b", out obj, out dimensions);
            if (obj != null)
            {
                obj.SetActive(true);
            }
            if (dimensions != null)
            {
                dimensions.SetActive(true);
            }

            if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
            {
                foreach (YaoXianDto yaoXianDto in wallDto.YaoXianList)
                {
                    yaoXianDto.DeleteStatus = 0;
                    GameObject yaoXian = ShareMethods.GetProduct3DGObj(yaoXianDto.GUID);
                    GameObject yaoXianContain = ShareMethods.GetProduct3DGObj(yaoXianDto.WallTex.GUID);
                    if (yaoXian != null)
                    {
                        yaoXian.SetActive(true);
                    }
                    if (yaoXianContain != null)
                    {
                        yaoXianContain.SetActive(true);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("UndoDeleteWall end", false);
    }

    /// <summary>
    /// Deletes the wall again through DrawRoomScript, which handles the attached items.
    /// </summary>
    void RedoDeleteWall(RoomWallDto _wall)
    {
        ShareMethods.shareMethods.AddLogStrMessage("RedoDeleteWall !!!!!", false);
        DrawRoomScript.drawRoomScript.DeleteWall(ShareMethods.GetWallGObj(_wall), false, true);
    }
    #endregion

    #region 删除点
    /// <summary>
    /// Point deletion is replayed through the V2 layout swap, then point selection markers are
    /// cleared.
    /// </summary>
    void UndoOrRedoDeletePoint(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data);
        }
        DrawRoomScript.drawRoomScript.clearPointSelectedStatusGObj();
    }
    /// <summary>
    /// Revives the point and the recorded wall, then reconnects currentWallDto: if its begin GUID
    /// equals the recorded wall's end point, the begin is redirected to the revived point,
    /// otherwise its end is. Only the revived wall is redrawn.
    /// </summary>
    void UndoDeletePoint(My2DUndoAndRedoData _data)
    {
        ShareMethods.shareMethods.AddLogStrMessage("UndoDeletePoint begin", false);
        RoomPointDto pointDto = null;
        foreach (RoomPointDto _pointDto in ShareMethods.currentProgramData.PointList)
        {
            if (_pointDto.gUID == _data.pointDto.gUID)
            {
                _pointDto.DeleteStatus = 0;
                GameObject pointObj = ShareMethods.GetPointGObj(_pointDto);
                if (pointObj != null)
                {
                    pointObj.SetActive(true);
                }
                pointDto = _pointDto;
                break;
            }
        }
        List<RoomWallDto> _wallList = new List<RoomWallDto>();
        foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
        {
            if (wallDto.gUID == _data.wallDto.gUID)
            {
                wallDto.DeleteStatus = 0;
                GameObject wallObj = ShareMethods.GetWallGObj(wallDto);
                if (wallObj != null)
                {
                    wallObj.SetActive(true);
                }
                _wallList.Add(wallDto);
                break;
            }
        }
        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        ShareMethods.GetWallBeginAndEndPoint(_data.wallDto, out beginPoint, out endPoint);
        if (beginPoint != null && endPoint != null)
        {
            if (_data.currentWallDto.BeginPointGUID == endPoint.gUID)
            {
                _data.currentWallDto.BeginPointGUID = pointDto.gUID;
            }
            else
            {
                _data.currentWallDto.EndPointGUID = pointDto.gUID;
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("UndoDeletePoint ReloadAllWall", false);
        DrawHouseImage.current.ReloadAllWall(true, true, _wallList);
        ShareMethods.shareMethods.AddLogStrMessage("UndoDeletePoint end", false);
    }

    /// <summary>
    /// Deletes the recorded point again through DrawRoomScript.DeleteSinglePoint.
    /// </summary>
    void RedoDeletePoint(My2DUndoAndRedoData _data)
    {
        DrawRoomScript.drawRoomScript.DeleteSinglePoint(ShareMethods.GetPointGObj(_data.pointDto), false);
    }
    #endregion

    #region Split墙体
    /// <summary>
    /// Wall splits are replayed through the V2 layout swap, then wall selection markers are
    /// cleared.
    /// </summary>
    void UndoOrRedoSplitWall(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDrawHouseV2(_data);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDrawHouseV2(_data);
        }
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();
    }
    /// <summary>
    /// Removes every wall attached to the split point, marks the point deleted and hides it, then
    /// revives the original wall with UndoDeleteWall and redraws all affected walls. The first
    /// ReloadAllWall argument is false here, unlike the other redraws.
    /// </summary>
    void UndoSplitWall(RoomWallDto _wall, RoomPointDto _point)
    {
        List<RoomWallDto> _oper = new List<RoomWallDto>();
        DrawRoomScript.drawRoomScript.undoDrawPoint(null);
        ShareMethods.shareMethods.AddLogStrMessage("UndoSplitWall start!!!!!", false);
        //删除所有与该点相关的墙体（都是新生成）
        List<RoomWallDto> beginOneWallList = null;
        List<RoomWallDto> beginTwoWallList = null;
        ShareMethods.GetWallsByPoint(_point, out beginOneWallList, out beginTwoWallList);

        foreach (RoomWallDto _tempWall in beginOneWallList)
        {
            GameObject _tempWallGObj = ShareMethods.GetWallGObj(_tempWall);
            DrawRoomScript.drawRoomScript.DeleteWall(_tempWallGObj, false, false);
            _oper.Add(_tempWall);
        }
        ShareMethods.shareMethods.AddLogStrMessage("UndoSplitWall !!!!!", false);
        foreach (RoomWallDto _tempWall in beginTwoWallList)
        {
            GameObject _tempWallGObj = ShareMethods.GetWallGObj(_tempWall);
            DrawRoomScript.drawRoomScript.DeleteWall(_tempWallGObj, false, false);
            _oper.Add(_tempWall);
        }
        if (_point != null)
        {
            foreach (RoomPointDto _pointDto in ShareMethods.currentProgramData.PointList)
            {
                if (_pointDto.gUID == _point.gUID)
                {
                    _pointDto.DeleteStatus = 1;
                }
            }
            GameObject pointObj = ShareMethods.GetPointGObj(_point);
            if (pointObj != null)
            {
                pointObj.SetActive(false);
            }
        }

        foreach (RoomWallDto _wallDto in ShareMethods.currentProgramData.WallList)
        {
            if (_wallDto.gUID == _wall.gUID)
            {
                _oper.Add(_wallDto);
                break;
            }
        }
        //这里调用恢复已删除墙体的函数，已经直接生成该墙+对应的点
        UndoDeleteWall(_wall);

        //重新生成删掉线墙体所连接得房间
        DrawHouseImage.current.ReloadAllWall(false, true, _oper);
        ShareMethods.shareMethods.AddLogStrMessage("UndoSplitWall end!!!!!", false);
    }

    /// <summary>
    /// Revives the split point, deletes the original wall in 2D and 3D, then revives those deleted
    /// walls attached to the point whose other endpoint is live.
    /// </summary>
    void RedoSplitWall(RoomWallDto _wall, RoomPointDto _point, My2DUndoAndRedoData _data)
    {
        ShareMethods.shareMethods.AddLogStrMessage("RedoSplitWall begin", false);
        List<RoomWallDto> _oper = new List<RoomWallDto>();
        _oper.Add(_wall);//后续执行已删除操作
        //显示对应的点
        foreach (RoomPointDto _pointDto in ShareMethods.currentProgramData.PointList)
        {
            if (_pointDto.gUID == _point.gUID)
            {
                _pointDto.DeleteStatus = 0;
            }
        }
        GameObject pointObj = ShareMethods.GetPointGObj(_point);
        if (pointObj != null)
        {
            pointObj.SetActive(true);
        }
        ShareMethods.shareMethods.AddLogStrMessage("RedoSplitWall WallList", false);
        foreach (RoomWallDto _wallDto in ShareMethods.currentProgramData.WallList)
        {
            if (_wallDto.gUID == _wall.gUID)
            {
                _wallDto.DeleteStatus = 1;
                GameObject wallObj = ShareMethods.GetWallGObj(_wallDto);
                if (wallObj != null)
                {
                    wallObj.SetActive(false);
                }
                foreach (GameObject _wall3D in CHouse3D.all3DWallParent)
                {
                    if (_wall3D.name.Contains(_wallDto.gUID))
                    {
                        _wall3D.SetActive(false);
                        break;
                    }
                }

                break;
            }
        }
        //删除所有与该点相关的墙体
        ShareMethods.shareMethods.AddLogStrMessage("RedoSplitWall _delWall", false);
        List<RoomWallDto> _beginWallList = new List<RoomWallDto>();
        List<RoomWallDto> _endWallList = new List<RoomWallDto>();
        foreach (RoomWallDto _tempWall in ShareMethods.currentProgramData.WallList)
        {
            // Only walls currently marked deleted are candidates.
            if (_tempWall.DeleteStatus == 1)
            {
                if (_tempWall.BeginPointGUID == _point.gUID)
                {
                    _beginWallList.Add(_tempWall);
                }
                else if (_tempWall.EndPointGUID == _point.gUID)
                {
                    _endWallList.Add(_tempWall);
                }
            }
        }
        _oper.AddRange(_beginWallList);
        _oper.AddRange(_endWallList);

        ShareMethods.shareMethods.AddLogStrMessage("RedoSplitWall _beginWallList", false);
        foreach (RoomWallDto _roomWall in _beginWallList)
        {
            RoomPointDto roomPoint = ShareMethods.GetPointDataByGUID(_roomWall.EndPointGUID);
            // A piece whose far endpoint is deleted stays deleted.
            if (roomPoint.DeleteStatus == 0)
            {
                _roomWall.DeleteStatus = 0;
                GameObject wallObj = ShareMethods.GetWallGObj(_roomWall);
                if (wallObj != null)
                {
                    wallObj.SetActive(true);
                }
                foreach (GameObject _wall3D in CHouse3D.all3DWallParent)
                {
                    if (_wall3D.name.Contains(_roomWall.gUID))
                    {
                        _wall3D.SetActive(true);
                        break;
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("RedoSplitWall _endWallList", false);
        foreach (RoomWallDto _roomWall in _endWallList)
        {
            RoomPointDto roomPoint = ShareMethods.GetPointDataByGUID(_roomWall.BeginPointGUID);
            if (roomPoint.DeleteStatus == 0)
            {
                _roomWall.DeleteStatus = 0;
                GameObject wallObj = ShareMethods.GetWallGObj(_roomWall);
                if (wallObj != null)
                {
                    wallObj.SetActive(true);
                }
                foreach (GameObject _wall3D in CHouse3D.all3DWallParent)
                {
                    if (_wall3D.name.Contains(_roomWall.gUID))
                    {
                        _wall3D.SetActive(true);
                        break;
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("RedoSplitWall ReloadAllWall", false);
        // Redraws the original wall together with every attached piece found, revived or not.
        DrawHouseImage.current.ReloadAllWall(true, true, _oper);
        ShareMethods.shareMethods.AddLogStrMessage("RedoSplitWall end", false);
    }
    #endregion

    #region 镜像门窗
    /// <summary>
    /// This swaps the flip state. The recorded state is applied, and the live state is stored in
    /// the record, for doors, windows and openings alike.
    /// </summary>
    void UndoOrRedoSMirrorDoorWin(My2DUndoAndRedoData _data)
    {
        RoomWallDto _wall = null;
        RoomWallDoorDto _door = null;
        RoomWallWindowDto _win = null;
        string curFlipStatus = string.Empty;
        if (_data.doorDto != null)
        {
            ShareMethods.GetDoorInWall(_data.doorDto.gUID, out _wall, out _door);
            if (_door != null)
            {
                // Read first so the record can take the value from before the mirror is applied.
                curFlipStatus = _door.FlipStatus;
                cChangeDoorWin.mirror_DoorAndWindow(_data.doorDto.FlipStatus, _data.doorDto.gUID, true, true);
                _data.doorDto.FlipStatus = curFlipStatus;
            }
        }
        else if (_data.winDto != null)
        {
            ShareMethods.GetWindowInWall(_data.winDto.gUID, out _wall, out _win);
            if (_win != null)
            {
                curFlipStatus = _win.FlipStatus;
                cChangeDoorWin.mirror_DoorAndWindow(_data.winDto.FlipStatus, _data.winDto.gUID, true, true);
                _data.winDto.FlipStatus = curFlipStatus;
            }
        }
        else if (_data.holeDto != null)
        {
            RoomWallHoleDto _hole = null;
            ShareMethods.GetHoleInWall(_data.holeDto.gUID, out _wall, out _hole);
            if (_hole != null)
            {
                curFlipStatus = _hole.FlipStatus;
                cChangeDoorWin.mirror_DoorAndWindow(_data.holeDto.FlipStatus, _data.holeDto.gUID, true, true);
                _data.holeDto.FlipStatus = curFlipStatus;
            }
        }
    }
    #endregion

    #region 删除门窗
    /// <summary>
    /// Deletion of a door, window or opening reads only the three opening DTOs from the record.
    /// </summary>
    void UndoOrRedoDeleteDoorWin(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //撤销删除
            UndoDeleteDoorOrWin(_data.doorDto, _data.winDto, _data.holeDto);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            //重做删除
            RedoDeleteDoorOrWin(_data.doorDto, _data.winDto, _data.holeDto);
        }
    }
    /// <summary>
    /// Revives the opening and shows its objects. Doors and windows look up both the GUID and the
    /// GUID_3D name through the 2D lookup, while openings use the 3D lookup by GUID. The product
    /// counts as used again and the wall mesh is rebuilt.
    /// </summary>
    void UndoDeleteDoorOrWin(RoomWallDoorDto _doorDto, RoomWallWindowDto _winDto, RoomWallHoleDto _holeDto)
    {
        RoomWallDto wall = null;
        if (_doorDto != null)
        {
            RoomWallDoorDto doorDto = null;
            ShareMethods.GetDoorInWall(_doorDto.gUID, out wall, out doorDto);
            if (doorDto != null)
            {
                doorDto.DeleteStatus = 0;
                GameObject door2DObj = ShareMethods.GetWinAndDoor2DGObj(_doorDto.gUID);
                if (door2DObj != null)
                {
                    door2DObj.SetActive(true);
                }
                GameObject door3DObj = ShareMethods.GetWinAndDoor2DGObj(_doorDto.gUID + "_3D");
                if (door3DObj != null)
                {
                    door3DObj.SetActive(true);
                }
                ShareMethods.shareMethods.addProToUsed(doorDto.doorProductID);
            }
        }
        else if (_winDto != null)
        {
            RoomWallWindowDto winDto = null;
            ShareMethods.GetWindowInWall(_winDto.gUID, out wall, out winDto);
            if (winDto != null)
            {
                winDto.DeleteStatus = 0;
                GameObject win2DObj = ShareMethods.GetWinAndDoor2DGObj(_winDto.gUID);
                if (win2DObj != null)
                {
                    win2DObj.SetActive(true);
                }
                GameObject win3DObj = ShareMethods.GetWinAndDoor2DGObj(_winDto.gUID + "_3D");
                if (win3DObj != null)
                {
                    win3DObj.SetActive(true);
                }
                ShareMethods.shareMethods.addProToUsed(_winDto.doorProductID);
            }
        }
        else if (_holeDto != null)
        {
            RoomWallHoleDto holeDto = null;
            ShareMethods.GetHoleInWall(_holeDto.gUID, out wall, out holeDto);
            if (holeDto != null)
            {
                holeDto.DeleteStatus = 0;
                GameObject hole2DObj = ShareMethods.GetWinAndDoor2DGObj(_holeDto.gUID);
                if (hole2DObj != null)
                {
                    hole2DObj.SetActive(true);
                }
                GameObject hole3DObj = ShareMethods.GetWinAndDoor3DGObj(_holeDto.gUID);
                if (hole3DObj != null)
                {
                    hole3DObj.SetActive(true);
                }
                ShareMethods.shareMethods.addProToUsed(_holeDto.doorProductID);
            }
        }
        CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
    }
    /// <summary>
    /// Finds the model named GUID_3D and deletes through ChangeDoorWin by that object's name; when
    /// no model is found, nothing is deleted.
    /// </summary>
    void RedoDeleteDoorOrWin(RoomWallDoorDto _doorDto, RoomWallWindowDto _winDto, RoomWallHoleDto _holeDto)
    {
        GameObject IDgameObj = null;
        if (_doorDto != null)
        {
            IDgameObj = ShareMethods.GetWinAndDoor3DGObj(_doorDto.gUID + "_3D");
        }
        else if (_winDto != null)
        {
            IDgameObj = ShareMethods.GetWinAndDoor3DGObj(_winDto.gUID + "_3D");
        }
        else if (_holeDto != null)
        {
            IDgameObj = ShareMethods.GetWinAndDoor3DGObj(_holeDto.gUID + "_3D");
        }
        if (IDgameObj != null)
        {
            cChangeDoorWin.delete_DoorAndWindow(IDgameObj.name);
        }
    }
    #endregion

    #region 改变门窗，洞口的宽高
    /// <summary>
    /// The same call serves both directions. realSize and marginFloor swap between the record and
    /// the live DTO, then the 3D model is rescaled against originalSize and lifted, and the 2D top
    /// image redrawn. Visual updates happen only when the 3D object named GUID_3D exists.
    /// </summary>
    void UndoOrRedoChangeSizeWinAndDoorHole(My2DUndoAndRedoData _data)
    {
        RoomWallDto wall = null;
        GameObject obj = null;
        GameObject topObj = null;
        RoomWallDoorDto door = null;
        RoomWallWindowDto win = null;
        RoomWallHoleDto hole = null;
        if (_data.doorDto != null)
        {
            RoomWallDoorDto doorDto = null;
            ShareMethods.GetDoorInWall(_data.doorDto.gUID, out wall, out doorDto);
            if (doorDto != null)
            {
                string reSize = _data.doorDto.realSize;
                double m_margin = _data.doorDto.marginFloor;

                _data.doorDto.realSize = doorDto.realSize;
                _data.doorDto.marginFloor = doorDto.marginFloor;
                doorDto.realSize = reSize;
                doorDto.marginFloor = m_margin;
                door = doorDto;

                obj = ShareMethods.GetProduct3DGObj(doorDto.gUID + "_3D");
                if (obj != null)
                {
                    string[] ss = doorDto.originalSize.Split(new char[] { '_' });
                    Vector3 pp = new Vector3(float.Parse(ss[0]), float.Parse(ss[1]), float.Parse(ss[2]));

                    string[] dd = doorDto.realSize.Split(new char[] { '_' });
                    Vector3 temp21 = new Vector3(float.Parse(dd[0]), float.Parse(dd[1]), float.Parse(dd[2]));

                    // Example: originalSize 900_240_2100 and realSize 800_240_2000 give scale x
                    // 800/900 ≈ 0.889 and y 2000/2100 ≈ 0.952, keeping z. A negative component
                    // times its -1 sign factor yields a positive ratio; fzy comes from the y
                    // component but multiplies the z ratio.
                    int fzx = temp21.x < 0 ? -1 : 1;
                    int fzy = temp21.y < 0 ? -1 : 1;

                    if (obj != null)
                    {
                        Vector3 modelScale = obj.transform.localScale;
                        obj.transform.localScale = new Vector3(temp21[0] / pp[0] * fzx, temp21[2] / pp[2] * fzy, modelScale.z);
                        // Height becomes marginFloor divided by ShareMethods.exceptNum; x and z
                        // stay as they are.
                        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, (float)doorDto.marginFloor / ShareMethods.exceptNum, obj.transform.localPosition.z);
                    }

                    GameObject _2ddoor = ShareMethods.GetWinAndDoor2DGObj(doorDto.gUID);
                    topObj = _2ddoor;
                    Products pros = CSencesController.Instance.fnGetProducts(_data.doorDto.doorProductID, null);
                    if (_2ddoor != null)
                    {
                        // The top image takes the product's category ID and the first two size
                        // components truncated to int.
                        DownloadAndCreateAssect.downloadAndCreateAssect.Set2DPlanDoorWindowHoleTopImage(_2ddoor, pros.CategoryID, (int)float.Parse(dd[0]), (int)float.Parse(dd[1]));
                    }
                }
            }
        }
        else if (_data.winDto != null)
        {
            RoomWallWindowDto winDto = null;
            ShareMethods.GetWindowInWall(_data.winDto.gUID, out wall, out winDto);
            if (winDto != null)
            {
                string reSize = _data.winDto.realSize;
                double m_margin = _data.winDto.marginFloor;

                _data.winDto.realSize = winDto.realSize;
                _data.winDto.marginFloor = winDto.marginFloor;
                winDto.realSize = reSize;
                winDto.marginFloor = m_margin;
                win = winDto;

                obj = ShareMethods.GetProduct3DGObj(winDto.gUID + "_3D");
                if (obj != null)
                {
                    string[] ss = winDto.originalSize.Split(new char[] { '_' });
                    Vector3 pp = new Vector3(float.Parse(ss[0]), float.Parse(ss[1]), float.Parse(ss[2]));

                    string[] dd = winDto.realSize.Split(new char[] { '_' });
                    Vector3 temp21 = new Vector3(float.Parse(dd[0]), float.Parse(dd[1]), float.Parse(dd[2]));

                    // Windows apply the same sign rule and scaling as doors.
                    int fzx = temp21.x < 0 ? -1 : 1;
                    int fzy = temp21.y < 0 ? -1 : 1;

                    if (obj != null)
                    {
                        Vector3 modelScale = obj.transform.localScale;
                        obj.transform.localScale = new Vector3(temp21[0] / pp[0] * fzx, temp21[2] / pp[2] * fzy, modelScale.z);
                        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, (float)winDto.marginFloor / ShareMethods.exceptNum, obj.transform.localPosition.z);

                    }

                    GameObject _2dwin = ShareMethods.GetWinAndDoor2DGObj(winDto.gUID);
                    topObj = _2dwin;
                    Products pros = CSencesController.Instance.fnGetProducts(_data.winDto.doorProductID, null);
                    if (_2dwin != null)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.Set2DPlanDoorWindowHoleTopImage(_2dwin, pros.CategoryID, (int)float.Parse(dd[0]), (int)float.Parse(dd[1]));
                    }
                }
            }
        }
        else if (_data.holeDto != null)
        {
            RoomWallHoleDto holeDto = null;
            ShareMethods.GetHoleInWall(_data.holeDto.gUID, out wall, out holeDto);
            if (holeDto != null)
            {
                string reSize = _data.holeDto.realSize;
                double m_margin = _data.holeDto.marginFloor;

                _data.holeDto.realSize = holeDto.realSize;
                _data.holeDto.marginFloor = holeDto.marginFloor;
                holeDto.realSize = reSize;
                holeDto.marginFloor = m_margin;
                hole = holeDto;

                obj = ShareMethods.GetProduct3DGObj(holeDto.gUID + "_3D");
                if (obj != null)
                {
                    string[] ss = holeDto.originalSize.Split(new char[] { '_' });
                    Vector3 pp = new Vector3(float.Parse(ss[0]), float.Parse(ss[1]), float.Parse(ss[2]));

                    string[] dd = holeDto.realSize.Split(new char[] { '_' });
                    Vector3 temp21 = new Vector3(float.Parse(dd[0]), float.Parse(dd[1]), float.Parse(dd[2]));

                    // Openings apply the same sign rule and scaling as doors.
                    int fzx = temp21.x < 0 ? -1 : 1;
                    int fzy = temp21.y < 0 ? -1 : 1;

                    if (obj != null)
                    {
                        Vector3 modelScale = obj.transform.localScale;
                        obj.transform.localScale = new Vector3(temp21[0] / pp[0] * fzx, temp21[2] / pp[2] * fzy, modelScale.z);
                        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, (float)holeDto.marginFloor / ShareMethods.exceptNum, obj.transform.localPosition.z);
                    }

                    GameObject _2dhole = ShareMethods.GetWinAndDoor2DGObj(holeDto.gUID + "");
                    topObj = _2dhole;
                    Products pros = CSencesController.Instance.fnGetProducts(_data.holeDto.doorProductID, null);
                    if (_2dhole != null)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.Set2DPlanDoorWindowHoleTopImage(_2dhole, pros.CategoryID, (int)float.Parse(dd[0]), (int)float.Parse(dd[1]));
                    }
                }
            }
        }
        // The wall mesh is rebuilt once for whichever opening was changed.
        CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
    }
    #endregion
    #region 组合的撤销和恢复

    /// <summary>
    /// Replays group creation from the JSON-captured groups. Undo splits each group and destroys
    /// its 2D node; redo rebuilds the group from the live group object and the recorded product
    /// GUIDs. Any highlighted product and the group delete button are cleared first.
    /// </summary>
    public void UndoOrRedoAddGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (_data == null)
            return;

        if (_data.groupDtosJson != null && _data.groupDtosJson.Count > 0)
        {

            if (DrawLineTo2D.current.currentDrawLine2DProductObj != null)
            {
                DrawLineTo2D.current.setGroupObjsColor(DrawLineTo2D.current.currentDrawLine2DProductObj, Color.white);
                DrawLineTo2D.current.currentDrawLine2DProductObj = null;
            }
            if (GlobalObject.groupDeleteBtn.activeSelf)
            {
                GlobalObject.groupDeleteBtn.SetActive(false);
            }
            if (status == UndoOrRedoStatus.UndoStatus)
            {
                // Undo: the group's first sub product becomes the current product for splitGroup,
                // and the 2D node is destroyed immediately so it is gone within this frame.
                foreach (string g in _data.groupDtosJson)
                {
                    HouseGroupProduct group = LitJson.JsonMapper.ToObject<HouseGroupProduct>(g);

                    List<string> allPro = GroupController.Instance.GetGroupAllSubProduct(group);

                    if (allPro.Count > 0)
                    {
                        //获取tag，拆组会自动去掉，不需要手动去掉
                        GameObject obj = ShareMethods.GetProductGObj(allPro[0]);
                        DrawLineTo2D.current.currentDrawLine2DProductObj = obj;
                        GroupController.Instance.splitGroup(false);
                    }
                    GameObject objCus = GroupController.Instance.getGroupNodeObjIn2D(group.GUID);
                    if (objCus != null)
                    {
                        DestroyImmediate(objCus);
                    }
                }
            }
            else
            {
                // Redo regroups the products in proGUIDList under the live group object that has
                // the recorded GUID; every group in the record gets the same product list.
                foreach (string g in _data.groupDtosJson)
                {
                    HouseGroupProduct group = LitJson.JsonMapper.ToObject<HouseGroupProduct>(g);
                    HouseGroupProduct groupTemp = null;
                    //不为空，撤销和恢复都会点亮
                    foreach (HouseGroupProduct gg in ShareMethods.currentProgramData.groupProductList)
                    {
                        if (gg != null && gg.GUID == group.GUID)
                        {
                            groupTemp = gg;
                            break;
                        }
                    }
                    if (groupTemp != null && _data.proGUIDList != null && _data.proGUIDList.Count > 0)
                    {
                        if (ShareMethods.shareMethods.currentGroupObjs == null)
                        {
                            ShareMethods.shareMethods.currentGroupObjs = new List<GameObject>();
                        }
                        // The shared selection list is rebuilt from the recorded GUIDs, skipping
                        // products without a 2D object.
                        ShareMethods.shareMethods.currentGroupObjs.Clear();
                        foreach (string subGuid in _data.proGUIDList)
                        {
                            GameObject subObj = ShareMethods.GetProductGObj(subGuid);
                            if (subObj != null)
                            {
                                ShareMethods.shareMethods.currentGroupObjs.Add(subObj);
                            }
                        }

                        GroupController.Instance.confirmCreateGroup(null, false, groupTemp);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Undo/Redo拖拽收藏夹的组合
    /// </summary>
    /// <param name="status"></param>
    /// <param name="_data"></param>
    public void UndoOrRedoDragAddFavGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        // Groups dragged from favourites are removed or rebuilt one by one through UndoAddGroup
        // and RedoAddGroup.
        if (_data.groupDtosJson != null && _data.groupDtosJson.Count > 0)
        {
            foreach (string g in _data.groupDtosJson)
            {
                HouseGroupProduct group = LitJson.JsonMapper.ToObject<HouseGroupProduct>(g);

                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    UndoAddGroup(group);
                }
                else
                {
                    RedoAddGroup(group);
                }
            }
        }
    }

    /// <summary>
    /// The same call serves both directions. The group node moves to the recorded x_y at
    /// ShareMethods.default2DZNum, the record takes the live coordinate, and the live DTO stores
    /// the new position as x_y_0. The 3D node goes to x / exceptNum, 0, y / exceptNum.
    /// </summary>
    public void UndoOrRedoMoveGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (_data != null && _data.houseGroupPro != null && !string.IsNullOrEmpty(_data.houseGroupPro.coordinate))
        {
            string[] postion = _data.houseGroupPro.coordinate.Split(new char[] { '_' });
            GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(_data.houseGroupPro.GUID);
            if (proObj != null)
            {
                proObj.transform.localPosition = new Vector3(float.Parse(postion[0]), float.Parse(postion[1]), ShareMethods.default2DZNum);

                HouseGroupProduct g2DProDto = GroupController.Instance.GetHouseGroupProductByGUID(_data.houseGroupPro.GUID);

                if (g2DProDto != null)
                {
                    _data.houseGroupPro.coordinate = g2DProDto.coordinate;
                    g2DProDto.coordinate = proObj.transform.localPosition.x + "_" + proObj.transform.localPosition.y + "_0";
                    if (GroupController.Instance.getGroupNodeObjIn3D(_data.houseGroupPro.GUID) != null)
                    {
                        GameObject proObj3D = GroupController.Instance.getGroupNodeObjIn3D(_data.houseGroupPro.GUID);
                        proObj3D.transform.localPosition = new Vector3(float.Parse(postion[0]) / ShareMethods.exceptNum, 0, float.Parse(postion[1]) / ShareMethods.exceptNum);
                    }
                    // Wall sizes are refreshed so dimension lines follow the moved group.
                    DrawLineTo2D.current.refreshWallSize(Vector2.zero);
                }
            }
        }

    }

    /// <summary>
    /// Applies the recorded flip state through MirrorOverturn, then stores the live flip state in
    /// the record and the applied one in the live DTO.
    /// </summary>
    public void UndoOrRedoMirrorGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (_data.houseGroupPro != null)
        {
            GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(_data.houseGroupPro.GUID);
            string curFliStatus = _data.houseGroupPro.FlipStatus;
            ChangeProduct.Instance.MirrorOverturn(curFliStatus, proObj, ShareMethods.is3D, true);
            HouseGroupProduct gProDto = GroupController.Instance.GetHouseGroupProductByGUID(_data.houseGroupPro.GUID);
            if (gProDto != null)
            {
                _data.houseGroupPro.FlipStatus = gProDto.FlipStatus; //保存上次的镜像状态
                gProDto.FlipStatus = curFliStatus;
            }
        }
    }

    /// <summary>
    /// Finds the live group by the recorded GUID and returns when it or its 2D node is missing.
    /// Undo revives the group and its sub products and reports each product as used; redo marks
    /// them deleted and hides them.
    /// </summary>
    public void UndoOrRedoDeleteGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        HouseGroupProduct group = null;
        foreach (HouseGroupProduct gData in ShareMethods.currentProgramData.groupProductList)
        {
            if (gData != null && gData.GUID == _data.houseGroupPro.GUID)
            {
                group = gData;
                break;
            }
        }
        if (group == null)
        {
            return;
        }
        GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(group.GUID);
        if (proObj == null)
        {
            return;
        }
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            group.DeleteStatus = 0;
            proObj.SetActive(true);
            if (GroupController.Instance.getGroupNodeObjIn3D(group.GUID) != null)
            {
                GameObject proObj3D = GroupController.Instance.getGroupNodeObjIn3D(group.GUID);
                if (proObj3D != null)
                {
                    proObj3D.SetActive(true);
                }
                // The current XNT reference in DrawWallSizeInfo is cleared when the group has a 3D
                // node.
                DrawWallSizeInfo.current.setCurrentXNTNull();
            }
            List<string> allPro = GroupController.Instance.GetGroupAllSubProduct(group);
            for (int q = 0; q < allPro.Count; q++)
            {
                RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(allPro[q]);
                if (roomProductDto == null)
                    continue;

                GameObject proDtoObj = ShareMethods.GetProductGObj(allPro[q]);
                GameObject proDtoObj3D = ShareMethods.GetProduct3DGObj(allPro[q]);
                roomProductDto.DeleteStatus = 0;
                if (proDtoObj != null)
                {
                    proDtoObj.SetActive(true);
                }
                if (proDtoObj3D != null)
                {
                    proDtoObj3D.SetActive(true);
                }
                ShareMethods.shareMethods.addProToUsed(roomProductDto.productID);
            }

        }
        else
        {
            group.DeleteStatus = 1;
            proObj.SetActive(false);
            if (GroupController.Instance.getGroupNodeObjIn3D(group.GUID) != null)
            {
                GameObject proObj3D = GroupController.Instance.getGroupNodeObjIn3D(group.GUID);
                DrawWallSizeInfo.current.setCurrentXNTNull();
                if (proObj3D != null)
                {
                    proObj3D.SetActive(false);
                }
            }
            List<string> allPro = GroupController.Instance.GetGroupAllSubProduct(group);
            for (int q = 0; q < allPro.Count; q++)
            {
                RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(allPro[q]);
                if (roomProductDto == null)
                    continue;

                GameObject proDtoObj = ShareMethods.GetProductGObj(allPro[q]);
                GameObject proDtoObj3D = ShareMethods.GetProduct3DGObj(allPro[q]);
                roomProductDto.DeleteStatus = 1;
                if (proDtoObj != null)
                {
                    proDtoObj.SetActive(false);
                }
                if (proDtoObj3D != null)
                {
                    proDtoObj3D.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Opposite of DeleteGroup: undo hides the copied group and its products, and redo shows them
    /// again.
    /// </summary>
    public void UndoOrRedoCopyGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        HouseGroupProduct group = GroupController.Instance.GetHouseGroupProductByGUID(_data.houseGroupPro.GUID);
        if (group == null)
        {
            return;
        }
        GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(group.GUID);
        if (proObj == null)
        {
            return;
        }

        if (status == UndoOrRedoStatus.UndoStatus)
        {
            group.DeleteStatus = 1;
            proObj.SetActive(false);
            List<string> allPro = GroupController.Instance.GetGroupAllSubProduct(group);
            for (int q = 0; q < allPro.Count; q++)
            {
                RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(allPro[q]);
                if (roomProductDto == null)
                    continue;

                GameObject proDtoObj = ShareMethods.GetProductGObj(allPro[q]);
                GameObject proDtoObj3D = ShareMethods.GetProduct3DGObj(allPro[q]);
                roomProductDto.DeleteStatus = 1;
                if (proDtoObj != null)
                {
                    proDtoObj.SetActive(false);
                }
                if (proDtoObj3D != null)
                {
                    proDtoObj3D.SetActive(false);
                }
            }
        }
        else
        {
            group.DeleteStatus = 0;
            proObj.SetActive(true);
            List<string> allPro = GroupController.Instance.GetGroupAllSubProduct(group);
            for (int q = 0; q < allPro.Count; q++)
            {
                RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(allPro[q]);
                if (roomProductDto == null)
                    continue;

                GameObject proDtoObj = ShareMethods.GetProductGObj(allPro[q]);
                GameObject proDtoObj3D = ShareMethods.GetProduct3DGObj(allPro[q]);
                roomProductDto.DeleteStatus = 0;
                if (proDtoObj != null)
                {
                    proDtoObj.SetActive(true);
                }
                if (proDtoObj3D != null)
                {
                    proDtoObj3D.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Example: a recorded angle of 45 turns the 2D node to z 45; the record takes the previous
    /// live angle, the live DTO stores 45, and the 3D node gets y -45. A recorded -30 is stored
    /// back as 330, since localEulerAngles returns values from 0 to 360.
    /// </summary>
    public void UndoOrRedoRotateGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        HouseGroupProduct group = GroupController.Instance.GetHouseGroupProductByGUID(_data.houseGroupPro.GUID);
        GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(group.GUID);
        GameObject proObj3D = GroupController.Instance.getGroupNodeObjIn3D(group.GUID);
        proObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (float)_data.houseGroupPro.angel));
        _data.houseGroupPro.angel = group.angel;
        group.angel = proObj.transform.localEulerAngles.z;
        if (proObj3D != null)
        {
            proObj3D.transform.localEulerAngles = new Vector3(0, -(float)(group.angel), 0);
        }
    }

    /// <summary>
    /// Undo regroups: the node is shown, sub products and subgroups are reparented under it and
    /// their coordinates recomputed relative to it. Redo splits: the group is deleted and each
    /// child moves back to the house anchor, with 3D objects moved under the furniture panel.
    /// </summary>
    public void UndoOrRedoSplitGroup(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (_data.houseGroupPro == null)
        {
            return;
        }
        HouseGroupProduct group = GroupController.Instance.GetHouseGroupProductByGUID(_data.houseGroupPro.GUID);
        if (group == null)
        {
            return;
        }

        if (status == UndoOrRedoStatus.UndoStatus)
        {
            //undo = 恢复
            GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(_data.houseGroupPro.GUID);
            if (proObj != null)
            {
                proObj.SetActive(true);
                GameObject proObj3D = GroupController.Instance.getGroupNodeObjIn3D(_data.houseGroupPro.GUID);

                group.DeleteStatus = 0;

                List<string> allPro = GroupController.Instance.GetGroupAllSubProduct(group);
                if (allPro != null && allPro.Count > 0)
                {
                    for (int q = 0; q < allPro.Count; q++)
                    {
                        RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(allPro[q]);
                        if (roomProductDto == null)
                            continue;

                        GameObject proDtoObj = ShareMethods.GetProductGObj(allPro[q]);
                        GameObject proDtoObj3D = ShareMethods.GetProduct3DGObj(allPro[q]);
                        if (proDtoObj != null && roomProductDto != null)
                        {
                            proDtoObj.transform.parent = proObj.transform;
                            // Coordinates are recomputed after reparenting, so they are relative
                            // to the group node.
                            roomProductDto.coordinate = proDtoObj.transform.localPosition.x + "_" + proDtoObj.transform.localPosition.y + "_0";
                        }
                        if (proDtoObj3D != null && proObj3D != null)
                        {
                            proDtoObj3D.transform.parent = proObj3D.transform;
                        }
                    }
                }

                List<HouseGroupProduct> subGroups = _data.houseGroupProList;
                if (subGroups != null && subGroups.Count > 0)
                {
                    for (int q = 0; q < subGroups.Count; q++)
                    {
                        GameObject proDtoObj = GroupController.Instance.getGroupNodeObjIn2D(subGroups[q].GUID);
                        GameObject proDtoObj3D = GroupController.Instance.getGroupNodeObjIn3D(subGroups[q].GUID);
                        HouseGroupProduct houseGroupProduct = GroupController.Instance.GetHouseGroupProductByGUID(subGroups[q].GUID);
                        if (houseGroupProduct != null)
                        {
                            houseGroupProduct.ParentGUID = _data.houseGroupPro.GUID;
                            // key grows by a prefix on each regroup; example: key _B under parent
                            // G becomes _G_B, and Level rises by one.
                            houseGroupProduct.key = "_" + _data.houseGroupPro.GUID + houseGroupProduct.key;
                            houseGroupProduct.Level++;
                            if (proDtoObj != null)
                            {
                                proDtoObj.transform.parent = proObj.transform;
                                houseGroupProduct.coordinate = proDtoObj.transform.localPosition.x + "_" + proDtoObj.transform.localPosition.y + "_0";
                            }
                        }
                        if (proDtoObj3D != null && proObj3D != null)
                        {
                            proDtoObj3D.transform.parent = proObj3D.transform;
                        }
                    }
                }
            }
        }
        else
        {
            //redo = 拆分
            GroupController.Instance.deleteGroup(group);
            GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(group.GUID);
            if (proObj != null)
            {
                // Children are walked from the last index because reparenting each one shrinks
                // childCount.
                for (int q = proObj.transform.childCount - 1; q >= 0; q--)
                {
                    GameObject groupSubObj2D = proObj.transform.GetChild(q).gameObject;
                    groupSubObj2D.transform.parent = GlobalObject.houseAnchor.transform;
                    // Children are identified by object name: a product DTO first, otherwise a
                    // subgroup.
                    RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(groupSubObj2D.name);
                    if (_proDto != null)
                    {
                        _proDto.coordinate = groupSubObj2D.transform.localPosition.x + "_" + groupSubObj2D.transform.localPosition.y + "_0";

                        if (ShareMethods.GetProduct3DGObj(_proDto.gUID) != null)
                        {
                            GameObject proObj3D = ShareMethods.GetProduct3DGObj(_proDto.gUID);
                            if (proObj3D != null)
                            {
                                proObj3D.transform.parent = GlobalObject.furniturePanel.transform;
                            }
                        }
                    }
                    else
                    {
                        //把子组合移动到3DRoot下面
                        if (GroupController.Instance.GetHouseGroupProductByGUID(groupSubObj2D.name) != null)
                        {
                            HouseGroupProduct hPro = GroupController.Instance.GetHouseGroupProductByGUID(groupSubObj2D.name);
                            if (hPro != null)
                            {
                                hPro.coordinate = groupSubObj2D.transform.localPosition.x + "_" + groupSubObj2D.transform.localPosition.y + "_0";

                                if (GroupController.Instance.getGroupNodeObjIn3D(hPro.GUID) != null)
                                {
                                    GameObject proObj3D = GroupController.Instance.getGroupNodeObjIn3D(hPro.GUID);
                                    if (proObj3D != null)
                                    {
                                        proObj3D.transform.parent = GlobalObject.furniturePanel.transform;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replays groups when the record holds any, otherwise the products, so only one kind is
    /// replayed per record. Products are deserialized with LitJson and passed with no bedding.
    /// </summary>
    public void UndoOrRedoCreateAround(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (_data.groupDtosJson != null && _data.groupDtosJson.Count > 0)
        {
            foreach (string g in _data.groupDtosJson)
            {
                HouseGroupProduct group = LitJson.JsonMapper.ToObject<HouseGroupProduct>(g);
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    UndoAddGroup(group);
                }
                else
                {
                    RedoAddGroup(group);
                }
            }
        }
        else if (_data.proDtoJsonList != null && _data.proDtoJsonList.Count > 0)
        {
            foreach (string p in _data.proDtoJsonList)
            {
                RoomProductDto pro = LitJson.JsonMapper.ToObject<RoomProductDto>(p);
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    UndoAddFurniture(pro, null);
                }
                else if (status == UndoOrRedoStatus.RedoStatus)
                {
                    RedoAddFurniture(pro, null);
                }
            }
        }
    }

    /// <summary>
    /// Removes the group by deleting its first sub product's 2D object, then cancels the loading
    /// boxes and queued loads of every sub product. A group with no sub products does nothing.
    /// </summary>
    void UndoAddGroup(HouseGroupProduct group)
    {

        List<string> pros = GroupController.Instance.GetGroupAllSubProduct(group);

        if (pros.Count <= 0)
        {
            return;
        }

        //通过其中一个家具，找到他的所有成员和构成组合的包围盒
        GameObject obj = ShareMethods.GetProductGObj(pros[0]);
        if (obj != null)
        {
            ChangeProduct.Instance.DeleteFurniture(obj, false, false);
            // ToList iterates a copy of the GUID list.
            foreach (string s in pros.ToList())
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Destroy(s);
                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Destroy(s);
                DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Destroy(s);
            }
        }
    }

    /// <summary>
    /// Revives the group, every group whose key contains its GUID, and all its sub products, shows
    /// the 2D node and rebuilds the 2D group from data in a coroutine. A group with no sub products
    /// does nothing.
    /// </summary>
    void RedoAddGroup(HouseGroupProduct group)
    {
        List<string> pros = GroupController.Instance.GetGroupAllSubProduct(group);

        if (pros.Count <= 0)
        {
            return;
        }
        foreach (HouseGroupProduct g in ShareMethods.currentProgramData.groupProductList)
        {
            if (g != null && group.GUID == g.GUID)
            {
                g.DeleteStatus = 0;
                foreach (HouseGroupProduct gp in ShareMethods.currentProgramData.groupProductList)
                {
                    if (gp != null && gp.key.Contains(group.GUID))
                    {
                        gp.DeleteStatus = 0;
                    }
                }
                break;
            }
        }
        for (int i = 0; i < pros.Count; i++)
        {
            RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(pros[i]);
            if (_proDto != null)
            {
                _proDto.DeleteStatus = 0;
            }
        }

        GameObject proObj = GroupController.Instance.getGroupNodeObjIn2D(group.GUID);
        if (proObj != null)
        {
            proObj.SetActive(true);
        }

        StartCoroutine(GroupController.Instance.create2DGroupByData(group, true, false));
    }

    /// <summary>
    /// Swaps each recorded product's position and angle with the live one. Example: recorded 100_50
    /// at 90 degrees puts the 2D object at (100,50) turned 90 on z and the 3D object at
    /// exceptNum-scaled x and z turned 90 on y; the record then holds the old live values.
    /// </summary>
    public void UndoOrRedoModifyAroundAngle(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        for (int i = 0; i < _data.onCurrentProducts.Count; i++)
        {
            RoomProductDto widgetDto = ShareMethods.GetProductDataByGUID(_data.onCurrentProducts[i].gUID);
            if (widgetDto == null)
            {
                continue;
            }
            GameObject widgetProduct = ShareMethods.GetProductGObj(widgetDto.gUID);
            GameObject widget3DProduct = ShareMethods.GetProduct3DGObj(widgetDto.gUID);
            string[] postion = _data.onCurrentProducts[i].coordinate.Split(new char[] { '_' });
            widgetProduct.transform.localPosition = new Vector3(float.Parse(postion[0]), float.Parse(postion[1]), widgetProduct.transform.localPosition.z);
            widgetProduct.transform.localEulerAngles = new Vector3(0, 0, (float)_data.onCurrentProducts[i].angle);
            if (widget3DProduct != null)
            {
                widget3DProduct.transform.localPosition = new Vector3(float.Parse(postion[0]) / ShareMethods.exceptNum, 0, float.Parse(postion[1]) / ShareMethods.exceptNum);
                widget3DProduct.transform.localEulerAngles = new Vector3(0, (float)_data.onCurrentProducts[i].angle, 0);
            }
            _data.onCurrentProducts[i].coordinate = widgetDto.coordinate;
            _data.onCurrentProducts[i].angle = widgetDto.angle;
            // The live DTO stores the applied position as x_y_0 and the angle as read back from
            // the transform.
            widgetDto.coordinate = widgetProduct.transform.localPosition.x + "_" + widgetProduct.transform.localPosition.y + "_0";
            widgetDto.angle = widgetProduct.transform.localEulerAngles.z;
        }
    }
    /// <summary>
    /// Applies the recorded realSize and margin through Modification2DProductScale and stores the
    /// live size and margin in the record. A size that does not split into exactly three parts
    /// leaves length, width and height at 1. Example: 1200_600_750 gives length 1200, width 600 and
    /// height 750.
    /// </summary>
    public void UndoOrRedoChangeProductSize(UndoOrRedoStatus status, My2DUndoAndRedoData _data)
    {
        if (_data.productDto == null)
            return;

        GameObject proObj = ShareMethods.GetProductGObj(_data.productDto.gUID);
        string curSize = _data.productDto.realSize;
        double curMarginFloaor = _data.productDto.marginFloor;

        string[] curSizeArr = curSize.Split(new char[] { '_' });
        RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(_data.productDto.gUID);

        _data.productDto.realSize = roomProductDto.realSize; //保存上次的尺寸
        // The margin goes into the record through setProMarginFloor rather than a direct field
        // write.
        _data.productDto.setProMarginFloor(roomProductDto.marginFloor);

        Params _params = new Params();
        _params.margin = curMarginFloaor;
        _params.length = 1;
        _params.width = 1;
        _params.height = 1;

        //这里传的参数是反值
        if (curSizeArr.Length == 3)
        {
            _params.length = double.Parse(curSizeArr[0]);
            _params.width = double.Parse(curSizeArr[1]);
            _params.height = double.Parse(curSizeArr[2]);
        }

        ChangeProduct.Instance.Modification2DProductScale(_params, proObj, false);
    }
    #endregion
}
