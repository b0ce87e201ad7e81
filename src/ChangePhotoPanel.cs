/*
 * Shows a rendered room photo in a panel where the user adjusts brightness, contrast, saturation
 * and gamma with sliders or typed values, previews the result through a shader, and then saves,
 * shares, downloads or resets it. One of the SetTexture overloads must run first: it records the
 * image and its ids, and LoadPictureTexture downloads the picture, blits it into a base render
 * texture and enables the sliders. Each slider change calls UpdateShader, which redraws that base
 * through the material into a new temporary texture and marks the photo as changed. Confirm reads
 * that texture back, writes large and small JPG files and uploads them. UpdateImageCallback then
 * reloads the saved image and finishes any share or download that was waiting on the save, and
 * Close clears the shared state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using System.IO;

public class ChangePhotoPanel : MonoBehaviour
{
    private static ChangePhotoPanel instance;
    /// <summary>
    /// Lazily creates the singleton: the first access instantiates the prefab from Resources under
    /// PCCanvas when the active scene is Scene_HouseLayout, otherwise under Canvas, so a canvas
    /// with the matching name must exist.
    /// </summary>
    public static ChangePhotoPanel Instance
    {
        get
        {
            //如果实例不存在则创建
            if (instance == null)
            {
                //先创建一个空的对象
                GameObject go = new GameObject();
                //如果编辑环境在house中
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene() == UnityEngine.SceneManagement.SceneManager.GetSceneByName("Scene_HouseLayout"))
                {
                    //则把此对象赋给预制物体  
                    go = Instantiate(Resources.Load<GameObject>("PC/3D/ChangePotoPanel"), GameObject.Find("PCCanvas").transform);
                }
                else
                {
                    //则把此对象赋给预制物体  
                    go = Instantiate(Resources.Load<GameObject>("PC/3D/ChangePotoPanel"), GameObject.Find("Canvas").transform);
                }
                // If the prefab has no ChangePhotoPanel component, instance stays null and the
                // next access instantiates another copy.
                instance = go.GetComponent<ChangePhotoPanel>();
            }
            return instance;
        }
    }
    /// <summary>
    /// 回调
    /// </summary>
    public Action<List<string>, int> DeleteCallBack;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button CloseBtn;
    /// <summary>
    /// 放大图片
    /// </summary>
    public Button BiggerBtn;
    /// <summary>
    /// 相片
    /// </summary>
    public Button PhotoBtn;
    /// <summary>
    /// 分享按钮
    /// </summary>
    public Button ShareBtn;
    /// <summary>
    /// 保存按钮
    /// </summary>
    public Button DownloadBtn;
    /// <summary>
    /// 图片
    /// </summary>
    public RawImage Photo;
    /// <summary>
    /// 重置按钮
    /// </summary>
    public Button ResetBtn;
    /// <summary>
    /// 保存按钮
    /// </summary>
    public Button ConfirmBtn;
    /// <summary>
    /// 亮度
    /// </summary>
    public Slider LightSlider;
    /// <summary>
    /// 对比度
    /// </summary>
    public Slider ContrastSlider;
    /// <summary>
    /// 饱和度
    /// </summary>
    public Slider SaturabilitySlider;
    /// <summary>
    /// 灰度
    /// </summary>
    public Slider GradationSlider;
    /// <summary>
    /// 亮度数值
    /// </summary>
    public InputField LightValue;
    /// <summary>
    /// 对比度数值
    /// </summary>
    public InputField ContrastValue;
    /// <summary>
    /// 饱和度数值
    /// </summary>
    public InputField SaturabilityValue;
    /// <summary>
    /// 灰度数值
    /// </summary>
    public InputField GradationValue;
    /// <summary>
    /// The downloaded, unadjusted picture; the download path hands it to SaveProject as a
    /// Texture2D.
    /// </summary>
    [HideInInspector]
    public Texture PhotoTexture;

    /// <summary>
    /// url
    /// </summary>
    private string url;
    /// <summary>
    /// Small image URL from the last successful save; Close passes it, together with url, to
    /// ClickPhotoPanel.RefreshImage before clearing both.
    /// </summary>
    private string smallurl;
    /// <summary>
    /// solutionid
    /// </summary>
    private int Solutionid;
    /// <summary>
    /// Set by UpdateShader and cleared when an image loads, a reset succeeds or the panel closes.
    /// While set, Share and Download are routed through a save first, and Confirm refuses to run
    /// unless it is set.
    /// </summary>
    private bool IsChanged;
    public Shader ProcessShader;
    private Material Processmat;

    /// <summary>
    /// Base render textures of loaded pictures, with the newest at index 0; UpdateShader always
    /// redraws from RTpic[0].
    /// </summary>
    private List<RenderTexture> RTpic = new List<RenderTexture>();
    /// <summary>
    /// Holds the current adjusted output, which Confirm reads back from RTs[0].
    /// </summary>
    private List<RenderTexture> RTs = new List<RenderTexture>();
    /// <summary>
    /// 分享按钮
    /// </summary>
    private bool IsShareBtn, IsDowloadBtn, IsIn3d;
    /// <summary>
    /// Identifies the image being edited: HouseGUID, imageID and CloudRenderID feed the upload,
    /// reset and solution-detail requests.
    /// </summary>
    private RoomImage PicNode;
    /// <summary>
    /// Bounding box for the displayed photo; LoadPictureTexture fits the image's long side to it.
    /// </summary>
    private Vector2 maxVec = new Vector2(1200, 900);
    /// <summary>
    /// Wires every button, slider and input field; the handlers share the state fields above, so
    /// the order in which they fire matters.
    /// </summary>
    public void Awake()
    {
        //关闭按钮
        CloseBtn.onClick.AddListener(() =>
        {
            // In 3D mode closing returns to the picture library; otherwise the solution details
            // panel is reopened and reloaded from the server.
            if (IsIn3d)
            {
                UIBaseManger.GetWindow<PictureLibraryPanel>().Open();
            }
            else
            {
                ViewSolutionsDetailsPanel view = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
                view.CloseWithActive();
                ZFTools.OpenLoadingPanel("正在加载,请稍候...");
                // Close, called below, sets Solutionid to 0 before the request returns, so the id
                // is copied here and restored in the callback that GetCallBack relies on.
                int solutionid = Solutionid;
                PCController.pcController.personGetHouseLayoutSolutionDetails(ZFTools.GetCustomerID(), PicNode.HouseGUID, (s, d) =>
                {
                    Solutionid = solutionid;
                    GetCallBack(s, d);
                });
            }
            Close();
        });
        //放大按钮
        BiggerBtn.onClick.AddListener(() =>
        {
            ChangePhotoBigShowPanel.Instance.ShowImage(Photo.texture);
        });
        //分享按钮
        ShareBtn.onClick.AddListener(() =>
        {
            // An unchanged photo is shared straight from its current URL; a changed one must be
            // saved first so that the QR code points at the edited image.
            if (!IsChanged)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    QrCodeManger.Instance.InitializeQC(url);
                }
                else
                {
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("地址有误,请重试", 2.5F);
                }
            }
            else
            {
                // UpdateImageCallback checks this flag after a successful save and shows the QR
                // code then.
                IsShareBtn = true;
                ConfirmBtn.onClick.Invoke();
            }

        });
        //保存按钮  保存项目
        DownloadBtn.onClick.AddListener(() =>
        {
            // Saving to a project is only offered on the Windows player and editor; elsewhere an
            // alert is shown.
            if (!IsChanged)
            {
                if (Application.platform == RuntimePlatform.WindowsPlayer|| Application.platform == RuntimePlatform.WindowsEditor)
                {
                    SelectPicturePanel.Instance.SaveProject(PhotoTexture as Texture2D);
                }
                else
                {
                    PCController.pcController.showAlertMessage("该功能暂时不能使用", 3.0F);
                }
            }
            else
            {
                // After the save, UpdateImageCallback reloads the new image, and
                // LoadPictureTexture sees this flag and performs the project save with the
                // reloaded texture.
                IsDowloadBtn = true;
                ConfirmBtn.onClick.Invoke();
            }

        });
        //重置按钮
        ResetBtn.onClick.AddListener(() =>
        {
            // Asks for the render status of this image's CloudRenderID; resetImageCallback uses
            // the returned export URLs to restore the original.
            List<int> ids = new List<int>();
            ids.Add(PicNode.CloudRenderID);
            LoadingPanel.loadingPanel.openLoading("正在重置，请稍候...");
            PCController.pcController.personRenderStatus(ZFTools.GetCustomerID(), ids, resetImageCallback);
        });
        //保存按钮
        ConfirmBtn.onClick.AddListener(() =>
        {
            if (!IsChanged)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("请先修改图片属性", 2.5F);
                return;
            }
            // Reads the adjusted pixels back from the last UpdateShader output into a CPU texture,
            // which requires a prior slider change to have filled RTs[0].
            Texture2D dest = new Texture2D(Photo.texture.width, Photo.texture.height, TextureFormat.ARGB32, false);
            RenderTexture.active = RTs[0];
            dest.ReadPixels(new Rect(0, 0, Photo.texture.width, Photo.texture.height), 0, 0);
            dest.Apply();
            RenderTexture.active = null;
            byte[] pngData = dest.EncodeToJPG();

            List<string> urls = new List<string>();
            // Both files go to fixed names in the save folder; UpdateImageCallback deletes them
            // whatever the result, so only one save at a time can use them.
            urls.Add(ZFTools.GetWindowsSaveFilePath() + "BigImage.jpg");
            urls.Add(ZFTools.GetWindowsSaveFilePath() + "SmallImage.jpg");
            File.WriteAllBytes(urls[0], pngData);

            // The small copy is 608 pixels wide with the aspect ratio kept; for example, 1920x1080
            // becomes 608 by (int)(1080*608/1920) = 342.
            Texture2D tex = ZFTools.ScaleTexture(dest, 608, (int)(dest.height * 608f / dest.width));
            byte[] pngData2 = tex.EncodeToJPG();
            File.WriteAllBytes(urls[1], pngData2);

            LoadingPanel.loadingPanel.openLoading("正在保存...");
            // Uploads as imageID.jpg and imageID_s.jpg; the loading panel opened above is closed
            // in UpdateImageCallback.
            PCController.pcController.personUpdateImageWithFilter(PicNode.HouseGUID, PicNode.imageID, PicNode.imageID + ".jpg", PicNode.imageID + "_s.jpg", urls, UpdateImageCallback);
        });
        //亮度
        LightSlider.onValueChanged.AddListener((a) =>
        {
            UpdateShader();
            // The shader reads the raw slider value, while the field shows it as a percentage
            // offset from the neutral 1.
            SetFieldValueWithPer(LightSlider, LightValue);
        });
        //对比度
        ContrastSlider.onValueChanged.AddListener((a) =>
        {
            UpdateShader();
            SetFieldValueWithPer(ContrastSlider, ContrastValue);
        });
        //饱和度
        SaturabilitySlider.onValueChanged.AddListener((a) =>
        {
            UpdateShader();
            SetFieldValueWithPer(SaturabilitySlider, SaturabilityValue);
        });
        //灰度值
        GradationSlider.onValueChanged.AddListener((a) =>
        {
            UpdateShader();
            // Gamma is displayed as half the slider value, so the neutral 1 shows as 0.5.
            SetFieldValueWithOne(GradationSlider, GradationValue);
        });
        LightValue.onEndEdit.AddListener((a) =>
        {
            int num = 0;
            // The text is only checked as an integer here; SetSliderValueWithPer then parses it
            // again as a float and clamps it.
            if (int.TryParse(LightValue.text, out num))
            {
                SetSliderValueWithPer(LightSlider, LightValue);
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("输入有误请重新输入", 2.5F);
            }
        });
        ContrastValue.onEndEdit.AddListener((a) =>
        {
            int num = 0;
            if (int.TryParse(ContrastValue.text, out num))
            {
                SetSliderValueWithPer(ContrastSlider, ContrastValue);
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("输入有误请重新输入", 2.5F);
            }
        });
        SaturabilityValue.onEndEdit.AddListener((a) =>
        {
            int num = 0;
            if (int.TryParse(SaturabilityValue.text, out num))
            {
                SetSliderValueWithPer(SaturabilitySlider, SaturabilityValue);
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("输入有误请重新输入", 2.5F);
            }
        });
        GradationValue.onEndEdit.AddListener((a) =>
        {
            int num = 0;
            // Accepts an unsigned decimal such as 0.75 or any integer; a value like .5 fails both
            // checks and only shows the tip.
            if (IsFloat(GradationValue.text) || int.TryParse(GradationValue.text, out num))
            {
                SetSliderValueWithOne(GradationSlider, GradationValue);
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("输入有误请重新输入", 2.5F);
            }
        });
    }
    /// <summary>
    /// Matches only digits, a dot and digits, with no sign or exponent: "0.5" matches, while "5",
    /// ".5" and "-0.5" do not.
    /// </summary>
    private bool IsFloat(string str)
    {
        string pattern = @"^\d+\.\d+$";
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(pattern);
        return reg.IsMatch(str);
    }

    private void UpdateImageCallback(bool IsSuccess, UpdateImageWithFilterResponseData data)
    {
        // Only data.IsOperationSuccess is consulted; the IsSuccess argument is not read.
        if (data.IsOperationSuccess)
        {
            // Reloading the saved image rebuilds the base texture and clears IsChanged, and it
            // finishes a pending download when IsDowloadBtn is set.
            StartCoroutine(LoadPictureTexture(data.Result.ImageURL));
            if (IsIn3d)
            {
                // Points every matching solution texture at the new URLs so that the 3D scene and
                // the photo viewer use the saved image.
                foreach (var item in ShareMethods.currentProgramData.solutionTextures)
                {
                    if (item.gUID == PicNode.imageID)
                    {
                        item.SmallImageUrl = data.Result.SmallImageURL;
                        item.downLoadAllUrl = data.Result.ImageURL;
                        item.downLoadUrl = data.Result.ImageURL;
                        if (ClickPhotoPanel.Instance != null)
                        {
                            ClickPhotoPanel.Instance.updateMyURL(data.Result.ImageURL);
                        }
                    }
                }
                //保存记录
                CHouse2D_UndoAndRedo.isRecordHave2D = true;
                CHous3D_UndoAndRedo.isRecordHave3D = true;
            }

            // Keeps the new URLs so that a later share, and the refresh done in Close, use the
            // saved image.
            url = data.Result.ImageURL;
            smallurl = data.Result.SmallImageURL;
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("保存成功", 2.5F);

            // Completes a share that was deferred until the save finished.
            if (IsShareBtn)
            {
                IsShareBtn = false;
                if (!string.IsNullOrEmpty(url))
                {
                    QrCodeManger.Instance.InitializeQC(url);
                }
                else
                {
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("地址有误,请重试", 2.5F);
                }
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("保存失败,请重试", 2.5F);
        }
        // The temporary JPGs written before the upload are removed on both success and failure.
        ZFTools.DeleteAssetsFile(ZFTools.GetWindowsSaveFilePath() + "BigImage.jpg");
        ZFTools.DeleteAssetsFile(ZFTools.GetWindowsSaveFilePath() + "SmallImage.jpg");
        LoadingPanel.loadingPanel.closeLoading();

    }

    /// <summary>
    /// Expects at least one entry in data.Result, for the single id sent by the reset button.
    /// </summary>
    private void resetImageCallback(bool state, GetRenderProejctStatusReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            if (data.Result[0] != null)
            {
                // The reset discards local edits, so Share and Download again act on the restored
                // image without a save.
                IsChanged = false;
                if (IsIn3d)
                {
                    StartCoroutine(LoadPictureTexture(data.Result[0].ExportImageUrl));
                    foreach (var item in ShareMethods.currentProgramData.solutionTextures)
                    {
                        if (item.gUID == PicNode.imageID)
                        {
                            item.SmallImageUrl = data.Result[0].ExportSmallImageUrl;
                            // Only one of the two download URLs is replaced: downLoadAllUrl when
                            // it already holds a value, otherwise downLoadUrl.
                            if (item.downLoadAllUrl != null && item.downLoadAllUrl.Length > 0)
                            {
                                item.downLoadAllUrl = data.Result[0].ExportImageUrl;
                            }
                            else
                            {
                                item.downLoadUrl = data.Result[0].ExportImageUrl;
                            }
                        }
                    }
                    //保存记录
                    CHouse2D_UndoAndRedo.isRecordHave2D = true;
                    CHous3D_UndoAndRedo.isRecordHave3D = true;
                    LoadingPanel.loadingPanel.closeLoading();
                }
                else
                {
                    // Outside 3D the original is re-uploaded as the current image; in that path
                    // the loading panel is closed by UpdateImageCallback after the upload or by
                    // LoadResetPictureTexture on failure.
                    StartCoroutine(LoadResetPictureTexture(data.Result[0].ExportImageUrl));
                }
                ResetPhotoValue();
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("已恢复至原图", 2.5F);
            }
            else
            {
                LoadingPanel.loadingPanel.closeLoading();
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("重置失败,请重试", 2.5F);
            }
        }
        else
        {
            LoadingPanel.loadingPanel.closeLoading();
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("重置失败,请重试", 2.5F);
        }
    }
    /// <summary>
    /// Relies on Solutionid having been restored by the close handler's callback before this runs.
    /// </summary>
    private void GetCallBack(bool state, GetHouseLayoutSolutionDetailReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            if (data.Result == null)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有正确加载到样板间", 2F);
            }
            else
            {
                ViewSolutionsDetailsPanel view = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
                view.Initialize(data.Result, Solutionid);
                view.Open();
                view.parent.gameObject.SetActive(false);
                view.parent.gameObject.SetActive(true);
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 3F);
        }
        ZFTools.CloseLoadingPanel();
    }
    //百分比
    public void SetSliderValueWithPer(Slider slider, InputField Field)
    {
        // Maps a percentage onto the slider's 0 to 2 range around the neutral 1: 50 gives 1.5, -50
        // gives 0.5, and values beyond ±100 clamp to 2 or 0. The value 0 takes the second branch
        // and gives 1.
        float value = float.Parse(Field.text);
        if (value >= -100 && value <= 100)
        {
            slider.value = value > 0 ? (1 + value / 100) : (1 - -value / 100);
        }
        else if (value < -100)
        {
            slider.value = 0;
        }
        else
        {
            slider.value = 2;
        }
    }
    //0-1
    public void SetSliderValueWithOne(Slider slider, InputField Field)
    {
        // Maps 0 to 1 onto 0 to 2 by doubling, so 0.25 gives 0.5; values outside that range take
        // one of the fixed values below.
        float value = float.Parse(Field.text);
        if (value >= 0 && value <= 1)
        {
            slider.value = value * 2;
        }
        else if (value < 0.01F)
        {
            slider.value = 0.02F;
        }
        else
        {
            slider.value = 1.98F;
        }
    }
    public void SetFieldValueWithPer(Slider slider, InputField Field)
    {
        // Inverse of SetSliderValueWithPer: slider 1.5 shows 50, slider 0.5 shows (1-0.5)*-100 =
        // -50, and 1 shows 0.
        float value = slider.value > 1 ? (slider.value - 1) * 100 : (1 - slider.value) * -100;
        Field.text = System.Math.Round(value, 0).ToString();
    }
    public void SetFieldValueWithOne(Slider slider, InputField Field)
    {
        // Halves the slider and rounds to two places; slider 1.3 shows 0.65.
        float value = slider.value / 2;
        Field.text = System.Math.Round(value, 2).ToString();
    }
    /// <summary>
    /// 重置滑动条
    /// </summary>
    public void ResetPhotoValue()
    {
        // Setting the slider values fires their change listeners whenever a value actually moves,
        // which calls UpdateShader; callers that need IsChanged false clear it afterwards.
        LightSlider.value = 1f;
        ContrastSlider.value = 1f;
        SaturabilitySlider.value = 1f;
        GradationSlider.value = 1f;
        LightValue.text = "0";
        ContrastValue.text = "0";
        SaturabilityValue.text = "0";
        GradationValue.text = "0.5";
    }
    /// <summary>
    /// 更新材质
    /// </summary>
    public void UpdateShader()
    {
        // Any redraw counts as an edit, so a save becomes possible.
        if (!IsChanged)
        {
            IsChanged = true;
        }
        // Pushes the raw slider values into the shader properties; the gamma property takes the
        // gradation slider.
        ChangeMat.SetFloat("_Brightness", LightSlider.value);
        ChangeMat.SetFloat("_Saturation", SaturabilitySlider.value);
        ChangeMat.SetFloat("_Contrast", ContrastSlider.value);
        ChangeMat.SetFloat("_Gamma", GradationSlider.value);
        //释放已有的临时贴图
        for (int i = 0; i < RTs.Count; i++)
        {
            RenderTexture.ReleaseTemporary(RTs[i]);
            RTs.Clear();
        }
        // Redraws the newest base picture through the material into a new temporary texture of the
        // same size, which becomes both the preview and the source for Confirm.
        RenderTexture tempRT = RenderTexture.GetTemporary(RTpic[0].width, RTpic[0].height, 0);
        Graphics.Blit(RTpic[0], tempRT, ChangeMat);
        RTs.Add(tempRT);
        Photo.texture = tempRT;
    }
    /// <summary>
    /// Returns the existing material when the shader is supported and already assigned to it.
    /// Otherwise it creates a new DontSave material, or returns null for a missing or unsupported
    /// shader.
    /// </summary>
    protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
    {
        if (shader == null)
            return null;
        if (shader.isSupported && material && material.shader == shader)
            return material;
        if (!shader.isSupported)
            return null;
        else
        {
            material = new Material(shader);
            material.hideFlags = HideFlags.DontSave;
            if (material)
                return material;
            else
                return null;
        }
    }
    /// <summary>
    /// Each access re-checks the material and caches the result in Processmat, so a material is
    /// only rebuilt when it is missing or its shader differs.
    /// </summary>
    private Material ChangeMat
    {
        get
        {
            Processmat = CheckShaderAndCreateMaterial(ProcessShader, Processmat);
            return Processmat;
        }
    }
    /// <summary>
    /// Entry point from the 3D view: it edits an existing RoomImage and stores the callback.
    /// </summary>
    public void SetTexture(RoomImage node, Action<List<string>, int> callback)
    {
        IsIn3d = true;
        this.gameObject.SetActive(true);
        //启用或禁用动/守护态
        LightSlider.enabled = false;
        ContrastSlider.enabled = false;
        SaturabilitySlider.enabled = false;
        GradationSlider.enabled = false;
        DownloadBtn.enabled = false;
        // The sliders and the download button stay disabled until LoadPictureTexture succeeds and
        // re-enables them.
        ResetPhotoValue();
        url = node.imagepath;
        PicNode = node;
        StartCoroutine(LoadPictureTexture(url));
        this.DeleteCallBack = callback;
    }
    /// <summary>
    /// Entry point from the solution view: it builds a RoomImage from the given ids and keeps the
    /// solution id for reopening the details panel on close.
    /// </summary>
    public void SetTexture(string imageUrl, string guid, int cloudrenderid, string solutionGuid, int solutionid)
    {
        IsIn3d = false;
        this.gameObject.SetActive(true);
        //启用或禁用动/守护态
        LightSlider.enabled = false;
        ContrastSlider.enabled = false;
        SaturabilitySlider.enabled = false;
        GradationSlider.enabled = false;
        DownloadBtn.enabled = false;
        ResetPhotoValue();
        url = imageUrl;
        PicNode = new RoomImage();
        PicNode.imageID = guid;
        PicNode.CloudRenderID = cloudrenderid;
        PicNode.HouseGUID = solutionGuid;
        Solutionid = solutionid;
        StartCoroutine(LoadPictureTexture(url));
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadPictureTexture(string url)
    {
        // Only URLs beginning with "http", in any letter case, are downloaded; anything else waits
        // one frame and then shows the failure alert.
        if (!string.IsNullOrEmpty(url) && url.ToLower().StartsWith("http"))
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.isDone)
            {
                // The slider reset can fire UpdateShader and set IsChanged, so the flag is cleared
                // right after it.
                ResetPhotoValue();
                IsChanged = false;
                Texture2D tex = www.texture;
                PhotoTexture = tex;
                Photo.texture = PhotoTexture;
                RenderTexture tempRT = RenderTexture.GetTemporary(PhotoTexture.width, PhotoTexture.height, 0);
                // Fits the long side to maxVec: for example, 2400x1200 displays at 1200x600, and
                // 900x1800 at 450x900.
                if (PhotoTexture.width > PhotoTexture.height)
                {
                    Photo.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(maxVec.x, PhotoTexture.height * maxVec.x / PhotoTexture.width);
                }
                else
                {
                    Photo.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(PhotoTexture.width * maxVec.y / PhotoTexture.height, maxVec.y);
                }
                Graphics.Blit(PhotoTexture, tempRT, ChangeMat);
                // The newest base goes to the front of the list, so later UpdateShader calls draw
                // from it.
                RTpic.Insert(0, tempRT);

                //启用或禁用动/守护态
                if (!LightSlider.enabled)
                {
                    LightSlider.enabled = true;
                }
                if (!ContrastSlider.enabled)
                {
                    ContrastSlider.enabled = true;
                }
                if (!SaturabilitySlider.enabled)
                {
                    SaturabilitySlider.enabled = true;
                }
                if (!GradationSlider.enabled)
                {
                    GradationSlider.enabled = true;
                }
                if (!DownloadBtn.enabled)
                {
                    DownloadBtn.enabled = true;
                }
                // Finishes a download that was waiting for a save and reload of the edited
                // picture.
                if (IsDowloadBtn)
                {
                    IsDowloadBtn = false;

                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        SelectPicturePanel.Instance.SaveProject(PhotoTexture as Texture2D);
                    }
                    else
                    {
                        PCController.pcController.showAlertMessage("该功能暂时不能使用", 3.0F);
                    }
                }
                ZFTools.CloseLoadingPanel();
            }
            else
            {
                PCController.pcController.showAlertMessage("图片加载失败,请重试", 3.0F);
            }
        }
        else
        {
            yield return 0;
            PCController.pcController.showAlertMessage("图片加载失败,请重试", 3.0F);
        }
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadResetPictureTexture(string url)
    {
        // Unlike LoadPictureTexture, this skips the URL check, the slider reset and the resizing,
        // and always uploads what it downloads.
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            Texture2D tex = www.texture;
            PhotoTexture = tex;
            Photo.texture = PhotoTexture;
            RenderTexture tempRT = RenderTexture.GetTemporary(PhotoTexture.width, PhotoTexture.height, 0);
            Graphics.Blit(PhotoTexture, tempRT, ChangeMat);
            RTpic.Insert(0, tempRT);

            //启用或禁用动/守护态
            if (!LightSlider.enabled)
            {
                LightSlider.enabled = true;
            }
            if (!ContrastSlider.enabled)
            {
                ContrastSlider.enabled = true;
            }
            if (!SaturabilitySlider.enabled)
            {
                SaturabilitySlider.enabled = true;
            }
            if (!GradationSlider.enabled)
            {
                GradationSlider.enabled = true;
            }

            // Writes the restored picture to the same temporary files that Confirm uses, including
            // the 608-wide small copy.
            byte[] pngData = tex.EncodeToJPG();
            List<string> urls = new List<string>();
            urls.Add(ZFTools.GetWindowsSaveFilePath() + "BigImage.jpg");
            urls.Add(ZFTools.GetWindowsSaveFilePath() + "SmallImage.jpg");
            File.WriteAllBytes(urls[0], pngData);

            Texture2D tex2 = ZFTools.ScaleTexture(tex, 608, (int)(tex.height * 608f / tex.width));
            byte[] pngData2 = tex2.EncodeToJPG();
            File.WriteAllBytes(urls[1], pngData2);

            // Stores the restored picture on the server as the current image; UpdateImageCallback
            // then reloads it, closes the loading panel and deletes the files.
            PCController.pcController.personUpdateImageWithFilter(PicNode.HouseGUID, PicNode.imageID, PicNode.imageID + ".jpg", PicNode.imageID + "_s.jpg", urls, UpdateImageCallback);
        }
        else
        {
            LoadingPanel.loadingPanel.closeLoading();
            PCController.pcController.showAlertMessage("图片加载失败,请重试", 3.0F);
        }
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // Hides the panel first and then passes the latest URLs to ClickPhotoPanel, which must
        // happen before url and smallurl are cleared below.
        this.gameObject.SetActive(false);
        ClickPhotoPanel.Instance.RefreshImage(smallurl, url);
        for (int i = 0; i < RTs.Count; i++)
        {
            RenderTexture.ReleaseTemporary(RTs[i]);
            RTs.Clear();
        }
        IsChanged = false;
        IsShareBtn = false;
        IsIn3d = false;
        Photo.texture = null;
        PhotoTexture = null;
        url = null;
        smallurl = null;
        PicNode = null;
        Solutionid = 0;
        ResetPhotoValue();
        RTpic.Clear();
        RTs.Clear();
    }
}
