/*
 * Keeps one instance that registers every UIView under its object by concrete type, runs the
 * startup login flow and moves the user between panels. On Start it checks connectivity, asks the
 * server for a newer version and tries a device auto-login. A successful login stores the customer
 * ID and login JSON through ZFTools; the log-enabled callback then reads that JSON back to fetch
 * categories, menu and logos and to show the home panel. A failed login clears the stored identity
 * and shows sign-in. In scene 0, a leftover temporary design file leads to a prompt to restore or
 * delete it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;
using DG.Tweening;
using System.Collections;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// // 根据玩法需求处理界面之间的跳转
/// </summary>
public class UIManger : MonoBehaviour
{
    /// <summary>
    /// Every UIView child, inactive ones included, in hierarchy order; CloseAll walks this array.
    /// </summary>
    private UIView[] uIViews;
	private static UIManger _instance;
    /// <summary>
    /// Maps each view's runtime type to its instance; Add throws on a repeated type, so each UIView
    /// subclass may appear only once under this object.
    /// </summary>
    private Dictionary<Type,UIView> dict = new Dictionary<Type, UIView>();
    /// <summary>
    /// Start runs the startup sequence only while this is true; OnLevelWasLoaded sets it false when
    /// scene 0 loads.
    /// </summary>
    public bool isFirstOpen = true;
    /// <summary>
    /// Filled by the version check and read when the user confirms the update; stays empty if no
    /// newer version was found.
    /// </summary>
    private string newVersionDownloadURL = string.Empty;

    public static UIManger Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// A second instance destroys its own object and returns, so _instance keeps the first
    /// instance.
    /// </summary>
    private void Awake()
    {
        if (UIManger.Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        _instance = this;

        // Passing true includes inactive children, so panels hidden in the hierarchy are still
        // registered and initialized.
        uIViews = transform.GetComponentsInChildren<UIView>(true);
        for (int i = 0; i < uIViews.Length; i++)
        {
            dict.Add(uIViews[i].GetType(), uIViews[i]);
            uIViews[i].Init();
        }
        // The stored device ID is reset when it is missing or no longer matches this device's
        // identifier.
        if (String.IsNullOrEmpty(ZFTools.GetDeviceID()) || ZFTools.GetDeviceID() != ZFTools.GetMyDeviceUniqueIdentifier())
        {
            ZFTools.SetDeviceID();
        }
        // A customer ID of 0 means nobody is logged in, so sign-in is shown before any auto-login
        // result arrives.
        if (ZFTools.GetCustomerID() == 0)
            OpenPanel<SignInPanel>().Open();
        //dotween初始化
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    //检查版本
    public void myCheckVersionCallback(bool isSuceess, CheckVersionReposneData data)
    {
        // An alert appears only when the request succeeded and a version was found; a forced
        // upgrade gets an empty cancel label, an optional one gets cancel and confirm. Both route
        // to checkVersionAlertMessageCallback.
        if (isSuceess )
        {
            if (data.IsOperationSuccess && data.Result.HasFound)
            {
                newVersionDownloadURL =  data.Result.LatestAppVersionInfo.DownloadUrl;
                if (data.Result.LatestAppVersionInfo.IsFocedUpgrade)
                {
                    OpenPanel<PersonAlertPanel>().alertMessage("有新版本(" + data.Result.LatestAppVersionInfo.Version + ")", string.Empty, "确定更新", checkVersionAlertMessageCallback);
                }
                else
                {
                    OpenPanel<PersonAlertPanel>().alertMessage("有新版本(" +data.Result.LatestAppVersionInfo.Version + ") 是否更新?", "取消", "确定", checkVersionAlertMessageCallback);
                }
            }
        }
        else
        {
             AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
         
    }

    /// <summary>
    /// Confirming opens the stored URL in the system browser only if it passes TryGetDownloadUri;
    /// declining checks for a temporary design file two frames later.
    /// </summary>
    private void checkVersionAlertMessageCallback(bool isTrue)
    {
        if (isTrue)
        {
            Uri downloadUri;
            if (TryGetDownloadUri(newVersionDownloadURL, out downloadUri))
            {
                Application.OpenURL(downloadUri.AbsoluteUri);
            }
        }else{
            StartCoroutine(Wait());
        }
        
    }

    private static bool TryGetDownloadUri(string url, out Uri uri)
    {
        return Uri.TryCreate(url, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    /// <summary>
    /// Two end-of-frame waits give the closing alert time to deactivate, because checkTemporary
    /// skips its prompt while PersonAlertPanel is still active.
    /// </summary>
    private IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        checkTemporary();
    }

    private void Start()
    {
        // Without a connection only an alert is shown and no version check or login is attempted.
        if (!ZFTools.IsConnectInternet())
        {
            PCController.pcController.showAlertMessage("当前没有连接网络，请联网后重新打开程序", 3f);
            return;
        }
        if (AlertGlobalTipPanel.Instance != null && AlertGlobalTipPanel.Instance.gameObject.activeSelf == true)
        {
            AlertGlobalTipPanel.Instance.Close();
        }
                

        if (isFirstOpen == true)
        {
            CloseAll();
            ZFTools.SetSingleItemClientJsonStr(string.Empty);

            // 检测是否存在新版本
            PCController.pcController.checkVersion(myCheckVersionCallback);
            ZFTools.OpenLoadingPanel("正在登录，请稍候....");
            // The result arrives in myNewDeviceAutoLoginCallback, which closes the loading panel
            // opened above.
            PCController.pcController.personNewDeviceAutoLogin(myNewDeviceAutoLoginCallback);
        }
    }

    /// <summary>
    /// Depends on myNewDeviceAutoLoginCallback having stored the login JSON first, since the
    /// customer ID and identity type come from deserializing it. The home panel is set up only in
    /// scene 0, and a missing identity type also opens the identity chooser.
    /// </summary>
    private void  myCallAPIGetIsLogEnabledCallback()
    {
        string jsonStr = ZFTools.GetLoginD3UserDataJsonStr();
        MutilDeviceLoginReponseResultData data = JsonConvert.DeserializeObject<MutilDeviceLoginReponseResultData>(jsonStr);
        //获取三级目录
        PCController.pcController.personGetCategory(getCategoryConfigCallback);
        PCController.pcController.personProductCategoryABCs(data.ID, 0, string.Empty, CategorySuccessCallBack);
        // 获取左侧菜单
        PCController.pcController.GetClientMenuData();
        //获取供应商Logo
        PCController.pcController.personCompanyLogos(GetLogosCallBack);

        //身份
        ZFTools.SetCutomerIdentity(data.IdentityType);
        if (ZFTools.IsCurrentScene(0))
        {
            OpenPanel<PersonHomePanel>().ReceivePersonInfo(data);
            OpenPanel<PersonHomePanel>().Open();
            if (!data.IdentityType.HasValue)
                OpenPanel<UltimateIdentityPanel>().Open();
        }
        
        checkTemporary();
    }

    //自动登录回调
    public void myNewDeviceAutoLoginCallback(bool isSuccess, MutilDeviceLoginReponseData data)
    {
        ZFTools.CloseLoadingPanel();
        if (data.IsOperationSuccess)
        {
            //存储客户ID
            ZFTools.SetCusotmerID(data.Result.ID);

            //保存设备D3回调的数据
            ZFTools.SetLoginD3UserDataJsonStr(JsonConvert.SerializeObject(data.Result));

            ZFTools.IsProductModerTester = data.Result.IsProductModelQCTester;
            PCController.SetCurrentRangeType(data.Result);
            PCController.pcController.callAPIGetIsLogEnabled(myCallAPIGetIsLogEnabledCallback);
            // 获取一些登录所需的信息   客户信息
            PCController.pcController.personGetCustomerInfo(ZFTools.GetCustomerID(), CustomerInfoCallBack);
        }
        else
        {
            //此时说明网络连通且设备绑定账号出错，需要用户手动重新登录
            if (ZFTools.GetCustomerID() != 0)
            {
                logoffDisplayPanel(data.ErrorMessage);
            }else{
                logoffDisplayPanel(null);
            }
            
        }
        
    }




    /// <summary>
    /// A successful response is serialized whole with LitJson and saved as the left-menu text.
    /// </summary>
    private void Callback(bool state, GetClientMeunMateResponseData data)
    {
        if (data.IsOperationSuccess)
        {
            var jsonStr = LitJson.JsonMapper.ToJson(data);
            ZFTools.SaveLeftMenuTxt(jsonStr);
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }

    /// <summary>
    /// Only a successful response with a result is cached; failures are dropped without a message.
    /// </summary>
    private void CustomerInfoCallBack(bool state, GetCustomerInfoReponseData data)
    {
        if (data.IsOperationSuccess && data.Result != null)
        {
            ZFTools.SetCustomerInfoDataJsonStr(LitJson.JsonMapper.ToJson(data));
        }
    }



    /// <summary>
    /// 登陆时需要缓存的数据
    /// </summary>
    public void LoginSucessGetCommonData()
    {
        PCController.pcController.personGetCategory(getCategoryConfigCallback);
        // Uses the stored customer ID, so SetCusotmerID must have run before this call.
        PCController.pcController.personProductCategoryABCs(ZFTools.GetCustomerID(), 0, string.Empty, CategorySuccessCallBack);
        // 获取左侧菜单
        PCController.pcController.GetClientMenuData();
        //获取供应商Logo
        PCController.pcController.personCompanyLogos(GetLogosCallBack);

    }

    private void CategorySuccessCallBack(bool state, ProductCategoryABCsReposneData data)
    {
        // An empty result list skips the database insert.
        if (data.IsOperationSuccess && data.Result.Count > 0)
        {
            //插入没有存储的新分类数据
            PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(data.Result);
        }

    }

    private void getCategoryConfigCallback(bool isSuceess, CategoryConfigResponseData data)
    {
        // Only an ActionResult of exactly "Success" stores the category properties.
        if (data != null && data.ActionResult != null && data.ActionResult.Result == "Success")
            PCDatabase.pcDatabase.insertCategoryProperties(data.CategoryConfig);
    }
    private void GetLogosCallBack(bool state, CompanyMiniLogosReponseResultData data)
    {
        // Unity's overloaded equality makes this return early when the response arrives after this
        // component was destroyed.
        if (this == null || this.gameObject == null)
            return;
        // Logos are fetched only in scene 0; each non-null entry starts its own download and adds
        // its company ID to the list given to ZFTools.CheckLogo. Any other case shows the
        // response's error message.
        if (state && data.IsOperationSuccess && ZFTools.IsCurrentScene(0) && data.Result != null)
        {
            List<string> logoPath = new List<string>();
            for (int i = 0; i < data.Result.Count; i++)
            {
                if (data.Result[i] != null)
                {
                    StartCoroutine(LogosData(data.Result[i].CompanyID, data.Result[i].LogoUrl));
                    logoPath.Add(data.Result[i].CompanyID.ToString());
                }
            }
            ZFTools.CheckLogo(logoPath);
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }

    /// <summary>
    /// Only an error-free download's bytes reach ZFTools.PathWay with the company ID; failed
    /// downloads are ignored.
    /// </summary>
    private IEnumerator LogosData(int id, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                ZFTools.PathWay(id, www.bytes);
            }
        }
    }

    public void logoffDisplayPanel(string message)
    {
        // Clears the customer ID, selected client data, login JSON and login GUID before sign-in
        // is shown; a null or empty message shows no alert.
        ZFTools.SetCusotmerID(0);
        ZFTools.SetCurSelectClientDataJsonStr(null);
        ZFTools.SetLoginD3UserDataJsonStr(string.Empty);
        ZFTools.SetLoginGUID(string.Empty);

        OpenPanel<SignInPanel>().Open();

        if (!string.IsNullOrEmpty(message))
        {
            PCController.pcController.showAlertMessage(message, 3f);
        }
    }

    private void OnLevelWasLoaded(int level)
    {

        // Returning to scene 0 resets the design-related static flags, closes every view and
        // reopens the home panel with its self button clicked.
        if (level == 0)
        {
            AutoSave.beginAutoSaveTime = false;
            ZFTools.CloseLoadingPanel();
            ZFTools.HideAlert();
            PCController.backExitDesign = false;
            isFirstOpen = false;
            PCController.isDesignBtnClick = false;
            PCController.saveStatus = 0;

            CloseAll();

            OpenPanel<PersonHomePanel>().Open();
            this.OpenPanel<PersonHomePanel>().clickSelfBtn();
        }

    }


    #region 断点续传
    #region 检测本地暂存
    //检测是否有设计dat暂存文档，有则判断信息是否一致
    private void checkTemporary()
    {
        // The prompt appears only in scene 0, when a file exists at pcTemporaryPath and no alert
        // is already visible.
        if (ZFTools.IsCurrentScene(0))
        {

            string path = PCController.pcController.pcTemporaryPath;
            FileInfo fInfo = new FileInfo(path);
          
            if (fInfo.Exists)
            { 
            if (!Instance.OpenPanel<PersonAlertPanel>().gameObject.activeSelf)
                Instance.OpenPanel<PersonAlertPanel>().alertMessage("是否恢复到您刚才的设计?", "取消", "确定", alertMessageCallback);
            }
        }
    }
    /// <summary>
    /// Confirming restores the design through OpenTemporary; cancelling deletes the file so the
    /// prompt does not return.
    /// </summary>
    private void alertMessageCallback(bool isTrue)
    {
        if (isTrue)
        {
            StartCoroutine(PCController.pcController.OpenTemporary());
        }
        else
        {
            string path = PCController.pcController.pcTemporaryPath;
            FileInfo fInfo = new FileInfo(path);
            if (fInfo.Exists)
            {
                fInfo.Delete();
            }
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// A plain dictionary lookup that does not open anything; it throws KeyNotFoundException if no
    /// child view of type T was registered in Awake.
    /// </summary>
    public T OpenPanel<T>() where T : UIView
    {
        return dict[typeof(T)] as T;
    }
    
    public void openCylelixGiftPack(bool isShow, MutilDeviceLoginReponseResultData.CustomerRegisterFromSourceType giftType, int levelNum)
    {
    }
    /// <summary>
    /// Calls Close on every registered view, open or not.
    /// </summary>
    public void CloseAll()
    {
        for (int i = 0; i < uIViews.Length; i++)
            uIViews[i].Close();
    }

    //释放资源
    private void OnDestroy()
    {
        dict.Clear();

    }
}
