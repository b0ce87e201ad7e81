/*
 * Holds static defaults and shared state (scales, depth offsets, product counters, the current
 * HouseLayoutSolutionDto), plus helpers that read that state. Most helpers walk
 * currentProgramData's room, wall, point and product lists to find items by GUID, refresh
 * wall-length labels or prune a room's outline. cancelReturn2DEmpty3DResource is a coroutine that
 * stops 3D loading for the room in currentClickRoomGUID and clears the DownloadManage and
 * DownloadAndCreateAssect queues. It then destroys that room's 3D walls, ceiling, floor and
 * products, and waits frames before returning to 2D and resetting the load flags. Other helpers
 * scale textures, name the platform, tag furniture objects and compare the logged-in company ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaiaDrawingEnginee;
using LitJson;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using DG.Tweening;
using System.Diagnostics;
using System.Linq;
using Debug = UnityEngine.Debug;



public partial class ShareMethods : MonoBehaviour
{
    /// <summary>
    /// Static fields are shared by every ShareMethods instance and by the rest of the program. The
    /// methods below read currentProgramData, furnitureScale and currentClickRoomGUID, and reset
    /// the 3D product counters.
    /// </summary>
    [HideInInspector]
    public static Color sunOpenColor = new Color(1f, 0.7254902f, 0f);
    [HideInInspector]
    public static Color sunCloseColor = new Color(1f, 1f, 1f);
    [HideInInspector]
    public static int tapPointDistanceNum = 30;
    [HideInInspector]
    public static float productAdsorbentMaxDistance = 8f;
    [HideInInspector]
    public static int my2DProductAmount = 0;
    [HideInInspector]
    public static int my2DProductTheCurrentLoad = 0;
    /// <summary>
    /// Both 3D counters are set back to 0 when cancelReturn2DEmpty3DResource abandons a 3D load.
    /// </summary>
    [HideInInspector]
    public static int my3DProductAmount = 0;
    [HideInInspector]
    public static int my3DProductTheCurrentLoad = 0;
    [HideInInspector]
    public static bool isNewDrawHouseCode = true;
    [HideInInspector]
    public static List<RoomWallDto> _aloneWallList = new List<RoomWallDto>();
    /// <summary>
    /// Every lookup in this file walks RoomList, WallList, PointList or RoomProductDtoList of this
    /// object, so replacing it changes what each GUID lookup finds.
    /// </summary>
    [HideInInspector]
    public static HouseLayoutSolutionDto currentProgramData = new HouseLayoutSolutionDto();
    public static List<RoomWallDto> _outerWall = new List<RoomWallDto>();
    [HideInInspector]
    public static int lineWidth = 5;
    [HideInInspector]
    public static float exceptNum = 100f;
    /// <summary>
    /// recoverWallNume multiplies the truncated wall distance by this value to get the number shown
    /// on the wall label.
    /// </summary>
    [HideInInspector]
    public static float furnitureScale = 10f;
    [HideInInspector]
    public static float zeroY = 0f;
    [HideInInspector]
    public static int defFloorSize = 2048;
    [HideInInspector]
    public static int defFloorTileSIze = 600;
    [HideInInspector]
    public static UploadLog currentUpLoadLog = new UploadLog();
    public static bool is3D = false;
    public static bool isMoveProduct = false;
    [HideInInspector]
    public static Dictionary<string, Material> loadedMaterial = new Dictionary<string, Material>();
    [HideInInspector]
    public static List<string> downloadedURL = new List<string>();
    [HideInInspector]
    public static int maxMemory = 50;
    public static bool isDragWallandPoint = false;
    public static bool isRotateProductIn2D = false;
    public static List<RoomWallDto> _interWall = new List<RoomWallDto>();
    public static float useMemoryInPadValue = 0f;
    public static bool isLoadedLevelFromScene1 = false;
    public static string beforeLoadLevelProgramData = string.Empty;
    /// <summary>
    /// Chooses which room cancelReturn2DEmpty3DResource tears down. When it is empty, no GaiaRoom
    /// is matched, so the wall, ceiling and floor teardown is skipped.
    /// </summary>
    public static string currentClickRoomGUID = string.Empty;
    public static string currentClickRoomPoints = string.Empty;
    [HideInInspector]
    public static float yaoXianDefUVW = 200f;
    [HideInInspector]
    public static float yaoXianDefUVH = 100f;
    [HideInInspector]
    public static float boDaXianDefUVW = 400f;
    [HideInInspector]
    public static float boDaXianDefUVH = 100f;
    [HideInInspector]
    public static int newDizhuanID = 39307;
    [HideInInspector]
    public static string defaultMianGuangType = "201";
    [HideInInspector]
    public static int defaultMianGuangBrightness = 10;
    [HideInInspector]
    public static string defaultMianGuangColor = "255_255_255";
    [HideInInspector]
    public static float iOSDefScreenWidth = 1024f;
    [HideInInspector]
    public static float iOSDefScreenHeight = 768f;
    public static bool iPhoneX = false;
    [HideInInspector]
    public static float defaultShiPin2DZNum = -7.5f;
    [HideInInspector]
    public static float defaultDiTan2DZNum = -6.5f;
    [HideInInspector]
    public static float defaultJiaJu2DZNum = -7f;
    [HideInInspector]
    public static float default2DZNum = -7f;
    public static GameObject cornerObj = null;
    public static bool isUpDown = false;
    public static List<GameObject> overlapProductList = new List<GameObject>();

    /// <summary>
    /// For each room, resets every resolvable wall's dimension label (the UILabel under the wall
    /// object's Sprite_B child) to unit scale and rewrites its text from the endpoint distance,
    /// then reactivates the room's product objects. Walls, objects or endpoints that cannot be
    /// resolved are skipped.
    /// </summary>
    public  void recoverWallNume()
    {
        foreach (RoomDto room in currentProgramData.RoomList)
        {
            if (room != null)
            {
                for (int i = 0; i < room.WallGUIDList.Count; i++)
                {
                    string guid = room.WallGUIDList[i];
                    RoomWallDto wall = GetWallDataByGUID(guid);
                    if (wall != null)
                    {
                        GameObject curObj = GetWallGObj(wall);
                        if (curObj != null)
                        {
                            // Find on Sprite_B is not null-checked, so each wall object reached
                            // here must have that child with a UILabel below it.
                            GameObject goSpriteB = curObj.transform.Find("Sprite_B").gameObject;
                            UILabel componentInChildren = goSpriteB.GetComponentInChildren<UILabel>();
                            componentInChildren.transform.localScale = new Vector3(1f, 1f, 1f);

                            RoomPointDto beginP = null;
                            RoomPointDto endP = null;
                            GetWallBeginAndEndPoint(wall, out beginP, out endP);

                            if (beginP != null && endP != null)
                            {
                                
                                Vector2 beginV2 = new Vector2((float)beginP.x, (float)beginP.y);
                                Vector2 endV2 = new Vector2((float)endP.x, (float)endP.y);
                                float dist = Vector2.Distance(beginV2, endV2);
                                // Each operand is cast before multiplying, so the distance is
                                // truncated first: a distance of 3.7 with furnitureScale 10 gives
                                // 3 * 10 = 30, not 37.
                                int distLen = (int)dist * (int)furnitureScale;
                                componentInChildren.text = distLen.ToString();
                            }
                        }
                    }
                }
            }

            // Products listed for the room are shown again; GUIDs that resolve to no object are
            // skipped.
            if (room.RoomProductDtoGUIDList != null && room.RoomProductDtoGUIDList.Count > 0)
            {
                foreach (string guid in room.RoomProductDtoGUIDList)
                {
                    GameObject p = GetProductGObj(guid);

                    if (p != null)
                    {
                        p.SetActive(true);
                    }
                }
            }

        }

    }

    /// <summary>
    /// Resamples source into a new targetWidth x targetHeight texture by bilinear sampling at
    /// normalized coordinates, filling only mip level 0 before Apply.
    /// </summary>
    public Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        shareMethods.AddLogStrMessage("ScaleTexture targetWidth = " + targetWidth + " targetHeight = " + targetHeight, false);

        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] resultPixels = result.GetPixels(0);

        // The expression reduces to 1 / targetWidth (and 1 / targetHeight), so the step does not
        // depend on the source size.
        float stepX = 1f / source.width * ((float)source.width / targetWidth);
        float stepY = 1f / source.height * ((float)source.height / targetHeight);

        for (int px = 0; px < resultPixels.Length; px++)
        {
            // Each flat pixel index maps to a column and a row: with targetWidth 4, px 6 is column
            // 2 and row 1, giving u = 0.5 and v = 1 / targetHeight.
            float u = stepX * ((float)px % targetWidth);
            float v = stepY * Mathf.Floor(px / targetWidth);
            resultPixels[px] = source.GetPixelBilinear(u, v);
        }

        result.SetPixels(resultPixels, 0);
        // The texture was created with mipmaps, and Apply with default arguments recalculates the
        // other mip levels from level 0 and uploads the result.
        result.Apply();
        return result;
    }

    /// <summary>
    /// Maps the running platform to "pc" (macOS or Windows, player or editor), "ios" or "android";
    /// any other platform yields an empty string.
    /// </summary>
    public static string GetCurOSName()
    {
        string OSVersion = string.Empty;

        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            OSVersion = "pc";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OSVersion = "ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            OSVersion = "android";
        }
        return OSVersion;
    }
    /// <summary>
    /// Searches the BoDaXianList of every room that is not null, not deleted (DeleteStatus 1) and
    /// has a non-empty list. The break leaves only the inner loop, so if two rooms hold the same
    /// GUID the entry in the later room is returned; null when nothing matches.
    /// </summary>
    public static BoDaXianDto GetBoDaXianDtoByGUID(string guid)
    {
        BoDaXianDto curBoDaXian = null;

        foreach (RoomDto room in currentProgramData.RoomList)
        {
            if (room == null || room.DeleteStatus == 1 || room.BoDaXianList == null || room.BoDaXianList.Count <= 0)
            {
                continue;
            }
            foreach (BoDaXianDto boDaXian in room.BoDaXianList)
            {
                if (boDaXian == null) continue;

                if (boDaXian.GUID == guid)
                {
                    curBoDaXian = boDaXian;
                    break;
                }
            }
        }
        return curBoDaXian;
    }

    /// <summary>
    /// 取消返回2D空间3D资源
    /// </summary>
    /// <returns></returns>
    public IEnumerator cancelReturn2DEmpty3DResource()
    {
        // The room data is resolved before any clearing so that the product loop below can match
        // products by room and wall GUIDs.
        RoomDto _currentRoomDto = GetRoomDtoDataByGUID(currentClickRoomGUID);
        GaiaRoom curRoom = null;

        //停止3D协程加载
        DrawRoomScript.drawRoomScript.stopGo3DCoroutine();

        if (!string.IsNullOrEmpty(ShareMethods.currentClickRoomGUID))
        {
            // The engine's GaiaRoom with the same GUID supplies the walls for the 3D teardown;
            // curRoom stays null if no room matches.
            foreach (var _room in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
            {
                if (_room == null) continue;

                if (_room.GUID == ShareMethods.currentClickRoomGUID)
                {
                    curRoom = _room;
                    break;
                }
            }
        }
        
        // 刷新当前三维加载数量
        ShareMethods.my3DProductAmount = 0;
        ShareMethods.my3DProductTheCurrentLoad = 0;
        
        // 不可在加载3D模型
        DrawRoomScript.drawRoomScript.load2DOrGo3DScene = false;
        // isCancelGo3D stays true until the reset near the end, after Back2D has run.
        DownloadManage.downloadManage.isCancelGo3D = true;
        // 去掉等待加载队列
        DownloadManage.downloadManage.waitingLoadList.Clear();
        // 去掉加载中的队列
        DownloadManage.downloadManage.loadingList.Clear();
        // 去掉不需要加载的模型字典
        DownloadManage.downloadManage.dontDownloadList.Clear();
        // 去掉回调
        DownloadManage.downloadManage.callbackList.Clear();
        

        shareMethods.getNy3DAllProducts(curRoom);
        
        // 清除三维碎片生成对象和碎片id
        foreach (var key in DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Keys)
        {
            GameObject obj = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[key];
            DestroyImmediate(obj);
        }
        DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Clear();
        
        // 清除二维碎片生成对象和碎片id
        foreach (var key in DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Keys)
        {
            GameObject obj = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic[key];
            DestroyImmediate(obj);
        }
        DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Clear();
        
        // 清除等待碎片生成的队列
        DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Clear();

        // 清除3D墙
        if (curRoom != null)
        {
            // For each wall, the per-wall 3D object, the combined 3D object and the _a/_b
            // tijiaoxian and dingxian objects are looked up by names built from the wall GUID and
            // destroyed.
            foreach (GaiaWall _wall in curRoom.GetWalls())
            {
                if (_wall == null) continue;

                RoomWallDto _roomWallDto = GetWallDataByGUID(_wall.GUID);
                
                GameObject wall3DObj = GetWall3DGObj(_roomWallDto);

                GameObject combineWall3DObj = GetWall3DGObjByWallGUID(_wall.GUID);
                
                GameObject tiJiaoXian_a = ShareMethods.GetSubGameObjectBySubName(
                    GlobalObject.tijiaoxianParent,
                    _wall.GUID + "_a_tijiaoxian");
                    
                GameObject tiJiaoXian_b = ShareMethods.GetSubGameObjectBySubName(
                    GlobalObject.tijiaoxianParent,
                    _wall.GUID + "_b_tijiaoxian");
                    
                GameObject dinXian_a = ShareMethods.GetSubGameObjectBySubName(
                    GlobalObject.dingxianParent,
                    _wall.GUID + "_a_dingxian");
                    
                GameObject dinXian_b = ShareMethods.GetSubGameObjectBySubName(
                    GlobalObject.dingxianParent,
                    _wall.GUID + "_b_dingxian");

                Destroy(wall3DObj);
                Destroy(combineWall3DObj);
                Destroy(tiJiaoXian_a);
                Destroy(tiJiaoXian_b);
                Destroy(dinXian_a);
                Destroy(dinXian_b);
            }
            
            // 清除天花板
            foreach (var cc in CHouse3D.all3DCeilingParent)
            {
                // Ceiling and floor parents are matched by the room GUID plus a fixed suffix, and
                // only the first match in each list is destroyed.
                if (cc != null && cc.name == curRoom.GUID + "_3DCeil")
                {
                    Destroy(cc);
                    break;
                }
            }
            
            foreach (var cf in CHouse3D.all3DFloorParent)
            {
                if (cf != null && cf.name == curRoom.GUID + "_3DFloor")
                {
                    Destroy(cf);
                    break;
                }
            }
        }

        // 清除家具
        foreach (RoomProductDto rp in currentProgramData.RoomProductDtoList)
        {
            if (rp == null || rp.DeleteStatus == 1) continue;

            bool canDeleteProduct = false;
            if (rp.RoomDtoGuid != null && _currentRoomDto != null && rp.RoomDtoGuid.Contains(_currentRoomDto.gUID))
            {
                canDeleteProduct = true;
            }

            if (rp.wallGUID != null && rp.wallGUID.Length > 5)
            {
                string wallGuid = rp.wallGUID.Split('_')[0];
                if (_currentRoomDto != null && _currentRoomDto.WallGUIDList != null)
                {
                    if (_currentRoomDto.WallGUIDList.Contains(wallGuid))
                        canDeleteProduct = true;
                }
            }

            if (canDeleteProduct)
            {
                if (GetProduct3DGObj(rp.gUID) != null)
                {
                    GameObject run3DObj = GetProduct3DGObj(rp.gUID);
                    Destroy(run3DObj);
                }
            }
        }
        cancelURL();
        
        // Destroy is deferred until after the current frame's update, so waiting here lets the
        // objects destroyed above be gone before Back2D runs.
        yield return new WaitForEndOfFrame();

        CHouse3D.cHouse3D.Back2D(true, true);

        yield return new WaitForEndOfFrame();
        
        // 开始自动保存
        AutoSave.beginAutoSaveTime = true;
        
        // 内存回收
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        
        
        // 重置3D资源下载管理字段
        DrawRoomScript.drawRoomScript.load2DOrGo3DScene = false;
        DrawRoomScript.drawRoomScript.beginLoad = false;
        DownloadManage.downloadManage.isCancelGo3D = false;

        yield return new WaitForEndOfFrame();

        // After one more frame, the scene controller is told the cancel finished and the loading
        // indicator is set to "0".
        CSencesController.Instance.fnCanceEmptyReturn2DSuccess("3");

        CUserInterface.fnSetLoading("0");
    }

    /// <summary>
    /// Returns true when the logged-in company ID equals a fixed value. On Windows the ID is read
    /// from the stored login JSON, giving false if that string is empty; on other devices it comes
    /// from CSencesController.
    /// </summary>
    public bool curCompanyIsSolriTia()
    {
        bool result = false;

        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            string strLoginD3UserData = ZFTools.GetLoginD3UserDataJsonStr();

            if (!string.IsNullOrEmpty(strLoginD3UserData))
            {
                MutilDeviceLoginReponseResultData curLD3UData = JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(strLoginD3UserData);

                if (curLD3UData.CompanyID == 21757)
                {
                    result = true;
                }
            }

        }
        else
        {
            int _customerId = 0;
            int _companyId = 0;
            CSencesController.Instance.getCustomerIDAndCompanyID(out _customerId, out _companyId);

            if (_companyId == 21757)
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Same check as curCompanyIsSolriTia, but it always reads the stored login JSON, whatever the
    /// device type.
    /// </summary>
    public static bool curCompanyIsSolriTia_PC()
    {
        bool result = false;

        string strLoginD3UserData = ZFTools.GetLoginD3UserDataJsonStr();

        if (!string.IsNullOrEmpty(strLoginD3UserData))
        {
            MutilDeviceLoginReponseResultData curLD3UData = JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(strLoginD3UserData);

            if (curLD3UData.CompanyID == 21757)
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Sets the Furniture tag on the object, its children and its grandchildren only; objects three
    /// or more levels down keep their tags. Null input does nothing.
    /// </summary>
    public static void setModeTag(GameObject _gObj)
    {
        if (_gObj != null)
        {
            _gObj.tag = "Furniture";

            if (_gObj.transform.childCount > 0)
            {
                for (int j = 0; j < _gObj.transform.childCount; j++)
                {
                    GameObject childGameObj = _gObj.transform.GetChild(j).gameObject;

                    if (childGameObj != null)
                    {
                        childGameObj.tag = "Furniture";

                        if (childGameObj.transform.childCount > 0)
                        {
                            for (int x = 0; x < childGameObj.transform.childCount; x++)
                            {
                                GameObject childChildGObj = childGameObj.transform.GetChild(x).gameObject;
                                if (childChildGObj != null)
                                {
                                    childChildGObj.tag = "Furniture";
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works on copies of the room's point and wall GUID lists, which are returned through the out
    /// parameters; the room's own lists are not changed. Each pass drops every live endpoint whose
    /// related points (from GetAllRelationPointGUIDs) include at most one point still in the point
    /// list, together with its wall. Passes repeat until one changes nothing, with at most 21
    /// passes.
    /// </summary>
    public void clearInRoomPointAndWall(RoomDto _room, out List<string> pointGUIDStr, out List<string> wallGUIDStr)
    {
        pointGUIDStr = new List<string>();
        wallGUIDStr = new List<string>();

        Dictionary<string, RoomWallDto> _wallDic = new Dictionary<string, RoomWallDto>();
        Dictionary<string, RoomPointDto> _pointDic = new Dictionary<string, RoomPointDto>();

        if (_wallDic == null)
            _wallDic = new Dictionary<string, RoomWallDto>();

        _wallDic.Clear();

        if (_pointDic == null)
            _pointDic = new Dictionary<string, RoomPointDto>();

        _pointDic.Clear();

        // Lookup tables keyed by gUID: null entries are skipped, and for a duplicate GUID the
        // first entry wins.
        foreach (RoomWallDto wall in currentProgramData.WallList)
        {
            if (wall == null || _wallDic.ContainsKey(wall.gUID)) continue;

            _wallDic.Add(wall.gUID, wall);
        }

        foreach (RoomPointDto point in currentProgramData.PointList)
        {
            if (point == null || _pointDic.ContainsKey(point.gUID)) continue;

            _pointDic.Add(point.gUID, point);
        }

        pointGUIDStr = new List<string>(_room.PointGUIDList);
        wallGUIDStr = new List<string>(_room.WallGUIDList);

        bool loopEnd = false;
        int preventDeadCycle = 0;

        while (!loopEnd)
        {
            bool isModified = false;

            // Walking backwards keeps the remaining indices valid when walls are removed. Walls
            // missing from the table or deleted are skipped and stay in the list.
            for (int i = wallGUIDStr.Count - 1; i >= 0; i--)
            {
                string _wallGuid = wallGUIDStr[i];
                if (_wallDic.ContainsKey(_wallGuid) && _wallDic[_wallGuid].DeleteStatus == 0)
                {
                    RoomWallDto wall = _wallDic[_wallGuid];

                    RoomPointDto beginP = null;

                    RoomPointDto endP = null;

                    if (_pointDic.ContainsKey(wall.BeginPointGUID) && _pointDic[wall.BeginPointGUID].DeleteStatus == 0)
                    {
                        beginP = _pointDic[wall.BeginPointGUID];
                        var inRoomRelationWallsGuid = beginP.GetAllRelationPointGUIDs();
                        var inRoomNum = 0;

                        foreach (var item in inRoomRelationWallsGuid)
                        {
                            if (pointGUIDStr.Contains(item))
                            {
                                inRoomNum = inRoomNum + 1;
                            }
                        }

                        // Example: a spur wall P–Q where Q relates only to P. Q's count is 1, so Q
                        // and the wall are removed, and P may drop to a count of 1 through its
                        // other walls on a later pass.
                        if (inRoomNum <= 1)
                        {
                            pointGUIDStr.Remove(beginP.gUID);
                            // isModified is set whenever the count is at most 1, even if the point
                            // was already removed, so another pass follows.
                            isModified = true;

                            if (wallGUIDStr.Contains(_wallGuid))
                            {
                                wallGUIDStr.Remove(_wallGuid);
                            }
                        }
                    } 
                    
                    if (_pointDic.ContainsKey(wall.EndPointGUID) && _pointDic[wall.EndPointGUID].DeleteStatus == 0)
                    {
                        endP = _pointDic[wall.EndPointGUID];
                        var inRoomRelationWallsGuid = endP.GetAllRelationPointGUIDs();
                        var inRoomNum = 0;

                        foreach (var item in inRoomRelationWallsGuid)
                        {
                            if (pointGUIDStr.Contains(item))
                            {
                                inRoomNum = inRoomNum + 1;
                            }
                        }

                        if (inRoomNum <= 1)
                        {
                            pointGUIDStr.Remove(endP.gUID);
                            isModified = true;

                            if (wallGUIDStr.Contains(_wallGuid))
                            {
                                wallGUIDStr.Remove(_wallGuid);
                            }
                        }
                    }
                }
            }

            if (isModified == false)
                loopEnd = true;

            preventDeadCycle = preventDeadCycle + 1;

            // preventDeadCycle counts passes; after the 21st pass the loop stops even if that pass
            // still changed something.
            if (preventDeadCycle > 20)
                loopEnd = true;
        }
    }
}
