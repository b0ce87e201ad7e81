/*
 * Shows library pictures one at a time, loading each URL with WWW into a RawImage, with buttons to
 * step back and forth and to delete. SetTextureNew keeps its own copy of the URL list. Show clamps
 * the index, updates the counter and buttons, and starts a load. DeleteCurrent removes the picture
 * from the scene, from that copy and, through the callback, from the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The photo library's viewer: one picture at full size with previous/next and delete. A deletion
/// goes to the scene and back to the library through the delete callback.
/// </summary>
public class PictureDetailPanel : UIBase
{
    public RawImage showImage;
    public Text titleText;
    public Text indexText;
    public Button closeBtn, lastBtn, nextBtn, deleteBtn;
    List<PictureLibraryNode> nodes;
    List<string> urls;
    int current;
    Action<List<string>, int> deleteCallBack;

    public override void Init()
    {
        closeBtn.onClick.AddListener(Close);
        lastBtn.onClick.AddListener(() => Show(current - 1));
        nextBtn.onClick.AddListener(() => Show(current + 1));
        deleteBtn.onClick.AddListener(DeleteCurrent);
    }

    /// <summary>
    /// urls are the library's screenshots; count is how many of them are shown.
    /// </summary>
    public void SetTextureNew(List<PictureLibraryNode> nodes, bool isRenderImage, List<string> urls, int index, int count, Action<List<string>, int> deleteCallBack)
    {
        this.nodes = nodes;
        // The copy holds the first count URLs, or fewer when the list is shorter, so deleting here
        // leaves the caller's list untouched.
        this.urls = new List<string>(urls.GetRange(0, Mathf.Min(count, urls.Count)));
        this.deleteCallBack = deleteCallBack;
        titleText.text = isRenderImage ? "效果图" : "截图";
        Open(string.Empty);
        transform.SetAsLastSibling();
        Show(index);
    }

    void Show(int index)
    {
        if (urls == null || urls.Count == 0)
        {
            Close();
            return;
        }
        current = Mathf.Clamp(index, 0, urls.Count - 1);
        indexText.text = string.Format("{0}/{1}", current + 1, urls.Count);
        lastBtn.interactable = current > 0;
        nextBtn.interactable = current < urls.Count - 1;
        // Stopping earlier loads keeps a slow previous picture from replacing the one now
        // selected.
        StopAllCoroutines();
        StartCoroutine(Load(urls[current]));
    }

    IEnumerator Load(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            showImage.texture = www.texture;
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("图片加载失败", 2.5f);
        }
    }

    void DeleteCurrent()
    {
        string url = urls[current];
        PictureLibraryNode node = nodes == null ? null : nodes.Find(n => n != null && n.imagePath == url);
        if (node == null)
        {
            // A URL with no matching node is left in place and nothing is deleted.
            return;
        }
        CUserInterface.userInterface.fnDeleteSolutionTexture(node.guid);
        urls.RemoveAt(current);
        if (deleteCallBack != null)
        {
            deleteCallBack(new List<string> { node.guid }, 1);
        }
        // Showing the same index moves on to the next picture. After the last one is deleted, the
        // clamp steps back: with 3 pictures, deleting index 2 shows index 1. An emptied list
        // closes the panel.
        Show(current);
    }
}
