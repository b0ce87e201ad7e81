/*
 * Shows the room's images in two tabs: render outputs (entries with Type above 0) and screenshots
 * (all other entries). Open clears the old nodes and lists, then asks the host interface for the
 * photo list. When that list arrives, createGObjByData stores the JSON, splits RLibray.RoomImages
 * by type, and CreatePicture builds one node per entry. Each thumbnail loads in a coroutine kept
 * in Coroutines, so Close can stop them all. setCurRenderProgress updates the progress labels of
 * unfinished cloud renders and fills in their results. Selection mode collects GUIDs in
 * deleteGUID, and deletion removes the matching entries and rebuilds through Refresh.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
#region 图片库面板
/// <summary>
/// 图片库界面
/// </summary>
public class PictureLibraryPanel : UIBase {
    public Button closeBtn;
    public Button editorBtn;
    public Button delBtn;
    public Button RenderBtn;
    public Button ShotBtn;
    public Transform GreenLine;
    public GameObject RenderParent;
    public GameObject ShotParent;
    public Transform renderParent;
    public Transform pictureParent;
    public PictureLibraryPage RenderPageCtr;
    public PictureLibraryPage ShotPageCtr;
    public GameObject picturePrefab;
    /// <summary>
    /// Label colour of the inactive tab; the active tab's label uses ZFTools.BrandGreen instead.
    /// </summary>
    private Color TextColor = new Color(109f / 255f, 114f / 255f, 120 / 255f);
    public string CloudPanorama { get; private set; }
    /// <summary>
    /// GUIDs of nodes ticked in selection mode; emptied whenever EditorState changes value.
    /// </summary>
    private List<string> deleteGUID = new List<string>();
    /// <summary>
    /// Entries with Type greater than 0 (render outputs); pictureImage gets every other entry, so
    /// Type 0 and any negative Type land there.
    /// </summary>
    private List<RoomImage> renderImage = new List<RoomImage>();
    private List<RoomImage> pictureImage = new List<RoomImage>();
    private List<PictureLibraryNode> _renderNode = new List<PictureLibraryNode>();
    private List<PictureLibraryNode> _picNode = new List<PictureLibraryNode>();
    /// <summary>
    /// Cached small-image URL of the solution's main photo; SetMainImage fills it only while empty,
    /// and Close empties it again.
    /// </summary>
    private string mainImageSmallURL = string.Empty;
    /// <summary>
    /// Distinct full image paths in node order, passed to the detail panel; renderUrl also leaves
    /// out panoramas (Type 3).
    /// </summary>
    private List<string> pictureUrl = new List<string>();
    private List<string> renderUrl = new List<string>();
    public List<IEnumerator> Coroutines = new List<IEnumerator>();
    /// <summary>
    /// Maps a cloud render ID to the progress label of its unfinished node, so setCurRenderProgress
    /// can find the label later; a duplicate ID keeps the most recently created label.
    /// </summary>
    private Dictionary<int, Text> curRenderGObj = new Dictionary<int, Text>();
    private bool editorState;
    public bool EditorState {
        get { return editorState; }
        set {
            // Setting the same value is a no-op, which keeps deleteGUID intact on redundant sets.
            if (editorState == value)
                return;
            editorBtn.GetComponentInChildren<Text>().text = value ? "取消" : "选择";
            foreach (var item in _renderNode) {
                // Nodes showing the main photo never get the selection toggle, so the main photo
                // cannot be queued for deletion.
                if (!item.isMainImage)
                    item.SelectImageState(value);
            }
            for (int i = 0; i < _picNode.Count; i++) {
                if (!_picNode[i].isMainImage)
                    _picNode[i].SelectImageState(value);
            }
            deleteGUID.Clear();
            delBtn.gameObject.SetActive(value);
            editorState = value;
        }
    }
    public override void Init() {
        closeBtn.onClick.AddListener(() => {
            // Leaving selection mode before closing drops any pending selection and hides the
            // delete button.
            if (EditorState)
                EditorState = false;
            Close();
        });

        RenderBtn.onClick.AddListener(() => {
            // Clicking the tab that is already active does nothing, which avoids replaying the
            // underline tween.
            if (RenderParent.activeSelf)
                return;
            if (EditorState) {
                EditorState = false;
            }
            RenderParent.SetActive(true);
            ShotParent.SetActive(false);
            RenderBtn.GetComponentInChildren<Text>().color = ZFTools.BrandGreen;
            ShotBtn.GetComponentInChildren<Text>().color = TextColor;
            // Slides the green underline to x = -72.8 under the render tab in 0.2 s; the shot tab
            // uses 57.5.
            GreenLine.DOLocalMoveX(-72.8f, 0.2f);
        });
        ShotBtn.onClick.AddListener(() => {
            if (ShotParent.activeSelf)
                return;
            if (EditorState) {
                EditorState = false;
            }
            RenderParent.SetActive(false);
            ShotParent.SetActive(true);
            ShotBtn.GetComponentInChildren<Text>().color = ZFTools.BrandGreen;
            RenderBtn.GetComponentInChildren<Text>().color = TextColor;
            GreenLine.DOLocalMoveX(57.5f, 0.2f);

        });
        editorBtn.onClick.AddListener(() => {
            EditorState = !EditorState;
        });
        delBtn.onClick.AddListener(() => {
            string[] ary = deleteGUID.ToArray();
            // GUIDs are joined with underscores, so ["a","b"] is sent as "a_b".
            String str = String.Join("_", ary);
            CUserInterface.userInterface.fnDeleteSolutionTexture(str);
            // DeleteCallBack receives this same list object, so it must run before
            // deleteGUID.Clear(); otherwise it would see an empty list and return without removing
            // anything.
            DeleteCallBack(deleteGUID,2);
            deleteGUID.Clear();
            EditorState = false;
        });
        delBtn.gameObject.SetActive(false);
    }
    private void SetMainImage() {
        if (string.IsNullOrEmpty(mainImageSmallURL)) {
            // The loop does not stop at the first match, so if several textures are flagged as the
            // main photo, the last one wins.
            for (int i = 0; i < ShareMethods.currentProgramData.solutionTextures.Count; i++) {
                if (ShareMethods.currentProgramData.solutionTextures[i].isMainPhoto) {
                    mainImageSmallURL = ShareMethods.currentProgramData.solutionTextures[i].SmallImageUrl;
                }
            }
        }
    }
    public override void Open(string str = "") {
        base.Open(str);
        UnityToPC.unityToPC.OpenEffectPictureLibraryType = 0;
        if (GlobalObject.camera3D != null && ShareMethods.is3D) {
            // Turns off orbit rotation of the 3D camera while the panel is open; Close turns it
            // back on.
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
        }
        if (renderParent.childCount > 0) {
            // Children are destroyed from the last index down, and DestroyImmediate removes each
            // one at once, so childCount and the remaining indices stay valid during the loop.
            for (int i = renderParent.childCount - 1; i >= 0; i--) {
                DestroyImmediate(renderParent.GetChild(i).gameObject);
            }
        }
        if (pictureParent.childCount > 0) {
            for (int i = pictureParent.childCount - 1; i >= 0; i--) {
                DestroyImmediate(pictureParent.GetChild(i).gameObject);
            }
        }
        renderImage.Clear();
        pictureImage.Clear();
        pictureUrl.Clear();
        renderUrl.Clear();
        // Nodes are not built here; they are built when the requested data comes back through
        // createGObjByData.
        CUserInterface.userInterface.fnEffectPictureLibrary("PhotoList");
    }
    public void createGObjByData(string str) {
        this.JsonValue = str;
        // Entries are appended, not replaced, so this relies on Open having cleared renderImage
        // and pictureImage first.
        foreach (var item in RLibray.RoomImages) {
            if (item.Type > 0) {
                renderImage.Add(item);
            } else {
                pictureImage.Add(item);
            }
        }
        CreatePicture();
    }
    /// <summary>
    /// Builds one node per list entry under parent and records them in tempNode. The type argument
    /// (0 for screenshots, 1 for renders) only decides which URL list receives each image path.
    /// </summary>
    private void Create(List<RoomImage> list, Transform parent, List<PictureLibraryNode> tempNode, int type) {
        tempNode.Clear();
        int index = 0;
        for (int i = 0; i < list.Count; i++) {
            GameObject g = Instantiate(picturePrefab, parent);
            // The node name is later parsed as an int by ClickPictureBacak. For non-panoramas it
            // is a counter that skips panoramas, the same way renderUrl does. A panorama at i = 2
            // is named "2110" instead.
            if (list[i].Type != 3) {
                g.name = index.ToString();
                index++;
            } else {
                g.name = i.ToString() + "110";
            }
            g.transform.localEulerAngles = Vector3.zero;
            g.transform.localScale = Vector3.one;
            PictureLibraryNode p = g.GetComponent<PictureLibraryNode>();
            if (p == null) {
                p = g.AddComponent<PictureLibraryNode>();
            }
            p.cloudRenderID = list[i].CloudRenderID;
            p.index = i;
            p.guid = list[i].imageID;
            p.soltionGuid = list[i].HouseGUID;
            p.roomgGUid = list[i].RoomGUID;
            p.type = list[i].Type;
            p.imagePath = list[i].imagepath;
            // Removing the handler before adding it keeps a reused component from firing the
            // callback twice.
            p.CallBack -= new Action<GameObject>(ClickPictureBacak);
            p.CallBack += new Action<GameObject>(ClickPictureBacak);
            p.GetComponentInChildren<Text>().text = string.Empty;
            // Empty strings still start the loader, which just clears the sprite; isMainImage is
            // set only when a small URL exists.
            if (list[i].SmallImageUrl != null) {
                Coroutines.Add(PictureLibraryPanelLoadSprite(list[i].SmallImageUrl, p.ImageShow, p.LoadingImage));
                StartCoroutine(Coroutines[Coroutines.Count - 1]);
                if (list[i].SmallImageUrl == mainImageSmallURL) {
                    p.isMainImage = true;
                } else {
                    p.isMainImage = false;
                }
            }
            if (!string.IsNullOrEmpty(list[i].imagepath) && type > 0) {
                // Paths already in the list are skipped, so the URL lists hold each path once.
                if (list[i].Type != 3 && !renderUrl.Contains(list[i].imagepath)) {
                    renderUrl.Add(list[i].imagepath);
                }
            } else if (!string.IsNullOrEmpty(list[i].imagepath) && type == 0 && !pictureUrl.Contains(list[i].imagepath)) {
                pictureUrl.Add(list[i].imagepath);
            }
            p.SelectCallBack -= new Action<GameObject, bool>(ClickPictureSelectBack);
            p.SelectCallBack += new Action<GameObject, bool>(ClickPictureSelectBack);
            Text progressText = g.GetComponentInChildren<Text>();
            progressText.fontSize = 25;
            // An unfinished cloud render shows its percentage, or a waiting label while the
            // progress is still 0. Its label is registered under the render ID for later updates.
            if (list[i].CloudRenderID > 0 && list[i].CloudRenderProgress < 100) {
                if (list[i].CloudRenderProgress != 0) {
                    progressText.text = list[i].CloudRenderProgress + "%";
                } else {
                    progressText.text = "正在渲染...";
                }
                if (!curRenderGObj.ContainsKey(list[i].CloudRenderID)) {
                    curRenderGObj.Add(list[i].CloudRenderID, progressText);
                } else {
                    curRenderGObj[list[i].CloudRenderID] = progressText;
                }
            }
            // The badge is shown first and hidden only for Type 0; types outside 0 to 5 keep
            // whatever text the prefab carries.
            p.ShowType.transform.parent.gameObject.SetActive(true);
            switch (p.type) {
                case 0:
                    p.ShowType.transform.parent.gameObject.SetActive(false);
                    break;
                case 1:
                    p.ShowType.text = "预览图";
                    break;
                case 2:
                    p.ShowType.text = "高清图";
                    break;
                case 3:
                    p.ShowType.text = "全景图";
                    break;
                case 4:
                    p.ShowType.text = "4K图";
                    break;
                case 5:
                    p.ShowType.text = "全屋漫游";
                    break;
            }
            if (list[i].CloudRenderProgress < 100) {
                // Each unfinished render is moved to the front as it is created, so later entries
                // end up ahead of earlier ones. With unfinished entries at i = 3 and i = 5, node 5
                // ends up first.
                g.transform.SetSiblingIndex(0);
            }
            tempNode.Add(p);
        }
    }
    public void setCurRenderProgress(int status, SetRenderProgressData setData) {
        // Unity's overloaded null check also treats a label destroyed by Refresh as null, so a
        // stale entry is skipped here.
        if (curRenderGObj.Count > 0 && curRenderGObj.ContainsKey(setData.RenderID) && curRenderGObj[setData.RenderID] != null) {
            Text progressText = curRenderGObj[setData.RenderID];
            progressText.fontSize = 25;
            // Status 0 means the render is still queued and shows a fixed queue message; any other
            // status shows the reported percentage.
            if (status == 0) {
                progressText.text = "排队1人,请稍等";
            } else {
                progressText.text = setData.RenderProgress + "%";
            }
            // On completion the mask child and label are hidden. The result URLs are copied into
            // the matching renderImage entry, and the matching node gets its GUIDs and a fresh
            // thumbnail load. If no entry matches, the node receives empty GUIDs and is treated as
            // a non-panorama.
            if (setData.RenderProgress >= 100) {
                GameObject mask = ShareMethods.GetSubGameObjectBySubName(progressText.gameObject, "mask");
                if (mask != null) {
                    mask.SetActive(false);
                }
                progressText.gameObject.SetActive(false);
                int imageType = 0;
                string imageID = string.Empty;
                string roomGUID = string.Empty;
                string houseGUID = string.Empty;
                foreach (var item in renderImage) {
                    if (item.CloudRenderID == setData.RenderID) {
                        item.CloudRenderProgress = 100;
                        item.imagepath = setData.ImageURL;
                        item.SmallImageUrl = setData.SmallImageURL;
                        imageType = item.Type;
                        imageID = item.imageID;
                        roomGUID = item.RoomGUID;
                        houseGUID = item.HouseGUID;
                    }
                }
                foreach (var node in _renderNode) {
                    if (node.cloudRenderID == setData.RenderID) {
                        node.imagePath = setData.ImageURL;
                        node.guid = imageID;
                        node.roomgGUid = roomGUID;
                        node.soltionGuid = houseGUID;
                        Coroutines.Add(PictureLibraryPanelLoadSprite(setData.SmallImageURL, node.ImageShow, node.LoadingImage));
                        StartCoroutine(Coroutines[Coroutines.Count - 1]);
                        if (imageType != 3) {
                            renderUrl.Add(setData.ImageURL);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Keeps renderImage and pictureImage and only rebuilds the nodes and URL lists from them,
    /// which is how DeleteCallBack makes removals visible.
    /// </summary>
    public void Refresh() {
        pictureUrl.Clear();
        renderUrl.Clear();
        if (renderParent.childCount > 0) {
            for (int i = renderParent.childCount - 1; i >= 0; i--) {
                DestroyImmediate(renderParent.GetChild(i).gameObject);
            }
        }
        if (pictureParent.childCount > 0) {
            for (int i = pictureParent.childCount - 1; i >= 0; i--) {
                DestroyImmediate(pictureParent.GetChild(i).gameObject);
            }
        }
        CreatePicture();
    }
    private void CreatePicture () {
        // The main photo URL must be known before Create runs, because Create compares each
        // thumbnail URL against it to set isMainImage.
        SetMainImage();
        Create(pictureImage, pictureParent, _picNode, 0);
        Create(renderImage, renderParent, _renderNode, 1);
        RenderPageCtr.ChangePage(1);
        ShotPageCtr.ChangePage(1);
    }
    private void ClickPictureBacak(GameObject go) {
        // Parsing the name works for panorama names too ("2110" parses as 2110), but the index is
        // only used in the screenshot branch.
        int index = int.Parse(go.name);
        PictureLibraryNode p = go.GetComponent<PictureLibraryNode>();
        // Clicks are ignored until the thumbnail has loaded, or when it failed to load.
        if (p.ImageShow.sprite == null)
            return;
        if (p != null) {
            if (p.type == 3) {
                // A panorama stored as an .html page is shown as a QR code and opened directly.
                // Any other panorama first needs the PC controller to produce a link, and the
                // callback closes the loading panel before showing the result.
                if (p.imagePath.ToLower().EndsWith(".html")) {
                    QrCodeManger.Instance.InitializeQC(p.imagePath);
                    try {
                        OpenInBrowser(p.imagePath);
                    } catch (Exception) {
                        ZFTools.AlertTips("浏览器打开失败，请扫描二维码查看", 1);
                    }
                } else {
                    RenderHousePanoramaRequestData data = new RenderHousePanoramaRequestData();
                    data.RoomGUID = string.Empty;
                    data.SolutionGUID = string.Empty;
                    data.ImageGUID = p.guid;
                    data.ImageURL = p.imagePath;
                    ZFTools.OpenLoadingPanel("正在生成链接,请稍候...");
                    if (data != null && !string.IsNullOrEmpty(p.imagePath)) {
                        PCController.pcController.personRenderHousePanorama(data, (bool success, RenderHousePanoramaReponseData tempData) => {
                            ZFTools.CloseLoadingPanel();
                            if (success && tempData.IsOperationSuccess) {
                                QrCodeManger.Instance.InitializeQC(tempData.Result);
                                try {
                                    OpenInBrowser(tempData.Result);
                                } catch (Exception) {
                                    ZFTools.AlertTips("浏览器打开失败，请扫描二维码查看", 1);
                                }
                            } else {
                                ZFTools.AlertTips("生成失败" + tempData.ErrorMessage, 1);
                            }
                        });
                    } else {
                        // With an empty image path no request is sent, so the loading panel is
                        // closed right away.
                        ZFTools.CloseLoadingPanel();
                    }
                }
            } else if (p.type == 5 && !string.IsNullOrEmpty(p.imagePath)) {
                QrCodeManger.Instance.InitializeQC(p.imagePath);
                try {
                    OpenInBrowser(p.imagePath);
                } catch (Exception) {
                    ZFTools.AlertTips("浏览器打开失败，请扫描二维码查看", 1);
                }
            } else if (p.type > 0) {
                // Other render types hand the whole render list and the clicked GUID to the photo
                // viewer, then close this panel.
                ClickPhotoPanel.Instance.Open(renderImage, p.guid);
                Close();
            } else {
                // Screenshots open the detail panel at this node's index, passing DeleteCallBack
                // so deletions made there remove entries here and rebuild the nodes.
                UIBaseManger.GetWindow<PictureDetailPanel>().SetTextureNew(_picNode, false, pictureUrl, index, pictureUrl.Count, DeleteCallBack);
            }
        }
    }
    /// <summary>
    /// Throws ArgumentException unless the string is an absolute http or https URI; every caller
    /// catches it and tells the user to scan the QR code instead.
    /// </summary>
    private static void OpenInBrowser(string url) {
        Uri uri;
        if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) {
            throw new ArgumentException("url");
        }
        System.Diagnostics.Process.Start(uri.AbsoluteUri);
    }
    void ClickPictureSelectBack(GameObject go, bool state) {
        PictureLibraryNode p = go.GetComponent<PictureLibraryNode>();
        if (p != null) {
            if (state) {
                deleteGUID.Add(p.guid);
            } else {
                // List.Remove drops only the first occurrence of the GUID.
                deleteGUID.Remove(p.guid);
            }
        }
    }
    public void DeleteCallBack(List<string> guid, int type) {
        // An empty list returns early, so no Refresh happens.
        if (guid.Count <= 0)
            return;
        // Both lists are walked backwards, so Remove does not shift entries that are still to be
        // checked; the inner break stops at the first matching GUID.
        for (int i = renderImage.Count - 1; i >= 0; i--) {
            for (int j = 0; j < guid.Count; j++) {
                if (renderImage[i].imageID.Equals(guid[j])) {
                    // A render still in progress is cancelled through RenderImagePanel before its
                    // entry is removed.
                    if (renderImage[i].CloudRenderProgress < 100) {
                        UIBaseManger.GetWindow<RenderImagePanel>().CloseRender(renderImage[i].CloudRenderID);
                    }
                    renderImage.Remove(renderImage[i]);
                    break;
                }
            }
        }
        for (int i = pictureImage.Count - 1; i >= 0; i--) {
            for (int j = 0; j < guid.Count; j++) {
                if (pictureImage[i].imageID.Equals(guid[j])) {
                    pictureImage.Remove(pictureImage[i]);
                    break;
                }
            }
        }
        Refresh();
    }
    /// <summary>
    /// Parses JsonValue again on every read, so changes to the returned object are not kept.
    /// </summary>
    public RoomImageLibrary RLibray {
        get {
            return JsonMapper.ToObject<RoomImageLibrary>(JsonValue);
        }
    }
    private RoomImage FindIndex(string imageID) {
        return renderImage.Find((n) => { return imageID == n.imageID; });
    }
    private void RemoveType(int type, ref List<PictureLibraryNode> temp) {
        IEnumerable<PictureLibraryNode> result = _renderNode.Where(m => m.type != type);
        temp = result.ToList();

    }
    private IEnumerator PictureLibraryPanelLoadSprite(string str, Image image, GameObject loading) {
        // An empty URL clears the sprite and finishes after one frame.
        if (string.IsNullOrEmpty(str)) {
            image.sprite = null;
            yield return 0;
            yield break;
        }
        WWW www = new WWW(str);
        yield return www;
        // On a failed download the sprite is cleared, but the loading indicator stays visible.
        if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
            image.sprite = null;
            yield break;
        }
        Texture2D tex = www.texture;
        Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        if (image != null) {
            Vector2 maxSize = new Vector2(290f, 210f);
            RectTransform rect = image.GetComponent<RectTransform>();
            // Fits the texture into a 290 x 210 box and keeps its aspect ratio. A 1000 x 500
            // texture becomes 290 x 145, and a 300 x 600 texture becomes 105 x 210.
            if (tex.width > tex.height) {
                rect.sizeDelta = new Vector2(maxSize.x, tex.height * maxSize.x / tex.width);
            } else {
                rect.sizeDelta = new Vector2(tex.width * maxSize.y / tex.height, maxSize.y);
            }
            image.sprite = sprite;
        }
        if (loading != null) {
            loading.SetActive(false);
        }
    }
    public override void Close() {
        // Resets to the render tab so the next Open starts there.
        RenderParent.SetActive(true);
        ShotParent.SetActive(false);
        RenderBtn.GetComponentInChildren<Text>(true).color = ZFTools.BrandGreen;
        ShotBtn.GetComponentInChildren<Text>(true).color = TextColor;
        GreenLine.DOLocalMoveX(-72.8f, 0.2f);
        base.Close();
        mainImageSmallURL = string.Empty;
        if (renderUrl.Count > 0) {
            renderUrl.Clear();
        }
        if (pictureUrl.Count > 0) {
            pictureUrl.Clear();
        }
        if (GlobalObject.camera3D != null && ShareMethods.is3D) {
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
        }
        // Stops every thumbnail loader started since the last Close, so none of them touch nodes
        // after the panel closes.
        foreach (var routine in Coroutines) {
            StopCoroutine(routine);
        }
        Coroutines.Clear();
    }
}
#endregion
