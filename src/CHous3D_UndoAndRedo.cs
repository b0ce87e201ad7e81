/*
 * Keeps a bounded undo/redo history for edits made in the 3D house view and replays it. Each
 * InsertOperation overload accepts only certain ThreeDUndoOrRedoType values and serializes the
 * affected DTOs to JSON in a calvovik3DUndoAndRedoData record. It then cuts off any redo tail past
 * the cursor, appends the record through insertList and reports button state through
 * setUndoRedoStatus. UndoOrRedoOperation moves the shared cursor curUndoAndRedoNum and passes the
 * record to UndoOrRedo, which picks a handler by record type. Most handlers swap: they write the
 * live object's JSON back into the record before copying the stored values onto it, so one record
 * serves both directions.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GaiaDrawingEnginee;
using System.Timers;
using System;
using Newtonsoft.Json;
using System.Collections;
using LitJson;

/// <summary>
/// Scene singleton reached through Instance. The record list and the cursor together form the
/// history: records before the cursor can be undone, and records at or after the cursor can be
/// redone.
/// </summary>
public class CHous3D_UndoAndRedo : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static CHous3D_UndoAndRedo Instance = null;
    //撤销与恢复状态
    private int curUndoAndRedoNum = 0;//当前的撤销与恢复状态

    /// <summary>
    /// Cap on the history length. insertList drops the oldest record as soon as the count passes
    /// this value, so at most 20 records are kept at any time.
    /// </summary>
    private int maxUndoAndRedoNum = 20;
    //撤销与恢复列表
    public List<calvovik3DUndoAndRedoData> threeDUndoRedoList = new List<calvovik3DUndoAndRedoData>();//存放zxb3DUndoAndRedoData 的List
    /// <summary>
    /// Backing field for isRecordHave3D. It is static, so every instance shares it, and
    /// fnDestroyListAll does not reset it.
    /// </summary>
    private static bool chouse3D_isRecordHave3D = false;//是否有方案
    /// <summary>
    /// Each assignment of true notifies the host through fnSolutionIsChangedToHost, even when the
    /// value was already true. Assigning false only stores the value and sends nothing.
    /// </summary>
    public static bool isRecordHave3D
    {
        get
        {
            return chouse3D_isRecordHave3D;
        }
        set
        {
            chouse3D_isRecordHave3D = value;
            if (chouse3D_isRecordHave3D)
            {
                CSencesController.Instance.fnSolutionIsChangedToHost();
            }
        }
    }
    int nIndex = 0;

    /// <summary>
    /// Door/window helper taken from the object named Initial in Start. undoOrRedoAddDoorWinHole
    /// calls it to remove a door or window before that item is rebuilt.
    /// </summary>
    private ChangeDoorWin cChangeDoorWin = null;

    private void Start()
    {
        Instance = this;
        // Needs an active scene object named Initial that carries a ChangeDoorWin component when
        // Start runs.
        cChangeDoorWin = GameObject.Find("Initial").GetComponent<ChangeDoorWin>();
    }

    /// <summary>
    /// Empties the history and rewinds the cursor to 0. It does not call setUndoRedoStatus, so the
    /// host's button state is refreshed only by the next insert or undo/redo.
    /// </summary>
    public void fnDestroyListAll()
    {
        threeDUndoRedoList.Clear();
        curUndoAndRedoNum = 0;
    }

    /// <summary>
    /// Records wall-surface edits: wall textures, TiJiaoXian, DingXian, YaoXian, ShiGaoXian
    /// textures and their pillar variants. Any other type returns before the history is touched.
    /// </summary>
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomWallDto wallDto, RoomProductDto proDto, List<string> wallDtoList, string editJsonStr = null, List<string> yaoXianDtoList = null)
    {
        // Set before the type check, so the host is told the solution changed even when the type
        // is rejected and nothing is recorded. Every overload below follows the same order.
        isRecordHave3D = true;
        string wallDtoJsonStr = null;
        string proDtoJsonStr = null;
        // Fifteen types are accepted here. The handlers UndoOrRedo picks for them read
        // wallDtoJsonStr, wallDtoJsonList, proDtoJsonStr or yaoXianDtoList from the record.
        if (enSort == ThreeDUndoOrRedoType.AddWallTexture ||
            enSort == ThreeDUndoOrRedoType.AddTiJiaoXian ||
            enSort == ThreeDUndoOrRedoType.AddDingXian ||
            enSort == ThreeDUndoOrRedoType.AddYaoXian ||
            enSort == ThreeDUndoOrRedoType.AddYaoXianTexture ||
            enSort == ThreeDUndoOrRedoType.AddShiGaoXianTexture ||
            enSort == ThreeDUndoOrRedoType.ChangeWallTexture ||
            enSort == ThreeDUndoOrRedoType.ChangeTiJiaoXian ||
            enSort == ThreeDUndoOrRedoType.ChangeDingXian ||
            enSort == ThreeDUndoOrRedoType.ChangeYaoXian ||
            enSort == ThreeDUndoOrRedoType.ChangeYaoXianWallTexture ||
            enSort == ThreeDUndoOrRedoType.OnPillar_AddWallTexture ||
            enSort == ThreeDUndoOrRedoType.OnPillar_AddTiJiaoXian ||
            enSort == ThreeDUndoOrRedoType.OnPillar_AddDingXian ||
            enSort == ThreeDUndoOrRedoType.OnPillar_AddYaoXian)
        {
            if (wallDto != null)
            {
                // Serialized immediately, so the JSON string keeps this moment's state even if the
                // live DTO is edited later.
                wallDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(wallDto);
            }
            if (proDto != null)
            {
                proDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(proDto);
            }
        }
        else
        {
            return;
        }

        // A new edit made after some undos discards the records that could still be redone.
        // Example: with 5 records and the cursor at 3, indexes 3 and 4 are removed and 3 records
        // remain.
        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        // The record carries only strings and string lists, so each handler must deserialize it
        // and look up the live object by GUID.
        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.wallDtoJsonStr = wallDtoJsonStr;
        _data.proDtoJsonStr = proDtoJsonStr;
        _data.editJsonStr = editJsonStr;
        if (yaoXianDtoList != null)
        {
            // The YaoXian JSON list is copied into a new list, so later changes to the caller's
            // list do not reach the record.
            _data.yaoXianDtoList = new List<string>(yaoXianDtoList);
        }
        _data.wallDtoJsonList = null;
        if (wallDtoList != null)
        {
            // Unlike yaoXianDtoList, the wall JSON list is kept as the same instance the caller
            // passed. The wall handlers later call Clear on this instance before they put a new
            // list in its place.
            _data.wallDtoJsonList = wallDtoList;
        }
        // insertList appends the record and moves the cursor to the end. setUndoRedoStatus then
        // pushes the new button state to the host.
        insertList(_data);
        setUndoRedoStatus();
    }
    /// <summary>
    /// Records door, window and hole edits: add, change and drag-move. The handlers use the first
    /// non-null of door, window and hole, checked in that order.
    /// </summary>
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomWallDto wallDto, RoomWallDoorDto doorDto, RoomWallWindowDto winDto, RoomWallHoleDto holeDto, string editJsonStr)
    {
        isRecordHave3D = true;
        string wallDtoJsonStr = null;
        string doorDtoJsonStr = null;
        string winDtoJsonStr = null;
        string holeDtoJsonStr = null;
        // The three branches below serialize the same four DTOs in the same way. The type only
        // decides which handler reads the record later.
        if (enSort == ThreeDUndoOrRedoType.AddDoorWinHole)
        {
            if (wallDto != null)
            {
                wallDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(wallDto);
            }
            if (doorDto != null)
            {
                doorDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(doorDto);
            }
            if (winDto != null)
            {
                winDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(winDto);
            }
            if (holeDto != null)
            {
                holeDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(holeDto);
            }
        }
        else if (enSort == ThreeDUndoOrRedoType.ChangeDoorWinHole)
        {
            if (wallDto != null)
            {
                wallDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(wallDto);
            }
            if (doorDto != null)
            {
                doorDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(doorDto);
            }
            if (winDto != null)
            {
                winDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(winDto);
            }
            if (holeDto != null)
            {
                holeDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(holeDto);
            }
        }
        else if (enSort == ThreeDUndoOrRedoType.DragMoveDoorWinHole)
        {
            if (wallDto != null)
            {
                wallDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(wallDto);
            }
            if (doorDto != null)
            {
                doorDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(doorDto);
            }
            if (winDto != null)
            {
                winDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(winDto);
            }
            if (holeDto != null)
            {
                holeDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(holeDto);
            }
        }
        else
        {
            return;
        }

        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.wallDtoJsonStr = wallDtoJsonStr;
        _data.doorDtoJsonStr = doorDtoJsonStr;
        _data.winDtoJsonStr = winDtoJsonStr;
        _data.holeDtoJsonStr = holeDtoJsonStr;
        // editJsonStr is stored as given. For a drag-move the handler reads it as a JSON Vector3
        // target position. For a change it is passed to Modification3DHouseWinDoor on redo.
        _data.editJsonStr = editJsonStr;
        insertList(_data);
        setUndoRedoStatus();
    }

    /// <summary>
    /// Records furniture edits. For AddGuiZaoNi, the guiZaoNiPros list is serialized item by item
    /// into proDtoJsonList. That list is always non-null and is empty when no input list is given.
    /// </summary>
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomDto roomDto = null, RoomWallDto wallDto = null, RoomProductDto proDto = null, string editJsonStr = null, List<RoomProductDto> guiZaoNiPros = null)
    {
        isRecordHave3D = true;
        string roomDtoJson = null;
        string wallDtoJsonStr = null;
        string proDtoJsonStr = null;
        List<string> proDtoJsonList = new List<string>();
        // Five types are accepted. ChangeFurniture and DragMoveFurniture read proDtoJsonStr, and
        // AddGuiZaoNi reads proDtoJsonList. AddDingQiOrKouBan reads roomDtoJson when it is set and
        // otherwise falls back to proDtoJsonStr.
        if (enSort == ThreeDUndoOrRedoType.AddFurniture || enSort == ThreeDUndoOrRedoType.AddGuiZaoNi || enSort == ThreeDUndoOrRedoType.AddDingQiOrKouBan
            || enSort == ThreeDUndoOrRedoType.ChangeFurniture || enSort == ThreeDUndoOrRedoType.DragMoveFurniture)
        {
            if (roomDto != null)
            {
                roomDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(roomDto);
            }
            if (wallDto != null)
            {
                wallDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(wallDto);
            }
            if (proDto != null)
            {
                proDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(proDto);
            }
            if (guiZaoNiPros != null)
            {
                // Null items are not skipped here, unlike in the group overload. Newtonsoft writes
                // a null item as the JSON text null, which undoOrRedoAddGuiZaoNi later reads back
                // as null and skips.
                foreach (var item in guiZaoNiPros)
                {
                    string proJson = Newtonsoft.Json.JsonConvert.SerializeObject(item);
                    proDtoJsonList.Add(proJson);
                }
            }
        }
        else
        {
            return;
        }


        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.roomDtoJson = roomDtoJson;
        _data.wallDtoJsonStr = wallDtoJsonStr;
        _data.proDtoJsonStr = proDtoJsonStr;
        _data.editJsonStr = editJsonStr;
        // Always assigned as a list, possibly empty, never null.
        _data.proDtoJsonList = proDtoJsonList;
        insertList(_data);
        setUndoRedoStatus();
    }
    /// <summary>
    /// Records an AddSuDa edit. UndoOrRedoAddSuDa exchanges the editJsonStr stored here with the
    /// serialized currentProgramData on each call.
    /// </summary>
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomDto roomDto, string editJsonStr)
    {
        isRecordHave3D = true;
        string roomDtoJson = null;
        if (enSort == ThreeDUndoOrRedoType.AddSuDa)
        {
            if (roomDto != null)
            {
                roomDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(roomDto);
            }
        }
        else
        {
            return;
        }


        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.roomDtoJson = roomDtoJson;
        _data.editJsonStr = editJsonStr;
        insertList(_data);
        setUndoRedoStatus();
    }

    //记录户型组合
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomDto roomDto, List<HouseGroupProduct> groupDtos, string editJsonStr = null, List<RoomProductDto> roomProductDtos = null, HouseProAround aroundData = null)
    {
        isRecordHave3D = true;
        string roomDtoJson = null;
        List<string> groupDtosJson = new List<string>();
        List<string> proDtoJsonList = new List<string>();
        // Records group and surround-chair edits. groupDtosJson and proDtoJsonList are always
        // created as lists, possibly empty, and null entries in either input list are skipped.
        if (enSort == ThreeDUndoOrRedoType.AddGroup || enSort == ThreeDUndoOrRedoType.AddAroundChair 
            || enSort == ThreeDUndoOrRedoType.ChangeAroundChair || enSort == ThreeDUndoOrRedoType.ChangeGroup)
        {
            if (roomDto != null)
            {
                roomDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(roomDto);
            }
            if (groupDtos != null && groupDtos.Count > 0)
            {
                foreach (var item in groupDtos)
                {
                    if (item != null)
                    {
                        string json = Newtonsoft.Json.JsonConvert.SerializeObject(item);
                        groupDtosJson.Add(json);
                    }
                }
            }
            if (roomProductDtos != null && roomProductDtos.Count > 0)
            {
                foreach (var item in roomProductDtos)
                {
                    if (item != null)
                    {
                        string proJson = Newtonsoft.Json.JsonConvert.SerializeObject(item);
                        proDtoJsonList.Add(proJson);
                    }
                }
            }
        }
        else
        {
            return;
        }


        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.roomDtoJson = roomDtoJson;
        _data.groupDtosJson = groupDtosJson;
        _data.editJsonStr = editJsonStr;
        _data.proDtoJsonList = proDtoJsonList;
        // A HouseProAround snapshot is stored only when one is given. undoOrRedoChangeAroundChair
        // reads it for ChangeAroundChair records.
        if (aroundData != null)
        {
            _data.houseProAroundJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(aroundData);
        }
        insertList(_data);
        setUndoRedoStatus();
    }
    //自定义图片
    public void InsertOperation(ThreeDUndoOrRedoType enSort, HouseUsedCustomImage customImage, RoomDto roomDto = null, RoomWallDto wallDto = null, BoDaXianDto boDaXianDto = null, YaoXianDto yaoXianDto = null, string editJsonStr = null)
    {
        isRecordHave3D = true;
        string roomDtoJson = null;
        string wallDtoJsonStr = null;
        string customImageDtoJson = null;
        string boDaXianDtoJson = null;
        string yaoXianDtoJson = null;
        // Records custom image edits together with the surface under the image: room, wall,
        // BoDaXian or YaoXian. undoOrRedoChangeCustomerImage may have to restore that surface's
        // texture as well.
        if (enSort == ThreeDUndoOrRedoType.AddCustomerImage || enSort == ThreeDUndoOrRedoType.ChangeCustomerImage)
        {
            if (roomDto != null)
            {
                roomDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(roomDto);
            }
            if (wallDto != null)
            {
                wallDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(wallDto);
            }
            if (customImage != null)
            {
                customImageDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(customImage);
            }
            if (boDaXianDto != null)
            {
                boDaXianDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(boDaXianDto);
            }
            if (yaoXianDto != null)
            {
                yaoXianDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(yaoXianDto);
            }
        }
        else
        {
            return;
        }

        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        // Besides the edited image, this snapshots every other custom image in the program data.
        // undoOrRedoChangeCustomerImage later restores only their State from this list.
        List<string> customImageDtoListJson = new List<string>();

        foreach (var item in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (item == null)
            {
                continue;
            }
            // The edited image is excluded by gUID, because it is stored separately in
            // customImageDtoJson.
            if (customImage != null && customImage.gUID == item.gUID)
            {
                continue;
            }
            customImageDtoListJson.Add(Newtonsoft.Json.JsonConvert.SerializeObject(item));
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.roomDtoJson = roomDtoJson;
        _data.wallDtoJsonStr = wallDtoJsonStr;
        _data.customImageDtoJson = customImageDtoJson;
        _data.boDaXianDtoJson = boDaXianDtoJson;
        _data.yaoXianDtoJson = yaoXianDtoJson;
        _data.customImageDtoListJson = customImageDtoListJson;
        insertList(_data);
        setUndoRedoStatus();
    }
    //撤销与恢复
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomDto roomDto, BoDaXianDto boDaXianDto, string ceilPartitionDto = null, Products product = null, string editJsonStr = null)
    {
        isRecordHave3D = true;
        string roomDtoJson = null;
        string boDaXianDtoJson = null;
        string ceilPartitionDtoJson = null;
        string proDtoJsonStr = null;
        // Records floor textures, BoDaXian and ceiling-partition (DiaoDing) edits.
        // ceilPartitionDto is already JSON and is stored unchanged. It holds a partition list for
        // AddDiaoDingArea and a single partition for ChangeDiaoDingArea, matching what those two
        // handlers deserialize.
        if (enSort == ThreeDUndoOrRedoType.AddFloorTexture || enSort == ThreeDUndoOrRedoType.AddBoDaXian
                                                           || enSort == ThreeDUndoOrRedoType.AddBoDaXianFloorTexture
                                                           || enSort == ThreeDUndoOrRedoType.AddDiaoDingArea
                                                           || enSort == ThreeDUndoOrRedoType.ChangeDiaoDingArea
                                                           || enSort == ThreeDUndoOrRedoType.ChangeFloorTexture
                                                           || enSort == ThreeDUndoOrRedoType.ChangeBoDaXian)
        {
            if (roomDto != null)
            {
                roomDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(roomDto);
            }
            if (boDaXianDto != null)
            {
                boDaXianDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(boDaXianDto);
            }
            ceilPartitionDtoJson = ceilPartitionDto;
            if (product != null)
            {
                // The Products object is serialized into proDtoJsonStr, the same field that
                // furniture records use.
                proDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(product);
            }
        }
        else
        {
            return;
        }

        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.roomDtoJson = roomDtoJson;
        _data.boDaXianDtoJson = boDaXianDtoJson;
        _data.ceilPartitionDtoJson = ceilPartitionDtoJson;
        _data.editJsonStr = editJsonStr;
        _data.proDtoJsonStr = proDtoJsonStr;
        insertList(_data);
        setUndoRedoStatus();
    }


    /// <summary>
    /// Records material changes on a mini model, which may be a room product, door, window or hole.
    /// The handler uses the first of these that is present, in that order.
    /// </summary>
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomProductDto roomProDto, RoomWallDoorDto roomWallDoorDto, RoomWallWindowDto roomWallWindowDto, RoomWallHoleDto roomWallHoleDto)
    {
        isRecordHave3D = true;
        string proDtoJsonStr = null;
        string doorDtoJsonStr = null;
        string winDtoJsonStr = null;
        string holeDtoJsonStr = null;
        if (enSort == ThreeDUndoOrRedoType.ChangeMiniModelTexture || enSort == ThreeDUndoOrRedoType.ChangeGuiZaoNiModelTexture)
        {
            if (roomProDto != null)
            {
                proDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(roomProDto);
            }
            if (roomWallDoorDto != null)
            {
                doorDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(roomWallDoorDto);
            }
            if (roomWallWindowDto != null)
            {
                winDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(roomWallWindowDto);
            }
            if (roomWallHoleDto != null)
            {
                holeDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(roomWallHoleDto);
            }
        }
        else
        {
            return;
        }

        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.proDtoJsonStr = proDtoJsonStr;
        _data.doorDtoJsonStr = doorDtoJsonStr;
        _data.winDtoJsonStr = winDtoJsonStr;
        _data.holeDtoJsonStr = holeDtoJsonStr;
        insertList(_data);
        setUndoRedoStatus();
    }

    /// <summary>
    /// Records the replacement of a default door, window or hole, or of a default LiangZhu. It
    /// stores the same four DTOs as the overload above but no edit string.
    /// </summary>
    public void InsertOperation(ThreeDUndoOrRedoType enSort, RoomWallDoorDto doorDto, RoomWallWindowDto winDto, RoomWallHoleDto holeDto, RoomProductDto roomProDto)
    {
        isRecordHave3D = true;
        string doorDtoJsonStr = null;
        string winDtoJsonStr = null;
        string holeDtoJsonStr = null;
        string proDtoJsonStr = null;
        if (enSort == ThreeDUndoOrRedoType.ReplaceDefDoorWinHole || enSort == ThreeDUndoOrRedoType.ReplaceDefLiangZhu)
        {
            if (doorDto != null)
            {
                doorDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(doorDto);
            }
            if (winDto != null)
            {
                winDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(winDto);
            }
            if (holeDto != null)
            {
                holeDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(holeDto);
            }
            if (roomProDto != null)
            {
                proDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(roomProDto);
            }
        }
        else
        {
            return;
        }

        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }

        calvovik3DUndoAndRedoData _data = new calvovik3DUndoAndRedoData();
        _data.type = enSort;
        _data.doorDtoJsonStr = doorDtoJsonStr;
        _data.winDtoJsonStr = winDtoJsonStr;
        _data.holeDtoJsonStr = holeDtoJsonStr;
        _data.proDtoJsonStr = proDtoJsonStr;
        insertList(_data);
        setUndoRedoStatus();
    }

    /// <summary>
    /// Appends a record, keeps at most maxUndoAndRedoNum entries and places the cursor after the
    /// newest record. Example: with 20 records and the cursor at 20, a new record makes 21, the
    /// oldest at index 0 is dropped, and the cursor stays at 20.
    /// </summary>
    private void insertList(calvovik3DUndoAndRedoData undoRedoData)
    {
        // Repeats the cut that every caller has already made. With the list already trimmed, this
        // removes nothing.
        if (threeDUndoRedoList.Count > curUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveRange(curUndoAndRedoNum, threeDUndoRedoList.Count - curUndoAndRedoNum);
        }
        threeDUndoRedoList.Add(undoRedoData);
        //List长度超出maxUndoAndRedoNum，最起始的操作直接移除掉
        if (threeDUndoRedoList.Count > maxUndoAndRedoNum)
        {
            threeDUndoRedoList.RemoveAt(0);
        }
        // After an insert the cursor always equals Count, so canRedo becomes false.
        curUndoAndRedoNum = threeDUndoRedoList.Count;
        Debug.Log("insertList threeDUndoRedoList = " + threeDUndoRedoList.Count);
    }


    /// <summary>
    /// This overload takes the 2D UndoOrRedoType and records nothing in this history. It only
    /// writes the current house layout data through ShareMethods and flags the solution as changed.
    /// </summary>
    public void InsertOperation(UndoOrRedoType enSort, RoomWallDto wallDto, RoomDto roomDto, RoomProductDto productDto, RoomWallDoorDto doorDto, RoomWallWindowDto winDto = null, RoomWallHoleDto holeDto = null, List<RoomProductDto> delProducts = null, RoomProductDto beddingDto = null)
    {
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        isRecordHave3D = true;
    }


    /// <summary>
    /// Undo applies the record just before the cursor and then steps back. Redo applies the record
    /// at the cursor and then steps forward. Example: with 4 records and the cursor at 4, undo
    /// applies index 3 and leaves the cursor at 3, and a following redo applies index 3 again and
    /// returns the cursor to 4. At either end the call only refreshes the buttons.
    /// </summary>
    public void UndoOrRedoOperation(UndoOrRedoStatus status)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            if (curUndoAndRedoNum > 0)
            {
                var _data = threeDUndoRedoList[curUndoAndRedoNum - 1];
                // The handler runs before the cursor moves. Swapping handlers rewrite this same
                // record, so the following redo reads the state this undo replaced.
                UndoOrRedo(_data, status);
                curUndoAndRedoNum--;
            }
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            if (curUndoAndRedoNum < threeDUndoRedoList.Count)
            {
                var _data = threeDUndoRedoList[curUndoAndRedoNum];
                UndoOrRedo(_data, status);
                curUndoAndRedoNum++;
            }
        }
        setUndoRedoStatus();
    }
    //设置显示按钮
    public void setUndoRedoStatus()
    {
        // canUndo and canRedo are derived from the cursor alone. Undo needs at least one record
        // before the cursor, and redo needs one at or after it. Example: with 3 records, cursor 1
        // gives both true, and cursor 3 gives canUndo true and canRedo false.
        UndoRedoDisplayStatusData status = new UndoRedoDisplayStatusData();
        if (curUndoAndRedoNum > 0)
        {
            status.canUndo = true;
        }
        else
        {
            status.canUndo = false;
        }
        if (curUndoAndRedoNum < threeDUndoRedoList.Count)
        {
            status.canRedo = true;
        }
        else
        {
            status.canRedo = false;
        }
        // The button state is serialized with LitJson and sent to the host as a JSON string.
        string str = LitJson.JsonMapper.ToJson(status);
        CSencesController.Instance.fn3DUndoOrRedoDisplayStatus(str);
    }



    //撤销与恢复 单步操作
    private void UndoOrRedo(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        // Dispatches on the record type, and several types share a handler. For example,
        // ChangeWallTexture reuses undoOrRedoAddWallTexture and AddYaoXianTexture reuses
        // undoOrRedoAddYaoXian. A type without a branch is ignored, but UndoOrRedoOperation still
        // moves the cursor past it.
        if (_data.type == ThreeDUndoOrRedoType.AddDoorWinHole)
        {
            undoOrRedoAddDoorWinHole(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddFurniture)
        {
            UndoOrRedoAddFurniture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddSuDa)
        {
            UndoOrRedoAddSuDa(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddGroup)
        {
            UndoOrRedoAddGroup(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddFloorTexture)
        {
            // The floor texture handlers run as coroutines. They can finish after
            // UndoOrRedoOperation has already moved the cursor and refreshed the buttons.
            StartCoroutine(UndoOrRedoAddFloorTexture(_data, status));
        }

        else if (_data.type == ThreeDUndoOrRedoType.AddBoDaXian)
        {
            UndoOrRedoAddBoDaXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddDiaoDingArea)
        {
            UndoOrRedoAddDiaoDingArea(_data, status);
        }

        else if (_data.type == ThreeDUndoOrRedoType.AddBoDaXianFloorTexture)
        {
            UndoOrRedoAddBoDaXianFloorTexture(_data, status);
        }

        else if (_data.type == ThreeDUndoOrRedoType.AddDingQiOrKouBan)
        {
            UndoOrRedoAddDingQiOrKouBan(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeDoorWinHole)
        {
            UndoOrRedoChangeDoorWinHole(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.DragMoveDoorWinHole)
        {
            UndoOrRedoDragMoveDoorWinHole(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeFurniture)
        {
            UndoOrRedoChangeFurniture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeMiniModelTexture)
        {
            UndoRedoChangeMiniModelTexture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeFloorTexture)
        {
            StartCoroutine(UndoRedoChangeFloorTexture(_data, status));
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeBoDaXian)
        {
            UndoRedoChangeBoDaXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeDiaoDingArea)
        {
            UndoRedoChangeDiaoDingArea(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.DragMoveFurniture)
        {
            undoOrRedoDragMoveFurniture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddWallTexture)
        {
            undoOrRedoAddWallTexture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddTiJiaoXian || _data.type == ThreeDUndoOrRedoType.AddDingXian)
        {
            // TiJiaoXian and DingXian share one handler, which branches on _data.type to choose
            // the wall fields to copy.
            undoOrRedoAddTiJiaoXianAndDingXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddYaoXian || _data.type == ThreeDUndoOrRedoType.AddYaoXianTexture)
        {
            undoOrRedoAddYaoXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddShiGaoXianTexture)
        {
            undoOrRedoAddShiGaoXianTexture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.OnPillar_AddWallTexture)
        {
            undoOrRedoOnPillar_AddWallTexture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.OnPillar_AddTiJiaoXian || _data.type == ThreeDUndoOrRedoType.OnPillar_AddDingXian)
        {
            undoOrRedoOnPillar_AddTiJiaoXianOrDingXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.OnPillar_AddYaoXian)
        {
            undoOrRedoOnPillar_AddYaoXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddAroundChair)
        {
            undoOrRedoAddAroundChair(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeGroup)
        {
            undoOrRedoChangeGroup(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeAroundChair)
        {
            undoOrRedoChangeAroundChair(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeWallTexture)
        {
            undoOrRedoAddWallTexture(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeTiJiaoXian || _data.type == ThreeDUndoOrRedoType.ChangeDingXian)
        {
            // Change records for wall lines go to a handler that applies the stored values across
            // the clicked room rather than to one wall.
            undoOrRedoChangeTiJiaoXianOrDingXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeYaoXian || _data.type == ThreeDUndoOrRedoType.ChangeYaoXianWallTexture)
        {
            undoOrRedoChangeYaoXian(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddCustomerImage)
        {
            undoOrRedoAddCustomerImage(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.ChangeCustomerImage)
        {
            undoOrRedoChangeCustomerImage(_data, status);
        }
        else if (_data.type == ThreeDUndoOrRedoType.AddGuiZaoNi)
        {
            undoOrRedoAddGuiZaoNi(_data, status);
        }
    }


    /// <summary>
    /// Restores a door, window or hole, whichever is found first in that order, and rebuilds its 3D
    /// object. The live DTO is serialized into the record before the stored fields are copied onto
    /// it, so the next call in the other direction returns to today's state.
    /// </summary>
    private void undoOrRedoAddDoorWinHole(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        // destroy means the live item is a Gaia default and the stored one is not, so the default
        // 3D object is removed. recreate means the item is deleted and built again. recover means
        // the stored item is a Gaia default while the live one is not.
        bool recreate = false;
        bool destroy = false;
        bool recover = false;
        string guid = string.Empty;
        RoomWallDoorDto door = null;
        RoomWallWindowDto window = null;
        RoomWallHoleDto hole = null;
        if (_data.doorDtoJsonStr != null)
        {
            RoomWallDoorDto _door = JsonConvert.DeserializeObject<RoomWallDoorDto>(_data.doorDtoJsonStr);
            // The live door is looked up by the stored GUID. The stored copy only supplies that
            // GUID and the fields copied below.
            door = ShareMethods.GetDoorDataByGUID(_door.gUID);

            if (door.isGaiaDefault && !_door.isGaiaDefault)
            {
                destroy = true;
            }
            else if (!door.isGaiaDefault && _door.isGaiaDefault)
            {
                recreate = true;
                recover = true;
            }

            // The snapshot is taken after the flag checks but before any field is copied, so it
            // holds the state being replaced.
            _data.doorDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(door);
            door.isGaiaDefault = _door.isGaiaDefault;
            door.DeleteStatus = _door.DeleteStatus;
            door.originalSize = _door.originalSize;
            door.name = _door.name;
            door.doorProductID = _door.doorProductID;
            door.isMiniVersion = _door.isMiniVersion;
            door.RenderCanPassLight = _door.RenderCanPassLight;
            door.FlipStatus = _door.FlipStatus;
            guid = door.gUID;
            // On undo, DeleteStatus is forced to 1 unless the item is returning to a Gaia default,
            // and the block below then marks it for recreation. Example: undoing an edit on a
            // non-default door, with isGaiaDefault false in both copies, sets 1 here. The block
            // below then sets 0 and recreate true, so the door is deleted and rebuilt from its
            // product.
            if (!recover && status == UndoOrRedoStatus.UndoStatus)
            {
                door.DeleteStatus = 1;
            }

            // Any status of 1 at this point, stored or forced above, is turned back into 0 with
            // recreate set. The item therefore ends up live and rebuilt, not left deleted.
            if (door.DeleteStatus == 1)
            {
                door.DeleteStatus = 0;
                recreate = true;
            }

        }
        else if (_data.winDtoJsonStr != null)
        {
            RoomWallWindowDto _window = JsonConvert.DeserializeObject<RoomWallWindowDto>(_data.winDtoJsonStr);
            window = ShareMethods.GetWindowDataByGUID(_window.gUID);
            // For windows the snapshot is taken before the flag checks. Both steps only read the
            // live and stored copies, so the result matches the door branch.
            _data.winDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(window);

            if (window.isGaiaDefault && !_window.isGaiaDefault)
            {
                destroy = true;
            }
            else if (!window.isGaiaDefault && _window.isGaiaDefault)
            {
                recreate = true;
                recover = true;
            }

            window.isGaiaDefault = _window.isGaiaDefault;
            window.DeleteStatus = _window.DeleteStatus;
            window.originalSize = _window.originalSize;
            window.name = _window.name;
            window.doorProductID = _window.doorProductID;
            window.isMiniVersion = _window.isMiniVersion;
            window.RenderCanPassLight = _window.RenderCanPassLight;
            window.FlipStatus = _window.FlipStatus;
            guid = window.gUID;
            if (!recover && status == UndoOrRedoStatus.UndoStatus)
            {
                window.DeleteStatus = 1;
            }
            if (window.DeleteStatus == 1)
            {
                window.DeleteStatus = 0;
                recreate = true;
            }

        }
        else if (_data.holeDtoJsonStr != null)
        {
            RoomWallHoleDto _hole = JsonConvert.DeserializeObject<RoomWallHoleDto>(_data.holeDtoJsonStr);
            hole = ShareMethods.GetHoleDataByGUID(_hole.gUID);
            _data.holeDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(hole);

            if (hole.isGaiaDefault && !_hole.isGaiaDefault)
            {
                destroy = true;
            }
            else if (!hole.isGaiaDefault && _hole.isGaiaDefault)
            {
                recreate = true;
                recover = true;
            }

            hole.isGaiaDefault = _hole.isGaiaDefault;
            hole.DeleteStatus = _hole.DeleteStatus;
            hole.originalSize = _hole.originalSize;
            hole.name = _hole.name;
            hole.doorProductID = _hole.doorProductID;
            hole.isMiniVersion = _hole.isMiniVersion;
            hole.RenderCanPassLight = _hole.RenderCanPassLight;
            hole.FlipStatus = _hole.FlipStatus;
            guid = hole.gUID;
            if (!recover && status == UndoOrRedoStatus.UndoStatus)
            {
                hole.DeleteStatus = 1;
            }
            if (hole.DeleteStatus == 1)
            {
                hole.DeleteStatus = 0;
                recreate = true;
            }
        }

        // Removes the 3D object named by the GUID plus _3D through the accurate-draw creator.
        if (destroy)
        {
            AccurateDrawCreateGObj.current.deleteGobj(guid + "_3D");
        }
        // Removes the existing door or window through ChangeDoorWin, then drops any queued
        // waitingLoadDic entry for the GUID before the rebuild below.
        if (recreate)
        {
            cChangeDoorWin.delete_DoorAndWindow(guid, false);
            if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(guid))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Remove(guid);
            }
        }
        // When the item returns to a Gaia default, every non-null DTO is set live again.
        if (recover)
        {
            if (door != null)
            {
                door.DeleteStatus = 0;
            }
            if (window != null)
            {
                window.DeleteStatus = 0;
            }
            if (hole != null)
            {
                hole.DeleteStatus = 0;
            }
        }


        // Only one of door, window and hole is non-null, and each branch rebuilds only when
        // DeleteStatus is 0. A hidden _3D object is reactivated, a Gaia default gets its
        // double-face attachment if none exists yet, and any other item gets a loading box for its
        // product.
        if (door != null && door.DeleteStatus == 0)
        {
            // The _3D object is looked up by name with the 2D lookup helper.
            GameObject door3D = ShareMethods.GetWinAndDoor2DGObj((door.gUID + "_3D"));
            if (door3D != null)
            {
                door3D.SetActive(true);
            }
            if (door.isGaiaDefault)
            {
                GaiaDrawingEnginee.Attachment.DoubleFaceAttachment _doubleFaceWin = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(door.gUID);
                if (_doubleFaceWin != null && GameObject.Find(_doubleFaceWin.GUID + "_3D") == null)
                {
                    AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(_doubleFaceWin);
                }
            }
            else
            {
                RoomWallDto wall = null;
                // Fetches the door again from its wall, replacing the local reference, before its
                // product is looked up.
                ShareMethods.GetDoorInWall(door.gUID, out wall, out door);
                Products pro = CSencesController.Instance.fnGetProducts(door.doorProductID);
                if (pro != null)
                {
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(door, null, pro));
                }
            }
        }
        else if (window != null && window.DeleteStatus == 0)
        {
            GameObject window3D = ShareMethods.GetWinAndDoor2DGObj((window.gUID + "_3D"));
            if (window3D != null)
            {
                window3D.SetActive(true);
            }
            if (window.isGaiaDefault)
            {
                GaiaDrawingEnginee.Attachment.DoubleFaceAttachment _doubleFaceWin = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(window.gUID);
                if (_doubleFaceWin != null && GameObject.Find(_doubleFaceWin.GUID + "_3D") == null)
                {
                    AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(_doubleFaceWin);
                }
            }
            else
            {
                RoomWallDto wall = null;
                ShareMethods.GetWindowInWall(window.gUID, out wall, out window);
                Products pro = CSencesController.Instance.fnGetProducts(window.doorProductID);
                if (pro != null)
                {
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(null, window, pro));
                }
            }
        }
        else if (hole != null && hole.DeleteStatus == 0)
        {
            GameObject hole3D = ShareMethods.GetWinAndDoor2DGObj((hole.gUID + "_3D"));
            if (hole3D != null)
            {
                hole3D.SetActive(true);
            }
            if (hole.isGaiaDefault)
            {
                GaiaDrawingEnginee.Attachment.DoubleFaceAttachment _doubleFaceWin = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(hole.gUID);
                if (_doubleFaceWin != null && GameObject.Find(_doubleFaceWin.GUID + "_3D") == null)
                {
                    AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(_doubleFaceWin);
                }
            }
            else
            {
                RoomWallDto wall = null;
                ShareMethods.GetHoleInWall(hole.gUID, out wall, out hole);
                Products pro = CSencesController.Instance.fnGetProducts(hole.doorProductID);
                if (pro != null)
                {
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateHoleLoadingBoxIn3D(hole, pro));
                }
            }

        }

    }
    /// <summary>
    /// Undo removes the added product and redo brings it back, while the record itself is not
    /// rewritten. The stored JSON is read with LitJson, and lastBeddingDtoJsonStr is used only when
    /// the record carries it.
    /// </summary>
    private void UndoOrRedoAddFurniture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        RoomProductDto _proDto = null;
        RoomProductDto lastBedding = null;
        if (_data.proDtoJsonStr != null)
        {
            _proDto = LitJson.JsonMapper.ToObject<RoomProductDto>(_data.proDtoJsonStr);
        }
        if (_data.lastBeddingDtoJsonStr != null)
        {
            lastBedding = LitJson.JsonMapper.ToObject<RoomProductDto>(_data.lastBeddingDtoJsonStr);
        }
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            UndoAddFurniture(_proDto, lastBedding);
        }
        else if (status == UndoOrRedoStatus.RedoStatus)
        {
            RedoAddFurniture(_proDto, lastBedding);
        }
    }
    /// <summary>
    /// Finds the live product by GUID, deletes its 3D object and destroys its 2D, 3D and
    /// waiting-load entries. Only the first match is handled, because the loop breaks after it.
    /// </summary>
    void UndoAddFurniture(RoomProductDto _proDto, RoomProductDto lastBeding)
    {
        if (_proDto != null)
        {
            foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_proDto.gUID == pro.gUID)
                {
                    // Applies to category 3175 with a BeddingGUID longer than five characters. The
                    // product at that GUID has its BeddingGUID cleared. If a last-bedding product
                    // is given, the BeddingGUID is set to that product's GUID instead, and that
                    // product is shown again in 2D and reloaded in 3D.
                    if (_proDto.categoryID == 3175 && _proDto.BeddingGUID != null && _proDto.BeddingGUID.Length > 5)
                    {
                        RoomProductDto bedDingPro = ShareMethods.GetProductDataByGUID(_proDto.BeddingGUID);
                        if (bedDingPro != null)
                        {
                            bedDingPro.BeddingGUID = null;
                        }
                        if (lastBeding != null)
                        {
                            bedDingPro.BeddingGUID = lastBeding.gUID;
                            GameObject _2DLBedDing = ShareMethods.GetProductGObj((lastBeding.gUID));
                            if (_2DLBedDing != null)
                            {
                                _2DLBedDing.SetActive(true);
                            }
                            Products bedding = CSencesController.Instance.fnGetProducts(lastBeding.productID);
                            if (bedding != null)
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(lastBeding, bedding);
                            }
                        }
                    }
                    GameObject obj3D = ShareMethods.GetProduct3DGObj(pro.gUID);
                    if (obj3D != null)
                    {
                        ChangeProduct.Instance.DeleteFurniture(obj3D, false, true);
                    }
                    // The three loading dictionaries are cleared even when no 3D object was found,
                    // so any queued load for this GUID is dropped as well.
                    DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Destroy(_proDto.gUID);
                    DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Destroy(_proDto.gUID);
                    DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Destroy(_proDto.gUID);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Marks the product live and shows its 2D object, or creates a 2D loading box when no 2D
    /// object exists. It always starts a 3D loading box when the product is known.
    /// </summary>
    void RedoAddFurniture(RoomProductDto _proDto, RoomProductDto lastBeding)
    {
        if (_proDto != null)
        {
            foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_proDto.gUID == pro.gUID)
                {
                    pro.DeleteStatus = 0;
                    GameObject obj2D = ShareMethods.GetProductGObj((pro.gUID));
                    Products _Products = CSencesController.Instance.fnGetProducts(_proDto.productID);
                    if (obj2D != null)
                    {
                        obj2D.SetActive(true);
                    }
                    else if (_Products != null)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn2D(_proDto, _Products);
                    }
                    if (_Products != null)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(_proDto, _Products);
                    }

                    // Points the product at BeddingGUID back to this product's GUID, the reverse
                    // of the unlink in UndoAddFurniture.
                    if (_proDto.categoryID == 3175 && _proDto.BeddingGUID != null && _proDto.BeddingGUID.Length > 5)
                    {
                        RoomProductDto bedDingPro = ShareMethods.GetProductDataByGUID(_proDto.BeddingGUID);
                        if (bedDingPro != null)
                        {
                            bedDingPro.BeddingGUID = _proDto.gUID;
                        }
                        if (lastBeding != null)
                        {
                            GameObject _2DLBedDing = ShareMethods.GetProductGObj((lastBeding.gUID));
                            GameObject obj3D = ShareMethods.GetProduct3DGObj(pro.gUID);
                            if (obj3D != null)
                            {
                                ChangeProduct.Instance.DeleteFurniture(obj3D, false, true);
                                DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Destroy(_proDto.gUID);
                                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Destroy(_proDto.gUID);
                                DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Destroy(_proDto.gUID);
                            }
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Exchanges the house JSON in both directions. The stored string goes to
    /// AIRoomManager.oldHouseJson, the current program data is serialized into the record, and
    /// fnCancelAiRoom is called. Each call swaps the two states, so direction does not matter.
    /// </summary>
    private void UndoOrRedoAddSuDa(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (_data.editJsonStr != null)
        {
            AIRoomManager.current.oldHouseJson = _data.editJsonStr;
            _data.editJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(ShareMethods.currentProgramData);
            CUserInterface.userInterface.fnCancelAiRoom();
        }
    }
    /// <summary>
    /// editJsonStr must hold HouseGroupProduct JSON, which is read with LitJson. A null result ends
    /// the call, and any status other than undo is treated as redo.
    /// </summary>
    private void UndoOrRedoAddGroup(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        HouseGroupProduct group = LitJson.JsonMapper.ToObject<HouseGroupProduct>(_data.editJsonStr);
        if (group == null)
        {
            return;
        }
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            UndoAddGroup(group);
        }
        else
        {
            RedoAddGroup(group);
        }
    }
    /// <summary>
    /// Gets every sub-product GUID of the group and does nothing when there are none. Only the
    /// first sub-product's 3D object goes to DeleteFurniture. The loading entries of all
    /// sub-products are destroyed only when that object exists.
    /// </summary>
    void UndoAddGroup(HouseGroupProduct group)
    {
        var subProduct = GroupController.Instance.GetGroupAllSubProduct(group);
        if (subProduct.Count <= 0)
        {
            return;
        }
        GameObject obj3D = ShareMethods.GetProduct3DGObj((subProduct[0]));
        if (obj3D != null)
        {
            ChangeProduct.Instance.DeleteFurniture(obj3D, false, true);
            // ToList iterates over a copy, so changes to the collection returned by
            // GetGroupAllSubProduct cannot break this loop.
            foreach (var subGUID in subProduct.ToList())
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Destroy(subGUID);
                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Destroy(subGUID);
                DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Destroy(subGUID);
            }
        }
    }
    /// <summary>
    /// Revives the group in data before rebuilding it. The group, every group whose key contains
    /// its GUID, and every sub-product get DeleteStatus 0. Then the 2D node is shown and the 3D
    /// group is created in a coroutine.
    /// </summary>
    void RedoAddGroup(HouseGroupProduct group)
    {
        var subProduct = GroupController.Instance.GetGroupAllSubProduct(group);
        if (subProduct.Count <= 0)
        {
            return;
        }
        foreach (var item in ShareMethods.currentProgramData.groupProductList)
        {
            if (item != null && group.GUID == item.GUID)
            {
                item.DeleteStatus = 0;//修改data中家居状态
                // Child groups are matched by substring, so any key that contains the parent GUID
                // anywhere counts.
                foreach (var itemChild in ShareMethods.currentProgramData.groupProductList)
                {
                    if (itemChild != null && itemChild.key.Contains(group.GUID))
                    {
                        itemChild.DeleteStatus = 0;//修改data中家居状态
                    }
                }
                break;
            }
        }

        for (int i = 0; i < subProduct.Count; i++)
        {
            RoomProductDto pro = ShareMethods.GetProductDataByGUID((subProduct[i]));
            if (pro != null)
            {
                pro.DeleteStatus = 0;//修改data中家居状态
            }
        }
        GameObject obj2D = GroupController.Instance.getGroupNodeObjIn2D((group.GUID));
        if (obj2D != null)
        {
            obj2D.SetActive(true);
        }
        // The 3D group is built in a coroutine, so it may appear after this call returns.
        StartCoroutine(GroupController.Instance.create3DGroupByData(group, true));
    }
    /// <summary>
    /// Coroutine for AddFloorTexture. It swaps the floor fields of the matching non-deleted room
    /// with the stored ones and reapplies the floor in 2D and 3D. The record receives the live
    /// room's JSON before the copy, so the next call restores it.
    /// </summary>
    private IEnumerator UndoOrRedoAddFloorTexture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (_data.roomDtoJson != null)
        {
            RoomDto room = LitJson.JsonMapper.ToObject<RoomDto>(_data.roomDtoJson);
            RoomDto _room = null;
            // Null and deleted rooms are skipped, and the first room with the stored GUID is used.
            foreach (RoomDto item in ShareMethods.currentProgramData.RoomList)
            {
                if (item == null || item.DeleteStatus == 1)
                {
                    continue;
                }
                if (item.gUID == room.gUID)
                {
                    _data.roomDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(item);
                    item.floorCategoryID = room.floorCategoryID;
                    item.floorMaterialArea = room.floorMaterialArea;
                    item.floorTextureColor = room.floorTextureColor;
                    item.floorTextureDownloadURL = room.floorTextureDownloadURL;
                    item.floorTextureID = room.floorTextureID;
                    item.FloorTex = room.FloorTex;
                    _room = item;
                    break;
                }
            }
            GameObject floorObj = null;
            ShareMethods.GetRoom3DFloorByRoomGUID(_room.gUID, out floorObj);
            GameObject _2DFloor = ShareMethods.GetFloorGObj((_room.gUID));
            // A floor with a download URL is reloaded from its product. The coroutine waits for
            // CreateFloorLoadingBox to finish, so the UV changes below apply to the loaded floor.
            if (_room.floorTextureDownloadURL != null)
            {
                Products floor = CSencesController.Instance.fnGetProducts(_room.floorTextureID);
                yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBox(_room, floor);
                if (_room.FloorTex != null && _room.FloorTex.ProductID != null && _room.FloorTex.ProductID.Length > 0)
                {
                    if (!string.IsNullOrEmpty(_room.FloorTex.TexOffset))
                    {
                        // Each UV call passes one property as a string with a leading index: 0_
                        // with the offset, 1_ with the size and 2_ with the angle. Offset and size
                        // are skipped when empty, but the angle is always sent.
                        ShareMethods.SetNewFloorUVMeshChange(floorObj, "0_" + _room.FloorTex.TexOffset);
                    }
                    if (!string.IsNullOrEmpty(_room.FloorTex.TexSize))
                    {
                        ShareMethods.SetNewFloorUVMeshChange(floorObj, "1_" + _room.FloorTex.TexSize);
                    }
                    ShareMethods.SetNewFloorUVMeshChange(floorObj, "2_" + _room.FloorTex.TexAngle);
                }
            }
            else
            {
                // Without a URL, the floor material is reset on both floors and both meshes are
                // rebuilt with 600 and 600 as the size arguments.
                ChangeFloorMaterial.changeFloorMaterial(floorObj, _room);
                ShareMethods.Refresh3DFloorMesh(floorObj, 600, 600, true);
                ChangeFloorMaterial.changeFloorMaterial(_2DFloor, _room);
                ShareMethods.Refresh2DFloorMesh(_2DFloor, 600, 600);
            }
        }
    }

    /// <summary>
    /// Not a swap. Undo removes the BoDaXian object found under boDaXianParent by its GUID. Redo
    /// sets DeleteStatus 0 on every BoDaXian with that GUID in every non-deleted room, then creates
    /// the object again.
    /// </summary>
    private void UndoOrRedoAddBoDaXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (status == UndoOrRedoStatus.UndoStatus)
        {
            if (_data.boDaXianDtoJson != null)
            {
                BoDaXianDto _boDaXianDto = LitJson.JsonMapper.ToObject<BoDaXianDto>(_data.boDaXianDtoJson);
                GameObject obj3D = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, _boDaXianDto.GUID);
                ChangeProduct.Instance.modifyDeleteBoDaXian(null, obj3D, true);
            }
        }
        else
        {
            if (_data.boDaXianDtoJson != null)
            {
                BoDaXianDto boDaXianDto = LitJson.JsonMapper.ToObject<BoDaXianDto>(_data.boDaXianDtoJson);
                foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
                {
                    if (room == null || room.DeleteStatus == 1 || room.BoDaXianList == null || room.BoDaXianList.Count <= 0)
                    {
                        continue;
                    }
                    foreach (BoDaXianDto item in room.BoDaXianList)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        if (item.GUID == boDaXianDto.GUID)
                        {
                            item.DeleteStatus = 0;
                        }
                    }
                }
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateBoDaXianObj(boDaXianDto, true, false, true);
            }
        }
    }

    /// <summary>
    /// Swaps the whole ceiling partition list of the room that is currently clicked, not a room
    /// named in the record. The stored list replaces the live one and the live list is written
    /// back, so undo and redo alternate between the two.
    /// </summary>
    private void UndoOrRedoAddDiaoDingArea(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        List<CeilingPartitionDto> ceilingPartitions = null;
        if (!string.IsNullOrEmpty(_data.ceilPartitionDtoJson))
        {
            ceilingPartitions = JsonConvert.DeserializeObject<List<CeilingPartitionDto>>(_data.ceilPartitionDtoJson);
        }
        // Uses ShareMethods.currentClickRoomGUID, so the result depends on which room is selected
        // when undo or redo runs.
        RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (room != null)
        {
            _data.ceilPartitionDtoJson = JsonConvert.SerializeObject(room.CeilingPartitionList);
            // The stored JSON may be null or empty, which makes ceilingPartitions null. An empty
            // list is used in that case.
            room.CeilingPartitionList = ceilingPartitions ?? new List<CeilingPartitionDto>();
            // Destroys each child of CeilingPartitionParent whose name is not a GUID in the new
            // list, walking from the last child down.
            for (int i = GlobalObject.CeilingPartitionParent.transform.childCount - 1; i >= 0; i--)
            {
                Transform subObj = GlobalObject.CeilingPartitionParent.transform.GetChild(i);
                if (subObj.gameObject != null && room.CeilingPartitionList.Exists(t => t.GUID == subObj.name) == false)
                {
                    GameObject.Destroy(subObj.gameObject);
                }
            }
            // Every partition left in the list has its mesh rebuilt.
            foreach (var item in room.CeilingPartitionList)
            {
                DrawCeilingPartition.current.RefreshCeilingPartitionMesh(item);

            }
            // setCeilingOpenDrawState is called only when at least one partition remains.
            if (room.CeilingPartitionList.Count > 0)
            {
                DrawCeilingPartition.current.setCeilingOpenDrawState(false, false, true);
            }
        }
    }

    /// <summary>
    /// Handles two kinds of record. A room record restores the ceiling texture of the clicked room;
    /// otherwise a product record restores that product's LiangZhu texture. Both branches swap the
    /// live snapshot into the record first.
    /// </summary>
    private void UndoOrRedoAddDingQiOrKouBan(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.roomDtoJson))
        {
            RoomDto roomDtoDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (roomDtoDto != null)
            {
                RoomDto roomData = JsonConvert.DeserializeObject<RoomDto>(_data.roomDtoJson);
                _data.roomDtoJson = JsonConvert.SerializeObject(roomDtoDto);
                // CopyProps copies the stored CeilingTex properties onto the live CeilingTex
                // object, while the texture ID and URL are plain assignments.
                ZFTools.CopyProps<MyTextureDto>(roomData.CeilingTex, roomDtoDto.CeilingTex);
                roomDtoDto.ceilingTextureID = roomData.ceilingTextureID;
                roomDtoDto.ceilingTextureDownloadURL = roomData.ceilingTextureDownloadURL;
                // A ceiling texture with a URL is reloaded from its product. Otherwise the 3D
                // ceiling material is reset to white with no main texture.
                if (roomDtoDto.CeilingTex != null && !string.IsNullOrEmpty(roomDtoDto.ceilingTextureDownloadURL))
                {
                    Products ceilingProducts = CSencesController.Instance.fnGetProducts(roomDtoDto.CeilingTex.ProductID);
                    if (ceilingProducts != null)
                    {
                        StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateCellingLoadingBox(roomDtoDto, ceilingProducts));
                    }
                }
                else
                {
                    GameObject felloor = null;
                    GameObject ceiling = null;
                    ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(roomDtoDto.gUID, out ceiling, out felloor);
                    if (ceiling != null)
                    {
                        ChangeFloorMaterial.changeFloorMaterial(ceiling, false);
                        ceiling.GetComponent<Renderer>().material.color = Color.white;
                        ceiling.GetComponent<Renderer>().material.mainTexture = null;
                    }
                }

            }
        }
        else if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(_data.proDtoJsonStr);
            GameObject obj3D = ShareMethods.GetProduct3DGObj((_proDto.gUID));

            // When the product has no 3D object, nothing happens and the record is not rewritten.
            if (obj3D != null)
            {
                RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(_proDto.gUID);
                if (roomProductDto != null)
                {
                    _data.proDtoJsonStr = JsonConvert.SerializeObject(roomProductDto);
                    roomProductDto.liangZhuTexProID = _proDto.liangZhuTexProID;
                    roomProductDto.liangZhuTexProImgDownloadURL = _proDto.liangZhuTexProImgDownloadURL;

                    GameObject _3DLiangZhu = ShareMethods.GetProduct3DGObj((roomProductDto.gUID));
                    if (_3DLiangZhu != null)
                    {
                        // Looks under the first child of the 3D object for the first part whose
                        // lower-cased name contains _xnt.
                        GameObject subObj = _3DLiangZhu.transform.GetChild(0).gameObject;
                        GameObject XNTSubObj = null;
                        for (int i = 0; i < subObj.transform.childCount; i++)
                        {
                            GameObject obj = subObj.transform.GetChild(i).gameObject;
                            if (obj.name.ToLower().Contains("_xnt"))
                            {
                                XNTSubObj = subObj.transform.GetChild(i).gameObject;
                                break;
                            }
                        }

                        // Without an _xnt part nothing changes. With one, a stored texture ID and
                        // URL start a loading box for that part; otherwise every part not named
                        // _xnt loses its main texture.
                        if (XNTSubObj != null)
                        {
                            if (!string.IsNullOrEmpty(roomProductDto.liangZhuTexProID) && !string.IsNullOrEmpty(roomProductDto.liangZhuTexProImgDownloadURL))
                            {
                                Products pro = CSencesController.Instance.fnGetProducts(roomProductDto.liangZhuTexProID);
                                if (pro != null)
                                {
                                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.createLiangZhuLoadingBox(roomProductDto, XNTSubObj, pro));
                                }
                            }
                            else
                            {
                                for (int i = 0; i < subObj.transform.childCount; i++)
                                {
                                    GameObject obj = subObj.transform.GetChild(i).gameObject;
                                    if (!obj.name.ToLower().Contains("_xnt"))
                                    {
                                        obj.GetComponent<Renderer>().material.mainTexture = null;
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
    /// Swaps the FloorTex of one BoDaXian between the record and the live data, using LitJson for
    /// both reading and writing. The live FloorTex is replaced by the deserialized object, not
    /// copied field by field.
    /// </summary>
    private void UndoOrRedoAddBoDaXianFloorTexture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.boDaXianDtoJson))
        {
            BoDaXianDto _boDaXianDto = LitJson.JsonMapper.ToObject<BoDaXianDto>(_data.boDaXianDtoJson);
            BoDaXianDto boDaXianDto = ShareMethods.GetBoDaXianDtoByGUID(_boDaXianDto.GUID);
            if (boDaXianDto != null)
            {
                _data.boDaXianDtoJson = LitJson.JsonMapper.ToJson(boDaXianDto);
                boDaXianDto.FloorTex = _boDaXianDto.FloorTex;

                GameObject _2dObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, boDaXianDto.GUID);
                GameObject _3dObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, boDaXianDto.GUID);
                // A FloorTex with a product ID is reloaded through a coroutine. Otherwise the 3D
                // and 2D materials are reset and both meshes are rebuilt with 600 by 600.
                if (boDaXianDto.FloorTex != null && !string.IsNullOrEmpty(boDaXianDto.FloorTex.ProductID))
                {
                    Products boDaXianFloorProduct = CSencesController.Instance.fnGetProducts(boDaXianDto.FloorTex.ProductID);
                    if (boDaXianFloorProduct != null)
                    {
                        StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBoxInBoDaXianFenQu(boDaXianFloorProduct, boDaXianDto, _3dObj));
                    }
                }
                else
                {
                    ChangeFloorMaterial.changeFloorMaterial(_3dObj, false);
                    ShareMethods.Refresh3DFloorMesh(_3dObj, 600, 600, true);
                    ChangeFloorMaterial.changeFloorMaterial(_2dObj, true);
                    ShareMethods.Refresh2DFloorMesh(_2dObj, 600, 600);
                }
            }
        }
    }

    /// <summary>
    /// Not a swap. The stored door, window or hole is copied onto the live one on both undo and
    /// redo. Redo then also applies editJsonStr to that GUID through Modification3DHouseWinDoor.
    /// </summary>
    private void UndoOrRedoChangeDoorWinHole(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        string guid;
        backDoorWinHole(_data.doorDtoJsonStr, _data.winDtoJsonStr, _data.holeDtoJsonStr, out guid);
        if (!string.IsNullOrEmpty(_data.editJsonStr) && status == UndoOrRedoStatus.RedoStatus)
        {
            CHouse3D.cHouse3D.Modification3DHouseWinDoor(_data.editJsonStr, guid, true);
        }
    }
    /// <summary>
    /// Copies one stored opening onto its live DTO, checking door, then window, then hole. It then
    /// starts the opening's 3D loading box and rebuilds the wall mesh with openings. guid is the
    /// stored GUID even when no live DTO is found, and null when all three strings are empty.
    /// </summary>
    void backDoorWinHole(string door, string window, string hole, out string guid)
    {
        RoomWallDto wall = null;
        if (!string.IsNullOrEmpty(door))
        {
            RoomWallDoorDto _door = JsonConvert.DeserializeObject<RoomWallDoorDto>(door);
            RoomWallDoorDto cur_door = ShareMethods.GetDoorDataByGUID(_door.gUID);
            guid = _door.gUID;
            if (cur_door != null)
            {
                // GetDoorInWall supplies the wall whose mesh must be rebuilt and fetches the live
                // door again.
                ShareMethods.GetDoorInWall(cur_door.gUID, out wall, out cur_door);
                // CopyProps copies from the stored door, the first argument, onto the live door,
                // the second.
                ZFTools.CopyProps<RoomWallDoorDto>(_door, cur_door);
                Products _doorPro = CSencesController.Instance.fnGetProducts(cur_door.doorProductID);
                if (_doorPro != null)
                {
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(cur_door, null, _doorPro));
                }
                // The wall mesh is rebuilt so its opening matches the restored door.
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
            }
        }
        else if (!string.IsNullOrEmpty(window))
        {
            RoomWallWindowDto _window = JsonConvert.DeserializeObject<RoomWallWindowDto>(window);
            RoomWallWindowDto cur_window = ShareMethods.GetWindowDataByGUID(_window.gUID);
            guid = _window.gUID;
            if (cur_window != null)
            {
                ShareMethods.GetWindowInWall(cur_window.gUID, out wall, out cur_window);
                ZFTools.CopyProps<RoomWallWindowDto>(_window, cur_window);
                Products _winPro = CSencesController.Instance.fnGetProducts(cur_window.doorProductID);
                if (_winPro != null)
                {
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(null, cur_window, _winPro));
                }
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
            }
        }
        else if (!string.IsNullOrEmpty(hole))
        {
            RoomWallHoleDto _hole = JsonConvert.DeserializeObject<RoomWallHoleDto>(hole);

            RoomWallHoleDto cur_hole = ShareMethods.GetHoleDataByGUID(_hole.gUID);
            guid = _hole.gUID;
            if (cur_hole != null)
            {
                ShareMethods.GetHoleInWall(cur_hole.gUID, out wall, out cur_hole);
                ZFTools.CopyProps<RoomWallHoleDto>(_hole, cur_hole);

                Products _holePro = CSencesController.Instance.fnGetProducts(cur_hole.doorProductID);
                if (_holePro != null)
                {
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateHoleLoadingBoxIn3D(cur_hole, _holePro));
                }
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wall);
            }
        }
        else
        {
            guid = null;
        }
    }

    /// <summary>
    /// Moves a door, window or hole to the position stored in editJsonStr and stores its current
    /// local position there for the next call. Without editJsonStr nothing happens.
    /// </summary>
    private void UndoOrRedoDragMoveDoorWinHole(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (string.IsNullOrEmpty(_data.editJsonStr))
        {
            return;
        }

        Vector3 pos = JsonConvert.DeserializeObject<Vector3>(_data.editJsonStr);

        RoomWallDto wall = null;
        if (!string.IsNullOrEmpty(_data.doorDtoJsonStr))
        {
            RoomWallDoorDto _door = JsonConvert.DeserializeObject<RoomWallDoorDto>(_data.doorDtoJsonStr);
            RoomWallDoorDto cur_door = ShareMethods.GetDoorDataByGUID(_door.gUID);
            if (cur_door != null)
            {
                ShareMethods.GetDoorInWall(cur_door.gUID, out wall, out cur_door);
                GameObject door3D = ShareMethods.GetWinAndDoor3DGObj(cur_door.gUID);
                GameObject window2D = ShareMethods.GetWinAndDoor2DGObj(cur_door.gUID);
                if (door3D != null && window2D != null)
                {
                    // The current localPosition is saved before the move, so undo and redo
                    // alternate between two positions.
                    _data.editJsonStr = JsonConvert.SerializeObject(door3D.transform.localPosition);
                    door3D.transform.position = pos;
                    // The 2D drawing position is the 3D x and z multiplied by exceptNum. For x 1.5
                    // and z 2 it is (1.5 × exceptNum, 2 × exceptNum).
                    Vector2 pos2d = new Vector2(door3D.transform.position.x * ShareMethods.exceptNum, door3D.transform.position.z * ShareMethods.exceptNum);
                    RoomPointDto wallBegin;
                    RoomPointDto wallEnd;
                    ShareMethods.GetWallBeginAndEndPoint(wall, out wallBegin, out wallEnd);
                    // distanceFromStart is the straight-line distance in the 2D plane from the
                    // wall's start point to the new 2D position. It is computed in float and
                    // stored as a double.
                    double distance = Vector2.Distance(new Vector2((float)wallBegin.x, (float)wallBegin.y), pos2d);
                    cur_door.distanceFromStart = distance;
                    // The 2D object is moved under accurateDraw2DParent so its position can be set
                    // in that parent's space, then returned to its old parent. Assigning
                    // Transform.parent keeps the world position, so the new placement survives the
                    // move back.
                    Transform tempParent = window2D.transform.parent.transform;
                    window2D.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                    window2D.transform.localPosition = new Vector3(pos2d.x, pos2d.y, window2D.transform.localPosition.z);

                    window2D.transform.parent = tempParent;

                }
            }
        }
        else if (!string.IsNullOrEmpty(_data.winDtoJsonStr))
        {
            RoomWallWindowDto _window = JsonConvert.DeserializeObject<RoomWallWindowDto>(_data.winDtoJsonStr);
            RoomWallWindowDto cur_window = ShareMethods.GetWindowDataByGUID(_window.gUID);
            if (cur_window != null)
            {
                ShareMethods.GetWindowInWall(cur_window.gUID, out wall, out cur_window);
                // The window branch also copies all stored properties onto the live window before
                // moving it, which the door branch does not do.
                ZFTools.CopyProps<RoomWallWindowDto>(_window, cur_window);

                GameObject door3D = ShareMethods.GetWinAndDoor3DGObj(cur_window.gUID);
                GameObject window2D = ShareMethods.GetWinAndDoor2DGObj(cur_window.gUID);
                if (door3D != null && window2D != null)
                {
                    _data.editJsonStr = JsonConvert.SerializeObject(door3D.transform.localPosition);
                    door3D.transform.position = pos;
                    Vector2 pos2d = new Vector2(door3D.transform.position.x * ShareMethods.exceptNum, door3D.transform.position.z * ShareMethods.exceptNum);
                    RoomPointDto wallBegin;
                    RoomPointDto wallEnd;
                    ShareMethods.GetWallBeginAndEndPoint(wall, out wallBegin, out wallEnd);
                    double distance = Vector2.Distance(new Vector2((float)wallBegin.x, (float)wallBegin.y), pos2d);
                    cur_window.distanceFromStart = distance;
                    Transform tempParent = window2D.transform.parent.transform;
                    window2D.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                    window2D.transform.localPosition = new Vector3(pos2d.x, pos2d.y, window2D.transform.localPosition.z);
                    window2D.transform.parent = tempParent;
                }
            }
        }
        else if (!string.IsNullOrEmpty(_data.holeDtoJsonStr))
        {
            RoomWallHoleDto _hole = JsonConvert.DeserializeObject<RoomWallHoleDto>(_data.holeDtoJsonStr);

            RoomWallHoleDto cur_hole = ShareMethods.GetHoleDataByGUID(_hole.gUID);
            if (cur_hole != null)
            {
                ShareMethods.GetHoleInWall(cur_hole.gUID, out wall, out cur_hole);
                ZFTools.CopyProps<RoomWallHoleDto>(_hole, cur_hole);
                GameObject door3D = ShareMethods.GetWinAndDoor3DGObj(cur_hole.gUID);
                GameObject window2D = ShareMethods.GetWinAndDoor2DGObj(cur_hole.gUID);
                if (door3D != null && window2D != null)
                {
                    _data.editJsonStr = JsonConvert.SerializeObject((door3D.transform.localPosition));

                    // A hole takes its height from marginFloor divided by exceptNum instead of the
                    // stored y.
                    door3D.transform.position = new Vector3(pos.x, (float)cur_hole.marginFloor / ShareMethods.exceptNum, pos.z);

                    Vector2 pos2d = new Vector2(door3D.transform.position.x * ShareMethods.exceptNum, door3D.transform.position.z * ShareMethods.exceptNum);
                    RoomPointDto wallBegin;
                    RoomPointDto wallEnd;
                    ShareMethods.GetWallBeginAndEndPoint(wall, out wallBegin, out wallEnd);
                    double distance = Vector2.Distance(new Vector2((float)wallBegin.x, (float)wallBegin.y), pos2d);
                    cur_hole.distanceFromStart = distance;
                    Transform tempParent = window2D.transform.parent.transform;
                    window2D.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                    window2D.transform.localPosition = new Vector3(pos2d.x, pos2d.y, window2D.transform.localPosition.z);
                    window2D.transform.parent = tempParent;
                }
            }
        }
    }

    /// <summary>
    /// Swaps a product with its snapshot through CopyProps and rebuilds it. Live products are shown
    /// again and resized, and deleted ones have their 3D object and loading entries removed.
    /// </summary>
    private void UndoOrRedoChangeFurniture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = LitJson.JsonMapper.ToObject<RoomProductDto>(_data.proDtoJsonStr);
            RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(_proDto.gUID);
            if (roomProductDto != null)
            {
                _data.proDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(roomProductDto);
                ZFTools.CopyProps<RoomProductDto>(_proDto, roomProductDto);
                if (roomProductDto.DeleteStatus == 0)
                {
                    GameObject obj2D = ShareMethods.GetProductGObj((roomProductDto.gUID));
                    if (obj2D != null)
                    {
                        obj2D.SetActive(true);
                    }
                    Products _Products = CSencesController.Instance.fnGetProducts(roomProductDto.productID);
                    if (_Products != null)
                    {
                        // A default GuiZaoNi product is rescaled in place when its 3D object
                        // exists and is loaded again otherwise. Other products get a new 3D
                        // loading box and RefreshModel.
                        if (_Products.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
                        {
                            GameObject obj3d = ShareMethods.GetProduct3DGObj(roomProductDto.gUID);
                            if (obj3d != null)
                            {
                                if (!string.IsNullOrEmpty(roomProductDto.realSize))
                                {
                                    // realSize must have exactly three parts split on the
                                    // underscore. Part 0 becomes length, part 1 width and part 2
                                    // height; for example, 1200_600_2400 gives length 1200, width
                                    // 600 and height 2400. Parts that fail to parse stay 0.
                                    string[] realScales = roomProductDto.realSize.Split('_');
                                    if (realScales.Length == 3)
                                    {
                                        Params _product = new Params();
                                        float cube_0 = 0f;
                                        float cube_1 = 0f;
                                        float cube_2 = 0f;
                                        float.TryParse(realScales[0], out cube_0);
                                        float.TryParse(realScales[1], out cube_2);
                                        float.TryParse(realScales[2], out cube_1);
                                        _product.length = cube_0;
                                        _product.width = cube_2;
                                        _product.height = cube_1;
                                        ChangeProduct.Instance.ModificationGuiZaoNiScale(_product, obj3d);
                                    }

                                }
                            }
                            else
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(roomProductDto, _Products);
                            }
                        }
                        else
                        {
                            DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(roomProductDto, _Products);
                            // The 3D object is fetched after the loading box has started.
                            // RefreshModel applies size, rotation and position to whichever 2D and
                            // 3D objects exist.
                            GameObject obj3D = ShareMethods.GetProduct3DGObj(roomProductDto.gUID);
                            RefreshModel(obj2D, obj3D, roomProductDto);
                        }
                    }
                }
                else
                {
                    GameObject obj3D = ShareMethods.GetProduct3DGObj((roomProductDto.gUID));
                    if (obj3D != null)
                    {
                        ChangeProduct.Instance.DeleteFurniture(obj3D, false, true);
                        DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Destroy(roomProductDto.gUID);
                        DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Destroy(roomProductDto.gUID);
                        DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Destroy(roomProductDto.gUID);
                    }
                }
            }
        }
    }


    #region RefreshModel

    /// <summary>
    /// Applies a product's realSize, coordinate, angle and marginFloor to its 2D and 3D objects. It
    /// returns early when realSize has fewer than three parts or coordinate has fewer than two.
    /// </summary>
    void RefreshModel(GameObject _2dobj, GameObject _3Dobj, RoomProductDto CurProduct)
    {
        string[] realScale = CurProduct.realSize.Split('_');
        string[] coordinate = CurProduct.coordinate.Split('_');
        if (string.IsNullOrEmpty(CurProduct.realSize) || realScale.Length < 3)
        {
            return;
        }
        if (string.IsNullOrEmpty(CurProduct.coordinate) || coordinate.Length < 2)
        {
            return;
        }
        float realscale_0 = 0;
        float realscale_2 = 0;
        float realscale_1 = 0;
        float.TryParse(realScale[0], out realscale_0);
        float.TryParse(realScale[1], out realscale_1);
        float.TryParse(realScale[2], out realscale_2);
        string[] originalSize = CurProduct.originalSize.Split('_');
        // Scale on each axis is the real size divided by the original size. For example, real
        // 1200_600_800 with original 2400_600_400 gives 0.5, 1 and 2.
        float scale_0 = (realscale_0 / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[0]));
        float scale_1 = (realscale_1 / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[1]));
        float scale_2 = (realscale_2 / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[2]));

        float pos_0 = 0;
        float pos_1 = 0;
        float.TryParse(coordinate[0], out pos_0);
        float.TryParse(coordinate[1], out pos_1);


        if (_3Dobj != null)
        {
            // Products that are neither on a wall nor hanging from the ceiling, and category 7396,
            // are scaled on their first child; the others are scaled on the root. Size part 2 goes
            // to Y and part 1 to Z, so the example above becomes (0.5, 2, 1).
            if ((CurProduct.checkOnTheWall() == false && CurProduct.checkHangCeilling() == false)
                || CurProduct.categoryID == 7396)
            {
                _3Dobj.transform.GetChild(0).localScale = new Vector3((scale_0), scale_2, scale_1);
            }
            else
            {
                _3Dobj.transform.localScale = new Vector3((scale_0), scale_2, scale_1);
            }

            // Rotation is applied only to products that are not on a wall.
            if (CurProduct.checkOnTheWall() == false)
            {
                ChangeProduct.Instance.fnRotateProduct(_3Dobj, CurProduct.angle, true, false);
            }
            // The 3D position is coordinate and marginFloor divided by exceptNum, with coordinate
            // part 1 placed on Z.
            _3Dobj.transform.localPosition = new Vector3(pos_0 / ShareMethods.exceptNum, ((float)CurProduct.marginFloor / ShareMethods.exceptNum), (pos_1 / ShareMethods.exceptNum));
        }
        if (_2dobj != null)
        {
            // The 2D size is the real size divided by furnitureScale and truncated to an int
            // toward zero. Part 0 is the width and part 1 the height, and the collider is resized
            // to match.
            int _2dcube_0 = (int)(realscale_0 / ShareMethods.furnitureScale);
            int _2dcube_1 = (int)(realscale_1 / ShareMethods.furnitureScale);
            if (_2dobj.GetComponent<UITexture>() != null && _2dobj.GetComponent<UITexture>().GetComponent<UIWidget>() != null)
            {
                _2dobj.GetComponent<UITexture>().GetComponent<UIWidget>().width = _2dcube_0;
                _2dobj.GetComponent<UITexture>().GetComponent<UIWidget>().height = _2dcube_1;
            }
            if (_2dobj.GetComponent<BoxCollider>() != null)
            {
                _2dobj.GetComponent<BoxCollider>().size = new Vector3(_2dcube_0, _2dcube_1, 1);
            }
            DrawRoomScript.drawRoomScript.SetSingleFurnitureSize(string.Empty, _2dobj, DrawRoomScript.drawRoomScript.IsLengthShow);
            // The 2D object rotates about Z by the product angle and is placed at the raw
            // coordinate, keeping its own Z.
            _2dobj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (float)CurProduct.angle));
            _2dobj.transform.localPosition = new Vector3(pos_0, pos_1, _2dobj.transform.localPosition.z);
        }
    }
    #endregion

    #region 修改产品材质
    /// <summary>
    /// Swaps the mini-model material list of a product, door, window or hole, whichever is present
    /// first in that order, and reapplies the list to the 3D object.
    /// </summary>
    private void UndoRedoChangeMiniModelTexture(calvovik3DUndoAndRedoData _data,UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(_data.proDtoJsonStr);
            RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(_proDto.gUID);
            if (roomProductDto != null)
            {
                // The snapshot is serialized before Clear, so it still holds the old entries.
                // Clear then empties the old list object before the stored list takes its place.
                _data.proDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(roomProductDto);
                roomProductDto.miniModelChangeMat.Clear();
                roomProductDto.miniModelChangeMat = _proDto.miniModelChangeMat;
                GameObject obj3d = ShareMethods.GetProduct3DGObj(roomProductDto.gUID);
                if (obj3d != null)
                {
                    ShareMethods.shareMethods.miniModelChangMaterial.setMiniModelMatByData(obj3d, roomProductDto.miniModelChangeMat, roomProductDto.productID);
                }
            }
        }
        else if (!string.IsNullOrEmpty(_data.doorDtoJsonStr))
        {
            RoomWallDoorDto _proDto = JsonConvert.DeserializeObject<RoomWallDoorDto>(_data.doorDtoJsonStr);
            RoomWallDoorDto doorDto = ShareMethods.GetDoorDataByGUID(_proDto.gUID);
            if (doorDto != null)
            {
                _data.doorDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(doorDto);
                doorDto.miniModelChangeMat.Clear();
                doorDto.miniModelChangeMat = _proDto.miniModelChangeMat;
                // Doors, windows and holes are found with the product 3D lookup, using their GUID.
                GameObject obj3d = ShareMethods.GetProduct3DGObj(doorDto.gUID);
                if (obj3d != null)
                {
                    ShareMethods.shareMethods.miniModelChangMaterial.setMiniModelMatByData(obj3d, doorDto.miniModelChangeMat, doorDto.doorProductID);
                }
            }
        }
        else if (!string.IsNullOrEmpty(_data.winDtoJsonStr))
        {
            RoomWallWindowDto _proDto = JsonConvert.DeserializeObject<RoomWallWindowDto>(_data.winDtoJsonStr);
            RoomWallWindowDto windowDto = ShareMethods.GetWindowDataByGUID(_proDto.gUID);
            if (windowDto != null)
            {
                _data.winDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(windowDto);
                windowDto.miniModelChangeMat.Clear();
                windowDto.miniModelChangeMat = _proDto.miniModelChangeMat;
                GameObject obj3d = ShareMethods.GetProduct3DGObj(windowDto.gUID);
                if (obj3d != null)
                {
                    ShareMethods.shareMethods.miniModelChangMaterial.setMiniModelMatByData(obj3d, windowDto.miniModelChangeMat, windowDto.doorProductID);
                }
            }
        }
        else if (!string.IsNullOrEmpty(_data.holeDtoJsonStr))
        {
            RoomWallHoleDto _proDto = JsonConvert.DeserializeObject<RoomWallHoleDto>(_data.holeDtoJsonStr);
            RoomWallHoleDto holeDto = ShareMethods.GetHoleDataByGUID(_proDto.gUID);
            if (holeDto != null)
            {
                _data.holeDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(holeDto);
                holeDto.miniModelChangeMat.Clear();
                holeDto.miniModelChangeMat = _proDto.miniModelChangeMat;
                GameObject obj3d = ShareMethods.GetProduct3DGObj(holeDto.gUID);
                if (obj3d != null)
                {
                    ShareMethods.shareMethods.miniModelChangMaterial.setMiniModelMatByData(obj3d, holeDto.miniModelChangeMat, holeDto.doorProductID);
                }
            }
        }
    }

    #endregion


    /// <summary>
    /// Coroutine for ChangeFloorTexture, and not a swap. Undo copies the stored floor texture back
    /// and reloads the floor, while redo applies the UV change string in editJsonStr. A room record
    /// is used first, otherwise a BoDaXian record.
    /// </summary>
    private IEnumerator UndoRedoChangeFloorTexture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.roomDtoJson))
        {
            RoomDto _room = JsonConvert.DeserializeObject<RoomDto>(_data.roomDtoJson);
            RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID(_room.gUID);
            GameObject floorObj = null;
            ShareMethods.GetRoom3DFloorByRoomGUID(currentRoom.gUID, out floorObj);
            if (status == UndoOrRedoStatus.UndoStatus)
            {
                // The stored FloorTex properties are copied onto the live room, but the loading
                // box is created from the deserialized room, not the live one.
                ZFTools.CopyProps<MyTextureDto>(_room.FloorTex, currentRoom.FloorTex);
                Products floor = CSencesController.Instance.fnGetProducts(_room.floorTextureID);
                yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBox(_room, floor);
            }
            else if (status == UndoOrRedoStatus.RedoStatus)
            {
                if (!string.IsNullOrEmpty(_data.editJsonStr))
                {
                    ShareMethods.SetNewFloorUVMeshChange(floorObj, _data.editJsonStr);
                }
            }
        }
        else if (!string.IsNullOrEmpty(_data.boDaXianDtoJson))
        {
            BoDaXianDto boDaXianData = JsonConvert.DeserializeObject<BoDaXianDto>(_data.boDaXianDtoJson);
            GameObject boDaXianObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, boDaXianData.GUID);
            // The live BoDaXian data comes from the FurnitureInfo3D component on its 3D object.
            FurnitureInfo3D fileInfo = boDaXianObj.GetComponent<FurnitureInfo3D>();

            if (status == UndoOrRedoStatus.UndoStatus)
            {
                if (fileInfo != null && fileInfo.boDaXianDto != null)
                {
                    ZFTools.CopyProps<MyTextureDto>(boDaXianData.FloorTex, fileInfo.boDaXianDto.FloorTex);

                    GameObject _2dObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, boDaXianData.GUID);
                    GameObject _3dObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, boDaXianData.GUID);
                    if (boDaXianData.FloorTex != null && !string.IsNullOrEmpty(boDaXianData.FloorTex.ProductID))
                    {
                        Products boDaXianFloorProduct = CSencesController.Instance.fnGetProducts(boDaXianData.FloorTex.ProductID);
                        if (boDaXianFloorProduct != null)
                        {
                            StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBoxInBoDaXianFenQu(boDaXianFloorProduct, fileInfo.boDaXianDto, _3dObj));
                        }
                    }
                    else
                    {
                        ChangeFloorMaterial.changeFloorMaterial(_3dObj, false);
                        // This reset path rebuilds the meshes with 2048 by 2048, not the 600 used
                        // by the add handlers.
                        ShareMethods.Refresh3DFloorMesh(_3dObj, 2048, 2048, true);
                        ChangeFloorMaterial.changeFloorMaterial(_2dObj, true);
                        ShareMethods.Refresh2DFloorMesh(_2dObj, 2048, 2048);
                    }
                }
            }
            else
            {
                // The new-style UV call runs only when editJsonStr is set and the ProductID,
                // parsed with int.Parse, is greater than ShareMethods.newDizhuanID. Otherwise
                // SetFloorUVMeshChange receives editJsonStr even when it is empty. The && keeps
                // int.Parse from running when editJsonStr is empty.
                if (!string.IsNullOrEmpty(_data.editJsonStr) && int.Parse(boDaXianData.FloorTex.ProductID) > ShareMethods.newDizhuanID)
                {
                    ShareMethods.SetNewFloorUVMeshChange(boDaXianObj, _data.editJsonStr);
                }
                else
                {
                    ShareMethods.SetFloorUVMeshChange(boDaXianObj, _data.editJsonStr);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the BoDaXian held by the FurnitureInfo3D component with the stored one, then deletes
    /// or refreshes the object according to the restored DeleteStatus. Without a 3D object, the
    /// stored BoDaXian is created and the record is left as it is.
    /// </summary>
    private void UndoRedoChangeBoDaXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.boDaXianDtoJson))
        {
            BoDaXianDto boDaXianDto = JsonConvert.DeserializeObject<BoDaXianDto>(_data.boDaXianDtoJson);
            GameObject obj3D = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, boDaXianDto.GUID);
            if (obj3D != null)
            {
                FurnitureInfo3D fileInfo = obj3D.GetComponent<FurnitureInfo3D>();
                // The record receives a snapshot of the component's DTO, and the component then
                // holds the deserialized stored object itself.
                _data.boDaXianDtoJson = Newtonsoft.Json.JsonConvert.SerializeObject(fileInfo.boDaXianDto);
                fileInfo.boDaXianDto = boDaXianDto;
                if (fileInfo != null && fileInfo.boDaXianDto != null)
                {
                    if (fileInfo.boDaXianDto.DeleteStatus == 1)
                    {
                        ChangeProduct.Instance.modifyDeleteBoDaXian(null, obj3D, true);
                    }
                    else
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.RefulshBoDaXian(fileInfo.boDaXianDto, true);
                    }
                }
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateBoDaXianObj(boDaXianDto, true, false, true);
            }
        }
    }

    /// <summary>
    /// Not a swap. For an existing partition object, undo redraws it from the stored partition, and
    /// redo either applies the offset in editJsonStr or, with no offset, deletes the partition. A
    /// missing object is added to the clicked room's list and drawn.
    /// </summary>
    private void UndoRedoChangeDiaoDingArea(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.ceilPartitionDtoJson))
        {
            CeilingPartitionDto ceilingPartition = JsonConvert.DeserializeObject<CeilingPartitionDto>(_data.ceilPartitionDtoJson);
            GameObject obj3D = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, ceilingPartition.GUID);
            RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (obj3D != null)
            {
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    DrawCeilingPartition.current.RefreshCeilingPartitionMesh(ceilingPartition);
                    DrawCeilingPartition.current.setCeilingGObjClockwise(obj3D, false);
                }
                else if (status == UndoOrRedoStatus.RedoStatus)
                {
                    if (!string.IsNullOrEmpty(_data.editJsonStr))
                    {
                        Vector3 offsetPos = JsonConvert.DeserializeObject<Vector3>(_data.editJsonStr);
                        DrawCeilingPartition.current.FineTuningCeilingFloor(obj3D, offsetPos, true);
                        DrawCeilingPartition.current.setCeilingGObjClockwise(obj3D, false);
                    }
                    else
                    {
                        DrawCeilingPartition.current.DeleteCeilingPartition(obj3D, true);
                    }
                }

            }
            else
            {
                // The stored partition is added to the clicked room before it is drawn, so the
                // data and the scene agree.
                if (room != null)
                {
                    room.CeilingPartitionList.Add(ceilingPartition);
                }
                DrawCeilingPartition.current.RefreshCeilingPartitionMesh(ceilingPartition);
                GameObject ceilingParentObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, ceilingPartition.GUID);
                if (ceilingParentObj != null)
                {
                    DrawCeilingPartition.current.setCeilingGObjClockwise(ceilingParentObj, false);
                }
            }
            // Afterwards, each point of each partition in the clicked room is looked up by its
            // point GUID under CeilingPartitionParent.
            if (room != null)
            {
                foreach (var item in room.CeilingPartitionList)
                {
                    foreach (var item2 in item.CeilingPartitionPointList)
                    {
                        if (item2 == null)
                        {
                            continue;
                        }
                        GameObject point2D = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, item2.GUID);
                        // 删除2d预制体
                        if (point2D != null)
                        {
                            GameObject.Destroy(point2D);
                            point2D = null;
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// Swaps a product's position and its links to the product it sits on, moves its 3D object, and
    /// finishes the move through CHouse2D_API.
    /// </summary>
    private void undoOrRedoDragMoveFurniture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(_data.proDtoJsonStr);

            RoomProductDto currentPro = ShareMethods.GetProductDataByGUID(_proDto.gUID);
            _data.proDtoJsonStr = JsonConvert.SerializeObject(currentPro);
            currentPro.coordinate = _proDto.coordinate;
            //吊顶配件 取消操作, 移动关系还原
            if (!string.IsNullOrEmpty(currentPro.UpProductGUID))
            {
                // The link moves only when the live product has an UpProductGUID. The product
                // leaves the old parent's list, takes the stored parent GUID, and joins that
                // parent's list when the GUID is set.
                RoomProductDto upProduct = ShareMethods.GetProductDataByGUID(currentPro.UpProductGUID);
                if (upProduct != null)
                {
                    upProduct.delProToOnProductGUIDList(currentPro);
                }
                currentPro.UpProductGUID = _proDto.UpProductGUID;
                if (!string.IsNullOrEmpty(currentPro.UpProductGUID))
                {
                    RoomProductDto upProduct2 = ShareMethods.GetProductDataByGUID(currentPro.UpProductGUID);
                    if (upProduct2 != null)
                    {
                        upProduct2.addProToOnProductGUIDList(currentPro);
                    }
                }
            }

            // OnProductGUIDList is replaced by a fresh copy of the stored list, or by an empty
            // list when the stored one is null.
            if (_proDto.OnProductGUIDList != null)
            {
                currentPro.OnProductGUIDList = new List<string>(_proDto.OnProductGUIDList);
            }
            else
            {
                currentPro.OnProductGUIDList = new List<string>();
            }

            currentPro.OnProductsGUID = _proDto.OnProductsGUID;
            currentPro.marginFloor = _proDto.marginFloor;
            _proDto = null;

            GameObject obj3D = ShareMethods.GetProduct3DGObj(currentPro.gUID);
            // lastPosition keeps the world position from before the move. The two
            // RecordOnProductsRelativePos calls bracket the move, with the flagged call made at
            // the old place, and MoveProductEnd runs last.
            CHouse3D_Drag.lastPosition = obj3D.transform.position;
            CHouse2D_API.RecordOnProductsRelativePos(obj3D, true);
            string[] coordinate = currentPro.coordinate.Split('_');
            // float.Parse throws on a malformed coordinate, unlike the TryParse used in
            // RefreshModel.
            obj3D.transform.localPosition = new Vector3(float.Parse(coordinate[0]) / ShareMethods.exceptNum, ((float)currentPro.marginFloor / ShareMethods.exceptNum), float.Parse(coordinate[1]) / ShareMethods.exceptNum);
            CHouse2D_API.RecordOnProductsRelativePos(obj3D);
            CHouse2D_API.MoveProductEnd(obj3D);

            if (ShareMethods.shareMethods.my3DDragArrow != null)
            {
                ShareMethods.shareMethods.my3DDragArrow.setArrowPosition();
            }
        }
    }

    /// <summary>
    /// Swaps both texture sides, A and B, of one wall or a list of walls, then reapplies every
    /// changed wall in one SetAllWallTexture coroutine. It also serves ChangeWallTexture records.
    /// </summary>
    private void undoOrRedoAddWallTexture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        List<RoomWallDto> roomWallDtos = new List<RoomWallDto>();
        if (!string.IsNullOrEmpty(_data.wallDtoJsonStr))
        {
            RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(_data.wallDtoJsonStr);
            if (_wallDto != null)
            {
                RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_wallDto.gUID);
                if (wallDto != null)
                {
                    string upWallDtoJson = JsonConvert.SerializeObject(wallDto);
                    _data.wallDtoJsonStr = upWallDtoJson;
                    wallDto.isTextureA = _wallDto.isTextureA;
                    wallDto.WallmeshATextureID = _wallDto.WallmeshATextureID;
                    wallDto.WallmeshAcolor = _wallDto.WallmeshAcolor;
                    wallDto.CreateStatus_MeshA = _wallDto.CreateStatus_MeshA;
                    // Each side gets a new MyTextureDto filled from the stored one, so a null
                    // stored texture leaves an empty DTO instead of null.
                    wallDto.WallMeshATex = new MyTextureDto();
                    if (_wallDto.WallMeshATex != null)
                    {
                        changeMyTextureDto(wallDto.WallMeshATex, _wallDto.WallMeshATex);
                    }

                    wallDto.isTextureB = _wallDto.isTextureB;
                    wallDto.WallmeshBTextureID = _wallDto.WallmeshBTextureID;
                    wallDto.WallmeshBcolor = _wallDto.WallmeshBcolor;
                    wallDto.CreateStatus_MeshB = _wallDto.CreateStatus_MeshB;
                    wallDto.WallMeshBTex = new MyTextureDto();
                    if (_wallDto.WallMeshBTex != null)
                    {
                        changeMyTextureDto(wallDto.WallMeshBTex, _wallDto.WallMeshBTex);
                    }

                    roomWallDtos.Add(wallDto);
                }
            }
        }
        else if (_data.wallDtoJsonList != null && _data.wallDtoJsonList.Count > 0)
        {
            // For the list form, a new JSON list is built from the live walls. Walls that can no
            // longer be found are left out of it, so later calls skip them.
            List<string> wallJsonList = new List<string>();
            foreach (var item in _data.wallDtoJsonList)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(item);
                if (_wallDto != null)
                {
                    RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_wallDto.gUID);
                    if (wallDto != null)
                    {
                        string wallDtoJson = JsonConvert.SerializeObject(wallDto);
                        wallJsonList.Add(wallDtoJson);
                        wallDto.isTextureA = _wallDto.isTextureA;
                        wallDto.WallmeshATextureID = _wallDto.WallmeshATextureID;
                        wallDto.WallmeshAcolor = _wallDto.WallmeshAcolor;
                        wallDto.CreateStatus_MeshA = _wallDto.CreateStatus_MeshA;
                        wallDto.WallMeshATex = new MyTextureDto();
                        if (_wallDto.WallMeshATex != null)
                        {
                            changeMyTextureDto(wallDto.WallMeshATex, _wallDto.WallMeshATex);
                        }

                        wallDto.isTextureB = _wallDto.isTextureB;
                        wallDto.WallmeshBTextureID = _wallDto.WallmeshBTextureID;
                        wallDto.WallmeshBcolor = _wallDto.WallmeshBcolor;
                        wallDto.CreateStatus_MeshB = _wallDto.CreateStatus_MeshB;
                        wallDto.WallMeshBTex = new MyTextureDto();
                        if (_wallDto.WallMeshBTex != null)
                        {
                            changeMyTextureDto(wallDto.WallMeshBTex, _wallDto.WallMeshBTex);
                        }

                        roomWallDtos.Add(wallDto);
                    }
                }
            }
            // Clear empties the list instance the record was created with, which is the one passed
            // to InsertOperation, before the new list replaces it.
            _data.wallDtoJsonList.Clear();
            _data.wallDtoJsonList = wallJsonList;
        }

        if (roomWallDtos.Count > 0)
        {
            StartCoroutine(DrawRoomScript.drawRoomScript.SetAllWallTexture(roomWallDtos, null));
        }
    }

    /// <summary>
    /// Same swap as the wall texture handler, but only the TiJiaoXian fields (for AddTiJiaoXian) or
    /// the DingXian fields (for AddDingXian) are copied on sides A and B. Each wall that has a 3D
    /// object has those lines rebuilt.
    /// </summary>
    private void undoOrRedoAddTiJiaoXianAndDingXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        List<RoomWallDto> roomWallDtos = new List<RoomWallDto>();
        if (!string.IsNullOrEmpty(_data.wallDtoJsonStr))
        {
            RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(_data.wallDtoJsonStr);
            if (_wallDto != null)
            {
                RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_wallDto.gUID);
                if (wallDto != null)
                {
                    string upWallDtoJson = JsonConvert.SerializeObject(wallDto);
                    _data.wallDtoJsonStr = upWallDtoJson;

                    if (_data.type == ThreeDUndoOrRedoType.AddTiJiaoXian)
                    {
                        wallDto.WallMeshATiJiaoXianID = _wallDto.WallMeshATiJiaoXianID;
                        wallDto.WallMeshATiJiaoXianHeight = _wallDto.WallMeshATiJiaoXianHeight;
                        wallDto.WallMeshATiJiaoXianArea = _wallDto.WallMeshATiJiaoXianArea;

                        wallDto.WallMeshBTiJiaoXianID = _wallDto.WallMeshBTiJiaoXianID;
                        wallDto.WallMeshBTiJiaoXianHeight = _wallDto.WallMeshBTiJiaoXianHeight;
                        wallDto.WallMeshBTiJiaoXianArea = _wallDto.WallMeshBTiJiaoXianArea;
                    }
                    else if (_data.type == ThreeDUndoOrRedoType.AddDingXian)
                    {
                        wallDto.WallMeshADingXianID = _wallDto.WallMeshADingXianID;
                        wallDto.WallMeshADingXianHeight = _wallDto.WallMeshADingXianHeight;
                        wallDto.WallMeshADingXianArea = _wallDto.WallMeshADingXianArea;

                        wallDto.WallMeshBDingXianID = _wallDto.WallMeshBDingXianID;
                        wallDto.WallMeshBDingXianHeight = _wallDto.WallMeshBDingXianHeight;
                        wallDto.WallMeshBDingXianArea = _wallDto.WallMeshBDingXianArea;
                    }

                    roomWallDtos.Add(wallDto);
                }
            }
        }
        else if (_data.wallDtoJsonList != null && _data.wallDtoJsonList.Count > 0)
        {
            List<string> wallJsonList = new List<string>();
            foreach (var item in _data.wallDtoJsonList)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(item);
                if (_wallDto != null)
                {
                    RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_wallDto.gUID);
                    if (wallDto != null)
                    {
                        string wallDtoJson = JsonConvert.SerializeObject(wallDto);
                        wallJsonList.Add(wallDtoJson);
                        if (_data.type == ThreeDUndoOrRedoType.AddTiJiaoXian)
                        {
                            wallDto.WallMeshATiJiaoXianID = _wallDto.WallMeshATiJiaoXianID;
                            wallDto.WallMeshATiJiaoXianHeight = _wallDto.WallMeshATiJiaoXianHeight;
                            wallDto.WallMeshATiJiaoXianArea = _wallDto.WallMeshATiJiaoXianArea;

                            wallDto.WallMeshBTiJiaoXianID = _wallDto.WallMeshBTiJiaoXianID;
                            wallDto.WallMeshBTiJiaoXianHeight = _wallDto.WallMeshBTiJiaoXianHeight;
                            wallDto.WallMeshBTiJiaoXianArea = _wallDto.WallMeshBTiJiaoXianArea;
                        }
                        else if (_data.type == ThreeDUndoOrRedoType.AddDingXian)
                        {
                            wallDto.WallMeshADingXianID = _wallDto.WallMeshADingXianID;
                            wallDto.WallMeshADingXianHeight = _wallDto.WallMeshADingXianHeight;
                            wallDto.WallMeshADingXianArea = _wallDto.WallMeshADingXianArea;

                            wallDto.WallMeshBDingXianID = _wallDto.WallMeshBDingXianID;
                            wallDto.WallMeshBDingXianHeight = _wallDto.WallMeshBDingXianHeight;
                            wallDto.WallMeshBDingXianArea = _wallDto.WallMeshBDingXianArea;
                        }
                        roomWallDtos.Add(wallDto);
                    }
                }
            }
            _data.wallDtoJsonList.Clear();
            _data.wallDtoJsonList = wallJsonList;
        }

        // Each wall is rebuilt by CreateTiJiaoXianAndDingXianByData from its updated data, and
        // walls without a 3D object are skipped.
        if (roomWallDtos.Count > 0)
        {
            foreach (var item in roomWallDtos)
            {
                GameObject wallObj = ShareMethods.GetWall3DGObj(item);
                if (wallObj != null)
                {
                    CHouse3D.cHouse3D.CreateTiJiaoXianAndDingXianByData(item, wallObj);
                }
            }
        }
    }

    /// <summary>
    /// Swaps a wall's YaoXian list. Every existing YaoXian is deleted from the scene and the list
    /// is cleared, then clones of the stored entries are added and the wall's YaoXian objects are
    /// refreshed.
    /// </summary>
    private void undoOrRedoAddYaoXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        List<RoomWallDto> roomWallDtos = new List<RoomWallDto>();
        if (!string.IsNullOrEmpty(_data.wallDtoJsonStr))
        {
            RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(_data.wallDtoJsonStr);
            if (_wallDto != null)
            {
                RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_wallDto.gUID);
                if (wallDto != null)
                {
                    string upWallDtoJson = JsonConvert.SerializeObject(wallDto);
                    _data.wallDtoJsonStr = upWallDtoJson;

                    if (wallDto.YaoXianList != null)
                    {
                        foreach (var item in wallDto.YaoXianList)
                        {
                            if (item != null)
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(item, true);
                            }
                        }
                        wallDto.YaoXianList.Clear();
                    }
                    if (_wallDto.YaoXianList != null && _wallDto.YaoXianList.Count > 0)
                    {
                        foreach (var item in _wallDto.YaoXianList)
                        {
                            if (item != null)
                            {
                                wallDto.YaoXianList.Add(item.Clone());
                            }
                        }
                    }

                    roomWallDtos.Add(wallDto);
                }
            }
        }
        else if (_data.wallDtoJsonList != null && _data.wallDtoJsonList.Count > 0)
        {
            // The list form repeats the single-wall steps for each wall and then replaces the
            // record's list with fresh snapshots.
            List<string> wallJsonList = new List<string>();
            foreach (var item in _data.wallDtoJsonList)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(item);
                if (_wallDto != null)
                {
                    RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_wallDto.gUID);
                    if (wallDto != null)
                    {
                        string wallDtoJson = JsonConvert.SerializeObject(wallDto);
                        wallJsonList.Add(wallDtoJson);
                        if (wallDto.YaoXianList != null)
                        {
                            foreach (var item1 in wallDto.YaoXianList)
                            {
                                if (item1 != null)
                                {
                                    DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(item1, true);
                                }
                            }
                            wallDto.YaoXianList.Clear();
                        }
                        if (_wallDto.YaoXianList != null && _wallDto.YaoXianList.Count > 0)
                        {
                            foreach (var item1 in _wallDto.YaoXianList)
                            {
                                if (item1 != null)
                                {
                                    wallDto.YaoXianList.Add(item1.Clone());
                                }
                            }
                        }
                        roomWallDtos.Add(wallDto);
                    }
                }
            }
            _data.wallDtoJsonList.Clear();
            _data.wallDtoJsonList = wallJsonList;
        }

        if (roomWallDtos.Count > 0)
        {
            foreach (var item in roomWallDtos)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(item, true);
            }
        }
    }

    /// <summary>
    /// Swaps the coordinate and the ProductFloor texture fields of a ShiGaoXian product, then
    /// reapplies them through setShiGaoXian.
    /// </summary>
    private void undoOrRedoAddShiGaoXianTexture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(_data.proDtoJsonStr);
            RoomProductDto currentPro = ShareMethods.GetProductDataByGUID(_proDto.gUID);
            _data.proDtoJsonStr = JsonConvert.SerializeObject(currentPro);
            currentPro.coordinate = _proDto.coordinate;
            currentPro.ProductFloor.ProductID = _proDto.ProductFloor.ProductID;
            currentPro.ProductFloor.ProductTexURL = _proDto.ProductFloor.ProductTexURL;
            currentPro.ProductFloor.TexAngle = _proDto.ProductFloor.TexAngle;
            currentPro.ProductFloor.TexOffset = _proDto.ProductFloor.TexOffset;
            currentPro.ProductFloor.TexSize = _proDto.ProductFloor.TexSize;

            GameObject obj3D = ShareMethods.GetProduct3DGObj(currentPro.gUID);
            DownloadAndCreateAssect.downloadAndCreateAssect.setShiGaoXian(obj3D, currentPro);
        }
    }

    /// <summary>
    /// Swaps a pillar's LiangZhu texture fields. Every part not named _xnt is first reset to no
    /// texture and a light grey of 240/255 per channel. The texture is then rebuilt only when a
    /// texture ID is set, so an empty ID leaves the pillar plain.
    /// </summary>
    private void undoOrRedoOnPillar_AddWallTexture(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(_data.proDtoJsonStr);
            RoomProductDto currentPro = ShareMethods.GetProductDataByGUID(_proDto.gUID);
            _data.proDtoJsonStr = JsonConvert.SerializeObject(currentPro);
            currentPro.liangZhuTexProID = _proDto.liangZhuTexProID;
            currentPro.liangZhuTexProImgDownloadURL = _proDto.liangZhuTexProImgDownloadURL;
            currentPro.liangZhuTexProTexWidth = _proDto.liangZhuTexProTexWidth;
            currentPro.liangZhuTexProTexHeight = _proDto.liangZhuTexProTexHeight;

            GameObject obj3D = ShareMethods.GetProduct3DGObj(currentPro.gUID);
            if (obj3D != null && obj3D.transform.childCount > 0 && obj3D.transform.GetChild(0) != null)
            {
                GameObject subObj = obj3D.transform.GetChild(0).gameObject;
                for (int i = 0; i < subObj.transform.childCount; i++)
                {
                    GameObject obj = subObj.transform.GetChild(i).gameObject;
                    if (!obj.name.ToLower().Contains("_xnt"))
                    {
                        obj.GetComponent<Renderer>().material.mainTexture = null;
                        obj.GetComponent<Renderer>().material.color = new Color(240f / 255f, 240f / 255f, 240f / 255f);
                    }
                }

                if (!string.IsNullOrEmpty(currentPro.liangZhuTexProID) && obj3D != null)
                {
                    // The product looked up here is the pillar's own productID, not the texture
                    // ID.
                    Products prd = CSencesController.Instance.fnGetProducts(currentPro.productID);
                    DownloadAndCreateAssect.downloadAndCreateAssect.createLiangZhuMeshTexture(prd, obj3D, currentPro);
                }
            }
        }
    }

    /// <summary>
    /// Swaps both the TiJiaoXian and DingXian fields of a pillar, then rebuilds only the one named
    /// by the record type. ChangeTiJiaoXian and ChangeDingXian are accepted because
    /// undoOrRedoChangeTiJiaoXianOrDingXian forwards product records here.
    /// </summary>
    private void undoOrRedoOnPillar_AddTiJiaoXianOrDingXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(_data.proDtoJsonStr);
            RoomProductDto currentPro = ShareMethods.GetProductDataByGUID(_proDto.gUID);
            _data.proDtoJsonStr = JsonConvert.SerializeObject(currentPro);
            currentPro.zhuZiTiJiaoXianID = _proDto.zhuZiTiJiaoXianID;
            currentPro.zhuZiTiJiaoXianHeight = _proDto.zhuZiTiJiaoXianHeight;

            currentPro.zhuZiDingXianID = _proDto.zhuZiDingXianID;
            currentPro.zhuZiDingXianHeight = _proDto.zhuZiDingXianHeight;

            GameObject obj3D = ShareMethods.GetProduct3DGObj(currentPro.gUID);
            // The line is attached to the pillar's first child and named by the pillar GUID plus
            // _TiJiaoXian or _DingXian.
            if (obj3D != null && obj3D.transform.childCount > 0 && obj3D.transform.GetChild(0) != null)
            {
                if (_data.type == ThreeDUndoOrRedoType.OnPillar_AddTiJiaoXian || _data.type == ThreeDUndoOrRedoType.ChangeTiJiaoXian)
                {
                    //创建梯脚线
                    Products prd = CSencesController.Instance.fnGetProducts(currentPro.zhuZiTiJiaoXianID);
                    CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(currentPro, currentPro.gUID + "_TiJiaoXian", obj3D.transform.GetChild(0).gameObject, prd, currentPro.zhuZiTiJiaoXianHeight, true, true);

                }
                else if (_data.type == ThreeDUndoOrRedoType.OnPillar_AddDingXian || _data.type == ThreeDUndoOrRedoType.ChangeDingXian)
                {
                    //创建顶角线
                    Products prd = CSencesController.Instance.fnGetProducts(currentPro.zhuZiDingXianID);
                    CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(currentPro, currentPro.gUID + "_DingXian", obj3D.transform.GetChild(0).gameObject, prd, currentPro.zhuZiDingXianHeight, true, true);

                }
            }
        }
    }

    /// <summary>
    /// Swaps a pillar's YaoXian list the same way the wall version does, then recreates the
    /// pillar's YaoXian objects. undoOrRedoChangeYaoXian also forwards product records here.
    /// </summary>
    private void undoOrRedoOnPillar_AddYaoXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(_data.proDtoJsonStr);
            RoomProductDto currentPro = ShareMethods.GetProductDataByGUID(_proDto.gUID);
            _data.proDtoJsonStr = JsonConvert.SerializeObject(currentPro);
            if (currentPro.zhuZiYaoXianList != null)
            {
                foreach (var item in currentPro.zhuZiYaoXianList)
                {
                    if (item != null)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(item, true);
                    }
                }
                currentPro.zhuZiYaoXianList.Clear();
            }
            if (_proDto.zhuZiYaoXianList != null && _proDto.zhuZiYaoXianList.Count > 0)
            {
                foreach (var item in _proDto.zhuZiYaoXianList)
                {
                    if (item != null)
                    {
                        Debug.Log("_yaoXian guid = " + item.GUID + " _yaoXian = " + item.MarginFloor);
                        currentPro.zhuZiYaoXianList.Add(item.Clone());
                    }
                }
            }

            DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianGObjToZhuZi(currentPro);
        }
    }

    /// <summary>
    /// Not a swap. Group records go to UndoAddGroup or RedoAddGroup. When the group list is empty,
    /// the product list is handled like added furniture without bedding. The insert overload always
    /// creates both lists, so the Count checks choose the branch.
    /// </summary>
    private void undoOrRedoAddAroundChair(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (_data.groupDtosJson != null && _data.groupDtosJson.Count > 0)
        {
            foreach (var json in _data.groupDtosJson)
            {
                HouseGroupProduct _group = LitJson.JsonMapper.ToObject<HouseGroupProduct>(json);
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    UndoAddGroup(_group);
                }
                else
                {
                    RedoAddGroup(_group);
                }
            }
        }
        else if (_data.proDtoJsonList != null && _data.proDtoJsonList.Count > 0)
        {
            foreach (var pro in _data.proDtoJsonList)
            {
                RoomProductDto _proDto = LitJson.JsonMapper.ToObject<RoomProductDto>(pro);
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    UndoAddFurniture(_proDto, null);
                }
                else if (status == UndoOrRedoStatus.RedoStatus)
                {
                    RedoAddFurniture(_proDto, null);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the position, rotation, flip and delete state of each listed group, then revives,
    /// deletes or repositions the group to match.
    /// </summary>
    private void undoOrRedoChangeGroup(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        List<string> groupDtosJson = new List<string>();
        if (_data.groupDtosJson != null && _data.groupDtosJson.Count > 0)
        {
            foreach (var json in _data.groupDtosJson)
            {
                HouseGroupProduct _group = JsonConvert.DeserializeObject<HouseGroupProduct>(json);
                HouseGroupProduct currentGroup = null;
                foreach (var group in ShareMethods.currentProgramData.groupProductList)
                {
                    if (group == null)
                    {
                        continue;
                    }
                    if (group.GUID == _group.GUID)
                    {
                        currentGroup = group;
                        break;
                    }
                }

                // A group missing from the program data ends the whole call, and the record's
                // group list is then not rewritten.
                if (currentGroup == null)
                {
                    return;
                }

                groupDtosJson.Add(JsonConvert.SerializeObject(currentGroup));
                bool isRedoAdd = false;
                // isRedoAdd marks a change in DeleteStatus, and only a change to 0 triggers
                // RedoAddGroup.
                if (currentGroup.DeleteStatus != _group.DeleteStatus)
                {
                    isRedoAdd = true;
                }

                currentGroup.DeleteStatus = _group.DeleteStatus;
                currentGroup.FlipStatus = _group.FlipStatus;
                currentGroup.angel = _group.angel;
                currentGroup.coordinate = _group.coordinate;
                currentGroup.marginFloor = _group.marginFloor;

                if (currentGroup.DeleteStatus == 0 && isRedoAdd)
                {
                    RedoAddGroup(currentGroup);
                }
                else if (currentGroup.DeleteStatus == 1)
                {
                    // DeleteStatus 1 deletes the group whether or not the status changed.
                    GroupController.Instance.delGroup(currentGroup, currentGroup, true, false);
                }
                else
                {
                    GameObject group2d = GroupController.Instance.getGroupNodeObjIn2D(currentGroup.GUID);
                    GameObject group3d = GroupController.Instance.getGroupNodeObjIn3D(currentGroup.GUID);
                    // The coordinate parts default to 0 when they are missing or cannot be parsed.
                    string[] coordinateStr = currentGroup.coordinate.Split('_');
                    float pos_0 = 0;
                    float pos_1 = 0;
                    if (!string.IsNullOrEmpty(currentGroup.coordinate) && coordinateStr.Length >= 2)
                    {
                        float.TryParse(coordinateStr[0], out pos_0);
                        float.TryParse(coordinateStr[1], out pos_1);
                    }

                    if (group2d != null)
                    {
                        group2d.transform.localPosition = new Vector3(pos_0, pos_1, group2d.transform.localPosition.z);
                        ChangeProduct.Instance.MirrorOverturn(currentGroup.FlipStatus, group2d, false, true);
                        group2d.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (float)currentGroup.angel));
                    }

                    if (group3d != null)
                    {
                        group3d.transform.localPosition = new Vector3(pos_0 / ShareMethods.exceptNum, ((float)currentGroup.marginFloor / ShareMethods.exceptNum), pos_1 / ShareMethods.exceptNum);
                        if (ShareMethods.shareMethods.my3DDragArrow != null)
                        {
                            ShareMethods.shareMethods.my3DDragArrow.setMyLocalPos();
                        }
                        ChangeProduct.Instance.MirrorOverturn(currentGroup.FlipStatus, group3d, true, true);
                        // The 3D yaw is the negated 2D angle: angel 90 gives a 2D Z rotation of 90
                        // and a 3D Y rotation of −90.
                        group3d.transform.localEulerAngles = new Vector3(0, -(float)currentGroup.angel, 0);
                    }
                }
            }
            // The record's list is replaced by the snapshots taken before each copy.
            _data.groupDtosJson.Clear();
            _data.groupDtosJson = new List<string>(groupDtosJson);
        }
    }

    /// <summary>
    /// Swaps the DeleteStatus and AroundRadian of one surround arrangement, then reapplies the
    /// radian through the first GUID in SubProGUIDs.
    /// </summary>
    private void undoOrRedoChangeAroundChair(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.houseProAroundJsonStr))
        {
            HouseProAround _proAround = JsonConvert.DeserializeObject<HouseProAround>(_data.houseProAroundJsonStr);
            HouseProAround currentPro = null;
            if (ShareMethods.currentProgramData.proAroundList != null && ShareMethods.currentProgramData.proAroundList.Count > 0)
            {
                foreach (var item in ShareMethods.currentProgramData.proAroundList)
                {
                    if (item.GUID == _proAround.GUID)
                    {
                        currentPro = item;
                        break;
                    }
                }
            }

            _data.houseProAroundJsonStr = JsonConvert.SerializeObject(currentPro);
            currentPro.DeleteStatus = _proAround.DeleteStatus;
            currentPro.AroundRadian = _proAround.AroundRadian;
            // Split always returns at least one element, so the call is made even when SubProGUIDs
            // is empty, with an empty GUID.
            string[] guids = currentPro.SubProGUIDs.Split(',');
            if (guids.Length > 0)
            {
                ChangeProduct.Instance.ChangeSurroundDeskChairRadian(guids[0], (float)currentPro.AroundRadian, false);
            }
        }
    }

    /// <summary>
    /// For a wall record, the stored wall's TiJiaoXian or DingXian values are copied onto every
    /// qualifying wall of the clicked room, not only onto the stored wall. Only the stored wall's
    /// snapshot is written back. A product record goes to the pillar handler.
    /// </summary>
    private void undoOrRedoChangeTiJiaoXianOrDingXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.wallDtoJsonStr))
        {
            RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(_data.wallDtoJsonStr);
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            List<RoomWallDto> roomWallDtos = new List<RoomWallDto>();
            foreach (var item in ShareMethods.currentProgramData.WallList)
            {
                if (item == null || item.DeleteStatus == 1)
                {
                    continue;
                }
                GameObject obj = ShareMethods.getWallObjectByGUID(item.gUID);
                if (obj == null)
                {
                    continue;
                }

                // Only the wall with the stored GUID is snapshotted, although every qualifying
                // wall is changed.
                if (item.gUID == _wallDto.gUID)
                {
                    _data.wallDtoJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(item);
                }
                // A wall outside the room's WallGUIDList is kept only when both its A and B meshes
                // belong to the clicked room.
                if (!roomDto.WallGUIDList.Contains(item.gUID))
                {
                    GameObject A = ShareMethods.GetSubGameObjectBySubName(obj, "WallMesh_A");
                    GameObject B = ShareMethods.GetSubGameObjectBySubName(obj, "WallMesh_B");
                    RoomDto roomDtoA = ShareMethods.GetWallMeshInRoom(item, A);
                    RoomDto roomDtoB = ShareMethods.GetWallMeshInRoom(item, B);
                    if (roomDtoA == null || roomDtoA.gUID != roomDto.gUID || roomDtoB == null || roomDtoB.gUID != roomDto.gUID)
                    {
                        continue;
                    }
                }

                // With ProviderVersion 2, only the A side changes. Otherwise each side changes
                // only when that side's mesh belongs to the clicked room.
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    if (_data.type == ThreeDUndoOrRedoType.ChangeTiJiaoXian)
                    {
                        item.WallMeshATiJiaoXianID = _wallDto.WallMeshATiJiaoXianID;
                        item.WallMeshATiJiaoXianHeight = _wallDto.WallMeshATiJiaoXianHeight;
                        item.WallMeshATiJiaoXianArea = _wallDto.WallMeshATiJiaoXianArea;
                    }
                    else if (_data.type == ThreeDUndoOrRedoType.ChangeDingXian)
                    {
                        item.WallMeshADingXianID = _wallDto.WallMeshADingXianID;
                        item.WallMeshADingXianHeight = _wallDto.WallMeshADingXianHeight;
                        item.WallMeshADingXianArea = _wallDto.WallMeshADingXianArea;
                    }
                }
                else
                {
                    GameObject A = ShareMethods.GetSubGameObjectBySubName(obj, "WallMesh_A");
                    GameObject B = ShareMethods.GetSubGameObjectBySubName(obj, "WallMesh_B");
                    RoomDto roomDtoA = ShareMethods.GetWallMeshInRoom(item, A);
                    RoomDto roomDtoB = ShareMethods.GetWallMeshInRoom(item, B);
                    if (roomDtoA != null && roomDtoA.gUID == roomDto.gUID && A != null)
                    {
                        if (_data.type == ThreeDUndoOrRedoType.ChangeTiJiaoXian)
                        {
                            item.WallMeshATiJiaoXianID = _wallDto.WallMeshATiJiaoXianID;
                            item.WallMeshATiJiaoXianHeight = _wallDto.WallMeshATiJiaoXianHeight;
                            item.WallMeshATiJiaoXianArea = _wallDto.WallMeshATiJiaoXianArea;
                        }
                        else if (_data.type == ThreeDUndoOrRedoType.ChangeDingXian)
                        {
                            item.WallMeshADingXianID = _wallDto.WallMeshADingXianID;
                            item.WallMeshADingXianHeight = _wallDto.WallMeshADingXianHeight;
                            item.WallMeshADingXianArea = _wallDto.WallMeshADingXianArea;
                        }
                    }
                    if (roomDtoB != null && roomDtoB.gUID == roomDto.gUID && B != null)
                    {
                        if (_data.type == ThreeDUndoOrRedoType.ChangeTiJiaoXian)
                        {
                            item.WallMeshBTiJiaoXianID = _wallDto.WallMeshBTiJiaoXianID;
                            item.WallMeshBTiJiaoXianHeight = _wallDto.WallMeshBTiJiaoXianHeight;
                            item.WallMeshBTiJiaoXianArea = _wallDto.WallMeshBTiJiaoXianArea;
                        }
                        else if (_data.type == ThreeDUndoOrRedoType.ChangeDingXian)
                        {
                            item.WallMeshBDingXianID = _wallDto.WallMeshBDingXianID;
                            item.WallMeshBDingXianHeight = _wallDto.WallMeshBDingXianHeight;
                            item.WallMeshBDingXianArea = _wallDto.WallMeshBDingXianArea;
                        }
                    }
                }
                roomWallDtos.Add(item);
            }
            if (roomWallDtos.Count > 0)
            {
                foreach (var item in roomWallDtos)
                {
                    GameObject wallObj = ShareMethods.GetWall3DGObj(item);
                    if (wallObj != null)
                    {
                        CHouse3D.cHouse3D.CreateTiJiaoXianAndDingXianByData(item, wallObj);
                    }
                }
            }
        }
        else if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            undoOrRedoOnPillar_AddTiJiaoXianOrDingXian(_data, status);
        }
    }

    /// <summary>
    /// Product records go to the pillar YaoXian handler. Otherwise each stored YaoXian is swapped
    /// with its live DTO by GUID, and each wall touched is refreshed once.
    /// </summary>
    private void undoOrRedoChangeYaoXian(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.proDtoJsonStr))
        {
            undoOrRedoOnPillar_AddYaoXian(_data, status);
        }
        else if (_data.yaoXianDtoList != null && _data.yaoXianDtoList.Count > 0)
        {
            List<string> _yaoXianJSon = new List<string>();
            List<RoomWallDto> wallList = new List<RoomWallDto>();
            foreach (var json in _data.yaoXianDtoList)
            {
                YaoXianDto _yaoXian = JsonConvert.DeserializeObject<YaoXianDto>(json);
                YaoXianDto cur_yaoXian = ShareMethods.shareMethods.getYaoXianDtoByGUID(_yaoXian.GUID);
                _yaoXianJSon.Add(JsonConvert.SerializeObject(cur_yaoXian));
                cur_yaoXian.DeleteStatus = _yaoXian.DeleteStatus;
                cur_yaoXian.MarginFloor = _yaoXian.MarginFloor;
                cur_yaoXian.Width = _yaoXian.Width;
                if (_yaoXian.YaoXianTex != null)
                {
                    // The texture fields are copied into the live YaoXianTex and WallTex objects
                    // themselves, not into new ones.
                    changeMyTextureDto(cur_yaoXian.YaoXianTex, _yaoXian.YaoXianTex);
                }
                if (_yaoXian.WallTex != null)
                {
                    changeMyTextureDto(cur_yaoXian.WallTex, _yaoXian.WallTex);
                }
                RoomWallDto wall = ShareMethods.GetWallDataByGUID(cur_yaoXian.WallGUID);
                // Each wall is collected once, even when several YaoXian lie on it.
                if (!wallList.Contains(wall))
                {
                    wallList.Add(wall);
                }
            }

            _data.yaoXianDtoList.Clear();
            _data.yaoXianDtoList = new List<string>(_yaoXianJSon);

            // On each wall, YaoXian with DeleteStatus 1 are removed from the scene, and the wall
            // is refreshed only when at least one YaoXian is still live.
            foreach (var item in wallList)
            {
                bool createNew = false;
                foreach (var item1 in item.YaoXianList)
                {
                    if (item1 == null)
                    {
                        continue;
                    }
                    if (item1.DeleteStatus == 1)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(item1);
                    }
                    else
                    {
                        createNew = true;
                    }
                }
                if (createNew)
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(item, true);
                }
            }
        }
    }

    /// <summary>
    /// Not a swap. Undo hides a custom image by setting State 1 and, for a JuZhong image,
    /// destroying its scene object named by gUID. Redo sets State 0 and recreates the image in 3D.
    /// </summary>
    private void undoOrRedoAddCustomerImage(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.customImageDtoJson))
        {
            HouseUsedCustomImage _customerImage = JsonConvert.DeserializeObject<HouseUsedCustomImage>(_data.customImageDtoJson);
            HouseUsedCustomImage currentUsedCustomImage = null;

            foreach (var item in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (item == null)
                {
                    continue;
                }
                if (_customerImage.gUID == item.gUID)
                {
                    currentUsedCustomImage = item;
                    break;
                }
            }

            if (_customerImage != null && currentUsedCustomImage != null)
            {
                if (status == UndoOrRedoStatus.UndoStatus)
                {
                    currentUsedCustomImage.State = 1;
                    if (currentUsedCustomImage.ShowType == CustomImageType.JuZhong && GameObject.Find(currentUsedCustomImage.gUID) != null)
                    {
                        GameObject obj3d = GameObject.Find(currentUsedCustomImage.gUID);
                        if (obj3d != null)
                        {
                            GameObject.DestroyImmediate(obj3d);
                        }
                    }
                }
                else
                {
                    currentUsedCustomImage.State = 0;
                    StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(currentUsedCustomImage, true, false));
                }
            }
        }
    }

    /// <summary>
    /// Swaps a custom image and the states of all other images. It then decides from the old and
    /// new ShowType and State whether the surface under the image (wall, floor, ceiling, BoDaXian
    /// or YaoXian area) must be restored as well.
    /// </summary>
    private void undoOrRedoChangeCustomerImage(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (!string.IsNullOrEmpty(_data.customImageDtoJson))
        {
            HouseUsedCustomImage _customerImage = JsonConvert.DeserializeObject<HouseUsedCustomImage>(_data.customImageDtoJson);
            HouseUsedCustomImage currentUsedCustomImage = null;

            foreach (var item in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (item == null)
                {
                    continue;
                }
                if (_customerImage.gUID == item.gUID)
                {
                    currentUsedCustomImage = item;
                    break;
                }
            }

            if (_customerImage != null && currentUsedCustomImage != null)
            {
                // Snapshot of every other image, excluding the edited one, to be stored for the
                // next call.
                List<string> userCustomerImageJson = new List<string>();
                if (ShareMethods.currentProgramData.HouseUsedCustomImage != null)
                {
                    foreach (var item in ShareMethods.currentProgramData.HouseUsedCustomImage)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        if (currentUsedCustomImage != null && currentUsedCustomImage.gUID == item.gUID)
                        {
                            continue;
                        }
                        userCustomerImageJson.Add(JsonConvert.SerializeObject(item));
                    }
                }

                // Only State is restored for the other images, and their other fields are left as
                // they are.
                if (_data.customImageDtoListJson != null)
                {
                    foreach (var item in _data.customImageDtoListJson)
                    {
                        HouseUsedCustomImage _curImage = JsonConvert.DeserializeObject<HouseUsedCustomImage>(item);
                        foreach (var image in ShareMethods.currentProgramData.HouseUsedCustomImage)
                        {
                            if (image == null)
                            {
                                continue;
                            }
                            if (_curImage != null && _curImage.gUID == image.gUID)
                            {
                                image.State = _curImage.State;
                                break;
                            }
                        }
                    }
                    _data.customImageDtoListJson.Clear();
                }
                _data.customImageDtoListJson = userCustomerImageJson;

                bool moreOperation = false;
                // Extra surface work is needed when ShowType changes to or from JuZhong, or when
                // the stored ShowType is Default or ZhengPu. Example: a live Default image with a
                // stored JuZhong one sets the flag through the first test.
                if (currentUsedCustomImage.ShowType != _customerImage.ShowType
                    && (currentUsedCustomImage.ShowType == CustomImageType.JuZhong || _customerImage.ShowType == CustomImageType.JuZhong))
                {
                    moreOperation = true;
                }
                else if (_customerImage.ShowType == CustomImageType.Default || _customerImage.ShowType == CustomImageType.ZhengPu)
                {
                    moreOperation = true;
                }

                _data.customImageDtoJson = JsonConvert.SerializeObject(currentUsedCustomImage);
                // All fields are copied, including gUID, which is the same GUID used for the
                // lookup.
                currentUsedCustomImage.gUID = _customerImage.gUID;
                currentUsedCustomImage.HouseLayoutGUID = _customerImage.HouseLayoutGUID;
                currentUsedCustomImage.State = _customerImage.State;
                currentUsedCustomImage.ShowType = _customerImage.ShowType;
                currentUsedCustomImage.ImageGUID = _customerImage.ImageGUID;
                currentUsedCustomImage.WallGUID = _customerImage.WallGUID;
                currentUsedCustomImage.WallMeshName = _customerImage.WallMeshName;
                currentUsedCustomImage.BelongCategory = _customerImage.BelongCategory;
                currentUsedCustomImage.Width = _customerImage.Width;
                currentUsedCustomImage.Height = _customerImage.Height;
                currentUsedCustomImage.coordinate = _customerImage.coordinate;
                currentUsedCustomImage.UVRotate = _customerImage.UVRotate;
                currentUsedCustomImage.MyTex = new MyTextureDto();
                if (_customerImage.MyTex != null)
                {
                    changeMyTextureDto(currentUsedCustomImage.MyTex, _customerImage.MyTex);
                }

                // State 1 destroys a JuZhong image's object and forces the surface work for other
                // show types. Otherwise a JuZhong image is created in 3D, and for other show types
                // any object named by the gUID is destroyed.
                if (currentUsedCustomImage.State == 1)
                {
                    if (currentUsedCustomImage.ShowType == CustomImageType.JuZhong)
                    {
                        GameObject obj3D = GameObject.Find(currentUsedCustomImage.gUID);
                        if (obj3D != null)
                        {
                            GameObject.DestroyImmediate(obj3D);
                        }
                    }
                    else
                    {
                        moreOperation = true;
                    }
                }
                else
                {
                    if (currentUsedCustomImage.ShowType == CustomImageType.JuZhong)
                    {
                        StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(currentUsedCustomImage, true, false));
                    }
                    else
                    {
                        GameObject obj3D = GameObject.Find(currentUsedCustomImage.gUID);
                        if (obj3D != null)
                        {
                            GameObject.DestroyImmediate(obj3D);
                        }
                    }
                }

                if (moreOperation)
                {
                    // Dispatches on BelongCategory in lower case. floor and celling share a
                    // handler, and any other value does nothing.
                    switch (currentUsedCustomImage.BelongCategory.ToLower())
                    {
                        case "wall":
                            undoOrRedoChangeCustomerImage_Wall(_data, status, currentUsedCustomImage);
                            break;
                        case "floor":
                            undoOrRedoChangeCustomerImage_FloorOrCeil(_data, status, currentUsedCustomImage);
                            break;
                        case "celling":
                            undoOrRedoChangeCustomerImage_FloorOrCeil(_data, status, currentUsedCustomImage);
                            break;
                        case "bodaxianfenqu":
                            undoOrRedoChangeCustomerImage_BoDaXianFenQu(_data, status, currentUsedCustomImage);
                            break;
                        case "yaoxianfenqu":
                            undoOrRedoChangeCustomerImage_YaoXianFenQu(_data, status, currentUsedCustomImage);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps the wall record and restores the texture of side A or B, chosen by WallMeshName. A
    /// name containing A, such as WallMesh_A, picks side A; otherwise a name containing B picks
    /// side B. Contains is case-sensitive, so the lowercase a in WallMesh does not count.
    /// </summary>
    private void undoOrRedoChangeCustomerImage_Wall(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status, HouseUsedCustomImage _userCustomImage)
    {
        if (!string.IsNullOrEmpty(_data.wallDtoJsonStr) && _userCustomImage != null)
        {
            RoomWallDto _wallDto = JsonConvert.DeserializeObject<RoomWallDto>(_data.wallDtoJsonStr);
            RoomWallDto wallDtoDto = ShareMethods.GetWallDataByGUID(_wallDto.gUID);
            if (_wallDto != null && wallDtoDto != null)
            {
                _data.wallDtoJsonStr = JsonConvert.SerializeObject(wallDtoDto);
                if (_userCustomImage.WallMeshName.Contains("A"))
                {
                    wallDtoDto.WallMeshATex = new MyTextureDto();
                    if (_wallDto.WallMeshATex != null)
                    {
                        changeMyTextureDto(wallDtoDto.WallMeshATex, _wallDto.WallMeshATex);
                    }
                }
                else if (_userCustomImage.WallMeshName.Contains("B"))
                {
                    wallDtoDto.WallMeshBTex = new MyTextureDto();
                    if (_wallDto.WallMeshBTex != null)
                    {
                        changeMyTextureDto(wallDtoDto.WallMeshBTex, _wallDto.WallMeshBTex);
                    }
                }

                List<RoomWallDto> roomWallDtos = new List<RoomWallDto>();
                roomWallDtos.Add(wallDtoDto);
                if (roomWallDtos.Count > 0)
                {
                    // A one-wall list is passed so the shared SetAllWallTexture coroutine can
                    // redraw this wall.
                    StartCoroutine(DrawRoomScript.drawRoomScript.SetAllWallTexture(roomWallDtos, null));
                }
            }
        }
    }

    /// <summary>
    /// Swaps the room record and restores both the floor and ceiling texture fields, whichever
    /// category led here, then reapplies them through SetChoose3DCeilingFloorTexture.
    /// </summary>
    private void undoOrRedoChangeCustomerImage_FloorOrCeil(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status, HouseUsedCustomImage _userCustomImage)
    {
        if (!string.IsNullOrEmpty(_data.roomDtoJson) && _userCustomImage != null)
        {
            RoomDto _roomDto = JsonConvert.DeserializeObject<RoomDto>(_data.roomDtoJson);
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(_roomDto.gUID);
            if (_roomDto != null && roomDto != null)
            {
                _data.roomDtoJson = JsonConvert.SerializeObject(roomDto);
                roomDto.floorTextureID = _roomDto.floorTextureID;
                roomDto.floorTextureDownloadURL = _roomDto.floorTextureDownloadURL;
                roomDto.floorCategoryID = _roomDto.floorCategoryID;
                roomDto.FloorTex = new MyTextureDto();
                if (_roomDto.FloorTex != null)
                {
                    changeMyTextureDto(roomDto.FloorTex, _roomDto.FloorTex);
                }

                roomDto.ceilingTextureID = _roomDto.ceilingTextureID;
                roomDto.ceilingTextureDownloadURL = _roomDto.ceilingTextureDownloadURL;
                roomDto.CeilingTex = new MyTextureDto();
                if (_roomDto.CeilingTex != null)
                {
                    changeMyTextureDto(roomDto.CeilingTex, _roomDto.CeilingTex);
                }

                StartCoroutine(DrawRoomScript.drawRoomScript.SetChoose3DCeilingFloorTexture(roomDto));
            }
        }
    }

    /// <summary>
    /// Swaps the FloorTex of a BoDaXian area and rebuilds its 3D and 2D objects when its room is
    /// found. The new FloorTex starts with an empty ProductID rather than null, so a null stored
    /// texture leaves an empty ID.
    /// </summary>
    private void undoOrRedoChangeCustomerImage_BoDaXianFenQu(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status, HouseUsedCustomImage _userCustomImage)
    {
        if (!string.IsNullOrEmpty(_data.boDaXianDtoJson) && _userCustomImage != null)
        {
            BoDaXianDto _boDaXianDto = JsonConvert.DeserializeObject<BoDaXianDto>(_data.boDaXianDtoJson);
            BoDaXianDto boDaXianDtoDto = ShareMethods.GetBoDaXianDtoByGUID(_boDaXianDto.GUID);
            if (_boDaXianDto != null && boDaXianDtoDto != null)
            {
                _data.boDaXianDtoJson = JsonConvert.SerializeObject(boDaXianDtoDto);
                boDaXianDtoDto.FloorTex = new MyTextureDto();
                boDaXianDtoDto.FloorTex.ProductID = string.Empty;
                if (_boDaXianDto.FloorTex != null)
                {
                    changeMyTextureDto(boDaXianDtoDto.FloorTex, _boDaXianDto.FloorTex);
                }

                RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(boDaXianDtoDto.RoomGUID);
                if (roomDto != null)
                {
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.createBoDaXianFenQuObj(boDaXianDtoDto, roomDto));
                    StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.createBoDaXianFenQuObj2D(boDaXianDtoDto, roomDto));
                }
            }
        }
    }

    /// <summary>
    /// Swaps the WallTex of one YaoXian on its wall, then removes deleted YaoXian from the scene
    /// and refreshes the wall when any remain live.
    /// </summary>
    private void undoOrRedoChangeCustomerImage_YaoXianFenQu(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status, HouseUsedCustomImage _userCustomImage)
    {
        if (!string.IsNullOrEmpty(_data.yaoXianDtoJson) && _userCustomImage != null)
        {
            YaoXianDto _yaoXian = JsonConvert.DeserializeObject<YaoXianDto>(_data.yaoXianDtoJson);
            RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_yaoXian.WallGUID);
            YaoXianDto _curYaoXian = null;
            if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
            {
                foreach (var item in wallDto.YaoXianList)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    if (item.GUID == _yaoXian.GUID)
                    {
                        _curYaoXian = item;
                        break;
                    }
                }
            }
            if (_yaoXian != null && _curYaoXian != null)
            {
                _data.yaoXianDtoJson = JsonConvert.SerializeObject(_curYaoXian);

                _curYaoXian.WallTex = new MyTextureDto();
                if (_yaoXian.WallTex != null)
                {
                    changeMyTextureDto(_curYaoXian.WallTex, _yaoXian.WallTex);
                }

                if (wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
                {
                    bool createNew = false;
                    foreach (var item in wallDto.YaoXianList)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        if (item.DeleteStatus == 1)
                        {
                            DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(item);
                        }
                        else
                        {
                            createNew = true;
                        }
                    }
                    if (createNew)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(wallDto, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles each listed GuiZaoNi product based on its live DeleteStatus and uses the record only
    /// for GUIDs. Live products are deleted and marked 1, and deleted ones are marked 0 and rebuilt
    /// together. The record then holds the snapshots taken before the toggle.
    /// </summary>
    private void undoOrRedoAddGuiZaoNi(calvovik3DUndoAndRedoData _data, UndoOrRedoStatus status)
    {
        if (_data.proDtoJsonList != null && _data.proDtoJsonList.Count > 0)
        {
            List<string> jsonlist = new List<string>();
            List<RoomProductDto> roomproductLIst = new List<RoomProductDto>();
            string productId = null;
            foreach (var item in _data.proDtoJsonList)
            {
                RoomProductDto _proDto = JsonConvert.DeserializeObject<RoomProductDto>(item);
                if (_proDto != null)
                {
                    RoomProductDto currentPro = ShareMethods.GetProductDataByGUID(_proDto.gUID);
                    jsonlist.Add(JsonConvert.SerializeObject(currentPro));
                    if (currentPro.DeleteStatus == 0)
                    {
                        GameObject obj3D = ShareMethods.GetProduct3DGObj(currentPro.gUID);
                        if (obj3D != null)
                        {
                            ChangeProduct.Instance.DeleteFurniture(obj3D, false, true);
                        }
                        currentPro.DeleteStatus = 1;
                    }
                    else
                    {
                        currentPro.DeleteStatus = 0;
                        DownloadAndCreateAssect.downloadAndCreateAssect.allWallGuiZaoNiChanPin.Add(currentPro);
                        roomproductLIst.Add(currentPro);
                        // The first non-empty productID among the revived products is used for the
                        // whole batch.
                        if (string.IsNullOrEmpty(productId) && !string.IsNullOrEmpty(currentPro.productID))
                        {
                            productId = currentPro.productID;
                        }
                    }
                }
            }
            if (roomproductLIst.Count > 0 && !string.IsNullOrEmpty(productId))
            {
                Products pro = CSencesController.Instance.fnGetProducts(productId);
                // A single loading-box call creates all revived products from that one product.
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateGuiZaoNiProLoadingBox(roomproductLIst, pro, true);
            }
            _data.proDtoJsonList.Clear();
            _data.proDtoJsonList = jsonlist;
        }
    }

    /// <summary>
    /// Copies ten texture fields from oldTex into curTex. Both arguments must be non-null.
    /// </summary>
    private void changeMyTextureDto(MyTextureDto curTex, MyTextureDto oldTex)
    {
        curTex.GUID = oldTex.GUID;
        curTex.TexColor = oldTex.TexColor;
        curTex.ParentGUID = oldTex.ParentGUID;
        curTex.ProductID = oldTex.ProductID;
        curTex.ProductTexURL = oldTex.ProductTexURL;
        curTex.AroundCornerURL = oldTex.AroundCornerURL;
        curTex.AroundCornerResourceSize = oldTex.AroundCornerResourceSize;
        curTex.TexSize = oldTex.TexSize;
        curTex.TexOffset = oldTex.TexOffset;
        curTex.TexAngle = oldTex.TexAngle;
    }
}
