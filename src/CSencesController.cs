/*
 * Routes messages from the host UI into the Unity scene and relays scene events back out. Most
 * public methods take a string payload, either JSON or fields joined by underscores, parse it, and
 * hand the values to scene singletons such as DrawRoomScript, CHouse3D, ChangeProduct or
 * AccurateDrawCreateGObj. Other methods pass a notification outward through CUserInterface. Awake
 * publishes the instance through the static Instance field, finds the 2D and 3D scene objects and
 * picks a default database connection string for the platform; fnStartInitDataBase later replaces
 * that string and, on its first call, seeds DrawRoomScript's category lists. Each method that
 * reads or writes the local database opens it with the stored connection string, runs its query or
 * queries and closes it before returning, so the path must be set before these calls are made.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;


/// <summary>
/// App相关的Functtion
/// </summary>
public class CSencesController : MonoBehaviour
{
	/// <summary>
	/// Android平台URI路径. 在调用fnStartInitDataBase方法时会赋值
	/// </summary>
	/// <value>The string local Android path.</value>
	public static string strAndroidPath { get; set; }

	/// <summary>
	/// App逻辑事件控制类
	/// </summary>
    public static CSencesController Instance;

    /// <summary>
    /// 2D shadowroom objectParent
    /// </summary>
    private GameObject ga2dObject;
    private DrawRoomScript Draw2D;
    private GameObject ga3dObject;
    private CHouse3D Draw3D;
    /// <summary>
    /// Connection string in the form "URI=file:" plus a database path. It is static, so it is
    /// shared by every instance. Awake sets a platform default and fnStartInitDataBase replaces it.
    /// When neither has set it the value stays empty, and the category readers below then return
    /// empty results instead of opening the database.
    /// </summary>
    private static string strDataLocalCurrenPath = string.Empty;
    /// <summary>
    /// A single local-database helper reused by every query method. Each use is wrapped in its own
    /// OpenDB/CloseDB pair, so no connection stays open between calls.
    /// </summary>
    private CDataBaseLocal database;
    /// <summary>
    /// The CHouse2D component on the "HouseAnchor" object, which is the same object as ga2dObject.
    /// It is used only by ConfirmFurnitureAlignToU3d.
    /// </summary>
    private CHouse2D cHouse2D;
    /// <summary>
    /// 是否锁3D
    /// </summary>
    public bool IsLock3D = false;
    /// <summary>
    /// Set only by fnSetLock2Dand3D. Like IsLock3D, it is public and is not read anywhere in this
    /// class.
    /// </summary>
    public bool IsLock2Dand3D = false;

    /// <summary>
    /// Holds the product sort that fnUserDragEvent2D looked up most recently. fnGetProductSort also
    /// starts its loop variable from this value before overwriting it with each query result.
    /// </summary>
    private ProduceSortList pSort2D = ProduceSortList.defaultCommon;

    // Use this for initialization
	void Awake()
    {
        // Instance is assigned in Awake, so other components can reach it from their own Start
        // methods onward, because Unity runs Awake on active objects before any Start.
        fnInitSence();
	}

    private void fnInitSence()
    {
        // If a second controller ever wakes, its assignment replaces the previous one. Callers
        // always reach whichever instance woke last.
        Instance = this;
        ga2dObject = GameObject.Find("HouseAnchor");
        ga3dObject = GameObject.Find("CHouse3D");
        // This looks the anchor up again by name instead of reusing ga2dObject, and then takes its
        // CHouse2D component.
        cHouse2D = GameObject.Find("HouseAnchor").GetComponent<CHouse2D>();
        // The lookups are guarded so that Draw2D and Draw3D stay null when their objects are
        // absent. The drawing wrappers below test Draw2D and return early in that case.
        if (ga2dObject)
            Draw2D = ga2dObject.GetComponent<DrawRoomScript>();
        if (ga3dObject)
            Draw3D = ga3dObject.GetComponent<CHouse3D>();
        database = new CDataBaseLocal();
        // The connection string is chosen in layers. Off iOS, a first value is built from the
        // project folder, with a forward slash on the macOS editor and a backslash otherwise. The
        // editor and desktop-player checks that follow then overwrite it. For example, in the
        // Windows editor the backslash form is replaced by the forward-slash form, and in a
        // Windows player it is replaced by the StreamingAssets path. The backslash value remains
        // only on platforms that match none of the later checks.
        if (!ShareMethods.CheckPlatformIsiOS())
        {
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                // Replace removes every "Assets" substring from dataPath. For example,
                // "C:/Proj/Assets" becomes "C:/Proj/", so the file resolves to
                // "C:/Proj/AssetBundles/app.sqlite3" next to the project folder.
                strDataLocalCurrenPath = "URI=file:" + Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles/app.sqlite3";
            }
            else
            {
                strDataLocalCurrenPath = "URI=file:" + Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\app.sqlite3";
            }
        }
		// Both editors end up with the same forward-slash path, whatever the earlier branch set.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			strDataLocalCurrenPath = "URI=file:" + Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles/app.sqlite3";
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
            // Standalone players read the database that ships under StreamingAssets instead of the
            // project folder.
            strDataLocalCurrenPath = "URI=file:" + Application.streamingAssetsPath + "/app.sqlite3";
        }

        // On desktop, this shifts two UI objects to suit the screen aspect ratio. On iOS and
        // Android it returns without changes.
        AdaptiveUI();
    }

    public void fnBackOnFullScreen()
    {
        // Both end calls pass through to Draw2D and do nothing when no DrawRoomScript was found.
        // Leaving full screen therefore closes whichever drawing mode is open, and is harmless
        // when neither is open.
        fnEndDrawRoom();
        fnEndDrawHouse();
    }

    /// <summary>
    /// Start the init data base.
    /// </summary>
    /// <param name="strPath">String path.</param>
    public void fnStartInitDataBase(string strPath)
    {
        if (!ShareMethods.isIOSandAndroid())
        {
            // Off mobile, the folder is kept by stripping the file name "calvovik.db" from the path.
            // Both branches set the same connection string.
            strDataLocalCurrenPath = "URI=file:" + strPath;
            strAndroidPath = strPath.Replace("calvovik.db",string.Empty);
        }
        else
        {
            strDataLocalCurrenPath = "URI=file:" + strPath;
        }
        // The one-shot flag makes the category seeding run only on the first call. Later calls
        // only replace the connection string.
        if (setStartWallCategorys)
        {
            setStartWallCategorys = false;
            // The categories are read through the connection string assigned just above. If that
            // string is empty, fnGetAllCategorys returns an empty dictionary, and none of the four
            // lists below is filled.
            Dictionary<string, string> mCategorys = fnGetAllCategorys();
            // A list is filled only when it exists, is still empty, and the database returned its
            // key, so lists that are already populated are kept. The stored value is split on
            // commas; for example, "12,15" becomes the list ["12","15"].
            if (DrawRoomScript.drawRoomScript.wallCategorys != null && DrawRoomScript.drawRoomScript.wallCategorys.Count == 0 && mCategorys.ContainsKey("墙壁"))
            {
                string result = mCategorys["墙壁"];
                string[] temps = result.Split(',');
                DrawRoomScript.drawRoomScript.wallCategorys = new List<string>(temps);
            }

            if (DrawRoomScript.drawRoomScript.floorShiPinCategorys != null && DrawRoomScript.drawRoomScript.floorShiPinCategorys.Count == 0 && mCategorys.ContainsKey("饰品"))
            {
                string result = mCategorys["饰品"];
                string[] temps = result.Split(',');
                DrawRoomScript.drawRoomScript.floorShiPinCategorys = new List<string>(temps);
            }
            if (DrawRoomScript.drawRoomScript.aroundTableCategorys != null && DrawRoomScript.drawRoomScript.aroundTableCategorys.Count == 0 && mCategorys.ContainsKey("环绕桌"))
            {
                string result = mCategorys["环绕桌"];
                string[] temps = result.Split(',');
                DrawRoomScript.drawRoomScript.aroundTableCategorys = new List<string>(temps);
            }
            if (DrawRoomScript.drawRoomScript.modelingWallCategorys != null && DrawRoomScript.drawRoomScript.modelingWallCategorys.Count == 0 && mCategorys.ContainsKey("造型墙"))
            {
                string result = mCategorys["造型墙"];
                string[] temps = result.Split(',');
                DrawRoomScript.drawRoomScript.modelingWallCategorys = new List<string>(temps);
            }
            mCategorys.Clear();
            mCategorys = null;
        }
    }

    /// <summary>
    /// Starts true and is cleared the first time fnStartInitDataBase runs, so DrawRoomScript's
    /// category lists are seeded only once per controller.
    /// </summary>
    private bool setStartWallCategorys = true;
    /// <summary>
    /// 开始绘制户型--虚拟样板间
    /// </summary>
    public void fnStartDrawHouse(bool fromMobile)
    {
        // The drawing wrappers all share this guard. Without a DrawRoomScript on the 2D anchor,
        // each call does nothing instead of failing.
        if (!Draw2D)
            return;
        Draw2D.BeginDrawRoom(fromMobile);
    }

    /// <summary>
    /// 结束绘制户型--虚拟样板间
    /// </summary>
    public void fnEndDrawHouse()
    {
        if (!Draw2D)
            return;
        Draw2D.EndDrawRoom();
    }

    /// <summary>
    /// 开始绘制户型--矩形户型
    /// </summary>
    public void fnStartDrawRoom()
    {
        if (!Draw2D)
            return;
        Draw2D.BeginRectDrawRoom();
    }

    /// <summary>
    /// 结束绘制户型--矩形户型
    /// </summary>
    public void fnEndDrawRoom()
    {
        if (!Draw2D)
            return;
        Draw2D.EndRectDrawRoom();
    }

    /// <summary>
    /// 返回2D
    /// </summary>
    public void fnReturn3Dto2D()
    {
        // The 3D-to-2D return needs Draw3D. The steps then run in order: DrawRoomScript switches
        // its own state, the camera pan is reset, CHouse3D returns to 2D, the 3D lock is released,
        // the static wall-display flags are reset, the 3D facsimile view is closed and the orbit
        // pitch limit is restored.
        if (!Draw3D) return;
        DrawRoomScript.drawRoomScript.From3DHomeTo2D();
        fnSetResetPanning();
        Draw3D.Back2D(true, true);
        IsLock3D = false;
        CHouse3D.isShowHideWallSwitch = true;
        // Returning to 2D resets the static home-mode wall status to 0 and turns the hidden-wall
        // switch back on, so the next 3D entry starts from these values.
        CHouse3D.homeModeWallStatus = 0;
        CUserInterface.userInterface.fnSetfacsimile3D("close");
        // This restores the orbit camera's lower pitch limit to -90 degrees when leaving 3D.
        GlobalObject.camera3D.GetComponent<TBOrbit>().minPitch = -90f;

        // Every ceiling-partition child is destroyed. Unity's Destroy is deferred to the end of
        // the frame, so childCount does not shrink during the loop and indexing by i reaches every
        // child.
        for (int i = 0; i < GlobalObject.CeilingPartitionParent.transform.childCount; i++)
        {
            Destroy(GlobalObject.CeilingPartitionParent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 跳到全屏
    /// </summary>
    public void fnGo3DToU3D()
    {
        // Enters full-screen 3D by calling the same handler that DrawRoomScript uses for its own
        // 3D button press.
        DrawRoomScript.drawRoomScript.Goto3DClickDown();
    }
    /// <summary>
    /// 墙壁获取中线
    /// </summary>
    public void fnWallsMidline()
    {
        if (!Draw2D) return;
    }

    /// <summary>
    /// 显示家居尺寸
    /// </summary>
    public void fnShowFurnitureSize()
    {
        if (!Draw2D) return;
        // fnWallsWithin calls the same ruler display, so furniture sizes and inner wall lengths
        // are switched on by one shared DrawRoomScript call.
        Draw2D.ShowLengthRulers();
    }

    /// <summary>
    /// 隐藏家居尺寸
    /// </summary>
    public void fnHideFurnitureSize()
    {
        if (!Draw2D) return;
        // This is the same call as fnHideRulers, so hiding furniture sizes also hides the wall
        // rulers, and the reverse holds too.
        Draw2D.HideLengthRulers();
    }

    /// <summary>
    /// 获取墙壁内侧
    /// </summary>
    public void fnWallsWithin()
    {
        if (!Draw2D) return;
        Draw2D.ShowLengthRulers();
    }

    /// <summary>
    /// 隐藏墙壁标尺
    /// </summary>
    public void fnHideRulers()
    {
        if (!Draw2D) return;
        Draw2D.HideLengthRulers();
    }

    #region pc
    /// <summary>
    /// 用户点击事件
    /// </summary>
    public void fnUserDragEvent2D(string strID)
    {
        // The product's sort is read from the local database and stored in pSort2D before the drag
        // starts, so the drag knows what kind of item it carries.
        database.OpenDB(strDataLocalCurrenPath);
        pSort2D = database.fnGetProductSort(strID);
        database.CloseDB();
        DragProductToU3D.dragProductToU3D.beginDrag(pSort2D);
    }

    /// <summary>
    /// IPAD DRAG MOVEING
    /// </summary>
    /// <param name="strID"></param>
    public void fnUserMovingEvent2D(string strID)
    {
        // The payload is "id_x_y" and only the two coordinates are used. For example,
        // "305_120.5_88" moves the drag to (120.5, 88). The false argument marks the move as a 2D
        // drag.
        string[] aryTemp = strID.Split('_');
        Vector2 move2DPos = new Vector2();
        move2DPos.x = float.Parse(aryTemp[1]);
        move2DPos.y = float.Parse(aryTemp[2]);
        DragProductToU3D.dragProductToU3D.moveDrag(move2DPos, false);
    }

    /// <summary>
    /// Drop handling for a 2D drag, with the payload "id_x_y". On an iPad with no internet
    /// connection, the product is read from the local database and dropped directly. On other
    /// devices, or when online, short IDs go to DragEndCreateLoadingBox instead, which handles the
    /// loading itself.
    /// </summary>
    public void fnUserReleaseEvent2D(string strID)
    {
        string[] aryTemp = strID.Split('_');
        UnityEngine.Vector2 end2DPos = new UnityEngine.Vector2();
        end2DPos.x = float.Parse(aryTemp[1]);
        end2DPos.y = float.Parse(aryTemp[2]);
        // Offline iPad path. The local product record is fetched before the ID length is checked,
        // so this lookup also runs for group IDs.
        if (ShareMethods.curDeviceType == MyDeviceType.iPad && !ZFTools.IsConnectInternet())
        {
            database.OpenDB(strDataLocalCurrenPath);
            Products endPro = new Products();
            endPro = database.fnGetReleaseData(aryTemp[0]);
            database.CloseDB();
            // IDs longer than 10 characters are treated as a group ("ZuHe") and dropped through
            // endDragZuHe. A numeric product ID such as "1024" goes through endDrag with the
            // fetched product.
            if(aryTemp[0].Length > 10)
            {
                DragProductToU3D.dragProductToU3D.endDragZuHe(aryTemp[0], end2DPos, false);
            }
            else
            {
                DragProductToU3D.dragProductToU3D.endDrag(endPro, end2DPos, false);
            }
            // While the mobile guide is running and its OK prompt is visible, a completed drop
            // advances the guide to its congratulation step and ends the fitment guide.
            if (MobileGuid.IsMobileGuid && MobileGuid.mobileguid.OK.activeSelf)
            {
                MobileGuid.mobileguid.OK.SetActive(false);
                MobileGuid.mobileguid.Congratulation.SetActive(true);
                CUserInterface.fnEndFitmentGuide();
            }
        }
        else
        {
            // This path uses the same length rule: long IDs are dropped as groups, and shorter
            // ones are passed to DragEndCreateLoadingBox with false to mark a 2D drop.
            if (aryTemp[0].Length > 10)
            {
                DragProductToU3D.dragProductToU3D.endDragZuHe(aryTemp[0], end2DPos, false);
            }
            else
            {
                DragEndCreateLoadingBox.DragEnd(aryTemp[0], false);
            }
        }
    }

    #endregion pc


    /// <summary>
    /// The database helpers that follow share one pattern: open the database with the stored
    /// connection string, run a single query, close it and return the result unchanged.
    /// </summary>
    public List<string> fnGetCategoryIDsByProperties(string properties)
    {
        database.OpenDB(strDataLocalCurrenPath);
        List<string> categoryIDList = database.fnGetProductSortOnProperties(properties);
        database.CloseDB();
        return categoryIDList;
    }

    public string fnGetD3ProductTexDownloadURLByProID(long proID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        string downLoadURL = database.fnGetD3ProductTexDownloadNameByProID(proID);
        database.CloseDB();
        return downLoadURL;
    }

    public ProductPriceOptionDetails fnGetD3ProductPriceOptionDetail(string dID, string dGUID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        ProductPriceOptionDetails proOptionDetailModel =  database.fnGetD3ProductPriceOptionDetailByIDOrGUID(dID, dGUID);
        database.CloseDB();
        return proOptionDetailModel;
    }

    public void fnDeleteHouseImage(List<string> guids)
    {
        database.OpenDB(strDataLocalCurrenPath);
        database.fnDeleteHouseImageData(guids);
        database.CloseDB();
    }

    public Products fnGetProducts(string proID, string modelID = null, string makeupID = null)
    {
        database.OpenDB(strDataLocalCurrenPath);
        // The empty Products object is only a placeholder. The database result replaces it, so the
        // method returns whatever fnGetReleaseData returns.
        Products pro = new Products();
        pro = database.fnGetReleaseData(proID, modelID, makeupID);
        database.CloseDB();
        return pro;
    }

    /// <summary>
    /// This is the batch form of fnGetProducts. It uses one open connection for the whole ID list,
    /// and the result is keyed by product ID as returned from the database.
    /// </summary>
    public Dictionary<string, Products> fnGetProductsByIDs(List<string> proIDs)
    {
        database.OpenDB(strDataLocalCurrenPath);
        Dictionary<string, Products> pros = new Dictionary<string, Products>();
        pros = database.fnGetReleaseDataByIDs(proIDs);
        database.CloseDB();
        return pros;
    }

    public bool fnCheckHouseNeedFixGUID(string guid)
    {
        database.OpenDB(strDataLocalCurrenPath);
        bool needFix = database.fnCheckHouseNeedFixGUIDByGUID(guid);
        database.CloseDB();
        return needFix;
    }

    public long fnGetTextureIDByProductID(string proID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        long textureID = database.getTextureIDByProductID(proID);
        database.CloseDB();
        return textureID;
    }

    /// <summary>
    /// This looks up the sort for every ID under one open connection. A repeated ID is queried
    /// again but keeps its first entry; for example, ["7","9","7"] runs three queries and returns
    /// two keys.
    /// </summary>
    public Dictionary<string, ProduceSortList> fnGetProductSort(List<string> allproids)
    {
        database.OpenDB(strDataLocalCurrenPath);
        Dictionary<string, ProduceSortList> productSortDic = new Dictionary<string, ProduceSortList>();
        ProduceSortList produceSortModel = pSort2D;
        foreach (var item in allproids)
        {
            produceSortModel = database.fnGetProductSort(item);
            if (!productSortDic.ContainsKey(item))
            {
                productSortDic.Add(item, produceSortModel);
            }
        }
        database.CloseDB();
        return productSortDic;
    }
    public void fnGroupDownloadedUpdateByGroupGUID(string groupGUID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        database.fnGroupDownloadedUpdateDB(groupGUID);
        database.CloseDB();
    }

    public RelationProduct fnGetRelationProduct(string proID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        // The database call's return value replaces the null initialiser. No fallback is applied
        // when the relation is missing.
        RelationProduct relationProduct = null;
        relationProduct = database.fnGetRelationProduct(proID);
        database.CloseDB();
        return relationProduct;
    }

    /// <summary>
    /// Drop handling for a 3D drag, with the payload "id_x_y" plus three extra fields for the
    /// material keywords. The structure matches fnUserReleaseEvent2D, but the keywords "qiang",
    /// "ding" and "yaoxian" become in-memory material products without a database lookup, and every
    /// drop is flagged as 3D.
    /// </summary>
    public void fnUserReleaseEvent3D(string strID)
    {
        string[] aryTemp = strID.Split('_');

        UnityEngine.Vector2 end3DPos = new UnityEngine.Vector2();
        end3DPos.x = float.Parse(aryTemp[1]);
        end3DPos.y = float.Parse(aryTemp[2]);
        if (ShareMethods.curDeviceType == MyDeviceType.iPad && !ZFTools.IsConnectInternet())
        {
            Products endPro = new Products();
            // A keyword drop builds a placeholder material product with ID "0" and a fixed sort.
            // Its Name joins fields 3 to 5, so "qiang_100_200_a_b_c" produces Name "a_b_c". These
            // payloads therefore need at least six fields.
            if (aryTemp[0] == "qiang")
            {
                endPro.ID = "0";
                endPro.IsMaterial = true;
                endPro.Name = aryTemp[3] + "_" + aryTemp[4] + "_" + aryTemp[5];
                endPro.proSort = ProduceSortList.defaultQiangZhiID;
            }
            else if (aryTemp[0] == "ding")
            {
                endPro.ID = "0";
                endPro.IsMaterial = true;
                endPro.Name = aryTemp[3] + "_" + aryTemp[4] + "_" + aryTemp[5];
                endPro.proSort = ProduceSortList.defaultTianHuaBanID;
            }
            else if (aryTemp[0] == "yaoxian")
            {
                endPro.ID = "0";
                endPro.IsMaterial = true;
                endPro.Name = aryTemp[3] + "_" + aryTemp[4] + "_" + aryTemp[5];
                endPro.proSort = ProduceSortList.defaultYaoXian;
            }
            else
            {   
                // Any other ID is read from the local database, which is the same lookup the 2D
                // drop uses.
                database.OpenDB(strDataLocalCurrenPath);
                endPro = database.fnGetReleaseData(aryTemp[0]);
                database.CloseDB();
            }
            // The keywords are at most 7 characters long, so they never take the group branch.
            // Only IDs longer than 10 characters are dropped as groups.
            if (aryTemp[0].Length > 10)
            {
                DragProductToU3D.dragProductToU3D.endDragZuHe(aryTemp[0], end3DPos, true);
            }
            else
            {
                DragProductToU3D.dragProductToU3D.endDrag(endPro, end3DPos, true);
            }
        }
        else
        {
            // Online or not on an iPad, keyword drops also go through DragEndCreateLoadingBox. The
            // material placeholder above is built only on the offline iPad path.
            if (aryTemp[0].Length > 10)
            {
                DragProductToU3D.dragProductToU3D.endDragZuHe(aryTemp[0], end3DPos, true);
            }
            else
            {
                DragEndCreateLoadingBox.DragEnd(aryTemp[0], true);
            }
        }
    }

    public void fnUserDragEvent3D(string strID)
    {
        // The wall-material sort is the starting value, so "qiang" and the fallback both begin
        // here. The three keywords map to fixed sorts without touching the database, and only
        // other IDs are looked up.
        ProduceSortList pSort = ProduceSortList.defaultQiangZhiID;
        if (strID == "qiang")
        {
            pSort = ProduceSortList.defaultQiangZhiID;
        }
        else if (strID == "ding")
        {
            pSort = ProduceSortList.defaultTianHuaBanID;
        }
        else if (strID == "yaoxian")
        {
            pSort = ProduceSortList.defaultYaoXian;
        }
        else
        {
            database.OpenDB(strDataLocalCurrenPath);
            pSort = database.fnGetProductSort(strID);

            database.CloseDB();
        }
        DragProductToU3D.dragProductToU3D.beginDrag(pSort);
    }
    /// <summary>
    /// This payload is "x_y" with no ID prefix, unlike the create call below, which reads "id_x_y".
    /// On iOS the point is converted into Unity screen space before the custom-image drag uses it.
    /// </summary>
    public void fnsendOnFingerCustomMove3D(string strID)
    {
        string[] aryTemp = strID.Split('_');
        Vector2 pos = new Vector2();
        pos.x = float.Parse(aryTemp[0]);
        pos.y = float.Parse(aryTemp[1]);
        if (ShareMethods.CheckPlatformIsiOS())
        {
            pos = ShareMethods.IosPositionToU3D(pos);
        }
        CHouse3D_DragObject.current.fingerBeginEventCreateUserCustomImage(pos);
    }
    /// <summary>
    /// Fields 1 and 2 are the position and field 0 is the custom image identifier, which is passed
    /// along when the finger lifts.
    /// </summary>
    public void fnsendCreateCustomObject3D(string strID)
    {
        string[] aryTemp = strID.Split('_');
        Vector2 pos = new Vector2();
        pos.x = float.Parse(aryTemp[1]);
        pos.y = float.Parse(aryTemp[2]);
        if (ShareMethods.CheckPlatformIsiOS())
        {
            pos = ShareMethods.IosPositionToU3D(pos);
        }
        CHouse3D_DragObject.current.fingerUpEventCreateUserCustomImage(pos,aryTemp[0]);
    }
    public void fnsendClickCustomObject3D(string jsonvalue)
    {
        CHouse3D.cHouse3D.ModificationCustomImageTransitionData(jsonvalue);
    }
    public void fnsendDeleteCustomObject3D()
    {
        CHouse3D.cHouse3D.DeleteCustomImageTransitionData();
    }

    public void fnCancelDragEnabled_True3D()
    {
        CHouse3D.cHouse3D.CancelDragEnabled_True();
    }

    public void fnCancelDragEnabled_False3D()
    {
        CHouse3D.cHouse3D.CancelDragEnabled_False();
    }

    public void fnCancelDragEnabled_True2D()
    {
        // These two 2D toggles write DrawRoomScript.IsUserCntrol directly, while their 3D
        // counterparts call CHouse3D methods.
        DrawRoomScript.drawRoomScript.IsUserCntrol = true;
    }

    public void fnCancelDragEnabled_False2D()
    {
        DrawRoomScript.drawRoomScript.IsUserCntrol = false;
    }
    public void fnSetHouseOwnerRequestIDToU3D(string jsonvalue)
    {
        Draw2D.SetHouseOwnerRequestID(jsonvalue);
    }
    public void fnShowHideInterWall3D(string state)
    {
        CHouse3D.cHouse3D.ShowHideInterWall(state);
    }
    public void fnShowHideFloor2D(string state)
    {
        Draw2D.ShowHideFacsimileImage(state);
    }

    public void fnCloudRenderJSON()
    {
		// In home mode the cloud-render result is built for the whole home. Otherwise the standard
		// per-view result builder in CHouse3D is used.
		if(DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
		{
            CHouse3D.cHouse3D.CreateHomeModeCloudrenderResult();
		}
        else
        {
            CHouse3D.cHouse3D.CreateCloudRenderResult();
        }
    }
    public void fnSetCloudRender(string state)
    {
        CHouse3D.cHouse3D.SetCurCloudRenderStatus(state);
    }
    public void fnSetCurCloudPanorama(string state)
    {
        CHouse3D.cHouse3D.SetCurCloudPanorama(state);
    }
    /// <summary>
    /// The panorama is chosen automatically first, so the render JSON built next already includes
    /// that choice.
    /// </summary>
    public void fnAutoCurCloudPanorama()
    {
        CHouse3D.cHouse3D.AutoSetCurCloudPanorama();
        fnCloudRenderJSON();
    }

    public void fnDisplayRenderImgOrPanoramaClearAll3D()
    {
        ShareMethods.shareMethods.displayRenderImgOrPanoramaClearAll3D();
    }

    public void fnCloseRenderImgOrPanoramaDisplay3D()
    {
        ShareMethods.shareMethods.closeRenderImgOrPanoramaDisplay3D();
    }

    public void fnCheckCloudPanorama(string info)
    {
        CHouse3D.cHouse3D.checkCloudPanorama(info);
    }

    /// <summary>
    /// Applies a cloud-render progress update. Both undo modules are marked as having changes
    /// before the payload is checked. Payloads that are null or 5 characters or shorter are
    /// ignored. Otherwise the first texture whose CloudRenderID matches RenderID gets the new
    /// progress, and at 100 or above its image URLs are filled in.
    /// </summary>
    public void fnCloudRenderProgress(string state)
    {
        //云渲染进度
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        CHous3D_UndoAndRedo.isRecordHave3D = true;
        if (state == null || state == string.Empty || state.Length <= 5)
            return;
        SetRenderProgressData model = LitJson.JsonMapper.ToObject<SetRenderProgressData>(state);

        foreach (var item in ShareMethods.currentProgramData.solutionTextures)
        {
            if (item.CloudRenderID == model.RenderID)
            {
                item.CloudRenderProgress = model.RenderProgress;
                // A progress value of 100 or more marks the render as finished. The full image URL
                // is written both as the download URL and as the full download URL, and the
                // thumbnail URL is filled from SmallImageURL.
                if (model.RenderProgress >= 100)
                {
                    item.downLoadUrl = model.ImageURL;
                    item.SmallImageUrl = model.SmallImageURL;
                    item.downLoadAllUrl = model.ImageURL;
                }
                // Only the first texture with a matching render ID is updated.
                break;
            }
        }
    }

    public void fnSetCloudPerspective(string cValue)
    {
        CHouse3D.cHouse3D.SetCurCloudPerspective(cValue);
    }

    /// <summary>
    /// 设置遥腺类型
    /// </summary>
    /// <param name="cValue"></param>
    public void SetYaoXianTypeToU3D(string cValue)
    {
        // The payload is "width_margin_flag". The settings apply to the currently selected 3D
        // product's YaoXianDto, and a flag of "1" spreads them across its group.
        string[] temp = cValue.Split('_');
        YaoXianDto yaoXian = CHouse3D.cHouse3D.currentChooseProduct.GetComponent<FurnitureInfo3D>().yaoXianDto;
        // With flag "1" and a non-empty group GUID, every registered YaoXianDto in that group gets
        // the new width and floor margin and is rebuilt. For example, "120_30_1" sets Width 120
        // and MarginFloor 30 on each group member. Without a group, or with any other flag, only
        // the selected item changes.
        if (temp[2] == "1")
        {
            //判断是否有组
            if (yaoXian.MyGroupGUID != null && yaoXian.MyGroupGUID.Length > 0)
            {
                foreach (var item in DownloadAndCreateAssect.downloadAndCreateAssect.allYaoXianDtoList)
                {
                    if (item.MyGroupGUID != null && item.MyGroupGUID == yaoXian.MyGroupGUID)
                    {
                        item.Width = float.Parse(temp[0]);
                        item.MarginFloor = float.Parse(temp[1]);
                        DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(item);
                    }
                }
            }
            else
            {
                yaoXian.Width = float.Parse(temp[0]);
                yaoXian.MarginFloor = float.Parse(temp[1]);
                DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(yaoXian);
            }
        }
        else
        {
            yaoXian.Width = float.Parse(temp[0]);
            yaoXian.MarginFloor = float.Parse(temp[1]);
            DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(yaoXian);
        }
    }

    /// <summary>
    /// 设置创建波打线页面显示状态
    /// </summary>
    /// <param name="cValue"></param>
    public void CreateBoDaXianByStrToU3D(string cValue)
    {
        // Only the "Hand" value is acted on. In 3D, manual drawing of the border line is switched
        // on. In 2D, a toast asks the user to enter 3D first, and the drawing state is switched
        // off.
        if (cValue == "Hand")
        {
            if (ShareMethods.is3D)
            {
                CHouse3D.cHouse3D.isBeginDrawBoDaXian = true;
                CHouse3D.cHouse3D.setBoDaXianOpenDrawState(true);
            }
            else
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先进入3D,再进行手动绘制波打线",0);
                CHouse3D.cHouse3D.isBeginDrawBoDaXian = false;
                CHouse3D.cHouse3D.setBoDaXianOpenDrawState(false);
            }
        }
    }

    /// <summary>
    /// 自动创建波打线
    /// </summary>
    /// <param name="cValue"></param>
    public void AutoCreateBoDaXianToU3D(string cValue)
    {
        DownloadAndCreateAssect.downloadAndCreateAssect.autoCreateBoDaXianData(cValue);
    }

    /// <summary>
    /// 设置波打线宽度
    /// </summary>
    /// <param name="cValue"></param>
    public void fnSetBoDaXianTypeToU3D(string cValue)
    {
        // The payload is a single number, which is parsed as float and set as the current
        // border-line length.
        Draw3D.SetCurrentBoDaXianLength(float.Parse(cValue));
    }

    /// <summary>
    /// 底砖规格
    /// </summary>
    /// <param name="cValue"></param>
    public void CiZhuanGuiGeToU3D(string cValue)
    {
        // The branch is chosen by the selected 3D object's tag. Floors and "boDaXianFenQu" pieces
        // change their floor texture tiling. Any other selected object goes to the yaoxian UV
        // change. An undo entry is recorded before the mesh is changed, so undo can restore the
        // earlier state.
        if (Draw3D.currentChooseProduct != null && Draw3D.currentChooseProduct.tag == "Floor")
        {
            CHouse2D_UndoAndRedo.isRecordHave2D = true;
            RoomDto data = ShareMethods.GetRoomDtoDataByGUID( Draw3D.currentChooseProduct.name );
            // A floor without a floor texture ID is left unchanged. The 2D change flag has already
            // been set by then.
            if (data.floorTextureID != null && data.floorTextureID.Length > 0)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFloorTexture, data, null, null, null, cValue);
                ShareMethods.SetNewFloorUVMeshChange(Draw3D.currentChooseProduct, cValue);
            }
        }
        else if (Draw3D.currentChooseProduct != null && Draw3D.currentChooseProduct.tag == "boDaXianFenQu")
        {
            CHouse2D_UndoAndRedo.isRecordHave2D = true;
            BoDaXianDto data = Draw3D.currentChooseProduct.GetComponent<FurnitureInfo3D>().boDaXianDto;
            if (data.FloorTex != null && data.FloorTex.ProductID != null)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFloorTexture, null, data, null, null, cValue);
                // The texture's product ID is compared with ShareMethods.newDizhuanID. IDs above
                // that value use the newer UV routine, and IDs at or below it use the older one.
                if (int.Parse(data.FloorTex.ProductID) > ShareMethods.newDizhuanID)
                {
                    ShareMethods.SetNewFloorUVMeshChange(Draw3D.currentChooseProduct, cValue);
                }
                else
                {
                    ShareMethods.SetFloorUVMeshChange(Draw3D.currentChooseProduct, cValue);
                }
            }
        }
        else if (Draw3D.currentChooseProduct != null)
        {
            CHouse2D_UndoAndRedo.isRecordHave2D = true;
            // Contains matches anywhere in the string, so "1_600" becomes "1_600_0", and so does
            // any other value containing "1_", such as "21_5".
            if (cValue.Contains("1_"))
            {
                cValue = cValue + "_0";
            }
            // For a wall, an undo entry is recorded with the wall data found through the parent
            // object's name. For a yaoxian section, the recorded state is a JSON snapshot of its
            // YaoXianDto taken before the change.
            if (Draw3D.currentChooseProduct != null && Draw3D.currentChooseProduct.transform.parent != null && Draw3D.currentChooseProduct.CompareTag("Wall"))
            {
                RoomWallDto data = ShareMethods.GetWallDataByGUID( Draw3D.currentChooseProduct.transform.parent.name);
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeWallTexture, data, null, null, cValue,null);
            }
            else if (Draw3D.currentChooseProduct != null && Draw3D.currentChooseProduct.CompareTag("yaoxianfenqu") && Draw3D.currentChooseProduct.GetComponent<FurnitureInfo3D>()!=null && Draw3D.currentChooseProduct.GetComponent<FurnitureInfo3D>().yaoXianDto != null)
            {
                YaoXianDto data = Draw3D.currentChooseProduct.GetComponent<FurnitureInfo3D>().yaoXianDto;
                List<string> aList = new List<string>();
                aList.Add(JsonConvert.SerializeObject(data));
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeYaoXianWallTexture, null, null, null, null, aList);
            }
            // Every object handled by this last branch goes through the yaoxian UV update, whether
            // or not an undo entry was recorded above.
            ShareMethods.SetYaoxianUVMeshChange(Draw3D.currentChooseProduct, cValue);
        }

    }


    /// <summary>
    /// 精简模型材质变换
    /// </summary>
    /// <param name="value"></param>
    public void MiniModelMaterialChange(string value)
    {
    }

    /// <summary>
    /// 品画规格
    /// </summary>
    /// <param name="cValue"></param>
    public void PinHuaGuiGeTo3D(string cValue)
    {
        // The target is the selected 3D product in 3D mode, otherwise the selected 2D product.
        // Nothing happens when nothing is selected.
        GameObject curGameObject = null;
        if (ShareMethods.is3D)
        {
            curGameObject = CHouse3D.cHouse3D.currentChooseProduct;
        }
        else
        {
            curGameObject = DrawRoomScript.drawRoomScript.currentChooseProduct;
        }
        if (curGameObject != null)
        {
            // The first field selects the operation. 0 moves the item one step in a direction. 1
            // sets its width and height, for example "1_60_90". 2 sets its angle. 3 swaps its
            // texture by product and texture ID. 4 copies it. 5 mirrors it. 6 deletes it. Unknown
            // codes are ignored.
            string[] temp = cValue.Split('_');
            float right = 0;
            float up = 0;
            // For a move, a direction other than up, down, left or right leaves both steps at 0,
            // and setPinHuaPos is still called with (0, 0).
            if (temp[0] == "0")
            {
                string str2 = temp[1];
                if (str2 == "up")
                {
                    up = 1;
                }
                else if (str2 == "down")
                {
                    up = -1;
                }
                else if (str2 == "left")
                {
                    right = -1;
                }
                else if (str2 == "right")
                {
                    right = 1;
                }
                DownloadAndCreateAssect.downloadAndCreateAssect.setPinHuaPos(curGameObject, right, up);
            }
            else if (temp[0] == "1")
            {
                float width = float.Parse(temp[1]);
                float height = float.Parse(temp[2]);
                DownloadAndCreateAssect.downloadAndCreateAssect.setPinHuaSize(curGameObject, width, height);
            }
            else if (temp[0] == "2")
            {
                float angle = float.Parse(temp[1]);
                DownloadAndCreateAssect.downloadAndCreateAssect.setPinHuaAngle(curGameObject, angle);
            }
            else if (temp[0] == "3")
            {
                string proID = temp[1];
                string textureID = temp[2];
                DownloadAndCreateAssect.downloadAndCreateAssect.setPinHuaTexture(curGameObject, proID, textureID);
            }
            else if (temp[0] == "4")
            {
                // Copying runs as a coroutine on this controller, so it continues over later
                // frames after this call returns.
                StartCoroutine(ChangeProduct.Instance.FurnitureCopyTo(curGameObject, ShareMethods.is3D));
            }
            else if (temp[0] == "5")//水平镜像
            {
                string mirror = temp[1];
                ChangeProduct.Instance.FurnitureMirrorImage(mirror, curGameObject, ShareMethods.is3D, true);
            }
            else if (temp[0] == "6")//删除
            {
                ChangeProduct.Instance.DeleteFurniture(curGameObject, true, ShareMethods.is3D);
            }
        }
    }

	/// <summary>
	/// fnSetTextureQualityToU3D
	/// 3D给树模型设置材质精度
	/// </summary>
	/// <param name="str"></param>
	public void fnSetTextureQualityToU3D(string str)
	{
		// The payload is "quality_source". If the quality already matches the current one, nothing
		// changes. Otherwise the new quality is stored, and only the "iOSSet" source also
		// refreshes the 3D textures right away.
		string[] temp = str.Split('_');
		if(ShareMethods.shareMethods.curTextureQuality == temp[0])
		{
			return;
		}
		else
		{
			ShareMethods.shareMethods.curTextureQuality = temp[0];
            if (temp[1] == "iOSSet")
            {
                CHouse3D.cHouse3D.refreshTextureByCurTextureQuality();
            }
            else if (temp[1] == "U3DGet")
            {
                
            }
		}
	}
    /// <summary>
    /// 材质优化500-2000
    /// </summary>
    /// <param name="str">String.</param>
    public void fnBaseCompileModelSetList(string str)
    {
        // The whole payload string is passed unchanged to CHouse3D, which builds the model
        // mesh-count list from it.
        CHouse3D.cHouse3D.GetModelMeshCountList(str);
    }

    public void fnUploadImage(string str)
    {
        if (ShareMethods.curDeviceType== MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if (!string.IsNullOrEmpty(str))
            {
                FacsimileRealScaleEndReturnData curFS = LitJson.JsonMapper.ToObject<FacsimileRealScaleEndReturnData>(str);
                if (curFS.url.ToLower().StartsWith("https://") || curFS.url.ToLower().StartsWith("http://"))
                {

                }
                else 
                {
                    StartCoroutine(MobileController.Instance.UploadImage(str));
                }
            }
        }
        else if(ShareMethods.curDeviceType == MyDeviceType.iPad)
        {
            
        }
        else if (ShareMethods.curDeviceType == MyDeviceType.Windows || ShareMethods.curDeviceType == MyDeviceType.MacOS)
        {
            if (!string.IsNullOrEmpty(str))
            {
                FacsimileRealScaleEndReturnData curFS = LitJson.JsonMapper.ToObject<FacsimileRealScaleEndReturnData>(str);
                if (curFS.url.ToLower().StartsWith("https://") || curFS.url.ToLower().StartsWith("http://"))
                {

                }
                else
                {
                    UnityToPC.unityToPC._UserFacsimileRealScaleEnd(str);
                }
            }
        }
    }

    /// <summary>
    /// 界面2左下角修改记录刷新
    /// </summary>
    public void fnClickHomePageLevel()
    {
        // The modification-record flag is computed by ShareMethods and pushed to the UI in the
        // same call.
        CUserInterface.fnModifyRecordMessage(ShareMethods.IsHaveModifyRecord());
    }
    /// <summary>
    /// 告诉宿主有保存
    /// </summary>
    public void fnSolutionIsChangedToHost()
    {
        CUserInterface.fnSolutionIsChanged();
    }

    /// <summary>
    /// 打印清单
    /// </summary>
    public void fnPrintInventoryData()
    {
        // The inventory data is built by CHouse3D at call time and passed straight through for
        // printing.
        CUserInterface.fnPrintInventoryDataToIos(CHouse3D.cHouse3D.RequestPrintInventoryData());
    }

    /// <summary>
    ///  购买
    /// </summary>
    public void fnBuyProductsData()
    {
        CUserInterface.fnBuyProductsDataToiOS(CHouse3D.cHouse3D.RequestBuyProductsData());
    }
    /// <summary>
    /// IPAD DRAG MOVEING
    /// </summary>
    /// <param name="strID"></param>
    public void fnUserMovingEvent3D(string strID)
    {
        // This payload is "x_y" with no ID prefix, unlike the 2D move, which skips field 0. The
        // true argument marks a 3D drag.
        string[] aryTemp = strID.Split('_');
        Vector2 move3DPos = new Vector2();
        move3DPos.x = float.Parse(aryTemp[0]);
        move3DPos.y = float.Parse(aryTemp[1]);
        DragProductToU3D.dragProductToU3D.moveDrag(move3DPos, true);
    }

    public void fnUserModifyProduce3D(string strMessage)
    {
        CHouse3D.cHouse3D.Modification3DHouseParams(strMessage);
    }

    public void fnUserModifyWinAndDoor3D(string strMessage)
    {
        // Window and door edits need a selected 3D object. Its name identifies which door or
        // window the parameter message applies to.
        GameObject curHoleDoorObject = CHouse3D.cHouse3D.currentChooseProduct;
        if (curHoleDoorObject == null) return;
        CHouse3D.cHouse3D.Modification3DHouseWinDoor(strMessage, curHoleDoorObject.name, false);
    }

    public void fnModifySaveDataBaseTo(string strMessage) {
        bool IsRoomClose = AccurateDrawShareMathods.current.AllRoomIsClosed();
        SaveDataBaseDto curSave = SaveDataBaseDto.toObject(strMessage);
        // The stored DisplayType is normalised, so 0 stays 0 and any other value becomes 1.
        if (curSave.DisplayType == 0)
        {
            ShareMethods.currentProgramData.DisplayType = 0;
        }
        else 
        {
            ShareMethods.currentProgramData.DisplayType = 1;
        }
        ShareMethods.currentProgramData.IsShowSaveSucMsg = curSave.IsShowSaveSucMsg;
        bool Exit = false;
        // AutoClickSave of 1 passes the exit flag into the save coroutine. Any other value saves
        // without it.
        if (curSave.AutoClickSave == 1)
        {
            Exit = true;
        }
        StartCoroutine(Draw2D.SaveProgramDataToJson(false, false,Exit));
    }

	/// <summary>
	/// Facsimiles the image file path to.
    /// strMessage = path
	/// </summary>
    public void facsimileImageFilePathTo2D(string strMessage)
    {
        // The 2D drawing is switched to version 1 before the facsimile image at the given path is
        // loaded.
        Draw2D.changeVersionTo1();
		StartCoroutine(Draw2D.facsimileImageFilePath2(strMessage, true));
    }

    public void OpenFacimileWithPath(string path)
    {
        // On phones and Android, the draw-way window is closed, the facsimile image is loaded, the
        // facsimile panel and top bar in facsimile mode are opened, and the tip is shown.
        // PanelManger.CombineInfo runs on every device.
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
        {
            MobileUIManager.GetWindow<MobileDrawWay>().Close();
            CUserInterface.userInterface.facsimileImageFilePath(path);
            MobileUIManager.GetWindow<MobileFacsimilePanel>().Open();
            MobileUIManager.GetWindow<MobileTopBtnPanel>().OpenWithType(MobileTopBtnPanel.OpenType.Fasmile);
            MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.SetActive(true);
        }
        PanelManger.CombineInfo(1, null, -1, null);
    }

    public void fnChangeShowLinMoDiTuStatusToMobile(string jsonStr)
    {
        CUserInterface.fnChangeShowLinMoDiTuStatus(jsonStr);
    }
    /// <summary>
    /// 2D手移平面图
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnFacsimileRealScaleTo2D(string strMessage)
    {
        Draw2D.facsimileChooseProportion(strMessage);
    }

    public void facsimileScanningEnd(string strMessage)
    {
        DrawRoomScript.drawRoomScript.ReadOpenCVJson(strMessage);
    }

    public void closeFacsimileScanningStatus(string strMessage)
    {
        // The scanning flag is cleared whatever the status code. Only "2" also discards the
        // scanned OpenCV data, while "1" and "3" keep it.
        DrawRoomScript.drawRoomScript.isBeginFacsimileScanning = false;
        if (strMessage == "1")//用户点击保存或保存
        {
        }
        else if (strMessage == "2")//iOS点击关闭
        {
            DrawRoomScript.drawRoomScript.clearOpenCVData();
        }
        else if (strMessage == "3")//读取扫描数据失败
        {

        }
    }

    public void fnUserDrawRectRoom_End(string jsonstr)
    {
        Draw2D.SetRoomLocation(jsonstr);
    }

    /// <summary>
    /// 设置提交线和定线高度
    /// </summary>
    /// <param name="jsonstr"></param>
    public void fnChangeTiJiaoXianAndDingXianHeight(string jsonstr)
    {
        // The payload is parsed as an integer and divided by 10 with integer division, so "2805"
        // becomes 280 and the remainder is dropped.
        CHouse3D.cHouse3D.ChangeTiJiaoXianAndDingXianHeight(int.Parse(jsonstr)/10);
    }

    /// <summary>
    /// 删除提交线和定线高度
    /// </summary>
    public void fnDeleteTiJiaoXianAndDingXian()
    {
        CHouse3D.cHouse3D.DeleteTiJiaoXianAndDingXian();
    }

    public void fnUndoOrRedoOperation(UndoOrRedoStatus status)
    {
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.UndoOrRedoOperation(status);
    }

    public void fnUndoOrRedoOperation3D(UndoOrRedoStatus status)
    {
        CHous3D_UndoAndRedo.Instance.UndoOrRedoOperation(status);
    }

    /// <summary>
    /// 回调iOS 进3D是否有墙壁
    /// </summary>
    public void fnGoto3DIsHaveWall3D()
    {
        // IsFacimile is set only when a facsimile texture is loaded, and then only when the layout
        // has a facsimile image name and its load did not fail. Otherwise the IsGoto3D default is
        // sent. The wall check always runs.
        IsGoto3D igThree = new IsGoto3D();
        if (GlobalObject.facsimileTexture != null)
        {
            igThree.IsFacimile = !string.IsNullOrEmpty(ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.facsimileImagename) && !DrawRoomScript.drawRoomScript.FailedLoadFas;
        }

        igThree.IsHaveWall = ShareMethods.CurrentHouseIsHaveWall();

        string value = LitJson.JsonMapper.ToJson(igThree);
        CUserInterface.fnReturnCurrentHouseIsHaveWall(value);
    }

    /// <summary>
    /// 回调iOS 进3D是否有平面图
    /// </summary>
    public void fnGoto3DIsFacimileU3D()
    {
        IsGoto3D igThree = new IsGoto3D();
        if (GlobalObject.facsimileTexture != null)
        {
            igThree.IsFacimile = !string.IsNullOrEmpty(ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.facsimileImagename) && !DrawRoomScript.drawRoomScript.FailedLoadFas;
        }
        string value = LitJson.JsonMapper.ToJson(igThree);
        CUserInterface.fnReturnCurrentHouseIsFacimile(value);
    }

    //手移平面图时告诉本地
    public void fnSetFasimileTexture(string URL)
    {
        // The same URL is stored as both the image name and the download URL of the layout
        // diagram.
        ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.facsimileImagename = URL;
        ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl = URL;
    }

    /// <summary>
    /// 显示隐藏房间面积
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnShowHideAreaLabel3D(string jsonvalue)
    {
        // Only the exact strings "show" and "hide" have an effect. Any other value leaves the area
        // labels as they are.
        if(jsonvalue == "show")
        {
            Draw2D.ShowAreaRulers();
        }
        else if(jsonvalue == "hide")
        {
            Draw2D.HideAreaRulers();
        }
    }

    /// <summary>
    /// 修改户型的名字和地址
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnChangeNameAndAddress3D(string jsonvalue)
    {
        Draw2D.ChangeNameAndAddress(jsonvalue);
    }

    /// <summary>
    /// 收藏
    /// </summary>
    public void fnFavoriteGroupToU3D()
    {
        // In 3D the selected 3D object's name is sent, and in 2D the selected 2D product's name.
        // When nothing is selected, no favourites request is made.
        if (ShareMethods.is3D)
        {
            if(CHouse3D.cHouse3D.currentChooseProduct != null)
                GroupController.Instance.returnHostFavoritesGroupData(CHouse3D.cHouse3D.currentChooseProduct.name);
        }
        else
        {
            if (Draw2D.currentChooseProduct != null)
                GroupController.Instance.returnHostFavoritesGroupData(Draw2D.currentChooseProduct.name);
        }
    }

    /// <summary>
    /// 获取当前房间的环绕桌
    /// </summary>
    public void fnGetCurrentAroundDataToU3D()
    {
        Draw2D.TapCurrentAroundData();
    }

    /// <summary>
    /// 返回服务器收藏数据
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnFavoriteGroupEndToU3D(string jsonvalue)
    {
        GroupController.Instance.favoritesGroupSuccess(jsonvalue);
    }

    /// <summary>
    /// 创建环绕桌（支持多个）
    /// </summary>
    /// <param name="jsonvalue"></param>
    public IEnumerator fnCreateAroundToU3d(string jsonvalue)
    {
        // Coroutine that creates surrounding chairs around a main product and records them as one
        // undo step. It takes a snapshot of the GUIDs of non-deleted products and groups, runs one
        // creation per type in the comma-separated AroundType list, then compares again to collect
        // what was added. An undo entry is recorded only when something new appeared.
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        ShareMethods.shareMethods.AddLogStrMessage("fnCreateAroundToU3d jsonvalue = " + jsonvalue);
        HouseProAround houseAround = LitJson.JsonMapper.ToObject<HouseProAround>(jsonvalue);
        string[] size = houseAround.AroundType.Split(',');
        string mainProName = null;
        // In 3D, the main product name is the part of the selected object's name before the first
        // underscore. In 2D the full name is used. Without a selection the name stays null, and no
        // chairs are created.
        if (ShareMethods.is3D && CHouse3D.cHouse3D.currentChooseProduct != null && !string.IsNullOrEmpty(CHouse3D.cHouse3D.currentChooseProduct.name))
        {
			string[] stemp = CHouse3D.cHouse3D.currentChooseProduct.name.Split('_');
			if(stemp.Length > 0)
			{
				mainProName = stemp[0];
			}
        }
        else if(DrawRoomScript.drawRoomScript.currentChooseProduct != null)
        {
            mainProName = DrawRoomScript.drawRoomScript.currentChooseProduct.name;
        }
        ShareMethods.shareMethods.AddLogStrMessage("fnCreateAroundToU3d 2");
        List<string> oldPros = new List<string>();
        List<string> oldGroups = new List<string>();
        // These snapshots hold only live GUIDs, skipping null and deleted entries, so the
        // comparison after creation finds exactly what the creation calls added.
        foreach (var item in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (item == null || item.DeleteStatus == 1)
                continue;
            if (!oldPros.Contains(item.gUID))
            {
                oldPros.Add(item.gUID);
            }
        }
        foreach (var item in ShareMethods.currentProgramData.groupProductList)
        {
            if (item == null || item.DeleteStatus == 1)
                continue;
            if (!oldGroups.Contains(item.GUID))
            {
                oldGroups.Add(item.GUID);
            }
        }
        if (mainProName != null)
        {
            // Each entry in AroundType triggers one creation. For example, "1,3" creates type 1
            // and then type 3, waiting for each to finish before the next starts. Both spacings
            // are divided by furnitureScale and truncated to integers.
            foreach (var item in size)
            {
                int type = Convert.ToInt32(item);
                yield return Draw2D.CreateSurroundDeskChair(mainProName, houseAround.AroundProID, houseAround.AroundProNum, (int)(houseAround.AroundProSpace / ShareMethods.furnitureScale), (int)(houseAround.MainProSpace / ShareMethods.furnitureScale), type);
            }
        }
        List<RoomProductDto> _newPros = new List<RoomProductDto>();
        List<HouseGroupProduct> _newGroups = new List<HouseGroupProduct>();
        foreach (var item in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (item == null || item.DeleteStatus == 1)
                continue;
            // An item counts as new when its GUID was not in the snapshot. The Contains check
            // against _newPros keeps the same item from being added twice.
            if (!oldPros.Contains(item.gUID)&&!_newPros.Contains(item))
            {
                _newPros.Add(item);
            }
        }
        foreach (var item in ShareMethods.currentProgramData.groupProductList)
        {
            if (item == null || item.DeleteStatus == 1)
                continue;
            if (!oldGroups.Contains(item.GUID) && !_newGroups.Contains(item))
            {
                _newGroups.Add(item);
            }
        }
        if (_newPros.Count > 0 || _newGroups.Count > 0)
        {
            // The undo entry goes to the 3D or 2D history, depending on the mode that is active
            // when the creation finishes.
            if (ShareMethods.is3D)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddAroundChair, null, _newGroups, null, _newPros, null);
            }
            else
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.CreateAround, _newGroups, _newPros, null);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("fnCreateAroundToU3d 3");
    }

    /// <summary>
    /// 创建环绕桌（支持多个）角度变换
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnChangeAroundRadianToU3d(string jsonvalue)
    {
        if (ShareMethods.is3D)
        {
            // The main product is identified the same way as in fnCreateAroundToU3d: in 3D by the
            // name part before the first underscore, in 2D by the full name. The payload is the
            // new angle as a number.
            ChangeProduct.Instance.ChangeSurroundDeskChairRadian(Draw3D.currentChooseProduct.name.Split('_')[0], (float)Convert.ToDouble(jsonvalue));
        }
        else
        {
            ChangeProduct.Instance.ChangeSurroundDeskChairRadian(Draw2D.currentChooseProduct.name, (float)Convert.ToDouble(jsonvalue));
        }
    }

    /// <summary>
    /// 绘制一面墙完成
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnDrawDrawWallComplete(string jsonvalue)
    {
        // The handlers from here to the mode-switch calls pass their payload unchanged to the
        // matching CUserInterface callback and do not change any scene state.
        CUserInterface.fnDrawDrawWallComplete2DtoIOS(jsonvalue);
    }

    /// <summary>
    /// 手移平面图完成
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnFacsimileRealScaleEnd(string jsonvalue)
    {
        CUserInterface.fnFacsimileRealScaleEndIOS(jsonvalue);
    }

    /// <summary>
    /// 载入平面图成功
    /// </summary>
    public void fnLoadFacsimileImageEnd()
    {
        CUserInterface.fnLoadFacsimileImageEndIOS();
    }

    /// <summary>
    /// 点击事件响应
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEvent2D(string strJSON)
    {
        CUserInterface.fnUserChickEvent2DtoIOS(strJSON);
    }

    /// <summary>
    /// 双击家具响应
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnDoubleClickPros(string strJSON)
    {
        CUserInterface.fnDoubleClickProsToIOS(strJSON);
    }

    /// <summary>
    ///户型选中 
    /// </summary>
    /// <param name="strJSON"></param>
    public void uiSelectDesignHouseLayoutInfo(string strJSON)
    {
        CUserInterface.DesignHouseLayoutInfoToPlantform(strJSON);
    }

    /// <summary>
    /// 户型库保存操作
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventSaveProgramData(string strJSON)
    {
        CUserInterface.fnUserHouseSaveToDataBasetoIOS(strJSON);
    }

    /// <summary>
    /// 从2D进入3D保存操作
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnEnterDecoSaveProgramData(string strJSON)
    {
        CUserInterface.fnEnterDecoSaveProgramDatatoIOS(strJSON);
    }

    /// <summary>
    /// 点击物品响应
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEvent3D(string strJSON)
    {
        CUserInterface.fnUserChickEvent3DtoIOS(strJSON);
    }

    public void fnUserClickPinHuaEvent3D(string strJson)
    {
        CUserInterface.fnUserClickEventPinHua3DtoIOS(strJson);
    }

    public void fnUserClickPinHuaEvent2D(string strJson)
    {
        // This 2D pin-hua click uses the same outgoing callback as the 3D one, so the receiver
        // cannot tell the two apart from the call alone.
        CUserInterface.fnUserClickEventPinHua3DtoIOS(strJson);
    }

    public void fnUserChickEventSucai3D(string strJSON)
    {
        CUserInterface.fnUserChickEventSucaiToIOS(strJSON);
    }

    public void fnUserChickTiJiaoXianAndDingXian(string strJSON)
    {
        CUserInterface.fnUserChickTiJiaoXianAndDingXian3DtoIOS(strJSON);
    }

    /// <summary>
    /// 点击洞触发
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventHole3D(string strJSON)
    {
        CUserInterface.fnUserChickEventHole3DtoIOS(strJSON);
    }
    /// <summary>
    /// 点击吊顶触发
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventFurredCeiling3D(string strJSON)
    {
        CUserInterface.fnUserChickEventFurredCeiling3DtoIOS(strJSON);
    }
    /// <summary>
    /// 点击顶灯
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventCeilingLight3D(string strJSON)
    {
        CUserInterface.fnUserChickEventCeilingLight3DtoIOS(strJSON);
    }
    /// <summary>
    /// 点击雕塑
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventSculpture3D(string strJSON)
    {
        CUserInterface.fnUserChickEventSculpture3DtoIOS(strJSON);
    }

    /// <summary>
    /// 点击投影触发
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventShadow3D(string strJSON)
    {
        CUserInterface.fnUserChickEventShadow3DtoIOS(strJSON);
    }

    /// <summary>
    /// 点击遥腺触发
    /// </summary>
    /// <param name="strJson"></param>
    public void fnUserChickEventYaoXian3D(string strJson)
    {
        CUserInterface.fnUserChickEventYaoXian3DtoIOS(strJson);
    }

    /// <summary>
    /// 点击壁挂触发
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventWallDecor3D(string strJSON)
    {
        CUserInterface.fnUserChickEventWallDecor3DtoIOS(strJSON);
    }

    /// <summary>
    /// 自定义物品
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventCustomImage3D(string strJSON)
    {
        CUserInterface.fnUserChickEventCustomImage3DtoIOS(strJSON);
    }

    /// <summary>
    /// 点击切换平面图
    /// </summary>
    public void fnUserClickMapGoto2D()
    { 
        CUserInterface.fnUserClickMapGoto2D();
    }
    /// <summary>
    /// 点击切换3D
    /// </summary>
    public void fnUserClickMapGoto3D()
    {
        CUserInterface.fnUserClickMapGoto3D();
    }

    /// <summary>
    /// 日志
    /// </summary>
    /// <param name="strJSON"></param>
    public void ListeningLogMessage(string strJSON)
    {
        CUserInterface.fnListeningLogMessage(strJSON);
    }
    /// <summary>
    /// 回收方案数据 
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnClearCurrentProgramDataTo3D(string strMessage)
    { 
        // The clear runs only when CHouse3D exists. Only the message "QuitUnity" passes true to
        // the clearing coroutine, and the message text is passed through either way.
        if(CHouse3D.cHouse3D != null) 
        { 
            if (strMessage == "QuitUnity") 
            { 
                StartCoroutine(CHouse3D.cHouse3D.ClearCurrentProgramData(true,strMessage)); 
            }
            else 
            { 
                StartCoroutine(CHouse3D.cHouse3D.ClearCurrentProgramData(false,strMessage)); 
            }
        }
    }

    /// <summary>
    /// 完成绘制户型
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnUserDrawRectRoomEnd(string jsonvalue)
    {
        CUserInterface.fnUserDrawRectRoomEndToIOS(jsonvalue);
    }
    /// <summary>
    /// 点击户型之外的区域
    /// </summary>
    public void fnUserDrawPoint()
    {
        // On phones and Android, a tap outside the layout is reported only when the top button
        // panel is missing or opened in Tape mode. Other devices always report it.
        if (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() != MobileTopBtnPanel.OpenType.Tape)
                return;
            CUserInterface.fnUserDrawPointAddedNewRoom();
        }
        else
        {
            CUserInterface.fnUserDrawPointAddedNewRoom();
        }
    }

    /// <summary>
    /// 无户型
    /// </summary>
    public void fnUserHouseNull(string jsonvalue)
    {
        CUserInterface.fnUserHouseNullToIOS(jsonvalue);
    }

    /// <summary>
    /// 截取图片3D
    /// </summary>
    public void fnProCaptureEffectPictureTo3D()
    {
        StartCoroutine(CHouse3D.cHouse3D.CutImage(false));
    }

    /// <summary>
    /// 效果图库
    /// </summary>
    /// <param name="json"></param>
    public void fnEffectPictureLibraryTo3D(string json)
    {
        // Builds the effect-picture library JSON from every solution texture. The full URL is used
        // as the image path when it is present, with the short download URL as the fallback. Each
        // image also gets the room type and name of the first matching room. The resulting JSON is
        // sent through CUserInterface.
        RoomImageLibrary roomImagelibrary = new RoomImageLibrary();
        roomImagelibrary.MainImageFullName = ShareMethods.currentProgramData.MainImageFullName;
        roomImagelibrary.ListType = json;
        foreach (var item in ShareMethods.currentProgramData.solutionTextures)
        {
            RoomImage ri = new RoomImage();
            if(item.downLoadAllUrl != null && item.downLoadAllUrl.Length > 0)
            {
                ri.imagepath = item.downLoadAllUrl;
            }
            else
            {
                ri.imagepath = item.downLoadUrl;
            }

            ri.SmallImageUrl = item.SmallImageUrl;
            if (!string.IsNullOrEmpty(ri.SmallImageUrl))
            {
                // Panorama tour links are shown as thumbnails by replacing "vtour/tour.html" with
                // "<CloudRenderID>_thumb.jpg". For example, ".../vtour/tour.html" with render ID
                // 512345 becomes ".../512345_thumb.jpg". The rewritten URL is also stored back on
                // the texture.
                if(ri.SmallImageUrl.ToLower().Contains("vtour/tour.html"))
                {
                    //修改成thumb
                    string temp = item.CloudRenderID + "_thumb.jpg";
                    ri.SmallImageUrl = ri.SmallImageUrl.Replace("vtour/tour.html", temp);
                    item.SmallImageUrl = ri.SmallImageUrl;
                }
            }
            ri.imageID = item.gUID;
            ri.Type = item.Type;
            ri.CloudRenderID = item.CloudRenderID;
            ri.CloudRenderProgress = item.CloudRenderProgress;
            ri.CloudRenderImageSize = item.CloudRenderImageSize;
            ri.RoomGUID = item.RoomGUID;
            ri.HouseGUID = ShareMethods.currentProgramData.gUID;
            ri.CreatTime = item.CreatTime;
            int tempID = 0;
            string roomName = null;
            // The room type is the room's type code parsed as an integer. If no room matches, or
            // the code does not parse, the type stays 0, and without a match the room name stays
            // null.
            foreach (var room in ShareMethods.currentProgramData.RoomList)
            {
                if(room != null && item.RoomGUID == room.gUID)
                {
                    int.TryParse(room.romeTypeCode, out tempID);
                    roomName = room.name;
                    break;
                }
            }
            ri.RoomTypeId = tempID;
            ri.roomTypeName = roomName;
            roomImagelibrary.RoomImages.Add(ri);
        }
        string value = JsonMapper.ToJson(roomImagelibrary);
        CUserInterface.fnOpenEffectPictureLibraryToIos(value);
    }

    /// <summary>
    /// 效果图库序列化对象
    /// </summary>
    public class RoomImageLibrary
    {
        public string MainImageFullName { get; set; }

        public string ListType { get; set; }

        public List<RoomImage> RoomImages { get; set; }

        /// <summary>
        /// The list is created up front so images can be added directly and an empty library
        /// serialises as an empty array, not as null.
        /// </summary>
        public RoomImageLibrary()
        {
            RoomImages = new List<RoomImage>();
        }
    }

    /// <summary>
    /// 图片
    /// </summary>
    public class RoomImage
    {
        /// <summary>
        /// Gets or sets the SmallImageUrl.
        /// </summary>
        /// <value>The SmallImageUrl.</value>
        public string SmallImageUrl { get; set; }
        /// <summary>
        /// imagepath 
        /// </summary>
        /// <value>The imagepath.</value>
        public string imagepath { get; set; }

        /// <summary>
        /// imageID
        /// </summary>
        /// <value>The imageID.</value>
        public string imageID { get; set; }

        /// <summary>
        /// 图片类型（0：户型图，1：3D效果图，2：3D全景图，3：自定义，4：无定位，5：云渲染）
        /// </summary>
        /// <value>The Type.</value>
        public int Type { get; set; }

        /// <summary>
        /// Cloud render job ID. fnEffectPictureLibraryTo3D uses it to build thumbnail file names,
        /// and fnGetPanoramasToU3d matches it against its payload text.
        /// </summary>
        public long CloudRenderID { get; set; }

        /// <summary>
        /// Render progress value. The progress handler treats 100 or more as finished, and an image
        /// added as type 5 is stored with 100.
        /// </summary>
        public int CloudRenderProgress { get; set; }

        public int CloudRenderImageSize { get; set; }
        /// <summary>
        /// 房间guid
        /// </summary>
        /// <value>The roomguid.</value>
        public string RoomGUID { get; set; }

        public string HouseGUID { get; set; }

        public string RoomName { get; set; }

        public string CreatTime { get; set; }

        /// <summary>
        /// Parsed from the room's type code, with 0 when the code is missing or does not parse.
        /// roomTypeName below holds the matching room's name.
        /// </summary>
        public int RoomTypeId { get; set; }
        public string roomTypeName { get; set; }
    }


    /// <summary>
    /// 添加效果图
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnAddEffectPictureLibrary(string jsonvalue)
    {
        // Adds a new effect picture to the front of the solution's texture list, tells the host
        // about it, updates the render-list button, saves the layout data and restarts the
        // auto-save countdown when no auto-save is running.
        AddScreenshotRelationship ari = LitJson.JsonMapper.ToObject<AddScreenshotRelationship>(jsonvalue);
        D3ProductScreenshotRelationshipDto newMode = new D3ProductScreenshotRelationshipDto();
        newMode.gUID = ari.gUID;
        // The date is built from local time as year-month-day without zero padding, so the third
        // month and seventh day give "-3-7", not "-03-07".
        newMode.CreatTime = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day;
        newMode.downLoadUrl = string.Empty;
        newMode.downLoadAllUrl = string.Empty;
        newMode.SmallImageUrl = string.Empty;
        if (!string.IsNullOrEmpty(ari.downLoadUrl))
        {
            newMode.downLoadUrl = ari.downLoadUrl;
        }
        if (!string.IsNullOrEmpty(ari.SmallImageUrl))
        {
            newMode.SmallImageUrl = ari.SmallImageUrl;
        }
       
        newMode.statusUpload = 0;
        newMode.houseGUID = ShareMethods.currentProgramData.gUID;
        newMode.Type = ari.Type;
        newMode.CloudRenderID = ari.CloudRenderID;
        newMode.CloudRenderProgress = ari.CloudRenderProgress;
        newMode.CloudRenderImageSize = ari.CloudRenderImageSize;
        newMode.RoomGUID = ShareMethods.currentClickRoomGUID;
        // Both branches put the new image first, so the list stays ordered newest first.
        if (ShareMethods.currentProgramData.solutionTextures.Count > 0)
        {
            ShareMethods.currentProgramData.solutionTextures.Insert(0, newMode);
        }
        else
        {
            ShareMethods.currentProgramData.solutionTextures.Add(newMode);
        }
        // For type 5, the picture is stored as fully rendered with progress 100. When no room was
        // clicked, it is assigned to the first room that is not deleted. The entry is already in
        // the list, so these changes apply to the stored item.
        if (ari.Type == 5)
        {
            //云渲染进度
            newMode.CloudRenderProgress = 100;
            if (string.IsNullOrEmpty(newMode.RoomGUID))
            {
                foreach (var room in ShareMethods.currentProgramData.RoomList)
                {
                    if (room != null && room.DeleteStatus == 0)
                    {
                        newMode.RoomGUID = room.gUID;
                        break;
                    }
                }
            }
        }
        string str = LitJson.JsonMapper.ToJson(newMode);
        Instance.fnCreateEffectPictureEndAddDBSendMessage(str);

        if (ShareMethods.currentProgramData.solutionTextures != null && ShareMethods.currentProgramData.solutionTextures.Count > 0)
        {
            Instance.fnSetRenderListButtonStatusToiOS("display");
        }
        else
        {
            Instance.fnSetRenderListButtonStatusToiOS("hide");
        }
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        //效果图库发生改变，自动保存重新计时
        if (!AutoSave.autoSaving)
        {
            AutoSave.autoSaveCurTimer = AutoSave.autoSaveTimer;
        }
    }

    /// <summary>
    /// 添加平面图到UNITY
    /// </summary>
    /// <param name="json"></param>
    public void fnAddHouseLayoutImageToU3D(string json)
    {
        // Adds or updates a layout image by GUID. A matching texture has its URLs refreshed.
        // Otherwise a new entry is inserted at the front. In both cases the short download URL is
        // the last path segment, so "a/b/img.jpg" becomes "img.jpg", and the full path is kept as
        // the full download URL.
        RoomImage ari = LitJson.JsonMapper.ToObject<RoomImage>(json);
        bool isAdd = true;
        foreach (var item in ShareMethods.currentProgramData.solutionTextures)
        {
            if (item.gUID == ari.imageID)
            {
                isAdd = false;
                string[] temp = ari.imagepath.Split('/');
                item.downLoadUrl = temp[temp.Length - 1];
                item.SmallImageUrl = ari.SmallImageUrl;
                item.downLoadAllUrl = ari.imagepath;
                break;
            }
        }
        if (isAdd)
        {
            D3ProductScreenshotRelationshipDto newMode = new D3ProductScreenshotRelationshipDto();
            newMode.gUID = ari.imageID;
            string[] ate = ari.imagepath.Split('/');
            newMode.downLoadUrl = ate[ate.Length - 1];
            newMode.SmallImageUrl = ari.SmallImageUrl;
            newMode.downLoadAllUrl = ari.imagepath;
            newMode.statusUpload = 0;
            newMode.houseGUID = ari.HouseGUID;
            newMode.Type = ari.Type;
            // The render ID is read as a long and cast to int when stored here.
            newMode.CloudRenderID = (int)ari.CloudRenderID;
            newMode.CloudRenderProgress = ari.CloudRenderProgress;
            newMode.CloudRenderImageSize = ari.CloudRenderImageSize;
            newMode.RoomGUID = ari.RoomGUID;
            if (ShareMethods.currentProgramData.solutionTextures.Count > 0)
            {
                ShareMethods.currentProgramData.solutionTextures.Insert(0, newMode);
            }
            else
            {
                ShareMethods.currentProgramData.solutionTextures.Add(newMode);
            }
        }
        ShareMethods.shareMethods.writeCurHouseLayoutData();
    }

    /// <summary>
    /// 删除效果图
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnDelEffectPictureLibrary(string jsonvalue)
    {
        // Both undo modules are marked as changed even when no picture matches the GUID.
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        CHous3D_UndoAndRedo.isRecordHave3D = true;
        AddScreenshotRelationship ari = LitJson.JsonMapper.ToObject<AddScreenshotRelationship>(jsonvalue);
        foreach (var item in ShareMethods.currentProgramData.solutionTextures)
        {
            if (item.gUID == ari.gUID)
            {
                ShareMethods.currentProgramData.solutionTextures.Remove(item);
                // The loop stops right after Remove. Continuing to enumerate a List after changing
                // it throws, so only the first picture with the GUID is removed.
                break;
            }
        }
    }
    /// <summary>
    /// 网通返回全景图回调来设置房间类型
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnSetPanoramRoomTypeToU3D(string jsonvalue)
    {
        // Applies a room type chosen for a panorama. The room's name and type code are updated,
        // the 2D name label is refreshed, and the floor material and mesh size are recomputed in
        // 2D and, when a 3D floor exists, in 3D. Nothing changes unless both the room data and its
        // 2D floor object are found.
        PanoRoomType prt = LitJson.JsonMapper.ToObject<PanoRoomType>(jsonvalue);
        RoomDto room = ShareMethods.GetRoomDtoDataByGUID(prt.RoomGUID);
        GameObject itemFloor = ShareMethods.GetFloorGObj(prt.RoomGUID);
        if (room != null && itemFloor != null)
        {
            string name = null;
            ShareMethods.shareMethods.Returnroomproperties(prt.RoomTypeId,out name);
            room.name = name;
            room.romeTypeCode = prt.RoomTypeId.ToString();
            if (itemFloor.transform.Find("NameLabel") != null)
            {
                itemFloor.transform.Find("NameLabel").GetComponent<UILabel>().text = name;
            }
            ChangeFloorMaterial.changeFloorMaterial(itemFloor, room);
            float Width, Height;
            // One width and height pair, computed from the updated room data, is used to resize
            // both the 2D floor mesh and the 3D floor mesh.
            ChangeFloorMaterial.getFloorWidthAndHeight(room, out Width, out Height);
            ShareMethods.Refresh2DFloorMesh(itemFloor, Width, Height);
            GameObject floor3d;
            ShareMethods.GetRoom3DFloorByRoomGUID(room.gUID, out floor3d);
            if (floor3d != null)
            {
                ChangeFloorMaterial.changeFloorMaterial(floor3d, room);
                ShareMethods.Refresh3DFloorMesh(floor3d, Width, Height);
            }
        }
    }

    /// <summary>
    /// 显示3D右键菜单
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnShowMenuController(string strJSON)
    {
        CUserInterface.fnShowMenuControllertoIOS(strJSON);
    }
    /// <summary>
    /// 点击户型窗洞
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickWindowEvent2D(string strJSON)
    {
        CUserInterface.fnUserChickWindowEvent2DtoIOS(strJSON);
    }

    /// <summary>
    /// 点击房间
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickRoomEvent2D(string strJSON)
    {
        CUserInterface.fnUserChickRoomEvent2DtoIOS(strJSON);
    }

    /// <summary>
    /// 户型库方案2DShowRoom点击响应
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnLibrarySolution2DRoomChick(string strJSON)
    {
        CUserInterface.fnLibrarySolution2DRoomChicktoIOS(strJSON);
    }

    /// <summary>
    /// 回调宿主工具条
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickWindowEvent3D(string strJSON)
    {
        CUserInterface.fnUserChickWindowEvent3DtoIOS(strJSON);
    }

    /// <summary>
    /// 点击其他地方隐藏界面ios
    /// </summary>
    /// <param name="typename"></param>
    public void fnTwoClickCloseIOSUI(string typename)
    {
        // Uses the same Tape-mode rule as fnUserDrawPoint on phones and Android. On any device
        // that passes, the host is told to close its UI, and in 3D dragging is enabled again.
        if (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null)
            {
                if (MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() != MobileTopBtnPanel.OpenType.Tape)
                {
                    return;
                }
            }
            CUserInterface.fnTwoClickCloseToIOSUI(typename);
            if (ShareMethods.is3D)
            {
                CHouse3D.cHouse3D.CancelDragEnabled_True();
            }
        }
        else
        {
            CUserInterface.fnTwoClickCloseToIOSUI(typename);
            if (ShareMethods.is3D)
            {
                CHouse3D.cHouse3D.CancelDragEnabled_True();
            }
        }
    }

    /// <summary>
    /// 旋转操作开始或结束 
    /// </summary>
    /// <param name="isStart"></param>
    public void fnStartOrEndRotateProductIn2D(bool isStart)
    {
        Draw2D.isStartOrEndRotateProduct(isStart);
    }

    /// <summary>
    /// 设置户型数据
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnUserModifyProduce2D(string strMessage)
    {
        Draw2D.Modification2DHouseParams(strMessage);
    }

    public void fnUserModify2dWall(string strMessage)
    {
        // fnUserModifyProduce2D, fnUserModify2dWall and fnUserModifyDoorAndWindow2D all pass their
        // message to the same 2D parameter handler.
        Draw2D.Modification2DHouseParams(strMessage);
    }

    public void fnDeleteSolutionTexture3D(string jsonvalue)
    {
        // The payload is a list of GUIDs joined by underscores, for example "g1_g2". For each
        // GUID, the first matching texture is removed, and the undo modules are marked as changed
        // only when a match is found.
        string[] Array = jsonvalue.Split('_');

        foreach (string guid in Array)
        {
            foreach (var item in ShareMethods.currentProgramData.solutionTextures)
            {
                if (guid == item.gUID)
                {
                    CHouse2D_UndoAndRedo.isRecordHave2D = true;
                    CHous3D_UndoAndRedo.isRecordHave3D = true;
                    ShareMethods.currentProgramData.solutionTextures.Remove(item);
                    // The inner loop ends as soon as an item is removed, so the changed list is
                    // never enumerated again within that loop.
                    break;
                }
            }
        }
        
    }

    /// <summary>
    /// 点击窗洞触发
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnUserModifyDoorAndWindow2D(string strMessage)
    {
        Draw2D.Modification2DHouseParams(strMessage);
    }

    public void fnMenuContrllerClickItemToU3D(string strJSON)
    {
        // The menu callback is read with Newtonsoft.Json and dispatched by menu type and then by
        // action. Any pair not listed here is ignored.
        ShowMenuControllerCallbackDto item2D = JsonConvert.DeserializeObject<ShowMenuControllerCallbackDto>(strJSON);
        switch (item2D.MenuType)
        {
            case ActionTopViewType.WallEditType:
                {
                    switch (item2D.MenuItemClickActionType)
                    {
                        case ActionTopButtonType.DeleteAction:
                            DrawRoomScript.drawRoomScript.DeleteWall(DrawRoomScript.drawRoomScript.currentChooseWall);
                            break;
                        case ActionTopButtonType.ChaiFenAction:
                            DrawRoomScript.drawRoomScript.SplitWall(DrawRoomScript.drawRoomScript.currentChooseWall);
                            break;
                        case ActionTopButtonType.SizeAction:
                            // The size action refreshes the related wall measurements as a
                            // coroutine, so it finishes over later frames.
                            StartCoroutine(WallCenterLineDrawScript.current.refreshRelationAthenaWalls());
                            break;
                    }
                }
                break;
            case ActionTopViewType.ClickSplitPointType:
                {
                    switch (item2D.MenuItemClickActionType)
                    {
                        case ActionTopButtonType.DeleteAction:
                            DrawRoomScript.drawRoomScript.DeleteSinglePoint(DrawRoomScript.drawRoomScript.currentChoosePoint);
                            break;
                    }
                }
                break;
            case ActionTopViewType.MiniModelClickType:
                {
                    switch (item2D.MenuItemClickActionType)
                    {
                        case ActionTopButtonType.MiniModelMoveAction:
                            MobileMiniPanel.Instance.TrimAct();
                            break;
                        case ActionTopButtonType.MiniModelRotationAction:
                            MobileMiniPanel.Instance.RotateAct();
                            break;
                        case ActionTopButtonType.MiniModelScaleAction:
                            MobileMiniPanel.Instance.SizeAct();
                            break;
                    }
                }
                break;
        }
    }

    public void EnterSolutionDetails(string strJSON)
    {
        // The open-solution timing log is written only when DrawRoomScript exists. The layout JSON
        // is loaded into 2D in every case.
        if (DrawRoomScript.drawRoomScript != null)
        {
            DrawRoomScript.drawRoomScript.mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CallerStartTime);
        }
        ShareMethods.shareMethods.AddLogStrMessage("EnterSolutionDetails ");
        Draw2D.setHouseJsonToU3D(strJSON, true);
    }

    /// <summary>
    /// 另存户型
    /// </summary>
    public void fnSaveAsNewHouseToU3D()
    {
        StartCoroutine(DrawRoomScript.drawRoomScript.saveAsNewHouse());
    }

    /// <summary>
    /// 墙体库单墙数据返回
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnDrawSingleWallDataTo2D(string strJSON)
    {
        Draw2D.SetWallLengthseThinknessAngle(strJSON);
    }

    /// <summary>
    /// 户型库参观拖拽响应-鼠标移动
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnQuickCopyShowroomDragUpDateToU3D(string jsonvalue)
    {
        string[] pos = jsonvalue.Split('_');
        // Coordinates are parsed with shareMathD.StringToFloat, not float.Parse. On iOS they are
        // converted into Unity screen space before the drag update.
        Vector2 moveP = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(pos[0]),
            DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(pos[1]));
        if (ShareMethods.CheckPlatformIsiOS())
        {
            moveP = ShareMethods.IosPositionToU3D(moveP);
        }
        DragProductToU3D.dragProductToU3D.QuickCopyShowroomDragUpDate(moveP);
    }

    /// <summary>
    /// 户型库参观拖拽响应-鼠标抬起
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnQuickCopyShowroomDragEndToU3D(string jsonvalue)
    {
        string[] pos = jsonvalue.Split('_');
        Vector2 moveP = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(pos[0]),
            DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(pos[1]));
        if (ShareMethods.CheckPlatformIsiOS())
        {
            moveP = ShareMethods.IosPositionToU3D(moveP);
        }
        DragProductToU3D.dragProductToU3D.QuickCopyShowroomDragEnd(moveP);
    }

    /// <summary>
    /// 新的户型库加载
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnLoadQuickCopyToU3D(string jsonvalue)
    {
        FastLoadShowRoom.current.LoadQuickCopy(jsonvalue);
    }

    /// <summary>
    /// 进入户型库参观换户型完成
    /// </summary>
    public void fnQuickCopyShowroomChangeCompleteToU3D()
    {
        FastLoadShowRoom.current.QuickCopyShowroomChangeComplete();
    }

    /// <summary>
    /// 直接收取自由组合
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnSendSingleZuHeToU3D(string jsonvalue)
    {
        FastLoadShowRoom.current.CreateUseSingleGroup(jsonvalue);
    }

    public void fnSaveProgramDataSuccessTo2D()
    {
        Draw2D.SaveProgramDataSuccess();
    }
    /// <summary>
    /// 夜景切换回调主图切换
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnChangeMainPhoto(string jsonvalue)
    {
        // Sets the solution's main image and moves the main-photo flag to match it. Every non-null
        // texture is cleared, and only the first texture whose full URL equals the value, contains
        // it, or is contained in it, ignoring case, is marked. For example, "img.jpg" matches
        // "a/img.jpg". An empty value changes nothing.
        if (!string.IsNullOrEmpty(jsonvalue))
        {
            CSolutionDto curDto = ShareMethods.currentProgramData;
            curDto.MainImageFullName = jsonvalue;
            bool Indesd = true;
            foreach (D3ProductScreenshotRelationshipDto item in curDto.solutionTextures)
            {
                if (item == null)
                    continue;
                item.isMainPhoto = false;
                // Once a match is found, later textures are only cleared, so at most one is
                // marked.
                if (!Indesd) continue;
                if (item.downLoadAllUrl.ToLower() == jsonvalue.ToLower() || item.downLoadAllUrl.ToLower().Contains(jsonvalue.ToLower()) || jsonvalue.ToLower().Contains(item.downLoadAllUrl.ToLower()))
                {
                    item.isMainPhoto = true;
                    Indesd = false;
                }
            }
        }
    }

    /// <summary>
    /// ios选中双击的家具
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnSelectDoubleClickFurGUID(string jsonvalue)
    {
        GameObject curHoleDoorObject = ShareMethods.GetProductGObj(jsonvalue);
        DrawRoomScript.drawRoomScript.doubleTapFurniture(curHoleDoorObject,false);
    }

    /// <summary>
    /// 更具guid 查询HouseLayoutId 相匹配的timeStamp
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public int GetHouseLayoutIDByGUID(string guid)
    {
        database.OpenDB(strDataLocalCurrenPath);
        int houseLayoutID = database.fnGetHouseLayoutIDByGUID(guid);
        database.CloseDB();
        return houseLayoutID;
    }

    /// <summary>
    /// 检查本地户型数据支援资源加载状态不同步状态
    /// </summary>
    public void CheckHouseLayoutDownloadStatus()
    {
        database.OpenDB(strDataLocalCurrenPath);
        database.fnCheckHouseLayoutDownloadStatus();
        database.CloseDB();
    }

    /// <summary>
    /// 检查本地数据加家具模型加载完成
    /// </summary>
    /// <param name="strProductID">Product I.</param>
    /// <param name="enumRenew">Enum renew.</param>
    public void fnSetModelLoadStatus(string strProductID, SourcesLoadStatus enumRenew)
    {
        database.OpenDB(strDataLocalCurrenPath);
        // The load status enum is stored as its integer value in text form.
        database.fnUpdateLoadStatusModel(strProductID, ((int)enumRenew).ToString());
        database.CloseDB();
    }

    /// <summary>
    /// fn墙壁类型分类
    /// </summary>
    /// <param name="categoryList">Category list.</param>
    public void fnWallCategorys(out List<string> categoryList)
    {
        // The list defaults to empty, and it stays empty when no database path is set. Otherwise
        // the category string read for this name is split on commas.
        categoryList = new List<string>();

        if (string.IsNullOrEmpty(strDataLocalCurrenPath))
            return;
        database.OpenDB(strDataLocalCurrenPath);
        string result = database.fnGetCategorysOnName("墙壁");
        database.CloseDB();

        string[] temps = result.Split(',');
        categoryList = new List<string>(temps);
    }

    /// <summary>
    /// fn饰品类型分类
    /// </summary>
    /// <param name="categoryList">Category list.</param>
    public void fnFloorShiPinCategory(out List<string> categoryList)
    {
        categoryList = new List<string>();

        if (string.IsNullOrEmpty(strDataLocalCurrenPath))
            return;
        database.OpenDB(strDataLocalCurrenPath);
        string result = database.fnGetCategorysOnName("饰品");
        database.CloseDB();

        string[] temps = result.Split(',');
        categoryList = new List<string>(temps);
    }

    /// <summary>
    /// 造型墙category
    /// </summary>
    public void fnZaoXingQiangCategory(out List<string> categoryList)
    {
        // This reads the same category key as fnModelingWallCategorys, so the two methods return
        // the same list.
        categoryList = new List<string>();
        if (string.IsNullOrEmpty(strDataLocalCurrenPath))
            return;
        database.OpenDB(strDataLocalCurrenPath);
        string result = database.fnGetCategorysOnName("造型墙");
        database.CloseDB();

        string[] temps = result.Split(',');
        categoryList = new List<string>(temps);
    }

    /// <summary>
    /// 环绕桌category
    /// </summary>
    /// <param name="categoryList"></param>
    public void fnAroundTableCategorys(out List<string> categoryList)
    {
        categoryList = new List<string>();

        if (string.IsNullOrEmpty(strDataLocalCurrenPath))
            return;
        database.OpenDB(strDataLocalCurrenPath);
        string result = database.fnGetCategorysOnName("环绕桌");
        database.CloseDB();

        string[] temps = result.Split(',');
        categoryList = new List<string>(temps);
    }

    /// <summary>
    /// 造型墙category
    /// </summary>
    public void fnModelingWallCategorys(out List<string> categoryList)
    {
        categoryList = new List<string>();
        if (string.IsNullOrEmpty(strDataLocalCurrenPath))
            return;
        database.OpenDB(strDataLocalCurrenPath);
        string result = database.fnGetCategorysOnName("造型墙");
        database.CloseDB();

        string[] temps = result.Split(',');
        categoryList = new List<string>(temps);
    }

    /// <summary>
    /// 获取所有的属性分类
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> fnGetAllCategorys()
    {
        // When no database path is set, an empty dictionary is returned and the database is not
        // opened.
        Dictionary<string, string> mCategorys = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(strDataLocalCurrenPath))
        {
            return mCategorys;
        }
        database.OpenDB(strDataLocalCurrenPath);
        mCategorys = database.fnGetAllCategoryProperties();
        database.CloseDB();

        return mCategorys;
    }

    /// <summary>
    /// 根据Pro id列表获取2D俯视图
    /// </summary>
    /// <returns></returns>
    public List<string>fnGetD3ProductDtoOverlookingImgPathByIDs(string ids)
    {
        List<string> dtos = new List<string>();
        database.OpenDB(strDataLocalCurrenPath);
        dtos = database.fnGetOverlookingImgPathByIDs(ids);
        database.CloseDB();

        return dtos;
    }

    /// <summary>
    /// 根据3d模型ID,获取3d模型 
    /// </summary>
    /// <param name="strID">StrID.</param>
    public ProductModels fnGetProductModels(string strID)
    {
        ProductModels pModel = new ProductModels();
        database.OpenDB(strDataLocalCurrenPath);
        pModel = database.fnGetModelLocal(strID);
        database.CloseDB();
        return pModel;
    }

    /// <summary>
    /// 根据3d模型ID,获取3d模型 
    /// </summary>
    /// <param name="strIDs">StrIDs.</param>
    public Dictionary<string, ProductModels> fnGetProductModelsByIDs(List<string> strIDs)
    {
        database.OpenDB(strDataLocalCurrenPath);
        // The IDs are joined with commas for a single query, so ["3","8"] is sent as "3,8". The
        // result is keyed as the database returns it.
        Dictionary<string, ProductModels> pModel = database.fnGetModelLocalByIDs(string.Join(",", strIDs.ToArray()));
        database.CloseDB();
        return pModel;
    }

    /// <summary>
    /// 根据产品ID获取模型材质关系
    /// </summary>
    /// <returns>The product model textures.</returns>
    /// <param name="strID">String I.</param>
    public ProductModelTextures fnGetProductModelTextures(string strID)
    {
        ProductModelTextures pMode = new ProductModelTextures();
        database.OpenDB(strDataLocalCurrenPath);
        pMode = database.fnGetProductModelTextures(strID);
        database.CloseDB();
        return pMode;
    }

    /// <summary>
    /// Gets the product model textures. 获取产品第一个材质
    /// </summary>
    /// <returns>The product model textures.</returns>
    /// <param name="proID">String I.</param>
    public List<ProductModelTextures> fnGetProAllModelTextures(string proID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        List<ProductModelTextures> pModeL = database.fnGetProAllModelTexturesByProID(proID);
        database.CloseDB();
        return pModeL;
    }

    /// <summary>
    /// Gets the product model textures list.
    /// </summary>
    /// <returns>The product model textures list.</returns>
    /// <param name="proIDs">Product I ds.</param>
    public Dictionary<string, ProductModelTextures> fnGetProductModelTexturesListProductIDs(string proIDs)
    {
        database.OpenDB(strDataLocalCurrenPath);
        Dictionary<string, ProductModelTextures> pMode = database.fnGetProductModelTexturesList(proIDs);
        database.CloseDB();
        return pMode;
    }

    /// <summary>
    /// Fns the get user custom image local.
    /// </summary>
    /// <returns>The get user custom image local.</returns>
    /// <param name="strID">String I.</param>
    public UserCustomImage fnGetUserCustomImageLocal(string strID)
    {
        UserCustomImage pMode = new UserCustomImage();
        database.OpenDB(strDataLocalCurrenPath);
        pMode = database.fnGetUserCustomImageData(strID);
        database.CloseDB();
        return pMode;
    }

    /// <summary>
    /// 根据产品GUID 获取地板贴图宽高
    /// </summary>
    /// <param name="strID"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void fnGetTextureWidthHeight(string strID, out double width, out double height)
    {
        // The width and height are both preset to -10 before the database call fills them in.
        width = -10;
        height = -10;

        database.OpenDB(strDataLocalCurrenPath);
        database.fnGetFloorTextureWidthHegiht(strID, out width, out height);
        database.CloseDB();
    }

	/// <summary>
	/// fnGetPinHuaPriceOptions
    /// 获取品画颜色类表
    /// </summary>
    /// <returns>The pin hua price options.</returns>
	/// <param name="productID">Product I.</param>
	public List<ProductPriceOptionDetails> fnGetPinHuaPriceOptions(string productID)
	{
		database.OpenDB(strDataLocalCurrenPath);
		List<ProductPriceOptionDetails> pOption = database.getPinHuaPriceOptions(productID);
		database.CloseDB();
		return pOption;
	}

    /// <summary>
    /// Returns the pin hua default price option.
    /// </summary>
    /// <returns>The pin hua default price option.</returns>
    /// <param name="cList">C list.</param>
    public ProductPriceOptionDetails fnGetPinHuaDefaultPriceOption(List<ProductPriceOptionDetails> cList)
    {
        // The list passed in is reordered in place, so the caller sees the new order. A null or
        // empty list returns null.
        ProductPriceOptionDetails pDetail = null;
        if(cList != null && cList.Count > 0)
        {
            for (int a = 0; a < cList.Count; a++)
            {
                if(cList[a].ID != 0)
                {
                    for (int b = 0; b < cList.Count; b++)
                    {
                        if(cList[b].ID != 0)
                        {
                            if(cList[a].ID > cList[b].ID)
                            {
                                ProductPriceOptionDetails temp = cList[a];
                                cList[a] = cList[b];
                                cList[b] = temp;
                            }
                        }
                    }
                }
            }
            // Index 0 holds the largest non-zero ID unless the first option has ID 0, which keeps
            // its slot.
            pDetail = cList[0];
        }
        return pDetail;
    }

	/// <summary>
	/// fnNewRoomInOtherRoom
    /// 提示不允许在另外一个户型 绘制新户型
    /// </summary>
	public void fnNewRoomInOtherRoom()
	{
		CUserInterface.fnAlertMessageNewRoomInOtherRoom();
	}

    /// <summary>
    /// fnLoadHouseEnd
    ///当前户型数据载入U3D完成
    /// </summary>
    public void fnLoadHouseEnd()
    {
        CUserInterface.fnHouseLoadingComplete();
    }
    /// <summary>
    /// 方案清理完成
    /// </summary>
    /// <param name="clearEndStrMessage">清理结束消息</param>
    public void fnClearCurrentProgramDataEmd(string clearEndStrMessage)
    {
        CUserInterface.fnClearDataEmd(clearEndStrMessage);
    }

    /// <summary>
    /// 720全景图展示完成
    /// </summary>
    public void panoImgDisplayEnd()
    {
        CUserInterface.fnPanoImgDisplayEnd();
    }

    /// <summary>
    /// fnLockWallAndPointToU3D
    /// 锁定墙并且隐藏锁定点
    /// </summary>
    /// <param name="isLock">Is lock.</param>
    public void fnLockWallAndPointToU3D(string isLock)
    {
        // Both selection markers are moved far out of view to (10000, 10000, 10000), the chosen
        // point is cleared, and any chosen wall gets its default colour back before the lock flag
        // is set.
        GlobalObject.pointChooseState.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
        GlobalObject.wallChooseState.transform.localPosition = new Vector3(10000f, 10000f, 10000f);

        DrawRoomScript.drawRoomScript.currentChoosePoint = null;
        if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
        {
            DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
            DrawRoomScript.drawRoomScript.currentChooseWall = null;
        }
        // Only the exact string "true" locks. Any other value unlocks.
        if (isLock == "true")
        {
            Draw2D.lockWallAndPoint = true;
        }
        else 
        {
            Draw2D.lockWallAndPoint = false;
        }
    }

    public void fnUserInterFace(string strMessage)
    {
        // The payload is "mode_x_y". Mode "1" moves the 2D map panel 760 units further left, so
        // "1_100_50" places it at (-660, 50, 0). Any other mode uses x and y as given.
        string[] temp = strMessage.Split('_');
        float px = float.Parse(temp[1]);
        float py = float.Parse(temp[2]);
        if (temp[0] == "1")
        {
            GlobalObject.mapPanelObj2D.transform.localPosition = new Vector3(-760f+px, py, 0f);
        }
        else 
        {
            GlobalObject.mapPanelObj2D.transform.localPosition = new Vector3(px, py, 0f);
        }
     }

    public void fnCloseQuaviRio()
    {
        DrawRoomScript.drawRoomScript.DeleteQuaviRioWall();
    }

    /// <summary>
    /// 用户拖动家具
    /// </summary>
    /// <param name="dontAdd"></param>
    public void fnDragProDontAdd(bool dontAdd)
    {
        // When adding is allowed, Unity input is unpaused and both undo modules are marked as
        // changed.
        CUserInterface.fnDragProDontAddToiOS(dontAdd);
        if (!dontAdd)
        {
            ShareMethods.shareMethods.isPauseUnity = false;
            CHouse2D_UndoAndRedo.isRecordHave2D = true;
            CHous3D_UndoAndRedo.isRecordHave3D = true;
        }
    }

    /// <summary>
    /// 拖动家具数据错误
    /// </summary>
    public void fnDragProDataError()
    {
        CUserInterface.fnDragProDataErrorToiOS();
    }

    /// <summary>
    /// 弹出提示
    /// </summary>
    /// <param name="alertStr"></param>
    public void fnAlertMessage(string alertStr)
    { 
    }
    /// <summary>
    /// 关闭当前对象的弹出控件
    /// </summary>
    public void fnCloseLightPopUI()
    {
        CUserInterface.fnCloseLightPopUIToIOsUI();
    }

    /// <summary>
	/// 截取图片完成
	/// </summary>
	public void fnCaptureEffectPictureEnd()
    {
        CUserInterface.fnAlertCaptureEffectPictureEnd();
    }

    /// <summary>
    /// 云渲染
    /// </summary>
    /// <param name="json"></param>
    public void fnCreateCloudRenderResultEndSendMessage(string json)
    {
        CUserInterface.fnCreateCloudRenderResultEnd(json);
    }

    /// <summary>
    /// 增加效果图库
    /// </summary>
    /// <param name="json"></param>
    public void fnCreateEffectPictureEndAddDBSendMessage(string json)
    {
        CUserInterface.fnCreateEffectPictureEndAddDB(json);
    }

    /// <summary>
    /// 普通拍照时通知iOS返回了照片的path
    /// </summary>
    /// <param name="json"></param>
    public void fnCreateSmallImgByLocalPath(string json)
    {
        CUserInterface.fnSendiOSCreateSmallImgByLocalPath(json);
    }

    /// <summary>
    /// Desktop only: mapBG and Title are shifted right according to the screen aspect ratio. From
    /// 1.4 to 1.6 inclusive they move 100 units, and above 1.6 they move 150. For example,
    /// 1920x1080 gives 1.78 and a shift of 150, 1440x900 gives 1.6 and a shift of 100, and 1024x768
    /// gives 1.33 and no shift.
    /// </summary>
    public void AdaptiveUI()
    {
        if (ShareMethods.isIOSandAndroid())
        {
            return;
        }

        // Width is cast to float first. Otherwise integer division would turn 1920/1080 into 1.
        float factor = (float)Screen.width / Screen.height;

        GameObject mapBG = GameObject.Find("mapBG");
        GameObject Title = GameObject.Find("Title");
        if (factor >= 1.4f && factor <= 1.6f)
        {
            if (mapBG != null)
                mapBG.transform.localPosition += new Vector3(100, 0, 0);
            if (Title != null)
                Title.transform.localPosition += new Vector3(100, 0, 0);
        }
        else if (factor > 1.6)
        {
            if (mapBG != null)
                mapBG.transform.localPosition += new Vector3(150, 0, 0);
            if (Title != null)
                Title.transform.localPosition += new Vector3(150, 0, 0);
        }
    }

    /// <summary>
    /// Applies the AdaptiveUI aspect shift to the given object, with the same thresholds and the
    /// same early return on mobile.
    /// </summary>
    public void fnSetPanForAndro(GameObject gaObject) 
    {
        if (ShareMethods.isIOSandAndroid())
        {
            return;
        }

        float factor = (float)Screen.width / Screen.height;

        if (factor >= 1.4f && factor <= 1.6f)
        {
            if (gaObject != null)
                gaObject.transform.localPosition += new Vector3(100, 0, 0);
        }
        else if (factor > 1.6)
        {
            if (gaObject != null)
                gaObject.transform.localPosition += new Vector3(150, 0, 0);
        }
    }

    /// <summary>
    /// 是否锁3D相机
    /// </summary>
    /// <param name="strMessage"></param>
    public void fnSetLock3D(string strMessage)
    {
        // The check is a case-sensitive substring test, so "True" anywhere locks the 3D camera,
        // and anything else, including "true", unlocks it. Locking also ends DrawWallSizeInfo's
        // current selection and clears its current item.
        if(strMessage.Contains("True"))
        {
            IsLock3D = true;
            DrawWallSizeInfo.current.OnTapChooseEnd();
            if(DrawWallSizeInfo.current.currentXNT != null)
            {
                DrawWallSizeInfo.current.setCurrentXNTNull();
            }
        }
        else if(strMessage.Contains("False"))
        {
            IsLock3D = false;
        }
        else
        {
            IsLock3D = false;
        }

    }

    /// <summary>
    /// Uses the same case-sensitive "True" substring rule as fnSetLock3D, but only stores the flag.
    /// </summary>
    public void fnSetLock2Dand3D(string strMessage)
    {
        if (strMessage.Contains("True"))
        {
            IsLock2Dand3D = true;
        }
        else if (strMessage.Contains("False"))
        {
            IsLock2Dand3D = false;
        }
        else
        {
            IsLock2Dand3D = false;
        }
    }

    public void fnSetResetPanning()
    {
        // The pan offset of the 3D camera's orbit controller is cleared. fnReturn3Dto2D calls this
        // before going back to 2D.
        TBOrbit cameraOR = GlobalObject.camera3D.GetComponent<TBOrbit>();
        cameraOR.ResetPanning();
    }

    /// <summary>
    /// The following price and store lookups return their dictionaries through out parameters, each
    /// keyed by integer product or price ID as the database provides.
    /// </summary>
    public void GetProductInfoByProducts(string products, out Dictionary<int, Products> proTypeDic)
    {
        database.OpenDB(strDataLocalCurrenPath);
        proTypeDic = database.GetProductInfoByProductIDs(products);
        database.CloseDB();
    }
    public void GetProductIfShowPriceByProducts(string products, out Dictionary<int, int> ifShowPriceDic)
    {
        database.OpenDB(strDataLocalCurrenPath);
        ifShowPriceDic = database.GetIfShowPriceByProductIDs(products);
        database.CloseDB();
    }

    public void GetProductPriceOptionTitleByPriceIDs(string priceIDs, out Dictionary<int, List<string>> priceOption)
    {
        database.OpenDB(strDataLocalCurrenPath);
        priceOption = database.GetProductPriceOptionByPriceIDs(priceIDs);
        database.CloseDB();
    }

    public void GetProductStoreAddressByProducts(string products, out Dictionary<int, List<ProductJingXiaoShang>> storeAddressDic)
    {
        database.OpenDB(strDataLocalCurrenPath);
        storeAddressDic = database.GetProductStoreAddressByProductIDs(products);
        database.CloseDB();
    }

    public double GetProductPriceByPriceID(int priceID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        double priceStr = database.GetProPriceByPriceID(priceID);
        database.CloseDB();
        return priceStr;
    }

    public Dictionary<int, double> GetProductPricesByPriceIDs(string priceIDs)
    {
        database.OpenDB(strDataLocalCurrenPath);
        Dictionary<int, double> addedAcount = database.GetProductPricesByPriceIDsStr(priceIDs);
        database.CloseDB();
        return addedAcount;
    }

    public void fnGetProductPricesByPriceIDs(string products, out Dictionary<int, float> proTypeDic)
    {
        database.OpenDB(strDataLocalCurrenPath);
        proTypeDic = database.GetProPricesByPriceIDs(products);
        database.CloseDB();
    }
    public void fnFristLeftDragProDont()
    {
        CUserInterface.fnFristLeftDragProDontToiOS();
    }

    public void fnFristCreateRoomDont()
    {
        CUserInterface.fnFristCreateRoomDontToiOS();
    }
    public void fnLeftDragPro3DDont()
    {
        CUserInterface.fnLeftDragPro3DDontToIOS();
    }

    public string fnInformCurrentHaveSomeRoom()
    {
        // Always returns "1", whatever the current rooms are.
        return "1";
    }

    /// <summary>
    /// 渲染全部物品
    /// </summary>
    public string fnRenderingAllArticle()
    {
        return ShareMethods.GetRenderingAllArticle();
    }

    public void fnCreateBoDaXianMessage()
    {
        CUserInterface.fnCreateBoDaXianMessageToiOS();
    }

    public void fnCiZhuanViewMessage(string jsonvalue)
    {
        CUserInterface.fnCiZhuanViewMessageToiOS(jsonvalue);
    }

    public void fnBoDaXianMessage(string jsonvalue)
    {
        CUserInterface.fnBoDaXianMessageToiOS(jsonvalue);
    }

    public void fnHandBoDaXianComplete(string value)
    {
        CUserInterface.fnHandBoDaXianCompleteToiOS(value);
    }

    public void fnCancelHandBoDaXian()
    {
        CHouse3D.cHouse3D.cancelHandBoDaXian();
    }

    public void fnCurrentAroundData(string jsonvalue)
    {
        CUserInterface.fnCurrentAroundDataToiOS(jsonvalue);
    }

    public void fnCurrentGroupData(string jsonvalue)
    {
        CUserInterface.fnCurrentGroupDataToiOS(jsonvalue);
    }
    public void fnOpenCloseSingleClickIosUIToU3d(string jsonvalue)
    {
        // "0" turns on adding to a product group, and any other value turns it off.
        if (jsonvalue == "0")
        {
            ShareMethods.shareMethods.isAddProductGroup = true;
        }
        else
        {
            ShareMethods.shareMethods.isAddProductGroup = false;
        }
    }

    /// <summary>
    /// 收藏组方案数据
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public FavoritesGroup fnFavoritesGroupData(string guid)
    {
        database.OpenDB(strDataLocalCurrenPath);
        FavoritesGroup fa = database.fnFavoritesGroupDataByGUID(guid);
        database.CloseDB();
        return fa;
    }
    /// <summary>
    /// 通过HouseGUID查询方案图片保存数据
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public List<D3ProductScreenshotRelationshipDto> fnGetHouseImageByHouseGUID(string guid)
    {
        database.OpenDB(strDataLocalCurrenPath);
        List<D3ProductScreenshotRelationshipDto> D3Images = database.getHouseImageByHouseGUID(guid);
        database.CloseDB();
        return D3Images;
    }

    public List<D3ProductScreenshotRelationshipDto> fnGetHouseImageByRoomGUID(string guid)
    {
        database.OpenDB(strDataLocalCurrenPath);
        List<D3ProductScreenshotRelationshipDto> D3Images = database.getHouseImageByRoomGUID(guid);
        database.CloseDB();
        return D3Images;
    }

    public Dictionary<string,string> fnGetNoSmallImgHouseImageByGUIDs(string guids)
    {
        database.OpenDB(strDataLocalCurrenPath);
        Dictionary<string, string> dict = database.getNoSmallImgHouseImageByGUIDs(guids);
        database.CloseDB();
        return dict;
    }

    public void ConfirmSplitGroupToU3d()
    {
        GroupController.Instance.splitGroup(true);
    }

    public void ConfirmFurnitureAlignToU3d()
    {
        cHouse2D.SetFurnitureAlignLocation();
    }

    public void GruopDownloadedToU3d(string guid)
    {
        ShareMethods.shareMethods.AddLogStrMessage("GruopDownloadedToU3d guid = "+guid);
        DownloadAndCreateAssect.downloadAndCreateAssect.groupDownloadCreateGobj(guid);
    }

    public void DeleteLoadingBoxToU3d()
    {
        DownloadAndCreateAssect.downloadAndCreateAssect.DeleteLoadingBox();
    }

    public void fnOpenOrCloseAddGroup(string value)
    {
        GroupController.Instance.openOrCloseAddGroup(value);
    }
    public void fnAddGroupOK(string jsonvalue)
    {
        GroupController.Instance.confirmCreateGroup(jsonvalue);
    }
    public void fnDissolvingGroup()
    {
        CHouse2D.cHouse2D.SplitGroupClick();
    }

    public void fnDeleteLoadingBoxMessage()
    {
        CUserInterface.fnDeleteLoadingBoxMessageToIOS();
    }
    public void fnSplitGroupAlert()
    {
        CUserInterface.fnSplitGroupAlertToiOS();
    }

    public void fnFurnitureAlignAlert()
    {
        CUserInterface.fnFurnitureAlignAlertToiOS();
    }

    public void fnSetDrawWallHelpMessage(string str)
    {
        // Drawing-wall help messages are suppressed while the mobile guide is running.
        if(!MobileGuid.IsMobileGuid)
        CUserInterface.fnSetDrawWallHelpMessageToiOS(str);
    }

    public void fnSetZuHeBtnShowOrHidden(bool isShow)
    {
        CUserInterface.fnSetZuHeBtnShowOrHiddenToiOS(isShow);
    }
    public void  fnSetCloudRenderBtnStatus(bool isRender)
    {
        CUserInterface.fnSetCloudRenderBtnStatusToiOS(isRender);
    }

    public void fnOpenUnityFingerToU3d()
    {
        ShareMethods.shareMethods.isPauseUnity = false;
    }
    public void fnFineTuningDrawCeilingPartitionToU3D(string value)
    {
        DrawCeilingPartition.current.FineTuningCeiling(value);
    }
    public void fnDeleteDrawCeilingPartitionToU3d()
    {
        DrawCeilingPartition.current.DeleteCeilingPartition(DrawCeilingPartition.current.currentChooseCeilingObj,false);
    }

    public void fnExitCeilingPartitionDeleteToU3d()
    {
        DrawCeilingPartition.current.ExitCeilingPartitionDelete();
    }

    public void fnDrawCeilingToU3d()
    {
        DrawCeilingPartition.current.setCeilingOpenDrawState(true, false, false);
    }
    public void fnCompleteDrawCeilingPartitionToU3d()
    {
        DrawCeilingPartition.current.setCeilingOpenDrawState(false, false, false);
    }

    public void fnBeginOrEndDrawCeilingPartitionToU3D(string value)
    {
        DrawCeilingPartition.current.BeingDrawCeilingPartition(value);
    }
    public void fnExitCeilingDrawRequestToU3D()
    {
        DrawCeilingPartition.current.ExitCeilingDrawFeedbackInformation();
    }
    //吊顶编辑
    public void fnDoubleCeilingPartition()
    {
        CUserInterface.fnDoubleCeilingPartitionToiOS();
    }
    //吊顶编辑fineTuiningLength
    public void fnDoubleCeilingPartitionModify(string jsonvalue)
    {
        CUserInterface.fnDoubleCeilingPartitionModifyToiOS(jsonvalue);
    }
    //吊顶编辑结束
    public void fnDrawCeilingPartitionEnd()
    {
        CUserInterface.fnDrawCeilingPartitionEndToiOS();
    }

    public void fnExitCeilingDrawFeedbackInformation(string jsonvalue)
    {
        CUserInterface.fnExitCeilingDrawFeedbackInformationToiOS(jsonvalue);
    }
    //退出吊顶页面
    public void fnCloseCeilingDrawView()
    {
        CUserInterface.fnCloseCeilingDrawViewToiOS();
    }

    //参观户型检查是否在房间内
    public void fnCheckQuickCopyIsInRoom(string jsonvalue)
    {
        CUserInterface.fnCheckQuickCopyIsInRoomToIOS(jsonvalue);
    }
    //参观户型载入完成
    public void fnQuickCopyShowroomLoadComplete()
    {
        CUserInterface.fnQuickCopyShowroomLoadCompleteToIOS();
    }
    //参观户型载入完成 全部结束
    public void fnQuickCopyShowroomLoadAllComplete(string jsonvalue)
    {
        CUserInterface.fnQuickCopyShowroomLoadAllCompleteToIOS(jsonvalue);
    }

    /// <summary>
    /// 返回全景图数据
    /// </summary>
    /// <param name="str">list.</param>
    public void fnGetPanoramasToU3d(string str)
    {
        // Builds the panorama share payload: one Solution for the current program, with a default
        // name when it has none. The first type-3 texture matched by the payload is added with its
        // room and image. A room GUID with no matching room aborts with a failure toast instead of
        // sending.
        bool isError = false;
        Panorama panorama = new Panorama();
        panorama.CustomerID = ShareMethods.currentProgramData.D3UserID;
        Solution solut = new Solution();
        if(ShareMethods.currentProgramData.name != null && ShareMethods.currentProgramData.name.Length >0)
        {
            solut.Name = ShareMethods.currentProgramData.name;
        }
        else
        {
            solut.Name = "未命名样板间";
        }
        solut.DecorationStyle = ShareMethods.currentProgramData.decorationStyleCode;
        if(ShareMethods.currentProgramData.Description != null && ShareMethods.currentProgramData.Description.Length >0)
        {
            solut.Description = ShareMethods.currentProgramData.Description;
        }
        solut.GUID = ShareMethods.currentProgramData.gUID;
        if(ShareMethods.currentProgramData.MainImageFullName != null && ShareMethods.currentProgramData.MainImageFullName.Length >0)
        {
            solut.MainImageUrl = ShareMethods.currentProgramData.MainImageFullName;
        }
        panorama.Solutions.Add(solut);

        foreach (var item in ShareMethods.currentProgramData.solutionTextures)
        {
            if (item.Type == 3)
            {
                string tempCloudRenderID = item.CloudRenderID + string.Empty;
                // A texture matches when its GUID appears in the payload, or when its
                // CloudRenderID is at least 500000 and the ID digits appear as a substring of the
                // payload.
                if (str.Contains(item.gUID) || (item.CloudRenderID >= 500000 && str.Contains(tempCloudRenderID)))
                {
                    Room room = new Room();
                    if(item.RoomGUID != null && item.RoomGUID.Length>0)
                    {
                        RoomDto rm = ShareMethods.GetRoomDtoDataByGUID(item.RoomGUID);
                        if (rm == null)
                        {
                            isError = true;
                            break;
                        }
                        // The room type is the room's type code converted to an integer, and the
                        // style ID is passed on as the type description.
                        room.RoomType = Convert.ToInt32(rm.romeTypeCode);
                        room.GUID = item.RoomGUID;
                        if(rm.name != null && rm.name.Length>0)
                        {
                            room.Name = rm.name;
                        }
                        room.RoomTypeDescription = rm.roomStyleID;                       
                    }
                    // The room is added to the solution even when the texture has no room GUID, in
                    // which case it carries only its image.
                    solut.Rooms.Add(room);
                    StudioImage image = new StudioImage();
                    image.GUID = item.gUID;
                    // downLoadUrl is used when it contains "http:", ignoring case, then
                    // downLoadAllUrl under the same test. When neither matches, ImageUrl stays
                    // unset.
                    if (item.downLoadUrl.ToLower().Contains("http:"))
                    {
                        image.ImageUrl = item.downLoadUrl;
                    }
                    else if (item.downLoadAllUrl.ToLower().Contains("http:"))
                    {
                        image.ImageUrl = item.downLoadAllUrl;
                    }
                    room.Images.Add(image);
                    // The scan stops at the first matching texture, so the payload carries at most
                    // one room and one image.
                    break;
                }
            }
        }
        if (isError)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("分享全景图失败",0);
        }
        else
        {
            string json = LitJson.JsonMapper.ToJson(panorama);
            CUserInterface.fnReturnPanoramas(json);
        }
    }

    public void fnCurrentHouseLayoutGUID(string guid)
    {
        CUserInterface.fnCurrentHouseLayoutGUIDToIOS(guid);
    }

    public void fnMobileShowHelpView(ForUITypeEnum UItype)
    {
        ForUITypeDto dto = new ForUITypeDto();
        dto.ForUIType = UItype;
        // The UI type enum is wrapped in a DTO and serialised with LitJson before it is sent.
        string Value = LitJson.JsonMapper.ToJson(dto);
        CUserInterface.fnShowHelpView(Value);
    }

    /// <summary>
    /// 2D进入3D完成
    /// </summary>
    public void fnEnterHomeEnd()
    {
        CUserInterface.fnEnterHomeEndToiOS();
    }

    public void fnCloseSetLightEnd()
    {
        CUserInterface.fnCloseSetLightEndToiOS();
    }

    public void fnClickSun(string strJSON)
    {
        CUserInterface.fnClickSunToiOS(strJSON);
    }
    public void fnClickLight(string strJSON)
    {
        CUserInterface.fnClickLightToiOS(strJSON);
    }
    /// <summary>
    /// 云渲染
    /// 添加灯光
    /// 开关
    /// </summary>
    /// <param name="str"></param>
    public void fnOpenOrCloseAddLightToU3D(string str)
    {
        // Only the exact strings "Open" and "Close" switch the cloud light mode. Other values are
        // ignored.
        if (str == "Open")
        {
            CHouse3D.cHouse3D.OpenOrCloseCloudLight(true);
        }
        else if (str == "Close")
        {
            CHouse3D.cHouse3D.OpenOrCloseCloudLight(false);
        }
    }
    /// <summary>
    /// 重置aadlight
    /// </summary>
    public void fnResetAddLightToU3D()
    {
        CHouse3D.cHouse3D.resetAddLight();
    }
    public void fnQuitAddLightToU3D()
    {
        CHouse3D.cHouse3D.quitAddLight();
    }

    public void fnAddLightToU3D(string str)
    {
        // The previous light selection is cleared and the 3D arrow hidden before the light
        // described by the JSON is created.
        CHouse3D.cHouse3D.clearTapOneSelectLight();
        GlobalObject.threeDJianTou.SetActive(false);
        AddLightDto model = LitJson.JsonMapper.ToObject<AddLightDto>(str);
        DownloadAndCreateAssect.downloadAndCreateAssect.CreateLightByLightDto(model, null);
    }
    public void fnChangeLightToU3D(string str)
    {
        ChangeLightDto model = LitJson.JsonMapper.ToObject<ChangeLightDto>(str);
        // Dispatches a light change by its ChangeType string. Delete and Copy hide the 3D arrow
        // first. Unknown types are ignored.
        switch (model.ChangeType)
        {
            case "Save":
                ChangeProduct.Instance.saveChangeLight(model);
                break;
            case "Delete":
                GlobalObject.threeDJianTou.SetActive(false);
                ChangeProduct.Instance.deleteLight();
                break;
            case "Copy":
                GlobalObject.threeDJianTou.SetActive(false);
                ChangeProduct.Instance.copyLight();
                break;
            case "UseSame":
                ChangeProduct.Instance.lightUseSame(model);
                break;
            case "ColorOrLight":
                ChangeProduct.Instance.lightColorOrLight(model);
                break;
            case "Rotate":
                ChangeProduct.Instance.lightRotate(model);
                break;
            case "Size":
                ChangeProduct.Instance.lightSize(model);
                break;
            case "MarginFloor":
                ChangeProduct.Instance.lightMarginFloor(model);
                break;
            case "Reset":
                ChangeProduct.Instance.lightReset();
                break;
        }
    }
    //微调光源
    public void fnWeiTiaoLightToU3D(string value)
    {
        ChangeProduct.Instance.WeiTiaoOrXuanZhuanLight(value);
    }
    /// <summary>
    /// 云渲染端
    /// 2D和3D显示边距线
    /// </summary>
    /// <param name="type"></param>
    public void fnDisplayBianJuLineToU3D(int type)
    {
        // The margin lines are shown for the current 3D object in 3D mode, otherwise for the
        // current 2D object.
        if (ShareMethods.is3D)
        {
            ChangeProduct.Instance.DisplayCur3DObjectMarginLine(type);
        }
        else
        {
            ChangeProduct.Instance.DisplayCur2DObjectMarginLine(type);
        }
    }
    //关闭边距线
    public void fnCloseBianJuLineToU3D()
    {
        if (ShareMethods.is3D)
        {
            ChangeProduct.Instance.Close3DMarginLine();
        }
        else
        {
            ChangeProduct.Instance.Close2DMarginLine();
        }
    }
    //阳光
    public void fnChangeSunToU3D(string str)
    {
        SunDto model = LitJson.JsonMapper.ToObject<SunDto>(str);
        ChangeProduct.Instance.saveChangeSun(model);
    }

    /// <summary>
    /// 缩放设置完成
    /// </summary>
    public void fnfinishScaleRoom()
    {
        CUserInterface.fnfinishScaleRoomToIOS();
    }

    /// <summary>
    /// 载入3D完成
    /// </summary>
    public void fnfinishLoad3D()
    {
        CUserInterface.fnfinishLoad3DToIOS();
    }

    /// <summary>
    /// 移动端创建标准户型
    /// </summary>
    /// <param name="value"></param>
    public void fnMobileCreateOneRoomByTypeToU3D(string value)
    {
        // Starts a standard room on mobile. The program is set to provider type 1, version 1, and
        // a height of 2.8, or 3.4 for one specific company range value. The payload is
        // "roomType[_help]", so "2_1" turns free-draw help on and creates room type 2.
        ShareMethods.currentProgramData.basicsProviderType = 1;
        ShareMethods.currentProgramData.ProviderType = 1;
        ShareMethods.currentProgramData.ProviderVersion = 1;
        ShareMethods.currentProgramData.houseHeight = 2.8f;
        if (!string.IsNullOrEmpty(DrawRoomScript.drawRoomScript.UserCompanyRange) && DrawRoomScript.drawRoomScript.UserCompanyRange.Equals("办公"))
        {
            ShareMethods.currentProgramData.houseHeight = 3.4f;
        }
        if (value != null)
        {
            string[] temp = value.Split('_');
            if (temp.Length >= 1)
            {
                if (temp.Length >= 2)
                {
                    int isHelp = 0;
                    // A help field that does not parse as an integer leaves the free-draw help
                    // flag unchanged.
                    if (int.TryParse(temp[1], out isHelp))
                    {
                        if (isHelp == 1)
                        {
                            AccurateDrawRoom.current.isFreeDrawHelp = true;
                        }
                        else
                        {
                            AccurateDrawRoom.current.isFreeDrawHelp = false;
                        }
                    }
                }
                int roomType = 0;
                // A non-numeric room type sets nothing but the metadata above and creates no room.
                if (int.TryParse(temp[0], out roomType))
                {
                    DrawRoomScript.drawRoomScript.MobileCreateDefaultRoomByRoomType((CreateRoomType)roomType);
                }
            }
        }
    }

    /// <summary>
    /// 创建标准户型
    /// </summary>
    /// <param name="value"></param>
    public void fnCreateOneRoomByTypeToU3D(string value)
    {
        ShareMethods.currentProgramData.basicsProviderType = 1;
        ShareMethods.currentProgramData.ProviderType = 1;
        // This is the same as the mobile variant except for provider version 2 and the non-mobile
        // room-creation call.
        ShareMethods.currentProgramData.ProviderVersion = 2;
        ShareMethods.currentProgramData.houseHeight = 2.8f;
        if (!string.IsNullOrEmpty(DrawRoomScript.drawRoomScript.UserCompanyRange) && DrawRoomScript.drawRoomScript.UserCompanyRange.Equals("办公"))
        {
            ShareMethods.currentProgramData.houseHeight = 3.4f;
        }
        if (value != null)
        {
            string[] temp = value.Split('_');
            if (temp.Length >= 1)
            {
                if (temp.Length >= 2)
                {
                    int isHelp = 0;
                    if (int.TryParse(temp[1], out isHelp))
                    {
                        if (isHelp == 1)
                        {
                            AccurateDrawRoom.current.isFreeDrawHelp = true;
                        }
                        else
                        {
                            AccurateDrawRoom.current.isFreeDrawHelp = false;
                        }
                    }
                }
                int roomType = 0;
                if (int.TryParse(temp[0], out roomType))
                {
                    DrawRoomScript.drawRoomScript.CreateDefaultRoomByRoomType((CreateRoomType)roomType);
                }
            }
        }
    }

    /// <summary>
    /// 创建自由绘制户型
    /// </summary>
    /// <param name="value"></param>
    public void fnCreateAccurateDrawRoomToU3D(string value)
    {
        // The payload is only the help flag: "1" turns guidance on, and any other integer turns it
        // off. Free drawing then marks the program as provider type 2, version 2, and clears
        // DrawRoomScript's rectangle-drawing flag.
        if (value != null)
        {
            int isHelp = 0;
            if (int.TryParse(value, out isHelp))
            {
                if (isHelp == 1)
                {
                    AccurateDrawRoom.current.isHelp = true;
                }
                else
                {
                    AccurateDrawRoom.current.isHelp = false;
                }
            }
        }
        ShareMethods.currentProgramData.basicsProviderType = 2;
        ShareMethods.currentProgramData.ProviderType = 2;
        ShareMethods.currentProgramData.ProviderVersion = 2;
        DrawRoomScript.drawRoomScript.isDrawRectRoom = false;
    }

    /// <summary>
    /// 判断是否能进入编辑
    /// </summary>
    public void fnCanEnterDecoToU3D()
    {
        AccurateDrawShareMathods.current.CanEnterDeco();
    }

    public void fnEnterDecoToU3D(string value)
    {
        StartCoroutine(AccurateDrawShareMathods.current.EnterDecoration(value));
    }

    public void fnChangeEntranceDoorAngleToU3D(string value)
    {
        if (value != null)
        {
            // The angle is parsed as a float and truncated toward zero, so "90.7" becomes 90.
            int angle = (int)float.Parse(value);
            AccurateDrawRoom.current.changeEntranceDoorAngle(angle);
        }
    }

    public void fnChangeEntranceDoorSizeToU3D(string value)
    {
        if (value != null)
        {
            ChangeGaiaDefaultDoorData aDto = LitJson.JsonMapper.ToObject<ChangeGaiaDefaultDoorData>(value);
            // The double-face attachment is changed only when no entrance door exists. Otherwise
            // the call does nothing.
            if (AccurateDrawRoom.current.entranceDoor == null)
            {
                StartCoroutine(AccurateDrawRoom.current.changeDoubleFaceAttachment(aDto, true));
            }
        }
    }

    public void fnChangeFrom2DTo3DEnterHomeToU3D()
    {
        DrawRoomScript.drawRoomScript.Goto3DHomeClickDown();
    }
    /// <summary>
    /// 自由绘制鸟瞰图
    /// </summary>
    public void fnFreeDrawBirdEyeViewToU3D()
    {
        DrawRoomScript.drawRoomScript.BirdEyeView();
    }

    /// <summary>
    /// 开合方向设置
    /// </summary>
    public void fnChangeKaiHeDirectionToU3DDoor(string Value)
    {
        ChangeFloorMarkOrWallMarkData aDto = LitJson.JsonMapper.ToObject<ChangeFloorMarkOrWallMarkData>(Value);
        // The mirror direction is applied only when the DTO's name equals the door key. Other
        // names are ignored.
        if(aDto.name == "门")
        AccurateDrawShareMathods.current.showEditKaiHeDirection3DView(aDto.MirrorX, aDto.MirrorZ);
      
   }
    public void fnChangeFloorOrWallMarkSizeToU3D(string Value)
    {   bool isSure=false;
        // Applies a size edit for the floor mark, wall mark, opening or arc wall chosen by
        // aDto.name. Length, width, height and margin are each divided by
        // ShareMethods.furnitureScale and truncated toward zero, so any fractional part is
        // dropped.
        ChangeFloorMarkOrWallMarkData aDto = LitJson.JsonMapper.ToObject<ChangeFloorMarkOrWallMarkData>(Value);
        isSure = aDto.isSure;
        int length = (int)(aDto.length / ShareMethods.furnitureScale);
        int width = (int)(aDto.width / ShareMethods.furnitureScale);
        int height = (int)(aDto.height / ShareMethods.furnitureScale);
        // For the four keys listed here the mark is treated as square in plan, so width takes the
        // length value. For the one key in the next check, height takes the length value instead.
        if (aDto.name == "马桶位" || aDto.name == "上水位" || aDto.name == "下水位" || aDto.name == "燃气管")
        {
            width = length;
        }
        if (aDto.name == "空调孔")
        {
            height = length;
        }
        int margin = (int)(aDto.margin / ShareMethods.furnitureScale);
        if (aDto.name == "柱子" || aDto.name == "马桶位" || aDto.name == "地漏位" || aDto.name == "上水位" || aDto.name == "下水位" || aDto.name == "燃气管")
        {
            // For the column key, after resizing, two margin lines are adjusted one after the
            // other with the same TapMarkLineData: the upper line with bianju1 and the left line
            // with bianju2. Its length and type are set only when the line object has the expected
            // name.
            AccurateDrawCreateGObj.current.updateRoomFloorMark(length, width, height);
            if (aDto.name == "柱子")
            {
                TapMarkLineData curTapLine = new TapMarkLineData();
                if (AccurateDrawCreateGObj.current.curfloorMark != null)
                {
                    GameObject itemFloor = GameObject.Find(AccurateDrawCreateGObj.current.curfloorMark.GUID + "_3DFloorMark");
                    AccurateDrawCreateGObj.current.curTapObj = itemFloor;
                    curTapLine.curTapType = 3;
                    if (AccurateDrawCreateGObj.current.Marking3DLineUp.name == "Marking3DLineUp")
                    {
                        AccurateDrawCreateGObj.current.my3DlineGreen(AccurateDrawCreateGObj.current.Marking3DLineUp);
                        curTapLine.curLength = (int)(AccurateDrawCreateGObj.current.Marking3DLineUp.transform.localScale.x * AccurateDrawCreateGObj.current.default3DMarkLineSize);
                        curTapLine.type = 1;
                    }
                    curTapLine.markGUID = DrawRoomScript.drawRoomScript.ontapGObj.name;
                    curTapLine.changedLength = aDto.bianju1;
                    AccurateDrawCreateGObj.current.modified3DFloorMarkPosition(curTapLine);
                    if (AccurateDrawCreateGObj.current.Marking3DLineLeft.name == "Marking3DLineLeft")
                    {
                        AccurateDrawCreateGObj.current.my3DlineGreen(AccurateDrawCreateGObj.current.Marking3DLineLeft);
                        curTapLine.curLength = (int)(AccurateDrawCreateGObj.current.Marking3DLineLeft.transform.localScale.x * AccurateDrawCreateGObj.current.default3DMarkLineSize);
                        curTapLine.type = 3;
                    }
                    curTapLine.markGUID = DrawRoomScript.drawRoomScript.ontapGObj.name;
                    curTapLine.changedLength = aDto.bianju2;
                    AccurateDrawCreateGObj.current.modified3DFloorMarkPosition(curTapLine);
                }
            }
        }
        else if (aDto.name == "强电箱" || aDto.name == "弱电箱" || aDto.name == "暖气片" || aDto.name == "燃气表" || aDto.name == "壁挂炉" || aDto.name == "空调孔" || aDto.name == "开关" || aDto.name == "水表" || aDto.name == "三孔" || aDto.name == "五孔" || aDto.name == "有线" || aDto.name == "网口"||aDto.name == "房梁"||aDto.name == "墙柱"||aDto.name == "烟道")
        {
            if (AccurateDrawCreateGObj.current.curWallMark != null)
            {
                // The wall mark is read before the resize starts. Its Wall is what
                // CheckNextSettingObject receives when the edit is confirmed.
                GaiaDrawingEnginee.Attachment.WallMark curMark = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWallMark(AccurateDrawCreateGObj.current.curWallMark.GUID); ;
                if (aDto.name =="房梁")
                {
                    
                    // For the beam key, width and length are passed in swapped order compared with
                    // the other wall marks. StartCoroutine runs the update up to its first yield
                    // before the 3D mark is rebuilt on the next lines.
                    StartCoroutine(AccurateDrawCreateGObj.current.updateWallMarkSizeAndMarginFloo(width, length, height, margin, isSure));
                    if (AccurateDrawCreateGObj.current.curWallMark != null)
                    {
                        AccurateDrawCreateGObj.current.create3DWallMark(AccurateDrawCreateGObj.current.curWallMark);
                        GameObject itemMark = GameObject.Find(AccurateDrawCreateGObj.current.curWallMark.GUID + "_3DWallMark");
                        AccurateDrawCreateGObj.current.displayCur3DWallMarkRelatedWall(itemMark);
                        if (isSure)
                        {
                            StartCoroutine(AccurateDrawShareMathods.current.CheckNextSettingObject(curMark.Wall));
                        }

                        // The beam's left margin line is then set from bianju1, the wall's display
                        // length is updated to match, and the 3D mark is rebuilt once more.
                        TapMarkLineData curTapLine = new TapMarkLineData();
                        AccurateDrawCreateGObj.current.curTapObj = itemMark;
                        curTapLine.curTapType = 4;
                        if (AccurateDrawCreateGObj.current.Marking3DLineLeft.name == "Marking3DLineLeft")
                        {
                            AccurateDrawCreateGObj.current.my3DlineGreen(AccurateDrawCreateGObj.current.Marking3DLineLeft);

                            curTapLine.curLength = (int)(AccurateDrawCreateGObj.current.Marking3DLineLeft.transform.localScale.x * AccurateDrawCreateGObj.current.default3DMarkLineSize);
                            curTapLine.type = 1;
                        }
                        curTapLine.markGUID = AccurateDrawCreateGObj.current.curTapObj.name;
                        curTapLine.changedLength = aDto.bianju1;
                        AccurateDrawCreateGObj.current.modified3DWallMarkPosition(curTapLine);
                        ShareMethods.setWallDisplayLength(AccurateDrawCreateGObj.current.curWallMark.GUID + "_wall1", aDto.bianju1);
                        AccurateDrawCreateGObj.current.create3DWallMark(AccurateDrawCreateGObj.current.curWallMark);
                    }
                }
                else
                { 
                    StartCoroutine(AccurateDrawCreateGObj.current.updateWallMarkSizeAndMarginFloo(length, width, height, margin, isSure));
                    // For the two keys checked here, the 3D mark is rebuilt after resizing, and a
                    // confirmed edit moves on to the next setting object for the same wall.
                    if(aDto.name =="墙柱" || aDto.name=="烟道")
                    {
                        if (AccurateDrawCreateGObj.current.curWallMark != null)
                        {
                            AccurateDrawCreateGObj.current.create3DWallMark(AccurateDrawCreateGObj.current.curWallMark);

                            if (isSure)
                            {
                                StartCoroutine(AccurateDrawShareMathods.current.CheckNextSettingObject(curMark.Wall));
                            }
                        }
                    }
                }
            }
        }
        else if (aDto.name == "门"|| aDto.name == "落地窗"|| aDto.name == "垭口"|| aDto.name == "平开窗"|| aDto.name == "飘窗"|| aDto.name == "L型飘窗")
        {
            // With an entrance door present, the DTO is applied to it directly. Otherwise its
            // size, angle, margin and mirror fields are copied into a ChangeGaiaDefaultDoorData
            // and applied as a double-face attachment.
            if (AccurateDrawRoom.current.entranceDoor != null)
            {
                AccurateDrawRoom.current.changeEntranceDoor(aDto);
            }
            else 
            {
                ChangeGaiaDefaultDoorData aDto2 = new ChangeGaiaDefaultDoorData();
                aDto2.length = aDto.length;
                aDto2.width = aDto.width;
                aDto2.length2 = aDto.length2;
                aDto2.width2 = aDto.width2;
                aDto2.height = aDto.height;
                aDto2.angle = aDto.angle;
                aDto2.margin = aDto.margin;
                aDto2.MirrorX = aDto.MirrorX;
                aDto2.MirrorZ = aDto.MirrorZ;
                StartCoroutine(AccurateDrawRoom.current.changeDoubleFaceAttachment(aDto2, isSure));
            }
        }
        else if (aDto.name == "huxingqiang")
        {
            // The "huxingqiang" key edits the selected arc wall's length, arc direction and depth.
            if (AccurateDrawCreateGObj.current.curGaiaWall != null)
            {
                AccurateDrawShareMathods.current.UpdateArcWall(AccurateDrawCreateGObj.current.curGaiaWall, aDto.length, aDto.quxiang, aDto.shendu);
            }
        }
    }

    /// <summary>
    /// 拖动墙点开始响应
    /// </summary>
    /// <param name="value"></param>
    public void fnMarkDragBeginToU3D(string value)
    {
        AccurateDrawShareMathods.current.MarkDragBegin(value);
    }

    /// <summary>
    /// 拖动墙点刷新
    /// </summary>
    /// <param name="value"></param>
    public void fnMarkDragUpDateToU3D(string value)
    {
        AccurateDrawShareMathods.current.MarkDragUpDate(value);
    }

    /// <summary>
    /// 设备墙点拖动结束
    /// </summary>
    /// <param name="value"></param>
    public void fnMarkDragEndToU3D(string value)
    {
        AccurateDrawShareMathods.current.MarkDragEnd(value);
    }

    public void fnDeleteFloorOrWallMarkToU3D()
    {
        // Deletes whatever is tapped, checking in a fixed order: double-face attachment, floor
        // mark, wall mark, beam, then arc wall. Only the first one set is deleted.
        if (AccurateDrawCreateGObj.current.curTapObj != null)
        {
            if (AccurateDrawCreateGObj.current.curDoubleFaceAttachment != null)
            {
                AccurateDrawCreateGObj.current.deleteDoubleFaceAttachment();
            }
            else if (AccurateDrawCreateGObj.current.curfloorMark != null)
            {
                AccurateDrawCreateGObj.current.deleteRoomFloorMark();
            }
            else if (AccurateDrawCreateGObj.current.curWallMark != null)
            {
                AccurateDrawCreateGObj.current.deleteRoomWallMark3D();
            }else if (AccurateDrawCreateGObj.current.curBeam != null)
            {
                AccurateDrawCreateGObj.current.deleteBeam3D();
            }
            else if (AccurateDrawCreateGObj.current.curGaiaWall != null)
            {
                AccurateDrawShareMathods.current.DeleteArcWall(AccurateDrawCreateGObj.current.curGaiaWall);
            }
        }
    }

    public void fnChangeMarginNumToU3D(string value)
    {
        // The new margin is applied only when a margin line and an object are both tapped and a
        // payload is given. It is written to the tapped line data, which is then handed to the
        // update for its tap type. Type 6 uses the wall-mark update, and types outside 1 to 6 are
        // ignored.
        if (AccurateDrawCreateGObj.current.curTapMarkingLineData != null && AccurateDrawCreateGObj.current.curTapObj != null && value != null)
        {
            TapMarkLineToiOSData curTL = LitJson.JsonMapper.ToObject<TapMarkLineToiOSData>(value);
            AccurateDrawCreateGObj.current.curTapMarkingLineData.changedLength = curTL.MarginNum;
            switch (AccurateDrawCreateGObj.current.curTapMarkingLineData.curTapType)
            {
                //1平面图地面标记边距线 2双面标记边距线 3 3D地面标记边距线 4 3D墙面标记边距线 5 3D横梁边距线
                case 1:
                    AccurateDrawCreateGObj.current.modified2DFloorMarkPosition(AccurateDrawCreateGObj.current.curTapMarkingLineData);
                    break;
                case 2:
                    AccurateDrawCreateGObj.current.modified2DDoubleFaceAttachmentPosition(AccurateDrawCreateGObj.current.curTapMarkingLineData);
                    break;
                case 3:
                    AccurateDrawCreateGObj.current.modified3DFloorMarkPosition(AccurateDrawCreateGObj.current.curTapMarkingLineData);
                    break;
                case 4:
                    AccurateDrawCreateGObj.current.modified3DWallMarkPosition(AccurateDrawCreateGObj.current.curTapMarkingLineData);
                    break;
                case 5:
                    AccurateDrawCreateGObj.current.modified3DBeamPosition(AccurateDrawCreateGObj.current.curTapMarkingLineData);
                    break;
                case 6:
                    AccurateDrawCreateGObj.current.modified3DWallMarkPosition(AccurateDrawCreateGObj.current.curTapMarkingLineData);
                    break;
            }
        }
    }
    /// <summary>
    /// 获取房梁墙柱长宽高
    /// 回调ios
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnChangeFloorMarkOrWallMarkSize(string strJSON)
    {
        CUserInterface.fnChangeFloorMarkOrWallMarkSizetoIOS(strJSON);
    }

    /// <summary>
    /// 是否显示撤销和重做
    /// 2D
    /// </summary>
    /// <param name="strJson"></param>
    public void fnUndoOrRedoDisplayStatus(string strJson)
    {
        CUserInterface.fnUndoOrRedoDisplayStatustoIOS(strJson);
    }
    public void fn3DUndoOrRedoDisplayStatus(string strJson)
    {
        CUserInterface.fn3DUndoOrRedoDisplayStatustoIOS(strJson);
    }

    /// <summary>
    /// 是否显示进入编辑提示界面
    /// </summary>
    public void fnShowEnterDecoAlert()
    {
        CUserInterface.fnShowEnterDecoAlertToIOS();
    }

    public void fnTapMarginLine(string strJSON)
    {
        CUserInterface.fnTapMarginLinetoIOS(strJSON);
    }

    public void fnHelpType(string strJSON)
    {
        // Type "3" turns guided drawing off before the help type is forwarded. fnFreeDrawHelpType
        // does the same for free-draw help.
        if (strJSON == "3")
        {
            AccurateDrawRoom.current.isHelp = false;
        }
        CUserInterface.fnHelpTypetoIOS(strJSON);
    }

    public void fnFreeDrawHelpType(string strJSON)
    {
        if (strJSON == "3")
        {
            AccurateDrawRoom.current.isFreeDrawHelp = false;
        }
        CUserInterface.fnFreeDrawHelpType(strJSON);
    }

    /// <summary>
    /// 精准绘制过程中准备添加第二扇门
    /// </summary>
    public void fnReturnJingZhunDrawSecondDoorPoint()
    {
        CUserInterface.fnReturnJingZhunDrawSecondDoorPointToiOS();
    }

    /// <summary>
    /// 精准绘制过程中 是否添加第二扇门
    /// </summary>
    public void fnReturnJingZhunDrawSecondDoor()
    {
        CUserInterface.fnReturnJingZhunDrawSecondDoorToiOS();
    }

    /// <summary>
    /// 拖动边距线不允许添加数据
    /// </summary>
    /// <param name="dontAdd"></param>
    public void fnDragMarkDontAdd(bool dontAdd)
    {
        CUserInterface.fnDragMarkDontAddToiOS(dontAdd);
        // When adding is allowed, Unity input is unpaused.
        if (!dontAdd)
        {
            ShareMethods.shareMethods.isPauseUnity = false;
        }
    }

    /// <summary>
    /// 删除家具
    /// </summary>
    public void fnDeleteProductFromCClientToU3D()
    {
        // Deletes the selected item by building a ChangeType whose methodType names the action and
        // passing it through the same parameter handlers the host uses. 3D items must be tagged
        // "Furniture" and are read with GetComponentInChildren. 2D items are read with
        // GetComponent on the selected object.
        if (ShareMethods.is3D)
        {
            if (CHouse3D.cHouse3D.currentChooseProduct != null && CHouse3D.cHouse3D.currentChooseProduct.transform.CompareTag("Furniture"))
            {
                ChangeType item = new ChangeType();
                FurnitureInfo3D fir = CHouse3D.cHouse3D.currentChooseProduct.GetComponentInChildren<FurnitureInfo3D>();
                if (fir.myType == FurnitureType.Product)
                {
                    // Products whose sort is defaultZaoXinQiang use the modelling-wall delete
                    // action. Other products use the standard 3D product delete.
                    if (fir.myProSort == ProduceSortList.defaultZaoXinQiang)
                    {
                        item.methodType = "delete_3DZaoxingQiang";
                        string strEncode = JsonMapper.ToJson(item);
                        CHouse3D.cHouse3D.Modification3DHouseParams(strEncode);
                    }
                    else
                    {
                        item.methodType = "delete_3DProduct";
                        string strEncode = JsonMapper.ToJson(item);
                        CHouse3D.cHouse3D.Modification3DHouseParams(strEncode);
                    }

                }
                else if (fir.myType == FurnitureType.WallDoor || fir.myType == FurnitureType.WallWindow || fir.myType == FurnitureType.WallHole)
                {
                    item.methodType = "delete_3DDoorAndWindow";
                    string strEncode = JsonMapper.ToJson(item);

                    GameObject curHoleDoorObject = CHouse3D.cHouse3D.currentChooseProduct;
                    if (curHoleDoorObject == null) return;
                    CHouse3D.cHouse3D.Modification3DHouseWinDoor(strEncode, curHoleDoorObject.name, false);
                }
            }
        }
        else
        {
            if (DrawRoomScript.drawRoomScript.currentChooseProduct != null)
            {
                ChangeType item = new ChangeType();
                FurnitureInfo3D fir = DrawRoomScript.drawRoomScript.currentChooseProduct.GetComponent<FurnitureInfo3D>();
                if (fir.myType == FurnitureType.Product)
                {
                    item.methodType = "delete_2DProduct";
                    string strEncode = JsonMapper.ToJson(item);
                    Draw2D.Modification2DHouseParams(strEncode);
                }
                else if (fir.myType == FurnitureType.WallDoor || fir.myType == FurnitureType.WallWindow || fir.myType == FurnitureType.WallHole)
                {
                    item.methodType = "delete_2DDoorAndWindow";
                    string strEncode = JsonMapper.ToJson(item);
                    Draw2D.Modification2DHouseParams(strEncode);
                }
            }
        }
    }
    /// <summary>
    /// 镜像家具
    /// </summary>
    /// <param name="cValue"></param>
    public void fnMirrorProductFromCClientToU3D(string cValue)
    {
        // The mirror value must parse as an integer, or nothing happens. The original string, not
        // the parsed number, is passed on as MirrorValue.
        int result = 0;
        bool isInt = int.TryParse(cValue, out result);
        if (isInt)
        {
            if (ShareMethods.is3D)
            {
                if (CHouse3D.cHouse3D.currentChooseProduct != null && CHouse3D.cHouse3D.currentChooseProduct.transform.CompareTag("Furniture"))
                {
                    ChangeType item = new ChangeType();
                    FurnitureInfo3D fir = CHouse3D.cHouse3D.currentChooseProduct.GetComponentInChildren<FurnitureInfo3D>();
                    if (fir.myType == FurnitureType.Product)
                    {
                        item.methodType = "mirror_3DProduct";
                        item.paramsAry = new Params();
                        item.paramsAry.MirrorValue = cValue;
                        string strEncode = JsonMapper.ToJson(item);
                        CHouse3D.cHouse3D.Modification3DHouseParams(strEncode);
                    }
                    else if (fir.myType == FurnitureType.WallDoor || fir.myType == FurnitureType.WallWindow || fir.myType == FurnitureType.WallHole)
                    {
                        item.methodType = "mirror_3DDoorAndWindow";
                        item.paramsAry = new Params();
                        item.paramsAry.MirrorValue = cValue;
                        string strEncode = JsonMapper.ToJson(item);

                        GameObject curHoleDoorObject = CHouse3D.cHouse3D.currentChooseProduct;
                        if (curHoleDoorObject == null) return;
                        CHouse3D.cHouse3D.Modification3DHouseWinDoor(strEncode, curHoleDoorObject.name, false);
                    }
                }
            }
            else
            {
                if (DrawRoomScript.drawRoomScript.currentChooseProduct != null)
                {
                    ChangeType item = new ChangeType();
                    FurnitureInfo3D fir = DrawRoomScript.drawRoomScript.currentChooseProduct.GetComponent<FurnitureInfo3D>();
                    if (fir.myType == FurnitureType.Product)
                    {
                        item.methodType = "mirror_2DProduct";
                        item.paramsAry = new Params();
                        item.paramsAry.MirrorValue = cValue;
                        string strEncode = JsonMapper.ToJson(item);
                        Draw2D.Modification2DHouseParams(strEncode);
                    }
                    else if (fir.myType == FurnitureType.WallDoor || fir.myType == FurnitureType.WallWindow || fir.myType == FurnitureType.WallHole)
                    {
                        item.methodType = "mirror_2DDoorAndWindow";
                        item.paramsAry = new Params();
                        item.paramsAry.MirrorValue = cValue;
                        string strEncode = JsonMapper.ToJson(item);
                        Draw2D.Modification2DHouseParams(strEncode);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 旋转家具
    /// </summary>
    /// <param name="cValue"></param>
    public void fnRotationProductFromCClientToU3D(string cValue)
    {
        // The angle must parse as a double. The rotation message goes to the 3D or 2D handler for
        // the current mode, with no selection check made here.
        double result = 0;
        bool isDouble = double.TryParse(cValue, out result);
        if (isDouble)
        {
            if (ShareMethods.is3D)
            {
                ChangeType item = new ChangeType();
                item.methodType = "rotation_3DProduct";
                item.paramsAry = new Params();
                item.paramsAry.angle = result;
                string strEncode = JsonMapper.ToJson(item);
                CHouse3D.cHouse3D.Modification3DHouseParams(strEncode);
            }
            else
            {
                ChangeType item = new ChangeType();
                item.methodType = "rotation_2DProduct";
                item.paramsAry = new Params();
                item.paramsAry.angle = result;
                string strEncode = JsonMapper.ToJson(item);
                Draw2D.Modification2DHouseParams(strEncode);
            }
        }
    }
    public void fnreutrnDownLoadNum2D(int num)
    {
        // The result is the total product count and the given number joined by an underscore, for
        // example "12_5".
        string resultNum = ShareMethods.my2DProductAmount + "_" + num;
        CUserInterface.fnreturnDownloadNum2DToiOS(resultNum); 
    }

    public void fnreutrnDownLoadNum3D(int num)
    {
        string resultNum = ShareMethods.my3DProductAmount + "_"+num;
        CUserInterface.fnreturnDownloadNum3DToiOS(resultNum);
    }

    public void fncancelReturn2DEmpty3DResourceToU3D()
    {
        StartCoroutine(ShareMethods.shareMethods.cancelReturn2DEmpty3DResource());
    }

    public void fnreturnCancleSingleRoom(string num)
    {
        string resultNum = num;
        CUserInterface.fnreturnCancleSingleRoomToiOS(resultNum);
    }

    public void fnCancelSuDaToU3D()
    {
        FastLoadShowRoom.current.CancelSuDa();
    }

    public void fnCanceEmptyReturn2DSuccess(string strJSON)
    {
        CUserInterface.fnCanceEmptyReturn2DSuccesstoIOS(strJSON);
    }

    public void fnQuickCopyCancleComplete()
    {
        CUserInterface.fnQuickCopyCancleCompleteToIos();
    }

    public void fnNoopsychePutToU3D(string num)
    {        
            string[] temp = num.Split('_');
            List<string> proSort = new List<string>();
            foreach (var itemProIDSort in temp)
            {
                proSort.Add(itemProIDSort);
            }
    }

    /// <summary>
    /// 家具随灯光移动
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void fnAIRoomDragUpdateIOSTOU3D(string jsonvalue)
    {
         AIRoomManager.current.DragAIRoomUpdate(jsonvalue);
    }
    /// <param name="AIRoomID"></param>
    public void fnAIRoomDragEndIOSTOU3D(string AIRoomID)
    {
        AIRoomManager.current.DragAIRoomEnd(AIRoomID);
    }
    /// <summary>
    /// 无商动画延伸
    /// </summary>
    /// <param name="num"></param>
    public void fnIsApplyNoopsuchePut(string num)
    {
        CUserInterface.fnIsApplyNoopsuchePut3DtoIOS(num);
    }
    public void fnShowNoopsuchePutUnAddProductID(string json)
    {
        CUserInterface._returnUnuserdProducts3DTOIOS(json);
    }

    /// <summary>
    /// 是否智能摆放完成
    /// </summary>
    public void fnReturnIszhinengbaifangToU3D()
    {
    }
   /// <summary>
   /// 获取方案包含的单品列表
   /// </summary>
   /// <param name="productIDs"></param>
   /// <returns></returns>
    public List<Products> fnGetProductsByProductIDs(List<string> productIDs)
    {
        database.OpenDB(strDataLocalCurrenPath);
        List<Products> curProducts = new List<Products>();
        curProducts = database.fnGetProductReleaseDataByProductIDs(productIDs);
        database.CloseDB();
        return curProducts;
    }
    /// <summary>
    /// 拍照
    /// </summary>
    public void fnPaiZhaoTo3D()
    {

    }

    /// <summary>
    /// 从3D进入U3d渲染
    /// </summary>
    public void fnRenturnHardOutfitDataTo3D()
    {

    }

    /// <summary>
    /// 关闭门与窗洞修改页面
    /// </summary>
    public void fnCloseDoorWinHoleEditViewTo3D()
    {
        AccurateDrawShareMathods.current.closeEditDoorWinHole3DView();
    }

    /// <summary>
    /// 根据Type修改当前选中的门与窗洞的数值
    /// </summary>
    public void fnCurChangeDoorWinHoleSizeTypeTo3D(string json)
    {
        AccurateDrawShareMathods.current.setCurChangeDoorWinHoleSizeLine(json);
    }

    /// <summary>
    /// 导出CAD获取户型数据
    /// </summary>
    public void fnExportCadGetHouseDataTO3D()
    {
        AccurateDrawShareMathods.current.ReturnfnExportCadGetHouseData();
    }

    /// <summary>
    /// 户型房间属性
    /// </summary>
    public void fnModifyRoomPropertiesTO3D(string json)
    {
        AccurateDrawCreateGObj.current.ModifyRoomProperties(json);
    }

    /// <summary>
    /// 户型房间属性
    /// </summary>
    public void fnSendPopViewRectTO3D(string json)
    {
        AccurateDrawCreateGObj.current.SetWallPosScreencenter(json);
    }

    public void returnExportCadHouseData(string json)
    {
        CUserInterface._returnExportCadHouseData3DToIOS(json);
    }
    /// <summary>
    /// 当前是否正在设置房间属性所有墙体
    /// </summary>
    public void curIsSettingRoomAllWalls(string json)
    {
        CUserInterface._curIsSettingRoomAllWalls3DToIOS(json);
    }

    /// <summary>
    /// 判断是否可以弹出删除吊顶和定位的弹窗
    /// </summary>
    public void fnDeleteQiangBiaoAlertView(string jso)
    {
         CUserInterface._ShowDeleteZhuangXiuDingWeiAlertView3DToIOS(jso);
    }
    /// <summary>
    /// 精准绘制点击房间按钮点击第几个回调
    /// </summary>
    public void fnreturnJingZhunClickRoomByValueto(string jso)
    {
        CUserInterface.fnreturnJingZhunClickRoomByValuetoIOS(jso);
    }
    /// <summary>
    /// 精准绘制跳过指引返回
    /// </summary>
    public void fnSkipHelpToU3d()
    {
        AccurateDrawRoom.current.isHelp = false;
        AccurateDrawRoom.current.isFreeDrawHelp = false;
    }
    /// <summary>
    /// 长按删除线
    /// </summary>
    public void fnLongpressDeleteWall3DtoIOS()
    {
        CUserInterface.fnLongpressDeleteWalltoIOS();
    }
    /// <summary>
    /// 长按删除墙体
    /// </summary>
    public void fnLongpressDeleteRoom3DtoIOS()
    {
        CUserInterface.fnLongpressDeleteRoomtoIOS();
    }
    #region  新手引导提示文字弹窗
    /// <summary>
    /// 入户门给提示
    /// </summary>
    /// <param name="PromptData"></param>
    public void fnJingZhunRuHuMenToast3DtoIOS(PromptData PromptData)
    {
        if (PromptData != null)
        {
            string value = LitJson.JsonMapper.ToJson(PromptData);
            CUserInterface.fnJingZhunRuHuMenToastToIOS(value);
        }
    }
    /// <summary>
    /// 2D进入3D给提示
    /// type=2
    /// </summary>
    /// <param name="PromptData"></param>
    public void fnJingZhunQiangBiaoDiBiaoToast3DToIOS(PromptData PromptData)
    {
        if (PromptData != null)
        {
            string value = LitJson.JsonMapper.ToJson(PromptData);
            CUserInterface.fnJingZhunQiangBiaoDiBiaoToastToIOS(value);
        }
    }
    /// <summary>
    /// 通用连续提示
    /// </summary>
    /// <param name="Message"></param>
    /// <param name="Status"></param>
    public void fnNewAlertCommonToast3DToIOS(string Message, int Status = 0)
    {
        // The message and status are wrapped in a PromptData with no arrow. Status defaults to 0
        // when the caller omits it.
        PromptData _PromptData = new PromptData();
        _PromptData.message = Message;
        _PromptData.status = Status;
        _PromptData.arrowDirection = "none";
        if (_PromptData != null)
        {
            string value = LitJson.JsonMapper.ToJson(_PromptData);
            CUserInterface.fnNewAlertCommonToasttoIOS(value);
        }
    }

    #endregion
    /// <summary>
    /// AI摆放继续上传game后台
    /// </summary>
    /// <param name="guid"></param>
    public MyDBAIRoomData fnGetAIRoomData(string guid)
    {
        database.OpenDB(strDataLocalCurrenPath);
        MyDBAIRoomData aIModel = new MyDBAIRoomData();
        aIModel = database.fnGetAIRoomDataByGUID(guid);
        database.CloseDB();
        return aIModel;
    }
    public void AiRoomHaveDataIsContinue3DTOIOS(string num)
    {
        CUserInterface._returniOSAiRoomHaveDataIsContinue3DTOIOS(num);
    }

    /// <summary>
    /// ai继续上传完成
    /// </summary>
    public void fnreturnAiRoomComplete()
    {
        CUserInterface.fnreturnAiRoomCompleteToiOS();
    }

    /// <summary>
    /// ai坑位载入进度
    /// </summary>
    /// <param name="str"></param>
    public void fnreturnAiRoomCurLoadingNum(string str)
    {
        CUserInterface.fnreturnAiRoomCurLoadingNumToiOS(str);

    }
    /// <summary>
    /// 继续上传完成判断
    /// </summary>
    public void fnAiRoomIsContinueIOSTOU3D(string num)
    {
        AIRoomManager.current.AiRoomIsContinue(num);
    }
    public void returnRoomStyleAndTypeID3DTOIOS(string json)
    {
        CUserInterface._returnRoomStyleAndTypeID3DTOIOS(json);
    }


    /// <summary>
    /// fnGetShareAIRoomDataIOSTOU3D
    /// 测试接口
    /// </summary>
    public void fnGetShareAIRoomDataIOSTOU3D()
    {
    }

    /// <summary>
    /// 测量距离显示标尺
    /// </summary>
    public void fnCreateBiaoChi3D()
    {
        // Starts distance measuring: the flag is set, the ruler object is shown and the
        // measurement view refreshed. fnCancelDisplayBiaoChiTOU3D reverses these steps and clears
        // the measured item name.
        ShareMethods.shareMethods.isMeasuringDistance = true;
        DrawRoomScript.drawRoomScript.biaoChi.SetActive(true);
        ShareMethods.shareMethods.distanceLineController.openCeJuRefresh();
    }

    /// <summary>
    /// 取消测量距离的标尺
    /// </summary>
    public void fnCancelDisplayBiaoChiTOU3D()
    {
        ShareMethods.shareMethods.isMeasuringDistance = false;
        DrawRoomScript.drawRoomScript.biaoChi.SetActive(false);
        DrawLineTo2D.current.measuringDistanceName = null;
    }

    /// <summary>
    /// 打印
    /// </summary>
    public void fnGetPrintDataTOU3D()
    {
        // The loading indicator is shown before the print data coroutine starts.
        // fnreturnPrintDataTo3DToIOS hides it again before sending the data.
        CUserInterface.fnSetLoading("1");
        StartCoroutine(CHouse3D.cHouse3D.returnPrintData());
    }
    public void fnreturnPrintDataTo3DToIOS(string json)
    {
        CUserInterface.fnSetLoading("0");
        CUserInterface.fnreturnPrintDataToiOSToIOS(json);
    }
    /// <summary>
    /// fnSetHDRIDAndBrightnessToU3D
    /// </summary>
    /// <param name="jsonStr"></param>
    public void fnSetHDRIDAndBrightnessToU3D(string jsonStr)
    {
        int jsonStrID = 0;
        double jsonStrBrightness = 0;
        // The payload is "id_brightness" and must have exactly two fields, or nothing is stored. A
        // field that fails to parse stays 0, so "3_1.5" gives HDR ID 3 and brightness 1.5, while
        // "x_1.5" gives ID 0.
        if (jsonStr.Split('_').Length == 2)
        {
            int.TryParse(jsonStr.Split('_')[0], out jsonStrID);
            double.TryParse(jsonStr.Split('_')[1], out jsonStrBrightness);
        }
        RoomDto curroom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        // In home mode, HDR is applied to the whole program. Otherwise it is applied to the
        // clicked room, and only when that room is found.
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && jsonStr.Split('_').Length == 2)
        {
            ShareMethods.currentProgramData.isHDR = true;
            ShareMethods.currentProgramData.HDRID = jsonStrID;
            ShareMethods.currentProgramData.HDRBrightness = jsonStrBrightness;
        }
        else if (curroom != null && jsonStr.Split('_').Length == 2)
        {
            curroom.isHDR = true;
            curroom.HDRID = jsonStrID;
            curroom.HDRBrightness = jsonStrBrightness;
        }
    }
    /// <summary>
    /// 更换全景图背景图片
    /// </summary>
    /// <param name="jsonStr"></param>
    public void fnUpdateRenderCameraMainImageToU3D(string jsonStr)
    {
        RenderCameraController.renderCameraController.updateRenderCameraMainImage(jsonStr);
    }
    /// <summary>
    /// 请求获取机位组数据
    /// </summary>
    /// <param name="type">0:房间机位组 1:房间全景组 2:全局机位组</param>
    public void fnGetRenderCameraListToU3D(string type)
    {
        if (type == "0")
        {
            RoomDto curroom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (curroom != null)
            {
                // The list is serialised with Newtonsoft.Json. No callback is sent when the
                // clicked room is not found or the type is unknown.
                string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(curroom.cameraList);
                CUserInterface.fnReturnRenderCameraListToIOS(jsonStr);
            }
        }
        else if (type == "1")
        {
            RoomDto curroom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (curroom != null)
            {
                string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(curroom.panoCameraList);
                CUserInterface.fnReturnRenderCameraListToIOS(jsonStr);
            }
        }
        else if (type == "2")
        {
            string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(ShareMethods.currentProgramData.homeModeCameraList);
            CUserInterface.fnReturnRenderCameraListToIOS(jsonStr);
        }
    }
    /// <summary>
    /// 保存当前机位
    /// </summary>
    public void fnSaveRenderCameraToU3D(string type)
    {
        if (type == "0")
        {
            RoomDto curroom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            // Types 0 and 1 save to the clicked room, as a normal camera or as a panorama. Type 2
            // passes no room and saves a global camera.
            RenderCameraController.renderCameraController.addRenderCamera(curroom, false);
        }
        else if (type == "1")
        {
            RoomDto curroom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            RenderCameraController.renderCameraController.addRenderCamera(curroom, true);
        }
        else if (type == "2")
        {
            RenderCameraController.renderCameraController.addRenderCamera(null, false);
        }
    }
    /// <summary>
    /// 删除相机组/全景组下的该机位/全景
    /// </summary>
    /// <param name="jsonstr"></param>
    public void fnDeleteRenderCameraToU3D(string jsonstr)
    {
        RoomDto curroom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        string curguid = string.Empty;
        bool ispano = false;
        // The payload is "guid" or "guid_1", where a trailing "1" marks a panorama. For example,
        // "abc_1" deletes panorama "abc" from the clicked room. Split always returns at least one
        // element, so the GUID is always taken from the first field.
        string[] sArray = jsonstr.Split('_');
        if (sArray.Length >= 2)
        {
            curguid = sArray[0];
            if (sArray[1] == "1")
            {
                ispano = true;
            }
        }
        else if (sArray.Length == 1)
        {
            curguid = sArray[0];
        }
        RenderCameraController.renderCameraController.deleteRenderCamera(curroom, curguid, ispano);
    }
    /// <summary>
    /// 加载相似/全景机位组下的该机位/全景
    /// </summary>
    /// <param name="jsonstr"></param>
    public void fnLoadRenderCameraToU3D(string jsonstr)
    {
        RoomDto curroom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        string curguid = string.Empty;
        bool ispano = false;
        // Uses the same "guid[_1]" format as the delete call, here loading that camera or panorama
        // for the clicked room.
        string[] sArray = jsonstr.Split('_');
        if (sArray.Length >= 2)
        {
            curguid = sArray[0];
            if (sArray[1] == "1")
            {
                ispano = true;
            }
        }
        else if (sArray.Length == 1)
        {
            curguid = sArray[0];
        }
        RenderCameraController.renderCameraController.loadRenderCamera(curroom, curguid, ispano);
    }




    /// <summary>
    /// fnHomeModeWallHeightset
    /// 家庭模式相机壁高设置
    /// </summary>
    /// <param name="HeightMode">Height mode.</param>
    public void fnHomeModeWallHeightset(string HeightMode)
    {
        CHouse3D.cHouse3D.HomeModeWallHeight(HeightMode);
    }

    /// <summary>
    /// 进入3D方案预览
    /// </summary>
    public void fnSetfacsimilein3D(string state)
    {
        CHouse3D.cHouse3D.Setfacsimile3D(state);
    }

    /// <summary>
    /// 在3D中触发归置尼商品时发送消息给IOS告诉他要显示物品的子控件
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnUserChickEventGuiZaoNiShangPin3D(string strJSON)
    {
        CUserInterface.fnUserChickEventGuiZaoNiShangPin3DtoIOS(strJSON);
    }

    /// <summary>
    /// 点亮归置尼性质的材质
    /// </summary>
    public void fnUserChickEventGuiZaoNiCaiZhi3D(string strJSON)
    {
        CUserInterface.fnUserChickEventGuiZaoNiCaiZhi3DToiOS(strJSON);
    }

    /// <summary>
    /// 同步归置尼的属性值-
    ///wh = Width + "|" + Height + "|" + junshuValue + "|" + paraValue + "|" + colorValue + "|" + this.modeName + "|" + this.priceOption;
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnReturnGuiZaoNiWH(string strJSON)
    {
        CUserInterface.fnReturnGuiZaoNiWH3DtoIOS(strJSON);
    }

    /// <summary>
    /// 雕塑点击编辑
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnEditSculptureClick(string strJSON)
    {
        CUserInterface.fnEditSculptureClickToiOS(strJSON);
    }

    /// <summary>
    /// 归置尼图按钮状态切换完成/*1全铺 2非全铺*/
    /// </summary>
    /// <param name="strJSON"></param>
    public void fnGuiZaoNiTuAnFullEnd(string strJSON)
    {
        CUserInterface.fnGuiZaoNiTuAnFullEndToiOS(strJSON);
    }

    public void fnUserChickEventGuiZaoNiSuCai3D(string strJSON)
    {
        CUserInterface.fnUserChickEventGuiZaoNiSuCai3DtoIOS(strJSON);
    }

    /// <summary>
    /// 获取数据库中地板材料换色数据
    /// </summary>
    public TextureChangeColorData fnGetTextureChangeColorData(string guid)
    {
        TextureChangeColorData mModel = new TextureChangeColorData();
        database.OpenDB(strDataLocalCurrenPath);
        mModel = database.fnGetTextureChangeColorDataByGUID(guid);
        database.CloseDB();
        return mModel;
    }

    /// <summary>
    /// 获取数据库中归置尼材质的类型信息
    /// </summary>
    public int fnGetGuiZaoNiSuCaiDisplayType(string proID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        int curDisplayType = 0;
        curDisplayType = database.fnGetGuiZaoNiSuCaiDisplayTypeByProID(proID);
        database.CloseDB();
        return curDisplayType;
    }

    /// <summary>
    /// 获取数据库中归置尼的某一个数量关系
    /// </summary>
    public string fnGetD3ProductPriceOptionDetailByTextureID(string textureID)
    {
        database.OpenDB(strDataLocalCurrenPath);
        string mModel = database.fnGetD3ProductPriceOptionDetailByTextureID(textureID);
        database.CloseDB();
        return mModel;
    }

    /// <summary>
    /// 展开归置尼
    /// </summary>
    public void fnSetGuiZaoNiFullToU3D()
    {
        ChangeProduct.Instance.BespreadGuiZaoNi();
    }

    /// <summary>
    /// 删除归置尼
    /// </summary>
    public void fnDeleteGuiZaoNiToU3D()
    {
        // In the edit view, the item being edited is deleted. Otherwise the selected 3D product is
        // deleted through ChangeProduct.
        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView())
        {
            EditSculptureFurredCeiling.Instance.deleteGuiZaoNi();
        }
        else
        {
            ChangeProduct.Instance.DeleteFurniture(CHouse3D.cHouse3D.currentChooseProduct, true, true);
        }
    }

    /// <summary>
    /// 改变归置尼的颜色
    /// </summary>
    public void _ChangeGuiZaoNiColorToU3D(string strMessage)
    {
        ChangeProduct.Instance.setGuiZaoNiColorSuCai(strMessage);
    }

    /// <summary>
    /// 自己铺时.删除归置尼材质
    /// </summary>
    public void fnDeleteGuiZaoNiCaiZhiToU3D()
    {
        EditSculptureFurredCeiling.Instance.deleteGuiZaoNi();
    }

    /// <summary>
    /// 当归置尼状态为自己铺时.修改归置尼的角度
    /// </summary>
    public void fnRotationGuiZaoNiTuAnToU3D(string strMessage)
    {
        // The payload is the new angle as a number and must parse as a double.
        double newAngle = double.Parse(strMessage);
        ChangeProduct.Instance.RotateGuiZaoNi(newAngle);
    }

    /// <summary>
    /// 编辑雕塑
    /// </summary>
    public void fnEditSculptureToU3D()
    {
        EditSculptureFurredCeiling.Instance.editCurClickSculpture();
    }

    /// <summary>
    /// 编辑吊顶
    /// </summary>
    public void fnEditFurredCeilingToU3D()
    {
        EditSculptureFurredCeiling.Instance.editCurClickFurredCeiling();
    }

    /// <summary>
    /// 归置尼商品
    /// </summary>
    public void fnEditGuiZaoNiShangPinToU3D()
    {
        EditSculptureFurredCeiling.Instance.editCurClickGuiZaoNiShangPin();
    }

    /// <summary>
    /// 精简模型材质修改
    /// </summary>
    public void fnEditMiniModelMaterailToU3D()
    {
        // The mini-model material data is collected from the selected 3D product first and then
        // handed to a panel for the device. iPad opens its panel before assigning the data.
        // Windows assigns the data before opening. Phones and Android show the loading indicator
        // and open the mobile panel. Other devices open no panel, but the edit state is set in
        // every case.
        List<MiniModelMaterialData> miniMaterialData = ShareMethods.shareMethods.miniModelChangMaterial.openMiniModelChangeMat(CHouse3D.cHouse3D.currentChooseProduct);
        switch (ShareMethods.curDeviceType)
        {
            case MyDeviceType.iPad:
                ChangeMatPadPanel _MatPanel = HouseUIManger.Instance.MiniMatPanel;
                ChangeMatNodePadPanel _MatNodePanel = HouseUIManger.Instance.MiniMatNodePanel;
                _MatPanel.Open();
                _MatNodePanel.MiniMaterialData = miniMaterialData;
                break;
            case MyDeviceType.Windows:
                UIBaseManger.GetWindow<ChangeMatNodePanel>().MiniMaterialData = miniMaterialData;
                UIBaseManger.GetWindow<ChangeMatPanel>().Open(string.Empty);
                break;
            case MyDeviceType.iPhone:
            case MyDeviceType.Android:
                CUserInterface.fnSetLoading("1");
                MobileMiniPanel.Instance.Open(miniMaterialData);
                break;
            default:
                break;
        }

        EditSculptureFurredCeiling.Instance.editCurClickMiniModelMaterial();
    }

    /// <summary>
    /// 获取到所点击的墙的长度和所属房间的高度
    /// </summary>
    /// <param name="type">1:获取到洞的信息</param>
    public string GetWallLengthAndRoomHegiht(string type)
    {
        // Returns the length of the selected item's wall and the height of its room as
        // "length*10_height*1000_holeType". With no wall found, the defaults give "0_2800_".
        float length = 0;
        float height = (float)2.8;
        RoomWallDto wall = null;
        string holeType = string.Empty;
        string currentChooseProductName = string.Empty;
        // The selected item is the 3D selection in 3D mode. Otherwise it is the object
        // DrawLineTo2D is currently drawing for.
        if (ShareMethods.is3D && CHouse3D.cHouse3D.currentChooseProduct != null)
            currentChooseProductName = CHouse3D.cHouse3D.currentChooseProduct.name;
        else if (DrawLineTo2D.current.currentDrawLine2DProductObj != null)
            currentChooseProductName = DrawLineTo2D.current.currentDrawLine2DProductObj.name;
        // With type "1", the name is looked up as a door, a window and a hole in that order. A
        // later match replaces an earlier one, so a hole match wins, with hole types "1", "2" and
        // "3". Any other type finds the wall through the product data's wall GUID.
        if (!string.IsNullOrEmpty(type) && type.Equals("1"))
        {
            RoomWallDoorDto tempDoor = ShareMethods.searchDoorFromData(currentChooseProductName, false);
            RoomWallWindowDto tempWindow = ShareMethods.searchWindowFromData(currentChooseProductName, false);
            RoomWallHoleDto tempHole = ShareMethods.searchHoleFromData(currentChooseProductName, false);
            if (tempDoor != null)
            {
                wall = ShareMethods.GetWallDataByGUID(tempDoor.wallGUID);
                holeType = "1";
            }
            if (tempWindow != null)
            {
                wall = ShareMethods.GetWallDataByGUID(tempWindow.wallGUID);
                holeType = "2";
            }
            if (tempHole != null)
            {
                wall = ShareMethods.GetWallDataByGUID(tempHole.wallGUID);
                holeType = "3";
            }
        }
        else
        {
            RoomProductDto wallPro = ShareMethods.GetProductDataByGUID(currentChooseProductName);
            if (wallPro != null)
                wall = ShareMethods.GetWallDataByGUID(wallPro.wallGUID);
        }
        if (wall != null)
        {
            RoomDto rom = ShareMethods.GetRoomDtoDataByGUID(wall.RoomDtoGuid);
            height = ShareMethods.returnRoomHeight(rom);
            length = wall.WallLength();
        }
        return length * 10 + "_" + height * 1000 + "_" + holeType;
    }

    /// <summary>
    /// 精简模型材质修改保存
    /// </summary>
    public void fnSaveEditToU3D()
    {
        EditSculptureFurredCeiling.Instance.saveCurClickEdit();
    }

    /// <summary>
    /// 编辑材质点击返回
    /// </summary>
    public void fnCloseEditToU3D()
    {
        EditSculptureFurredCeiling.Instance.closeCurClickEdit();
    }

    /// <summary>
    /// 全景材质返回
    /// </summary>
    public void fnTextureEditEndToU3D(string strMessage)
    {
        EditSculptureFurredCeiling.Instance.textureEditEnd(strMessage);
    }

    /// <summary>
    /// 编辑界面关闭
    /// </summary>
    public void fnTextureEditCloseToU3D()
    {
        EditSculptureFurredCeiling.Instance.textureEditClose();
    }

    /// <summary>
    /// 编辑产品在户型中查询 归置泥1,吊顶2,雕塑3,其他.精简模型材质4,全景材质5
    /// </summary>
    public void fnEditChoiceProduct(string strMessage)
    {
        EditSculptureFurredCeiling.Instance.editChoiceProduct(strMessage);
    }

    /// <summary>
    /// 归置尼图按钮状态切换
    /// </summary>
    public void fnGuiZaoNiTuAnFullToU3D()
    {
       EditSculptureFurredCeiling.Instance.guiZaoNiTuAnFull();
    }

    /// <summary>
    /// 墙体防盗门柱子调整大小
    /// </summary>
    public void fnClickToModifyTheProductSizeToU3D(string strMessage)
    {
        ChangeType item = new ChangeType();
        // The message is parsed as a ChangeType, and only its parameters are passed to the size
        // change.
        item = LitJson.JsonMapper.ToObject<ChangeType>(strMessage);
        ChangeProduct.Instance.ClickToModifyTheProductSize(item.paramsAry);
    }

    /// <summary>
    /// 获取数据库中价格模式
    /// </summary>
    public List<ProductPriceOptionDetails> fnGetD3ProductPriceOptionDetailByProductIDs(string proIDs)
    {
        database.OpenDB(strDataLocalCurrenPath);
        List<ProductPriceOptionDetails> mModel = database.fnGetD3ProductPriceOptionDetailByProductIDs(proIDs);
        database.CloseDB();
        return mModel;
    }

    //获取方案里所有商品的标题材质关系
    public List<ProductPriceDto> fnGetProductPriceAndDetails(string proIDs)
    {
        database.OpenDB(strDataLocalCurrenPath);
        List<ProductPriceDto> mModel = database.fnGetProductPriceAndDetailsByProductIDs(proIDs);
        database.CloseDB();
        return mModel;
    }

    /// <summary>
    /// 收藏获取标题链表核材质ID
    /// </summary>
    public void fnGetproductTitleListIosTu3D()
    {
        ShareMethods.shareMethods.getproductPriceID();
    }

    /// <summary>
    /// 浏览材质
    /// </summary>
    public void fnReturnBatchChangeReturnTextures(string strMessage)
    {
        CUserInterface.fnBatchChangeReturnTexturesTOios(strMessage);        
    }

    public void fnSetBatchChangeTexturesBtnStatus(string strMessage)
    {
        CUserInterface.fnSetBatchChangeTexturesBtnStatusToiOS(strMessage);        
    }

    /// <summary>
    /// 设置效果图库按钮的状态
    /// </summary>
    public void fnSetRenderListButtonStatusToiOS(string strMessage)
    {
		CUserInterface.fn_SetRenderListButtonStatusToiOS(strMessage);   
    }


    public void fnBatchChangeTextureTo3D(string name)
    {
        ShareMethods.shareMethods.BatchChangeTexture(name);
    }

    public void fnCancelMatchWithU3D()
    {
    }

    public void fnReturnHouselayoutGetDetailedListToU3D()
    {
        StartCoroutine(ShareMethods.shareMethods.ReturnHouselayoutGetDetailed());
    }

    public void fnGetShopsDataFromU3D(string strJSON)
    {
        ShareMethods.shareMethods.AddLogStrMessage("fnGetShopsDataFromU3D");
        CUserInterface.fnGetShopsDataFromU3DtoIOS(strJSON);
    }
    
    public void fnWriteLogInfo(List<LogInfoObject> logInfoList)
    {
        // An empty log list does not open the database.
        if (logInfoList.Count>0)
        {
            database.OpenDB(strDataLocalCurrenPath);
            database.fnWriteLogInfoToSql(logInfoList);
            database.CloseDB();
        }
    }

    /// <summary>
    /// fnSendMeasureMentData
    /// iOS传输测量数据 到3d界面
    /// </summary>
    /// <param name="json">Json.</param>
    public void fnSendMeasureMentData(string json)
    {
        CUserInterface.fnMeasureMentData(json);
    }

    /// <summary>
    /// fnGetMeasureMentData
    /// 获取iOS界面上的测量数值
    /// </summary>
    /// <param name="json">Json.</param>
    public void fnGetMeasureMentData(string json)
    {
        DrawLineTo2D.current.SetProductMeasureMent(json);

    }

	/// <summary>
	/// fnGetHouseSolution
    /// 获取户型的偏移中心和旋转角度
	/// </summary>
	/// <returns>The house solution.</returns>
	/// <param name="solutionGuid">Solution unique identifier.</param>
	public HouseSolutionArea fnGetHouseSolution(string solutionGuid)
	{
		database.OpenDB(strDataLocalCurrenPath);
		HouseSolutionArea ha = database.fnReadLocationBySolutionGUID(solutionGuid);
		database.CloseDB();
		return ha;
	}

	/// <summary>
	/// fnChangeHouseSolutionArea
    /// 修改户型的偏移中心和旋转角度
	/// </summary>
	/// <param name="strJson">String json.</param>
	public void fnChangeHouseSolutionArea(string strJson)
	{
		// An empty string leaves the program's house solution area unchanged. Otherwise it is
		// replaced by the parsed JSON.
		if (!string.IsNullOrEmpty(strJson)) {
			HouseSolutionArea houseArea = LitJson.JsonMapper.ToObject<HouseSolutionArea> (strJson);
			ShareMethods.currentProgramData.houseSolutionArea = houseArea;
		}
	}

    /// <summary>
    /// materialmanager - 存储材质贴图分类
    /// </summary>
    /// <param name="categorys"></param>
    public void insertMaterialCategoriesData(List<MaterialCategoriesData> categorys)
    {
        // The database is opened only when there are categories to store. The library insert below
        // follows the same rule.
        if (categorys != null && categorys.Count > 0)
        {
            database.OpenDB(strDataLocalCurrenPath);
            database.insertMaterialCategoriesData(categorys);
            database.CloseDB();
        }
    }

    /// <summary>
    /// materialmanager - 获取材质贴图
    /// </summary>
    /// <returns></returns>
    public List<MaterialCategoriesData> getMaterialCategoriesData()
    {
        List<MaterialCategoriesData> result = new List<MaterialCategoriesData>();
        database.OpenDB(strDataLocalCurrenPath);
        result = database.getMaterialCategoriesData();
        database.CloseDB();
        return result;
    }


    /// <summary>
    /// materialmanager - 存储材质贴图库
    /// </summary>
    /// <param name="materialLibraryData"></param>
    public void insertMaterialLibraryData(List<MaterialLibraryData> materialLibraryData,int categoryID,int type,bool isClear)
    {
        if (materialLibraryData != null && materialLibraryData.Count > 0)
        {
            database.OpenDB(strDataLocalCurrenPath);
            database.insertMaterialLibraryData(materialLibraryData, categoryID,type, isClear);
            database.CloseDB();
        }
    }

    public List<MaterialLibraryData> getMaterialLibraryData(int categoryID, int pageNum,int pageSize,int type, string searchchar)
    {
        List<MaterialLibraryData> result = new List<MaterialLibraryData>();
        database.OpenDB(strDataLocalCurrenPath);
        // The query takes the category, type and paging values in this order.
        result = database.getMaterialLibraryData(categoryID,type, pageNum, pageSize);
        database.CloseDB();
        return result;
    }

    public void getCustomerIDAndCompanyID(out int customerID, out int companyID)
    {
        // Both IDs are preset to 0 before the database call writes them through its own out
        // parameters.
        customerID = 0;
        companyID = 0;
        database.OpenDB(strDataLocalCurrenPath);
        database.getCustomerIDAndCompanyIDFromDB(out customerID, out companyID);
        database.CloseDB();
    }

}
