/*
 * Keeps one cache of downloaded textures, keyed by URL, on a single object that survives scene
 * loads. DownloadTextureByURL answers from the cache when it can and otherwise starts the Download
 * coroutine. That coroutine stores each successful result before it calls back. clearTextureByURL
 * drops a cached entry and destroys its texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads textures by URL once and keeps them until cleared; lives across scene loads.
/// </summary>
public class UnityDownloadTexture : MonoBehaviour
{
    public delegate void DownloadTextureByURLCallBack(string url, bool isError, Texture2D tex, GameObject textureGObj);

    /// <summary>
    /// Set either by the first read of unityDownloadTexture or by Awake; Awake removes any second
    /// component.
    /// </summary>
    static UnityDownloadTexture instance;
    /// <summary>
    /// Only successful downloads are stored. A texture destroyed elsewhere compares equal to null
    /// in Unity, so the check in DownloadTextureByURL downloads that URL again.
    /// </summary>
    readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    public static UnityDownloadTexture unityDownloadTexture
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UnityDownloadTexture");
                instance = go.AddComponent<UnityDownloadTexture>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    /// <summary>
    /// A texture already loaded answers at once; otherwise the callback comes when the download
    /// ends, with isError set on failure.
    /// </summary>
    public void DownloadTextureByURL(string url, GameObject textureGObj, DownloadTextureByURLCallBack callBack)
    {
        Texture2D tex;
        // An empty or null url skips the cache and goes to Download, which reports it as an error.
        if (!string.IsNullOrEmpty(url) && textures.TryGetValue(url, out tex) && tex != null)
        {
            if (callBack != null)
            {
                callBack(url, false, tex, textureGObj);
            }
            return;
        }
        StartCoroutine(Download(url, textureGObj, callBack));
    }

    IEnumerator Download(string url, GameObject textureGObj, DownloadTextureByURLCallBack callBack)
    {
        if (string.IsNullOrEmpty(url))
        {
            if (callBack != null)
            {
                callBack(url, true, null, textureGObj);
            }
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        bool isError = !string.IsNullOrEmpty(www.error);
        Texture2D tex = isError ? null : www.texture;
        if (!isError)
        {
            textures[url] = tex;
        }
        if (callBack != null)
        {
            callBack(url, isError, tex, textureGObj);
        }
    }

    public void clearTextureByURL(string url)
    {
        Texture2D tex;
        if (url != null && textures.TryGetValue(url, out tex))
        {
            textures.Remove(url);
            if (tex != null)
            {
                // Callbacks received this same cached object, so a texture handed out earlier is
                // destroyed for its holders as well.
                Destroy(tex);
            }
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // This removes only the component; its GameObject stays.
            Destroy(this);
            return;
        }
        instance = this;
    }

}
