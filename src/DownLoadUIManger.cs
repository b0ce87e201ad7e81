using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 需要挂载到预配件 方案预览缩略图
/// </summary>
public class DownLoadUIManger : MonoBehaviour {

    public delegate void LoadCallBack(Texture2D texture);

    #region 资源展示界面下载管理

    public LoadCallBack loadCallBack;

    static DownLoadUIManger instance;

    /// <summary>
    /// Created on first access. DontDestroyOnLoad on the component keeps its GameObject alive
    /// across scene loads.
    /// </summary>
    public static DownLoadUIManger Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("DownLoadUIManger");
                instance = obj.AddComponent<DownLoadUIManger>();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    const string exterion = "/ClientMenu";

    List<string> wiatLoading = new List<string>();

    List<string> loading = new List<string>();

    public string ClientMenuPath
    {
        get
        {
            return Application.persistentDataPath + "/App/ClientMenu";
        }
    }

    /// <summary>
    /// 为null分享下载的文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="productID"></param>
    /// <param name="image"></param>
    /// <param name="isBigShow">判断是否大图展示</param>
    /// <param name="BigShowLoading"></param>
    public void DownLoadTexture(string url, Image image, string productID = "",bool isBigShow = false, GameObject BigShowLoading = null)
    {
        if(!ZFTools.IsCurrentScene(1)) //加个判断场景 ，备开启线程也在执行场景切换之前
        {
            return;
        }
        // Null, empty and very short URLs (under 5 characters) are dropped without any change to
        // the image.
        if (string.IsNullOrEmpty(url) || url.Length <5)
        {
            return;
        }
        List<string> urllist = new List<string>();
        urllist.Add(url);
        // The local name here is only the URL's file name. For example, ".../a/1.png" and
        // ".../b/1.png" both map to ClientMenu/1.png.
        if (string.IsNullOrEmpty(productID))
        {
            string newPath = ClientMenuCreatePath;
            string s_fileNameExt = Path.GetFileName(url);
            FileInfo filet = new FileInfo(newPath + s_fileNameExt);
            if (filet.Exists)
            {
                image.sprite = DisplaySprite(newPath + s_fileNameExt);
                if(BigShowLoading != null)
                {
                    BigShowLoading.SetActive(false);
                }
            }
            else
                StartCoroutine(LoadTexture(url, productID, image,isBigShow, BigShowLoading));
            return;
        }

        if (isContain(url, productID))
        {
            string sourcePath = localUrl(url, productID);
            sourcePath = sourcePath.Replace("file://", string.Empty);
            image.sprite = DisplaySprite(sourcePath);
            // Thumbnails that are not big-show are recentred and forced to 135x135.
            if(!isBigShow)
            {
                image.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                image.GetComponent<RectTransform>().sizeDelta = new Vector2(135, 135);
            }
            if (BigShowLoading != null)
            {
                BigShowLoading.SetActive(false);
            }
        }
        else
        {
            StartCoroutine(LoadTexture(url, productID, image,isBigShow, BigShowLoading));
        }
    }


    /// <summary>
    /// Returns null when the file is missing, and a full-size sprite with a centred pivot
    /// otherwise.
    /// </summary>
    Sprite DisplaySprite(string url)
    {
        Sprite sprite= null;
        Texture2D texture2d = ReadTexture(url);
        if (texture2d != null)
        {
            sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));

        }
        else
        {
            return null;
        }
        return sprite;
    }

    /// <summary>
    /// Reads the whole file into memory and decodes it.
    /// </summary>
    Texture2D ReadTexture(string url)
    {
        if (!File.Exists(url))
        {
            return null;
        }
        FileStream files = new FileStream(url, FileMode.Open);
        files.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[files.Length];

        files.Read(bytes, 0, bytes.Length);

        files.Close();
        files.Dispose();
        files = null;
        // LoadImage replaces this 2x2 placeholder size with the decoded image's size.
        Texture2D texture2D = new Texture2D(2, 2);
        bool isPng = texture2D.LoadImage(bytes);
        texture2D.Apply();
        return texture2D;
    }

    void SaveImage(Texture2D texture,string url)
    {
        byte[] bytes = texture.EncodeToPNG();
        File.WriteAllBytes(url, bytes);
    }

    /// <summary>
    /// Each call starts one download. On any WWW error nothing is saved, the image is unchanged and
    /// BigShowLoading stays visible.
    /// </summary>
    IEnumerator LoadTexture(string url, string productID, Image image,bool isBigShow = false, GameObject BigShowLoading = null)
    {
        WWW www = new WWW(url);

        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            if (string.IsNullOrEmpty(productID))
            {
                string s_fileNameExt = Path.GetFileName(url);
                string path = ClientMenuCreatePath + s_fileNameExt;
                path = path.Replace("/", @"\");
                File.WriteAllBytes(path, www.bytes);
                Texture2D texture2d = www.texture;
                if (image != null)
                {
                    image.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                }
            }
            else
            {
                // Writes the downloaded bytes to the product's path so the next DownLoadTexture
                // finds them through isContain.
                string path =ShareMethods.ReturnChoosePath(url, productID);
                FileInfo filet = new FileInfo(path.Replace("file://",string.Empty));
                ShareMethods.CreateAssetsFile(path.Replace("file://", string.Empty), www.bytes, www.bytes.Length);

                Texture2D texture2d = www.texture;
                if (image != null)
                {
                    image.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                    if (!isBigShow)
                    {
                        image.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                        image.GetComponent<RectTransform>().sizeDelta = new Vector2(135, 135);
                    }
                }
            }
            if (BigShowLoading != null)
            {
                BigShowLoading.SetActive(false);
            }
        }
    }

    public string localUrl(string url, string productID)
    {
        return  ShareMethods.ReturnChoosePath(url, productID);
    }

    private bool isContain(string url, string id)
    {
        string path = localUrl(url, id);
        path = path.Replace("file://", string.Empty);
        FileInfo filet = new FileInfo(path);
        return filet.Exists;
    }

    /// <summary>
    /// Creates the folder on demand and ends with a slash, so a file name can be appended directly.
    /// </summary>
    private string ClientMenuCreatePath
    {
        get
        {
            if (!Directory.Exists(ClientMenuPath))
            {
                Directory.CreateDirectory(ClientMenuPath);
            }

            return ClientMenuPath + "/";
        }
    }

    #endregion
}
