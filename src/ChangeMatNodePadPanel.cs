/*
 * Drives a slide-in side panel for one material slot of a mini model. It shows the slot's preview
 * and name, lets the user scale, rotate and offset the texture with sliders, and toggles the
 * material's favorite flag. Open picks the slot from MiniMaterialData by name; when only the
 * material's ID is known, it fetches the details and preview first, and SettingSetActive then
 * slides the panel out and back in with the refreshed content. Slider listeners registered in
 * Initialize send each user change through FineTurning, while SelectSetState loads stored values
 * with setState raised so those listeners don't send them back. Close slides the panel away and
 * deactivates it only if Open was not called again during the tween.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ChangeMatNodePadPanel : MonoBehaviour
{

    public Image MatImage;
    public Text MatText;
    public Button FavBtn;
    public Toggle EqualTog;
    /// <summary>
    /// Registers the control listeners. It should run once, because AddListener adds a listener
    /// again on each call.
    /// </summary>
    public void Initialize()
    {
        // Resetting both sliders to 1 raises their change events, so the new scale reaches the
        // material through FineTurning. A slider already at 1 raises no event.
        ReseetScaleBtn.onClick.AddListener(() =>
        {
            this.ScaleHorizonSlider.value = 1;
            this.ScaleVerticleSlder.value = 1;
        });
        ScaleHorizonSlider.onValueChanged.AddListener((a) =>
        {
            float v = 0;
            v = ScaleHorizonSlider.value * defaultLength;
            // With the lock on, the other slider is set to match. Its listener then sets this
            // slider to the same value, which raises no further event, so the mirroring stops
            // after one round.
            if (isEqual)
            {
                ScaleVerticleSlder.value = ScaleHorizonSlider.value;
            }
            // Truncates to a whole percent: a value of 1.256 shows as 125%.
            ScaleHorizonText.text = (int)(ScaleHorizonSlider.value * 100) + "%";
            FineTurning();
        });
        ScaleVerticleSlder.onValueChanged.AddListener((a) =>
        {
            float v = 0;
            v = ScaleVerticleSlder.value * defaultWidth;
            if (isEqual)
            {
                this.ScaleHorizonSlider.value = ScaleVerticleSlder.value;
            }
            ScaleVerticlenText.text = (int)(ScaleVerticleSlder.value * 100) + "%";
            FineTurning();
        });
        // Only records the lock; turning it on does not equalise the sliders until one of them
        // moves next.
        EqualTog.onValueChanged.AddListener((n) =>
        {
            isEqual = n;
        });

        ResetRotateBtn.onClick.AddListener(() =>
        {
            RotateSlider.value = 0;
        });
        RotateSlider.onValueChanged.AddListener((a) =>
        {
            RotateText.text = (int)RotateSlider.value + "°";
            FineTurning();
        });

        ResetMoveBtn.onClick.AddListener(() =>
        {
            MoveHorizonSlider.value = 0;
            MoveVerticleSlder.value = 0;
        });
        // Unlike scale, the offset value is not multiplied by 100, so a slider at 12.6 reads 12%.
        MoveHorizonSlider.onValueChanged.AddListener((a) =>
        {
            MoveHorizonText.text = (int)MoveHorizonSlider.value + "%";
            FineTurning();
        });
        MoveVerticleSlder.onValueChanged.AddListener((a) =>
        {
            MoveVerticleText.text = (int)MoveVerticleSlder.value + "%";
            FineTurning();
        });
        // Goes through the FavrioutState setter, which changes state only once the request reports
        // success.
        FavBtn.onClick.AddListener(() => { FavrioutState = !FavrioutState; });
    }

    #region Fine Turning 
    [Space(20)]
    public Slider ScaleHorizonSlider;
    public Slider ScaleVerticleSlder;
    public Text ScaleHorizonText;
    public Text ScaleVerticlenText;
    public Button ReseetScaleBtn;

    /// <summary>
    /// When true, moving either scale slider drags the other to the same value.
    /// </summary>
    private bool isEqual = false;
    private int defaultLength;
    private int defaultWidth;

    public Slider RotateSlider;
    public Text RotateText;
    public Button ResetRotateBtn;

    public Slider MoveHorizonSlider;
    public Slider MoveVerticleSlder;
    public Text MoveHorizonText;
    public Text MoveVerticleText;
    public Button ResetMoveBtn;

    #endregion

    /// <summary>
    /// The slot being edited. Open sets it, a loaded preview or ChangeMatRefresh replaces it, and
    /// Close clears it.
    /// </summary>
    public MiniModelMaterialData CurSelectMat;

    #region Favriout
    private bool favrioutState = false;

    /// <summary>
    /// Favorite flag for CurSelectMat. Reading is local. Setting sends the request, and only the
    /// success callback commits the value, the slot's IsCusFav and the button caption, so the UI
    /// keeps the old state if the request fails.
    /// </summary>
    public bool FavrioutState
    {
        get { return favrioutState; }
        private set
        {
            if (value == favrioutState) return;

            ZFTools.SetFavrioutState(CurSelectMat.MaterialID, value, n =>
            {
                if (n)
                {
                    favrioutState = value;
                    CurSelectMat.IsCusFav = value;
                    FavBtn.GetComponentInChildren<Text>().text = value ? "已收藏" : "收藏";
                    // If the favorites list is on screen, it is reloaded so the material appears
                    // in it or leaves it.
                    if (HouseUIManger.Instance.MiniMatPanel.FavPanel.activeSelf)
                    {
                        HouseUIManger.Instance.MiniMatPanel.FavCtl.SetPageState(0, 20, 6, string.Empty);
                    }
                }

            }, 6);
        }
    }

    #endregion

    /// <summary>
    /// Raised while SelectSetState writes stored values into the controls, so FineTurning ignores
    /// the change events those writes cause.
    /// </summary>
    private bool setState = false;
    /// <summary>
    /// Loads the texture transform stored for CurSelectMat into the controls and shows the favorite
    /// button. It does nothing if no stored data is found under the slot's material name.
    /// </summary>
    public void SelectSetState()
    {
        RoomProductMiniModelChangeMat roomProduct = ShareMethods.shareMethods.miniModelChangMaterial.RetrunMaterialCurData(CurSelectMat.materialName);
        if (roomProduct != null)
        {
            FavBtn.gameObject.SetActive(true);
            // Writes the backing field rather than the property, so loading the stored flag sends
            // no favorite request.
            favrioutState = CurSelectMat.IsCusFav;
            FavBtn.GetComponentInChildren<Text>().text = CurSelectMat.IsCusFav ? "已收藏" : "收藏";
            setState = true;
            // Switching the lock off first keeps the horizontal write below from overwriting the
            // vertical scale through the mirroring listener.
            EqualTog.isOn = false;
            // Scale is the ratio of default size to current size: a default width of 1000 and a
            // current width of 500 gives 2, shown as 200%.
            ScaleHorizonSlider.value = (float)roomProduct.deffaultSizeWidth / roomProduct.sizeWidth;
            ScaleHorizonText.text = (int)(ScaleHorizonSlider.value * 100) + "%";
            ScaleVerticleSlder.value = (float)roomProduct.deffaultSizeHeight / roomProduct.sizeHeight;
            ScaleVerticlenText.text = (int)(ScaleVerticleSlder.value * 100) + "%";
            RotateSlider.value = (float)roomProduct.TexAngle;
            RotateText.text = (int)RotateSlider.value + "°";
            MoveHorizonSlider.value = (float)roomProduct.texOffsetX;
            MoveHorizonText.text = (int)MoveHorizonSlider.value + "%";
            MoveVerticleSlder.value = (float)roomProduct.texOffsetY;
            MoveVerticleText.text = (int)MoveVerticleSlder.value + "%";
            setState = false;
        }
    }
    /// <summary>
    /// Sends rotation, both offsets and both scales together, so any single slider change reapplies
    /// all five values to the named material.
    /// </summary>
    void FineTurning()
    {
        if (setState) return;

        ShareMethods.shareMethods.miniModelChangMaterial.SetMatDataWithName(CurSelectMat.materialName, RotateSlider.value, MoveHorizonSlider.value,
                     MoveVerticleSlder.value, new Vector2(ScaleHorizonSlider.value, ScaleVerticleSlder.value));
    }

    /// <summary>
    /// Objects shown only for a non-default material, one with a MaterialID other than 0.
    /// </summary>
    public List<GameObject> ShowObjs = new List<GameObject>();

    /// <summary>
    /// Slots of the current model. Open matches them by materialName, and returned data matches
    /// them by MaterialID.
    /// </summary>
    public List<MiniModelMaterialData> MiniMaterialData = new List<MiniModelMaterialData>();

    /// <summary>
    /// Set by Open and cleared by Close, so a closing tween that finishes after a reopen does not
    /// hide the panel.
    /// </summary>
    bool IsOpen = false;

    /// <summary>
    /// If no slot has the given name, the panel is only activated and CurSelectMat keeps its
    /// previous value.
    /// </summary>
    public void Open(string matName)
    {
        IsOpen = true;
        gameObject.SetActive(true);
        foreach (var item in MiniMaterialData)
        {
            if (item.materialName == matName)
            {
                CurSelectMat = item;
                // A slot with an ID but no name has no library details yet. The loading indicator
                // is raised, and SetMatCallBack fills the panel once the request returns.
                if (item.MaterialID != 0 && string.IsNullOrEmpty(item.materialChangeName))
                {
                    CUserInterface.fnSetLoading("1");
                    MobileController.Instance.personGetMaterials(0, 1, 1, 0, item.MaterialID.ToString(), SetMatCallBack);
                }
                else
                {
                    SettingSetActive(item);
                }
                // The slot is selected on the model right away, even while its details are still
                // loading.
                ShareMethods.shareMethods.miniModelChangMaterial.selectMiniModelSubMaterial(item);
                break;
            }
        }

    }

    /// <summary>
    /// Refreshes the panel. When it is not at x = 200, it first slides there and is filled after
    /// that 0.2 s tween; otherwise it is filled at once.
    /// </summary>
    public void SettingSetActive(MiniModelMaterialData node)
    {
        if (gameObject.transform.GetComponent<RectTransform>().anchoredPosition3D.x != 200)
        {
            var tweenr = gameObject.transform.GetComponent<RectTransform>().DOAnchorPos3DX(200,0.2f).SetEase(Ease.OutFlash);
            tweenr.OnComplete(() =>
            {
                setActiveState(node);
            });
        }
        else
        {
            setActiveState(node);
        }
    }

    /// <summary>
    /// Fills the panel for node and slides it to x = -157. MaterialID 0 marks the default material:
    /// the fine-tuning controls are hidden, the panel height drops to 0 and the name shows the
    /// default-material label.
    /// </summary>
    private void setActiveState(MiniModelMaterialData node)
    {
        bool isActive = node.MaterialID != 0;

        if (isActive)
        {
            SelectSetState();
        }

        MatText.text = isActive ? node.materialChangeName : "默认材质";
        // Preview priority is the loaded library image, then the diffuse texture, then a flat fill
        // with the slot's RGB color.
        if (node.MaterialTexture != null)
        {
            Texture2D tex = node.MaterialTexture as Texture2D;
            MatImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            MatImage.color = Color.white;
        }
        else if (node.DiffuseTexture != null)
        {
            Texture2D tex = node.DiffuseTexture as Texture2D;
            MatImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            MatImage.color = Color.white;
        }
        else
        {
            MatImage.sprite = null;
            MatImage.color = node.RGBColor;
        }

        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(426, isActive ? 765 : 0);
        ShowObjs.ForEach(n => n.SetActive(isActive));

        gameObject.transform.GetComponent<RectTransform>().DOAnchorPos3DX(-157, 0.2f).SetEase(Ease.InFlash);
    }

    /// <summary>
    /// Handles the details request started in Open. It returns if the panel was destroyed (Unity's
    /// null check) or is hidden, and acts only while mini-model material editing is on. On success
    /// it stores the name and favorite flag on the slot with the matching ID and starts the preview
    /// download.
    /// </summary>
    void SetMatCallBack(bool state, MaterialsReponseResultData data)
    {
        if (this == null || gameObject == null || !gameObject.activeSelf) return;
        if (data != null && EditSculptureFurredCeiling.Instance != null && EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
        {
            if (data.IsOperationSuccess && data.Result.Materials.Count == 1)
            {
                // A success with any count other than 1 goes to the branch below, which lowers the
                // spinner and refreshes the panel.
                if (data.Result.Materials.Count == 1)
                {
                    MaterialLibraryData materialData = data.Result.Materials[0];
                    foreach (var item in MiniMaterialData)
                    {
                        if (item.MaterialID == materialData.ID)
                        {
                            item.materialChangeName = materialData.Name;
                            item.IsCusFav = materialData.IsCustomerFavorite;
                            // Backing field again, so syncing from the server sends no favorite
                            // request.
                            favrioutState = materialData.IsCustomerFavorite;
                            FavBtn.gameObject.SetActive(true);
                            FavBtn.GetComponentInChildren<Text>().text = materialData.IsCustomerFavorite ? "已收藏" : "收藏";
                            StartCoroutine(ChangeMatNodeLoadSprite(materialData.DisplayImageUrl, materialData.ID));
                            break;
                        }
                    }
                }
            }
            else
            {
                CUserInterface.fnSetLoading("0");
                SettingSetActive(CurSelectMat);
            }
        }
    }

    /// <summary>
    /// Downloads the preview. On success the texture is attached to the slot with the given ID, and
    /// that slot becomes current. Whether or not the download works, the indicator is lowered and
    /// the panel is refreshed, so a failed download shows the slot without an image.
    /// </summary>
    IEnumerator ChangeMatNodeLoadSprite(string url, int ID)
    {
        // With an empty URL, no image is fetched; the spinner is lowered and the panel is
        // refreshed without a preview.
        if (!string.IsNullOrEmpty(url))
        {

            var www = new WWW(url);

            yield return www;

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                var texture = www.texture;
                foreach (var item in MiniMaterialData)
                {
                    if (item.MaterialID == ID)
                    {
                        item.MaterialTexture = texture;
                        CurSelectMat = item;
                        break;
                    }
                }
            }

            CUserInterface.fnSetLoading("0");
            SettingSetActive(CurSelectMat);
        }
        else
        {
            CUserInterface.fnSetLoading("0");
            SettingSetActive(CurSelectMat);
        }
    }

    /// <summary>
    /// Puts a newly chosen library material into the current slot in place, matching the slot by
    /// reference, then refreshes the panel. Nothing happens when no slot is current.
    /// </summary>
    public void ChangeMatRefresh(MaterialLibraryData data, Texture texture)
    {
        if (CurSelectMat != null)
        {
            for (int i = 0; i < MiniMaterialData.Count; i++)
            {
                if (MiniMaterialData[i] == CurSelectMat)
                {
                    MiniMaterialData[i].MaterialID = data.ID;
                    MiniMaterialData[i].materialChangeName = data.Name;
                    MiniMaterialData[i].MaterialTexture = texture;
                    MiniMaterialData[i].IsCusFav = data.IsCustomerFavorite;
                    CurSelectMat = MiniMaterialData[i];
                    SettingSetActive(MiniMaterialData[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears the selection at once but defers hiding. CleanState, hiding the favorite button and
    /// deactivation run after the slide, and only if Open was not called meanwhile.
    /// </summary>
    public void Close()
    {
        ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();
        CurSelectMat = null;

        IsOpen = false;
        var tweenr = gameObject.transform.GetComponent<RectTransform>().DOAnchorPos3DX(200, 0.2f).SetEase(Ease.OutFlash);
        tweenr.OnComplete(() =>
        {
            if (!IsOpen)
            {
                CleanState();
                FavBtn.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Drops the preview sprite so its texture can be released, then asks Unity to unload unused
    /// assets and runs a garbage collection.
    /// </summary>
    public void CleanState()
    {
        MatImage.sprite = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
