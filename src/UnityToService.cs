/*
 * Sends the designer's server requests and hands their replies back to Unity code. Each public
 * service method fills a request object, mostly stamping it with clientInfo's customer and the
 * fixed device and version constants, and passes it to Call. Call starts Send as a coroutine on
 * the one surviving instance. Send serializes the request, runs the blocking Post on a worker task
 * and polls it once per frame. clientInfo is set in Awake, so services that read
 * clientInfo.CustomerID need Awake to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The server API transport. Every call POSTs its request as JSON to {ServerUrl}api/{CallName};
/// the transfer runs on a worker thread and the reply comes back on the main thread through a
/// coroutine. ServerUrl is read from StreamingAssets/settings.json.
/// </summary>
public class UnityToService : MonoBehaviour
{
    public delegate void RequestSuccessCallback(string json, string userInfoStr = "");
    public delegate void RequestFailCallback(string json, string userInfoStr = "");

    public static UnityToService unityToService;
    // Set by the server's IsLogEnabled answer on PC, or by the host's BeginDesign JSON.
    public static bool callAPISendLog;
    // Device, version and customer sent with the designer's requests; refreshed by setMobileClientInfo.
    public static ReturnMemerInfoData clientInfo;

    public const int DeviceType = 4;
    public const int OSType = 3;
    public const int ClientOSType = 3;
    public const string AppVersion = "1.0.0";
    public const int InternalVersion = 100;
    private const int timeoutMilliseconds = 60000;
    private static string serverUrl;

    /// <summary>
    /// A second copy destroys its whole GameObject and returns before touching the static, so the
    /// first instance and its clientInfo are kept.
    /// </summary>
    void Awake()
    {
        if (unityToService != null && unityToService != this)
        {
            Destroy(gameObject);
            return;
        }
        unityToService = this;
        DontDestroyOnLoad(gameObject);
        setMobileClientInfo();
    }

    /// <summary>
    /// Read once from settings.json; always ends with a slash.
    /// </summary>
    public static string ServerUrl
    {
        get
        {
            // The file is read again only while the cached value is null or empty, so setting
            // ServerUrl to an empty string makes the next read reload settings.json; a value such
            // as "host/app" becomes "host/app/" so that "api/" can be appended directly.
            if (string.IsNullOrEmpty(serverUrl))
            {
                string path = Path.Combine(Application.streamingAssetsPath, "settings.json");
                // A file without a ServerUrl key leaves url null, and EndsWith then throws.
                string url = (string)JObject.Parse(File.ReadAllText(path, Encoding.UTF8))["ServerUrl"];
                serverUrl = url.EndsWith("/") ? url : url + "/";
            }
            return serverUrl;
        }
        set { serverUrl = value; }
    }

    /// <summary>
    /// Posts the request (a DTO, an anonymous object or ready JSON) and calls done(ok, json) on the
    /// main thread, in a later frame however soon the reply comes (as the engine's own requests). A
    /// failed transfer gives ok false and a reply with IsOperationSuccess false and
    /// the ErrorMessage; a refusal that the server answers with an error status and a JSON reply
    /// (a wrong verification code) gives ok false and that reply.
    /// </summary>
    public static IEnumerator Send(string callName, object request, Action<bool, string> done)
    {
        string body = null;
        string error = null;
        try
        {
            // A string is taken as finished JSON and sent unchanged; anything else goes through
            // Json.NET, and a serialization error is reported through done like a failed transfer.
            body = request as string ?? JsonConvert.SerializeObject(request);
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        if (error == null)
        {
            bool refused = false;
            // refused is a local captured by the lambda; Post's write to it happens before the
            // task completes, so reading it after IsCompleted sees the final value.
            Task<string> task = Task.Run(() => Post(callName, body, out refused));
            // The do-while yields before its first check, which is why done never runs in the
            // frame that called Send.
            do
            {
                yield return null;
            }
            while (!task.IsCompleted);
            // Any exception from Post, including a timeout or an error status without a JSON body,
            // faults the task and reaches the FailJson path below with its innermost message.
            if (!task.IsFaulted)
            {
                done(!refused, task.Result);
                yield break;
            }
            error = task.Exception.GetBaseException().Message;
        }
        done(false, FailJson("网络请求失败：" + error));
    }

    private static string Post(string callName, string body, out bool refused)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServerUrl + "api/" + callName);
        request.Method = "POST";
        request.ContentType = "application/json; charset=utf-8";
        // 60000 ms, so a stalled server holds the worker task for up to a minute before the
        // request fails.
        request.Timeout = timeoutMilliseconds;
        // With a null proxy the request goes straight to the server and skips any system proxy
        // lookup.
        request.Proxy = null;
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(bytes, 0, bytes.Length);
        }
        WebResponse reply;
        refused = false;
        try
        {
            reply = request.GetResponse();
        }
        catch (WebException e) when (e.Response != null && e.Response.ContentType.StartsWith("application/json"))
        {
            reply = e.Response;
            refused = true;
        }
        // The using block disposes the response on both the success path and the refused path.
        using (WebResponse response = reply)
        using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }

    public static string FailJson(string message)
    {
        // Produces compact JSON with the same two fields that defaultData reads, so failure
        // handlers can parse it like a server reply.
        return new JObject { ["IsOperationSuccess"] = false, ["ErrorMessage"] = message }.ToString(Formatting.None);
    }

    /// <summary>
    /// Local files as the upload entries of a request: file name and base64 content. Names, when
    /// given, replace the file names; a path that is a URL or no file is left out.
    /// </summary>
    public static JArray ReadFiles(List<string> paths, List<string> names = null)
    {
        JArray files = new JArray();
        // A null list gives an empty array rather than an exception.
        for (int i = 0; paths != null && i < paths.Count; i++)
        {
            string path = string.IsNullOrEmpty(paths[i]) ? string.Empty : paths[i].Replace("file://", string.Empty);
            if (path.Length == 0 || path.Contains("://") || !File.Exists(path))
            {
                // A skipped path still uses up its index i, so names[i] stays matched to paths[i]
                // by position.
                continue;
            }
            // A names list shorter than paths falls back to the file's own name for the entries
            // past its end.
            string name = names != null && i < names.Count ? names[i] : Path.GetFileName(path);
            // Each file is read whole into memory, and its base64 text is about a third larger
            // than the file.
            files.Add(new JObject { ["FileName"] = name, ["Content"] = Convert.ToBase64String(File.ReadAllBytes(path)) });
        }
        return files;
    }

    /// <summary>
    /// Both callbacks get the caller's userInfoStr back unchanged; a transfer that fails goes to
    /// fail with the error JSON.
    /// </summary>
    private void Call(string callName, object request, RequestSuccessCallback success, RequestFailCallback fail, string userInfoStr)
    {
        // Because this uses StartCoroutine on this instance, deactivating or destroying its
        // GameObject stops the coroutine, and neither callback runs.
        StartCoroutine(Send(callName, request, (ok, json) =>
        {
            // A null callback for the outcome that happened is skipped silently.
            if (ok)
            {
                if (success != null)
                    success(json, userInfoStr);
            }
            else if (fail != null)
            {
                fail(json, userInfoStr);
            }
        }));
    }

    public void setMobileClientInfo()
    {
        // APIUrl takes the cached field rather than the ServerUrl property, so it holds a URL only
        // if one was already read or set. Calling this again also refreshes IsCallApiUploadLog
        // after callAPISendLog changes.
        clientInfo = new ReturnMemerInfoData
        {
            APIUrl = serverUrl,
            CustomerID = ZFTools.GetCustomerID(),
            DeviceType = DeviceType,
            OSType = OSType,
            Version = AppVersion,
            InternalVersion = InternalVersion,
            IsCallApiUploadLog = callAPISendLog
        };
    }

    /// <summary>
    /// The three product calls build the same request type and differ only in the API name they
    /// post to.
    /// </summary>
    public void GetProductDetailsService(List<string> productIDs, int customerID, RequestSuccessCallback success, RequestFailCallback fail, string userInfoStr = "")
    {
        Call("GetProductDetails", new GetProductDetailsRequestData { CustomerID = customerID, ProductIDs = productIDs }, success, fail, userInfoStr);
    }

    public void personGetProductModelsService(List<string> productIDs, int customerID, RequestSuccessCallback success, RequestFailCallback fail, string userInfoStr = "")
    {
        Call("GetProductModels", new GetProductDetailsRequestData { CustomerID = customerID, ProductIDs = productIDs }, success, fail, userInfoStr);
    }

    public void personGetProductPricesService(List<string> productIDs, int customerID, RequestSuccessCallback success, RequestFailCallback fail, string userInfoStr = "")
    {
        Call("GetProductPrices", new GetProductDetailsRequestData { CustomerID = customerID, ProductIDs = productIDs }, success, fail, userInfoStr);
    }

    public void GetMaterialCategory(long? productID, RequestSuccessCallback success, RequestFailCallback fail, bool displayAll = false)
    {
        // productID may be null. The customer comes from clientInfo rather than from a parameter.
        RequestMaterailCategoryData data = new RequestMaterailCategoryData
        {
            ProductID = productID,
            CustomerID = clientInfo.CustomerID,
            ClientOSType = ClientOSType,
            DeviceType = DeviceType,
            DisplayAll = displayAll
        };
        Call("GetMaterialCategories", data, success, fail, string.Empty);
    }

    public void GetMaterialByCategoryID(int categoryID, int pageIndex, int pageSize, int type, string searchChar, RequestSuccessCallback success, RequestFailCallback fail)
    {
        RequestMaterailsData data = new RequestMaterailsData
        {
            CustomerID = clientInfo.CustomerID,
            ClientOSType = ClientOSType,
            DeviceType = DeviceType,
            CategoryID = categoryID,
            PageIndex = pageIndex,
            PageSize = pageSize,
            Type = type,
            SearchChar = searchChar
        };
        Call("GetMaterials", data, success, fail, string.Empty);
    }

    public void UploadFiles(string localPath, string clientFileName, RequestSuccessCallback success, RequestFailCallback fail)
    {
        // A path that is missing or is a URL leaves Files empty, and the request is still sent.
        JObject data = new JObject
        {
            ["CustomerID"] = clientInfo.CustomerID,
            ["Files"] = ReadFiles(new List<string> { localPath }, new List<string> { clientFileName })
        };
        Call("UploadFiles", data, success, fail, string.Empty);
    }

    /// <summary>
    /// location is "province-city"; query is the community name being typed.
    /// </summary>
    public void GetSELVELORCommunityNames(string location, string query, RequestSuccessCallback success, RequestFailCallback fail)
    {
        // "A-B" gives province A and city B, and "A" gives an empty city. Any part after the
        // second is ignored, and a null location gives an empty province.
        string[] area = (location ?? string.Empty).Split('-');
        GetSELVELORCommunityNamesRequestData data = new GetSELVELORCommunityNamesRequestData
        {
            ProvienceName = area[0],
            CityName = area.Length > 1 ? area[1] : string.Empty,
            QueryCommunityName = query,
            CustomerID = clientInfo.CustomerID,
            DeviceType = DeviceType,
            OSType = OSType,
            Version = AppVersion,
            InternalVersion = InternalVersion
        };
        Call("GetCommunityNames", data, success, fail, string.Empty);
    }

    public void GetSELVELORSolutionJsonData(string location, string communityName, int pageIndex, int pageSize, RequestSuccessCallback success, RequestFailCallback fail)
    {
        // location is split the same way as in GetSELVELORCommunityNames.
        string[] area = (location ?? string.Empty).Split('-');
        GetSELVELORSolutionJsonsRequestData data = new GetSELVELORSolutionJsonsRequestData
        {
            ProvienceName = area[0],
            CityName = area.Length > 1 ? area[1] : string.Empty,
            CommunityName = communityName,
            CustomerID = clientInfo.CustomerID,
            DeviceType = DeviceType,
            OSType = OSType,
            Version = AppVersion,
            InternalVersion = InternalVersion,
            PageIndex = pageIndex,
            PageSize = pageSize
        };
        Call("GetSolutionJsons", data, success, fail, string.Empty);
    }

    public void personAddFavoriteSerivice(int customerID, int type, int objectID, RequestSuccessCallback success, RequestFailCallback fail)
    {
        Call("AddFavorite", new CustomerAddFavoriteRequestData { CustomerID = customerID, Type = type, ObjectID = objectID }, success, fail, string.Empty);
    }

    public void personDelFavoriteSerivice(int customerID, int type, int objectID, RequestSuccessCallback success, RequestFailCallback fail)
    {
        // Unlike AddFavorite, this call uses a separate request type whose member names start with
        // a lower-case letter.
        Call("DelFavorite", new DelFavoriteRequestData { customerID = customerID, objectType = type, objectID = objectID }, success, fail, string.Empty);
    }

    public void SendLogToServer(SendLogToServerRequest request, RequestSuccessCallback success, RequestFailCallback fail, string userInfoStr = "")
    {
        // Only fields left at zero or empty are filled, and the caller's request object is changed
        // in place. With the constants above, VersionInfo becomes "1.0.0(100)".
        if (request.CustomerID == 0)
            request.CustomerID = clientInfo.CustomerID;
        if (request.ClientType == 0)
            request.ClientType = ClientOSType;
        if (string.IsNullOrEmpty(request.VersionInfo))
            request.VersionInfo = AppVersion + "(" + InternalVersion + ")";
        Call("SendLogToServer", request, success, fail, userInfoStr);
    }
}
