/*
 * Displays a solution image at full size, either a given texture or one downloaded from a URL,
 * with buttons to close, save and share. GetRenderImage runs the downloads, keeps only the latest
 * downloaded texture and destroys the previous one. Close stops downloads, destroys that texture
 * and resets the share state. Sharing builds a QR code from imageURL and works only after the
 * six-argument ViewFullImage has set renderType above -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadSolutionImagePanel : UIView
{
   
    public Button clostBtn;
    public Button downLoadBtn;
    public Button shareBtn;

    public RawImage image;

    Texture2D loadTexture;
    Texture2D downloadedTexture;
    public GameObject mask;
    public string imageURL;
    int renderType = -1;

    public override void Init()
    {


        clostBtn.onClick.AddListener(() =>
        {
            Close();
         });

        downLoadBtn.onClick.AddListener(() =>
        {
            // Saving is offered only in the Windows editor or player; elsewhere a tip is shown.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                SelectPicturePanel.Instance.SaveProject(loadTexture);
            else
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("改功能暂时不能使用");
        });
        shareBtn.onClick.AddListener(() =>
        {
            if (renderType <= -1)
                return;

            if (!string.IsNullOrEmpty(imageURL))
            {
                QrCodeManger.Instance.InitializeQC(imageURL);
            }            
        });
        

        mask.SetActive(false);

    }

    /// <summary>
    /// Shows the texture directly, leaving imageURL and renderType unchanged.
    /// </summary>
    public void ViewFullImage(Texture2D smallTexture)
    {
        image.texture = smallTexture;
        loadTexture = smallTexture;
    }

    /// <summary>
    /// 3维漫游预览
    /// </summary>
    /// <param name="imageUrl">web链接</param>
    /// <param name="roomGuid">空间guid</param>
    /// <param name="solutionGuid">方案guid</param>
    /// <param name="imageGuid">图片guid</param>
    /// <param name="renderType">方案类型</param>
    /// <param name="smallTexture">缩略图</param>
    public void ViewFullImage(string imageUrl,string roomGuid,string solutionGuid,string imageGuid,int renderType,Texture2D smallTexture = null)
    {
       
        // The loading mask stays until a thumbnail is shown or a download succeeds. The activeSelf
        // check matters because a coroutine cannot start on an inactive object.
        mask.SetActive(true);

        if (smallTexture != null)
        {
            image.texture = smallTexture;
            loadTexture = smallTexture;
            mask.SetActive(false);
        }
        else if (!string.IsNullOrEmpty(imageUrl) && gameObject.activeSelf)
        {
            StartCoroutine(GetRenderImage(imageUrl));
        }

        // Stored even when a thumbnail was used, so sharing still has the web link.
        imageURL = imageUrl;

        this.renderType = renderType;

    }

    public void ViewFullImage(string bigUrl, Texture2D smallTexture)
    {
        mask.SetActive(true);
       
        if (!string.IsNullOrEmpty(bigUrl) && gameObject.activeSelf)
        {
            StartCoroutine(GetRenderImage(bigUrl));
        }
    }

    IEnumerator GetRenderImage(string str)
    {
        WWW www = new WWW(str);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            
            Texture2D texture = www.texture;
            // Only textures this panel downloaded are destroyed here; textures passed in by
            // callers are left alone.
            if (downloadedTexture != null)
                Destroy(downloadedTexture);
            downloadedTexture = texture;
            image.texture = texture;
            loadTexture = texture;
            mask.SetActive(false);
        }
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
        StopAllCoroutines();
        loadTexture = null;
        image.texture = null;
        if (downloadedTexture != null)
        {
            Destroy(downloadedTexture);
            downloadedTexture = null;
        }

        imageURL = null;
        // Back at -1, sharing is off until the next six-argument ViewFullImage.
        renderType = -1;
        mask.SetActive(false);
    }

}
