/*
 * Lets the user name a house layout solution, pick one of its rendered images as the main photo
 * and save it. Open parses the solution JSON, sizes a pool of image tiles through CreateImage,
 * fills each tile's label, highlight and guid, and starts a download coroutine per tile. Clicking
 * a tile stores its guid in recorGUID, which SaveClickHandle later applies to both the parsed
 * solution and ShareMethods.currentProgramData before handing the save to PCController. Close
 * stops the tracked downloads, resets tile sprites to the placeholder and clears the selection, so
 * each Open starts without old images or an old choice.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
public class SaveWithEditPanel : UIBase
{
    /// <summary>
    /// One pooled tile: the instantiated prefab, the guid of the texture it shows, the Image that
    /// receives the downloaded sprite, the main-photo highlight and the type label.
    /// </summary>
    public class MainImageNode
    {
        public GameObject item;
        public string guid;
        public Image image;
        public GameObject mask;//遮罩
        public Text TypeText;//类型
    }
    /// <summary>
    /// Guid of the tile the user clicked while the panel is open; empty means no choice was made,
    /// so saving keeps the main-photo flags as they were loaded.
    /// </summary>
    private string recorGUID = string.Empty;
    public Button CloseBtn;
    public Button SaveBtn;
    public InputField NameField;
    public Transform content;
    public GameObject imagePrefab;
    public PictureLibraryPage PageCtr;
    public Sprite PicLoad;

    private ClientsResponseData clientData { get; set; }
    private HouseLayoutSolutionDto dto { get; set; }
    private List<MainImageNode> _imagePool;//图片池
    /// <summary>
    /// Downloads started by Open, kept so Close can pass the same enumerators to StopCoroutine.
    /// </summary>
    public List<IEnumerator> Coroutines = new List<IEnumerator>();
    public override void Init()
    {
        //关闭
        CloseBtn.onClick.AddListener(() =>
        {
            // When the panel was reached from the design or new-build buttons and saveStatus is 0,
            // closing also clears both flags and loads the Scene_Personal scene; in every case the
            // panel itself closes.
            if (PCController.isDesignBtnClick ||PCController.isNewBuildBtnClick)
            {
                if (PCController.saveStatus== 0)
                {
                    PCController.isNewBuildBtnClick = false;
                    PCController.isDesignBtnClick = false;
                    SceneManager.LoadScene("Scene_Personal");
                }
            }
            Close();
        });//保存
        SaveBtn.onClick.AddListener(SaveClickHandle);

        // Pre-creates four hidden tiles; later calls only instantiate tiles beyond the pool's
        // current size.
        CreateImage(4);
    }
    /// <summary>
    /// 打开
    /// </summary>
    /// <param name="str"></param>
    public override void Open(string str)
    {
        base.Open(str);
        dto = JsonMapper.ToObject<HouseLayoutSolutionDto>(str);
        if (string.IsNullOrEmpty(dto.name))
        {
            // With no stored name, a default is built from a fixed prefix plus the current time
            // formatted as yyMMddHHmm, ten digits.
            NameField.text = "效果图" + DateTime.Now.ToString("yyMMddHHmm");
        }
        else
        {
            NameField.text = dto.name;//default name
        }
        // CreateImage returns false only when imagePrefab is missing, and then no tile is filled.
        if (CreateImage(dto.solutionTextures.Count))
        {
            for (int i = 0; i < dto.solutionTextures.Count; i++)
            {
                // Only snapshots (type 0) or renders whose cloud progress reached 100 are made
                // visible; the others stay hidden but still receive a guid, a download and a click
                // handler.
                if (dto.solutionTextures[i].CloudRenderProgress == 100 || dto.solutionTextures[i].Type == 0)
                {
                    this._imagePool[i].item.SetActive(true);
                    switch (dto.solutionTextures[i].Type)
                    {
                        case 0: this._imagePool[i].TypeText.text = "快照图"; break;
                        case 1: this._imagePool[i].TypeText.text = "预览图"; break;
                        case 2: this._imagePool[i].TypeText.text = "高清图"; break;
                        case 3: this._imagePool[i].TypeText.text = "全景图"; break;
                        case 4: this._imagePool[i].TypeText.text = "4K图"; break;
                        case 5:this._imagePool[i].TypeText.text = "全屋漫游"; break;
                    }
                    // The highlight starts on the texture marked as main photo in the incoming
                    // data.
                    if (dto.solutionTextures[i].isMainPhoto)
                    {
                        this._imagePool[i].mask.SetActive(true);
                    }
                    else
                    {
                        this._imagePool[i].mask.SetActive(false);
                    }
                }
                this._imagePool[i].guid = dto.solutionTextures[i].gUID;
                // The enumerator is stored before it starts so Close can stop this exact
                // coroutine.
                Coroutines.Add(SaveWithEditPanelLoadSprite(dto.solutionTextures[i].SmallImageUrl, this._imagePool[i].image));
                StartCoroutine(Coroutines[Coroutines.Count - 1]);
                EventTriggerListener.Get(this._imagePool[i].item).onClick = ClickCallBack;
            }
        }
        PageCtr.ChangePage(1);
        // Without a selected client, a new client object with a fresh GUID is passed to the save
        // call.
        clientData = ZFTools.GetCurSelectClientDataJsonStr();
        if (clientData == null)
        {
            clientData = new ClientsResponseData();
            clientData.GUID = Guid.NewGuid().ToString();
        }
    }
    /// <summary>
    /// 点击大图回调
    /// </summary>
    /// <param name="go"></param>
    private void ClickCallBack(GameObject go)
    {
        int dex;
        // Tile names are their pool indexes, assigned in CreateImage, so the name maps straight
        // back to _imagePool.
        if (int.TryParse(go.name, out dex))
        {
            recorGUID = _imagePool[dex].guid;
            // The highlight follows the guid rather than the clicked tile, so every tile holding
            // the chosen guid lights up and all others go dark.
            foreach (MainImageNode item in _imagePool)
            {
                if (item.guid == recorGUID)
                {
                    item.mask.SetActive(true);
                }
                else
                {
                    item.mask.SetActive(false);
                }
            }
        }

    }
    /// <summary>
    /// 创建图片
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private bool CreateImage(int count)
    {
        if (imagePrefab == null)
        {
            return false;
        }
        if (_imagePool == null)
        {
            _imagePool = new List<MainImageNode>();
        }
        // Grows the pool up to count and never shrinks it; for example a pool of 4 with count 6
        // creates tiles named 4 and 5.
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
            // The prefab must contain children named Image (the highlight) and Type, whose first
            // child holds the label Text.
            node.mask = item.transform.Find("Image").transform.gameObject;
            node.TypeText = item.transform.Find("Type").GetChild(0).GetComponent<Text>();
            _imagePool.Add(node);
        }
        // Every tile, old or new, is hidden here; Open decides which ones to show.
        for (int i = 0; i < _imagePool.Count; i++)
        {
            _imagePool[i].item.SetActive(false);
        }
        return true;
    }
    private IEnumerator SaveWithEditPanelLoadSprite(string url, Image image)
    {
        if (!string.IsNullOrEmpty(url) && image != null)
        {
            WWW www = new WWW(url);
            yield return www;
            // On a failed request the tile keeps its current sprite, which after Close is the
            // PicLoad placeholder.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Texture2D tem = www.texture;
                // The whole texture becomes the sprite, pivoted at its centre.
                Sprite sprite = Sprite.Create(tem, new Rect(0, 0, tem.width, tem.height), new Vector2(0.5f, 0.5f));
                image.sprite = sprite;
            }
        }
    }
    /// <summary>
    /// 保存
    /// </summary>
    private void SaveClickHandle()
    {
        PCController.isDesignBtnClick = false;
        dto.name = NameField.text;
        if (!string.IsNullOrEmpty(recorGUID))
        {
            // Flags are written by index into both lists, so currentProgramData.solutionTextures
            // must hold at least as many entries, in the same order, as the parsed solution.
            for (int i = 0; i < dto.solutionTextures.Count; i++)
            {
                if (dto.solutionTextures[i].gUID == recorGUID)
                {
                    dto.solutionTextures[i].isMainPhoto = true;
                    ShareMethods.currentProgramData.solutionTextures[i].isMainPhoto = true;
                }
                else
                {
                    dto.solutionTextures[i].isMainPhoto = false;
                    ShareMethods.currentProgramData.solutionTextures[i].isMainPhoto = false;
                }
            }
        }
        // The loading overlay is shown before the save request; the edited name is also copied to
        // the shared program data and PCController.effectName.
        LoadingPanel.loadingPanel.openLoading();
        ShareMethods.currentProgramData.name = dto.name;
        PCController.effectName = dto.name;
        PCController.pcController.saveHouseLayoutSolution(dto, this.clientData, null);
    }

    public override void Close()
    {
        for (int i = 0; i < Coroutines.Count; i++)
        {
            StopCoroutine(Coroutines[i]);
        }
        Coroutines.Clear();
        base.Close();
        // Sprites go back to the placeholder and the selection is cleared so the next Open shows
        // neither old images nor an old choice.
        ClearPoolImage();
        recorGUID = string.Empty;
    }
    /// <summary>
    /// 清空对象池里的图片
    /// </summary>
    public void ClearPoolImage()
    {
        foreach (MainImageNode item in _imagePool)
        {
            item.image.sprite = PicLoad;
        }
    }
}
