/*
 * Shows one page of a server-side material list, builds an item per material with its thumbnail
 * and company logo, and downloads missing thumbnails one at a time. Setting PageIndex updates the
 * buttons and calls LoadMaterails, which clears the items and the download queue and then requests
 * the page. The prev and next buttons and the typed page field all set PageIndex this way. The
 * response sets PageCount and calls CreateMaterials, which uses a thumbnail cached at
 * materialsPath or queues its URL for ChangeMatPanellLoadImage. That coroutine writes each
 * download to the same path. SetPageState must set the category, page size, type and search text
 * first, and it restarts at page 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ChangeMatPageCtl : MonoBehaviour
{
    public GameObject ChangeMatPrefab;
    public Transform ParentTrans;
    public Image dragImage;
    public Button PreBtn;
    public Button NextBtn;
    public InputField pageIndexField;
    public Text PageCountText;
    [HideInInspector]
    public int PageCount;
    [HideInInspector]
    public int categoryID;
    [HideInInspector]
    public int PageNum;
    [HideInInspector]
    public int Type;
    [HideInInspector]
    public string SearchChar;
    public GameObject BigShowObj;
    public Image bigshowImage;
    public Image bigshowLogoImage;
    public Text bigshowName;
    public Text bigshowBrand;


    /// <summary>
    /// Starts at 1. Only writes through the PageIndex setter trigger a reload; SetBtnState reads
    /// this field directly.
    /// </summary>
    private int pageindex = 1;
    /// <summary>
    /// Queue of thumbnails still to download. Each entry holds "url", "image" (the item's Image)
    /// and "name" (the material ID, used as the cache folder). The coroutine consumes it from the
    /// front.
    /// </summary>
    private List<Dictionary<string, object>> waitLoading = new List<Dictionary<string, object>>();
    /// <summary>
    /// Raised once per request, so only the newest request's callback is applied.
    /// </summary>
    private int materialsRequestId = 0;
    /// <summary>
    /// 当前页数
    /// </summary>
    public int PageIndex
    {
        get { return pageindex; }
        // Every assignment reloads the page, even one that repeats the current value.
        set
        {
            pageindex = value;
            SetBtnState();
            LoadMaterails();
        }
    }

    /// <summary>
    /// Pre is off on page 1 and Next is off on the last page. With PageCount 1 both are off; with
    /// PageCount 3 on page 2 both are on.
    /// </summary>
    public void SetBtnState()
    {
        if (pageindex == 1)
        {
            PreBtn.interactable = false;
        }
        else
        {
            PreBtn.interactable = true;
        }
        if (PageIndex == PageCount)
        {
            NextBtn.interactable = false;
        }
        else
        {
            NextBtn.interactable = true;
        }
    }

    public void Start()
    {
        PreBtn.onClick.AddListener(() =>
        {
            PageIndex--;
        });
        NextBtn.onClick.AddListener(() =>
        {
            PageIndex++;
        });
        // Typed values are clamped into 1..PageCount. With PageCount 4, "9" becomes 4, and "0" or
        // "-2" becomes 1. Text that isn't a number is ignored.
        pageIndexField.onEndEdit.AddListener((a) =>
        {
            int num = 0;
            if (int.TryParse(pageIndexField.text, out num))
            {
                num = num >= 1 ? (num <= PageCount ? num : PageCount) : 1;
                PageIndex = num;
            }
        });
    }

    public void SetPageState(int id, int num, int type, string searchchar)
    {
        categoryID = id;
        PageNum = num;
        Type = type;
        SearchChar = searchchar;
        // PageCount drops to 1 until the response gives the real count, so Next stays disabled
        // while the first page loads.
        PageCount = 1;
        PageIndex = 1;
    }

    void LoadMaterails()
    {
        DestroyTransPrefab();
        waitLoading.Clear();
        // Started by name so CloseRestPageCtl can stop it by the same name. StartCoroutine needs
        // an active GameObject, hence the check.
        if (gameObject.activeSelf)
            StartCoroutine("ChangeMatPanellLoadImage");
        // Keeps the page field in step with the index even when the change came from the buttons.
        pageIndexField.text = PageIndex.ToString();
        // The lambda captures this request's number. If page 2 is sent as request 5 and page 3 as
        // request 6, a late reply to request 5 fails the comparison and is dropped.
        int requestId = ++materialsRequestId;
        PCController.pcController.personGetMaterials(categoryID, PageIndex, PageNum, Type, SearchChar, (s, d) =>
        {
            if (requestId == materialsRequestId)
                MaterialsCallBack(s, d);
        });
    }

    /// <summary>
    /// Children are destroyed from the last index down, so removing one never shifts the ones still
    /// to visit. Unloading unused assets and collecting afterwards frees the thumbnails the old
    /// items held.
    /// </summary>
    public void DestroyTransPrefab()
    {
        if (ParentTrans.childCount >= 1)
        {
            for (int j = ParentTrans.childCount - 1; j >= 0; j--)
            {
                DestroyImmediate(ParentTrans.GetChild(j).gameObject);
            }
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Handed to every item as its setBigSHow delegate. The logo is scaled to fit inside a 168×45
    /// box with its aspect ratio kept. A 400×200 logo would be 168×84 at full width, which is too
    /// tall, so it becomes 90×45. An 800×100 logo becomes 168×21.
    /// </summary>
    public void SetBigShow(Sprite sprite, Sprite Logo, string name, string brand)
    {
        bigshowImage.sprite = sprite;
        if (Logo != null)
        {
            bigshowLogoImage.gameObject.SetActive(true);
            int width = Logo.texture.width;
            int height = Logo.texture.height;
            float defaultWidth = 168;
            float defaultHeight = 45;

            if (defaultWidth / width * height > defaultHeight)
            {
                bigshowLogoImage.GetComponent<RectTransform>().sizeDelta = new Vector2(defaultHeight / height * width, defaultHeight);
            }
            else
            {
                bigshowLogoImage.GetComponent<RectTransform>().sizeDelta = new Vector2(defaultWidth, defaultWidth / width * height);
            }
            bigshowLogoImage.sprite = Logo;
        }
        else
        {
            bigshowLogoImage.gameObject.SetActive(false);
            bigshowLogoImage.sprite = null;
        }

        bigshowName.text = name;
        bigshowBrand.text = brand;
    }

    private void MaterialsCallBack(bool state, MaterialsReponseResultData data)
    {
        // The reply can arrive after this panel was destroyed or hidden, and then nothing is
        // built.
        if (this == null || gameObject == null || !gameObject.activeSelf)
        {
            return;
        }
        // Replies are also dropped when the sculpture editor isn't in mini-model material editing.
        if (data != null && EditSculptureFurredCeiling.Instance != null && EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial == true)
        {
            if (state && data.IsOperationSuccess)
            {
                if (data.Result.Materials != null && data.Result.Materials.Count > 0)
                {
                    // Rounds up, so a RecordCount of 23 with PageNum 10 gives 3 pages. An empty
                    // result shows a toast and leaves PageCount as it was.
                    PageCount = Mathf.CeilToInt((float)data.Result.RecordCount / PageNum);
                    PageCountText.text = string.Format("/{0}", PageCount);
                    SetBtnState();
                    CreateMaterials(data.Result.Materials);
                }
                else
                {
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("暂无材质", 0);
                }
            }
            else
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
            }
        }
    }

    /// <summary>
    /// Each item gets the big-preview hooks, its name, its ID and its favourite flag from the
    /// material data.
    /// </summary>
    private void CreateMaterials(List<MaterialLibraryData> jsonData)
    {
        if (jsonData.Count > 0)
        {
            foreach (MaterialLibraryData matData in jsonData)
            {
                GameObject temp = Instantiate(ChangeMatPrefab, ParentTrans);
                ChangeMatItem matitem = temp.GetComponent<ChangeMatItem>();
                matitem.setBigSHow = SetBigShow;
                matitem.DragImage = dragImage;
                matitem.BigShowObj = BigShowObj;
                matitem.NameText.text = matData.Name;
                matitem.ID = matData.ID;
                matitem.SpriteSet = matData.IsCustomerFavorite;

                // A click applies the material to the part selected in ChangeMatNodePanel and
                // refreshes that panel with the item's current sprite texture. It then records the
                // material with type 7, the type ChangeMatPanel uses for its third tab's list. A
                // failed record only shows a toast.
                matitem.ClickBtn.onClick.AddListener(() =>
                {
                    // 贴图替换
                    if (UIBaseManger.GetWindow<ChangeMatNodePanel>().CurSelectMat != null)
                    {
                        ShareMethods.shareMethods.miniModelChangMaterial.changeMiniModelMaterial(matData, UIBaseManger.GetWindow<ChangeMatNodePanel>().CurSelectMat);
                        UIBaseManger.GetWindow<ChangeMatNodePanel>().ChangeMatRefresh(matData, matitem.Image.sprite.texture);
                        PCController.pcController.personAddFavorite(ZFTools.GetCustomerID(), 7, matitem.ID, (n, data) =>
                        {
                            if (n && data.IsOperationSuccess)
                            {

                            }
                            else
                            {
                                CSencesController.Instance.fnNewAlertCommonToast3DToIOS(string.Format("添加到已使用失败，请检查网络状况{0}", data.ErrorMessage), 0);
                            }
                        });
                    }
                    else
                    {
                        CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先选择替换部分，或将材质拖拽至替换位置", 0);
                    }
                });

                // The keys written here are the ones ChangeMatPanellLoadImage reads back.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic["url"] = matData.DisplayImageUrl;
                dic["image"] = matitem.Image;
                dic["name"] = matData.ID;

                bool isLoad = false;
                string fileName = Path.GetFileName(matData.DisplayImageUrl);
                string path = materialsPath(matData.ID.ToString(), fileName);
                // A thumbnail already cached under this material's ID is shown at once at 126×126;
                // otherwise the item waits in the download queue.
                if (DisplaySprite(path) != null)
                {
                    matitem.Image.sprite = DisplaySprite(path);
                    matitem.Image.rectTransform.sizeDelta = new Vector2(126, 126);
                    isLoad = true;
                }
                if (!isLoad)
                {
                    waitLoading.Add(dic);
                }

                // Logos are read only from local disk at Logos/<CompanyID>/<CompanyID>.png. The
                // logo is fitted into a 55×15 box, so a 100×100 logo becomes 15×15. Without the
                // file, the logo is hidden.
                string LogoPath = ZFTools.GeneralPath + "/Logos/" + matData.CompanyID + "/" + matData.CompanyID + ".png";
                if (ZFTools.isExit(LogoPath))
                {
                    matitem.LogoImage.gameObject.SetActive(true);
                    matitem.LogoImage.sprite = ZFTools.DisplaySprite(LogoPath);
                    int width = matitem.LogoImage.sprite.texture.width;
                    int height = matitem.LogoImage.sprite.texture.height;

                    float defaultWidth = 55;
                    float defaultHeight = 15;

                    if (defaultWidth / width * height > defaultHeight)
                    {
                        matitem.LogoImage.GetComponent<RectTransform>().sizeDelta = new Vector2(defaultHeight / height * width, defaultHeight);
                    }
                    else
                    {
                        matitem.LogoImage.GetComponent<RectTransform>().sizeDelta = new Vector2(defaultWidth, defaultWidth / width * height);
                    }
                }
                else
                {
                    matitem.LogoImage.gameObject.SetActive(false);
                }
            }
            // Started once, after every item has been queued, so one run works through the whole
            // page.
            if (gameObject.activeSelf)
                StartCoroutine("ChangeMatPanellLoadImage");
        }
    }

    /// <summary>
    /// Downloads the queue head with WWW and waits for it to finish. On success it saves the bytes
    /// to materialsPath, so the next CreateMaterials reads them from disk, and shows the texture at
    /// 126×126. The entry is then removed whether or not the download worked.
    /// </summary>
    IEnumerator ChangeMatPanellLoadImage()
    {

        if (this == null || gameObject == null || !enabled)
        {
            yield return null;
        }
        else
        {
            // Takes the head of the queue and removes it once the download finishes, whether or not
            // it succeeded.
            while (waitLoading.Count > 0)
            {
                Dictionary<string, object> dic = waitLoading[0];
                string url = dic["url"].ToString();
                Image image = dic["image"] as Image;
                string name = dic["name"].ToString();

                WWW www = new WWW(url);

                yield return www;

                // The image can be destroyed while waiting, in which case nothing is applied.
                if (www.isDone && string.IsNullOrEmpty(www.error) && image != null)
                {
                    string fileName = Path.GetFileName(url);
                    string path = materialsPath(name, fileName);
                    ShareMethods.CreateAssetsFile(path, www.bytes, www.bytes.Length);

                    Texture2D tex2D = www.texture;
                    Sprite sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
                    image.sprite = sprite;
                    image.rectTransform.sizeDelta = new Vector2(126, 126);
                }
                // Removal is by reference, so if LoadMaterails cleared the queue during the wait,
                // nothing is removed and the loop ends.
                waitLoading.Remove(dic);
                // Unloads after each download to keep memory down while a page is loading.
                Resources.UnloadUnusedAssets();
            }
        }
    }

    /// <summary>
    /// Called by ChangeMatPanel when another tab is chosen. Emptying the queue ends even a run that
    /// can't be stopped here, because its loop stops at the next check.
    /// </summary>
    public void CloseRestPageCtl()
    {
        waitLoading.Clear();
        if (gameObject != null && gameObject.activeSelf)
        {
            StopCoroutine("ChangeMatPanellLoadImage");
        }
    }

    string materialsPath(string idStr, string fileName)
    {
        string path = null;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = Application.dataPath.Replace("Assets", "AssetBundles") + "/Materials/" + idStr + "/" + fileName;
        }
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = (Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\Materials\\" + idStr + "\\" + fileName);
            path = path.Replace("/", "\\");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/APP/Others/Materials/" + idStr + "/" + fileName;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            path = CSencesController.strAndroidPath + "Others/Materials/" + idStr + "/" + fileName;
        }
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            path = Application.persistentDataPath + "/App/" + "Others/Materials" + "/" + idStr + "/" + fileName;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("materialsPath 22 path=" + path, false);
        return path;
    }

    /// <summary>
    /// Returns null when no cached file exists; otherwise it returns a full-size sprite with a
    /// centred pivot.
    /// </summary>
    Sprite DisplaySprite(string url)
    {
        Sprite tureSprite = null;

        Texture2D tureTexture = ReadTexture(url);
        if (tureTexture != null)
        {
            tureSprite = Sprite.Create(tureTexture, new Rect(0, 0, tureTexture.width, tureTexture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            return null;
        }

        return tureSprite;
    }

    /// <summary>
    /// Reads the whole file into memory, and LoadImage then replaces the 2×2 placeholder texture
    /// with the decoded size.
    /// </summary>
    Texture2D ReadTexture(string url)
    {
        if (!File.Exists(url))
        {
            return null;
        }
        FileStream fs = new FileStream(url, FileMode.Open, FileAccess.ReadWrite);
        //设置当前流的位置
        fs.Seek(0, SeekOrigin.Begin);
        //把 bytes流 里面的内容，全部转换成二进制流数据
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, bytes.Length);
        //关闭流
        fs.Close();
        fs.Dispose();
        fs = null;//让fs被gc清除


        //我们要把这些二进制流，转换成Texture2D对象（Texture的子集）
        //1.新建一个Texture2D对象，由于此时不知道这个图片的宽和高是多少，暂时不指定宽和高，所以后两个参数可以不填写
        Texture2D texture2D = new Texture2D(2, 2);
        //2.texture2D.LoadImage(bytes);方法把二进制文件数据转换成Texture2D对象 
        bool isLoad = texture2D.LoadImage(bytes);
        //3.由于 texture2D对象在内存上并没有构建出来，如果想要返回一个渲染后的texture2D对象 
        //调用下面的texture2D.Apply();方法，在内存中构建texture2D对象
        texture2D.Apply();

        return texture2D;
    }

}
