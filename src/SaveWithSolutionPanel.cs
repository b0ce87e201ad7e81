/*
 * Lets the user rename a house layout solution, pick which of its images is the main one, and save
 * it. Open fills a pool of image tiles from Result, labels each by its type and loads each
 * thumbnail in a tracked coroutine; clicking a tile records its GUID in recorGUID. Saving
 * downloads the solution JSON from Result.JsonUrl, writes it to a local file, applies the new name
 * and main-photo choice, and hands it to PCController. Result must be set before each Open,
 * because Close clears it along with the selection, the thumbnails and any running loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;
using ZenFulcrum.EmbeddedBrowser;
using System.Linq;
//保存户型方案

public class SaveWithSolutionPanel : UIView {

    #region Private Variables
    public Button CloseBtn, SaveBtn;

    public InputField NameField;

    public Transform content;

    public GameObject imagePrefab;

    public PictureLibraryPage PageCtr;

    public Sprite PicLoad;

    /// <summary>
    /// Tiles reused across openings; the tile at index i is the GameObject named i, which
    /// ClickCallBack relies on.
    /// </summary>
    private List<MainImageNode> _imagePool;

    /// <summary>
    /// GUID of the tile clicked since the last Close; empty means nothing was picked and the
    /// downloaded main-photo flags are kept.
    /// </summary>
    private string recorGUID = string.Empty;
    
    /// <summary>
    /// Every thumbnail coroutine started by Open, kept so Close can stop each one by its enumerator
    /// before the tiles are reset.
    /// </summary>
    public List<IEnumerator> Coroutines = new List<IEnumerator>();

    #endregion

    #region Private Class

    public class MainImageNode
    {
        public GameObject item;

        public string guid;

        public Image image;

        public GameObject mask;

        public Text TypeText;
    }

    #endregion

    #region Public Fields

    public GetHouseLayoutSolutionDetailReponseData Result { get; set; }

    #endregion

    #region Unity Lifecycle

    public override void Init()
    {
        // Leaving after a design or new-build entry with saveStatus 0 clears both flags and
        // returns to Scene_Personal; in every case the panel then closes.
        CloseBtn.onClick.AddListener(() =>
        {
            if (PCController.isDesignBtnClick || PCController.isNewBuildBtnClick)
            {
                if (PCController.saveStatus == 0)
                {
                    PCController.isNewBuildBtnClick = false;
                    PCController.isDesignBtnClick = false;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Personal");

                    
                }
            }
            Close();
        }

        );

        SaveBtn.onClick.AddListener(SaveClickHandle);

        // Pre-creates four tiles so a small solution needs no instantiation on first Open.
        CreateImage(4);
    }



    /// <summary>
    /// 打开方案保存界面.
    /// </summary>
    public override void Open()
    {
        base.Open();

        // An empty name gets a default made of the fixed prefix plus the current time as two-digit
        // year, month, day, hour and minute.
        if (string.IsNullOrEmpty(Result.Name))
        {
            NameField.text = "效果图" + DateTime.Now.ToString("yyMMddHHmm");
            
        }
        else
        {
            NameField.text = Result.Name;
        }

        // CreateImage grows the pool to the image count and hides every tile, so tiles beyond the
        // current images stay hidden; it returns false only when no prefab is set, and then
        // nothing is shown.
        if (CreateImage(Result.Images.Count))
        {
            for (int i = 0; i < Result.Images.Count; i++)
            {
                _imagePool[i].item.SetActive(true);

                // Types 0 to 5 each map to a label; any other value leaves whatever text the tile
                // had from an earlier opening.
                switch (Result.Images[i].Type)
                {
                    case 0:
                        _imagePool[i].TypeText.text = "快照图";
                        break;
                    case 1:
                        _imagePool[i].TypeText.text = "预览图";
                        break;
                    case 2:
                        _imagePool[i].TypeText.text = "高清图";
                        break;
                    case 3:
                        _imagePool[i].TypeText.text = "全景图";
                        break;
                    case 4:
                        _imagePool[i].TypeText.text = "4K图";
                        break;
                    case 5:
                        _imagePool[i].TypeText.text = "全屋漫游";
                        break;
                }

                // The mask marks the image stored as main in the downloaded result.
                if (Result.Images[i].IsMainImage)
                {
                    _imagePool[i].mask.SetActive(true);
                }
                else
                {
                    _imagePool[i].mask.SetActive(false);
                }

                _imagePool[i].guid = Result.Images[i].GUID;

                // The enumerator is stored before starting so the same instance can later be
                // passed to StopCoroutine.
                Coroutines.Add(SaveWithSolutionPanelLoadSprite(Result.Images[i].SmallImageURL, _imagePool[i].image));
                StartCoroutine(Coroutines[Coroutines.Count -1]);

                EventTriggerListener.Get(_imagePool[i].item).onClick = ClickCallBack;

            }
            PageCtr.ChangePage(1);
        }
    }
    #endregion


    #region Mouse Delegate
    void ClickCallBack(GameObject go)
    {
        // Tile names are their pool indexes, so a name that is not a number is ignored.
        int index;
        if (int.TryParse(go.name, out index))
        {
            recorGUID = _imagePool[index].guid;

            // Masks are matched by GUID, so every tile sharing the chosen GUID is highlighted and
            // all others are cleared.
            foreach (var node in _imagePool)
            {
                if (node.guid == recorGUID)
                {
                    node.mask.SetActive(true);
                }
                else
                {
                    node.mask.SetActive(false);
                }
            }
        }
    }
    #endregion

    #region Private Methodss

    private bool CreateImage(int count)
    {
        // Without a prefab nothing can be built; Open treats false as nothing to show.
        if (imagePrefab == null) return false;

        if(_imagePool == null)_imagePool = new List<MainImageNode>();

        #region 对象池

        // Only the shortfall is created: with 4 tiles and count 6, tiles 4 and 5 are added; with
        // count 2, none.
        for (int i = _imagePool.Count; i < count; i++)
        {
            GameObject item = Instantiate(imagePrefab);
            item.name = i.ToString();

            item.transform.SetParent(content);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            MainImageNode node = new MainImageNode();
            node.item = item;
            node.image = item.GetComponent<Image>();
            // The prefab must have children named Image and Type, or Find returns null and the
            // following access throws.
            node.mask = item.transform.Find("Image").transform.gameObject;
            node.TypeText = item.transform.Find("Type").GetChild(0).GetComponent<Text>();
            _imagePool.Add(node);
        }

        for (int i = 0; i < _imagePool.Count; i++)
        {
            _imagePool[i].item.SetActive(false);
        }

        #endregion

        return true;
    }

    IEnumerator SaveWithSolutionPanelLoadSprite(string url, Image image)
    {
        WWW www = new WWW(url);
        yield return www;

        // A failed download leaves the tile's current sprite in place.
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D tx2d = www.texture;
            // The sprite spans the whole texture with a centred pivot.
            Sprite sprite = Sprite.Create(tx2d, new Rect(0, 0, tx2d.width, tx2d.height), new Vector2(.5f, .5f));
            image.sprite = sprite;
        }
    }

    #endregion
    
    #region Mouse Events
    private void SaveClickHandle()
    {
        StartCoroutine(saveHouse());
    }

    private IEnumerator saveHouse()
    {
        #region MyRegion
        // The loading overlay opens here and is closed in this method only on failure.
        LoadingPanel.loadingPanel.openLoading();
        WWW www = new WWW(Result.JsonUrl);
        yield return www;
        #endregion

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            //下载成功.
            var jsonStr = www.text;
            HouseLayoutSolutionDto houseLayoutSolution = JsonMapper.ToObject<HouseLayoutSolutionDto>(jsonStr);

            // The JSON is also written to a local .txt named by the solution GUID; standalone
            // Windows and macOS players use the panorama path instead, and that path is passed on
            // in fileNameList.
            var logPath = ShareMethods.ReturnChoosePath(houseLayoutSolution.gUID + ".txt", "0");
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                logPath = ShareMethods.ReturnPanoramaChoosePath(houseLayoutSolution.gUID + ".txt", "0");

            }

            ShareMethods.CreateU3dLogFile(logPath, jsonStr);

            List<string> fileNameList = new List<string>();
            fileNameList.Add(logPath);

            houseLayoutSolution.name = NameField.text;

            // With no tile clicked the main-photo flags stay as downloaded; otherwise exactly the
            // textures whose GUID matches recorGUID become main.
            if (!string.IsNullOrEmpty(recorGUID))
            {
                for (int i = 0; i < houseLayoutSolution.solutionTextures.Count; i++)
                {
                    if (houseLayoutSolution.solutionTextures[i].gUID == recorGUID)
                    {
                        houseLayoutSolution.solutionTextures[i].isMainPhoto = true;
                    }
                    else
                    {
                        houseLayoutSolution.solutionTextures[i].isMainPhoto = false;
                    }
                }
            }


            ClientsResponseData data = new ClientsResponseData();

            // The request carries the solution's user GUID with a fixed ID of 1.
            data.GUID = Result.SolutionUserGUID;
            data.ID = 1;

            PCController.pcController.saveHouseLayoutSolution(houseLayoutSolution, data, fileNameList);

        }
        else
        {
            ZFTools.AlertTips("数据获取失败,请重试", 1f);
            LoadingPanel.loadingPanel.closeLoading();
            Close();
        }
       
    }

    #endregion

    #region Public Methods
    public override void Close()
    {
        // Stops every thumbnail load first so none can set a sprite after the placeholders are
        // restored.
        foreach (var item in Coroutines)
        {
            StopCoroutine(item);
        }

        Coroutines.Clear();
        base.Close();
        ClearPoolImage();
        recorGUID = string.Empty;
        // Clearing Result means the next Open needs a fresh Result.
        Result = null;
    }




    #endregion

    #region  PublicMethods

    public void ClearPoolImage()
    {
        // Placeholders are restored rather than tiles destroyed, keeping the pool for reuse.
        foreach (var node in _imagePool)
        {
            node.image.sprite = PicLoad;
        }
    }


    #endregion
}
