/*
 * Shows a column of render thumbnails next to one large image, and lets the user browse, enlarge,
 * share, download, delete or beautify the selected render, or order a higher-resolution re-render
 * of it. Open builds one ClickPhotoRightNode for each eligible RoomImage. Each node's toggle sits
 * in a shared ToggleGroup, and its handler is where the selection state (Renderindex, PageIndex,
 * url, type, NowCloudRenderId) is set and the large image is loaded. The upgrade path runs
 * OpenUpGrap, then RenderConfigCallBack when the config is not cached, then CreateUpGrapPrefabs,
 * ConfirmUpGrap and RenderWithNewResolutionCallBack. That last step registers a render task and
 * starts OnUpdate polling, and StatusCallBack reports progress and drops tasks that finish or
 * fail. Close reports the deleted GUIDs, stops image loads and resets the selection before hiding
 * the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Panel component that is reached through the lazily created Instance and filled by Open.
/// </summary>
public class ClickPhotoPanel : MonoBehaviour
{
    #region 属性字段
    //单例
    private static ClickPhotoPanel instance;

    //当前图片类型
    [HideInInspector]
    public int type;
    //网址
    private string url;

    //删除回调
    public Action<List<string>, int> DeleteCallBack;

    /// <summary>
    /// imageIDs of renders deleted while the panel is open; Close passes them to DeleteCallBack
    /// with 1 and then clears them.
    /// </summary>
    private List<string> deleGUID = new List<string>();

    //关闭按钮
    public Button CloseBtn;
    //放大按钮
    public Button BiggerBtn;
    //分享按钮
    public Button ShareBtn;
    //下载按钮
    public Button DownloadBtn;
    //删除按钮
    public Button DeleteBtn;
    //美化按钮
    public Button ChangePhotoBtn;
    //分辨率升级按钮
    public Button UpgraBtn;
    //当前分辨率提示
    public Text CurPropText;
    //分辨率升级框
    public GameObject UpGraphPanel;
    //分辨率生成框
    public Transform UpGrapContent;
    //分辨率生成物体
    public GameObject UpGraphPrefab;
    //升级取消
    public Button UpCancelBtn;
    //升级确定
    public Button UpConfirmBtn;
    //原图左切换按钮
    public Button LeftBtn;
    //原图右切换按钮
    public Button RightBtn;
    //默认图片
    public Sprite DefaultImage;

    //高清图分辨率
    public Sprite RenderHDImage;
    //4k图分辨率
    public Sprite Render4KImage;

    //所有渲染图
    private List<RoomImage> _renderImage = new List<RoomImage>();
    //渲染图排序标识
    private int Renderindex;
    //所有实例化渲染图
    private List<ClickPhotoRightNode> clickPhotoRightNodes = new List<ClickPhotoRightNode>();
    //当前渲染图的索引
    private int pageIndex;
    //当前打开图片的云渲染ID
    [HideInInspector]
    public int NowCloudRenderId;
    //当前选择升级分辨率id
    [HideInInspector]
    public int NowResolutionId;
    //当前选择升级图片类型
    [HideInInspector]
    public int NowImageType;
    //当前选择升级图片需要的币数
    [HideInInspector]
    public int NowCoin;
    //渲染币数量
    private double Coincount;
    //大图
    public Image Image;
    //当前图片贴图
    [HideInInspector]
    public Texture2D PhotoTexture;
    //大图图片长宽比
    [HideInInspector]
    public Vector2 ImageScale;
    //图片生成父级
    public Transform ContTrans;
    //图片生成物体
    public GameObject RightImagePrefab;
    //当前所开图片渲染节点
    private ClickPhotoRightNode curClickPhoto;
    //协程
    public IEnumerator Coroutine;
    //协程集合
    public List<IEnumerator> Coroutines = new List<IEnumerator>();
    #region 渲染模块成员
    //渲染任务
    [HideInInspector]
    public List<int> renderTaskIDs = new List<int>();
    /// <summary>
    /// Maps a render task ID to the GUID of the placeholder photo-list entry created for it, so
    /// that a failed task's placeholder can be found and deleted.
    /// </summary>
    private Dictionary<int, string> renderGUIDs = new Dictionary<int, string>();
    //渲染任务时间检测
    private float _elpise;
    //渲染任务倒计时
    private float timerCount = 600.0f;
    //多张渲染赋值
    SetRenderProgressData setRenderData = new SetRenderProgressData();
    //可升级分辨率信息
    public List<GetValidResolutionForRenderID> UpGrapList = new List<GetValidResolutionForRenderID>();
    //可升级图片type
    private List<int> CanUpTypeList = new List<int>();
    #endregion 
    #endregion

    #region 属性方法和接口方法
    /// <summary>
    /// The first read loads the "PC/3D/ClickPhotoPanel" prefab from Resources, parents it under the
    /// object named PCCanvas and keeps its component; later reads return that component.
    /// </summary>
    public static ClickPhotoPanel Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                go = Instantiate(Resources.Load<GameObject>("PC/3D/ClickPhotoPanel"), GameObject.Find("PCCanvas").transform);
                instance = go.GetComponent<ClickPhotoPanel>();
            }
            return instance;
        }
    }
    //当前打开渲染图的索引
    public int PageIndex
    {
        get
        {
            return pageIndex;
        }

        // Stores the index and enables the arrow buttons to match the node count. With 3 nodes: 0
        // disables Left and enables Right, 1 enables both, and 2 or more is clamped to 2 with
        // Right disabled. With 0 or 1 node, 0 disables both.
        set
        {
            pageIndex = value;
            if (PageIndex == 0)
            {
                LeftBtn.interactable = false;
                if (clickPhotoRightNodes.Count <= 1)
                {
                    RightBtn.interactable = false;
                }
                else
                {
                    RightBtn.interactable = true;
                }

            }
            else if (PageIndex >= clickPhotoRightNodes.Count - 1)
            {
                pageIndex = clickPhotoRightNodes.Count - 1;
                RightBtn.interactable = false;
                LeftBtn.interactable = true;
            }
            else
            {
                LeftBtn.interactable = true;
                RightBtn.interactable = true;
            }
        }
    }
    //同步
    public string tempGUID
    {
        // Holds the GUID of the newest upgrade placeholder; StatusCallBack overwrites it with a
        // failed task's GUID just before renderAlert reads it.
        get;set;
    }
    //刷新url
    public void updateMyURL(string _newURL)
    {
        url = _newURL;
    }

    #endregion

    #region   MonoBehaviour
    /// <summary>
    /// Wires every button handler once, when the prefab is created.
    /// </summary>
    public void Awake()
    {
        CloseBtn.onClick.AddListener(() => {
            // Reopens the picture library before this panel hides itself.
            UIBaseManger.GetWindow<PictureLibraryPanel>().Open(string.Empty);
            Close();
        });
        BiggerBtn.onClick.AddListener(() => {
            // PhotoTexture is set only by a successful large-image load, so while nodes exist but
            // the image is still loading, the click does nothing.
            if (PhotoTexture != null)
            {            
                ChangePhotoBigShowPanel.Instance.ShowImage(PhotoTexture);
            }
            else if (clickPhotoRightNodes.Count == 0)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("无可放大图片", 2.5f);
            }
        });
        ShareBtn.onClick.AddListener(() => {
            // url is the selected render's full image path, set by the toggle handler in Open.
            if (!string.IsNullOrEmpty(url))
            {
                QrCodeManger.Instance.InitializeQC(url);
            }
            else if (clickPhotoRightNodes.Count == 0)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("无可分享图片", 2.5f);
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("地址有误,请重试", 2.5f);
            }
        });

        DownloadBtn.onClick.AddListener(() => {
            // Download works only in the Windows editor or player. SaveProject gets a save path
            // and hands it to SaveProjectCallback, which starts the actual download.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (PhotoTexture != null && !string.IsNullOrEmpty(url))
                {
                    SelectPicturePanel.Instance.SaveProject(url, SaveProjectCallback);

                }
                else if (clickPhotoRightNodes.Count == 0)
                {
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("无可下载图片", 2.5f);
                }
            }
            else
            {
                PCController.pcController.showAlertMessage("该功能暂时不能使用");
            }
        });
        DeleteBtn.onClick.AddListener(() => {
            if (clickPhotoRightNodes.Count == 0)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("无可删除图片", 2.5f);
                return;
            }
            // The delete runs only when the dialog callback reports true and a node is currently
            // selected.
            GlobalAlterPanel.Instance.Open("确认删除渲染图？", "取消", "确定", string.Empty, (n) =>
            {
                if (n && curClickPhoto != null)
                {
                    // Renderindex counts every entry of _renderImage, skipped ones included, so it
                    // indexes _renderImage directly, while PageIndex indexes the node list. For
                    // [panorama, preview], the preview node has Renderindex 1 but PageIndex 0.
                    CUserInterface.userInterface.fnDeleteSolutionTexture(_renderImage[Renderindex].imageID);
                    deleGUID.Add(_renderImage[Renderindex].imageID);
                    clickPhotoRightNodes.RemoveAt(PageIndex);
                    Destroy(curClickPhoto.gameObject);

                    // After RemoveAt, the same index now points to the next node; if the removed
                    // node was last, the index is clamped. For example, deleting index 2 of 3
                    // leaves index 1. Switching that toggle on reselects through the handler,
                    // which also resets the buttons.
                    if (clickPhotoRightNodes.Count > 0)
                    {
                        if (pageIndex >= clickPhotoRightNodes.Count)
                        {
                            pageIndex = clickPhotoRightNodes.Count - 1;
                        }
                        clickPhotoRightNodes[PageIndex].SelectToggle.isOn = true;
                    }
                    else
                    {
                        // Once no node is left, the panel closes, which also reports the deleted
                        // GUIDs.
                        AlertGlobalTipPanel.Instance.ShowTipsMessgae("渲染图已清空", 2.5f); Close();
                    }
                }
            });
        });
        ChangePhotoBtn.onClick.AddListener(() => {
            if (clickPhotoRightNodes.Count == 0)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("无可美化图片", 2.5f);
                return;
            }
            // Passes the selected node's RoomImage, along with this panel's DeleteCallBack, to the
            // beautify panel.
            ChangePhotoPanel.Instance.SetTexture(clickPhotoRightNodes[PageIndex].roomImage, DeleteCallBack);
        });
        UpgraBtn.onClick.AddListener(() => {
            // Upgrades are allowed only while fewer than 5 render tasks are being tracked.
            if (renderTaskIDs.Count < 5)
            {
                OpenUpGrap();
            }
            else
            {
                PCController.pcController.showAlertMessage("尚有图片正在渲染中，请完成后再操作...");
            }
        });
        UpCancelBtn.onClick.AddListener(() => {
            CloseUpGrap();
        });
        UpConfirmBtn.onClick.AddListener(() => {
            ConfirmUpGrap();
        });

        LeftBtn.onClick.AddListener(() => {
            // Turning on the previous toggle runs its handler, which updates PageIndex before the
            // next line reads it. The scroll offset is 218 per index, so index 3 places the
            // content at y = 654. The setter keeps Left disabled at index 0, so index -1 is never
            // reached.
            clickPhotoRightNodes[PageIndex - 1].SelectToggle.isOn = true;
            ContTrans.localPosition = new Vector3(0, 218 * PageIndex, 0);
        });
        RightBtn.onClick.AddListener(() => {
            // Mirror of LeftBtn; the setter disables Right on the last node.
            clickPhotoRightNodes[PageIndex + 1].SelectToggle.isOn = true;
            ContTrans.localPosition = new Vector3(0, 218 * PageIndex, 0);
        });
    }

    /// <summary>
    /// Receives the URL and the chosen path from SaveProject and downloads in a coroutine, so the
    /// frame is not blocked.
    /// </summary>
    private void SaveProjectCallback(string url, string savePath)
    {
        StartCoroutine(saveFile(url, savePath));
    }

    /// <summary>
    /// Fetches the image bytes with WWW and writes them to savePath; either outcome shows a
    /// 1-second tip.
    /// </summary>
    IEnumerator saveFile(string url, string savePath)
    {
        WWW down = new WWW(url);
        yield return down;

        if (down.isDone && string.IsNullOrEmpty(down.error))
        {
            byte[] rawBytes = down.bytes;
            ShareMethods.CreateAssetsFile(savePath, rawBytes, rawBytes.Length);
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("图片下载完成", 1);
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("图片下载失败", 1);
        }
    }

    #region 打开页面初始化
    //打开界面页面方法
    public void Open(List<RoomImage> renderImage,string guid)
    {
        // An empty list or an empty guid returns before the panel is shown.
        if (renderImage.Count == 0 || string.IsNullOrEmpty(guid)) return;
        gameObject.SetActive(true);
        _renderImage = renderImage;
        // a advances for every RoomImage, skipped ones included, so each node's Renderindex equals
        // its position in _renderImage.
        int a = 0;
        List<int> cloudrenderIDs = new List<int>();
        foreach (RoomImage roomimage in _renderImage)
        {
            // Entries with no thumbnail URL, or of Type 0, 3 or 5, get no node; the node types
            // handled below are 1, 2 and 4.
            if (string.IsNullOrEmpty(roomimage.SmallImageUrl)) {
                a++;
                continue; }
            if (roomimage.Type==3||roomimage.Type==5||roomimage.Type==0)
            {
                a++;
                continue;
            }
            // Only the CloudRenderIDs of displayed renders are sent in the upgrade-eligibility
            // query below.
            cloudrenderIDs.Add(roomimage.CloudRenderID);
            GameObject go = Instantiate(RightImagePrefab, ContTrans);
            ClickPhotoRightNode RenderTogNode = go.GetComponent<ClickPhotoRightNode>();
            RenderTogNode.roomImage = roomimage;
            RenderTogNode.Renderindex = a;
            RenderTogNode.imageID = roomimage.imageID;

            switch (roomimage.Type)
            {
                case 1:
                    RenderTogNode.TypeText.text = "预览图";
                    break;
                case 2:
                    RenderTogNode.TypeText.text = "高清图";
                    break;
                case 4:
                    RenderTogNode.TypeText.text = "4K图";
                    break;
            }
            // The shared ToggleGroup keeps at most one node selected, so only one handler at a
            // time applies its selection.
            RenderTogNode.SelectToggle.group = ContTrans.GetComponent<ToggleGroup>();
            // The handler runs both when the toggle turns on and when it turns off; only turning
            // on applies the selection. It runs later than the Add below, so IndexOf finds the
            // node.
            RenderTogNode.SelectToggle.onValueChanged.AddListener((isOn) =>
            {
                if (RenderTogNode.SelectToggle.isOn)
                {
                    Renderindex = RenderTogNode.Renderindex;
                    PageIndex = clickPhotoRightNodes.IndexOf(RenderTogNode);
                    url = roomimage.imagepath;
                    type = roomimage.Type;
                    NowCloudRenderId = roomimage.CloudRenderID;
                    curClickPhoto = RenderTogNode;

                    // Shows the default sprite at full size until the new image arrives.
                    Image.sprite = DefaultImage;
                    RectTransform imagetras = (RectTransform)Image.transform;
                    imagetras.sizeDelta = new Vector2(1100, 825);
                    // Stops the previous selection's large-image load, so an earlier, slower
                    // download cannot replace the newly selected image.
                    if (Coroutine != null)
                    {
                        StopCoroutine(Coroutine);
                    }
                    // Every load goes into Coroutines, so Close can stop all of them; Coroutine
                    // keeps only the current large-image load.
                    Coroutines.Add(ClickPhotoPanelLoadSprite(roomimage.imagepath, Image, new Vector2(1100, 825),true));
                    StartCoroutine(Coroutines[Coroutines.Count - 1]);
                    Coroutine = Coroutines[Coroutines.Count - 1];
                }
            });
            clickPhotoRightNodes.Add(RenderTogNode);
            a++;

            // Loads the thumbnail, fitted into 280x211.
            Coroutines.Add(ClickPhotoPanelLoadSprite(roomimage.SmallImageUrl, RenderTogNode.image, new Vector2(280,211),false));
            StartCoroutine(Coroutines[Coroutines.Count - 1]);
        }
        // Both requests answer through callbacks: the resolutions each render can be upgraded to,
        // and the user's render-coin balance.
        PCController.pcController.personGetValidResolutionForRenderID(ZFTools.GetCustomerID(), cloudrenderIDs, CanUpGrapCallBack);
        PCController.pcController.personGetRenderCoin(ZFTools.GetCustomerID(), RenderCountCallBack);

        // Selects the node whose imageID matches guid; its handler sets PageIndex before the
        // scroll line runs. If no node matches, nothing is selected.
        foreach (ClickPhotoRightNode i in clickPhotoRightNodes)
        {
            if (guid == i.imageID)
            {
                i.SelectToggle.isOn = true;
                ContTrans.localPosition = new Vector3(0, 218 * PageIndex, 0);
                break;
            }
        }
        // Rebuilds the layout now, so the newly added nodes have their positions this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ContTrans.GetComponent<RectTransform>());
    }

    //刷新大图，小图
    public void RefreshImage(string smallimageurl,string imageurl)
    {
         // Does nothing unless both URLs are given. It updates the selected node's RoomImage and
         // reloads both images; these loads are not kept in Coroutine, so only Close stops them.
         if (smallimageurl != null && imageurl != null)
          {
              clickPhotoRightNodes[PageIndex].roomImage.imagepath = imageurl;
              clickPhotoRightNodes[PageIndex].roomImage.SmallImageUrl = smallimageurl;
             Coroutines.Add(ClickPhotoPanelLoadSprite(smallimageurl, clickPhotoRightNodes[PageIndex].image, new Vector2(280, 211), false));

              StartCoroutine(Coroutines[Coroutines.Count - 1]);
             Coroutines.Add(ClickPhotoPanelLoadSprite(imageurl, Image, new Vector2(1100, 825), true));
               StartCoroutine(Coroutines[Coroutines.Count - 1]);
          }
    }
    //加载图片
    IEnumerator ClickPhotoPanelLoadSprite(string str, Image image, Vector2 maxSize,bool IsMainImage)
    {
        // Downloads the image and fits it into maxSize, keeping its aspect ratio. For 1920x1080
        // into 1100x825 the landscape branch gives 1100x618.75; 1080x1920 gives 464.06x825. A
        // square image takes the second branch, so 825x825.
        if (!string.IsNullOrEmpty(str))
        {
            WWW www = new WWW(str);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.texture;
                // Only the large-image load sets PhotoTexture, which the enlarge and download
                // buttons use.
                if (IsMainImage)
                {
                    PhotoTexture = texture;
                }
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                if (image != null)
                {
                    RectTransform imagetras = (RectTransform)image.transform;
                    if (texture.width > texture.height)
                    {
                        imagetras.sizeDelta = new Vector2(maxSize.x, texture.height * maxSize.x / texture.width);
                    }

                    else
                    {
                        imagetras.sizeDelta = new Vector2(texture.width * maxSize.y / texture.height, maxSize.y);
                    }

                    if (string.IsNullOrEmpty(str))
                    {
                        image.sprite = null;
                    }
                    else
                    {
                        image.sprite = sprite;

                    }
                    // ImageScale is set only for the large Image; the upgrade panel uses it for
                    // the current-size label and the aspect-ratio match.
                    if (image == Image)
                    {
                        ImageScale = new Vector2(texture.width, texture.height);
                    }
                }
            }
            else
            {
                // A failed download clears the sprite rather than leaving the previous image.
                image.sprite = null;
            }
        }
        else
        {
            image.sprite = null;
            yield return 0;
        }
    }
    #endregion

    #region 渲染操作
    //能否升级渲染
    public void CanUpGrapCallBack(bool isSuceess, GetValidResolutionForRenderIDReponseData data)
    {
        // Only data.IsOperationSuccess is checked; on success the list replaces any earlier one
        // and is what OpenUpGrap searches.
        if (data.IsOperationSuccess)
        {
            UpGrapList = data.Result;
        }
        else
        {
            PCController.pcController.showAlertMessage("获取升级分辨率信息失败，请重试");
        }
    }

    /// <summary>获取渲染币回调</summary>
    /// <param name="state">是否成功</param>
    /// <param name="data">返回结果</param>
    private void RenderCountCallBack(bool state, GetRenderCoinReponseData data)
    {
        // Stores the coin balance that ConfirmUpGrap compares against; on failure the previous
        // value stays.
        if (data.IsOperationSuccess)
        {
            Coincount = data.Result;
        }
    }

    /// <summary>打开升级分辨率面板</summary>
    public void OpenUpGrap()
    {
        // Looks for the current render's entry that has at least one valid resolution ID, and
        // keeps those IDs for CreateUpGrapPrefabs.
        foreach (GetValidResolutionForRenderID i in UpGrapList)
        {
            if (i.ID == NowCloudRenderId && i.ResolutionValid.Count > 0)
            {
                CanUpTypeList = i.ResolutionValid;
                if (UIBaseManger.GetWindow<RenderImagePanel>() != null)
                {
                    // The render config is cached on RenderImagePanel. When it is missing, a
                    // loading indicator is shown and RenderConfigCallBack builds the rows later;
                    // when it is present, the rows are built now. With no RenderImagePanel window,
                    // the panel opens with no rows.
                    if (UIBaseManger.GetWindow<RenderImagePanel>().renderImageScale == null)
                    {
                        CUserInterface.fnSetLoading("1");
                        PCController.pcController.personGetRenderConfig(ZFTools.GetCustomerID(), RenderConfigCallBack);
                    }
                    else
                    {
                        CreateUpGrapPrefabs();
                    }
                }
                string propstr = null;
                switch (type)
                {
                    case 1:
                        propstr = "预览图";
                        break;
                    case 2:
                        propstr = "高清图";
                        break;
                    case 3:
                        propstr = "全景图";
                        break;
                    case 4:
                        propstr = "4K图";
                        break;
                    default:
                        break;
                }
                // Labels the current resolution with the selected type and the pixel size of the
                // loaded large image.
                CurPropText.text = string.Format(" 当前分辨率 {0} ({1}*{2})", propstr, ImageScale.x, ImageScale.y);
                UpGraphPanel.SetActive(true);
                break;
            }
        }
        // The panel stays hidden when no matching entry was found; type 4 or above is reported as
        // already at the top resolution, and lower types as not upgradable.
        if (!UpGraphPanel.activeSelf)
            if (type >= 4)
            {
                PCController.pcController.showAlertMessage("当前渲染图已为最高分辨率");
            }
            else
            {
                PCController.pcController.showAlertMessage("当前渲染图不支持升级分辨率");
            }
    }

    /// <summary>升级分辨率渲染图片数量回调</summary>
    /// <param name="state">是否成功</param>
    /// <param name="data">返回结果</param>
    private void RenderConfigCallBack(bool state, GetRenderConfigReponseData data)
    {
        // On success the config is cached on RenderImagePanel, so later openings skip the request.
        // The loading indicator is cleared in both branches, and a failure closes the upgrade
        // panel.
        if (data.IsOperationSuccess)
        {
            UIBaseManger.GetWindow<RenderImagePanel>().renderImageScale = data.Result.ImageScale;
            UIBaseManger.GetWindow<RenderImagePanel>().renderOutsideImage = data.Result.OutsideImage;
            CreateUpGrapPrefabs();
            CUserInterface.fnSetLoading("0");
        }
        else
        {
            CUserInterface.fnSetLoading("0");
            PCController.pcController.showAlertMessage("获取渲染配置信息失败,请重新尝试.");
            CloseUpGrap();
        }
    }
    //创建升级分辨率预设物体
    public void CreateUpGrapPrefabs()
    {
        // A zero ImageScale means the large image never loaded, so there is no aspect ratio to
        // match.
        if (ImageScale == Vector2.zero)
        {
            PCController.pcController.showAlertMessage("图片未正常加载，请重试");
            CloseUpGrap();
            return;
        }
        // The aspect ratio picks the config entry: 1920x1080 gives 120 == 120 and type 1 (16:9);
        // 1080x1920 gives 2; 1600x1200 gives 3 (4:3); 1200x1600 gives 4; square gives 5. The
        // comparisons are exact float equality, so 1366x768 (85.375 vs 85.333) stays 0.
        int scaletype = 0;
        if (ImageScale.x / 16 == ImageScale.y / 9)
        {
            scaletype = 1;
        }
        else if (ImageScale.x / 9 == ImageScale.y / 16)
        {
            scaletype = 2;
        }
        else if (ImageScale.x / 4 == ImageScale.y / 3)
        {
            scaletype = 3;
        }
        else if (ImageScale.x / 3 == ImageScale.y / 4)
        {
            scaletype = 4;
        }
        else if (ImageScale.x == ImageScale.y)
        {
            scaletype = 5;
        }

        // Only the first config entry whose Type matches is used, and only its resolutions that
        // are listed as valid for this render get a row.
        foreach (GetRenderConfigReponseData.RenderImageScale i in UIBaseManger.GetWindow<RenderImagePanel>().renderImageScale)
        {
            if (i.Type == scaletype)
            {
                foreach (GetRenderConfigReponseData.RenderImageScale.RenderImageResolution resolution in i.Resolution)
                {
                    if (CanUpTypeList.Contains(resolution.ID))
                    {
                        GameObject go = Instantiate(UpGraphPrefab, UpGrapContent);
                        UpGrapPrefabNode UpGrapNode = go.GetComponent<UpGrapPrefabNode>();
                        string propstr = null;
                        switch (resolution.ImageType)
                        {
                            case 1:
                                propstr = "预览图";
                                break;
                            case 2:
                                propstr = "高清图";
                                // Only HD and 4K rows receive an icon; other rows keep the
                                // prefab's sprite.
                                UpGrapNode.image.sprite = RenderHDImage;
                                break;
                            case 3:
                                propstr = "全景图";
                                break;
                            case 4:
                                propstr = "4K图";
                                UpGrapNode.image.sprite = Render4KImage;
                                break;
                            default:
                                break;
                        }
                        UpGrapNode.PropText.text = string.Format("{0} ({1}*{2})", propstr, resolution.Width, resolution.Height);
                        UpGrapNode.CoinText.text = string.Format("{0}渲染币", resolution.Coin);
                        UpGrapNode.toggle.group = UpGrapContent.GetComponent<ToggleGroup>();
                        // Selecting a row records its resolution ID, image type and coin cost; the
                        // cost is truncated to int.
                        UpGrapNode.toggle.onValueChanged.AddListener((a) =>
                        {
                            if (UpGrapNode.toggle.isOn)
                            {
                                NowResolutionId = resolution.ID;
                                NowImageType = resolution.ImageType;
                                NowCoin = (int)resolution.Coin;

                            }
                        });
                    }
                }
                // Switches on the first row, so a default choice is recorded without a click.
                if (UpGrapContent.childCount > 0)
                {
                    UpGrapContent.GetChild(0).GetComponent<Toggle>().isOn = true;
                }
                break;
            }
        }
    }

    //确认升级
    public void ConfirmUpGrap()
    {
        // The request is sent only when the chosen cost fits the coin balance; otherwise the click
        // does nothing.
        if (NowCoin <= Coincount)
        {
            PCController.pcController.IsRenderSave = true;
            PCController.pcController.personRenderWithNewResolution(ZFTools.GetCustomerID(), NowCloudRenderId, NowResolutionId, RenderWithNewResolutionCallBack); ;
        }
    }

    //分辨率渲染回调
    private void RenderWithNewResolutionCallBack(bool isState, RenderWithNewResolutionReponseData data)
    {
        // On success the task ID is tracked here and, when that window exists, in
        // RenderImagePanel. A placeholder photo-list entry is added under a new GUID, and that
        // GUID is mapped to the task, so a later failure can remove it.
        if (data.IsOperationSuccess)
        {
            CloseUpGrap();
            PCController.pcController.showAlertMessage(" 开始渲染，请在图片库查看渲染进度");
            int id = data.Result.RenderTaskID;
            renderTaskIDs.Add(id);
            if (UIBaseManger.GetWindow<RenderImagePanel>() != null)
            {
                UIBaseManger.GetWindow<RenderImagePanel>().renderTaskIDs.Add(id);
            }
            AddScreenshotRelationship Solution = new AddScreenshotRelationship();
            Solution.CloudRenderID = id;
            Solution.Type = NowImageType;
            Solution.gUID = Guid.NewGuid().ToString();
            tempGUID= Solution.gUID;
            renderGUIDs[id] = Solution.gUID;
            string json = LitJson.JsonMapper.ToJson(Solution);
            CUserInterface.userInterface.fnAddCloudRenderToPhotoList(json);
            starGetRenderingStatus(id, 0);
        }
        else
        {
            PCController.pcController.showAlertMessage("升级失败,请重试");
        }
    }

    /// <summary>
    /// 开启渲染状态获取
    /// </summary>
    /// <param name="renderID">渲染任务ID</param>
    /// <param name="progress">初始进度</param>
    public void starGetRenderingStatus(int renderID, int progress)
    {
        // Registers OnUpdate for polling unless RoomStyleAndType already reports IsRender; the
        // arguments are not read.
        if (!RoomStyleAndType.Instance.IsRender)
        {
            RoomStyleAndType.Instance.AddOnUpdate(OnUpdate);
        }
    }

    //计时器,发送渲染状态请求，渲染状态回调
    private void OnUpdate(float timer)
    {
        // Adds up frame time and sends one status request for every tracked task each time the
        // total passes 5 seconds. At 0.016 s per frame this happens about every 313 frames.
        _elpise += timer;
        if (_elpise > 5)
        {
            PCController.pcController.personRenderStatus(ZFTools.GetCustomerID(), renderTaskIDs, StatusCallBack);
            _elpise = 0;
        }
    }

    //渲染状态回调
    private void StatusCallBack(bool state, GetRenderProejctStatusReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            foreach (GetRenderProejctStatusReponseData StatusData in data.Result)
            {
                // Status 4 means the render failed and status 3 means it is done. Both remove the
                // task, and polling stops once no task is left. Any other status only reports its progress.
                if (StatusData.Status == 4)
                {
                    string failedGUID;
                    // Looks up the failed task's placeholder GUID; an unknown task gives an empty
                    // string, so renderAlert deletes no library entry.
                    tempGUID = renderGUIDs.TryGetValue(StatusData.ID, out failedGUID) ? failedGUID : string.Empty;
                    renderGUIDs.Remove(StatusData.ID);
                    renderAlert("渲染失败,请重新尝试.", false);
                    renderTaskIDs.Remove(StatusData.ID);//list
                    Instance.renderTaskIDs.Remove(StatusData.ID);

                }
                //获取进度
                else
                {
                    // Every status other than failure is forwarded as progress before the
                    // completion check.
                    ReturnProgressData(StatusData);
                    switch (StatusData.Status)
                    {
                        case 3:
                            renderGUIDs.Remove(StatusData.ID);
                            renderAlert("渲染完成", true);
                            renderTaskIDs.Remove(StatusData.ID);
                            Instance.renderTaskIDs.Remove(StatusData.ID);
                            break;
                        default:
                            continue;
                    }
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("获取渲染状态错误 : " + data.ErrorMessage);
        }
    }

    /// <summary>
    /// A failure deletes that task's placeholder; both outcomes show the message.
    /// </summary>
    private void renderAlert(string alertMessage, bool flag)
    {
        if (!flag)
        {
            // tempGUID holds the GUID of the task that failed, so only its placeholder image is deleted.
            CUserInterface.userInterface.fnDeleteSolutionTexture(tempGUID);
            // Removes the placeholder from the picture library only while that panel is active,
            // then clears tempGUID so the same GUID is not reused.
            if (!string.IsNullOrEmpty(tempGUID))
            {
                List<string> guids = new List<string>();
                guids.Add(tempGUID);
                if (UIBaseManger.GetWindow<PictureLibraryPanel>().isActiveAndEnabled)
                {
                    UIBaseManger.GetWindow<PictureLibraryPanel>().DeleteCallBack(guids, 1);
                }
                tempGUID = string.Empty;
            }

        }
        PCController.pcController.showAlertMessage(alertMessage);
        // Polling stops only when the task that finishes or fails here is the last one still in
        // renderTaskIDs; it is removed from the list right after this call.
        if (renderTaskIDs.Count <= 1)
            RoomStyleAndType.Instance.RemoveUpdate(OnUpdate);
    }


    //返回进度数据
    private void ReturnProgressData(GetRenderProejctStatusReponseData data)
    {
        // setRenderData is one shared object, overwritten on every call before it is serialized.
        setRenderData.RenderID = data.ID;

        // A finished task always reports 100, whatever Progress the server sent.
        if (data.Status == 3)
        {
            setRenderData.RenderProgress = 100;
        }
        else
        {
            setRenderData.RenderProgress = data.Progress;
        }

        setRenderData.ImageURL = data.ExportImageUrl;
        setRenderData.SmallImageURL = data.ExportSmallImageUrl;

        // Sends the progress as JSON to CUserInterface, and to the picture library when it is
        // open.
        string json = LitJson.JsonMapper.ToJson(setRenderData);
        CUserInterface.userInterface.fnChangeCloudRenderProgress(json);
        if (UIBaseManger.GetWindow<PictureLibraryPanel>() != null && UIBaseManger.GetWindow<PictureLibraryPanel>().gameObject.activeSelf)
        {
            UIBaseManger.GetWindow<PictureLibraryPanel>().setCurRenderProgress(data.Status, setRenderData);
        }
    }
    #endregion

    //关闭升级分辨率面板
    public void CloseUpGrap()
    {
        // DestroyImmediate removes the rows at once, so a rebuild in the same frame sees
        // childCount 0 and its GetChild(0) is a new row.
        for (int i = UpGrapContent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(UpGrapContent.GetChild(i).gameObject);
        }
        UpGraphPanel.SetActive(false);
    }

    //关闭界面
    public void Close()
    {
        // Reports every GUID deleted during this session with 1 before the list is cleared below.
        if (DeleteCallBack != null)
        {
            DeleteCallBack(deleGUID, 1);
        }
        url = null;
        Image.sprite = null;
        PhotoTexture = null;
        // Destroys the thumbnail nodes. Their toggle handlers go with them, so a reopen starts
        // with a fresh list.
        for (int i = ContTrans.childCount - 1; i >= 0; i--)
        {
            Destroy(ContTrans.GetChild(i).gameObject);
        }
        clickPhotoRightNodes.Clear();
        deleGUID.Clear();
        UpGrapList.Clear();
        // With the node list now empty, setting 0 disables both arrows; the lines that follow
        // re-enable them for the next Open.
        PageIndex = 0;
        NowResolutionId = 0;
        NowCloudRenderId = 0;
        NowImageType = 0;
        NowCoin = 0;
        // Stops every image load this panel started, so no late download writes into a hidden
        // panel.
        foreach (IEnumerator i in Coroutines)
        {
            StopCoroutine(i);
        }
        Coroutines.Clear();
        LeftBtn.interactable = true;
        RightBtn.interactable = true;
        gameObject.SetActive(false);
    }
    #endregion
}









#region 图片生成节点
/// <summary>
/// Holds the UI parts and the data for one thumbnail. Renderindex is the node's position in the
/// full RoomImage list, skipped entries included, not its position among the nodes.
/// </summary>
public class ClickPhotoRightNode : MonoBehaviour
{
    //渲染图选择按钮
    public Toggle SelectToggle;
    //渲染图
    public Image image;
    //渲染图类型提示
    public Text TypeText;
    //渲染图在列表中的索引
    public int Renderindex;
    //图片信息
    public RoomImage roomImage;
    //图片GUID
    public string imageID;
}
#endregion
