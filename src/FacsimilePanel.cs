/*
 * Tracing-image panel. UploadImage reads a local image named in JSON and rescales it to the
 * reported size. It writes a re-encoded copy under a GUID file name, uploads it, then starts a
 * house-layout scan on the stored server path. ScanHouseLaoutCallback hands the result to the
 * scene controller and shows endUI. The retry button rescans the same path with a rotating index,
 * and sure or clear end scanning with codes "1" or "2" and restore the main UI.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

/// <summary>
/// 临摹图面板
/// </summary>
public class FacsimilePanel : UIBase
{
    public GameObject endUI;
    public Button sureBtn, agaginBtn, clearBtn;
    string scanPath;
    int scaninIndex;
    public override void Init()
    {
        base.Init();

        sureBtn.onClick.AddListener(() =>
        {
            SetIndex("1");
        });
        agaginBtn.onClick.AddListener(() =>
        {
            // Index rotation starting from 1: each retry goes 2, 3, then back to 1, since values
            // above 2 reset to 0 before the increment.
            if (scaninIndex > 2)
            {
                scaninIndex = 0;
            }
            scaninIndex++;

            ZFTools.OpenLoadingPanel("正在扫描");
            DrawRoomScript.drawRoomScript.clearOpenCVData();

            // Uses the server path from the last successful upload, which is empty if none has
            // succeeded since Open.
            PCController.pcController.personScanHouseLayoutDiagram(scanPath, scaninIndex, ScanHouseLaoutCallback);
        });
        clearBtn.onClick.AddListener(() =>
        {
            SetIndex("2");


        });
    }


   


    /// <summary>
    /// 设置索引
    /// </summary>
    /// <param name="index"></param>
    private void SetIndex(string index)
    {
        CSencesController.Instance.closeFacsimileScanningStatus(index);
        UIBaseManger.Instance.CloseAll();
        UIBaseManger.Instance.Open();
        // Resets the tracing flag on the top panel and switches its wall-drawing toggle on.
        UIBaseManger.GetWindow<TopOpratePanel>().fascimlie = false;
        UIBaseManger.GetWindow<TopOpratePanel>().drawWallBtn.isOn = true;

    }

    public override void Open(string str)
    {
        base.Open(str);
        endUI.SetActive(false);
        scanPath = string.Empty;
        // The first scan started after upload uses index 1.
        scaninIndex = 1;//执行的是那一次


       
    }

    /// <summary>
    /// 上传照片
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public IEnumerator UploadImage(string json)
    {
        //图片上传
        yield return new WaitForSeconds(0.1f);
        // Empty JSON only closes the loading panel; nothing is uploaded.
        if (string.IsNullOrEmpty(json))
        {
            ZFTools.CloseLoadingPanel();
        }
        else
        {
            FacsimileRealScaleEndReturnData data = JsonMapper.ToObject<FacsimileRealScaleEndReturnData>(json);

            string hzm = System.IO.Path.GetExtension(data.url);
            byte[] bytes = System.IO.File.ReadAllBytes(data.url);

            // Falls back to 4x4 when a reported size is NaN, infinite or not positive; LoadImage
            // then replaces the texture's size with the image's own.
            int texWidth = 4; int texHeight = 4;
            if (!double.IsNaN(data.width) && !double.IsInfinity(data.width) && data.width > 0)
            {
                texWidth = (int)data.width;
            }
            if (!double.IsNaN(data.height) && !double.IsInfinity(data.height) && data.height > 0)
            {
                texHeight = (int)data.height;
            }
            Texture2D tex2d = new Texture2D(texWidth, texHeight);
            tex2d.LoadImage(bytes);
            // Scaled to the reported size; a side whose reported size is missing keeps the loaded
            // image's own size.
            Texture2D _newImage = ShareMethods.shareMethods.ScaleTexture(tex2d, data.width > 0 && !double.IsInfinity(data.width) ? texWidth : tex2d.width,
                data.height > 0 && !double.IsInfinity(data.height) ? texHeight : tex2d.height);
            string guid = System.Guid.NewGuid().ToString();

            // .jpg and .jpeg re-encode as JPG and .png as PNG; any other extension is also encoded
            // as JPG but keeps its original extension in the new name.
            if (hzm.ToLower().Contains(".jpg") || hzm.ToLower().Contains(".jpeg"))
            {
                bytes = _newImage.EncodeToJPG();
            }
            else if (hzm.ToLower().Contains(".png"))
            {
                bytes = _newImage.EncodeToPNG();
            }
            else
            {
                bytes = _newImage.EncodeToJPG();
            }

            guid += hzm;
            // Swaps the file name for the GUID plus extension, e.g. a path ending "plan.png" now
            // ends in the GUID followed by ".png".
            string _newurl = data.url.Replace(Path.GetFileName(data.url), guid);

            string localPath = ShareMethods.ReturnChoosePath(_newurl, null);
            ShareMethods.CreateAssetsFile(localPath.Replace("file://", string.Empty), bytes, bytes.Length);

            // Polls every 0.1 s until the file exists; t is reduced by the frame's deltaTime per
            // pass, and the upload proceeds whether or not the file appeared.
            float t = 5f;
            while (!File.Exists(localPath.Replace("file://", string.Empty)) && t > 0)
            {
                yield return new WaitForSeconds(0.1f);
                t -= Time.deltaTime;
            }

            bytes = null;

            // The upload is labelled with the original file name, not the GUID name.
            PCController.pcController.personUploadFiles(localPath, Path.GetFileName(data.url), (n, tempData) =>
            {
                if (n && tempData.IsOperationSuccess)
                {
                    if (tempData.Result.Count > 0)
                    {
                        // Stored so the retry button can rescan without uploading again.
                        scanPath = tempData.Result[0].ServerPathInfo;

                        string ImageScreenUrl = tempData.Result[0].FileUrl;
                        CUserInterface.userInterface.fnSetFasimilePicture(ImageScreenUrl);

                        ZFTools.OpenLoadingPanel("正在扫描");
                        PCController.pcController.personScanHouseLayoutDiagram(scanPath, scaninIndex, ScanHouseLaoutCallback);

                    }
                    else
                    {
                        CSencesController.Instance.fnNewAlertCommonToast3DToIOS("临摹图上传失败.请重新尝试." + tempData.ErrorMessage, 0);
                        CUserInterface.userInterface.fnSetFasimilePicture(null);
                        ZFTools.CloseLoadingPanel();
                        UIBaseManger.Instance.Open();
                    }
                }
                else
                {
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("临摹图上传失败.请重新尝试." + tempData.ErrorMessage, 0);
                    CUserInterface.userInterface.fnSetFasimilePicture(null);
                    ZFTools.CloseLoadingPanel();
                    UIBaseManger.Instance.Open();
                }
                // The temporary copy is deleted after every upload outcome.
                ShareMethods.DeleteAssetsFile(localPath);
            });

        }
    }

    /// <summary>
    /// 扫描图的回调
    /// </summary>
    private void ScanHouseLaoutCallback(bool state, ScanCoreHouseLayoutDiagramReponseData data)
    {

        // endUI is shown after both success and failure so the user can retry or finish.
        ZFTools.CloseLoadingPanel();
        if (state && data.IsOperationSuccess)
        {
            CSencesController.Instance.facsimileScanningEnd(data.Result.Json);
            endUI.SetActive(true);
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
            endUI.SetActive(true);
        }
    }

}
