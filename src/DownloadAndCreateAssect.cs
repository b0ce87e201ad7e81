/*
 * Turns light data, drag-and-drop requests for saved furniture groups and finished group downloads
 * into scene objects. Lights are built from a new light request or from stored light data: each is
 * instantiated from a prefab chosen by type code, placed from a screen-point raycast or a stored
 * coordinate, and added to the program-wide or room light list, depending on the app mode.
 * Dropping a group spawns a placeholder loading box in the 2D plan, plus a 3D copy in the 3D view,
 * and records which group each box is waiting for in shared dictionaries. When the group's data
 * arrives, groupDownloadCreateGobj or groupDownloadCreateQuickObj finds every box waiting on that
 * group and creates the group at that box's position. That is why the box has to be registered
 * before the download finishes.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    [HideInInspector]
    public string currentChooseBox;//当前选中的加载盒（一个）
    public GameObject _tempGobj;
    private Products tempProDto;
    /// <summary>
    /// Points to the most recent instance, assigned in Awake, so other classes can reach these
    /// dictionaries and methods without a reference.
    /// </summary>
    public static DownloadAndCreateAssect downloadAndCreateAssect;
    [HideInInspector]
    public bool isCreat3DZuHe = false;
    public string hitWallMeshName;

    [HideInInspector]
    public Dictionary<string, string> waitingLoadDic = new Dictionary<string, string>();//保存盒子GUID和zuheGUID、准备加载的盒子

    /// <summary>
    /// Keyed by the 2D box's name; the matching 3D box in _3DLoadingBoxDic uses the same key,
    /// although its own GameObject name has "_3D" appended.
    /// </summary>
    public Dictionary<string, GameObject> _2DLoadingBoxDic = new Dictionary<string, GameObject>();//保存盒子GUID和GOBJ
    public Dictionary<string, GameObject> _3DLoadingBoxDic = new Dictionary<string, GameObject>();//保存盒子GUID和GOBJ
    public Dictionary<string, RoomWallDoorDto> _doorDtoDic = new Dictionary<string, RoomWallDoorDto>();
    public Dictionary<string, RoomWallWindowDto> _winDtoDic = new Dictionary<string, RoomWallWindowDto>();
    public Dictionary<string, RoomWallHoleDto> _holeDtoDic = new Dictionary<string, RoomWallHoleDto>();
    public Dictionary<string, RoomProductDto> _proDtoDic = new Dictionary<string, RoomProductDto>();
    /// <summary>
    /// Group GUID to the product IDs of that group still outstanding; ChangeGroupDownloadProIDs
    /// removes IDs and drops a group once its list is empty.
    /// </summary>
    private Dictionary<string, List<string>> groupDownloadProIDs = new Dictionary<string, List<string>>();//收藏夹组合产品id集合

    [HideInInspector]
    public bool isNewAndProgram;       //“新建HOME”和“载入最新方案”时，不精确定位门窗的坐标
    //下载下来后需要查找使用的材质贴图
    public Dictionary<string, List<GameObject>> downLoadWallTextureGObjs = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Group GUID to the marker "zuhe"; one entry per group no matter how many boxes are waiting
    /// for it.
    /// </summary>
    public Dictionary<string, string> loadingBoxs = new Dictionary<string, string>();

    private float doorWinBoxFixNum = 10;

    public string boDaXianProID = string.Empty;
    private bool isOne = true;
    public List<YaoXianDto> allYaoXianDtoList = new List<YaoXianDto>();

    public List<string> checkPointWallProList= new List<string>();//墙面装饰隔空放置需要吸附修改尺寸的wallProID集合

    private int Stencil = 2;
    private int RenderQueen = 2000;

    [HideInInspector]
    public List<RoomProductDto> allWallGuiZaoNiChanPin = new List<RoomProductDto>();//记载逆向做的

    private void Awake()
    {
        // Registers the singleton before any Start runs, so callers can use
        // downloadAndCreateAssect from their own Start.
        DownloadAndCreateAssect.downloadAndCreateAssect = this;
        _tempGobj = new GameObject();
    }

    /// <summary>
    /// 根据灯光数据创建灯光
    /// </summary>
    /// <param name="addLightDto">Add light dto.</param>
    /// <param name="createLightDto">Create light dto.</param>
    public void CreateLightByLightDto(AddLightDto addLightDto, LightDto createLightDto)
    {
        // Looked up before the mode check; in DrawRoom mode a null room skips list creation, and
        // later adds to the room list are also skipped for a null room.
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            if (ShareMethods.currentProgramData.addLightList == null)
            {
                ShareMethods.currentProgramData.addLightList = new List<LightDto>();
            }
        }
        else if (roomDto != null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawRoom)
        {
            if (roomDto == null)
            {
                return;
            }
            if (roomDto.addLightList == null)
            {
                roomDto.addLightList = new List<LightDto>();
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 1");

        // Type "204" is not placed at the cursor: it must land on a door, window or flue hole, and
        // it is turned into a stored light that is then built by a recursive call.
        if (addLightDto != null && addLightDto.LightType == "204")//射灯
        {
            // The position string is "x_y" in screen pixels; with fewer than two parts the ray
            // starts from screen point (0,0).
            string[] arrays = addLightDto.pos.Split('_');//鼠标位置
            Vector2 posInput = Vector2.zero;
            if (arrays.Length >= 2)
            {
                posInput.x = float.Parse(arrays[0]);
                posInput.y = float.Parse(arrays[1]);
            }
            if (ShareMethods.CheckPlatformIsiOS())
            {
                posInput = ShareMethods.to3DPoint(posInput);
            }
            // RaycastAll returns every collider along 100 units of the ray, so a wall in front of
            // the opening does not hide it from the tag check below.
            Ray ray = GlobalObject.camera3D.ScreenPointToRay(posInput);
            RaycastHit[] hits = Physics.RaycastAll(ray, 100);
            bool isHitChuangHu = false;
            GameObject curHitWinHole = null;
            if (hits.Length > 0)
            {
                foreach (RaycastHit hit in hits)
                {
                    if (hit.collider.CompareTag("Furniture"))//点中家具
                    {
                        FurnitureInfo3D thisFurnitureInfo = hit.transform.gameObject.GetComponent<FurnitureInfo3D>();
                        if (thisFurnitureInfo != null)
                        {
                            // Only furniture whose myType is above zero counts as an opening; the
                            // first such hit ends the search.
                            if (thisFurnitureInfo.myType > 0)//门窗洞
                            {
                                isHitChuangHu = true;
                                curHitWinHole = hit.transform.gameObject;
                                break;
                            }
                        }
                    }
                }
            }
            if (!isHitChuangHu)//没有点中门窗
            {
                ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 2");
                // The user is told to drop the light on a door or window, and nothing is added.
                CSencesController.Instance.fnAlertMessage("请添加到门窗上.");
                return;
            }
            if (isHitChuangHu && curHitWinHole != null && curHitWinHole.transform.parent != null && curHitWinHole.transform.parent.parent != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 3");
                // The collider sits two levels below the opening's root object, so the grandparent
                // is the object whose transform describes the whole opening.
                GameObject truthHit = curHitWinHole.transform.parent.parent.gameObject;
                GameObject curWall = null;
                if (truthHit != null && truthHit.transform.parent != null)
                {
                    curWall = truthHit.transform.parent.gameObject;
                    // Detaching from the wall makes localPosition and localRotation equal world
                    // values while the coordinate and angle are read below; the wall is reattached
                    // afterwards.
                    truthHit.transform.parent = null;
                }
                ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 4");
                //创建射灯 线 （吸附）
                if (truthHit != null)
                {
                    FurnitureInfo3D thisFurnitureInfo = curHitWinHole.transform.gameObject.GetComponent<FurnitureInfo3D>();
                    string[] sizeArrays = null;
                    string productGUID = null;
                    if (thisFurnitureInfo != null && thisFurnitureInfo.myType == (int)RoomDotDtoTypeScript.Door && thisFurnitureInfo.GetMyDoorDto(false) != null)
                    {
                        sizeArrays = thisFurnitureInfo.GetMyDoorDto(false).realSize.Split('_');
                        productGUID = thisFurnitureInfo.GetMyDoorDto(false).gUID;
                    }
                    else if (thisFurnitureInfo != null && thisFurnitureInfo.myType == (int)RoomDotDtoTypeScript.Window && thisFurnitureInfo.GetMyWinDto(false) != null)
                    {
                        sizeArrays = thisFurnitureInfo.GetMyWinDto(false).realSize.Split('_');//尺寸
                        productGUID = thisFurnitureInfo.GetMyWinDto(false).gUID;
                    }
                    else if (thisFurnitureInfo != null && thisFurnitureInfo.myType == (int)RoomDotDtoTypeScript.FlueHole && thisFurnitureInfo.GetMyHoleDto(false) != null)
                    {
                        sizeArrays = thisFurnitureInfo.GetMyHoleDto(false).realSize.Split('_');
                        productGUID = thisFurnitureInfo.GetMyHoleDto(false).gUID;
                    }
                    if (sizeArrays != null)
                    {
                        float width = 1000;
                        float height = 1000;
                        // realSize is "width_depth_height"; for "900_240_2100", width is 900 and
                        // height is 2100. Any other part count keeps the 1000 by 1000 default.
                        if (sizeArrays.Length == 3)
                        {
                            width = float.Parse(sizeArrays[0]);
                            height = float.Parse(sizeArrays[2]);
                        }
                        LightDto createLightDtoTemp = ShareMethods.createDefaultWindowLight();
                        createLightDtoTemp.productGUID = productGUID;
                        // Adding 180 turns the light to face opposite to the opening's own yaw.
                        createLightDtoTemp.angle = truthHit.transform.localRotation.eulerAngles.y + 180;
                        createLightDtoTemp.size = width + "_" + height;
                        // World x and z are multiplied by exceptNum to get the stored plan units
                        // that the later coordinate parsing divides back out.
                        createLightDtoTemp.coordinate = (truthHit.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (truthHit.transform.localPosition.z * ShareMethods.exceptNum);
                        // The light sits at the opening's vertical centre: with height 2100,
                        // marginFloor is the scaled base height plus 1050.
                        createLightDtoTemp.marginFloor = truthHit.transform.localPosition.y * ShareMethods.exceptNum * ShareMethods.currentProgramData.Scale + height / 2;
                        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                        {
                            ShareMethods.currentProgramData.addLightList.Add(createLightDtoTemp);
                        }
                        else if (roomDto != null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawRoom)
                        {
                            roomDto.addLightList.Add(createLightDtoTemp);
                        }
                        createLightDtoTemp.saveDefJsonStr();
                        // The recursive call takes the createLightDto path, so it only builds and
                        // places the object from the stored fields and does not overwrite them
                        // with defaults.
                        CreateLightByLightDto(null, createLightDtoTemp);
                    }
                    if (curWall != null)
                    {
                        truthHit.transform.parent = curWall.transform;
                    }
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 5");
            bool isAddLight = false;
            LightDto lightDto = null;
            // Exactly one argument must be set: a new request creates a LightDto with a fresh
            // GUID, and stored data is rebuilt as is. If both or neither are set, lightDto stays
            // null and the method returns.
            if (addLightDto != null && createLightDto == null)
            {
                isAddLight = true;
                lightDto = new LightDto();
                lightDto.GUID = Guid.NewGuid().ToString();
                lightDto.lightType = addLightDto.LightType;
                lightDto.brightness = addLightDto.brightness;
                lightDto.color = addLightDto.color;
                lightDto.intensityType = addLightDto.intensityType;
                lightDto.angle = 0;
                if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                {
                    ShareMethods.currentProgramData.addLightList.Add(lightDto);
                }
                else if (roomDto != null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawRoom)
                {
                    roomDto.addLightList.Add(lightDto);
                }
            }
            else if (addLightDto == null && createLightDto != null)
            {
                lightDto = createLightDto;
            }
            if (lightDto == null)
            {
                return;
            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 6");

            GameObject curLight = null;
            float curHouseHeight = (float)ShareMethods.currentProgramData.houseHeight * ShareMethods.exceptNum * ShareMethods.furnitureScale;
            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 6 aaa lightDto.lightType = " + lightDto.lightType);
            switch (lightDto.lightType)
            {
                // Codes 101 to 107 pick matching spot prefabs. Codes 111 to 118 and any unknown
                // code use sheDeng1. Every new spot light gets a 2600 floor margin and a 500 by
                // 500 size.
                case "101":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "102":
                    curLight = Instantiate(GlobalObject.sheDeng2);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "103":
                    curLight = Instantiate(GlobalObject.sheDeng3);

                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;

                case "104":
                    curLight = Instantiate(GlobalObject.sheDeng4);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }

                    break;

                case "105":
                    curLight = Instantiate(GlobalObject.sheDeng5);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }

                    break;

                case "106":
                    curLight = Instantiate(GlobalObject.sheDeng6);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }

                    break;

                case "107":
                    curLight = Instantiate(GlobalObject.sheDeng7);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "111":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "112":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "113":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "114":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "115":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "116":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "117":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
                case "118":
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;

                case "201":
                    curLight = Instantiate(GlobalObject.mianGuang);
                    if (isAddLight)
                    {
                        // A new 201 area light sits 10 units below the ceiling height. 202 sits
                        // 500 lower and is tilted 90 degrees on x, and 203, a sphere light, sits
                        // 1000 lower.
                        lightDto.marginFloor = curHouseHeight - 10;
                        lightDto.size = "1000_1000";
                    }
                    break;
                case "202":
                    curLight = Instantiate(GlobalObject.mianGuang);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = curHouseHeight - 500 - 10;
                        lightDto.size = "1000_1000";
                        lightDto.angleX = 90;
                    }
                    break;
                case "203":
                    curLight = Instantiate(GlobalObject.qiuGuang);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = curHouseHeight - 1000 - 10;
                        lightDto.size = "1000_1000";
                    }
                    break;
                default:
                    curLight = Instantiate(GlobalObject.sheDeng1);
                    if (isAddLight)
                    {
                        lightDto.marginFloor = 2600;
                        lightDto.size = "500_500";
                    }
                    break;
            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 6 bbbb");

            // The GameObject is named after the light GUID so the scene object can be matched back
            // to its LightDto.
            curLight.name = lightDto.GUID;
            curLight.transform.localScale = new Vector3(1, 1, 1);
            curLight.tag = "MyLightTag";

            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 7");

            if (isAddLight)
            {
                string[] arrays = addLightDto.pos.Split('_');//鼠标位置
                Vector2 posInput = Vector2.zero;
                if (arrays.Length >= 2)
                {
                    posInput.x = float.Parse(arrays[0]);
                    posInput.y = float.Parse(arrays[1]);
                }
                if (ShareMethods.CheckPlatformIsiOS())
                {
                    posInput = ShareMethods.to3DPoint(posInput);
                }
                Ray ray = GlobalObject.camera3D.ScreenPointToRay(posInput);
                RaycastHit[] hits = Physics.RaycastAll(ray, 100);
                bool isHit = false;
                if (hits.Length > 0)
                {
                    foreach (RaycastHit hit in hits)
                    {
                        // The first hit tagged LightRange, Celling or Wall decides the spot; if
                        // none is hit, the coordinate falls back to the lightRange object's
                        // position.
                        if (hit.collider.CompareTag("LightRange") || hit.collider.CompareTag("Celling") || hit.collider.CompareTag("Wall"))
                        {
                            isHit = true;
                            // The light has no parent yet, so localPosition equals world position.
                            // Only the hit's x and z are kept, because height comes from
                            // marginFloor below.
                            curLight.transform.position = hit.point;
                            curLight.transform.localPosition = new Vector3(curLight.transform.localPosition.x, 0, curLight.transform.localPosition.z);
                            lightDto.coordinate = (curLight.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (curLight.transform.localPosition.z * ShareMethods.exceptNum);
                            break;
                        }
                    }
                }
                if (!isHit)
                {
                    lightDto.coordinate = (GlobalObject.lightRange.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (GlobalObject.lightRange.transform.localPosition.z * ShareMethods.exceptNum);
                }


            }

            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 8");
            // Area and sphere lights scale their first child by size in thousandths: "1000_1000"
            // gives a scale of 1 by 1, and "500_2000" gives 0.5 by 2.
            if (lightDto.lightType == "201" || lightDto.lightType == "202" || lightDto.lightType == "203")
            {
                string[] lightSizeArrays = lightDto.size.Split('_');
                float xNum = 1;
                float zNum = 1;
                if (lightSizeArrays.Length >= 2)
                {
                    xNum = float.Parse(lightSizeArrays[0]) / 1000f;
                    zNum = float.Parse(lightSizeArrays[1]) / 1000f;
                }
                if (curLight.transform.GetChild(0) != null)
                {
                    curLight.transform.GetChild(0).localScale = new Vector3(xNum, 1, zNum);
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 8 aa");
            // Stored lights with no coordinate, for example from older data, are placed at the
            // lightRange object.
            if (string.IsNullOrEmpty(lightDto.coordinate))
            {
                lightDto.coordinate = (GlobalObject.lightRange.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (GlobalObject.lightRange.transform.localPosition.z * ShareMethods.exceptNum);
            }
            string[] coors = lightDto.coordinate.Split('_');//坐标
            // marginFloor becomes a height in scene units by dividing by both exceptNum and
            // furnitureScale, while x and z are divided by exceptNum alone.
            float curHeight = (float)lightDto.marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
            if (coors.Length >= 2)
            {
                curLight.transform.localPosition = new Vector3(float.Parse(coors[0]) / ShareMethods.exceptNum, curHeight, float.Parse(coors[1]) / ShareMethods.exceptNum);
            }
            else
            {
                lightDto.coordinate = (GlobalObject.lightRange.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (GlobalObject.lightRange.transform.localPosition.z * ShareMethods.exceptNum);
                curLight.transform.localPosition = new Vector3(GlobalObject.lightRange.transform.localPosition.x, curHeight, GlobalObject.lightRange.transform.localPosition.z);

            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 8 bb");
            // Setting transform.parent keeps the world position. The position assigned above,
            // while the light had no parent, therefore stays where it was computed, and only its
            // local values change.
            curLight.transform.parent = GlobalObject.lightsParent.transform;
            // Rotation goes on the first child, not the root, so the root's placement and the
            // stored angles stay separate.
            curLight.transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3((float)lightDto.angleX, (float)lightDto.angle, (float)lightDto.angleZ));
            if (isAddLight)
            {
                // Rebuilt lights are not saved here; the 204 path already saved its new data
                // before the recursive call.
                lightDto.saveDefJsonStr();
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateLightByLightDto 9");
    }

    /// <summary>
    /// 改变组合下载的ID集合(收藏夹放置组合发生偏差2018.6.7)
    /// </summary>
    public void ChangeGroupDownloadProIDs(string proID)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateLightByLightDto start id=" + proID);
        // The keys are iterated over a copy because groups are removed from, and re-added to,
        // groupDownloadProIDs inside the loop. The lists themselves are shared, so Remove on
        // productGUIDs changes the stored list too.
        Dictionary<string, List<string>> tempGroupDownloadProDics = new Dictionary<string, List<string>>(groupDownloadProIDs);
        foreach (string groupGUID in tempGroupDownloadProDics.Keys)
        {
            List<string> productGUIDs = tempGroupDownloadProDics[groupGUID];
            if (productGUIDs.Contains(proID))
            {
                // List.Remove drops only the first match, so an ID listed twice in a group must be
                // reported twice before that group counts as finished.
                productGUIDs.Remove(proID);
                groupDownloadProIDs.Remove(groupGUID);
                if (productGUIDs.Count == 0)
                {
                    // Once a group's last product has been reported, the group stays removed and
                    // the controller is told that the group finished downloading. A group with
                    // products left is put back with its shortened list.
                    CSencesController.Instance.fnGroupDownloadedUpdateByGroupGUID(groupGUID);
                }
                else if (!groupDownloadProIDs.ContainsKey(groupGUID))
                {
                    groupDownloadProIDs.Add(groupGUID, productGUIDs);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateLightByLightDto end");
    }

    /// <summary>
    /// 创建组合拖拽下载盒
    /// </summary>
    /// <param name="zuheGUID">收藏夹组合的GUID</param>
    /// <param name="is3D"> 平面图还是3D</param>
    /// <param name="curHitObj">当前点击的物体</param>
    /// <param name="curHitPoint">鼠标点的世界坐标</param>
    public void CreateDragZuHe(string zuheGUID, bool is3D, GameObject curHitObj, Vector3 curHitPoint)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateDragZuHe zuheGUID = " + zuheGUID + " curHitObj = " + curHitObj);
        // A drop onto nothing is rejected. The controller is told whether the drag added anything,
        // and no loading box is created.
        if (curHitObj == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }
        else
        {
            CSencesController.Instance.fnDragProDontAdd(false);
        }
        if (is3D)
        {
            CreateZuHeLoadingBoxIn3D(zuheGUID, curHitPoint);
        }
        else
        {
            CreateZuHeLoadingBoxIn2D(zuheGUID, curHitPoint);
        }
    }

    void CreateZuHeLoadingBoxIn2D(string zuheGUID, Vector3 curHitPoint)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateZuHeLoadingBoxIn2D zuheGUID = " + zuheGUID);
        GameObject curHitYangbanQian = null;
        Vector3 curHitPositionYangbanQian = Vector3.zero;
        // The placeholder box is an NGUI child of the house root, built from the 2D box prefab,
        // with its first child set to the 2D layer.
        curHitYangbanQian = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
        Model3DLayer.set2DGObjLayer(curHitYangbanQian.transform.GetChild(0).gameObject);
        curHitYangbanQian.transform.position = curHitPoint;
        // The world hit point gives x and y, and z is forced to the standard 2D depth so the box
        // draws in the plan's layer.
        curHitYangbanQian.transform.localPosition = new Vector3(curHitYangbanQian.transform.localPosition.x, curHitYangbanQian.transform.localPosition.y, ShareMethods.default2DZNum);
        curHitYangbanQian.transform.eulerAngles = new Vector3(-90, -90, -90);
        // The collider's unit size is in local space, so with this 100, 5, 100 scale it covers the
        // whole visible box.
        curHitYangbanQian.transform.localScale = new Vector3(100, 5, 100);
        // A fresh GUID names the box, and that name keys both dictionaries. Two drops of the same
        // group therefore make two separate waiting boxes.
        curHitYangbanQian.name = Guid.NewGuid().ToString();
        if (!_2DLoadingBoxDic.ContainsKey(curHitYangbanQian.name))
        {
            _2DLoadingBoxDic.Add(curHitYangbanQian.name, curHitYangbanQian);
        }
        if (!waitingLoadDic.ContainsKey(curHitYangbanQian.name))
        {
            waitingLoadDic.Add(curHitYangbanQian.name, zuheGUID);
        }
        BoxCollider boxCollider = curHitYangbanQian.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(1f, 1f, 1f);

        // Only the first box for a group adds it here; later boxes for the same group add no new
        // entry.
        if (!loadingBoxs.ContainsKey(zuheGUID))
        {
            loadingBoxs.Add(zuheGUID, "zuhe");
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateZuHeLoadingBoxIn2D end");
    }

    void CreateZuHeLoadingBoxIn3D(string zuheGUID, Vector3 curHitPoint)
    {
        // Turns on the loading indicator and marks that a 3D group placement is in progress.
        CUserInterface.fnSetLoading("1");
        isCreat3DZuHe = true;
        ShareMethods.shareMethods.AddLogStrMessage("CreateZuHeLoadingBoxIn3D zuheGUID = " + zuheGUID);
        GameObject curHitYangbanQian = null;
        GameObject curHitYangbanQian3D = null;
        Vector3 curHitPositionYangbanQian = Vector3.zero;
        curHitYangbanQian = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
        Model3DLayer.set2DGObjLayer(curHitYangbanQian.transform.GetChild(0).gameObject);
        // The plan box is positioned from the 3D hit's x and z, scaled by exceptNum into plan
        // units, so both views show the box at the same spot.
        curHitYangbanQian.transform.localPosition = new Vector3(curHitPoint.x * ShareMethods.exceptNum, curHitPoint.z * ShareMethods.exceptNum, ShareMethods.default2DZNum);
        curHitYangbanQian.transform.eulerAngles = new Vector3(-90, -90, -90);
        curHitYangbanQian.transform.localScale = new Vector3(100, 5, 100);
        curHitYangbanQian.name = Guid.NewGuid().ToString();
        // The 3D box is a copy of the 2D box, placed at the world hit point at unit scale,
        // including the collider-less prefab hierarchy.
        curHitYangbanQian3D = Instantiate(curHitYangbanQian, curHitPoint, curHitYangbanQian.transform.rotation);
        curHitYangbanQian3D.transform.localScale = new Vector3(1f, 1f, 1f);
        Vector3 rotation = curHitYangbanQian.transform.localEulerAngles;
        // The box is turned by the negative angle of the wall that parents the 2D box, then its x
        // is forced back to -90 so only the yaw follows the wall.
        curHitYangbanQian3D.transform.Rotate(rotation.x, -ShareMethods.GetWallAngle(null, curHitYangbanQian.transform.parent.name), rotation.z);
        curHitYangbanQian3D.transform.localEulerAngles = new Vector3(-90, curHitYangbanQian3D.transform.localEulerAngles.y, curHitYangbanQian3D.transform.localEulerAngles.z);
        curHitYangbanQian3D.name = curHitYangbanQian.name + "_3D";
        if (!_2DLoadingBoxDic.ContainsKey(curHitYangbanQian.name))
        {
            _2DLoadingBoxDic.Add(curHitYangbanQian.name, curHitYangbanQian);
        }
        // The 3D box is stored under the 2D box's name, not its own "_3D" name, so one key from
        // waitingLoadDic finds both boxes.
        if (!_3DLoadingBoxDic.ContainsKey(curHitYangbanQian.name))
        {
            _3DLoadingBoxDic.Add(curHitYangbanQian.name, curHitYangbanQian3D);
        }
        if (!waitingLoadDic.ContainsKey(curHitYangbanQian.name))
        {
            waitingLoadDic.Add(curHitYangbanQian.name, zuheGUID);
        }
        BoxCollider boxCollider = curHitYangbanQian.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(1f, 1f, 1f);
        BoxCollider boxCollider3D = curHitYangbanQian3D.AddComponent<BoxCollider>();
        boxCollider3D.size = new Vector3(1f, 1f, 1f);

        if (!loadingBoxs.ContainsKey(zuheGUID))
        {
            loadingBoxs.Add(zuheGUID, "zuhe");
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateZuHeLoadingBoxIn3D end");
    }

    /// <summary>
    /// 组合下载
    /// </summary>
    /// <param name="zuheGUID">Zuhe GUID.</param>
    public void groupDownloadCreateGobj(string zuheGUID)
    {
        FavoritesGroup _favoritesGroupData = CSencesController.Instance.fnFavoritesGroupData(zuheGUID);
        ShareMethods.shareMethods.AddLogStrMessage("groupDownloadCreateGobj begin zuheGUID = " + zuheGUID);
        // The && binds tighter than ||: the call stops when the group is missing, or when it has
        // neither sub-groups nor products.
        if (_favoritesGroupData == null || _favoritesGroupData.groupList.Count == 0 && _favoritesGroupData.groupProList.Count == 0)
        {
            ShareMethods.shareMethods.AddLogStrMessage("_favoritesGroupData.groupList = 0 _favoritesGroupData.groupProList = 0");
            if (waitingLoadDic.ContainsValue(zuheGUID))
            {
                // Only the first box waiting on this group is cleared. Removing an entry during
                // foreach is allowed only because the loop breaks right after.
                foreach (string key in waitingLoadDic.Keys)
                {
                    if (waitingLoadDic[key] == zuheGUID)
                    {
                        waitingLoadDic.Remove(key);
                        _2DLoadingBoxDic.Destroy(key);
                        _3DLoadingBoxDic.Destroy(key);
                        break;
                    }
                }
            }
            if (loadingBoxs.ContainsKey(zuheGUID))
            {
                loadingBoxs.Remove(zuheGUID);
            }
            return;
        }

        // The waiting map is iterated over a copy because entries are removed inside the loop;
        // every box for this group is handled, not just the first.
        Dictionary<string, string> tempWaitingLoadDic = new Dictionary<string, string>(waitingLoadDic);

        foreach (string key in tempWaitingLoadDic.Keys)
        {
            if (tempWaitingLoadDic[key] == zuheGUID)
            {
                waitingLoadDic.Remove(key);
                GameObject curHit2D = null;
                GameObject curHit3D = null;
                if (_2DLoadingBoxDic.ContainsKey(key))
                {
                    curHit2D = _2DLoadingBoxDic[key];
                    _2DLoadingBoxDic.AfterDownload(key);
                }

                if (_3DLoadingBoxDic.ContainsKey(key))
                {
                    curHit3D = _3DLoadingBoxDic[key];
                    _3DLoadingBoxDic.AfterDownload(key);
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("groupDownloadCreateGobj key = " + key);
                Vector2 curHitPosition = Vector2.zero;
                // A 2D box's local x and y are already plan units. A 3D box's local x and z are
                // scaled by exceptNum to match, as when the 2D box was placed.
                if (curHit2D != null)
                {
                    curHitPosition = new Vector2(curHit2D.transform.localPosition.x, curHit2D.transform.localPosition.y);
                }
                else if (curHit3D != null)
                {
                    curHitPosition = new Vector2(curHit3D.transform.localPosition.x * ShareMethods.exceptNum, curHit3D.transform.localPosition.z * ShareMethods.exceptNum);
                }

                // The group is built in 3D mode whenever a 3D box was waiting, even if a 2D box
                // also gave the position.
                if (curHit3D != null)
                {
                    CreateFavoritesGroup(_favoritesGroupData, curHitPosition, true, zuheGUID);
                }
                else
                {
                    CreateFavoritesGroup(_favoritesGroupData, curHitPosition, false, zuheGUID);
                }

                // After the group is created at this box's spot, the box's entries and objects are
                // cleared.
                _2DLoadingBoxDic.Destroy(key);
                _3DLoadingBoxDic.Destroy(key);
                loadingBoxs.Destroy(key);
            }
        }
    }

    /// <summary>
    ///创建快速布置需要的物体  2018.3.9
    /// </summary>
    public void groupDownloadCreateQuickObj(string jsonvalue)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("groupDownloadCreateQuickObj start json =" + jsonvalue);
        // LitJson maps the JSON text straight onto FavoritesGroup, so field names in the JSON must
        // match its members.
        FavoritesGroup Data = JsonMapper.ToObject<FavoritesGroup>(jsonvalue);
        HouseGroupProduct hp = null;
        foreach (var item in Data.groupList)
        {
            // The first group entry with Level 1 is taken as the top group; its GUID is what the
            // loading boxes were registered against.
            if (item.Level == 1)
            {
                hp = item;
                break;
            }
        }
        Dictionary<string, string> tempWaitingLoadDic = new Dictionary<string, string>(waitingLoadDic);
        foreach (string key in tempWaitingLoadDic.Keys)
        {
            if (tempWaitingLoadDic[key] == hp.GUID)
            {
                waitingLoadDic.Remove(key);
                GameObject curHit2D = null;
                GameObject curHit3D = null;
                if (_2DLoadingBoxDic.ContainsKey(key))
                {
                    curHit2D = _2DLoadingBoxDic[key];
                    // Here the box object's own AfterDownloaded is called directly, not the
                    // dictionary form used in groupDownloadCreateGobj.
                    curHit2D.AfterDownloaded();
                }

                if (_3DLoadingBoxDic.ContainsKey(key))
                {
                    curHit3D = _3DLoadingBoxDic[key];
                    curHit3D.AfterDownloaded();
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("groupDownloadCreateQuickObj key = " + key);
                Vector2 curHitPosition = Vector2.zero;
                if (curHit2D != null)
                {
                    curHitPosition = new Vector2(curHit2D.transform.localPosition.x, curHit2D.transform.localPosition.y);
                }
                else if (curHit3D != null)
                {
                    curHitPosition = new Vector2(curHit3D.transform.localPosition.x * ShareMethods.exceptNum, curHit3D.transform.localPosition.z * ShareMethods.exceptNum);
                }

                if (curHit3D != null)
                {
                    // Each waiting box gets its own copy of the group, created at that box's
                    // position and tagged with the top-level GUID.
                    CreateFavoritesGroup(Data, curHitPosition, true, hp.GUID);
                }
                else
                {
                    CreateFavoritesGroup(Data, curHitPosition, false, hp.GUID);
                }

                _2DLoadingBoxDic.Destroy(key);
                _3DLoadingBoxDic.Destroy(key);
                loadingBoxs.Destroy(key);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("groupDownloadCreateQuickObj end");
    }
}
