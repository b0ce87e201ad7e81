/*
 * Wraps the StandaloneFileBrowser native dialogs so the app can load a PNG or JPG from disk into a
 * Texture2D, and save a texture, a URL or a PDF export to a user-chosen path. A single lazily
 * created instance is shared through Instance. OpenDiaogBack stores the caller's callback in a
 * field, and the open dialog's asynchronous completion reads that field. Each save method opens
 * its own save dialog and acts only when a non-empty path comes back.
 */
using SFB;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SelectPicturePanel
{
    /// <summary>
    /// Receives the URL passed to SaveProject and the path the user picked, and does the actual
    /// saving.
    /// </summary>
    public delegate void SaveProjectCallback(string url, string savePath);
    private static SelectPicturePanel _instance;
    public static SelectPicturePanel Instance
    {
        get
        {
            // The instance is created on first access and reused afterwards.
            if (_instance == null)
            {
                _instance = new SelectPicturePanel();
            }
            return _instance;
        }
    }


    /// <summary>
    /// The open dialog's completion reads this field when it fires, so it invokes whichever
    /// callback was stored most recently.
    /// </summary>
    private Action<Texture2D, string, bool> CallBack;
    public void OpenDiaogBack(Action<Texture2D, string, bool> callback)
    {
        // Stored before the dialog opens because the asynchronous completion reads it rather than
        // taking the callback as a parameter.
        CallBack = callback;
        OpenDialog();
    }

    private void OpenDialog()
    {
        // These stay null on cancel, so the callback then receives (null, null, false).
        Texture2D texture = null;
        string imagePath = null;

        ExtensionFilter[] extensionList = new[] {
                new ExtensionFilter("Image Files", "png","jpg")
            };

        StandaloneFileBrowser.OpenFilePanelAsync("打开文件", string.Empty, extensionList, false,
          (string[] paths) =>
          {
              string pathsStr = string.Empty;

              // An empty path array means the user closed the dialog without choosing a file.
              if (paths.Length == 0)
              {
                  if (CallBack != null)
                  {
                      CallBack(texture, imagePath, false);
                  }
              }
              else
              {
                  foreach (string path in paths)
                  {
                      pathsStr += path + "\n";
                  }
                  // Backslashes become forward slashes and the trailing newline is trimmed, so a
                  // single path like C:\img\a.png becomes C:/img/a.png.
                  pathsStr = pathsStr.Replace("\\", "/").Trim();

                  #region tex将图片转为texture2D
                  // FileShare.ReadWrite lets the file be opened even while another process holds
                  // it open for writing.
                  FileStream files = new FileStream(pathsStr, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                  byte[] imgByte = new byte[files.Length];
                  files.Read(imgByte, 0, imgByte.Length);
                  files.Close();

                  //创建Texture
                  texture = new Texture2D(2, 2);
                  bool isLoadSz = texture.LoadImage(imgByte);
                  texture.Apply();

                  byte[] bytes = texture.EncodeToPNG();
                  #endregion
                  imagePath = pathsStr;

                  if (CallBack != null)
                  {
                      CallBack(texture, imagePath, true);
                  }
              }
          }
         );
    }

    /// <summary>
    /// Nothing happens when texture is null, and nothing is written if the dialog returns an empty
    /// path.
    /// </summary>
    public void SaveProject(Texture2D texture)
    {
        if (texture != null)
        {
            ExtensionFilter[] extensions = new[]
            {
                new ExtensionFilter(string.Empty,"png"),
                new ExtensionFilter(string.Empty,"jpg")
            };

            // The default name is a two-digit year, month, day, hour, minute and second, giving
            // twelve digits.
            string filename = DateTime.Now.ToString("yyMMddHHmmss");
            StandaloneFileBrowser.SaveFilePanelAsync("保存文件", string.Empty, filename, extensions,
           (string path) =>
           {
               if (string.IsNullOrEmpty(path))
               {
                   return;
               }

               string savePath = path;

               // The pixels are copied into a new uncompressed ARGB32 texture without mipmaps, and
               // GetPixels requires the source texture to be CPU-readable.
               Texture2D transparentTexture = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
               transparentTexture.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels());
               transparentTexture.Apply();

               string extension = Path.GetExtension(savePath);
               byte[] pngData = null;
               // The comparison is case-sensitive, so any extension other than exactly lowercase
               // .png, including .PNG or no extension, is encoded as JPG.
               if (extension.Equals(".png"))
               {
                   pngData = transparentTexture.EncodeToPNG();
               }
               else
               {
                   pngData = transparentTexture.EncodeToJPG();
               }
               if (pngData != null)
               {
                   File.WriteAllBytes(savePath, pngData);
               }
               // Only the temporary copy is destroyed, and the caller's texture is left untouched.
               GameObject.Destroy(transparentTexture);

               AlertGlobalTipPanel.Instance.ShowTipsMessgae("保存图片", 1f);

           }
         );
        }
    }

    /// <summary>
    /// Nothing happens when url is empty or callback is null; this method writes nothing itself and
    /// only hands the chosen path to callback.
    /// </summary>
    public void SaveProject(string url, SaveProjectCallback callback)
    {
        if (!string.IsNullOrEmpty(url) && callback != null)
        {
            ExtensionFilter[] extensions = new[]
            {
                new ExtensionFilter(string.Empty,"png"),
                new ExtensionFilter(string.Empty,"jpg")
            };

            string filename = DateTime.Now.ToString("yyMMddHHmmss");
            StandaloneFileBrowser.SaveFilePanelAsync("保存文件", string.Empty, filename, extensions,
           (string path) =>
           {
               if (string.IsNullOrEmpty(path))
               {
                   return;
               }
               callback(url, path);
           }
         );
        }
    }

    public void SavePdf(ExportData data)
    {
        ExtensionFilter[] extensions = new[]
             {
                new ExtensionFilter(string.Empty,"pdf")
            };
        string filename = string.Empty;
        string time = DateTime.Now.ToString("yyMMddHHmmss");
        // When this scene check passes, the default name omits the current program's name;
        // otherwise the name is placed between the client name and the time.
        if (ZFTools.IsCurrentScene(0))
        {
            filename = string.Format("{0}-{1}-{2}", data.clientName, time, "方案");
        }
        else
        {
            filename = string.Format("{0}-{1}-{2}-{3}", data.clientName, ShareMethods.currentProgramData.name, time, "方案");
        }

        StandaloneFileBrowser.SaveFilePanelAsync("保存文件", string.Empty, filename, extensions,
     (string path) =>
     {
         if (string.IsNullOrEmpty(path))
         {
             return;
         }

         // The success tip is shown as soon as this call returns.
         GeneratingPdf.Instance.Open(data, path);
         AlertGlobalTipPanel.Instance.ShowTipsMessgae("保存pdf成功", 1f);

     }
   );
    }
}
