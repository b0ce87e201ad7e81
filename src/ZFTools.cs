/*
 * Wraps PlayerPrefs for the logged-in customer's state, builds local data folders under
 * persistentDataPath, and offers small UI, texture, validation and favorite helpers. Every setter
 * goes through SetString or SetInt, which save PlayerPrefs at once; SetString deletes the key on a
 * null or empty value, so later reads fall back to their defaults. The customer ID from
 * GetCustomerID also keys the membership expiry and is sent with the favorite add, remove and
 * group requests. The favorite methods forward to the PCController, UnityToService and PCDatabase
 * singletons and report through a callback, showing an alert on some failures through
 * AlertGlobalTipPanel when it exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 本地状态（PlayerPrefs）、本地路径和界面小工具
/// </summary>
public static class ZFTools
{
    #region 存储的状态
    /// <summary>
    /// PlayerPrefs keys; renaming one leaves values saved under the old key unread. KeyMemberShip
    /// is a prefix that gets the customer ID appended, so each customer on the device keeps its own
    /// expiry.
    /// </summary>
    const string KeyCustomerID = "ZF_CustomerID";
    const string KeyDeviceID = "ZF_DeviceID";
    const string KeyLoginJson = "ZF_LoginD3UserData";
    const string KeyLoginGUID = "ZF_LoginGUID";
    const string KeyCustomerInfo = "ZF_CustomerInfoData";
    const string KeyCurClient = "ZF_CurSelectClientData";
    const string KeySingleItemClient = "ZF_SingleItemClient";
    const string KeyIdentity = "ZF_CustomerIdentity";
    const string KeyLocate = "ZF_LocateInfo";
    const string KeyQCTester = "ZF_IsProductModelQCTester";
    const string KeyMemberShip = "ZF_YZAppMemberShip_";

    /// <summary>
    /// 程序版本号
    /// </summary>
    public static string Verison
    {
        get { return Application.version; }
    }

    /// <summary>
    /// 0 表示没有登录
    /// </summary>
    public static int GetCustomerID()
    {
        // A missing key gives the default 0, so a fresh install or a cleared key reads the same as
        // a logout.
        return PlayerPrefs.GetInt(KeyCustomerID, 0);
    }

    public static void SetCusotmerID(int customerID)
    {
        PlayerPrefs.SetInt(KeyCustomerID, customerID);
        // Saves at once rather than when the app quits, as SetString and SetInt do.
        PlayerPrefs.Save();
    }

    public static string GetDeviceID()
    {
        return PlayerPrefs.GetString(KeyDeviceID, string.Empty);
    }

    /// <summary>
    /// 存储本机的设备标识
    /// </summary>
    public static void SetDeviceID()
    {
        // If the identifier is empty, SetString deletes the key instead, and GetDeviceID then
        // returns an empty string.
        SetString(KeyDeviceID, GetMyDeviceUniqueIdentifier());
    }

    public static string GetMyDeviceUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetLoginD3UserDataJsonStr()
    {
        return PlayerPrefs.GetString(KeyLoginJson, string.Empty);
    }

    public static void SetLoginD3UserDataJsonStr(string json)
    {
        SetString(KeyLoginJson, json);
    }

    public static void SetLoginGUID(string guid)
    {
        SetString(KeyLoginGUID, guid);
    }

    public static string GetCustomerInfoDataJsonStr()
    {
        return PlayerPrefs.GetString(KeyCustomerInfo, string.Empty);
    }

    public static void SetCustomerInfoDataJsonStr(string json)
    {
        SetString(KeyCustomerInfo, json);
    }

    /// <summary>
    /// 当前选择的客户，没有时为null
    /// </summary>
    public static ClientsResponseData GetCurSelectClientDataJsonStr()
    {
        string json = PlayerPrefs.GetString(KeyCurClient, string.Empty);
        // An absent or deleted key gives an empty string here and returns null before the
        // deserializer sees it; stored text that is not valid JSON for ClientsResponseData makes
        // JsonConvert throw.
        if (string.IsNullOrEmpty(json))
            return null;
        return JsonConvert.DeserializeObject<ClientsResponseData>(json);
    }

    public static void SetCurSelectClientDataJsonStr(ClientsResponseData data)
    {
        // A null client becomes a null value, which SetString turns into deleting the key, the
        // same as DeleteCurSelectClientData.
        SetString(KeyCurClient, data == null ? null : JsonConvert.SerializeObject(data));
    }

    public static void DeleteCurSelectClientData()
    {
        SetString(KeyCurClient, null);
    }

    public static string GetSingleItemClientJsonStr()
    {
        return PlayerPrefs.GetString(KeySingleItemClient, string.Empty);
    }

    public static void SetSingleItemClientJsonStr(string json)
    {
        SetString(KeySingleItemClient, json);
    }

    /// <summary>
    /// null 表示还没有选择身份
    /// </summary>
    public static void SetCutomerIdentity(int? identity)
    {
        // Stored as text so that a cleared key, meaning no choice, can be told apart from a stored
        // 0.
        SetString(KeyIdentity, identity.HasValue ? identity.Value.ToString() : null);
    }

    public static CustomerIdentity PersonIdentity
    {
        get
        {
            int value;
            // A missing or non-numeric value falls back to YeZhu, so a cleared identity reads the
            // same as YeZhu; a parsed number is cast straight to the enum, e.g. a stored "1" gives
            // (CustomerIdentity)1.
            return int.TryParse(PlayerPrefs.GetString(KeyIdentity, string.Empty), out value) ? (CustomerIdentity)value : CustomerIdentity.YeZhu;
        }
    }

    public static string GetLocateInfo
    {
        // Empty string when nothing was stored or the key was cleared.
        get { return PlayerPrefs.GetString(KeyLocate, string.Empty); }
    }

    public static void SetLocateInfo(string locate)
    {
        SetString(KeyLocate, locate);
    }

    /// <summary>
    /// 模型质检员
    /// </summary>
    public static bool IsProductModerTester
    {
        // Stored as 1 or 0; any other stored int reads as false.
        get { return PlayerPrefs.GetInt(KeyQCTester, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(KeyQCTester, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 付款完成后记录当前客户的会员到期时间
    /// </summary>
    public static void SetYZAppMemberShipState(string memberShipExpiredOn, bool isExpired)
    {
        // The key is the prefix plus the current customer ID, e.g. ZF_YZAppMemberShip_42 for
        // customer 42, so the customer ID must be set first; an expired state deletes the key.
        SetString(KeyMemberShip + GetCustomerID(), isExpired ? null : memberShipExpiredOn);
    }

    /// <summary>
    /// 当前客户存储的会员到期时间晚于现在
    /// </summary>
    public static bool IsVip
    {
        get
        {
            DateTime expiredOn;
            string value = PlayerPrefs.GetString(KeyMemberShip + GetCustomerID(), string.Empty);
            // With no customer (ID 0) the result is false whatever is stored. A value that
            // DateTime.TryParse cannot read under the current culture counts as not VIP, and the
            // expiry is compared with local time.
            return GetCustomerID() != 0 && DateTime.TryParse(value, out expiredOn) && expiredOn > DateTime.Now;
        }
    }

    /// <summary>
    /// Per-feature int flags: each getter defaults to 1 when its key was never written, and each
    /// setter stores whatever int it gets. The first-reset flag has only a setter in this class.
    /// </summary>
    public static int getMobileGuidStringStatus() { return PlayerPrefs.GetInt("ZF_MobileGuid", 1); }
    public static void setMobileGuidStringStatus(int status) { SetInt("ZF_MobileGuid", status); }
    public static int getMobileMatStringStatus() { return PlayerPrefs.GetInt("ZF_MobileMat", 1); }
    public static void setMobileMatStringStatus(int status) { SetInt("ZF_MobileMat", status); }
    public static int getMobileFasGuidStringStatus() { return PlayerPrefs.GetInt("ZF_MobileFasGuid", 1); }
    public static void setMobileFasGuidStringStatus(int status) { SetInt("ZF_MobileFasGuid", status); }
    public static int getMobileFasSetAnchorTipStringStatus() { return PlayerPrefs.GetInt("ZF_MobileFasSetAnchorTip", 1); }
    public static void setMobileFasSetAnchorTipStringStatus(int status) { SetInt("ZF_MobileFasSetAnchorTip", status); }
    public static int getMobileAnchorFirstSetStatus() { return PlayerPrefs.GetInt("ZF_MobileAnchorFirstSet", 1); }
    public static void setMobileAnchorFirstSetStatus(int status) { SetInt("ZF_MobileAnchorFirstSet", status); }
    public static int getMobileAnchorFirstDrawEndStatus() { return PlayerPrefs.GetInt("ZF_MobileAnchorFirstDrawEnd", 1); }
    public static void setMobileAnchorFirstDrawEndStatus(int status) { SetInt("ZF_MobileAnchorFirstDrawEnd", status); }
    public static void setMobileAnchorFirstResetStatus(int status) { SetInt("ZF_MobileAnchorFirstReset", status); }
    public static int getShowWallSelectAlertStringStatus() { return PlayerPrefs.GetInt("ZF_ShowWallSelectAlert", 1); }
    public static void setShowWallSelectAlertStringStatus(int status) { SetInt("ZF_ShowWallSelectAlert", status); }

    static void SetString(string key, string value)
    {
        // A null or empty value removes the key instead of storing an empty string, so the
        // matching getter returns its default afterwards.
        if (string.IsNullOrEmpty(value))
            PlayerPrefs.DeleteKey(key);
        else
            PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
    #endregion

    #region 路径
    /// <summary>
    /// PC 本地数据根目录
    /// </summary>
    public static string GeneralPath
    {
        get
        {
            string path = Application.persistentDataPath + "/App";
            // CreateDirectory does nothing for an existing folder, so each read of this property
            // makes sure the folder exists; it throws if the path cannot be created.
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// 自动保存的设计文件
    /// </summary>
    public static string GetTemporaryTxtPath()
    {
        return GeneralPath + "/temporary.txt";
    }

    /// <summary>
    /// 上传前临时保存图片的目录（以/结尾）
    /// </summary>
    public static string GetWindowsSaveFilePath()
    {
        // Ends with a slash so callers can append a file name directly.
        string path = GeneralPath + "/SaveFile/";
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// 保存左侧菜单数据
    /// </summary>
    public static void SaveLeftMenuTxt(string json)
    {
        string path = PCController.clientMenuPath;
        // File.WriteAllText creates no folders, so the parent folder of clientMenuPath is made
        // first; an existing file is overwritten.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json, Encoding.UTF8);
    }

    /// <summary>
    /// 保存供应商Logo
    /// </summary>
    public static void PathWay(int companyID, byte[] bytes)
    {
        // Each logo gets its own folder named after the company ID, e.g. company 12 gives
        // Logos/12/12.png under GeneralPath; CheckLogo matches on these folder names.
        string dir = GeneralPath + "/Logos/" + companyID;
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(dir + "/" + companyID + ".png", bytes);
    }

    /// <summary>
    /// 删除不在列表中的供应商Logo
    /// </summary>
    public static void CheckLogo(List<string> companyIDs)
    {
        string dir = GeneralPath + "/Logos";
        if (!Directory.Exists(dir))
            return;
        foreach (string sub in Directory.GetDirectories(dir))
        {
            // Compares each subfolder's name with the ID strings, so IDs must be the same decimal
            // text PathWay wrote; a folder missing from the list is deleted with its files, and an
            // empty list deletes every logo folder.
            if (!companyIDs.Contains(Path.GetFileName(sub)))
                Directory.Delete(sub, true);
        }
    }

    public static bool isExit(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// A missing file is ignored.
    /// </summary>
    public static void DeleteAssetsFile(string path)
    {
        if (File.Exists(path))
            File.Delete(path);
    }
    #endregion

    #region 界面
    /// <summary>
    /// Channels are given in 0-255 and divided into Unity's 0-1 range.
    /// </summary>
    public static Color BrandGreen = new Color(89f / 255f, 163f / 255f, 72f / 255f, 1);
    public static Color GrayColor = new Color(109f / 255f, 114f / 255f, 120f / 255f, 1);

    public static void AlertTips(string message, float timer = 2.5f)
    {
        // Does nothing when the tip panel is not in the scene.
        if (AlertGlobalTipPanel.Instance != null)
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(message, timer);
    }

    public static void HideAlert()
    {
        // Closes only when the panel and its tip object exist and the tip is active.
        if (AlertGlobalTipPanel.Instance != null && AlertGlobalTipPanel.Instance.Tip != null && AlertGlobalTipPanel.Instance.Tip.activeSelf)
            AlertGlobalTipPanel.Instance.Close();
    }

    public static void OpenLoadingPanel(string message)
    {
        // Does nothing when no loading panel exists; CloseLoadingPanel guards the same way.
        if (LoadingPanel.loadingPanel != null)
            LoadingPanel.loadingPanel.openLoading(message);
    }

    public static void CloseLoadingPanel()
    {
        if (LoadingPanel.loadingPanel != null)
            LoadingPanel.loadingPanel.closeLoading();
    }

    /// <summary>
    /// 0 = Scene_Personal, 1 = Scene_HouseLayout
    /// </summary>
    public static bool IsCurrentScene(int buildIndex)
    {
        // Compares Build Settings indices, so the mapping above holds only while the scene order
        // there stays.
        return SceneManager.GetActiveScene().buildIndex == buildIndex;
    }

    /// <summary>
    /// 鼠标下最上层的UI对象
    /// </summary>
    public static GameObject CurrentClickUIName()
    {
        if (EventSystem.current == null)
            return null;
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        // RaycastAll sorts its hits so the first is the topmost; no EventSystem or no hit gives
        // null.
        EventSystem.current.RaycastAll(eventData, results);
        return results.Count > 0 ? results[0].gameObject : null;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;
        Transform t = go.transform;
        // Checks go itself first, then each ancestor up to the root, returning the nearest match.
        while (t != null)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
                return comp;
            t = t.parent;
        }
        return null;
    }

    /// <summary>
    /// Resources 下 folder/name 的图片
    /// </summary>
    public static Sprite LoadSprite(string name, string folder)
    {
        // Resources.Load gives null when no Sprite is at folder/name.
        return Resources.Load<Sprite>(folder + "/" + name);
    }

    /// <summary>
    /// 本地图片文件转精灵，文件不存在为null
    /// </summary>
    public static Sprite DisplaySprite(string path)
    {
        Texture2D tex = ReadTexture(path);
        if (tex == null)
            return null;
        // The sprite covers the whole texture with its pivot at the centre.
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    public static Texture2D ReadTexture(string path)
    {
        if (!File.Exists(path))
            return null;
        // The 2x2 size is replaced by the image's own size when LoadImage succeeds; bytes that are
        // not a PNG or JPG make it return false and the method returns null.
        Texture2D tex = new Texture2D(2, 2);
        if (!tex.LoadImage(File.ReadAllBytes(path)))
            return null;
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// 双线性缩放
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int width, int height)
    {
        Texture2D result = new Texture2D(width, height, TextureFormat.RGB24, false);
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Samples each target pixel at its centre in UV space, e.g. width 4 gives x
                // coordinates 0.125, 0.375, 0.625 and 0.875. The source must be readable for
                // GetPixelBilinear, and the RGB24 result drops alpha.
                pixels[y * width + x] = source.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
            }
        }
        result.SetPixels(pixels);
        result.Apply();
        return result;
    }

    public static IEnumerator LoadWWW(string url, Action<WWW> callback)
    {
        // Must be started with StartCoroutine. The loading panel closes in both outcomes, but on
        // an error the callback never runs, so callers must not wait for it.
        WWW www = new WWW(url);
        yield return www;
        CloseLoadingPanel();
        if (string.IsNullOrEmpty(www.error))
            callback(www);
        else
            AlertTips("下载失败,请重试", 1.5f);
    }

    /// <summary>
    /// 把source的公共字段和属性复制到target
    /// </summary>
    public static void CopyProps<T>(T source, T target)
    {
        if (source == null || target == null)
            return;
        // Reflects over the static type T, not the runtime type, so members only a subclass
        // declares are not copied; readonly fields are skipped.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!f.IsInitOnly)
                f.SetValue(target, f.GetValue(source));
        }
        foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // Skips read-only, write-only and indexed properties. Values are assigned as they are,
            // so reference-type members end up shared by source and target.
            if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                p.SetValue(target, p.GetValue(source, null), null);
        }
    }

    /// <summary>
    /// 检查输入框的数字是否在范围内，不在时标红并提示
    /// </summary>
    public static bool JudgeInput(InputField input, double min = 0, double max = 100000000)
    {
        if (input == null)
            return false;
        double value;
        // Empty or non-numeric text fails like an out-of-range number, and both bounds are
        // inclusive: with the defaults "-1" fails and "0" passes. The text turns red on failure
        // and black again on success.
        bool ok = double.TryParse(input.text, out value) && value >= min && value <= max;
        if (input.textComponent != null)
            input.textComponent.color = ok ? Color.black : Color.red;
        if (!ok)
            AlertTips(string.Format("请输入{0}到{1}之间的数值", min, max), 1.5f);
        return ok;
    }

    /// <summary>
    /// 数量为空或不大于0时为true
    /// </summary>
    public static bool ChangeInputTxt(string text)
    {
        int count;
        // True means the text is unusable: "", "abc", "0" and "-3" give true, while "2" gives
        // false.
        return !int.TryParse(text, out count) || count <= 0;
    }

    public static bool ValidateionPhone(string phone)
    {
        // Eleven digits: a 1, then a digit from 3 to 9, then nine more digits.
        return !string.IsNullOrEmpty(phone) && Regex.IsMatch(phone, @"^1[3-9]\d{9}$");
    }

    public static bool IsCorrectEmialAddress(string email)
    {
        // The part after @ must contain at least one dot.
        return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
    }

    public static string GetNowTime()
    {
        // Local clock, 24-hour format.
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static bool IsConnectInternet()
    {
        // Only tells whether a network is reachable, not whether a server answers.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// 效果图类型名称
    /// </summary>
    public static string ReturnImageType(int imageType)
    {
        // Unknown types give an empty string.
        switch (imageType)
        {
            case 0: return "快照图";
            case 1: return "预览图";
            case 2: return "高清图";
            case 3: return "全景图";
            case 4: return "4K图";
            case 5: return "全屋漫游";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 当前房间的层高（毫米）
    /// </summary>
    public static float RoomHeight()
    {
        // Without loaded plan data it falls back to 2800; otherwise it multiplies the clicked
        // room's height by 1000, e.g. 2.75 gives 2750.
        if (ShareMethods.currentProgramData == null)
            return 2800f;
        return ShareMethods.returnRoomHeight(ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID)) * 1000f;
    }

    /// <summary>
    /// PC 上选中墙的尺寸标签时打开数字键盘
    /// </summary>
    public static void _UserSetWallSize(string wallSize)
    {
        // IsChangeWall is set before Open. The first callback hands the confirmed number to
        // ExternalWallSize; the second mirrors the typed text on the size label only when one
        // exists.
        InputNumberPanel.Instance.IsChangeWall = true;
        InputNumberPanel.Instance.Open(n => WallSizeController.Instance.ExternalWallSize(n), wallSize, n =>
        {
            if (WallSizeController.Instance.myLabel != null)
                WallSizeController.Instance.myLabel.text = n;
        }, WallSizeController.Instance.changePointWallMaxNum);
    }
    #endregion

    #region 收藏
    /// <summary>
    /// 收藏或取消收藏 type: 1 商品, 6 材质
    /// </summary>
    public static void SetFavrioutState(int objectID, bool state, Action<bool> callback, int type = 1)
    {
        int customerID = GetCustomerID();
        // Adding goes through PCController and checks IsOperationSuccess; removing goes through
        // UnityToService, whose reply is parsed with LitJson and counts only when
        // ActionResult.Result is "Success".
        if (state)
        {
            PCController.pcController.personAddFavorite(customerID, type, objectID, (ok, data) =>
            {
                bool success = ok && data != null && data.IsOperationSuccess;
                // A failed reply with no body gets no alert, only a false callback.
                if (!success && data != null)
                    AlertTips(data.ErrorMessage, 1.5f);
                callback(success);
            });
        }
        else
        {
            UnityToService.unityToService.personDelFavoriteSerivice(customerID, type, objectID, (json, user) =>
            {
                DelFavoriteResponeData data = JsonMapper.ToObject<DelFavoriteResponeData>(json);
                // A removal the server rejects shows no alert; only the network-error handler
                // below alerts.
                callback(data != null && data.ActionResult != null && data.ActionResult.Result == "Success");
            }, (json, user) =>
            {
                AlertTips("取消收藏失败,请检查网络", 1.5f);
                callback(false);
            });
        }
    }

    /// <summary>
    /// 查询商品收藏状态: 0 已收藏, 1 未收藏, 2 未知
    /// </summary>
    public static Coroutine GetProductFavrioutState(string productID, Action<int> callback)
    {
        return PCController.pcController.GetProductDetailController(new List<string> { productID }, (ok, data) =>
        {
            // Asks for the details of this single product; the first product's IsCustomerFavorite
            // maps to 0 when set and 1 when not, and any failed or empty reply gives 2.
            if (ok && data != null && data.IsOperationSuccess && data.Result != null && data.Result.Products != null && data.Result.Products.Count > 0)
                callback(data.Result.Products[0].IsCustomerFavorite ? 0 : 1);
            else
                callback(2);
        });
    }

    /// <summary>
    /// 收藏或取消收藏样板间方案
    /// </summary>
    public static void RoomSolutionState(bool state, string solutionGUID, Action<bool> callback)
    {
        HouseLayoutSolutionRoomFavrioutRequestData request = new HouseLayoutSolutionRoomFavrioutRequestData { CustomerID = GetCustomerID(), SolutionGUID = solutionGUID };
        // state picks adding or removing inside the PCController call; the customer ID was read
        // when the request was built.
        PCController.pcController.personHouseLayoutSolutionFavriout(request, state, (ok, data) =>
        {
            bool success = ok && data != null && data.IsOperationSuccess;
            if (!success && data != null)
                AlertTips(data.ErrorMessage, 1.5f);
            callback(success);
        });
    }

    /// <summary>
    /// 收藏组合（FavoritesGroup 的 JSON）
    /// </summary>
    public static void FavrioutGroups(string groupsJson, Action<bool, FavoriteGroupsResultData> callback)
    {
        // The group's products are the plan's RoomProductDto: their empty fields (a null id) stay at the request's defaults.
        RequestFavoriteGroupsData groups = JsonConvert.DeserializeObject<RequestFavoriteGroupsData>(groupsJson, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        // Replaces any CustomerID in the JSON with the stored one.
        groups.CustomerID = GetCustomerID();
        PCController.pcController.personFavoriteGroups(groups, (ok, data) =>
        {
            bool success = ok && data != null && data.ActionResult != null && data.ActionResult.Result == "Success";
            // Only a successful reply stores the returned GroupRelation with the original JSON in
            // the local PCDatabase.
            if (success)
                PCDatabase.pcDatabase.insertFavoriteGroup(data.GroupRelation, groupsJson);
            else
                AlertTips(data != null && data.ActionResult != null ? data.ActionResult.Message : "收藏失败", 1.5f);
            // The relation is passed back only on success; otherwise the callback gets null.
            callback(success, success ? data.GroupRelation : null);
        });
    }

    /// <summary>
    /// 取消收藏组合
    /// </summary>
    public static void CancleFavrioutGroup(string relationGUID, Action<bool> callback)
    {
        RemoveFavoriteGroupRequestData request = new RemoveFavoriteGroupRequestData { CustomerID = GetCustomerID(), GUID = relationGUID };
        PCController.pcController.personRemoveFavoriteGroup(request, (ok, data) =>
        {
            // Success needs ActionResult.Result to be "Success"; a failure alerts the server's
            // message, or a fixed text when the reply has none.
            bool success = ok && data != null && data.ActionResult != null && data.ActionResult.Result == "Success";
            if (!success)
                AlertTips(data != null && data.ActionResult != null ? data.ActionResult.Message : "取消收藏失败", 1.5f);
            callback(success);
        });
    }
    #endregion
}
