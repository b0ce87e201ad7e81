/*
 * Whole-house tour panel. Open asks the host for the render list, and createGObjByData builds one
 * selectable row per finished panorama. Generate gathers the ticked rows and a front cover, then
 * sends the request. Update then shows simulated progress until the callback arrives. On a link
 * result, the callback adds it to the photo list, shows a QR code and tries to open it in a
 * browser.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全屋漫游
/// </summary>
public class GenerateKrPanoNavUrlPanel : UIBase
{
    public Button CanelBtn;
    public Button GenerateBtn;
    public Transform parent;
    public GameObject PanoImageprefab;
    private List<RoomImage> PanoImage = new List<RoomImage>();
    #region 渲染进度

    private string FrontCoverImageUrl;
    public bool IsLoading = false;
    private float passedTime = 0.0f;
    static Action<bool> aqs;
    /// <summary>
    /// Seconds between simulated progress ticks.
    /// </summary>
    float fpsByDeltatime = 0.5f;
    /// <summary>
    /// 模拟渲染进度
    /// </summary>
    public int SIMprocessing = 1;
    #endregion
    public override void Init()
    {
        CanelBtn.onClick.AddListener(() =>
        {
            Close();
        });
        GenerateBtn.onClick.AddListener(() =>
        {
            GenerateKrPanoNavUrlRequestData GenerateKrPanoNavUrlRequestD = new GenerateKrPanoNavUrlRequestData();
            GenerateKrPanoNavUrlRequestD.PanoImages = new List<PanoImagesList>();
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).GetComponent<KrPanoPrefab>().SelectPano.isOn)
                {
                    PanoImagesList PanoImagesDLists = new PanoImagesList();
                    PanoImagesDLists.SmallImageUrl = parent.GetChild(i).GetComponent<KrPanoPrefab>().SmallImageUrl;
                    // Each row's name holds its CloudRenderID, set in createGObjByData and parsed
                    // back here.
                    PanoImagesDLists.CloudRenderID = int.Parse(parent.GetChild(i).name);
                    PanoImagesDLists.RoomTypeName = parent.GetChild(i).GetComponent<KrPanoPrefab>().RoomTypeSelect.captionText.text;
                    GenerateKrPanoNavUrlRequestD.PanoImages.Add(PanoImagesDLists);
                    // If several ticked rows are marked as front cover, the last one in child
                    // order wins.
                    if (parent.GetChild(i).GetComponent<KrPanoPrefab>().SelectFront.isOn)
                    {
                        GenerateKrPanoNavUrlRequestD.FrontCoverImageUrl = parent.GetChild(i).GetComponent<KrPanoPrefab>().SmallImageUrl;
                        FrontCoverImageUrl = parent.GetChild(i).GetComponent<KrPanoPrefab>().SmallImageUrl;
                    }
                  
                }
            }
            if (GenerateKrPanoNavUrlRequestD.PanoImages.Count == 0)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("至少选择一张全景图喔", 2.5f);
            }
            else
            {
                if (GenerateKrPanoNavUrlRequestD.FrontCoverImageUrl == null)
                {
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("请选择一张主图喔", 2.5f);
                }
                else
                {
                    if (String.IsNullOrEmpty(ShareMethods.currentProgramData.name))
                    {
                        // An unnamed solution gets "效果图" plus a yyMMddHHmm timestamp, written into
                        // the shared program data so later uses see the same name.
                        ShareMethods.currentProgramData.name = "效果图" + DateTime.Now.ToString("yyMMddHHmm");
                    }
                    GenerateKrPanoNavUrlRequestD.PanoNavName = ShareMethods.currentProgramData.name;
                    GenerateKrPanoNavUrlRequestD.SolutionGUID = ShareMethods.currentProgramData.gUID;
                    PCController.pcController.PersonGenerateKrPanoNavUrl(GenerateKrPanoNavUrlRequestD, PersonGenerateKrPanoNavUrlCallback);
                    if (LoadingPanel.loadingPanel != null)
                    {
                        // Tags the loading panel so the callback can tell the loading display
                        // still belongs to this request.
                        LoadingPanel.loadingPanel.cancelType = LoadingCancelType.CancelKrPano;
                        ZFTools.OpenLoadingPanel("全屋漫游生成中...");
                    }
                    // Progress simulation starts even when no loading panel exists.
                    IsLoading = true;
                }

            }
        });
    }
    public override void Update()
    {
        if (IsLoading)
        {
            if (SIMprocessing >= 100)
            {
                IsLoading = false;
            }
            else
            {
                passedTime += Time.deltaTime;
                if (passedTime >= fpsByDeltatime)
                {
                    CUserInterface.fnShowProgress(SIMprocessing.ToString());
                    SIMprocessing++;
                    passedTime = 0.0f;
                }
            }
        }
    }
    public override void Open(string str)
    {
        base.Open(str);
        SIMprocessing = 1;

        // Sets the library type to effect pictures before requesting the render list.
        UnityToPC.unityToPC.OpenEffectPictureLibraryType = 1;//效果图
        CUserInterface.userInterface.fnEffectPictureLibrary("RenderList");

    }
    public void createGObjByData(string str)
    {
        JsonValue = str;
        // RLibray re-parses JsonValue on every access, including each one inside this loop. Only
        // type 3 items with progress 100 become rows.
        for (int i = 0; i < RLibray.RoomImages.Count; i++)
        {
            if (RLibray.RoomImages[i].Type == 3 && RLibray.RoomImages[i].CloudRenderProgress == 100)
            {
                RoomImage e = RLibray.RoomImages[i];
                PanoImage.Add(e);

                GameObject prefab = Instantiate(PanoImageprefab, parent);
                prefab.name = RLibray.RoomImages[i].CloudRenderID.ToString();
                prefab.GetComponent<KrPanoPrefab>().SetPanoData(RLibray.RoomImages[i].SmallImageUrl, RLibray.RoomImages[i].roomTypeName, RLibray.RoomImages[i].RoomGUID, RLibray.RoomImages[i].CreatTime);
            }
        }
        // With no qualifying panorama, an alert explains why and the panel closes.
        if (parent.childCount == 0)
        {
            GlobalAlterPanel.Instance.Open("请先在3D模式渲染全景图       再制作全屋漫游喔!", string.Empty, "我知道了", string.Empty, (a) =>
             {
                 return;

             });
            Close();
        }
    }
    private void PersonGenerateKrPanoNavUrlCallback(bool IsSuccess, GenerateKrPanoNavUrlResultData data)
    {
        // The result is handled only when no loading panel exists or its cancel type is still
        // CancelKrPano; otherwise it is ignored entirely.
        if (LoadingPanel.loadingPanel == null || LoadingPanel.loadingPanel.cancelType == LoadingCancelType.CancelKrPano)
        {
            if (LoadingPanel.loadingPanel != null)
                ZFTools.CloseLoadingPanel();
            IsLoading = false;
            SIMprocessing = 1;
            // Accepted only when the result starts with "http", compared case-insensitively.
            if (!string.IsNullOrEmpty(data.Result) && data.Result.ToLower().StartsWith("http"))
            {
                // The photo list entry uses type 5, render ID 0, a new GUID and the cover chosen
                // at the last generate.
                AddScreenshotRelationship AddScreenshotRelationshipModel = new AddScreenshotRelationship()
                {
                    downLoadUrl = data.Result,
                    SmallImageUrl=FrontCoverImageUrl,
                    Type = 5,
                    CloudRenderID = 0,
                    gUID = System.Guid.NewGuid().ToString(),
                };
                string Value = JsonMapper.ToJson(AddScreenshotRelationshipModel);
                CUserInterface.userInterface.fnAddCloudRenderToPhotoList(Value);
                QrCodeManger.Instance.InitializeQC(data.Result);
                try
                {
                    // On failure to start the browser, a tip asks the user to scan the QR code
                    // instead.
                    System.Diagnostics.Process.Start(data.Result);
                }
                catch (Exception)
                {
                    ZFTools.AlertTips("浏览器打开失败，请扫描二维码查看", 1f);
                }
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("生成错误,请重新尝试", 2.5f);
            }
        }
    }

    public override void Close()
    {
        // Rows are destroyed so the next Open rebuilds them from a fresh list.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
        base.Close();
        StopAllCoroutines();
    }

    public RoomImageLibrary RLibray
    {
        get
        {
            return JsonMapper.ToObject<RoomImageLibrary>(JsonValue);
        }
    }
}
