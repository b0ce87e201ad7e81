/*
 * One PCController survives scene loads, and every server call goes through Post. Post adds any
 * files to the request, runs UnityToService.Send as a coroutine on this object and turns the raw
 * reply into the caller's type through ToReply. The static fields carry state between the personal
 * scene and the designer scene: the account's range type, the design-entry flags, the save state
 * and curHouseLayoutJson. Saving goes from saveHouseLayoutSolution to saveHouseLayoutSolutionEnd,
 * which writes the server ID back into the open design and refreshes the panels of whichever scene
 * is current. Each way of opening a design resets the design flags before Scene_HouseLayout loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The PC program's server calls and its local design flow. Each call posts its request to
/// {ServerUrl}api/{CallName} (UnityToService.Send) and hands the callback a reply of the caller's
/// type on the main thread, never null: a failed transfer gives IsOperationSuccess false and the
/// ErrorMessage, a refusal that the server answers with an error status (a wrong verification
/// code) gives isSuccess false and the server's reply, and userInfoStr comes back as the caller
/// gave it.
/// </summary>
public class PCController : MonoBehaviour
{
    /// <summary>
    /// These named callback types remain for callers that pass them. Post takes an Action&lt;bool,
    /// T&gt;, so each method using one wraps it in a lambda.
    /// </summary>
    public delegate void personDeviceAutoLogin2Callback(bool isSuccess, MutilDeviceLoginReponseData data);
    public delegate void personGetCustomerInfoCallback(bool isSuccess, GetCustomerInfoReponseData data);
    public delegate void personUpdateCustomerInfoCallback(bool isSuccess, defaultData data);
    public delegate void personResetAndAgainBindLicenseCallback(bool isSuccess, ResetAndAgainBindLicenseReponseData data);

    /// <summary>
    /// The first Awake sets this field. Any later copy destroys itself, so static access reaches
    /// the instance that lives across scene loads.
    /// </summary>
    public static PCController pcController;

    // 0 = 办公 (office), 1 = 民用 (civil)
    public static int CurrentRangeType;
    // The account may switch between both range types.
    public static bool IsCanRange;
    /// <summary>
    /// BeginNewDesign sets this and LoadDesign clears it, which tells the designer scene whether it
    /// opened for a new plan or for curHouseLayoutJson.
    /// </summary>
    public static bool isDesignBtnClick;
    public static bool isNewBuildBtnClick;
    // Set when the user leaves the designer; a save that ends then goes back to the personal scene.
    public static bool backExitDesign;
    // 0 = saved from the top panel, 1 = from the 3D panel
    public static int saveStatus;
    public static bool isOpenSingleItem;
    public static bool IsSwitchCode;
    public static bool ActivityState;
    public static string effectName;
    // PlayU3DData JSON that DrawRoomScript loads when scene 1 opens without the design button.
    public static string curHouseLayoutJson;
    public static Color textGreenColor = new Color(0.18f, 0.72f, 0.56f, 1f);

    public bool IsRenderSave;

    /// <summary>
    /// GetClientMenuData writes this file. The property is static, so it can be read without the
    /// instance.
    /// </summary>
    public static string clientMenuPath
    {
        get { return Application.persistentDataPath + "/App/ClientMenu/ClientMenuData.txt"; }
    }

    // The autosaved design (AutoSave and ZFTools.GetTemporaryTxtPath write here).
    public string pcTemporaryPath
    {
        get { return Application.persistentDataPath + "/App/temporary.txt"; }
    }

    /// <summary>
    /// The ID is read from ZFTools on every use. Calls made after a login, or after a logoff that
    /// sets it to 0, therefore send the current value.
    /// </summary>
    private static int CustomerID
    {
        get { return ZFTools.GetCustomerID(); }
    }

    void Awake()
    {
        // A second PCController, for example from loading a scene that holds one again, is
        // destroyed. The static pcController and its running coroutines stay with the first
        // instance.
        if (pcController != null && pcController != this)
        {
            Destroy(gameObject);
            return;
        }
        pcController = this;
        DontDestroyOnLoad(gameObject);
    }

    #region 请求
    /// <summary>
    /// The method returns the coroutine so a caller can yield on it. Callers that don't need to
    /// wait ignore it.
    /// </summary>
    private Coroutine Post<T>(string callName, object request, Action<bool, T> callback, string userInfoStr = "", List<string> files = null, List<string> fileNames = null) where T : class
    {
        // Only when files are given is the request turned into a JObject, with the value of
        // UnityToService.ReadFiles added under "Files". The upload therefore travels in the same
        // JSON body. A request without files is passed on as given, whether it is a DTO or an
        // anonymous object.
        if (files != null)
        {
            JObject body = JObject.FromObject(request);
            body["Files"] = UnityToService.ReadFiles(files, fileNames);
            request = body;
        }
        // The coroutine runs on this object, which is never destroyed on scene load. A reply that
        // arrives after the scene changes still reaches the callback.
        return StartCoroutine(UnityToService.Send(callName, request, (ok, json) =>
        {
            // ok is passed by reference, so a reply that cannot be read turns a successful
            // transfer into a failure before the callback sees it.
            T data = ToReply<T>(ref ok, json, userInfoStr);
            if (callback != null)
                callback(ok, data);
        }));
    }

    /// <summary>
    /// Parses a reply into the caller's type with userInfoStr set; an unreadable reply becomes a
    /// failed one.
    /// </summary>
    private static T ToReply<T>(ref bool ok, string json, string userInfoStr) where T : class
    {
        string error = null;
        try
        {
            JObject reply = JObject.Parse(json);
            // userInfoStr is written into the parsed JSON before conversion. Any reply type with a
            // userInfoStr member receives it, whatever the server sent under that key.
            reply["userInfoStr"] = userInfoStr;
            T data = reply.ToObject<T>();
            // A null conversion result falls through to the failure reply just as a parse error
            // does. In that case error stays null, so the message ends with an empty reason.
            if (data != null)
                return data;
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        // The failure is built as JSON and converted to T, so any reply type gets
        // IsOperationSuccess false, its ErrorMessage and userInfoStr without knowing T.
        // ActionResult fills types that report through that object instead. For example, a body of
        // "<html>" fails JObject.Parse, ok becomes false and ErrorMessage is the prefix followed
        // by the parser's message.
        ok = false;
        JObject fail = new JObject
        {
            ["IsOperationSuccess"] = false,
            ["ErrorMessage"] = "服务器返回数据错误：" + error,
            ["userInfoStr"] = userInfoStr,
            ["ActionResult"] = new JObject { ["Result"] = "Fail", ["Message"] = error }
        };
        return fail.ToObject<T>();
    }

    /// <summary>
    /// This reads back the login JSON stored at sign-in. A missing value is replaced by an empty
    /// string, and malformed text is caught and gives null, so callers must handle null.
    /// </summary>
    private static MutilDeviceLoginReponseResultData StoredLogin()
    {
        try
        {
            return JsonConvert.DeserializeObject<MutilDeviceLoginReponseResultData>(ZFTools.GetLoginD3UserDataJsonStr() ?? string.Empty);
        }
        catch (Newtonsoft.Json.JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// This builds the login block shared by device auto-login and licence rebinding.
    /// SwitchLicenseMode comes from the static IsSwitchCode, so that flag has to be set before
    /// either call is made.
    /// </summary>
    private static LoginParameterData LoginParameter(string licenseCode)
    {
        return new LoginParameterData
        {
            LoginType = 1,
            AppID = (int)AppIDType.CALVOVIK,
            DeviceType = UnityToService.DeviceType,
            DeviceID = ZFTools.GetDeviceID(),
            OSType = UnityToService.OSType,
            LicenseCode = licenseCode,
            Version = UnityToService.AppVersion,
            InternalVersion = UnityToService.InternalVersion,
            SwitchLicenseMode = IsSwitchCode
        };
    }
    #endregion

    #region 账号 登录 授权
    public void checkVersion(Action<bool, CheckVersionReposneData> callback)
    {
        CheckVersionRequestData data = new CheckVersionRequestData
        {
            AppId = AppIDType.CALVOVIK.ToString(),
            AppInternalVersion = UnityToService.InternalVersion,
            ClientType = UnityToService.ClientOSType,
            CustomerID = CustomerID == 0 ? (int?)null : CustomerID
        };
        Post("CheckVersion", data, callback);
    }

    /// <summary>
    /// Logs this device in again with the stored licence; the server decides.
    /// </summary>
    public void personNewDeviceAutoLogin(personDeviceAutoLogin2Callback callback)
    {
        MutilDeviceLoginReponseResultData login = StoredLogin();
        // With no stored login, or one that cannot be read, the licence is sent as null.
        Post<MutilDeviceLoginReponseData>("DeviceAutoLogin", LoginParameter(login == null ? null : login.LicenseCode), (ok, data) => callback(ok, data));
    }

    public void personMultiDeviceAutoLogin(int loginType, string phoneNumber, string verifyCode, AppIDType appID, string licenseCode, personDeviceAutoLogin2Callback callback)
    {
        JObject data = JObject.FromObject(new BindLicenseRequestData
        {
            PhoneNumber = phoneNumber,
            VerifyCode = verifyCode,
            LicenseCode = licenseCode,
            DeviceID = ZFTools.GetDeviceID(),
            DeviceType = UnityToService.DeviceType,
            AppID = (int)appID
        });
        // LoginType is added to the already serialised request as a separate key, alongside the
        // BindLicenseRequestData members.
        data["LoginType"] = loginType;
        Post<MutilDeviceLoginReponseData>("MultiDeviceLogin", data, (ok, reply) => callback(ok, reply));
    }

    public void personDeviceSendVerifyCode(string phoneNumber, SendCodeType codeType, AppIDType appID, Action<bool, DeviceSendPhoneVerifyCodeReposneData> callback)
    {
        JObject data = JObject.FromObject(new SendPhoneRequestData { PhoneNumber = phoneNumber, AppID = (int)appID });
        data["CodeType"] = (int)codeType;
        Post("SendPhoneVerifyCode", data, callback);
    }

    public void personDeviceRegister(AppIDType appID, string phoneNumber, string verifyCode, string invitationCode, Action<bool, defaultAddData> callback)
    {
        // The anonymous type's property names become the request's JSON keys, so renaming one
        // changes what the server receives.
        var data = new
        {
            AppID = (int)appID,
            PhoneNumber = phoneNumber,
            VerifyCode = verifyCode,
            InvitationCode = invitationCode,
            DeviceID = ZFTools.GetDeviceID(),
            DeviceType = UnityToService.DeviceType
        };
        Post("DeviceRegister", data, callback);
    }

    /// <summary>
    /// A successful logoff also clears the stored login, so the next start asks to sign in.
    /// </summary>
    public void PersonNewDeviceLogoff(AppIDType appID, Action<bool, defaultAddData> callback)
    {
        var data = new { CustomerID = CustomerID, DeviceID = ZFTools.GetDeviceID(), AppID = (int)appID };
        Post<defaultAddData>("DeviceLogoff", data, (ok, reply) =>
        {
            // The stored login is cleared only when both the transfer and the server report
            // success. After a failed logoff the stored ID, login JSON and GUID remain.
            if (ok && reply.IsOperationSuccess)
            {
                // After this, CustomerID reads 0, which checkVersion sends as null.
                ZFTools.SetCusotmerID(0);
                ZFTools.SetLoginD3UserDataJsonStr(string.Empty);
                ZFTools.SetLoginGUID(string.Empty);
            }
            if (callback != null)
                callback(ok, reply);
        });
    }

    public void personResetAndAgainBindLicense(string oldLicense, string newLicense, int customerID, personResetAndAgainBindLicenseCallback callback)
    {
        ResetAndAgainBindLicenseRequestData data = new ResetAndAgainBindLicenseRequestData
        {
            OldLicense = oldLicense,
            CustomerID = customerID,
            LoginParameter = LoginParameter(newLicense)
        };
        Post<ResetAndAgainBindLicenseReponseData>("ResetAndAgainBindLicense", data, (ok, reply) => callback(ok, reply));
    }

    /// <summary>
    /// Sets UnityToService.callAPISendLog from the answer; the callback runs whatever the outcome,
    /// since the login goes on from there.
    /// </summary>
    public void callAPIGetIsLogEnabled(Action callback)
    {
        IsLogEnabledRequest data = new IsLogEnabledRequest { CustomerID = CustomerID, ClientType = UnityToService.ClientOSType };
        Post<IsLogEnabledResultData>("IsLogEnabled", data, (ok, reply) =>
        {
            // Logging is on only if the transfer, the server's flag and the answer all say yes.
            // Any failure turns it off, including one that follows an earlier true.
            UnityToService.callAPISendLog = ok && reply.IsOperationSuccess && reply.Result;
            if (callback != null)
                callback();
        });
    }

    public void personGetCustomerInfo(int customerID, personGetCustomerInfoCallback callback)
    {
        GetCustomerInfoRequestData data = new GetCustomerInfoRequestData { CustomerID = customerID, DeviceType = UnityToService.DeviceType };
        Post<GetCustomerInfoReponseData>("GetCustomerInfo", data, (ok, reply) => callback(ok, reply));
    }

    /// <summary>
    /// The image keys name the uploaded files without their extension.
    /// </summary>
    public void personUpdateCustomerInfo(UpdateCustomerInfoRequestData data, List<string> imagePaths, personUpdateCustomerInfoCallback callback)
    {
        // An empty list replaces null so the request always takes Post's file path and carries a
        // Files entry even with no images.
        Post<defaultData>("UpdateCustomerInfo", data, (ok, reply) => callback(ok, reply), string.Empty, imagePaths ?? new List<string>());
    }

    public void personIdentityType(int identityType, Action<bool, defaultAddData> callback)
    {
        Post("UpdateIdentityType", new UpdateCustomeIdentityTypeRequetData { CustomerID = CustomerID, IdentityType = identityType }, callback);
    }

    public void personIdentityName(string name, Action<bool, defaultAddData> callback)
    {
        Post("UpdateIdentityName", new UpdateIdentityName { CustomerID = CustomerID, CustomerBasicInfoName = name }, callback);
    }

    public void personIdentityAddress(string address, Action<bool, defaultAddData> callback)
    {
        Post("UpdateIdentityAddress", new UpdateIdentityAddress { CustomerID = CustomerID, CustomerAddressDetail = address }, callback);
    }

    public void personUpdateRangeType(int toRangeType, Action<bool, defaultData> callback)
    {
        Post("UpdateRangeType", new RangeTypeRequestData { CustomerID = CustomerID, ToRangeType = toRangeType }, callback);
    }

    public void personGetRegisterCylelixGiftPack(int customerID, Action<bool, GetRegisterCylelixGiftPackResultData> callback)
    {
        Post("GetRegisterGiftPack", new { CustomerID = customerID }, callback);
    }

    public void personSetIsReadRegisterCylelixGiftPack(int customerID, Action<bool, SetIsReadRegisterCylelixGiftPackResultData> callback)
    {
        Post("SetRegisterGiftPackRead", new { CustomerID = customerID }, callback);
    }

    public void personGetFeeConfs(int customerID, Action<bool, GetUpgradeFeeConfsReponseResultData> callback)
    {
        GetUpgradeFeeConfsRequestData data = new GetUpgradeFeeConfsRequestData
        {
            CustomerID = customerID,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType,
            ReturnNotOnlyOneYear = true,
            OSType = UnityToService.OSType
        };
        Post("GetUpgradeFeeConfs", data, callback);
    }

    /// <summary>
    /// The reply carries the payment QR image and the two status URLs that PayOrderPanel polls.
    /// </summary>
    public void personMemberShipQCUrl(int customerID, string licenseCode, int periodType, Action<bool, MemberShipGetQCUrlReponseResultData> callback)
    {
        MemberShipGetQCUrlRequestData data = new MemberShipGetQCUrlRequestData
        {
            CustomerID = customerID,
            LicenseCode = licenseCode,
            PeriodType = periodType,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType
        };
        Post("MemberShipGetQCUrl", data, callback);
    }

    public void personGetReminder(GetReminderRequestData data, int pageIndex, Action<bool, GetReminderReponseResultData> callback)
    {
        data.PageIndex = pageIndex;
        data.DeviceType = UnityToService.DeviceType;
        Post("GetReminders", data, callback);
    }

    public void personCompanyLogos(Action<bool, CompanyMiniLogosReponseResultData> callback)
    {
        Post("GetCompanyMiniLogos", new GetCompanyMiniLogosRequestData { CustomerID = CustomerID, ClientOSType = UnityToService.ClientOSType }, callback);
    }

    public static void SetCurrentRangeType(MutilDeviceLoginReponseResultData result)
    {
        CurrentRangeType = result.CustomerCurrentRangeType;
        // IsCanRange needs at least two supported types. For example, null or [0] gives false, and
        // [0, 1] gives true.
        IsCanRange = result.CustomerSupportRangeTypes != null && result.CustomerSupportRangeTypes.Length > 1;
    }

    public static string getCurrentRangeTypeString()
    {
        // Any value other than 0 reads as civil.
        return CurrentRangeType == 0 ? "办公" : "民用";
    }
    #endregion

    #region 菜单 分类 产品
    /// <summary>
    /// Fetches the left menu and writes it to clientMenuPath, from which LeftMenuManger builds the
    /// menu when the designer opens.
    /// </summary>
    public void GetClientMenuData()
    {
        personGetClientMenuMataData(CustomerID, (ok, data) =>
        {
            // Only a successful reply overwrites the file, so a failed fetch leaves the last saved
            // menu in place.
            if (!ok || !data.IsOperationSuccess)
                return;
            string path = clientMenuPath;
            // The App/ClientMenu folders are created on first use; the call does nothing when they
            // already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonMapper.ToJson(data), Encoding.UTF8);
        });
    }

    public void personGetClientMenuMataData(int customerID, Action<bool, GetClientMeunMateResponseData> callback)
    {
        // The menu is fetched for CurrentRangeType. After SetCurrentRangeType changes that value,
        // GetClientMenuData has to run again for the file to match.
        Post("GetClientMenuMetaData", new { CustomerID = customerID, RangeType = CurrentRangeType, ClientOSType = UnityToService.ClientOSType }, callback);
    }

    public void personGetCategory(Action<bool, CategoryConfigResponseData> callback)
    {
        Post("GetCategoryConfig", new { CustomerID = CustomerID, RangeType = CurrentRangeType }, callback);
    }

    public void personProductCategoryABCs(int customerID, int purposeType, string isMaterial, Action<bool, ProductCategoryABCsReposneData> callback)
    {
        ProductCategoryABCsRequestData data = new ProductCategoryABCsRequestData
        {
            CustomerID = customerID,
            PurposeType = purposeType,
            IsMaterial = isMaterial,
            ClientOSType = UnityToService.ClientOSType
        };
        Post("GetProductCategoryABCs", data, callback);
    }

    /// <summary>
    /// The reply's userInfoStr is "PageIndex_ClientMenuID", by which the menu drops late pages.
    /// </summary>
    public void personGetProducts(GetProductsRequestData data, Action<bool, GetProductDetailsResponseData> callback)
    {
        data.ClientOSType = UnityToService.ClientOSType;
        data.DeviceType = UnityToService.DeviceType;
        // A null ClientMenuID is written as 0. For example, page 2 of menu 15 is tagged "2_15",
        // and page 1 with no menu is tagged "1_0".
        Post("GetProducts", data, callback, data.PageIndex + "_" + (data.ClientMenuID ?? 0));
    }

    public void personGetCustomerMiniProducts(GetCustomerMiniProductsRequestData data, Action<bool, GetProductDetailsResponseData> callback)
    {
        // The tag always names menu 0, the same form as a GetProducts page with no menu.
        Post("GetCustomerMiniProducts", data, callback, data.PageIndex + "_0");
    }

    public void personGetProductSummaries(GetProductsRequestData data, Action<bool, ProductSummariesReponseData> callback, string userInfoStr)
    {
        data.ClientOSType = UnityToService.ClientOSType;
        Post("GetProductSummaries", data, callback, userInfoStr);
    }

    public void getFilterData(int clientMenuID, Action<bool, GetFilterDataResponseData> callback)
    {
        Post("GetFilterData", new { CustomerID = CustomerID, ClientMenuID = clientMenuID }, callback);
    }

    public void personCategoryMeta(int customerID, int? clientMenuID, Action<bool, CategoryMetaReponseData> callback)
    {
        CategoryMetaRequestData data = new CategoryMetaRequestData
        {
            CustomerID = customerID,
            PurposeType = 0,
            ClientOSType = UnityToService.ClientOSType,
            ClientMenuID = clientMenuID
        };
        Post("GetCategoryMeta", data, callback);
    }

    public void GetRecommedProducts(int customerID, int productID, int pageIndex, Action<bool, GetRecommedProductResulstData> callback)
    {
        GetRecommedProductRequestData data = new GetRecommedProductRequestData
        {
            CustomerID = customerID,
            ProductID = productID,
            PurposeType = 0,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType,
            PageIndex = pageIndex,
            PageSize = 6
        };
        Post("GetRecommedProducts", data, callback);
    }

    /// <summary>
    /// Returns the coroutine so a caller can yield on it, like GetProductDetailController.
    /// </summary>
    public Coroutine GetProductParentController(long productID, Action<bool, GetProductParentResponseData> callback)
    {
        return Post("GetProductParent", new GetProductParentRequestData { CustomerID = CustomerID, ProductID = productID }, callback);
    }

    public Coroutine GetProductDetailController(List<string> productIDs, Action<bool, GetProductDetailsResponseData> callback)
    {
        return Post("GetProductDetails", new GetProductDetailsRequestData { CustomerID = CustomerID, ProductIDs = productIDs }, callback);
    }

    public void GetProductSalePriceDetails(List<int> priceIDs, Action<bool, GetProductSalePriceDetailsResponseData> callback)
    {
        GetProductSalePriceDetailsRequestData data = new GetProductSalePriceDetailsRequestData
        {
            CustomerID = CustomerID,
            ProductPriceIDs = priceIDs,
            ClientOSType = UnityToService.ClientOSType
        };
        Post("GetProductSalePriceDetails", data, callback);
    }

    public void personProductModelQCTestSuccess(int recordID, Action<bool, ProductModelQCTestSuccessResponseData> callback)
    {
        Post("ProductModelQCTestSuccess", new { CustomerID = CustomerID, RecordID = recordID }, callback);
    }

    public void personProductModelQCTestFailed(int recordID, string reason, Action<bool, ProductModelQCTestFailedResponseData> callback)
    {
        Post("ProductModelQCTestFailed", new { CustomerID = CustomerID, RecordID = recordID, Reason = reason }, callback);
    }

    public void personExecutionLogEnd(int executionLogID, Action<bool, ExecutionLogEndResponseResultData> callback)
    {
        Post("ExecutionLogEnd", new ExecutionLogEndRequestData { executionLogID = executionLogID }, callback);
    }
    #endregion

    #region 材质 收藏
    public void personGetMaterialCategories(long? productID, Action<bool, MaterialCategoryReponseResultData> callback, bool displayAll = false)
    {
        RequestMaterailCategoryData data = new RequestMaterailCategoryData
        {
            ProductID = productID,
            CustomerID = CustomerID,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType,
            DisplayAll = displayAll
        };
        Post("GetMaterialCategories", data, callback);
    }

    /// <summary>
    /// searchChar matches a material's name or its ID.
    /// </summary>
    public void personGetMaterials(int categoryID, int pageIndex, int pageSize, int type, string searchChar, Action<bool, MaterialsReponseResultData> callback)
    {
        RequestMaterailsData data = new RequestMaterailsData
        {
            CustomerID = CustomerID,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType,
            CategoryID = categoryID,
            PageIndex = pageIndex,
            PageSize = pageSize,
            Type = type,
            SearchChar = searchChar
        };
        Post("GetMaterials", data, callback);
    }

    /// <summary>
    /// type 1 = product, 7 = used material.
    /// </summary>
    public void personAddFavorite(int customerID, int type, int objectID, Action<bool, defaultData> callback)
    {
        Post("AddFavorite", new CustomerAddFavoriteRequestData { CustomerID = customerID, Type = type, ObjectID = objectID }, callback);
    }

    public void personHouseLayoutSolutionFavriout(HouseLayoutSolutionRoomFavrioutRequestData data, bool isFavriout, Action<bool, defaultData> callback)
    {
        // One request type serves both directions; isFavriout only picks the add or the remove
        // call.
        Post(isFavriout ? "AddSolutionFavorite" : "RemoveSolutionFavorite", data, callback);
    }

    public void personFavoriteGroups(RequestFavoriteGroupsData data, Action<bool, FavoriteGroupsReponseResultData> callback)
    {
        Post("AddFavoriteGroups", data, callback);
    }

    public void personRemoveFavoriteGroup(RemoveFavoriteGroupRequestData data, Action<bool, RemoveFavoriteReponseResulteData> callback)
    {
        Post("RemoveFavoriteGroup", data, callback);
    }

    public void personFavriouAllGroups(int pageIndex, Action<bool, GetFavoriteGroupsReponseResultData> callback)
    {
        // Favourite groups come ten to a page.
        Post("GetFavoriteGroups", new GetFavoriteGroupsRequestData { CustomerID = CustomerID, PageIndex = pageIndex, PageSize = 10 }, callback);
    }
    #endregion

    #region 客户 方案
    public void personalGetCustomerClients(int customerID, string name, Action<bool, GetCustomerClientsData> callback, int pageSize, int pageIndex)
    {
        Post("GetCustomerClients", new { CustomerID = customerID, Name = name, PageSize = pageSize, PageIndex = pageIndex }, callback);
    }

    /// <summary>
    /// A client with a known GUID is updated; Result is the client's ID.
    /// </summary>
    public void personCreateCustomer(int customerID, ClientData client, Action<bool, CreateCustomResponseData> callback)
    {
        Post("CreateCustomerClient", new CreateCustomRequestData { CustomerID = customerID, ClientData = client, ClientOSType = UnityToService.ClientOSType }, callback);
    }

    public void personGetHouseLayoutSolutions(GetHouseLayoutSolutionsRequestData data, Action<bool, GetHouseLayoutSolutionResponseResultData> callback)
    {
        // A LoginCustomerID of 0 is taken to mean the logged-in account.
        if (data.LoginCustomerID == 0)
            data.LoginCustomerID = CustomerID;
        Post("GetHouseLayoutSolutions", data, callback);
    }

    public void personGetHouseLayoutSolutionDetails(int customerID, string solutionGUID, Action<bool, GetHouseLayoutSolutionDetailReponseResultData> callback)
    {
        GetHouseLayoutSolutionDetailRequestData data = new GetHouseLayoutSolutionDetailRequestData
        {
            CustomerID = customerID,
            SolutionGUID = solutionGUID,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType
        };
        Post("GetHouseLayoutSolutionDetail", data, callback);
    }

    /// <summary>
    /// Uploads the design JSON with the extra files and the pictures that are still local files.
    /// On success the designer is told the save is done, and a save made while leaving returns to
    /// the personal scene.
    /// </summary>
    public void saveHouseLayoutSolution(HouseLayoutSolutionDto dto, ClientsResponseData client, List<string> files)
    {
        // The caller's list is copied so the screenshot URLs added below do not change it. A null
        // list starts an empty one.
        List<string> uploads = files == null ? new List<string>() : new List<string>(files);
        if (dto.solutionTextures != null)
        {
            // Each non-null screenshot adds two entries, its big image and then its small one. For
            // example, one extra file and two screenshots give five paths in that order.
            foreach (D3ProductScreenshotRelationshipDto texture in dto.solutionTextures)
            {
                if (texture == null)
                    continue;
                uploads.Add(texture.downLoadUrl);
                uploads.Add(texture.SmallImageUrl);
            }
        }
        // The whole design goes as one Newtonsoft JSON string in SolutionJson, tagged with the
        // account's current range type.
        var data = new
        {
            CustomerID = CustomerID,
            Client = client,
            SolutionRangeType = CurrentRangeType,
            SolutionJson = JsonConvert.SerializeObject(dto)
        };
        // Post<JObject> keeps the reply as raw JSON, and saveHouseLayoutSolutionEnd reads its
        // members by name.
        Post<JObject>("SaveHouseLayoutSolution", data, (ok, reply) => saveHouseLayoutSolutionEnd(ok, reply, dto), string.Empty, uploads);
    }

    private void saveHouseLayoutSolutionEnd(bool ok, JObject reply, HouseLayoutSolutionDto dto)
    {
        // The loading panel is closed before anything else, for a failed save and a successful one
        // alike.
        if (LoadingPanel.loadingPanel != null)
            LoadingPanel.loadingPanel.closeLoading();
        // Scene 1 is the designer. UIBaseManger must also exist, because its windows are used
        // below.
        bool inDesigner = ZFTools.IsCurrentScene(1) && UIBaseManger.Instance != null;
        // Enabling the save button again is what NewBuildPanel.QuitAfterSave waits for, so it must
        // also happen when the save fails.
        if (inDesigner)
            UIBaseManger.GetWindow<TopOpratePanel>().setSaveBtnStatus(true);
        saveStatus = 0;
        // A failed transfer also carries IsOperationSuccess false and an ErrorMessage from
        // ToReply, so both kinds of failure end here.
        if (!ok || !(bool)reply["IsOperationSuccess"])
        {
            // backExitDesign is cleared so the pending "leave after save" does not fire on a
            // later, unrelated save.
            backExitDesign = false;
            showAlertMessage("保存失败：" + (string)reply["ErrorMessage"], 3f);
            return;
        }
        JToken result = reply["Result"];
        // The server's SolutionID is written back only if the open design is the one that was
        // saved, matched by gUID. A later save then carries that ID instead of 0.
        if (ShareMethods.currentProgramData != null && ShareMethods.currentProgramData.gUID == dto.gUID && result != null)
            ShareMethods.currentProgramData.id = (int)result["SolutionID"];
        showAlertMessage("保存成功", 2f);
        // Scene 0 is the personal scene, where the library panels showing this solution are
        // brought up to date.
        if (ZFTools.IsCurrentScene(0))
            ShowSavedSolution(dto);
        if (!inDesigner)
            return;
        CUserInterface.userInterface.fnSaveProgramDataSuccess();
        // The dialog the save was sent from closes (a failed save leaves it open to try again).
        foreach (UIBase dialog in new UIBase[] { UIBaseManger.GetWindow<SaveClientSolutionPanel>(), UIBaseManger.GetWindow<SaveWithEditPanel>() })
            if (dialog.gameObject.activeSelf)
                dialog.Close();
        // A save made while leaving ends by clearing the design with "QuitUnity", as
        // NewBuildPanel's don't-save path does.
        if (backExitDesign)
            CUserInterface.userInterface.fnClearCurrentProgramData("QuitUnity");
    }

    /// <summary>
    /// A solution saved from the solution library (its edit dialog, SaveWithSolutionPanel): the
    /// dialog closes, and the details panel and the current page of my solutions show it as saved,
    /// the details reloaded as ChangePhotoPanel reloads them.
    /// </summary>
    private void ShowSavedSolution(HouseLayoutSolutionDto dto)
    {
        SaveWithSolutionPanel edit = UIManger.Instance.OpenPanel<SaveWithSolutionPanel>();
        // Each panel below is acted on only when it is active.
        if (edit.gameObject.activeSelf)
            edit.Close();
        ViewSolutionsDetailsPanel details = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
        // The details are fetched again by gUID. The panel is then closed, set up with the new
        // data and dto.id, and opened again, so it shows the saved state.
        if (details.gameObject.activeSelf)
            personGetHouseLayoutSolutionDetails(CustomerID, dto.gUID, (ok, reply) =>
            {
                if (!ok || !reply.IsOperationSuccess || reply.Result == null)
                    return;
                details.CloseWithActive();
                details.Initialize(reply.Result, dto.id);
                details.Open();
            });
        // Only the current page of the user's solutions is reloaded, so the list keeps its
        // position.
        UIManger.Instance.OpenPanel<PersonHomePanel>().personSolutionGameObject.GetComponent<PersonSoluionPanel>().RefreshCurrentPage();
    }

    public void personDeleteHouseLayoutSolution(int customerID, string solutionGUID, Action<bool, DeleteHouseLayoutSolutionReponseResultData> callback)
    {
        DeleteHouseLayoutSolutionRequestData data = new DeleteHouseLayoutSolutionRequestData { CustomerID = customerID, GUID = solutionGUID, ClientOSType = UnityToService.ClientOSType };
        Post("DeleteHouseLayoutSolution", data, callback);
    }

    public void personalCommunityNames(string location, string query, Action<bool, GetCommunityReponseResultData> callback)
    {
        // location is split into province and city on '-'. For example, "A-B" gives A and B, "A"
        // gives A and an empty city, and null gives both empty.
        string[] area = (location ?? string.Empty).Split('-');
        GetSELVELORCommunityNamesRequestData data = new GetSELVELORCommunityNamesRequestData
        {
            ProvienceName = area[0],
            CityName = area.Length > 1 ? area[1] : string.Empty,
            QueryCommunityName = query,
            CustomerID = CustomerID,
            DeviceType = UnityToService.DeviceType,
            OSType = UnityToService.OSType,
            Version = UnityToService.AppVersion,
            InternalVersion = UnityToService.InternalVersion
        };
        Post("GetCommunityNames", data, callback);
    }

    /// <summary>
    /// serverPath is the ServerPathInfo of the uploaded plan image; scanType 1-3 asks for another
    /// reading of it.
    /// </summary>
    public void personScanHouseLayoutDiagram(string serverPath, int scanType, Action<bool, ScanCoreHouseLayoutDiagramReponseData> callback)
    {
        ScanCoreHouseLayoutDiagramReqeustData data = new ScanCoreHouseLayoutDiagramReqeustData
        {
            CustomerID = CustomerID,
            TmpFileLocalPath = serverPath,
            ScanType = scanType,
            ClientOSType = UnityToService.ClientOSType
        };
        Post("ScanCoreHouseLayoutDiagram", data, callback);
    }

    public void personUploadFiles(string localPath, string clientFileName, Action<bool, UploadFilesReponseData> callback)
    {
        // The single file is sent under the caller's clientFileName rather than its local name.
        Post("UploadFiles", new { CustomerID = CustomerID }, callback, string.Empty, new List<string> { localPath }, new List<string> { clientFileName });
    }
    #endregion

    #region 渲染
    public void personGetRenderCoin(int customerID, Action<bool, GetRenderCoinReponseData> callback)
    {
        Post("GetRenderCoin", new GetRenderCoinRequestData { CustomerID = customerID, ClientOSType = UnityToService.ClientOSType }, callback);
    }

    public void personGetRenderConfig(int customerID, Action<bool, GetRenderConfigReponseData> callback)
    {
        GetRenderConfigRequestData data = new GetRenderConfigRequestData
        {
            CustomerID = customerID,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType,
            PageIndex = 1,
            PageSize = 100
        };
        // Render configurations are fetched as one page of up to 100.
        Post("GetRenderConfig", data, callback);
    }

    public void personSubmitRender(SubmitRenderRequestData data, Action<bool, SubmitRenderReponseResultData> callback)
    {
        data.ClientOSType = UnityToService.ClientOSType;
        // A missing ImageGUID is filled with a new GUID on the caller's own request object, so the
        // caller can read it after the call.
        if (string.IsNullOrEmpty(data.ImageGUID))
            data.ImageGUID = Guid.NewGuid().ToString();
        Post("SubmitRender", data, callback);
    }

    /// <summary>
    /// Status 3 = done, 4 = failed, anything else is in progress.
    /// </summary>
    public void personRenderStatus(int customerID, List<int> renderTaskIDs, Action<bool, GetRenderProejctStatusReponseResultData> callback)
    {
        GetRenderProejctStatusRequestData data = new GetRenderProejctStatusRequestData { CustomerID = customerID, ClientOSType = UnityToService.ClientOSType, RenderProjectIDList = renderTaskIDs };
        Post("GetRenderProjectStatus", data, callback);
    }

    public void personGetValidResolutionForRenderID(int customerID, List<int> renderIDs, Action<bool, GetValidResolutionForRenderIDReponseData> callback)
    {
        GetValidResolutionForRenderIDRequestData data = new GetValidResolutionForRenderIDRequestData
        {
            CustomerID = customerID,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType,
            RenderIDs = renderIDs
        };
        Post("GetValidResolutionForRenderID", data, callback);
    }

    public void personRenderWithNewResolution(int customerID, int renderID, int resolutionID, Action<bool, RenderWithNewResolutionReponseData> callback)
    {
        RenderWithNewResolutionlRequestData data = new RenderWithNewResolutionlRequestData
        {
            CustomerID = customerID,
            ClientOSType = UnityToService.ClientOSType,
            DeviceType = UnityToService.DeviceType,
            RenderID = renderID,
            ExportImageResolutionID = resolutionID
        };
        Post("RenderWithNewResolution", data, callback);
    }

    public void personGetCoinHistory(GetCustomerCoinHistoryRequestData data, Action<bool, GetCoinCostHistoryReponseResultData> callback)
    {
        data.ClientOSType = UnityToService.ClientOSType;
        Post("GetCoinHistory", data, callback);
    }

    public void personGetRenderImage(int customerID, int clientID, int pageIndex, int pageSize, Action<bool, GetRenderImageResponseResultData> callback)
    {
        Post("GetRenderImages", new GetRenderImageRequestData { UserID = customerID, ClientID = clientID, PageIndex = pageIndex, PageSize = pageSize }, callback);
    }

    /// <summary>
    /// Replaces a picture of the solution with the filtered big and small images; the names are
    /// the ones the files get on the server.
    /// </summary>
    public void personUpdateImageWithFilter(string solutionGUID, string imageGUID, string imageName, string smallImageName, List<string> localPaths, Action<bool, UpdateImageWithFilterResponseData> callback)
    {
        UpdateImageWithFilterRequestData data = new UpdateImageWithFilterRequestData
        {
            SolutionGUID = solutionGUID,
            ImageGUID = imageGUID,
            ImageStream = imageName,
            SmallImageStream = smallImageName
        };
        // localPaths pair in order with the two names: the first path is sent as imageName and the
        // second as smallImageName.
        Post("UpdateImageWithFilter", data, callback, string.Empty, localPaths, new List<string> { imageName, smallImageName });
    }

    public void personRenderHousePanorama(RenderHousePanoramaRequestData data, Action<bool, RenderHousePanoramaReponseData> callback)
    {
        // The caller's CustomerID is always replaced by the logged-in ID.
        data.CustomerID = CustomerID;
        data.ClientOSType = UnityToService.ClientOSType;
        Post("RenderHousePanorama", data, callback);
    }

    public void PersonGenerateKrPanoNavUrl(GenerateKrPanoNavUrlRequestData data, Action<bool, GenerateKrPanoNavUrlResultData> callback)
    {
        data.CustomerID = CustomerID;
        Post("GenerateKrPanoNavUrl", data, callback);
    }
    #endregion

    #region 报价单 AI
    public void personSaveQuotationOrder2V(SaveQuotationOrder2VReqeustData data, List<string> coverImages, Action<bool, defaultAddData> callback)
    {
        // A CustomerID of 0 is replaced by the logged-in ID; a nonzero ID from the caller is kept.
        if (data.CustomerID == 0)
            data.CustomerID = CustomerID;
        Post("SaveQuotationOrder2V", data, callback, string.Empty, coverImages ?? new List<string>());
    }

    public void personGetQuotationOrder(string clientGUID, string hasSubmitToFinanceAuditingFlag, int pageIndex, int pageSize, Action<bool, GetQuotationOrderReponseData> callback)
    {
        GetQuotationOrdere2sRequestData data = new GetQuotationOrdere2sRequestData
        {
            CustomerID = CustomerID,
            ClientGUID = clientGUID,
            HasSubmitToFinanceAuditingFlag = hasSubmitToFinanceAuditingFlag,
            PageIndex = pageIndex,
            PageSize = pageSize
        };
        Post("GetQuotationOrders", data, callback);
    }

    public void personExportOrder(string orderGUID, string email, Action<bool, defaultAddData> callback)
    {
        Post("ExportQuotationOrder", new ExportExcelRequestData { CustomerID = CustomerID, GUID = orderGUID, ReceivingEmailAddress = email, ClientOSType = UnityToService.ClientOSType }, callback);
    }

    public void personGetAIRoomTypes(Action<bool, AIRoomTypeReponseResultData> callback)
    {
        Post("GetAIRoomTypes", new AIRoomTypeRequestData { CutomerID = CustomerID }, callback);
    }

    public void personGetAIRooms(int customerID, int? styleID, int roomType, int pageIndex, Action<bool, GetAIRoomsReponseResultData> callback)
    {
        // AI rooms come four to a page.
        GetAIRoomsRequestData data = new GetAIRoomsRequestData { CutomerID = customerID, StyleID = styleID, RoomType = roomType, PageIndex = pageIndex, PageSize = 4 };
        Post("GetAIRooms", data, callback);
    }
    #endregion

    #region 设计 场景
    /// <summary>
    /// Opens the designer for a new plan; DrawRoomScript then asks for the client (SaveSolutionPanel).
    /// </summary>
    public void BeginNewDesign()
    {
        // isDesignBtnClick is set and curHouseLayoutJson is emptied, which tells the designer
        // scene to start a new plan rather than load one. The save flags are reset so no earlier
        // pending save state carries over.
        isDesignBtnClick = true;
        isNewBuildBtnClick = false;
        backExitDesign = false;
        saveStatus = 0;
        curHouseLayoutJson = string.Empty;
        // An empty plan with the loader's defaults for a new design (2.8 m high), under a new GUID.
        ShareMethods.currentProgramData = HouseLayoutSolutionDto.createHouseLayoutSolution(0, Guid.NewGuid().ToString());
        SceneManager.LoadScene("Scene_HouseLayout");
    }

    /// <summary>
    /// Downloads the solution's design JSON and opens it in the designer; stateID 1 (save as)
    /// opens a copy with a new GUID and no server ID, so its save makes a new solution.
    /// </summary>
    public void OpenExistingDesign(GetHouseLayoutSolutionDetailReponseData result, int solutionID, int stateID)
    {
        StartCoroutine(LoadExistingDesign(result, solutionID, stateID));
    }

    private IEnumerator LoadExistingDesign(GetHouseLayoutSolutionDetailReponseData result, int solutionID, int stateID)
    {
        // The loading panel stays open through the download, and every exit below closes it or
        // leaves it to the new scene.
        ZFTools.OpenLoadingPanel("正在加载方案,请稍候...");
        WWW www = new WWW(result.JsonUrl);
        yield return www;
        // A download error or an empty body stops here, and the designer is not opened.
        if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
        {
            ZFTools.CloseLoadingPanel();
            showAlertMessage("方案数据下载失败,请重试", 3f);
            yield break;
        }
        string json = www.text;
        if (stateID == 1)
        {
            // For save-as, the id and gUID inside the design JSON itself are replaced, and
            // solutionID becomes 0. The loaded design and PlayU3DData then both point at no server
            // solution.
            JObject copy = JObject.Parse(json);
            copy["id"] = 0;
            copy["gUID"] = Guid.NewGuid().ToString();
            json = copy.ToString(Formatting.None);
            solutionID = 0;
        }
        PlayU3DData data = new PlayU3DData
        {
            houseLayoutSolutionID = solutionID,
            houseLayoutSolutionData = json,
            HouseLayoutSolutionName = result.Name,
            ClientGUID = result.SummaryItem == null ? null : result.SummaryItem.ClientGUID,
            ProviderVersion = result.ProviderVersion
        };
        LoadDesign(data);
    }

    /// <summary>
    /// Resumes the autosaved design at pcTemporaryPath.
    /// </summary>
    public IEnumerator OpenTemporary()
    {
        string path = pcTemporaryPath;
        // Without an autosave file the method ends at once; nothing is shown.
        if (!File.Exists(path))
            yield break;
        ZFTools.OpenLoadingPanel("正在恢复设计,请稍候...");
        // Waiting one frame lets the loading panel draw before the file read blocks.
        yield return null;
        string json = File.ReadAllText(path, Encoding.UTF8);
        JObject solution = null;
        try
        {
            solution = JObject.Parse(json);
        }
        catch (Newtonsoft.Json.JsonException)
        {
        }
        // JObject.Parse throws on text that is not a JSON object. That case leaves solution null,
        // and the file is deleted so the same data is not read again.
        if (solution == null)
        {
            ZFTools.CloseLoadingPanel();
            File.Delete(path);
            showAlertMessage("设计数据已损坏,无法恢复", 3f);
            yield break;
        }
        PlayU3DData data = new PlayU3DData
        {
            houseLayoutSolutionID = (int?)solution["id"] ?? 0,
            houseLayoutSolutionData = json,
            HouseLayoutSolutionName = (string)solution["name"],
            ClientGUID = (string)solution["ClientGUID"],
            ProviderVersion = (int?)solution["ProviderVersion"] ?? 1,
            IsRestore = true
        };
        LoadDesign(data);
    }

    private void LoadDesign(PlayU3DData data)
    {
        // Every design loaded this way is stamped with the current range before it is serialised
        // into curHouseLayoutJson.
        data.UserCompanyRange = getCurrentRangeTypeString();
        curHouseLayoutJson = JsonConvert.SerializeObject(data);
        // isDesignBtnClick is cleared so the designer loads curHouseLayoutJson instead of starting
        // a new plan.
        isDesignBtnClick = false;
        isNewBuildBtnClick = false;
        backExitDesign = false;
        saveStatus = 0;
        SceneManager.LoadScene("Scene_HouseLayout");
    }
    #endregion

    #region 提示
    public void showAlertMessage(string message, float time = 3f)
    {
        // When the scene has no AlertGlobalTipPanel, the message only goes to the Unity log.
        if (AlertGlobalTipPanel.Instance != null)
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(message, time);
        else
            UnityEngine.Debug.Log(message);
    }

    /// <summary>
    /// Tells the user a server call failed, naming the call; the server's own message is shown
    /// only when showServerMessage is set.
    /// </summary>
    public void toServerErrorAlert(defaultData data, string callName, bool showServerMessage)
    {
        // Null data is allowed and counts as having no server message.
        string serverMessage = data == null ? string.Empty : data.ErrorMessage;
        UnityEngine.Debug.LogWarning(callName + " failed: " + serverMessage);
        // The server's text is shown only when it was asked for and is not empty. Otherwise a
        // generic message names the call, for example ending in "[GetProducts]".
        if (showServerMessage && !string.IsNullOrEmpty(serverMessage))
            showAlertMessage(serverMessage, 3f);
        else
            showAlertMessage("服务器繁忙，请稍后再试 [" + callName + "]", 3f);
    }

    /// <summary>
    /// Opens the new version's download link through the Windows shell, or the browser elsewhere.
    /// </summary>
    public void runCMD(string url)
    {
        if (string.IsNullOrEmpty(url))
            return;
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            // The URL is passed to cmd's start with double quotes removed, so it stays one quoted
            // argument. The leading "" is start's window title; without it, start would take the
            // quoted URL as the title.
            ProcessStartInfo info = new ProcessStartInfo("cmd.exe", "/c start \"\" \"" + url.Replace("\"", string.Empty) + "\"");
            info.CreateNoWindow = true;
            // UseShellExecute must be false for CreateNoWindow to hide the console window.
            info.UseShellExecute = false;
            Process.Start(info);
        }
        else
        {
            Application.OpenURL(url);
        }
    }
    #endregion
}
